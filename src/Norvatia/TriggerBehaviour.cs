using UnityEngine;

namespace Norvatia {
/// <summary>
/// Base class for trigger zones. Subclasses override OnTrigger, which runs only when the entering
/// collider passes the filter chosen by type.
/// </summary>
public class TriggerBehaviour : MonoBehaviour {
	
	/// <summary>
	/// The type of the trigger.
	/// </summary>
	public TriggerType type;
	
	/// <summary>
	/// The granted transform for 'TriggerType.GrantedTransform'.
	/// </summary>
	public Transform grantedTransform = null;
	
	/// <summary>
	/// The granted tag for 'TriggerType.Tag'.
	/// </summary>
	public string grantedTag = "Player";
	
	/// <summary>
	/// The granted gameObject name for 'TriggerType.GameObjectName'.
	/// </summary>
	public string grantedName = "Player1";
	
	/// <summary>
	/// Determinates, in which way, this trigger is allowed to be triggered.
	/// </summary>
	public enum TriggerType {
		/// <summary>
		/// The granted transform. This method is the fastest method, cause
		/// Unity internal uses "==" to check, whether the transforms are the same.
		/// </summary>
		GrantedTransform,
		
		/// <summary>
		/// The granted tag.
		/// </summary>
		Tag,
		
		/// <summary>
		/// The name of the gameObject.
		/// </summary>
		GameObjectName
	}
	
	/// <summary>
	/// Raises the trigger event.
	/// </summary>
	/// <param name='c'>
	/// Collider. The collider, which has entered our trigger zone.
	/// </param>
	protected virtual void OnTrigger(Collider c){
		// silence is golden
	}
	
	/// <summary>
	/// Raises the trigger enter event. Called once when an incoming object has entered
	/// our trigger zone. The function only calls "OnTrigger(Collider)", when the
	/// triggered type has been parsed successfully.
	/// </summary>
	/// <param name='c'>
	/// Collider. The collider, which has entered our trigger zone.
	/// </param>
	private void OnTriggerEnter(Collider c){
		// The check uses the collider's own transform, tag or name, so a collider on a child of
		// the granted object does not match.
		if (this.type == TriggerType.GrantedTransform) {
			// if the transforms are not the same, then:			
			if(c.transform != grantedTransform)
				return;
		} else if (this.type == TriggerType.Tag) {
			// if the tag is not set correctly, then:			
			if(!c.tag.Equals(this.grantedTag))
				return;
		} else if (type == TriggerType.GameObjectName){
			// if the gameobject name is not set correctly, then:			
			if(!c.gameObject.name.Equals(this.grantedName))
				return;
		}		

		// Every accepted entry is logged before the subclass action runs.
		Debug.Log(string.Format("{0} entered {1}'s trigger zone.", c.name, name));
		OnTrigger(c);
	}
}
}
