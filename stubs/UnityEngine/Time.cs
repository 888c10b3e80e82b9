// Stand-in for UnityEngine.Time: the clock advances by the delta that the host gives each frame (EngineHost.Step).
namespace UnityEngine
{
    public static class Time
    {
        static float m_DeltaTime;
        static float m_Time;
        static float m_LevelLoadTime;
        static float m_TimeScale = 1f;

        public static float deltaTime { get { return EngineHost.inFixedStep ? EngineHost.fixedDeltaTime : m_DeltaTime; } }

        public static float time { get { return m_Time; } }

        public static float timeSinceLevelLoad { get { return m_Time - m_LevelLoadTime; } }

        public static float timeScale
        {
            get { return m_TimeScale; }
            set { m_TimeScale = value; }
        }

        internal static int frameCount { get; private set; }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            m_DeltaTime = unscaledDelta * m_TimeScale;
            m_Time += m_DeltaTime;
        }

        internal static void LevelLoaded() { m_LevelLoadTime = m_Time; }

        internal static void Reset()
        {
            m_DeltaTime = 0f;
            m_Time = 0f;
            m_LevelLoadTime = 0f;
            m_TimeScale = 1f;
            frameCount = 0;
        }
    }
}
