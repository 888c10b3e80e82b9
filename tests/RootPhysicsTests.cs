/*
 * Tests for the physics components. Box adds a sized BoxCollider at a given position, and the
 * tests combine it with wheels, triggers, rays and rigidbodies. Time advances through Frames,
 * often with a fixed step such as 0.02 s, so velocities and positions can be checked against
 * hand-computed values. Input comes from EngineHost buttons and axes, and warnings are checked as
 * exact lines in Logs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>E23–E30: wheels, auto-zoom, thrown and accelerated bodies, first-person use, quantum jumps, pooled collisions, wheel friction.</summary>
public class RootPhysicsTests : EngineTest
{
    static BoxCollider Box(string name, Vector3 position, Vector3 size)
    {
        BoxCollider box = Add<BoxCollider>(name);
        box.transform.position = position;
        box.size = size;
        return box;
    }

    [Fact]
    public void WheelRestsOnTheGroundOrHangsAtFullTravel()
    {
        // The ground's top face is at y = 0.
        Box("ground", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
        WheelCollider wheel = Add<WheelCollider>("wheel");
        wheel.transform.position = new Vector3(0, 1, 0);
        WheelColliderSuspensionToTransform s = wheel.gameObject.AddComponent<WheelColliderSuspensionToTransform>();
        s._wheelCollider = wheel;
        s._transform = new GameObject("mesh").transform;
        s._hitLayer = Mask(1);
        // The expected positions follow Unity's WheelCollider defaults: a radius of 0.5 and 0.3 of
        // suspension travel. Standing at y = 1, the lowest wheel bottom is 0.2, above the ground,
        // so the mesh hangs at full travel: 1 − 0.3 = 0.7.
        Frames(1);
        Near(new Vector3(0, 0.7f, 0), s._transform.position);
        // From y = 0.6, full travel would sink the wheel to −0.2. It rests on the ground instead,
        // with its centre one radius up at 0.5.
        wheel.transform.position = new Vector3(0, 0.6f, 0);
        Frames(1);
        Near(new Vector3(0, 0.5f, 0), s._transform.position);
    }

    [Fact]
    public void AutoZoomFramesTheTargetItLooksAt()
    {
        CapsuleCollider target = Add<CapsuleCollider>("target");
        target.transform.position = new Vector3(0, 0, 10);
        target.radius = 2f;
        AutoZoom zoom = Add<AutoZoom>("camera");
        zoom.target = target.transform;
        zoom.useLerp = false;
        Frames(2);
        // The target covers asin(2/10) = 11.5° around the view axis: the 12° rays miss, so the view is 24° wide.
        Assert.Equal(24f, zoom.camera.fieldOfView, 3);

        // With no target, the rays still hit the capsule, which triggers the "not target" warning.
        zoom.target = null;
        Frames(4);
        Assert.Contains("Warning: Collider is not target!", Logs);
        // Once the capsule is inactive, nothing is hit at all.
        target.gameObject.SetActive(false);
        Frames(4);
        Assert.Contains("Warning: Nothing to zoom at.", Logs);

        // A wall hit at every angle up to 89°: the view is twice the 1°..89° median.
        zoom.target = Box("wall", new Vector3(0, 0, 10), new Vector3(2000, 2000, 1)).transform;
        Frames(4);
        Assert.Equal(90f, zoom.camera.fieldOfView, 3);
    }

    [Fact]
    public void ThrowGivesTheBodyItsImpulseByFlagOrButton()
    {
        ThrowRigidbody thrower = Add<ThrowRigidbody>("ball");
        Rigidbody body = thrower.rigidbody;
        thrower._throwNow = true;
        Frames(1);
        // Impulses on a body of 1 kg.
        Near(new Vector3(0, 500, 0), body.velocity);
        Near(new Vector3(-200, 400, 100), body.angularVelocity);
        // The flag is cleared after the throw, so it fires only once.
        Assert.False(thrower._throwNow);
        EngineHost.SetButton("RB_1", true);
        Frames(1);
        // The RB_1 button throws again, adding another 500 upward.
        Near(new Vector3(0, 1000, 0), body.velocity);
    }

    [Fact]
    public void AccelerationAreaSpeedsBodiesUpToItsLimit()
    {
        Box("area", Vector3.zero, new Vector3(1000, 10, 1000)).gameObject.AddComponent<RigidbodyAccelerationArea>()._isKmH = true;
        GameObject car = new GameObject("car");
        Rigidbody body = car.AddComponent<Rigidbody>();
        BoxCollider child = Box("body", Vector3.zero, Vector3.one);
        child.transform.parent = car.transform;
        // Adding the acceleration area made its collider a trigger.
        Assert.True(Object.FindObjectOfType<BoxCollider>().isTrigger);
        Frames(3, 0.02f);
        // Enter, then two stays of 10 m/s² for 0.02 s.
        Assert.Equal(0.4f, body.velocity.z, 4);
        Frames(100, 0.02f);
        // The speed stops at 30 km/h converted to m/s. The upper bound allows one step's overshoot
        // of 10 × 0.02 = 0.2.
        Assert.InRange(body.velocity.z, 30f * Physic.kmh2ms, 30f * Physic.kmh2ms + 0.2f);
    }

    [Fact]
    public void FirstPersonWalksJumpsAndUsesWhatItAimsAt()
    {
        GameObject lamp = new GameObject("lamp");
        BoxCollider switchBox = Box("switch", new Vector3(0, 0, 1.5f), Vector3.one);
        FPSUsableObject usable = switchBox.gameObject.AddComponent<FPSUsableObject>();
        usable.gameObject = lamp;
        usable.enable = false;
        Add<CharacterUser>("player").layersToDetect = Mask(1);
        FPSInputController input = GameObject.Find("player").AddComponent<FPSInputController>();
        Frames(1);
        EngineHost.SetButton("Use", true);
        // With enable false, using the switch deactivates the lamp.
        Frames(2);
        Assert.False(lamp.activeSelf);
        // At 500 frames a second the press is still used at the next fixed step, ten frames on.
        usable.enable = true;
        // Releasing and pressing again before any frame passes makes a fresh press for the next
        // use.
        EngineHost.SetButton("Use", false);
        EngineHost.SetButton("Use", true);
        Frames(12, 0.002f);
        Assert.True(lamp.activeSelf);

        EngineHost.SetAxis("Horizontal", 0.5f);
        EngineHost.SetButton("Jump", true);
        Frames(3, 0.1f);
        // Half a stick is a quarter of the top speed, 2.5 m/s; the motor moves before the controller's first input.
        Assert.Equal(0.5f, input.transform.position.x, 3);
        Assert.True(input.transform.position.y > 0f);
        EngineHost.SetButton("Jump", false);
        Frames(10, 0.1f);
        // After the jump button is released, ten frames bring the player back down to y = 0.
        Assert.Equal(0f, input.transform.position.y);
    }

    [Fact]
    public void QuantJumperAimsBeyondItsNearDistanceAndJumpsThere()
    {
        Box("near wall", new Vector3(0, 0, 20), new Vector3(10, 10, 1));
        Box("far wall", new Vector3(0, 0, 100), new Vector3(10, 10, 1));
        QuantJumper jumper = Add<QuantJumper>("jumper");
        jumper._aimingButtonName = "Aim";
        jumper._jumpAxisName = "JumpAxis";
        EngineHost.SetButton("Aim", true);
        Frames(1);
        // The near wall at z = 20 is skipped. The aim lands on the far wall's front face, at 100 −
        // 0.5 = 99.5.
        Near(new Vector3(0, 0, 99.5f), jumper.JumpPosition);
        EngineHost.SetAxis("JumpAxis", -1f);
        Frames(1);
        // A jump axis of −1 moves the jumper to the aimed position.
        Near(new Vector3(0, 0, 99.5f), jumper.transform.position);
    }

    [Fact]
    public void PooledObjectsGoBackOnlyWhenTheyHitThePlane()
    {
        Add<DemoGameManager>("manager");
        Box("Plane", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
        Box("Wall", new Vector3(20, 0, 0), new Vector3(1, 10, 10));
        ObjectCollision cube = Box("cube", new Vector3(0, 3, 0), Vector3.one).gameObject.AddComponent<ObjectCollision>();
        cube.whoAmI = ObjType.Cube;
        cube.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(0, -10, 0);
        ObjectCollision capsule = Box("capsule", new Vector3(18, 0, 0), Vector3.one).gameObject.AddComponent<ObjectCollision>();
        capsule.whoAmI = ObjType.Capsule;
        capsule.gameObject.AddComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
        Frames(15, 0.02f);
        // The cube, falling at 10 m/s from y = 3, reaches the Plane within 0.3 s and is
        // deactivated.
        Assert.False(cube.gameObject.activeSelf);
        // The capsule reaches the Wall's face at x = 19.5 but stays active.
        Assert.True(capsule.gameObject.activeSelf);
        capsule.transform.position = new Vector3(0, 1, 0);
        // Dropped onto the Plane at 30 m/s, the capsule is deactivated as well.
        capsule.rigidbody.velocity = new Vector3(0, -30, 0);
        Frames(3, 0.02f);
        Assert.False(capsule.gameObject.activeSelf);
    }

    [Fact]
    public void WheelFrictionBlendsTowardTheSettingAndBack()
    {
        WheelCollider wheel = Add<WheelCollider>("wheel");
        WCSetting setting = new WCSetting();
        setting._forward = new WheelFrictionClass { extremumSlip = 1.4f, stiffness = 3f };
        setting._sideways = new WheelFrictionClass { asymptoteValue = 2.5f };
        Frames(1, 0.1f);
        setting.SetSetupToWC(wheel);
        // One step of 0.1 s × 2 moves each value a fifth of the way.
        Assert.Equal(0.6f, wheel.forwardFriction.extremumSlip, 4);
        Assert.Equal(1.4f, wheel.forwardFriction.stiffness, 4);
        Assert.Equal(1.1f, wheel.sidewaysFriction.asymptoteValue, 4);
        // Captures the partly blended values, so original.extremumSlip is 0.6 and its stiffness is
        // 1.4.
        WheelFrictionCurve2 original = WheelFrictionCurve2.FromWheelCollider(wheel);
        setting.ResetWC(ref wheel);
        // The reset moves one step back toward the saved 0.4, from 0.6 to 0.58.
        Assert.Equal(0.58f, wheel.forwardFriction.extremumSlip, 4);

        setting._fadeMode = WCSetting.EFadeMode.None;
        // With _fadeMode None, setting and resetting jump straight to the target values.
        setting.SetSetupToWC(wheel);
        Assert.Equal(1.4f, wheel.forwardFriction.extremumSlip, 4);
        setting.ResetWC(ref wheel);
        Assert.Equal(0.4f, wheel.forwardFriction.extremumSlip, 4);
        // With a weight of 0 the result carries the setting's stiffness of 3, not the original's
        // 1.4.
        Assert.Equal(3f, setting.SetFrictionCurve2(original, 0f)._forward.stiffness);

        setting._fadeMode = WCSetting.EFadeMode.Lerp;
        // In Lerp mode the value moves a fifth of the 0.8 gap from the original 0.6 toward 1.4.
        Assert.Equal(0.6f + 0.8f * 0.2f, setting.SetFrictionCurve2_In(original)._forward.extremumSlip, 4);
        WheelCollider other = Add<WheelCollider>("other");
        // Only a wheel that has been set up has saved values. Resetting any other wheel logs a
        // warning and changes nothing.
        setting.ResetWC(ref other);
        Assert.Contains("Warning: other has no original values saved! Can't reset!!", Logs);
    }
}
