using UnityEngine;

namespace Norvatia {
/// <summary>
/// The public gameObject field hides the inherited gameObject, so here it means the assigned
/// object, not the trigger's own.
/// </summary>
public class TriggerEnableComponents : TriggerBehaviour {

	/// <summary>
	/// The behaviours to enable or disable, when triggered correctly.
	/// </summary>
	public Behaviour behaviour;
	
	/// <summary>
	/// The gameObject, which will be activated or deactivated by this script when triggered correctly.
	/// </summary>
	public GameObject gameObject;
	
	/// <summary>
	/// Determinates, whether "behaviour" and "gameObject" are enablling or disabling, when triggered correctly.
	/// </summary>
	public bool enable = true;
	
	/// <summary>
	/// Raises the trigger event. Only triggered when the trigger event has been triggered correctly by the object. (See TriggerBehaviour for info)
	/// </summary>
	/// <param name='c'>
	/// Colliding member of this behaviours trigger zone.
	/// </param>
	protected override void OnTrigger(Collider c){
		// Either target may be left null and is then skipped. Both follow the same enable flag.
		if (this.behaviour != null) {
			this.behaviour.enabled = this.enable;
		}

		if (gameObject != null) {
			gameObject.SetActive(this.enable);
		}
	}
}
}
