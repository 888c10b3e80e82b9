/*
 * Tests the Paths package: paths built through Utilities, their length and distance lookups, and
 * node insertion, removal and renumbering. Two agents are covered: GPathAgent walks a path in its
 * travel time, and LeanTweenPathAgent follows a LeanTweenPath Bézier at a velocity, alongside the
 * Bézier's gizmo drawing. PathThrough builds a path from points. Frames steps the engine so agents
 * move and gizmos draw. EngineHost.GizmoLines holds the drawn lines as start and end pairs.
 */
using System.Linq;
using Paths;
using UnityEngine;
using Xunit;

/// <summary>F1–F4: paths of nodes, their editing helpers, agents walking them (iTween spline, LeanTween Bézier), Bézier gizmos.</summary>
public class PathsTests : EngineTest
{
    static Path PathThrough(params Vector3[] points)
    {
        // CreatePath places the first node at points[0]. Each CreateNode with offset 0 appends a
        // node, which is then moved to its point.
        Path path = Utilities.CreatePath("p", points[0], Vector3.forward);
        for (int i = 1; i < points.Length; i++) Utilities.CreateNode(path, 0f).transform.position = points[i];
        return path;
    }

    [Fact]
    public void PathMeasuresItsLengthAndFindsPointsByDistance()
    {
        Path path = PathThrough(Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 4, 0));
        // Segments of 3 and 4 give a length of 7.
        Assert.Equal(7f, path.Length);
        // The argument is a fraction of the length. -1 clamps to the start, 0.5 is 3.5 along,
        // which is half a unit up the second segment, and 2 clamps to the end.
        Near(Vector3.zero, path.PositionOnPath(-1f));
        Near(new Vector3(3, 0.5f, 0), path.PositionOnPath(0.5f));
        Near(new Vector3(3, 4, 0), path.PositionOnPath(2f));
        // Moving dashes: 0.5 × 2 × 2 = 2 units per 4 s interval, so 3 s later the target is 1.5 units on.
        Near(new Vector3(3, 2, 0), path.PositionOnPath(0.5f, 4f, 3f, 0.5f, 2, 2));
        Path copy = path.Copy();
        // The copy shares its nodes with the original, so moving the copy's node changes path's
        // points too.
        copy._nodes[1].transform.position = new Vector3(0, 3, 0);
        Assert.Equal(new[] { Vector3.zero, new Vector3(0, 3, 0), new Vector3(3, 4, 0) }, path.GetVector3Points());
        Assert.Equal(new[] { "Node_0", "Node_1", "Node_2" }, path._nodes.Select(n => n.name));

        // A destroyed node drops out of _nodes after frames. The two nodes left draw one gizmo
        // line, and the scene search finds this path alone.
        Object.Destroy(path._nodes[1].gameObject);
        Frames(2);
        Assert.Equal(2, path._nodes.Count);
        Assert.Single(EngineHost.GizmoLines);
        Assert.Equal(path, Utilities.GetAllPathsInScene().Single());
    }

    [Fact]
    public void UtilitiesInsertRemoveAndRenameNodesInOrder()
    {
        Path path = Utilities.CreatePath("road", new Vector3(1, 0, 0), Vector3.forward);
        Assert.Equal("Path_road", path.name);
        Node first = path._nodes[0];
        // An offset of 2 places the node 2 along the path's forward direction from the last node:
        // (1, 0, 2).
        Node second = Utilities.CreateNode(path, 2f);
        Near(new Vector3(1, 0, 2), second.transform.position);
        // With a node given, -1 inserts before it, 1 back along forward: (1, 0, -1). Every node's
        // _index then follows list order.
        Node before = Utilities.CreateNode(path, first, -1, 1f);
        Near(new Vector3(1, 0, -1), before.transform.position);
        Assert.Equal(new[] { before, first, second }, path._nodes);
        Assert.Equal(new[] { 0, 1, 2 }, path._nodes.Select(n => n._index));
        // Between two nodes the new one goes at their midpoint, (1, 0, 0) and (1, 0, 2) giving (1,
        // 0, 1). Names are renumbered as well.
        Node middle = Utilities.CreateNode(path, second, first);
        Near(new Vector3(1, 0, 1), middle.transform.position);
        Assert.Equal(new[] { "Node_0", "Node_1", "Node_2", "Node_3" }, path._nodes.Select(n => n.name));
        Assert.Equal(new[] { before, first, middle, second }, path._nodes);
        Assert.Equal(new[] { 0, 1, 2, 3 }, path._nodes.Select(n => n._index));
        // Passing the same node twice yields null.
        Assert.Null(Utilities.CreateNode(path, first, first));

        Assert.True(Utilities.RemoveNode(path, first));
        Assert.Equal(new[] { "Node_0", "Node_1", "Node_2" }, path._nodes.Select(n => n.name));
        Assert.Equal(new[] { 0, 1, 2 }, path._nodes.Select(n => n._index));
        // The second removal returns false, and the warning uses Node_1, the name the node had
        // when removed.
        Assert.False(Utilities.RemoveNode(path, first));
        Assert.Contains("Warning: Path Path_road does not contain node Node_1!", Logs);
        // A node from another path is refused with a warning.
        Assert.Null(Utilities.CreateNode(PathThrough(Vector3.zero), first, 1, 1f));
        Assert.Contains("Warning: Node does not belong to selected Path!", Logs);
        Assert.Throws<System.NullReferenceException>(() => Utilities.NodeListToTransfArray((Path)null));
        // An inactive node is left out: three nodes, one of them inactive, give two transforms.
        middle.gameObject.SetActive(false);
        Assert.Equal(2, Utilities.NodeListToTransfArray(path).Length);
    }

    [Fact]
    public void SplineAgentWalksThePathInItsTravelTimeFacingAhead()
    {
        Path path = PathThrough(Vector3.zero, new Vector3(10, 0, 0), new Vector3(20, 0, 0));
        path._travelTime = 1f;
        GameObject go = new GameObject("walker");
        // The object stays inactive until _path is set, so startup sees the path. An agent added
        // with no path disables itself, as the last assert shows.
        go.SetActive(false);
        GPathAgent agent = go.AddComponent<GPathAgent>();
        agent._path = path;
        go.SetActive(true);
        agent.StartMoveAlongThePath();
        // With a travel time of 1, five 0.1 frames reach the midpoint, facing +x. Six more pass
        // 1.0 and end at (20, 0, 0) with Finished set and Moving cleared.
        Frames(5, 0.1f);
        Near(new Vector3(10, 0, 0), go.transform.position);
        Near(Vector3.right, go.transform.forward);
        Frames(6, 0.1f);
        Near(new Vector3(20, 0, 0), go.transform.position);
        Assert.True(agent.Finished);
        Assert.False(agent.Moving);
        Assert.False(Add<GPathAgent>("pathless").enabled);
    }

    [Fact]
    public void TweenAgentMovesAlongTheBezierAtItsVelocity()
    {
        LeanTweenPath path = Utilities.CreatePath("bezier", Vector3.zero, Vector3.right, false).gameObject.AddComponent<LeanTweenPath>();
        // Nodes go straight into _nodes: four points on the x axis, beginning at 0 and ending at
        // 30.
        foreach (float x in new[] { 0f, 20f, 10f, 30f })
        {
            Node n = Utilities.CreateNode(0, new Vector3(x, 0, 0), Vector3.right);
            path._nodes.Add(n);
        }
        GameObject go = new GameObject("agent");
        go.SetActive(false);
        LeanTweenPathAgent agent = go.AddComponent<LeanTweenPathAgent>();
        agent._path = path;
        agent._velocity = 10f;
        agent._autoStartMovement = true;
        go.SetActive(true);
        // 30 units at velocity 10 give a _time of 3, already set on activation.
        Assert.Equal(3f, agent._time, 3);
        // 1.5 s is half of _time and finds the agent at x = 15 with its tween still running.
        Frames(15, 0.1f);
        Near(new Vector3(15, 0, 0), go.transform.position, 1e-2f);
        Assert.True(LeanTween.isTweening(go));
        Assert.Contains(EngineHost.GizmoLines, l => l.Key.y > 0.9f);
        agent.StartMovement();
        // 31 frames (3.1 s) pass the 3 s time and leave the agent at the end with no tween
        // running.
        Frames(31, 0.1f);
        Near(new Vector3(30, 0, 0), go.transform.position, 1e-2f);
        Assert.False(LeanTween.isTweening(go));

        // Without a path the agent disables itself on startup, and StartMovement logs an error.
        Assert.False(Add<LeanTweenPathAgent>("pathless").enabled);
        agent._path = null;
        agent.StartMovement();
        Assert.Contains("Error: LeanTweenAgent: No path set on agent!", Logs);
    }

    [Fact]
    public void BezierPathDrawsItsSegmentsAndAlignsSegmentEnds()
    {
        LeanTweenPath path = Utilities.CreatePath("bezier", Vector3.zero, Vector3.right, false).gameObject.AddComponent<LeanTweenPath>();
        // Eight points make two segments of four; the second segment begins at (11, 0, 0), one
        // unit past the first segment's end.
        Vector3[] points = { Vector3.zero, new Vector3(0, 5, 0), new Vector3(10, 5, 0), new Vector3(10, 0, 0), new Vector3(11, 0, 0), new Vector3(11, 5, 0), new Vector3(20, 5, 0), new Vector3(20, 0, 0) };
        foreach (Vector3 p in points) path._nodes.Add(Utilities.CreateNode(0, p, Vector3.right));
        Frames(1);
        Near(Vector3.zero, EngineHost.GizmoLines[0].Key);
        Near(new Vector3(10, 0, 0), EngineHost.GizmoLines[29].Value);
        Near(points[0], EngineHost.GizmoLines[30].Key);
        Near(points[1], EngineHost.GizmoLines[30].Value);
        // The second segment's start (11, 0, 0) is moved onto the first segment's end (10, 0, 0).
        path.AlignBezierEndNodes();
        Near(new Vector3(10, 0, 0), path._nodes[4].transform.position);
        // Seven nodes do not divide into segments of four, and no gizmo line is drawn.
        path._nodes.RemoveAt(7);
        Frames(1);
        Assert.Empty(EngineHost.GizmoLines);
    }
}
