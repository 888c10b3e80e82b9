/*
 * Keeps the in-memory list of race tracks in step with their files in the resource folder. Init
 * finds the PredefinedTracksSettings object and builds the list: predefined tracks first, built
 * from settings under the t_Predefined_ prefix, then each .json resource that loads and passes the
 * completeness check, with incomplete ones deleted from disk. A custom track owns up to four files
 * named from its ids: the JSON definition, a background JPG, a thumbnail JPG and a path PNG.
 * Downloads and uploads go through Backend with start, success and error callbacks, and the
 * track-data paths finish with SaveTrack, which writes the JSON and updates the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Happy;
using Happy.Utils;
using Happy.Feedback_;
using Norvatia;
using Happy.Localization;
using Norvatia.Backend;
using ResourceManager = Norvatia.ResourceManager;
using System.Linq;

namespace SYNEVO
{
	public class TrackController
	{
		private const string LOG_TAG = "TrackCtr";

		/// <summary>
		/// Ids starting with this prefix are predefined: they are built from settings, never read
		/// from or deleted on disk, and always count as complete.
		/// </summary>
		public static readonly string PredefinedTrackPrefix = "t_Predefined_";

		/// <summary>
		/// Tracks of all types (custom and predefined)
		/// </summary>
		public List<TrackData> tracks;

		/// <summary>
		/// Found in the scene by Init and used to build every predefined track.
		/// </summary>
		PredefinedTracksSettings predefinedTracksSettings;

		#region Loading
		public TrackController ()
		{
		}

		/// <summary>
		/// For example trackName "Forest" gives "t_Predefined_Forest", the same form LoadTrackList
		/// builds.
		/// </summary>
		public string GetIdForPredefinedTrack(string trackName)
		{
			return string.Format("{0}{1}", PredefinedTrackPrefix, trackName);
		}

		public void Init ()
		{
			// Must run before any method that reads tracks, since the list is only created in
			// LoadTrackList; calling it again rebuilds the list from scratch.
			predefinedTracksSettings = UnityEngine.Object.FindObjectOfType<PredefinedTracksSettings> ();              
			
			LoadTrackList();
		}

		public bool IsPredefined(string trackId)
		{
			// Plain prefix test, so a null id throws here.
			return trackId.StartsWith(PredefinedTrackPrefix);
		}

		private void LoadTrackList()
		{
			// Replaces the list, so earlier in-memory entries are dropped.
			tracks = new List<TrackData>();

            // Without the settings object this early return also skips loading custom tracks,
            // leaving the list empty.
            if (predefinedTracksSettings == null) 
			{
                return;
            }

			// Each configured name gets the prefix before its TrackData is built, so the ids match
			// GetIdForPredefinedTrack.
			foreach(var name in predefinedTracksSettings.Names)
			{
				var fullName = PredefinedTrackPrefix + name;
				tracks.Add(predefinedTracksSettings.BuildTrackData(fullName));
			}

			var trackInfos = new List<ResourceManager.ResourceInfo>();

			foreach (ResourceManager.ResourceInfo entry in ResourceManager.Index) 
			{
				// The extension test is exact, so only entries whose extension is ".json" in lower
				// case are taken as track definitions.
				if (entry.extension == ".json") 
				{
					trackInfos.Add(entry);
				}
			}

			// Oldest first, so custom tracks are appended in order of last modification after the
			// predefined ones.
			trackInfos.Sort(SortByTimeAscending);

			//Load all track information from the json files in the directory:
			foreach (var info in trackInfos) 
			{
				// The file name is used as the id; LoadTrack and IsTrackComplete append ".json" to
				// it.
				var id = info.filename;

				var track = LoadTrack(id);
				if(track == null)
				{
					continue;
				}

				// The track is not yet in the list here, so IsTrackComplete loads and parses the
				// JSON a second time; an incomplete track has its JSON and any image files it
				// names deleted from disk.
				if (!IsTrackComplete(id))
				{
					DeleteTrack(id);
					continue;
				}

				tracks.Add (track);
			}
        }

		/// <summary>
		/// Comparison for List.Sort: negative when first was modified earlier, giving ascending
		/// modification time.
		/// </summary>
		public int SortByTimeAscending(ResourceManager.ResourceInfo first, ResourceManager.ResourceInfo second)
		{
			return first.lastModified.CompareTo(second.lastModified);
		}

		/// <summary>
		/// For custom tracks this returns null instead of throwing when loading or parsing fails,
		/// when the JSON has no id, or when it names files outside the resource folder; each case
		/// is logged except the missing id.
		/// </summary>
		public TrackData LoadTrack (string trackId)
		{
			if(IsPredefined(trackId))
			{				
				return predefinedTracksSettings.BuildTrackData(trackId);
			}

			try 
			{
                var trackJson = ResourceManager.LoadTextfile(trackId + ".json");

                var loadedTrack = JsonData<TrackData>.FromJson(trackJson);
                
                // The id is checked from the JSON content, not from the file name it was loaded
                // under.
                if (string.IsNullOrEmpty(loadedTrack.id))
                {
                    return null;
                }

                if (!HasLocalFileNames(loadedTrack))
                {
                    Feedback.Error(LOG_TAG, "Track {0} refers to files outside the resource folder", trackId);
                    return null;
                }

                return loadedTrack;
			} 
			catch (Exception e)
			{
				Feedback.Error("TrackController", "Failed to parse track " + trackId);
				Feedback.Error("TrackController", e.StackTrace.ToString());
				
				Debug.LogException(e);
				return null;
			}
		}
		#endregion

		#region Saving
		/// <summary>
		/// Writes the JSON under the track's own id, overwriting any existing file, then makes the
		/// list hold exactly this instance for that id.
		/// </summary>
		public void SaveTrack (TrackData trackData)
        {
            string json = trackData.ToJson();

            string filename = trackData.id + ".json";
            ResourceManager.SaveTextfile(filename, json);

			// Duplicates are logged and a different instance with the same id is replaced with a
			// warning; every match is removed and the track appended, so saving moves it to the
			// end of the list.
			var matching = tracks.FindAll (t => t.id == trackData.id);
			if (matching.Count > 0) 
			{
				if(matching.Count > 1)
				{
					Feedback.Error(LOG_TAG,"Found more than 1 instance of track {0} already in index!", trackData.id);
				}
				if(!object.ReferenceEquals(trackData, matching[0]))
				{
					Feedback.Warning(LOG_TAG,"Replacing indexed instance of track {0}", trackData.id);
				}
				tracks.RemoveAll(t => t.id == trackData.id);
			}

			tracks.Add(trackData);
        }
		#endregion

        /// <summary>
        /// Reads the definition from disk rather than the list so it can find the image ids; if
        /// that load returns null nothing is deleted and the list is left as is.
        /// </summary>
        public void DeleteTrack(string trackId)
        {
			if(IsPredefined(trackId))
			{
				Debug.LogError("Cannot delete predefined tracks");
				return;
			}

			TrackData track = LoadTrack(trackId);
			if (track == null)
			{
				return;
			}

            // Each image is removed only if present, so partly created tracks can still be
            // deleted; the JSON is removed last.
            if (ResourceManager.FileExists(track.imageId + ".jpg"))
            {
                Debug.Log("Deleting track image " + track.imageId + ".jpg");
                ResourceManager.DeleteFile(track.imageId + ".jpg");
            }

            if (ResourceManager.FileExists(track.thumbImageId + ".jpg"))
            {
                Debug.Log("Deleting track thumbnail background " + track.thumbImageId + ".jpg");
                ResourceManager.DeleteFile(track.thumbImageId + ".jpg");
            }

            if (ResourceManager.FileExists(track.thumbPathId + ".png"))
            {
                Debug.Log("Deleting track thumbnail foreground " + track.thumbPathId + ".png");
                ResourceManager.DeleteFile(track.thumbPathId + ".png");
            }
			
			Debug.Log("Deleting track definition " + track.id + ".json");
			ResourceManager.DeleteFile(track.id + ".json");

			// Also strips any null entries from the list.
			tracks.RemoveAll( t => t == null || t.id == trackId);
        }

		/// <summary>
		/// A custom track is complete only when its JSON exists, it loads, it has a non-empty name
		/// and its background JPG, thumbnail JPG and path PNG all exist; the first failing check is
		/// logged and returns false.
		/// </summary>
		public bool IsTrackComplete(string trackId)
		{
			if(IsPredefined(trackId))
			{
				return true;
			}

			if(!ResourceManager.FileExists(trackId + ".json"))
            {
				Feedback.Log(LOG_TAG, "Track {0} is incomplete because JSON does not exist", trackId);
                return false;
            }

			// The in-memory copy is preferred so a listed track is not parsed again; during
			// LoadTrackList it is not there yet and is loaded from disk.
			TrackData loadedTrack = tracks.Find (t => t.id == trackId);
            if (loadedTrack == null)
            {
                loadedTrack = LoadTrack(trackId);
            }

			if (loadedTrack == null)
			{
				return false;
			}

			if (string.IsNullOrEmpty(loadedTrack.name))
			{
				Feedback.Log(LOG_TAG, "Track {0} has no track name! Track JSON: {1}", trackId, ResourceManager.LoadTextfile(trackId+".json"));
				return false;
			}

			if (!ResourceManager.FileExists(loadedTrack.imageId + ".jpg"))
            {
				Feedback.Log(LOG_TAG, "Track {0} image does not exist: {1}", trackId, loadedTrack.imageId+".jpg");
                return false;
            }

			if (!ResourceManager.FileExists(loadedTrack.thumbImageId + ".jpg"))
			{
				Feedback.Log(LOG_TAG, "Track {0} image thumbnail does not exist: {1}", trackId, loadedTrack.thumbImageId+".jpg");
				return false;
			}

			if (!ResourceManager.FileExists(loadedTrack.thumbPathId + ".png"))
			{
				Feedback.Log(LOG_TAG, "Track {0} path thumbnail does not exist: {1}", trackId, loadedTrack.thumbPathId+".png");
				return false;
			}

            return true;
		}

		#region Resource manager wrappers
		
		/// <summary>
		/// A missing file reports through errorCb at once, before returning; otherwise successCb
		/// runs later from the asynchronous load.
		/// </summary>
		public void LoadImageThumbnail(TrackData trackData, Action<Texture2D> successCb, Action<string> errorCb)
		{
			var filename = trackData.thumbImageId+".jpg";
			if(!ResourceManager.FileExists(filename))
			{
				errorCb("Error loading Thumbnail for track " + trackData.id + ": File not found: "+filename);
				return;
			}

			ResourceManager.LoadTextureAsync(filename, 
				tex => 
			{
				// When power-of-two textures are required the loaded image is rescaled before
				// being handed on; LoadTrackImage does no such rescaling.
				if (RaceAnywhere.Instance.RequirePowerOfTwoTextures)
				{
					successCb (tex.ScaleToClosestPowerOfTwo ());
				}
				else
				{
					successCb (tex);
				}
			});
        }

		public void LoadPathThumbnail(TrackData trackData, Action<Texture2D> successCb, Action<string> errorCb)
		{			
			var filename = trackData.thumbPathId+".png";
			if(!ResourceManager.FileExists(filename))
			{
				errorCb("Error loading Thumbnail for track " + trackData.id + ": File not found: "+filename);
				return;
			}

			ResourceManager.LoadTextureAsync(filename, 
				(tex) => 
			{
				if (RaceAnywhere.Instance.RequirePowerOfTwoTextures)
				{
					successCb (tex.ScaleToClosestPowerOfTwo ());
				}
				else
				{
					successCb (tex);
				}
			});
		}
		
		/// <summary>
		/// Writes the given bytes as they are under the thumbnail's name; the Texture2D overloads
		/// below hand the texture to ResourceManager.SaveTexture instead.
		/// </summary>
		public void SaveImageThumbnail(TrackData trackData, byte[] data)
		{
			var filename = trackData.thumbImageId+".jpg";			
			ResourceManager.SaveBytes(filename, data);
		}

		public void SavePathThumbnail(TrackData trackData, byte[] data)
		{
			var filename = trackData.thumbPathId+".png";			
			ResourceManager.SaveBytes(filename, data);
		}

		public void SaveImageThumbnail(TrackData trackData, Texture2D texture)
		{
			var filename = trackData.thumbImageId+".jpg";
			ResourceManager.SaveTexture(filename, texture, true);
		}

		public void SavePathThumbnail(TrackData trackData, Texture2D texture)
		{
			var filename = trackData.thumbPathId+".png";	
			ResourceManager.SaveTexture(filename, texture, false);
		}

		public void LoadTrackImage(TrackData trackData, Action<Texture2D> successCb, Action<string> errorCb)
		{
			var filename = trackData.imageId+".jpg";
			if(!ResourceManager.FileExists(filename))
			{
				errorCb("Error loading Background for track " + trackData.id + ": File not found: "+filename);
				return;
			}

			ResourceManager.LoadTextureAsync(filename, 
				successCb);
		}
		
		public void SaveTrackImage(TrackData trackData, byte[] data)
		{
			var filename = trackData.imageId+".jpg";			
			ResourceManager.SaveBytes(filename, data);
		}

		public void SaveTrackImage(TrackData trackData, Texture2D texture)
		{
			var filename = trackData.imageId+".jpg";
			ResourceManager.SaveTexture(filename, texture, true);
		}
		#endregion

		/// <summary>
		/// Builds the next free name for a surface: the localized surface label plus one more than
		/// the highest number found after that label among all track names. For example with label
		/// "Snow" and tracks "Snow 3" and "Snow 12", the suffixes " 3" and " 12" parse as 3 and 12,
		/// so the result is "Snow 13"; with no matches it is "Snow 1".
		/// </summary>
		public string GenerateAutomaticTrackName(SurfaceType surface)
		{
			string surfaceName = string.Empty;
			int latestNumber = 0;
			switch(surface)
			{
				case SurfaceType.Tarmac:
					surfaceName = LocalizationService.Instance.GetLocalizedText("ui_tarmac_btn");
					break;
				case SurfaceType.Mud:
					surfaceName = LocalizationService.Instance.GetLocalizedText("ui_mud_btn");
					break;
				case SurfaceType.Gravel:
					surfaceName = LocalizationService.Instance.GetLocalizedText("ui_gravel_btn");
					break;
				case SurfaceType.Snow:
					surfaceName = LocalizationService.Instance.GetLocalizedText("ui_snow_btn");
					break;
				default:
					// Any other surface value throws instead of producing a name.
					throw new System.ArgumentOutOfRangeException("Surface Type " + surface + " not supported");
			}
			
			for (int i = 0; i < tracks.Count; i++) 
			{
				string trackName;
				if(SelectTrackname(tracks[i], surfaceName, out trackName))
				{
					int number = 0;
					// Suffixes that don't parse as integers, as in "Snowy track", are skipped, and
					// numbers of 1000 or more are ignored so they can't push the counter up.
					if(int.TryParse(trackName.Substring(surfaceName.Length), out number) && number < 1000)
					{
						latestNumber = Mathf.Max(number, latestNumber);
					}
				}
			}
			
			return string.Format("{0} {1}", surfaceName, latestNumber+1);
		}

		/// <summary>
		/// Matches on the stored name first, then on its localized text, and returns whichever
		/// matched so the number is read from the same string.
		/// </summary>
		private bool SelectTrackname(TrackData data, string surfaceName, out string result)
		{
			if(data.name.StartsWith(surfaceName))
			{
				result = data.name;
				return true;
			}
			if(LocalizationService.Instance.GetLocalizedText(data.name).StartsWith(surfaceName))
			{
				result = LocalizationService.Instance.GetLocalizedText(data.name);
				return true;
			}
			result = string.Empty;
			return false;
		}


		/// <summary>
		/// Fetches a track definition and, when it parses and names only local files, stamps it
		/// with the source URL, marks it uploaded and saves it before calling successCb; its images
		/// are not fetched here.
		/// </summary>
		public void DownloadTrackData(string trackUrl, Action<WWW> startCb, Action<TrackData> successCb, Action<string> errorCb)
		{
			Backend.DownloadTrack(trackUrl,
			                  startCb,
			                  (response) => 
			      	{
				        	// A missing response and a transport error both reach the caller as
				        	// "Connection Error"; the real error is only logged.
				        	if(response == null || !string.IsNullOrEmpty(response.www.error))
				        	{
								Feedback.Error(LOG_TAG,"Couldn't download track: "+ ((response == null) ? string.Empty : response.www.error));
						    	errorCb ("Connection Error");
				       		    return;
			        		}

				        	Debug.Log ("Track downloaded: " + response.www.text);
							TrackData track = null;

							try
							{
					            // A parse exception is logged and leaves track null, which the
					            // check below turns into an errorCb call.
					            track = JsonData<TrackData>.FromJson(response.www.text);
					        }
					        catch (System.Exception e)
					        {
					          	Debug.LogError(e);
			           		}

				        	if (track == null || string.IsNullOrEmpty(track.id) || !HasLocalFileNames(track))
				        	{
				          		errorCb ("Could not parse track data: " + response.www.text);
				          		return;
			        		}

							track.url = trackUrl;
							track.isUploaded = true;

				            SaveTrack(track);

				            successCb(track);
			        	});
		}

		/// <summary>
		/// Every file-name field must pass, since each is combined with an extension and used as a
		/// name in the resource folder.
		/// </summary>
		private static bool HasLocalFileNames(TrackData track)
		{
			return IsFileNameOnly(track.id)
				&& IsFileNameOnly(track.imageId)
				&& IsFileNameOnly(track.thumbImageId)
				&& IsFileNameOnly(track.thumbPathId);
		}

		private static bool IsFileNameOnly(string name)
		{
			// Empty or null ids are accepted here; this check only rejects names that could reach
			// outside the folder.
			if (string.IsNullOrEmpty(name))
			{
				return true;
			}
			// Rejects "..", either slash and any character the platform forbids in file names, so
			// "../x" and "a\b" fail while "track_1" passes.
			return name != ".."
				&& name.IndexOf('/') < 0
				&& name.IndexOf('\\') < 0
				&& name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
		}

		/// <summary>
		/// Shared download step for the three image kinds: on success it passes both the decoded
		/// texture and the raw bytes, so callers can save the original file without re-encoding.
		/// </summary>
		private void DownloadImage(string url, 
		                           string description,
		                           Action<WWW> startCb, 
		                           Action<Texture2D, byte[]> successCb, 
		                           Action<string> errorCb)
		{
			Backend.DownloadImage(url,
				                  startCb,
				                  (response) => 
			      	{
				        	if(response == null || !string.IsNullOrEmpty(response.www.error))
				        	{
								Feedback.Error(LOG_TAG,"Couldn't download {0} image: {1}", description, ((response == null) ? string.Empty : response.www.error));
						    	errorCb ("Connection Error");
				       		    return;
			        		}

				        	Debug.Log (description + " image downloaded");

							var texture = response.www.texture;
							// A null texture or one exactly 8 pixels wide is rejected through
							// errorCb with the response text.
							if (texture == null || texture.width == 8)
							{
								errorCb ("Downloaded thumbnail data is not an image: " + response.www.text);
								return;
							}

							successCb(texture, response.www.bytes);
			        	});
		}

		public void DownloadImageThumbnail(TrackData track, 
		                                   Action<WWW> startCb, 
		                                   Action<Texture2D> successCb, 
		                                   Action<string> errorCb)
		{
			DownloadImage(track.thumbImageUrl, 
				          "Thumbnail", 
				          startCb,
				          (texture, bytes) => {
								// The raw downloaded bytes are written to disk before successCb
								// runs, so the file exists once the caller is notified.
								SaveImageThumbnail(track, bytes);

								successCb (texture);
						}, 
			              errorCb);
		}

		public void DownloadPathThumbnail(TrackData track, 
		                                   Action<WWW> startCb, 
		                                   Action<Texture2D> successCb, 
		                                   Action<string> errorCb)
		{
			DownloadImage(track.thumbPathUrl, 
				          "Thumbnail", 
				          startCb,
				          (texture, bytes) => {
					SavePathThumbnail(track, bytes);
					
					successCb (texture);
				}, 
				          errorCb);
		}

		public void DownloadTrackImage(TrackData track, 
		                               Action<WWW> startCb, 
		                               Action<Texture2D> successCb, 
		                               Action<string> errorCb)
		{
			DownloadImage(track.imageUrl, 
				          "Track Image", 
				          startCb,
				          (texture, bytes) => {
								SaveTrackImage(track, bytes);
								successCb(texture);
						}, 
			              errorCb);

		}

		/// <summary>
		/// Reads the local background image, uploads it as JPG and stores the returned CDN URL in
		/// track.imageUrl; the track is not saved here, so the URL reaches disk only through a
		/// later SaveTrack.
		/// </summary>
		public void UploadTrackImage(TrackData track,
		                             Action<WWW> startCb,
		                             Action successCb,
		                             Action<string> errorCb)
		{
			// If the local file is missing, errorCb is called from LoadTrackImage and nothing is
			// uploaded.
			LoadTrackImage (track, 
			(texture) => {
					
				Backend.UploadImage(texture,
			                 ImageEncoding.JPG,
			                 startCb,
			                 CreateUploadResponseHandler("Track Background", 
					                                     (response) => 
								                                 {
									                             track.imageUrl = response.cdnUrl;
									                             successCb ();
																},
				                                 		errorCb));
			}, 
			             errorCb);
		}

		/// <summary>
		/// Same flow as UploadTrackImage for the image thumbnail, which LoadImageThumbnail may have
		/// rescaled to a power of two before upload.
		/// </summary>
		public void UploadImageThumbnail(TrackData track,
		                                 Action<WWW> startCb,
		                                 Action successCb,
		                                 Action<string> errorCb)
		{
			LoadImageThumbnail (track, 
			                    (texture) => {

					Backend.UploadImage(texture,
			                            ImageEncoding.JPG,
			                 			startCb,
			                 				CreateUploadResponseHandler("Track Thumbnail", 
					                                     		(response) => 
								                                 {
									                              track.thumbImageUrl = response.cdnUrl;
									                              successCb ();
																}, errorCb));
							}, 
			                    errorCb);
		}


		/// <summary>
		/// Uploads the path thumbnail as PNG and stores the URL in thumbPathUrl; like the other
		/// image uploads it leaves saving the track to the caller.
		/// </summary>
		public void UploadPathThumbnail(TrackData track,
		                                Action<WWW> startCb,
		                                Action successCb,
		                                Action<string> errorCb)
		{
			LoadPathThumbnail (track, 
			                    (texture) => {
					
					Backend.UploadImage(texture,
			                            ImageEncoding.PNG,
			                 			startCb,
			                 				CreateUploadResponseHandler("Track Thumbnail", 
					                                     		(response) => 
								                                 {
									                              track.thumbPathUrl = response.cdnUrl;
									                              successCb ();
																}, errorCb));
							}, 
			                    errorCb);
		}

		public void UploadTrackData(TrackData track,
		                            Action<WWW> startCb,
		                            Action successCb,
		                            Action<string> errorCb)
		{
			// The JSON is taken when this call starts, so image URLs from the image uploads are
			// only included if those finished first.
			Backend.UploadTrack (track.ToJson(),
			                     	startCb,
									CreateUploadResponseHandler("Track Data",
		                                 (response) => 
						                                 {
															// On success the track records its CDN URL and
															// uploaded flag and is saved, writing them to the
															// local JSON and refreshing the list entry.
															track.url = response.cdnUrl;
															track.isUploaded = true;
														
															SaveTrack(track);
														
					                        				successCb ();
									 						},
								  		errorCb));
		}


		/// <summary>
		/// Turns a raw backend response into one outcome: transport failures and unparsable bodies
		/// give "Connection Error", a body of Type "Error" passes its Error text, a missing CDN URL
		/// gives its own message, and only a response with a CDN URL reaches successCb.
		/// </summary>
		private Action<BackendClient.Response> CreateUploadResponseHandler(string description, Action<UploadBackendResponse> successCb, Action<string> errorCb)
		{
			return (response) => 
			      	{
			        	if(response == null || !string.IsNullOrEmpty(response.www.error))
			        	{
							UnityEngine.Debug.LogError(string.Format("Failed to upload {0}: {1}", description, ((response == null) ? string.Empty : response.www.error)));
					    	errorCb ("Connection Error");
			       		    return;
		        		}
						
			        	UploadBackendResponse result = null;
						try 
						{
							result = JsonData<UploadBackendResponse>.FromJson(response.www.text);
						}
						catch (Exception e)
						{
							Feedback.Exception(LOG_TAG,e,"Error parsing upload response: " + response.www.text);
							errorCb("Connection Error");
							return;
						}

						if(result.Type == "Error")
						{
							errorCb(result.Error);
							return;
						}
						if(string.IsNullOrEmpty(result.cdnUrl))
						{
							errorCb("CDN URL is NULL or empty!");
							return;
						}
						successCb(result);

					};
		}
	}
}
