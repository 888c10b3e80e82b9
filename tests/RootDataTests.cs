/*
 * Checks smooth noise, JSON round trips, the unlock list kept in the data folder, and the typed
 * JSON dictionary. It also covers buffered logging and assertions, the Vector3 scale timing
 * component, and the GIS CSV importer with its viewer's crop steps. The importer fixture feeds a
 * tab-separated table with one malformed row. The crop test drives the viewer's steps by message
 * in this order: border, cut lines, cuts, crop. Logged lines are read back from Logs with a level
 * prefix, and static or culture state a test changes is restored in a finally block.
 */
#define DEVELOPMENT_BUILD
using System.IO;
using System.Linq;
using Happy.Debugging;
using MiniJSON;
using UnityEngine;
using Xunit;

/// <summary>E6, E40–E42, E46–E49: smooth noise, JSON (LitJson flavour, unlocks, typed dictionary), debug reporting, the timing
/// test, GIS import and crops.</summary>
public class RootDataTests : EngineTest
{
    [Fact]
    public void SmoothRandomIsRepeatableAndChangesLittleOverAShortTime()
    {
        // One three-second frame moves the clock off zero before sampling.
        Frames(1, 3f);
        Vector3 a = SmoothRandom.GetVector3(10f);
        // The same speed at the same time gives the same vector, and its components differ from
        // one another.
        Assert.Equal(a, SmoothRandom.GetVector3(10f));
        Assert.NotEqual(a.x, a.y);
        float f = SmoothRandom.Get(1000f);
        Frames(1, 0.01f);
        // A hundredth of a second later, both samples are expected to have moved by less than
        // 0.05.
        Assert.True(Vector3.Distance(a, SmoothRandom.GetVector3(10f)) < 0.05f);
        Assert.True(Mathf.Abs(f - SmoothRandom.Get(1000f)) < 0.05f);
        Frames(1, 300f);
        Assert.NotEqual(a, SmoothRandom.GetVector3(10f));
    }

    [Fact]
    public void VectorsExportAsTheirComponentsAndImportBack()
    {
        Add<LitJsonUnityEngineFlavourTest>("json");
        Frames(1);
        Assert.Contains("Log: Vector2 = {\"x\":1,\"y\":2}", Logs);
        Assert.Contains("Log: List<Vector2> = [{\"x\":0,\"y\":0},{\"x\":1,\"y\":1},{\"x\":1,\"y\":0},{\"x\":0,\"y\":1}]", Logs);
        Assert.Contains("Log: Vector2 imported = (6.0, 7.0)", Logs);
        Assert.Contains("Log: Vector3 = {\"x\":1,\"y\":2,\"z\":3}", Logs);
        Assert.Contains("Log: Wrapped vectors = {\"v2\":{\"x\":0,\"y\":0},\"v3\":{\"x\":0,\"y\":0,\"z\":0}}", Logs);
    }

    public class Waypoints : JsonData<Waypoints>
    {
        public string name;
        public Vector3 start;
        public System.Collections.Generic.List<Vector2> points;
    }

    [Fact]
    public void DataObjectsRoundTripThroughJson()
    {
        Waypoints w = new Waypoints { name = "loop", start = new Vector3(1, 2.5f, 3), points = new System.Collections.Generic.List<Vector2> { new Vector2(0.5f, 1) } };
        string json = w.ToJson();
        // Whole floats print without a decimal point and 2.5 as 2.5; Vector2 and Vector3 become
        // objects of their named components.
        Assert.Equal("{\"name\":\"loop\",\"start\":{\"x\":1,\"y\":2.5,\"z\":3},\"points\":[{\"x\":0.5,\"y\":1}]}", json);
        Waypoints back = Waypoints.FromJson(json);
        Assert.Equal(w.start, back.start);
        Assert.Equal(w.points, back.points);
    }

    [Fact]
    public void UnlocksAreReadFromTheDataFolderAndRaiseTheirEvents()
    {
        // Constructing the unlock list with no unlocks.json in the data folder throws.
        Assert.Throws<FileNotFoundException>(() => new Unlocks());
        File.WriteAllText(Path.Combine(DataPath, "unlocks.json"), "{\"Unlocks\":[\"A\"]}");
        Unlocks unlocks = new Unlocks();
        string unlocked = null, locked = null;
        unlocks.OnUnlock = id => unlocked = id;
        unlocks.OnLock = id => locked = id;
        Assert.True(unlocks.IsUnlocked("A"));
        unlocks.Unlock("Track2");
        // The unlock event gets the identifier as passed, while matching ignores case: "track2" is
        // already unlocked and only warns.
        Assert.Equal("Track2", unlocked);
        unlocks.Unlock("track2");
        Assert.Contains("Warning: The identifier track2 is already unlocked!", Logs);
        // Lock("a") removes the stored "A", and the lock event gets "a".
        unlocks.Lock("a");
        Assert.Equal("a", locked);
        unlocks.Lock("a");
        Assert.Contains("Warning: The identifier a is not unlocked!", Logs);
        // Only the lowercase "track2" remains in the JSON, so "Track2" was stored in lowercase.
        Assert.Equal("{\"Unlocks\":[\"track2\"]}", unlocks.ToJsonString());
        Assert.Equal(new[] { "x" }, unlocks.FromJsonString("{\"Unlocks\":[\"x\"]}").unlockIdentifiers);
    }

    [Fact]
    public void JsonDictReadsTypedValuesOrDefaults()
    {
        JsonDict d = new JsonDict { { "s", "7" }, { "n", 3L }, { "b", true }, { "null", null }, { "list", new System.Collections.Generic.List<object> { "x" } }, { "o", new JsonDict() } };
        Assert.True(d.HasString("s") && d.HasLong("n") && d.HasBool("b"));
        Assert.False(d.HasLong("s") || d.HasString("null") || d.HasBool("missing"));
        // A present null value gives the text "null" rather than the default, and a long is read
        // back as the text "3".
        Assert.Equal("null", d.GetString("null", "x"));
        Assert.Equal("3", d.GetString("n"));
        // GetLong parses the string "7", turns true into 1, and falls back to the default only for
        // the missing key.
        Assert.Equal(7L, d.GetLong("s"));
        Assert.Equal(1L, d.GetLong("b"));
        Assert.Equal(9L, d.GetLong("missing", 9L));
        Assert.True(d.GetBool("s", true));
        Assert.Equal(new[] { "x" }, d.GetList<string>("list"));
        // A value that is not a list gives an empty list.
        Assert.Empty(d.GetList<string>("s"));
        Assert.NotNull(d.GetObject("o"));
        // A present null value gives null even when a default is passed.
        Assert.Null(d.GetObject("null", new JsonDict()));
    }

    [Fact]
    public void LogBuffersUntilPrintedAndAssertionsReportFailures()
    {
        Log log = new Log();
        log.Add("a");
        log.AddNl("b");
        log.LogWarning();
        // Add and AddNl collect text into one entry, printed only when a level method is called.
        Assert.Equal("Warning: ab\n", Logs.Last());
        // Turning the static switch off silences output; the finally block turns it back on so
        // later tests still log.
        Log.active = false;
        try
        {
            log.Add("kept");
            log.LogError();
            // Only the earlier warning is in the log; the suppressed error left "kept" in the
            // buffer.
            Assert.Single(Logs);
            log.manualActivation = true;
            log.LogNone();
            // With manual activation, the buffer prints even while logging is switched off.
            Assert.Equal("Log: kept", Logs.Last());
        }
        finally { Log.active = true; }

        DebugUtils.Assert(1 > 2, "{0} is not above {1}", 1, 2);
        DebugUtils.AssertNotEmpty("");
        DebugUtils.AssertNotEmpty(null);
        // The three assertion calls leave two errors after the two earlier entries: the formatted
        // message and the empty-string one.
        Assert.Equal(new[] { "Error: [Assertion] Assertion failed: 1 is not above 2", "Error: [Assertion] sting must not be empty " }, Logs.Skip(2));
    }

    [Fact]
    public void PerformanceTestRunsOnceWithGrowingCycles()
    {
        Vector3ScalePerformanceTest test = Add<Vector3ScalePerformanceTest>("perf");
        test._iterations = 2;
        test._loopCycles = 10;
        test._loopIterationMultiply = 10;
        test._executeNow = true;
        Frames(2);
        // One run logs both rounds, 10 cycles and then ×10 = 100; the flag is consumed, so the
        // second frame adds nothing.
        string log = Assert.Single(Logs);
        Assert.StartsWith("Log: Vector3.Scale vs. Multiply-All-Axes-by-Yourself:", log);
        Assert.Contains("Cycles: 10\n", log);
        Assert.Contains("Cycles: 100\n", log);
        test._executeNow = true;
        Frames(1);
        Assert.Contains("Cycles: 10\n", Logs[1]);
        Assert.DoesNotContain("Cycles: 1000\n", Logs[1]);
        // A second run starts again from 10 cycles, and the field is back at its set value.
        Assert.Equal(10, test._loopCycles);
    }

    static GISDataViewer Import()
    {
        GeoDataImporterToPaths importer = Add<GeoDataImporterToPaths>("importer");
        // The columns are line id, valency, changeset, x and z. Rows with id 1 form one
        // three-point polyline, the row "broken" has none of the columns, and id 2 makes a
        // one-point polyline.
        importer._importCSV = new TextAsset("line\tvalency\tchangeset\tx\tz\n1\t2\t3\t0\t0\n1\t2\t3\t10\t10\n1\t2\t3\t30\t40\nbroken\n2\t2\t3\t5\t25\n") { name = "roads" };
        importer.ImportData();
        // The import creates an object named GIS Data Viewer holding the filled viewer.
        return GameObject.Find("GIS Data Viewer").GetComponent<GISDataViewer>();
    }

    [Fact]
    public void GisRowsBecomePolylinesAndSkipBrokenOnes()
    {
        GISDataViewer viewer = Import();
        Assert.Equal("roads", viewer._gisDataObject._name);
        Assert.Equal(new[] { 3, 1 }, viewer._gisDataObject._polylineList.Select(p => p._pointList.Count));
        Assert.Contains(Logs, l => l.StartsWith("Warning: Geo Data Importer: Something on line 4 went wrong, jumped over:"));
        Frames(1);
        // 2 + 0 path segments, the border and the two cut lines.
        Assert.Equal(2 + 4 + 2, EngineHost.GizmoLines.Count);
        viewer._filterDistance = true;
        viewer._minDistanceToShow = 60f;
        Frames(1);
        // With the distance filter on and a 60-unit minimum, the two path segments are no longer
        // among the gizmo lines.
        Assert.Equal(6, EngineHost.GizmoLines.Count);

        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // The German culture writes decimals with a comma. Reading 2.5 and 0.25 correctly shows
        // the importer's parsing does not follow the current culture; the original culture is
        // restored afterwards.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            GeoDataImporterToPaths decimals = Add<GeoDataImporterToPaths>("decimals");
            decimals._importCSV = new TextAsset("line\tvalency\tchangeset\tx\tz\n1\t2\t3\t2.5\t0.25\n") { name = "decimals" };
            decimals.ImportData();
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(new[] { new Vector3(2.5f, 0, 0.25f) }, GameObject.FindObjectsOfType<GISDataViewer>().Last()._gisDataObject._polylineList[0]._pointList);
    }

    [Fact]
    public void GisCropsKeepTheBorderAndCutAwayQuadrants()
    {
        GISDataViewer viewer = Import();
        viewer.SendMessage("EvaluateBorders");
        // The border spans the points' x from 0 to 30 and z from 0 to 40.
        Assert.Equal(new Rect(0, 0, 30, 40), viewer._border);
        viewer.SendMessage("EvaluateCutlines");
        // The cut lines cross at the border's centre.
        Assert.Equal(new Vector3(15, 0, 20), viewer._cutLines);
        viewer.SendMessage("CutAwayDataTR");
        // Cutting the top right quadrant drops (30, 40), leaving two points in the first polyline.
        Assert.Equal(new[] { 2, 1 }, viewer._gisDataObject._polylineList.Select(p => p._pointList.Count));
        viewer.SendMessage("CutAwayDataTL");
        // Cutting the top left drops (5, 25), the only point of the second polyline, and the
        // emptied polyline is removed.
        Assert.Single(viewer._gisDataObject._polylineList);
        viewer._border = new Rect(1, 1, 30, 40);
        viewer.SendMessage("CropData");
        // The shifted border excludes (0, 0), so only (10, 0, 10) survives cropping.
        Assert.Equal(new[] { new Vector3(10, 0, 10) }, viewer._gisDataObject._polylineList[0]._pointList);
        viewer.SendMessage("EvaluateBorders");
        Assert.Equal(new Rect(10, 10, 10, 10), viewer._border);
    }
}
