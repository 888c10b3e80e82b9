// Stand-in for UnityEngine.EventSystems.EventSystem (the UI's input dispatcher; clicks are the host's calls here) and the namespace UnityEngine.SceneManagement.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only the namespace is used (a using line); scenes load through Application.LoadLevel.</summary>
    public static class SceneManager
    {
    }
}
