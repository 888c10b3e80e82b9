/*
 * Startup state: Init shows the intro panel and Begin starts Facebook initialization. Once that is
 * done, a coroutine waits for the backend, signs up and checks for a pending challenge. Moving on
 * needs both finished loading and more than three seconds of intro. Whichever comes last calls
 * SwitchToMainMenu: Run when the time runs out after loading, or ContinueExecution when loading
 * ends after the time. Cleanup unloads the intro's sprite textures and destroys its panel.
 */
using System;
using System.Collections;
using Happy.Feedback_;
using UnityEngine;
using Norvatia.Backend;

namespace SYNEVO
{
    public class InitState : IGameState
    {
        public event Action<IGameState>     EventInTransitionFinished   = x => { };
        public event Action<IGameState>     EventOutTransitionFinished  = x => { };
        public event Action<IGameState>     EventRunFinished            = x => { };

        private FacebookController          fbController;

        private UIPanel                     teltaraBinderPanel;
        /// <summary>
        /// Seconds accumulated by Run since the state began running.
        /// </summary>
        private Single                      binderPresentationTime      = 0f;

        /// <summary>
        /// Set when loading finished before the intro time was over, so Run moves on once the time
        /// runs out.
        /// </summary>
        private Boolean                     eventFromUpdate             = false;

        private Boolean                     isPresentationTimeOver
        {
            // Strictly more than three seconds, so exactly 3.0 still waits.
            get { return 3f < binderPresentationTime; }
        }

        public InitState(FacebookController fbController)
        {
            Debug.Log(String.Format("InitController( {0} )", fbController));

            this.fbController = fbController;
        }

        #region GameState
        public void Init()
        {
            Debug.Log("InitController.Init");

            teltaraBinderPanel = RaceAnywhere.Instance.UI.GetPanel("Intro");
            teltaraBinderPanel.PlayIn("PanelIntro");
        }

        public void Begin(IGameState previousState)
        {
            Debug.Log("InitController.Begin");

            if (Debug.isDebugBuild)
            {
                RaceAnywhere.Instance.UI.GetPanel("Init");
                RaceAnywhere.Instance.UI.SetText("Init", "OnelinerInfo", "Facebook Init ..");
            }

            // Everything after this is driven by callbacks, starting with OnFacebookInitialized.
            fbController.Init(OnFacebookInitialized);
        }

        public void Run(Single dTime)
        {
            binderPresentationTime += dTime;

            if (isPresentationTimeOver && eventFromUpdate)
            {
                SwitchToMainMenu();
            }
        }
        /// <summary>
        /// Adapts the Boolean cleanup callback to a plain Action, ignoring the flag.
        /// </summary>
        public void Finish(Action callback)
        {
            Debug.Log("InitController.Finish");
            Cleanup(b =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        public void Cleanup(Action<Boolean> callback)
        {
            Debug.Log("InitController.Cleanup");

            if (Debug.isDebugBuild)
            {
                RaceAnywhere.Instance.UI.RemovePanel("Init");
            }

            // The out-transition is reported before the intro assets are released.
            EventOutTransitionFinished(this);

            // Remove assets from intro screen
            foreach (var graphic in teltaraBinderPanel.graphics)
            {
                // Only Image graphics whose sprite and texture are both set have their texture
                // unloaded.
                if (graphic is UnityEngine.UI.Image)
                {
                    var image = graphic as UnityEngine.UI.Image;
                    if (image.sprite != null && image.sprite.texture != null)
                    {
                        Feedback.Log("InitState", String.Format("Unloading asset {0} ..", image.sprite.name));
                        Resources.UnloadAsset(image.sprite.texture);
                    }
                }
            }

            UnityEngine.Object.Destroy(teltaraBinderPanel.gameObject);

            RaceAnywhere.CleanupAssets();

            if (callback != null)
            {
                callback(true);
            }
        }

        public void Dispose(Action<Boolean> callback)
        {
            Debug.Log("InitController.Dispose");
        }

        #endregion GameState

        

        private void OnFacebookInitialized()
        {
            Debug.Log("InitController.OnFacebookInitialized");

            if (Debug.isDebugBuild)
            {
                RaceAnywhere.Instance.UI.SetText("Init", "OnelinerInfo", "Facebook initialized! Backend signup");
            }

            // The UI object runs the coroutine, since this state has no MonoBehaviour of its own.
            RaceAnywhere.Instance.UI.StartCoroutine(Co_BackendSignup());
        }

        private IEnumerator Co_BackendSignup()
        {
            // Polls once per frame until the backend is ready, logging a warning on each frame it
            // waits.
            while (!Backend.isReady)
            {
                Feedback.Warning("Backend", "Backend not yet initialized, waiting with signup");
                yield return null;
            }

            Backend.Signup(OnSignup);
        }

        private void OnSignup(Norvatia.Backend.BackendClient.Response response)
        {
            Debug.Log("InitController.OnSignup");

            // Only status 200 counts as success, and even then the signed-up flag is checked on
            // its own.
            if (response.code == 200)
            {
                if (Debug.isDebugBuild)
                {
                    RaceAnywhere.Instance.UI.SetText("Init", "OnelinerInfo", "Signup OK!");
                }

                if(Backend.isSignedUp)
                {
                    Debug.Log("Client is signed up");
                }
                else
                {
                    Debug.LogError("Client is NOT signed up!");
                }
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    RaceAnywhere.Instance.UI.SetText("Init", "OnelinerInfo",
                                                     "ERROR: " + response.code + " " + response.www.error + "!\n" +
                                                     "URL: " + response.www.url);
                }

                Debug.LogError("Ping encountered an error! (Status " + response.code + ") " +  response.www.error);
            }

            // Reached on failure as well, so a failed signup still goes on to the challenge check.
            RaceAnywhere.Instance.challengeController.CheckForChallenge(ContinueWithChallenge, ContinueExecution);
        }

        private void ContinueWithChallenge(ChallengePostData challengePost)
        {
            Debug.Log("InitController.ContinueWithChallenge");
            // Stored as pending; MainMenuState opens it once its scene has loaded.
            RaceAnywhere.Instance.SetPendingChallenge(challengePost);
            ContinueExecution();
        }

        private void ContinueExecution()
        {
            if (isPresentationTimeOver)
            {
                SwitchToMainMenu();
            }
            // State didn't start yet, but loading is done, so just wait
            else
            {
                eventFromUpdate = true;
            }
        }


        /// <summary>
        /// The state reports completion through EventInTransitionFinished after starting the
        /// intro's out animation.
        /// </summary>
        private void SwitchToMainMenu()
        {
            teltaraBinderPanel.PlayOut("PanelIntro");

            EventInTransitionFinished(this);
        }
    }
}
