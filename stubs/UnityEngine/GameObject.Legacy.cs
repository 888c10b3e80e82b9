// Stand-in for the Unity 4 shortcut properties of UnityEngine.GameObject (renderer): GetComponent of that type.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
