using UnityEngine;

namespace Norvatia
{
	[System.Serializable]
	public class Sine : RadialFunc
	{
		public Sine(float offset, float amplitude, float phase, float interval)
		{
			this.offset = offset;
			this.amplitude = amplitude;
			this.phase = phase;
			this.interval = interval;
		}

		public override float Update(float dTime)
		{
			UpdateInternal(dTime);
			// One full turn while phase + mT goes from 0 to 1.
			return offset + amplitude * Mathf.Sin(douplePi * (phase + mT));
		}
	}
}
