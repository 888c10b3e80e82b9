/*
 * Drives game classes through their public methods and fields in the running game and checks the
 * visible result after stepping frames: which car objects are active, popup panels and their
 * texts, animator states, slider values and stored volumes. Every test boots to the main menu
 * first. The popup test builds queues and chains through the popup service. It relies on the order
 * in which the service shows and closes them, and on each close reaching the callback that was
 * given with its data.
 */
using System.Collections.Generic;
using System.Linq;
using Norvatia;
using SYNEVO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's own classes that came with SYNEVO, through the running game: the car selection and its clamp,
/// popups, the menu camera and backgrounds, the sound volumes.</summary>
public class GameClassTests : GameTest
{
    /// <summary>
    /// Starting from the menu's car, three next presses give PoloGTI, Polo and PoloRWRC, and one
    /// previous press goes back to Polo.
    /// </summary>
    [Fact]
    public void CarSelectionCyclesThroughTheCarsAndClampsTheType()
    {
        StartToMainMenu();
        UIPanel carSelect = RaceAnywhere.Instance.UI.GetPanel("CarSelect");
        CarSelectorController selector = CarSelectorController.Instance;
        List<CarType> seen = new List<CarType>();
        for (int i = 0; i < 3; i++)
        {
            carSelect.SelectNextCar();
            // Ten frames let the selector swap the active car object before it is checked.
            Frames(10);
            seen.Add(RaceAnywhere.Instance.GetSelectedCarType());
            Assert.True(selector.ActiveCar.gameObject.activeSelf);
        }
        Assert.Equal(new[] { CarType.PoloGTI, CarType.Polo, CarType.PoloRWRC }, seen);
        carSelect.SelectPreviousCar();
        Frames(10);
        Assert.Equal(CarType.Polo, selector.ActiveCar.carType);
        // Only the selected car's object is left active.
        Assert.Equal(1, System.Array.FindAll(selector.cars, c => c.gameObject.activeSelf).Length);

        // Setting the type is clamped: the out-of-range value 99 is read back as Polo, and None is
        // read back as PoloRWRC.
        RaceAnywhere.Instance.SetSelectedCarType((CarType)99);
        Assert.Equal(CarType.Polo, RaceAnywhere.Instance.GetSelectedCarType());
        RaceAnywhere.Instance.SetSelectedCarType(CarType.None);
        Assert.Equal(CarType.PoloRWRC, RaceAnywhere.Instance.GetSelectedCarType());
    }

    [Fact]
    public void ConfirmationPopupShowsOneButtonAndReportsItsClose()
    {
        StartToMainMenu();
        PopupCloseType closed = PopupCloseType.None;
        // PanelType Tutorial puts this popup on the TutorialPopup panel. Its close callback stores
        // the close type for the check after confirming.
        PopupService.Instance.ShowPopupInstant(new PopupData { ConfirmationType = PopupType.Confirmation, PanelType = PanelType.Tutorial, Title = "Saved" }, p => closed = p.closeType);
        Frames(3);
        UIPanel panel = RaceAnywhere.Instance.UI.GetPanel("TutorialPopup", false, false);
        // A Confirmation popup shows only the single confirm group, never the yes/no pair.
        Assert.True(panel.transform.Find("Content/ConfirmGroup").gameObject.activeSelf);
        Assert.False(panel.transform.Find("Content/YesNoGroup").gameObject.activeSelf);
        Assert.Equal("Saved", panel.transform.Find("Content/titleTxt").GetComponent<Text>().text);
        // two popups queued meanwhile wait for it, then show one after the other, each close to its own handler
        PopupService.Instance.ShowPopup(new PopupData { ConfirmationType = PopupType.Confirmation, Title = "First" });
        PopupService.Instance.ShowPopup(new PopupData { ConfirmationType = PopupType.Confirmation, Title = "Second" });
        // Confirming reports Confirmed to the callback and removes the tutorial panel, which lets
        // the two queued popups show in turn.
        panel.GetComponent<Popup>().OnConfirmed();
        Frames(5);
        Assert.Equal(PopupCloseType.Confirmed, closed);
        Assert.Null(RaceAnywhere.Instance.UI.GetPanelIfExists("TutorialPopup"));
        foreach (string title in new[] { "First", "Second" })
        {
            Popup popup = ShownPopup("GenericPopup");
            Assert.Equal(title, popup.transform.Find("Content/titleTxt").GetComponent<Text>().text);
            // Every confirm plays the ClosePopup sound exactly once more.
            int closes = AudioController.Played.Count(id => id == "ClosePopup");
            popup.OnConfirmed();
            Assert.Equal(closes + 1, AudioController.Played.Count(id => id == "ClosePopup"));
        }
        Frames(5);
        // Once the last queued popup has closed, the generic panel is removed.
        Assert.Null(RaceAnywhere.Instance.UI.GetPanelIfExists("GenericPopup"));

        // a queued popup open and a chain of two on one panel shown beside it: each chain goes on with its own popups and
        // callbacks, the second of the two once the first is hidden; a popup opened from a close callback on that panel shows
        List<string> closedTitles = new List<string>();
        PopupService.Instance.ShowPopup(new PopupData { ConfirmationType = PopupType.Confirmation, PanelType = PanelType.Tutorial, Title = "Queued" });
        PopupService.Instance.ShowPopup(new PopupData { ConfirmationType = PopupType.Confirmation, PanelType = PanelType.Tutorial, Title = "Queued next" });
        ((HappyPopupService)PopupService.Instance).ShowPopupsInstant(new List<PopupData> { new PopupData { ConfirmationType = PopupType.Confirmation, Title = "One" },
            new PopupData { ConfirmationType = PopupType.Confirmation, Title = "Two" } }, p => closedTitles.Add(p.data.Title), () => closedTitles.Add("all"));
        // The two popups of the instant chain show on the generic panel while the queued ones wait
        // on the tutorial panel.
        foreach (string title in new[] { "One", "Two" })
        {
            Popup popup = ShownPopup("GenericPopup");
            Assert.Equal(title, popup.transform.Find("Content/titleTxt").GetComponent<Text>().text);
            popup.OnConfirmed();
        }
        Frames(5);
        // Each popup's callback runs in the order the popups closed, and the completion callback
        // runs last.
        Assert.Equal(new[] { "One", "Two", "all" }, closedTitles);
        Assert.Null(RaceAnywhere.Instance.UI.GetPanelIfExists("GenericPopup"));
        // The queued popups show only after the chain has finished, and in the order they were
        // queued.
        foreach (string title in new[] { "Queued", "Queued next" })
        {
            Popup popup = ShownPopup("TutorialPopup");
            Assert.Equal(title, popup.transform.Find("Content/titleTxt").GetComponent<Text>().text);
            popup.OnConfirmed();
        }
        // The inner popup is opened from the close callback of the outer popup, on the same
        // generic panel.
        PopupService.Instance.ShowPopupInstant(new PopupData { ConfirmationType = PopupType.Confirmation, Title = "Ask" },
            p => PopupService.Instance.ShowPopupInstant(new PopupData { ConfirmationType = PopupType.Confirmation, Title = "Answer" }, q => closedTitles.Add("Answer")));
        ShownPopup("GenericPopup").OnConfirmed();
        Popup answer = ShownPopup("GenericPopup");
        Assert.Equal("Answer", answer.transform.Find("Content/titleTxt").GetComponent<Text>().text);
        answer.OnConfirmed();
        Frames(5);
        // The inner popup's own callback runs when it is confirmed.
        Assert.Equal("Answer", closedTitles.Last());
    }

    [Fact]
    public void MenuCameraAndBackgroundFollowTheMenu()
    {
        StartToMainMenu();
        MenuCameraBehaviour cam = RaceAnywhere.Instance.menuCam;
        Assert.NotNull(cam);
        // Setting the camera state on the start screen switches the menu camera's animator to the
        // state with that name.
        RaceAnywhere.Instance.UI.GetPanel("StartScreen").SetPornCamState("Side");
        Assert.True(cam.animator.GetCurrentAnimatorStateInfo(0).IsName("Side"));

        // entering the menu shows the backdrop of the selected surface only
        BackgroundSelectorController backgrounds = BackgroundSelectorController.Instance;
        // Of the five backdrops, only the one at index zero is active on entering the menu.
        Assert.Equal(new[] { true, false, false, false, false }, backgrounds.backgrounds.Select(b => b.activeSelf).ToArray());
    }

    [Fact]
    public void VolumesAreKeptShownAndPersisted()
    {
        StartToMainMenu();
        UIPanel_OptionsMenu options = (UIPanel_OptionsMenu)RaceAnywhere.Instance.UI.GetPanel("OptionsMenuPopup");
        // The music volume is kept as given, while a sound volume of 2 is clamped, so its slider
        // shows the full value 1.
        options.SetMusicVolume(0.25f);
        options.SetSoundVolume(2f);
        Assert.Equal(0.25f, options.GetSelectable<Slider>("SliderMusic").normalizedValue, 4);
        Assert.Equal(1f, options.GetSelectable<Slider>("SliderSound").normalizedValue, 4);
        Frames(300);
        // After three hundred frames the music source plays at the set volume to two decimal
        // places.
        Assert.Equal(0.25f, RaceAnywhere.Instance.audioController.musicPlayer.source.volume, 2);
        RaceAnywhere.Instance.audioController.Init();
        // Running Init again reads 0.25 back, so the volume was stored and not only held in
        // memory.
        Assert.Equal(0.25f, RaceAnywhere.Instance.audioController.musicPlayer.volume, 4);
    }

    [Fact]
    public void TextInputPopupDataIsLocalizedWithItsPlaceholder()
    {
        StartToMainMenu();
        // Localizing replaces the title and placeholder ids with their texts but leaves the
        // default text as it is.
        TextInputPopupData data = PopupService.Instance.LocalizePopupData(new TextInputPopupData { Title = "ui_tracksave_title", placeHolderText = "ui_new_label", defaultText = "MUD 3" });
        Assert.NotEqual("ui_tracksave_title", data.Title);
        Assert.NotEqual("ui_new_label", data.placeHolderText);
        Assert.Equal("MUD 3", data.defaultText);
    }
}
