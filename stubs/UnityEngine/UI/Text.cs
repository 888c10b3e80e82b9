// Stand-in for UnityEngine.UI.Graphic and UnityEngine.UI.Text: a UI element's colour and text, kept (nothing is drawn).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}
