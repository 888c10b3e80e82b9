// Stand-in for LeanTween 1.x (LeanTween, LeanTweenType, LeanTweenDescr, LTBezierPath): moves an object along a cubic Bézier path over time, the paths' lengths, and the path gizmo.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    notUsed,
    linear
}

/// <summary>A running tween: its path and the seconds passed.</summary>
public class LeanTweenDescr
{
    public LTBezierPath path;
    public float passed;

    internal int id;
    internal GameObject trans;
    internal float time;
    internal bool orientToPath;
}

/// <summary>Cubic Béziers read from groups of four points: start, end control, start control, end.</summary>
public class LTBezierPath
{
    const int Steps = 20;

    public float length;

    readonly Vector3[] pts;
    readonly float[] lengths;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
        lengths = new float[pts.Length / 4];
        for (int i = 0; i < lengths.Length; i++)
        {
            Vector3 last = pts[i * 4];
            for (int s = 1; s <= Steps; s++)
            {
                Vector3 next = Bezier(i, s / (float)Steps);
                lengths[i] += Vector3.Distance(last, next);
                last = next;
            }
            length += lengths[i];
        }
    }

    Vector3 Bezier(int curve, float t)
    {
        Vector3 a = pts[curve * 4], endControl = pts[curve * 4 + 1], startControl = pts[curve * 4 + 2], d = pts[curve * 4 + 3];
        return Cubic(a, startControl, endControl, d, t);
    }

    internal static Vector3 Cubic(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
    {
        float u = 1f - t;
        return a * (u * u * u) + b * (3f * u * u * t) + c * (3f * u * t * t) + d * (t * t * t);
    }

    /// <summary>The point at a fraction of the whole length (by the curves' lengths, linear within each).</summary>
    internal Vector3 point(float ratio)
    {
        if (lengths.Length == 0) return pts.Length > 0 ? pts[0] : Vector3.zero;
        float wanted = Mathf.Clamp01(ratio) * length;
        for (int i = 0; i < lengths.Length; i++)
        {
            if (wanted <= lengths[i] || i == lengths.Length - 1)
                return Bezier(i, lengths[i] > 0f ? Mathf.Clamp01(wanted / lengths[i]) : 1f);
            wanted -= lengths[i];
        }
        return pts[pts.Length - 1];
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LeanTweenDescr> tweens = new List<LeanTweenDescr>();
    static int lastId;
    static LeanTween runner;

    public static bool isTweening(GameObject gameObject)
    {
        foreach (LeanTweenDescr d in tweens)
            if (d.trans == gameObject) return true;
        return false;
    }

    public static void cancel(GameObject gameObject, int id)
    {
        tweens.RemoveAll(d => d.trans == gameObject && d.id == id);
    }

    public static LeanTweenDescr description(int id)
    {
        foreach (LeanTweenDescr d in tweens)
            if (d.id == id) return d;
        return null;
    }

    /// <summary>Moves the object along the Bézier path in time seconds ("ease": linear; "orientToPath": faces along the path).</summary>
    public static int move(GameObject gameObject, Vector3[] path, float time, Hashtable optional)
    {
        if (runner == null)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        LeanTweenDescr d = new LeanTweenDescr();
        d.id = ++lastId;
        d.trans = gameObject;
        d.time = time;
        d.path = new LTBezierPath(path);
        d.orientToPath = optional != null && optional.ContainsKey("orientToPath") && (bool)optional["orientToPath"];
        tweens.Add(d);
        Place(d);
        return d.id;
    }

    /// <summary>Draws the cubic from a to d with b as the start and c as the end control in 30 gizmo lines.</summary>
    public static void drawBezierPath(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        Vector3 last = a;
        for (int i = 1; i <= 30; i++)
        {
            Vector3 next = LTBezierPath.Cubic(a, b, c, d, i / 30f);
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }

    static void Place(LeanTweenDescr d)
    {
        float ratio = d.time > 0f ? Mathf.Clamp01(d.passed / d.time) : 1f;
        Vector3 position = d.path.point(ratio);
        if (d.orientToPath)
        {
            Vector3 ahead = d.path.point(Mathf.Min(ratio + 0.001f, 1f)) - position;
            if (ahead.sqrMagnitude > 0f) d.trans.transform.rotation = Quaternion.LookRotation(ahead);
        }
        d.trans.transform.position = position;
    }

    void Update()
    {
        foreach (LeanTweenDescr d in tweens.ToArray())
        {
            if (d.trans == null) { tweens.Remove(d); continue; }
            d.passed += Time.deltaTime;
            Place(d);
            if (d.passed >= d.time) tweens.Remove(d);
        }
    }

    void OnDestroy()
    {
        if (runner == this) { runner = null; tweens.Clear(); }
    }
}
