/*
 * Converts Unity's WheelFrictionCurve into the Inspector-editable WheelFrictionClass, the reverse
 * of its ToWheelFrictionCurve, and blends two curves value by value for
 * WheelFrictionClass.ToWheelFrictionCurveLerped.
 */
using UnityEngine;

public static class WheelFrictionCurveExtensions {
	public static WheelFrictionClass ToFrictionClass(this WheelFrictionCurve curve) {
		WheelFrictionClass c = new WheelFrictionClass();
		c.extremumSlip = curve.extremumSlip;
		c.extremumValue = curve.extremumValue;
		c.asymptoteSlip = curve.asymptoteSlip;
		c.asymptoteValue = curve.asymptoteValue;
		c.stiffness = curve.stiffness;
		return c;
	}

	/// <summary>
	/// Lerps every value of the curve on its own, t clamped to 0..1.
	/// </summary>
	public static WheelFrictionCurve Lerp(this WheelFrictionCurve from, WheelFrictionCurve to, float t) {
		WheelFrictionCurve curve = from;
		// Mathf.Lerp clamps t, so with extremumSlip 0.4 in from and 0.8 in to, t 0.5 gives 0.6 and
		// t 2 gives 0.8.
		curve.extremumSlip = Mathf.Lerp(from.extremumSlip, to.extremumSlip, t);
		curve.extremumValue = Mathf.Lerp(from.extremumValue, to.extremumValue, t);
		curve.asymptoteSlip = Mathf.Lerp(from.asymptoteSlip, to.asymptoteSlip, t);
		curve.asymptoteValue = Mathf.Lerp(from.asymptoteValue, to.asymptoteValue, t);
		curve.stiffness = Mathf.Lerp(from.stiffness, to.stiffness, t);
		return curve;
	}
}
