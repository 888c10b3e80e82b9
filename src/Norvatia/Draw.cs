  /*
   * Turns text into 3D point arrays for stroke-drawn glyphs, and also builds point sets for a ring
   * and for an arched curve. The string overloads place one character per slot along dirRight,
   * advancing by glyph width plus spacing, and ask a per-character method for each slot's points.
   * Those points come from a built-in table of hand-placed glyphs or from a FontV2 asset's
   * normalized coordinates scaled into the glyph box. Characters with no shape become a rectangle
   * crossed by its diagonals, and a space becomes an empty array. Each glyph's points are listed
   * in stroke order.
   */
  using UnityEngine;
using System.Collections.Generic;

using Norvatia;
using CYNONIA;

namespace Norvatia
{
  public static class Draw
  {
    /// <summary>
    /// Glyph box settings for the text methods: _size.x is the glyph width along dirRight, _size.y
    /// is its height along dirUp, and _space is the extra gap added after each glyph's width.
    /// </summary>
    [System.Serializable]
    public class BaseFontDescription
    {
      public Vector2 _size = Vector2.one;
      public float _space = 0.2f;
      
      public BaseFontDescription(Vector2 size, float space)
      {
        _size = size;
        _space = space;
      }
      
      /// <summary>
      /// Builds a fresh instance on every read, so editing the returned object never changes later
      /// results of One.
      /// </summary>
      public static BaseFontDescription One
      {
        get
        {
          return new BaseFontDescription(Vector2.one, 0.2f);
        }
      }
    }
    
    [System.Serializable]
    public class FontV2Description : BaseFontDescription
    {
      /// <summary>
      /// May be null. GetVector3MultiArray passes it straight to the FontV2 glyph method, which
      /// then draws every non-space character as the fallback box instead of using the built-in
      /// glyph table.
      /// </summary>
      public FontV2ScriptableObject _fontV2;
      
      public FontV2Description(FontV2ScriptableObject fontV2, Vector2 size, float space) : base(size, space)
      {
        _fontV2 = fontV2;
      }
      
      /// <summary>
      /// Hides the base One so that FontV2Description.One yields the derived type, with no font
      /// assigned.
      /// </summary>
      public static new FontV2Description One
      {
        get
        {
          return new FontV2Description(null, Vector2.one, 0.2f);
        }
      }
    }

    // MULTI ARRAY    
    public static Vector3[][] GetVector3MultiArray(Vector3 pos, Vector2 size, float space, string input)
    {
      // Uses world up and right, so the text lies in the XY plane and reads along +X.
      return GetVector3MultiArray(pos, Vector3.up, Vector3.right, size, space, input);
    }
    /// <summary>
    /// Returns one inner array per character, in input order, so an empty string yields an empty
    /// outer array and a null string throws on ToCharArray. Spaces still take a slot, which keeps
    /// later characters at their index-based positions.
    /// </summary>
    public static Vector3[][] GetVector3MultiArray(Vector3 pos, Vector3 dirUp, Vector3 dirRight, Vector2 size, float space, string input)
    {
      char[] carr = input.ToCharArray();
      Vector3[][] vec3MultiArr = new Vector3[carr.Length][];
      
      int i=0;
      
      foreach(char c in carr)
      {
        // Slot i starts i advances from pos; with size.x 1 and space 0.2, the third character (i =
        // 2) starts 2.4 units along dirRight. dirRight is not normalized, so its length also
        // stretches the spacing.
        Vector3 newPos = pos + dirRight * ((size.x+space)*i);
        vec3MultiArr[i] = GetVector3Array(newPos, dirUp, dirRight, size, c);
        i++;
      }
      
      return vec3MultiArr;
    }
    
    public static Vector3[][] GetVector3MultiArray(FontV2Description fontDescr, Vector3 pos, string input)
    {
      return GetVector3MultiArray(fontDescr, pos, Vector3.up, Vector3.right, input);
    }
    public static Vector3[][] GetVector3MultiArray(FontV2Description fontDescr, Vector3 pos, Vector3 dirUp, Vector3 dirRight, string input)
    {
      char[] carr = input.ToCharArray();
      Vector3[][] vec3MultiArr = new Vector3[carr.Length][];
      
      int i=0;
      
      foreach(char c in carr)
      {
        // The advance comes from the description, e.g. _size.x 0.5 and _space 0.1 put character i
        // at 0.6·i along dirRight.
        Vector3 newPos = pos + dirRight * ((fontDescr._size.x+fontDescr._space)*i);
        vec3MultiArr[i] = GetVector3Array(fontDescr._fontV2, newPos, dirUp, dirRight, fontDescr._size, c);
        i++;
      }
      
      return vec3MultiArr;
    }
  
  
    /// <summary>
    /// A null font routes to the built-in glyph table; otherwise the FontV2 coordinates are used.
    /// Both branches use world up and right.
    /// </summary>
    public static Vector3[] GetVector3Array(FontV2ScriptableObject fontInstance, Vector3 pos, Vector2 size, char character)
    {
      if(fontInstance == null)
      {
        return GetVector3Array(pos, Vector3.up, Vector3.right, size, character);
      }
      
      return GetVector3Array(fontInstance, pos, Vector3.up, Vector3.right, size, character);
    }
  
    /// <summary>
    /// Built-in glyph table: pos is the bottom-left corner of the glyph box, dirUp·size.y reaches
    /// its top and dirRight·size.x reaches its right edge. Matching is case-sensitive and covers
    /// only the characters listed; anything else, including other letters, gets the crossed box.
    /// </summary>
    public static Vector3[] GetVector3Array(Vector3 pos, Vector3 dirUp, Vector3 dirRight, Vector2 size, char character)
    {
      Vector3[] vecArr;

      if(character.Equals('0'))
      {
  
        vecArr = new Vector3[]
        {
          pos,     // bottom-left
          pos + dirUp * size.y,     // top-left
          pos + dirRight * size.x + dirUp * size.y,     // top-right
          pos + dirRight * size.x,     // right-bottom
          pos     // back to bottom-left
        };
      }
      
      else if(character.Equals('1'))
      {
        // A vertical stroke at mid-width, then a short flag from the top down to quarter width at
        // three-quarter height.
        vecArr = new Vector3[]
        {
          pos + dirRight * (size.x/2f),
          pos + dirRight * (size.x/2f) + dirUp * size.y,
          pos + dirRight * (size.x/4f) + dirUp * (3.0f*size.y/4f)
        };
      }
      
      else if(character.Equals('2'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f,
          pos,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('3'))
      {
        // The path runs out to middle-left and back to middle-right, retracing the middle bar,
        // before it descends to the bottom.
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x,
          pos
        };
      }
      
      else if(character.Equals('4'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x
        };
      }
      

      else if(character.Equals('5'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x,
          pos
        };
      }
       

      else if(character.Equals('6'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y,
          pos,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('7'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('8'))
      {
        // Middle-left appears twice: the path closes the upper loop there, then goes round the
        // lower half and ends at middle-right.
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f,
          pos,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('9'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('.'))
      {
        // A short tick at mid-width, from the baseline up to one eighth of the height.
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y/8f
        };
      }
      
      else if(character.Equals(','))
      {
        // Starts a quarter height below the baseline, so the comma dips under the glyph box. It
        // sits at the left edge, not at mid-width.
        vecArr = new Vector3[]
        {
          pos - dirUp * size.y/4f,
          pos + dirUp * size.y/8f
        };
      }

      else if(character.Equals('A'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f
        };
      }
    
      else if(character.Equals('a'))
      {
        // Most lowercase glyphs, this one included, stay within the lower half of the box, using
        // size.y/2 as their top and size.y/4 as a middle bar.
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x,
          pos,
          pos + dirUp * size.y/4f,
          pos + dirRight * size.x + dirUp * size.y/4f
        };
      }
      
      else if(character.Equals('e'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x,
          pos,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/4f,
          pos + dirUp * size.y/4f
        };
      }

      else if(character.Equals('H'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('h'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y/2f,
          pos + dirUp * size.y/4f,
          pos + dirRight * size.x + dirUp * size.y/4f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('i'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('L'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('l'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y
        };
      }
   
      else if(character.Equals('n'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals('U'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y,
          pos,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y
        };
      }
      
      else if(character.Equals('u'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y/2f,
        };
      }

      else if(character.Equals('P'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f,
        };
      }

      else if(character.Equals('S'))
      {
        // Same point list as '5'.
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x,
          pos
        };
      }
      
      else if(character.Equals('s'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x + dirUp * (size.y/2f),
          pos + dirUp * size.y/2f,
          pos + dirUp * size.y/4f,
          pos + dirRight * size.x + dirUp * size.y/4f,
          pos + dirRight * size.x,
          pos
        };
      }
   
      else if(character.Equals('T'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y
        };
      }
      
      else if(character.Equals('t'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('w'))
      {
        // The path climbs the centre stroke and returns to its foot before finishing the right
        // side, so the bottom-middle point appears twice.
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos,
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x/2f + dirUp * size.y/2f,
          pos + dirRight * size.x/2f,
          pos + dirRight * size.x,
          pos + dirRight * size.x + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('('))
      {
        // Multiplication runs before division, so size.y * 3/4f gives three quarters of the
        // height, not an integer division.
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirUp * size.y * 3/4f,
          pos + dirUp * size.y * 1/4f,
          pos + dirRight * size.x/2f
        };
      }
      
      else if(character.Equals(')'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y * 3/4f,
          pos + dirRight * size.x + dirUp * size.y * 1/4f,
          pos + dirRight * size.x/2f
        };
      }
      
      else if(character.Equals('<'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x/2f
        };
      }
      

      else if(character.Equals('>'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y/2f,
          pos + dirRight * size.x/2f
        };
      }
   
      else if(character.Equals('['))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirUp * size.y,
          pos,
          pos + dirRight * size.x/2f
        };
      }
      
      else if(character.Equals(']'))
      {
        vecArr = new Vector3[]
        {
          pos + dirRight * size.x/2f + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x,
          pos + dirRight * size.x/2f
        };
      }
      
      else if(character.Equals('+'))
      {
        // Draws the cross as one path: in to the centre, up, down past the centre, back to the
        // centre, then out to the right.
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x/2f + dirUp * size.y/2f,
          pos + dirRight * size.x/2f + dirUp * size.y * 3/4f,
          pos + dirRight * size.x/2f + dirUp * size.y * 1/4f,
          pos + dirRight * size.x/2f + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('-'))
      {
        vecArr = new Vector3[]
        {
          pos + dirUp * size.y/2f,
          pos + dirRight * size.x + dirUp * size.y/2f
        };
      }
      
      else if(character.Equals('_'))
      {
        vecArr = new Vector3[]
        {
          pos,
          pos + dirRight * size.x
        };
      }
      
      else if(character.Equals(' '))
      {
        // Nothing is drawn, but in the multi-array methods the space still takes a slot.
        vecArr = new Vector3[] 
        { 
        };
      }
      
      else
      {

        // Fallback for any unlisted character: the outline bottom-left, top-left, top-right,
        // bottom-right and back to bottom-left, then both diagonals joined along the top edge.
        vecArr = new Vector3[]
        {
          pos,
          pos + dirUp * size.y,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirRight * size.x,
          pos,
          pos + dirRight * size.x + dirUp * size.y,
          pos + dirUp * size.y,
          pos + dirRight * size.x
        };
      }
      
      return vecArr;
    }
    
    // FONTv2
    public static Vector3[] GetVector3Array(FontV2ScriptableObject fontInstance, Vector3 pos, Vector3 dirUp, Vector3 dirRight, Vector2 size, char character)
    {
      // FontV2 glyph lookup: scans the font's characters for the first whose string representation
      // equals this character, then maps its normalized coordinates into the glyph box.
      Vector3[] vecArr;
      
      // get normalized coordinates
      Vector2[] normCoords = null;
      
      // If any link in the font chain is missing, normCoords stays null and the method falls back
      // to the box below.
      if(fontInstance != null 
        && fontInstance.Font != null
        && fontInstance.Font.Characters != null)
      {
        foreach(FontV2.Character c in fontInstance.Font.Characters)
        {
          if(c != null && c.StringRepresentation != null)
          {
            // Exact, case-sensitive match against the one-character string; the first matching
            // entry wins.
            if(c.StringRepresentation.Equals(character.ToString()))
            {
              // Only the first entry of Parts is read; any later parts are ignored.
              normCoords = c.Parts[0].NormalizedCoords;
              break;
            }
          }
        }
      }

      // 1) SPACE
      if(character.Equals(' '))
      {
        // Space is tested after the lookup, so it is always empty even when the font defines a
        // shape for it.
        vecArr = new Vector3[] 
        { 
        };
      }
      
      // 2) default BOX
      else if(normCoords == null || normCoords.Length <= 0)
      {

        // Same crossed box as the built-in table's fallback, written by index.
        vecArr = new Vector3[8];
        
        vecArr[0] = pos;
        vecArr[1] = pos + dirUp * size.y;
        vecArr[2] = pos + dirRight * size.x + dirUp * size.y;
        vecArr[3] = pos + dirRight * size.x;
        vecArr[4] = pos;
        vecArr[5] = pos + dirRight * size.x + dirUp * size.y;
        vecArr[6] = pos + dirUp * size.y;
        vecArr[7] = pos + dirRight * size.x;
      }

      // 3) FONTv2
      else
      {
        vecArr = new Vector3[normCoords.Length];
        
        for(int i=0; i<normCoords.Length; i++)
        {
          // Scales the normalized x by the width and y by the height; e.g. coordinate (0.5, 1)
          // with size (2, 3) lands at pos + dirRight·1 + dirUp·3.
          vecArr[i] = pos + dirUp * normCoords[i].y * size.y + dirRight * normCoords[i].x * size.x;
        }
      }
      
      return vecArr;
    }
    
    /// <summary>
    /// Returns points evenly spaced round a circle of the given radius about pos, starting at pos +
    /// dirRight·radius and turning toward dirUp.
    /// </summary>
    public static List<Vector3> GetRingPoints(Vector3 pos, Vector3 dirUp, Vector3 dirRight, float radius, int samples)
    {
      List<Vector3> points = new List<Vector3>();
      
      // Caps the count at 256; zero or negative counts skip the loop and give an empty list.
      if(samples > 256)
      {
        samples = 256; 
      }
 
      float circle = 2f * Mathf.PI;
      
      float offset = circle/(float)samples;
      float val = 0;
      
      // val is updated after each add, so the angles are 0, offset, …, (samples−1)·offset and the
      // start point is not repeated; with 4 samples the points sit at 0, π/2, π and 3π/2.
      for(int i=1; i<=samples; i++)
      {
        // Cosine goes on dirRight and sine on dirUp. Neither is normalized, so direction vectors
        // of unequal length give an ellipse.
        points.Add(pos + radius * (dirUp * Mathf.Sin(val) + dirRight * Mathf.Cos(val)));
        val = offset * i; 
      }   
       
      return points;    
    }

    /// <summary>
    /// Samples an arc from origin to target: a straight-line interpolation plus a world-up lift of
    /// curve(t)·height, at each of sampling+1 evenly spaced t values.
    /// </summary>
    public static Vector3[] GetPointArrayOf(Vector3 origin, Vector3 target, float height, AnimationCurve curve, int sampling)
    {
      // Index 0 is origin and index sampling is t = 1; sampling 0 returns just the origin.
      Vector3[] points = new Vector3[sampling + 1];
      
      points[0] = origin;
      
      Vector3 hopper = origin;
      
      for(int i=1; i<=sampling; i++)
      {
        float distF = (float)i/(float)sampling;
        
        // The lift is always along world up, whatever the direction between the points, and the
        // last point equals target only when curve(1) is 0. Example: origin (0,0,0), target
        // (4,0,0), sampling 4, height 2 and curve(0.5) = 1 give points[2] = (2,2,0).
        Vector3 wanted = (origin + (target - origin) * distF) + Vector3.up * curve.Evaluate(distF) * height;
        
        hopper = wanted;
        
        points[i] = wanted;
      }
      
      return points;
    }

  }
}
