using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Norvatia.Backend
{
	/// <summary>
	/// Status parsing for WWW responses and building a Basic auth header.
	/// </summary>
	public class Util
	{
		/// <summary>
		/// Extracts and returns status code from WWW object.
		/// </summary>
		/// <param name="www"></param>
		/// <returns></returns>
		public static int GetStatusCode(WWW www)
		{
			if (www == null)
			{
				Debug.LogError("WWW object is NULL!");
				return -1;
			}

			if (www.responseHeaders == null)
			{
				Debug.LogError("Response headers were NULL!");
				return -2;
			}

			string statusKeyValue = string.Empty;

			// Without a STATUS header, the last header value starting with "HTTP" is used as the
			// status line.
			if (!www.responseHeaders.ContainsKey("STATUS"))
			{
				foreach (KeyValuePair<string, string> entry in www.responseHeaders)
				{
					if (entry.Value.StartsWith("HTTP"))
					{
						Debug.Log("Found HTTP status in header, proceeding .. ");
						statusKeyValue = entry.Value;
					}
				}

				if (string.IsNullOrEmpty(statusKeyValue))
				{
					if (string.IsNullOrEmpty(www.error))
					{
						Debug.Log("Response headers did not include status code but no error occured (at least it seems like it)!");
						// No status line and no error is treated as 200.
						return 200; // Assume OK
					}
					else
					{
						Debug.LogError("Response headers did not include STATUS!");
					}

					return -3;
				}
			}
			else
			{
				statusKeyValue = www.responseHeaders["STATUS"]; // That would be Apache
			}

			// Test: HTTP://1.1 200 OK

			int spacePos = statusKeyValue.IndexOf(" ", 0);
			// The code lies between the first and second space, e.g. "HTTP/1.1 200 OK" gives "
			// 200", which Convert.ToInt32 accepts with the leading space; without a reason phrase
			// it runs to the end of the line.
			int secondSpacePos = statusKeyValue.IndexOf(" ", spacePos + 1);
			if (secondSpacePos < 0)
				secondSpacePos = statusKeyValue.Length;

			string codeString = statusKeyValue.Substring(spacePos, secondSpacePos - spacePos);

			return Convert.ToInt32(codeString);
		}

		/// <summary>
		/// Creates an authorization string for HTTP Basic Auth.
		/// </summary>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public static string GetHttpBasicAuthorization(string username, string password)
		{
			var credentials = string.Format("{0}:{1}", username, password);
			// ASCII encoding turns characters outside ASCII into '?', which changes the
			// credentials.
			var encodedCredentials = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(credentials));
			return string.Format("Basic {0}", encodedCredentials);
		}
	}
}
