/*
 * Aims at the target only while the direction to it stays inside a cone around the forward
 * captured on enable (dot 0.5 means 60°); otherwise it looks along that forward.
 */
using UnityEngine;

public class LookAtTargetDotProduct : LookAtTarget
{ 
	public float minDotProduct = 0.5f;
	Vector3 initialForward = Vector3.forward;

	protected override void OnEnable ()
	{
		base.OnEnable ();
		initialForward = transform.forward;
	}
	
	public override void Target ()
	{
        Vector3 toTarget = (_target.position - transform.position).normalized;
		float dot = Vector3.Dot (initialForward, toTarget);
		
		if (dot < minDotProduct)
		{
			lookAtPos = transform.position + initialForward;
		} else 
		{
			base.Target ();
		}
	}
}
