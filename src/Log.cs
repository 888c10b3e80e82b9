/*
 * Buffers text and sends it to the Unity console as a plain message, warning or error, clearing
 * the buffer after each send. A global static switch and a per-instance override decide whether
 * anything is sent.
 */
using UnityEngine;

public class Log 
{
	private string msgSlot;
	public static bool active = true;
	
	#region Member
	public bool manualActivation;
	#endregion
	
	#region Constructors
	public Log()
	{
		this.Empty();
	}
	#endregion
	
	public void Empty()
	{
		msgSlot = string.Empty;
	}
	public void Add(string msg)
	{
		msgSlot += msg;
	}
	public void AddNl(string msg)
	{
		this.Add(msg + "\n");
	}
	public void AddLine()
	{
		this.AddNl("----------------------------------------------------------------------");
	}
	
	
	#region Logging Functions
	public void LogNone() 
	{
		// Output is skipped only when both switches are off; the buffer is then kept and keeps
		// growing with later Add calls.
		if(!active && !manualActivation) return;
		
		Debug.Log(msgSlot);
		Empty();
	}
	
	public void LogWarning() 
	{
		if(!active && !manualActivation) return;
		
		Debug.LogWarning(msgSlot);
		Empty();
	}
	
	public void LogError() 
	{
		if(!active && !manualActivation) return;

		Debug.LogError(msgSlot);
		Empty();
	}
	#endregion
}
