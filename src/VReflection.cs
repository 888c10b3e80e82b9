/*
 * Counts the handlers attached to an event or delegate field by reading the field through
 * reflection, and returns 0 when the field is null.
 */
using UnityEngine; 
using System;
using System.Reflection;

public static class VReflection 
{
	public static int GetEventDelegateCount 
	(
		object obj,
		string   fieldName
	)
	{
		FieldInfo field		= obj.GetType ().GetField( fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
		Delegate  del		= (Delegate)field.GetValue(obj);
		return del != null ? del.GetInvocationList().Length : 0;
	}
}
