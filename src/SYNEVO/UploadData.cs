/*
 * JSON-mapped upload result with a type, a CDN URL and a warning.
 */
using System;

namespace SYNEVO
{
	public class UploadData : JsonData<UploadData>
	{
		public string Type;
		public string cdnUrl;
		public string warning;
	}
}
