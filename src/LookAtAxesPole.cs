/*
 * Each LateUpdate, turns the object gradually toward a fixed world direction.
 */
using UnityEngine;

public class LookAtAxesPole : MonoBehaviour 
{
	public float speed = 8f;
	private Transform mTrans;
	public Vector3 _lookAtAxis = Vector3.forward;
	
	private void OnEnable() { mTrans = transform; }
	
	private void LateUpdate()
	{
		// The position cancels out, so the target is just _lookAtAxis.
		Vector3 target = (mTrans.position + _lookAtAxis) - mTrans.position;
		Quaternion newDir = Quaternion.LookRotation(target);
		
		// At speed 8 and 60 frames per second, each frame closes about 13 percent of the remaining
		// angle.
		mTrans.rotation = Quaternion.Slerp(mTrans.rotation, newDir, Mathf.Clamp01(speed * Time.deltaTime));
	}
}
