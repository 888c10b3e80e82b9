/*
 * Runs Norvatia's components on GameObjects through the frame loop and checks the transforms,
 * camera, particle rates and UI text they produce. Each test sets a component's fields, often on
 * an inactive object so they are in place before it is enabled, then advances Frames with a fixed
 * step and compares positions, scales and values against expected numbers traced from those steps.
 * Input axes are set through EngineHost.SetAxis.
 */
using System;
using System.Collections.Generic;
using Norvatia;
using Norvatia.Camera;
using Norvatia.Canvas;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>D10–D15, D19, D20, D22, D23: Norvatia's components on GameObjects, run through the frame loop.</summary>
public class NorvatiaComponentTests : EngineTest
{
    [Fact]
    public void CopyTransformParametersCopiesTheTargetsLocalValues()
    {
        Transform target = new GameObject("target").transform;
        target.localPosition = new Vector3(1, 2, 3);
        target.localRotation = Quaternion.Euler(0, 90, 0);
        target.localScale = new Vector3(2, 2, 2);
        CopyTransformParameters copy = Add<CopyTransformParameters>("copy");
        copy.adaptScaling = false;
        // SetTarget is expected to re-enable the disabled component, as the assertion below shows.
        copy.enabled = false;
        copy.SetTarget(target);
        Assert.True(copy.enabled);
        Frames(1);
        Near(new Vector3(1, 2, 3), copy.transform.localPosition);
        Near(Vector3.right, copy.transform.forward);
        // With adaptScaling false the copy keeps scale one, while position and the 90° yaw, which
        // turns forward into +X, are still copied.
        Near(Vector3.one, copy.transform.localScale);
    }

    [Fact]
    public void SineAndCosineOscillateOverTheirInterval()
    {
        ScaleSine scale = Add<ScaleSine>("scale");
        GameObject go = new GameObject("move");
        go.SetActive(false);
        go.transform.localPosition = new Vector3(5, 0, 0);
        TranslateSine move = go.AddComponent<TranslateSine>();
        go.SetActive(true);
        // After 0.25 s the expected values are scale 2 and a y offset of +1; after 0.75 s they are
        // scale 1 and y −1, from a starting position of (5, 0, 0).
        Frames(1, 0.25f);
        Near(new Vector3(2, 2, 2), scale.transform.localScale);
        Near(new Vector3(5, 1, 0), move.transform.localPosition);
        Frames(2, 0.25f);
        Near(new Vector3(1, 1, 1), scale.transform.localScale);
        Near(new Vector3(5, -1, 0), move.transform.localPosition);
        move.enabled = false;
        // Disabling the translator is expected to put the object back at its starting position.
        Near(new Vector3(5, 0, 0), move.transform.localPosition);

        Cosine cosine = new Cosine(1f, 2f, 0f, 4f);
        // The second Update of 1 flips the result from 1 to −1.
        Assert.Equal(1f, cosine.Update(1f), 4);
        Assert.Equal(-1f, cosine.Update(1f), 4);
    }

    [Fact]
    public void ShiftTransformMovesByTheAxesWithinItsScope()
    {
        GameObject go = new GameObject("shift");
        go.transform.position = new Vector3(1, 0, 0);
        go.AddComponent<ShiftTransform>();
        EngineHost.SetAxis("Horizontal", 0.5f);
        EngineHost.SetAxis("Vertical", -1f);
        Frames(1);
        // Axes (0.5, −1) shift the start (1, 0, 0) to (1.5, −1, 0); with Horizontal back at 0 the
        // x returns to 1, so the offset is applied from the starting position instead of adding up
        // frame by frame.
        Near(new Vector3(1.5f, -1, 0), go.transform.position);
        EngineHost.SetAxis("Horizontal", 0f);
        Frames(1);
        Near(new Vector3(1, -1, 0), go.transform.position);
    }

    [Fact]
    public void RandomScaleOnEnableLiesOnTheLineFromMinToMax()
    {
        GameObject go = new GameObject("random");
        go.SetActive(false);
        go.AddComponent<RandomScaleOnEnable>().scale = new Vector3MinMax(1, 2, 3, 3, 4, 5);
        go.SetActive(true);
        Vector3 s = go.transform.localScale;
        Assert.InRange(s.x, 1f, 3f);
        // All three axes share one interpolation factor between min (1, 2, 3) and max (3, 4, 5),
        // so y = x + 1 and z = x + 2.
        Near(new Vector3(s.x, s.x + 1, s.x + 2), s);
    }

    [Fact]
    public void RaycastPlaceTransformEasesTheTargetToTheHit()
    {
        GameObject wall = new GameObject("wall");
        wall.transform.position = new Vector3(0, 0, 10);
        wall.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        GameObject other = new GameObject("other layer");
        // This box on layer 8, nearer than the wall, lies outside the hit layer mask, so the ray
        // must pass it.
        other.layer = 8;
        other.transform.position = new Vector3(0, 0, 5);
        other.AddComponent<BoxCollider>();
        Transform marker = new GameObject("marker").transform;
        RaycastPlaceTransform caster = Add<RaycastPlaceTransform>("caster");
        caster.hitLayer = Mask(1);
        caster.transformToPlace = marker;
        Frames(150, 0.1f);
        // The wall centred at z = 10 with a depth of 1 has its front face at z = 9.5; after 15 s
        // of easing the marker is within 0.01 of that point.
        Near(new Vector3(0, 0, 9.5f), caster.mRaycastPosition);
        Near(new Vector3(0, 0, 9.5f), marker.position, 1e-2f);

        // A depth of 5 no longer reaches the wall at 9.5, so the raycast position is expected to
        // fall back to zero.
        caster.depth = 5f;
        Frames(1, 0.1f);
        Near(Vector3.zero, caster.mRaycastPosition);
    }

    [Fact]
    public void AnimationIsSampledAtATimeAndBySpeed()
    {
        AnimationClip clip = new AnimationClip();
        clip.name = "Slide";
        clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, 2, 10));
        GameObject go = new GameObject("animated");
        Animation animation = go.AddComponent<Animation>();
        // Sampling an Animation with no clip assigned is expected to throw.
        Assert.Equal("Animation has no clip to sample!", Assert.Throws<Exception>(() => AnimationUtil.SampleAnimation(animation, 0.5f)).Message);
        animation.AddClip(clip, "Slide");
        animation.clip = clip;
        AnimationUtil.SampleAnimation(animation, 0.5f);
        Assert.Equal(5f, go.transform.localPosition.x, 4);
        // The linear curve from 0 to 10 over 2 s gives 5 at 0.5 s, and the state is left disabled
        // after sampling.
        Assert.False(animation["Slide"].enabled);

        Transform target = new GameObject("target").transform;
        go.SetActive(false);
        SampleAnimationUponVelocity bySpeed = go.AddComponent<SampleAnimationUponVelocity>();
        bySpeed.target = target;
        go.SetActive(true);
        Frames(1, 0.1f);
        target.position = new Vector3(6.75f, 0, 0);
        Frames(1, 0.1f);
        // 67.5 units/s is the middle of 35..100: the clip's middle.
        Assert.Equal(5f, go.transform.localPosition.x, 3);
        target.position += new Vector3(8.375f, 0, 0);
        Frames(1, 0.1f);
        // 83.75 units/s is 0.75 of the range; the ease-in-out translation curve makes that 0.84375 of the clip
        Assert.Equal(8.4375f, go.transform.localPosition.x, 3);
    }

    [Fact]
    public void FpsDisplayShowsTheAveragedAndRawRate()
    {
        GameObject go = new GameObject("fps");
        go.SetActive(false);
        UITextFPSDisplay display = go.AddComponent<UITextFPSDisplay>();
        display.fpsCounter = new FPSCounter();
        display.uiText = go.AddComponent<Text>();
        display.displayFps = true;
        go.SetActive(true);
        Frames(30, 0.02f);
        // Frames of 0.02 s give 1/0.02 = 50 FPS in both the averaged and the raw figure.
        Assert.Equal("50 (50) FPS", display.uiText.text);
        Assert.Equal(Color.green, display.fpsCounter.CurrentFPSColor);
    }

    [Fact]
    public void AxisZoomEasesTheFieldOfViewToTheAxisEnds()
    {
        GameObject go = new GameObject("camera");
        go.tag = "MainCamera";
        UnityEngine.Camera camera = go.AddComponent<UnityEngine.Camera>();
        Add<AxisZoom>("zoom");
        EngineHost.SetAxis("Zoom", 1f);
        Frames(2, 0.5f);
        // Zoom +1 is expected to give 75° after 1 s and reach 90° at its upper end; Zoom −1 then
        // eases down to 10°.
        Assert.Equal(75f, camera.fieldOfView);
        Frames(20, 0.5f);
        Assert.Equal(90f, camera.fieldOfView, 2);
        EngineHost.SetAxis("Zoom", -1f);
        Frames(30, 0.5f);
        Assert.Equal(10f, camera.fieldOfView, 2);
    }

    [Fact]
    public void ParticleEmissionAdapterScalesRatesBySide()
    {
        GameObject go = new GameObject("effects");
        go.SetActive(false);
        ParticleSystem left = new GameObject("left").AddComponent<ParticleSystem>();
        ParticleSystem right = new GameObject("right").AddComponent<ParticleSystem>();
        left.emissionRate = 50f;
        right.emissionRate = 20f;
        left.transform.parent = go.transform;
        right.transform.parent = go.transform;
        ParticleEmissionAdapter adapter = go.AddComponent<ParticleEmissionAdapter>();
        // An empty slot array is filled on enable with the two child systems, whose rates are
        // stored and then set to zero.
        adapter.particleSystemSlots = new ParticleEmissionAdapter.ParticleSystemSlot[0];
        go.SetActive(true);
        Assert.Equal(new[] { 0f, 0f }, new[] { left.emissionRate, right.emissionRate });

        adapter.SetEmissionRate(0.5f, 1f);
        // Both slots are unsided here and scale their stored rates by 0.5: 50 → 25 and 20 → 10.
        Assert.Equal(new[] { 25f, 10f }, new[] { left.emissionRate, right.emissionRate });
        adapter.particleSystemSlots[0].side = ParticleEmissionAdapter.SideType.Left;
        adapter.particleSystemSlots[1].side = ParticleEmissionAdapter.SideType.Right;
        adapter.SetEmissionRate(1f, -0.3f);
        // The left slot takes the factor 1 (50), and the right slot's −0.3 gives 0, not a negative
        // rate.
        Assert.Equal(new[] { 50f, 0f }, new[] { left.emissionRate, right.emissionRate });
    }

    [Fact]
    public void ParticleTimetableFiresItsBurstsInTimeOrderThenStops()
    {
        GameObject go = new GameObject("bursts");
        go.SetActive(false);
        ParticleSystem system = go.AddComponent<ParticleSystem>();
        ParticleTimetable table = go.AddComponent<ParticleTimetable>();
        // The slots are listed out of time order on purpose; they are expected to fire in time
        // order.
        table.timetable = new List<ParticleTimetable.TimeSlot>
        {
            new ParticleTimetable.TimeSlot { time = 0.5f, burst = 5 },
            new ParticleTimetable.TimeSlot { time = 0.2f, burst = 3 }
        };
        go.SetActive(true);
        Frames(3, 0.1f);
        // After 0.3 s only the 0.2 s burst of 3 has fired; after 0.6 s both have (3 + 5 = 8), and
        // the timetable disables itself.
        Assert.Equal(3, EngineHost.EmittedParticles(system));
        Assert.True(table.enabled);
        Frames(3, 0.1f);
        Assert.Equal(8, EngineHost.EmittedParticles(system));
        Assert.False(table.enabled);
    }
}
