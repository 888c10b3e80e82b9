using UnityEngine;

public static class Vector3Extensions 
{
	/// <summary>
	/// Sets only the Y-component of this Vector3 to the specified value.
	/// </summary>
	public static Vector3 SetY (this Vector3 instance, float newY)
	{
		// Vector3 is a struct, so the caller's vector is unchanged; the returned value must be
		// used.
		return new Vector3(instance.x, newY, instance.z);
	}

	/// <summary>
	/// Sets only the Z-component of this Vector3 to the specified value.
	/// </summary>
	public static Vector3 SetZ (this Vector3 instance, float newZ)
	{
		return new Vector3(instance.x, instance.y, newZ);
	}

	/// <summary>
	/// Sets only the X-Component of this Vector3 to the specified value.
	/// </summary>
	public static Vector3 SetX (this Vector3 instance, float newX)
	{
		return new Vector3(newX, instance.y, instance.z);
	}

	/// <summary>
	/// Gets a value indicating whether at least one axis of this vector is smaller than the other vector.
	/// If you don't understand what this means don't use it!
	/// </summary>
	public static bool IsOneAxisSmaller(this Vector3 instance, Vector3 other)
	{
		// Strict comparison on each axis. It is true if any one axis is smaller, and equal axes do
		// not count.
		return instance.x < other.x || instance.y < other.y || instance.z < other.z;
	}
	
	/// <summary>
	/// Gets a value indicating whether all axes of this instance are smaller than the other vectors.
	/// If you don't understand what this means don't use it!
	/// </summary>
	public static bool AreAllAxisSmaller(this Vector3 instance, Vector3 other)
	{
		// Every axis must be strictly smaller, so (1,2,3) against (2,3,3) is false.
		return instance.x < other.x && instance.y < other.y && instance.z < other.z;
	}
	
	/// <summary>
	/// Gets clamped versions of the axes of this vector.
	/// If you don't understand what this means don't use it!
	/// </summary>
	public static Vector3 AxesLowerClamped(this Vector3 instance, Vector3 other)
	{
		// Lifts each axis to at least other's value: (1,5,-2) with (0,0,0) gives (1,5,0). There is
		// no upper bound.
		return new Vector3(Mathf.Max(instance.x, other.x), Mathf.Max(instance.y, other.y), Mathf.Max(instance.z, other.z));
	}

	/// <summary>
	/// Ins the direction.
	/// </summary>
	/// <returns>The resulting vector.</returns>
	/// <param name="instance">Instance.</param>
	/// <param name="direction">Direction.</param>
	public static Vector3 InDirection(this Vector3 instance, Vector3 direction)
	{
		// Same component-wise product as Vector3Extended.InDirection and Vector3.Scale.
		return new Vector3(instance.x * direction.x, instance.y * direction.y, instance.z * direction.z);
	}
	
	/// <summary>
	/// Gets the absolute version of this vector. So on all axes are only
	/// positive values.
	/// </summary>
	public static Vector3 Abs(this Vector3 instance)
	{
		return new Vector3(Mathf.Abs(instance.x), Mathf.Abs(instance.y), Mathf.Abs(instance.z));
	}
}
