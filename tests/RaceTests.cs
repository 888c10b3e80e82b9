using System.Collections.Generic;
using System.Linq;
using Norvatia;
using SYNEVO;
using UnityEngine;
using Xunit;

/// <summary>B18–B25, A12, A13, A23: a custom track raced from the main menu to the results.</summary>
public class RaceTests : GameTest
{
    TrackData track;
    RaceBehaviour race;

    /// <summary>A closed loop as the track builder saves it: height-normalized points on a 4:3 photo, here a square
    /// drawn every 0.05 with its four corners, kept by the track controller with its photo.</summary>
    void SaveTrack(bool dontUseDriftPoints = false)
    {
        List<Vector2> points = new List<Vector2>();
        Vector2[] corners = { new Vector2(0.2f, 0.2f), new Vector2(1.1f, 0.2f), new Vector2(1.1f, 0.9f), new Vector2(0.2f, 0.9f) };
        for (int c = 0; c < 4; c++)
        {
            Vector2 from = corners[c], to = corners[(c + 1) % 4];
            int steps = Mathf.RoundToInt((to - from).magnitude / 0.05f);
            for (int i = 0; i < steps; i++) points.Add(from + (to - from) * (i / (float)steps));
        }
        // drawn from the middle of a side, so the start line is on a straight
        points = points.Skip(9).Concat(points.Take(9)).ToList();
        track = new TrackData { type = SurfaceType.Tarmac, points = points.ToArray(), dontUseDriftPoints = dontUseDriftPoints };
        track.id = SYNEVOIdProvider.GetRandomIdFor(track);
        track.name = "TARMAC 1";
        Texture2D photo = new Texture2D(400, 300), thumb = new Texture2D(64, 64);
        track.imageId = SYNEVOIdProvider.GetRandomIdFor(photo);
        track.thumbImageId = SYNEVOIdProvider.GetRandomIdFor(thumb);
        track.thumbPathId = SYNEVOIdProvider.GetRandomIdFor(photo);
        RaceAnywhere.Instance.trackController.SaveTrack(track);
        RaceAnywhere.Instance.trackController.SaveTrackImage(track, photo);
        RaceAnywhere.Instance.trackController.SaveImageThumbnail(track, thumb);
        RaceAnywhere.Instance.trackController.SavePathThumbnail(track, thumb);
    }

    /// <summary>The track and a car selected, then the buttons' handlers: the car selection's race button, the car's
    /// drive-out, the race scene loaded behind the loading screen, the race set up and counting down.</summary>
    void StartRace(int laps, bool dontUseDriftPoints = false, float driftPointRange = 10f)
    {
        StartToMainMenu();
        SaveTrack(dontUseDriftPoints);
        RaceAnywhere.Instance.SetSelectedTrackId(track.id);
        RaceAnywhere.Instance.SetSelectedSurfaceType(track.type);
        EngineHost.LevelLoaded += name =>
        {
            RaceBehaviour r = Object.FindObjectOfType<RaceBehaviour>();
            if (r == null) return;
            r.laps = laps;
            // the scene's tweaks: a short drift window in the middle of each curve
            foreach (CourseManager.CourseTweaks.CurveTypeTweak tweak in r.courseManager.tweaks.curves)
            {
                tweak.absoluteDriftPointRange = driftPointRange;
                tweak.normalizedDriftPointPosition = driftPointRange < 10f ? 0.5f : 0f;
            }
        };
        RaceFromMenu();
    }

    void RaceFromMenu()
    {
        UIPanel carSelect = RaceAnywhere.Instance.UI.GetPanel("CarSelect");
        carSelect.SelectNextCar();
        Frames(10);
        carSelect.CarSelectRace();
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceState && (race = Object.FindObjectOfType<RaceBehaviour>()) != null && race.Car != null);
    }

    void UntilRacing()
    {
        Until(() => race.Distance > 0f);
    }

    [Fact]
    public void RaceRunsItsLapsAndHandsOverToTheResults()
    {
        int starts = AudioController.Played.Count(id => id == "Racestart");
        StartRace(2);
        Assert.Equal("RaceTarmac", Application.loadedLevelName);
        Assert.Equal(CarType.PoloGTI, RaceAnywhere.Instance.GetSelectedCarType());
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        Assert.True(course.CurveArray.Count(c => c.type != CurveType.None) >= 4);
        int drifts = course.CurveArray.Count(c => c.type != CurveType.None);
        int boosts = course.StraightArray.Count(s => s.length >= course.tweaks.boostAreaMinLength);
        Assert.Equal(1 + drifts + boosts, Object.FindObjectsOfType<TrackInteractableBehaviour>().Length);
        Assert.Same(race.Car.transform, Object.FindObjectOfType<RaceCameraBehaviour>().copyTransformParameters.target);

        EngineHost.SetButton("mouse:0", true);
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 400f);
        Assert.True(RaceAnywhere.Instance.UI.GetPanel("RaceStart", false, false).GetAnimator("PanelRaceStart").GetCurrentAnimatorStateInfo(0).IsName("RaceStart"));
        Assert.Equal(starts + 1, AudioController.Played.Count(id => id == "Racestart"));
        Assert.Equal(2, race.lapTimes.Count);
        Assert.Equal(1, race.CurrentLap);
        Assert.Equal(race.lapTimes.Sum(), (int)race.duration.TotalMilliseconds);
        HighscoreEntry best = RaceAnywhere.Instance.highscoreController.GetHighscoreForTrack(track);
        Assert.Equal(race.lapTimes.Sum(), best.GetBestTime());
        Assert.Equal(SYNEVOUtils.FormatTimeMs(best.GetBestTime(), false), RaceAnywhere.Instance.UI.GetText("Results", "TXT_WinnerTimeValue"));
        Assert.Contains("NewHighscore", AudioController.Played);
        Assert.Equal(400, race.ground.material.mainTexture.width);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));

        // a slower race, without touching, keeps the best time
        ((UIResultsPanel)RaceAnywhere.Instance.UI.GetPanel("Results")).ContinueFromRaceResults();
        EngineHost.SetButton("mouse:0", false);
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && CarSelectorController.Instance != null);
        Frames(10);
        RaceAnywhere.Instance.SetSelectedTrackId(track.id);
        RaceFromMenu();
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 400f);
        Assert.True(race.lapTimes.Sum() > best.GetBestTime());
        Assert.Equal(best.GetBestTime(), RaceAnywhere.Instance.highscoreController.GetHighscoreForTrack(track).GetBestTime());
        Assert.Equal(SYNEVOUtils.FormatTimeMs(best.GetBestTime(), false), RaceAnywhere.Instance.UI.GetText("Results", "TXT_WinnerTimeValue"));
    }

    [Fact]
    public void LapsCountOnlyWhileUsedAndPauseFreezesTheRace()
    {
        StartRace(3, dontUseDriftPoints: true);
        Assert.Equal(1 + Object.FindObjectOfType<CourseManager>().StraightArray.Count(s => s.length >= 10f), Object.FindObjectsOfType<TrackInteractableBehaviour>().Length);
        UntilRacing();
        race.dontUseLaps = true;
        float length = race.trackShape.splines[0].length;
        Until(() => race.Distance > 0.9f * length);
        Until(() => race.Distance < 0.5f * length);
        Assert.Equal(0, race.CurrentLap);
        Assert.Empty(race.lapTimes);
        race.dontUseLaps = false;
        Until(() => race.CurrentLap == 1);
        Assert.Single(race.lapTimes);

        RaceAnywhere.Instance.UI.GetPanel("Options").ShowOptionsMenu();
        Frames(2);
        float at = race.Distance;
        Frames(30);
        Assert.Equal(at, race.Distance);
        RaceAnywhere.Instance.UI.GetPanel("OptionsMenuPopup", false, false).GetComponent<Popup>().OnOK();
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceState && Object.FindObjectOfType<RaceBehaviour>() != race && Object.FindObjectOfType<RaceBehaviour>() != null);
        race = Object.FindObjectOfType<RaceBehaviour>();
        Until(() => race.Car != null);
        Assert.Equal(0, race.CurrentLap);
    }

    [Fact]
    public void CurvesSlowTheCarBoostAreasSpeedItUp()
    {
        StartRace(3, driftPointRange: 1f);
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        UntilRacing();
        EngineHost.SetButton("mouse:0", true);
        float normalized, last = race.Speed, fastest = 0f;
        float max = Conversion.kmh2ms(race.Car.maxVelocity);
        bool slowedBefore = false, slowedAfter = false;
        for (int i = 0; i < 900 && !(RaceAnywhere.Instance.CurrentGameState is RaceResultState); i++)
        {
            float d = race.Distance % race.trackShape.splines[0].length;
            bool decelerating = course.InCurveDecelerationArea(d, out normalized);
            bool penalty = course.InCurvePenaltyArea(d, out normalized);
            bool boosting = course.InStraightBoostArea(d, out normalized);
            // touching on the straights only: the drift points pass undrifted
            EngineHost.SetButton("mouse:0", course.GetCurveInformation(d) == null);
            Frames(1);
            if (decelerating && race.Speed < last) slowedBefore = true;
            if (penalty && race.Speed < last) slowedAfter = true;
            if (boosting) fastest = Mathf.Max(fastest, race.Speed);
            last = race.Speed;
        }
        Assert.True(fastest > max, "boosted above the top speed: " + fastest);
        Assert.True(slowedBefore, "slowed before the drift point");
        Assert.True(slowedAfter, "slowed after a missed drift point");
    }

    [Fact]
    public void InRaceOptionsQuitToTheMenuAndTutorialPromptsCloseOnTheirAction()
    {
        StartRace(3);
        GameObject trigger = new GameObject("Tutorial", typeof(BoxCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
        RaceTutorialTrigger tutorial = trigger.AddComponent<RaceTutorialTrigger>();
        tutorial.mode = RaceTutorialController.Mode.Accelerate;
        tutorial.panelName = "RaceTutorialTexts";
        tutorial.triggerInLap = 1;
        trigger.transform.position = race.follower.GetPosDist(30f);
        UntilRacing();
        Until(() => RaceAnywhere.Instance.raceTutorialController.IsPanelOpen);
        Assert.True(RaceAnywhere.Instance.UI.GetPanel("RaceTutorialTexts", false, false).shown);
        EngineHost.SetButton("mouse:0", true);
        Frames(3);
        Assert.True(RaceAnywhere.Instance.raceTutorialController.IsCompleted(RaceTutorialController.Mode.Accelerate));
        Assert.False(RaceAnywhere.Instance.raceTutorialController.IsPanelOpen);

        RaceAnywhere.Instance.cache.isBuildingTrack = true;
        RaceAnywhere.Instance.cache.buildingTrackData = track;
        RaceAnywhere.Instance.UI.GetPanel("Options").ShowOptionsMenu();
        Frames(10);
        RaceAnywhere.Instance.UI.GetPanel("OptionsMenuPopup", false, false).GetComponent<Popup>().OnCanceled();
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Assert.False(ResourceManager.FileExists(track.id + ".json"));
        Assert.False(RaceAnywhere.Instance.cache.isBuildingTrack);
    }
}
