/*
 * Draws the polylines of a GISDataViewer's data after rendering, applying the data's offset and
 * scale, either as GL lines or through GLUtility.DrawThickLine inside a GL.QUADS batch.
 */
using UnityEngine;

public class GLGISData : GLPostRenderBaseElement {
	public GISDataViewer	_gisDataViewer;
	public GLUtility.LineType	_lineType = GLUtility.LineType.Normal;
	public float			_lineWidth = 2F;

	/// <summary>
	/// Falls back to a GISDataViewer on the same object when none is assigned.
	/// </summary>
	void OnEnable() {
		if(_gisDataViewer == null) {
			_gisDataViewer = gameObject.GetComponent<GISDataViewer>();
		}
	}
	
	public override void OnGLPostRender() {
		if(_gisDataViewer == null) {
			return;
		}

		if(_lineType == GLUtility.LineType.Normal) {
			GL.Begin(GL.LINES);
		} else if(_lineType == GLUtility.LineType.Thick) {
			GL.Begin(GL.QUADS);
		}
		
		GL.Color(_color);
		for(int p = 0; p < _gisDataViewer._gisDataObject._polylineList.Count; p++) {
			for(int i = 1; i < _gisDataViewer._gisDataObject._polylineList[p]._pointList.Count; i++) {
				Vector3 a = _gisDataViewer._gisDataObject._polylineList[p]._pointList[i-1];
				Vector3 b = _gisDataViewer._gisDataObject._polylineList[p]._pointList[i];
				Vector3 offset = _gisDataViewer._gisDataObject._offset;
				float scale = _gisDataViewer._gisDataObject._scale;

				a = (a + offset)*scale;
				b = (b + offset)*scale;

				// Thin lines add both ends to the open LINES batch; thick lines pass _lineWidth to
				// GLUtility.
				if(_lineType == GLUtility.LineType.Normal) {
					GL.Vertex(a);
					GL.Vertex(b);
				} else if(_lineType == GLUtility.LineType.Thick) {
					GLUtility.DrawThickLine(a, b, _lineWidth);
				}
				
			}
	    }

		GL.End();
    }

}
