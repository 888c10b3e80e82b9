// Stand-in for the Unity flavour of LitJson: Vector2 and Vector3 are exported as {"x":..,"y":..(,"z":..)} only (the plain
// LitJson would walk their static and computed properties); registered once the engine's assembly loads, before any script runs.
using System.Runtime.CompilerServices;
using LitJson;

namespace UnityEngine
{
    internal static class LitJsonFlavour
    {
        [ModuleInitializer]
        internal static void Register()
        {
            JsonMapper.RegisterExporter<Vector2>((v, w) =>
            {
                w.WriteObjectStart();
                w.WritePropertyName("x"); w.Write(v.x);
                w.WritePropertyName("y"); w.Write(v.y);
                w.WriteObjectEnd();
            });
            JsonMapper.RegisterExporter<Vector3>((v, w) =>
            {
                w.WriteObjectStart();
                w.WritePropertyName("x"); w.Write(v.x);
                w.WritePropertyName("y"); w.Write(v.y);
                w.WritePropertyName("z"); w.Write(v.z);
                w.WriteObjectEnd();
            });
        }
    }
}
