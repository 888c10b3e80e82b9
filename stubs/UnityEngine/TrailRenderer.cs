// Stand-in for UnityEngine.TrailRenderer: the trail's time is kept (nothing is drawn).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }
}
