/*
 * Awake subscribes one handler before Start runs, so Start logs a count of 1.
 */
using UnityEngine; 

public class VReflectionTester : MonoBehaviour
{
	#region Delegate Classes to Test
	public delegate void VDel();
	public event VDel _onStart;
	#endregion
	
	#region Hook to Delegates
	void Awake()
	{
		_onStart += new VDel(DelegateFuncStart);
	}
	#endregion
	
	void Start () 
	{
		// The event's name works as a field name because a field-like event is stored in a field
		// of that name.
		int countStart = VReflection.GetEventDelegateCount( this, "_onStart" );
		Debug.Log( "Delegates in chain: " + countStart );
	}
	
	#region Invoke Events
	void OnStart()
	{
		if(_onStart != null)
			_onStart();
	}
	#endregion
	
	#region Functions used
	void DelegateFuncStart()
	{
		Debug.Log( "Hello" );
	}
	#endregion
}
