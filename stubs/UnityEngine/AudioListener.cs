// Stand-in for UnityEngine.AudioListener: the ear of the scene (no sound is output).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
