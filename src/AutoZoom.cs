using UnityEngine;
using System.Linq;

/// <summary>
/// Automatically sets the FOV of the camera so good framing is guaranteed.
/// </summary>
[RequireComponent(typeof(Camera))]
public class AutoZoom : MonoBehaviour
{
	#region Inspector Variables

	public Transform target;
	public FloatMinMax evaluationAngle = new FloatMinMax(1, 89);
	/// <summary>
	/// Stored but not read by the zoom logic here.
	/// </summary>
	public Rect safeZone = new Rect(0.25f, 0.25f, 0.75f, 0.75f);
	public int samples = 8;

	public bool useLerp = true;
	public float lerpMultiplier = 1.0f;
	public bool useInvoke = true;
	public float invokeRepeatInterval = 0.1f;

	#endregion

	#region Private Fields

	/// <summary>
	/// Target field of view; AdaptFOV eases the camera toward it each frame.
	/// </summary>
	private float aimFOV = -1;

	#endregion

	#region Events
	
	private void OnEnable()
	{
		aimFOV = camera.fieldOfView;
	}

	private void Start()
	{
		if (useInvoke)
		{
			// Zoom raycasts are throttled to invokeRepeatInterval, while AdaptFOV still runs every
			// frame.
			InvokeRepeating("Zoom", 0, invokeRepeatInterval);
		}
	}

	private void LateUpdate()
	{
		AdaptFOV();

		if (!useInvoke)
		{
			Zoom();
		}
	}
	#endregion

	#region Private Methods

	private void AdaptFOV()
	{
		if (useLerp)
		{
			// Frame-rate dependent easing: a factor of deltaTime * lerpMultiplier at or above 1
			// snaps straight to aimFOV.
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, aimFOV, Time.deltaTime * lerpMultiplier);
		}
		else
		{
			camera.fieldOfView = aimFOV;
		}
	}

	/// <summary>
	/// Causes the camera to find the correct field of view!
	/// </summary>
	private void Zoom()
	{
		Ray ray = new Ray(transform.position, transform.forward);

		RaycastHit hit;
		if (!Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			Debug.LogWarning("Nothing to zoom at.");
			return;
		}

		// Check if we hit the correct target, since the raycast can hit anything!
		if (hit.collider.transform != target)
		{
			Debug.LogWarning("Collider is not target!");
			return;
		}

		float left = GetFieldOfView(ray, 200, -transform.right, target);
		float right = GetFieldOfView(ray, 200, transform.right, target);

		float bottom = GetFieldOfView(ray, 200, -transform.up, target);
		float top = GetFieldOfView(ray, 200, transform.up, target);

		// The widest of the four half-angle results is taken so the target fits on every side.
		aimFOV = Mathf.Max(left, right, bottom, top);
	}

	private float GetFieldOfView(Ray ray, float distance, Vector3 localAxis, Transform target)
	{
		RaycastHit hit;

		Vector3 dir = ray.direction;

		// With the default 1 to 89 and 8 samples, the angle steps are 11 degrees: 1, 12, ..., 89.
		float segment = evaluationAngle.GetDifference() / samples;

		float t = evaluationAngle.min;
		while (t <= evaluationAngle.max)
		{
			// Main axis (north + south)
			{
				ray.direction = Quaternion.AngleAxis(t, localAxis) * dir;

				Debug.DrawRay(ray.origin, ray.direction * distance, Color.yellow, 0.1f);

				// test main axis
				bool hitNothing = !Physics.Raycast(ray, out hit, Mathf.Infinity);

				if (hitNothing)
				{
					Debug.DrawRay(ray.origin, ray.direction * distance, Color.red, 0.2f);
					// The angle is a half-angle from the view axis, so doubling gives the full
					// FOV, e.g. 34 degrees gives 68.
					return t * 2;
				}
			}
			t += segment;
		}

		// If every ray still hits something, twice the range median is used as a fallback.
		return evaluationAngle.GetMedian() * 2;
	}
	#endregion
}
