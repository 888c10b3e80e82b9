// Stand-in for UnityEngine.Animation's Play and Stop of the default clip: the playing state is kept (no playback).
namespace UnityEngine
{
    public partial class Animation
    {
        bool m_Playing;

        /// <summary>False when there is no default clip.</summary>
        public bool Play()
        {
            m_Playing = clip != null;
            return m_Playing;
        }

        public void Stop() { m_Playing = false; }
    }
}
