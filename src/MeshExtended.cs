using UnityEngine;

public class MeshExtended
{
	/// <summary>
	/// Returns the local bounds in Vector3. Bounds do not scale with a object!
	/// </summary>
	public static Vector3 GetBounds(GameObject gameObject)
	{
		// The object must have a MeshFilter. The null check only covers a filter with no mesh
		// assigned.
		Mesh mesh = (gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
		if(mesh == null)
		{
			Debug.LogError("Mesh is NULL!");
			// Zero is also what a degenerate mesh returns, so callers can't tell the two apart.
			return Vector3.zero;
		}
		// Mesh bounds are in mesh space, ignoring position, rotation and scale.
		return mesh.bounds.size;
	}
	/// <summary>
	/// Returns the local bounds in Vector3.
	/// </summary>
	/// <param name='scale'>
	/// use object scale
	/// </param>
	public static Vector3 GetBounds(GameObject gameObject, bool scale)
	{
		Vector3 size = GetBounds(gameObject);
		// Scales per axis by localScale only, not parent scale, e.g. size (1,2,1) at scale (2,2,2)
		// gives (2,4,2).
		return Vector3.Scale(size, scale ? gameObject.transform.localScale : Vector3.one);
	}
	
	/// <summary>
	/// Returns the Local Center.
	/// </summary>
	public static Vector3 GetBoundCenter(GameObject gameObject)
	{
		Mesh mesh = (gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
		if(mesh == null)
		{
			Debug.LogError("Mesh is NULL!");
			return Vector3.zero;
		}
		return mesh.bounds.center;
	}
	/// <summary>
	/// Returns the Local Center.
	/// </summary>
	/// <param name='scale'>
	/// use object scale
	/// </param>
	public static Vector3 GetBoundCenter(GameObject gameObject, bool scale)
	{
		Vector3 center = GetBoundCenter(gameObject);
		// Only localScale is applied to the center, not rotation or position.
		return Vector3.Scale(center, scale ? gameObject.transform.localScale : Vector3.one);
	}
}
