/*
 * Runs the menu's panels, popups and buttons in the running game and checks the results: panel
 * visibility, texts, animator states, PlayerPrefs keys, and what EngineHost records, such as
 * opened URLs, the quit request and loaded levels. Tests boot to the main menu. Some save custom
 * tracks and restart, so the tracks load as they would from an earlier run. Helpers at the top
 * reach the UI controller, read a popup's texts, open the track list through the start screen and
 * name a track button's animator state. Waits go through Until and Frames, because panels show,
 * hide and load over several frames.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Happy.Localization;
using SYNEVO;
using SYNEVO.Controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A6–A10, A15–A17, A19, A20, A24–A29 and the tutorial races (A7, B26): the menu's panels, popups and
/// buttons in the running game.</summary>
public class MenuTests : GameTest
{
    static UIController UI { get { return RaceAnywhere.Instance.UI; } }

    /// <summary>
    /// Finds a text directly under the popup's Content child.
    /// </summary>
    static Text TextOf(Popup popup, string name) { return popup.transform.Find("Content/" + name).GetComponent<Text>(); }

    /// <summary>The track list's buttons, in the order they were laid out, once the start screen opened the list.</summary>
    static UITrackButton[] TrackButtons()
    {
        // The race tutorial is marked finished before opening the list, so the start screen goes
        // straight to the list instead of offering the tutorial.
        if (!Panel("TrackSelect").shown)
        {
            RaceAnywhere.Instance.tutorial.FinishedRace();
            ((UIPanel_StartScreen)Panel("StartScreen")).GotoTrackSelection();
            Until(() => Panel("TrackSelect").shown);
            Frames(10);
        }
        // The buttons come back in hierarchy order, which is the order they were laid out.
        return ((UITrackSelectionPanel)Panel("TrackSelect"))._contentObject.GetComponentsInChildren<UITrackButton>();
    }

    /// <summary>
    /// Any animator state that is neither Idle nor Disabled counts as Selected.
    /// </summary>
    static string StateOf(UITrackButton button) { return button.Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") ? "Idle" : button.Animator.GetCurrentAnimatorStateInfo(0).IsName("Disabled") ? "Disabled" : "Selected"; }

    /// <summary>A game whose folder holds the custom track from an earlier run, listed after the builder and the tutorial.</summary>
    TrackData StartWithCustomTrack(string name, SurfaceType type)
    {
        StartToMainMenu();
        TrackData track = SaveCustomTrack(name, type);
        // The restart makes the game read the saved track back from the folder instead of keeping
        // the copy it saved.
        Restart();
        return track;
    }

    [Fact]
    public void LoadingASceneSwapsTheMenuAndRacePanelSets()
    {
        StartToMainMenu();
        ((MainMenuState)RaceAnywhere.Instance.CurrentGameState).GotoScene("RaceGravel");
        Frames(2);
        Assert.Equal("RaceGravel", Application.loadedLevelName);
        Assert.Null(UI.GetPanelIfExists("StartScreen"));
        Assert.Null(UI.GetPanelIfExists("TrackSelect"));
        foreach (string game in new[] { "InGame", "Results", "RaceStart" })
            Assert.False(UI.GetPanelIfExists(game).shown);

        bool loaded = false;
        // The callback runs once the loading screen has finished, and it counts the menu as loaded
        // only if the car selector is there.
        RaceAnywhere.Instance.LoadSceneWithLoadingscreen("MainMenu", () => loaded = CarSelectorController.Instance != null);
        Until(() => loaded);
        Assert.Null(UI.GetPanelIfExists("Results"));
        Assert.False(UI.GetPanelIfExists("CarSelect").shown);
        // Coming back to the menu clears the selected track.
        Assert.Equal("", RaceAnywhere.Instance.GetSelectedTrackId());

        // Loading a scene from a panel logs an error, but the level still loads.
        UI.GetPanel("StartScreen").LoadScene("Credits");
        Frames(2);
        Assert.Contains("Error: Scene Loading not correctly implemented.", Logs);
        Assert.Equal("Credits", Application.loadedLevelName);
    }

    [Fact]
    public void StartScreenShowsItsButtonsAndOffersTheTutorialBeforeTheTrackList()
    {
        // The debug flag is set before the game starts, so the start screen is built with its dev
        // area shown.
        EngineHost.SetDebugBuild(true);
        StartToMainMenu();
        UIPanel_StartScreen start = (UIPanel_StartScreen)Panel("StartScreen");
        Assert.Equal("Quit\n12", start.GetGraphic<Text>("TXT_Quit").text);
        Assert.True(start.devRect.gameObject.activeSelf);
        Assert.True(start.GetSelectable<Button>("BTN_FacebookLogin").gameObject.activeSelf);
        Assert.False(start.GetSelectable<Button>("BTN_FacebookInvite").gameObject.activeSelf);
        // Clearing the flag and showing the panel again hides the dev area. The login button stays
        // hidden because the player is logged in by then.
        EngineHost.SetDebugBuild(false);
        FacebookHost.SetUser("1001", "Ann", "Ann Driver");
        start.FbConnect();
        Until(() => RaceAnywhere.Instance.FB.IsLoggedIn);
        Assert.False(start.GetSelectable<Button>("BTN_FacebookLogin").gameObject.activeSelf);
        start.ShowPanel("StartScreen");
        Frames(10);
        Assert.False(start.devRect.gameObject.activeSelf);
        Assert.False(start.GetSelectable<Button>("BTN_FacebookLogin").gameObject.activeSelf);

        // The race tutorial is not done yet, so the first way to the track list offers it first.
        start.GotoTrackSelection();
        Popup offer = ShownPopup("GenericPopup");
        Assert.Equal("TUTORIAL 1", TextOf(offer, "titleTxt").text);
        offer.OnCanceled();
        Until(() => Panel("TrackSelect").shown);
        // Declining the tutorial stores 1 under the tutorial key and turns the menu camera to its
        // Back state.
        Assert.Equal(1, PlayerPrefs.GetInt("synevo.tutorial.race"));
        Assert.False(start.shown);
        Assert.True(RaceAnywhere.Instance.menuCam.animator.GetCurrentAnimatorStateInfo(0).IsName("Back"));
    }

    [Fact]
    public void AcceptedTutorialRacesOneAfterTheOtherAndMarksItDone()
    {
        StartToMainMenu();
        // Every level load from here on sets one lap on the race, so each tutorial race ends after
        // a single lap.
        EngineHost.LevelLoaded += name => { RaceBehaviour r = Object.FindObjectOfType<RaceBehaviour>(); if (r != null) r.laps = 1; };
        ((UIPanel_StartScreen)Panel("StartScreen")).GotoTrackSelection();
        ShownPopup("GenericPopup").OnOK();
        foreach (string scene in new[] { "RaceTutorial1", "RaceTutorial2" })
        {
            Until(() => RaceAnywhere.Instance.CurrentGameState is RaceState && Application.loadedLevelName == scene && Object.FindObjectOfType<RaceBehaviour>() != null && Object.FindObjectOfType<RaceBehaviour>().Car != null);
            Assert.Equal(CarType.Polo, RaceAnywhere.Instance.GetSelectedCarType());
            // Holding the mouse button drives the car until the results show; the wait may take up
            // to 200 seconds.
            EngineHost.SetButton("mouse:0", true);
            Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 200f);
            EngineHost.SetButton("mouse:0", false);
            Frames(10);
            // Between the two races the results button reads CONTINUE, and the tutorial counts as
            // done only after the second race.
            Assert.Equal("CONTINUE", UI.GetText("Results", "TXT_MainMenu"));
            Assert.False(RaceAnywhere.Instance.tutorial.raceDone);
            ((UIResultsPanel)Panel("Results")).ContinueFromRaceResults();
        }
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Assert.True(RaceAnywhere.Instance.tutorial.raceDone);
    }

    [Fact]
    public void TrackListShowsTheBuilderPredefinedAndCustomTracksWithTheirTimes()
    {
        StartToMainMenu();
        TrackData timed = SaveCustomTrack("MY LOOP", SurfaceType.Gravel);
        // The lap times add up to 30001 + 32002 = 62003 ms, which the list shows as 1:02.003. The
        // track without a highscore shows dashes.
        RaceAnywhere.Instance.highscoreController.SetHighscoreForTrack(timed, new HighscoreEntry { carType = CarType.Polo, lapTimes = new List<int> { 30001, 32002 } });
        SaveCustomTrack("NO TIME", SurfaceType.Snow);
        Restart();
        UITrackButton[] buttons = TrackButtons();
        // The thumbnails load over several frames, so the checks wait for the first custom track's
        // texture.
        Until(() => buttons[2]._trackThumbnailRawImage.texture != null);
        // There are four entries and five buttons, so the fifth button wraps round to the first
        // entry, the builder.
        Assert.Equal(new[] { "TRACK BUILDER", "TUTORIAL 1", "MY LOOP", "NO TIME", "TRACK BUILDER" }, buttons.Select(b => b._textHeader.text));
        Assert.Equal("1:02.003", buttons[2]._textTime.text);
        Assert.Equal("--:--.---", buttons[3]._textTime.text);
        // The texture width matches the 40-pixel-wide image thumbnail that SaveCustomTrack stores.
        Assert.Equal(40, buttons[2]._trackThumbnailRawImage.texture.width);
        Assert.Same(buttons[2]._overlayGravel, buttons[2]._trackTypeOverlay.sprite);
        Assert.True(buttons[1]._trackThumbnailImage.enabled);

        // scrolled a row's width to the left, the first button comes round on the right with the next track
        ((UITrackSelectionPanel)Panel("TrackSelect"))._contentObject.localPosition = new Vector3(-1680f, 0f, 0f);
        // The fifth button holds the builder again, so the recycled first button takes the entry
        // after it, the first tutorial, and moves to x 1870.
        Frames(1);
        Assert.Equal("TUTORIAL 1", buttons[0]._textHeader.text);
        Assert.Equal(1870f, buttons[0].RectTrans.localPosition.x);
        // a button that comes round with a custom track and goes back before its thumbnails load shows the tutorial's
        ((UITrackSelectionPanel)Panel("TrackSelect"))._contentObject.localPosition = new Vector3(-2000f, 0f, 0f);
        Frames(1);
        // At -2000 the second button has come round with the first custom track.
        Assert.Equal("MY LOOP", buttons[1]._textHeader.text);
        ((UITrackSelectionPanel)Panel("TrackSelect"))._contentObject.localPosition = new Vector3(-1900f, 0f, 0f);
        Frames(30);
        // Back at -1900 it shows the tutorial again with its static image, and no late thumbnail
        // has been put on its raw image.
        Assert.Equal("TUTORIAL 1", buttons[1]._textHeader.text);
        Assert.True(buttons[1]._trackThumbnailImage.enabled);
        Assert.Null(buttons[1]._trackThumbnailRawImage.texture);
        // the challenge picture's placeholder is no loaded picture: its shared texture stays
        Assert.All(buttons, b => Assert.True(b._challengePic.sprite.texture != null));
    }

    [Fact]
    public void TrackIsSelectedAndDeselectedWithItsSurface()
    {
        TrackData track = StartWithCustomTrack("MY LOOP", SurfaceType.Mud);
        UITrackSelectionPanel list = (UITrackSelectionPanel)Panel("TrackSelect");
        UITrackButton[] buttons = TrackButtons();
        // Clicking the custom track selects its id and its Mud surface, shows the Mud backdrop,
        // disables the other buttons and shows the next text.
        buttons[2].OnTrackButtonClicked();
        Assert.Equal(track.id, RaceAnywhere.Instance.GetSelectedTrackId());
        Assert.Equal(SurfaceType.Mud, RaceAnywhere.Instance.GetSelectedSurfaceType());
        Assert.True(BackgroundSelectorController.Instance.backgrounds[(int)SurfaceType.Mud].activeSelf);
        Assert.Equal(new[] { "Disabled", "Disabled", "Selected", "Disabled", "Disabled" }, buttons.Select(StateOf));
        Assert.True(list._nextBtnText.activeSelf);

        // The ten frames let the click lock from the previous click lift.
        Frames(10);
        // Clicking the selected track again deselects it and sets every button back to Idle.
        buttons[2].OnTrackButtonClicked();
        Assert.All(buttons, b => Assert.Equal("Idle", StateOf(b)));
        Frames(10);
        // Selecting the builder entry shows the builder button instead of the next text.
        buttons[0].OnTrackButtonClicked();
        Assert.True(list._builderBtn.activeSelf);
        Assert.False(list._nextBtnText.activeSelf);
    }

    [Fact]
    public void CustomTrackIsDeletedOnlyAfterYes()
    {
        StartToMainMenu();
        TrackData track = SaveCustomTrack("MY LOOP", SurfaceType.Mud);
        SaveCustomTrack("MY HILL", SurfaceType.Snow);
        Restart();
        UITrackSelectionPanel list = (UITrackSelectionPanel)Panel("TrackSelect");
        UITrackButton[] buttons = TrackButtons();
        UITrackButton button = buttons[2];
        // While the delete question is open the row cannot scroll; cancelling restores scrolling
        // and keeps the track.
        button.OnTrackDeleteClicked();
        Popup ask = ShownPopup("GenericPopup");
        Assert.Equal("DELETE TRACK", TextOf(ask, "titleTxt").text);
        Assert.False(list._scrollRect.horizontal);
        ask.OnCanceled();
        Frames(10);
        Assert.True(list._scrollRect.horizontal);
        Assert.NotNull(RaceAnywhere.Instance.trackController.LoadTrack(track.id));

        // the row scrolled right a little: its last button comes round on the left with the list's last track
        list._contentObject.localPosition += new Vector3(10f, 0f, 0f);
        Frames(1);
        // This time the delete is confirmed, so the track leaves the controller, the saved data
        // and the button list, and scrolling comes back.
        button.OnTrackDeleteClicked();
        ShownPopup("GenericPopup").OnOK();
        Frames(30);
        Assert.False(RaceAnywhere.Instance.trackController.IsTrackComplete(track.id));
        Assert.DoesNotContain(RaceAnywhere.Instance.trackController.tracks, t => t.id == track.id);
        Assert.DoesNotContain(TrackButtons(), b => b.Data.TrackId == track.id);
        Assert.True(list._scrollRect.horizontal);
        // the freed button comes in on the right with the track after the row's last
        Assert.Equal(new[] { "MY HILL", "TRACK BUILDER", "TUTORIAL 1", "MY HILL", "TRACK BUILDER" }, buttons.OrderBy(b => b.RectTrans.localPosition.x).Select(b => b._textHeader.text));
    }

    [Fact]
    public void ChosenLanguageIsKeptForTheNextRun()
    {
        StartToMainMenu();
        // With nothing stored yet, the language follows the system language.
        Assert.Equal(Application.systemLanguage, LocalizationService.Instance.Language);
        LocalizationService.Instance.Language = SystemLanguage.German;
        // Changing the language stores it at once as its integer value under the options key,
        // which the restart reads back.
        Assert.Equal((int)SystemLanguage.German, PlayerPrefs.GetInt("synevo.options.language"));
        Restart();
        Assert.Equal(SystemLanguage.German, LocalizationService.Instance.Language);
        // the same language again is no change: nothing is saved
        PlayerPrefs.SetInt("synevo.options.language", 0);
        LocalizationService.Instance.Language = SystemLanguage.German;
        // The stored 0 is left as it is, because setting the same language writes nothing.
        Assert.Equal(0, PlayerPrefs.GetInt("synevo.options.language"));
    }

    [Fact]
    public void PanelIsLoadedShownFilledAndRemoved()
    {
        StartToMainMenu();
        // An unknown name returns null and logs an error with the name prefixed by Panel.
        Assert.Null(UI.GetPanel("NoSuchPanel"));
        Assert.Contains("Error: UIController.GetPanel( PanelNoSuchPanel ) DID NOT FOUND PANEL!", Logs);
        Assert.Null(UI.GetPanelIfExists("ChallengeAccept"));
        // Asking for a panel that is not loaded yet loads it, parents it to the UI controller,
        // shows it and makes it the active panel.
        UIPanel panel = UI.GetPanel("ChallengeAccept");
        Frames(2);
        Assert.True(panel.shown);
        Assert.Same(UI.transform, panel.transform.parent);
        Assert.Equal("PanelChallengeAccept", UI.GetActivePanel());
        // Each setter can be read back through the panel's matching getter or component.
        UI.SetText("ChallengeAccept", "TXT_Username", "Ann");
        UI.SetAlpha("ChallengeAccept", "TXT_Username", 0.5f);
        UI.SetSliderValue("ChallengeAccept", "LoadingBar", 0.4f);
        Texture2D picture = new Texture2D(8, 8);
        UI.SetImage("ChallengeAccept", "IMG_ChallengerPic", picture);
        Assert.Equal("Ann", UI.GetText("ChallengeAccept", "TXT_Username"));
        Assert.Equal(0.5f, panel.GetGraphic<Text>("TXT_Username").color.a);
        Assert.Equal(0.4f, panel.GetSelectable<Slider>("LoadingBar").value);
        Assert.Same(picture, UI.GetImage("ChallengeAccept", "IMG_ChallengerPic").texture);
        panel.PlayState("TrackRegularElements", "Win");
        Assert.True(panel.GetAnimator("TrackRegularElements").GetCurrentAnimatorStateInfo(0).IsName("Win"));
        panel.PlaySound("Countdown");
        Assert.Contains("Countdown", AudioController.Played);

        // The delay holds back the hide: the panel is still shown after ten frames and hidden
        // after twenty.
        panel.SetDelay(0.5f);
        panel.HidePanel();
        Frames(10);
        Assert.True(panel.shown);
        Frames(10);
        Assert.False(panel.shown);
        // Hiding the panel also deactivates its children.
        Assert.False(panel.transform.Find("TXT_Username").gameObject.activeSelf);
        // Removing the panel destroys it a few frames later, and the active panel no longer names
        // it.
        panel.RemovePanel();
        Frames(20);
        Assert.Null(UI.GetPanelIfExists("ChallengeAccept"));
        Assert.NotEqual("PanelChallengeAccept", UI.GetActivePanel());
    }

    [Fact]
    public void ClickLocksTheButtonsForAFifthOfASecondUnlessBlockedByHand()
    {
        StartToMainMenu();
        GameObject go = new GameObject("BTN_Play", typeof(Button));
        go.transform.SetParent(Panel("StartScreen").transform, false);
        // With this component, the new button follows the UI controller's click lock.
        go.AddComponent<InteractionControlBehaviour>();
        Button button = go.GetComponent<Button>();
        // The handler count taken here is compared at the end, to see that re-enabling the button
        // adds no second handler.
        int handlers = UI.OnLockChange.GetInvocationList().Length;
        // A click lock blocks interaction at once and still does after five frames; it has lifted
        // after seven.
        Panel("StartScreen").BlockInteractables();
        Assert.False(UI.mayClickInteract);
        Assert.False(button.interactable);
        Frames(5);
        Assert.False(button.interactable);
        Frames(2);
        Assert.True(button.interactable);

        // A lock set by hand outlasts thirty frames and is lifted only when blockManually is
        // cleared.
        Panel("StartScreen").BlockInteractablesManually();
        Frames(30);
        Assert.False(button.interactable);
        UI.blockManually = false;
        Frames(1);
        Assert.True(UI.mayClickInteract);

        // a hidden button lets go of the lock and takes it up again when shown
        go.SetActive(false);
        go.SetActive(true);
        // The count is unchanged after disabling and enabling, so the button removes its handler
        // when hidden and adds it again when shown.
        Assert.Equal(handlers, UI.OnLockChange.GetInvocationList().Length);
    }

    [Fact]
    public void TextInputPopupKeepsNamesShortAndWithoutEmoji()
    {
        StartToMainMenu();
        TextInputPopupData data = new TextInputPopupData { ConfirmationType = PopupType.YesNo, PanelType = PanelType.TextInput, Title = "ui_tracksave_title",
            placeHolderText = "ui_tracksave_desc", defaultText = "A VERY LONG NAME" };
        // The data is localized before it is shown, so the placeholder id becomes its text.
        PopupService.Instance.ShowPopupInstant(PopupService.Instance.LocalizePopupData(data), null);
        InputPopup popup = (InputPopup)ShownPopup("TextInputPopup");
        // The 16-character default is cut to its first ten characters.
        Assert.Equal("A VERY LON", popup._inputField.text);
        Assert.Equal("Name your track", popup._placeHolderText.text);
        popup._inputField.text = "MY\U0001F600RUN";
        // The emoji is taken out of the text, leaving MYRUN.
        Assert.Equal("MYRUN", popup._inputField.text);
        // With the field's own limit removed, the popup still cuts the 12-character text to ten
        // within a frame.
        popup._inputField.characterLimit = 0;
        popup._inputField.text = "TWELVE CHARS";
        Frames(1);
        Assert.Equal("TWELVE CHA", popup._inputField.text);
    }

    [Fact]
    public void LoadingPopupsCancelButtonCallsItsCallback()
    {
        StartToMainMenu();
        UIPanel_LoadingPopup loading = (UIPanel_LoadingPopup)UI.GetPanel("GenericPopupLoading");
        Frames(10);
        // With no callback set, pressing cancel only logs a warning.
        loading.OnPressCancel();
        Assert.Contains("Warning: [LoadingPopup] Ignoring button press because callback is not defined", Logs);
        // The frames let the click lock from the first press lift before the second press.
        Frames(10);
        int cancelled = 0;
        loading.CancelCallback = () => cancelled++;
        loading.OnPressCancel();
        Assert.Equal(1, cancelled);
    }

    [Fact]
    public void TutorialCheatsSkipAndResetBothTutorialsForGood()
    {
        StartToMainMenu();
        Assert.False(RaceAnywhere.Instance.tutorial.raceDone);
        // Skipping marks both tutorials done, and the restart shows that this was stored.
        Panel("StartScreen").SkipTutorial();
        Restart();
        Assert.True(RaceAnywhere.Instance.tutorial.raceDone);
        Assert.True(RaceAnywhere.Instance.tutorial.creatorDone);
        // Resetting clears both tutorials and writes 0 under the creator's key.
        Panel("StartScreen").ResetTutorial();
        Assert.False(RaceAnywhere.Instance.tutorial.raceDone);
        Assert.False(RaceAnywhere.Instance.tutorial.creatorDone);
        Assert.Equal(0, PlayerPrefs.GetInt("synevo.tutorial.creator"));
    }

    [Fact]
    public void PortalOpensOnlyAfterYes()
    {
        StartToMainMenu();
        UIPanel start = Panel("StartScreen");
        // Asking hides the start screen; cancelling brings it back and opens no URL.
        start.OpenRallyTheWorld();
        Popup ask = ShownPopup("GenericPopup");
        Assert.Equal("OPEN RACING-PORTAL.EXAMPLE?", TextOf(ask, "titleTxt").text);
        Assert.False(start.shown);
        ask.OnCanceled();
        Until(() => start.shown && UI.GetPanelIfExists("GenericPopup") == null);
        Assert.Empty(EngineHost.OpenedUrls);
        // The frames let the click lock lift before asking again.
        Frames(10);
        start.OpenRallyTheWorld();
        // Confirming opens exactly one URL.
        ShownPopup("GenericPopup").OnOK();
        Frames(5);
        Assert.Equal(new[] { "http://www.racing-portal.example/" }, EngineHost.OpenedUrls);
    }

    [Fact]
    public void QuitButtonQuitsTheApp()
    {
        StartToMainMenu();
        // Quitting sets EngineHost's quit request and logs the quit line.
        Panel("StartScreen").QuitApp();
        Assert.True(EngineHost.QuitRequested);
        Assert.Contains("Log: RA- Quitting app ..", Logs);
    }

    [Fact]
    public void AutoSizeTagsAreSetAgainAfterEachLocalization()
    {
        StartToMainMenu();
        GameObject label = new GameObject("TXT_Title", typeof(Text));
        label.transform.SetParent(Panel("StartScreen").transform, false);
        // a text id without an entry comes through as written, like a track name
        label.AddComponent<LocalizedText>().SetTextId("<size=auto>SYNEVO</size> <size=31>GO</size>");
        // The component is added by its type name from the game's assembly.
        label.AddComponent(System.Type.GetType("SYNEVO.DpiAdjustFontSizeTags, Assembly-CSharp"));
        Frames(1);
        // The auto size tag gets 48 while the explicit 31 is kept.
        Assert.Equal("<size=48>SYNEVO</size> <size=31>GO</size>", label.GetComponent<Text>().text);
        LocalizationService.Instance.Language = SystemLanguage.German;
        // After the language change rewrites the text, the same sizes are applied again.
        Assert.Equal("<size=48>SYNEVO</size> <size=31>GO</size>", label.GetComponent<Text>().text);
    }

    [Fact]
    public void SceneLoadsADelayAfterTheButtonClick()
    {
        StartToMainMenu();
        LoadSceneOnButton loader = new GameObject("Loader").AddComponent<LoadSceneOnButton>();
        loader.btnRace = new GameObject("BTN_Race", typeof(Button)).GetComponent<Button>();
        // The loader is pointed at another scene, so the level name shows when the load has
        // happened.
        loader.sceneNameRace = "BackendTest";
        Frames(1);
        loader.btnRace.onClick.Invoke();
        // Twenty-five frames after the click the menu is still loaded; ten frames later the new
        // scene is, so the load waits for a delay after the click.
        Frames(25);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Frames(10);
        Assert.Equal("BackendTest", Application.loadedLevelName);
    }

    [Fact]
    public void ToggleFlipsOnlyTheObjectsOwnActiveFlag()
    {
        StartToMainMenu();
        GameObject group = new GameObject("Group"), info = new GameObject("Info");
        info.transform.SetParent(group.transform, false);
        Component toggle = info.AddComponent(System.Type.GetType("SYNEVO.ToggleGameObject, Assembly-CSharp"));
        // as the button's click calls it
        System.Action click = () => toggle.GetType().GetMethod("Toggle").Invoke(toggle, null);
        click();
        Assert.False(info.activeSelf);
        // With the parent inactive, the second toggle still sets the object's own flag to true,
        // while it stays inactive in the hierarchy.
        group.SetActive(false);
        click();
        Assert.True(info.activeSelf);
        Assert.False(info.activeInHierarchy);
    }
}
