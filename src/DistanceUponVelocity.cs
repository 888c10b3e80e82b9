using UnityEngine;

/// <summary>
/// Keeps this object on a fixed line from the target and only varies the distance along it. The
/// direction is taken once at Start.
/// </summary>
public class DistanceUponVelocity : MonoBehaviour {

	public Transform target;

	private float crtVelocity;

	/// <summary>
	/// Basicly the minimum distance from "target"
	/// to the current position of this gameObject.
	/// </summary>
	public FloatMinMax distance = new FloatMinMax(10f, 20f);

	/// <summary>
	/// The current velocity will determmn the current distance.
	/// </summary>
	public FloatMinMax velocity = new FloatMinMax(35f, 100f);

	public AnimationCurve translation = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	private Vector3 direction = Vector3.forward;

	private Vector3 lastTargetPosition;

	// Use this for initialization
	void Start () {
		// Direction from the target to this object. If both start at the same position, this
		// vector is zero and the object stays on the target.
		this.direction = this.transform.position - this.target.position;
		this.direction.Normalize();
		this.crtVelocity = 0f;
		this.lastTargetPosition = this.target.position;
	}

	// Update is called once per frame
	void LateUpdate () {
		// The target's speed over the last frame, in units per second.
		this.crtVelocity = (this.target.position - this.lastTargetPosition).magnitude / Time.deltaTime;
		this.lastTargetPosition = this.target.position;
		this.SetDistance();
	}

	/// <summary>
	/// Sets the distance from "target" to this gameObject, upon the
	/// current velocity, the target has.
	/// </summary>
	private void SetDistance () {
		// Example: target at the origin, direction (0,0,1) and distance 12 give the position
		// (0,0,12).
		this.transform.position = this.target.position + this.direction * this.GetDistanceAtVelocity();
	}

	/// <summary>
	/// Gets the distance at velocity, which the "target" currently has.
	/// </summary>
	/// <returns>The distance at velocity.</returns>
	private float GetDistanceAtVelocity () {
		// first calculate the normalized position of the current velocity
		// between the given velocity range
		float normalized = (this.crtVelocity - this.velocity.min) / (this.velocity.max - this.velocity.min);
		// Example: with the velocity range 35..100 and a current velocity of 67.5, the normalized
		// value is (67.5-35)/65 = 0.5; it goes through the translation curve.
		return this.distance.GetFromNormalized(this.translation.Evaluate(normalized));
	}

}
