using UnityEngine;

[System.Serializable]
public class AudioChainModulator : ChainModulator 
{
    public bool enabled = false;
    public bool bypass = false;
	
	public AudioChainModulator() : base () {}
	
	/// <summary>
	/// Implementations set the filter's enabled state to !bypass and drive its parameters from
	/// relXInput. The base only warns.
	/// </summary>
	public virtual void AdaptParametersToSource(ref AudioSource asource, float relXInput)
	{
		UnityEngine.Debug.LogWarning("No custom Implementation!");
	}
}
