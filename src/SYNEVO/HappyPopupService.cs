using System;
using System.Collections.Generic;
using Happy.Localization;
using Happy.Feedback_;

namespace SYNEVO
{
    /// <summary>
    /// Runs queued popups one at a time. Queued popups share one list, while instant popups run
    /// from the list passed in.
    /// </summary>
    public class HappyPopupService : IPopupService
    {
        private const string LOG_TAG = "PopupService";

        /// <summary>
        /// Queued list of popup messages to be shown.
        /// </summary>
        private List<PopupData> mChainedPopups;

        /// <summary>
        /// List of popup currently being shown.
        /// </summary>
        private List<PopupData> mCurrentPopupChain;

        public HappyPopupService()
        { }

        /// <summary>
        /// Must be called before ShowPopup or ShowPopups, because those add to this list.
        /// </summary>
        public void Initialize()
        {
            mChainedPopups = new List<PopupData>();
        }

        public PopupData CreatePopup(string title, string message, PopupType type, string okButtonText, string confirmButtonText, string cancelBtnText, PanelType panelType)
        {
            PopupData popupData = new PopupData();
            popupData.Description = message;
            popupData.Title = title;
            popupData.ConfirmationType = type;
            popupData.ErrorCode = 0;
            popupData.cancelButtonText = cancelBtnText;
            popupData.okButtonText = okButtonText;
            popupData.confirmButtonText = confirmButtonText;
            popupData.PanelType = panelType;
            return popupData;
        }

        /// <summary>
        /// Adding a popup starts the queue unless a chain is already showing; it then waits its turn.
        /// </summary>
        public void ShowPopup(PopupData popup)
        {
            AddPopupToList(popup, mChainedPopups);
        }

        public void ShowPopups(List<PopupData> popups)
        {
            AddPopupsToList(popups, mChainedPopups);
        }

        /// <summary>
        /// Shows the given popup, bypassing the queue of other popup messages.
        /// </summary>
        /// <param name="popup">the Popup to show.</param>
        public void ShowPopupInstant(PopupData popup, Action<Popup> popupClosedCallback)
        {
            List<PopupData> popups = new List<PopupData>();
            popups.Add(popup);
            // The callback for all popups closing is not passed along, so only the per-popup
            // callback reaches the caller.
            ShowPopupsInstant(popups, popupClosedCallback, null);
        }

        /// <summary>
        /// Shows the specified popups one after the other, bypassing the queue of other popups.
        /// </summary>
        /// <param name="popups">List of popups to show</param>
        public void ShowPopupsInstant(List<PopupData> popups, Action<Popup> onEachPopupClosedCallback, Action allPopupsClosedCallback)
        {
            // The caller's list is consumed: entries are removed from it as each popup is shown.
            ShowChainedPopups(popups, onEachPopupClosedCallback, allPopupsClosedCallback);
        }


        /// <summary>
        /// Shows the popups in the list, one after the other.
        /// </summary>
        private void CheckWaitingPopups()
        {
            ShowChainedPopups(mChainedPopups, null, null);
        }

        /// <summary>
        /// Helper function to add a popup to the given list.
        /// </summary>
        /// <param name="popup">the Popup to be added</param>
        /// <param name="addList">the list to append the Popup to</param>
        private void AddPopupToList(PopupData popup, List<PopupData> addList)
        {
            addList.Add(popup);
            if (mCurrentPopupChain == null)
                CheckWaitingPopups();
        }

        /// <summary>
        /// Helper function to add a list of popups to the given list.
        /// </summary>
        /// <param name="popups">the Popups to be added</param>
        /// <param name="addList">the list to append the Popups to</param>
        private void AddPopupsToList(List<PopupData> popups, List<PopupData> addList)
        {
            // A null list is ignored and the queue is not restarted.
            if (popups == null)
            {
                return;
            }
            foreach (PopupData popup in popups)
            {
                addList.Add(popup);
            }

            if (mCurrentPopupChain == null)
                CheckWaitingPopups();
        }


        private void ShowChainedPopups(List<PopupData> popups, Action<Popup> onEachPopupClosedCalback, Action allPopupsClosed)
        {
            // On each close, the panel is hidden first. It is removed, the caller's callback runs
            // and the chain goes on with its own list only once the hide finishes.
            ShowPopups(popups, (Popup popup) =>
            {
                UIPanel popupPanel = GetPopupPanel(popup.data);
                popupPanel.HidePanel(null, () => 
                {
                    OnChainedPopupClosed (popup);
                    if (onEachPopupClosedCalback != null)
                        onEachPopupClosedCalback(popup);
                    ShowChainedPopups(popups, onEachPopupClosedCalback, allPopupsClosed);
                });
            }, allPopupsClosed);
        }

        private void OnChainedPopupClosed(Popup closedPopup)
        {
            UIPanel popupPanel = GetPopupPanel(closedPopup.data);
            // Removed at once, so a popup shown next gets a new panel instead of this one.
            RaceAnywhere.Instance.UI.RemovePanel(popupPanel.name.Replace("Panel", String.Empty));
        }


        /// <summary>
        /// Each panel type maps to one fixed panel name. Any other value throws.
        /// </summary>
        private static UIPanel GetPopupPanel(PopupData data)
        {
            switch(data.PanelType)
            {
                case PanelType.Normal:
                    return RaceAnywhere.Instance.UI.GetPanel("GenericPopup", false);
                case PanelType.Scrollable:
                    return RaceAnywhere.Instance.UI.GetPanel("GenericPopupScrolling", false);
                case PanelType.TextInput:
                    return RaceAnywhere.Instance.UI.GetPanel("TextInputPopup", false);
                case PanelType.OptionsMenu:
                    return RaceAnywhere.Instance.UI.GetPanel("OptionsMenuPopup", false);
                case PanelType.Tutorial:
                    return RaceAnywhere.Instance.UI.GetPanel("TutorialPopup", false);
                case PanelType.Tall:
                    return RaceAnywhere.Instance.UI.GetPanel("TallPopup", false);
                default:
                    throw new ArgumentOutOfRangeException("Paneltype " + data.PanelType + " not supported.");
            }            
        }

        /// <summary>
        /// Shows a new popup, with the correct text.
        /// Handles the fill with the given text attributes.
        /// </summary>
        private void ShowPopups(List<PopupData> popups, Action<Popup> callbackEach, Action callbackAll)
        {
            // Uses the given list rather than a copy, so later additions to the queue are still
            // picked up by the running chain. The field holds the chain that started first while
            // another runs beside it.
            if (mCurrentPopupChain == null)
                mCurrentPopupChain = popups;

            if (popups == null || popups.Count == 0)
            {
                // An empty or null list ends the chain, and this is the only place the callback
                // for all popups is invoked. Popups queued meanwhile are shown next.
                if (mCurrentPopupChain == popups)
                    mCurrentPopupChain = null;
                if (callbackAll != null)
                    callbackAll();
                if (mCurrentPopupChain == null && mChainedPopups.Count > 0)
                    CheckWaitingPopups();
                return;
            }

            // Pops the front of the list.
            PopupData popupToShow = popups[0];
            // Removing the popup before showing it means a re-entrant call cannot show the same
            // entry twice.
            popups.RemoveAt(0);

            UIPanel popupPanel = GetPopupPanel(popupToShow);
            Popup popup = popupPanel.GetComponent<Popup>();
            popup.Init(popupToShow);

            Action<PopupCloseType> onCloseHandler = null;
            // Declared as null first so the lambda can unsubscribe itself, which keeps a reused
            // popup panel from firing old handlers.
            onCloseHandler = (PopupCloseType type) =>
            {
                AudioController.Play("ClosePopup");

                popup.EventClosed -= onCloseHandler;
                if (callbackEach != null)
                    callbackEach(popup);
            };
            popup.EventClosed += onCloseHandler;

            // Moves the panel to the end of its siblings so it draws on top of the other UI.
            popupPanel.transform.SetAsLastSibling();
            AudioController.Play("OpenPopup");
            popupPanel.ShowPanel(true, null, null);   
        }
        

        /// <summary>
        /// Overwrites the fields in place and returns the same instance.
        /// </summary>
        public PopupData LocalizePopupData(PopupData data)
        {
            data.Title = LocalizationService.Instance.GetLocalizedText(data.Title);
            data.Description = LocalizationService.Instance.GetLocalizedText(data.Description);
            data.okButtonText = LocalizationService.Instance.GetLocalizedText(data.okButtonText);
            data.cancelButtonText = LocalizationService.Instance.GetLocalizedText(data.cancelButtonText);
            data.confirmButtonText = LocalizationService.Instance.GetLocalizedText(data.confirmButtonText);
            return data;
        }

        public TextInputPopupData LocalizePopupData(TextInputPopupData data)
        {
            // The cast keeps this call from recursing into this same overload, so the base fields
            // are localized first.
            LocalizePopupData(data as PopupData);
            data.placeHolderText = LocalizationService.Instance.GetLocalizedText(data.placeHolderText);
            data.defaultText = LocalizationService.Instance.GetLocalizedText(data.defaultText);
            return data;
        }
    }
}
