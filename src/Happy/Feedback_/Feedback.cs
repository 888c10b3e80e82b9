using System;

using UnityEngine;

namespace Happy.Feedback_
{
	/// <summary>
	/// Tagged logging through UnityEngine.Debug: "[tag] message".
	/// The format is passed to string.Format only when args are given, so a text with braces
	/// (a server reply, JSON) can be concatenated into it.
	/// </summary>
	static public class Feedback
	{
		static public void Log( string tag, string format, params object[] args )
		{
			Debug.Log( Compose( tag, format, args ) );
		}
		
		static public void Info( string tag, string format, params object[] args )
		{
			Debug.Log( Compose( tag, format, args ) );
		}
		
		static public void Warning( string tag, string format, params object[] args )
		{
			Debug.LogWarning( Compose( tag, format, args ) );
		}
		
		static public void Error( string tag, string format, params object[] args )
		{
			Debug.LogError( Compose( tag, format, args ) );
		}
		
		static public void Exception( string tag, Exception e, string format, params object[] args )
		{
			Debug.LogError( Compose( tag, format, args ) );
			Debug.LogException( e );
		}
		
		static string Compose( string tag, string format, object[] args )
		{
			string message = ( args == null || args.Length == 0 ) ? format : string.Format( format, args );
			return "[" + tag + "] " + message;
		}
	}
}
