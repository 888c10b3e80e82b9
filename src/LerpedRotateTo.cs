/*
 * Eases this object's rotation toward the target's each frame, and switches itself off on enable
 * when no target is set.
 */
using UnityEngine;

public class LerpedRotateTo : MonoBehaviour {
	public Transform _target;
	public float _lerpMod = 1;

	void OnEnable(){
		if(_target == null){
			this.enabled = false;
		}
	}

	// Update is called once per frame
	void Update () {
		this.transform.rotation = Quaternion.Lerp(this.transform.rotation,_target.rotation,Time.deltaTime* _lerpMod);
	}
}
