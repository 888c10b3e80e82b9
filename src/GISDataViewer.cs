/*
 * Shows and edits a GISData object in the editor. Gizmos draw its polylines after offset and
 * scale, plus a border rectangle and two cut lines through a chosen point. Context-menu commands
 * compute the border from the data, put the cut lines at the border's centre, and delete points
 * outside the border or in one quadrant around the cut lines, dropping polylines left empty.
 * EvaluateBorders should run before EvaluateCutlines, because the centre is read from _border.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GISDataViewer : MonoBehaviour {
	public GISData 	_gisDataObject;
	public bool		_filterDistance;
	public bool		_disableGizmoDraw;
	public Color	_pathColor 		= Color.white;
	public Color	_borderColor 	= Color.red;
	public Color	_cutLinesColor 	= Color.cyan;
	/// <summary>
	/// width and height hold the maximum x and z, not extents. EvaluateBorders starts them all from
	/// the data.
	/// </summary>
	public Rect		_border			= new Rect(float.PositiveInfinity, float.PositiveInfinity, 0, 0);
	/// <summary>
	/// Polylines shorter than this, summed over raw unscaled points, are skipped when
	/// _filterDistance is set.
	/// </summary>
	public float	_minDistanceToShow = 100f;
	/// <summary>
	/// Only x and z are used: x places the vertical cut line, z the horizontal one.
	/// </summary>
	public Vector3	_cutLines = Vector3.zero;

	[ContextMenu("Evaluate Borders")]
	void EvaluateBorders() {
		// Minimums start at positive and maximums at negative infinity so the first point sets
		// both; with no points the border stays infinite.
		_border = new Rect(float.PositiveInfinity, float.PositiveInfinity, float.NegativeInfinity, float.NegativeInfinity);
		for (int i = 0; i < _gisDataObject._polylineList.Count; i++) {
			for (int t = 0; t < _gisDataObject._polylineList[i]._pointList.Count; t++) {
				Vector3 point = _gisDataObject._polylineList[i]._pointList[t];
				if(point.x < _border.x) { _border.x = point.x; }
				if(_border.width < point.x) { _border.width = point.x; }

				if(point.z < _border.y) { _border.y = point.z; }
				if(_border.height < point.z) { _border.height = point.z; }
			}
		}
	}

	[ContextMenu("Evaluate Cutlines")]
	void EvaluateCutlines() {
		// Midpoint of min and max; e.g. x from 10 to 30 and z from 0 to 8 give (20, 0, 4).
		_cutLines = new Vector3((_border.x + _border.width)/2F, 0, (_border.y + _border.height)/2F);
	}

	void OnDrawGizmos() {
		if(_disableGizmoDraw) { return; }
		if(_gisDataObject == null) { return; }
		if(_gisDataObject._polylineList.Count < 1) { return; }

		// Multiplying by (1,1,1,0.25) quarters the alpha and leaves the color channels unchanged.
		Gizmos.color = _pathColor * new Color(1,1,1,0.25f);
		for(int p = 0; p < _gisDataObject._polylineList.Count; p++) {

			//Measure Distance
			List<Vector3> geoDataPoints = new List<Vector3>();
			// Length is measured on raw points, before offset and scale, so _minDistanceToShow is
			// in data units.
			float distance = 0.0F;
			for(int i = 0; i < _gisDataObject._polylineList[p]._pointList.Count; i++) {
				geoDataPoints.Add(_gisDataObject._polylineList[p]._pointList[i]);
				if(0 < i) {
					distance += Vector3.Distance(geoDataPoints[i-1], geoDataPoints[i]);
				}
			}

			if(_filterDistance && distance < _minDistanceToShow) {
				continue;
			}

			//Draw Lines
			for(int i = 1; i < _gisDataObject._polylineList[p]._pointList.Count; i++) {
				Vector3 p1 = (_gisDataObject._polylineList[p]._pointList[i-1] + _gisDataObject._offset)*_gisDataObject._scale;
				Vector3 p2 = (_gisDataObject._polylineList[p]._pointList[i] + _gisDataObject._offset)*_gisDataObject._scale;
				Gizmos.DrawLine(p1, p2);
			}
		}

		Gizmos.color = _borderColor;
		// Corners pair the minimum x and z with the maximum x and z held in width and height.
		var tl = (new Vector3(_border.x, 0, _border.y) + _gisDataObject._offset) * _gisDataObject._scale;
		var tr = (new Vector3(_border.width, 0, _border.y) + _gisDataObject._offset) * _gisDataObject._scale;
		var br = (new Vector3(_border.width, 0, _border.height) + _gisDataObject._offset) * _gisDataObject._scale;
		var bl = (new Vector3(_border.x, 0, _border.height) + _gisDataObject._offset) * _gisDataObject._scale;
		Gizmos.DrawLine(tl, tr);
		Gizmos.DrawLine(tr, br);
		Gizmos.DrawLine(br, bl);
		Gizmos.DrawLine(bl, tl);


		Gizmos.color = _cutLinesColor;
		var t = (new Vector3(_cutLines.x, 0, _border.y) + _gisDataObject._offset) * _gisDataObject._scale;
		var b = (new Vector3(_cutLines.x, 0, _border.height) + _gisDataObject._offset) * _gisDataObject._scale;
		var l = (new Vector3(_border.x, 0, _cutLines.z) + _gisDataObject._offset) * _gisDataObject._scale;
		var r = (new Vector3(_border.width, 0, _cutLines.z) + _gisDataObject._offset) * _gisDataObject._scale;
		Gizmos.DrawLine(t, b);
		Gizmos.DrawLine(l, r);
	}

	[ContextMenu("Crop data")]
	void CropData() {
		for (int i = 0; i < _gisDataObject._polylineList.Count; i++) {
			for (int t = 0; t < _gisDataObject._polylineList[i]._pointList.Count; t++) {
				Vector3 point = _gisDataObject._polylineList[i]._pointList[t];

				// Points exactly on the border are kept; only strictly outside ones are removed.
				bool remove = point.x < _border.x || _border.width < point.x ||
					point.z < _border.y || _border.height < point.z;

				if(remove) {
					_gisDataObject._polylineList[i]._pointList.RemoveAt(t);
					// Stepping back after RemoveAt revisits the index now holding the next point.
					t--;
				}
			}

			//Remove Empty Poly Line
			if(_gisDataObject._polylineList[i]._pointList.Count == 0) {
				_gisDataObject._polylineList.RemoveAt(i);
				// Same step-back on the polyline list, so the polyline that moves into slot i is
				// not skipped.
				i--;
			}
		}
	}

	public enum EQuadrant {
		None, TopLeft, BottomLeft, BottomRight, TopRight
	}

	[ContextMenu("Crop away data top right")]
	void CutAwayDataTR() {
		CutAwayData(EQuadrant.TopRight);
	}
	[ContextMenu("Crop away data top left")]
	void CutAwayDataTL() {
		CutAwayData(EQuadrant.TopLeft);
	}[ContextMenu("Crop away data bottom right")]
	void CutAwayDataBR() {
		CutAwayData(EQuadrant.BottomRight);
	}[ContextMenu("Crop away data bottom left")]
	void CutAwayDataBL() {
		CutAwayData(EQuadrant.BottomLeft);
	}

	void CutAwayData(EQuadrant quadrant) {
		for (int i = 0; i < _gisDataObject._polylineList.Count; i++) {
			for (int t = 0; t < _gisDataObject._polylineList[i]._pointList.Count; t++) {
				Vector3 point = _gisDataObject._polylineList[i]._pointList[t];

				// Every test is strict, so points exactly on a cut line stay; EQuadrant.None
				// removes nothing.
				bool remove = false;

				if(quadrant == EQuadrant.TopRight) {
					remove = _cutLines.x < point.x && _cutLines.z < point.z;
				} else if(quadrant == EQuadrant.BottomRight) {
					remove = _cutLines.x < point.x && point.z < _cutLines.z;
				} else if(quadrant == EQuadrant.BottomLeft) {
					remove = point.x < _cutLines.x && point.z < _cutLines.z;
				} else if(quadrant == EQuadrant.TopLeft) {
					remove = point.x < _cutLines.x && _cutLines.z < point.z;
				}

				if(remove) {
					_gisDataObject._polylineList[i]._pointList.RemoveAt(t);
					t--;
				}
			}

			//Remove Empty Poly Line
			if(_gisDataObject._polylineList[i]._pointList.Count == 0) {
				_gisDataObject._polylineList.RemoveAt(i);
				i--;
			}
		}
	}

}
