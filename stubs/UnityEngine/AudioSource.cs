// Stand-in for UnityEngine.AudioSource, AudioSettings and FFTWindow: a source goes through its clip by time (the frame advances it);
// GetOutputData and GetSpectrumData are computed from the clip's samples at the play position (nothing is heard).
using System;

namespace UnityEngine
{
    public enum FFTWindow
    {
        Rectangular,
        Blackman
    }

    public sealed class AudioSettings
    {
        public static int outputSampleRate { get { return 48000; } }
    }

    public partial class AudioSource : Behaviour
    {
        float m_Volume = 1f;
        float m_Time;
        [NonSerialized] bool m_Playing;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        /// <summary>The play position in seconds.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = clip == null ? 0f : Mathf.Clamp(value, 0f, clip.length); }
        }

        /// <summary>Plays from the current position; restarts a playing source.</summary>
        public void Play()
        {
            if (m_Playing) m_Time = 0f;
            m_Playing = clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Time = 0f;
        }

        /// <summary>Moves the play position on by the frame's real time; the source stops at the clip's end.</summary>
        internal void Advance(float seconds)
        {
            if (!m_Playing) return;
            if (clip == null || m_Time + seconds >= clip.length) Stop();
            else m_Time += seconds;
        }

        /// <summary>The last samples.Length output samples (at the output rate, volume applied) up to the play position.</summary>
        public void GetOutputData(float[] samples, int channel)
        {
            FillOutput(samples, channel);
        }

        void FillOutput(float[] samples, int channel)
        {
            double rate = AudioSettings.outputSampleRate;
            for (int i = 0; i < samples.Length; i++)
            {
                double t = m_Time - (samples.Length - 1 - i) / rate;
                samples[i] = m_Playing && clip != null ? clip.ValueAt(channel, t) * m_Volume : 0f;
            }
        }

        /// <summary>Magnitudes of the output's spectrum from 0 Hz to half the output rate in samples.Length bins: an FFT over
        /// the last 2·samples.Length output samples with the window applied, scaled by the window's sum.</summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
            {
                Debug.LogError("Length of samples buffer must be a power of two between 64 and 8192.");
                return;
            }
            int size = 2 * n;
            float[] output = new float[size];
            FillOutput(output, channel);
            double[] re = new double[size];
            double[] im = new double[size];
            double windowSum = 0;
            for (int i = 0; i < size; i++)
            {
                double w = WindowValue(window, i, size);
                windowSum += w;
                re[i] = output[i] * w;
            }
            Fft(re, im);
            for (int k = 0; k < n; k++)
                samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / windowSum);
        }

        static double WindowValue(FFTWindow window, int i, int size)
        {
            double x = 2 * Math.PI * i / (size - 1);
            switch (window)
            {
                case FFTWindow.Blackman: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
                default: return 1;
            }
        }

        /// <summary>In-place radix-2 FFT (the length is a power of two).</summary>
        static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    double t = re[i]; re[i] = re[j]; re[j] = t;
                    t = im[i]; im[i] = im[j]; im[j] = t;
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = -2 * Math.PI / len;
                for (int i = 0; i < n; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(angle * k), wi = Math.Sin(angle * k);
                        int a = i + k, b = i + k + len / 2;
                        double xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
                        re[b] = re[a] - xr; im[b] = im[a] - xi;
                        re[a] += xr; im[a] += xi;
                    }
            }
        }
    }
}
