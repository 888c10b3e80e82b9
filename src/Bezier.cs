/*
 * Samples quadratic and cubic Bezier curves into lists of evenly spaced points. Each curve kind
 * has a GetPointList that clamps the requested count and then calls its own GetPoint for t from 0
 * to 1 inclusive. Square and Cubic evaluate the expanded polynomial, while the DeCasteljau
 * versions reach the same curve by repeated linear interpolation. Apart from the two sampling
 * limits, the classes share no state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// http://en.wikipedia.org/wiki/B%C3%A9zier_curve#Quadratic_B.C3.A9zier_curves
/// http://www.codeproject.com/Articles/25237/Bezier-Curves-Made-Simple
/// </summary>
public class Bezier
{
	/// <summary>
	/// Bounds applied by every GetPointList; a request of 1000 becomes 256, and 0 or a negative
	/// count becomes 4, which keeps samplingRate - 1 at 3 or more so the step division never
	/// divides by zero.
	/// </summary>
	private const int c_MinSamplingRate = 4;
	private const int c_MaxSamplingRate = 256;

	#region Square

	public class Square
	{
		/// <summary>
		/// Calculates a bezier square curve from three given points.
		/// </summary>
		/// <param name="a">Start bezier point</param>
		/// <param name="b">Control point</param>
		/// <param name="c">End point</param>
		/// <param name="samplingRate"></param>
		/// <returns></returns>
		public static List<Vector3> GetPointList(Vector3 a, Vector3 b, Vector3 c, int samplingRate)
		{
			samplingRate = Mathf.Clamp(samplingRate, c_MinSamplingRate, c_MaxSamplingRate);

			List<Vector3> pointList = new List<Vector3>(samplingRate);

			// Dividing by samplingRate - 1 puts the last index at t of 1: with 128 samples the
			// step is 1/127, and i = 127 gives the end point.
			float step = 1.0f / (samplingRate - 1);

			for (int i = 0; i < samplingRate; i++)
			{
				pointList.Add(GetPoint(a, b, c, step * i));
			}

			return pointList;
		}

		public static Vector3 GetPoint(Vector3 a, Vector3 b, Vector3 c, float t)
		{
			// Expanded form of (1-t)²a + 2t(1-t)b + t²c; t = 0 leaves only a and t = 1 leaves only
			// c, while b pulls the curve toward it.
			return (a - 2 * b + c) * (t * t)
				+ (-2 * a + 2 * b) * t
				+ a;
		}
	}

	#endregion

	#region Cubic

	public class Cubic
	{
		/// <param name="a">Start bezier point</param>
		/// <param name="b">Control point</param>
		/// <param name="c">Control point</param>
		/// <param name="d">End point</param>
		/// <param name="samplingRate"></param>
		/// <returns></returns>
		public static List<Vector3> GetPointList(Vector3 a, Vector3 b, Vector3 c, Vector3 d, int samplingRate)
		{
			samplingRate = Mathf.Clamp(samplingRate, c_MinSamplingRate, c_MaxSamplingRate);

			List<Vector3> pointList = new List<Vector3>(samplingRate);

			float step = 1.0f / (samplingRate - 1);

			for (int i = 0; i < samplingRate; i++)
			{
				pointList.Add(GetPoint(a, b, c, d, step * i));
			}

			return pointList;
		}

		public static Vector3 GetPoint(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
		{
			// Expanded cubic Bernstein form: at t = 0 only a remains, at t = 1 the terms sum to d,
			// and b and c shape the curve between them.
			return (-a + 3 * b - 3 * c + d) * (t * t * t)
				+ (3 * a - 6 * b + 3 * c) * (t * t)
				+ (-3 * a + 3 * b) * t
				+ a;
		}
	}

	#endregion

	#region De Casteljau

	public class DeCasteljau
	{
		#region Square

		public class Square
		{
			/// <summary>
			/// Generates an interpolated point list
			/// http://en.wikipedia.org/wiki/De_Casteljau's_algorithm
			/// </summary>
			/// <param name="p0"></param>
			/// <param name="p1"></param>
			/// <param name="p2"></param>
			/// <param name="samplingRate"></param>
			/// <returns></returns>
			public static List<Vector3> GetPointList(Vector3 a, Vector3 b, Vector3 c, int samplingRate)
			{
				samplingRate = Mathf.Clamp(samplingRate, c_MinSamplingRate, c_MaxSamplingRate);

				List<Vector3> pointList = new List<Vector3>(samplingRate);

				float step = 1.0f / (samplingRate - 1);

				for (int i = 0; i < samplingRate; i++)
				{
					pointList.Add(GetPoint(a, b, c, step * i));
				}

				return pointList;
			}

			public static Vector3 GetPoint(Vector3 a, Vector3 b, Vector3 c, float t)
			{
				// Two lerps along the control polygon, then one between their results; with a =
				// (0,0,0), b = (1,2,0), c = (2,0,0) and t = 0.5 this gives q0 = (0.5,1,0), q1 =
				// (1.5,1,0) and the point (1,1,0), the same as Square.GetPoint.
				Vector3 q0 = Vector3.Lerp(a, b, t);
				Vector3 q1 = Vector3.Lerp(b, c, t);

				return Vector3.Lerp(q0, q1, t);
			}
		}

		#endregion

		#region Cubic

		public class Cubic
		{
			/// <summary>
			/// Generates an interpolated point list
			/// http://en.wikipedia.org/wiki/De_Casteljau's_algorithm
			/// </summary>
			/// <param name="p0"></param>
			/// <param name="p1"></param>
			/// <param name="p2"></param>
			/// <param name="samplingRate"></param>
			/// <returns></returns>
			public static List<Vector3> GetPointList(Vector3 a, Vector3 b, Vector3 c, Vector3 d, int samplingRate)
			{
				samplingRate = Mathf.Clamp(samplingRate, c_MinSamplingRate, c_MaxSamplingRate);

				List<Vector3> pointList = new List<Vector3>(samplingRate);

				float step = 1.0f / (samplingRate - 1);

				for (int i = 0; i < samplingRate; i++)
				{
					pointList.Add(GetPoint(a, b, c, d, step * i));
				}

				return pointList;
			}

			public static Vector3 GetPoint(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
			{
				// Three lerps over the control polygon, two over those results and a last one,
				// tracing the same curve as Cubic.GetPoint.
				Vector3 q0 = Vector3.Lerp(a, b, t);
				Vector3 q1 = Vector3.Lerp(b, c, t);
				Vector3 q2 = Vector3.Lerp(c, d, t);

				Vector3 q3 = Vector3.Lerp(q0, q1, t);
				Vector3 q4 = Vector3.Lerp(q1, q2, t);

				return Vector3.Lerp(q3, q4, t);
			}
		}

		#endregion
	}

	#endregion
}
