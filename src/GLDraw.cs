/*
 * Static helpers draw 2D lines, boxes, rounded boxes and cubic Bezier curves with immediate-mode
 * GL during GUI repaint events. Curves are split into straight pieces drawn by DrawLine, which
 * clips to the current group's rectangle when clipping is on, lazily builds a shared blended line
 * material and emits a GL line or a quad. BeginGroup and EndGroup must be paired: they wrap GUI
 * groups and switch clipping on and off.
 */
using UnityEngine;

public class GLDraw
{
	/// <summary>
	/// Set by BeginGroup in group-local coordinates from 0,0, and reset to the screen size by
	/// EndGroup.
	/// </summary>
	protected static Rect clippingBounds;
	
	protected static bool clippingEnabled = false;
	/// <summary>
	/// One Liang-Barsky edge test: p is the direction component toward the edge, q the distance to
	/// it. Entering edges (p&lt;0) raise u1, leaving edges (p&gt;0) lower u2; false means the range
	/// u1..u2 is empty or the segment is parallel and outside.
	/// </summary>
	protected static bool clip_test(float p, float q, ref float u1, ref float u2)
	{
		float r;
		bool retVal = true;
		if (p < 0.0)
		{
			r = q / p;
			if (r > u2) 
			{ 
				retVal = false;
			}	
			else if (r > u1)
			{
				u1 = r;
			}
		}
		else if (p > 0.0)
		{
			r = q / p;
			if (r < u1) 
			{
				retVal = false;
			}
			else if (r < u2)
			{ 
				u2 = r;
			}
		}
		else if (q < 0.0)
		{
			retVal = false;
		}
		return retVal;
	}
	
	/// <summary>
	/// Clips the segment in place to parameters u1..u2 of p1 + u*(p2-p1); e.g. x from 0 to 10
	/// against xMax 5 gives u2 = 0.5 and moves p2 to x 5.
	/// </summary>
	protected static bool segment_rect_intersection(Rect bounds, ref Vector2 p1, ref Vector2 p2)
	{
		float u1 = 0.0f, u2 = 1.0f;
		
		float dx = p2.x - p1.x;
		
		if (clip_test(-dx, p1.x - bounds.xMin, ref u1, ref u2))
		{
			if (clip_test(dx, bounds.xMax - p1.x, ref u1, ref u2))
			{
				float dy = p2.y - p1.y;
				
				if(clip_test(-dy, p1.y - bounds.yMin, ref u1, ref u2))
				{
					if (clip_test(dy, bounds.yMax - p1.y, ref u1, ref u2))
					{
						// p2 is moved first because both updates use the original p1 as their
						// base.
						if(u2 < 1.0)
						{
							p2.x = p1.x + u2 * dx;
							p2.y = p1.y + u2 * dy;
						}
						if(u1 > 0.0)
						{
							p1.x += u1 * dx;
							p1.y += u1 * dy;
						}
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public static void BeginGroup(Rect position)
	{
		clippingEnabled = true;
		clippingBounds = new Rect(0,0,position.width,position.height);
		GUI.BeginGroup(position);
	}
	
	public static void EndGroup()
	{
		GUI.EndGroup();
		clippingBounds = new Rect(0,0,Screen.width,Screen.height);
		clippingEnabled = false;
	}
	
	public static Material lineMaterial;
	public static void CreateMaterial() 
	{
 		if(!lineMaterial) {
			// I know the shader-string is a big ugly, but since it's quite quick and doesn't reference any other files it works quite well...
 			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {SubShader { Pass { " +
		        "    Blend SrcAlpha OneMinusSrcAlpha " +
		     "    ZWrite Off Cull Off Fog { Mode Off } " +
		    "    BindChannels {" +
			"      Bind \"vertex\", vertex Bind \"color\", color }" +
		    "} } }" );	
  			
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	} 
	
	public static void DrawLine(Vector2 start, Vector2 end, Color color, float width)
	{
		if(Event.current == null) { return; }
		
		if(Event.current.type != EventType.Repaint) { return; }

		if(clippingEnabled && !segment_rect_intersection(clippingBounds, ref start, ref end))
		{
			return;
		}

		CreateMaterial();

		// The material pass is set before GL.Begin so the vertices use its blending.
		lineMaterial.SetPass( 0 );	

		Vector3 startVector;
		Vector3 endVector;
		if(width == 1.0f) {
			GL.Begin( GL.LINES );
			GL.Color( color );
			startVector = new Vector3( start.x, start.y, 0f);
			endVector = new Vector3( end.x, end.y, 0f);
			GL.Vertex( startVector );
			GL.Vertex( endVector );
		} else {

			GL.Begin( GL.QUADS );
			GL.Color( color );
			
			// The difference of these is (dy, -dx), perpendicular to the segment; added on both
			// sides the quad is 2 × width thick, e.g. (0,0) to (10,0) at width 2 spans y -2 to 2.
			startVector = new Vector3(end.y, start.x, 0.0F);
			endVector = new Vector3(start.y, end.x, 0.0F);
			Vector3 normalVector = (startVector - endVector).normalized * width;
			
			Vector3 sp = new Vector3( start.x, start.y, 0f);
			Vector3 ep = new Vector3( end.x, end.y, 0f);
			GL.Vertex( sp - normalVector );
			GL.Vertex( sp + normalVector );
			GL.Vertex( ep + normalVector );
			GL.Vertex( ep - normalVector );
		}
		GL.End();
	}

	public static void DrawBox(Rect box, Color color, float width)
	{
		var topLeft = new Vector2(box.xMin, box.yMin);
		var topRight = new Vector2(box.xMax, box.yMin);
		var bottomRight = new Vector2(box.xMax, box.yMax);
		var bottomLeft = new Vector2(box.xMin, box.yMax);
		DrawLine(topLeft, topRight, color, width);
		DrawLine(topRight, bottomRight, color, width);
		DrawLine(bottomRight, bottomLeft, color, width);
		DrawLine(bottomLeft, topLeft, color, width);
	}
	
	public static void DrawBox(Vector2 topLeftCorner, 
	     Vector2 bottomRightCorner,
	     Color color, float width)
	{
  		Rect box = new Rect(topLeftCorner.x, topLeftCorner.y, bottomRightCorner.x-topLeftCorner.x, bottomRightCorner.y-topLeftCorner.y);
		DrawBox( box, color, width);
	}

	public static void DrawRoundedBox(Rect box, float radius, Color color, float width)
	{
		var topleft = new Vector2(box.xMin + radius, box.yMin);
		var topright = new Vector2(box.xMax - radius, box.yMin);
		var rightTop = new Vector2(box.xMax, box.yMin + radius);
		var rightBottom = new Vector2(box.xMax, box.yMax - radius);
		var bottomRight = new Vector2(box.xMax - radius, box.yMax);
		var bottomLeft = new Vector2(box.xMin + radius, box.yMax);
		var leftBottom = new Vector2(box.xMin, box.yMax - radius);
		var leftTop = new Vector2(box.xMin, box.yMin + radius);

		DrawLine(topleft, topright, color, width);
		DrawLine(rightTop, rightBottom, color, width);
		DrawLine(bottomRight, bottomLeft, color, width);
		DrawLine(leftBottom, leftTop, color, width);

		Vector2 start, end;
		// Each corner curve joins the ends of two adjacent edges, with both control points moved
		// radius/2 from those ends toward the box corner.
		float tangentScale = radius/2;

		start = new Vector2(leftTop.x, leftTop.y - tangentScale);
		end = new Vector2(topleft.x - tangentScale, topleft.y);
		DrawBezier(leftTop, start, topleft, end, color, width);

		start = new Vector2(topright.x + tangentScale, topright.y);
		end = new Vector2(rightTop.x, rightTop.y - tangentScale);
		DrawBezier(topright, start, rightTop, end, color, width);

		start = new Vector2(rightBottom.x, rightBottom.y + tangentScale);
		end = new Vector2(bottomRight.x + tangentScale, bottomRight.y);
		DrawBezier(rightBottom, start, bottomRight, end, color, width);

		start = new Vector2(bottomLeft.x - tangentScale, bottomLeft.y);
		end = new Vector2(leftBottom.x, leftBottom.y + tangentScale);
		DrawBezier(bottomLeft, start, leftBottom, end, color, width);

	}


	public static void DrawConnectingCurve(Vector2 start, Vector2 end, Color color, float width) {
		// Both control points land at the horizontal midpoint, each keeping its own endpoint's y,
		// so the curve leaves and enters horizontally.
		var tangent = start - end;

		var startTangent = start;
		startTangent.x -= (tangent/2F).x;

		var endTangent = end;
		endTangent.x += (tangent/2F).x;
		
		// Three segments per 20 units, e.g. a 100-unit span gives 15; under about 6.7 units gives
		// none and nothing is drawn.
		int segments = Mathf.FloorToInt(tangent.magnitude/20F * 3F);

		DrawBezier(start, startTangent, end, endTangent, color, width, segments);
	}
	
	public static void DrawBezier(Vector2 start, Vector2 startTangent, Vector2 end, Vector2 endTangent, Color color, float width)
	{
		// Rounds down before multiplying, so counts step by 3: 50 units gives 6 segments, under 20
		// gives none.
		int segments = Mathf.FloorToInt((start - end).magnitude/20) * 3;
		DrawBezier(start, startTangent, end, endTangent, color, width, segments);
	}
	
	public static void DrawBezier(Vector2 start, Vector2 startTangent, Vector2 end, Vector2 endTangent, Color color, float width, int segments)
	{
		Vector2 last = CubeBezier(start, startTangent, end, endTangent, 0);

		for(int i = 1; i <= segments; i++)
		{
			Vector2 next = CubeBezier(start, startTangent, end, endTangent, i/(float)segments);
			DrawLine(last, next, color, width);
			last = next;
		}
	}

	private static Vector2 CubeBezier (Vector2 s, Vector2 st, Vector2 e, Vector2 et, float t) {
		float rt = 1 - t;

		// Cubic Bernstein form; st and et are the control points next to s and e.
		return rt*rt*rt*s + 3*rt*rt*t*st + 3 * rt*t*t*et + t*t*t*e;
	}
}
