using System;
using System.Collections;
using System.Collections.Generic;
using Happy.Facebook;
using Happy.Feedback_;
using Happy.Localization;
using Happy.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The maker's framework Happy as SYNEVO calls it: Feedback, Utils, Localization, Facebook (C5–C7, C11–C13, A15, A18, A27).</summary>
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
}
