using System;

/// <summary>
/// Defines which method shall replace the default drawing of the field in the
/// Inspector. 
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class CustomDrawMethod : Attribute
{
	public string DrawMethod;
	public object[] Parameters;

	public CustomDrawMethod (string drawMethod)
	{
		DrawMethod = drawMethod;
		// Empty array rather than null, so ParametersToString can loop over it.
		Parameters = new object[0];
	}

	public CustomDrawMethod (string drawMethod, params object[] parameters)
	{
		DrawMethod = drawMethod;
		Parameters = parameters;
	}

	public string ParametersToString ()
	{
		string result = string.Empty;

		// Each value gets a leading ", ", so {1, "a"} gives ", 1, a". A null element throws.
		for (int i = 0; i < Parameters.Length; i++) 
		{
			result += ", " + Parameters[i].ToString();	
		}

		return result;
	}
}
