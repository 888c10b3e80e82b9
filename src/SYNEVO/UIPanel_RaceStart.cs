/*
 * Plays the race-start countdown animation and lets hiding pause it. Hiding freezes the animator
 * at speed zero and hides every child text. The next show restores the texts and resumes from the
 * frozen frame instead of replaying the "RaceStart" clip. The two sound methods are grouped as
 * animation callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYNEVO
{
    public sealed class UIPanel_RaceStart : UIPanel
    {
        bool paused;
        Animator animationControl;

        public UIPanel_RaceStart()
        {

        }

        public override void ShowPanel(string panelName)
        {
            base.ShowPanel(panelName);

            LoadAnimator();
            // Only HidePanel sets paused, so the first show always starts the clip from the
            // beginning.
            if (paused)
            {
                ShowText();
                animationControl.speed = 1f;
                paused = false;
            }
            else
                animationControl.Play("RaceStart");
        }

        protected override void HidePanel(string panelName)
        {
            base.HidePanel(panelName);

            LoadAnimator();
			animationControl.speed = 0f;
			HideText();
			paused = true;
        }

		void LoadAnimator()
		{
			// The animator is looked up once and cached, because either show or hide may run
			// first.
			if( animationControl == null )
				animationControl = GetAnimator("PanelRaceStart");
		}

		void HideText()
		{
			ChangeTextVisibility( false );
		}

		void ShowText()
		{
			ChangeTextVisibility( true );
		}

		void ChangeTextVisibility( bool visible )
		{
			Text[] textChildren = gameObject.GetComponentsInChildren<Text>();
			foreach( Text text in textChildren )
				text.enabled = visible;
		}

		#region Animation callbacks
		public void PlayCountdownSound()
		{
			AudioController.Play( "Countdown" );
		}

		public void PlayRacestartSound()
		{
			AudioController.Play( "Racestart" );
		}
		#endregion
    }
}
