/*
 * Shows the post-race results screen and records the outcome. Begin reads the finished race's
 * duration, lap times, car type and track from the shared RaceAnywhere instance. It then picks one
 * of four layouts: a challenge win or loss when the track has a stored challenge, otherwise a solo
 * win or loss against the stored highscore. Each layout sets the animator flags through SetUIMode
 * and fills the winner and loser slots, and the challenge layouts also fetch names and profile
 * pictures asynchronously. AdjustHighscore then stores a beaten highscore, a sound plays, and a
 * beaten challenge is deleted. Init must run before Begin because Begin uses the controllers
 * cached there.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Happy.Feedback_;
using Happy.Localization;
using Happy.Facebook;
using Happy.Utils;

namespace SYNEVO
{
	public class RaceResultState : IGameState
	{
		const string LOG_TAG = "RaceResult";

		UIResultsPanel panel;
		TrackData track;
		ChallengeData outgoingChallenge;
		ChallengeData activeChallenge;
		List<int> lapTimes;
		int raceDurationMs;
		CarType currentCarType;
		/// <summary>
		/// Set by AdjustHighscore and read afterwards in Begin to choose between the two sounds.
		/// </summary>
		bool isNewHighscore;

		TrackController trackCtr;
		ChallengeController challengeCtr;
		FacebookController facebookCtr; 
		HighscoreController highscoreCtr;
		ChallengeUploadController challengeUploadCtr;

		UIPanel_LoadingPopup loadingPanel;
		/// <summary>
		/// Null until ShowProgressBar runs, which is why UpdateProgressBar checks it before
		/// writing.
		/// </summary>
		Slider progressBar;
		
		ChallengeChannel challengeChannel;

		/// <summary>
		/// Kept in fields so UpdateAnimatorState can reapply both flags on every Run, not only when
		/// SetUIMode changes them.
		/// </summary>
		bool isChallenge;
		bool isWin;

		public event Action<IGameState> EventInTransitionFinished;
		public event Action<IGameState> EventOutTransitionFinished;
		public event Action<IGameState> EventRunFinished;

		public void Init()
		{
			trackCtr = RaceAnywhere.Instance.trackController;
			challengeCtr = RaceAnywhere.Instance.challengeController;
			facebookCtr = RaceAnywhere.Instance.facebookController;
			
			highscoreCtr = RaceAnywhere.Instance.highscoreController;
			challengeUploadCtr = RaceAnywhere.Instance.challengeUploadController;
		}

		public void Begin(IGameState previousState)
		{
			panel = (UIResultsPanel)RaceAnywhere.Instance.UI.GetPanel("Results");
			track = trackCtr.LoadTrack(RaceAnywhere.Instance.GetSelectedTrackId());
			raceDurationMs = (int)RaceAnywhere.Instance.raceController.duration.TotalMilliseconds;
			currentCarType = RaceAnywhere.Instance.GetSelectedCarType();
			lapTimes = RaceAnywhere.Instance.raceController.lapTimes;
			activeChallenge = null;

			// The existence check comes first so GetChallengeForTrack is only asked for a track
			// that has a challenge.
			if(challengeCtr.HasChallengeForTrack(track.id)) {
				activeChallenge = challengeCtr.GetChallengeForTrack(track.id);
			}

			if(activeChallenge != null) {
				// The comparison is strict, so a tie is a loss: 61000 ms against a best of 61000
				// ms shows the lose layout.
				if(raceDurationMs < activeChallenge.GetBestTime()) {
					DisplayChallengeWinResults(activeChallenge);
				}
				else {
					DisplayChallengeLoseResults(activeChallenge);
				}
			}
			else {
				if(highscoreCtr.HasHighscoreForTrack(track)) {
					HighscoreEntry entry = highscoreCtr.GetHighscoreForTrack(track);
					if(raceDurationMs < entry.GetBestTime()) {
						// The stored entry is still the previous one here, because AdjustHighscore
						// has not run yet, so this time fills the "old" slot.
						DisplaySoloWinResults(SYNEVOUtils.FormatTimeMs(entry.GetBestTime(), false));
					}
					else {
						DisplaySoloLoseResults(SYNEVOUtils.FormatTimeMs(entry.GetBestTime(), false));
					}
				}
				else {
					// With no stored highscore any finished race counts as a win, and the
					// placeholder fills the "old" slot.
					DisplaySoloWinResults("--:--.--");
				}
			}

			// Runs only after the layout has been chosen, so the layout compared against the entry
			// that existed before this race replaces it.
			AdjustHighscore();
			if(isNewHighscore) {
				AudioController.Play("NewHighscore");
			}
			else {
				AudioController.Play("RaceComplete");
			}

			// finally delete our current challenge since we won it
			if(activeChallenge != null && raceDurationMs < activeChallenge.GetBestTime()) {
				challengeCtr.Delete(activeChallenge);
			}
		}

		/// <summary>
		/// Called every frame, so the animator flags and the upload progress are refreshed
		/// continuously.
		/// </summary>
		public void Run(float dTime)
		{
			UpdateAnimatorState();
			UpdateProgressBar();
		}

		/// <summary>
		/// Finish, Cleanup and Dispose all complete synchronously and skip a null callback.
		/// </summary>
		public void Finish(Action callback)
		{
			if(callback != null) {
				callback();
			}
		}

		public void Cleanup(Action<bool> callback)
		{
			if(callback != null) {
				callback(true);
			}
		}

		public void Dispose(Action<bool> callback)
		{
			if(callback != null) {
				callback(true);
			}
		}

		// ui button callbacks (callen by ui button event trigger in inspector)
		public void Challenge(ChallengeChannel channel)
		{
			ShowProgressBar();
			// The track is reloaded by id, so the upload gets the instance trackCtr returns now
			// rather than the one loaded in Begin.
			track = trackCtr.LoadTrack(track.id);

			// OnUploadComplete, OnChallengeAbort and OnUploadError each hide the popup, so the
			// popup opened above closes on success, abort or error.
			challengeUploadCtr.UploadChallenge(channel, track, lapTimes, currentCarType, 
				OnUploadComplete, OnChallengeAbort, OnUploadError);
		}

		private void OnUploadComplete() {
			HideProgressBar();
		}

		private void OnUploadError(string message) {
			Debug.LogError("Challenge Upload Error: " + message);
			HideProgressBar();
		}

		private void OnChallengeAbort(string message) {
			Debug.Log("Aborting challenge: " + message);
			HideProgressBar();
		}

		private void ShowProgressBar() {
			Feedback.Log(LOG_TAG, "Showing uploading popup");
			loadingPanel = (UIPanel_LoadingPopup)RaceAnywhere.Instance.UI.GetPanel("GenericPopupProgress", true, true);
			progressBar = loadingPanel.GetSelectable<Slider>("LoadingBar");
			progressBar.value = 0f;

			// The popup's cancel action is routed to the upload controller's Abort.
			loadingPanel.CancelCallback = () => {
				challengeUploadCtr.Abort();
			};

			loadingPanel.SetAsLastSibling();
		}

		private void HideProgressBar() {
			Feedback.Log(LOG_TAG, "Hiding uploading popup");
			// Assumes ShowProgressBar has already set loadingPanel.
			loadingPanel.HidePanel(null, null);
		}

		private void UpdateProgressBar() {
			// Outside an active upload the bar keeps its last value.
			if(!challengeUploadCtr.isUploading)
				return;

			if(progressBar != null) {
				progressBar.value = challengeUploadCtr.uploadProgress;
			}
		}

		private void SetUIMode(bool isChallenge, bool win)
		{
			Feedback.Log(LOG_TAG, "Result Screen Mode {0} / {1}", isChallenge, win);
			this.isChallenge = isChallenge;
			this.isWin = win;
			UpdateAnimatorState();
		}

		private void UpdateAnimatorState() {
			// The animator is looked up on every call, and if it is missing the flags are skipped
			// without error.
			var animator = panel.GetAnimator("Results");
			if(animator != null) {
				animator.SetBool("IsChallenge", isChallenge);
				animator.SetBool("Win", isWin);
			}
		}

		/// <summary>
		/// In a solo win, the current time goes in the winner slot labelled "new" and the previous
		/// best goes in the loser slot labelled "old". A solo loss swaps both the labels and the
		/// slots.
		/// </summary>
		private void DisplaySoloWinResults(string highscoreTime)
		{
			SetUIMode(false, true);

			SetLocalizedTextLabel("TXT_WinnerTimeLabel", "ui_new_label");
			panel.GetGraphic<Text>("TXT_WinnerTimeValue").text = SYNEVOUtils.FormatTimeMs(raceDurationMs, false);

			SetLocalizedTextLabel("TXT_LoserTimeLabel", "ui_old_label");
			panel.GetGraphic<Text>("TXT_LoserTimeValue").text = highscoreTime;
		}

		private void DisplaySoloLoseResults(string highscoreTime)
		{
			SetUIMode(false, false);

			SetLocalizedTextLabel("TXT_WinnerTimeLabel", "ui_old_label");
			panel.GetGraphic<Text>("TXT_WinnerTimeValue").text = highscoreTime;

			SetLocalizedTextLabel("TXT_LoserTimeLabel", "ui_new_label");
			panel.GetGraphic<Text>("TXT_LoserTimeValue").text = SYNEVOUtils.FormatTimeMs(raceDurationMs, false);
		}

		private void DisplayChallengeWinResults(ChallengeData challenge)
		{
			SetUIMode(true, true);

			// Plain-text labels disable LocalizedText so their content is not replaced by a
			// localized string. The empty label is filled later by LoadFacebookData.
			SetNonLocalizedTextLabel("TXT_WinnerTimeLabel", facebookCtr.Service.CurrentUser.FirstName);
			SetNonLocalizedTextLabel("TXT_LoserTimeLabel", String.Empty);

			panel.GetGraphic<Text>("TXT_WinnerTimeValue").text = SYNEVOUtils.FormatTimeMs(raceDurationMs, false);
			panel.GetGraphic<Text>("TXT_LoserTimeValue").text = SYNEVOUtils.FormatTimeMs(challenge.GetBestTime(), false);

			Text winnerText = panel.GetGraphic<Text>("TXT_WinnerTimeLabel");
			Image winnerPic = panel.GetGraphic<Image>("IMG_WinnerPic");
			LoadFacebookData(facebookCtr.Id, winnerText, winnerPic);

			Text loserText = panel.GetGraphic<Text>("TXT_LoserTimeLabel");
			Image loserPic = panel.GetGraphic<Image>("IMG_LoserPic");
			LoadFacebookData(challenge.challengerId, loserText, loserPic);
		}

		private void DisplayChallengeLoseResults(ChallengeData challenge)
		{
			SetUIMode(true, false);

			SetNonLocalizedTextLabel("TXT_WinnerTimeLabel", String.Empty);
			SetNonLocalizedTextLabel("TXT_LoserTimeLabel", facebookCtr.Service.CurrentUser.FirstName);

			panel.GetGraphic<Text>("TXT_WinnerTimeValue").text = SYNEVOUtils.FormatTimeMs(challenge.GetBestTime(), false);
			panel.GetGraphic<Text>("TXT_LoserTimeLabel").text = facebookCtr.Service.CurrentUser.FirstName;
			panel.GetGraphic<Text>("TXT_LoserTimeValue").text = SYNEVOUtils.FormatTimeMs(raceDurationMs, false);

			Text winnerText = panel.GetGraphic<Text>("TXT_WinnerTimeLabel");
			Image winnerPic = panel.GetGraphic<Image>("IMG_WinnerPic");
			LoadFacebookData(challenge.challengerId, winnerText, winnerPic);

			Text loserText = panel.GetGraphic<Text>("TXT_LoserTimeLabel");
			Image loserPic = panel.GetGraphic<Image>("IMG_LoserPic");
			LoadFacebookData(facebookCtr.Id, loserText, loserPic);
		}

		/// <summary>
		/// The picture stays hidden until a texture arrives. Both callbacks check for null, so a
		/// label or image that is gone by then is left alone. The current sprite's size is the size
		/// requested for the picture. The error callback does nothing, so on failure the picture
		/// simply stays hidden.
		/// </summary>
		private void LoadFacebookData(string fbId, Text text, Image profilePic)
		{
			profilePic.gameObject.SetActive(false);
			facebookCtr.Service.RequestUserData(fbId, delegate(FacebookUser fbUser) {
				if(text == null || profilePic == null || profilePic.sprite == null)
					return;

				text.text = fbUser.FirstName;

				facebookCtr.Service.LoadProfilePicAsTexture(fbUser, profilePic.sprite.textureRect.size, RaceAnywhere.Instance.raceController, delegate(Texture2D tex)
				{
					if(profilePic == null || profilePic.sprite == null)
						return;

					// Only applies when the platform flag requires power-of-two textures, and it
					// happens before the sprite is built from the texture's final size.
					if(RaceAnywhere.Instance.RequirePowerOfTwoTextures) {
						TextureUtils.ScaleToClosestPowerOfTwo(tex, false, true);
					}

					// The sprite covers the whole texture and uses a centred pivot.
					profilePic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					profilePic.gameObject.SetActive(true);
				}, null);

			}, delegate(string error) {
			});
		}

		/// <summary>
		/// Enabling LocalizedText after changing the id lets the label be filled from the
		/// localization id instead of set directly.
		/// </summary>
		private void SetLocalizedTextLabel(string name, string locaTextId)
		{
			var locaText = panel.GetGraphic<Text>(name).GetComponent<LocalizedText>();
			locaText.SetTextId(locaTextId);
			locaText.enabled = true;
		}

		private void SetNonLocalizedTextLabel(string name, string content)
		{
			var label = panel.GetGraphic<Text>(name);
			label.GetComponent<LocalizedText>().enabled = false;
			label.text = content;
		}

		/// <summary>
		/// No stored entry counts as a new highscore, and otherwise a strictly faster time is
		/// required. The new entry references the same lapTimes list object as the race controller.
		/// </summary>
		private void AdjustHighscore()
		{
			if(highscoreCtr.HasHighscoreForTrack(track)) {
				var highscoreEntry = highscoreCtr.GetHighscoreForTrack(track);
				isNewHighscore = raceDurationMs < highscoreEntry.GetBestTime();
			}
			else {
				isNewHighscore = true;
			}

			if(isNewHighscore) {
				Feedback.Log("RaceResultState", "New Highscore! {0} ms", raceDurationMs);

				HighscoreEntry entry = new HighscoreEntry();
				entry.lapTimes = lapTimes;
				entry.carType = currentCarType;

				highscoreCtr.SetHighscoreForTrack(track, entry);
			}
		}
	}
}
