/*
 * Factory helpers for AnimationCurve: straight and eased curves spanning time -1 to 1, sampled
 * sine curves, one preset smoothed shape, and conversion between float arrays and evenly spaced
 * keyframes. Each call builds a new curve.
 */
using UnityEngine;
public class CurveExtended
{
	// Simple linear curves with starting x=-1 and ending x=1 and y values between -1 and 1.
	public static class Linear
	{
		public static AnimationCurve Up()
		{
			return AnimationCurve.Linear(-1, -1, 1, 1);
		}
		public static AnimationCurve Down()
		{
			return AnimationCurve.Linear(-1, 1, 1, -1);
		}
		public static AnimationCurve One()
		{
			return AnimationCurve.Linear(-1, 1, 1, 1);
		}
		public static AnimationCurve Null()
		{
			return AnimationCurve.Linear(-1, 0, 1, 0);
		}
		public static AnimationCurve Zero()
		{
			return Null();
		}
	}

	public static class EaseInOut
	{
		public static AnimationCurve Up()
		{
			return AnimationCurve.EaseInOut(-1, -1, 1, 1);
		}
		public static AnimationCurve Down()
		{
			return AnimationCurve.EaseInOut(-1, 1, 1, -1);
		}
		public static AnimationCurve One()
		{
			return AnimationCurve.EaseInOut(-1, 1, 1, 1);
		}
		public static AnimationCurve Null()
		{
			return AnimationCurve.EaseInOut(-1, 0, 1, 0);
		}
		public static AnimationCurve Zero()
		{
			return Null();
		}
	}

	public static class Circular
	{
		public static AnimationCurve Sin()
		{
			// Ten keys over time 0 to 1 trace one full sine period; the last key sits at 0.9, so
			// the curve stops one step short of closing the cycle.
			return Sin(0, 1, 1, 1, 0, 0, 10);
		}
		public static AnimationCurve Sine_Half_1_1(int samples)
		{
			// Speed 0.5 covers half a period, so values rise from 0 to 1 and fall back toward 0
			// over time 0 to 1.
			return Sin(0f, 1f, 1f, .5f, 0f, 0f, samples);
		}
		public static AnimationCurve Sin(float startTime, float endTime, float amplitude, float speed, float phase, float offset, int resolution)
		{
			// A resolution of 0 gives a curve with no keys.
			Keyframe[] keyframes = new Keyframe[resolution];
			float pi2 = 2 * Mathf.PI;
			// Keys step by (endTime - startTime)/resolution in time and by 2π/resolution in angle,
			// so one period at speed 1 spans startTime..endTime. E.g. 0..1 with 10 samples steps 0.1.
			float radians = pi2 / resolution;
			for (int i = 0; i < resolution; i++)
			{
				float time = startTime + i * (endTime - startTime) / resolution;
				float value = amplitude * Mathf.Sin(speed * i * radians + phase) + offset;
				keyframes[i] = new Keyframe(time, value);
			}
			return new AnimationCurve(keyframes);
		}
	}

	public static class Special
	{
		public static class Lansalia
		{
			public static AnimationCurve DownUp()
			{
				float[] keys_Special_Lansalia_Fall_Up = { -1.00f, -0.50f, 0.00f, 0.00f, 0.00f, 0.00f, 0.00f, 0.00f, 0.50f, 1.00f };
				// FromFloat places these ten values at times 0 to 0.9: falling from -1, flat at 0,
				// then rising to 1.
				AnimationCurve curve = new AnimationCurve(CurveExtended.KeyFrames.FromFloat(ref keys_Special_Lansalia_Fall_Up));
				for (int i = 0; i < curve.length; i++)
				{
					// Each key gets its tangents smoothed with weight 0.5.
					curve.SmoothTangents(i, 0.5f);
				}
				return curve;
			}
		}
	}

	public static class KeyFrames
	{
		public static Keyframe[] FromFloat(ref float[] values)
		{
			return FromFloat(0f, 1f, ref values);
		}
		public static Keyframe[] FromFloat(float startTime, float endTime, ref float[] values)
		{
			float deltaTime = endTime - startTime;
			Keyframe[] keyframes = new Keyframe[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				// Keys step by deltaTime divided by the count, so the last one lands one step
				// before endTime; 4 values over 0 to 1 sit at 0, 0.25, 0.5 and 0.75.
				keyframes[i] = new Keyframe(startTime + i * (deltaTime / values.Length), values[i]);
			}
			return keyframes;
		}
		public static float[] ToFloat(ref AnimationCurve curve)
		{
			// Keeps only the key values and drops the times and tangents; the ref parameter is
			// never reassigned.
			Keyframe[] keyframes = curve.keys;
			float[] values = new float[keyframes.Length];
			for (int i = 0; i < keyframes.Length; i++)
			{
				values[i] = keyframes[i].value;
			}
			return values;
		}
	}
}
