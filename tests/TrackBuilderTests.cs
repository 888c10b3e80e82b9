/*
 * Drives the track builder through the menu UI with simulated mouse input and panel buttons, then
 * checks the builder's state, the files it saved and the panels shown. Each test calls OpenBuilder
 * first, because it sets builder and subscribes the handler that appends every state the builder
 * reports to states. Now, the length of states and ranges of it then show the order the builder
 * went through. TakePhoto feeds a blank picture through AndroidCamera.nextPicture, Draw strokes a
 * circle, and Bake presses Continue; the tests use them in that order.
 */
using System.Collections.Generic;
using System.IO;
using SYNEVO;
using UnityEngine;
using Xunit;
using State = SYNEVO.TrackBuilderBehaviour.State;

/// <summary>B1–B8, A22, B26: a track built in the menu from a photo, drawn with the mouse, baked, given a surface and
/// named after its first race.</summary>
public class TrackBuilderTests : GameTest
{
    /// <summary>
    /// Set by OpenBuilder; test bodies read the builder's track, spline, canvas and camera through
    /// it.
    /// </summary>
    TrackBuilderBehaviour builder;
    /// <summary>
    /// Every state reported after a change, oldest first; xUnit makes a new instance for each fact,
    /// so the list starts empty in each test.
    /// </summary>
    readonly List<State> states = new List<State>();

    /// <summary>
    /// Idle while nothing has been reported, otherwise the newest state.
    /// </summary>
    State Now { get { return states.Count == 0 ? State.Idle : states[states.Count - 1]; } }

    /// <summary>The track list's builder button, from the menu of a game whose builder tutorial is done unless asked.</summary>
    void OpenBuilder(bool tutorialDone = true)
    {
        // With false the stored flag is left untouched, so the builder tutorial runs only if
        // nothing earlier in the test set it.
        if (tutorialDone) PlayerPrefs.SetInt("synevo.tutorial.creator", 1);
        StartToMainMenu();
        builder = TrackBuilderBehaviour.Instance;
        // Subscribed once the menu is up, so states reported before this are not recorded.
        builder.EventAfterStateChange += s => states.Add(s);
        Panel("TrackSelect").TrackBuilder();
        // Returns only when the state is ChooseSource and the source popup is shown.
        Until(() => Now == State.ChooseSource && Panel("TrackBuilderPopupSource").shown);
    }

    /// <summary>The source popup's camera (or gallery) button, the device giving a picture of that size.</summary>
    void TakePhoto(int width, int height, bool gallery = false)
    {
        // The picture the next camera or gallery pick returns: a blank PNG of the asked size.
        AndroidCamera.nextPicture = new Texture2D(width, height).EncodeToPNG();
        // One camera, so TakePicture takes a photo instead of showing the no-camera popup.
        EngineHost.SetCameraCount(1);
        int before = states.Count;
        if (gallery) Panel("TrackBuilderPopupSource").BrowseGallery();
        else Panel("TrackBuilderPopupSource").TakePicture();
        // Waits for two new entries, counted from before the button press: the taking state and
        // the one that follows it.
        Until(() => states.Count >= before + 2);
        Frames(3);
    }

    /// <summary>Presses at the circle's right end, runs the finger round it in arcs of about 60 px a frame, and holds it
    /// at the start until the markers catch up and close the loop.</summary>
    void Draw(float turn = 2f * Mathf.PI)
    {
        // The circle is centred at (640, 400) with radius 250, so angle 0 puts its start at x =
        // 890.
        Vector3 start = new Vector3(890f, 400f, 0f);
        EngineHost.SetMousePosition(start);
        EngineHost.SetButton("mouse:0", true);
        Frames(2);
        // Steps of 0.24 rad move 250 * 0.24 = 60 px along the arc per frame; a full turn takes 27
        // steps, the last at a = 6.24.
        for (float a = 0f; a < turn; a += 0.24f)
        {
            EngineHost.SetMousePosition(new Vector3(640f + 250f * Mathf.Cos(a), 400f + 250f * Mathf.Sin(a), 0f));
            Frames(1);
        }
        // Only a full turn brings the finger back to its start; with a half turn it stays near
        // (390, 405) and the loop is left open.
        if (turn >= 2f * Mathf.PI) EngineHost.SetMousePosition(start);
        // 20 frames with the button held let the markers reach the finger before it is released.
        Frames(20);
        EngineHost.SetButton("mouse:0", false);
        Frames(2);
    }

    void Bake()
    {
        Panel("TrackBuilderDrawing").TrackBuilderDrawingContinue();
        // Baking is done once the builder reports SelectSurface.
        Until(() => Now == State.SelectSurface);
    }

    /// <summary>
    /// Files are checked in Unity's persistent data folder, which also holds the force_pot marker.
    /// </summary>
    static string Saved(string file) { return Path.Combine(Application.persistentDataPath, file); }

    [Fact]
    public void OpensFromTheTrackListOnTheChoiceOfSource()
    {
        OpenBuilder();
        Assert.IsType<TrackBuilderState>(RaceAnywhere.Instance.CurrentGameState);
        // The cache flag is set while the builder state is current and cleared when the builder is
        // left.
        Assert.True(RaceAnywhere.Instance.cache.isBuildingTrack);
        Frames(20);
        Assert.True(Panel("TrackBuilderPopupSource").shown);
        Assert.False(Panel("TrackSelect").shown);
        Assert.False(Panel("Options").shown);
        // While the source is chosen, the menu camera sits on its Back animation with the blur
        // active; the blur is bypassed once a photo is shown.
        Assert.True(RaceAnywhere.Instance.menuCam.animator.GetCurrentAnimatorStateInfo(0).IsName("Back"));
        Assert.False(Camera.main.GetComponent<Blur>().bypass);
    }

    [Fact]
    public void PhotoComesFromTheCameraWhereThereIsOneOrFromTheGallery()
    {
        OpenBuilder();
        // With no camera, TakePicture shows the generic popup rather than taking a photo.
        EngineHost.SetCameraCount(0);
        Panel("TrackBuilderPopupSource").TakePicture();
        Popup noCamera = ShownPopup("GenericPopup");
        Assert.Equal("This device has no camera. Please choose a photo from the gallery.", Description(noCamera));
        noCamera.OnConfirmed();
        // Three entries by now: the ChooseSource from opening, then two more ending in
        // ChooseSource after the popup is confirmed.
        Until(() => Now == State.ChooseSource && states.Count == 3);
        Assert.Contains("Warning: No camera detected", Logs);

        // No picture ready, so the gallery pick fails and the builder goes back to ChooseSource,
        // entries 3 and 4 of states.
        AndroidCamera.nextPicture = null;
        Frames(10);
        Panel("TrackBuilderPopupSource").BrowseGallery();
        Until(() => states.Count == 5);
        Assert.Equal(new[] { State.TakeGalleryPicture, State.ChooseSource }, states.GetRange(3, 2));
        Assert.Contains("Log: Picture was not picked!", Logs);

        Frames(10);
        TakePhoto(640, 480, gallery: true);
        Assert.Contains("Log: [AndroidImagePicker] loaded 640 x 480 pixel image", Logs);
        // The width stays 640, and the texture the track holds is the very one the background
        // image shows.
        Assert.Equal(640, builder.track.backgroundTexture.width);
        Assert.Same(builder.track.backgroundTexture, builder._background.texture);
        Assert.Equal(State.StartDrawing, Now);
        Assert.True(Camera.main.GetComponent<Blur>().bypass);

        // back before drawing, and a touch while the drawing panel goes: the choice of source again
        Frames(10);
        // Back is pressed and the button goes down and up while the drawing panel closes; that
        // touch must not start a stroke.
        Panel("TrackBuilderDrawing").TrackBuilderDrawingBack();
        EngineHost.SetButton("mouse:0", true);
        Frames(2);
        EngineHost.SetButton("mouse:0", false);
        Until(() => Now == State.ChooseSource && Panel("TrackBuilderPopupSource").shown);
        // The last two entries show that nothing came between StartDrawing and ChooseSource, so
        // the touch drew nothing.
        Assert.Equal(new[] { State.StartDrawing, State.ChooseSource }, states.GetRange(states.Count - 2, 2));
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }

    [Fact]
    public void PhotoIsCheckedAndFittedBeforeDrawing()
    {
        OpenBuilder();
        // An empty force_pot file makes power-of-two textures required, as TrackStoreTests checks.
        File.WriteAllText(Saved("force_pot"), "");
        // Both sizes are refused with the NO VALID PICTURE popup, after which the builder returns
        // to ChooseSource.
        foreach (int[] bad in new[] { new[] { 300, 200 }, new[] { 1000, 400 } })
        {
            TakePhoto(bad[0], bad[1]);
            Popup popup = ShownPopup("GenericPopup");
            Assert.Equal("NO VALID PICTURE", popup.transform.Find("Content/titleTxt").GetComponent<UnityEngine.UI.Text>().text);
            popup.OnConfirmed();
            Until(() => Now == State.ChooseSource);
            Frames(10);
        }
        // 2200 x 1650 fits into 2048 x 1536, then each side to its power of two within 2048 x 1024
        TakePhoto(2200, 1650);
        Assert.Equal(State.StartDrawing, Now);
        Assert.Equal(new Vector2(2048, 1024), new Vector2(builder.track.backgroundTexture.width, builder.track.backgroundTexture.height));
        // The background is shown at 1280 x 640, the same 2:1 ratio as the 2048 x 1024 texture.
        Assert.Equal(new Vector2(1280, 640), builder._background.rectTransform.sizeDelta);
    }

    [Fact]
    public void LoopIsDrawnClosedOrFailsAndIsRedrawn()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        // A half turn leaves the finger far from the start, so release ends in DrawError.
        Draw(Mathf.PI);
        Assert.Equal(State.DrawError, Now);
        Assert.Contains("Log: Track not closed!", Logs);

        // Redraw clears the recorded points and returns to StartDrawing.
        Panel("TrackBuilderDrawing").TrackBuilderDrawingRedraw();
        Until(() => Now == State.StartDrawing);
        Assert.Empty(builder.track.recordedPoints);
        Draw();
        Assert.Equal(State.DrawingCompleted, Now);
        MegaSpline spline = builder.track.megaShape.splines[0];
        Assert.True(spline.closed);
        // A full circle is about 2π * 250 ≈ 1571 px long, and at least 20 points must be recorded
        // along it.
        Assert.True(builder.track.recordedPoints.Count >= 20);
        // Each recorded point becomes one knot of the closed spline and has one marker in
        // recordedPointsViz.
        Assert.Equal(builder.track.recordedPoints.Count, spline.knots.Count);
        Assert.Equal(builder.track.recordedPoints.Count, builder.track.recordedPointsViz.Count);

        Frames(10);
        Panel("TrackBuilderDrawing").TrackBuilderDrawingBack();
        Until(() => Now == State.ChooseSource && Panel("TrackBuilderPopupSource").shown);
        // Leaving for the choice of source deactivates the spline's game object.
        Assert.False(builder.track.megaShape.gameObject.activeSelf);
    }

    [Fact]
    public void FingerTurningBackAcrossTheTrackAddsNoPoint()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        // the points' canvas as Unity places a camera's canvas: at its plane distance, a pixel the camera's world size
        builder._recordedPointsParent.position = new Vector3(0f, 0f, builder._recordedPointsParent.GetComponent<Canvas>().planeDistance);
        builder._recordedPointsParent.localScale = Vector3.one * (2f * builder._trackBuilderCam.orthographicSize / Screen.height);
        // left along the bottom, up, right above it and a sharp turn up-left, the finger held at each corner till the
        // points, 40 px apart, reach it
        Vector3[] corners = { new Vector3(1000f, 140f), new Vector3(199f, 140f), new Vector3(199f, 301f), new Vector3(680f, 301f), new Vector3(649.5f, 353.8f) };
        EngineHost.SetMousePosition(corners[0]);
        EngineHost.SetButton("mouse:0", true);
        Frames(2);
        for (int c = 1; c < corners.Length; c++)
        {
            // Leg lengths: 801 px left, 161 px up, 481 px right, then about 61 px at 120° from the
            // last leg's heading.
            float length = Vector3.Distance(corners[c - 1], corners[c]);
            // Steps of 60 px along each leg, the last clamped to the corner; the 161 px leg is
            // visited at 60, 120 and 161.
            for (float d = 60f; d < length + 60f; d += 60f)
            {
                EngineHost.SetMousePosition(corners[c - 1] + (corners[c] - corners[c - 1]).normalized * Mathf.Min(d, length));
                Frames(1);
            }
            // 10 frames at each corner let the 40 px points catch up with the finger.
            Frames(10);
        }
        // Count taken after the sharp turn, to compare with the count after the backward move.
        int points = builder.track.recordedPoints.Count;
        // the finger turned back down-right: the bottom side stops the ray far off, but the turn is too sharp
        EngineHost.SetMousePosition(new Vector3(785f, 118f));
        Frames(3);
        Assert.Equal(points, builder.track.recordedPoints.Count);
    }

    [Fact]
    public void DrawnLoopIsSmoothedWithEachKnotsHandlesInLine()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        Draw();
        MegaShape shape = builder.track.megaShape;
        // The shape's smoothness is expected at 0.9.
        Assert.Equal(0.9f, shape.smoothness);
        foreach (MegaKnot knot in shape.splines[0].knots)
        {
            // back runs from the in-handle to the knot and ahead from the knot to the out-handle;
            // both nonzero, with a dot product of their directions above 0.999 (under about 2.6°),
            // means the handles lie in line through the knot.
            Vector3 back = knot.p - knot.invec, ahead = knot.outvec - knot.p;
            Assert.True(back.magnitude > 0.01f && ahead.magnitude > 0.01f);
            Assert.True(Vector3.Dot(back.normalized, ahead.normalized) > 0.999f);
        }
    }

    [Fact]
    public void ContinueBakesThumbnailsAndSavesTheTrackWithItsPhoto()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        Draw();
        // Count taken before baking, to compare with the saved file.
        int points = builder.track.recordedPoints.Count;
        Bake();
        TrackData track = RaceAnywhere.Instance.cache.buildingTrackData;
        Assert.Equal(track.id, RaceAnywhere.Instance.GetSelectedTrackId());
        // Read back from disk, not taken from the cache.
        TrackData saved = RaceAnywhere.Instance.trackController.LoadTrack(track.id);
        Assert.Equal(points, saved.points.Length);
        // A freshly baked track has no surface and an empty name; both are set in later steps.
        Assert.Equal(SurfaceType.None, saved.type);
        Assert.Equal("", saved.name);
        // the photo, its 400 x 512 thumbnail and the 512 x 400 picture of the path
        foreach (KeyValuePair<string, Vector2> image in new Dictionary<string, Vector2> {
            { track.imageId + ".jpg", new Vector2(800, 600) }, { track.thumbImageId + ".jpg", new Vector2(400, 512) }, { track.thumbPathId + ".png", new Vector2(512, 400) } })
        {
            // Texture2D.LoadImage resizes the 1 x 1 texture to the decoded image, so its size is
            // the file's.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(Saved(image.Key)));
            Assert.Equal(image.Value, new Vector2(texture.width, texture.height));
        }
        Frames(5);
        Assert.True(Panel("TrackBuilderTrackType").shown);
        // The menu camera moves to its TrackType animation for the surface step.
        Assert.True(RaceAnywhere.Instance.menuCam.animator.GetCurrentAnimatorStateInfo(0).IsName("TrackType"));
        Assert.DoesNotContain(Logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void SurfaceIsPickedThenBackDeletesTheTrackAndContinueGoesToTheCars()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        Draw();
        Bake();
        TrackData first = RaceAnywhere.Instance.cache.buildingTrackData;
        UIPanel type = Panel("TrackBuilderTrackType");
        // Picking mud selects that surface and activates the background at mud's enum index.
        type.TrackBuilderTTSelMud();
        Assert.Equal(SurfaceType.Mud, RaceAnywhere.Instance.GetSelectedSurfaceType());
        Assert.True(BackgroundSelectorController.Instance.backgrounds[(int)SurfaceType.Mud].activeSelf);
        Frames(10);
        // Back from the surface step returns to DrawingCompleted, deletes the baked track's JSON
        // and photo, and resets the surface to None.
        type.TrackBuilderTTSelBack();
        Until(() => Now == State.DrawingCompleted);
        Assert.False(File.Exists(Saved(first.id + ".json")));
        Assert.False(File.Exists(Saved(first.imageId + ".jpg")));
        Assert.Equal(SurfaceType.None, RaceAnywhere.Instance.GetSelectedSurfaceType());

        Frames(10);
        Bake();
        TrackData second = RaceAnywhere.Instance.cache.buildingTrackData;
        Frames(10);
        type.TrackBuilderTTSelSnow();
        Frames(10);
        // Continue writes the chosen snow surface into the saved track and opens car selection
        // with this track selected.
        type.TrackBuilderTTSelContinue();
        Until(() => Panel("CarSelect").shown);
        Assert.Equal(SurfaceType.Snow, RaceAnywhere.Instance.trackController.LoadTrack(second.id).type);
        Assert.Equal(second.id, RaceAnywhere.Instance.GetSelectedTrackId());
        Assert.True(Panel("Options").shown);
    }

    [Fact]
    public void BackFromTheChoiceOfSourceLeavesTheBuilderForTheMenu()
    {
        OpenBuilder();
        Frames(10);
        Panel("TrackBuilderPopupSource").TrackBuilderPopupSourceBackButton();
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && Panel("TrackSelect").shown);
        // states already held ChooseSource, so Idle here means the builder reported Idle when it
        // was left.
        Assert.Equal(State.Idle, Now);
        Assert.False(RaceAnywhere.Instance.cache.isBuildingTrack);
        Frames(20);
        Assert.False(Panel("TrackBuilderPopupSource").shown);
        Assert.True(Panel("Options").shown);

        // Reopening from the track list reaches ChooseSource again, so a second build can start
        // after leaving.
        Panel("TrackSelect").TrackBuilder();
        Until(() => Now == State.ChooseSource);
    }

    [Fact]
    public void TutorialPopupsGuideTheFirstBuild()
    {
        OpenBuilder(tutorialDone: false);
        Popup source = ShownPopup("TutorialPopup");
        Assert.Equal("TUTORIAL", source.transform.Find("Content/titleTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Pick a photo for your track: take one with the camera or choose one from the gallery.", Description(source));
        source.OnConfirmed();
        Frames(10);

        TakePhoto(800, 600);
        // With the tutorial pending, TakePhoto's two entries end at
        // LoadAndValidatePictureComplete; StartDrawing comes only after the drawing popup is
        // confirmed.
        Assert.Equal(State.LoadAndValidatePictureComplete, Now);
        // The tutorial's guide lines show while drawing is explained and are hidden once the loop
        // is drawn.
        GameObject lines = Object.FindObjectOfType<TrackbuilderTutorial>()._tutorialLineCanvas;
        Assert.True(lines.activeSelf);
        Until(() => Panel("TutorialPopup") != null && Panel("TutorialPopup").shown);
        Assert.Equal("Draw your track on the photo with your finger and end it where it started to close the lap.", Description(Panel("TutorialPopup").GetComponent<Popup>()));
        Panel("TutorialPopup").GetComponent<Popup>().OnConfirmed();
        Until(() => Now == State.StartDrawing);
        Draw();
        Assert.False(lines.activeSelf);

        Bake();
        // creatorDone stays false until the surface popup is confirmed, which also stores 1 under
        // synevo.tutorial.creator.
        Assert.False(RaceAnywhere.Instance.tutorial.creatorDone);
        Popup surface = ShownPopup("TutorialPopup");
        Assert.Equal("Choose the surface your track is raced on.", Description(surface));
        surface.OnConfirmed();
        Frames(5);
        Assert.True(RaceAnywhere.Instance.tutorial.creatorDone);
        Assert.Equal(1, PlayerPrefs.GetInt("synevo.tutorial.creator"));
        Frames(10);
        Panel("TrackBuilderTrackType").TrackBuilderTTSelGravel();
        Assert.Equal("Good choice! Tap CONTINUE to pick your car and race your new track.", Description(ShownPopup("TutorialPopup")));
    }

    [Fact]
    public void BuiltTrackIsNamedAfterItsFirstRace()
    {
        OpenBuilder();
        TakePhoto(800, 600);
        Draw();
        Bake();
        TrackData track = RaceAnywhere.Instance.cache.buildingTrackData;
        Frames(10);
        Panel("TrackBuilderTrackType").TrackBuilderTTSelTarmac();
        Frames(10);
        Panel("TrackBuilderTrackType").TrackBuilderTTSelContinue();
        Until(() => Panel("CarSelect").shown);
        // Each level loaded from here on has its RaceBehaviour, if there is one, set to a single
        // lap.
        EngineHost.LevelLoaded += name => { RaceBehaviour r = Object.FindObjectOfType<RaceBehaviour>(); if (r != null) r.laps = 1; };
        Frames(10);
        Panel("CarSelect").CarSelectRace();
        // The button is held down for the whole race, and the second argument to Until raises its
        // limit.
        EngineHost.SetButton("mouse:0", true);
        Until(() => RaceAnywhere.Instance.CurrentGameState is RaceResultState, 400f);
        EngineHost.SetButton("mouse:0", false);
        Frames(10);

        ((UIResultsPanel)Panel("Results")).ContinueFromRaceResults();
        InputPopup naming = (InputPopup)ShownPopup("TextInputPopup");
        // The suggestion is TARMAC 1, the first tarmac number.
        Assert.Equal("TARMAC 1", naming._inputField.text);
        naming._inputField.text = "  my loop ";
        naming.OnOK();
        Until(() => RaceAnywhere.Instance.CurrentGameState is MainMenuState && Application.loadedLevelName == "MainMenu");
        // The entered name is trimmed and upper-cased: "  my loop " is stored as "MY LOOP".
        Assert.Equal("MY LOOP", RaceAnywhere.Instance.trackController.LoadTrack(track.id).name);
        Assert.True(RaceAnywhere.Instance.trackController.IsTrackComplete(track.id));
        Assert.False(RaceAnywhere.Instance.cache.isBuildingTrack);
    }
}
