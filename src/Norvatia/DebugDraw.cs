using UnityEngine;
using System.Collections.Generic;

namespace Norvatia
{
	public class DebugDraw
	{
		public static void Circle(Vector3 pos, Vector3 dirUp, Vector3 dirRight, float radius, int samples, Color color)
		{
			// Gather samples points.
			List<Vector3> points = Draw.GetRingPoints(pos, dirUp, dirRight, radius, samples);
			// Connect the points.
			Circle(Vector3.zero, ref points, color);
		}

		public static void Circle(Vector3 offset, ref List<Vector3> points, Color color)
		{
			// Foreach line connect line x->y, x>y->z, x>z->x
			for (int i = 0; i < points.Count; i++)
			{
				// The last point connects back to the first, closing the ring; with one point a
				// zero-length line is drawn.
				Debug.DrawLine(offset + points[i], offset + (i + 1 < points.Count ? points[i + 1] : points[0]), color);
			}
		}
		/// <summary>
		/// Draws the input from given up-/downside in the form of linesegments.
		/// </summary>
		/// <param name="pos">Position.</param>
		/// <param name="up">Up.</param>
		/// <param name="right">Right.</param>
		/// <param name="fontDescr">Font descr.</param>
		/// <param name="input">Input.</param>
		/// <param name="color">Color.</param>
		public static void String(Vector3 pos, Vector3 up, Vector3 right, Draw.BaseFontDescription fontDescr, string input, Color color)
		{
			// Localizing for performance sake.
			Vector2 size = fontDescr._size;
			float space = fontDescr._space;
			// Split given input to n lines.
			string[] lines = input.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
			// Foreach line, get its debugdraw-form, and paint it.
			for (int row = 0; row < lines.Length; row++)
			{
				// Fetch the next line start position as below the previous position.
				Vector3 posLine = pos - up * (size.y + space) * row;
				// Fetch the LineSegment array.
				Vector3[][] seg;
				// The FontV2 path is used only when the description really carries FontV2 data;
				// otherwise the plain size and spacing layout is used.
				if (fontDescr is Draw.FontV2Description && (fontDescr as Draw.FontV2Description)._fontV2 != null)
				{
					seg = Draw.GetVector3MultiArray(fontDescr as Draw.FontV2Description, posLine, up, right, lines[row]);
				}
				else
				{
					seg = Draw.GetVector3MultiArray(posLine, up, right, size, space, lines[row]);
				}
				for (int i = 0; i < seg.Length; i++)
				{
					// Starts at 1 so each point joins its predecessor; a segment with one point
					// draws nothing.
					for (int j = 1; j < seg[i].Length; j++)
					{
						Vector3 a = seg[i][j - 1];
						Vector3 b = seg[i][j];
						Debug.DrawLine(a, b, color);
					}
				}
			}
		}
	}
}
