/*
 * Drives a Light's intensity through a repeating cycle. It holds the intensity captured in Awake
 * for one randomly drawn span, then sets a new random intensity around it every frame for a second
 * span, then starts over. Both spans are drawn only in Awake, so every cycle repeats the same two
 * durations. An optional small per-frame offset can be layered on top.
 */
using UnityEngine;

namespace CYNONIA.Lights
{
	public class FlickeringLight : MonoBehaviour
	{
		
		private float LightSchedule;
		private float LightTimer;
		
		private float FlickerSchedule;
		private float FlickerTimer;
		
		private float m_initialIntensity;
		
		public bool Continuesly;
		
		public float MinDeltaIntensity = -0.5f;
		public float MaxDeltaIntensity = 0.5f;
		public float MinLightTime = 0.2f;
		public float MaxLightTime = 3.0f;
		public float MinFlickerTime = 0.3f;
		public float MaxFlickerTime = 0.6f;
		public bool Enable = true;
		
		public float MinBFDeltaIntensity = -0.1f;
		public float MaxBFDeltaIntensity = 0.1f;
		public bool BFEnabled = true;
		
		// Use this for initialization
		void Awake ()
		{	
			m_initialIntensity = light.intensity;
			
			LightSchedule = MinLightTime + Random.value * (MaxLightTime - MinLightTime);
			FlickerSchedule = MinFlickerTime + Random.value * (MaxFlickerTime - MinFlickerTime);
			
			LightTimer = 0;
			FlickerTimer = 0;
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(Enable && light)
			{
				if(LightTimer >= LightSchedule)
				{
					if(FlickerTimer < FlickerSchedule)
					{
						Flicker(0);
						FlickerTimer += Time.deltaTime;
					}
					else
					{
						LightTimer = 0;
						FlickerTimer = 0;
					}
				}
				else
				{
					light.intensity = m_initialIntensity;
					LightTimer += Time.deltaTime;
				}
				
				if(Continuesly)
				{
					Flicker(1);
				}
			}
		}
		
		private void Flicker(int mode)
		{
			if(mode == 0)
			{
				// Absolute value around the base: initial 1 with deltas -0.5 and 0.5 gives
				// anything from 0.5 to 1.5.
				light.intensity = (m_initialIntensity + MinDeltaIntensity + Random.value * (MaxDeltaIntensity - MinDeltaIntensity));
			}
			else
			{
				// Added rather than set; Update has already reassigned intensity earlier in the
				// same frame, so the offsets do not pile up.
				light.intensity += (MinBFDeltaIntensity + Random.value * (MaxBFDeltaIntensity - MinBFDeltaIntensity));
			}
		}
	}
}
