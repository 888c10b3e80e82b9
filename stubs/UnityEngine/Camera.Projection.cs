// Stand-in for UnityEngine.Camera's perspective projection of screen points (pixels, z = distance in front of the camera) into the world.
namespace UnityEngine
{
    public partial class Camera
    {
        public float nearClipPlane { get; set; } = 0.3f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float halfHeight = position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / Screen.width - 1f) * halfHeight * aspect;
            float y = (2f * position.y / Screen.height - 1f) * halfHeight;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }
}
