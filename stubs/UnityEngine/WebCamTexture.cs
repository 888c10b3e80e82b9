// Stand-in for UnityEngine.WebCamTexture's device list: the cameras the host says the device has (EngineHost.SetCameraCount).
namespace UnityEngine
{
    public struct WebCamDevice
    {
    }

    public sealed class WebCamTexture : Texture
    {
        internal static int deviceCount;

        public static WebCamDevice[] devices { get { return new WebCamDevice[deviceCount]; } }
    }

    public static partial class EngineHost
    {
        public static void SetCameraCount(int count) { WebCamTexture.deviceCount = count; }
    }
}
