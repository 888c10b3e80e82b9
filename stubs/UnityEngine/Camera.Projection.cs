// Stand-in for UnityEngine.Camera.ScreenToWorldPoint: a screen point (pixels, z = distance in front of the camera) into the world, through the camera's lens.
namespace UnityEngine
{
    public partial class Camera
    {
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / pixelWidth - 1f) * halfHeight * aspect;
            float y = (2f * position.y / pixelHeight - 1f) * halfHeight;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
    }
}
