/*
 * Tests of challenges, which go from one player's race results through uploads and a Facebook
 * request to another player's race. `FacebookHost` plays the Facebook side: users, app requests,
 * sent requests and app links. `Game.Server` records each path the game asks for. The tests cover
 * the full round trip, a failed download with retry, the storage rule of one challenge per track,
 * and best times that survive restarts. They also cover sharing a track from the track list.
 */
using System.Collections.Generic;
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
    /// <summary>Until the challenge screen offers its race button.</summary>
    static void UntilReadyToRace()
    {
        // Ready means the game has started, the state is challenge accept, the `ChallengeAccept`
        // panel exists and its `BTN_Race` button is active.
        Until(() => Started && Ra.CurrentGameState is ChallengeAcceptState && Ra.UI.GetPanelIfExists("ChallengeAccept") != null
            && Ra.UI.GetPanelIfExists("ChallengeAccept").GetSelectable<Button>("BTN_Race").gameObject.activeSelf);
    }

    /// <summary>
    /// Anna races and challenges from her results. Ben then receives the request on a new device,
    /// races it and ties. Finally the kept challenge is accepted again from the track list without
    /// asking the server.
    /// </summary>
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
        Popup terms = ShownPopup("GenericPopup");
        Assert.Equal(new[] { "UPLOAD TERMS", "Your track, its photo and your time are uploaded so that your friends can race it. Do you agree?" },
            new[] { "titleTxt", "messageTxt" }.Select(t => terms.transform.Find("Content/" + t).GetComponent<Text>().text));
        terms.OnOK();
        Until(() => FacebookHost.SentRequests.Count == 1);
        Assert.True(Ra.HasAcceptedUploadEULA);
        // Skips the first request the server saw, before the challenge button was pressed. Three
        // image uploads then precede the track and the challenge.
        Assert.Equal(new[] { "uploadImage.php", "uploadImage.php", "uploadImage.php", "uploadTrack.php", "uploadChallenge.php" }, Game.Server.Asked.Skip(1));
        TrackData uploaded = Ra.trackController.LoadTrack(track.id);
        Assert.True(uploaded.isUploaded);
        // Each URL under the server's `cdn/` folder is reduced to its extension. Any other URL
        // stays whole, so a mismatch shows it in the failure.
        Assert.Equal(new[] { ".json", ".jpg", ".jpg", ".png" }, new[] { uploaded.url, uploaded.imageUrl, uploaded.thumbImageUrl, uploaded.thumbPathUrl }
            .Select(u => u.StartsWith(Game.Server.BaseAddress + "cdn/") ? System.IO.Path.GetExtension(u) : u));
        FacebookHost.SentRequest request = FacebookHost.SentRequests[0];
        Assert.Equal("Can you beat my time?", request.Title);
        Assert.Equal("Anna drove my track in " + SYNEVOUtils.FormatTimeMs(best, false) + ". Can you beat that?", request.Message);
        ChallengePostData post = ChallengePostData.Decode(request.Data);
        // The request data decodes back to Anna's best time, her Facebook id and her car.
        Assert.Equal(new object[] { best, "1001", car }, new object[] { post.Milliseconds, post.ChallengerFacebookId, post.CarType });
        Frames(10);
        // The progress popup has closed once the request is sent.
        Assert.False(Ra.UI.GetPanel("GenericPopupProgress", false, false).shown);

        // the friend, signed in to Facebook on an earlier start, opens the game with the request waiting
        NewDevice();
        StartGame();
        FB.Init();
        FacebookHost.SetUser("2002", "Ben", "Ben Cole");
        FB.LogInWithReadPermissions();
        FacebookHost.AddUser("1001", "Anna", "Anna Berg");
        // Ben's waiting request carries the same data as the one Anna sent.
        FacebookHost.AddAppRequest("r1", request.Data);
        UntilReadyToRace();
        Assert.Empty(FacebookHost.IncomingRequests);
        // The challenge download is the second request on the new device. After it come the track,
        // thumbnail, path image and photo, in that order.
        Assert.Equal("downloadChallenge.php", Game.Server.Asked[1]);
        Assert.Equal(new[] { uploaded.url, uploaded.thumbImageUrl, uploaded.thumbPathUrl, uploaded.imageUrl }, Game.Server.Asked.Skip(2).Select(r => Game.Server.BaseAddress + r));
        Assert.True(Ra.trackController.IsTrackComplete(track.id));
        Assert.True(Ra.trackController.LoadTrack(track.id).isUploaded);
        Assert.Equal(uploaded.url, Ra.trackController.LoadTrack(track.id).url);
        ChallengeData challenge = Ra.challengeController.GetChallengeForTrack(track.id);
        // The stored challenge id is 40 lowercase hex digits, and the challenge is kept in a file
        // named after it.
        Assert.Matches("^[0-9a-f]{40}$", challenge.id);
        Assert.True(ResourceManager.FileExists(challenge.id + ".challenge"));
        Assert.Equal(new object[] { "1001", best, car }, new object[] { challenge.challengerId, challenge.GetBestTime(), Ra.GetSelectedCarType() });
        Assert.Equal(new[] { "Anna Berg", SYNEVOUtils.FormatTimeMs(best, false), "TARMAC 1" },
            new[] { "TXT_Username", "TextTime", "TextTrackName" }.Select(t => Ra.UI.GetText("ChallengeAccept", t)));

        // and races it: the same car at full throttle ties, which does not beat the challenge
        OneLapRaces();
        Ra.UI.GetPanel("ChallengeAccept").Race();
        UntilResults();
        // The tie leaves Anna as winner and Ben as loser.
        Assert.Equal(new[] { "Anna", "Ben" }, new[] { "TXT_WinnerTimeLabel", "TXT_LoserTimeLabel" }.Select(t => Ra.UI.GetText("Results", t)));
        Assert.True(Ra.challengeController.HasChallengeForTrack(track.id));

        // back in the menu the track list offers the kept challenge, accepted from the files on the device
        ((UIResultsPanel)Ra.UI.GetPanel("Results")).ContinueFromRaceResults();
        Until(() => Ra.CurrentGameState is MainMenuState && CarSelectorController.Instance != null);
        Frames(10);
        // Notes the request count so the check below proves that accepting from the track list
        // downloads nothing.
        int asked = Game.Server.Asked.Count;
        UITrackButton button = OpenTrackList(track);
        Assert.True(button.HasChallenge && button._challengeIcon.enabled);
        button.OnTrackButtonClicked();
        Frames(10);
        ((UITrackSelectionPanel)Ra.UI.GetPanel("TrackSelect")).AcceptChallenge();
        UntilReadyToRace();
        Assert.Equal(asked, Game.Server.Asked.Count);
        Assert.Equal("Anna Berg", Ra.UI.GetText("ChallengeAccept", "TXT_Username"));
        // No exception or error was logged during the whole round trip.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    /// <summary>A wall post's link opens the game: the challenge it names is not on the server, so the download
    /// offers a retry and then gives up to the menu, where the link is not taken again and invites are deleted.</summary>
    [Fact]
    public void AppLinkChallengeIsTakenOnceAndAFailedDownloadOffersRetry()
    {
        // The app link names a challenge id the server does not have. The two waiting app requests
        // carry no data and data that is not a challenge.
        StartGame();
        FacebookHost.SetUser("2002", "Ben", "Ben Cole");
        string payload = new ChallengePostData(61000, "0123456789abcdef", "1001", CarType.Polo).Encode();
        FacebookHost.SetAppLink("http://game.example/content/fb/score.php?a=" + payload + "&t=61000&l=English&n=Anna%20Berg");
        FacebookHost.AddAppRequest("r1", null);
        FacebookHost.AddAppRequest("r2", "not-a-challenge");
        Until(() => Started && Ra.CurrentGameState is ChallengeAcceptState);
        Popup first = ShownPopup("GenericPopup");
        // The failed download offers a retry, and OK asks `downloadChallenge.php` a second time.
        Assert.Equal("The connection was lost. Try again?", Description(first));
        first.OnOK();
        Assert.Contains("Log: [ChallengeCtr] Downloading Challenge ScorePost (Ms: 61000, Challenge: 0123456789abcdef, Player: 1001, Car: Polo) for 2002", Logs);
        Until(() => Game.Server.Asked.Count(r => r == "downloadChallenge.php") == 2);
        // Cancelling gives up and returns to the main menu level with no pending challenge, and
        // the app link is logged as ignored.
        ShownPopup("GenericPopup").OnCanceled();
        Until(() => Ra.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Assert.Null(Ra.GetPendingChallenge());
        Assert.Contains(Logs, l => l.Contains("Ignoring applink"));
        // Of the two app requests only `r2` is left.
        Assert.Equal(new[] { "r2" }, FacebookHost.IncomingRequests.Select(r => r.Key));
        // r1, deleted already, fails to delete: it stays cached for a retry
        Ra.SetActiveAppRequest(new Happy.Facebook.FacebookRequestData { Id = "r1" });
        Ra.DeleteActiveAppRequest();
        Assert.Contains("Error: [ChallengeAccept] Failed to delete FB AppRequest: r1", Logs);
        Assert.Equal("r1", Ra.GetActiveAppRequest().Id);
        // the challenge screen begun with no challenge left goes back to the menu; its cleanup has no panel to clear
        ChallengeAcceptState none = new ChallengeAcceptState();
        none.Init();
        none.Begin(Ra.CurrentGameState);
        Assert.IsType<MainMenuState>(Ra.CurrentGameState);
        bool cleaned = false;
        none.Cleanup(ok => cleaned = ok);
        Assert.True(cleaned);
    }

    /// <summary>
    /// The id hashes the track id joined with the time, so two times on one track give two ids:
    /// `track.id + 50000` and `track.id + 40000` differ.
    /// </summary>
    static ChallengeData Challenge(TrackData track, int ms)
    {
        return new ChallengeData { id = IdProvider.GetShaHashStringFor(track.id + ms), trackId = track.id, challengerId = "1001", lapTimes = new List<int> { ms } };
    }

    /// <summary>
    /// Saving a second challenge for a track removes the first one's file, and a challenge saved
    /// again under its own id keeps the new lap times. Deleting removes both the track's challenge
    /// and its file.
    /// </summary>
    [Fact]
    public void ChallengesAreKeptOnePerTrackAcrossRestarts()
    {
        StartToMainMenu();
        TrackData track = SaveTrack(), other = SaveTrack("TARMAC 2");
        ChallengeData first = Challenge(track, 50000), second = Challenge(track, 40000), third = Challenge(other, 30000);
        ChallengeController challenges = Ra.challengeController;
        challenges.Save(first);
        challenges.Save(second);
        challenges.Save(third);
        Assert.False(ResourceManager.FileExists(first.id + ".challenge"));
        Assert.Equal(second.id, challenges.GetChallengeForTrack(track.id).id);
        Assert.Equal(second.lapTimes, challenges.Load(second.id).lapTimes);
        // the same challenge saved again with other lap times keeps its file
        second.lapTimes = new List<int> { 39000 };
        challenges.Save(second);
        Assert.Equal(second.lapTimes, challenges.Load(second.id)?.lapTimes);
        challenges.Delete(third);
        Assert.False(challenges.HasChallengeForTrack(other.id) || ResourceManager.FileExists(third.id + ".challenge"));
        // a second file for the same track, as an interrupted replacement leaves it: one of the two goes at the next start
        ResourceManager.SaveTextfile("0ther.challenge", Challenge(track, 45000).ToJson().Replace(Challenge(track, 45000).id, "0ther"));

        Restart();
        // Exactly one `.challenge` file remains after the restart. Either of the two may be the
        // one kept, so both are accepted, but the kept file must be the track's challenge.
        string kept = Assert.Single(System.IO.Directory.GetFiles(DataPath, "*.challenge").Select(System.IO.Path.GetFileNameWithoutExtension));
        Assert.Contains(kept, new[] { second.id, "0ther" });
        Assert.Equal(kept, Ra.challengeController.GetChallengeForTrack(track.id).id);
        Assert.False(Ra.challengeController.HasChallengeForTrack(other.id));
    }

    [Fact]
    public void BestTimeSurvivesARestartAndIsChallengedFromTheTrackList()
    {
        StartToMainMenu();
        TrackData track = SaveTrack(), undriven = SaveTrack("TARMAC 2");
        // Two laps of 30500 ms make a best time of 61000 ms, shown on the track button as
        // "1:01.000".
        Ra.highscoreController.SetHighscoreForTrack(track, new HighscoreEntry { carType = CarType.Polo, lapTimes = new List<int> { 30500, 30500 } });
        Restart();
        Assert.False(Ra.highscoreController.HasHighscoreForTrack(undriven));
        Assert.Equal(61000, Ra.highscoreController.GetHighscoreForTrack(track).GetBestTime());
        UITrackButton button = OpenTrackList(track);
        Assert.Equal("1:01.000", button._textTime.text);

        // no best time, no challenge
        Object.FindObjectsOfType<UITrackButton>().First(b => b.Data != null && b.Data.TrackId == undriven.id).OnTrackShareClicked();
        Popup mustDrive = ShownPopup("GenericPopup");
        Assert.Equal("Race this track first, then challenge your friends to beat your time.", Description(mustDrive));
        mustDrive.OnConfirmed();
        // a driven track, and the login refused
        Frames(10);
        button.OnTrackShareClicked();
        Popup notLoggedIn = ShownPopup("GenericPopup");
        Assert.Equal("Log in to Facebook to challenge your friends.", Description(notLoggedIn));
        notLoggedIn.OnConfirmed();
        // Only `signup.php` was asked, so neither refusal reached the server.
        Assert.Equal(new[] { "signup.php" }, Game.Server.Asked);

        FacebookHost.SetUser("1001", "Anna", "Anna Berg");
        Frames(10);
        button.OnTrackShareClicked();
        Until(() => FacebookHost.SentRequests.Count == 1);
        ChallengePostData post = ChallengePostData.Decode(FacebookHost.SentRequests[0].Data);
        // Sharing from the track list sends the stored best time and car, 61000 ms with the Polo,
        // and ends with `uploadChallenge.php`.
        Assert.Equal(new object[] { 61000, CarType.Polo }, new object[] { post.Milliseconds, post.CarType });
        Assert.Equal("uploadChallenge.php", Game.Server.Asked.Last());
        Frames(10);
        Assert.False(Ra.UI.GetPanel("GenericPopupProgress", false, false).shown);
    }
}
