using System;

/// <summary>
/// Use this to easily allow for int values that you set in the Inspector to be clamped 
/// within a limited range using the inspectors slider
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class IntSliderInInspector : Attribute
{
	public int MinValue;
	public int MaxValue;

	/// <summary>
	/// Bounds are stored as given. Nothing here checks that minValue is below maxValue.
	/// </summary>
	public IntSliderInInspector (int minValue, int maxValue)
	{
		MinValue = minValue;
		MaxValue = maxValue;
	}
}
