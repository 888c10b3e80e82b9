/*
 * Plays looping music on an AudioSource, fading it in from silence each time the component is
 * enabled. After that it eases the source volume toward the volume field. Switch swaps between the
 * instrumental and full clips while keeping the playback position.
 */
using UnityEngine;

namespace Norvatia
{
    public class MusicPlayer : MonoBehaviour
    {
        [Tooltip("Leave empty if script should get this component on runtime.")]
        public AudioSource source;

        private float initialFadeTime;
        private bool fadeInInitially;

        public AudioClip instrumentalLoop;
        public AudioClip normalLoop;

        public float volume = 1f;

        //Animation Curves
        public AnimationCurve initialFadeInCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        //PLAYBACK ----------

        public enum Style
        {
            None,
            Instrumental,
            Full
        }

        void OnEnable()
        {
            Init();
        }

        void Update()
        {
            if (source != null)
            {
                EvaluateInitialFadeIn();
                EvaluateVolumeAdapt();
            }
        }

        /// <summary>
        /// Restarts playback at zero volume and resets the fade state, so every enable fades in
        /// again from the beginning.
        /// </summary>
        private void Init()
        {
            if (source == null)
                source = GetComponent<AudioSource>();
            if (source == null)
            {
                Debug.LogError(string.Format("MusicPlayer on GameObject '{0}' has no AudioSource assigned nor can it find one on itself!", name));
                enabled = false;
                return;
            }
            source.Stop();
            source.volume = 0f;
            initialFadeTime = 0f;
            fadeInInitially = true;
            source.Play();
        }

        private void EvaluateInitialFadeIn()
        {
            if (fadeInInitially)
            {
                // The curve is evaluated in seconds since enabling. With the default ease curve,
                // 0.5 s gives half the volume, and the fade ends at 1 s, once the curve reaches 1.
                // A curve that never reaches 1 never ends the fade.
                source.volume = volume * initialFadeInCurve.Evaluate(initialFadeTime);
                initialFadeTime += Time.deltaTime;
                // The fade finishes once the source volume reaches the player's volume.
                if (volume <= source.volume)
                {
                    Debug.Log("MusicPlayer finished fading in initially.");
                    fadeInInitially = false;
                }
            }
        }

        /// <summary>
        /// Runs only after the fade-in. Each frame it closes Time.deltaTime of the gap, about 1.7%
        /// at 60 fps, so changes to volume take effect smoothly.
        /// </summary>
        private void EvaluateVolumeAdapt()
        {
            if (fadeInInitially)
                return;
            if (volume != source.volume)
            {
                source.volume = Mathf.Lerp(source.volume, volume, Time.deltaTime);
            }
        }

        [ContextMenu("Switch Music")]
        private void Context_SwitchMusic()
        {
            Switch(true);
        }

        /// <summary>
        /// Toggles the clip: the instrumental clip switches to the full one, and any other clip
        /// switches to the instrumental one.
        /// </summary>
        public void Switch(bool instant)
        {
            if (source.clip == instrumentalLoop)
                Switch(instant, Style.Full);
            else
                Switch(instant, Style.Instrumental);
        }

        /// <summary>
        /// Only instant switching does anything. Style.None restarts the current clip at the same
        /// position.
        /// </summary>
        public void Switch(bool instant, Style style)
        {
            if (instant)
            {
                float time = source.time;
                source.Stop();
                if (style == Style.Full)
                    source.clip = normalLoop;
                else if (style == Style.Instrumental)
                    source.clip = instrumentalLoop;
                // Restores the position captured before Stop, so the new clip continues from the
                // same time.
                source.time = time;
                source.Play();
            }
        }
    }
}
