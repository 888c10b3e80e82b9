/*
 * Drives the start screen. On every show it sets the Facebook login button from the login state.
 * In debug builds it also shows the dev buttons and puts a short version tag on the quit button;
 * release builds move the dev buttons aside and hide them. Going to track selection first offers
 * the tutorial race until it counts as done. Cancelling the offer marks it done and continues; any
 * other close starts the tutorial race with a fixed car, surface and track.
 */
using UnityEngine;
using UnityEngine.UI;
using Happy;
using Happy.Facebook;
using LitJson;

namespace SYNEVO
{
    public sealed class UIPanel_StartScreen : UIPanel
    {
		public PopupDataTemplate playTutorialTemplate;
		
		PopupData playTutorialTemplateInstance;
		
		public RectTransform devRect;

        public UIPanel_StartScreen()
        {

        }

		public override void ShowPanel( string panelName )
		{
			base.ShowPanel( panelName );

			EvalAndInitFacebookButtons();

			if( Debug.isDebugBuild )
			{
				EvalAndUpdateVersionNumber();
			}
			else
			{
				//hide the dev buttons if it's release mode
				HideDevButtons();
			}
			
		}

		public override void OnFacebookLoginStateChanged()
		{
			base.OnFacebookLoginStateChanged();

			EvalAndInitFacebookButtons();
		}
		
		public void GotoTrackSelection()
		{
			if ( IsBlocked() )
				return;
			
			BlockInteractables();
			
			if( RaceAnywhere.Instance.tutorial.raceDone )
			{
				InternalDoGotoTrackSelection();
			}
			else
			{
				// The popup data is made once from a copy of the template and reused on later
				// presses.
				if( playTutorialTemplateInstance == null )
				{
					PopupDataTemplate templateInst = Instantiate( playTutorialTemplate ) as PopupDataTemplate;
					
					playTutorialTemplateInstance = PopupService.Instance.LocalizePopupData( templateInst._data );
				}
				
				PopupService.Instance.ShowPopupInstant( playTutorialTemplateInstance, r =>
				{
					// Cancelling the tutorial offer counts as finishing the tutorial, so it is not
					// offered again.
					if( r.closeType == PopupCloseType.Cancelled )
					{
						RaceAnywhere.Instance.tutorial.FinishedRace();
						InternalDoGotoTrackSelection();
					}
					else
					{
						RaceAnywhere.Instance.SetSelectedCarType( CarType.Polo );
						RaceAnywhere.Instance.SetSelectedSurfaceType( SurfaceType.Tarmac );
						RaceAnywhere.Instance.SetSelectedTrackId( RaceAnywhere.Instance.trackController.GetIdForPredefinedTrack( "ui_track_tutorial_label" ) );
						// The track id comes from the tutorial track's label key.
						RaceAnywhere.Instance.StartRace();
					}
				} );
			}
		}

		void InternalDoGotoTrackSelection()
		{
			HidePanel( "StartScreen" );
			SetPornCamState( "Back" );
			SetDelay( 1.0f );
			ShowPanel( "TrackSelect" );

			UITrackSelectionPanel trackSelectPanel = RaceAnywhere.Instance.UI.GetPanel("TrackSelect", true, false) as UITrackSelectionPanel;
			trackSelectPanel.DeselectAllButtons();
		}

		void EvalAndUpdateVersionNumber()
		{
			try
			{
				Debug.Log( "Load Settings Data" );
				
				TextAsset gameText = Resources.Load( "Settings" ) as TextAsset;
				
				Debug.Log( string.Format("Settings content: {0}", gameText.text) );
				
				JsonData data = JsonMapper.ToObject( gameText.text );
				
				// Example: "1.4.27 beta" splits at the space into "1.4.27", then at the dots,
				// leaving "27", so the button reads "Quit" over "27". A missing resource or key
				// lands in the catch and leaves the label as it was.
				string version = (string)data["Schemas"]["Development"]["Version"];
				string[] parts = version.Split(' ');
				string[] partsDot = parts[0].Split('.');
				string lastPart = partsDot[partsDot.Length-1];

				GetGraphic<Text>( "TXT_Quit" ).text = "Quit\n" + lastPart;
			}
			catch( System.Exception e )
			{
				Debug.Log( "Something went wrong loading version number: " + e.Message );
			}

			// The dev buttons are shown even when reading the version failed.
			devRect.anchoredPosition = new Vector2( 0, 0 );
			devRect.gameObject.SetActive(true);
		}

		void HideDevButtons()
		{
			devRect.anchoredPosition = new Vector2( -256, 0 );
			devRect.gameObject.SetActive(false);
		}

		void EvalAndInitFacebookButtons()
		{
			Debug.Log( "UIPanel_StartScreen.EvalAndInitFacebookButtons" );

			Button loginButton = GetSelectable<Button>( "BTN_FacebookLogin" );
			Button inviteButton = GetSelectable<Button>( "BTN_FacebookInvite" );
			
			bool loggedIn = RaceAnywhere.Instance.FB.IsLoggedIn;
			
			if( loginButton != null )
			{
				Debug.Log( "loginButton will be " + (!loggedIn ? "activated" : "deactivated") + "." );
				loginButton.gameObject.SetActive( !loggedIn );
			}
			
			if( inviteButton != null )
			{
				// The invite button is hidden whatever the login state.
				inviteButton.gameObject.SetActive( false );
			}
		}
    }
}
