/*
 * Draws debug line shapes with Debug.DrawLine: a dashed segment, a path through a list of points,
 * and a dashed segment whose dashes slide over time. Each line lasts one frame by default, so
 * callers repeat these calls every frame.
 */
using UnityEngine;

public class DrawLineExtended
{
  public static void Dotted(Vector3 posA, Vector3 posB, Color color, float meat, float space)
  {
    Vector3 dist = posB - posA;
    float all = Vector3.Distance(posA, posB);

    // The dash count is the length divided by one dash-plus-gap period, then rounded; e.g. length
    // 10, meat 1 and space 1 give 5 dashes starting every 2 units.
    int samples = Mathf.RoundToInt(all/(meat + space));

    for(int i=0; i<samples; i++)
    {
      Vector3 pos = posA + i * (dist/samples);
      Debug.DrawLine(pos, pos + (dist.normalized) * meat, color);
    }
  }

  public static void Path(ref System.Collections.Generic.List<Vector3> points, Color color)
  {
    for(int i = 0; i<points.Count - 1; i++)
    {
      Debug.DrawLine(points[i], points[i+1], color);
    }
  }

  public static class Animated
  {
    public static void Dotted(Vector3 posA, Vector3 posB, Color color, float flesh, float space, float speed)
    {
      float interval = flesh/space;

      float time = Time.timeSinceLevelLoad;
      Vector3 dist = posB - posA;
      float all = Vector3.Distance(posA, posB);

      int samples = Mathf.RoundToInt(all/(flesh + space));

      // The shift grows with time modulo flesh/space and then snaps back, moving every dash
      // together along the segment.
      Vector3 movingThings = dist.normalized * (flesh + space) * ((time%interval) * speed);

      for(int i=0; i<(samples-1); i++)
      {
        Vector3 pos = posA + i * (dist/samples);
        Debug.DrawLine(pos + movingThings, pos + movingThings + (dist.normalized) * flesh, color);
      }
    }
  }
}
