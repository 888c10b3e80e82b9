/*
 * Holds GL helper code. DrawThickLine emits four vertices outlining a flat strip of the given
 * width, to be used inside a GL.Begin block.
 */
using UnityEngine;

public class GLUtility
{
    public enum LineType
    {
        Thin,
        Thick,
        Normal
    }

    public static void DrawThickLine(Vector3 pointA, Vector3 pointB, float width)
    {
        Vector3 p1 = pointA;
        Vector3 p2 = pointB;
        Vector3 dir = p2 - p1;

        // Cross with world up gives a horizontal side vector; a segment parallel to up gives a
        // zero vector, collapsing all four corners onto the line.
        Vector3 perpendicular = Vector3.Cross(dir.normalized, Vector3.up);
        Vector3 offset1 = perpendicular;

        Vector3 lineSegP1A = p1 - perpendicular * width / 2;
        Vector3 lineSegP1B = p1 + perpendicular * width / 2;
        Vector3 lineSegP2A = p2 - offset1 * width / 2;
        Vector3 lineSegP2B = p2 + offset1 * width / 2;

        // Vertex order runs around the rectangle: start-left, end-left, end-right, start-right.
        GL.Vertex(lineSegP1A);
        GL.Vertex(lineSegP2A);
        GL.Vertex(lineSegP2B);
        GL.Vertex(lineSegP1B);
    }
}
