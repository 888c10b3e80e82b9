using UnityEngine;

public class SineMoveAlongLocalAxis : MonoBehaviour {
	private Vector3 origin;
	private Vector3 direction;
	public float amplitude = 1f;
	public float timeMultiplier = 1f;
	
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable(){
		// Origin and direction are frozen on enable. Rotating the object afterwards does not
		// change its path.
		this.origin = this.transform.position;
		this.direction = this.transform.forward;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		// Uses the global Time.time, so after re-enabling the motion resumes at the global phase.
		// The offset stays within -amplitude..amplitude along the direction.
		this.transform.position = this.origin + this.direction * this.amplitude * Mathf.Sin(Time.time * this.timeMultiplier);
	}
	
	private void OnDrawGizmos(){
		Gizmos.color = new Color(1f, 1f, 1f, 0.25f);
		Gizmos.DrawRay(this.transform.position, this.transform.forward * amplitude);
		Gizmos.DrawRay(this.transform.position, -this.transform.forward * amplitude);
	}
	
	/// <summary>
	/// Restores the position and facing captured at the last enable; before any enable it leaves the object as it is.
	/// </summary>
	public void Reset(){
		if (this.direction == Vector3.zero)
			return;
		this.transform.position = this.origin;
		this.transform.forward = this.direction;
	}
}
