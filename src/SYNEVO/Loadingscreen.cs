using System;
using System.Collections;
using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// Covers a scene change: shows its screen, lets the caller prepare, loads the scene and calls
    /// back once the new scene is there. It lives across scene loads.
    /// </summary>
    public class Loadingscreen : MonoBehaviour
    {
        public static Loadingscreen Instance { get; private set; }

        public GameObject screen;

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            if (this.screen != null)
                this.screen.SetActive(false);
        }

        public void LoadScene(string sceneName, Action<string> beforeLoad, Action loaded)
        {
            StartCoroutine(Co_LoadScene(sceneName, beforeLoad, loaded));
        }

        private IEnumerator Co_LoadScene(string sceneName, Action<string> beforeLoad, Action loaded)
        {
            if (this.screen != null)
                this.screen.SetActive(true);
            // One frame with the screen up before the work starts.
            yield return null;

            if (beforeLoad != null)
                beforeLoad(sceneName);

            Debug.Log(string.Format("Loadingscreen: loading scene {0}", sceneName));
            yield return Application.LoadLevelAsync(sceneName);

            if (loaded != null)
                loaded();

            if (this.screen != null)
                this.screen.SetActive(false);
        }
    }
}
