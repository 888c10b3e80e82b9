/*
 * JSON-mapped record that pairs an id with a CDN link.
 */
namespace SYNEVO
{
	public class CdnLinkData : JsonData<CdnLinkData>
	{
		public string id;
		public string cdnLink;
	}
}
