/*
 * Drives the game's Facebook features from the running game and checks what they leave behind: log
 * lines, the login button, the invites and links that FacebookHost records, and the server paths
 * asked. Each test boots to the main menu, sets a user on FacebookHost where a login is needed,
 * and then calls panel handlers directly instead of clicking. The sharing tests first race a
 * freshly saved track so the results panel has a best time to share. They wait with Until because
 * uploads and shares finish over several frames.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Happy.Localization;
using Norvatia;
using SYNEVO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>C5, C8, C9, C10, C12, C13, B26: the Facebook login, sharing from the results and naming a built track there.</summary>
public class FacebookTests : OnlineGameTest
{
    [Fact]
    public void FacebookLoginTellsThePanelsInvitesAndLogsOut()
    {
        StartToMainMenu();
        UIPanel start = Ra.UI.GetPanel("StartScreen");
        GameObject login = start.GetSelectable<Button>("BTN_FacebookLogin").gameObject;
        Assert.True(login.activeSelf);
        FacebookHost.Reset(); // the SDK still initializing
        start.FbConnect();
        Assert.Contains("Error: FacebookService ERROR: Facebook is not initialized", Logs);
        // Initializing and then stepping ten frames gives the SDK time to become ready before the
        // second connect.
        Ra.facebookController.Init();
        Frames(10);
        start.FbConnect();
        // The SDK is ready now but no user is set on FacebookHost, so the login comes back as
        // cancelled and the player stays logged out.
        Assert.Contains("Error: FacebookService ERROR: Login cancelled", Logs);
        Assert.False(Ra.FB.IsLoggedIn);

        Frames(10);
        FacebookHost.SetUser("1001", "Anna", "Anna Berg");
        start.FbConnect();
        Assert.True(Ra.FB.IsLoggedIn);
        Assert.False(login.activeSelf);
        // The controller takes its alias from the user's full name, not the first name.
        Assert.Equal(new[] { "Anna Berg", "1001" }, new[] { Ra.facebookController.Alias, Ra.facebookController.Id });
        // The new username is the lowercase hex SHA-1 of the UTF-8 user id, so the id "1001"
        // always gives the same 40-character name.
        Assert.Equal(Convert.ToHexStringLower(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes("1001"))), SYNEVO.Factory.GetNewUsername());
        Ra.facebookController.Invite();
        FacebookHost.SentRequest invite = Assert.Single(FacebookHost.SentRequests);
        Assert.Equal(new[] { "Check out this awesome game!", "I love it so much! Even more than you!", null }, new[] { invite.Title, invite.Message, invite.Data });

        Frames(10);
        // Logging out clears the current user, so the later invite is refused with a log line and
        // the recorded requests stay at the single earlier invite.
        start.FbLogout();
        Assert.False(Ra.FB.IsLoggedIn);
        Assert.Null(Ra.FB.CurrentUser);
        Ra.facebookController.Invite();
        Assert.Contains("Error: FacebookService ERROR: Not logged in to Facebook", Logs);
        Assert.Single(FacebookHost.SentRequests);
    }

    /// <summary>A built track raced and shared: named first, the upload terms once, the score link posted; shared
    /// again only a new challenge is uploaded; a challenge cancelled while uploading is not sent.</summary>
    [Fact]
    public void BuiltTrackIsNamedAndItsScoreSharedFromTheResults()
    {
        StartToMainMenu();
        TrackData track = SaveTrack("");
        // Marking the track as being built before the race makes sharing from the results ask for
        // its name first.
        Ra.cache.isBuildingTrack = true;
        Ra.cache.buildingTrackData = track;
        RaceToResults(track);
        // This best time is the value expected in every shared link's t argument.
        int best = Ra.highscoreController.GetHighscoreForTrack(track).GetBestTime();
        FacebookHost.SetUser("1001", "Anna", "Anna Berg");

        Ra.UI.GetPanel("Results").FbShare();
        InputPopup naming = (InputPopup)ShownPopup("TextInputPopup");
        Assert.Equal("TARMAC 1", naming._inputField.text);
        // The entered name has spaces around it and is in lower case; it is saved trimmed and
        // upper-cased, as the load below shows.
        naming._inputField.text = " my loop ";
        naming.OnOK();
        ShownPopup("GenericPopup").OnOK();
        Until(() => FacebookHost.SharedLinks.Count == 1);
        Assert.Equal("MY LOOP", Ra.trackController.LoadTrack(track.id).name);
        // Saving the name ends the building state.
        Assert.False(Ra.cache.isBuildingTrack);

        Frames(10);
        Ra.UI.GetPanel("Results").FbShare();
        Until(() => FacebookHost.SharedLinks.Count == 2);
        // Skip(1) leaves out the first server request. The first share uploads three images, the
        // track and a challenge; the second share uploads only another challenge.
        Assert.Equal(new[] { "uploadImage.php", "uploadImage.php", "uploadImage.php", "uploadTrack.php", "uploadChallenge.php", "uploadChallenge.php" }, Game.Server.Asked.Skip(1));
        string[] challenges = FacebookHost.SharedLinks.Select(link =>
        {
            Uri url = new Uri(link);
            Assert.Equal("http://game.example/content/fb/score.php", url.GetLeftPart(UriPartial.Path));
            // The query holds the encoded challenge first, then the time, the language and the
            // full name with its space escaped as %20.
            string[] args = url.Query.TrimStart('?').Split('&');
            Assert.Equal(new[] { "t=" + best, "l=" + LocalizationService.Instance.Language, "n=Anna%20Berg" }, args.Skip(1));
            // Substring(2) drops the first argument's two-character key and equals sign before
            // decoding.
            ChallengePostData post = ChallengePostData.Decode(args[0].Substring(2));
            Assert.Equal(new object[] { best, "1001", Ra.GetSelectedCarType() }, new object[] { post.Milliseconds, post.ChallengerFacebookId, post.CarType });
            return post.ChallengeFbId;
        }).ToArray();
        // Two shares give two different challenge ids, so sharing again uploads a new challenge
        // instead of reusing the first.
        Assert.NotEqual(challenges[0], challenges[1]);

        // a request goes out each second: clicked just after one went, the challenge upload starts after the click's lock is off
        Until(() => !UIPanel.IsBlocked());
        bool polled = false;
        // The dequeue callback of this extra request marks the moment the client takes it off its
        // queue, so the click below comes just after a request went out.
        Norvatia.Backend.BackendClient.AddRequest(new Norvatia.Backend.BackendClient.Request("index.php", r => { }).SetDequeueCallback(r => polled = true));
        Until(() => polled);
        Ra.UI.GetPanel("Results").FbChallenge();
        // Waiting until the upload is running and the click lock is off makes the cancel press
        // land while the challenge is still uploading.
        Until(() => Ra.challengeUploadController.isUploading && !UIPanel.IsBlocked());
        ((UIPanel_LoadingPopup)Ra.UI.GetPanel("GenericPopupProgress", false, false)).OnPressCancel();
        // After sixty frames the progress popup is gone, nothing was sent to Facebook, the upload
        // was aborted, and no exception was logged.
        Frames(60);
        Assert.False(Ra.UI.GetPanel("GenericPopupProgress", false, false).shown);
        Assert.Empty(FacebookHost.SentRequests);
        Assert.Contains("Warning: Aborted request " + Game.Server.BaseAddress + "uploadChallenge.php .", Logs);
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    /// <summary>Leaving the results of a built track asks for its name; too short a name is refused and asked
    /// again; discarding deletes the track.</summary>
    [Fact]
    public void LeavingTheResultsOfABuiltTrackAsksItsNameOrDiscardsIt()
    {
        StartToMainMenu();
        TrackData track = SaveTrack("");
        Ra.cache.isBuildingTrack = true;
        Ra.cache.buildingTrackData = track;
        RaceToResults(track);

        ((UIResultsPanel)Ra.UI.GetPanel("Results")).ContinueFromRaceResults();
        InputPopup naming = (InputPopup)ShownPopup("TextInputPopup");
        // Trimmed, " ab " is two characters, which the naming refuses as too short.
        naming._inputField.text = " ab ";
        naming.OnOK();
        Popup tooShort = ShownPopup("GenericPopup");
        Assert.Equal("NAME TOO SHORT", tooShort.GetComponentsInChildren<Text>().First(t => t.name == "titleTxt").text);
        // Confirming the refusal brings the naming popup back; cancelling that one discards the
        // track.
        tooShort.OnConfirmed();
        ShownPopup("TextInputPopup").OnCanceled();
        // Once back at the main menu, the track's json file and its stored data are gone and the
        // building flag is cleared.
        Until(() => Ra.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        Assert.False(ResourceManager.FileExists(track.id + ".json"));
        Assert.Null(Ra.trackController.LoadTrack(track.id));
        Assert.False(Ra.cache.isBuildingTrack);
    }
}
