using UnityEngine;

[ExecuteInEditMode]
public class LookAtTarget : MonoTargetOffset
{
	public enum UpdateType {
		LateUpdate,
		InvokeRepeating
	}
	
	//This mode can save some calculations
	//Only useful when we know that target doesn't frequently change his position
	public UpdateType updateType;
	
	
	//Command the camera to move more smoothly
	public bool _useSlerp;
	
	protected Vector3 lookAtPos;
	
	public float _slerpMultiplier = 1.0f;	// The lower the value, the smoother the follow
	
	public float repeatingInterval = 0.1f;
	
	private void  Start ()
	{
		if (updateType == UpdateType.InvokeRepeating){
			// Target runs every repeatingInterval seconds, but the rotation still updates each
			// frame toward the last sampled point.
			InvokeRepeating ("Target", 0, repeatingInterval);
		}
	}

	private void  LateUpdate ()
	{
		if (updateType == UpdateType.LateUpdate){
			Target ();
		}
		
		UpdateRotation ();
	}

	public override void  Target ()
	{
		lookAtPos = _target.position;
		
		if (_useOffset){
			lookAtPos += _offset;
		}
		if (_useRelativeOffset){
			lookAtPos += _target.transform.right * _relativeOffset.x;
			lookAtPos += _target.transform.up * _relativeOffset.y;
			lookAtPos += _target.transform.forward * _relativeOffset.z;
		}
	}

	public void  UpdateRotation ()
	{
		if (_useSlerp){
			Quaternion curRot = transform.rotation;
			Quaternion wantedRot = Quaternion.LookRotation(lookAtPos - transform.position);
			// Slerps at _slerpMultiplier per second, so at 1 and 60 fps each frame closes about
			// 1/60 of the angle.
			float f = _slerpMultiplier * Time.deltaTime;
			
			transform.rotation = Quaternion.Slerp(curRot, wantedRot, f);
		} else {
			transform.LookAt (lookAtPos);
		}
	}
}
