using System;

/// <summary>
/// Hide the Inspector field this attribute is applied to if a defined enum-field's value
/// equals to the passed enum value. 
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorIfEnum : Attribute
{
	/// <summary>
	/// Name of the Enum field to check.
	/// </summary>
	public string EnumField;
	/// <summary>
	/// Value enum field must equal to.
	/// </summary>
	public object EnumValue;

	/// <summary>
	/// enumValue is boxed as object. Nothing here checks it against the type of the named field.
	/// </summary>
	public ShowInInspectorIfEnum (string enumField, object enumValue)
	{
		EnumField = enumField;
		EnumValue = enumValue;
	}
}
