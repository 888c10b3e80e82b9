/*
 * Marks a spot under the car for the camera; its kind picks the rules used, and points that are
 * neither rear nor front use _fov.
 */
using UnityEngine;

namespace Racing
{
	public class CarCameraPoint : MonoBehaviour
	{
		public CarCameraPoint _nextPoint;
		public CarCameraController.EPositions _position = CarCameraController.EPositions.Front;
		public float _fov = 35f;

		public AnimationCurve fovTransition = AnimationCurve.EaseInOut (0, 0, 1, 1);
		public AnimationCurve3 transition = AnimationCurve3.Linear (0f, 0f, 1f, 1f);
	}
}
