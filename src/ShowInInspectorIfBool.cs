using System;

/// <summary>
/// The boolean field is named by a string, so renaming that field does not update this attribute.
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
/// <summary>
/// Hide the Inspector field this attribute is applied to if a defined boolean-field's value
/// equals to the passed boolean value.
/// </summary>
public class ShowInInspectorIfBool : Attribute
{
	/// <summary>
	/// Name of the boolean field to check.
	/// </summary>
	public string BooleanField;
	/// <summary>
	/// Value to check against.
	/// </summary>
	public bool EqualsValue;

	public ShowInInspectorIfBool (string booleanField, bool equalsValue)
	{
		BooleanField = booleanField;
		EqualsValue = equalsValue;
	}
}
