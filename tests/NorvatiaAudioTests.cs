/*
 * Checks the audio analyzer and its receivers against a generated sine clip that is already
 * playing, then the music player's fade-in, volume easing and clip switching. Each test builds
 * GameObjects, advances the engine with Frames, and reads back the analyzer's values, the
 * receivers' effects on particles, transforms and tints, and the GUI text and labels that
 * EngineHost records.
 */
using System.Linq;
using Norvatia;
using Norvatia.Audio;
using UnityEngine;
using Xunit;

/// <summary>D2–D6: the analyzer and its receivers on a playing generated clip, and the music player.</summary>
public class NorvatiaAudioTests : EngineTest
{
    /// <summary>
    /// Builds a mono, non-streamed clip of seconds*frequency samples holding a sine of amplitude
    /// 0.5. For 440 Hz over 2 s at 44100 Hz that is 88200 samples; a 0.5-amplitude sine has an RMS
    /// of 0.5/√2 ≈ 0.354, the value the first test asserts.
    /// </summary>
    static AudioClip Tone(float hz, float seconds, int frequency = 44100)
    {
        AudioClip clip = AudioClip.Create("tone" + hz, (int)(seconds * frequency), 1, frequency, false);
        float[] data = new float[(int)(seconds * frequency)];
        for (int i = 0; i < data.Length; i++) data[i] = 0.5f * Mathf.Sin(2f * Mathf.PI * hz * i / frequency);
        clip.SetData(data, 0);
        return clip;
    }

    /// <summary>
    /// Starts the 440 Hz tone before the Analyzer is added, so the source is already playing by
    /// then, and returns the analyzer with all four of its debug graphs given settings.
    /// </summary>
    static Analyzer PlayingAnalyzer()
    {
        GameObject go = new GameObject("analyzer");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Tone(440f, 2f);
        source.Play();
        Analyzer analyzer = go.AddComponent<Analyzer>();
        // The graph settings are filled by Unity's serializer, not by the class.
        Analyzer.DebugSettings debug = analyzer.debugSettings;
        debug.rawSpectrumGraph = new Analyzer.DebugSettings.GraphSettings();
        debug.intensitySpectrumGraph = new Analyzer.DebugSettings.GraphSettings();
        debug.logarythmicSpectrumGraph = new Analyzer.DebugSettings.GraphSettings();
        debug.listenerSamplesGraph = new Analyzer.DebugSettings.GraphSettings();
        return analyzer;
    }

    [Fact]
    public void AnalyzerFindsThePitchOfA440HzClipAndFiresItsBand()
    {
        Analyzer analyzer = PlayingAnalyzer();
        // The analyzer writes its RMS, dB and pitch into this GUIText, as the StartsWith assertion
        // below checks.
        analyzer.display = analyzer.gameObject.AddComponent<GUIText>();
        GameObject near = new GameObject("near");
        near.AddComponent<ParticleSystem>();
        AnalyzerReceiverParticleEmission band = near.AddComponent<AnalyzerReceiverParticleEmission>();
        GameObject far = new GameObject("far");
        far.AddComponent<ParticleSystem>();
        // This receiver listens at 5000 Hz, far from the tone, so it must emit nothing; the "near"
        // receiver keeps its default listening frequency and is expected to fire.
        far.AddComponent<AnalyzerReceiverParticleEmission>().listeningHz = 5000f;
        Frames(5);

        Assert.InRange(analyzer.Pitch, 430f, 450f);
        Assert.Equal(0.354f, analyzer.RMS, 2);
        Assert.Equal(11f, analyzer.dB, 0);
        Assert.Equal(18, analyzer.GetIndexOfFrequency(440f));
        Assert.StartsWith("RMS: 0.35 (11.0 dB)\nPitch: 4", analyzer.display.text);
        Assert.True(EngineHost.EmittedParticles(near.GetComponent<ParticleSystem>()) >= 10);
        Assert.Equal(0, EngineHost.EmittedParticles(far.GetComponent<ParticleSystem>()));
        // The receiver never had analyzerToUse set here, so this shows it picks up the analyzer
        // present in the scene by itself.
        Assert.Same(analyzer, band.analyzerToUse);
    }

    [Fact]
    public void ReceiversDisableWithoutAnAnalyzerAndModifyTheirTransform()
    {
        // With no analyzer in the scene yet, a plain receiver is expected to disable itself.
        AnalyzerReceiver lonely = Add<AnalyzerReceiver>("lonely");
        Assert.False(lonely.enabled);

        PlayingAnalyzer();
        GameObject go = new GameObject("modified");
        // The object stays inactive while the min/max ranges are set, so they are in place when
        // the modification component is enabled.
        go.SetActive(false);
        GameObject child = new GameObject("child");
        child.AddComponent<Renderer>();
        child.transform.parent = go.transform;
        AnalyzerReceiverTransformModification mod = go.AddComponent<AnalyzerReceiverTransformModification>();
        // Equal minimum and maximum make the random picks fixed: scale 2 on every axis and a 90°
        // yaw, which turns forward into +X.
        mod.randomScale = new Vector3MinMax(2, 2, 2, 2, 2, 2);
        mod.randomRotation = new Vector3MinMax(0, 90, 0, 0, 90, 0);
        go.SetActive(true);
        Frames(5);

        Near(new Vector3(2, 2, 2), go.transform.localScale);
        Near(Vector3.right, go.transform.forward);
        Color tint = child.GetComponent<Renderer>().material.color;
        Assert.Equal(new[] { 0.707f, 0f, 1f }, new[] { tint.r, tint.g, tint.b }.Select(v => (float)System.Math.Round(v, 3)));
    }

    [Fact]
    public void SpectrumBarsScaleByTheirBandAndTintByPitch()
    {
        PlayingAnalyzer();
        GameObject bar = new GameObject("bar");
        bar.AddComponent<Renderer>().material.color = Color.white;
        AnalyzerSpectrumArray bars = Add<AnalyzerSpectrumArray>("bars");
        bars.prefab = bar;
        bars.amount = 4;
        bars.width = 8;
        bars.frequencyRange = new FloatMinMax(400, 800);
        Frames(5);

        // Four bars spread over a width of 8 sit 2 units apart, so the fourth child is expected at
        // x = 6.
        Transform[] children = Enumerable.Range(0, 4).Select(i => bars.transform.GetChild(i)).ToArray();
        Near(new Vector3(6, 0, 0), children[3].localPosition);
        // The frequency range 400–800 Hz is split among the bars; the first covers the 440 Hz tone
        // and grows above 2, while the last stays under 1.1.
        Assert.True(children[0].localScale.y > 2f && children[3].localScale.y < 1.1f, children[0].localScale + " " + children[3].localScale);
        // The tint is read from the prefab's shared material, so the bars are expected to share
        // one material with the prefab and tint it by pitch.
        Color tint = bar.GetComponent<Renderer>().sharedMaterial.color;
        Assert.True(tint.r == 1f && tint.b == 0f && tint.g > 0.5f, tint.ToString());
    }

    [Fact]
    public void PropertyHandlerLabelsTheAnalyzersValues()
    {
        PlayingAnalyzer();
        Add<AnalyzerPropertyHandler>("labels");
        Frames(5);
        Assert.Equal(3, EngineHost.GuiLabels.Count);
        Assert.StartsWith("RMS (raw): 000.35 (lerped): ", EngineHost.GuiLabels[0]);
        Assert.StartsWith("Pitch (raw): 4", EngineHost.GuiLabels[2]);
    }

    [Fact]
    public void MusicPlayerFadesInEasesToItsVolumeAndSwitchesKeepingTime()
    {
        GameObject go = new GameObject("music");
        go.SetActive(false);
        AudioSource source = go.AddComponent<AudioSource>();
        MusicPlayer player = go.AddComponent<MusicPlayer>();
        player.normalLoop = Tone(220f, 30f, 8000);
        player.instrumentalLoop = Tone(330f, 30f, 8000);
        source.clip = player.normalLoop;
        player.volume = 0.8f;
        go.SetActive(true);
        Frames(2, 0.5f);
        // Half of the 0.8 target after 1 s of the fade-in, and the full 0.8 after 2 s.
        Assert.Equal(0.4f, source.volume, 3);
        Frames(2, 0.5f);
        Assert.Equal(0.8f, source.volume, 3);
        Assert.Contains("Log: MusicPlayer finished fading in initially.", Logs);

        player.volume = 0.4f;
        Frames(1, 0.5f);
        // After volume drops to 0.4, half a second of easing lands halfway between 0.8 and 0.4.
        Assert.Equal(0.6f, source.volume, 3);
        player.Switch(true);
        Assert.Same(player.instrumentalLoop, source.clip);
        // Five half-second frames have passed, so the switched-in clip resumes at 2.5 s instead of
        // starting over.
        Assert.Equal(2.5f, source.time, 3);
    }
}
