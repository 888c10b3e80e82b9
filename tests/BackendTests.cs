/*
 * Tests of the game's server client and of the screens that call it directly, run against the test
 * server `Game.Server`. Each test first brings the game to its main menu. The tests then queue
 * requests, open popups or press screen buttons, waiting frames with `Until` and `Frames`. They
 * check the results against the server's list of asked paths, the logs and the texts shown. Two
 * tests start servers of their own: a second backend for the live stage, and a bare HTTP listener
 * that holds its answer back.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using LitJson;
using Norvatia;
using Norvatia.Backend;
using Norvatia.Canvas;
using StandIns;
using SYNEVO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>C1–C3, C18–C20: the game server's client, its requests and the screens that use it directly.</summary>
public class BackendTests : OnlineGameTest
{
    /// <summary>
    /// Queues three requests, and the dequeue callback of each stamps the game time it left the
    /// queue. The second request aborts itself from its start callback. The test checks that sends
    /// are about a second apart, that the aborted request answers null and that the missing page
    /// gives a 404 error code.
    /// </summary>
    [Fact]
    public void RequestsGoOutOneASecondWithTheirStatusAndAnAbortedOneAnswersNull()
    {
        StartToMainMenu();
        BackendClient.Response[] answers = new BackendClient.Response[3];
        bool[] answered = new bool[3];
        float[] sent = new float[3];
        string[] paths = { "index.php", "index.php", "nothing.php" };
        for (int i = 0; i < 3; i++)
        {
            // Copies the index because a `for` loop's variable is shared by all its closures, so
            // every callback capturing `i` would see 3.
            int n = i;
            BackendClient.Request request = new BackendClient.Request(paths[n], r => { answers[n] = r; answered[n] = true; })
                .SetDequeueCallback(r => sent[n] = Time.time);
            // the second is aborted by the user as soon as it is sent
            if (n == 1) request.SetWwwStartCallback(w => BackendClient.AbortCurrentRequest());
            BackendClient.AddRequest(request);
        }
        // Waits on the flags rather than on the answers, because the aborted request's answer
        // stays null.
        Until(() => answered.All(a => a));
        Assert.Equal(new[] { 200, 404 }, new[] { answers[0].code, answers[2].code });
        Assert.True(answers[0].isSuccessCode && answers[2].isErrorCode);
        Assert.Null(answers[1]);
        // Rounds each gap to a tenth to absorb frame timing: a gap of 1.02 s becomes 1.0 and
        // passes.
        Assert.Equal(new[] { 1.0, 1.0 }, new[] { sent[1] - sent[0], sent[2] - sent[1] }.Select(d => System.Math.Round(d, 1)));
        Assert.Contains("Log: Sending " + Game.Server.BaseAddress + "nothing.php", Logs);
        Assert.Contains("Warning: Aborted request " + Game.Server.BaseAddress + "index.php .", Logs);

        // a server that answers after more than a second, with a status line without a reason phrase: the next request waits for it
        System.Net.Sockets.TcpListener probe = new(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        string slowAddress = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using System.Net.HttpListener slow = new();
        slow.Prefixes.Add(slowAddress);
        slow.Start();
        System.Net.HttpListenerContext asked = null;
        // Keeps the context of the slow request when it arrives, without answering, so the test
        // decides when the answer goes out.
        slow.BeginGetContext(a => asked = slow.EndGetContext(a), null);
        BackendClient.Response late = null, next = null;
        float nextSent = 0f;
        // `SetBaseAddress` sends only this request to the slow listener, while the next one still
        // goes to `Game.Server`.
        BackendClient.AddRequest(new BackendClient.Request("slow.php", r => late = r).SetBaseAddress(slowAddress));
        BackendClient.AddRequest(new BackendClient.Request("index.php", r => next = r).SetDequeueCallback(r => nextSent = Time.time));
        Until(() => asked != null);
        // After 75 frames with the first answer held back, the following request must still be
        // queued, so its send stamp is still 0.
        Frames(75);
        Assert.Equal(0f, nextSent);
        float answeredAt = Time.time;
        // An empty status description gives a status line with no reason phrase. The assertions
        // below expect that response to be read as code 200.
        asked.Response.StatusDescription = "";
        asked.Response.Close();
        Until(() => next != null);
        Assert.Equal(new[] { 200, 200 }, new[] { late.code, next.code });
        // The next request went out only after the slow one was answered, so the queue waited for
        // it.
        Assert.True(answeredAt < nextSent);
    }

    /// <summary>
    /// Ping asks the server's `index.php`, and its JSON answer is expected to hold `Status` "OK"
    /// and `Tokens` "1".
    /// </summary>
    [Fact]
    public void PingAsksTheServersIndex()
    {
        StartToMainMenu();
        Assert.True(SYNEVO.Backend.isReady);
        Assert.Equal(Game.Server.BaseAddress + "index.php", SYNEVO.Backend.GetUrlFor("index.php"));
        BackendClient.Response pong = null;
        SYNEVO.Backend.Ping(r => pong = r);
        Until(() => pong != null);
        JsonData index = JsonMapper.ToObject(pong.www.text);
        Assert.Equal(new[] { "OK", "1" }, new[] { (string)index["Status"], (string)index["Tokens"] });
    }

    /// <summary>
    /// With a merchant finder address, the start screen asks first and opens the address only after
    /// OK, which `EngineHost.OpenedUrls` records. Without one, the server's error is shown in a
    /// popup and nothing more is opened. Both attempts ask `merchantFinder.php`.
    /// </summary>
    [Fact]
    public void MerchantFinderOpensTheServersUrlAfterAskingOrTellsItFoundNone()
    {
        StartToMainMenu();
        UIPanel start = Ra.UI.GetPanel("StartScreen");
        start.OpenMerchantFinder();
        Popup leave = ShownPopup("GenericPopup");
        Assert.Equal("Find a dealer near you on " + Game.Server.MerchantFinderUrl + ". This leaves the game. Open it?", Description(leave));
        leave.OnOK();
        Until(() => start.shown);
        Assert.Equal(new[] { Game.Server.MerchantFinderUrl }, EngineHost.OpenedUrls);

        Frames(10);
        Game.Server.MerchantFinderUrl = null;
        start.OpenMerchantFinder();
        Popup error = ShownPopup("GenericPopup");
        Assert.Equal("Something went wrong: 404 - No Merchant Finder found!", Description(error));
        error.OnConfirmed();
        Until(() => start.shown);
        Assert.Single(EngineHost.OpenedUrls);
        Assert.Equal(2, Game.Server.Asked.Count(r => r == "merchantFinder.php"));
    }

    /// <summary>
    /// Starts a second backend on the data folder `.live` and points the live address at it. Each
    /// switch toggles the stage, first to Live and then back to Development, and updates the button
    /// text. A ping then tells the servers apart by their `Tokens`, "0" on live and "1" on
    /// development.
    /// </summary>
    [Fact]
    public void SwitchBackendSendsToTheLiveServerAndBack()
    {
        StartToMainMenu();
        using BackendServer live = BackendServer.Start(Path.Combine(DataPath, ".live"));
        BackendClient.instance.liveAddress = live.BaseAddress;
        UIPanel start = Ra.UI.GetPanel("StartScreen");
        foreach (BackendClient.Stage stage in new[] { BackendClient.Stage.Live, BackendClient.Stage.Development })
        {
            start.SwitchBackend();
            Assert.Equal(stage, BackendClient.instance.stage);
            Assert.Equal("Switch BE\n(" + stage + ")", Ra.UI.GetText("StartScreen", "TXT_BeSwitch"));
            BackendClient.Response pong = null;
            SYNEVO.Backend.Ping(r => pong = r);
            Until(() => pong != null);
            Assert.Equal(stage == BackendClient.Stage.Live ? "0" : "1", (string)JsonMapper.ToObject(pong.www.text)["Tokens"]);
        }
        // The live server saw exactly one request, so after switching back to Development the ping
        // went to `Game.Server` again.
        Assert.Equal(new[] { "index.php" }, live.Asked);
    }

    /// <summary>The backend test screen beside the running game, with its texts, buttons and list button prefab.</summary>
    [Fact]
    public void BackendTestScreenListsSignsUpUploadsAndDownloadsTheChain()
    {
        StartToMainMenu();
        // Both tracks share one image id, and `other` is saved again with it so that its stored
        // data holds the shared id.
        TrackData track = SaveTrack(), other = SaveTrack("TARMAC 2");
        other.imageId = track.imageId;
        Ra.trackController.SaveTrack(other);
        FacebookHost.SetUser("1001", "Anna", "Anna Berg");
        Ra.UI.GetPanel("StartScreen").FbConnect();
        // The list button prefab that `Resources.Load` below returns: a button with a behaviour
        // and a child `Text` as its label.
        EngineHost.RegisterPrefab("BackendTest/Button", go =>
        {
            go.AddComponent<Button>();
            go.AddComponent<ButtonBehaviour>();
            new GameObject("Label").AddComponent<Text>().transform.SetParent(go.transform, false);
        });
        GameObject screen = new GameObject("BackendTest");
        // The screen stays inactive while its fields are wired, so the behaviour does not wake
        // before they are set. `SetActive(true)` then starts it.
        screen.SetActive(false);
        BackendTestBehaviour test = screen.AddComponent<BackendTestBehaviour>();
        test.contentRect = new GameObject("Content").AddComponent<RectTransform>();
        test.btnPrefab = Resources.Load<ButtonBehaviour>("BackendTest/Button");
        Text[] texts = new[] { "Overview", "TrackDetails", "ChallengeDetails", "UploadLog", "DownloadLog" }.Select(n => new GameObject(n).AddComponent<Text>()).ToArray();
        test.overviewTxt = texts[0];
        test.trackDetailsTxt = texts[1];
        test.challengeDetailsTxt = texts[2];
        test.uploadLog = texts[3];
        test.challengeDownloadLog = texts[4];
        test.signupBtn = new GameObject("Signup").AddComponent<Button>();
        test.uploadBtn = new GameObject("Upload").AddComponent<Button>();
        test.checkChallenge = new GameObject("Download").AddComponent<Button>();
        screen.SetActive(true);
        Frames(1);

        Assert.Equal("Resources in total: " + ResourceManager.Index.Count, test.overviewTxt.text);
        ButtonBehaviour[] rows = test.contentRect.GetComponentsInChildren<ButtonBehaviour>();
        // One row is expected per indexed resource other than the `.png` ones.
        Assert.Equal(ResourceManager.Index.Count(r => r.extension != ".png"), rows.Length);
        // Rows are labelled with the resource id followed by "(.json)", and clicking the track's
        // row fills the track and challenge details.
        rows.Single(r => r.label.text == track.id + "(.json)").GetButton().onClick.Invoke();
        Assert.Equal("Track\nId " + track.id + "\nImageId " + track.imageId + "\nName TARMAC 1\nSurfaceType Tarmac", test.trackDetailsTxt.text);
        Assert.EndsWith("\nTrackId " + track.id + "\nChallengerId 1001", test.challengeDetailsTxt.text);

        test.signupBtn.onClick.Invoke();
        Until(() => test.uploadLog.text.Length > 0);
        Assert.Equal("Signed up with token " + SYNEVO.Backend.token, test.uploadLog.text);
        test.checkChallenge.onClick.Invoke();
        // Download with nothing selected only logs that no challenge was chosen.
        Assert.Equal("Start downloading challenge ..\nYou did not select a challenge to download yet!", test.challengeDownloadLog.text);
        test.uploadBtn.onClick.Invoke();
        // The upload is done once the log ends with the download hint. Its last three requests are
        // the track, the image and the challenge.
        Until(() => test.uploadLog.text.EndsWith("\nYou may download now."));
        Assert.Equal(new[] { "uploadTrack.php", "uploadImage.php", "uploadChallenge.php" }, Game.Server.Asked.Skip(Game.Server.Asked.Count - 3));
        Assert.Contains("\nUploading track " + track.id + " ... done.\nURL: " + Ra.cache.lastImageUrl + "\nUploading challenge ", test.uploadLog.text);
        // another track on the same photo is being uploaded when the challenge is downloaded: the challenge's own track comes
        rows.Single(r => r.label.text == other.id + "(.json)").GetButton().onClick.Invoke();
        test.uploadBtn.onClick.Invoke();
        test.checkChallenge.onClick.Invoke();
        // Waits until the second track's image upload has begun, then deletes the first track's
        // files, so the download has to fetch them again.
        Until(() => Game.Server.Asked.Count(r => r == "uploadImage.php") == 2);
        ResourceManager.DeleteFile(track.id + ".json");
        ResourceManager.DeleteFile(track.imageId + ".jpg");
        Until(() => Application.loadedLevelName == "RaceStatic");
        // Takes the five requests before the last two: the download request lies between the
        // second upload's steps.
        Assert.Equal(new[] { "uploadTrack.php", "downloadChallenge.php", "uploadImage.php", "getCdnDownloadLink.php", "uploadChallenge.php" },
            Game.Server.Asked.Skip(Game.Server.Asked.Count - 7).Take(5));
        Assert.Equal(track.id, Ra.cache.selectedChallenge.trackId);
        // The download restored the deleted track file and photo, and selected the challenge's own
        // track rather than `other`.
        Assert.True(ResourceManager.FileExists(track.id + ".json") && ResourceManager.FileExists(track.imageId + ".jpg"));
        Assert.Equal(track.id, Ra.GetSelectedTrackId());
    }
}
