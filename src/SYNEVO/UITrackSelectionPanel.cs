/*
 * Runs the track selection screen as an endlessly scrolling strip: a fixed pool of _numButtons
 * buttons is reused over mAllTracks, which holds a track-builder entry followed by every track
 * from the track controller except the predefined "tutorial2". Update moves any button that
 * scrolls past an edge to the opposite end and rebinds it, while mAllTracksPointer follows the
 * entry shown at the left. Selection is kept as a track id and reapplied to rebound buttons.
 * Deleting a track slides the remaining buttons left with a curve-driven animation, and sharing
 * uploads a challenge behind highscore and Facebook login checks, with a progress popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Happy.Facebook;
using Happy.Feedback_;
using Happy.Localization;

namespace SYNEVO
{
    public class UITrackSelectionPanel : UIPanel
    {
        private const string LOG_TAG = "TrackSelector";

        /// <summary>
        /// Size of the button pool; with fewer tracks than buttons, entries repeat (see
        /// CreateTrackSelectionButtons).
        /// </summary>
        public int _numButtons = 5;
        /// <summary>
        /// Horizontal spacing of buttons in content-local units; also the distance a button slides
        /// when a track is deleted.
        /// </summary>
        public int _distanceBetweenButtons = 340;
        /// <summary>
        /// Local x of the first button; also widens both recycling thresholds in Update.
        /// </summary>
        public int _firstButtonOffset = 170;
        public GameObject _nextBtn;
        public GameObject _nextBtnText;
        public GameObject _builderBtn;
        public GameObject _challengeAcceptBtn;
        public RectTransform _contentObject;
        public ScrollRect _scrollRect;
        /// <summary>
        /// Shape of the delete slide; Awake normalizes it so its value at 0 maps to progress 0 and
        /// its value at 1 to progress 1.
        /// </summary>
        public AnimationCurve _deleteFillUpAnim;
        public float _deleteFillUpTime = 0.75f;
        public GameObject _buttonPrefab;
        public GameObject _predefinedTrackThumbnailsPrefab;

        [InspectorTooltip("Shown when the challenge button is pressed on a track that the user has never driven on")]
        public PopupDataTemplate _mustDriveBeforeChallengePopup;

        [InspectorTooltip("Shown when trying to share without being logged in to FB.")]
        public PopupDataTemplate _fbNotLoggedInPopup;

		private UITrackButton[] mTrackSelButtons;
		/// <summary>
		/// Width of the whole pool, _numButtons * _distanceBetweenButtons, e.g. 5 * 340 = 1700;
		/// recycled buttons jump by this amount.
		/// </summary>
		private int mScrollableSize;

		private List<TrackButtonData> mAllTracks;
		/// <summary>
		/// Index in mAllTracks of the entry on the leftmost button; the rightmost shows (pointer +
		/// _numButtons - 1) modulo the count.
		/// </summary>
		private int mAllTracksPointer;

        /// <summary>
        /// Id of the selected track, or null when nothing is selected.
        /// </summary>
        private string mSelectedTrackId = null;

		/// <summary>
		/// Remaining time of a delete slide; while above zero Update animates instead of recycling.
		/// </summary>
		private float mDeleteFillUpTimer;
		private List<ButtonAnim> mDeleteAnims;

		private float mDeleteFillUpAnimRange;
		private float mDeleteFillUpAnimOffset;

        private ChallengeUploadController challengeUploadCtr;
        private HighscoreController highscoreCtr;
        private FacebookController facebookCtr;
        private UIPanel_LoadingPopup loadingPanel;
        private UnityEngine.UI.Slider progressBar;

        private PredefinedTracksThumbnails mThumbnails;

        public void Awake()
		{
            // Instantiated before CreateTrackButtonDatas, which reads thumbnails through
            // PredefinedTracksThumbnails.Instance; OnDestroy unloads its textures and destroys it.
            mThumbnails = (GameObject.Instantiate(_predefinedTrackThumbnailsPrefab) as GameObject).GetComponent<PredefinedTracksThumbnails>();

			mAllTracks = new List<TrackButtonData>();
			mAllTracksPointer = 0;

			// The data list must exist before the buttons, which bind to it by index.
			CreateTrackButtonDatas ();
			CreateTrackSelectionButtons ();

			mScrollableSize = _numButtons * _distanceBetweenButtons;

            mDeleteAnims = new List<ButtonAnim>();
			// With curve values 2 at 0 and 6 at 1, range is 4 and offset -2, so Update's progress
			// goes from (-2 + 2) / 4 = 0 to (-2 + 6) / 4 = 1.
			mDeleteFillUpAnimRange = _deleteFillUpAnim.Evaluate(1f) - _deleteFillUpAnim.Evaluate(0f);
			mDeleteFillUpAnimOffset = -_deleteFillUpAnim.Evaluate (0f);

            challengeUploadCtr = RaceAnywhere.Instance.challengeUploadController;
            highscoreCtr = RaceAnywhere.Instance.highscoreController;
            facebookCtr = RaceAnywhere.Instance.facebookController;

            // Removing before adding keeps at most one subscription of this handler; OnDestroy
            // removes it again.
            LocalizationService.Instance.EventLanguageChanged -= OnLanguageChanged;
            LocalizationService.Instance.EventLanguageChanged += OnLanguageChanged;
        }

        void OnLanguageChanged()
        {
            // Returns when no buttons exist; otherwise each pooled button refreshes its label for
            // the new language.
            if (mTrackSelButtons == null) return;
            if (mTrackSelButtons.Length == 0) return;
            foreach (UITrackButton b in mTrackSelButtons)
            {
                b.UpdateLabel();
            }
        }

		private void CreateTrackButtonDatas()
		{
            // The track-builder entry is always index 0, ahead of all tracks.
            TrackButtonData tbd = new TrackButtonData();
            tbd.btnType = TrackButtonType.TrackBuilder;
            mAllTracks.Add(tbd);

            TrackController tc = RaceAnywhere.Instance.trackController;
            foreach (TrackData track in tc.tracks)
            {
                // Ignore the predefined "tutorial2" track.
                if (tc.IsPredefined (track.id) && track.name.Contains("tutorial2")) {
                    continue;
                }

                tbd = new TrackButtonData ();
				tbd.trackData = track;

				// Predefined tracks get a thumbnail image, a path thumbnail and an asset looked up
				// by track id; other tracks are custom and get none of these here.
				if (tc.IsPredefined(track.id)) {
					tbd.btnType = TrackButtonType.PredefinedTrack;
					tbd.preDefinedThumbImage = PredefinedTracksThumbnails.Instance.GetImageThumbnail (track.id);
					tbd.preDefinedThumbPath = PredefinedTracksThumbnails.Instance.GetPathThumbnail (track.id);
					tbd.preDefinedTrackAsset = PredefinedTracksSettings.Instance.GetAsset (track.id);
				} else {
					tbd.btnType = TrackButtonType.CustomTrack;
				}

				mAllTracks.Add (tbd);
			}
		}

		private void CreateTrackSelectionButtons()
		{
			mTrackSelButtons = new UITrackButton[_numButtons];
			for (int i = 0; i < _numButtons; i++)
			{
				GameObject buttonObject = (GameObject)Instantiate(_buttonPrefab);
				// Passing false keeps the prefab's local transform values instead of preserving
				// world position; localPosition is then set explicitly.
				buttonObject.transform.SetParent(_contentObject, false);
				mTrackSelButtons[i] = buttonObject.GetComponent<UITrackButton>();
                // With the default values the buttons sit at x = 170, 510, 850, 1190 and 1530.
                mTrackSelButtons[i].transform.localPosition = new Vector3(_firstButtonOffset + i * _distanceBetweenButtons, 0, 0);
                mTrackSelButtons[i].gameObject.name = _buttonPrefab.name + i;

                mTrackSelButtons[i].SetHandlers(OnTrackButtonClicked, OnTrackDeleteClicked, OnTrackShareClicked);
                // The modulo lets a short list fill the pool: with 3 entries the buttons show
                // entries 0, 1, 2, 0, 1.
                mTrackSelButtons[i].InitTrackButton(mAllTracks[i % mAllTracks.Count]);
				mTrackSelButtons [i].Idle ();
			}
		}

		private void OnDestroy()
		{
            // Unloads thumbnail textures through Resources.UnloadAsset before destroying the
            // thumbnails object.
            if (mThumbnails != null)
            {
                for (int i = 0; i < mThumbnails.Images.Length; ++i)
                {
                    UnloadTexture(mThumbnails.Images[i]);
                }

                for (int i = 0; i < mThumbnails.Paths.Length; ++i)
                {
                    UnloadTexture(mThumbnails.Paths[i]);
                }

                Destroy(mThumbnails.gameObject);
            }

            // Releases each button's thumbnail images and Facebook picture; the shared spritesheet
            // is destroyed through button 0 only.
            for (int i = 0; i < _numButtons; i++)
            {
                mTrackSelButtons[i].UnloadThumbImages();
                mTrackSelButtons[i].UnloadFacebookPic();
            }

            mTrackSelButtons[0].DestroySpritesheet();

            LocalizationService.Instance.EventLanguageChanged -= OnLanguageChanged;
        }

        private void UnloadTexture(Sprite sprite)
        {
            if (sprite != null && sprite.texture != null)
            {
                Resources.UnloadAsset(sprite.texture);
            }
        }

        public void Update()
        {
            // A running delete slide blocks recycling until it ends.
            if (mDeleteFillUpTimer > 0f)
            {
                mDeleteFillUpTimer -= Time.deltaTime;
                // t falls from 1 to 0, so the curve is read from 0 to 1; e.g. with 0.75 s total
                // and 0.5 s left, t = 0.667 and the curve is sampled at 0.333.
                float t = Mathf.Clamp01(mDeleteFillUpTimer / _deleteFillUpTime);
				float progress = (mDeleteFillUpAnimOffset + _deleteFillUpAnim.Evaluate(1f - t)) / mDeleteFillUpAnimRange;

                for (int j = 0; j < mDeleteAnims.Count; j++ )
                {
                    mDeleteAnims[j].button.RectTrans.localPosition = Vector3.Lerp(mDeleteAnims[j].from, mDeleteAnims[j].to, progress);
                }

                // On the final frame t is clamped to 0, giving progress 1, so each button already
                // sits at its target; the slide then ends and dragging is re-enabled.
                if (mDeleteFillUpTimer <= 0f)
                {
                    mDeleteFillUpTimer = 0f;
                    mDeleteAnims.Clear();
					ScrollingEnable (true);
                }
            }
            else
            {
                for (int j = 0; j < mTrackSelButtons.Length; j++)
                {
                    // A button whose on-screen x (content offset plus button offset) falls below
                    // -1280 - _firstButtonOffset, -1450 by default, jumps right by the pool width
                    // and shows the entry after the current rightmost one. Example: 5 buttons, 8
                    // entries, pointer 0 showing entries 0 to 4; after the jump the pointer is 1
                    // and the button shows entry 5.
                    if (_contentObject.localPosition.x + mTrackSelButtons[j].RectTrans.localPosition.x < (-1280 - _firstButtonOffset))
                    {
                        mTrackSelButtons[j].RectTrans.localPosition += new Vector3(mScrollableSize, 0, 0);
                        mAllTracksPointer = (mAllTracksPointer + 1) % mAllTracks.Count;
                        int dataIndex = (mAllTracksPointer + _numButtons - 1) % mAllTracks.Count;
                        mTrackSelButtons[j].InitTrackButton(mAllTracks[dataIndex]);
                        // Rebound buttons take the selection state of their new track.
                        CheckButtonSelection(mTrackSelButtons[j]);
                    }

                    // Mirror case: past mScrollableSize - 1280 - _firstButtonOffset (1700 - 1450 =
                    // 250 by default) the button jumps left and shows the new leftmost entry; with
                    // pointer 0 and 8 entries the pointer wraps to 7.
                    if (_contentObject.localPosition.x + mTrackSelButtons[j].RectTrans.localPosition.x > mScrollableSize - 1280 - _firstButtonOffset)
                    {
                        mTrackSelButtons[j].RectTrans.localPosition -= new Vector3(mScrollableSize, 0, 0);
                        mAllTracksPointer = mAllTracksPointer - 1 >= 0 ? mAllTracksPointer - 1 : mAllTracks.Count - 1;
                        int dataIndex = mAllTracksPointer;
                        mTrackSelButtons[j].InitTrackButton(mAllTracks[dataIndex]);
                        CheckButtonSelection(mTrackSelButtons[j]);
                    }
                }
            }

            // Runs every frame, also during a delete slide.
            UpdateUploadProgress();
        }

        private void CheckButtonSelection(UITrackButton btn)
        {
            // Matches OnTrackButtonClicked: no selection means idle, the selected track is
            // highlighted and every other track is disabled.
            if (mSelectedTrackId == null)
            {
                btn.Idle();
            }
            else if (btn.Data.TrackId == mSelectedTrackId)
            {
                btn.Select();
            }
            else
            {
                btn.Disable();
            }
        }

        public void AcceptChallenge()
        {
            var fb = RaceAnywhere.Instance.facebookController.Service;

            // Can't accept without login - login and then accept again
            if (!fb.IsLoggedIn)
            {
                // On successful login the method runs again and, when the service then reports a
                // login, goes on to accept; on failure the not-logged-in popup is shown.
                fb.Login(
                    (FacebookUser _) => { AcceptChallenge(); },
                    (string _) => { ShowPopup(_fbNotLoggedInPopup); }
                );
            }
            else
            {
                RaceAnywhere.Instance.GotoChallengeAccept();
            }
        }

		public void DeselectAllButtons()
		{
            // Clears both the local selection and the selected challenge, idles all buttons and
            // resets the next button's animator trigger.
            mSelectedTrackId = null;
            RaceAnywhere.Instance.SetSelectedChallenge(null);

            for (int i = 0; i < mTrackSelButtons.Length; i++ )
            {
                mTrackSelButtons[i].Idle();
            }

            _nextBtn.GetComponent<Animator>().ResetTrigger("ToggleNextBtn");
		}

		private void OnTrackButtonClicked(UITrackButton btn)
		{
            // Clicking the selected track again toggles the selection off.
            if (btn.Data.TrackId == mSelectedTrackId)
            {
                DeselectAllButtons();
            }
            else
            {
                mSelectedTrackId = btn.Data.TrackId;
                for (int i = 0; i < mTrackSelButtons.Length; i++)
                {
                    if (mTrackSelButtons[i] == btn)
                    {
                        mTrackSelButtons[i].Select();
                    }
                    else
                    {
                        mTrackSelButtons[i].Disable();
                    }

                }
                // The builder entry shows the builder button; tracks show the challenge-accept
                // button only when the track has a challenge and Facebook is logged in, otherwise
                // the next-button text.
                if (btn.IsTrackBuilderButton)
                {
                    _nextBtn.GetComponent<Animator>().SetTrigger("ToggleNextBtn");
                    _nextBtnText.SetActive(false);
                    _builderBtn.SetActive(true);
                    _challengeAcceptBtn.SetActive(false);
                }
                else
                {
                    _nextBtn.GetComponent<Animator>().SetTrigger("ToggleNextBtn");

                    if (btn.HasChallenge && facebookCtr.Service.IsLoggedIn)
                    {
                        _nextBtnText.SetActive(false);
                        _builderBtn.SetActive(false);
                        _challengeAcceptBtn.SetActive(true);
                    }
                    else
                    {
                        _nextBtnText.SetActive(true);
                        _builderBtn.SetActive(false);
                        _challengeAcceptBtn.SetActive(false);
                    }

					// mSelectedTrackId was set to this button's TrackId above, so both branches
					// pass the same id.
					if (btn.Data.btnType != TrackButtonType.CustomTrack) {
						RaceAnywhere.Instance.SetSelectedTrackId (btn.Data.TrackId);
					} else {
						RaceAnywhere.Instance.SetSelectedTrackId (mSelectedTrackId);
					}

                    // Pushes the selected track's surface type to the demo track and the
                    // background, and its challenge to the game.
                    SelectDemoTrack(btn.Data.SurfaceType.ToString());
                    RaceAnywhere.Instance.SetSelectedChallenge(btn.Challenge);
                    BackgroundSelectorController.Instance.onBackgroundChange(btn.Data.SurfaceType);
                }
            }
		}

		private void OnTrackDeleteClicked(UITrackButton btn)
		{
			// Dragging stays off while the confirmation is open and, after a confirmed delete,
			// until Update finishes the slide.
			ScrollingEnable (false);

            PopupData popupData = new PopupData();
            popupData.Id = "TrackSelectionDelete";
            popupData.ConfirmationType = PopupType.YesNo;
            popupData.PanelType = PanelType.Normal;
            popupData.Title = "ui_trackdelete_title";
            popupData.Description = "ui_trackdelete_desc";
			popupData.okButtonText = "ui_yes_btn";
			popupData.cancelButtonText = "ui_no_btn";

            PopupService.Instance.LocalizePopupData(popupData);

			PopupService.Instance.ShowPopupInstant(popupData,  (popup) => {
				if (popup.closeType == PopupCloseType.Cancelled){

					ScrollingEnable(true);
				}else{
                    //Remove hightlight on custom track selection
                    DeselectAllButtons();

					// Captured before btn is rebound below, so the deleted track's id is still
					// available for DeleteTrack.
					TrackButtonData copy = btn.Data;
					int dataIndex = FindDataIndex(btn.Data);
					int buttonIndex = FindButtonIndex(btn);
					// Both lookups return -1 when not found; a miss throws ArgumentException
					// inside the popup callback.
					if (buttonIndex >= 0 && dataIndex >= 0) {
						// Example: pointer 3 and entry 1 deleted, so the pointer becomes 2 and
						// keeps the same leftmost entry; deleting the pointer's own entry leaves
						// the pointer on the following one.
						mAllTracks.RemoveAt (dataIndex);
						// The leftmost button's entry moves down one when an entry before it is removed.
						if (dataIndex < mAllTracksPointer) {
							--mAllTracksPointer;
						}

						int numButtonsToRight = 0;

						// Every button to the right of the deleted one, by local x, gets a slide
						// of one slot to the left.
						for (int i = 0; i < mTrackSelButtons.Length; i++) {
							if (i != buttonIndex) {
								if (mTrackSelButtons [i].RectTrans.localPosition.x > mTrackSelButtons [buttonIndex].RectTrans.localPosition.x) {
									++numButtonsToRight;

									mDeleteAnims.Add (new ButtonAnim () {
										button = mTrackSelButtons [i],
										from = mTrackSelButtons [i].RectTrans.localPosition,
										to = mTrackSelButtons [i].RectTrans.localPosition - new Vector3 (_distanceBetweenButtons, 0, 0)
									});
								}
							}
						}

						// The deleted button's slot is closed up in the array, and the button
						// itself moves to the last slot.
						for (int i = buttonIndex; i < mTrackSelButtons.Length - 1; i++) {
							mTrackSelButtons [i] = mTrackSelButtons [i + 1];
						}

						mTrackSelButtons [mTrackSelButtons.Length - 1] = btn;

						// btn jumps one slot past the rightmost button, then slides into the gap
						// at the end. Example at 340 spacing: btn at 510 with 3 buttons to its
						// right moves to 510 + 4 * 340 = 1870 and slides to 1530 while the others
						// go to 510, 850 and 1190.
						btn.RectTrans.localPosition += new Vector3 ((numButtonsToRight + 1) * _distanceBetweenButtons, 0, 0);
						mDeleteAnims.Add (new ButtonAnim () {
							button = btn,
							from = btn.RectTrans.localPosition,
							to = btn.RectTrans.localPosition - new Vector3 (_distanceBetweenButtons, 0, 0)
						});

						// Shows the entry that now belongs at the right end; since the selection
						// was cleared, CheckButtonSelection idles it.
						int dataIndexNew = (mAllTracksPointer + _numButtons - 1) % mAllTracks.Count;
						btn.InitTrackButton (mAllTracks [dataIndexNew]);
						CheckButtonSelection (btn);
						mDeleteFillUpTimer = _deleteFillUpTime;

						// The track controller is told only after the panel's list and buttons are
						// updated.
						RaceAnywhere.Instance.trackController.DeleteTrack (copy.TrackId);
					} else {
						throw new ArgumentException ("Can not find buttonIndex or dataIndex!");
					}
				}
			});
		}

        private void OnTrackShareClicked(UITrackButton btn) {
            var track = btn.Data.trackData;

            // No lap times, no record!
            if (!highscoreCtr.HasHighscoreForTrack(track)) {
                ShowPopup(_mustDriveBeforeChallengePopup);
            }

            else if (!facebookCtr.Service.IsLoggedIn) {
                // As in AcceptChallenge, a successful login retries the share.
                facebookCtr.Service.Login(
                    (FacebookUser _) => { OnTrackShareClicked(btn); },
                    (string _) => { ShowPopup(_fbNotLoggedInPopup); }
                );
            }

            else {
                var highscore = highscoreCtr.GetHighscoreForTrack(track);
                var lapTimes = highscore.lapTimes;
                var car = highscore.carType;

                // Uploads the track with the highscore's lap times and car type as a Facebook
                // request; each outcome callback hides the progress popup.
                challengeUploadCtr.UploadChallenge(
                    ChallengeChannel.FacebookRequest,
                    track, lapTimes, car,
                    OnChallengeSuccess,
                    OnChallengeAbort,
                    OnChallengeError
                );

                // The popup opens right after the upload starts; its cancel button aborts the
                // upload.
                ShowUploadPopup();
            }
        }

        void OnChallengeSuccess() {
            HideUploadPopup();
        }

        void OnChallengeAbort(string msg) {
            HideUploadPopup();
        }
        
        void OnChallengeError(string msg) {
            HideUploadPopup();
        }

        void ShowUploadPopup() {
            Feedback.Log(LOG_TAG, "Showing uploading popup");
            // Stores the panel and its LoadingBar slider so HideUploadPopup and
            // UpdateUploadProgress can use them; SetAsLastSibling draws it above its siblings.
            loadingPanel = (UIPanel_LoadingPopup) RaceAnywhere.Instance.UI.GetPanel("GenericPopupProgress", true, true);
            progressBar = loadingPanel.GetSelectable<UnityEngine.UI.Slider>("LoadingBar");
            progressBar.value = 0f;
            loadingPanel.CancelCallback = () => {
                challengeUploadCtr.Abort();
            };
            loadingPanel.SetAsLastSibling();
        }

        void HideUploadPopup() {
            loadingPanel.HidePanel(null, null);
        }

        void UpdateUploadProgress() {
            // Copies upload progress into the slider each frame while an upload runs; progressBar
            // stays null until the first popup.
            if (!challengeUploadCtr.isUploading) { return; }

            if (progressBar != null) {
                progressBar.value = challengeUploadCtr.uploadProgress;
            }
        }

		public void OnScrollValueChanged()
		{
			// Any scroll while the panel is shown drops the current selection.
			if (shown) {
				if (mSelectedTrackId != null) {
					DeselectAllButtons();
				}
			}
		}

        public void OnCarSelect()
        {
            // IsBlocked and BlockInteraction ignore repeated presses during the transition; both
            // the panel delay and the value animation use 1 second.
            if (IsBlocked()) return;

            BlockInteraction();

			HidePanel("TrackSelect");
			SetPornCamState("Side");
			SetDelay(1f);
			ShowPanel("CarSelect");
			StartCoroutine(CarSelectorController.Instance.Co_PlayValueAnimationDelayed(1f));
        }

		/// <summary>
		/// One delete-slide step: Update lerps button from from to to.
		/// </summary>
		private class ButtonAnim
		{
			public UITrackButton button;
			public Vector3 from;
			public Vector3 to;
		}

		/// <summary>
		/// Linear search through the pool; returns -1 when btn is absent.
		/// </summary>
		private int FindButtonIndex(UITrackButton btn)
		{
			int index = -1;
			for (int i = 0; i < mTrackSelButtons.Length; i++) {
				if (mTrackSelButtons [i] == btn) {
					index = i;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Linear search comparing entries with ==; returns -1 when absent.
		/// </summary>
		private int FindDataIndex(TrackButtonData data)
		{
			int index = -1;
			for (int i = 0; i < mAllTracks.Count; i++) {
				if (mAllTracks [i] == data) {
					index = i;
					break;
				}
			}

			return index;
		}

		/// <summary>
		/// Counts buttons with a greater local x than the given one, regardless of array order.
		/// </summary>
		private int NumButtonsToRight(int btnIndex)
		{
			int num = 0;

			for (int i = 0; i < mTrackSelButtons.Length; i++) {
				if (i != btnIndex) {
					if (mTrackSelButtons [i].RectTrans.localPosition.x > mTrackSelButtons [btnIndex].RectTrans.localPosition.x) {
						++num;
					}
				}
			}

			return num;
		}

		/// <summary>
		/// Previous array index with wraparound: 0 gives _numButtons - 1, e.g. 4 for five buttons.
		/// </summary>
		private int GetLeftButtonIndex(int btnIndex)
		{
			int left = btnIndex - 1;
			if (left < 0) {
				left += _numButtons;
			}

			return left;
		}

		/// <summary>
		/// Turns horizontal dragging of the scroll view on or off.
		/// </summary>
		private void ScrollingEnable(bool _enable)
		{
			_scrollRect.horizontal = _enable;
		}
	}
}
