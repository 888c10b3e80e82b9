// Stand-in for UnityEngine.AudioClip: a clip's samples (interleaved by channel) at its frequency, made with Create and SetData (the host supplying a clip).
using System;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        float[] m_Data = new float[0];
        int m_Channels = 1;
        int m_Frequency = 44100;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Data = new float[lengthSamples * channels];
            return clip;
        }

        /// <summary>Writes interleaved samples from the sample frame offsetSamples on.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * m_Channels;
            if (start < 0 || start >= m_Data.Length) return false;
            Array.Copy(data, 0, m_Data, start, Math.Min(data.Length, m_Data.Length - start));
            return true;
        }

        internal int sampleFrames { get { return m_Data.Length / m_Channels; } }

        /// <summary>Length in seconds.</summary>
        internal float length { get { return (float)sampleFrames / m_Frequency; } }

        /// <summary>The channel's value at a time in seconds, interpolated between sample frames; 0 outside the clip.</summary>
        internal float ValueAt(int channel, double seconds)
        {
            int c = Math.Min(Math.Max(channel, 0), m_Channels - 1);
            double frame = seconds * m_Frequency;
            int i = (int)Math.Floor(frame);
            if (i < 0 || i >= sampleFrames) return 0f;
            float a = m_Data[i * m_Channels + c];
            float b = i + 1 < sampleFrames ? m_Data[(i + 1) * m_Channels + c] : a;
            return a + (b - a) * (float)(frame - i);
        }
    }
}
