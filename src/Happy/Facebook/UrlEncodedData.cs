using System;
using System.Collections.Generic;
using System.Text;

using LitJson;

namespace Happy.Facebook
{
	/// <summary>
	/// A flat dictionary as URL-safe text (JSON in unpadded base64url: only A-Z a-z 0-9 - _), so it
	/// goes unescaped into a link's query and into a request's data. Decode gives strings as string,
	/// integers as long, other numbers as double, booleans as bool.
	/// </summary>
	static public class UrlEncodedData
	{
		static public string Encode( Dictionary<string, object> data )
		{
			byte[] json = Encoding.UTF8.GetBytes( JsonMapper.ToJson( data ) );
			return Convert.ToBase64String( json ).TrimEnd( '=' ).Replace( '+', '-' ).Replace( '/', '_' );
		}
		
		/// <summary>
		/// Returns an IDictionary (a missing key reads as null); throws on text that Encode did not make.
		/// </summary>
		static public object Decode( string encoded )
		{
			string base64 = encoded.Replace( '-', '+' ).Replace( '_', '/' );
			base64 = base64.PadRight( base64.Length + ( 4 - base64.Length % 4 ) % 4, '=' );
			JsonData json = JsonMapper.ToObject( Encoding.UTF8.GetString( Convert.FromBase64String( base64 ) ) );
			
			Dictionary<string, object> decoded = new Dictionary<string, object>();
			foreach( string key in json.Keys )
			{
				decoded[ key ] = ToValue( json[ key ] );
			}
			return decoded;
		}
		
		static object ToValue( JsonData value )
		{
			if( value == null )
			{
				return null;
			}
			if( value.IsString )
			{
				return (string)value;
			}
			if( value.IsInt )
			{
				return (long)(int)value;
			}
			if( value.IsLong )
			{
				return (long)value;
			}
			if( value.IsDouble )
			{
				return (double)value;
			}
			if( value.IsBoolean )
			{
				return (bool)value;
			}
			throw new FormatException( "Not a flat value: " + value.ToJson() );
		}
	}
}
