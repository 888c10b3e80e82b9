using UnityEngine;

namespace Norvatia {
public class ShiftTransform : MonoBehaviour {

	/// <summary>
	/// The initital position.
	/// </summary>
	private Vector3 mOrigin;

	/// <summary>
	/// Determines, whether to use Vector3.Lerp
	/// to move to 'aimShift position'.
	/// </summary>
	public bool lerpShift = false;

	/// <summary>
	/// Determines, how far this script
	/// can manipulate the 3D model.
	/// </summary>
	public Vector3MinMax shiftScope = 
		new Vector3MinMax(
			-1f, -1f, -1f, 
			1f, 1f, 1f
		);

	/// <summary>
	/// Manipulates the lerp speed, when
	/// 'lerpShift' is true;
	/// </summary>
	public float lerpMultiplier = 1f;

	/// <summary>
	/// The current position of the
	/// 3D model normalized to 'shiftScope'
	/// </summary>
	private Vector3 mCurrentNormalizedShift = 
		Vector3.zero;

	/// <summary>
	/// The position to shift the 3D model
	/// to, normalized to 'shiftScope'.
	/// </summary>
	private Vector3 mAimNormalizedShift = 
		Vector3.zero;

	/// <summary>
	/// Determines, whether to read
	/// the 'axesNameX' parameter.
	/// </summary>
	public bool readXAxis = true;

	/// <summary>
	/// The name of the X axis in "Edit > 
	/// Project Settings > Input".
	/// </summary>
	public string axesNameX = "Horizontal";

	/// <summary>
	/// Determines, whether to read
	/// the 'axesNameY' parameter.
	/// </summary>
	public bool readYAxis = true;

	/// <summary>
	/// The name of the Y axis in "Edit > 
	/// Project Settings > Input".
	/// </summary>
	public string axesNameY = "Vertical";

	/// <summary>
	/// Determines, whether to read
	/// the 'axesNameZ' parameter.
	/// </summary>
	public bool readZAxis = true;

	/// <summary>
	/// The name of the Z axis in "Edit > 
	/// Project Settings > Input".
	/// </summary>
	public string axesNameZ = "Mouse Y";

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable () {
		// The world position taken on enable is the anchor. Moving the object by other means while
		// enabled is overwritten on the next frame.
		this.mOrigin = this.transform.position;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		// Axes switched off read 0, so that axis stays at the origin's value rather than keeping
		// its last shift.
		this.mAimNormalizedShift = new Vector3(
			this.readXAxis ? Input.GetAxis(this.axesNameX) : 0f,
			this.readYAxis ? Input.GetAxis(this.axesNameY) : 0f,
			this.readZAxis ? Input.GetAxis(this.axesNameZ) : 0f
		);

		if (this.lerpShift) {
			// Eases the current shift toward the input. Vector3.Lerp clamps the factor, so
			// deltaTime * lerpMultiplier of 1 or more snaps straight to the input.
			this.mCurrentNormalizedShift = Vector3.Lerp(
				this.mCurrentNormalizedShift,
				this.mAimNormalizedShift,
				Time.deltaTime * this.lerpMultiplier
			);
		} else {
			this.mCurrentNormalizedShift = this.mAimNormalizedShift;
		}

		// The offset is always added to the stored origin, so shifts never accumulate between
		// frames.
		this.transform.position = this.mOrigin + this.shiftScope.FromNormalized(this.mCurrentNormalizedShift);
	}
}
}
