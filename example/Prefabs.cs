// The host's part (continued): the prefabs the code loads from Resources, each built with what the code looks up in it.
using System;
using Norvatia;
using SYNEVO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public sealed partial class Game
    {
        /// <summary>
        /// Point and StartPoint use the same builder, so both get the same image, Animator and
        /// disabled fade.
        /// </summary>
        static void RegisterPrefabs()
        {
            // the prefabs that hold nothing beyond the type the code loads
            foreach (string path in new[] { "Controller/RaController", "UI/RaCanvas", "AudioPlayer", "AudioListener", "AudioController",
                "Effects/SpeedTrail", "Track/StartFinish", "Track/DriftPoint", "Track/SpeedArea", "Track/MegaShape" })
                EngineHost.RegisterPrefab(path, null);
            EngineHost.RegisterPrefab("UI/EventSystem", go => go.AddComponent<EventSystem>());
            EngineHost.RegisterPrefab("MusicPlayer", go => go.AddComponent<AudioSource>());
            EngineHost.RegisterPrefab("DynamicRaceCamera", go => go.AddComponent<Camera>());
            EngineHost.RegisterPrefab("Track/MegaLoft", go => { go.AddComponent<MeshFilter>(); go.AddComponent<Animator>(); });
            // Point and StartPoint share one builder, so both get the same image, Animator and
            // disabled fade.
            EngineHost.RegisterPrefab("Track/Point", TrackPoint);
            EngineHost.RegisterPrefab("Track/StartPoint", TrackPoint);
            EngineHost.RegisterPrefab("Track/MegaCross", go =>
            {
                // the track's cross section: a line across, lofted along the drawn path
                MegaSpline section = go.AddComponent<MegaShape>().splines[0];
                // These are two knots 2 units apart on x, centred on the origin. Each knot's in
                // and out handles sit on its own point.
                section.knots.Add(new MegaKnot { p = new Vector3(-1f, 0f, 0f), invec = new Vector3(-1f, 0f, 0f), outvec = new Vector3(-1f, 0f, 0f) });
                section.knots.Add(new MegaKnot { p = new Vector3(1f, 0f, 0f), invec = new Vector3(1f, 0f, 0f), outvec = new Vector3(1f, 0f, 0f) });
            });
            // This makes six prefabs, with the prefix before the car name, e.g.
            // Car/GhostPoloGTIBehaviour beside Car/PoloGTIBehaviour.
            foreach (string car in new[] { "Polo", "PoloGTI", "PoloR" })
                foreach (string ghost in new[] { "", "Ghost" })
                    EngineHost.RegisterPrefab("Car/" + ghost + car + "Behaviour", go =>
                    {
                        go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
                        go.AddComponent<Rigidbody>();
                        go.AddComponent<CarBehaviour>().carModel = Child(go, "Model").transform;
                    });
            // This makes nine prefabs named Effects/PFX plus the effect, e.g. Effects/PFXDriftMud.
            foreach (string effect in new[] { "DriveTarmac", "DriftTarmac", "DriveGravel", "DriftGravel", "DriveMud", "DriftMud", "DriveSnow", "DriftSnow", "DriftBoost" })
                EngineHost.RegisterPrefab("Effects/PFX" + effect, go =>
                {
                    // There are no slots; the only particle system is the Particles child added
                    // next.
                    go.AddComponent<ParticleEmissionAdapter>().particleSystemSlots = new ParticleEmissionAdapter.ParticleSystemSlot[0];
                    Child(go, "Particles", typeof(ParticleSystem));
                });
            RegisterPanels();
        }

        static void RegisterPanels()
        {
            // the options button stays over the other panels, out of their stack
            Panel<UIPanel>("Options", p => p.ignoreInActiveStack = true);
            foreach (string name in new[] { "Intro", "CarSelect", "InGame", "TrackBuilderPopupSource", "TrackBuilderDrawing",
                "TutorialTexts", "RaceTutorialTexts", "DriftTutorialTexts", "BoostTutorialTexts" })
                Panel<UIPanel>(name, null);
            Panel<UIPanel>("Init", p => View<Text>(p, "OnelinerInfo"));
            Panel<UIPanel_StartScreen>("StartScreen", p =>
            {
                View<Text>(p, "TXT_Quit");
                // the login, invite and dev buttons sit in a group, so showing the panel leaves them as the panel set them
                Transform buttons = Child(p.gameObject, "Buttons", typeof(RectTransform)).transform;
                // SetParent with false keeps the view's local position and scale rather than its
                // world ones.
                View<Button>(p, "BTN_FacebookLogin").transform.SetParent(buttons, false);
                View<Button>(p, "BTN_FacebookInvite").transform.SetParent(buttons, false);
                p.devRect = View<RectTransform>(p, "DevButtons");
                p.devRect.SetParent(buttons, false);
                View<Text>(p, "TXT_BeSwitch");
                p.playTutorialTemplate = Template(PopupType.YesNo, "ui_track_tutorial_label", "");
            });
            Panel<UITrackSelectionPanel>("TrackSelect", p =>
            {
                // The Next button is built as an Animator view, so it also lands in the panel's
                // animators. Only its GameObject is kept.
                p._nextBtn = View<Animator>(p, "BTN_Next").gameObject;
                p._nextBtnText = View<Text>(p, "TXT_Next").gameObject;
                p._builderBtn = View<Button>(p, "BTN_Builder").gameObject;
                p._challengeAcceptBtn = View<Button>(p, "BTN_ChallengeAccept").gameObject;
                p._contentObject = View<RectTransform>(p, "Content");
                // the row starts a screen's width left of the view, so its five buttons lie inside the recycling bounds
                p._contentObject.localPosition = new Vector3(-1280f, 0f, 0f);
                p._scrollRect = View<ScrollRect>(p, "Scroll");
                // This eases from 0 to 1 over one unit of time.
                p._deleteFillUpAnim = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
                // Both prefabs loaded here are registered just below, within this same method.
                p._buttonPrefab = Resources.Load<UITrackButton>("UI/TrackButton").gameObject;
                p._predefinedTrackThumbnailsPrefab = Resources.Load<PredefinedTracksThumbnails>("UI/PredefinedTracksThumbnails").gameObject;
                p._mustDriveBeforeChallengePopup = Template(PopupType.Confirmation, "ui_genericerror_title", "ui_mustdrive_desc");
                p._fbNotLoggedInPopup = Template(PopupType.Confirmation, "ui_genericerror_title", "ui_fbnotloggedin_desc");
            });
            EngineHost.RegisterPrefab("UI/TrackButton", go =>
            {
                go.AddComponent<RectTransform>();
                go.AddComponent<Animator>();
                UITrackButton b = go.AddComponent<UITrackButton>();
                b._trackBuilderElements = Child(go, "TrackBuilderElements");
                b._trackRegularElements = Child(go, "TrackRegularElements");
                b._trackThumbnailImage = Child(go, "ThumbnailImage").AddComponent<Image>();
                b._trackThumbnailRawImage = Child(go, "ThumbnailRawImage").AddComponent<RawImage>();
                b._trackThumbnailPath = Child(go, "ThumbnailPath").AddComponent<Image>();
                b._trackThumbnailRawPath = Child(go, "ThumbnailRawPath").AddComponent<RawImage>();
                b._trackTypeOverlay = Child(go, "TypeOverlay").AddComponent<Image>();
                b._challengeIcon = Child(go, "ChallengeIcon").AddComponent<Image>();
                b._challengePic = Child(go, "ChallengePic").AddComponent<Image>();
                b._textHeader = Child(go, "TextHeader").AddComponent<Text>();
                b._textTime = Child(go, "TextTime").AddComponent<Text>();
                b._textDescription = Child(go, "TextDescription").AddComponent<Text>();
                b._textDescription.gameObject.AddComponent<Happy.Localization.LocalizedText>();
                // This runs after every Image is added, so each one, the button's children
                // included, gets a blank sprite. An Image added later would keep none.
                foreach (Image image in go.GetComponentsInChildren<Image>()) image.sprite = Blank();
                // This is one Blank() call, so all five fields share the same sprite.
                b._overlayTarmac = b._overlayGravel = b._overlayMud = b._overlaySnow = b._thumbnailLoading = Blank();
            });
            EngineHost.RegisterPrefab("UI/PredefinedTracksThumbnails", go =>
            {
                PredefinedTracksThumbnails t = go.AddComponent<PredefinedTracksThumbnails>();
                t.Images = new[] { Blank(), Blank() };
                t.Paths = new[] { Blank(), Blank() };
            });
            Panel<UIPanel_TrackBuilderTrackType>("TrackBuilderTrackType", p => p._continueButtonAnimator = View<Animator>(p, "BTN_Continue"));
            Panel<UIPanel_OptionsMenu>("OptionsMenuPopup", p =>
            {
                p._ingameGrp = View<RectTransform>(p, "IngameGroup").gameObject;
                p._mainMenuGrp = View<RectTransform>(p, "MainMenuGroup").gameObject;
                View<Slider>(p, "SliderMusic");
                View<Slider>(p, "SliderSound");
                // OptionsMenuPopup goes through PopupViews, so it gets the same Content texts and
                // groups as the other popups.
                PopupViews(p.gameObject.AddComponent<OptionsMenuPopup>());
            });
            Panel<UIResultsPanel>("Results", p =>
            {
                foreach (string text in new[] { "TXT_WinnerTimeValue", "TXT_LoserTimeValue", "TXT_MainMenu" }) View<Text>(p, text);
                // Only the two labels get LocalizedText; the value texts and the main-menu text do
                // not.
                foreach (string text in new[] { "TXT_WinnerTimeLabel", "TXT_LoserTimeLabel" })
                    View<Text>(p, text).gameObject.AddComponent<Happy.Localization.LocalizedText>();
                View<Image>(p, "IMG_WinnerPic");
                View<Image>(p, "IMG_LoserPic");
                View<Button>(p, "BTN_FacebookChallenge");
                View<Button>(p, "BTN_FacebookShare");
                // This is an Animator view, so it follows the panel's own Animator in animators.
                View<Animator>(p, "Results");
                p.eulaPopupTemplate = Template(PopupType.YesNo, "ui_eula_title", "ui_eula_desc");
            });
            Panel<UIPanel_RaceStart>("RaceStart", p =>
            {
                // TXT_Countdown is a Text, so animators[0] below is still the panel's own Animator
                // added in Panel.
                View<Text>(p, "TXT_Countdown");
                // the countdown's controller: its one state is the countdown, which the panel's show plays
                EngineHost.SetAnimatorStates(p.animators[0], "RaceStart");
            });
            foreach (string name in new[] { "GenericPopup", "GenericPopupScrolling", "TutorialPopup", "TallPopup" })
                Panel<UIPanel_Popup>(name, p => PopupViews(p.gameObject.AddComponent<Popup>()));
            Panel<UIPanel_Popup>("TextInputPopup", p =>
            {
                InputPopup popup = p.gameObject.AddComponent<InputPopup>();
                PopupViews(popup);
                // The input field and placeholder are added after the shared popup views.
                popup._inputField = View<InputField>(p, "InputField");
                popup._placeHolderText = View<Text>(p, "Placeholder");
            });
            foreach (string name in new[] { "Loading", "GenericPopupLoading", "GenericPopupProgress" })
                Panel<UIPanel_LoadingPopup>(name, p => View<Slider>(p, "LoadingBar"));
            Panel<UIPanel_ChallengeAccept>("ChallengeAccept", p =>
            {
                foreach (string image in new[] { "IMG_ChallengerPic", "TrackThumbnailImage", "TrackThumbnailPath" }) View<Image>(p, image);
                foreach (string text in new[] { "TXT_Username", "TextTime", "TextTrackName" }) View<Text>(p, text);
                // Only the car name is localized on this panel.
                View<Text>(p, "TXT_CarName").gameObject.AddComponent<Happy.Localization.LocalizedText>();
                View<Slider>(p, "LoadingBar");
                // the race button sits in a group, so showing the panel leaves it as the state set it
                View<Button>(p, "BTN_Race").transform.SetParent(Child(p.gameObject, "Buttons", typeof(RectTransform)).transform, false);
                View<Animator>(p, "TrackRegularElements");
                p.connectionLossPopup = Template(PopupType.YesNo, "ui_genericerror_title", "ui_connectionloss_desc");
                p.errorPopup = Template(PopupType.Confirmation, "ui_genericerror_title", "ui_challengeerror_desc");
            });
        }

        /// <summary>A marker of the drawn track: its image, its Animator and the fade that starts once the marker is behind.</summary>
        static void TrackPoint(GameObject go)
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Animator>();
            AlphaFadeOut fade = go.AddComponent<AlphaFadeOut>();
            // Alpha runs from 1 at time 0 to 0 at time 1.
            fade._fadeOutCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            // The Image is created here and is the only graphic that fades.
            fade._graphicsToFadeOut = new Graphic[] { go.AddComponent<Image>() };
            // The fade is disabled so it waits until something enables it.
            fade.enabled = false;
        }

        /// <summary>The panel prefab UI/Panel&lt;name&gt;: its panel script and the Animator that plays its In and Out.</summary>
        static void Panel<T>(string name, Action<T> views) where T : UIPanel
        {
            // The prefab path is UI/Panel plus the name, e.g. UI/PanelResults.
            EngineHost.RegisterPrefab("UI/Panel" + name, go =>
            {
                go.AddComponent<RectTransform>();
                T panel = go.AddComponent<T>();
                // This is added before views runs, so the panel's own Animator is always
                // animators[0].
                panel.animators.Add(go.AddComponent<Animator>());
                // With null views, the panel gets only its RectTransform, script and Animator.
                if (views != null) views(panel);
            });
        }

        /// <summary>A named element of the panel, listed where the panel looks it up by name.</summary>
        static T View<T>(UIPanel panel, string name) where T : Component
        {
            T view = Child(panel.gameObject, name, typeof(RectTransform)).AddComponent<T>();
            if (view is Image) (view as Image).sprite = Blank();
            // These checks are not exclusive: an Image lands in graphics and a Button in
            // selectables, each by its base type.
            if (view is Graphic) panel.graphics.Add(view as Graphic);
            if (view is Selectable) panel.selectables.Add(view as Selectable);
            if (view is Animator) panel.animators.Add(view as Animator);
            return view;
        }

        /// <summary>Art is not built: a blank placeholder sprite stands for it.</summary>
        static Sprite Blank()
        {
            // Every call makes a new 4x4 texture and sprite, with the pivot at the centre.
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        }

        /// <summary>The texts and button groups of a popup, as its inspector references them, in its content.</summary>
        static void PopupViews(Popup popup)
        {
            GameObject content = Child(popup.gameObject, "Content", typeof(RectTransform));
            // Child names drop the leading underscore, so _messageTxt lives on the child
            // messageTxt.
            foreach (string text in new[] { "_messageTxt", "_titleTxt", "_confirmBtnTxt", "_okBtnTxt", "_cancelBtnTxt" })
                Set(popup, text, Child(content, text.Substring(1), typeof(RectTransform)).AddComponent<Text>());
            // These strings are the Popup's field names as spelled; renaming a field there needs
            // the same change here.
            Set(popup, "_yesNoGrp", Child(content, "YesNoGroup", typeof(RectTransform)));
            Set(popup, "_cofirmGrp", Child(content, "ConfirmGroup", typeof(RectTransform)));
        }
    }
}
