/*
 * Keeps a set of unlocked identifiers, loaded as JSON from unlocks.json in the persistent data
 * path when the object is constructed. Identifiers are compared and stored in lower case. Unlock
 * and Lock change only the in-memory list and raise an event; ToJsonString writes the list back
 * out in the same shape the loader reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class Unlocks : IJsonSerializable<UnlockData> {
		private const string PROPERTYNAME = "Unlocks";
		private UnlockData data;
		public Action<string> OnUnlock;
		public Action<string> OnLock;

		public Unlocks() {
			// File.ReadAllText throws if the file is absent, so construction fails on a first run
			// without it.
			data = FromJsonString(File.ReadAllText(Application.persistentDataPath + "/unlocks.json"));		
		}
	
		public string[] AllUnlocks {
		get {
			// Returns a copy, so changing the array does not change the stored unlocks.
			return data.unlockIdentifiers.ToArray();
		}		
	}
	
	public bool IsUnlocked(string id) {
		// The id is lower-cased before the lookup, so "Track1" and "track1" count as one
		// identifier.
		return data.unlockIdentifiers.Contains(id.ToLower());
	}

	public void Unlock(string id) {
		
		if (IsUnlocked(id)) {
			Debug.LogWarning(string.Format("The identifier {0} is already unlocked!", id));
			return;
		}	
		
		// Stored in lower case, but the listener below receives the id as the caller passed it.
		data.unlockIdentifiers.Add(id.ToLower());	
		if (OnUnlock != null) OnUnlock(id);

	}

	public void Lock(string id) {
		if (!IsUnlocked(id)) {
			Debug.LogWarning(string.Format("The identifier {0} is not unlocked!", id));
			return;
		}
		// Lock ignores ids that are not unlocked, so OnLock only fires on a real removal.
		data.unlockIdentifiers.Remove(id.ToLower());
		if (OnLock != null) OnLock(id);
	}
	
	/// <summary>
	/// Expects an object whose "Unlocks" property is an array of strings, the same shape that
	/// ToJsonString writes. Entries are lower-cased as Unlock stores them.
	/// </summary>
	public UnlockData FromJsonString (string json) {
		UnlockData data = new UnlockData();
		JsonData jsonData = JsonMapper.ToObject(json);
		foreach (JsonData unlock in (IList)jsonData[PROPERTYNAME]) {
			data.unlockIdentifiers.Add(((string)unlock).ToLower());
		}
		return data;			
	}
	
	public string ToJsonString() {	
		StringBuilder sb = new StringBuilder ();
		JsonWriter jsonWriter = new JsonWriter(sb);
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName(PROPERTYNAME);
		jsonWriter.WriteArrayStart();
		foreach (string unlock in data.unlockIdentifiers) {
			jsonWriter.Write(unlock);
		}
		jsonWriter.WriteArrayEnd();
		jsonWriter.WriteObjectEnd();
	
		return sb.ToString();
	}
}
