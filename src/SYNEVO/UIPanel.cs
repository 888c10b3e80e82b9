/*
 * Base MonoBehaviour for a UI panel: it shows and hides itself or other panels looked up by name
 * through RaceAnywhere.Instance.UI, plays the "In" and "Out" Animator states, turns child objects
 * on and off, and holds the handlers that UI buttons call. Show and hide requests run as
 * coroutines that wait for an optional one-shot delay, store the caller's finished callback in a
 * one-shot event, switch the active state and then report that the transition started. The
 * finished events fire only when InTransitionFinished or OutTransitionFinished is called. Most
 * button handlers return early while IsBlocked is true and otherwise block interaction before
 * acting, so a second tap is ignored until the UI object allows clicks again. Sharing from the
 * results screen chains popups in a fixed order: name a newly built track, accept the upload EULA
 * once, then start the challenge.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norvatia;
using Norvatia.Backend;

using URL = UnityEngine.Application;

using Debug = UnityEngine.Debug;
using Happy.Feedback_;

namespace SYNEVO
{
    public class UIPanel : MonoBehaviour
    {
        private const string LOG_TAG = "UIPanel";

        /// <summary>
        /// One-shot: Internal_ShowPanel assigns the caller's callback here, which replaces any
        /// earlier handlers, and InTransitionFinished clears the event after calling it.
        /// </summary>
        public event Action InTransitionFinishedEvent;
        /// <summary>
        /// One-shot in the same way: Internal_HidePanel assigns it and OutTransitionFinished clears
        /// it after calling it.
        /// </summary>
        public event Action OutTransitionFinishedEvent;

        /// <summary>
        /// True both when no RaceAnywhere instance exists yet and when the UI object has turned off
        /// mayClickInteract. Button handlers check this before acting.
        /// </summary>
        public static bool IsBlocked()
        {
            if( RaceAnywhere.Instance == null )
                return true;

            return RaceAnywhere.Instance.UI.mayClickInteract == false;
        }

        /// <summary>
        /// Looked up by GameObject name in GetAnimator. PlayIn and PlayOut pass the panel's own
        /// GameObject name, so the panel's animator must be listed here under that name.
        /// </summary>
        public List<Animator> animators = new List<Animator>(0);

        [Tooltip("UI.Graphics are Texts, Images, all visual things.")]
        public List<Graphic> graphics = new List<Graphic>(0);

        [Tooltip("UI.Selectables are Buttons, Sliders, all controlling things.")]
        public List<Selectable> selectables = new List<Selectable>(0);

        /// <summary>
        /// EULA popup template that is shown before first upload
        /// </summary>
        [Tooltip("EULA popup template that is shown before first upload")]
        public PopupDataTemplate eulaPopupTemplate;

        /// <summary>
        /// It is shown, or will be shown after forced delay.
        /// </summary>
        public bool shown = true;

        /// <summary>
        /// Will not be added to the active panel stack.
        /// </summary>
        public bool ignoreInActiveStack = false;
        
        /// <summary>
        /// One-shot delay in seconds, read by the show, hide and remove calls. Every one of them
        /// except HidePanel(Action, Action) resets it to zero once its coroutine has started.
        /// </summary>
        private float mDelay = 0f;

        /// <summary>
        /// Records that PauseRace hid the RaceStart panel, so that unpausing shows it again only in
        /// that case. Pause and unpause must therefore go through the same panel instance.
        /// </summary>
        private bool raceStartHidden;

        /// <summary>
        /// Static, so it works without a panel instance, but it needs RaceAnywhere.Instance to
        /// exist. The UI object decides when clicks are allowed again.
        /// </summary>
        public static void BlockInteraction()
        {
            RaceAnywhere.Instance.UI.BlockInteractables();
        }

        public void BlockInteractables()
        {
            BlockInteraction();
        }

        /// <summary>
        /// Besides the normal block, this sets the UI object's blockManually flag. Race starts use
        /// this path.
        /// </summary>
        public void BlockInteractablesManually()
        {
            BlockInteraction();
            RaceAnywhere.Instance.UI.blockManually = true;
        }

        #region Show & Hide

        /// <summary>
        /// NOTE: Don't call this unless you know what you're doing. Use ShowPanel() instead.
        /// </summary>
        public void PlayIn(string animatorName)
        {
            PlayState(animatorName, "In");
        }

        /// <summary>
        /// NOTE: Don't call this unless you know what you're doing. Use HidePanel() instead.
        /// </summary>
        public void PlayOut(string animatorName)
        {
            PlayState(animatorName, "Out");
        }

        /// <summary>
        /// Turns off every direct child, so a hidden panel draws nothing even while its GameObject
        /// stays active. ChangeActiveState(true) turns the children back on.
        /// </summary>
        public virtual void OutTransitionFinished()
        {
            // Disable elements after fade-off
            int childCount = transform.childCount;
            for(int i = 0; i < childCount; i++)
                transform.GetChild(i).gameObject.SetActive(false);

            // The event is cleared after it fires, so a later transition cannot call a stale hide
            // callback.
            if (OutTransitionFinishedEvent != null)
            {
                OutTransitionFinishedEvent();
                OutTransitionFinishedEvent = null;
            }
        }

        public virtual void InTransitionFinished()
        {
            if (InTransitionFinishedEvent != null)
            {
                InTransitionFinishedEvent();
                InTransitionFinishedEvent = null;
            }
        }

        /// <summary>
        /// A missing animator has already been logged by GetAnimator, so the call just returns and
        /// no state is played.
        /// </summary>
        public void PlayState(string gameObjectName, string stateName)
        {
            Debug.Log(string.Format("UIController.PlayState( {0}, {1} )", gameObjectName, stateName));

            Animator animator = GetAnimator(gameObjectName);
            if (animator == null)
                return;

            PlayAnimation(animator, stateName);
        }

        private void PlayAnimation(Animator animator, string stateName)
        {
            animator.Play(stateName);
        }

        /// <summary>
        /// Null entries in the list are skipped, so destroyed or unassigned animators cause no
        /// exceptions.
        /// </summary>
        public void PlayStateOnAll(string stateName)
        {
            Debug.Log(string.Format("UIController.PlayStateOnAll( {0} )", stateName));

            foreach (Animator animator in animators)
            {
                if (animator == null)
                    continue;

                PlayAnimation(animator, stateName);
            }
        }

        /// <summary>
        /// Negative values are clamped to zero; for example SetDelay(-2) stores 0.
        /// </summary>
        public void SetDelay(float seconds)
        {
            mDelay = seconds;
            if (mDelay < 0f)
                mDelay = 0f;
        }

        /// <summary>
        /// Shows this panel itself. The current delay is handed to the coroutine and then cleared,
        /// so it applies to this call only.
        /// </summary>
        public virtual void ShowPanel(bool pushAsActive, Action inTransitionStarted = null, Action inTransitionFinished = null)
        {
            Feedback.Info("UI", "Show Panel {0}", name);
            StartCoroutine(Internal_ShowPanel(this, mDelay, pushAsActive, inTransitionStarted, inTransitionFinished));
            mDelay = 0f;
        }

        public virtual void ShowPanel(string panelName)
        {
            ShowPanel(panelName, true);
        }

        /// <summary>
        /// The name has every occurrence of "Panel" removed before the lookup, for example
        /// "RaceStartPanel" becomes "RaceStart". The panel is returned right away, before the delay
        /// has passed and before it is shown.
        /// </summary>
        protected virtual UIPanel ShowPanel(string panelName, bool pushAsActive, Action inTransitionStarted = null, Action inTransitionFinished = null)
        {
            Feedback.Info("UI", "Show Panel {0}", name);
            UIPanel panel = RaceAnywhere.Instance.UI.GetPanel(panelName.Replace("Panel", String.Empty), false);
            StartCoroutine(Internal_ShowPanel(panel, mDelay, pushAsActive, inTransitionStarted, inTransitionFinished));
            mDelay = 0f;
            return panel;
        }

        /// <summary>
        /// Runs on the calling panel, which may be a different panel from the one being shown.
        /// System navigation UI is turned off before the delay.
        /// </summary>
        private IEnumerator Internal_ShowPanel(UIPanel panel, float delay, bool pushAsActive, Action inTransitionStarted, Action inTransitionFinished)
        {
            DisableSystemUI.DisableNavUI();
            yield return new WaitForSeconds(delay);

            // If the lookup failed, both callbacks still run, so callers waiting on them do not
            // stall.
            if (panel == null)
            {
                Debug.LogError("Panel is NULL!");

                if (inTransitionStarted != null)
                    inTransitionStarted();

                if (inTransitionFinished != null)
                    inTransitionFinished();

                yield break;
            }

            Debug.Log("ShowPanel_Co " + panel.name);

            // The finished callback is stored before MakeActive, because MakeActive starts the
            // "In" animation that leads to InTransitionFinished.
            panel.InTransitionFinishedEvent = inTransitionFinished;
            panel.MakeActive();

            // A panel with ignoreInActiveStack set is shown but never pushed onto the UI object's
            // active panel stack.
            if (pushAsActive == true && panel.ignoreInActiveStack == false)
                RaceAnywhere.Instance.UI.PushActivePanel(panel.name);

            if (inTransitionStarted != null)
                inTransitionStarted();
        }

        public void MakeActive()
        {
            ChangeActiveState(true);
        }

        public void MakeInactive()
        {
            ChangeActiveState(false);
        }

        /// <summary>
        /// Uses shown to decide whether to animate. "In" plays only if the panel was hidden and
        /// "Out" only if it was shown, so repeating the same request plays no animation. For
        /// example, two MakeInactive calls in a row play "Out" once.
        /// </summary>
        protected virtual void ChangeActiveState(bool setActive)
        {
            if (setActive == true)
            {
                Feedback.Info("UI", "{0} Panel {1}", "Activating", name);
                // On activation the GameObject and all direct children are turned on before "In"
                // plays, undoing what OutTransitionFinished turned off.
                gameObject.SetActive(true);

                // Enable elements
                int childCount = transform.childCount;
                for (int i = 0; i < childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(true);

                if (shown == false)
                    PlayIn(gameObject.name);
            }
            else
            {
                Feedback.Info("UI", "{0} Panel {1}", "Deactivating", name);

                if (shown == true)
                    PlayOut(gameObject.name);
            }
            // Set after the animation choice above, because that choice reads the previous value.
            shown = setActive;

            // Hook for subclasses; it runs after every state change, including repeated ones.
            AfterChangingActiveState();
        }

        protected virtual void AfterChangingActiveState()
        {
        }

        public void BringToFront()
        {
            transform.SetAsLastSibling();
        }

        /// <summary>
        /// Hides the panel without going through MakeInactive: children are turned off at once,
        /// "Out" plays and shown becomes false, but AfterChangingActiveState is not called and no
        /// finished event is set.
        /// </summary>
        public void PreloadHideImmediately()
        {
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
                transform.GetChild(i).gameObject.SetActive(false);

            PlayOut(gameObject.name);

            shown = false;
        }

        /// <summary>
        /// Hides this panel. The stored delay is used but is not reset here.
        /// </summary>
        public virtual void HidePanel(Action outTransitionStarted = null, Action outTransitionFinished = null)
        {
            Feedback.Info("UI", "Hide Panel {0}", name);
            StartCoroutine(Internal_HidePanel(this, mDelay, outTransitionStarted, outTransitionFinished));
        }

        protected virtual void HidePanel(string panelName)
        {
            HidePanel(panelName, null, null);
        }

        /// <summary>
        /// Same name handling as the ShowPanel overload: "Panel" is removed from the name before
        /// the lookup, and the delay is then cleared.
        /// </summary>
        protected UIPanel HidePanel(string panelName, Action outTransitionStarted, Action outTransitionFinished = null)
        {
            Feedback.Info("UI", "Hide Panel {0}", name);
            UIPanel panel = RaceAnywhere.Instance.UI.GetPanel(panelName.Replace("Panel", String.Empty));
            StartCoroutine(Internal_HidePanel(panel, mDelay, outTransitionStarted, outTransitionFinished));
            mDelay = 0f;
            return panel;
        }

        /// <summary>
        /// Static, so it runs on the calling panel's coroutine runner while acting on the given
        /// panel.
        /// </summary>
        private static IEnumerator Internal_HidePanel(UIPanel panel, float delay, Action outTransitionStarted, Action outTransitionFinished)
        {
            yield return new WaitForSeconds(delay);

            if (panel == null)
            {
                Debug.LogError("Panel is NULL!");

                if (outTransitionStarted != null)
                    outTransitionStarted();

                if (outTransitionFinished != null)
                    outTransitionFinished();

                yield break;
            }

            // The finished callback is stored before MakeInactive, because MakeInactive starts the
            // "Out" animation that ends in OutTransitionFinished.
            panel.OutTransitionFinishedEvent = outTransitionFinished;
            panel.MakeInactive();

            if (outTransitionStarted != null)
                outTransitionStarted();
        }

        #endregion

        #region Handle Button Events

        /// <summary>
        /// Hides the options panel and opens the options menu popup. The popup's close callback
        /// decides what happens next.
        /// </summary>
        public void ShowOptionsMenu()
        {
            if (IsBlocked())
                return;

            BlockInteraction();

            PopupData data = new PopupData();
            data.PanelType = PanelType.OptionsMenu;

            UIPanel panel = RaceAnywhere.Instance.UI.GetPanel("Options", true, false);
            panel.HidePanel("Options");

            // Close handling: the options menu is always closed first. Inside a race, OK restarts
            // the race. Cancelled discards any track being built and returns to the main menu. Any
            // other close type, or any other game state, only closes the menu.
            PopupService.Instance.ShowPopupInstant(data, (Popup popup) =>
            {
                CloseOptionsMenu();

                if (RaceAnywhere.Instance.CurrentGameState is RaceState)
                {
                    if (popup.closeType == PopupCloseType.OK)
                    {
                        RaceAnywhere.Instance.raceController.isRestarting = true;
                        RaceInternal();
                    }
                    else if (popup.closeType == PopupCloseType.Cancelled)
                    {
                        // You lose!
                        if (RaceAnywhere.Instance.cache.isBuildingTrack)
                        {
                            // The track is deleted by id only if its data exists. The building
                            // flag is cleared either way, so the main menu does not find a
                            // half-built track.
                            if (RaceAnywhere.Instance.cache.buildingTrackData != null)
                            {
                                RaceAnywhere.Instance.trackController.DeleteTrack(RaceAnywhere.Instance.cache.buildingTrackData.id);
                                RaceAnywhere.Instance.cache.buildingTrackData = null;
                            }
                            RaceAnywhere.Instance.cache.isBuildingTrack = false;
                        }

                        GotoMainMenuInternal();
                    }
                }
            });
        }

        private void CloseOptionsMenu()
        {
            RaceAnywhere.Instance.UI.GetPanel("Options", true, true);
        }

        public void ContinueFromRaceResults()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            StartCoroutine(Co_ContinueFromRaceResults(mDelay));
        }

        /// <summary>
        /// The scene name picks the next step: after the first tutorial race the second tutorial
        /// track is set up on tarmac and started, after the second the tutorial is marked finished,
        /// and every other scene goes back to the main menu.
        /// </summary>
        private IEnumerator Co_ContinueFromRaceResults(float continueDelay)
        {
            yield return new WaitForSeconds(continueDelay);

            if (Application.loadedLevelName == "RaceTutorial1")
            {
                RaceAnywhere.Instance.SetSelectedSurfaceType(SurfaceType.Tarmac);
                RaceAnywhere.Instance.SetSelectedTrackId(RaceAnywhere.Instance.trackController.GetIdForPredefinedTrack("ui_track_tutorial2_label"));
                RaceAnywhere.Instance.StartRace();
            }
            else if (Application.loadedLevelName == "RaceTutorial2")
            {
                RaceAnywhere.Instance.tutorial.FinishedRace();
                // GotoMainMenu checks IsBlocked and blocks interaction again, so this step depends
                // on clicks having been allowed again during the delay.
                GotoMainMenu();
            }
            else
            {
                GotoMainMenu();
            }
        }

        public virtual void GotoMainMenu()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            GotoMainMenuInternal();
        }

        /// <summary>
        /// Skips the blocking check, for callers that have already blocked interaction or run from
        /// popup callbacks. Any RaceBehaviour in the scene gets dontUseLaps set before the menu
        /// loads.
        /// </summary>
        protected void GotoMainMenuInternal()
        {
            RaceBehaviour raceBehaviour = FindObjectOfType<RaceBehaviour>();
            if (raceBehaviour != null)
                raceBehaviour.dontUseLaps = true;

            RaceAnywhere.Instance.GotoMainMenu();
        }

        /// <summary>
        /// Asks for a name only when a track is being built and its name is null or empty.
        /// Otherwise onCompleted runs at once. The &amp;&amp; means buildingTrackData is read only
        /// while isBuildingTrack is true.
        /// </summary>
        protected void ResultsCheckSaveTrack(Action onCompleted, Action onAborted)
        {
            if (RaceAnywhere.Instance.cache.isBuildingTrack && String.IsNullOrEmpty(RaceAnywhere.Instance.cache.buildingTrackData.name))
            {
                TextInputPopupData data = new TextInputPopupData();
                data.Id = "TrackBuilderNamePopup";
                data.ConfirmationType = PopupType.YesNo;
                data.PanelType = PanelType.TextInput;

                data.Title = "ui_tracksave_title";

                data.okButtonText = "ui_save_btn";
                data.cancelButtonText = "ui_discard_btn";

                data.placeHolderText = "ui_tracksave_desc";

                PopupService.Instance.LocalizePopupData(data);

                // The default text is set after localization, so the generated name stays as
                // generated.
                data.defaultText = RaceAnywhere.Instance.trackController.GenerateAutomaticTrackName(
                    RaceAnywhere.Instance.cache.buildingTrackData.type);

                PopupService.Instance.ShowPopupInstant(data, (Popup popup) =>
                {
                    if (popup.closeType == PopupCloseType.OK)
                    {
                        InputField field = ((InputPopup)popup)._inputField;
                        // Names are trimmed and need at least three characters. For example "  ab
                        // " becomes "ab" (two characters) and is rejected, while "my track" is
                        // saved as "MY TRACK".
                        string trackName = field.text.Trim();

                        if (trackName.Length >= 3)
                        {
                            RaceAnywhere.Instance.cache.buildingTrackData.name = trackName.ToUpper();
                            RaceAnywhere.Instance.trackController.SaveTrack(RaceAnywhere.Instance.cache.buildingTrackData);
                            // Clearing the building flag after saving means this check does not
                            // ask again for the same track.
                            RaceAnywhere.Instance.cache.isBuildingTrack = false;

                            DisableSystemUI.DisableNavUI();
                            if(onCompleted != null)
                                onCompleted();
                        }
                        else
                        {
                            PopupData nameTooShortPopup = new PopupData();
                            nameTooShortPopup.Id = "TrackBuilderNameErrorPopup";
                            nameTooShortPopup.ConfirmationType = PopupType.Confirmation;
                            nameTooShortPopup.PanelType = PanelType.Normal;
                            nameTooShortPopup.Title = "ui_tracknameshort_title";
                            nameTooShortPopup.Description = "ui_tracknameshort_desc";
                            nameTooShortPopup.confirmButtonText = "ui_ok_btn";
                            PopupService.Instance.LocalizePopupData(nameTooShortPopup);

                            // Closing the error calls GotoMainMenu, which on the results panel
                            // asks for the name again; neither onCompleted nor onAborted is ever
                            // called on this path.
                            PopupService.Instance.ShowPopupInstant(nameTooShortPopup, (Popup p) =>
                            {
                                GotoMainMenu();
                            });
                        }
                    }
                    else
                    {
                        DisableSystemUI.DisableNavUI();
                        if(onAborted != null)
                            onAborted();
                    }
                });
            }
            else
            {
                if(onCompleted != null)
                    onCompleted();
            }
        }

        /// <summary>
        /// Shows the EULA popup only until it has been accepted once. Acceptance is stored on
        /// RaceAnywhere.Instance and later calls go straight to acceptCb. Both callbacks are
        /// required, because they are called without null checks.
        /// </summary>
        protected void ResultsCheckAcceptEULA(Action acceptCb, Action declineCb)
        {
            if (RaceAnywhere.Instance.HasAcceptedUploadEULA)
            {
                acceptCb();
                return;
            }

            PopupData acceptEULA = PopupService.Instance.LocalizePopupData(new PopupData(eulaPopupTemplate._data));
            PopupService.Instance.ShowPopupInstant(acceptEULA, (Popup popup) =>
            {
                switch (popup.closeType)
                {
                // Confirmed and OK both count as acceptance, whatever kind of buttons the template
                // uses.
                case PopupCloseType.Confirmed:
                case PopupCloseType.OK:
                    RaceAnywhere.Instance.HasAcceptedUploadEULA = true;
                    acceptCb();
                    break;
                case PopupCloseType.Cancelled:
                    declineCb();
                    break;
                // Any other close type is logged and neither callback runs.
                default:
                    Feedback.Error(LOG_TAG, "Unexpected PopupCloseType: {0}", popup.closeType);
                    break;
                }
            });
        }

        public void RemovePanel()
        {
            RemoveThisPanel();
        }

        public void RemoveThisPanel()
        {
            // The GameObject name with "Panel" removed is the name the UI object uses, for example
            // "ShopPanel" becomes "Shop".
            RemovePanel(gameObject.name.Replace("Panel", String.Empty));
        }

        /// <summary>
        /// Uses the stored delay once and clears it. The removal itself is done by the UI object.
        /// </summary>
        public void RemovePanel(string panelName)
        {
            StartCoroutine(Internal_RemovePanel(panelName, mDelay));
            mDelay = 0f;
        }

        private IEnumerator Internal_RemovePanel(string panelName, float delay)
        {
            yield return new WaitForSeconds(delay);
            RaceAnywhere.Instance.UI.RemovePanel(panelName);
        }

        public void LoadScene(string sceneName)
        {
            RaceAnywhere.Instance.LoadScene(sceneName, null);
        }

        /// <summary>
        /// Hides the RaceStart panel (the countdown) while paused and shows it again on resume, but
        /// only if this call hid it, then pauses or resumes the race controller. A panel that was
        /// already hidden before the pause stays hidden afterwards.
        /// </summary>
        public void PauseRace(bool pause)
        {
            // Race Pause / Countdown
            UIPanel raceStartPanel = RaceAnywhere.Instance.UI.GetPanelIfExists("RaceStart");
            if (pause == true)
            {
                if (raceStartPanel != null && raceStartPanel.shown == true)
                {
                    raceStartHidden = true;
                    raceStartPanel.HidePanel("RaceStart");
                }
            }
            else if (pause == false) {
                if (raceStartPanel != null && raceStartHidden == true)
                {
                    raceStartPanel.ShowPanel("RaceStart");
                    raceStartHidden = false;
                }
            }
            RaceAnywhere.Instance.raceController.PauseRace(pause);
        }

        /// <summary>
        /// Plays the named state on the menu camera's animator, and logs instead when RaceAnywhere
        /// has no menu camera.
        /// </summary>
        public void SetPornCamState(string stateName)
        {
            if (RaceAnywhere.Instance.menuCam == null)
            {
                Debug.LogError(string.Format("Can't set menu camera to state {0} because its null.", stateName));
                return;
            }

            RaceAnywhere.Instance.menuCam.animator.Play(stateName);
        }

        #endregion

        #region Graphics & Elements

        /// <summary>
        /// Linear search that returns the first non-null animator whose GameObject name matches
        /// exactly. It logs an error and returns null if none matches.
        /// </summary>
        public Animator GetAnimator(string gameObjectName)
        {
            foreach (Animator animator in animators)
            {
                if (animator == null)
                    continue;

                if (animator.name == gameObjectName)
                    return animator;
            }

            Debug.LogError(string.Format("UIController.GetAnimator( {0} ) DID NOT FOUND ANIMATOR!", gameObjectName));
            return null;
        }

        /// <summary>
        /// The first matching name wins. If that entry is not of type T, the as cast returns null
        /// without the error log, because the log runs only when no name matches.
        /// </summary>
        public T GetGraphic<T>(string gameObjectName) where T : Graphic
        {
            foreach (Graphic graphic in graphics)
            {
                if (graphic == null)
                    continue;

                if (graphic.name == gameObjectName)
                    return graphic as T;
            }

            Debug.LogError(string.Format("UIController.GetElement( {0} ) DID NOT FOUND ELEMENT!", gameObjectName));
            return null;
        }

        /// <summary>
        /// Same rules as GetGraphic: exact name match, first hit, null if the type does not match,
        /// error logged only when no name matches.
        /// </summary>
        public T GetSelectable<T>(string gameObjectName) where T : Selectable
        {
            foreach (Selectable selectable in selectables)
            {
                if (selectable == null)
                    continue;

                if (selectable.name == gameObjectName)
                    return selectable as T;
            }

            Debug.LogError(string.Format("UIController.GetSelectable( {0} ) DID NOT FOUND SELECTABLE!", gameObjectName));
            return null;
        }

        #endregion

        #region Popup Stuff

        /// <summary>
        /// Strips surrogate code units (Unicode category Cs) from an input field as the user types,
        /// which removes characters outside the Basic Multilingual Plane, such as most emoji.
        /// </summary>
        public class EmojiInputFieldSlot
        {
            InputField inputField;

            public EmojiInputFieldSlot(InputField inputField)
            {
                this.inputField = inputField;
                this.inputField.onValueChange.AddListener(OnValueChanged);
            }

            private void OnValueChanged(string content)
            {
                // The text is written back only when something was removed. If the write raises
                // the change event again, that second pass finds no match and stops.
                if (Regex.IsMatch(content, @"\p{Cs}"))
                {
                    content = Regex.Replace(content, @"\p{Cs}", string.Empty);
                    inputField.text = content;
                }
            }
        }

        public void ShowPopup(PopupDataTemplate popupTemplate)
        {
            ShowPopupStatic(popupTemplate);
        }

        /// <summary>
        /// Builds PopupData from the template's data and localizes it before showing. The queued
        /// ShowPopup is used here, and the callback version below uses ShowPopupInstant.
        /// </summary>
        public static void ShowPopupStatic(PopupDataTemplate popupTemplate)
        {
            PopupData data = new PopupData(popupTemplate._data);
            PopupService.Instance.LocalizePopupData(data);

            PopupService.Instance.ShowPopup(data);
        }

        public static void ShowPopupInstant(PopupDataTemplate popupTemplate, Action<Popup> popupClosedCallback)
        {
            PopupData data = new PopupData(popupTemplate._data);
            PopupService.Instance.LocalizePopupData(data);

            PopupService.Instance.ShowPopupInstant(data, popupClosedCallback);
        }

        /// <summary>
        /// Sets panel as most front panel (sets as last sibling).
        /// </summary>
        public UIPanel SetAsLastSibling()
        {
            transform.SetAsLastSibling();
            return this;
        }
        #endregion

        public void PlaySound(string soundId)
        {
            AudioController.Play(soundId);
        }

        #region Facebook

        public virtual void OnFacebookLoginStateChanged()
        {
        }

        /// <summary>
        /// Logout and login pass through the usual blocking check. Login is called with a null
        /// callback.
        /// </summary>
        public void FbLogout()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            RaceAnywhere.Instance.facebookController.Logout();
        }

        public void FbConnect()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            RaceAnywhere.Instance.facebookController.Login(null);
        }

        public void FbInvite()
        {
        }

        /// <summary>
        /// Both the challenge and share buttons run the same flow and differ only in the channel
        /// passed on.
        /// </summary>
        public void FbChallenge()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            FbChallenge(ChallengeChannel.FacebookRequest);
        }

        public void FbShare()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            FbChallenge(ChallengeChannel.FacebookWallPost);
        }

        /// <summary>
        /// Works only on the race results state. The track is saved first if needed, then the EULA
        /// is checked, and only after both does the results state send the challenge. Declining at
        /// either step is logged and ends the flow.
        /// </summary>
        private void FbChallenge(ChallengeChannel channel)
        {
            if (RaceAnywhere.Instance.CurrentGameState is RaceResultState)
            {
                RaceResultState resultState = (RaceResultState)RaceAnywhere.Instance.CurrentGameState;
                ResultsCheckSaveTrack(() =>
                {
                    ResultsCheckAcceptEULA(() =>
                    {
                        resultState.Challenge(channel);
                    },
                    () =>
                    {
                        Feedback.Log(LOG_TAG, "User did not accept EULA, will not upload track.");
                    });
                }, 
                () =>
                {
                    Feedback.Log(LOG_TAG, "Did not save track, abort facebook challenge flow");
                });
            }
            else
            {
                // Outside the results state nothing is sent. A null state and a wrong state are
                // logged as separate errors.
                if (RaceAnywhere.Instance.CurrentGameState == null)
                {
                    Feedback.Error(LOG_TAG, "CurrentGameState is null!!!");
                }
                else
                {
                    Feedback.Error(LOG_TAG, "Cannot challenge while in state {0}", RaceAnywhere.Instance.CurrentGameState.GetType());
                }
            }
        }

        #endregion

        #region Car Selection

        public void SelectNextCar()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            CarSelectorController.Instance.onNextCarClicked();
        }

        public void SelectPreviousCar()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            CarSelectorController.Instance.onPreviousCarClicked();
        }

        public void CarSelectBack()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            CarSelectorController.Instance.onBackSelected();
        }

        /// <summary>
        /// Blocks with the manual flag, hides the car select panel and starts the race straight
        /// away, without waiting for the hide transition.
        /// </summary>
        public void CarSelectRace()
        {
            if (IsBlocked())
                return;

            BlockInteractablesManually();

            HidePanel("CarSelect");
            RaceInternal();
        }

        #endregion

        #region Race

        public void SelectDemoTrack(string trackType)
        {
            Debug.Log("Setting demo track " + trackType);
            // The string must parse as a SurfaceType name, because it goes straight to
            // EnumUtil.ParseEnum.
            RaceAnywhere.Instance.SetSelectedSurfaceType(EnumUtil.ParseEnum<SurfaceType>(trackType));
        }

        public void Race()
        {
            if (IsBlocked())
                return;

            BlockInteractablesManually();
            RaceInternal();
        }

        private void RaceInternal()
        {
            RaceAnywhere.Instance.StartRace();
        }

        #endregion

        #region Track builder

        public void TrackBuilder()
        {
            RaceAnywhere.Instance.StartTrackBuilder();
        }

        #endregion

        #region Loading Idle Screen

        public void IdleCar()
        {
            CarSelectorController.Instance.FinishSelecting();
        }

        #endregion

        #region Misc

        public void QuitApp()
        {
            RaceAnywhere.Instance.Quit();
        }

        public void OpenRallyTheWorld()
        {
            if (IsBlocked())
                return;

            BlockInteractables();

            OpenURL("http://www.racing-portal.example/", "ui_url_title", "ui_url_desc");
        }

        /// <summary>
        /// Hides this panel, brings the loading popup to the front and asks the backend for a URL.
        /// The first callback only logs the request, and the second callback handles the result.
        /// </summary>
        public void OpenMerchantFinder()
        {
            if (IsBlocked())
                return;

            BlockInteractables();
            HidePanel(name);
            RaceAnywhere.Instance.UI.GetPanel("GenericPopupLoading").SetAsLastSibling();

            Debug.Log("Looking up Merchant Finder for your country ..");
            Backend.DownloadMerchantFinderUrl((WWW w) =>
            {
                Debug.Log("Requesting URL ..");
            },
            (string url) =>
            {
                // The loading popup is removed before any branch runs, so it goes away on every
                // result, including an empty one.
                RaceAnywhere.Instance.UI.GetPanel("GenericPopupLoading").RemovePanel();

                // An empty result shows an error popup and shows this panel again when it closes.
                // A URL containing either marker string goes through OpenRallyTheWorld, and any
                // other URL gets the leave-the-app confirmation.
                if (string.IsNullOrEmpty(url))
                {
                    Debug.LogError("Couldn't find Merchant Finder!");
                    ShowErrorPopup("404 - No Merchant Finder found!", () =>
                    {
                        ShowPanel(name);
                    });
                }
                else if (url.Contains("racing-portal.example") || url.Contains("RTW"))
                {
                    OpenRallyTheWorld();
                }
                else
                {
                    Debug.Log("Merchant Finder user interaction");
                    OpenURL(url, "ui_merchantfinder_title", "ui_merchantfinder_desc");
                }
            });
        }

        /// <summary>
        /// Asks before leaving the app. "#Url" is replaced only after localization, because the
        /// placeholder lives in the localized text. The title gets the shortened, upper-cased form
        /// and the description gets the full URL.
        /// </summary>
        private void OpenURL(string url, string titleLocaId, string descLocaId)
        {
            PopupData data = new PopupData();
            data.Id = "UrlLeavingTheApp";
            data.ConfirmationType = PopupType.YesNo;
            data.PanelType = PanelType.Normal;
            data.Title = titleLocaId;
            data.Description = descLocaId;
            data.okButtonText = "ui_yes_btn";
            data.cancelButtonText = "ui_no_btn";
            PopupService.Instance.LocalizePopupData(data);

            data.Title = data.Title.Replace("#Url", CleanUrl(url).ToUpper());
            data.Description = data.Description.Replace("#Url", url);

            HidePanel(name);
            // This panel is hidden while the popup is open and is shown again whatever the answer.
            // The URL is opened only on OK.
            PopupService.Instance.ShowPopupInstant(data, (Popup p) =>
            {
                if (p.closeType == PopupCloseType.OK)
                {
                    Debug.Log("Opening URL " + url);
                    Application.OpenURL(url);
                }
                ShowPanel(name);
            });
        }

        private static string CleanUrl(string url)
        {
            return StripPrefix("www.", StripPrefix("http://", StripPrefix("https://", url))).Replace("/", string.Empty);
        }

        public static string StripPrefix(string prefix, string text)
        {
            return text.StartsWith(prefix) ? text.Substring(prefix.Length) : text;
        }

        /// <summary>
        /// The "#Error" placeholder is filled in after localization. The close callback is
        /// optional.
        /// </summary>
        private void ShowErrorPopup(string error, Action popupClosedCb)
        {
            PopupData data = new PopupData();
            data.Id = "Error";
            data.ConfirmationType = PopupType.Confirmation;
            data.PanelType = PanelType.Normal;
            data.Title = "ui_genericerror_title";
            data.Description = "ui_genericerror_desc";
            data.confirmButtonText = "ui_ok_btn";
            PopupService.Instance.LocalizePopupData(data);

            data.Description = data.Description.Replace("#Error", error);

            PopupService.Instance.ShowPopupInstant(data, (Popup p) =>
            {
                Debug.Log("User closed the error popup.");
                if (popupClosedCb != null)
                    popupClosedCb();
            });
        }

        #region Cheats

        public void ResetTutorial()
        {
            RaceAnywhere.Instance.tutorial.Reset();
        }

        public void SkipTutorial()
        {
            RaceAnywhere.Instance.tutorial.SkipAll();
        }

        /// <summary>
        /// Finds the BackendClient once and caches it in the field below. Live switches to
        /// Development and any other stage switches to Live. The debug label then shows the new
        /// stage name.
        /// </summary>
        public void SwitchBackend()
        {
            if (backendClient == null)
                backendClient = FindObjectOfType<BackendClient>();

            if (backendClient.stage == BackendClient.Stage.Live)
                backendClient.stage = BackendClient.Stage.Development;
            else
                backendClient.stage = BackendClient.Stage.Live;

            GetGraphic<Text>("TXT_BeSwitch").text = "Switch BE\n(" + backendClient.stage + ")";
        }

        private BackendClient backendClient;
        #endregion

        #region Track Builder

        public void TakePicture()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.TakePicture();
        }

        public void BrowseGallery()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.BrowseGallery();
        }

        public void TrackBuilderPopupSourceBackButton()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.ChooseSourceBack();
        }

        public void TrackBuilderDrawingBack()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnDrawingBack();
        }

        public void TrackBuilderDrawingRedraw()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnDrawingRedraw();
        }

        public void TrackBuilderDrawingContinue()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnDrawingContinue();
        }

        public void TrackBuilderTTSelTarmac()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurface(SurfaceType.Tarmac);
        }

        public void TrackBuilderTTSelGravel()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurface(SurfaceType.Gravel);
        }

        public void TrackBuilderTTSelMud()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurface(SurfaceType.Mud);
        }

        public void TrackBuilderTTSelSnow()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurface(SurfaceType.Snow);
        }

        public void TrackBuilderTTSelBack()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurfaceBack();
        }

        public void TrackBuilderTTSelContinue()
        {
            if (IsBlocked())
                return;

            BlockInteraction();
            TrackBuilderBehaviour.Instance.OnSelSurfaceContinue();
        }

        #endregion

        /// <summary>
        /// Wraps each InputField in selectables that is interactable when Awake runs, so it strips
        /// emoji. Fields added later, or made interactable later, are not wrapped.
        /// </summary>
        private void Awake()
        {
            emojibleInputFields = new List<EmojiInputFieldSlot>();

            foreach (Selectable selectable in selectables)
            {
                if (selectable is InputField == false)
                    continue;

                InputField inputField = selectable as InputField;

                if (inputField.interactable == false)
                    continue;

                emojibleInputFields.Add(new EmojiInputFieldSlot(inputField));
            }
        }

        private List<EmojiInputFieldSlot> emojibleInputFields;

        #endregion
    }

    /// <summary>
    /// Panel variant that only adds two popup templates for use in the inspector. All behaviour
    /// comes from UIPanel.
    /// </summary>
    public class UIPanel_ChallengeAccept : UIPanel
    {
        public PopupDataTemplate connectionLossPopup;
        public PopupDataTemplate errorPopup;
    }
}
