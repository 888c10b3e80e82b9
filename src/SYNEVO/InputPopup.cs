/*
 * Popup with a text field. Init fills the placeholder and starting text from TextInputPopupData,
 * or clears both for plain PopupData, before the base Init fills the shared fields. Update keeps
 * the text within inputCharacterLimit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYNEVO
{
    public sealed class InputPopup : Popup
    {
        public InputField _inputField;
        public Text _placeHolderText;

        public int inputCharacterLimit = 10;

        public override void Init(PopupData popupData)
        {
            _inputField.characterLimit = inputCharacterLimit;
            if (popupData is TextInputPopupData)
            {
                _placeHolderText.text = (popupData as TextInputPopupData).placeHolderText;
                _inputField.text = (popupData as TextInputPopupData).defaultText;
                _inputField.Rebuild(CanvasUpdate.PreRender);
            }
            else
            {
                _placeHolderText.text = string.Empty;
                _inputField.text = string.Empty;
            }

            base.Init(popupData);
        }

        // Update is called once per frame
        void Update()
        {

            // Cuts longer text back each frame: 14 characters with the default limit of 10 keeps
            // the first 10.
            if (_inputField.text.Length > inputCharacterLimit)
            {
                _inputField.text = _inputField.text.Substring(0, inputCharacterLimit);
            }
        }

        public override void Close()
        {
            base.Close();
        }


    }
}
