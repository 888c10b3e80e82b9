/*
 * Builds string ids for textures and track data by passing the device identifier joined with the
 * object's name to GetShaHashStringFor, prefixed "i" for textures and "t" for tracks. The random
 * variants first overwrite the object's name.
 */
using System;
using UnityEngine;

namespace SYNEVO
{
    //This class contains id generators specific to SYNEVO
    public class SYNEVOIdProvider : IdProvider
    {
        #region Texture
        public static string GetRandomIdFor(Texture2D texture)
        {
            // The new name is a random number followed by today's UTC short date, and it stays on
            // the texture.
            texture.name = (UnityEngine.Random.value*100000000).ToString()+DateTime.UtcNow.ToShortDateString();
            return GetIdFor(texture);
        }

        public static string GetIdFor(Texture2D texture)
        {
            return "i" + GetShaHashStringFor(SystemInfo.deviceUniqueIdentifier + texture.name);
        }
        #endregion

        #region TrackData
        public static string GetRandomIdFor(TrackData trackData)
        {
            trackData.name = (UnityEngine.Random.value*100000000).ToString()+DateTime.UtcNow.ToShortDateString();
            return GetIdFor(trackData);
        }

        public static string GetIdFor(TrackData trackData)
        {
            return "t" + GetShaHashStringFor(SystemInfo.deviceUniqueIdentifier + trackData.name);
        }
        #endregion

    }
}
