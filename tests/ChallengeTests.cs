using System.Linq;
using Facebook.Unity;
using Norvatia;
using SYNEVO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>C6–C11, C14–C16, B15, B16: challenges from one player's results to another player's race.</summary>
public class ChallengeTests : OnlineGameTest
{
    [Fact]
    public void ChallengeGoesFromOnePlayersResultsToTheFriendsRace()
    {
        StartToMainMenu();
        TrackData track = SaveTrack();
        RaceToResults(track);
        int best = Ra.highscoreController.GetHighscoreForTrack(track).GetBestTime();
        CarType car = Ra.GetSelectedCarType();
        FacebookHost.SetUser("1001", "Anna", "Anna Berg");

        // the results' challenge button: the upload terms once, the login, the uploads, the friend request
        Ra.UI.GetPanel("Results").FbChallenge();
        Shown("GenericPopup").OnOK();
        Until(() => FacebookHost.SentRequests.Count == 1);
        Assert.True(Ra.HasAcceptedUploadEULA);
        Assert.Equal(new[] { "uploadImage.php", "uploadImage.php", "uploadImage.php", "uploadTrack.php", "uploadChallenge.php" }, Game.Server.Asked.Skip(1));
        TrackData uploaded = Ra.trackController.LoadTrack(track.id);
        Assert.True(uploaded.isUploaded);
        Assert.Equal(new[] { ".json", ".jpg", ".jpg", ".png" }, new[] { uploaded.url, uploaded.imageUrl, uploaded.thumbImageUrl, uploaded.thumbPathUrl }
            .Select(u => u.StartsWith(Game.Server.BaseAddress + "cdn/") ? System.IO.Path.GetExtension(u) : u));
        FacebookHost.SentRequest request = FacebookHost.SentRequests[0];
        Assert.Equal("Can you beat my time?", request.Title);
        Assert.Equal("Anna drove my track in " + SYNEVOUtils.FormatTimeMs(best, false) + ". Can you beat that?", request.Message);
        ChallengePostData post = ChallengePostData.Decode(request.Data);
        Assert.Equal(new object[] { best, "1001", car }, new object[] { post.Milliseconds, post.ChallengerFacebookId, post.CarType });
        Frames(10);
        Assert.False(Ra.UI.GetPanel("GenericPopupProgress", false, false).shown);

        // the friend, signed in to Facebook on an earlier start, opens the game with the request waiting
        NewDevice();
        StartGame();
        FB.Init();
        FacebookHost.SetUser("2002", "Ben", "Ben Cole");
        FB.LogInWithReadPermissions();
        FacebookHost.AddUser("1001", "Anna", "Anna Berg");
        FacebookHost.AddAppRequest("r1", request.Data);
        Until(() => Started && Ra.CurrentGameState is ChallengeAcceptState && Ra.UI.GetPanelIfExists("ChallengeAccept") != null
            && Ra.UI.GetPanelIfExists("ChallengeAccept").GetSelectable<Button>("BTN_Race").gameObject.activeSelf);
        Assert.Empty(FacebookHost.IncomingRequests);
        Assert.Equal("downloadChallenge.php", Game.Server.Asked[1]);
        Assert.Equal(new[] { uploaded.url, uploaded.thumbImageUrl, uploaded.thumbPathUrl, uploaded.imageUrl }, Game.Server.Asked.Skip(2).Select(r => Game.Server.BaseAddress + r));
        Assert.True(Ra.trackController.IsTrackComplete(track.id));
        Assert.Equal(uploaded.url, Ra.trackController.LoadTrack(track.id).url);
        ChallengeData challenge = Ra.challengeController.GetChallengeForTrack(track.id);
        Assert.True(ResourceManager.FileExists(challenge.id + ".challenge"));
        Assert.Equal(new object[] { "1001", best, car }, new object[] { challenge.challengerId, challenge.GetBestTime(), Ra.GetSelectedCarType() });
        Assert.Equal(new[] { "Anna Berg", SYNEVOUtils.FormatTimeMs(best, false), "TARMAC 1" },
            new[] { "TXT_Username", "TextTime", "TextTrackName" }.Select(t => Ra.UI.GetText("ChallengeAccept", t)));

        // and races it: the same car at full throttle ties, which does not beat the challenge
        OneLapRaces();
        Ra.UI.GetPanel("ChallengeAccept").Race();
        UntilResults();
        Assert.Equal(new[] { "Anna", "Ben" }, new[] { "TXT_WinnerTimeLabel", "TXT_LoserTimeLabel" }.Select(t => Ra.UI.GetText("Results", t)));
        Assert.True(Ra.challengeController.HasChallengeForTrack(track.id));
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    /// <summary>A wall post's link opens the game: the challenge it names is not on the server, so the download
    /// offers a retry and then gives up to the menu, where the link is not taken again and invites are deleted.</summary>
    [Fact]
    public void AppLinkChallengeIsTakenOnceAndAFailedDownloadOffersRetry()
    {
        StartGame();
        FacebookHost.SetUser("2002", "Ben", "Ben Cole");
        string payload = new ChallengePostData(61000, "0123456789abcdef", "1001", CarType.Polo).Encode();
        FacebookHost.SetAppLink("http://game.example/content/fb/score.php?a=" + payload + "&t=61000&l=English&n=Anna%20Berg");
        FacebookHost.AddAppRequest("r1", null);
        FacebookHost.AddAppRequest("r2", "not-a-challenge");
        Until(() => Started && Ra.CurrentGameState is ChallengeAcceptState);
        Shown("GenericPopup").OnOK();
        Assert.Contains("Log: [ChallengeCtr] Downloading Challenge ScorePost (Ms: 61000, Challenge: 0123456789abcdef, Player: 1001, Car: Polo) for 2002", Logs);
        Until(() => Game.Server.Asked.Count(r => r == "downloadChallenge.php") == 2);
        Shown("GenericPopup").OnCanceled();
        Until(() => Ra.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Assert.Null(Ra.GetPendingChallenge());
        Assert.Contains(Logs, l => l.Contains("Ignoring applink"));
        Assert.Equal(new[] { "r2" }, FacebookHost.IncomingRequests.Select(r => r.Key));
    }
}
