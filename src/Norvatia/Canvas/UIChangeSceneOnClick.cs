/*
 * Loads the scene named sceneName when a button is clicked, using the mode chosen in the
 * inspector. Start hooks onClicked to the button's click event, falling back to a Button on the
 * same object.
 */
namespace Norvatia.Canvas
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIChangeSceneOnClick : MonoBehaviour
    {
        public Button uiText;

        public string sceneName = string.Empty;

        public enum SceneLoadMode
        {
            None,
            Blocking,
            Async,
            BlockingAdditive,
            AsyncAdditive,
        }

        public SceneLoadMode mode = SceneLoadMode.Blocking;

        private void Start()
        {
            if (uiText == null)
                uiText = GetComponent<Button>();

            // If no button is found, no listener is added and a click can never trigger loading.
            if (uiText != null)
                uiText.onClick.AddListener(onClicked);
        }

        public void onClicked()
        {
            Debug.Log(string.Format("Switching scene to {0} with mode {1} ..", sceneName, mode.ToString()));

            // Additive modes keep the current scene loaded; async modes start loading and return
            // at once, discarding the returned operation.
            switch (mode)
            {
                case SceneLoadMode.Blocking:
                    Application.LoadLevel(sceneName);
                    break;

                case SceneLoadMode.BlockingAdditive:
                    Application.LoadLevelAdditive(sceneName);
                    break;
                    
                case SceneLoadMode.Async:
                    Application.LoadLevelAsync(sceneName);
                    break;

                case SceneLoadMode.AsyncAdditive:
                    Application.LoadLevelAdditiveAsync(sceneName);
                    break;

                // None and any undefined enum value throw instead of loading.
                case SceneLoadMode.None:
                default:
                    throw new Exception("Not supported loading mode!");
            }
        }
    }
}
