/*
 * Swings a Light's intensity along a sine wave each frame, advancing the phase by RotationSpeed
 * per second and restarting it at zero once it passes a full turn.
 */
using UnityEngine;

namespace CYNONIA.Lights
{
	public class SinusLight : MonoBehaviour
	{
		public double Rotator = 0;
		private float Initial;
		public float MinFactor = 0.2f;
		public float MaxFactor = 1.0f;
		public float RotationSpeed = 1.0f;
		public bool Enabled = true;
	
		// Use this for initialization
		void Awake () 
		{
			Initial = light.intensity;
		}
	
		// Update is called once per frame
		void Update ()
		{
			if(Enabled && light)
			{
				// With Initial 1, MinFactor 0.2 and MaxFactor 1, the result runs from -0.6 through
				// 0.2 to 1.0 as the sine goes -1, 0, 1.
				light.intensity = (float)(Initial * MinFactor + System.Math.Sin ( Rotator ) * (MaxFactor-MinFactor));
				if (Rotator >= 2 * System.Math.PI)
				{
					Rotator = 0;
				}
				else
				{
					Rotator += RotationSpeed * Time.deltaTime;
				}
			}
		}
	}
}
