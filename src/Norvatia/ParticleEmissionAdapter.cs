/*
 * Scales the emission of a set of particle systems by a shared factor, each through its own curve,
 * and silences systems whose side does not match the given direction. Awake fills the slot list
 * from particle systems when it is empty, records each system's emission rate as its full rate and
 * sets emission to 0, so nothing emits until SetEmissionRate is called. SetEmissionRate multiplies
 * that recorded rate by the slot curve evaluated at the factor.
 */
using System;
using UnityEngine;

namespace Norvatia
{
    public class ParticleEmissionAdapter : MonoBehaviour
    {
        #region Fields

        public ParticleSystemSlot[] particleSystemSlots;

        #endregion Fields

        #region Methods

        private void Awake()
        {
            // An empty array is replaced by one slot per ParticleSystem on this object and its
            // children, each with the default linear curve and side Both.
            if (particleSystemSlots.Length == 0)
            {
                ParticleSystem[] systems = this.GetComponentsInChildren<ParticleSystem>();
                particleSystemSlots = new ParticleSystemSlot[systems.Length];

                for (int i = 0; i < systems.Length; i++)
                {
                    particleSystemSlots[i] = new ParticleSystemSlot();
                    particleSystemSlots[i].system = systems[i];
                }
            }

            foreach (var item in particleSystemSlots)
            {
                // An empty slot is skipped here, as SetEmissionRate skips it.
                if (item.system == null)
                    continue;
                // This must be read before emission is zeroed, because the recorded rate is the
                // full value SetEmissionRate scales from.
                item.initialEmissionRate = item.system.emissionRate;
                item.system.emissionRate = 0;
            }
        }

        public void SetEmissionRate(float emissionRateFactor, float directionalDotProduct)
        {
            if (particleSystemSlots == null)
            {
                return;
            }
            if (particleSystemSlots.Length == 0)
            {
                return;
            }

            foreach (var item in particleSystemSlots)
            {
                if (item.system == null)
                {
                    Debug.LogError(string.Format("The ParticleEmissionAdapter {0} has a NullRef worthy entry in its particle system listing! Fix this!", this.name));
                    continue;
                }

                // Example: a dot product of -0.3 enables Left and Both slots, while exactly 0
                // enables Left, Right and Both. Slots with side None never emit.
                bool directionalMatch = ((directionalDotProduct <= 0 && item.side == SideType.Left) || (0 <= directionalDotProduct && item.side == SideType.Right) || item.side == SideType.Both);
                // With the default linear curve, a factor of 0.5 and a recorded rate of 40 give
                // 20.
                item.system.emissionRate = directionalMatch ? item.initialEmissionRate * item.curve.Evaluate(emissionRateFactor) : 0;
            }
        }

        #endregion Methods

        [Serializable]
        public class ParticleSystemSlot
        {
            #region Fields

            public ParticleSystem system;
            public AnimationCurve curve = UnityEngine.AnimationCurve.Linear(0, 0, 1, 1);
            public SideType side = SideType.Both;

            /// <summary>
            /// Holds -1 until Awake records the rate of a non-null system.
            /// </summary>
            [HideInInspector]
            public float initialEmissionRate = -1;

            #endregion Fields
        }

        public enum SideType
        {
            None,
            Left,
            Right,
            Both
        }
    }
}
