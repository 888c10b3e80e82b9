/*
 * Turns an input axis into a target field of view and eases the camera toward it. Start picks the
 * camera (the assigned one, then its own component, then the main camera) and seeds crtFov;
 * LateUpdate applies the previous frame's crtFov before computing the next one.
 */
using UnityEngine;

namespace Norvatia.Camera
{
	/// <summary>
	/// Allow user to zoom in/out with the mouse wheel.
	/// </summary>
	public class AxisZoom : MonoBehaviour
	{
		public UnityEngine.Camera cameraToUse;
		public float crtFov;

		public string axisName = "Zoom";

		public float fov0 = 90.0f;
		public float fov1 = 10.0f;

		public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

		public LerpSetting lerp = new LerpSetting(true, 1.0f);

		private void Start()
		{
			if (cameraToUse == null)
			{
				cameraToUse = GetComponent<UnityEngine.Camera>();
				if (cameraToUse == null)
				{
					cameraToUse = UnityEngine.Camera.main;
				}
			}

			crtFov = cameraToUse.fieldOfView;
		}

		private void LateUpdate()
		{
			cameraToUse.fieldOfView = crtFov;
			// With the default linear curve, a curve value of 0 gives fov0 (90), 1 gives fov1 (10)
			// and 0.5 gives 50.
			float aimFov = fov0 + (fov1 - fov0) * curve.Evaluate(MathV.MapAxis01(-Input.GetAxis(axisName)));
			crtFov = lerp.use ? Mathf.Lerp(crtFov, aimFov, Time.deltaTime / lerp.time) : aimFov;
		}
	}
}
