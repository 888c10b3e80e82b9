/*
 * Keeps the options menu in step with the audio controller and the game state. Each time it is
 * enabled or shown, it reloads both volume sliders and picks between the in-race group and the
 * main-menu group. During a race, every active-state change is also passed to PauseRace.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYNEVO {
	public sealed class UIPanel_OptionsMenu : UIPanel {
		public GameObject _ingameGrp;
		public GameObject _mainMenuGrp;
	
		public UIPanel_OptionsMenu(){
			
		}

		void OnEnable()
		{
			EvalAndInitVolumeSliders();
			CheckContextComponents();
		}

		protected override void ChangeActiveState(bool setActive)
		{
			base.ChangeActiveState( setActive );

			if( setActive )
			{
				EvalAndInitVolumeSliders();
				CheckContextComponents();
			}
			
			// The new active state goes to PauseRace only while a race is the current game state.
			if( RaceAnywhere.Instance.CurrentGameState is RaceState )
				PauseRace( setActive );
		}

		public void SetMusicVolume( float volume )
		{
			// After each change the sliders are read back from the controller, so they show the
			// value it actually stores.
			RaceAnywhere.Instance.audioController.SetMusicVolume( volume, true );
			EvalAndInitVolumeSliders();
		}

		public void SetSoundVolume( float volume )
		{
			RaceAnywhere.Instance.audioController.SetSoundVolume( volume, true );
			EvalAndInitVolumeSliders();
		}

		void EvalAndInitVolumeSliders()
		{
			// Panels whose object name lacks "OptionsMenu" skip the slider lookup.
			if( !name.Contains( "OptionsMenu" ) )
				return;

			Slider musicSlider = GetSelectable<Slider>( "SliderMusic" );
			if( musicSlider != null )
				musicSlider.normalizedValue = RaceAnywhere.Instance.audioController.musicPlayer.volume;

			Slider audioSlider = GetSelectable<Slider>( "SliderSound" );
			if( audioSlider != null )
				audioSlider.normalizedValue = RaceAnywhere.Instance.audioController.audioVolume;
		}

		void CheckContextComponents()
		{
			// The in-race group and the main-menu group are always set opposite to each other.
			bool showIngameGrp = RaceAnywhere.Instance.CurrentGameState is RaceState;

			_ingameGrp.SetActive( showIngameGrp );
			_mainMenuGrp.SetActive( !showIngameGrp );
		}
	}
}
