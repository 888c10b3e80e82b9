/*
 * Runs a manual test of the backend round trip from a UI. Start lists local resources as buttons;
 * picking one loads its track JSON and builds a challenge for it. The upload button chains track,
 * image and challenge uploads through callbacks, caching the returned URLs and ids in
 * RaceAnywhere. The check button runs the reverse chain: download the challenge, look up the
 * track's CDN link, download and save the track, fetch the image from the cached URL, then load
 * the race scene after three seconds. Sign-up must succeed first, because the backend calls need a
 * token.
 */
using System;
using System.Collections.Generic;
using Norvatia;
using Norvatia.Backend;
using Norvatia.Canvas;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
namespace SYNEVO
{
	public class BackendTestBehaviour : MonoBehaviour
	{
		public RectTransform contentRect;
		public Text overviewTxt;
		public ButtonBehaviour btnPrefab;
		
		private string selectedTrackFilename;
		private TrackData selectedTrackData;
		private ChallengeData lastChallengeData;

		// [BEGIN] DownloadChallengeTest ui ref
		public Image panelDetails;
		public Text trackDetailsTxt;
		public Text challengeDetailsTxt;
		
		public Text uploadLog;
		public Text challengeDownloadLog;
		
		public Button signupBtn;
		public Button checkChallenge;
		public Button uploadBtn;
		// [END] DownloadChallengeTest ui ref
		
		private string fbChallengeeId = "The Other J. Driver";

		private void Start()
		{
			// The index must be built before BuildUI reads it.
			ResourceManager.BuildIndex(Application.persistentDataPath);
			BuildUI(ResourceManager.Index);
		
			// [BEGIN] DownloadChallengeTest code
			uploadBtn.onClick.AddListener(Upload);
			signupBtn.onClick.AddListener(SignUp);
			checkChallenge.onClick.AddListener(DownloadChallenge);
		}
		
		
		private void BuildUI(List<ResourceManager.ResourceInfo> resourceInfoList)
		{
			overviewTxt.text = "Resources in total: " + resourceInfoList.Count;
			for(int i=0; i < resourceInfoList.Count; i++)
			{
				ResourceManager.ResourceInfo info = resourceInfoList[i];
				// PNG entries get no button. The position below still uses i, so each skipped
				// entry leaves an empty 30-unit slot.
				if(info.extension == ".png")
					continue;
				
				ButtonBehaviour btnBehaviour = Instantiate(btnPrefab) as ButtonBehaviour;
				btnBehaviour.SetLabel(info.filename + "(" + info.extension + ")");
				
				Button btn = btnBehaviour.GetButton();
				RectTransform btnRT = btn.transform as RectTransform;
				btn.transform.SetParent(contentRect, false);
				
				// Buttons step down 30 units each (60 * 0.5): index 0 at y 0, index 3 at y -90.
				btnRT.anchoredPosition = new Vector2(0, i*(-60)*0.5f );
				
				// info is declared inside the loop, so each lambda keeps its own entry rather than
				// the last one.
				btn.onClick.AddListener(
					() =>
				{
					SelectTrack(info.filename);
				});
			}
			// The height counts every entry, skipped ones included, at 30 units each.
			contentRect.sizeDelta = new Vector2(0, resourceInfoList.Count*60*0.5f);
		}
		

		private void SelectTrack(string filename)
		{
			selectedTrackFilename = filename;
			// Expects a JSON file named after the resource. A challenge is built right away, so
			// the challenge follows the selected track.
			selectedTrackData = JsonMapper.ToObject<TrackData>(ResourceManager.LoadTextfile(selectedTrackFilename + ".json"));
			trackDetailsTxt.text = string.Format("Track\nId {0}\nImageId {1}\nName {2}\nSurfaceType {3}", 
				selectedTrackData.id, selectedTrackData.imageId, selectedTrackData.name, selectedTrackData.type.ToString());

			CreateChallenge();
		}

		private void CreateChallenge()
		{
			if(selectedTrackData == null) return;
			// Three fixed entries of 10000 with a fixed car type and colour; the ids shown below
			// come from the factory.
			lastChallengeData = Factory.CreateChallenge(
				selectedTrackData, 
				new List<int>{ 10000, 10000, 10000 }, 
				CarType.Polo, 
				CarColor.Silver);
		
			challengeDetailsTxt.text = string.Format("Challenge\nId {0}\nTrackId {1}\nChallengerId {2}", 
				lastChallengeData.id, lastChallengeData.trackId, lastChallengeData.challengerId);
		}
		
		private void SignUp() {
			Backend.Signup ( OnSignedUp );
		}
		private void OnSignedUp( BackendClient.Response response )
		{
			// Runs for any outcome, including the null response of a rejected Signup, so an empty
			// token here means sign-up failed.
			uploadLog.text = "Signed up with token " + Backend.token;
		}

		private void Upload()
		{
			UploadTrack();
		}
		
		private void UploadTrack()
		{
			// Without a selected track nothing is sent. The image and challenge uploads only start
			// from this chain's callbacks, so they are skipped too.
			if(selectedTrackData == null) return;
			uploadLog.text += "\nUploading track " + selectedTrackData.id + " ...";
			Backend.UploadTrack(selectedTrackData.ToJson(),
				callback: TrackUploaded);
		}
		
		private void TrackUploaded ( BackendClient.Response response )
		{
			// The track's CDN URL goes to the cache. The image is then loaded by the track's
			// imageId with a .jpg name and sent as JPEG.
			RaceAnywhere.Instance.cache.lastTrackUrl = JsonData<UploadData>.FromJson( response.www.text ).cdnUrl;
			Backend.UploadImage(ResourceManager.LoadTexture(selectedTrackData.imageId + ".jpg"), ImageEncoding.JPG,
				callback: ImageUploaded);
		}
		
		private void ImageUploaded ( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't upload image: " + (response == null ? "no response" : response.www.error));
				return;
			}
			Debug.Log ( "Got the CDN URL for track: " + response.www.text );
			UploadData uploadData = JsonData<UploadData>.FromJson( response.www.text );
			// Both URL and imageId are cached, because the download chain later fetches the image
			// from this URL and saves it under this id.
			RaceAnywhere.Instance.cache.lastImageUrl = uploadData.cdnUrl;
			RaceAnywhere.Instance.cache.lastImageId = selectedTrackData.imageId;
			Debug.Log("Image uploaded");
			uploadLog.text += " done.";
			uploadLog.text += "\nURL: " + uploadData.cdnUrl;
			
			
			uploadLog.text += "\nUploading challenge " + lastChallengeData.id + " ...";

			
			// Starting the challenge upload only here keeps the three uploads strictly in order.
			Backend.UploadChallenge(
				lastChallengeData.ToJson(),
				callbackOnStart: null,
				callback: ChallengeUploaded);
		}

		
		private void ChallengeUploaded( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't upload image: " + (response == null ? "no response" : response.www.error));
				return;
			}
			Debug.Log ( "Challenge uploaded" + response.www.text );
			
			// The reply carries fbid, which DownloadChallenge later sends, and the internal
			// unityid. Storing it in RaceAnywhere is what lets the check button find it.
			ChallengeUploadedData cud = JsonMapper.ToObject<ChallengeUploadedData> ( response.www.text );
			
			Debug.Log ( " Got an Facebook-Challenge-Id: " + cud.fbid + " for challenge with internal id " + cud.unityid );
			
			RaceAnywhere.Instance.SetLastUploadedChallengeData(cud);
			
			Debug.Log("CHALLENGE-UPLOAD DONE!");
			uploadLog.text += " done.";

			uploadLog.text += "\nChallengeId for FB: " + cud.fbid + " .";
			uploadLog.text += "\nYou may download now.";
		}
		
		
		private void DownloadChallenge()
		{
		
			challengeDownloadLog.text = "Start downloading challenge ..";
		
			// Reads what ChallengeUploaded stored; without it the download chain never starts.
			ChallengeUploadedData cud = RaceAnywhere.Instance.GetLastUploadedChallengeData ();
			
			if ( cud == null )
			{
				challengeDownloadLog.text += "\nYou did not select a challenge to download yet!";
				Debug.LogError ( "No challenge to download selected!" );
			}
			else
			{
			
				Backend.DownloadChallenge (
													cud.fbid,
													fbChallengeeId,
													callbackOnStart:null,
													callback:OnChallengeDownloaded
													);
			}
			
		}
		
		private void OnChallengeDownloaded ( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't download challenge: " + (response == null ? "no response" : response.www.error));
				return;
			}
			Debug.Log ( "Challenge downloaded: " + response.www.text );
			
			
		
			// The downloaded challenge replaces the selected one in the cache, and its trackId
			// drives the CDN link lookup.
			RaceAnywhere.Instance.cache.selectedChallenge = JsonData<ChallengeData>.FromJson ( response.www.text );
			
			challengeDownloadLog.text += " done.";
			challengeDownloadLog.text += "\nBeginning downloading of track " + RaceAnywhere.Instance.cache.selectedChallenge.trackId + " ...";
			
			Backend.DownloadCdnLink (
										RaceAnywhere.Instance.cache.selectedChallenge.trackId,
										callbackOnStart:null,
										callback:OnTrackCdnLinkDownloaded
									);
			
		}
		
		private void OnTrackCdnLinkDownloaded ( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't download cdn link: " + (response == null ? "no response" : response.www.error));
				return;
			}
			Debug.Log ( "Got CDN link: " + response.www.text );
		
			// The track is fetched from the downloaded link, not from the url cached at the last
			// upload, which may be another track's.
			CdnLinkData cld = JsonData<CdnLinkData>.FromJson ( response.www.text );
			
			Backend.DownloadTrack (
									cld.cdnLink,
									callbackOnStart: null,
									callback: OnTrackDownloaded
									);
		}
		
		private void OnTrackDownloaded ( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't download track: " + (response == null ? "no response" : response.www.error));
				return;
			}
			
			
			
			Debug.Log("Got track");
			
			
			TrackData td = JsonData<TrackData>.FromJson ( response.www.text );
			
			// The track is re-serialised, saved under its own id and made the selected track for
			// the race scene.
			ResourceManager.SaveTextfile( td.id + ".json" , td.ToJson () );
			
			RaceAnywhere.Instance.SetSelectedTrackId ( td.id );
			
			Debug.Log("Saved track file.");
			
			
			Debug.Log ( "But using the formerly cached URL: " + RaceAnywhere.Instance.cache.lastImageUrl );
			// Both this URL and the name the image is saved under come from the cache written by
			// ImageUploaded, not from the downloaded track's data.
			Backend.DownloadImage (
				RaceAnywhere.Instance.cache.lastImageUrl,
				callbackOnStart:null,
				callback:OnImageDownloaded );
			
			
		}
	
		private void OnImageDownloaded ( BackendClient.Response response )
		{
			if(response == null || !string.IsNullOrEmpty(response.www.error))
			{
				Debug.LogError("Couldn't download image: " + (response == null ? "no response" : response.www.error));
				return;
			}
			Debug.Log("Got image");
			Texture2D tex = response.www.texture;
			// The save name uses the cached image id, matching the imageId of the last uploaded
			// track.
			ResourceManager.SaveTexture(
				RaceAnywhere.Instance.cache.lastImageId + ".jpg", tex, false);
		
			Debug.Log("Saved image.");
			
			Debug.Log("Proceeding to race in 3 secs ..");
			// Invoke finds LoadRace by its name, so renaming that method means updating this
			// string.
			Invoke ( "LoadRace", 3f );
			
		}
		
		private void LoadRace()
		{
			RaceAnywhere.Instance.LoadScene ( "RaceStatic", null );
		}
		
		// [END] DownloadChallengeTest code
		public void GotoMainMenu()
		{
			RaceAnywhere.Instance.LoadScene("MainMenu", null);
		}
	}
}
