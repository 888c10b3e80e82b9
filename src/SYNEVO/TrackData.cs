/*
 * JSON-mapped track description: ids and URLs for images, surface type, seed, point list, upload
 * state, and flags that turn off boost areas and drift points. The constructor empties the ids,
 * name and points, while url, the image URLs and the two flags keep their field defaults of null
 * and false.
 */
using UnityEngine;

namespace SYNEVO
{
	public class TrackData : JsonData<TrackData>
	{
		public string id;
		public string name;
		public string url;

		public string thumbImageId;
		public string thumbImageUrl;
		public string thumbPathId;
		public string thumbPathUrl;
		public string imageId;
		public string imageUrl;

		public SurfaceType type;
		public int seed;
        public Vector2[] points;
        public bool isUploaded;

        public bool dontUseBoostAreas;
        public bool dontUseDriftPoints;


        public TrackData()
        {
			id = string.Empty;
			name = string.Empty;
			thumbImageId = string.Empty;
			thumbPathId = string.Empty;
			imageId = string.Empty;
			type = SurfaceType.None;
			seed = 0;
			points = new Vector2[0];
			isUploaded = false;
		}
    }
}
