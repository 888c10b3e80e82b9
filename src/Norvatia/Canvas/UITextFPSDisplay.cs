/*
 * Shows smoothed and raw frame rates in a UI Text, advancing the counter once per LateUpdate so it
 * samples every frame.
 */
namespace Norvatia.Canvas
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UITextFPSDisplay : MonoBehaviour
    {
        
        public FPSCounter fpsCounter;

        public Text uiText;

        public bool displayFps;

        private void LateUpdate()
        {
            fpsCounter.Update();

            // Format "0" rounds to whole numbers; with displayFps set the text reads like "60 (58)
            // FPS".
            string valueFps = fpsCounter.CurrentFPS.ToString("0");
            string valueRawFps = fpsCounter.CurrentRawFPS.ToString("0");

            if (displayFps)
            {
                uiText.text = string.Format("{0} ({1}) FPS", valueFps, valueRawFps);
            }
            else
            {
                uiText.text = string.Format("{0} ({1})", valueFps, valueRawFps);
            }
        }
    }
}
