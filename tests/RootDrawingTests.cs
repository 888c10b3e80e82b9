/*
 * Tests line drawing: timed debug lines, the camera's GL post-render pass and the elements it
 * draws, immediate GL calls made from OnGUI, and gizmo output of fall arcs, notes and GIS data.
 * Renderer sets up a camera whose post-renderer gathers its elements when enabled. Elements must
 * therefore exist before it wakes, or it must be toggled off and on. Output is read back from the
 * host's recorded debug lines, gizmo lines, and GL vertex and colour lists per primitive. The
 * gizmo and GL lists start afresh each frame, and direct GL calls made between frames add to the
 * last frame's lists.
 */
using System.Collections.Generic;
using System.Linq;
using Paths;
using UnityEngine;
using Xunit;

/// <summary>E9–E15, E49: debug lines, the GL post-render pass and its path, Bézier and GIS elements, GUI-space GL, gizmo arcs.</summary>
public class RootDrawingTests : EngineTest
{
    /// <summary>
    /// Runs whatever delegate the test assigns from OnGUI, so its GL drawing happens inside a GUI
    /// pass.
    /// </summary>
    class GuiProbe : MonoBehaviour
    {
        public System.Action onGui;

        void OnGUI() { onGui(); }
    }

    /// <summary>
    /// Returns an active post-renderer on a new camera that gathers elements on enable and makes
    /// its own material; with onePerFrame it draws a single element per frame.
    /// </summary>
    static GLPostRenderer Renderer(bool onePerFrame = false)
    {
        GameObject cam = new GameObject("cam");
        cam.SetActive(false);
        cam.AddComponent<Camera>();
        GLPostRenderer r = cam.AddComponent<GLPostRenderer>();
        r._getComponentsOnEnable = r._createStaticGLMaterial = true;
        r._oneElementPerFrame = onePerFrame;
        cam.SetActive(true);
        return r;
    }

    static Path StraightPath(params float[] xs)
    {
        // The path starts at the origin heading along +x, and each given x adds a node on the x
        // axis.
        Path path = Utilities.CreatePath("p", Vector3.zero, Vector3.right, false);
        foreach (float x in xs) Utilities.CreateNode(path, 0f).transform.position = new Vector3(x, 0, 0);
        return path;
    }

    [Fact]
    public void DottedDebugLinesAreSpreadEvenlyAlongTheSegment()
    {
        DrawLineExtended.Dotted(Vector3.zero, new Vector3(10, 0, 0), Color.white, 1f, 1f);
        // A dash of 1 and a gap of 1 over 10 units give five dashes starting at 0, 2, 4, 6 and 8,
        // each one unit long.
        Assert.Equal(new[] { 0f, 2f, 4f, 6f, 8f }, EngineHost.DebugLines.Select(l => l.Key.x));
        Assert.All(EngineHost.DebugLines, l => Assert.Equal(1f, l.Value.x - l.Key.x, 4));
        var points = new List<Vector3> { Vector3.zero, Vector3.up, Vector3.one };
        DrawLineExtended.Path(ref points, Color.red);
        // The three-point path adds two more lines, and the animated dotted line below adds four.
        Assert.Equal(7, EngineHost.DebugLines.Count);
        DrawLineExtended.Animated.Dotted(Vector3.zero, new Vector3(10, 0, 0), Color.white, 1f, 1f, 1f);
        Assert.Equal(11, EngineHost.DebugLines.Count);
    }

    [Fact]
    public void PostRendererDrawsEveryActiveElementOrOnePerFrame()
    {
        GLPostRenderBaseElement a = Add<GLPostRenderBaseElement>("a");
        GLPostRenderBaseElement b = Add<GLPostRenderBaseElement>("b");
        b.transform.position = new Vector3(3, 0, 0);
        GLPostRenderer r = Renderer();
        Frames(1);
        // Each base element draws a five-unit vertical line up from its position.
        Assert.Equal(new[] { Vector3.zero, Vector3.up * 5, b.transform.position, b.transform.position + Vector3.up * 5 }, EngineHost.GLVertices(GL.LINES));
        b.enabled = false;
        Frames(1);
        // A disabled element is skipped.
        Assert.Equal(2, EngineHost.GLVertices(GL.LINES).Count);

        b.enabled = true;
        r._oneElementPerFrame = true;
        Frames(1);
        // Drawing one at a time, the renderer moves from a to b on successive frames.
        Near(a.transform.position, EngineHost.GLVertices(GL.LINES)[0]);
        Frames(1);
        Near(b.transform.position, EngineHost.GLVertices(GL.LINES)[0]);
        r._mat = null;
        Frames(1);
        // Without a material nothing is drawn.
        Assert.Empty(EngineHost.GLVertices(GL.LINES));
    }

    [Fact]
    public void PathDashesLieOnThePathInTheColourCodesColours()
    {
        ColorCodeManager codes = Add<ColorCodeManager>("codes");
        codes._colorCodes.Add(new ColorCode { _id = "traffic", _glColors = new List<Color> { Color.red, Color.yellow, Color.green } });
        Path path = StraightPath(0, 4, 10);
        GGLPathDotted dotted = Add<GGLPathDotted>("dotted");
        dotted._path = path;
        dotted._colorCodeId = "traffic";
        dotted._partLength = 0.5f;
        GGLPath line = Add<GGLPath>("line");
        line._path = path;
        Renderer();
        Frames(3);
        IList<Vector3> dashes = EngineHost.GLVertices(GL.LINES);
        // 20 dashes plus 6 lead-in points: 13 pairs drawn by the dotted path, then the plain path's 2 segments.
        Assert.Equal(26 + 4, dashes.Count);
        Assert.All(dashes, v => Assert.True(v.y == 0 && v.z == 0 && v.x >= 0 && v.x <= 10, v.ToString()));
        // Each dash takes the next colour in turn, wrapping back to red on the fourth.
        Assert.Equal(new[] { Color.red, Color.yellow, Color.green, Color.red }, EngineHost.GLColors(GL.LINES).Where((c, i) => i % 2 == 0).Take(4));
        // The plain path's four vertices come last, at indices 26 to 29: 0 → 4, then 4 → 10.
        Near(new Vector3(4, 0, 0), dashes[27]);
        Near(new Vector3(10, 0, 0), dashes[29]);

        dotted._colorCodeId = "unknown";
        GGLPathThickDotted thick = Add<GGLPathThickDotted>("thick");
        thick._path = path;
        // With an unknown code id, every quad of the thick path uses its own blue colour.
        thick._colorCodeId = "unknown";
        thick._color = Color.blue;
        Renderer();
        Frames(1);
        IList<Vector3> quads = EngineHost.GLVertices(GL.QUADS);
        // Thick dashes are whole quads reaching half a unit either side of the path in z.
        Assert.Equal(0, quads.Count % 4);
        Assert.All(quads, v => Assert.True(v.y == 0 && Mathf.Abs(v.z) <= 0.5001f && v.x >= 0 && v.x <= 10, v.ToString()));
        Assert.Contains(quads, v => v.z == 0.5f);
        Assert.All(EngineHost.GLColors(GL.QUADS), c => Assert.Equal(Color.blue, c));
    }

    [Fact]
    public void BezierDemosDrawOneSegmentLessThanTheirSamples()
    {
        Transform[] p = Enumerable.Range(0, 4).Select(i => new GameObject("p" + i).transform).ToArray();
        for (int i = 0; i < 4; i++) p[i].position = new Vector3(i * 2, i % 2 * 4, 0);
        CubicBezierDemoMono cubic = Add<CubicBezierDemoMono>("cubic");
        cubic._pointA = p[0]; cubic._pointB = p[1]; cubic._pointC = p[2]; cubic._pointD = p[3];
        Renderer();
        Frames(1);
        IList<Vector3> lines = EngineHost.GLVertices(GL.LINES);
        // The curve is drawn as 127 segments of two vertices each, from the first control point to
        // the last; it also draws 127 gizmo lines.
        Assert.Equal(127 * 2, lines.Count);
        Near(p[0].position, lines[0]);
        Near(p[3].position, lines[lines.Count - 1]);
        Assert.Equal(127, EngineHost.GizmoLines.Count);

        GLPostRenderer renderer = Object.FindObjectOfType<GLPostRenderer>();
        Camera camera = renderer.camera;
        SquareBezierDemoMono square = Add<SquareBezierDemoMono>("square");
        square._pointA = p[0]; square._pointB = p[1]; square._pointC = p[2];
        square._useDeCasteljauAlgorythm = true;
        GLPostRenderBezierObjectToMouse mouse = Add<GLPostRenderBezierObjectToMouse>("mouse");
        mouse._camera = camera;
        mouse._samplerate = 4;
        cubic.enabled = false;
        // Toggling the renderer makes it gather the elements added since it woke.
        renderer.enabled = false;
        renderer.enabled = true;
        EngineHost.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        Frames(1);
        lines = EngineHost.GLVertices(GL.LINES);
        // The square curve brings the same 254 vertices, and the mouse element adds three groups
        // of 64.
        Assert.Equal(127 * 2 + 3 * (2 + 31 * 2), lines.Count);
        Near(p[0].position, lines[0]);
        // Vertex 253 ends the square curve at its last control point.
        Near(p[2].position, lines[253]);
        // The curve to the mouse ends on the near plane straight ahead of the camera.
        Near(new Vector3(0, 0, camera.nearClipPlane), lines[127 * 2 + 2 * 64 + 1]);
    }

    [Fact]
    public void GuiLinesAreDrawnOnRepaintAsLinesOrQuadsAndClippedToTheGroup()
    {
        GuiProbe probe = Add<GuiProbe>("gui");
        probe.onGui = () =>
        {
            GLDraw.DrawLine(Vector2.zero, new Vector2(10, 0), Color.white, 1f);
            GLDraw.DrawLine(Vector2.zero, new Vector2(10, 0), Color.white, 2f);
            GLDraw.BeginGroup(new Rect(20, 20, 5, 5));
            GLDraw.DrawLine(new Vector2(-5, 1), new Vector2(5, 1), Color.white, 1f);
            GLDraw.DrawLine(new Vector2(6, 1), new Vector2(9, 1), Color.white, 1f);
            GLDraw.EndGroup();
            GLDraw.DrawBezier(Vector2.zero, new Vector2(0, 20), new Vector2(45, 0), new Vector2(45, 20), Color.white, 1f);
        };
        Frames(1);
        IList<Vector3> lines = EngineHost.GLVertices(GL.LINES);
        Assert.Equal(2 + 2 + 6 * 2, lines.Count);
        // Inside the 5-wide group, the line from -5 to 5 is cut to run from 0 to 5 in group
        // coordinates.
        Near(new Vector3(0, 1, 0), lines[2]);
        Near(new Vector3(5, 1, 0), lines[3]);
        // The width-2 line is drawn as one quad with corners at y = ±2.
        Assert.Equal(new[] { 2f, -2f, -2f, 2f }, EngineHost.GLVertices(GL.QUADS).Select(v => v.y));
        Assert.True(GLDraw.lineMaterial);

        GL.Begin(GL.QUADS);
        GLUtility.DrawThickLine(Vector3.zero, new Vector3(0, 0, 4), 2f);
        GL.End();
        // Made outside a frame, these vertices follow the earlier quad's four; width 2 across a
        // line along z puts the corners at x = ±1.
        Assert.Equal(new[] { 1f, 1f, -1f, -1f }, EngineHost.GLVertices(GL.QUADS).Skip(4).Select(v => v.x));

        probe.onGui = () => GLDraw.DrawRoundedBox(new Rect(0, 0, 100, 100), 40f, Color.white, 1f);
        Frames(1);
        // 4 edges, then the top-left corner in 6 segments: its middle point lies on the diagonal, as the other corners' do
        Near(new Vector3(12.5f, 12.5f, 0), EngineHost.GLVertices(GL.LINES)[8 + 2 * 2 + 1]);
    }

    [Fact]
    public void FallArcsAreDrawnFromTheForwardOrTheAssignedBody()
    {
        FallCurveVisualization curve = Add<FallCurveVisualization>("curve");
        curve._samplingRate = 6;
        Frames(1);
        // Six samples give five gizmo segments; with no rigidbody the arc leaves the origin
        // forward at speed 10 and ends on the sixth sampled point.
        Assert.Equal(5, EngineHost.GizmoLines.Count);
        Near(Physic.GetFallCurvePoints(Vector3.zero, 10f, Vector3.forward, 5f, 6)[5], EngineHost.GizmoLines[4].Value);

        Rigidbody body = Add<Rigidbody>("thrown");
        body.velocity = new Vector3(4, 3, 0);
        curve._cachedRigidbody = body;
        Frames(1);
        // With a rigidbody the arc starts at its position and follows its velocity, whose
        // magnitude for (4, 3, 0) is 5.
        Near(Physic.GetFallCurvePoints(body.position, 5f, body.velocity.normalized, 5f, 6)[5], EngineHost.GizmoLines[4].Value);

        FallWallVisualization wall = Add<FallWallVisualization>("wall");
        wall._samplingRate = 4;
        wall._wallSamplingRate = 3;
        curve.gameObject.SetActive(false);
        body.velocity = Vector3.zero;
        Frames(1);
        // The wall is three rows of three lines, at x = -5, 0 and 5.
        Assert.Equal(new[] { -5f, -5f, -5f, 0f, 0f, 0f, 5f, 5f, 5f }, EngineHost.GizmoLines.Select(l => l.Key.x));

        GameObject marker = new GameObject("marker");
        GameObject shown = new GameObject("shown");
        shown.SetActive(false);
        FallCurveVisualizationInGame inGame = shown.AddComponent<FallCurveVisualizationInGame>();
        inGame._pointPrefab = marker;
        inGame._samplingRate = 5;
        shown.SetActive(true);
        Frames(1);
        List<Vector3> arc = Physic.GetFallCurvePoints(Vector3.zero, 10f, Vector3.forward, 5f, 5);
        // One marker clone is placed at each of the five arc points.
        Assert.Equal(arc, GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "marker(Clone)").Select(t => t.position));
        shown.SetActive(false);
        shown.SetActive(true);
        Frames(1);
        // Re-enabling the component leaves the same set of markers rather than adding a second
        // set.
        Assert.Equal(arc, GameObject.FindObjectsOfType<Transform>().Where(t => t.name == "marker(Clone)").Select(t => t.position));
        // Without a prefab the component disables itself.
        Assert.False(Add<FallCurveVisualizationInGame>("no prefab").enabled);
    }

    [Fact]
    public void NoteShowsAsAWirePlaneAroundItsObject()
    {
        MonoNote note = Add<MonoNote>("note");
        note.transform.position = new Vector3(0, 0, 3);
        Frames(1);
        Assert.Equal(4, EngineHost.GizmoLines.Count);
        // The note is a 10 by 10 wire square in the xy plane around its object, at its z of 3.
        Near(new Vector3(-5, -5, 3), EngineHost.GizmoLines[0].Key);
        Near(new Vector3(5, 5, 3), EngineHost.GizmoLines[3].Value);
    }

    [Fact]
    public void GisLinesAreOffsetScaledAndDrawnThinOrThick()
    {
        GameObject go = new GameObject("gis");
        go.SetActive(false);
        GISDataViewer viewer = go.AddComponent<GISDataViewer>();
        viewer._gisDataObject = new GISData { _offset = new Vector3(1, 0, 0), _scale = 2f };
        GISData.Polyline line = new GISData.Polyline();
        line._pointList.AddRange(new[] { Vector3.zero, new Vector3(0, 0, 3), new Vector3(2, 0, 3) });
        viewer._gisDataObject._polylineList.Add(line);
        GLGISData gl = go.AddComponent<GLGISData>();
        go.SetActive(true);
        Renderer();
        Frames(1);
        // Each point is shifted by the offset and then scaled, so (0,0,0) → (1,0,0)·2 = (2,0,0)
        // and (2,0,3) → (6,0,6); the middle point ends one segment and starts the next.
        Assert.Equal(new[] { new Vector3(2, 0, 0), new Vector3(2, 0, 6), new Vector3(2, 0, 6), new Vector3(6, 0, 6) }, EngineHost.GLVertices(GL.LINES));
        gl._lineType = GLUtility.LineType.Thick;
        Frames(1);
        // Thick mode draws each of the two segments as a four-vertex quad.
        Assert.Equal(8, EngineHost.GLVertices(GL.QUADS).Count);
    }
}
