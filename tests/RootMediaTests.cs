/*
 * Tests for the media components. Each test builds GameObjects in the test host, sets input
 * through EngineHost.SetAxis and SetButton, and advances time with Frames. It then checks
 * transforms, colours, material values, written files or exact lines in Logs. Several tests keep a
 * GameObject inactive while its component is added and configured, so the component only starts
 * once its fields are set.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>E19, E21, E22, E31–E36: mouse look, animation sampling and recording, modulators on audio filters, fades, material
/// colours, flicker, PNG recording.</summary>
public class RootMediaTests : EngineTest
{
    /// <summary>
    /// Compares where the forward and up vectors point rather than comparing Euler angles.
    /// Equivalent rotations therefore pass, such as a yaw of 360° and one of 0°.
    /// </summary>
    static void Rotation(Vector3 euler, Transform t)
    {
        Near(Quaternion.Euler(euler) * Vector3.forward, t.localRotation * Vector3.forward);
        Near(Quaternion.Euler(euler) * Vector3.up, t.localRotation * Vector3.up);
    }

    [Fact]
    public void MouseLookTurnsByTheAxesWithinItsClampsFromTheStartingYaw()
    {
        GameObject go = new GameObject("head");
        go.transform.localEulerAngles = new Vector3(0, 90, 0);
        MouseLook look = go.AddComponent<MouseLook>();
        look.mouseYAxisInvertible = true;
        // With no axis input, one frame keeps the 90° yaw the transform started with.
        Frames(1);
        Rotation(new Vector3(0, 90, 0), go.transform);
        EngineHost.SetAxis("Mouse X", 1f);
        EngineHost.SetAxis("Mouse Y", 0.5f);
        // The expected angles imply 15° per unit of axis per frame. Yaw gains 1 × 15 × 2 = 30°,
        // reaching 120°. Pitch moves 0.5 × 15 × 2 = 15° upward, reaching -15°.
        Frames(2);
        Rotation(new Vector3(-15, 120, 0), go.transform);
        // Twenty more frames would reach a yaw of 420° and a pitch of -165° if nothing limited
        // them. The expected 360° (270° past the start) and -60° are the clamps.
        Frames(20);
        Rotation(new Vector3(-60, 360, 0), go.transform);
        // The invert button flips the Y axis. The next frame moves pitch 7.5° back down, from -60°
        // to -52.5°, while yaw stays at its limit.
        EngineHost.SetButton("Invert Mouse Axis", true);
        Frames(1);
        Rotation(new Vector3(-52.5f, 360, 0), go.transform);
    }

    /// <summary>
    /// Builds a one-second clip with a linear curve from `from` at time 0 to `to` at time 1. The
    /// empty path makes the curve drive the Transform of the object that plays the clip.
    /// </summary>
    static AnimationClip Clip(string property, float from, float to)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = "clip";
        clip.SetCurve("", typeof(Transform), property, AnimationCurve.Linear(0, from, 1, to));
        return clip;
    }

    [Fact]
    public void AnimationIsSampledByTheCamerasDistance()
    {
        Camera camera = Add<Camera>("camera");
        // The tag makes this the camera that Camera.main returns.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, 27.5f);
        GameObject go = new GameObject("sun");
        go.SetActive(false);
        Animation animation = go.AddComponent<Animation>();
        animation.clip = Clip("localScale.x", 0, 10);
        // Registers the clip under the name "clip" as well, so an AnimationState exists for it.
        animation.AddClip(animation.clip, "clip");
        go.AddComponent<SampleAnimationUpponDistance>();
        go.SetActive(true);
        Frames(1);
        // 5 is the midpoint of the 0→10 curve, so a camera 27.5 away samples the clip halfway
        // through.
        Assert.Equal(5f, go.transform.localScale.x, 3);
        camera.transform.position = new Vector3(0, 0, 100);
        Frames(1);
        // At a distance of 100 the sample reaches the curve's end value of 10.
        Assert.Equal(10f, go.transform.localScale.x, 3);
    }

    [Fact]
    public void RecorderWritesATakeThatReplaysThePath()
    {
        Transform target = new GameObject("target").transform;
        GameObject go = new GameObject("recorder");
        go.SetActive(false);
        TransformRecorder recorder = go.AddComponent<TransformRecorder>();
        recorder.transformToRecord = target;
        go.SetActive(true);
        recorder.StartRecord();
        for (int i = 1; i <= 10; i++)
        {
            // The target moves after each frame, so every recorded key holds the pose from before
            // that frame's move.
            Frames(1, 0.02f);
            target.localPosition = new Vector3(i, 0, 0);
            target.localEulerAngles = new Vector3(0, 9 * i, 0);
        }
        recorder.StopRecord();
        recorder.enabled = true;
        recorder.StartRecord();
        Frames(2, 0.02f);
        recorder.StopRecord();
        Assert.Contains("Log: Clip 'New Clip 1' added to 'target'.", Logs);
        Assert.False(recorder.enabled);
        // The take is stored on an Animation on the recorder's own GameObject, so sampling it
        // moves the recorder object, not the target.
        AnimationState take = go.GetComponent<Animation>()["New Clip 1"];
        take.enabled = true;
        take.weight = 1f;
        take.normalizedTime = 0.5f;
        go.GetComponent<Animation>().Sample();
        // Take 1 replays its own ten keys, 0.02 s apart, each holding the pose before that frame's move: 0 … 9 and 0 … 81° over 0.18 s.
        Assert.Equal(4.5f, go.transform.localPosition.x, 3);
        Assert.Equal(40.5f, go.transform.localEulerAngles.y, 1);

        // With no transformToRecord set, the recorder keeps no clip and logs a warning that names
        // the object.
        Assert.Null(Add<TransformRecorder>("no target").Clip);
        Assert.Contains("Warning: no target: No target to record!", Logs);
    }

    [Fact]
    public void ModulatorsMapRangesAndCurvesAndKeepTheirDefaults()
    {
        BaseModulator m = new BaseModulator { xMin = 2, xMax = 6, yMin = 0, yMax = 20 };
        // x = 5 lies at (5 − 2) / 4 = 0.75 of the x range, which maps to 0.75 × 20 = 15.
        Assert.Equal(15f, m.Evaluate(5f));
        // With the default clamping, 8 is held at xMax = 6, giving yMax = 20.
        Assert.Equal(20f, m.Evaluate(8f));
        m.xClampMode = BaseModulator.ClampMode.None;
        // Unclamped, 8 gives (8 − 2) / 4 = 1.5, and 1.5 × 20 = 30.
        Assert.Equal(30f, m.Evaluate(8f));
        m.xClampMode = BaseModulator.ClampMode.Upper;
        // Upper clamps only the top of the range, so 1 gives (1 − 2) / 4 = −0.25, and −0.25 × 20 =
        // −5.
        Assert.Equal(-5f, m.Evaluate(1f));
        m.xInputIsAbsolute = false;
        Assert.Equal(15f, m.Evaluate(0.5f));
        m.bypass = true;
        // A bypassed modulator returns its input unchanged.
        Assert.Equal(1f, m.Evaluate(1f));
        Assert.Equal(1000f, Modulator.Spectrum_x0_1y10_22k(1000).Evaluate(0.9f), 2);
        Modulator curved = new Modulator(0, 10, 1, 22000, AnimationCurve.Linear(0, 0, 1, 1), false);
        Assert.Equal(11005f, curved.Evaluate(0.5f), 1);
    }

    [Fact]
    public void OneInputDrivesTheFiltersVolumeAndPitch()
    {
        AudioSource source = Add<AudioSource>("engine");
        AudioHighPassFilter high = source.gameObject.AddComponent<AudioHighPassFilter>();
        AudioLowPassFilter low = source.gameObject.AddComponent<AudioLowPassFilter>();
        AudioChorusFilter chorus = source.gameObject.AddComponent<AudioChorusFilter>();
        AudioClipExt.HighLowChorus ext = new AudioClipExt.HighLowChorus
        {
            highPassModulator = new HighPassModulator(), lowPassModulator = new LowPassModulator(), chorusModulator = new ChorusModulator()
        };
        ext.highPassModulator.cutOff = new Modulator(0, 10, 1, 22000, AnimationCurve.Linear(0, 0, 1, 1), false);
        // A bypassed modulator disables its filter. The low-pass filter then keeps Unity's default
        // cutoff of 5000.
        ext.lowPassModulator.bypass = true;
        ext.UpdateAudioSource(ref source, 0.5f, 0.02f);
        Assert.True(high.enabled);
        Assert.Equal(11005f, high.cutoffFrequency, 1);
        Assert.Equal(1f, high.highpassResonaceQ, 4);
        Assert.False(low.enabled);
        Assert.Equal(5000f, low.cutoffFrequency, 1);
        // The ChorusModulator has its default settings, so rate and depth stay at Unity's chorus
        // defaults of 0.8 and 0.03.
        Assert.Equal(0.8f, chorus.rate, 4);
        Assert.Equal(0.03f, chorus.depth, 4);
        // A tenth of the way from 1 to the curves' values at 0.5 (volume 0.9, pitch 1.125).
        Assert.Equal(0.99f, source.volume, 4);
        Assert.Equal(1.0125f, source.pitch, 4);
        AudioChainModulator plain = new AudioChainModulator();
        // The base AudioChainModulator changes nothing and only logs a warning.
        plain.AdaptParametersToSource(ref source, 0f);
        Assert.Contains("Warning: No custom Implementation!", Logs);
    }

    [Fact]
    public void FadeLowersAlphaAlongItsCurveThenDisablesItself()
    {
        Text faint = Add<Text>("faint"), bright = Add<Text>("bright");
        faint.color = new Color(1, 1, 1, 0.2f);
        GameObject go = new GameObject("fade");
        go.SetActive(false);
        AlphaFadeOut fade = go.AddComponent<AlphaFadeOut>();
        fade._fadeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
        fade._graphicsToFadeOut = new Graphic[] { faint, bright };
        go.SetActive(true);
        // 5 × 0.1 s = 0.5 s into the 1→0 curve gives 0.5, and the bright text takes it.
        Frames(5, 0.1f);
        Assert.Equal(0.5f, bright.color.a, 3);
        // The faint text is already below 0.5, so it keeps its 0.2. The fade only lowers alpha.
        Assert.Equal(0.2f, faint.color.a, 3);
        // 1.1 s in total is past the curve's end. Alpha reaches 0 and the fade turns itself off.
        Frames(6, 0.1f);
        Assert.Equal(0f, bright.color.a);
        Assert.False(fade.enabled);
    }

    [Fact]
    public void TextMeshGetsItsOwnMaterialColourAndCanRestoreIt()
    {
        GameObject go = new GameObject("label");
        go.SetActive(false);
        TextMeshColorizable colorizable = go.AddComponent<TextMeshColorizable>();
        Material shared = new Material("Text");
        shared.SetColor("_Color", Color.red);
        // The MeshRenderer is already present after AddComponent<TextMeshColorizable>, so the
        // shared material can be set before activation.
        go.GetComponent<MeshRenderer>().sharedMaterial = shared;
        go.SetActive(true);
        Frames(1);
        Material own = go.GetComponent<Renderer>().sharedMaterial;
        // On start the renderer gets its own copy of the material. The colour is set on that copy
        // (black here), and the red shared material is left untouched.
        Assert.NotSame(shared, own);
        Assert.Equal(Color.black, own.color);
        Assert.Equal(Color.red, shared.color);
        // Restoring copies the shared material's red back onto the renderer's own material.
        colorizable.RestoreInitialColor();
        Assert.Equal(Color.red, own.color);
        // With update set, the colour in colorTextMesh is written to the material on the next
        // frame.
        colorizable.update = true;
        colorizable.colorTextMesh = Color.green;
        Frames(1);
        Assert.Equal(Color.green, own.GetColor("_Color"));

        DarkOverlayImage overlay = Add<UnityEngine.UI.Image>("overlay").gameObject.AddComponent<DarkOverlayImage>();
        overlay._OverlayTransparency = 0.3f;
        Frames(1);
        // the material's floats as the renderer would read them (no code reads them back)
        object floats = typeof(Material).GetField("m_Floats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay.GetComponent<UnityEngine.UI.Image>().material);
        // The overlay component writes its transparency into the material under the name
        // _OverlayTransparency01.
        Assert.Equal(0.3f, ((System.Collections.Generic.Dictionary<string, float>)floats)["_OverlayTransparency01"]);
    }

    [Fact]
    public void RendererFlickersOncePerInterval()
    {
        MeshRenderer renderer = Add<MeshRenderer>("lamp");
        RendererFlicker flicker = renderer.gameObject.AddComponent<RendererFlicker>();
        // 10 Hz gives a 0.1 s interval. 2 × 0.06 s = 0.12 s crosses one interval, so the renderer
        // turns off.
        flicker.Hz = 10;
        Frames(2, 0.06f);
        Assert.False(renderer.enabled);
        // At 0.24 s a second interval has passed, and the renderer is back on.
        Frames(2, 0.06f);
        Assert.True(renderer.enabled);
        flicker.Hz = 0;
        // With Hz at 0 the renderer holds for 16 frames (0.96 s) and toggles on the 17th.
        Frames(16, 0.06f);
        Assert.True(renderer.enabled);
        Frames(1, 0.06f);
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void RecordingWritesOneNumberedPngPerFrameUntilStopped()
    {
        // The images land in RecordedPNGs beside the Data folder set as the data path, not inside
        // it.
        EngineHost.SetDataPath(Path.Combine(DataPath, "Data"));
        RenderTexturePNGSequence rec = Add<RenderTexturePNGSequence>("rec");
        rec._renderTexToRead = new RenderTexture(8, 4, 0);
        Frames(2);
        rec._record = false;
        Frames(2);
        // Two recording frames, then clearing _record, leave three images by the log's count.
        Assert.Contains("Log: rec: Record ended with 3 images.", Logs);
        string[] files = Directory.GetFiles(Path.Combine(DataPath, "RecordedPNGs"));
        // GetFiles gives no fixed order, so the names are sorted before comparing. They run
        // NewRecord_0000 to _0002, zero-padded to four digits.
        Assert.Equal(new[] { "NewRecord_0000.png", "NewRecord_0001.png", "NewRecord_0002.png" }, System.Linq.Enumerable.OrderBy(System.Array.ConvertAll(files, Path.GetFileName), f => f));
        Texture2D image = new Texture2D(1, 1);
        Assert.True(image.LoadImage(File.ReadAllBytes(files[0])));
        // The first PNG decodes to the 8 × 4 size of the render texture it was read from.
        Assert.Equal(new[] { 8, 4 }, new[] { image.width, image.height });
    }
}
