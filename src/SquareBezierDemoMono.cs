/*
 * Draws a quadratic Bezier through three scene transforms, as GL lines in OnGLPostRender and as
 * editor gizmos, resampling from the current positions on every call. The flag picks between the
 * polynomial evaluator and the De Casteljau evaluator; both trace the same curve, so switching it
 * should leave the drawing unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquareBezierDemoMono : GLPostRenderBaseElement
{
	#region Variables

	public Transform _pointA;
	public Transform _pointB;
	public Transform _pointC;
	public bool _useDeCasteljauAlgorythm = false;
	public int _samplingRate = 128;

	List<Vector3> m_BezierCurvePointList = new List<Vector3>();

	public float _pointRadius = 0.25f;
	#endregion

	#region Public Methods

	public override void OnGLPostRender()
	{
		if (_pointA == null || _pointB == null || _pointC == null)
		{
			return;
		}

		// Both evaluators clamp _samplingRate to the 4 to 256 range, so larger inspector values
		// draw no finer a line.
		if (_useDeCasteljauAlgorythm)
		{
			m_BezierCurvePointList = Bezier.DeCasteljau.Square.GetPointList(_pointA.position, _pointB.position, _pointC.position, _samplingRate);
		}
		else
		{
			m_BezierCurvePointList = Bezier.Square.GetPointList(_pointA.position, _pointB.position, _pointC.position, _samplingRate);
		}

		GL.Begin(GL.LINES);
		
		GL.Color(_color);

		// Each pair of consecutive samples becomes one GL.LINES segment; 128 samples give 127
		// segments.
		for (int i = 1; i < m_BezierCurvePointList.Count; i++)
		{
			GL.Vertex(m_BezierCurvePointList[i - 1]);
			GL.Vertex(m_BezierCurvePointList[i]);
		}

		GL.End();
	}

	protected override void OnDrawGizmos()
	{
		if (_pointA == null || _pointB == null || _pointC == null)
		{
			return;
		}

		if (_useDeCasteljauAlgorythm)
		{
			m_BezierCurvePointList = Bezier.DeCasteljau.Square.GetPointList(_pointA.position, _pointB.position, _pointC.position, _samplingRate);
		}
		else
		{
			m_BezierCurvePointList = Bezier.Square.GetPointList(_pointA.position, _pointB.position, _pointC.position, _samplingRate);
		}

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(_pointA.position, _pointRadius);
		Gizmos.DrawSphere(_pointB.position, _pointRadius);
		Gizmos.DrawSphere(_pointC.position, _pointRadius);

		// Starting at 1 pairs each sample with the one before it; the first sample gets no green
		// sphere, but point A's blue sphere marks that spot.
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
