/*
 * Development-only assertions that report failures through Feedback.Error under the "Assertion"
 * tag.
 */
using System.Diagnostics;

using UnityEngine;

using Happy.Feedback_;

namespace Happy.Debugging
{
	static public class DebugUtils
	{
		/// <summary>
		/// Calls and their argument expressions are compiled out unless UNITY_EDITOR or
		/// DEVELOPMENT_BUILD is defined where they are made.
		/// </summary>
		[Conditional( "UNITY_EDITOR" ), Conditional( "DEVELOPMENT_BUILD" )]
		static public void Assert( bool condition, string format="", params object[] args )
		{
			if( condition == false )
			{
				Feedback.Error( "Assertion", "Assertion failed: " + format, args );
			}
		}
		
		[Conditional( "UNITY_EDITOR" ), Conditional( "DEVELOPMENT_BUILD" )]
		static public void AssertNotEmpty( string str, string message="" )
		{
			// A null string is not equal to "", so null passes this check.
			if( str == "" )
			{
				Feedback.Error( "Assertion", "sting must not be empty " + message );
			}
		}
		
		[Conditional( "DEVELOPMENT_BUILD" ), Conditional( "UNITY_EDITOR" )]
		static public void AssertNotNull( params object[] args )
		{
			for( int i=0; i<args.Length; i++ )
			{
				// Each null argument reports its own failure, and the message does not say which
				// position it was in.
				DebugUtils.Assert( args[ i ] != null );
			}
		}
	} 
	
}
