/*
 * Base holding a target and optional world and target-relative offsets; enabling it without a
 * target disables it, and subclasses override Target.
 */
using UnityEngine;

public class MonoTargetOffset : MonoBehaviour
{
	public Transform _target;
	public bool _useOffset;
	public bool _useRelativeOffset;
	
	public Vector3 _offset = Vector3.zero;
	public Vector3 _relativeOffset = Vector3.zero;

	protected virtual void OnEnable ()
	{
		if (_target == null) {
			this.enabled = false;
			return;
		}
	}
	// Called when you define your target //
	public virtual void Target ()
	{}
}
