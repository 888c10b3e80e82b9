/*
 * Serializable popup description read by Popup views and filled from JSON or templates. The copy
 * constructor copies all eleven fields.
 */
using UnityEngine;

namespace SYNEVO
{
    [System.Serializable]
    public enum PopupType : byte
    {
        CloseOnly,
        YesNo,
        /// <summary>
        /// Alias with CloseOnly's value 0, so both choose the confirm group, and a new PopupData
        /// defaults to them.
        /// </summary>
        Confirmation = CloseOnly
    }

    [System.Serializable]
    public class PopupData
    {
        public PopupType ConfirmationType;
        public PanelType PanelType;
        public int ErrorCode;
        public string Id = string.Empty;
        public string Title = string.Empty;
        public string Subtitle = string.Empty;
        public string Description = string.Empty;
        public string Icon = string.Empty;

        public string okButtonText = string.Empty;
        public string confirmButtonText = string.Empty;
        public string cancelButtonText = string.Empty;

        public PopupData() { }

        public PopupData(PopupData data)
        {
            Id = data.Id;
            ConfirmationType = data.ConfirmationType;
            PanelType = data.PanelType;
            Title = data.Title;
            Subtitle = data.Subtitle;
            Description = data.Description;
            Icon = data.Icon;
            okButtonText = data.okButtonText;
            confirmButtonText = data.confirmButtonText;
            cancelButtonText = data.cancelButtonText;
            ErrorCode = data.ErrorCode;
        }
    }
}
