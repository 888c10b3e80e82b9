using System;
using UnityEngine;

public class Vector3Extended 
{
	/// <summary>
	/// Gets the up zero.
	/// </summary>
	public static Vector3 UpZero
	{
		// Multiplying component-wise by this keeps x and z and zeroes y.
		get { return new Vector3(1f, 0f, 1f); }
	}

	/// <summary>
	/// Randoms the specified min.
	/// </summary>
	/// <returns>The random vector with the randomly distributed elements.</returns>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static Vector3 Random( float min, float max )
	{
		// Each axis gets its own draw from the same range.
		return new Vector3(UnityEngine.Random.Range( min, max ), UnityEngine.Random.Range( min, max ), UnityEngine.Random.Range( min, max ));
	}

	/// <summary>
	/// Ins the direction.
	/// </summary>
	/// <returns>The resulting vector.</returns>
	/// <param name="instance">Instance.</param>
	/// <param name="direction">Direction.</param>
	public static Vector3 InDirection(Vector3 instance, Vector3 direction)
	{
		// Component-wise product, like Vector3.Scale: (1,2,3) and (4,5,6) give (4,10,18).
		return new Vector3(instance.x * direction.x, instance.y * direction.y, instance.z * direction.z);
	}
}
