using UnityEngine;

namespace Happy.Utils
{
	/// <summary>
	/// Rescales readable textures in place (Resize, then the resampled pixels are set and applied).
	/// bilinear: blend the four nearest source pixels; otherwise take the nearest one.
	/// </summary>
	static public class TextureUtils
	{
		/// <summary>
		/// Stretches the whole texture to width x height.
		/// </summary>
		static public void Scale( Texture2D texture, int width, int height, bool bilinear )
		{
			Resample( texture, width, height, 0f, 0f, texture.width, texture.height, bilinear );
		}
		
		/// <summary>
		/// Scales the texture so that it covers width x height with its aspect ratio kept, then cuts
		/// the overhang off both sides equally.
		/// </summary>
		static public void ScaleAndCrop( Texture2D texture, int width, int height, bool bilinear )
		{
			float factor = Mathf.Max( (float)width / texture.width, (float)height / texture.height );
			float cropWidth = width / factor;
			float cropHeight = height / factor;
			Resample( texture, width, height, ( texture.width - cropWidth ) * 0.5f, ( texture.height - cropHeight ) * 0.5f, cropWidth, cropHeight, bilinear );
		}
		
		/// <summary>
		/// Rescales each side to its closest power of two (crop keeps the aspect ratio, see
		/// ScaleAndCrop) and returns the same texture.
		/// </summary>
		static public Texture2D ScaleToClosestPowerOfTwo( this Texture2D texture, bool crop = false, bool bilinear = false )
		{
			int width = Mathf.ClosestPowerOfTwo( texture.width );
			int height = Mathf.ClosestPowerOfTwo( texture.height );
			
			if( width != texture.width || height != texture.height )
			{
				if( crop )
				{
					ScaleAndCrop( texture, width, height, bilinear );
				}
				else
				{
					Scale( texture, width, height, bilinear );
				}
			}
			return texture;
		}
		
		/// <summary>
		/// Fills width x height from the source rectangle (in source pixels) starting at x, y.
		/// </summary>
		static void Resample( Texture2D texture, int width, int height, float x, float y, float rectWidth, float rectHeight, bool bilinear )
		{
			int sourceWidth = texture.width;
			int sourceHeight = texture.height;
			Color32[] source = texture.GetPixels32();
			Color32[] pixels = new Color32[ width * height ];
			float stepX = rectWidth / width;
			float stepY = rectHeight / height;
			
			for( int row = 0; row < height; row++ )
			{
				// the centre of the target pixel, in source pixels
				float sy = y + ( row + 0.5f ) * stepY;
				for( int column = 0; column < width; column++ )
				{
					float sx = x + ( column + 0.5f ) * stepX;
					pixels[ row * width + column ] = bilinear
						? SampleBilinear( source, sourceWidth, sourceHeight, sx - 0.5f, sy - 0.5f )
						: source[ Mathf.Clamp( (int)sy, 0, sourceHeight - 1 ) * sourceWidth + Mathf.Clamp( (int)sx, 0, sourceWidth - 1 ) ];
				}
			}
			
			texture.Resize( width, height );
			texture.SetPixels32( pixels );
			texture.Apply();
		}
		
		static Color32 SampleBilinear( Color32[] source, int width, int height, float x, float y )
		{
			int left = Mathf.FloorToInt( x );
			int bottom = Mathf.FloorToInt( y );
			float tx = x - left;
			float ty = y - bottom;
			int x0 = Mathf.Clamp( left, 0, width - 1 );
			int x1 = Mathf.Clamp( left + 1, 0, width - 1 );
			int y0 = Mathf.Clamp( bottom, 0, height - 1 ) * width;
			int y1 = Mathf.Clamp( bottom + 1, 0, height - 1 ) * width;
			
			Color32 a = source[ y0 + x0 ], b = source[ y0 + x1 ], c = source[ y1 + x0 ], d = source[ y1 + x1 ];
			return new Color32(
				Blend( a.r, b.r, c.r, d.r, tx, ty ),
				Blend( a.g, b.g, c.g, d.g, tx, ty ),
				Blend( a.b, b.b, c.b, d.b, tx, ty ),
				Blend( a.a, b.a, c.a, d.a, tx, ty ) );
		}
		
		static byte Blend( byte a, byte b, byte c, byte d, float tx, float ty )
		{
			float bottom = a + ( b - a ) * tx;
			float top = c + ( d - c ) * tx;
			return (byte)Mathf.RoundToInt( bottom + ( top - bottom ) * ty );
		}
	}
}
