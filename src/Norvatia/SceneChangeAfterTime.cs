/*
 * Loads the scene named sceneName once, time seconds after Start, through Invoke on ChangeScene.
 */
using UnityEngine;

namespace Norvatia
{
    public class SceneChangeAfterTime : MonoBehaviour
    {
        public float time = 5.0f;
        public string sceneName = string.Empty;

        void Start()
        {
            Invoke("ChangeScene", time);
        }

        void ChangeScene()
        {

            Application.LoadLevel(sceneName);
        }
    }
}
