/*
 * Loads the race scene for the selected track and hands control to that scene's RaceBehaviour.
 * Begin picks the scene asset of a predefined track, or otherwise a scene named "Race" followed by
 * the selected surface type, and loads it behind a loading screen. Once loading completes,
 * OnSceneLoaded starts the intro. Finish removes the tutorial popups and the in-game panel,
 * switches the music to instrumental, then completes through Cleanup.
 */
using UnityEngine;
using Norvatia;
using System;

namespace SYNEVO
{
	public class RaceState : IGameState
	{
		/// <summary>
		/// The empty default handlers let these events be raised without a null check.
		/// </summary>
		public event Action<IGameState> EventInTransitionFinished = delegate(IGameState x) {};
		public event Action<IGameState> EventOutTransitionFinished = delegate(IGameState x) {};
		public event Action<IGameState> EventRunFinished = delegate(IGameState x) {};

		public void Init() {
			if(RaceAnywhere.Instance.trackBuilderController != null) {
				RaceAnywhere.Instance.trackBuilderController.DestroyBackgroundTexture();
			}
		}

		public void Begin(IGameState previousState)
		{
			if(RaceAnywhere.Instance.trackController.IsPredefined(RaceAnywhere.Instance.GetSelectedTrackId())) {
				var scenename = Norvatia.SingletonMonoBehaviour<PredefinedTracksSettings>.Instance.GetAsset(RaceAnywhere.Instance.GetSelectedTrackId());
				RaceAnywhere.Instance.LoadSceneWithLoadingscreen(scenename, OnSceneLoaded);
			}
			else {
				RaceAnywhere.Instance.LoadSceneWithLoadingscreen("Race" + RaceAnywhere.Instance.GetSelectedSurfaceType(), OnSceneLoaded);
			}

			// This is raised right after the load is requested, not when the scene has finished
			// loading.
			EventInTransitionFinished(this);
			RaceAnywhere.Instance.audioController.musicPlayer.Switch(true, MusicPlayer.Style.Full);
		}

		public void Run(float dTime)
		{
		}

		public void Finish(Action callback) {
			RaceAnywhere.Instance.RemoveTutorialPopups();
			RaceAnywhere.Instance.audioController.musicPlayer.Switch(true, MusicPlayer.Style.Instrumental);
			RaceAnywhere.Instance.UI.RemovePanel("InGame");
			Cleanup((x) => {
				if(callback != null) {
					callback();
				}
			});
		}

		public void Cleanup(Action<bool> callback) {
			callback(true);
		}

		public void Dispose(Action<bool> callback) {
		}

		private void OnSceneLoaded() {
			// If the loaded scene has no RaceBehaviour, the error is logged and the race never
			// leaves this state.
			RaceBehaviour raceBehaviour = UnityEngine.Object.FindObjectOfType<RaceBehaviour>();
			if(raceBehaviour != null) {
				raceBehaviour.SetIntroState();
			}
			else {
				Debug.LogError("Can't find RaceBehaviour! Race won't start.");
			}
		}
	}
}
