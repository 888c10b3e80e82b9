/*
 * Writes memoryUsage, formatted as a whole number followed by "MB", into a UI Text every
 * LateUpdate.
 */
namespace Norvatia.Canvas
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UITextMemoryDisplay : MonoBehaviour
    {
        public Text uiText;

        private int memoryUsage;

        private void Start ()
        {
        
        }

        private void LateUpdate()
        {
            uiText.text = string.Format("{0} MB", memoryUsage.ToString("0"));
        }

        private void GetMemoryUsage()
        {
            
        }
    }
}
