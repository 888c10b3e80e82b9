/*
 * Describes one track-selection button. A TrackBuilder button reports a fixed id, a localized
 * title and no surface. Any other button takes these values from trackData, which must then be
 * set.
 */
using Happy.Localization;
using UnityEngine;

namespace SYNEVO
{
	public class TrackButtonData
	{
		public TrackButtonType btnType;
		public TrackData trackData;
        public Sprite preDefinedThumbImage;
        public Sprite preDefinedThumbPath;
        public string preDefinedTrackAsset;

        public string TrackId
		{
			get
			{
				return btnType == TrackButtonType.TrackBuilder ? "TrackBuilder" : trackData.id;
			}
		}
		public string TrackName
		{
			get
			{
				return btnType == TrackButtonType.TrackBuilder ? LocalizationService.Instance.GetLocalizedText("ui_trackbuilder_title") : trackData.name;
			}
		}
		public SurfaceType SurfaceType
		{
			get
			{
				return btnType == TrackButtonType.TrackBuilder ? SurfaceType.None : trackData.type;
			}
		}
	}
}
