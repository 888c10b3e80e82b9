/*
 * An on-screen tool that sends an HTTP request to a typed URL and appends the outcome to a
 * scrolling log. OnGUI draws the URL field, the Send/Abort and Clear buttons and the log. Send
 * starts the SendAndGetHTTP coroutine, which polls a Web.HTTP object each frame until it is done
 * or aborted. The waiting flags are shared between the coroutines and OnGUI, and decide which
 * button and progress label are shown. SendAndGetWWW is a WWW-based alternative with separate
 * upload and download phases and a timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HTTPCommunicationTest : MonoBehaviour
{
	public string _URL = "http://unity.testhost.example/";
	public bool _addPlayerInfoAsForm = false;
	/// <summary>
	/// Only the height of this rect is read; it is added to one control row to size the log area.
	/// </summary>
	public Rect textrect = new Rect( 0, 0, 0, 300 );
	public float _margin = 50;
	private string m_ResponseLogText = string.Empty;
	private Vector2 m_scrollPosition;
	/// <summary>
	/// Read only by SendAndGetWWW; SendAndGetHTTP waits without a limit.
	/// </summary>
	public float _timeout = 10; // seconds
	public bool _showResponseHeaders = false;
	private float m_time; // time elapsed since request start


    private float m_OverallTime; // time elapsed total for the request/response
	/// <summary>
	/// Percentage from 0 to 100, set only by SendAndGetWWW; during SendAndGetHTTP the label shows
	/// whatever value was left from earlier.
	/// </summary>
	private int m_WWWProgress;
    private bool m_WaitingForRequest = false;
    private bool m_WaitingForResponse = false;
	private bool m_ForceAbort = false;

	/// <summary>
	/// True during either phase of a request, so OnGUI offers Abort instead of Send and a second
	/// request cannot be started from the UI.
	/// </summary>
	public bool activeCommunication { get { return this.m_WaitingForRequest || this.m_WaitingForResponse; } }
	
	void OnGUI()
	{
		// Both labels share one rect; the "###.#" format shows one decimal, e.g. 12.34 seconds as
		// "12.3".
		if( m_WaitingForRequest )
			GUI.Label( new Rect( 0, 0, 200, 30 ), "Waiting for request .. " + m_WWWProgress + "% (" + m_time.ToString( "###.#" ) + ")" );
		
		if( m_WaitingForResponse )
			GUI.Label( new Rect( 0, 0, 200, 30 ), "Waiting for response .. " + m_WWWProgress + "% (" + m_time.ToString( "###.#" ) + ")" );
		
		// Rows are stacked down from the margin, each 25 pixels tall and as wide as the screen
		// minus both margins; y advances by one row after each control.
		Rect controlRect = new Rect( _margin, _margin, Screen.width - 2*_margin, 25 );
		
		GUI.Label(	controlRect, "URL:" );
		controlRect.y += controlRect.height;
		_URL = GUI.TextField( controlRect, _URL );
		controlRect.y += controlRect.height;
	
		if( !activeCommunication )
		{
			if( GUI.Button( controlRect, "Send" ) )
			{
				StartCoroutine( SendAndGetHTTP() );
			}
		}
		else
		{
			if( GUI.Button( controlRect, "Abort" ) )
			{
				// Only raises the flag; the running coroutine sees it at its next loop check and
				// stops waiting.
				m_ForceAbort = true;
			}
		}
		controlRect.y += controlRect.height;
		

		if( GUI.Button( controlRect, "Clear" ) )
		{
			m_ResponseLogText = string.Empty;
		}
		controlRect.y += controlRect.height;
		
		// The log area is one row plus textrect.height tall, e.g. 25 + 300 = 325 pixels.
		controlRect.height = controlRect.height + textrect.height;
		
		// The scrollable content is a fixed 900 pixels high, whatever the log length.
		m_scrollPosition = GUI.BeginScrollView( controlRect, m_scrollPosition, new Rect( 0, 0, controlRect.width, 900 ) );
		GUI.TextArea( new Rect( 0, 0, controlRect.width, 900 ), m_ResponseLogText );
		GUI.EndScrollView();
	}

	IEnumerator SystemPingURL()
	{
		// Ping.Send runs synchronously before the coroutine's only yield, so the frame blocks
		// until it returns.
		System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
		System.Net.NetworkInformation.PingReply pingResult = pingSender.Send( this._URL );

		if( pingResult.Status == System.Net.NetworkInformation.IPStatus.Success )
			Debug.Log( "Erfolg" );
		else
			Debug.LogWarning( "Fehler" );
		yield return null;
	}
	
	IEnumerator SendAndGetHTTP()
	{
		// Cleared first so an Abort from an earlier request doesn't end this one at once.
		m_ForceAbort = false;

		Web.HTTP httpResponse;
		if( _addPlayerInfoAsForm )
		{
			Dictionary<string,string> parameters = new Dictionary<string,string>();
			parameters.Add( "ScreenWidth", Screen.width.ToString() );
			parameters.Add( "ScreenHeight", Screen.height.ToString() );

			httpResponse = new Web.HTTP ( this._URL , parameters );
		}
		else
		{
			httpResponse = new Web.HTTP ( this._URL );
		}

		m_WaitingForResponse = true;
		// m_time is assigned before the increment, so the label trails the local counter by one
		// frame.
		float time = 0;
		while( !httpResponse.isDone && !m_ForceAbort )
		{
			m_time = time;
			time += Time.deltaTime;
			yield return null;
		}
		m_WaitingForResponse = false;
		
		// An error message takes precedence; content and headers are logged only when there is
		// none.
		if( httpResponse.ErrorMsg != null )
		{
			this.m_ResponseLogText += "\nERROR: " + httpResponse.ErrorMsg;
		}
		else
		{
			this.m_ResponseLogText += "\nAfter " + time + " sec you got:\n" + httpResponse.Content;
			
			foreach ( KeyValuePair<string,string> pair in httpResponse.Headers ) 
			{
				this.m_ResponseLogText += "\n" + pair.Key + " = " + pair.Value;
			}
		}
		yield return null;
	}
	
	IEnumerator SendAndGetWWW()
	{
		string toLog = string.Empty;
		// Both timers restart at zero, and m_time then runs on through both phases without a
		// reset.
		m_time = 0;
		m_OverallTime = 0;
		m_ForceAbort = false;
			
		WWW wwwResponse;
		if( _addPlayerInfoAsForm )
		{
			WWWForm form = new WWWForm();
			form.AddField( "ScreenWidth", Screen.width.ToString() );
			form.AddField( "ScreenHeight", Screen.height.ToString() );
			wwwResponse = new WWW( this._URL, form );
		}
		else
			wwwResponse = new WWW( this._URL );
        
		m_WWWProgress = 0;
		// Upload phase, e.g. uploadProgress 0.42 gives 42 percent.
		while( ( wwwResponse.uploadProgress < 1f ) && ( m_time < _timeout ) && !m_ForceAbort )
		{
	        this.m_WaitingForRequest = true;
	        m_WWWProgress = (int)(wwwResponse.uploadProgress / 1f * 100.0f);
			m_time += Time.deltaTime;
			yield return null;
		}
			
		// The timeout test uses m_time for upload and download together, because the counter is
		// not reset between phases.
		m_OverallTime += m_time;
        this.m_WaitingForRequest = false;
			m_WWWProgress = 0;
		while( ( wwwResponse.isDone == false ) && ( m_time < _timeout ) && !m_ForceAbort )
	    {
	        m_WaitingForResponse = true;
	        m_WWWProgress = (int)(wwwResponse.progress / 1f * 100.0f);
			m_time += Time.deltaTime;
			yield return null; 
	    }
		// Assigned rather than added, since m_time already covers both phases.
		m_OverallTime = m_time;
	    this.m_WaitingForResponse = false;
		

		// Headers come first in the log entry, before the outcome line.
		if( _showResponseHeaders )
		{
			foreach( System.Collections.Generic.KeyValuePair< string, string > header in wwwResponse.responseHeaders )
			{ 
				toLog += header.Key + " = " + header.Value + "\n";
			}
         }

		// Checked in order: user abort, then a WWW error, then timeout, and only then success.
		if( m_ForceAbort )
		{
			toLog += "User aborted.";
		}
		else if( wwwResponse.error != null )
        {
		    toLog += "ERROR: " + wwwResponse.error + "\nCONTENT =\n" + wwwResponse.text;
        }
		else if( _timeout <= m_time )
		{
			toLog += "ERROR: Timeout.";
		}
        else
        {
			float requestTime = m_OverallTime;
			string unit = "sec";
			// Durations under one second are shown in milliseconds, e.g. 0.25 sec becomes "250
			// ms".
			if( requestTime < 1.0f )
			{
				requestTime *= 1000.0f;
				unit = "ms";
			}
            toLog += "STAT: Overall request/response duration = " + requestTime.ToString("###0.#") + " " + unit + ".\n" + wwwResponse.text;
        }
            
		// Disposed only after its text and headers have been read.
		wwwResponse.Dispose();
		       
		// The first entry is not preceded by a newline.
		if( m_ResponseLogText == string.Empty )
			m_ResponseLogText = toLog;
		else
			this.m_ResponseLogText += "\n" + toLog;
	}
	
	/// <summary>
	/// Calls the static Web.HTTP helpers for headers and then content on the same URL, and appends
	/// both in one delimited block.
	/// </summary>
	private void GetHeaderAndContent()
	{
		string result = "---- GetHeaderAndContent ----\n";
		Dictionary< string, string > headers = Web.HTTP.GetResponseHeaders( this._URL );
		foreach( string key in  headers.Keys )
		{
			result += key + " = " + headers[key] + "\n";
		}
		result += "----\nCONTENT = " + Web.HTTP.GetResponseContent( this._URL ) + "\n";
		this.m_ResponseLogText += "\n" + result + "\n----";
	}
}
