using System;

/// <summary>
/// Use this to easily allow for float values that you set in the Inspector to be clamped 
/// within a limited range using the inspectors slider
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class FloatSliderInInspector : Attribute
{
	public float MinValue;
	public float MaxValue;

	/// <summary>
	/// Bounds are stored as given. Nothing here checks that minValue is below maxValue.
	/// </summary>
	public FloatSliderInInspector (float minValue, float maxValue)
	{
		MinValue = minValue;
		MaxValue = maxValue;
	}
}
