/*
 * Holds userId, sessionToken, fbId and fbAvatarUrl, all starting as empty strings.
 */
using UnityEngine;

public class UserData
{
	public string userId;
	public string sessionToken;
	public string fbId;
	public string fbAvatarUrl;

	public UserData()
	{
		userId = string.Empty;
		sessionToken = string.Empty;
		fbId = string.Empty;
		fbAvatarUrl = string.Empty;
	}
}
