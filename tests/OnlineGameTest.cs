using System.Collections.Generic;
using System.IO;
using System.Linq;
using SYNEVO;
using UnityEngine;

/// <summary>Base of the tests of the game's online part: a player's custom track, raced to the results, and the panels
/// and popups the player answers.</summary>
public abstract class OnlineGameTest : GameTest
{
    protected static RaceAnywhere Ra { get { return RaceAnywhere.Instance; } }

    /// <summary>The game's controller exists (asking RaceAnywhere.Instance before would create it).</summary>
    protected static bool Started { get { return Object.FindObjectOfType<RaceAnywhereBehaviour>() != null; } }

    /// <summary>A rectangle drawn on a 4:3 photo, kept by the track controller with its three images, as the builder
    /// saves it.</summary>
    protected static TrackData SaveTrack(string name = "TARMAC 1")
    {
        List<Vector2> points = new List<Vector2>();
        Vector2[] corners = { new Vector2(0.2f, 0.55f), new Vector2(0.2f, 0.2f), new Vector2(1.1f, 0.2f), new Vector2(1.1f, 0.9f), new Vector2(0.2f, 0.9f) };
        for (int c = 0; c < 5; c++)
        {
            Vector2 from = corners[c], to = corners[(c + 1) % 5];
            int steps = Mathf.RoundToInt((to - from).magnitude / 0.05f);
            for (int i = 0; i < steps; i++) points.Add(from + (to - from) * (i / (float)steps));
        }
        TrackData track = new TrackData { type = SurfaceType.Tarmac, points = points.ToArray() };
        Texture2D photo = new Texture2D(400, 300), thumb = new Texture2D(64, 64);
        track.id = SYNEVOIdProvider.GetRandomIdFor(track);
        track.name = name;
        track.imageId = SYNEVOIdProvider.GetRandomIdFor(photo);
        track.thumbImageId = SYNEVOIdProvider.GetRandomIdFor(thumb);
        track.thumbPathId = SYNEVOIdProvider.GetRandomIdFor(photo);
        Ra.trackController.SaveTrack(track);
        Ra.trackController.SaveTrackImage(track, photo);
        Ra.trackController.SaveImageThumbnail(track, thumb);
        Ra.trackController.SavePathThumbnail(track, thumb);
        return track;
    }

    /// <summary>Races of one lap (the race scenes' setting), set once the host has built the scene.</summary>
    protected static void OneLapRaces()
    {
        EngineHost.LevelLoaded -= OneLap;
        EngineHost.LevelLoaded += OneLap;
    }

    static void OneLap(string scene)
    {
        RaceBehaviour race = Object.FindObjectOfType<RaceBehaviour>();
        if (race != null) race.laps = 1;
    }

    public override void Dispose()
    {
        EngineHost.LevelLoaded -= OneLap;
        base.Dispose();
    }

    /// <summary>From the main menu: the track selected, the car selection's race button, full throttle to the results.</summary>
    protected static void RaceToResults(TrackData track)
    {
        Ra.SetSelectedTrackId(track.id);
        Ra.SetSelectedSurfaceType(track.type);
        OneLapRaces();
        UIPanel carSelect = Ra.UI.GetPanel("CarSelect");
        carSelect.SelectNextCar();
        Frames(10);
        carSelect.CarSelectRace();
        UntilResults();
    }

    protected static void UntilResults()
    {
        EngineHost.SetButton("mouse:0", true);
        Until(() => Ra.CurrentGameState is RaceResultState, 400f);
        EngineHost.SetButton("mouse:0", false);
        Frames(10);
    }

    /// <summary>The start screen's way to the track list (declining the tutorial race once); the track's button there.</summary>
    protected static UITrackButton OpenTrackList(TrackData track)
    {
        ((UIPanel_StartScreen)Ra.UI.GetPanel("StartScreen")).GotoTrackSelection();
        if (!Ra.tutorial.raceDone) ShownPopup("GenericPopup").OnCanceled();
        Until(() => Ra.UI.GetPanel("TrackSelect", false, false).shown);
        Frames(10);
        return Object.FindObjectsOfType<UITrackButton>().First(b => b.Data != null && b.Data.TrackId == track.id);
    }

    /// <summary>Another device: the player's files and settings are gone; the server's folder stays.</summary>
    protected void NewDevice()
    {
        Game.Dispose();
        Game = null;
        foreach (string dir in Directory.GetDirectories(DataPath).Where(d => Path.GetFileName(d) != ".server")) Directory.Delete(dir, true);
        foreach (string file in Directory.GetFiles(DataPath)) File.Delete(file);
    }
}
