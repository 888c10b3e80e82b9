/*
 * Draws a curve from this object's position to the mouse cursor in world space, bending it through
 * a control point, and puts a camera-facing ring at each sampled point. Update stores the mouse
 * position each frame, and both drawing methods read it. OnGLPostRender emits GL line pairs and
 * needs the caller to have set up a material pass. OnDrawGizmos draws an editor-only preview of
 * the curve with a different bend.
 */
using System.Collections.Generic;
using UnityEngine;


public class GLPostRenderBezierObjectToMouse : GLPostRenderBaseElement
{
    public Transform _pointB;
    
    public Camera _camera;

    public Color _colorRings = Color.gray;

    public Vector3 _mousePosition = Vector3.zero;

    public int _samplerate = 32;

    void Update()
    {
        _mousePosition = Input.mousePosition;
    }

    public override void OnGLPostRender()
    {
        GL.Begin(GL.LINES);

        Vector3 a = transform.position;
        // Input.mousePosition has a z of 0, so adding nearClipPlane along forward puts the cursor
        // point on the camera's near plane.
        Vector3 c = _camera.ScreenToWorldPoint(_mousePosition + Vector3.forward * _camera.nearClipPlane);
        Vector3 tangent = Vector3.right * 5.0f;
        // The control point is the midpoint shifted 5 units along world right, e.g. a=(0,0,0),
        // c=(10,0,0) gives b=(10,0,0).
        Vector3 b = Vector3.Lerp(a, c, 0.5f) + tangent;


        if (_pointB)
        {
            b = _pointB.position;
        }
        // An assigned _pointB overrides the computed control point.
        List<Vector3> points = Bezier.Square.GetPointList(a, b, c, _samplerate);

        for (int i = 1; i < points.Count; i++)
        {
            GL.Color(_color);
            GL.Vertex(points[i - 1]);
            GL.Vertex(points[i]);

            // Rings are built from the camera's up and right axes, so they face the camera; there
            // is one per segment start, so the final point gets none.
            List<Vector3> ringPoints = Norvatia.Draw.GetRingPoints(points[i - 1], _camera.transform.up, _camera.transform.right, 1f, 32);
            for (int j = 1; j < ringPoints.Count; j++)
            {
                GL.Color(_colorRings);
                GL.Vertex(ringPoints[j - 1]);
                GL.Vertex(ringPoints[j]);
            }
        }

        GL.End();
    }

    protected override void OnDrawGizmos()
    {
        Gizmos.color = _color;

        Vector3 a = transform.position;
        Vector3 c = _camera.ScreenToWorldPoint(_mousePosition + Vector3.forward * _camera.nearClipPlane);
        Vector3 tangent = Vector3.up * 2.0f;
        Vector3 b = Vector3.Lerp(a, c, 0.5f) + tangent;


        List<Vector3> points = Bezier.Square.GetPointList(a, b, c, _samplerate);
        for (int i = 1; i < points.Count; i++)
        {
            Gizmos.DrawLine(points[i-1],points[i]);
        }

        // Yellow marker at screen pixel (100,100) on the near plane.
        Vector3 xy = _camera.ScreenToWorldPoint(new Vector3(100f,100f,_camera.nearClipPlane));
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(xy, 0.1f);
    }

}
