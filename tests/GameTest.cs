using System;
using System.Reflection;
using System.Threading;
using Example;
using Facebook.Unity;
using Norvatia;
using SYNEVO;
using UnityEngine;
using Xunit;

/// <summary>Base of the tests that run the game as the example starts it, in a fresh persistent folder. The game's static
/// state from an earlier test is forgotten first, as a new process would have it.</summary>
public abstract class GameTest : EngineTest
{
    protected Game Game;

    protected static void Forget(Type type, string field, object value = null)
    {
        FieldInfo f = type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (f != null) f.SetValue(null, value);
        else type.GetProperty(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    protected void StartGame()
    {
        Forget(typeof(RaceAnywhere), "instance");
        Forget(typeof(SYNEVO.Backend), "token");
        Forget(typeof(SYNEVO.Backend), "numSignupAttempts", 0);
        Forget(typeof(SYNEVO.Backend), "signupCallback");
        Forget(typeof(Norvatia.Backend.BackendClient), "currentRequest");
        Forget(typeof(ResourceManager), "Index");
        Forget(typeof(PopupService), "serviceInstance");
        Forget(typeof(FacebookController), "LastReceivedAppLink", "");
        Forget(typeof(RaceAnywhere), "runtimeQuality", RaceAnywhere.RuntimeQuality.Default);
        Forget(typeof(Happy.Localization.LocalizationService), "instance");
        FacebookHost.Reset();
        Game = Game.Start(DataPath);
    }

    /// <summary>Steps frames until the condition holds, giving the server and the files real time to answer.</summary>
    protected static void Until(Func<bool> condition, float seconds = 60f)
    {
        for (float t = 0f; !condition(); t += Game.FrameTime)
        {
            Assert.True(t < seconds, "condition not met within " + seconds + " s");
            EngineHost.Step(Game.FrameTime);
            Thread.Sleep(2);
        }
    }

    protected void StartToMainMenu()
    {
        StartGame();
        Until(() => UnityEngine.Object.FindObjectOfType<RaceAnywhereBehaviour>() != null && RaceAnywhere.Instance.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu" && CarSelectorController.Instance != null);
        Frames(10);
    }

    /// <summary>The next run of the game in the same persistent folder, as a new process would start it.</summary>
    protected void Restart()
    {
        Game.Dispose();
        StartToMainMenu();
    }

    protected static UIPanel Panel(string name) { return RaceAnywhere.Instance.UI.GetPanel(name, false, false); }

    protected static string Description(Popup popup) { return popup.transform.Find("Content/messageTxt").GetComponent<UnityEngine.UI.Text>().text; }

    /// <summary>The popup on the panel once it shows, and the click lock lifted as a reader's pause lifts it.</summary>
    protected static Popup ShownPopup(string panel)
    {
        Until(() => RaceAnywhere.Instance.UI.GetPanelIfExists(panel) != null && Panel(panel).shown);
        Frames(10);
        return Panel(panel).GetComponent<Popup>();
    }

    /// <summary>A custom track as the builder leaves it once named: a drawn square on its photo, with both thumbnails.</summary>
    protected static TrackData SaveCustomTrack(string name, SurfaceType type)
    {
        TrackData track = new TrackData { type = type, points = new[] { new Vector2(0.2f, 0.2f), new Vector2(1.1f, 0.2f), new Vector2(1.1f, 0.9f), new Vector2(0.2f, 0.9f) } };
        track.id = SYNEVOIdProvider.GetRandomIdFor(track);
        track.name = name;
        Texture2D photo = new Texture2D(400, 300), thumb = new Texture2D(40, 51), path = new Texture2D(51, 40);
        track.imageId = SYNEVOIdProvider.GetRandomIdFor(photo);
        track.thumbImageId = SYNEVOIdProvider.GetRandomIdFor(thumb);
        track.thumbPathId = SYNEVOIdProvider.GetRandomIdFor(path);
        TrackController tracks = RaceAnywhere.Instance.trackController;
        tracks.SaveTrack(track);
        tracks.SaveTrackImage(track, photo);
        tracks.SaveImageThumbnail(track, thumb);
        tracks.SavePathThumbnail(track, path);
        return track;
    }

    public override void Dispose()
    {
        if (Game != null) Game.Dispose();
        base.Dispose();
    }
}
