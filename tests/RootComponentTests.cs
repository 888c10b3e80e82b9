/*
 * Runs root-level helper components and static utilities through the frame loop. It checks their
 * effect on transforms, logs, gizmo lines and trail renderers. Where a component reads its fields
 * on wake, it is added to an inactive GameObject that is activated afterwards. Positions are
 * compared with Near, and each expected number follows from the offsets, speeds and times set in
 * the test.
 */
using System;
using System.Linq;
using CYNONIA.Helpers;
using UnityEngine;
using Xunit;

/// <summary>E8, E16–E18, E20, E45, F10, B21's light trail: root components on GameObjects, run through the frame loop.</summary>
public class RootComponentTests : EngineTest
{
    [Fact]
    public void HierarchyQueriesFindRigidbodiesScalesAndChildren()
    {
        GameObject root = new GameObject("root");
        Rigidbody body = root.AddComponent<Rigidbody>();
        root.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        GameObject child = new GameObject("child");
        child.transform.parent = root.transform;
        child.transform.localScale = new Vector3(2, 2, 2);
        // The rigidbody is found on the parent, and the scales 0.5 and 2 multiply to one.
        Assert.Same(body, TransformExtended.FindParentRigidbody(child.transform));
        Near(Vector3.one, TransformExtended.GetScaleThroughAllParents(child.transform));
        Assert.Null(TransformExtended.Find(root.transform, "p"));
        // A failed lookup returns null and logs an error naming both the name sought and the root.
        Assert.Contains("Error: Can't find 'p' in 'root'!", Logs);

        GameObjectExt.DestroyAllChildren(root.transform);
        // Destruction is deferred, so the child is still counted until the frame ends; afterwards
        // Unity's overloaded equality reports the destroyed child as null.
        Assert.Equal(1, root.transform.childCount);
        Frames(1);
        Assert.Equal(0, root.transform.childCount);
        Assert.True(child == null);

        MeshFilter filter = root.AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh { vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 2, 1) } };
        root.transform.localScale = new Vector3(2, 2, 2);
        // The mesh spans (2, 2, 1), which the scale of 2 turns into (4, 4, 2) when the scaled flag
        // is true; the centre (0, 1, 0.5) is the midpoint of the unscaled vertices.
        Near(new Vector3(4, 4, 2), MeshExtended.GetBounds(root, true));
        Near(new Vector3(0, 1, 0.5f), MeshExtended.GetBoundCenter(root));
    }

    [Fact]
    public void FollowTargetKeepsItsOffsetsAndAimsItsLookAt()
    {
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(10, 0, 0);
        GameObject camera = new GameObject("camera");
        camera.SetActive(false);
        LookAtTarget look = camera.AddComponent<LookAtTarget>();
        look._target = target;
        FollowTarget follow = camera.AddComponent<FollowTarget>();
        follow._target = target;
        follow._useOffset = true;
        follow._offset = new Vector3(-5, 0, 0);
        camera.SetActive(true);
        Frames(2);
        // The offset (-5, 0, 0) from the target at x = 10 puts the camera at x = 5, and the
        // look-at turns it toward +x.
        Near(new Vector3(5, 0, 0), camera.transform.position);
        Near(Vector3.right, camera.transform.forward);

        FollowTarget lost = Add<FollowTarget>("no target");
        Frames(1);
        Assert.False(lost.enabled);
        // A follower with no target disables itself without any exception reaching the log.
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void LookAtComponentsTurnTowardTargetsAxesAndRotations()
    {
        Transform target = new GameObject("target").transform;
        target.position = new Vector3(5, 0, 0);
        GameObject go = new GameObject("looker");
        go.SetActive(false);
        LookAtTarget look = go.AddComponent<LookAtTarget>();
        look._target = target;
        go.SetActive(true);
        Frames(1);
        Near(Vector3.right, go.transform.forward);

        GameObject coned = new GameObject("cone");
        coned.SetActive(false);
        LookAtTargetDotProduct cone = coned.AddComponent<LookAtTargetDotProduct>();
        cone._target = target;
        target.position = new Vector3(-5, 0, 0);
        coned.SetActive(true);
        Frames(1);
        // With the target at -x, square to the default +z facing, the object keeps facing +z.
        Near(Vector3.forward, coned.transform.forward);

        LookAtAxesPole pole = Add<LookAtAxesPole>("pole");
        pole._lookAtAxis = Vector3.up + Vector3.right;
        Frames(60);
        // After 60 frames the pole's forward is expected within 0.01 of the normalized axis (1, 1,
        // 0)/√2.
        Near((Vector3.up + Vector3.right).normalized, pole.transform.forward, 1e-2f);

        GameObject turner = new GameObject("turner");
        turner.SetActive(false);
        LerpedRotateTo rotate = turner.AddComponent<LerpedRotateTo>();
        rotate._target = target;
        target.rotation = Quaternion.Euler(0, 90, 0);
        turner.SetActive(true);
        Frames(150);
        // The rotator starts facing +z and after 150 frames should face the target's forward,
        // which its 90° yaw turned to +x.
        Near(target.forward, turner.transform.forward, 0.0175f);
    }

    [Fact]
    public void SineMoversWeaveAndOscillate()
    {
        MoveSine weave = Add<MoveSine>("weave");
        Frames(3, 0.1f);
        Vector3 before = weave.transform.position;
        Frames(1, 0.01f);
        Vector3 moved = weave.transform.position - before;
        // After three frames, one short step moves the object almost exactly along its own
        // forward.
        Assert.True(Vector3.Dot(moved.normalized, weave.transform.forward) > 0.99f);

        SineMoveAlongLocalAxis sine = Add<SineMoveAlongLocalAxis>("sine");
        sine.amplitude = 2f;
        Frames(1, 0.5f);
        // With amplitude 2 the object sits at 2·sin(time) along its local z, and two gizmo lines
        // start at its current position.
        Near(new Vector3(0, 0, 2f * Mathf.Sin(Time.time)), sine.transform.position);
        Assert.Equal(2, EngineHost.GizmoLines.Count(l => l.Key == sine.transform.position));

        GameObject placed = new GameObject("placed");
        placed.SetActive(false);
        placed.transform.position = new Vector3(5, 0, 0);
        // Reset on an inactive object leaves its position (5, 0, 0) and its forward unchanged.
        placed.AddComponent<SineMoveAlongLocalAxis>().Reset();
        Near(new Vector3(5, 0, 0), placed.transform.position);
        Near(Vector3.forward, placed.transform.forward);
    }

    [Fact]
    public void CarLightTrailKeepsItsTimeUntilSetThenEasesTowardIt()
    {
        CarBehaviour car = Add<CarBehaviour>("car");
        car.carModel = new GameObject("model").transform;
        TrailRenderer trail = Add<TrailRenderer>("trail");
        trail.time = 0.5f;
        car.InitLightTrail(trail);
        Frames(2);
        Assert.Equal(0.5f, trail.time);
        car.SetLightTrailTime(1f);
        // 0.625 is 0.5 plus a quarter of the 0.5 gap to the new time of 1, the quarter matching
        // the frame's 0.25 seconds.
        Frames(1, 0.25f);
        Assert.Equal(0.625f, trail.time, 4);
    }

    [Fact]
    public void DistanceUponVelocityGrowsWithTheTargetsSpeed()
    {
        Transform target = new GameObject("target").transform;
        GameObject go = new GameObject("chaser");
        go.SetActive(false);
        // The chaser starts one unit along +z, and the expected positions keep it on the target's
        // +z side.
        go.transform.position = new Vector3(0, 0, 1);
        DistanceUponVelocity chase = go.AddComponent<DistanceUponVelocity>();
        chase.target = target;
        go.SetActive(true);
        Frames(1, 0.1f);
        for (int i = 0; i < 3; i++)
        {
            // 6.75 units per 0.1-second frame is 67.5 units per second; repeating the step keeps
            // the speed steady over several frames.
            target.position += new Vector3(6.75f, 0, 0);
            Frames(1, 0.1f);
        }
        // 67.5 units/s is the middle of 35..100, so the distance is the middle of 10..20.
        Near(target.position + new Vector3(0, 0, 15), go.transform.position);
        Frames(1, 0.1f);
        // standing still is below the range: the translation curve holds it at the minimum distance
        Near(target.position + new Vector3(0, 0, 10), go.transform.position);
    }

    class TypeHolder : MonoBehaviour
    {
        /// <summary>
        /// Holds a serialisable type field so the test can check how it survives Instantiate.
        /// </summary>
        public SerializableSystemType type = new SerializableSystemType(typeof(Timer));
    }

    [Fact]
    public void ReflectionCountsSubscribersAndTypesSurviveACopy()
    {
        Add<VReflectionTester>("tester");
        Frames(1);
        // The tester logs how many subscribers its delegate chain holds, expected to be one.
        Assert.Contains("Log: Delegates in chain: 1", Logs);

        TypeHolder holder = Add<TypeHolder>("holder");
        TypeHolder copy = (TypeHolder)UnityEngine.Object.Instantiate(holder);
        // The copy holds its own wrapper object, which still resolves to Timer and compares equal
        // to the original through ==.
        Assert.NotSame(holder.type, copy.type);
        Assert.Equal(typeof(Timer), copy.type.SystemType);
        Assert.True(copy.type == holder.type);
    }

    [Fact]
    public void ProxySitsAtTheAverageOfItsTargets()
    {
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
        b.position = new Vector3(4, 0, 0);
        ProxyMultipleTransforms proxy = Add<ProxyMultipleTransforms>("proxy");
        proxy.targets = new[] { a, b };
        Frames(1);
        // The proxy sits at the mean of (0,0,0) and (4,0,0), each target 2 away; with an empty
        // target list it stays where it was.
        Near(new Vector3(2, 0, 0), proxy.transform.position);
        Assert.Equal(2f, proxy.GetLongestDistanceToCenter(), 4);
        proxy.targets = new Transform[0];
        Frames(1);
        Near(new Vector3(2, 0, 0), proxy.transform.position);
    }
}
