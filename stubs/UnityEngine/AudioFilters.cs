// Stand-in for UnityEngine's audio filters (high-pass, low-pass, chorus) and AudioSource.pitch: their settings, kept with Unity's
// defaults (no sound is filtered).
namespace UnityEngine
{
    public partial class AudioSource
    {
        /// <summary>
        /// Only stored: playback advances at real time whatever the pitch, unlike Unity, where
        /// pitch changes playback speed.
        /// </summary>
        public float pitch { get; set; } = 1f;
    }

    public sealed class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;

        public float highpassResonaceQ { get; set; } = 1f;
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;

        public float lowpassResonaceQ { get; set; } = 1f;
    }

    public sealed class AudioChorusFilter : Behaviour
    {
        public float dryMix { get; set; } = 0.5f;

        public float wetMix1 { get; set; } = 0.5f;

        public float wetMix2 { get; set; } = 0.5f;

        public float wetMix3 { get; set; } = 0.5f;

        /// <summary>Milliseconds.</summary>
        public float delay { get; set; } = 40f;

        public float rate { get; set; } = 0.8f;

        public float depth { get; set; } = 0.03f;

        public float feedback { get; set; } = 0f;
    }
}
