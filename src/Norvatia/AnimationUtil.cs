using UnityEngine;

namespace Norvatia
{
    public class AnimationUtil
    {
        public AnimationUtil()
        {
        }

        /// <summary>
        /// Samples the animation with the specified 't' from 0f..1f
        /// </summary>
        /// <param name="animation">Animation (UnityEngine.Animation) to be sampled</param>
        /// <param name="t">Sample time 0f..1f</param>
        public static void SampleAnimation(Animation animation, float t)
        {
            // Both checks throw before anything is sampled.
            if (animation == null)
            {
                throw new System.Exception("Animation is null!");
            }
            else if (animation.clip == null)
            {
                throw new System.Exception("Animation has no clip to sample!");
            }
            else
            {
                // Enables the clip at full weight for the sample and disables it after, so the
                // Animation does not keep playing it on its own.
                var state = animation[animation.clip.name];
                state.enabled = true;
                state.weight = 1f;
                state.normalizedTime = t;
            }

            animation.Sample();

            animation[animation.clip.name].enabled = false;
        }
    }
}
