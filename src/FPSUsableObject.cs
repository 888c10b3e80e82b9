/*
 * Responds to a Use message sent by name and applies enable to each assigned target. It switches a
 * behaviour and an object on or off, plays or stops audio and animation, then loads sceneName if
 * it is set.
 */
using UnityEngine;

public class FPSUsableObject : MonoBehaviour {
	public Behaviour monoBehaviour;
	public GameObject gameObject;
	public AudioSource audioSource;
	public Animation animation;
	public string sceneName = string.Empty;
	public bool enable = true;
	
	/// <summary>
	/// Being private does not block SendMessage, which finds methods by name.
	/// </summary>
	private void Use() {
		if (monoBehaviour != null) monoBehaviour.enabled = enable;
		if (gameObject != null) gameObject.SetActive(enable);
		if (audioSource != null) {
			if (enable) {
				audioSource.Play();
			} else {
				audioSource.Stop();
			}
		}
		if (animation != null) {
			if (enable) {
				animation.Play();
			} else {
				animation.Stop();
			}
		}
		
		if (!string.IsNullOrEmpty(sceneName)) Application.LoadLevel(sceneName);
	}
	
	void OnDrawGizmos() {
		if (monoBehaviour != null) Gizmos.DrawLine(transform.position, monoBehaviour.transform.position);
		if (gameObject != null) Gizmos.DrawLine(transform.position, gameObject.transform.position);
		if (audioSource != null) Gizmos.DrawLine(transform.position, audioSource.transform.position);
	}
}
