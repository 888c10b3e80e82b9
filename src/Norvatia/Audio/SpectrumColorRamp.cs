/*
 * Clamps hz into hz0..hz1 as a 0–1 ratio before using the ramp. With the defaults, 11027.5 Hz
 * gives 0.5.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    [System.Serializable]
    public class SpectrumColorRamp : ColorRamp
    {
        public float hz0 = 5;
        public float hz1 = 22050;

        public override Color Evaluate(float hz)
        {
            float dRatio = Mathf.Clamp01((hz - hz0) / (hz1 - hz0));
            return base.Evaluate(dRatio);
        }
    }
}
