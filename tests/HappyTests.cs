using System;
using Happy.Feedback_;
using Happy.Utils;
using UnityEngine;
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
}
