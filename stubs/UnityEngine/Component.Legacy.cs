// Stand-in for the Unity 4 shortcut properties of UnityEngine.Component (renderer, particleSystem, animation): GetComponent of that type.
namespace UnityEngine
{
    public partial class Component
    {
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public Animation animation { get { return GetComponent<Animation>(); } }
    }
}
