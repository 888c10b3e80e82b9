/*
 * Holds the game's single central controller: it builds and wires the UI, resource, audio,
 * Facebook, localization and gameplay controllers, keeps the current selections in a shared Cache,
 * and drives a state machine of IGameState objects. The Instance getter creates it on first use
 * from a prefab whose RaceAnywhereBehaviour runs its coroutines and mirrors the current state.
 * Init must run before Begin, which enters InitState; when that state's in-transition finishes the
 * machine moves to MainMenuState. Later calls such as StartRace, FinishRace and GotoMainMenu
 * build, Init and switch to new states, while Run forwards frame time scaled by timing.timeScale
 * to the current state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Norvatia;
using Happy.Feedback_;
using Happy.Facebook;
using Happy.Localization;

namespace SYNEVO
{
	public class RaceAnywhere
	{
        /// <summary>
        /// Per-session selections and pending Facebook and challenge data; the Set and Get methods
        /// below read and write these fields, and of them only the car and surface setters also
        /// persist their value to PlayerPrefs.
        /// </summary>
        [Serializable]
        public class Cache
        {
            public string selectedTrackId = string.Empty;
            public CarType selectedCarType;
            public SurfaceType selectedTrackType;
			public FacebookRequestData activeAppRequest;
            public ChallengePostData pendingChallenge;
            public ChallengeData selectedChallenge;
            public ChallengeUploadedData lastUploadedChallengeData;

            public string lastTrackUrl;
            public string lastImageUrl;
            public string lastImageId;

            public bool isBuildingTrack;
            public TrackData buildingTrackData;

            /// <summary>
            /// Starts as an empty dictionary with capacity 0 rather than null.
            /// </summary>
            public Dictionary<string, string> lastDeepLinkArgs = new Dictionary<string, string>(0);
        }

        public class Timing
        {
            /// <summary>
            /// Multiplier applied to every dTime passed through Run; 1 means real time, e.g. 0.5
            /// turns a 0.033 s frame into 0.0165 s of state time.
            /// </summary>
            public float timeScale = 1.0f;
        }

        /// <summary>
        /// Tracks whether the race and creator tutorials are completed, backed by two PlayerPrefs
        /// int keys.
        /// </summary>
        public class Tutorial
        {
            public Tutorial()
            {
                this.Init();
            }

            public bool raceDone { get; protected set; }
            public bool creatorDone { get; protected set; }

            /// <summary>
            /// A flag counts as done only when the stored int is exactly 1; a missing key or any
            /// other value leaves it false.
            /// </summary>
            private void Init()
            {
                raceDone = false;
                if (PlayerPrefs.HasKey("synevo.tutorial.race"))
                {
                    this.raceDone = PlayerPrefs.GetInt("synevo.tutorial.race") == 1;
                }
                creatorDone = false;
                if (PlayerPrefs.HasKey("synevo.tutorial.creator"))
                {
                    this.creatorDone = PlayerPrefs.GetInt("synevo.tutorial.creator") == 1;
                }
            }

            /// <summary>
            /// Each mutator writes PlayerPrefs first and then calls Init, so the properties are
            /// re-read from storage and always match what is saved.
            /// </summary>
            public void Reset()
            {
                PlayerPrefs.SetInt("synevo.tutorial.race", 0);
                PlayerPrefs.SetInt("synevo.tutorial.creator", 0);
                Init();
            }

            public void FinishedRace()
            {
                PlayerPrefs.SetInt("synevo.tutorial.race", 1);
                Init();
            }

            public void ResetCreator()
            {
                PlayerPrefs.SetInt("synevo.tutorial.creator", 0);
                Init();
            }

            public void FinishedCreator()
            {
                PlayerPrefs.SetInt("synevo.tutorial.creator", 1);
                Init();
            }

            //debug..
            public void SkipAll()
            {
                this.FinishedRace();
                this.FinishedCreator();
            }

        }


        public enum RuntimeQuality { Default = 0, Low = 1 }

        public Cache cache = new Cache();
        public Timing timing = new Timing();
        public Tutorial tutorial = new Tutorial();

        /// <summary>
        /// These panels are not shown when loading Race-Scenes AND created when loading Track-Scenes.
        /// </summary>
        private static readonly string[] PANELS_MENU_ONLY = { "StartScreen", "TrackSelect", "TrackBuilderPopupSource", "TrackBuilderDrawing", "TrackBuilderTrackType", "CarSelect"};
        /// <summary>
        /// These panels are shown when loading Race-Scenes and are not created when loading Track-Scenes
        /// </summary>
        private static readonly string[] PANELS_GAME_ONLY = { "InGame", "Results", "RaceStart" };


        public static RuntimeQuality runtimeQuality = RuntimeQuality.Default;

        public TrackBuilderBehaviour trackBuilderController; // temporary hack
        public AudioControllerProxy audioController;
        public TrackController trackController;
        public ChallengeController challengeController;
        public ChallengeUploadController challengeUploadController;
        public HighscoreController highscoreController;
        public RaceTutorialController raceTutorialController;

        private ILocalizationService localizationService;

        private ResourceManager mResourceManager;
        /// <summary>
        /// On first access looks for an existing ResourceManager in the scene and creates one only
        /// if none is found; the result is cached in mResourceManager.
        /// </summary>
        public ResourceManager resourceManager
        {
            get
            {
                if (mResourceManager == null)
                {
                    mResourceManager = UnityEngine.Object.FindObjectOfType<ResourceManager>();
                    if (mResourceManager == null) mResourceManager = ResourceManager.CreateInstance();
                }
                return mResourceManager;
            }
            protected set
            {
                mResourceManager = value;
            }
        }

        private RaceBehaviour mRaceController;

        public IGameState CurrentGameState { get; private set; }

        /// <summary>
        /// Searched in the scene lazily and cached; gives null while no RaceBehaviour exists, and
        /// after Cleanup sets it to null the next read searches again.
        /// </summary>
        public RaceBehaviour raceController
        {
            get
            {
                if (this.mRaceController == null) this.mRaceController = UnityEngine.Object.FindObjectOfType<RaceBehaviour>();
                return this.mRaceController;
            }
            protected set
            {
                this.mRaceController = value;
            }
        }

        private InitState initController;

        public MenuCameraBehaviour menuCam;
        private UIController uiController;
        public UIController UI
        {
            get
            {
                return this.uiController;
            }
        }

        public FacebookController facebookController
        { get; protected set; }

        private FacebookService facebookService;
        public FacebookService FB
        {
            get
            {
                return this.facebookService;
            }
        }

        /// <summary>
        /// The RaceAnywhereBehaviour given to InitInstance; LoadScene runs its coroutine on it and
        /// SwitchStateTo copies the current state into its _currentGameState.
        /// </summary>
        private RaceAnywhereBehaviour slaveObject;

        public RaceAnywhereBehaviour SlaveObject
        {
            get
            {
                return this.slaveObject;
            }
        }

        /// <summary>
        /// True when a force_pot file exists, when the device is the listed model, or otherwise
        /// only when the GPU has no non-power-of-two texture support at all; NPOTSupport.Restricted
        /// still gives false.
        /// </summary>
        public bool RequirePowerOfTwoTextures
        {
            get
            {
                // Force PoT textures for debugging, e.g. when you are developer on Android and alwas have SM-T211 or something.
                if (ResourceManager.FileExists("force_pot")) return true;

                switch (SystemInfo.deviceModel) {
                    case "samsung SM-T211": // Samsung Galaxy Tab 3.0, Android 4.2.2
                        return true;
                    default:
                        return (SystemInfo.npotSupport == NPOTSupport.None);
                }
            }
        }

        private static RaceAnywhere instance = null;
        /// <summary>
        /// On first access instantiates the Controller/RaController prefab from Resources and
        /// passes its RaceAnywhereBehaviour to InitInstance; later accesses return the cached
        /// object. Dispose clears the field, so the next access builds a fresh instance and prefab
        /// copy.
        /// </summary>
        public static RaceAnywhere Instance
        {
            get
            {
                if (RaceAnywhere.instance == null)
                {
                    RaceAnywhere.InitInstance(UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<RaceAnywhereBehaviour>("Controller/RaController")) as RaceAnywhereBehaviour);
                }
                return RaceAnywhere.instance;
            }
			protected set {
				if (value == RaceAnywhere.instance) return;
				RaceAnywhere.instance = value;
			}
        }

        /// <summary>
        /// Assigns the static instance before calling Init, so code reached from Init that reads
        /// RaceAnywhere.Instance gets this object instead of instantiating the prefab again.
        /// Calling it again replaces any existing instance.
        /// </summary>
        public static void InitInstance(RaceAnywhereBehaviour slaveObject)
        {
			RaceAnywhere.instance = new RaceAnywhere();
			RaceAnywhere.instance.slaveObject = slaveObject;
            RaceAnywhere.instance.Init();
        }


        // ### // Public API

        public void SetSelectedTrackId(string id)
        {
            Feedback.Log("RaceAnywhere", "Set selected track id: {0}.", id);
            this.cache.selectedTrackId = id;
        }

        public string GetSelectedTrackId()
        {
            return this.cache.selectedTrackId;
        }

        public void SetSelectedCarType(CarType type)
        {
            // Clamps to the PoloRWRC..Polo span of the enum: anything above Polo becomes Polo and
            // anything below PoloRWRC becomes PoloRWRC, and the clamped value is what gets cached
            // and saved under synevo.car.
            if (type > CarType.Polo)
            {
                type = CarType.Polo;
            }
            else if (type < CarType.PoloRWRC)
            {
                type = CarType.PoloRWRC;
            }

            this.cache.selectedCarType = type;
            PlayerPrefs.SetInt("synevo.car", (int)this.cache.selectedCarType);

            Debug.Log(String.Format("Set selected car type: {0}.", this.cache.selectedCarType));
        }

        public CarType GetSelectedCarType()
        {
            return this.cache.selectedCarType;
        }

        public void SetSelectedSurfaceType(SurfaceType type)
        {
            // Stored without any range check, both in the cache and as its int under
            // synevo.surface.
            this.cache.selectedTrackType = type;
            PlayerPrefs.SetInt("synevo.surface", (int)this.cache.selectedTrackType);

            Debug.Log(String.Format("Set selected surface type: {0} ( {1} ).", this.cache.selectedTrackType, (int)this.cache.selectedTrackType));
        }

        public SurfaceType GetSelectedSurfaceType()
        {
            return this.cache.selectedTrackType;
        }

		public void SetPendingChallenge(ChallengePostData challenge) {
            this.cache.pendingChallenge = challenge;
        }

		public ChallengePostData GetPendingChallenge() {
            return this.cache.pendingChallenge;
        }

        public void SetSelectedChallenge(ChallengeData challenge)
        {
            this.cache.selectedChallenge = challenge;
        }

        public ChallengeData GetSelectedChallenge()
        {
            return this.cache.selectedChallenge;
        }

        public void SetLastUploadedChallengeData(ChallengeUploadedData data)
        {
            this.cache.lastUploadedChallengeData = data;
        }

        public ChallengeUploadedData GetLastUploadedChallengeData()
        {
            return this.cache.lastUploadedChallengeData;
        }

		public bool HasActiveAppRequest {
			get {
				return this.cache.activeAppRequest != null;
			}
		}
        
        public void SetActiveAppRequest(FacebookRequestData request)
        {
            this.cache.activeAppRequest = request;
        }

        /// <summary>
        /// Asks the Facebook service to delete the cached request. On success the cache is cleared
        /// even when the returned request differs from the cached one, which is only logged; on
        /// failure the cache keeps the request and errorCb gets the error text. Either callback may
        /// be null.
        /// </summary>
        public void DeleteActiveAppRequest(Action successCb = null, Action<String> errorCb = null)
        {
            this.FB.DeleteAppRequest(Instance.cache.activeAppRequest, (req) => {
                if (req != Instance.cache.activeAppRequest)
                {
                    Feedback.Warning("ChallengeAccept", "Deleted FB request, but it's not the one that is currently in the cache");
                }
                Instance.cache.activeAppRequest = null;
                if (successCb != null) successCb();
            }, (req, error) => {
                Feedback.Error("ChallengeAccept", "Failed to delete FB AppRequest: " + req.Id);
                if (errorCb != null) errorCb(error);
            });
        }

        public FacebookRequestData GetActiveAppRequest()
        {
            return this.cache.activeAppRequest;
        }

		public bool HasAcceptedUploadEULA {
			get {
				// Defaults to 0, so this is false until the setter has run once; the setter writes
				// 1 regardless of the assigned value.
				return PlayerPrefs.GetInt("HasAcceptedUploadEULA", 0) == 1; 
			}
			set {
				PlayerPrefs.SetInt("HasAcceptedUploadEULA", 1);
			}
		}
        

        // ### // States

        public void Init()
        {
            Debug.Log("RaceAnywhere.Init()");

            Application.targetFrameRate = 30;
            

            // lower thread to improve image loading while baking track
            Application.backgroundLoadingPriority = ThreadPriority.Low;

            this.SetSelectedCarType(CarType.PoloRWRC);
            Debug.LogWarning("RaceAnywhere overrides the currently selected car to " + SurfaceType.None.ToString());
            this.SetSelectedSurfaceType(SurfaceType.None);


            // Reuses a UIController already in the scene, otherwise instantiates the UI/RaCanvas
            // resource; its Init is called only if one of the two lookups produced a controller.
            if (this.uiController == null)
            {
                this.uiController = UnityEngine.Object.FindObjectOfType<UIController>();
                if (this.uiController == null)
                {
                    this.uiController = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UIController>("UI/RaCanvas")) as UIController;
					if (this.uiController == null)
					{
						Debug.LogError("Couldn't load UIController resource!");
					}
                }
				if (this.uiController != null)
				{
                	this.uiController.Init();
				}
            }

            ResourceManager.CreateInstance();
            ResourceManager.BuildIndex( Application.persistentDataPath );


            this.audioController = new AudioControllerProxy();
            this.audioController.Init();

            this.trackController = new TrackController();
            this.challengeController = new ChallengeController();
            this.challengeUploadController = new ChallengeUploadController();
            this.highscoreController = new HighscoreController();
            this.raceTutorialController = new RaceTutorialController();

            // The FacebookController constructor hands back the FacebookService through the out
            // parameter, and that is what the FB property returns.
            this.facebookController = new FacebookController(out facebookService);

            this.initController = new InitState(this.facebookController);

            // All controllers are constructed before any of their Init methods runs.
            this.trackController.Init();
            this.challengeController.Init();
            this.challengeUploadController.Init();
            this.highscoreController.Init();
            this.raceTutorialController.Init();



            // OnStateInTransitionFinished is what advances from InitState to MainMenuState once
            // this state's entry transition ends; the handler detaches itself when it fires.
            this.initController.EventInTransitionFinished -= this.OnStateInTransitionFinished;
            this.initController.EventInTransitionFinished += this.OnStateInTransitionFinished;

            this.initController.Init();

            this.InitLanguage();
        }

        private void InitLanguage()
        {
            this.localizationService = LocalizationService.Instance;
            // The language is assigned before the handler is attached, so any change event raised
            // by this assignment is not handled by OnLanguageChanged.
            this.localizationService.Language = LoadLanguageFromPlayerPrefs();
            this.localizationService.EventLanguageChanged -= this.OnLanguageChanged;
            this.localizationService.EventLanguageChanged += this.OnLanguageChanged;
        }

        /// <summary>
        /// Starts the UI and audio, then enters initController; needs Init to have run, since
        /// uiController is used without a null check.
        /// </summary>
        public void Begin()
        {            
            Debug.Log("RaceAnywhere.Begin()");

            this.uiController.Begin();

            if (this.audioController != null)
                this.audioController.Begin();

            this.SwitchStateTo(this.initController);
        }

        public void Run( float dTime )
        {
            // Does nothing while no state is active.
            if (this.CurrentGameState != null)
                this.CurrentGameState.Run( dTime * this.timing.timeScale );
        }

        /// <summary>
        /// Shuts audio down, then lets the current state finish and call callback, or calls
        /// callback at once when there is no state. The language handler is detached right after
        /// Finish returns, not from inside the callback.
        /// </summary>
        public void Finish( Action callback )
        {
            Debug.Log( String.Format("RaceAnywhere.Finish( {0} )", callback) );
            this.audioController.Finish(null);


            if (this.CurrentGameState != null)
                this.CurrentGameState.Finish(callback);
            else
                if (callback != null)
                    callback();

            this.localizationService.EventLanguageChanged -= this.OnLanguageChanged;
        }

        /// <summary>
        /// Drops the references to the current state, track builder and race controller without
        /// calling Finish on the state, then reports true through callback.
        /// </summary>
        public void Cleanup( Action<Boolean> callback )
        {
            if (this.CurrentGameState != null)
                this.CurrentGameState = null;

            if (this.trackBuilderController != null)
                this.trackBuilderController = null;

            if (this.raceController != null)
                this.raceController = null;

            if (callback != null)
                callback( true );
        }

        /// <summary>
        /// Reports success before clearing the static instance, so the callback can still reach
        /// RaceAnywhere.Instance; the next access after that creates a new instance.
        /// </summary>
        public void Dispose( Action<Boolean> callback )
        {
            if ( callback != null )
                callback( true );

            RaceAnywhere.instance = null;
        }



        // ### // Level

        public void LoadScene( String sceneName, Action callback )
        {
            this.InternalPrepareLoading(sceneName);

			Debug.Log( String.Format( "RA- Loading scene {0}", sceneName ) );
            this.slaveObject.StartCoroutine(this.Co_LoadScene(sceneName, callback));
        }

        /// <summary>
        /// A level loads at the end of the frame, so the callback waits for the new scene.
        /// </summary>
        private System.Collections.IEnumerator Co_LoadScene( String sceneName, Action callback )
        {
			yield return Application.LoadLevelAsync( sceneName );

            this.InternalPostLoading(sceneName);

            if (callback != null)
                callback();
        }

        public void LoadSceneWithLoadingscreen( String sceneName, Action callback )
        {
            // Passes InternalPrepareLoading to the loading screen as its preparation step, so
            // panels are set up the same way as in LoadScene.
            Loadingscreen.Instance.LoadScene(sceneName, this.InternalPrepareLoading, callback);
        }

        /// <summary>
        /// Picks the panel set by scene name: exactly MainMenu gets menu panels, while any other
        /// name containing Race (case-sensitive) gets race panels, e.g. RaceTutorial also contains
        /// Tutorial and resets the creator tutorial flag. Names matching neither only log an error,
        /// after the panel stack has already been cleared.
        /// </summary>
        private void InternalPrepareLoading( String sceneName )
        {
            this.UI.ClearActivePanelStack();

            if (sceneName == "MainMenu")
            {
                RemovePanels( PANELS_GAME_ONLY );
                PreloadPanels( PANELS_MENU_ONLY );
                // preload dialogs..
                RaceAnywhere.Instance.UI.GetPanel("OptionsMenuPopup", false).PreloadHideImmediately();
                // refetch start screen, to trigger update animation
                RaceAnywhere.Instance.UI.GetPanel("StartScreen");
                RaceAnywhere.Instance.UI.GetPanel("Options");

                // Going back to the menu clears the track selection.
                RaceAnywhere.Instance.SetSelectedTrackId(string.Empty);
            }
            else if (sceneName.Contains("Race"))
            {
                RemovePanels(PANELS_MENU_ONLY);
                PreloadPanels(PANELS_GAME_ONLY);
                if (sceneName.Contains("Tutorial"))
                {
                    tutorial.ResetCreator();
                }
            }
            else
            {
                Debug.LogError("Scene Loading not correctly implemented.");
            }
        }

        void PreloadPanels(string[] panels)
        {
            for (int i = 0; i < panels.Length; i += 1)
            {
                RaceAnywhere.Instance.UI.GetPanel(panels[i], false).PreloadHideImmediately();
            }
        }

        void RemovePanels(string[] panels)
        {
            for (int i = 0; i < panels.Length; i += 1)
            {
                RaceAnywhere.Instance.UI.RemovePanel(panels[i]);
            }
        }

        private void InternalPostLoading( String scenename )
        {
        }



        // ### //// Internal


        public void Quit()
        {
            Debug.Log("RA- Quitting app ..");
            Application.Quit();
        }

        /// <summary>
        /// From the main menu or track builder the race starts only after the active car's Race
        /// animation raises EventRaceAnimationFinsihed; from any other state, including none, it
        /// switches to a new RaceState at once.
        /// </summary>
        public void StartRace()
        {
            if ((this.CurrentGameState is MainMenuState) || (this.CurrentGameState is TrackBuilderState))
            {
                SelectableCarBehaviour car = CarSelectorController.Instance.ActiveCar;
                car.EventRaceAnimationFinsihed += this.OnRaceAnimationFinsihed;
                car.animator.Play("Race");
                CarSelectorController.Instance.PlayCarOutSound();
            }
            else
            {
                this.ChangeToRaceState();
            }
        }

        /// <summary>
        /// Only allowed from MainMenuState; from any other state nothing changes and an error is
        /// logged.
        /// </summary>
        public void StartTrackBuilder()
        {
            if (this.CurrentGameState is MainMenuState) {
                TrackBuilderState state = new TrackBuilderState();
                this.SwitchStateTo(state);
            } else {
                Debug.LogError("Skipped: Expecting MainMenuState is active.");
            }
        }



		/// <summary>
		/// Unsubscribes first, so each StartRace call leads to one state change even if the car
		/// raises the event again.
		/// </summary>
		private void OnRaceAnimationFinsihed(SelectableCarBehaviour car) {
            car.EventRaceAnimationFinsihed-=this.OnRaceAnimationFinsihed;
            this.ChangeToRaceState();
        }

        /// <summary>
        /// Each transition below builds a fresh state, calls its Init, and only then switches to
        /// it.
        /// </summary>
        private void ChangeToRaceState()
        {
            RaceState controller = new RaceState();
            controller.Init();
            this.SwitchStateTo(controller);
        }

        public void FinishRace()
        {
            RaceResultState resultController = new RaceResultState();
            resultController.Init();
            this.SwitchStateTo(resultController);
        }

        public void GotoMainMenu()
        {
            MainMenuState controller = new MainMenuState();
            controller.Init();
            this.SwitchStateTo(controller);
        }

        public void GotoChallengeAccept()
        {
            ChallengeAcceptState controller = new ChallengeAcceptState();
            controller.Init();
            this.SwitchStateTo(controller);
        }

        /// <summary>
        /// Only an InitState finishing its entry transition leads anywhere: it is replaced by a
        /// new, initialised MainMenuState.
        /// </summary>
        private void OnStateInTransitionFinished(IGameState enteredState)
        {
            enteredState.EventInTransitionFinished -= this.OnStateInTransitionFinished;

            if (enteredState is InitState)
            {
                Boolean reloaded = true;
                if (reloaded)
                {
                    MainMenuState controller = new MainMenuState();
                    controller.Init();
                    this.SwitchStateTo(controller);
                }
            }
        }

        /// <summary>
        /// Refuses any switch from or to a UIController. With an active state, that state's Finish
        /// runs first, and the target becomes current and begins only inside the completion
        /// callback, so CurrentGameState still names the old state until then. Both
        /// CurrentGameState and slaveObject._currentGameState are set before Begin, which receives
        /// the previous state.
        /// </summary>
        void SwitchStateTo(IGameState targetState)
        {
           if (CurrentGameState is UIController || targetState is UIController)
           {
                Feedback.Error("RaceAnywhere", "You're not allowed to switch from or to UIController, because it is no state controller!");
                return;
           }

            var previousState = CurrentGameState;
            Feedback.Info("RaceAnywhere", "Switching states from {0} to {1}", GameStateName(previousState), GameStateName(targetState));
            
            if (this.CurrentGameState != null)
            {
				CurrentGameState.Finish(() => {
                    // gamestate callback called
                    if (targetState != null)
                    {
                        slaveObject._currentGameState = targetState;
                        CurrentGameState = targetState;
                        targetState.Begin(previousState);
                    }
                    else
                    {
                        slaveObject._currentGameState = null;
                    }
                });
            }
            else
            {
                // the new state can start before the old is finished, if there is no old
                if (targetState != null)
                {
                    CurrentGameState = targetState;
                    slaveObject._currentGameState = targetState;
                    targetState.Begin(previousState);
                }
            }
        }

        /// <summary>
        /// Builds a log label from ToString by removing every Controller and SYNEVO. substring,
        /// e.g. a name like SYNEVO.RaceStateController gives RaceState; a null state gives null.
        /// </summary>
        string GameStateName(IGameState state)
        {
            if (state == null) return "null";
            string s = state.ToString();
            s = s.Replace("Controller", string.Empty);
            s = s.Replace("SYNEVO.", string.Empty);
            return s;
        }


        //// handle settings

        private void OnLanguageChanged()
        {
            this.SaveLanguageToPlayerPrefs();
        }

        private void SaveLanguageToPlayerPrefs()
        {
            PlayerPrefs.SetInt("synevo.options.language", (int)LocalizationService.Instance.Language);
        }

        /// <summary>
        /// The language is stored as the int value of the SystemLanguage enum and cast back here;
        /// with no saved key the device language is used.
        /// </summary>
        private SystemLanguage LoadLanguageFromPlayerPrefs()
        {
            if (PlayerPrefs.HasKey("synevo.options.language"))
            {
                return (SystemLanguage)PlayerPrefs.GetInt("synevo.options.language");
            }
            else
            {
                return Application.systemLanguage;
            }
        }

		/// <summary>
		/// Uses Destroy during play and DestroyImmediate otherwise, because Unity does not allow
		/// Destroy in edit mode.
		/// </summary>
		public static void Destroy(UnityEngine.Object obj) {
			if (Application.isPlaying) {
				UnityEngine.Object.Destroy(obj);
			} else {
				UnityEngine.Object.DestroyImmediate(obj);
			}
		}

        /// <summary>
        /// Unloads assets that are no longer referenced, then forces a managed garbage collection.
        /// </summary>
        public static void CleanupAssets() {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Removes each tutorial text and popup panel from the UI by name.
        /// </summary>
        public void RemoveTutorialPopups() {
            this.UI.RemovePanel("BoostTutorialTexts");
            this.UI.RemovePanel("DriftTutorialTexts");
            this.UI.RemovePanel("RaceTutorialTexts");
            this.UI.RemovePanel("TutorialPopup");
            this.UI.RemovePanel("TutorialTexts");
        }

        public const String JSON_EXT = ".json";
        public const String PNG_EXT = ".png";
		public const String JPG_EXT = ".jpg";

        public const String CLIENTKEY_KEY = "X-Client-Key";
        public const String CLIENTKEY_VALUE = "YOUR_CLIENT_KEY";
	}
}
