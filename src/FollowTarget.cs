/*
 * Places this object at its target's position plus optional world and target-relative offsets each
 * LateUpdate, either at once or eased toward it, and drives a LookAtTarget on the same object from
 * here after the move.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowTarget : MonoTargetOffset
{
	public bool _useTimeLerp;
	public bool _useFrameLerp;

	public float _lerpMultiplier = 1.0f;    // The lower the value, the smoother the follow
	public float _lerpFrameValue = 0.5f;

	private LookAtTarget m_LookAtScript;

	protected override void OnEnable ()
	{
		base.OnEnable ();
		m_LookAtScript = GetComponent<LookAtTarget>();
		
		if (m_LookAtScript != null){
			// Its own LateUpdate no longer runs, so it aims only after the new position has been
			// set.
			m_LookAtScript.enabled = false;
		}
	}

	private void  LateUpdate ()
	{
		Target();

		if (m_LookAtScript != null){
			m_LookAtScript.Target();
			m_LookAtScript.UpdateRotation();
		}
	}

	public override void  Target ()
	{
		Vector3 pos = _target.position;
		
		if (_useOffset){
			pos += _offset;
		}
		if (_useRelativeOffset){
			pos += _target.transform.right * _relativeOffset.x;
			pos += _target.transform.up * _relativeOffset.y;
			pos += _target.transform.forward * _relativeOffset.z;
		}
		
		if (_useTimeLerp || _useFrameLerp){
			Vector3 curPos = transform.position;
			// Time mode moves 1 × 0.02 s = 2% of the gap per frame; frame mode at 0.5 halves the
			// gap each frame.
			float f = _lerpMultiplier * Time.deltaTime;
			
			if (_useFrameLerp){
				f = _lerpFrameValue;
			}
			
			Positioning(Vector3.Lerp(curPos, pos, f));
		} else {
			Positioning(pos);
		}
	}

	protected void Positioning (Vector3 pos)
	{
		if (rigidbody) {
			rigidbody.position = pos;
		} else {
			transform.position = pos;
		}
	}
}
