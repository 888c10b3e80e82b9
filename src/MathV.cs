/*
 * Static helpers for axis remapping, random ranges, yaw-only direction changes, tolerant vector
 * comparison, sign flipping and aspect ratio.
 */
using UnityEngine;

public static class MathV
{
	public static float MapAxis01(float axisValue)
	{
		// set the value to be between 0 and 1
		axisValue = (axisValue + 1.0f) / 2.0f;
		return axisValue;
	}
	
	public static float PlusMinusRandom(float val)
	{
		// Uniform value in -val to val; 2 gives -2 to 2.
		return -(val) + (val) * 2f * Random.value;
	}
	
	public static float PlusMinusRandom(float min, float max)
	{
		// Uniform value between min and max; 3 and 5 gives 3 to 5.
		return min + (-1f * min + max) * Random.value;
	}
	
	public static Vector3 ModifyDirectionByEulerY(Vector3 dir, float y)
	{
		Vector3 euler = Quaternion.LookRotation(dir).eulerAngles;
    	euler.y += y;
		// Returns a flat unit vector on the XZ plane; any pitch in dir is dropped.
		return new Vector3(Mathf.Sin(euler.y * Mathf.Deg2Rad), 0f, Mathf.Cos(euler.y * Mathf.Deg2Rad));
	}
	
	public static bool CompareVector3(Vector3 a, Vector3 b, float precision)
	{
		// Strict per-axis check, so a difference exactly equal to precision fails.
		return Mathf.Abs(a.x - b.x) < precision && Mathf.Abs(a.y - b.y) < precision && Mathf.Abs(a.z - b.z) < precision;
	}
	
	public static float Mirror(float val)
	{
		return val * -1f;
	}
	
	public static float AspectRatio(Texture2D texture)
	{
		return AspectRatio(texture.width, texture.height);
	}
	
	public static float AspectRatio(float width, float height)
	{
		return width / height;
	}
}
