using UnityEngine;

namespace Norvatia {
public class TriggerLoadScene : TriggerBehaviour {

	/// <summary>
	/// The name of the scene to load.
	/// </summary>
	public string sceneName = string.Empty;
	
	/// <summary>
	/// Raises the trigger event.
	/// </summary>
	/// <param name='c'>
	/// Collider. The collider, which has entered our trigger zone.
	/// </param>
	protected override void OnTrigger(Collider c){
		// Loads on every accepted entry. The scene must be part of the build.
		Application.LoadLevel(this.sceneName);
	}
}
}
