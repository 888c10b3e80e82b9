/*
 * Draws a predicted fall curve as editor gizmos. It starts from a set launch speed along this
 * object's forward, or from a cached Rigidbody's live position and velocity. The points come from
 * Physic.GetFallCurvePoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallCurveVisualization : MonoBehaviour
{
    public bool _isKmH = false;
    public Rigidbody _cachedRigidbody;
    public float _velocity = 10;
    public float _sec = 5;
    public int _samplingRate = 32;
    public Color _lineColor = Color.yellow;
    public Color _pointColor = new Color(0,1,1, 0.25f);

    protected virtual void OnEnable()
    {
        EvaluateAndSetRigidbody();
    }

    void OnDrawGizmos()
    {
        List<Vector3> points = EvaluateFallPoints();

        // Lines join consecutive points, and a sphere marks each segment's start, so the last
        // point gets no sphere.
        for (int i = 1; i < points.Count; i++)
        {
            Gizmos.color = _lineColor;
            Gizmos.DrawLine(points[i - 1], points[i]);

            Gizmos.color = _pointColor;
            Gizmos.DrawSphere(points[i - 1], 0.25f);
        }
    }

    void EvaluateAndSetRigidbody()
    {
        if (_cachedRigidbody != null)
        {
            return;
        }
        if (rigidbody != null)
        {
            _cachedRigidbody = rigidbody;
        }
    }

    protected virtual List<Vector3> EvaluateFallPoints()
    {
        float fallVelocity = _velocity;
        Vector3 fallPosition = transform.position;
        Vector3 fallDirection = transform.forward;
        if (_isKmH)
        {
            // 36 km/h becomes 10 m/s.
            fallVelocity *= Physic.kmh2ms;
        }
        // A cached Rigidbody overrides the inspector values, including any km/h conversion; a body
        // at rest has a zero direction, which gives a straight drop.
        if (_cachedRigidbody != null)
        {
            fallVelocity = _cachedRigidbody.velocity.magnitude;
            fallPosition = _cachedRigidbody.position;
            fallDirection = _cachedRigidbody.velocity.normalized;
        }
        return Physic.GetFallCurvePoints(fallPosition, fallVelocity, fallDirection, _sec, _samplingRate);
    }
}
