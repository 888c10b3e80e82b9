using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Web
{
	/// <summary>
	/// An HTTP request that starts in the constructor and is answered on a worker thread: a GET, or a
	/// POST of the form url-encoded. Poll isDone, then read ErrorMsg (null on success), Content and
	/// Headers.
	/// </summary>
	public class HTTP
	{
		private RequestState m_State = new RequestState();
		private Dictionary<string, string> m_Form;
		private string m_Content;
		private Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		private volatile bool m_IsDone;

		public HTTP(string url) : this(url, null)
		{
		}

		public HTTP(string url, Dictionary<string, string> form)
		{
			this.m_Form = form;
			try
			{
				this.m_State.webRequest = WebRequest.Create(url);
			}
			catch (Exception e)
			{
				this.m_State.errorMessage = e.Message;
				this.m_IsDone = true;
				return;
			}
			ThreadPool.QueueUserWorkItem(this.Run);
		}

		public bool isDone { get { return this.m_IsDone; } }

		public string ErrorMsg { get { return this.m_State.errorMessage; } }

		public string Content { get { return this.m_Content; } }

		public Dictionary<string, string> Headers { get { return this.m_Headers; } }

		/// <summary>
		/// Sends a GET and waits for it; the headers of the response, empty when it failed.
		/// </summary>
		public static Dictionary<string, string> GetResponseHeaders(string url)
		{
			return Wait(new HTTP(url)).Headers;
		}

		/// <summary>
		/// Sends a GET and waits for it; the body of the response, null when it failed.
		/// </summary>
		public static string GetResponseContent(string url)
		{
			return Wait(new HTTP(url)).Content;
		}

		private static HTTP Wait(HTTP request)
		{
			while (!request.isDone)
			{
				Thread.Sleep(5);
			}
			return request;
		}

		private void Run(object unused)
		{
			try
			{
				WebRequest request = this.m_State.webRequest;
				if (this.m_Form != null)
				{
					byte[] body = Encoding.UTF8.GetBytes(Encode(this.m_Form));
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					using (Stream stream = request.GetRequestStream())
					{
						stream.Write(body, 0, body.Length);
					}
				}
				using (WebResponse response = request.GetResponse())
				{
					foreach (string key in response.Headers.AllKeys)
					{
						this.m_Headers[key] = response.Headers[key];
					}
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						this.m_Content = reader.ReadToEnd();
					}
				}
			}
			catch (Exception e)
			{
				this.m_State.errorMessage = e.Message;
			}
			this.m_IsDone = true;
		}

		private static string Encode(Dictionary<string, string> form)
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in form)
			{
				if (sb.Length > 0)
				{
					sb.Append('&');
				}
				sb.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
			}
			return sb.ToString();
		}
	}
}
