using UnityEngine;

namespace Norvatia
{
    public class SampleAnimationUponVelocity : MonoBehaviour
    {
        public Transform target;
        public FloatMinMax velocity = new FloatMinMax(35f, 100f);
        public AnimationCurve translation = AnimationCurve.EaseInOut(0, 0, 1, 1);

        private float crtVelocity;
        private float normalizedVelocity;

        private Vector3 lastPosition = Vector3.zero;

        private void Start()
        {
            lastPosition = target.position;
        }

        private void Update()
        {
            // Speed in units per second since the last frame; a frame without time (paused) keeps
            // the last speed.
            if (Time.deltaTime == 0f)
                return;
            crtVelocity = Vector3.Distance(target.position, lastPosition) / Time.deltaTime;
            lastPosition = target.position;
            
            // Maps velocity.min to 0 and velocity.max to 1 without clamping; LateUpdate passes it
            // through translation.
            normalizedVelocity = (crtVelocity - velocity.min) / (velocity.max - velocity.min);
        }

        private void LateUpdate()
        {
            // Sampled in LateUpdate, after the speed for this frame has been measured in Update.
            AnimationUtil.SampleAnimation(animation, translation.Evaluate(normalizedVelocity));
        }
    }
}
