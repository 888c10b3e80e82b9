/*
 * Serializable float range with helpers for its width, its midpoint and linear interpolation
 * between its ends.
 */
using UnityEngine;

[System.Serializable]
public class FloatMinMax
{
  public float min;
  public float max = 1f;

  public FloatMinMax(float min, float max)
  {
    this.min = min;
    this.max = max;
  }

  public float GetDifference()
  {
    return max - min;
  }

  public float GetMedian()
  {
    return (min + max)/2f;
  }

  /// <summary>
  /// n is not clamped: with min 2 and max 6, n 0.25 gives 3 and n 1.5 gives 8.
  /// </summary>
  public float GetFromNormalized(float n)
  {
    return min + (max-min)*n;
  }
}
