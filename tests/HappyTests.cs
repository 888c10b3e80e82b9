using System;
using Happy.Feedback_;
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
}
