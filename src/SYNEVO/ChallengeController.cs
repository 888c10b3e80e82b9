/*
 * Keeps the locally stored challenges, at most one per track, and talks to the backend and
 * Facebook to fetch and send them. Init scans the resource index and loads each ".challenge" file
 * into three views, a list, a map by track id and a map by challenge id, which Save, Delete and
 * AddChallengeToIndex keep in step. Network and status failures of uploads and downloads reach
 * callers as the message "Connection Error". CheckForChallenge looks for an incoming challenge
 * first in a Facebook app link, then in incoming app requests, and otherwise calls the default
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Norvatia;
using Happy.Facebook;
using Happy.Feedback_;

namespace SYNEVO {
	public class ChallengeController {
		const string LOG_TAG = "ChallengeCtr";
		
		List<ChallengeData> Challenges;
		/// <summary>
		/// Dictionary.Add in AddChallengeToIndex throws on a second entry for a key, so each track
		/// id and each challenge id can be indexed once.
		/// </summary>
		Dictionary<string, ChallengeData> ChallengeByTrackId;
		Dictionary<string, ChallengeData> ChallengeById;

		public ChallengeController() {}

		/// <summary>
		/// Creates the collections, so it must run before any other member; each call rebuilds the
		/// index from the stored files.
		/// </summary>
		public void Init() {
			Challenges = new List<ChallengeData>();
			ChallengeByTrackId = new Dictionary<string, ChallengeData>();
			ChallengeById = new Dictionary<string, ChallengeData>();
			
			BuildIndex();
		}

		public bool HasChallengeForTrack(string trackId) {
			return ChallengeByTrackId.ContainsKey(trackId);
		}

		/// <summary>
		/// Throws KeyNotFoundException when the track has no challenge; HasChallengeForTrack checks
		/// first.
		/// </summary>
		public ChallengeData GetChallengeForTrack(string trackId) {
			return ChallengeByTrackId[trackId];
		}

		void AddChallengeToIndex(ChallengeData challenge) {
			// A new challenge replaces any existing one for the same track, and the old file is
			// deleted as well, unless it is the file of this same challenge saved again.
			if (ChallengeByTrackId.ContainsKey(challenge.trackId)) {
				Feedback.Log(LOG_TAG, "Overwriting challenge for track {0}", challenge.trackId);
				// Same id: Save has just written the new file under this same name, so only the
				// index entries are dropped; deleting the file would remove the new copy.
				if (ChallengeByTrackId[challenge.trackId].id == challenge.id) {
					RemoveChallengeFromIndex(challenge);
				} else {
					// Different id: the older challenge loses its index entries and its file.
					Delete(ChallengeByTrackId[challenge.trackId]);
				}
			}
			
			Challenges.Add(challenge);
			ChallengeByTrackId.Add(challenge.trackId, challenge);
			ChallengeById.Add(challenge.id, challenge);
		}
		
		void RemoveChallengeFromIndex(ChallengeData challenge) {
			Challenges.RemoveAll(c => c.id == challenge.id);
			ChallengeById.Remove(challenge.id);
			ChallengeByTrackId.Remove(challenge.trackId);
		}

		/// <summary>
		/// A file's name without extension is the challenge id, matching FilenameForChallengeId.
		/// Unreadable files are skipped and kept. When two files hold challenges for track T, the
		/// one read first is indexed and the other is deleted once the loop ends.
		/// </summary>
		void BuildIndex() {
			Feedback.Log(LOG_TAG, "Building Index...");
			
			List<ResourceManager.ResourceInfo> invalidChallenges = new List<ResourceManager.ResourceInfo>();

			foreach (var challengeFile in ResourceManager.Index) {
				if (IsChallengeFile(challengeFile)) {
					string id = challengeFile.filename;
					ChallengeData challenge = Load(id);
					
					if (challenge == null) {
						continue;
					}
					
					if (ChallengeByTrackId.ContainsKey(challenge.trackId)) {
						Feedback.Warning(LOG_TAG, "Deleting duplicate challenge {0} for track {1} (already has challenge {2})", challenge.id, challenge.trackId, ChallengeByTrackId[challenge.trackId]);
						invalidChallenges.Add(challengeFile);
					}
					else {
						AddChallengeToIndex(challenge);
					}
				}
			}
			
			foreach (var invalidChallengeFile in invalidChallenges) {
				ResourceManager.DeleteFile(invalidChallengeFile.filename + invalidChallengeFile.extension);
			}
			
			Feedback.Log(LOG_TAG, "Indexed {0} challenges", Challenges.Count);
		}

		/// <summary>
		/// Reads every challenge file again and returns each challenge whose track already appeared
		/// earlier in index order; the first challenge for each track is not returned.
		/// </summary>
		List<ChallengeData> FindDuplicates() {
			List<ChallengeData> duplicates = new List<ChallengeData>();
			List<string> trackIds = new List<string>();
			
			foreach (var challengeFile in ResourceManager.Index) {
				if (IsChallengeFile(challengeFile)) {
					ChallengeData challenge = Load(challengeFile.filename);
					
					if (challenge == null) {
						continue;
					}
					
					if (trackIds.Contains(challenge.trackId)) {
						duplicates.Add(challenge);
						continue;
					}
					trackIds.Add(challenge.trackId);
				}
			}
			return duplicates;
		}

		public bool IsKnown(string challengeId) {
			return ChallengeById.ContainsKey(challengeId);
		}

		/// <summary>
		/// Any read or parse exception is logged and yields null.
		/// </summary>
		public ChallengeData Load(string challengeId) {
			try {
				string data = ResourceManager.LoadTextfile(FilenameForChallengeId(challengeId));
				return JsonData<ChallengeData>.FromJson(data);
			}
			catch (Exception e) {
				Feedback.Exception(LOG_TAG, e, "Failed to load Challenge {0} from file", challengeId);
				return null;
			}
		}
		
		/// <summary>
		/// The file is written before indexing; if indexing throws, the exception is logged and
		/// swallowed and the written file remains.
		/// </summary>
		public void Save(ChallengeData challenge) {
			try {
				ResourceManager.SaveTextfile(FilenameForChallengeId(challenge.id), challenge.ToJson());
				AddChallengeToIndex(challenge);
			}
			catch (Exception e) {
				Feedback.Exception(LOG_TAG, e, "Failed to save challenge {0}", challenge.id);
			}
		}

		/// <summary>
		/// Index entries go first, then the file; an exception from either is logged and not
		/// rethrown.
		/// </summary>
		public void Delete(ChallengeData challenge) {
			try {
				RemoveChallengeFromIndex(challenge);
				
				ResourceManager.DeleteFile(FilenameForChallengeId(challenge.id));
			}
			catch (Exception e) {
				Feedback.Exception(LOG_TAG, e, "Failed to delete challenge {0}", challenge.id);
			}
		}

		string FilenameForChallengeId(string challengeId) {
			return challengeId + ".challenge";
		}

		bool IsChallengeFile(ResourceManager.ResourceInfo file) {
			return file.extension == ".challenge";
		}

		/// <summary>
		/// startCb is passed straight to Backend. A null response, a WWW error, a non-success
		/// status or a body that does not parse are each logged and reported as "Connection Error".
		/// </summary>
		public void UploadChallenge(ChallengeData challenge, Action<UnityEngine.WWW> startCb, Action<ChallengeUploadedData> successCb, Action<string> errorCb) {
			Backend.UploadChallenge(challenge.ToJson(), startCb, response => {
				if (response == null || !string.IsNullOrEmpty(response.www.error)) {
					Feedback.Error(LOG_TAG, "UploadChallenge Failed: " + (response == null ? "null" : response.www.error));
					errorCb("Connection Error");
					return;
				}
				if (!response.isSuccessCode) {
					Feedback.Error(LOG_TAG, "UploadChallenge Failed with code {0}: {1}", response.code, response.www.text);
					errorCb("Connection Error");
					return;
				}
				ChallengeUploadedData challengeData = null;
				try {
					challengeData = LitJson.JsonMapper.ToObject<ChallengeUploadedData>(response.www.text);
				} catch (Exception e) {
					Feedback.Exception(LOG_TAG, e, "Couldn't parse upload response: {0}", response.www.text);
					errorCb("Connection Error");
					return;
				}
				
				successCb(challengeData);
			});
		}

		/// <summary>
		/// Requires a logged-in Facebook user, whose id goes to the backend with the challenge id.
		/// The login and parse failure messages differ from "Connection Error", so the accept
		/// screen treats them as errors rather than offering a retry.
		/// </summary>
		public void DownloadChallenge(ChallengePostData challengePostData, Action<WWW> startCb, Action<ChallengeData> successCb, Action<string> errorCb) {
			if (!RaceAnywhere.Instance.FB.IsLoggedIn) {
				errorCb("ERROR: User should already be logged in!");
				return;
			}
			
			string facebookId = RaceAnywhere.Instance.FB.CurrentUser.Id;
			Feedback.Log(LOG_TAG, "Downloading Challenge {0} for {1}", challengePostData, facebookId);

			Backend.DownloadChallenge(challengePostData.ChallengeFbId, facebookId, startCb, response => {
				if (response == null || !string.IsNullOrEmpty(response.www.error)) {
					Feedback.Error(LOG_TAG, "Couldn't download challenge: " + (response == null ? string.Empty : response.www.error));
					errorCb("Connection Error");
					return;
				}
				if (!response.isSuccessCode) {
					Feedback.Error(LOG_TAG, "DownloadChallenge Failed with code {0}: {1}", response.code, response.www.text);
					errorCb("Connection Error");
					return;
				}
				
				Feedback.Log(LOG_TAG, "Challenge downloaded: " + response.www.text);
				
				ChallengeData challenge = ParseChallengeJson(response.www.text);
				if (challenge == null) {
					errorCb("Could not parse challenge: " + response.www.text);
					return;
				}
				
				successCb(challenge);
			});
		}

		/// <summary>
		/// The app-request check runs only when the app-link check falls through to its default
		/// callback.
		/// </summary>
		public void CheckForChallenge(Action<ChallengePostData> challengeCb, Action defaultCb) {
			CheckForChallenge_AppLink(challengeCb, () => CheckForChallenge_FbAppRequest(challengeCb, defaultCb));
		}

		public void CheckForChallenge_AppLink(Action<ChallengePostData> challengeCb, Action defaultCb) {
			FacebookController fbCtr = RaceAnywhere.Instance.facebookController;
			
			fbCtr.CheckForAppLink(challenge => {
				challengeCb(challenge);
			}, defaultCb);
		}

		public void CheckForChallenge_FbAppRequest(Action<ChallengePostData> challengeCb, Action defaultCb) {
			FacebookService fb = RaceAnywhere.Instance.FB;
			fb.LoadIncomingAppRequests(
				requests => CheckAppRequests(requests, challengeCb, defaultCb), 
				error => {
					Feedback.Warning(LOG_TAG, "Failed to load AppRequests from Facebook: {0}", error);
					defaultCb();
				}
			);
		}

		/// <summary>
		/// The first request that decodes to a challenge wins and is stored as the active app
		/// request, so it can be removed once the challenge is taken. An empty list, or one where
		/// none decodes, ends in defaultCb.
		/// </summary>
		void CheckAppRequests(List<FacebookRequestData> requests, Action<ChallengePostData> challengeCb, Action defaultCb) {
			if (requests.Count == 0) {
				defaultCb();
				return;
			}
			
			foreach (FacebookRequestData request in requests) {
				ChallengePostData challenge = ParseChallengeRequest(request);
				
				if (challenge == null) {
					continue;
				}
				
				RaceAnywhere.Instance.SetActiveAppRequest(request);
				
				challengeCb(challenge);
				return;
			}
			
			defaultCb();
		}

		/// <summary>
		/// A request without data is deleted on Facebook and skipped; one whose data fails to
		/// decode is logged and skipped but kept.
		/// </summary>
		ChallengePostData ParseChallengeRequest(FacebookRequestData request) {
			if (request == null) {
				return null;
			}
			if (request.Data == null) {
				Feedback.Log(LOG_TAG, "Deleting invite request " + request.Id);
				RaceAnywhere.Instance.FB.DeleteAppRequest(request);
				return null;
			}

			try {
				return ChallengePostData.Decode(request.Data);
			}
			catch (Exception e) {
				Feedback.Exception(LOG_TAG, e, "Failed to parse Challenge AppRequest");
				return null;
			}
		}

		/// <summary>
		/// Null input and parse exceptions both yield null.
		/// </summary>
		ChallengeData ParseChallengeJson(string json) {
			if (json == null) {
				return null;
			}

			try {
				return JsonData<ChallengeData>.FromJson(json);
			}
			catch (Exception e) {
				Feedback.Exception(LOG_TAG, e, "Failed to parse Challenge");
				return null;
			}
		}
	}
}
