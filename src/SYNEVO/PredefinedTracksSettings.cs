/*
 * Holds the predefined tracks as parallel inspector arrays of names, surfaces and asset names,
 * where one index means one track. Lookups strip the predefined prefix from a track id and find
 * the rest among the names; a miss gives -1 and, in the public getters, null. The editor-callable
 * Validate checks for null or blank entries and that every array is as long as Names.
 */
using UnityEngine;
using Norvatia;
using Happy.Utils;

namespace SYNEVO {
	public class PredefinedTracksSettings : SingletonMonoBehaviour<PredefinedTracksSettings> {
		public string[] Names;
		public SurfaceType[] Surfaces;
		public string[] Assets;
		
		public TrackData BuildTrackData(string trackId) {
			int index = IndexOf(trackId);
			if (index<0) {
				return null;
			}
			
			return new TrackData() {
				id = trackId,
				name = Names[index],
				type = Surfaces[index]
			};
		}
		
		public string GetAsset(string trackId) {
			int index = IndexOf(trackId);
			if (index<0) {
				return null;
			}
			
			return Assets[index];
		}
		
		public int IndexOf(string trackId) {
			// The id must start with PredefinedTrackPrefix, although the prefix text itself is not
			// compared. Only its length is cut off, and an id shorter than the prefix makes
			// Substring throw.
			string name = trackId.Substring(TrackController.PredefinedTrackPrefix.Length);
			int index = System.Array.IndexOf(Names, name);
			
			if (index<0) {
				// A miss is logged as an error and returns -1, which the getters turn into null.
				Debug.LogError("Did not find predefined track with id "+trackId+" (name "+name);
			}
			
			return index;
		}
		
		[ExposeMethodInEditor(false)]
		public bool Validate() {
			int numErrors = 0;
			
			numErrors += CheckForNullEntry(Names, "Names");
			numErrors += CheckForNullEntry(Surfaces, "Surfaces");
			numErrors += CheckForNullEntry(Assets, "Assets");
			
			// Names sets the expected length, so a surface or asset missing for a name is reported
			// as a length error.
			int targetLength = Names.Length;
			
			numErrors += CheckLength(targetLength, Surfaces, "Surfaces");
			numErrors += CheckLength(targetLength, Assets, "Assets");
			
			if (numErrors == 0) {
				Debug.Log("All OK");
			}
			
			return numErrors==0;
		}
		
		/// <summary>
		/// Returns the number of bad entries. Strings count as bad when null or whitespace only,
		/// and other types only when null.
		/// </summary>
		public static int CheckForNullEntry<T>(T[] array, string name) {
			int erros = 0;
			
			for (int i=0; i<array.Length; i++) {
				if (array[i] == null) {
					Debug.LogError(string.Format("Entry {0} of {1} is null", i, name));
					erros++;
				} else if (array[i].GetType() == typeof(string)) {
					string s = array[i] as string;
					if (s.Trim().Length==0) {
						Debug.LogError(string.Format("Entry {0} of {1} is empty", i, name));
						erros++;
					}
				}
			}
			
			return erros;
		}
		
		public static int CheckLength<T>(int length, T[] array, string name) {
			if (array.Length!=length) {
				Debug.LogError(string.Format("{0} has {1} entries, but there are {2} track names", name, array.Length, length));
				return 1;
			}
			
			return 0;
		}
	}
}
