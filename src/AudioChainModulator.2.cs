using UnityEngine;

[System.Serializable]
public class AudioChainModulator : ChainModulator 
{
	
	public AudioChainModulator() : base () {}
	
	/// <summary>
	/// The base only warns; subclasses apply the chain to the source for a relative input.
	/// </summary>
	public virtual void AdaptParametersToSource(ref AudioSource asource, float relXInput)
	{
		UnityEngine.Debug.LogWarning("No custom Implementation!");
	}
}
