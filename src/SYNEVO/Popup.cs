/*
 * Base popup view. Init stores the PopupData, copies its texts into whichever Text fields are
 * assigned and picks a button group, and subclasses can override either step. The three button
 * handlers share one sequence: return if interaction is blocked, block it, call the overridable
 * Close, record closeType and raise EventClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SYNEVO
{
    public class Popup : MonoBehaviour
    {
        [SerializeField]
        protected Text _messageTxt;
        /// <summary>
        /// Optional
        /// </summary>
        [SerializeField]
        protected Text _titleTxt;
        [SerializeField]
        protected Text _confirmBtnTxt;
        [SerializeField]
        protected Text _okBtnTxt;
        [SerializeField]
        protected Text _cancelBtnTxt;
        [SerializeField]
        protected GameObject _yesNoGrp;
        [SerializeField]
        protected GameObject _cofirmGrp;

        /// <summary>
        /// Only holds defined value after close events.
        /// </summary>
        [HideInInspector]
        public PopupCloseType closeType;

        /// <summary>
        /// The data the popup is to populate the UI with.
        /// Public for centralized, non-dedicated popup handling.
        /// </summary>
        [HideInInspector]
        public PopupData data;

        /// <summary>
        /// Optional callback used to adjust for centralized handling.
        /// Only called AFTER the popup is closed.
        /// </summary>
        public event Action<PopupCloseType> EventClosed = (PopupCloseType type) =>
        {
        };

        public virtual void Init(PopupData popupData)
        {
            // Assigned first, because both update steps read from it.
            data = popupData;

            UpdateTextFields();
            UpdateButtonGroups();
        }


        protected virtual void UpdateButtonGroups()
        {
            // Both groups must be assigned; if either is missing, neither is changed.
            if (_yesNoGrp == null)
                return;

            if (_cofirmGrp == null)
                return;

            // CloseOnly, and Confirmation, which shares its value, shows only the confirm group.
            // YesNo shows only the yes/no group.
            if (data.ConfirmationType == PopupType.CloseOnly)
            {
                _yesNoGrp.SetActive(false);
                _cofirmGrp.SetActive(true);
            }
            else
            {
                _yesNoGrp.SetActive(true);
                _cofirmGrp.SetActive(false);
            }
        }

        protected virtual void UpdateTextFields()
        {
            // Each Text reference is optional and is skipped when unassigned.
            if (_messageTxt != null)
            {
                _messageTxt.text = data.Description;
            }

            if (_titleTxt != null)
            {
                _titleTxt.text = data.Title;
            }

            if (_confirmBtnTxt != null)
            {
                _confirmBtnTxt.text = data.confirmButtonText;
            }

            if (_okBtnTxt != null)
            {
                _okBtnTxt.text = data.okButtonText;
            }

            if (_cancelBtnTxt != null)
            {
                _cancelBtnTxt.text = data.cancelButtonText;
            }
        }

        public virtual void OnOK()
        {
            // Returns while interaction is blocked, so a second click during a close does nothing.
            if (UIPanel.IsBlocked())
            {
                return;
            }
            UIPanel.BlockInteraction();
            Close();
            closeType = PopupCloseType.OK;
            // EventClosed starts with an empty handler, so raising it works with no subscribers.
            // closeType is set just before, so handlers can read it.
            EventClosed(PopupCloseType.OK);
        }

        public virtual void OnCanceled()
        {
            if (UIPanel.IsBlocked())
            {
                return;
            }
            UIPanel.BlockInteraction();
            Close();
            closeType = PopupCloseType.Cancelled;
            EventClosed(PopupCloseType.Cancelled);
        }

        public virtual void OnConfirmed()
        {
            if (UIPanel.IsBlocked())
            {
                return;
            }
            UIPanel.BlockInteraction();
            Close();
            closeType = PopupCloseType.Confirmed;
            EventClosed(PopupCloseType.Confirmed);
        }

        public virtual void Close()
        {
            
        }
    }
}
