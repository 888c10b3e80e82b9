using UnityEngine;

/// <summary>
/// A WheelFrictionCurve as a class the Inspector can edit; the defaults are those of a new wheel's
/// forward friction.
/// </summary>
[System.Serializable]
public class WheelFrictionClass {
	public float extremumSlip = 0.4f;
	public float extremumValue = 1f;
	public float asymptoteSlip = 0.8f;
	public float asymptoteValue = 0.5f;
	public float stiffness = 1f;

	public WheelFrictionClass() {
	}

	public WheelFrictionCurve ToWheelFrictionCurve() {
		WheelFrictionCurve curve = new WheelFrictionCurve();
		curve.extremumSlip = this.extremumSlip;
		curve.extremumValue = this.extremumValue;
		curve.asymptoteSlip = this.asymptoteSlip;
		curve.asymptoteValue = this.asymptoteValue;
		curve.stiffness = this.stiffness;
		return curve;
	}

	/// <summary>
	/// Moves each value of from toward this one by t (0 keeps from, 1 gives this).
	/// </summary>
	public WheelFrictionCurve ToWheelFrictionCurveLerped(WheelFrictionCurve from, float t) {
		return from.Lerp(ToWheelFrictionCurve(), t);
	}
}
