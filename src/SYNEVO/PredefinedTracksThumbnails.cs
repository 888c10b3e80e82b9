/*
 * Looks up a track's image and path sprites by the same index that PredefinedTracksSettings gives
 * its names. Validate checks these arrays for null entries and for a length equal to the name
 * list's.
 */
using UnityEngine;
using SYNEVO;
using Norvatia;

namespace SYNEVO {
	public class PredefinedTracksThumbnails : SingletonMonoBehaviour<PredefinedTracksThumbnails> {
		public Sprite[] Images;
		public Sprite[] Paths;
		
		public Sprite GetImageThumbnail(string trackId) {
			// Images and Paths must be kept in the same order as the Names array in the settings
			// component, or the wrong sprite is returned.
			int index = PredefinedTracksSettings.Instance.IndexOf(trackId);
			if (index<0) {
				return null;
			}

			return Images[index];
		}
		
		public Sprite GetPathThumbnail(string trackId) {
			int index = PredefinedTracksSettings.Instance.IndexOf(trackId);
			if (index<0) {
				return null;
			}

			return Paths[index];
		}
		
		[Happy.Utils.ExposeMethodInEditor(false)]
		public bool Validate() {
			int numErrors = 0;
			
			numErrors += PredefinedTracksSettings.CheckForNullEntry(Images, "Images");
			numErrors += PredefinedTracksSettings.CheckForNullEntry(Paths, "Paths");

			// Lengths are measured against the track names in PredefinedTracksSettings, whose
			// positions index both arrays.
			int targetLength = PredefinedTracksSettings.Instance.Names.Length;
								
			numErrors += PredefinedTracksSettings.CheckLength(targetLength, Images, "Images");
			numErrors += PredefinedTracksSettings.CheckLength(targetLength, Paths, "Paths");
			
			if (numErrors == 0) {
				Debug.Log("All OK");
			}
			
			return numErrors==0;
		}
	}
}
