using UnityEngine;

namespace Norvatia {
public class TranslateSine : MonoBehaviour {

	private Vector3 origin;
	
	/// <summary>
	/// The sine wave for translating a transform.
	/// </summary>
	public Sine sine = new Sine(0f, 1f, 0f, 1f);
	
	/// <summary>
	/// The axis to translate on.
	/// </summary>
	public Vector3 axis = Vector3.up;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable(){
		// Stores the local position, so the motion is relative to the parent and OnDisable can
		// restore it.
		this.origin = this.transform.localPosition;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		// The length of axis scales the offset. For example, an axis of (0,2,0) doubles the travel
		// of the default Vector3.up.
		this.transform.localPosition = this.origin + this.axis * this.sine.Update(Time.deltaTime);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable(){
		this.transform.localPosition = this.origin;
	}
}
}
