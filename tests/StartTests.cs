/*
 * Drives a fresh game from launch to the main menu with the GameTest helpers StartGame, Frames and
 * Until, then checks the logs, the loaded level, the game state, the sign-up and the menu panels.
 * The second test stores a token the server never issued before starting, so the start must refuse
 * it and sign up again.
 */
using System.Linq;
using SYNEVO;
using UnityEngine;
using Xunit;

/// <summary>A1–A5: the start from PreInitBehaviour through the intro to the main menu, against the game server's stand-in.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void StartsThroughTheIntroIntoTheMainMenuSignedUp()
    {
        StartGame();
        Frames(1);
        Assert.Contains("Log: Quality is set to Good now.", Logs);
        Assert.Equal("Init", Application.loadedLevelName);
        Frames(45);
        // the intro runs at least 3 s, whatever the signup does
        Assert.IsType<InitState>(RaceAnywhere.Instance.CurrentGameState);
        StartToMainMenuAgain();
        Assert.True(SYNEVO.Backend.isSignedUp);
        Assert.Equal(SYNEVO.Backend.token, PlayerPrefs.GetString("token"));
        Assert.Contains(Logs, l => l.Contains("Switching states from InitState to MainMenuState"));
        Assert.True(RaceAnywhere.Instance.UI.GetPanel("StartScreen", false, false).shown);
        Assert.Equal("PanelStartScreen", RaceAnywhere.Instance.UI.GetActivePanel());
        Assert.False(RaceAnywhere.Instance.UI.GetPanel("TrackSelect", false, false).shown);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    /// <summary>
    /// Returns only once both the game state and the loaded level are the main menu, then lets 10
    /// more frames pass before panels are read.
    /// </summary>
    void StartToMainMenuAgain()
    {
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Frames(10);
    }

    [Fact]
    public void RefusedStoredTokenIsDroppedAndSignupRetriedOnce()
    {
        // Set before the start so the game reads this token at launch.
        PlayerPrefs.SetString("token", "not-issued-by-this-server");
        StartToMainMenu();
        Assert.Contains(Logs, l => l.Contains("Didn't get a valid token after 1 attempts. Trying another Signup"));
        Assert.True(SYNEVO.Backend.isSignedUp);
        Assert.NotEqual("not-issued-by-this-server", PlayerPrefs.GetString("token"));
        // Two signup requests: the first, whose token is refused, and the one retry the log line
        // announces.
        Assert.Equal(2, Game.Server.Asked.Count(r => r.Contains("signup")));
    }
}
