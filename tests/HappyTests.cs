using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Happy.Facebook;
using Happy.Feedback_;
using Happy.Localization;
using Happy.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The maker's framework Happy called as SYNEVO calls it: Feedback, Utils, Localization, Facebook over the SDK stand-in.</summary>
public class HappyTests : EngineTest
{
    [Fact]
    public void FeedbackTagsAndFormatsOnlyWhenArgsAreGiven()
    {
        // a server reply with braces concatenated into the format, as ChallengeController does
        Feedback.Log("ChallengeCtr", "Challenge downloaded: " + "{\"id\":\"c1\"}");
        Feedback.Error("ChallengeCtr", "DownloadChallenge Failed with code {0}: {1}", 500, "{}");
        Feedback.Exception("ChallengeCtr", new FormatException("bad"), "Failed to save challenge {0}", "c1");
        Assert.Equal(new[]
        {
            "Log: [ChallengeCtr] Challenge downloaded: {\"id\":\"c1\"}",
            "Error: [ChallengeCtr] DownloadChallenge Failed with code 500: {}",
            "Error: [ChallengeCtr] Failed to save challenge c1",
            "Exception: System.FormatException: bad"
        }, Logs);
    }

    [Fact]
    public void RemapMapsUploadProgressOntoItsSegment()
    {
        Interval<float> zeroOne = new Interval<float>(0f, 1f);
        Assert.Equal(0.835f, 0.5f.Remap(zeroOne, new Interval<float>(0.8f, 0.87f)), 5);
        Assert.Equal(0.5f, 0.9f.Remap(new Interval<float>(0.8f, 1f), zeroOne), 5);
    }

    [Fact]
    public void TextureUtilsScaleCropAndRoundToPowersOfTwoInPlace()
    {
        // columns red | green green | blue: a centred crop to 2x2 keeps only green
        Texture2D background = new Texture2D(4, 2);
        Color32 red = new Color32(255, 0, 0, 255), green = new Color32(0, 255, 0, 255), blue = new Color32(0, 0, 255, 255);
        background.SetPixels32(new[] { red, green, green, blue, red, green, green, blue });
        Texture2D thumbnail = UnityEngine.Object.Instantiate(background) as Texture2D;
        TextureUtils.ScaleAndCrop(thumbnail, 2, 2, true);
        Assert.Equal(new[] { green, green, green, green }, thumbnail.GetPixels32());
        Assert.Equal(4, background.width);

        TextureUtils.Scale(background, 8, 1, true);
        Assert.Equal(new[] { 8, 1 }, new[] { background.width, background.height });
        Assert.Equal(red, background.GetPixels32()[0]);
        Assert.Equal(blue, background.GetPixels32()[7]);

        Texture2D thumb = new Texture2D(100, 300);
        Assert.Same(thumb, thumb.ScaleToClosestPowerOfTwo());
        Assert.Equal(new[] { 128, 256 }, new[] { thumb.width, thumb.height });
        Texture2D profilePic = new Texture2D(50, 50);
        TextureUtils.ScaleToClosestPowerOfTwo(profilePic, false, true);
        Assert.Equal(new[] { 64, 64 }, new[] { profilePic.width, profilePic.height });
    }

    [Fact]
    public void LocalizationFallsBackToEnglishAndPassesUnknownKeysThrough()
    {
        ILocalizationService loca = LocalizationService.Instance;
        loca.Language = SystemLanguage.German;
        Assert.Equal("OK", loca.GetLocalizedText("ui_ok_btn"));
        // track names typed by the user and unset popup fields go through unchanged
        Assert.Equal("MUD 3", loca.GetLocalizedText("MUD 3"));
        Assert.Equal("", loca.GetLocalizedText(""));
        Assert.Null(loca.GetLocalizedText(null));
    }

    [Fact]
    public void LanguageChangeRaisesItsEventAndRewritesEnabledLocalizedTexts()
    {
        LocalizationService loca = LocalizationService.Instance;
        loca.Language = SystemLanguage.English;
        int changes = 0;
        Action count = () => changes++;
        loca.EventLanguageChanged += count;
        // RaceResultState: one label localized by id, the other disabled and given a name
        LocalizedText winner = Add<LocalizedText>("TXT_WinnerTimeLabel");
        int updates = 0;
        winner.EventTextUpdated += () => updates++;
        winner.SetTextId("ui_new_label");
        Assert.Equal("NEW TIME", winner.GetComponent<Text>().text);
        LocalizedText loser = Add<LocalizedText>("TXT_LoserTimeLabel");
        loser.enabled = false;
        loser.GetComponent<Text>().text = "Anna";
        winner.GetComponent<Text>().text = "<size=48>NEW TIME";

        loca.Language = SystemLanguage.German;
        loca.Language = SystemLanguage.German;
        loca.EventLanguageChanged -= count;
        Assert.Equal(1, changes);
        Assert.Equal(2, updates);
        Assert.Equal("NEW TIME", winner.GetComponent<Text>().text);
        Assert.Equal("Anna", loser.GetComponent<Text>().text);
    }

    const string BaseUrl = "http://game.example/content/fb/";

    /// <summary>ChallengePostData.Encode's payload: s time, t challenge id, n challenger's Facebook id, c car type.</summary>
    static string ChallengePayload()
    {
        Dictionary<string, object> payload = new Dictionary<string, object>();
        payload["s"] = 83456;
        payload["t"] = "5f1e9c0a";
        payload["n"] = "10150000000000001";
        payload["c"] = 2;
        return UrlEncodedData.Encode(payload);
    }

    [Fact]
    public void UrlEncodedDataRoundTripsAChallengePayloadAsUrlSafeText()
    {
        string encoded = ChallengePayload();
        Assert.Matches("^[A-Za-z0-9_-]+$", encoded);
        IDictionary decoded = UrlEncodedData.Decode(encoded) as IDictionary;
        Assert.Equal(83456L, decoded["s"]);
        Assert.Equal("5f1e9c0a", decoded["t"]);
        Assert.Equal("10150000000000001", decoded["n"]);
        Assert.Equal(2L, decoded["c"]);
        Assert.Null(decoded["x"]);
        Assert.ThrowsAny<Exception>(() => UrlEncodedData.Decode("not a payload!"));
    }

    [Fact]
    public void FacebookServiceLogsInSendsSharesAndReadsRequestsAndAppLinks()
    {
        FacebookHost.Reset();
        FacebookHost.SetUser("1001", "Anna", "Anna Berg");
        FacebookHost.AddUser("2002", "Ben", "Ben Cole");
        FacebookService fb = new FacebookService(BaseUrl);
        List<string> calls = new List<string>();
        Action<string> error = e => calls.Add("error " + e);
        fb.Init(null, () => calls.Add("inited"), error);
        Assert.Null(fb.CurrentUser);
        fb.Login(user => calls.Add("login " + user.FullName), error);
        Assert.True(fb.IsLoggedIn);
        Assert.Equal("Anna", fb.CurrentUser.FirstName);

        // FacebookController.Challenge, Invite and Score
        string data = ChallengePayload();
        fb.SendRequest("Can you beat my time?", "Anna drove my track in 1:23.456.", data, id => calls.Add("request " + id), error);
        fb.Invite("Check out this awesome game!", "I love it so much!", id => calls.Add("invite " + id), error);
        string score = BaseUrl + "score.php?a=" + data + "&t=83456&l=English&n=" + Uri.EscapeDataString(fb.CurrentUser.FullName);
        fb.ShareLink(score, post => calls.Add("shared"), error);
        Assert.Equal(data, FacebookHost.SentRequests[0].Data);
        Assert.Null(FacebookHost.SentRequests[1].Data);
        Assert.Equal(new[] { score }, FacebookHost.SharedLinks);

        // ChallengeController.CheckForChallenge: the app link, then the app requests (an invite is deleted)
        FacebookHost.SetAppLink(score);
        fb.GetAppLinkData((url, path, args) => calls.Add(path + " " + (args["a"] == data) + " " + args["n"]), error);
        FacebookHost.AddAppRequest("r1", null);
        FacebookHost.AddAppRequest("r2", data);
        List<FacebookRequestData> requests = null;
        fb.LoadIncomingAppRequests(list => requests = list, error);
        Assert.Null(requests[0].Data);
        Assert.Equal(data, requests[1].Data);
        fb.DeleteAppRequest(requests[0], req => calls.Add("deleted " + (req == requests[0])), (req, e) => calls.Add("error"));
        Assert.Equal("r2", Assert.Single(FacebookHost.IncomingRequests).Key);

        // the challenger's name and picture (RaceResultState.LoadFacebookData)
        fb.RequestUserData("2002", user => fb.LoadProfilePicAsTexture(user, new Vector2(96f, 96f), null,
            tex => calls.Add(user.FirstName + " " + tex.width + "x" + tex.height), null), error);
        fb.Logout();
        Assert.False(fb.IsLoggedIn);
        Assert.Null(fb.CurrentUser);
        Assert.Equal(new[] { "inited", "login Anna Berg", "request 1", "invite 2", "shared", "score True Anna Berg", "deleted True", "Ben 96x96" }, calls);
    }

    [Fact]
    public void FacebookServiceCallsEndInTheirErrorCallbackOnce()
    {
        FacebookHost.Reset();
        FacebookService fb = new FacebookService(BaseUrl);
        List<string> calls = new List<string>();
        Action<string> error = e => calls.Add("error");
        fb.Login(user => calls.Add("login"), error);                         // not initialized
        fb.Init(null, () => { }, error);
        fb.Login(user => calls.Add("login"), error);                         // no user: cancelled
        fb.SendRequest("t", "m", "d", id => calls.Add("request"), error);    // logged out
        fb.LoadIncomingAppRequests(list => calls.Add("requests"), error);
        fb.GetAppLinkData((url, path, args) => calls.Add("link"), error);   // no link
        Assert.Equal(5, calls.Count);
        Assert.All(calls, c => Assert.Equal("error", c));
        Assert.False(fb.IsLoggedIn);
        Assert.Empty(FacebookHost.SentRequests);

        FacebookHost.SetUser("1001", "Anna", "Anna Berg");
        fb.Login(user => { }, error);
        calls.Clear();
        fb.RequestUserData("3003", user => calls.Add("user"), error);
        FacebookRequestData gone = new FacebookRequestData();
        gone.Id = "r9";
        fb.DeleteAppRequest(gone, req => calls.Add("deleted"), (req, e) => calls.Add("error " + req.Id));
        fb.DeleteAppRequest(gone);
        Assert.Equal(new[] { "error", "error r9" }, calls);
    }
}
