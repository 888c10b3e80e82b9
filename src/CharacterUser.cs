/*
 * Casts a ray from rayOriginTransform along its forward axis every physics step and checks for a
 * hit within depth on layersToDetect. When Use is set and the ray hits, it sends message to the
 * hit collider by name. When Use is not set, it moves the indicator to the hit point and shows it.
 * Use is cleared after every step, so one request lasts one step.
 */
using UnityEngine;

public class CharacterUser : MonoBehaviour {
	public LayerMask layersToDetect;
	public Transform rayOriginTransform;
	public Transform usableIndicator;
	public float depth = 2.0f;
	public string message = "Use";
	public bool indicatorLookDirNormalOnly = false;
	
	public bool Use {
		get; set;
	}
	
	void OnEnable() {
		Use = false;
		
		if (rayOriginTransform == null) {
			rayOriginTransform = transform;
		}	
	}
	
	void FixedUpdate() {
		// check for raycast hit
		Ray ray = new Ray(rayOriginTransform.position, rayOriginTransform.forward);
		Debug.DrawRay(ray.origin, ray.direction * depth, Color.yellow, 0.1f);
		
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, depth, layersToDetect)) {
			if (Use) {
				hit.collider.SendMessage(message);
				Debug.DrawLine(ray.origin, hit.point, Color.green, 0.2f);
			} else {
				if (usableIndicator != null) {
					usableIndicator.position = hit.point;
					
					// Faces the indicator away from the average of the normal and the reversed
					// ray, for example normal (0,0,-1) and ray (0,0,1) give (0,0,1).
					Vector3 lookDir = -(hit.normal - ray.direction) * 0.5f;
					if (indicatorLookDirNormalOnly) {
						lookDir = -hit.normal;
					}
					usableIndicator.rotation = Quaternion.LookRotation(lookDir);
					usableIndicator.gameObject.SetActive(true);
				}
			}
		} else {
			if (usableIndicator != null) {
				usableIndicator.gameObject.SetActive(false);
			}
		}
		
		// reset Use to false every time
		Use = false;
	}
}
