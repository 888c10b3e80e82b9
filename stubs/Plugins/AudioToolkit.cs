// Stand-in for the ClockStone audio toolkit's AudioController: the ids of sound effects played are recorded and the global volume set is kept (no sound is output).
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static readonly List<string> played = new List<string>();
    static float globalVolume = 1f;

    /// <summary>The ids played so far, for the host to read.</summary>
    public static IList<string> Played { get { return played.AsReadOnly(); } }

    public static AudioSource Play(string audioID)
    {
        played.Add(audioID);
        return null;
    }

    public static void SetGlobalVolume(float volume) { globalVolume = volume; }
}
