/*
 * Exercises rails, ring areas, the rail operator, animated lights, the chase camera with its
 * look-ahead point, and trail toggling. Each test builds components in code and steps the engine
 * frame by frame. The Rail helper chains nodes under a rail and has it index them. The Chase
 * helper builds a car with rear and cockpit camera points and a camera aimed at it. Components
 * whose fields must be set before they wake are added to inactive GameObjects and activated
 * afterwards. Expected values follow from each fixture's coordinates, so moving a point changes
 * the asserted numbers.
 */
using System.Linq;
using CYNONIA.Lights;
using CYNONIA.RailSystem;
using EvraNix;
using Racing;
using UnityEngine;
using Xunit;

/// <summary>F6–F9, F11–F13: rails and ring areas, the rail operator, animated lights, the chase camera and its look-ahead, trails.</summary>
public class RailAndCameraTests : EngineTest
{
    /// <summary>
    /// Builds a rail of type T whose nodes sit at the given world points in order, linked through
    /// next. It returns the rail once its node list is set up; with no points the rail gets no
    /// children.
    /// </summary>
    static T Rail<T>(string name, params Vector3[] points) where T : Rail
    {
        T rail = Add<T>(name);
        RailNode previous = null;
        // Walks the points backwards so each new node can link to the one after it, which already
        // exists; the node for point 0 is made last and heads the chain.
        for (int i = points.Length - 1; i >= 0; i--)
        {
            RailNode node = Add<RailNode>(i == 0 ? "Node0" : "n" + i);
            // Parenting comes before placement, so the position set next is a world position
            // whatever the rail's own transform is.
            node.transform.parent = rail.transform;
            node.transform.position = points[i];
            node.next = previous;
            previous = node;
        }
        // Builds the node list from the finished chain, so it has to run after the loop.
        rail.SendMessage("SetupList");
        return rail;
    }

    [Fact]
    public void RailListsAndNamesItsChainFromNode0()
    {
        Rail rail = Rail<Rail>("rail", Vector3.zero, Vector3.right, Vector3.up);
        // The nodes were created last-first, yet the list starts at Node0 and follows next, and
        // the placeholder names n1 and n2 come back as Node1 and Node2.
        Assert.Equal(new[] { "Node0", "Node1", "Node2" }, rail._nodes.Select(n => n.name));
        Assert.Equal(Vector3.up, rail._nodes[2].transform.position);
        Rail empty = Add<Rail>("empty");
        empty.SendMessage("SetupList");
        // A rail without child nodes leaves its list null rather than empty.
        Assert.Null(empty._nodes);
    }

    [Fact]
    public void RingAreaFindsTheRingPointTowardATarget()
    {
        RailArea area = Rail<RailArea>("area", Vector3.forward, Vector3.right, -Vector3.forward, -Vector3.right);
        area._sides = 4;
        // The diamond spans |x| + |z| ≤ 1: a point on its edge at height 0.5 counts as inside,
        // while (1, 0, 1) lies beyond the edge.
        Assert.True(area.EvaluateIsTargetInside(new Vector3(0.5f, 0.5f, 0.5f)));
        Assert.False(area.EvaluateIsTargetInside(new Vector3(1, 0, 1)));
        // A target far off in the +x +z quadrant maps to (0.5, 0, 0.5), the midpoint of the edge
        // between the forward and right nodes; its height of 7 is dropped.
        Near(new Vector3(0.5f, 0, 0.5f), area.GetNodePosition(new Vector3(3, 7, 3)));
        Near(new Vector3(-0.5f, 0, -0.5f), area.GetNodePosition(new Vector3(-3, 0, -3)));
        Assert.Equal(Mathf.PI / 2, (float)RailArea.GetSignedAngleBetween2DVectors(Vector3.right, Vector3.forward, Vector3.right), 4);
    }

    [Fact]
    public void OperatorFollowsTheTargetAlongTheRailOrInsideAnArea()
    {
        Rail rail = Rail<Rail>("rail", Vector3.zero, new Vector3(10, 5, 0), new Vector3(20, 5, 10));
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(4, 9, 9);
        RailOperator op = Add<RailOperator>("camera");
        op._rail = rail;
        op._targetToFollow = target;
        Frames(1);
        // The rail runs (0,0,0) → (10,5,0) → (20,5,10); the expected (4, 2, 0) is 0.4 of the way
        // along the first segment.
        Near(new Vector3(4, 2, 0), op.transform.position);
        target.position = new Vector3(-4, 0, 0);
        Frames(1);
        // A target before the first node puts the operator on the first segment's line extended
        // backwards, at -0.4 of its length.
        Near(new Vector3(-4, -2, 0), op.transform.position);
        op._clampBetweenOuterNodes = true;
        Frames(1);
        // With clamping on, the same target holds the operator at Node0.
        Near(Vector3.zero, op.transform.position);

        Rail beside = Rail<Rail>("beside", new Vector3(0, 0, 5), new Vector3(10, 0, 5));
        Rail straight = Rail<Rail>("straight", Vector3.zero, new Vector3(10, 0, 0));
        op._rail = straight;
        op._targetRail = beside;
        target.position = new Vector3(5, 0, 5);
        Frames(1);
        // The target sits halfway along beside, so the operator is expected halfway along
        // straight.
        Near(new Vector3(5, 0, 0), op.transform.position);

        RailArea area = Rail<RailArea>("area", Vector3.forward, Vector3.right, -Vector3.forward, -Vector3.right);
        area.transform.position = new Vector3(0, 0, 30);
        area._sides = 4;
        area._radius = 2f;
        op._railAreas = new RailArea[] { area };
        op._useAreas = true;
        op._targetToFollow = null;
        // Moving the area to z = 30 carried its nodes along. With no target set, the test places
        // the operator itself one unit off in x and z and expects it pulled to (0.5, 0, 30.5), the
        // same edge midpoint as above shifted by 30.
        op.transform.position = new Vector3(1, 0, 31);
        Frames(1);
        Assert.True(op.IsTargetInsideArea);
        Assert.Same(area, op.CurrentArea);
        Near(new Vector3(0.5f, 0, 30.5f), op.transform.position);

        op._rail = null;
        Frames(1);
        // With no rail left, the operator is expected to switch itself off.
        Assert.False(op.enabled);
    }

    [Fact]
    public void LightsFlickerSwingAndBlink()
    {
        GameObject go = new GameObject("flickering");
        go.SetActive(false);
        Light flickering = go.AddComponent<Light>();
        FlickeringLight flicker = go.AddComponent<FlickeringLight>();
        // Each minimum equals its maximum, so every range collapses to one value and the
        // intensities below are exact.
        flicker.MinDeltaIntensity = flicker.MaxDeltaIntensity = 0.5f;
        flicker.MinLightTime = flicker.MaxLightTime = 0.2f;
        flicker.MinFlickerTime = flicker.MaxFlickerTime = 0.3f;
        go.SetActive(true);
        Light sine = Add<Light>("sine");
        sine.intensity = 2f;
        SinusLight swing = sine.gameObject.AddComponent<SinusLight>();
        swing.Rotator = Mathf.PI / 2;
        Light blinking = Add<Light>("blinking");
        blinking.gameObject.AddComponent<ToggleLight>();
        Frames(2, 0.1f);
        Assert.Equal(1f, flickering.intensity);
        // The phase starts from the Rotator value π/2; after these two 0.1-second frames the
        // expected phase is π/2 + 0.1.
        Assert.Equal(0.4f + 0.8f * Mathf.Sin(Mathf.PI / 2 + 0.1f), sine.intensity, 4);
        Frames(1, 0.1f);
        // At 0.3 s the intensity is expected to have risen by the 0.5 delta to 1.5.
        Assert.Equal(1.5f, flickering.intensity);
        // The blinking light is on at 0.3 s, off by 1.1 s and on again by 3.1 s.
        Assert.True(blinking.enabled);
        Frames(8, 0.1f);
        Assert.False(blinking.enabled);
        Frames(20, 0.1f);
        Assert.True(blinking.enabled);
    }

    /// <summary>
    /// Builds a rigidbody car with a child wheel, a rear point 2 up and 5 back, and a cockpit point
    /// at the car's origin. It adds a chase camera starting at the rear point; no front point
    /// exists.
    /// </summary>
    static CarCameraController Chase(out Rigidbody car)
    {
        car = Add<Rigidbody>("car");
        GameObject wheel = new GameObject("wheel");
        wheel.transform.parent = car.transform;
        CarCameraPoint rear = Add<CarCameraPoint>("rear");
        rear._position = CarCameraController.EPositions.Rear;
        rear.transform.parent = car.transform;
        rear.transform.localPosition = new Vector3(0, 2, -5);
        CarCameraPoint cockpit = Add<CarCameraPoint>("cockpit");
        cockpit._position = CarCameraController.EPositions.Cockpit;
        cockpit.transform.parent = car.transform;
        GameObject cam = new GameObject("cam");
        // The camera object wakes only after target, wheel, start position and roll flags are set.
        cam.SetActive(false);
        CarCameraController chase = cam.AddComponent<CarCameraController>();
        chase._target = car.gameObject;
        chase._frontLeftWheel = wheel.transform;
        chase._initPosition = CarCameraController.EPositions.Rear;
        chase.useRollOnSteering = chase.useRollOnDrifting = false;
        cam.SetActive(true);
        return chase;
    }

    [Fact]
    public void ChaseCameraTrailsTheCarWithSpeedDependentViewAndPoints()
    {
        Rigidbody car;
        CarCameraController chase = Chase(out car);
        Frames(1);
        Assert.Equal(35f, chase.camera.fieldOfView, 3);
        // 400 / 3.6 turns 400 km/h into units per second along +z.
        car.velocity = new Vector3(0, 0, 400f / 3.6f);
        Frames(60);
        // Half the top speed: the view is halfway through its range and the camera 5.5 units behind at the point's height.
        Assert.Equal(60f, chase.camera.fieldOfView, 1);
        Near(car.position + new Vector3(0, 2, -5.5f), chase.transform.position, 0.05f);
        Near(Vector3.forward, chase.transform.forward);
        chase.useRollOnSteering = true;
        chase._frontLeftWheel.localEulerAngles = new Vector3(0, 11.25f, 0);
        // The long run gives the roll time to settle before it is compared.
        Frames(240);
        // 0.45 of the 25° steering lock at half the top speed: the camera rolls to 2.25°
        Assert.Equal(2.25f, chase.transform.rotation.eulerAngles.z, 0.01f);

        chase.ChangePosition();
        Frames(1);
        // With only two points, ChangePosition alternates between rear and cockpit; the cockpit
        // view goes back to the resting 35° and sits on the car's origin.
        Assert.Equal(CarCameraController.EPositions.Cockpit, chase.CurrentCameraPosition._position);
        Assert.Equal(35f, chase.camera.fieldOfView);
        Near(car.position, chase.transform.position);
        chase.ChangePosition();
        Assert.Equal(CarCameraController.EPositions.Rear, chase.CurrentCameraPosition._position);
        // The car has no front point, so its index is -1.
        Assert.Equal(-1, chase.GetPositionIndex(CarCameraController.EPositions.Front));

        CarCameraController lost = Add<CarCameraController>("lost");
        Frames(1);
        Assert.False(lost.enabled);
        // Without a target the camera logs a null-reference error naming itself and disables
        // itself.
        Assert.Contains(Logs, l => l.StartsWith("Error: System.NullReferenceException: There's NO TARGET defined! (lost)"));
        CarCameraController front = Add<CarCameraController>("front");
        front._target = car.gameObject;
        front._initPosition = CarCameraController.EPositions.Front;
        Frames(2);
        Assert.False(front.enabled);
        // A start position the target has no point for is reported with both names and also
        // disables the camera.
        Assert.Contains(Logs, l => l.StartsWith("Error: System.NullReferenceException: There's NO Front POSITION for the camera (front) in the target (car)!"));
    }

    [Fact]
    public void LookAheadPointSitsOnTheCarAtRestAndIsShown()
    {
        Rigidbody car;
        CarCameraController chase = Chase(out car);
        chase._lookType = CarCameraController.ELookType.LookAhead;
        car.position = new Vector3(3, 0, 0);
        LookAheadVisualizer marker = Add<LookAheadVisualizer>("marker");
        marker._carCameraController = chase;
        Frames(2);
        // At rest the look-ahead point is expected one unit above the car, and the visualizer
        // marker is moved onto it.
        Near(new Vector3(3, 1, 0), chase.LookAheadPosition);
        Near(chase.LookAheadPosition, marker.transform.position);
        Frames(60);
        Vector3 ahead = chase.transform.forward;
        // Free look: a held stick eases to 0.1 and turns the camera 0.1° a frame.
        chase.freeLookAround = true;
        chase.CustomLook(1f, 0f);
        Frames(30);
        // The asserted 3° is 30 frames at 0.1° each.
        Assert.Equal(3f, Vector3.Angle(ahead, chase.transform.forward), 0.05f);
        LookAheadVisualizer unlinked = Add<LookAheadVisualizer>("unlinked");
        Frames(1);
        // A visualizer with no controller assigned disables itself.
        Assert.False(unlinked.enabled);
    }

    [Fact]
    public void TrailsAreClearedOnEnableAndRestoredAfterATenth()
    {
        TrailRenderer trail = Add<TrailRenderer>("trail");
        trail.time = 2f;
        GameObject go = new GameObject("toggler");
        // The null entry checks that a gap in the trail list is tolerated.
        go.SetActive(false);
        go.AddComponent<TrailToggler>().trails = new[] { trail, null };
        go.SetActive(true);
        // Enabling sets the time to -1 at once, clearing the trail.
        Assert.Equal(-1f, trail.time);
        // Two 0.06-second frames make 0.12 s, past the tenth of a second after which the saved
        // time of 2 returns.
        Frames(2, 0.06f);
        Assert.Equal(2f, trail.time);
        go.SetActive(false);
        Assert.Equal(-1f, trail.time);
    }
}
