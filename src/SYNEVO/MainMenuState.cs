/*
 * Main menu state: Begin clears leftovers from earlier states and looks for a pending challenge if
 * none is stored. It then loads the MainMenu scene in a way chosen by the previous state.
 * OnSceneLoaded clears race panels, reports the in-transition, applies the selected surface
 * background and shows the start screen. When a challenge is pending, it goes straight to
 * accepting it.
 */
using System;
using Happy.Feedback_;
using Happy.Utils;
using UnityEngine;

namespace SYNEVO
{
    public class MainMenuState : IGameState
    {
        public event Action<IGameState>     EventInTransitionFinished   = x => { };
        public event Action<IGameState>     EventOutTransitionFinished  = x => { };
        public event Action<IGameState>     EventRunFinished            = x => { };

        private const String PanelName = "StartScreen";
        // switcher methods
        public MainMenuState()
        {
        }

        public void GotoScene(String sceneName)
        {
            RaceAnywhere.Instance.LoadScene( sceneName, null );
        }

        public void Quit()
        {
            RaceAnywhere.Instance.Quit();
        }

        #region GameState

        public void Init()
        {

        }

        public void Begin(IGameState previousState)
        {
            Debug.Log("MainMenuState.Begin");
            RaceAnywhere.Instance.RemoveTutorialPopups();
            RaceAnywhere.CleanupAssets();

            // Any challenge selected before is cleared on each visit.
            RaceAnywhere.Instance.SetSelectedChallenge(null);

            // Only looks for a challenge when none is pending, so a stored one is not replaced;
            // finding none does nothing.
            if (RaceAnywhere.Instance.GetPendingChallenge() == null)
            {
                RaceAnywhere.Instance.challengeController.CheckForChallenge(challengePost =>
                {
                    Feedback.Log("MainMenu", "Found pending challenge");
                    RaceAnywhere.Instance.SetPendingChallenge(challengePost);
                },
                () =>
                {
                });
            }

            // Coming from the track builder, no scene is loaded, so OnSceneLoaded does not run and
            // the in-transition is not reported here. After a race or its results a loading screen
            // is shown, and from any other state a plain load is used.
            if (previousState is TrackBuilderState)
            {
            }
            else if(previousState is RaceState || previousState is RaceResultState)
            {
                RaceAnywhere.Instance.LoadSceneWithLoadingscreen("MainMenu", OnSceneLoaded);
            }
            else
            {
                RaceAnywhere.Instance.LoadScene("MainMenu", OnSceneLoaded);
            }
        }

        private void OnSceneLoaded()
        {
            RaceAnywhere.CleanupAssets();

            RaceAnywhere.Instance.RemoveTutorialPopups();
            RaceAnywhere.Instance.UI.RemovePanel("Results");
            RaceAnywhere.Instance.UI.RemovePanel("InGame");

            // The in-transition is reported before the start screen is shown.
            EventInTransitionFinished(this);

            LoadSurfaceType();
            RaceAnywhere.Instance.UI.GetPanel(PanelName, true, true);

            // The pending challenge is read only here, after the scene is up, whether it was
            // stored by InitState or by the check in Begin.
            if (RaceAnywhere.Instance.GetPendingChallenge() != null)
            {
                RaceAnywhere.Instance.GotoChallengeAccept();
            }
        }

        // -- LoadSurfaceType
        private void LoadSurfaceType()
        {
            // Does nothing when no background selector exists.
            if (Norvatia.SingletonMonoBehaviour<BackgroundSelectorController>.Instance != null)
            {
                Norvatia.SingletonMonoBehaviour<BackgroundSelectorController>.Instance.onBackgroundChange(RaceAnywhere.Instance.GetSelectedSurfaceType());
            }
        }



        public void Run(Single dTime)
        {
        }

        public void Finish(Action callback)
        {
            Cleanup(b =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Calls the callback before reporting the out-transition.
        /// </summary>
        public void Cleanup(Action<Boolean> callback)
        {
            RaceAnywhere.Instance.UI.RemovePanel(PanelName);

            if (callback != null)
            {
                callback(true);
            }

            EventOutTransitionFinished(this);
        }

        public void Dispose(Action<Boolean> callback)
        {
        }
        #endregion
    }
}
