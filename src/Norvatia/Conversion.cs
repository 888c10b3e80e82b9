using UnityEngine;

namespace Norvatia {
public class Conversion
{

	/// <summary>
	/// 10 m/s times 3.6 gives 36 km/h.
	/// </summary>
	public const float MS2KMH = 3.6f;
	public const float MS2MPH = 2.23694f;
	/// <summary>
	/// Rounded 1/3.6, so a round trip is not exact: 36 km/h comes back as 10.000008 m/s.
	/// </summary>
	public const float KMH2MS = 0.277778f;

	public Conversion ()
	{

	}

	public static float ms2kmh(float ms) {
		return ms * Conversion.MS2KMH;
	}

	public static float ms2mph(float ms) {
				return ms * Conversion.MS2MPH;
	}

	public static float kmh2ms(float kmh) {
					return kmh * Conversion.KMH2MS;
	}

	public static byte[] GetBytes(string str){
		// Characters outside ASCII become '?', so text with accents cannot be restored exactly.
		return System.Text.Encoding.ASCII.GetBytes(str);
	}
	
	public static string GetString(byte[] bytes ){
		return System.Text.Encoding.ASCII.GetString(bytes);
	}

	// ---------------------------------- info ------------------------------------
	// Geometry classes
	// Vector3 are slow. So it is better to convert to Vector2
	public static Vector2[] GetVector2ArrayFrom(Vector3[] array){
		Vector2[] result = new Vector2[array.Length];
		for (int i=0; i< result.Length; i++) {
			// The implicit Vector3 to Vector2 conversion keeps x and y and drops z.
			result[i] = array[i]; // no really. No need to do anything else., unless somehow the x component needs to be reversed.
		}
		
		return result;
	}
	
	// since the geometry was built for XY coordinate with 2 components (x,y)
	// then we need to turn those into Unity's Vector3 XZ coordinates.
	public static Vector3[] GetVector3ArrayFrom(Vector2[] array){
		Vector3[] result = new Vector3[array.Length];
		for (int i=0; i< array.Length; i++) {
			// Plane y becomes world z, and height is always 0: (3,4) becomes (3,0,4).
			result[i] = new Vector3(array[i].x, 0, array[i].y); // no really
		}
		
		return result;
	}
	
	// will convert _array of 2d coordinates (XY) into 3d (XZ) coordinates and scaling it correspondingly
	public static Vector3[] GetVector3ArrayFrom(Vector2[] array, Vector2 scaling)
	{
		Vector3[] result = new Vector3[array.Length];

		for (int i=0; i<array.Length; i++)
		{
			// Each axis is scaled separately: (3,4) with scaling (2,0.5) becomes (6,0,2).
			result[i] = new Vector3(array[i].x * scaling.x, 0, array[i].y * scaling.y);
		}
		
		return result;
	}

	public static Vector3[] XYToXZ(Vector3[] array, Vector2 scaling)
	{
		Vector3[] result = new Vector3[array.Length]; // all of them are in XY local coordinates with their z clamped at Zero
		
		for (int i=0; i<array.Length; i++)
		{
			// Local XY coordinates are converted into world XZ coordinates
			result[i] = new Vector3(array[i].x * scaling.x, 0, array[i].y * scaling.y);
		}
		
		return result;
	}

	// Nothing else is changed compared to GetVector2ArrayFrom(Vector3[] array), except the new List<Vector3>
	public static System.Collections.Generic.List<Vector3> GetVector3ListFrom(Vector2[] array){
		System.Collections.Generic.List<Vector3> listOf = new System.Collections.Generic.List<Vector3>( array.Length );
		for (int i=0; i< array.Length; i++) {
			// The implicit Vector2 to Vector3 conversion sets z to 0, so points stay in XY rather
			// than XZ.
			listOf.Add(array[i]); // no really
		}
		
		return listOf;
	}


}
}
