// Stand-in for the settings of UnityEngine.Camera that the game reads and describes: plain values the camera keeps, and its matrices computed for real from its pose and lens.
namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, Forward = 1 }

    public enum CameraClearFlags { Skybox = 1 }

    public enum DepthTextureMode { None = 0 }

    public enum TransparencySortMode { Default = 0 }

    public partial class Camera
    {
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        /// <summary>
        /// Player settings are taken to be Forward; Unity reads the path from the project's player
        /// settings.
        /// </summary>
        public RenderingPath actualRenderingPath { get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; } }

        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public bool clearStencilAfterLightingPass { get; set; }

        public int cullingMask { get; set; } = -1;

        public float depth { get; set; }

        public DepthTextureMode depthTextureMode { get; set; }

        public int eventMask { get; set; } = -1;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public bool hdr { get; set; }

        public bool orthographic { get; set; }

        public bool isOrthoGraphic { get { return orthographic; } }

        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// The stored array itself is returned, so changing its elements takes effect; Unity hands
        /// out a copy that must be assigned back.
        /// </summary>
        public float[] layerCullDistances { get; set; } = new float[32];

        public bool layerCullSpherical { get; set; }

        public bool stereoEnabled { get { return false; } }

        public TransparencySortMode transparencySortMode { get; set; }

        public bool useOcclusionCulling { get; set; } = true;

        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// No viewport rect applies here, so the full screen or target texture counts; Unity scales
        /// this by the camera's rect.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }

        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public float aspect { get { return pixelWidth / (float)pixelHeight; } }

        /// <summary>Camera space looks down -z, as in OpenGL.</summary>
        public Matrix4x4 cameraToWorldMatrix
        {
            get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)); }
        }

        public Matrix4x4 worldToCameraMatrix { get { return cameraToWorldMatrix.inverse; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    m.m00 = 1f / (orthographicSize * aspect);
                    m.m11 = 1f / orthographicSize;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public GUIText guiText { get { return GetComponent<GUIText>(); } }

        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
    }

    /// <summary>The legacy GUI texture component (only looked up).</summary>
    public sealed class GUITexture : Behaviour
    {
    }

    /// <summary>The legacy particle emitter component (only looked up).</summary>
    public class ParticleEmitter : Component
    {
    }
}
