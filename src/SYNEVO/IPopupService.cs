/*
 * Shows popups, at once with a callback that gets the closed Popup, and localizes plain and
 * text-input popup data.
 */
using System;

namespace SYNEVO
{
    public interface IPopupService
    {
        void ShowPopup(PopupData popup);

        void ShowPopupInstant(PopupData popup, Action<Popup> popupClosedCallback);

        PopupData LocalizePopupData(PopupData data);

        TextInputPopupData LocalizePopupData(TextInputPopupData data);
    }
}
