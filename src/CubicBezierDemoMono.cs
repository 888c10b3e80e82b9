/*
 * Draws a cubic Bezier through four scene transforms, as GL lines in OnGLPostRender and as editor
 * gizmos. Each call samples the curve afresh from the current positions, so moving a point shows
 * on the next draw; the point list field is overwritten every time rather than reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class CubicBezierDemoMono : GLPostRenderBaseElement
{
	#region Variables

	public Transform _pointA;
	public Transform _pointB;
	public Transform _pointC;
	public Transform _pointD;
	public int _samplingRate = 128;

	List<Vector3> m_BezierCurvePointList = new List<Vector3>();

	public float _pointRadius = 0.25f;

	#endregion

	#region Public Methods

	public override void OnGLPostRender()
	{
		// Any unassigned transform skips drawing entirely.
		if (_pointA == null || _pointB == null || _pointC == null || _pointD == null)
		{
			return;
		}

		m_BezierCurvePointList = Bezier.Cubic.GetPointList(
			_pointA.position, _pointB.position, _pointC.position, _pointD.position, _samplingRate);

		GL.Begin(GL.LINES);

		GL.Color(_color);

		// GL.LINES takes vertex pairs, so each segment sends its start and end; 128 samples give
		// 127 segments.
		for (int i = 1; i < m_BezierCurvePointList.Count; i++)
		{
			GL.Vertex(m_BezierCurvePointList[i - 1]);
			GL.Vertex(m_BezierCurvePointList[i]);
		}

		GL.End();
	}

	protected override void OnDrawGizmos()
	{
		if (_pointA == null || _pointB == null || _pointC == null || _pointD == null)
		{
			return;
		}

		m_BezierCurvePointList = Bezier.Cubic.GetPointList(
			_pointA.position, _pointB.position, _pointC.position, _pointD.position, _samplingRate);

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(_pointA.position, _pointRadius);
		Gizmos.DrawSphere(_pointB.position, _pointRadius);
		Gizmos.DrawSphere(_pointC.position, _pointRadius);
		Gizmos.DrawSphere(_pointD.position, _pointRadius);

		// The loop starts at 1, so the first sample gets no green sphere, though point A's blue
		// sphere sits at that same position.
		for (int i = 1; i < m_BezierCurvePointList.Count; i++)
		{
			Gizmos.color = _color;
			Gizmos.DrawLine(m_BezierCurvePointList[i - 1], m_BezierCurvePointList[i]);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(m_BezierCurvePointList[i], _pointRadius);
		}
	}

	#endregion

	#region Events
	#endregion
}
