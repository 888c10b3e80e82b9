/*
 * Draws editor gizmo shapes out of Gizmos.DrawLine segments: stroked text, labelled leader lines,
 * arrows, crosses, rectangles, circles, spheres, cylinders and cones. Glyph strokes and ring
 * points come from the Draw class, and the ring shapes reuse the closed-loop DrawCircle. Many
 * overloads only fill in Vector3.up and Vector3.right as the axes. Some methods set Gizmos.color
 * and leave it set for later calls. GizmosInfoNode is a component that holds the text, font,
 * offset, color and look mode for an info node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvatia {
    public class GizmosExtended {
        public static void DrawInfoNode(Vector3 pos, Vector3 offset, Draw.BaseFontDescription fontDescr, string input) {
            DrawInfoNode(pos, Vector3.up, Vector3.right, offset, fontDescr, input);
        }

        public static void DrawInfoNode(Vector3 pos, Vector3 up, Vector3 right, Vector3 offset, Draw.BaseFontDescription fontDescr, string input) {
            // calc longest string
            float longestLine = 0;
            // A line's width is its character count times the glyph width, plus the gaps between
            // characters. "abc" with glyph width 1 and space 0.5 measures 3 + 1 = 4. An empty line
            // gives -space and never beats the starting 0.
            string[] lines = input.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            foreach (var line in lines) {
                float calc = line.Length * fontDescr._size.x + (line.Length - 1) * fontDescr._space;
                if (longestLine < calc) {
                    longestLine = calc;
                }
            }

            // Draws a leader from pos to the offset point, then an underline as wide as the
            // longest line.
            Gizmos.DrawLine(pos, pos + offset);
            Gizmos.DrawLine(pos + offset, pos + offset + right * longestLine);
            // DrawString steps each line down by glyph height plus space, so the first line is
            // raised by that amount for each extra line. Three lines with height 1 and space 0.5
            // start 3.5 above the underline and sit at 3.5, 2 and 0.5.
            DrawString(pos + offset + up * fontDescr._space + up * (lines.Length - 1) * (fontDescr._size.y + fontDescr._space), up, right, fontDescr, input);
        }

        public static void DrawString(Vector3 pos, Vector2 size, float space, string input) {
            Draw.BaseFontDescription font = new Draw.BaseFontDescription(size, space);
            DrawString(pos, Vector3.up, Vector3.right, font, input);
        }

        public static void DrawString(Vector3 pos, Draw.BaseFontDescription fontDescr, string input) {
            DrawString(pos, Vector3.up, Vector3.right, fontDescr, input);
        }

        public static void DrawString(Vector3 pos, Vector3 up, Vector3 right, Draw.BaseFontDescription fontDescr, string input) {
            Vector2 size = fontDescr._size;
            float space = fontDescr._space;

            string[] lines = input.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            for (int l = 0; l < lines.Length; l++) {
                Vector3 newPos = pos - up * (size.y + space) * l;

                Vector3[][] lineList;
                // The FontV2 path is taken only for a FontV2Description whose _fontV2 is set. Any
                // other description falls back to strokes built from size and space alone.
                if (fontDescr is Draw.FontV2Description && (fontDescr as Draw.FontV2Description)._fontV2 != null) {
                    lineList = Draw.GetVector3MultiArray(fontDescr as Draw.FontV2Description, newPos, up, right, lines[l]);
                } else {
                    // get points to draw
                    lineList = Draw.GetVector3MultiArray(newPos, up, right, size, space, lines[l]);
                }

                // Each inner array is one polyline joined point to point, so an array with fewer
                // than two points draws nothing.
                for (int i = 0; i < lineList.Length; i++) {
                    for (int p = 1; p < lineList[i].Length; p++) {
                        Vector3 pointA = lineList[i][p - 1];
                        Vector3 pointB = lineList[i][p];

                        // and draw!
                        Gizmos.DrawLine(pointA, pointB);
                    }
                }
            }
        }

        public static void DrawArrow(Vector3 pos, Vector3 dirForward, Vector3 dirRight, float length, float arrowSize, float arrowAngle) {
            Vector3 endPoint = pos + dirForward * length;
            // The head tips sit arrowSize back along forward and arrowSize times cos(arrowAngle)
            // out to each side. With arrowSize 1 and 60 degrees, they sit 1 back and 0.5 out.
            float f = Mathf.Cos(arrowAngle * Mathf.Deg2Rad);
            Vector3 b = endPoint - dirForward * arrowSize + dirRight * (arrowSize * f);
            Vector3 c = endPoint - dirForward * arrowSize - dirRight * (arrowSize * f);

            Gizmos.DrawLine(pos, endPoint);
            Gizmos.DrawLine(endPoint, b);
            Gizmos.DrawLine(endPoint, c);
        }

        public static void DrawLineFromCenter(Vector3 pos, Vector3 dir, float width) {
            // The segment is centered on pos, and its length is width times the length of dir.
            Gizmos.DrawLine(pos + (dir * (width / 2)), pos - (dir * (width / 2)));
        }

        public static void DrawCross(Vector3 pos, Vector3 up, Vector3 right, float width, float height) {
            Gizmos.DrawLine(pos, pos + right * (width / 2));
            Gizmos.DrawLine(pos, pos - right * (width / 2));
            Gizmos.DrawLine(pos, pos + up * (height / 2));
            Gizmos.DrawLine(pos, pos - up * (height / 2));
        }

        public static void DrawWiredPlaneCrossed(Vector3 pos, Vector2 dim) {
            DrawWiredPlaneCrossed(pos, Vector3.up, Vector3.right, dim, Color.white, Color.white);
        }

        public static void DrawWiredPlaneCrossed(Vector3 pos, Vector2 dim, Color outlineColor, Color crossColor) {
            DrawWiredPlaneCrossed(pos, Vector3.up, Vector3.right, dim, outlineColor, crossColor);
        }

        /// <summary>
        /// pos is a corner, not the center. The rectangle spans dim.x along dirRight and dim.y
        /// along dirUp, and both diagonals are drawn in crossColor.
        /// </summary>
        public static void DrawWiredPlaneCrossed(Vector3 pos, Vector3 dirUp, Vector3 dirRight, Vector2 dim, Color outlineColor, Color crossColor) {
            Gizmos.color = outlineColor; // default color is white for gizmos
            Gizmos.DrawLine(pos, pos + dirRight * dim.x);
            Gizmos.DrawLine(pos, pos + dirUp * dim.y);
            Gizmos.DrawLine(pos + dirRight * dim.x, pos + dirRight * dim.x + dirUp * dim.y);
            Gizmos.DrawLine(pos + dirUp * dim.y, pos + dirRight * dim.x + dirUp * dim.y);

            // Gizmos.color is still crossColor after this method returns.
            Gizmos.color = crossColor;
            Gizmos.DrawLine(pos, pos + dirRight * dim.x + dirUp * dim.y);
            Gizmos.DrawLine(pos + dirUp * dim.y, pos + dirRight * dim.x);
        }

        public static void DrawWiredPlaneFromCenter(Vector3 pos, Vector3 dirX, Vector3 dirY, float dimX, float dimY) {
            // Moves pos back by half of each dimension, so the rectangle that DrawWiredPlane draws
            // from a corner ends up centered on the given point.
            pos -= dirY * (dimY / 2.0f);
            pos -= dirX * (dimX / 2.0f);
            DrawWiredPlane(pos, dirX, dirY, dimX, dimY);
        }

        public static void DrawWiredPlane(Vector3 pos, Vector3 dirX, Vector3 dirY, float dimX, float dimY) {
            Gizmos.DrawLine(pos, pos + dirX * dimX);
            Gizmos.DrawLine(pos, pos + dirY * dimY);
            Gizmos.DrawLine(pos + dirX * dimX, pos + dirX * dimX + dirY * dimY);
            Gizmos.DrawLine(pos + dirY * dimY, pos + dirX * dimX + dirY * dimY);
        }

        public static void DrawCircle(Vector3 pos, Vector3 dirUp, Vector3 dirRight, float radius, int samples, Color color) {
            Gizmos.color = color;
            DrawCircle(pos, dirUp, dirRight, radius, samples);
        }

        public static void DrawCircle(Vector3 pos, Vector3 dirUp, Vector3 dirRight, float radius, int samples) {
            var points = Draw.GetRingPoints(pos, dirUp, dirRight, radius, samples);
            DrawCircle(Vector3.zero, ref points);
        }

        public static void DrawCircle(Vector3 offset, ref List<Vector3> points) {
            for (int i = 0; i < points.Count; i++) {
                // Joins each point to the next and the last point back to the first, closing the
                // loop; offset shifts every point.
                Gizmos.DrawLine(offset + points[i], offset + (i + 1 < points.Count ? points[i + 1] : points[0]));
            }
        }

        public static void DottedLine(Vector3 posA, Vector3 posB, float meat, float space) {
            Vector3 dir = posB - posA;
            float dist = Vector3.Distance(posA, posB);
            // The dash count is the line length divided by one dash plus one gap, rounded, and the
            // dashes start evenly over the whole line. A length of 9.4 with meat 1 and space 1
            // gives round(4.7) = 5 dashes, one every 1.88 units.
            int dots = Mathf.RoundToInt(dist / (meat + space));

            for (int i = 0; i < dots; i++) {
                Vector3 start = posA + (i * (dir / dots));
                Gizmos.DrawLine(start, start + dir.normalized * meat);
            }
        }

        public static void DrawWireSphere(Vector3 pos, Vector3 dirForward, Vector3 dirUp, float radius, int samples) {
            // Right is the normalized cross product of up and forward, and each of the three
            // circles uses a different pair of the three axes.
            Vector3 dirRight = Vector3.Cross(dirUp, dirForward).normalized;

            DrawCircle(pos, dirRight, dirForward, radius, samples);
            DrawCircle(pos, dirUp, dirForward, radius, samples);
            DrawCircle(pos, dirUp, dirRight, radius, samples);
        }

        public static void DrawCylinder(Vector3 pos, Vector3 dirForward, Vector3 dirUp, float length, float radius, int samples) {
            // Draws one ring at pos and another at pos plus forward times length, both in the
            // up-right plane, with no lines joining them.
            Vector3 dirRight = Vector3.Cross(dirUp, dirForward).normalized;

            // front ring of cone
            var points = Draw.GetRingPoints(pos, dirUp, dirRight, radius, samples);
            DrawCircle(Vector3.zero, ref points);

            // end ring of cone
            points = Draw.GetRingPoints(pos + dirForward * length, dirUp, dirRight, radius, samples);
            DrawCircle(Vector3.zero, ref points);
        }

        public static void DrawLineConeWithRing(Vector3 pos, Vector3 dirForward, Vector3 dirUp, float length, float radius, int samples) {
            Vector3 dirRight = Vector3.Cross(dirUp, dirForward).normalized;

            // front ring of cone
            var points = Draw.GetRingPoints(pos, dirUp, dirRight, radius, samples);
            // The ring points are computed around pos and then drawn shifted by forward times
            // length, so the ring sits at the far end and pos is the tip.
            DrawCircle(dirForward * length, ref points);
            DrawLineCone(pos, dirForward, length, ref points);
        }

        public static void DrawLineCone(Vector3 pos, Vector3 dirForward, float length, ref List<Vector3> points) {
            for (int i = 0; i < points.Count; i++) {
                // Only forward times length is added, so the points must already lie around pos,
                // as the ring points from DrawLineConeWithRing do; each spoke then ends on the far
                // ring.
                Gizmos.DrawLine(pos, dirForward * length + points[i]);
            }
        }

        public static void DrawRingCone(Vector3 pos, Vector3 dirForward, Vector3 dirUp, float length, int rings, float radius, int samples) {
            Vector3 dirRight = Vector3.Cross(dirUp, dirForward).normalized;

            for (int i = 0; i < rings; i++) {
                // Ring i sits at i * length / (rings - 1) with radius radius / (rings - 1) * i. With
                // rings 5, length 8 and radius 1, the rings are 2 apart with radii 0 to 1.
                DrawCircle(pos + dirForward * i * length / (rings - 1), dirUp, dirRight, radius / (rings - 1) * i, samples);
            }
        }
    }

    /// <summary>
    /// Holds settings for one info node: the display text, a FontV2 description, the label's
    /// offset, its color and a LookType choice.
    /// </summary>
    public class GizmosInfoNode : MonoBehaviour {
        public enum LookType {
            None,
            SceneCamera,
            Transform
        }
        public LookType _lookType;

        public string _content = string.Empty;

        public Draw.FontV2Description _fontDescription = Draw.FontV2Description.One;

        public Vector3 _offset = new Vector3(2, 1, 0);

        public Color _color = Color.white;
    }
}
