/*
 * Checks the tracks TrackController keeps in Unity's persistent data folder, the predefined tracks
 * from PredefinedTracksSettings and PredefinedTracksThumbnails, and helpers in SYNEVOUtils,
 * SYNEVOIdProvider and DebugOutput. Most tests first reach the main menu and save custom tracks
 * with the GameTest helper SaveCustomTrack. They then delete or write files in that folder and
 * read the results back through the controller. The tests that skip the start work only on objects
 * they create themselves.
 */
using System;
using System.IO;
using System.Linq;
using Norvatia;
using SYNEVO;
using SYNEVO.DebugOutputExtensions;
using UnityEngine;
using Xunit;

/// <summary>B9–B14, B17, B27–B31: the tracks kept in the persistent folder, predefined tracks, and the helpers the
/// track list, builder and race use.</summary>
public class TrackStoreTests : GameTest
{
    /// <summary>
    /// The running game's controller, so it is usable only after the game has started.
    /// </summary>
    static TrackController Tracks { get { return RaceAnywhere.Instance.trackController; } }

    static string Saved(string file) { return Path.Combine(Application.persistentDataPath, file); }

    /// <summary>
    /// Id of the second predefined tutorial track, which is built from the settings rather than
    /// loaded from a file.
    /// </summary>
    const string Tutorial2 = "t_Predefined_ui_track_tutorial2_label";

    [Fact]
    public void TrackListIsBuiltAtStartWithoutIncompleteTracks()
    {
        StartToMainMenu();
        TrackData kept = SaveCustomTrack("KEPT", SurfaceType.Tarmac);
        // An empty name or a deleted photo makes a track incomplete; Restart rebuilds the list,
        // which drops such tracks and deletes their files.
        TrackData unnamed = SaveCustomTrack("", SurfaceType.Mud);
        TrackData photoless = SaveCustomTrack("NO PHOTO", SurfaceType.Snow);
        File.Delete(Saved(photoless.imageId + ".jpg"));
        Restart();
        // The two predefined tutorial tracks come first, then the one complete custom track.
        Assert.Equal(new[] { "ui_track_tutorial_label", "ui_track_tutorial2_label", "KEPT" }, Tracks.tracks.Select(t => t.name));
        Assert.False(File.Exists(Saved(unnamed.id + ".json")));
        Assert.False(File.Exists(Saved(unnamed.thumbPathId + ".png")));
        Assert.False(File.Exists(Saved(photoless.id + ".json")));
        Assert.False(File.Exists(Saved(photoless.thumbImageId + ".jpg")));
        Assert.True(File.Exists(Saved(kept.thumbPathId + ".png")));
    }

    [Fact]
    public void TrackIsLoadedFromItsFileOrTheSettingsAndCheckedComplete()
    {
        StartToMainMenu();
        TrackData track = SaveCustomTrack("MY LOOP", SurfaceType.Gravel);
        TrackData loaded = Tracks.LoadTrack(track.id);
        // Tracks saved by SaveCustomTrack have 4 points.
        Assert.Equal(new object[] { "MY LOOP", SurfaceType.Gravel, track.imageId, 4 }, new object[] { loaded.name, loaded.type, loaded.imageId, loaded.points.Length });
        Assert.True(Tracks.IsTrackComplete(track.id));
        Assert.Equal(SurfaceType.Tarmac, Tracks.LoadTrack(Tutorial2).type);
        Assert.True(Tracks.IsTrackComplete(Tutorial2));

        // a file naming images outside the folder is refused
        File.WriteAllText(Saved("tEvil.json"), "{\"id\":\"tEvil\",\"name\":\"EVIL\",\"imageId\":\"../escape\"}");
        Assert.Null(Tracks.LoadTrack("tEvil"));
        Assert.Contains("Error: [TrackCtr] Track tEvil refers to files outside the resource folder", Logs);
        Assert.False(Tracks.IsTrackComplete("tEvil"));

        // A missing thumbnail alone is enough to make a track incomplete.
        File.Delete(Saved(track.thumbImageId + ".jpg"));
        Assert.False(Tracks.IsTrackComplete(track.id));
    }

    [Fact]
    public void TrackIsSavedOncePerIdAndDeletedWithItsImages()
    {
        StartToMainMenu();
        TrackData track = SaveCustomTrack("MY LOOP", SurfaceType.Gravel);
        int count = Tracks.tracks.Count;
        // A JSON round trip gives a separate object with the same id.
        TrackData renamed = JsonData<TrackData>.FromJson(track.ToJson());
        renamed.name = "OTHER";
        // Saving under an existing id replaces the indexed entry instead of adding one, so the
        // count holds and the new instance is the list's last.
        Tracks.SaveTrack(renamed);
        Assert.Equal(count, Tracks.tracks.Count);
        Assert.Same(renamed, Tracks.tracks.Last());
        Assert.Contains("Warning: [TrackCtr] Replacing indexed instance of track " + track.id, Logs);
        Assert.Equal("OTHER", Tracks.LoadTrack(track.id).name);

        Tracks.DeleteTrack(track.id);
        // Deleting removes the JSON and all three images from disk and from ResourceManager.Index.
        foreach (string file in new[] { track.id + ".json", track.imageId + ".jpg", track.thumbImageId + ".jpg", track.thumbPathId + ".png" })
        {
            Assert.False(File.Exists(Saved(file)));
            Assert.DoesNotContain(ResourceManager.Index, r => r.filename + r.extension == file);
        }
        Assert.Equal(count - 1, Tracks.tracks.Count);
        // Predefined tracks are refused with an error, and the list is unchanged.
        Tracks.DeleteTrack(Tutorial2);
        Assert.Contains("Error: Cannot delete predefined tracks", Logs);
        Assert.Equal(count - 1, Tracks.tracks.Count);
    }

    [Fact]
    public void ImagesLoadInTheBackgroundAtPowerOfTwoSizesWhereRequired()
    {
        StartToMainMenu();
        TrackData track = SaveCustomTrack("MY LOOP", SurfaceType.Gravel);
        Texture2D thumb = null, path = null, photo = null;
        // Three loads start at once, each with a null error callback, and finish in the
        // background.
        Tracks.LoadImageThumbnail(track, t => thumb = t, null);
        Tracks.LoadPathThumbnail(track, t => path = t, null);
        Tracks.LoadTrackImage(track, t => photo = t, null);
        Until(() => thumb != null && path != null && photo != null);
        Assert.Equal(new[] { 40, 51, 51, 40, 400, 300 }, new[] { thumb.width, thumb.height, path.width, path.height, photo.width, photo.height });

        // With force_pot each side is moved to a power of two: the 40 x 51 thumbnail comes back 32
        // x 64.
        File.WriteAllText(Saved("force_pot"), "");
        thumb = null;
        Tracks.LoadImageThumbnail(track, t => thumb = t, null);
        Until(() => thumb != null);
        Assert.Equal(new[] { 32, 64 }, new[] { thumb.width, thumb.height });

        string error = null;
        File.Delete(Saved(track.thumbPathId + ".png"));
        // The error callback is called before the assert, with no wait, so a missing file is
        // reported at once, naming the track and the file.
        Tracks.LoadPathThumbnail(track, null, e => error = e);
        Assert.Equal("Error loading Thumbnail for track " + track.id + ": File not found: " + track.thumbPathId + ".png", error);
    }

    [Fact]
    public void PowerOfTwoTexturesAreRequiredByFileDeviceOrGraphics()
    {
        StartToMainMenu();
        // The finally block restores the headless device with full non-power-of-two support, so
        // the following tests are not affected.
        try
        {
            Assert.False(RaceAnywhere.Instance.RequirePowerOfTwoTextures);
            File.WriteAllText(Saved("force_pot"), "");
            Assert.True(RaceAnywhere.Instance.RequirePowerOfTwoTextures);
            File.Delete(Saved("force_pot"));
            // The device model alone can require power of two, even with full support; no support
            // requires it, restricted support does not.
            EngineHost.SetDevice("samsung SM-T211", NPOTSupport.Full);
            Assert.True(RaceAnywhere.Instance.RequirePowerOfTwoTextures);
            EngineHost.SetDevice("Headless", NPOTSupport.None);
            Assert.True(RaceAnywhere.Instance.RequirePowerOfTwoTextures);
            EngineHost.SetDevice("Headless", NPOTSupport.Restricted);
            Assert.False(RaceAnywhere.Instance.RequirePowerOfTwoTextures);
        }
        finally
        {
            EngineHost.SetDevice("Headless", NPOTSupport.Full);
        }
    }

    [Fact]
    public void TrackNameSuggestionCountsOnFromTheSurfacesHighestNumber()
    {
        StartToMainMenu();
        // All are saved as mud, yet SNOW 3 leads to SNOW 4, so the suggestion follows the names;
        // among the MUD names, 7 gives MUD 8, while MUD 1234 and MUDDY do not raise it.
        foreach (string name in new[] { "MUD 2", "MUD 7", "MUD 1234", "SNOW 3", "MUDDY" }) SaveCustomTrack(name, SurfaceType.Mud);
        Assert.Equal("MUD 8", Tracks.GenerateAutomaticTrackName(SurfaceType.Mud));
        Assert.Equal("SNOW 4", Tracks.GenerateAutomaticTrackName(SurfaceType.Snow));
        Assert.Equal("TARMAC 1", Tracks.GenerateAutomaticTrackName(SurfaceType.Tarmac));
        // None has no suggested name and throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => Tracks.GenerateAutomaticTrackName(SurfaceType.None));
    }

    [Fact]
    public void PredefinedTracksComeFromTheSettingsAndTheirThumbnails()
    {
        StartToMainMenu();
        PredefinedTracksSettings settings = PredefinedTracksSettings.Instance;
        // instantiated as the track list does
        PredefinedTracksThumbnails thumbnails = (PredefinedTracksThumbnails)UnityEngine.Object.Instantiate(Resources.Load<PredefinedTracksThumbnails>("UI/PredefinedTracksThumbnails"));
        Assert.True(settings.Validate());
        Assert.True(thumbnails.Validate());
        // Each successful Validate logs All OK once.
        Assert.Equal(2, Logs.Count(l => l == "Log: All OK"));
        TrackData track = settings.BuildTrackData(Tutorial2);
        Assert.Equal(new object[] { Tutorial2, "ui_track_tutorial2_label", SurfaceType.Tarmac }, new object[] { track.id, track.name, track.type });
        Assert.Equal("RaceTutorial2", settings.GetAsset(Tutorial2));
        // Paths[1] is the path thumbnail of the second tutorial track.
        Assert.Same(thumbnails.Paths[1], thumbnails.GetPathThumbnail(Tutorial2));
        Assert.Null(settings.GetAsset("t_Predefined_Desert"));
        Assert.Contains("Error: Did not find predefined track with id t_Predefined_Desert (name Desert", Logs);

        // One asset for two names and a blank name both fail validation, and each problem is
        // logged on its own.
        settings.Assets = new[] { "RaceTutorial1" };
        settings.Names[1] = " ";
        Assert.False(settings.Validate());
        Assert.Contains("Error: Entry 1 of Names is empty", Logs);
        Assert.Contains("Error: Assets has 1 entries, but there are 2 track names", Logs);
        thumbnails.Paths = new Sprite[] { null, null, null };
        Assert.False(thumbnails.Validate());
    }

    [Fact]
    public void TimesAreWrittenAsMinutesSecondsAndMilliseconds()
    {
        // 62003 ms is 1 minute, 2 seconds and 3 ms; the second argument adds a sign, + for zero.
        Assert.Equal("1:02.003", SYNEVOUtils.FormatTimeMs(62003));
        Assert.Equal("+0:00.000", SYNEVOUtils.FormatTimeMs(0, true));
        Assert.Equal("-0:01.250", SYNEVOUtils.FormatTime(TimeSpan.FromMilliseconds(-1250), true));
    }

    [Fact]
    public void FollowersHeadingIsTakenAheadOnTheSpline()
    {
        MegaShape shape = Add<MegaShape>("Track");
        // An open spline, as the last argument is false, running 100 along x from the origin and
        // then 100 along z.
        shape.BuildSpline(0, new[] { Vector3.zero, new Vector3(100f, 0f, 0f), new Vector3(100f, 0f, 100f) }, false);
        MegaShapeFollow follower = Add<MegaShapeFollow>("Follower");
        follower.target = shape;
        // With 10 and 1 the follower ends at (11, 0, 0) on the first leg, heading along x; with
        // 150 and 5 it is on the second leg, heading along z.
        Near(Vector3.right, SYNEVOUtils.GetFollowerDirection(follower, 10f, 1f));
        Near(new Vector3(11f, 0f, 0f), follower.transform.position);
        Near(Vector3.forward, SYNEVOUtils.GetFollowerDirection(follower, 150f, 5f));
    }

    [Fact]
    public void IdsAreTheDevicesHashOfTheNameWithTheirKindsLetter()
    {
        Texture2D photo = new Texture2D(4, 4) { name = "photo" };
        string id = SYNEVOIdProvider.GetIdFor(photo);
        // The letter i plus the hash of the device id joined to the texture's name: 41 characters,
        // 40 of them the hash.
        Assert.Equal("i" + IdProvider.GetShaHashStringFor(SystemInfo.deviceUniqueIdentifier + "photo"), id);
        Assert.Equal(41, id.Length);
        TrackData track = new TrackData();
        // t plus 40 lowercase hex digits, kept on the track so GetIdFor returns it; each call
        // makes a new one.
        string random = SYNEVOIdProvider.GetRandomIdFor(track);
        Assert.Matches("^t[0-9a-f]{40}$", random);
        Assert.Equal(random, SYNEVOIdProvider.GetIdFor(track));
        Assert.NotEqual(random, SYNEVOIdProvider.GetRandomIdFor(track));
    }

    [Fact]
    public void TexturesCamerasAndSceneObjectsAreDescribedLineByLine()
    {
        // Each line gets a leading tab and ends with a newline, the last one included.
        Assert.Equal("\ta\n\tb\n", "a\nb".IndentAllLines());
        Assert.Contains("width: 512\n", new RenderTexture(512, 400, 24).Describe());
        Assert.Contains("height: 400\n", new Texture2D(512, 400).Describe());
        Camera cam = Add<Camera>("RenderToTexCam");
        cam.orthographic = true;
        Assert.Contains("orthographic: True\n", cam.Describe());
        Assert.Equal("[\"a\", \"b\"]", DebugOutput.DescribeArray(new[] { "a", "b" }));
        GameObject capsule = new GameObject("Capsule", typeof(CapsuleCollider)) { layer = 9 };
        capsule.transform.SetParent(new GameObject("RecordedPoints").transform, false);
        // Mask 1 << 9 selects layer 9, so only the capsule is described, under its parent path,
        // with its layer and components.
        Assert.Equal("\nRecordedPoints.Capsule\n\tLayer: 9\n\tUnityEngine.Transform\n\tUnityEngine.CapsuleCollider", DebugOutput.DescribeScene(1 << 9));
    }

    [Fact]
    public void CarEffectsSceneDrivesTheCarFromItsSliders()
    {
        StartToMainMenu();
        CarEffectsTestBehaviour scene = Add<CarEffectsTestBehaviour>("CarEffectsTest");
        scene.carToSpawn = CarType.PoloGTI;
        Frames(1);
        Assert.NotNull(scene.car);
        Assert.Contains("Velocity factor (0.00):", EngineHost.GuiLabels);
        // Slider 0 sets velocity and slider 1 drift, as the labels read back show.
        EngineHost.DragGuiSlider(0, 0.8f);
        EngineHost.DragGuiSlider(1, -0.5f);
        Frames(2);
        Assert.Contains("Drift factor (-0.50):", EngineHost.GuiLabels);
        // drift -0.5 at velocity 0.8 turns the model 36° from its -90° fix
        Assert.Equal(360f - 126f, scene.car.carModel.localEulerAngles.y, 2);
    }
}
