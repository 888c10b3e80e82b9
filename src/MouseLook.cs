/*
 * Rotates the object from mouse input in one of four modes: yaw and pitch together, yaw only,
 * unclamped yaw, or pitch only. Update adds each frame's axis deltas to the stored angles, clamps
 * them and writes them as local Euler angles. Start seeds the stored yaw from the current
 * rotation.
 */
using UnityEngine;

///<summary>
/// Mouse-Look-Around-Script / First Person Shooter
///</summary>
[AddComponentMenu( "V#Lib/Camera-Control/Mouse Look" )]
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseXFree = 2, MouseY = 3 }
	public RotationAxes axes = RotationAxes.MouseXAndY;

	public float sensitivityX = 15F;
	public float sensitivityY = 15F;

	public float minimumX = -360F;
	public float maximumX = 360F;

	public float minimumY = -60F;
	public float maximumY = 60F;

	public string mouseXAxis = "Mouse X";
	public string mouseYAxis = "Mouse Y";

	public string invertMouseYButton = "Invert Mouse Axis";
	public bool mouseYAxisInvertible = false;

	float rotationX = 0F;
	float rotationY = 0F;
	
	void Update ()
	{
		if( mouseYAxisInvertible && Input.GetButtonDown( invertMouseYButton ) ) 
		{
			// Flipping the sign on each press toggles inversion, and a second press restores the
			// original direction.
			sensitivityY = -1F * sensitivityY;
		}

		if (axes == RotationAxes.MouseXAndY)
		{
			rotationX += Input.GetAxis (mouseXAxis) * sensitivityX;
			rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);

			rotationY += Input.GetAxis (mouseYAxis) * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			// Pitch is written negated, so a positive rotationY looks up. With sensitivity 15 and
			// an axis value of 0.5, rotationY gains 7.5, and 55 plus 7.5 clamps to 60.
			transform.localEulerAngles = new Vector3( -rotationY, rotationX, 0);
		}
		else if (axes == RotationAxes.MouseX)
		{
			rotationX += Input.GetAxis ( mouseXAxis ) * sensitivityX;
			rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);

			transform.localEulerAngles = new Vector3( transform.localEulerAngles.x, rotationX, 0);
		}
		else if(axes == RotationAxes.MouseXFree )
		{
			// Applies the delta relative to the current rotation each frame, with no stored angle
			// and no clamp.
			transform.Rotate(0.0f, Input.GetAxis(mouseXAxis) * sensitivityX, 0.0f);
		}
		else
		{
			rotationY += Input.GetAxis (mouseYAxis) * sensitivityY;
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3( -rotationY , transform.localEulerAngles.y, 0 );
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
	   	if (rigidbody)
			rigidbody.freezeRotation = true;

		// Seeding from the current yaw stops the first frame from snapping the view to zero yaw;
		// rotationY still starts at 0.
		rotationX = transform.localEulerAngles.y;
	}
}
