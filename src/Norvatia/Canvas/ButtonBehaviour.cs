using UnityEngine;
using UnityEngine.UI;

namespace Norvatia.Canvas
{
    /// <summary>
    /// A labelled UI button made from a prefab: the label is the first Text below it.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonBehaviour : MonoBehaviour
    {
        public Button button;
        public Text label;

        public void SetLabel(string text)
        {
            if (this.label == null)
                this.label = GetComponentInChildren<Text>();
            if (this.label != null)
                this.label.text = text;
        }

        public Button GetButton()
        {
            if (this.button == null)
                this.button = GetComponent<Button>();
            return this.button;
        }
    }
}
