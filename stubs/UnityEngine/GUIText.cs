// Stand-in for UnityEngine.GUIText: keeps the text it is given (nothing is drawn).
namespace UnityEngine
{
    public class GUIText : Behaviour
    {
        public string text { get; set; }
    }
}
