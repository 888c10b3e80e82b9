// Stand-in for iTween's path helpers (PutOnPath, PointOnPath): a Catmull-Rom spline through the transforms' positions.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static void PutOnPath(GameObject target, Transform[] path, float percent)
    {
        target.transform.position = PointOnPath(path, percent);
    }

    /// <summary>The point at percent (0 first, 1 last node, beyond 1 extrapolated) of a Catmull-Rom spline whose end
    /// controls extend the first and last segment; equal first and last nodes close the loop.</summary>
    public static Vector3 PointOnPath(Transform[] path, float percent)
    {
        int n = path.Length;
        Vector3[] pts = new Vector3[n + 2];
        for (int i = 0; i < n; i++) pts[i + 1] = path[i].position;
        if (pts[1] == pts[n])
        {
            pts[0] = n > 2 ? pts[n - 1] : pts[1];
            pts[n + 1] = n > 2 ? pts[2] : pts[n];
        }
        else
        {
            pts[0] = pts[1] + (pts[1] - (n > 1 ? pts[2] : pts[1]));
            pts[n + 1] = pts[n] + (pts[n] - (n > 1 ? pts[n - 1] : pts[n]));
        }
        int sections = pts.Length - 3;
        int current = Mathf.Min(Mathf.FloorToInt(percent * sections), sections - 1);
        if (current < 0) current = 0;
        float u = percent * sections - current;
        Vector3 a = pts[current], b = pts[current + 1], c = pts[current + 2], d = pts[current + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
