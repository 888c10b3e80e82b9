/*
 * Tests the built-in line glyphs, rings and arcs, the Debug and Gizmos drawing helpers built on
 * them, and the stroke font imported from a tab-separated definition file. Drawing calls are
 * checked through the line lists that EngineHost records, which a frame clears. The font is parsed
 * both from a stream and through its ScriptableObject, and the imported font then feeds glyph
 * layout.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using CYNONIA;
using Norvatia;
using UnityEngine;
using Xunit;

/// <summary>D7–D9 and F5: line glyphs, rings and arcs, drawn as Debug and Gizmos lines; the stroke font imported from a TextAsset.</summary>
public class NorvatiaDrawTests : EngineTest
{
    /// <summary>
    /// One comment line, one empty line, a full entry for code 65 with two strokes (points split by
    /// ';', coordinates by ','), and an entry for code 66 too short to parse, which counts as the
    /// one error.
    /// </summary>
    const string FontFile = "# stroke font\n\n" +
        "0\tx\t65\tx\tx\tA\tLATIN CAPITAL A\t0,0;0.5,1;1,0\t0.25,0.5;0.75,0.5\n" +
        "0\tx\t66\tB\ttoo short\n";

    static FontV2ScriptableObject ImportedFont()
    {
        FontV2ScriptableObject asset = ScriptableObject.CreateInstance<FontV2ScriptableObject>();
        asset._definitionFile = new TextAsset(FontFile);
        // The clone is expected to have its Font filled from the definition file, as the final
        // assertion in the import test shows.
        return (FontV2ScriptableObject)Object.Instantiate(asset);
    }

    [Fact]
    public void FontImportFillsCharactersFromItsDefinitionFile()
    {
        FontV2 font = new FontV2();
        font.Import(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(FontFile)));
        Assert.Contains("Log: Finished importing font ''! Skipped comments 1, empty lines 1, errors 1", Logs);
        FontV2.Character a = font.Characters[65];
        Assert.Equal("A", a.StringRepresentation);
        Assert.Equal("LATIN CAPITAL A", a.Name);
        Assert.Equal(2, a.Parts.Length);
        Assert.Equal(new Vector2(0.5f, 1f), a.Parts[0].NormalizedCoords[1]);
        Assert.Null(font.Characters[66]);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a decimal comma, so the parse must not depend on the current culture
        // to read "0.5".
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            font.Import(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(FontFile)));
            Assert.Equal(new Vector2(0.5f, 1f), font.Characters[65].Parts[0].NormalizedCoords[1]);
        }
        finally { CultureInfo.CurrentCulture = culture; }

        FontV2ScriptableObject asset = ImportedFont();
        Assert.Equal("A", asset.Font.Characters[65].StringRepresentation);
    }

    [Fact]
    public void GlyphRingAndArcPoints()
    {
        Vector3[][] text = Draw.GetVector3MultiArray(Vector3.zero, Vector2.one, 0.2f, "10 ");
        Assert.Equal(3, text.Length);
        Near(new Vector3(0.5f, 0, 0), text[0][0]);
        // Glyphs are one unit wide with a spacing of 0.2, so the second character starts at x =
        // 1.2, and the space yields an empty array.
        Near(new Vector3(1.2f, 0, 0), text[1][0]);
        Assert.Empty(text[2]);
        Assert.Equal(8, Draw.GetVector3MultiArray(Vector3.zero, Vector2.one, 0.2f, "?")[0].Length);
        // the seven: a top bar and a stroke down the right side
        Assert.Equal(new[] { new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) }, Draw.GetVector3MultiArray(Vector3.zero, Vector2.one, 0.2f, "7")[0]);

        Draw.FontV2Description font = new Draw.FontV2Description(ImportedFont(), new Vector2(2, 2), 0f);
        Vector3[][] glyphs = Draw.GetVector3MultiArray(font, new Vector3(1, 0, 0), "AZ");
        // The font's glyph size is (2, 2) and the start is (1, 0, 0): the points (0,0), (0.5,1)
        // and (1,0) map to (1,0,0), (2,2,0) and (3,0,0).
        Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 2, 0), new Vector3(3, 0, 0) }, glyphs[0]);
        Assert.Equal(8, glyphs[1].Length);

        foreach (int samples in new[] { 4, 6, 8, 12, 36, 64 })
            Assert.Equal(samples, Draw.GetRingPoints(Vector3.zero, Vector3.up, Vector3.right, 2f, samples).Count);
        // With 4 samples and radius 2, the second point lies along the up axis at (0, 2, 0).
        Near(new Vector3(0, 2, 0), Draw.GetRingPoints(Vector3.zero, Vector3.up, Vector3.right, 2f, 4)[1]);

        Vector3[] arc = Draw.GetPointArrayOf(Vector3.zero, new Vector3(4, 0, 0), 2f, AnimationCurve.Linear(0, 0, 1, 1), 4);
        Assert.Equal(5, arc.Length);
        // Four segments from 0 to (4, 0, 0) give 5 points; at the middle the linear curve gives
        // 0.5 of the height 2, so (2, 1, 0), and at the end the full height (4, 2, 0).
        Near(new Vector3(2, 1, 0), arc[2]);
        Near(new Vector3(4, 2, 0), arc[4]);
    }

    [Fact]
    public void DebugDrawCirclesAndStrings()
    {
        DebugDraw.Circle(new Vector3(1, 1, 0), Vector3.up, Vector3.right, 1f, 4, Color.red);
        Assert.Equal(4, EngineHost.DebugLines.Count);
        // The fourth segment closes the ring back at centre + right × radius = (2, 1, 0).
        Assert.Equal(new Vector3(2, 1, 0), EngineHost.DebugLines[3].Value);

        DebugDraw.String(Vector3.zero, Vector3.up, Vector3.right, Draw.BaseFontDescription.One, "0\n0", Color.white);
        Assert.Equal(4 + 8, EngineHost.DebugLines.Count);
        // Each "0" adds 4 lines, and the newline moves the second line of text down by 1.2.
        Assert.Contains(EngineHost.DebugLines, l => l.Key == new Vector3(0, -1.2f, 0));
        Frames(1);
        Assert.Empty(EngineHost.DebugLines);
    }

    [Fact]
    public void GizmoHelpersDrawArrowsPlanesDotsAndCylinders()
    {
        GizmosExtended.DrawArrow(Vector3.zero, Vector3.forward, Vector3.right, 10f, 1f, 60f);
        Assert.Equal(3, EngineHost.GizmoLines.Count);
        Near(new Vector3(0.5f, 0, 9), EngineHost.GizmoLines[1].Value);

        GizmosExtended.DrawWiredPlaneCrossed(Vector3.zero, new Vector2(2, 1), Color.white, Color.red);
        Assert.Equal(Color.red, Gizmos.color);
        GizmosExtended.DottedLine(Vector3.zero, new Vector3(10, 0, 0), 1f, 1f);
        // The arrow draws 3 lines, the crossed plane 6, and the 10-unit dotted line with dash and
        // gap of 1 draws 5 dashes.
        Assert.Equal(3 + 6 + 5, EngineHost.GizmoLines.Count);

        GizmosExtended.DrawInfoNode(Vector3.zero, new Vector3(0, 1, 0), Draw.BaseFontDescription.One, "00");
        // Two glyphs 1 wide with 0.2 spacing make the underline under "00" end at x = 2.2.
        Assert.Contains(EngineHost.GizmoLines, l => l.Key == new Vector3(0, 1, 0) && l.Value == new Vector3(2.2f, 1, 0));

        Frames(1);
        GizmosExtended.DrawCylinder(new Vector3(5, 0, 0), Vector3.forward, Vector3.up, 2f, 1f, 4);
        Assert.Equal(8, EngineHost.GizmoLines.Count);
        // Each cylinder line starts within radius 1 of its axis through (5, 0), and the lines run
        // 2 along +Z.
        Assert.All(EngineHost.GizmoLines, l => Assert.True((new Vector2(l.Key.x, l.Key.y) - new Vector2(5, 0)).magnitude < 1.001f, l.Key.ToString()));
        Assert.Contains(EngineHost.GizmoLines, l => l.Key.z == 2f);

        Frames(1);
        GizmosExtended.DrawRingCone(Vector3.zero, Vector3.forward, Vector3.up, 8f, 5, 1f, 4);
        // the last of 5 rings, at the cone's end, has the full radius
        Near(new Vector3(0, 1, 8), EngineHost.GizmoLines[16].Value);
    }
}
