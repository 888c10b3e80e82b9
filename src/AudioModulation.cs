/*
 * Maps one normalised input onto the parameters of Unity's high-pass, low-pass and chorus filters.
 * Each modulator looks up its filter component on the AudioSource's GameObject on every call. It
 * switches that component on or off from bypass and writes each property from its own Modulator,
 * evaluated at the same input. The high-pass and low-pass classes share PassModulator's cutoff and
 * resonance modulators.
 */
using UnityEngine;

[System.Serializable]
public class PassModulator : AudioChainModulator
{
    public Modulator cutOff = Modulator.Spectrum_x0_1y10_22k(5000);
    public Modulator resonanceQ = Modulator.CustomYRange_x0_1(1f, 10f, 1f);

}

[System.Serializable]
public class HighPassModulator : PassModulator
{
    public override void AdaptParametersToSource(ref AudioSource asource, float relXInput)
    {
        // Nothing here adds the filter, so the component must already be on the GameObject before
        // this runs.
        AudioHighPassFilter highPass = asource.gameObject.GetComponent<AudioHighPassFilter>();
        highPass.enabled = !bypass;
        highPass.cutoffFrequency = cutOff.Evaluate(relXInput);
        highPass.highpassResonaceQ = resonanceQ.Evaluate(relXInput);
    }
}

[System.Serializable]
public class LowPassModulator : PassModulator
{
    public override void AdaptParametersToSource(ref AudioSource asource, float relXInput)
    {
        AudioLowPassFilter lowPass = asource.gameObject.GetComponent<AudioLowPassFilter>();
        lowPass.enabled = !bypass;
        lowPass.cutoffFrequency = cutOff.Evaluate(relXInput);
        lowPass.lowpassResonaceQ = resonanceQ.Evaluate(relXInput);
    }
}

[System.Serializable]
public class ChorusModulator : AudioChainModulator
{
    public Modulator dryMix = Modulator.Mix_x0_1y0_1(0.5f);
    public Modulator wetMix1 = Modulator.Mix_x0_1y0_1(0.5f);
    public Modulator wetMix2 = Modulator.Mix_x0_1y0_1(0.5f);
    public Modulator wetMix3 = Modulator.Mix_x0_1y0_1(0.5f);
    public Modulator delay = Modulator.LFODelay_x0_1y0d1_100(0.004f);
    public Modulator rate = Modulator.LFOModRate_x0_1y0_20(0.8f);
    public Modulator depth = Modulator.Mix_x0_1y0_1(0.03f);
    public Modulator feedback = Modulator.Mix_x0_1y0_1(0f);

    public override void AdaptParametersToSource(ref AudioSource audioSource, float relXInput)
    {
        AudioChorusFilter chorus = audioSource.gameObject.GetComponent<AudioChorusFilter>();
        // Bypass only disables the component. Every parameter is still written, so the values are
        // current when it is re-enabled.
        chorus.enabled = !bypass;
        chorus.delay = delay.Evaluate(relXInput);
        chorus.rate = rate.Evaluate(relXInput);
        chorus.depth = depth.Evaluate(relXInput);
        chorus.dryMix = dryMix.Evaluate(relXInput);
        chorus.feedback = feedback.Evaluate(relXInput);
        chorus.wetMix1 = wetMix1.Evaluate(relXInput);
        chorus.wetMix2 = wetMix2.Evaluate(relXInput);
        chorus.wetMix3 = wetMix3.Evaluate(relXInput);
    }
}
