/*
 * Queues web requests and sends them one at a time through a single instance. AddRequest enqueues;
 * once a second CheckResponses dequeues a request if none is in flight and starts Co_Send, which
 * builds the URL for the current stage, optionally adds a device id header, reports progress each
 * frame, wraps the result in a Response and calls the result callback. The static currentRequest
 * is the shared lock: it is set on dequeue and cleared only at the end of Co_Send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norvatia.Backend;
using UnityEngine;
using UnityEngine.UI;

namespace Norvatia.Backend
{
	public class BackendClient : MonoBehaviour
	{
		#region Nested Types

		public class Response
		{
			public WWW www;

			/// <summary>
			/// Stays -1 until the constructor reads the status; GetStatusCode returns negative
			/// values when no code can be read, which none of the three range properties below
			/// report as success, redirect or error.
			/// </summary>
			public int code = -1;

			public bool shouldRelocate = false;

			public Response(WWW www)
			{
				this.www = www;
				code = Util.GetStatusCode(www);
				
				// For a 301 the headers, error text and body size are written to the log for
				// inspection.
				if (code == 301)
				{
					foreach (KeyValuePair<string, string> entry in www.responseHeaders)
					{
						Debug.Log(entry.Key + " = " + entry.Value);
					}

					Debug.LogWarning(www.error);

					Debug.LogWarning("Size: " + www.size);
				}
			}

			public bool isSuccessCode
			{
				get
				{
					return code >= 200 && code < 300;
				}
			}

			public bool isRedirectCode
			{
				get
				{
					return code >= 300 && code < 400;
				}
			}

			public bool isErrorCode
			{
				get
				{
					return code >= 400;
				}
			}
		}

		public enum Stage
		{
			None,
			Development,
			Live
		}

		public class Request
		{
			public string customAddress = null;
			public string path = string.Empty;

			public bool abort = false;

			public WWWForm wwwForm;

			public Response response = null;

			public Action<Request> callbackDequeue;
			public Action<WWW> callbackWwwStart;
			public Action<Response> callbackResult;

			public Action<float> callbackUploadProgress;
			public Action<float> callbackDownloadProgress;

			public Request(string path, Action<Response> callback)
			{
				this.path = path;
				callbackResult = callback;
				wwwForm = new WWWForm();
				wwwForm.AddField("init", "yrs"); // Otherwise Unity is set to POST, but not to set the content type to multipart (which hopefully should take care of the correct encoding of the actual text content)
			}
			
			public Request SetDequeueCallback(Action<Request> callback)
			{
				callbackDequeue = callback;
				return this;
			}
			
			public Request SetWwwStartCallback(Action<WWW> callback)
			{
				callbackWwwStart = callback;
				return this;
			}
			
			public Request SetUploadProgressCallback(Action<float> callback)
			{
				callbackUploadProgress = callback;
				return this;
			}
			
			public Request SetDownloadProgressCallback(Action<float> callback)
			{
				callbackDownloadProgress = callback;
				return this;
			}

			public Request SetBaseAddress(string baseAddress)
			{
				customAddress = baseAddress;
				return this;
			}

			/// <summary>
			/// ContainsKey chooses between Add and indexer assignment, since Dictionary.Add throws
			/// on an existing key.
			/// </summary>
			public Request AddHeader(string key, string value)
			{
				if (!wwwForm.headers.ContainsKey(key))
				{
					wwwForm.headers.Add(key, value);
				}
				else
				{
					wwwForm.headers[key] = value;
				}
				return this;
			}
			
			public Request AddPostField(string key, string value)
			{
				wwwForm.AddField(key, value);
				return this;
			}

			public Request AddPostField(string key, byte[] value)
			{
				wwwForm.AddBinaryData(key, value);
				return this;
			}

			/// <summary>
			/// The path is appended with no separator, so a base address must end in "/" for a path
			/// like "scores" to form a proper URL.
			/// </summary>
			public string GetUrl(string baseAddress)
			{
				if (customAddress != null)
					return string.Format("{0}{1}", customAddress, path);
				else
					return string.Format("{0}{1}", baseAddress, path);
			}
		}

		#endregion

		#region Inspector Variables

		public bool addDeviceUniqueIdHeader = false;

		public string baseAddress = "http://localhost:80/";
		public string liveAddress = "http://localhost:80/";

		public Stage stage = Stage.Development;

		public string deviceUniqueIdKey = "X-Unity-DUI";

		#endregion

		#region Properties

		/// <summary>
		/// FIFO queue of waiting requests; it is created in Awake, so HasPendingRequests and
		/// AddRequest rely on Awake having run.
		/// </summary>
		public Queue<Request> callQueue { get; protected set; }

		/// <summary>
		/// Static so AbortCurrentRequest can reach it; while it is non-null, CheckResponses starts
		/// no new request.
		/// </summary>
		public static Request currentRequest { get; protected set; }

		public static BackendClient instance { get; protected set; }

		public bool HasPendingRequests
		{
			get
			{
				return 0 < callQueue.Count;
			}
		}

		#endregion

		#region Events

		private void Awake()
		{
			// A second BackendClient destroys its GameObject and leaves the first instance in
			// place.
			if (instance != null)
			{
				Destroy(gameObject);
				return;
			}

			callQueue = new Queue<Request>(0);
			instance = this;
		}

		private void Start()
		{
			// Polls once per second after a one-second delay, so at most one request starts per
			// second.
			InvokeRepeating("CheckResponses", 1, 1);
		}

		private void Update()
		{
			
		}


		#endregion

		#region Private Methods

		private void CheckResponses()
		{
			// If the queue is empty, bail out
			if (callQueue.Count == 0)
			{
				return;
			}

			Debug.Log(string.Format("Currently {0} calls in queue.", callQueue.Count));

			// With Stage.None the queue is left untouched, and requests wait until a stage is set.
			if (stage == Stage.None)
			{
				Debug.LogError("BackendClient: Stage is not set!");
				return;
			}

			// The previous request is still running; the next waits for a later check.
			if (currentRequest != null)
				return;

			// Dequeue request
			currentRequest = callQueue.Dequeue();

			// Call callback if it extist
			if (currentRequest.callbackDequeue != null)
				currentRequest.callbackDequeue(currentRequest);
			
			StartCoroutine(Co_Send(currentRequest));
		}
		#endregion

		#region Coroutines
		/// <summary>
		/// Sends a web request to the server.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private IEnumerator Co_Send(Request request)
		{
			// Live uses liveAddress and Development uses baseAddress; None never reaches here
			// because CheckResponses returns first.
			string url = request.GetUrl(stage == Stage.Live ? liveAddress : baseAddress);
			
			if (addDeviceUniqueIdHeader)
				request.AddHeader(deviceUniqueIdKey, SystemInfo.deviceUniqueIdentifier);

			Debug.Log(string.Format("Sending {0}", url));
			WWW www = new WWW(url, request.wwwForm);

			// Let listeners know the web request has been started, send progress details
			if (request.callbackWwwStart != null)
				request.callbackWwwStart(www);

			// Progress callbacks fire once per frame; abort is read only here, so it takes effect
			// at the next frame check.
			while (!www.isDone && !request.abort)
			{
				// Upload
				if (request.callbackUploadProgress != null)
				{
					request.callbackUploadProgress(www.uploadProgress);
				}

				// Download
				if (request.callbackDownloadProgress != null)
				{
					request.callbackDownloadProgress(www.progress);
				}

				yield return new WaitForEndOfFrame();
			}

			// Handle abortion
			if (request.abort)
			{
				Debug.LogWarning(string.Format("Aborted request {0} .", url));
				// Aborted requests reach callbackResult with a null response, so result handlers
				// must check for null.
				request.response = null;
			}
			else
			{
				// Finally parse the WWW object to make it easier to read the whole response
				if (www.text != null)
					Debug.Log(www.text);

				request.response = new Response(www);
			}

			// Any callbacks registred?
			if (request.callbackResult != null)
				request.callbackResult(request.response);

			// This runs after the result callback, so a request queued from within the callback
			// still waits for the next CheckResponses tick.
			currentRequest = null;

			Debug.Log("Done.");
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Aborts the current request.
		/// </summary>
		public static void AbortCurrentRequest()
		{
			if (currentRequest == null)
			{
				Debug.LogWarning("There is no current request that can be aborted!");
				return;
			}
			Debug.Log("Aborting current request ..");
			currentRequest.abort = true;
		}

		/// <summary>
		/// Adds a request to the call queue.
		/// </summary>
		/// <param name="request"></param>
		public static void AddRequest(Request request)
		{
			// Requests added before any instance has run Awake are logged and dropped, not queued.
			if (instance == null)
			{
				Debug.LogError("Instance of BackendClient not here yet!");
				return;
			}
			instance.callQueue.Enqueue(request);
		}

		#endregion
	}
}
