// Stand-in for the MegaFiers shape asset (MegaShape, MegaSpline, MegaKnot, MegaShapeFollow): Bézier splines through knots, their arc length and points at a distance, computed for real.
using System.Collections.Generic;
using UnityEngine;

public enum MegaFollowMode
{
    Distance
}

public enum MegaRepeatMode
{
    Loop
}

public class MegaKnot
{
    public Vector3 p;
    public Vector3 invec;
    public Vector3 outvec;
}

/// <summary>A chain of cubic Bézier segments (p, outvec, next invec, next p), closed back to the first knot or open.</summary>
public class MegaSpline
{
    public List<MegaKnot> knots = new List<MegaKnot>();
    public bool closed;
    public float length;

    const int SamplesPerSegment = 32;

    int SegmentCount { get { return knots.Count < 2 ? 0 : (closed ? knots.Count : knots.Count - 1); } }

    Vector3 Point(int segment, float t)
    {
        MegaKnot a = knots[segment], b = knots[(segment + 1) % knots.Count];
        float u = 1f - t;
        return a.p * (u * u * u) + a.outvec * (3f * u * u * t) + b.invec * (3f * u * t * t) + b.p * (t * t * t);
    }

    /// <summary>The arc length, each segment sampled steps times; kept in length.</summary>
    public float CalcLength(int steps)
    {
        float total = 0f;
        for (int s = 0; s < SegmentCount; s++)
        {
            Vector3 last = Point(s, 0f);
            for (int i = 1; i <= steps; i++)
            {
                Vector3 next = Point(s, i / (float)steps);
                total += Vector3.Distance(last, next);
                last = next;
            }
        }
        length = total;
        return total;
    }

    /// <summary>The local point at arc distance d from the first knot.</summary>
    internal Vector3 PointAtDistance(float d)
    {
        if (knots.Count == 0) return Vector3.zero;
        if (SegmentCount == 0) return knots[0].p;
        float walked = 0f;
        for (int s = 0; s < SegmentCount; s++)
        {
            Vector3 last = Point(s, 0f);
            for (int i = 1; i <= SamplesPerSegment; i++)
            {
                Vector3 next = Point(s, i / (float)SamplesPerSegment);
                float step = Vector3.Distance(last, next);
                if (walked + step >= d && step > 0f) return Vector3.Lerp(last, next, (d - walked) / step);
                walked += step;
                last = next;
            }
        }
        return Point(SegmentCount - 1, 1f);
    }
}

public class MegaShape : MonoBehaviour
{
    public List<MegaSpline> splines = new List<MegaSpline> { new MegaSpline() };
    public float smoothness = 1f;
    public bool autosmooth;
    public bool dolateupdate;

    const int SamplesPerLength = 32;

    /// <summary>Replaces the knots of spline curve by the points, handles on the points.</summary>
    public void BuildSpline(int curve, Vector3[] points, bool closed)
    {
        while (splines.Count <= curve) splines.Add(new MegaSpline());
        MegaSpline spline = splines[curve];
        spline.knots.Clear();
        foreach (Vector3 p in points) spline.knots.Add(new MegaKnot { p = p, invec = p, outvec = p });
        spline.closed = closed;
        spline.CalcLength(SamplesPerLength);
    }

    /// <summary>Sets each knot's handles along the line between its neighbours, a third of the way to each, scaled by smoothness.</summary>
    public void AutoCurve()
    {
        foreach (MegaSpline spline in splines)
        {
            int n = spline.knots.Count;
            for (int i = 0; i < n; i++)
            {
                MegaKnot k = spline.knots[i];
                bool first = i == 0 && !spline.closed, last = i == n - 1 && !spline.closed;
                Vector3 prev = first ? k.p : spline.knots[(i + n - 1) % n].p;
                Vector3 next = last ? k.p : spline.knots[(i + 1) % n].p;
                Vector3 dir = (next - prev).normalized;
                k.invec = k.p - dir * (Vector3.Distance(prev, k.p) * smoothness / 3f);
                k.outvec = k.p + dir * (Vector3.Distance(k.p, next) * smoothness / 3f);
            }
            spline.CalcLength(SamplesPerLength);
        }
    }

    /// <summary>Drops the mesh built from the shape (nothing is drawn here).</summary>
    public void ResetMesh()
    {
    }
}

public class MegaShapeFollow : MonoBehaviour
{
    public MegaShape target;
    public MegaFollowMode mode = MegaFollowMode.Distance;
    public MegaRepeatMode loopmode = MegaRepeatMode.Loop;
    public float distance;

    /// <summary>The world point at arc distance d on the target's first spline, wrapped (Loop).</summary>
    public Vector3 GetPosDist(float d)
    {
        MegaSpline spline = target.splines[0];
        float length = spline.length;
        if (length > 0f) d = Mathf.Repeat(d, length);
        return target.transform.TransformPoint(spline.PointAtDistance(d));
    }

    /// <summary>Moves the follower to its distance now.</summary>
    public void DoUpdateNow()
    {
        transform.position = GetPosDist(distance);
    }
}

public class MegaLoftLayerBase
{
    public MegaShape layerPath;
    public MegaShape layerSection;
    public Material material;
}

/// <summary>Lofts the section along the path: a strip as wide as the section, built into the MeshFilter of its object.</summary>
public class MegaShapeLoft : MonoBehaviour
{
    public MegaLoftLayerBase[] Layers = { new MegaLoftLayerBase() };

    const int Samples = 64;

    public void BuildMeshFromLayersNew()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        MegaLoftLayerBase layer = Layers[0];
        if (filter == null || layer.layerPath == null) return;
        MegaSpline path = layer.layerPath.splines[0];
        float halfWidth = 0f;
        if (layer.layerSection != null)
            foreach (MegaKnot k in layer.layerSection.splines[0].knots) halfWidth = Mathf.Max(halfWidth, Mathf.Abs(k.p.x));
        Vector3[] vertices = new Vector3[(Samples + 1) * 2];
        for (int i = 0; i <= Samples; i++)
        {
            Vector3 p = path.PointAtDistance(path.length * i / Samples);
            Vector3 next = path.PointAtDistance(path.length * (i + 1) / Samples);
            Vector3 side = Vector3.Cross(next - p, Vector3.up).normalized * halfWidth;
            vertices[2 * i] = p - side;
            vertices[2 * i + 1] = p + side;
        }
        if (filter.sharedMesh == null) filter.sharedMesh = new Mesh();
        filter.sharedMesh.vertices = vertices;
    }
}
