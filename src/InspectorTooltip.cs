/*
 * Attribute that carries a tooltip text for a field or property.
 */
using System;

[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class InspectorTooltip : Attribute 
{
	public InspectorTooltip (string tooltip)
	{
		Tooltip = tooltip;
	}

	public string Tooltip 
	{
		get;
		set;
	}
}
