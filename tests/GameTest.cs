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
        Forget(typeof(ResourceManager), "Index");
        Forget(typeof(PopupService), "serviceInstance");
        Forget(typeof(FacebookController), "LastReceivedAppLink", "");
        Forget(typeof(RaceAnywhere), "runtimeQuality", RaceAnywhere.RuntimeQuality.Default);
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

    public override void Dispose()
    {
        if (Game != null) Game.Dispose();
        base.Dispose();
    }
}
