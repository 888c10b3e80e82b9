using UnityEngine;

namespace Norvatia {
/// <summary>
/// Copies local values, so the copy only matches the target in world space when both objects share
/// the same parent space.
/// </summary>
public class CopyTransformParameters : MonoBehaviour {

	/// <summary>
	/// The target transform where this script reads the parameters from.
	/// Try to keep the amount of targets for this script low, cause 
	/// copying the transform parameters is calculation intensive 
	/// and you will burden your FPS.
	/// </summary>
	public Transform target = null;

	// cached transform
	private Transform cachedTransform;

	/// <summary>
	/// If set, the position will be copied.
	/// </summary>
	public bool adaptPosition = true;

	/// <summary>
	/// If set, the rotation will be copied.
	/// </summary>
	public bool adaptRotation = true;

	/// <summary>
	/// If set, the scaling will be copied.
	/// </summary>
	public bool adaptScaling = true;

	/// <summary>
	/// Called when the gameis starting.
	/// </summary>
	private void Start () {
		// Caches the transform once so LateUpdate does not fetch it every frame.
		this.cachedTransform = this.transform;
	}

	/// <summary>
	/// Called every frame, but after all the Update() from other scripts have been executed.
	/// </summary>
	private void LateUpdate () {
		// With no target nothing is written, and the last copied values stay in place.
		if (this.target == null) {
			return;
		}

		if (this.adaptPosition) {
			this.cachedTransform.localPosition = this.target.localPosition;
		}
		if (this.adaptRotation) {
			this.cachedTransform.localRotation = this.target.localRotation;
		}
		if (this.adaptScaling) {
			this.cachedTransform.localScale = this.target.localScale;
		}
	}

	/// <summary>
	/// Sets the target, this script reads the parameters from.
	/// And syncs the positions, if this component is enabled.
	/// </summary>
	/// <param name="target">Target.</param>
	public void SetTarget (Transform target) {
		this.target = target;
		// Caches here as well, so the cache is set even when Start has not run yet.
		this.cachedTransform = this.transform;

		// if the given target is not null, and this component is not enabled, then
		// enable this component. This is a solution to make sure this component
		// will stay enabled, when some other script has disabled it.
		if (this.target != null && !this.enabled) {
			this.enabled = true;
		}
	}

}
}
