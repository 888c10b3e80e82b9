using UnityEngine;

/// <summary>
/// The forward and sideways friction of one wheel.
/// </summary>
public struct WheelFrictionCurve2 {
	public WheelFrictionCurve _forward;
	public WheelFrictionCurve _sideways;

	public static WheelFrictionCurve2 FromWheelCollider(WheelCollider wc) {
		WheelFrictionCurve2 curves = new WheelFrictionCurve2();
		curves._forward = wc.forwardFriction;
		curves._sideways = wc.sidewaysFriction;
		return curves;
	}
}
