using UnityEngine;

namespace Norvatia
{
	[System.Serializable]
	public class Cosine : RadialFunc
	{
		public Cosine() : base()
		{
		}
		/// <summary>
		/// The interval is the time of one full turn.
		/// </summary>
		public Cosine(float offset, float amplitude, float phase, float interval)
		{
			this.phase = phase;
			this.amplitude = amplitude;
			this.interval = interval;
			this.offset = offset;
		}
		public override float Update(float dTime)
		{
			UpdateInternal(dTime);
			// Reads as a cosine over one full turn when phase + mT goes from 0 to 1, assuming
			// douplePi is 2π.
			return offset + amplitude * Mathf.Cos(douplePi * (phase + mT));
		}
	}
}
