using UnityEngine;

public abstract class AudioChainModulator
{
    public bool enabled = false;
    public bool bypass = false;

    /// <summary>
    /// Implementations set the filter's enabled state to !bypass and drive its parameters from
    /// relXInput.
    /// </summary>
    public abstract void AdaptParametersToSource(ref AudioSource asource, float relXInput);
}
