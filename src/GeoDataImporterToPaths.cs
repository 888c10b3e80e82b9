/*
 * Reads a tab-separated text asset into a new GISData, creating a viewer object on first import
 * and attaching the data to it. Each line after the first supplies a line number, two more
 * integers and x/z coordinates; a line number above the largest seen so far starts a new polyline,
 * and the point goes onto the current one.
 */
using UnityEngine;

public class GeoDataImporterToPaths : MonoBehaviour {

	public 	TextAsset 	_importCSV;
	protected string	_fieldDelimiter 	= "\t";
	public	Vector3		_offset				= Vector3.zero;
	public	float		_scale				= 1F;
	public 	Color		_pathColor			= Color.white;

	public	int			_readTillLine		= -1;

	protected GISData	_gisDataObject;
	protected GISData.Polyline _currentPolyline;
	protected GISDataViewer	_gisDataViewer;

	public void ImportData() {
		if(_importCSV == null) { return; }

		if(_gisDataViewer == null) {
			var viewObject = new GameObject("GIS Data Viewer");
			_gisDataViewer = (GISDataViewer) viewObject.AddComponent(typeof(GISDataViewer));
			_gisDataViewer._pathColor = _pathColor;
		}

		_gisDataObject = new GISData();
		_gisDataObject._offset = _offset;
		_gisDataObject._scale = _scale;
		_gisDataObject._name = _importCSV.name;
		_gisDataViewer._gisDataObject = _gisDataObject;

		string[] readLines = _importCSV.text.Split('\n');
		int lastLineNumber = -1;
		int id = -1;
		int lineCount = readLines.Length;
		_currentPolyline = null;

		if(-1 < _readTillLine) {
			lineCount = Mathf.Clamp(_readTillLine, 0, lineCount);
		}

		for (int i = 0; i < lineCount; i++) {
			if(i == 0) { continue; }

			string[] fields = readLines[i].Split(_fieldDelimiter.ToCharArray());
			int lineNumber = 0;
			int valencyNumber = 0;
			int changesetId = 0;
			float x = 0;
			float z = 0;

			try {
				lineNumber = System.Convert.ToInt32(fields[0]);
				valencyNumber = System.Convert.ToInt32(fields[1]);
				changesetId = System.Convert.ToInt32(fields[2]);
				x = System.Convert.ToSingle(fields[3], System.Globalization.CultureInfo.InvariantCulture);
				z = System.Convert.ToSingle(fields[4], System.Globalization.CultureInfo.InvariantCulture);
			} catch (System.Exception exc) {
				// Lines with too few fields or unparsable numbers are logged and skipped.
				Debug.LogWarning("Geo Data Importer: Something on line "+i+" went wrong, jumped over: "+exc);
				continue;
			}
			

			//New Polyline
			if(lastLineNumber < lineNumber) {
				lastLineNumber = lineNumber;
				
				//Polyline Data
				var newPolyline = new GISData.Polyline();
				_gisDataObject._polylineList.Add(newPolyline);
				_currentPolyline = newPolyline;
			}

			//Fill Data
			Vector3 point = new Vector3(x, 0, z);

			_currentPolyline._pointList.Add(point);
		}
	}
}
