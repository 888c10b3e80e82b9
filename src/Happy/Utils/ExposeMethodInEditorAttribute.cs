using System;

namespace Happy.Utils
{
	/// <summary>
	/// Marks a method that the editor offers as a button in the inspector; the flag says whether the
	/// button works only in play mode. Nothing reads it outside the editor.
	/// </summary>
	[AttributeUsage( AttributeTargets.Method )]
	public class ExposeMethodInEditorAttribute : Attribute
	{
		public ExposeMethodInEditorAttribute( bool playModeOnly )
		{
		}
	}
}
