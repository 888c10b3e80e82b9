using UnityEngine;

[System.Serializable]
public class Vector3MinMax 
{
	public Vector3 _min = Vector3.zero;
	public Vector3 _max = Vector3.one;
	
	#region Constructors
	
	public Vector3MinMax(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
	{
		_min = new Vector3(minX, minY, minZ);
		_max = new Vector3(maxX, maxY, maxZ);
	}
	
	#endregion
	
	/// <summary>
	/// Gets the random vector.
	/// </summary>
	/// <value>The random vector.</value>
	public static Vector3 RandomOne 
	{
		// Each component is an independent draw from 0 to 1 inclusive.
		get { return new Vector3( UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value ); }
	}

	/// <summary>
	/// Random vector between min and max.
	/// </summary>
	/// <returns>The random.</returns>
	public Vector3 Random ()
	{
		var vec3 	= Vector3.zero;
		// Each axis uses its own draw, so results spread over the whole box between _min and _max.
		vec3.x 		= _min.x + (_max.x - _min.x) * UnityEngine.Random.value;
		vec3.y 		= _min.y + (_max.y - _min.y) * UnityEngine.Random.value;
		vec3.z 		= _min.z + (_max.z - _min.z) * UnityEngine.Random.value;
		return vec3;
	}

	/// <summary>
	/// Random vector between min and max.
	/// </summary>
	/// <returns>The random.</returns>
	public Vector3 RandomUniform ()
	{
		// One draw shared by all axes, so results lie on the line from _min to _max; 0.5 gives the
		// midpoint.
		float rndUniform= UnityEngine.Random.value;
		var vec3 		= Vector3.zero;
		vec3.x 			= _min.x + (_max.x - _min.x) * rndUniform;
		vec3.y 			= _min.y + (_max.y - _min.y) * rndUniform;
		vec3.z 			= _min.z + (_max.z - _min.z) * rndUniform;
		return vec3;
	}

	/// <summary>
	/// Convert the Normalized coordinates into material coordinates
	/// </summary>
	/// <param name="normalized">Normalized.</param>
	public Vector3 FromNormalized (Vector3 normalized)
	{
		Vector3 diff 		= GetDifference();
		// Negative inputs scale by -_min and positive inputs by _max, so -1 maps to _min and 1 to
		// _max. With min -2 and max 4, -0.5 gives -1 and 0.5 gives 2.
		return new Vector3(
			normalized.x <= 0f ? normalized.x * -_min.x : normalized.x * _max.x,
			normalized.y <= 0f ? normalized.y * -_min.y : normalized.y * _max.y,
			normalized.z <= 0f ? normalized.z * -_min.z : normalized.z * _max.z );
	}
	
	public Vector3 GetDifference()
	{
		// Absolute per-axis extent, so a min above max still gives a positive size.
		return new Vector3( Mathf.Abs(_max.x - _min.x), Mathf.Abs(_max.y - _min.y), Mathf.Abs(_max.z - _min.z) );
	}
}
