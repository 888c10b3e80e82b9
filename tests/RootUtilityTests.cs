/*
 * Tests for the static helpers and small value types, called the same way the scripts call them.
 * Most tests are pure calls with hand-computed results. The curve-holder test and the planet test
 * also create GameObjects, and the MetaFile test writes a file under DataPath.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>E1–E5, E7, E43–E45, E50: the root utilities called as the scripts call them.</summary>
public class RootUtilityTests : EngineTest
{
    [Fact]
    public void VectorHelpersMaskClampAndMapAxes()
    {
        // Maps the −1..1 axis range onto 0..1: (−0.5 + 1) / 2 = 0.25.
        Assert.Equal(0.25f, MathV.MapAxis01(-0.5f));
        // NullFalseAxes zeroes the axes that are false and keeps the true ones. NullTrueAxes does
        // the opposite.
        Near(new Vector3(0, 2, 0), Bool3.Up.NullFalseAxes(new Vector3(1, 2, 3)));
        Near(new Vector3(1, 0, 3), Bool3.Up.NullTrueAxes(new Vector3(1, 2, 3)));
        Assert.False(Bool3.Up.IsFalse());
        Assert.True(Bool3.False.IsFalse());
        Near(new Vector3(1, 5, 0), new Vector3(1, 5, -2).AxesLowerClamped(Vector3.zero));
        Assert.False(new Vector3(1, 2, 3).AreAllAxisSmaller(new Vector3(2, 3, 3)));
        Assert.True(new Vector3(1, 2, 3).IsOneAxisSmaller(new Vector3(2, 2, 3)));
        // InDirection multiplies the vectors axis by axis: 1·4, 2·5 and 3·6.
        Near(new Vector3(4, 10, 18), Vector3Extended.InDirection(new Vector3(1, 2, 3), new Vector3(4, 5, 6)));
        // Turning forward by 90° about Y gives right.
        Near(Vector3.right, MathV.ModifyDirectionByEulerY(Vector3.forward, 90f));
    }

    [Fact]
    public void RangesGiveDifferenceMedianAndUnclampedNormalizedValues()
    {
        FloatMinMax range = new FloatMinMax(0f, 2f);
        // Normalized values are not clamped, so 1.5 of the range 0..2 is 3.
        Assert.Equal(3f, range.GetFromNormalized(1.5f));
        Assert.Equal(1f, range.GetMedian());
        Vector3MinMax box = new Vector3MinMax(-2, -2, -2, 4, 4, 4);
        Near(new Vector3(-1, 2, 0), box.FromNormalized(new Vector3(-0.5f, 0.5f, 0f)));
        // The difference stays positive even when min is larger than max.
        Near(new Vector3(6, 6, 6), new Vector3MinMax(4, 4, 4, -2, -2, -2).GetDifference());
    }

    [Fact]
    public void BezierCurvesPassThroughTheirEnds()
    {
        Vector3 a = new Vector3(0, 0, 0), b = new Vector3(2, 4, 0), c = new Vector3(4, 0, 0), d = new Vector3(6, 2, 0);
        // At t = 0.5 the quadratic weights are ¼, ½ and ¼.
        Near(a / 4 + b / 2 + c / 4, Bezier.Square.GetPoint(a, b, c, 0.5f));
        var square = Bezier.Square.GetPointList(a, b, c, 1);
        Assert.Equal(4, square.Count);
        // The list ends exactly at the last control point.
        Near(c, square[3]);
        var cubic = Bezier.Cubic.GetPointList(a, b, c, d, 5);
        Near(a, cubic[0]);
        Near(d, cubic[4]);
    }

    [Fact]
    public void CurvePresetsHaveTheirKeysAndSpan()
    {
        Assert.Equal(10, CurveExtended.Special.Lansalia.DownUp().length);
        AnimationCurve sine = CurveExtended.Circular.Sine_Half_1_1(10);
        // The ten keys are spaced 0.1 apart from time 0, so the last one sits at 0.9.
        Assert.Equal(0.9f, sine.keys[9].time, 4);
        Assert.Equal(1f, sine.Evaluate(0.5f), 4);
        Assert.Equal(0f, CurveExtended.Linear.Up().Evaluate(0f), 4);
        AnimationCurve3 curve3 = AnimationCurve3.Linear(0, 0, 1, 1);
        Near(new Vector3(5, 5, 5), curve3.Interpolate(0.5f, Vector3.zero, new Vector3(10, 10, 10)));
        CurveExtendedTests holder = Add<CurveExtendedTests>("curve");
        Frames(1);
        // The component builds its test curve by its first frame.
        Assert.Equal(10, holder.test.length);
    }

    [Fact]
    public void PhysicFormulasAndFallArc()
    {
        // 36 km/h is 10 m/s. Reaching that in 2 s needs 5 m/s², and on 1000 kg that is 5000 N.
        Assert.Equal(5000f, Physic.ForceForVelocityInTime(36, 2, 1000), 1);
        Assert.Equal(10f, 36f * Physic.kmh2ms, 4);
        // A velocity change of 19.62 m/s in 1 s is 19.62 m/s², which is 2 × 9.81, or 2 g.
        Near(new Vector3(0, 2, 0), Physic.GForce(Vector3.zero, new Vector3(0, 19.62f, 0), 1f));
        Transform facingX = new GameObject("facing x").transform;
        facingX.rotation = Quaternion.Euler(0, 90, 0);
        // 2 g along world x is 2 g straight ahead of a body facing x.
        Near(new Vector3(0, 0, 2), Physic.GForceLocal(facingX, Vector3.zero, new Vector3(19.62f, 0, 0), 1f));
        var points = Physic.GetFallCurvePoints(Vector3.zero, 10f, Vector3.right, 5f, 5);
        // After 1 s: 10 m along x and ½·g·t² = 4.905 m down.
        Near(new Vector3(10f, -4.905f, 0f), points[1]);
    }

    [Fact]
    public void TimerFlipsPastItsEndAndCarriesTheOvershoot()
    {
        int flips = 0;
        Timer timer = new Timer(0f, 1f);
        timer.onTimerFlip = new System.Action(() => flips++);
        // Reaching the end of 1 exactly does not flip the timer. Only passing it does.
        Assert.False(timer.Update(1f));
        Assert.True(timer.Update(0.3f));
        Assert.Equal(1, flips);
        // At 1.3 the timer flips once and keeps the 0.3 it went past the end.
        Assert.Equal(0.3f, timer._current, 4);
    }

    [Fact]
    public void MetaFileReadsAndRewritesKeyValueLines()
    {
        string path = Path.Combine(DataPath, "meta.txt");
        // The second value contains a colon itself, so keys must be split off at the first colon
        // only for the lines to come back unchanged.
        File.WriteAllLines(path, new[] { "name: Track", "at: 12:30" });
        MetaFile meta = new MetaFile(path);
        meta.Write();
        Assert.Equal(new[] { "name: Track", "at: 12:30" }, File.ReadAllLines(path));
    }

    [Fact]
    public void ShaHashIsLowercaseHex()
    {
        // This is the standard SHA-1 digest of "abc", written as lowercase hexadecimal.
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", IdProvider.GetShaHashStringFor("abc"));
    }

    [Fact]
    public void GeoCoordinatesWrapAndBecomePlanetPoints()
    {
        Near(new Vector3(1, 0, 0), Geo.GeoCoordToDirection(GeoCoord.Zero));
        // A longitude past 180 wraps around: 190 becomes −170, and −190 becomes 170.
        Assert.Equal(-170f, new GeoCoord(190, 0, 0).Longitude);
        Assert.Equal(170f, new GeoCoord(-190, 0, 0).Longitude);
        // Adding two latitudes of 60 stops at the pole, 90.
        Assert.Equal(90f, (new GeoCoord(0, 60, 0) + new GeoCoord(0, 60, 0)).Latitude);
        Transform planet = new GameObject("planet").transform;
        planet.position = new Vector3(0, 0, 10);
        // A longitude of 90 points along +z. The third value adds to the radius of 2, placing the
        // point 3 in front of the planet's centre.
        Near(new Vector3(0, 0, 10 + 3), Geo.GeoCoordToVector3(new GeoCoord(90, 0, 1), 2f, planet));
    }
}
