/*
 * Bundles one AnimationCurve per axis to evaluate or blend Vector3 values; all three fields must
 * be set before any call.
 */
using UnityEngine;

[System.Serializable]
public class AnimationCurve3
{
	public AnimationCurve x;
	public AnimationCurve y;
	public AnimationCurve z;

	public AnimationCurve3() : base()
	{
	}

	public Vector3 Evaluate(float t)
	{
		return new Vector3(x.Evaluate(t), y.Evaluate(t), z.Evaluate(t));
	}

	public Vector3 Evaluate(Vector3 t)
	{
		return new Vector3(x.Evaluate(t.x), y.Evaluate(t.y), z.Evaluate(t.z));
	}

	public Vector3 Interpolate(float t, Vector3 a, Vector3 b)
	{
		// Each axis curve gives that axis its blend weight: a.x 2, b.x 6 and weight 0.5 give 4.
		return new Vector3(a.x + (b.x - a.x) * x.Evaluate(t), a.y + (b.y - a.y) * y.Evaluate(t), a.z + (b.z - a.z) * z.Evaluate(t));
	}

	public static AnimationCurve3 Linear(float x1, float y1, float x2, float y2)
	{
		return new AnimationCurve3()
		{
			x = AnimationCurve.Linear(x1, y1, x2, y2),
			y = AnimationCurve.Linear(x1, y1, x2, y2),
			z = AnimationCurve.Linear(x1, y1, x2, y2)
		};
	}
}
