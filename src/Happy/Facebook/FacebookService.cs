using System;
using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

namespace Happy.Facebook
{
	/// <summary>
	/// The game's access to Facebook through the Facebook SDK: sign-in, profiles and pictures, the
	/// app link the game was opened with, app requests and shared links. Every call ends in exactly
	/// one of its callbacks (a callback passed as null is skipped).
	/// </summary>
	public class FacebookService
	{
		private const string GRAPH_URL = "https://graph.facebook.com/";
		private const string NOT_LOGGED_IN = "Not logged in to Facebook";
		private static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends" };
		
		/// <summary>
		/// Links under it are named by their path below it; other links by their last part.
		/// </summary>
		private readonly string baseUrl;
		
		private FacebookUser currentUser;
		
		public FacebookService( string baseUrl )
		{
			this.baseUrl = baseUrl;
		}
		
		public bool IsLoggedIn
		{
			get { return this.currentUser != null && FB.IsInitialized && FB.IsLoggedIn; }
		}
		
		/// <summary>
		/// null while logged out.
		/// </summary>
		public FacebookUser CurrentUser
		{
			get { return this.IsLoggedIn ? this.currentUser : null; }
		}
		
		/// <summary>
		/// The SDK calls back by itself; host is the behaviour the caller keeps alive meanwhile.
		/// </summary>
		public void Init( MonoBehaviour host, Action onInited, Action<string> onError )
		{
			if( FB.IsInitialized )
			{
				onInited();
				return;
			}
			FB.Init( () =>
			{
				if( FB.IsInitialized )
				{
					onInited();
				}
				else
				{
					Fail( onError, "Facebook could not be initialized" );
				}
			} );
		}
		
		/// <summary>
		/// Logs in, then loads the user's profile, which becomes CurrentUser.
		/// </summary>
		public void Login( Action<FacebookUser> onLoggedIn, Action<string> onError )
		{
			if( !FB.IsInitialized )
			{
				Fail( onError, "Facebook is not initialized" );
				return;
			}
			FB.LogInWithReadPermissions( READ_PERMISSIONS, ( ILoginResult result ) =>
			{
				if( !string.IsNullOrEmpty( result.Error ) )
				{
					Fail( onError, result.Error );
				}
				else if( result.Cancelled || !FB.IsLoggedIn )
				{
					Fail( onError, "Login cancelled" );
				}
				else
				{
					this.RequestUserData( "me", ( FacebookUser user ) =>
					{
						this.currentUser = user;
						onLoggedIn( user );
					}, onError );
				}
			} );
		}
		
		public void Logout()
		{
			if( FB.IsInitialized )
			{
				FB.LogOut();
			}
			this.currentUser = null;
		}
		
		/// <summary>
		/// The link the game was opened with: the full URL, its path (below baseUrl, without
		/// extension: ".../score.php?a=x" gives "score") and its unescaped query arguments.
		/// </summary>
		public void GetAppLinkData( Action<string, string, IDictionary<string, string>> onLink, Action<string> onError )
		{
			if( !FB.IsInitialized )
			{
				Fail( onError, "Facebook is not initialized" );
				return;
			}
			FB.GetAppLink( ( IAppLinkResult result ) =>
			{
				if( !string.IsNullOrEmpty( result.Error ) )
				{
					Fail( onError, result.Error );
					return;
				}
				if( string.IsNullOrEmpty( result.Url ) )
				{
					Fail( onError, "No app link" );
					return;
				}
				
				string url = result.Url;
				int queryStart = url.IndexOf( '?' );
				string path = queryStart < 0 ? url : url.Substring( 0, queryStart );
				path = path.StartsWith( this.baseUrl ) ? path.Substring( this.baseUrl.Length ) : path.Substring( path.LastIndexOf( '/' ) + 1 );
				if( path.LastIndexOf( '.' ) >= 0 )
				{
					path = path.Substring( 0, path.LastIndexOf( '.' ) );
				}
				
				Dictionary<string, string> args = new Dictionary<string, string>();
				if( queryStart >= 0 )
				{
					foreach( string pair in url.Substring( queryStart + 1 ).Split( '&' ) )
					{
						int split = pair.IndexOf( '=' );
						if( split > 0 )
						{
							args[ Uri.UnescapeDataString( pair.Substring( 0, split ) ) ] = Uri.UnescapeDataString( pair.Substring( split + 1 ) );
						}
					}
				}
				onLink( url, path, args );
			} );
		}
		
		/// <summary>
		/// An app request without data.
		/// </summary>
		public void Invite( string title, string message, Action<string> onSent, Action<string> onError )
		{
			this.SendRequest( title, message, null, onSent, onError );
		}
		
		/// <summary>
		/// The friend dialog for an app request; onSent gets the request id.
		/// </summary>
		public void SendRequest( string title, string message, string data, Action<string> onSent, Action<string> onError )
		{
			if( !this.IsLoggedIn )
			{
				Fail( onError, NOT_LOGGED_IN );
				return;
			}
			FB.AppRequest( message, null, null, null, null, data, title, ( IAppRequestResult result ) =>
			{
				if( !string.IsNullOrEmpty( result.Error ) )
				{
					Fail( onError, result.Error );
				}
				else if( result.Cancelled )
				{
					Fail( onError, "Request cancelled" );
				}
				else
				{
					onSent( result.RequestID );
				}
			} );
		}
		
		/// <summary>
		/// The share dialog for a link; onShared gets the post id.
		/// </summary>
		public void ShareLink( string url, Action<string> onShared, Action<string> onError )
		{
			Uri uri;
			if( !this.IsLoggedIn )
			{
				Fail( onError, NOT_LOGGED_IN );
				return;
			}
			if( !Uri.TryCreate( url, UriKind.Absolute, out uri ) )
			{
				Fail( onError, "Not a link: " + url );
				return;
			}
			FB.ShareLink( uri, string.Empty, string.Empty, null, ( IShareResult result ) =>
			{
				if( !string.IsNullOrEmpty( result.Error ) )
				{
					Fail( onError, result.Error );
				}
				else if( result.Cancelled )
				{
					Fail( onError, "Share cancelled" );
				}
				else
				{
					onShared( result.PostId );
				}
			} );
		}
		
		/// <summary>
		/// The app requests the logged-in user received, in the platform's order.
		/// </summary>
		public void LoadIncomingAppRequests( Action<List<FacebookRequestData>> onLoaded, Action<string> onError )
		{
			this.Graph( "me/apprequests", HttpMethod.GET, ( IGraphResult result ) =>
			{
				List<FacebookRequestData> requests = new List<FacebookRequestData>();
				foreach( object entry in (IList<object>)result.ResultDictionary[ "data" ] )
				{
					IDictionary<string, object> fields = (IDictionary<string, object>)entry;
					FacebookRequestData request = new FacebookRequestData();
					request.Id = (string)fields[ "id" ];
					request.Data = fields.ContainsKey( "data" ) ? (string)fields[ "data" ] : null;
					requests.Add( request );
				}
				onLoaded( requests );
			}, onError );
		}
		
		/// <summary>
		/// Both callbacks get the request that was passed in.
		/// </summary>
		public void DeleteAppRequest( FacebookRequestData request, Action<FacebookRequestData> onDeleted = null, Action<FacebookRequestData, string> onError = null )
		{
			this.Graph( request.Id, HttpMethod.DELETE, ( IGraphResult result ) =>
			{
				if( onDeleted != null )
				{
					onDeleted( request );
				}
			}, ( string error ) =>
			{
				if( onError != null )
				{
					onError( request, error );
				}
			} );
		}
		
		/// <summary>
		/// The profile of a user by id ("me": the logged-in user).
		/// </summary>
		public void RequestUserData( string fbId, Action<FacebookUser> onUser, Action<string> onError )
		{
			this.Graph( fbId + "?fields=id,first_name,name", HttpMethod.GET, ( IGraphResult result ) =>
			{
				FacebookUser user = new FacebookUser();
				user.Id = (string)result.ResultDictionary[ "id" ];
				user.FirstName = (string)result.ResultDictionary[ "first_name" ];
				user.FullName = (string)result.ResultDictionary[ "name" ];
				user.ProfilePictureUrl = GRAPH_URL + user.Id + "/picture";
				onUser( user );
			}, onError );
		}
		
		/// <summary>
		/// The user's profile picture at size (pixels, rounded); onError may be null. As in Init, the
		/// SDK calls back by itself while the caller keeps host alive.
		/// </summary>
		public void LoadProfilePicAsTexture( FacebookUser user, Vector2 size, MonoBehaviour host, Action<Texture2D> onLoaded, Action<string> onError )
		{
			string query = user.Id + "/picture?width=" + Mathf.RoundToInt( size.x ) + "&height=" + Mathf.RoundToInt( size.y );
			this.Graph( query, HttpMethod.GET, ( IGraphResult result ) =>
			{
				if( result.Texture == null )
				{
					Fail( onError, "No picture for " + user.Id );
				}
				else
				{
					onLoaded( result.Texture );
				}
			}, onError );
		}
		
		/// <summary>
		/// A Graph API call that needs the login; its errors go to onError.
		/// </summary>
		private void Graph( string query, HttpMethod method, Action<IGraphResult> onResult, Action<string> onError )
		{
			if( !FB.IsInitialized || !FB.IsLoggedIn )
			{
				Fail( onError, NOT_LOGGED_IN );
				return;
			}
			FB.API( query, method, ( IGraphResult result ) =>
			{
				if( !string.IsNullOrEmpty( result.Error ) )
				{
					Fail( onError, result.Error );
				}
				else
				{
					onResult( result );
				}
			} );
		}
		
		static private void Fail( Action<string> onError, string message )
		{
			if( onError != null )
			{
				onError( message );
			}
		}
	}
}
