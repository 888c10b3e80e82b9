/*
 * Maps a 0..1 value to a colour blended linearly between evenly spaced colours.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    /// <summary>
    /// A colour gradient over 0..1 through evenly spaced colours.
    /// </summary>
    [System.Serializable]
    public class ColorRamp
    {
        public Color[] colors = new Color[] { Color.blue, Color.green, Color.red };

        public ColorRamp()
        {
        }

        public virtual Color Evaluate(float t)
        {
            // Without this, index would be -1 for a single colour.
            if (this.colors.Length == 1)
                return this.colors[0];
            float position = Mathf.Clamp01(t) * (this.colors.Length - 1);
            // With three colours, t = 1 gives position 2, and Min holds index at 1 so index + 1
            // stays in range and f is 1.
            int index = Mathf.Min(Mathf.FloorToInt(position), this.colors.Length - 2);
            float f = position - index;
            Color a = this.colors[index];
            Color b = this.colors[index + 1];
            return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);
        }
    }
}
