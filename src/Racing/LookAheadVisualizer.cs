/*
 * Moves this object each LateUpdate to the controller's look-ahead point so it can be seen;
 * without a controller it logs an error in Start and disables itself.
 */
using System;
using UnityEngine;

namespace Racing
{
	public class LookAheadVisualizer : MonoBehaviour
	{ 
		public CarCameraController _carCameraController;

		void Start ()
		{
			try {
				if (_carCameraController == null) {
					throw new Exception ("NO CAMERA CONTROLLER found!");
				}            
			} catch (Exception e) {
				Debug.LogError (this.name + " " + e.ToString ());
				this.enabled = false;
			}
		}

		void LateUpdate ()
		{ 
			this.transform.position = _carCameraController.LookAheadPosition;
		}
	}
	
}
