/*
 * Offers static calls that queue requests on a shared backend client: signing up, uploading
 * challenges, tracks and images, and downloading challenges, CDN links and files. The upload
 * methods and DownloadChallenge refuse to run until a token is held, calling their callback with
 * null instead. Signup sends device-derived credentials plus any token kept in PlayerPrefs. Its
 * reply goes to SignedUp, which saves a new token or retries once on an error reply before handing
 * the response to the stored callback. That stored callback also serves as the in-progress flag,
 * so a second Signup during a pending one is rejected.
 */
using System;
using Norvatia;
using Norvatia.Backend;
using LitJson;
using UnityEngine;
namespace SYNEVO
{
	public class Backend
	{
		private const string clientAuthenticationKey = "YOUR_CLIENT_KEY";
		
		/// <summary>
		/// Null or empty means not signed up. It is set from PlayerPrefs in Signup or from a reply
		/// in SignedUp, and cleared when the server rejects it.
		/// </summary>
		public static string token { get; protected set; }
		/// <summary>
		/// Counts every Signup call in the process and nothing in this class resets it, so the
		/// retry in SignedUp only fires while fewer than two attempts have been made in total.
		/// </summary>
		public static int numSignupAttempts = 0;
		
		public static bool isReady
		{
			get
			{
				// True once the client singleton exists; GetUrlFor needs this.
				return BackendClient.instance != null;
			}
		}
		
		public static bool isSignedUp
		{
			get
			{
				return !string.IsNullOrEmpty(token);
			}
		}
		
		public static void AbortCurrentRequest()
		{
			BackendClient.AbortCurrentRequest();
		}
		
		public static void Ping(Action<BackendClient.Response> callback)
		{
			// Only a warning: the ping is sent whether or not a token is held.
			if(!isSignedUp)
			{
				Debug.LogWarning("You're not signed up, depending on the backend it might not answer your request!");
			}

			BackendClient.AddRequest(new BackendClient.Request("index.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey));
		}
		
		/// <summary>
		/// Non-null while a signup is in flight. Signup checks it to reject overlapping calls, and
		/// SignedUp clears it on every path.
		/// </summary>
		private static Action<BackendClient.Response> signupCallback = null;
		public static void Signup(Action<BackendClient.Response> callback)
		{
			if(signupCallback != null)
			{
				Debug.LogError("Backend.Signup(): Is already signing up!");
				// A rejected caller gets a null response, so callbacks passed here must accept
				// null.
				if(callback != null)
				callback(null);
				return;
			}
			
			// A caller without a callback still gets one here, so the guard holds for its signup too.
			signupCallback = callback ?? delegate {};
			
			numSignupAttempts ++;
			
			// The reply is routed to SignedUp, not to the caller. The Authorization field is built
			// from IdProvider hashes of the device name and the device identifier.
			BackendClient.Request request = new BackendClient.Request( "signup.php", SignedUp )
				.AddPostField( "X-Client-Key", clientAuthenticationKey )
				.AddPostField( "Authorization", Util.GetHttpBasicAuthorization(IdProvider.GetShaHashStringFor(SystemInfo.deviceName), IdProvider.GetShaHashStringFor(SystemInfo.deviceUniqueIdentifier)) );
				
			// A token stored in PlayerPrefs replaces any token already in memory and is sent with
			// the request.
			if(PlayerPrefs.HasKey("token"))
			{
				token = PlayerPrefs.GetString("token");
				Debug.Log(string.Format("Found token {0}", token));
			}
				
			if(!string.IsNullOrEmpty(token))
			{
				request.AddPostField("token", token);
			}
				
			BackendClient.AddRequest(request);
		}
		
		private static void SignedUp(BackendClient.Response response)
		{
			// A transport error or an empty body ends the signup at once with no retry; the caller
			// gets the raw response and the flag is cleared.
			if(!string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Error: " + response.www.error);
				if(signupCallback != null)
					signupCallback(response);
				
				signupCallback = null;
				return;
			}
			
			if(string.IsNullOrEmpty(response.www.text))
			{
				Debug.LogError("Response did not contain any textual information!");
				if(signupCallback != null)
					signupCallback(response);
						
				signupCallback = null;
				return;
			}
			
			try
			{
				string response_text = response.www.text; 
				JsonData json = JsonMapper.ToObject(response_text);
				
				// A Token key is stored both in memory and in PlayerPrefs, so the next Signup,
				// even after a restart, sends it back.
				if(json.Keys.Contains("Token"))
				{
					token = json["Token"].ToString();
					PlayerPrefs.SetString("token", token);
				}
				else if(json.Keys.Contains("Error"))
				{
					// Only this exact error text clears the stored token. Any other error keeps
					// the token and only leads to the retry check.
					if(json["Error"].ToString() == "Token not valid!")
					{
						token = string.Empty;
						PlayerPrefs.DeleteKey("token");
					}
					// With one attempt made, this retries once. The callback is moved to a local
					// and the field is cleared first; otherwise the re-entrant Signup would see a
					// signup in progress and reject itself. The retry's outcome reaches the same
					// caller.
					if(numSignupAttempts < 2)
					{
						Debug.LogWarning(string.Format("Backend.SignedUp: Didn't get a valid token after {0} attempts. Trying another Signup...", numSignupAttempts));
						Action<BackendClient.Response> cb = signupCallback;
						signupCallback = null;
						Signup(cb);
						return;
					}
					else
						Debug.LogError(string.Format("Backend.SignedUp: Didn't get a valid token after {0} attempts. Try to restart the app!", numSignupAttempts));
				}
				else
				{
					Debug.LogError("Backend.SignedUp: No token provided!");
				}
			}
			catch(Exception e)
			{
				// Malformed JSON is only logged, and the caller still receives the response below.
				Debug.LogException(e);
			}
					
			// Reached after success, an unrecognised reply, a failed second attempt or a parse
			// error; in each case the caller gets the response and the flag is cleared.
			if(signupCallback != null)
				signupCallback(response);
					
			signupCallback = null;
		}		
		
		public static void UploadChallenge(TextAsset challenge, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			BackendClient.AddRequest(new BackendClient.Request("uploadChallenge.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey)
				.AddPostField("challenge", challenge.bytes)
				.AddPostField("token", token)
				.SetWwwStartCallback(callbackOnStart));
		}
		public static void UploadChallenge(string challenge, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			Debug.Log("Uploading " + challenge);
			BackendClient.AddRequest(new BackendClient.Request("uploadChallenge.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey)
				.AddPostField("challenge", Conversion.GetBytes(challenge))
				.AddPostField("token", token)
				.SetWwwStartCallback(callbackOnStart));
		}
		public static void UploadTrack(TextAsset track, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			BackendClient.AddRequest(new BackendClient.Request("uploadTrack.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey)
				.AddPostField("track", track.bytes)
				.AddPostField("token", token)
				.SetWwwStartCallback(callbackOnStart));
		}
		public static void UploadTrack(string track, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			BackendClient.AddRequest(new BackendClient.Request("uploadTrack.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey)
				.AddPostField("track", Conversion.GetBytes(track))
				.AddPostField("token", token)
				.SetWwwStartCallback(callbackOnStart));
		}
		public static void UploadImage(Texture2D texture, ImageEncoding encoding, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			// PNG is sent as is with an image/png type. Any other encoding value falls to JPEG at
			// quality 80 with an image/jpg type.
			BackendClient.AddRequest(new BackendClient.Request("uploadImage.php", callback)
				.AddHeader("X-Client-Key", clientAuthenticationKey)
				.AddPostField("image", encoding == ImageEncoding.PNG ? texture.EncodeToPNG() : texture.EncodeToJPG(80))
				.AddPostField("type", encoding == ImageEncoding.PNG ? "image/png" : "image/jpg")
				.AddPostField("token", token)
				.SetWwwStartCallback(callbackOnStart));
		}
		
		public static void DownloadChallenge ( string id, string fbId, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null )
		{
			if(!isSignedUp)
			{
				Debug.LogError("Client is not yet signed up!");
				if(callback != null)
					callback(null);
				return;
			}
			// The id argument is posted as fbid and fbId as challengeeFbId, next to the token.
			BackendClient.AddRequest( new BackendClient.Request ( "downloadChallenge.php", callback )
				.AddHeader ( "X-Client-Key", clientAuthenticationKey )
				.AddPostField("token", token)
				.AddPostField ( "fbid", id )
					.AddPostField("challengeeFbId", fbId )
				.SetWwwStartCallback ( callbackOnStart ) );
		}
		public static void DownloadCdnLink ( string id, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null )
		{
			// Unlike the uploads, this needs no token and has no sign-up check.
			BackendClient.AddRequest( new BackendClient.Request ( "getCdnDownloadLink.php", callback )
				.AddHeader ( "X-Client-Key", clientAuthenticationKey )
				.AddPostField ( "id", id )
				.SetWwwStartCallback ( callbackOnStart ) );
		}
		
		public static void DownloadTrack(string url, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			// The request gets an empty base address, so unlike the backend calls the url must be
			// complete, such as a link from DownloadCdnLink.
			BackendClient.AddRequest(new BackendClient.Request(url, callback)
				.SetBaseAddress(string.Empty)
				.SetWwwStartCallback(callbackOnStart));
		}
		
		public static void DownloadImage(string url, Action<WWW> callbackOnStart = null, Action<BackendClient.Response> callback = null)
		{
			BackendClient.AddRequest(new BackendClient.Request(url, callback)
				.SetBaseAddress(string.Empty)
				.SetWwwStartCallback(callbackOnStart));
		}
		
		public static void DownloadMerchantFinderUrl(Action<WWW> callbackOnStart, Action<string> callbackOnEnd)
		{
			// No client key is attached here. The callback receives the body text, or null when
			// the body is empty or contains "ERROR".
			BackendClient.AddRequest(new BackendClient.Request("merchantFinder.php", (r) => {
				string url = null;
				if(!string.IsNullOrEmpty(r.www.text))
					url = r.www.text;
				
				if( !string.IsNullOrEmpty(url) && url.Contains( "ERROR" ) ) {
					Debug.LogError ( "Merchant Finder URL " + url );
					url = null;
				}
				
				if( callbackOnEnd != null)
					callbackOnEnd(url);
			}).SetWwwStartCallback(callbackOnStart));	
		}
		
		public static string GetUrlFor(string partialPath)
		{
			// Plain concatenation of the client's base address and the path, for example base plus
			// "signup.php". It dereferences the client instance, so isReady must be true first.
			return string.Format("{0}{1}", BackendClient.instance.baseAddress, partialPath);
		}
	}
}
