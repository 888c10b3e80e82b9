/*
 * Blinks a Light by toggling its enabled flag, keeping it on for TimeOn seconds and off for
 * TimeOff seconds.
 */
using UnityEngine;

namespace CYNONIA.Lights
{
	public class ToggleLight : MonoBehaviour 
	{
		public float TimeOn = 1.0f;
		public float TimeOff = 2.0f;
		float Timer = 0f;
		// Update is called once per frame
		void Update () 
		{
			if (!enabled)
				return;

			Timer += Time.deltaTime;
			if (light.enabled)
			{
				if (Timer >= TimeOn)
				{
					light.enabled = false;
					// Resetting the timer makes each phase count from the moment of the switch.
					Timer = 0f;
				}
			}
			else
			{
				if (Timer >= TimeOff)
				{
					light.enabled = true;
					Timer = 0f;
				}
			}
		}
	}
}
