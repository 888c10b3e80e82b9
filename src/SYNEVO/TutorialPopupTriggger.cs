/*
 * Pauses the race and shows a localized tutorial popup when something enters the trigger during
 * the lap whose CurrentLap equals _triggerInLap, and resumes the race once the popup closes.
 */
using UnityEngine;

namespace SYNEVO
{
    public class TutorialPopupTriggger : MonoBehaviour
    {
        public PopupDataTemplate _template;
        public int _triggerInLap;
        public bool oneShoot = true;
        private bool triggered = false;

        public void OnTriggerEnter()
        {
            // With oneShoot set, only the first matching entry shows the popup; entries in other
            // laps do not count, because triggered is set only when the popup is shown.
            if ( oneShoot && triggered )
            {
                return;
            }

            if ( RaceAnywhere.Instance.raceController.CurrentLap == _triggerInLap )
            {
                RaceAnywhere.Instance.raceController.PauseRace( true );
                PopupData data = new PopupData( _template._data );
                data = PopupService.Instance.LocalizePopupData( data );
                PopupService.Instance.ShowPopupInstant( data, OnPopupClosed );
                triggered = true;
            }
        }

        private void OnPopupClosed( Popup closedPopup )
        {
            RaceAnywhere.Instance.raceController.PauseRace( false );
        }
    }
}
