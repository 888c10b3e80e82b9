using UnityEngine;

namespace Norvatia
{
	/// <summary>
	/// Base of the periodic functions. mT is the normalized time within one interval, 0..1.
	/// </summary>
	[System.Serializable]
	public abstract class RadialFunc
	{
		protected const float douplePi = 2f * Mathf.PI;

		public float phase = 0f;
		public float amplitude = 1f;
		public float interval = 1f;
		public float offset = 0f;

		protected float mT;

		public RadialFunc()
		{
		}

		/// <summary>
		/// Advances mT by dTime in intervals, wrapped to 0..1.
		/// </summary>
		protected void UpdateInternal(float dTime)
		{
			this.mT += dTime / this.interval;
			this.mT -= Mathf.FloorToInt(this.mT);
		}

		public abstract float Update(float dTime);
	}
}
