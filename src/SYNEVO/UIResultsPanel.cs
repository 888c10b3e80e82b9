/*
 * Sets up the results screen after each active-state change and handles leaving it. In the two
 * tutorial race scenes the Facebook buttons are hidden and the main button reads as continue. From
 * the first tutorial, continuing starts the second tutorial race. From the second, it marks the
 * tutorial finished and goes to the main menu. Every other scene goes to the main menu through
 * ResultsCheckSaveTrack.
 */
using UnityEngine;
using UnityEngine.UI;
using Happy.Localization;
using Happy;
using Happy.Facebook;

namespace SYNEVO
{
	public class UIResultsPanel : UIPanel
	{
		const string LOG_TAG = "ResultsPanel";

		Text btnContinue;
		Button fbChallengeBtn;
		Button fbShareBtn;

		public UIResultsPanel()
		{

		}
		
		protected override void AfterChangingActiveState()
		{
			// The widgets are looked up once and then reused on later state changes.
			if (btnContinue == null)
				btnContinue = GetGraphic<Text>("TXT_MainMenu");

			if (fbChallengeBtn == null)
				fbChallengeBtn = GetSelectable<Button>("BTN_FacebookChallenge");

			if (fbShareBtn == null)
				fbShareBtn = GetSelectable<Button>("BTN_FacebookShare");

			if( Application.loadedLevelName == "RaceTutorial1" ||
				Application.loadedLevelName == "RaceTutorial2"	)
			{
				fbChallengeBtn.gameObject.SetActive(false);
				fbShareBtn.gameObject.SetActive(false);
				//button shows CONTINUE now, so let's change the text
				//the name of the object is incorrect but we must keep
				//it as TXT_MainMenu for legacy purposes
				btnContinue.text = LocalizationService.Instance.GetLocalizedText("ui_continue_btn");
			}
			else
			{
				fbChallengeBtn.gameObject.SetActive(true);
				fbShareBtn.gameObject.SetActive(true);
				btnContinue.text = LocalizationService.Instance.GetLocalizedText("ui_mainmenu_btn");
			}
		}

		public void ContinueFromRaceResults()
		{
			if( IsBlocked() )
				return;
			
			BlockInteraction();


			// The scene name decides the next step, matching the labels set in
			// AfterChangingActiveState.
			if (Application.loadedLevelName == "RaceTutorial1")
			{
				RaceAnywhere.Instance.SetSelectedSurfaceType( SurfaceType.Tarmac );
				RaceAnywhere.Instance.SetSelectedTrackId( RaceAnywhere.Instance.trackController.GetIdForPredefinedTrack( "ui_track_tutorial2_label" ) );
				RaceAnywhere.Instance.StartRace();
			}
			else if (Application.loadedLevelName == "RaceTutorial2")
			{
				RaceAnywhere.Instance.tutorial.FinishedRace();
				GotoMainMenu();
			}
			else
			{	
				GotoMainMenu();
			}		
		}

		public override void GotoMainMenu()
		{
			// ResultsCheckSaveTrack chooses which callback runs. The second one deletes the track
			// whose id is in the cache's building data, clears that data and the building flag,
			// then goes to the main menu.
			ResultsCheckSaveTrack( RaceAnywhere.Instance.GotoMainMenu,
			                      () =>
	          {
					RaceAnywhere.Instance.trackController.DeleteTrack( RaceAnywhere.Instance.cache.buildingTrackData.id );
					RaceAnywhere.Instance.cache.buildingTrackData = null;
					RaceAnywhere.Instance.cache.isBuildingTrack = false;
					RaceAnywhere.Instance.GotoMainMenu();

				}
			);
		}
	}
}
