using System;

namespace Happy.Facebook
{
	/// <summary>
	/// An incoming app request; Data is null for a plain invite.
	/// </summary>
	[Serializable]
	public class FacebookRequestData
	{
		public string Id;
		public string Data;
	}
}
