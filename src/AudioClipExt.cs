/*
 * Moves an AudioSource's volume and pitch toward targets read from curves at a normalised input x.
 * HighLowChorus also passes the same x to its high-pass, low-pass and chorus modulators. Calling
 * UpdateAudioSource every frame makes the values glide toward the targets instead of jumping to
 * them.
 */
using UnityEngine;

[System.Serializable]
public class AudioClipExt
{
    [System.Serializable]
    public class Base
    {
        public AudioClip clip;
        public AnimationCurve volMod = AnimationCurve.Linear(0,1,1,0.8f);
        public AnimationCurve pitchMod = AnimationCurve.Linear(0, 0.75f, 1, 1.5f);
        public float modLerp = 5f;

        public virtual void UpdateAudioSource(ref AudioSource audioSource, float x, float dTime)
        {
            audioSource.volume = GetVolumeModified(x, audioSource.volume, dTime);
            audioSource.pitch = GetPitchModified(x, audioSource.pitch, dTime);
        }

        public virtual float GetVolumeModified(float x, float currentVol, float dTime)
        {
            // Each call closes modLerp * dTime of the remaining gap: with 5 and 0.02 s that is
            // 10%. Mathf.Lerp clamps factors above 1, so a long frame snaps straight to the curve
            // value.
            return Mathf.Lerp(currentVol, volMod.Evaluate(x), modLerp * dTime);
        }

        public virtual float GetPitchModified(float x, float currentPitch, float dTime)
        {
            return Mathf.Lerp(currentPitch, pitchMod.Evaluate(x), modLerp * dTime);
        }
    }

    [System.Serializable]
    public class HighLowChorus : Base
    {
        public HighPassModulator highPassModulator;
        public LowPassModulator lowPassModulator;
        public ChorusModulator chorusModulator;

        public override void UpdateAudioSource(ref AudioSource audioSource, float x, float dTime)
        {
            // Base smoothing runs first. All three modulator fields must be assigned, or the calls
            // below fail on null.
            base.UpdateAudioSource(ref audioSource, x, dTime);
            highPassModulator.AdaptParametersToSource(ref audioSource, x);
            lowPassModulator.AdaptParametersToSource(ref audioSource, x);
            chorusModulator.AdaptParametersToSource(ref audioSource, x);
        }
    }
}
