/*
 * Draws the inherited fall curve several times side by side across a wall of given width, forming
 * a gizmo grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class FallWallVisualization : FallCurveVisualization
{
    public float _wallWidth = 10;
    public int _wallSamplingRate = 16;

    void OnDrawGizmos()
    {
        List<Vector3> points = EvaluateFallPoints();

        for (int xi = 0; xi < _wallSamplingRate; xi++)
        {
            // X
            Vector3 xStartOffset = -transform.right * (_wallWidth / 2f);
            // Copies span evenly from -width/2 to +width/2 along right; a width of 10 with 16
            // copies spaces them 10/15 apart.
            Vector3 xPointOffset = xStartOffset + transform.right * (_wallWidth / (_wallSamplingRate - 1)) * xi;

            for (int yi = 1; yi < points.Count; yi++)
            {
                Gizmos.color = _lineColor;
                Gizmos.DrawLine(xPointOffset + points[yi - 1], xPointOffset + points[yi]);
                Gizmos.color = _pointColor;
                Gizmos.DrawSphere(xPointOffset + points[yi - 1], 0.25f);
            }
        }
    }
}
