using System;

namespace SYNEVO
{
	/* The response for a upload request */
	public class UploadBackendResponse : JsonData<UploadBackendResponse>
	{
		/// <summary>
		/// Field names must match the JSON keys LitJson maps by name.
		/// </summary>
		public string Type;
		public string Error;
		public string cdnUrl;
	}
}
