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

    bool slowedBefore, slowedAfter;
    float fastest;

    /// <summary>A closed loop as the track builder saves it: height-normalized points on a 4:3 photo drawn every 0.05,
    /// here a square with its four corners or, given the radius of its ends, a stadium with straights of 0.6 (a radius
    /// of 0.225 is 45 m in the race), kept by the track controller with its photo.</summary>
    void SaveTrack(bool dontUseDriftPoints = false, float radius = 0f, int start = -1)
    {
        List<Vector2> points = new List<Vector2>();
        Vector2[] corners = { new Vector2(0.2f, 0.2f), new Vector2(1.1f, 0.2f), new Vector2(1.1f, 0.9f), new Vector2(0.2f, 0.9f) };
        int arc = Mathf.RoundToInt(Mathf.PI * radius / 0.05f);
        for (int i = 0; i < 12 && radius > 0f; i++) points.Add(new Vector2(0.35f + 0.05f * i, 0.55f - radius));
        for (int i = 0; i < arc; i++) points.Add(new Vector2(0.95f + radius * Mathf.Sin(i * Mathf.PI / arc), 0.55f - radius * Mathf.Cos(i * Mathf.PI / arc)));
        if (radius > 0f) points.AddRange(points.Select(p => new Vector2(1.3f, 1.1f) - p).ToList());
        for (int c = 0; c < 4 && radius == 0f; c++)
        {
            Vector2 from = corners[c], to = corners[(c + 1) % 4];
            int steps = Mathf.RoundToInt((to - from).magnitude / 0.05f);
            for (int i = 0; i < steps; i++) points.Add(from + (to - from) * (i / (float)steps));
        }
        // drawn from the middle of a side, so the start line is on a straight, unless drawn from the given point
        if (start < 0) start = radius > 0f ? 6 : 9;
        points = points.Skip(start).Concat(points.Take(start)).ToList();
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
    void StartRace(bool dontUseDriftPoints = false, float radius = 0f)
    {
        StartToMainMenu();
        SaveTrack(dontUseDriftPoints, radius);
        RaceAnywhere.Instance.SetSelectedTrackId(track.id);
        RaceAnywhere.Instance.SetSelectedSurfaceType(track.type);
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

    /// <summary>From the results back to the menu and the same track raced again.</summary>
    void RaceAgain()
    {
        ((UIResultsPanel)RaceAnywhere.Instance.UI.GetPanel("Results")).ContinueFromRaceResults();
        EngineHost.SetButton("mouse:0", false);
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && CarSelectorController.Instance != null);
        Frames(10);
        RaceAnywhere.Instance.SetSelectedTrackId(track.id);
        RaceFromMenu();
    }

    void UntilRacing()
    {
        Until(() => race.Distance > 0f);
    }

    /// <summary>Races to the results touching everywhere, at the drift points too or not: the time, whether the car was
    /// slowed in a deceleration or a penalty area and its top speed in the boost areas.</summary>
    int Drive(bool atDriftPoints)
    {
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        UntilRacing();
        float normalized, last = race.Speed, d = 0f;
        slowedBefore = slowedAfter = false;
        fastest = 0f;
        Until(() =>
        {
            slowedBefore |= course.InCurveDecelerationArea(d, out normalized) && race.Speed < last;
            slowedAfter |= course.InCurvePenaltyArea(d, out normalized) && race.Speed < last;
            if (course.InStraightBoostArea(d, out normalized)) fastest = Mathf.Max(fastest, race.Speed);
            d = race.Distance % race.trackShape.splines[0].length;
            last = race.Speed;
            EngineHost.SetButton("mouse:0", atDriftPoints || !course.IsInCurveDriftPoint(d));
            return RaceAnywhere.Instance.CurrentGameState is RaceResultState;
        }, 400f);
        return race.lapTimes.Sum();
    }

    [Fact]
    public void RaceRunsItsLapsAndHandsOverToTheResults()
    {
        int starts = AudioController.Played.Count(id => id == "Racestart");
        StartRace(radius: 0.03f);
        Assert.Equal("RaceTarmac", Application.loadedLevelName);
        Assert.Equal(CarType.PoloGTI, RaceAnywhere.Instance.GetSelectedCarType());
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        // the stadium's tight ends are found whole, not split by a flip of the turning side (no error logged below)
        Assert.Equal(new[] { CurveType.Hairpin, CurveType.Hairpin }, course.CurveArray.Select(c => c.type));
        int drifts = course.CurveArray.Count(c => c.type != CurveType.None);
        int boosts = course.StraightArray.Count(s => s.length >= course.tweaks.boostAreaMinLength);
        Assert.Equal(1 + drifts + boosts, Object.FindObjectsOfType<TrackInteractableBehaviour>().Length);
        Assert.Same(race.Car.transform, Object.FindObjectOfType<RaceCameraBehaviour>().copyTransformParameters.target);

        EngineHost.SetButton("mouse:0", true);
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 400f);
        Assert.True(RaceAnywhere.Instance.UI.GetPanel("RaceStart", false, false).GetAnimator("PanelRaceStart").GetCurrentAnimatorStateInfo(0).IsName("RaceStart"));
        Assert.Equal(starts + 1, AudioController.Played.Count(id => id == "Racestart"));
        Assert.Equal(3, race.lapTimes.Count);
        Assert.Equal(2, race.CurrentLap);
        Assert.Equal(race.lapTimes.Sum(), (int)race.duration.TotalMilliseconds);
        HighscoreEntry best = RaceAnywhere.Instance.highscoreController.GetHighscoreForTrack(track);
        Assert.Equal(race.lapTimes.Sum(), best.GetBestTime());
        Assert.Equal(SYNEVOUtils.FormatTimeMs(best.GetBestTime(), false), RaceAnywhere.Instance.UI.GetText("Results", "TXT_WinnerTimeValue"));
        Assert.Contains("NewHighscore", AudioController.Played);
        Assert.Equal(400, race.ground.material.mainTexture.width);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));

        // a slower race, without touching, keeps the best time
        RaceAgain();
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 400f);
        Assert.True(race.lapTimes.Sum() > best.GetBestTime());
        Assert.Equal(best.GetBestTime(), RaceAnywhere.Instance.highscoreController.GetHighscoreForTrack(track).GetBestTime());
        Assert.Equal(SYNEVOUtils.FormatTimeMs(best.GetBestTime(), false), RaceAnywhere.Instance.UI.GetText("Results", "TXT_WinnerTimeValue"));
    }

    [Fact]
    public void LapsCountOnlyWhileUsedAndPauseFreezesTheRace()
    {
        StartRace(dontUseDriftPoints: true, radius: 0.35f);
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        Assert.Equal(1 + course.StraightArray.Count(s => s.length >= 10f), Object.FindObjectsOfType<TrackInteractableBehaviour>().Length);
        // the stadium's wide ends (70 m) are no curves, and no junk curve closes the lap
        Assert.Empty(course.CurveArray);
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

    [Theory]
    [InlineData(0f)]
    [InlineData(0.225f)]
    public void CurvesSlowTheCarBoostAreasSpeedItUp(float radius)
    {
        StartRace(radius: radius);
        // a curve a turn of the square or the stadium's round ends: none of them junk
        Assert.Equal(Enumerable.Repeat(radius > 0f ? CurveType.Hairpin : CurveType.Medium, radius > 0f ? 2 : 4), Object.FindObjectOfType<CourseManager>().CurveArray.Select(c => c.type));
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error"));
        int drifting = Drive(true);
        Assert.True(slowedBefore, "slowed before the drift point");
        Assert.False(slowedAfter, "no penalty after a drift");
        Assert.True(fastest > Conversion.kmh2ms(race.Car.maxVelocity), "boosted above the top speed: " + fastest);
        RaceAgain();
        Assert.True(Drive(false) > drifting, "the drift points passed undrifted cost time");
        Assert.True(slowedAfter, "slowed after a missed drift point");
    }

    [Fact]
    public void CurvesAndStraightsAcrossTheStartLineAreFoundWhole()
    {
        StartRace(radius: 0.225f);
        CourseManager course = Object.FindObjectOfType<CourseManager>();
        // drawn from a hairpin's first, second or eighth point, from its last one, from a straight's start or a corner
        foreach (int[] start in new[] { new[] { 225, 25 }, new[] { 225, 13 }, new[] { 225, 18 }, new[] { 225, 0 }, new[] { 0, 0 } })
        {
            SaveTrack(radius: start[0] / 1000f, start: start[1]);
            RaceAnywhere.Instance.SetSelectedTrackId(track.id);
            race.SetIntroState();
            Assert.Equal(Enumerable.Repeat(start[0] > 0 ? CurveType.Hairpin : CurveType.Medium, start[0] > 0 ? 2 : 4), course.CurveArray.Select(c => c.type));
            // the same ends or corners alike, every metre of the lap in a curve or a straight
            Assert.All(course.CurveArray, c => Assert.Equal(course.CurveArray[0].length, c.length, 0));
            Assert.All(course.CurveArray, c => Assert.Equal(course.CurveArray[0].normalizedApexPoint, c.normalizedApexPoint, 3));
            float length = race.trackShape.splines[0].length;
            for (float d = 0f; d < length; d += 1f)
                Assert.True(course.GetCurveInformation(d) != null || course.GetStraightPartInformation(d) != null, start[1] + ": " + d);
            // and each straight long enough boosts halfway through its boost area, the one across the start line too
            Assert.All(course.StraightArray.Where(s => s.length >= course.tweaks.boostAreaMinLength), s =>
                Assert.True(course.InStraightBoostArea(s.distanceBeginning + 0.35f * Mathf.Min(s.length, course.tweaks.boostAreaMaxLength) + length, out _)));
        }
    }

    [Fact]
    public void InRaceOptionsQuitToTheMenuAndTutorialPromptsCloseOnTheirAction()
    {
        StartRace();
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
