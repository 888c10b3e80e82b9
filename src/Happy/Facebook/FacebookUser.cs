/*
 * Serializable record of a Facebook user: id, names and picture URL.
 */
using System;

namespace Happy.Facebook
{
	[Serializable]
	public class FacebookUser
	{
		public string Id;
		public string FirstName;
		public string FullName;
		public string ProfilePictureUrl;
	}
}
