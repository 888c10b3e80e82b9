/*
 * Serializable pair of a use flag and a duration, off and 1 second by default.
 */
using UnityEngine;

namespace Norvatia
{
	[System.Serializable]
	public class LerpSetting
	{
		public bool use;
		/// <summary>
		/// Chains to the two-argument constructor with off and 1 second.
		/// </summary>
		public LerpSetting():this(false, 1)  {}
		public float time = 1f;
		
		public LerpSetting(bool use, float time)
		{
			this.use = use;
			this.time = time;
		}
	}
}
