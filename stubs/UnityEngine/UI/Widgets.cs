// Stand-in for the UnityEngine.UI widgets Image, RawImage, Selectable, Slider, InputField and ScrollRect: they keep their state and raise their
// change events (nothing is drawn; clicks and typing are the host's calls).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        PreRender = 3
    }

    public partial class Graphic
    {
        Material m_Material;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The graphic's material, a default one until one is set.</summary>
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Slider : Selectable
    {
        float m_Value;

        public float minValue { get; set; }

        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0f : (m_Value - minValue) / (maxValue - minValue); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        public OnChangeEvent onValueChange { get; } = new OnChangeEvent();

        /// <summary>0 is no limit.</summary>
        public int characterLimit { get; set; }

        /// <summary>Cut to the character limit; a change raises onValueChange.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string t = value ?? "";
                if (characterLimit > 0 && t.Length > characterLimit) t = t.Substring(0, characterLimit);
                if (t == m_Text) return;
                m_Text = t;
                onValueChange.Invoke(t);
            }
        }

        public void Rebuild(CanvasUpdate update) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal { get; set; } = true;
    }
}
