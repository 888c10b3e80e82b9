using UnityEngine;

/// <summary>
/// Smoothly varying values driven by Time.time through one shared, lazily created noise instance.
/// </summary>
public class SmoothRandom 
{
	static FractalNoise s_Noise;

	/// <summary>
	/// Returns a random point inside a sphere
	/// </summary>
	public static Vector3 GetVector3 (float speed)
	{
		float v = Time.time * 0.01f * speed;
		// The three axes differ only in the second argument.
		return new Vector3(GetFractalNoise().HybridMultifractal( v, 15.73f, 0.58f ), GetFractalNoise().HybridMultifractal( v, 63.94f, 0.58f ), GetFractalNoise().HybridMultifractal( v, 0.2f, 0.58f ));
	}

	/// <summary>
	/// Returns a random float from -1 to 1 with a smooth distribution
	/// </summary>
	public static float Get (float speed)
	{
		float v = Time.time * 0.01f * speed;
		// The extra factor of 0.01 makes this vary 100 times slower than GetVector3 at the same
		// speed.
		return GetFractalNoise().HybridMultifractal( v * 0.01f, 15.7f, 0.65f);
	}

	/// <summary>
	/// Access the noise function directly. Don't use this unless you know what you're doing.
	/// </summary>
	static FractalNoise GetFractalNoise ()
	{
		if (s_Noise == null)
			s_Noise = new FractalNoise( 1.27f, 2.04f, 8.36f );

		return s_Noise;
	}
}
