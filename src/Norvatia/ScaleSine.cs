using UnityEngine;

namespace Norvatia {
public class ScaleSine : MonoBehaviour {

	private Vector3 origin;
	
	/// <summary>
	/// The sine wave for altering the scale.
	/// </summary>
	public Sine sine = new Sine(0.5f, 0.5f, 0f, 1f);

	/// <summary>
	/// With this, you determine the amplitude for the
	/// sine wave on every axis.
	/// </summary>
	public Vector3MinMax scale = new Vector3MinMax(1f, 1f, 1f, 2f, 2f, 2f);
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable(){
		// Stores the scale on enable so OnDisable can restore it. While enabled, the original
		// scale is replaced entirely.
		this.origin = this.transform.localScale;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		// The scale is _min plus the difference times the sine value, so a sine value of 0 yields
		// exactly _min.
		this.transform.localScale = this.scale._min + this.scale.GetDifference() * this.sine.Update(Time.deltaTime);
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	private void OnDisable(){
		this.transform.localScale = this.origin;
	}
}
}
