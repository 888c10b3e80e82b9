using UnityEngine;

// Require a character motor to be attached to the same game object
[RequireComponent(typeof(CharacterMotor))]
[AddComponentMenu("Character/FPS Input Controller")]
public class FPSInputController : MonoBehaviour
{
	private CharacterMotor mMotor;
	private CharacterUser mUser;
	public string horizontalAxis = "Horizontal";
	public string verticalAxis = "Vertical";
	public string jumpButton = "Jump";
	public string useButton = "Use";
	
	void Awake() {
		mMotor = GetComponent<CharacterMotor>();
		// May be null because CharacterUser is not required; use input is then ignored.
		mUser = GetComponent<CharacterUser>();
	}
	
	void Update () {
		// set input
		Vector3 directionVector = new Vector3(Input.GetAxis(horizontalAxis), 0, Input.GetAxis(verticalAxis));
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			// Input (1,0,1) has length 1.41, is clamped to 1 and squared, so diagonals are no
			// faster; half stick 0.5 gives 0.25.
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1.0f, directionLength);

			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;

			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		mMotor.inputMoveDirection = transform.rotation * directionVector;
		mMotor.inputJump = Input.GetButton(jumpButton);
		
		if (mUser != null) {
			// Set in the press frame and kept until CharacterUser reads it in FixedUpdate and clears it.
			mUser.Use |= Input.GetButtonDown(useButton);
		}
	}
}
