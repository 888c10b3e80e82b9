/*
 * Keeps a button's interactable flag in step with a UI lock held by RaceAnywhere. On enable it
 * applies the current lock state at once and subscribes to lock changes. Disabling or destroying
 * the component unsubscribes, so only active buttons follow the lock.
 */
using UnityEngine;
using UnityEngine.UI;
namespace SYNEVO
{
	[RequireComponent(typeof(Button))]
	public class InteractionControlBehaviour : MonoBehaviour 
	{
		private Button button;
		
		private void OnEnable()
		{
			if(button == null)
				button = GetComponent<Button>();
				
			// The current state is applied before subscribing, because the event only reports
			// later changes.
			OnLockChanged(!RaceAnywhere.Instance.UI.mayClickInteract);
			Register();
		}
		
		/// <summary>
		/// A disabled button lets go of the lock; OnEnable takes it up again.
		/// </summary>
		private void OnDisable()
		{
			Deregister();
		}
		
		private void OnDestroy()
		{
			Deregister();
		}
		
		private void Register()
		{
			if(RaceAnywhere.Instance != null)
			{
				RaceAnywhere.Instance.UI.OnLockChange += OnLockChanged;
			}
			else
				Debug.LogError("Cannot register to OnLockChange event of UI.");
		}
		
		private void Deregister()
		{
			if(RaceAnywhere.Instance != null)
			{
				RaceAnywhere.Instance.UI.OnLockChange -= OnLockChanged;
			}
			else
				Debug.LogError("Cannot de-register from OnLockChange event of UI.");
		}
		
		private void OnLockChanged(bool locked)
		{
			// Unity's overloaded == makes a destroyed component compare equal to null, so a
			// handler left on the event removes itself instead of touching a dead object.
			if(this == null)
			{
				Deregister();
				return;
			}
			
			if(gameObject == null)
			{
				Debug.LogError("The script InteractionControlBehaviour leaked, should deregister itself from controller.");
				return;
			}
			
			if(button == null)
			{
				Debug.LogError("Button on gameobject " + name + " is not set!");
				return;
			}
			
			// A locked UI makes the button non-interactable, and unlocking restores it.
			button.interactable = !locked;
		}
	}
}
