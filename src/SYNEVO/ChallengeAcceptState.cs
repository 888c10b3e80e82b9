/*
 * Runs the screen where a player accepts a racing challenge, from finding the challenge to
 * enabling the race button. Begin picks the source: a challenge already selected locally goes
 * straight to OnChallengeDownloaded, while a pending one from an app link or app request is first
 * downloaded through ChallengeController after a Facebook login. Once the challenger's Facebook
 * data arrives the panel is shown. A predefined track is then ready at once, while any other track
 * is fetched as a chain of track data, image thumbnail, path thumbnail and full image, each step
 * starting the next from its callback. internalState, activeDownload and
 * isWaitingForDownloadToStart are shared by these steps so that Run, Abort and Cleanup can tell
 * whether a backend request is in flight and cancel it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Norvatia;
using Happy.Facebook;
using Happy.Feedback_;
using Happy.Utils;
using Happy.Localization;

namespace SYNEVO {
	public class ChallengeAcceptState : IGameState {
		/// <summary>
		/// Stages in the order they are normally entered. IsWaitingForBackend treats the Loading
		/// stages, except LoadingFacebook, as ones where a backend request may be running.
		/// </summary>
		enum InternalState {
			Initializing,
			LoadingFacebook,
			LoadingChallenge,
			LoadingTrack,
			LoadingImageThumbnail,
			LoadingPathThumbnail,
			LoadingImage,
			Ready,
			Dead
		}

		/// <summary>
		/// Recorded in Begin. Only AppRequest changes behaviour: OnChallengeDownloaded then removes
		/// the active app request that carried the challenge.
		/// </summary>
		enum StartCause {
			AppLink         = 0,
			AppRequest      = 1,
			TrackSelector   = 2
		}

		const string PanelName = "ChallengeAccept";

		InternalState _internalState;
		/// <summary>
		/// Assignments go through this setter so each change of stage is logged;
		/// IsWaitingForBackend reads the backing field directly.
		/// </summary>
		InternalState internalState { 
			get { return _internalState; } 
			set { 
				_internalState = value;
				Feedback.Log("ChallengeCtr", "Going to state {0}", value);
			}
		}
		StartCause startCause;

		ChallengeData challenge;
		TrackData track;
		TrackController trackCtr;
		ChallengeController challengeCtr;
		FacebookController facebookCtr;

		UIPanel_ChallengeAccept panel;

		/// <summary>
		/// Set true just before a download is requested and cleared by SetActiveDownload once the
		/// WWW exists, so the gap before activeDownload is assigned still counts as waiting for the
		/// backend.
		/// </summary>
		bool isWaitingForDownloadToStart = false;
		/// <summary>
		/// The WWW of the current request, handed over through SetActiveDownload; each completion
		/// handler sets it back to null.
		/// </summary>
		WWW activeDownload;
		Slider progressBar;
		Animator trackTypeAnimator;

		public event Action<IGameState> EventInTransitionFinished = delegate {};
		public event Action<IGameState> EventOutTransitionFinished = delegate {};
		public event Action<IGameState> EventRunFinished = delegate {};
					
		public ChallengeAcceptState() {}

		public void Init() {
			this.trackCtr = RaceAnywhere.Instance.trackController;
			this.challengeCtr = RaceAnywhere.Instance.challengeController;
			this.facebookCtr = RaceAnywhere.Instance.facebookController;
			this.isWaitingForDownloadToStart = false;
		}

		/// <summary>
		/// A selected challenge takes priority over a pending one; with neither, the state aborts
		/// to the main menu. The selected-challenge path skips LoadChallenge, so it bypasses the
		/// login check, the download and the loading panel.
		/// </summary>
		public void Begin(IGameState previousState) {
			internalState = InternalState.Initializing;

			RaceAnywhere.Instance.UI.RemovePanel("StartScreen");

			if (RaceAnywhere.Instance.GetSelectedChallenge() != null) { // self challenge
				startCause = StartCause.TrackSelector;

				OnChallengeDownloaded(RaceAnywhere.Instance.GetSelectedChallenge());
			} else if (RaceAnywhere.Instance.GetPendingChallenge() != null) { // after applink or app request
				startCause = RaceAnywhere.Instance.HasActiveAppRequest ? StartCause.AppRequest : StartCause.AppLink;

				LoadChallenge(RaceAnywhere.Instance.GetPendingChallenge());
			} else { // don't know how we got here
				Abort("App was not started via AppLink, returning to main menu...");
			}
		}
		
		/// <summary>
		/// Progress is reported only while the full track image downloads; earlier steps leave the
		/// bar where it was. UpdateScreenState runs every frame so the surface flags follow the
		/// track once it is known.
		/// </summary>
		public void Run(float dTime) {
			if (activeDownload != null && internalState == InternalState.LoadingImage) {
				UpdateProgressBar(activeDownload.progress);
			}
			UpdateScreenState();
		}
		
		/// <summary>
		/// Marks the state Dead first so IsWaitingForBackend returns false afterwards, then removes
		/// both panels and clears the pending challenge before calling back.
		/// </summary>
		public void Finish(Action callback) {
			this.internalState = InternalState.Dead;

			HideLoading();
			RaceAnywhere.Instance.UI.RemovePanel(PanelName);

			RaceAnywhere.Instance.SetPendingChallenge(null);
			
			callback();
		}

		/// <summary>
		/// A track whose download did not complete is deleted so no partial track stays stored.
		/// Thumbnail textures are destroyed only for non-predefined tracks, because predefined
		/// thumbnails come from PredefinedTracksThumbnails.
		/// </summary>
		public void Cleanup(Action<bool> callback) {
			if (challenge != null && !trackCtr.IsTrackComplete(challenge.trackId)) {
				trackCtr.DeleteTrack(challenge.trackId);
			}
			if (IsWaitingForBackend()) {
				Backend.AbortCurrentRequest();
				activeDownload = null;
			}
			
			if (track != null && !trackCtr.IsPredefined(track.id)) {
				DestroyTexture(RaceAnywhere.Instance.UI.GetImage(PanelName, "TrackThumbnailImage"));
				DestroyTexture(RaceAnywhere.Instance.UI.GetImage(PanelName, "TrackThumbnailPath"));
			}
			
			// The challenge panel is missing when Begin aborted before a challenge was shown.
			if (panel != null) {
				DestroyTexture(panel.GetGraphic<Image>("IMG_ChallengerPic").sprite);
			}
			panel = null;
			activeDownload = null;
			progressBar = null;
			
			callback(true);
		}
		
		/// <summary>
		/// Destroys the sprite's texture rather than the sprite; a null sprite, such as an image
		/// never set, is skipped.
		/// </summary>
		void DestroyTexture(Sprite sprite) {
			if (sprite != null) {
				UnityEngine.Object.Destroy(sprite.texture);
			}
		}
		
		public void Dispose(Action<bool> callback) {
			callback(true);
		}

		/// <summary>
		/// When not logged in, it logs in and then calls itself again, so the download starts only
		/// with a Facebook user present, as DownloadChallenge requires. A retry from the popup
		/// re-enters this method from the start.
		/// </summary>
		public void LoadChallenge(ChallengePostData challengePostData) {
			Feedback.Log(PanelName, "LoadChallenge");
			ShowLoading();
			
			if (!RaceAnywhere.Instance.FB.IsLoggedIn) {
				Feedback.Log(PanelName, "Not logged in to Facebook. Logging in now...");
				RaceAnywhere.Instance.FB.Login(
					_ => LoadChallenge(challengePostData),
					BuildRetryPopup(() => LoadChallenge(challengePostData))
				);
				return;
			}
			
			internalState = InternalState.LoadingChallenge;
			// Set before the request so an abort that comes before SetActiveDownload runs still
			// cancels it.
			isWaitingForDownloadToStart = true;
			challengeCtr.DownloadChallenge(
				challengePostData,
				SetActiveDownload,
				OnChallengeDownloaded,
				BuildRetryPopup(() => LoadChallenge(challengePostData))
			);
		}

		/// <summary>
		/// Stores the challenge locally, consumes the app request that carried it, and clears the
		/// selected challenge so a later Begin does not reuse it, then requests the challenger's
		/// Facebook data. A Facebook failure retries this whole method, the delete and save
		/// included.
		/// </summary>
		void OnChallengeDownloaded(ChallengeData challenge) {
			Feedback.Log(PanelName, "OnChallengeDownloaded");
			activeDownload = null;
			this.challenge = challenge;
			
			// Delete and then Save replaces a stored copy of the same challenge; Save alone would
			// throw on the duplicate id in ChallengeById for a copy kept under another track and be
			// swallowed there.
			if (challengeCtr.IsKnown(challenge.id)) {
				challengeCtr.Delete(challenge);
			}
			challengeCtr.Save(challenge);
			if (startCause == StartCause.AppRequest) {
				if (RaceAnywhere.Instance.HasActiveAppRequest) {
					RaceAnywhere.Instance.DeleteActiveAppRequest();
				}
			}
			RaceAnywhere.Instance.SetSelectedChallenge(null);
			
			internalState = InternalState.LoadingFacebook;
			facebookCtr.Service.RequestUserData(
				challenge.challengerId, 
				OnChallengerFacebookReceived,
				BuildRetryPopup(() => OnChallengeDownloaded(challenge))
			);
		}

		/// <summary>
		/// Selects car and track from the challenge before showing the panel. The profile picture
		/// stays hidden until the Facebook texture arrives, and the size of its current sprite is
		/// the size requested.
		/// </summary>
		void OnChallengerFacebookReceived(FacebookUser fbUser) {
			RaceAnywhere.Instance.SetSelectedCarType(challenge.carType);
			RaceAnywhere.Instance.SetSelectedTrackId(challenge.trackId);

			ShowChallengePanel(challenge, fbUser);

			Image profilePic = panel.GetGraphic<Image>("IMG_ChallengerPic");
			profilePic.gameObject.SetActive(false);
			Vector2 picSize = new Vector2(profilePic.sprite.textureRect.width, profilePic.sprite.textureRect.height);
			
			facebookCtr.Service.LoadProfilePicAsTexture(
				fbUser, 
				picSize,
				panel,
				(Texture2D texture) => {
					// The replacement is skipped when the image or its sprite is gone by the time
					// the texture arrives.
					if (profilePic != null && profilePic.sprite != null) {
						if (RaceAnywhere.Instance.RequirePowerOfTwoTextures) {
							TextureUtils.ScaleToClosestPowerOfTwo(texture);
						}
						profilePic.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						profilePic.gameObject.SetActive(true);
					}
				},
				null
			);
			
			// Predefined tracks are shown without any download, so the race button is enabled at
			// once. For other tracks only the last link of the chain enables it.
			if (trackCtr.IsPredefined(challenge.trackId)) {
				TrackData track = trackCtr.LoadTrack(challenge.trackId);
				RaceAnywhere.Instance.SetSelectedSurfaceType(track.type);
				ShowPredefinedTrackInfo(track);
				ToggleRaceButton(true);
				internalState = InternalState.Ready;
			} else {
				internalState = InternalState.LoadingTrack;
				DownloadTrack((TrackData track) => {
					OnTrackLoaded(track);
					DownloadImageThumbnail((Texture2D imgThumb) => {
						OnImageThumbnailLoaded(imgThumb);
						DownloadPathThumbnail((Texture2D pathThumb) => {
							OnPathThumbnailLoaded(pathThumb);
							DownloadTrackImage(() => {
								OnTrackDownloadComplete();
							});
						});
					});
				});
			}
		}

		/// <summary>
		/// A track already complete locally is loaded without any network use. A missing URL is
		/// reported as an error, not as a retryable connection failure. A retry passes the same
		/// callback, so the chain carries on after it.
		/// </summary>
		void DownloadTrack(Action<TrackData> callback) {
			internalState = InternalState.LoadingTrack;
			
			if (trackCtr.IsTrackComplete(challenge.trackId)) {
				callback(trackCtr.LoadTrack(challenge.trackId));
				return;
			}
			
			if (string.IsNullOrEmpty(challenge.trackUrl)) {
				OnError("Challenge track URL is NULL!");
				return;
			}
			
			isWaitingForDownloadToStart = true;
			trackCtr.DownloadTrackData(
				challenge.trackUrl, 
				SetActiveDownload,
				callback,
				BuildRetryPopup(() => DownloadTrack(callback))
			);
		}
		
		void OnTrackLoaded(TrackData track) {
			activeDownload = null;
			this.track = track;
			DisplayTrackName(track.name);
			RaceAnywhere.Instance.SetSelectedSurfaceType(track.type);
		}
		
		/// <summary>
		/// For a complete track the thumbnail is read from storage, and a failure there goes
		/// straight to OnError with no retry; internalState changes only on the network path.
		/// </summary>
		void DownloadImageThumbnail(Action<Texture2D> callback) {
			if (trackCtr.IsTrackComplete(track.id)) {
				trackCtr.LoadImageThumbnail(track, callback, OnError);
				return;
			}
			
			internalState = InternalState.LoadingImageThumbnail;
			isWaitingForDownloadToStart = true;
			trackCtr.DownloadImageThumbnail(
				track, 
				SetActiveDownload,
				callback,
				BuildRetryPopup(() => DownloadImageThumbnail(callback))
			);
		}
		
		void OnImageThumbnailLoaded(Texture2D thumbnail) {
			activeDownload = null;
			RaceAnywhere.Instance.UI.SetImage(PanelName, "TrackThumbnailImage", thumbnail);
		}
		
		void DownloadPathThumbnail(Action<Texture2D> callback) {
			if (trackCtr.IsTrackComplete(track.id)) {
				trackCtr.LoadPathThumbnail(track, callback, OnError);
				return;
			}
			
			internalState = InternalState.LoadingPathThumbnail;
			isWaitingForDownloadToStart = true;
			trackCtr.DownloadPathThumbnail(
				track, 
				SetActiveDownload,
				callback,
				BuildRetryPopup(() => DownloadPathThumbnail(callback))
			);
		}
		
		void OnPathThumbnailLoaded(Texture2D thumbnail) {
			activeDownload = null;
			RaceAnywhere.Instance.UI.SetImage(PanelName, "TrackThumbnailPath", thumbnail);
		}
		
		/// <summary>
		/// A complete track already has its image, so the callback runs at once.
		/// </summary>
		void DownloadTrackImage(Action callback) {
			if (trackCtr.IsTrackComplete(track.id)) {
				callback();
				return;
			}
			
			internalState = InternalState.LoadingImage;
			isWaitingForDownloadToStart = true;
			trackCtr.DownloadTrackImage(
				track, 
				SetActiveDownload,
				_ => callback(),
				BuildRetryPopup(() => DownloadTrackImage(callback))
			);
		}
		
		void OnTrackDownloadComplete() {
			activeDownload = null;
			// Forces the bar full, because the last WWW progress that Run reported need not have
			// reached 1.
			UpdateProgressBar(1f);
			internalState = InternalState.Ready;
			ToggleRaceButton(true);
		}
		
		void ShowLoading() {
			RaceAnywhere.Instance.UI.GetPanel("Loading", showIfInvisible: true, addIfNotExistent: true);
		}

		void HideLoading() {
			UIPanel loadingPanel = RaceAnywhere.Instance.UI.GetPanelIfExists("Loading");
			if (loadingPanel != null) {
				loadingPanel.HidePanel();
			}
		}

		/// <summary>
		/// Replaces the loading panel with the challenge panel. The race button stays hidden and
		/// the track name blank until the track is known.
		/// </summary>
		void ShowChallengePanel(ChallengeData challenge, FacebookUser fbUser) {
			HideLoading();
			
			panel = (UIPanel_ChallengeAccept)RaceAnywhere.Instance.UI.GetPanel(PanelName, showIfInvisible: true, addIfNotExistent: true);
			
			DisplayChallengerName(fbUser.FullName);
			DisplayCarType(challenge.carType);
			DisplayTime(challenge.GetBestTime());

			ToggleRaceButton(false);
			DisplayTrackName(string.Empty);
			
			progressBar = panel.GetSelectable<Slider>("LoadingBar");
			UpdateProgressBar(0);

			trackTypeAnimator = panel.GetAnimator("TrackRegularElements");
			// Applies the surface flags at once when the track is already set, for example after a
			// retry.
			UpdateScreenState();
		}
		
		/// <summary>
		/// Here the track name is a localization id, while OnTrackLoaded shows a downloaded track's
		/// name as it stands.
		/// </summary>
		void ShowPredefinedTrackInfo(TrackData track) {
			if (!trackCtr.IsPredefined(track.id)) {
				OnError("ShowPredefinedTrackInfo called with a non-predefined track id: " + track.id);
				return;
			}
			
			PredefinedTracksThumbnails predefinedTracks = PredefinedTracksThumbnails.Instance;
			DisplayTrackName(LocalizationService.Instance.GetLocalizedText(track.name));
			RaceAnywhere.Instance.UI.SetImage(PanelName, "TrackThumbnailImage", predefinedTracks.GetImageThumbnail(track.id));
			RaceAnywhere.Instance.UI.SetImage(PanelName, "TrackThumbnailPath", predefinedTracks.GetPathThumbnail(track.id));
			
			UpdateProgressBar(1f);
		}

		void ToggleRaceButton(bool enabled) {
			panel.GetSelectable<Button>("BTN_Race").gameObject.SetActive(enabled);
		}

		void DisplayChallengerName(string name) {
			panel.GetGraphic<Text>("TXT_Username").text = name;
		}
		
		void DisplayCarType(CarType carType) {
			// Maps each of the three car types to a localization id; LocalizedText then sets the
			// text in the current language.
			var carTypeIds = new Dictionary<CarType, string>() {
				{ CarType.Polo,			"ui_polo_title" },
				{ CarType.PoloGTI,		"ui_gti_title" },
				{ CarType.PoloRWRC,		"ui_wrc_title" }
			};
			
			panel.GetGraphic<Text>("TXT_CarName").GetComponent<LocalizedText>().SetTextId(carTypeIds[carType]);
		}

		void DisplayTime(int milliseconds) {
			panel.GetGraphic<Text>("TextTime").text = SYNEVOUtils.FormatTimeMs(milliseconds, false);
		}

		void DisplayTrackName(string trackName) {
			panel.GetGraphic<Text>("TextTrackName").text = trackName;
		}

		void UpdateProgressBar(float progress) {
			if (progressBar != null) {
				progressBar.value = progress;
			}
		}
		
		/// <summary>
		/// For a track on one of these four surfaces exactly one flag is true; any other surface
		/// value leaves all four false.
		/// </summary>
		void UpdateScreenState() {
			if (trackTypeAnimator != null && track != null) {
				trackTypeAnimator.SetBool("Tarmac", track.type == SurfaceType.Tarmac);
				trackTypeAnimator.SetBool("Snow", track.type == SurfaceType.Snow);
				trackTypeAnimator.SetBool("Gravel", track.type == SurfaceType.Gravel);
				trackTypeAnimator.SetBool("Mud", track.type == SurfaceType.Mud);
			}
		}
		
		void SetActiveDownload(WWW www) {
			activeDownload = www;
			isWaitingForDownloadToStart = false;
		}
		
		/// <summary>
		/// Only the exact message "Connection Error", which ChallengeController uses for network,
		/// status and upload parse failures, offers a retry; any other message goes to OnError and
		/// aborts. Cancelling the popup aborts, and any other close type runs retryCb.
		/// </summary>
		Action<string> BuildRetryPopup(Action retryCb) {
			return (message) => {
				if (message != "Connection Error") {
					OnError(message);
				}
				else {
					// The panel is looked up without adding it, since a connection failure can
					// come before ShowChallengePanel has run.
					if (panel == null) {
						panel = (UIPanel_ChallengeAccept)RaceAnywhere.Instance.UI.GetPanel(PanelName, true, false);
					}
					PopupData popupData = new PopupData(panel.connectionLossPopup._data);
					
					PopupService.Instance.LocalizePopupData(popupData);
					
					PopupService.Instance.ShowPopupInstant(popupData, 
						(Popup popup) => {
							switch (popup.closeType) {
								case PopupCloseType.Cancelled:
									Abort(message);
									break;
								default:
									retryCb();
									break;
							}
						}
					);
				}
			};
		}
		
		PopupData GetErrorPopup() {
			if (panel == null) {
				panel = (UIPanel_ChallengeAccept)RaceAnywhere.Instance.UI.GetPanel(PanelName, true, false);
			}
			return new PopupData(panel.errorPopup._data);
		}
		
		/// <summary>
		/// Logs, shows the error popup, and aborts however the popup is closed.
		/// </summary>
		void OnError(string message) {
			if (string.IsNullOrEmpty(message)) {
				message = "No error message provided!";
			}
			
			Feedback.Error(PanelName, "Internal Error: {0}", message);
			
			PopupData popupData = GetErrorPopup();
			
			PopupService.Instance.LocalizePopupData(popupData);
			
			PopupService.Instance.ShowPopupInstant(popupData,
				_ => Abort(message)
			);
		}

		/// <summary>
		/// Leaves for the main menu first, then cancels a request still in flight and resets both
		/// download markers.
		/// </summary>
		void Abort(string message) {
			Feedback.Error(PanelName, message);
			RaceAnywhere.Instance.SetPendingChallenge(null);
			RaceAnywhere.Instance.GotoMainMenu();
			
			if (IsWaitingForBackend()) {
				Backend.AbortCurrentRequest();
				activeDownload = null;
				isWaitingForDownloadToStart = false;
			}
		}

		/// <summary>
		/// True only in the downloading stages, and only while a request is about to start or its
		/// WWW is held; a completion handler that nulls activeDownload ends the wait before the
		/// stage changes.
		/// </summary>
		bool IsWaitingForBackend() {
			switch (_internalState) {
				case InternalState.Initializing:
				case InternalState.LoadingFacebook:
				case InternalState.Ready:
				case InternalState.Dead:
					return false;

				case InternalState.LoadingChallenge:
				case InternalState.LoadingTrack:
				case InternalState.LoadingImageThumbnail:
				case InternalState.LoadingPathThumbnail:
				case InternalState.LoadingImage:
					return isWaitingForDownloadToStart || (activeDownload != null);

			}
			return false;
		}
	}
}
