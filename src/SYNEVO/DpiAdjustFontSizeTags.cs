using UnityEngine;
using UnityEngine.UI;


namespace SYNEVO
{
    using Happy.Localization;
    using System;

    /// <summary>
    /// A font can look crisp and tiny on a high DPI screen such as a retina display.
    /// For this this script is attached to the text while work has been done in the Editor.
    /// This script will the replace the sizing such that the fonts look the same on the higher DPI computer.
    /// It will also replace size to the placeholder with the pSize value.
    /// </summary>
    /// <example>
    /// "<size=placeholder>This is crisp. <i>Use&lt;size=...></i></size>"
    /// "We <b>need</b> <size=31>31.1</size> PX"
    /// </example>

    [RequireComponent(typeof(Text))]
    internal class DpiAdjustFontSizeTags : MonoBehaviour
    {
        /// <summary>
        /// The placeholder is replaced by twice this value, so the default of 24 renders as size
        /// 48.
        /// </summary>
        [Tooltip("Pixel size that looks good in your editor window. Use <size=number>...</size> to try out.")]
        public int _sizePxOnPC = 24;

        [Tooltip("Name of the placeholder in the text. Use <size=placeholder>...</size>.")]
        public string _placeholder = "auto";

        [Tooltip("Height of the Editor window at which you tried the font size")]
        public float _referenceHeight = 600f;

        /// <summary>
        /// This is written every frame for display in the Inspector only, and nothing here reads it
        /// back.
        /// </summary>
        [Tooltip("FYI, Height of the current editor window (play mode only)")]
        public float CurrentHeight;

        private Text m_uiText;
        private LocalizedText m_locaText;


        /// <summary>
        /// LocalizedText is optional. Without it the text is adjusted only once, in Start.
        /// </summary>
        void Awake()
        {
            m_uiText = GetComponent<Text>();
            m_locaText = GetComponent<LocalizedText>();

            // Re-running after each localization update matters, because a newly localized string
            // brings the placeholder back.
            if (m_locaText != null)
                m_locaText.EventTextUpdated += ProcessText;
        }

        // Use this for initialization
        void Start()
        {
            ProcessText();            
        }


        void Update()
        {
            CurrentHeight = Screen.height;
        }

        /// <summary>
        /// Unsubscribes so the localized text does not keep calling into a destroyed component.
        /// </summary>
        void OnDestroy()
        {
            if (m_locaText != null)
                m_locaText.EventTextUpdated -= ProcessText;
        }

        void ProcessText ()
        {
            m_uiText.text = AdjustFontSizes(m_uiText.text);
        }

        /// <summary>
        /// This is a plain string replace: with the placeholder "auto", "&lt;size=auto&gt;" becomes
        /// "&lt;size=48&gt;". Once replaced, a second run finds nothing to change, and other size
        /// tags are left untouched.
        /// </summary>
        string AdjustFontSizes(string unadjusted)
        {
            return unadjusted.Replace("size=" + _placeholder, "size=" + _sizePxOnPC * 2);
        }
    }
}
