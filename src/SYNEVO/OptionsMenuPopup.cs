/*
 * Popup whose Init stores data, while both update overrides leave the fields untouched.
 */
using UnityEngine;


namespace SYNEVO
{
    public class OptionsMenuPopup : Popup
    {
        public override void Init(PopupData popupData)
        {
            base.Init(popupData);
        }

        protected override void UpdateTextFields()
        {
            
        }

        protected override void UpdateButtonGroups()
        {
        }
    }
}
