/*
 * Adds placeholder and starting text for InputPopup. The copy constructor copies the base fields
 * through base(data), then these two.
 */
using UnityEngine;


namespace SYNEVO
{
    [System.Serializable]
    public class TextInputPopupData : PopupData
    {
        public string placeHolderText = string.Empty;
        public string defaultText = string.Empty;

        public TextInputPopupData() {}
        public TextInputPopupData(TextInputPopupData data) : base(data)
        {
            placeHolderText = data.placeHolderText;
            defaultText = data.defaultText;
        }
    }
}
