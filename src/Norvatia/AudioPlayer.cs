using UnityEngine;

namespace Norvatia
{
    /// <summary>
    /// Player of the one-shot sound effects, beside the MusicPlayer. Created from its prefab.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
    }
}
