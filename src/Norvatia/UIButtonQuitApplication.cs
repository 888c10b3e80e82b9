/*
 * Quits the application when a button is clicked, using a Button on the same object if none is
 * assigned.
 */
using UnityEngine.UI;

namespace Norvatia
{
    using UnityEngine;

    public class UIButtonQuitApplication : MonoBehaviour
    {
        public Button button;

        private void Start()
        {
            if (button == null)
                button = GetComponent<Button>();

            if (button != null)
                button.onClick.AddListener(onButtonClicked);
        }

        private void onButtonClicked()
        {
            // Logged as an error, so the quit shows up in error logs.
            Debug.LogError("Quitting due to button press");
            Application.Quit();
        }

    }
}
