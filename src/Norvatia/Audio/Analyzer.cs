/*
 * Analyses the output of one AudioSource and calls registered receivers back when their frequency
 * band gets loud enough. Init sizes the sample and spectrum buffers from qSamples and reads the
 * output sample rate. Analyze then fills those buffers and derives RMS, dB and a peak pitch, each
 * with a smoothed copy; it runs every frame or on a repeating timer. Every frame,
 * EvaluateReceivers checks the latest spectrum against each receiver's band. Scene-view debug
 * lines plot the raw spectrum, the corrected spectrum and each receiver's threshold on shared
 * axes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Norvatia.Audio
{
    public class Analyzer : SingletonMonoBehaviour<Analyzer>
    {
        //-------------------------------------------
        //    DEFINITIONS
        //-------------------------------------------

        [System.Serializable] public enum SamplingType
        {
            /// <summary>
            /// Analyze is called from Update once per frame.
            /// </summary>
            Continous,
            /// <summary>
            /// Analyze is called from a timer that Start sets up with samplingInterval seconds
            /// between calls. The interval is read only once, in Start.
            /// </summary>
            Interval
        };

        [System.Serializable]
        public class DebugSettings
        {
            public bool display = true;
            public bool displayRuler = true;
            public Vector2 graphSize = new Vector2(10, 5);
            public bool useDebugInputControls = false;

            [System.Serializable]
            public class GraphSettings
            {
                public Color color = Color.white;
                /// <summary>
                /// Passed as the duration to Debug.DrawLine, so lines stay visible that many
                /// seconds; 0 draws them for a single frame.
                /// </summary>
                public float delay;
            }
            public GraphSettings rawSpectrumGraph;
            public GraphSettings intensitySpectrumGraph;
            public GraphSettings logarythmicSpectrumGraph;
            public GraphSettings listenerSamplesGraph;
        }

        /// <summary>
        /// AnalyzeListening builds one of these for each receiver that fires. Hz is the receiver's
        /// centre frequency, and the Overall fields copy the analyzer's latest RMS, dB and pitch.
        /// </summary>
        public struct SpectrumAnalysisEvent
        {
            public float Hz, dB, Raw;
            public float OverallRMS, OveralldB, OverallPitch;

            public SpectrumAnalysisEvent(float Hz, float dB, float raw, float overallRMS, float overalldB, float overallPitch)
            {
                this.Hz = Hz;
                this.dB = dB;
                this.Raw = raw;
                this.OverallRMS = overallRMS;
                this.OveralldB = overalldB;
                this.OverallPitch = overallPitch;
            }
        }

        public delegate void AudioEventDelegate(SpectrumAnalysisEvent o);

        //-------------------------------------------
        //    ACTUAL ANALYZER MEMBERS
        //-------------------------------------------
        
        public AudioSource audioSource;

        public FFTWindow fftWindow = FFTWindow.Blackman;
        /// <summary>
        /// Sets the length of both buffers and of the FFT. Unity's GetSpectrumData needs a power of
        /// two. It is read in Init, so changing it later does not resize the buffers.
        /// </summary>
        public int qSamples = 1024;

        public SamplingType sampling;
        public float samplingInterval = 0.1f;

        private float mRmsValue;
        private float mLerpedRmsValue;

        private float mDbValue;
        private float mLerpedDbValue;

        private float mPitchValue;
        private float mLerpedPitchValue;

        /// <summary>
        /// The RMS level that maps to 0 dB: with 0.1, an RMS of 0.01 reads as -20 dB.
        /// </summary>
        public float refValue = 0.1f;
        /// <summary>
        /// Spectrum bins at or below this are ignored in the pitch search; if no bin exceeds it,
        /// the pitch reads 0.
        /// </summary>
        public float threshold = 0.02f;
        /// <summary>
        /// The Lerp factor is Time.deltaTime * lerpMultiplier, so with 1 at 60 fps each Analyze
        /// call moves the smoothed values about 1.7% of the way to the raw ones.
        /// </summary>
        public float lerpMultiplier = 1;

        /// <summary>
        /// The slope of Corr, which weights higher bins more: with 0.1, bin 18 gets a weight of
        /// 2.8.
        /// </summary>
        public float cor = 0.1f;

        private float[] samples;
        private float[] mSpectrum;
        /// <summary>
        /// The output sample rate captured in Init; every frequency/index conversion divides by it.
        /// </summary>
        private float fSample;

        public GUIText display;

        public DebugSettings debugSettings = new DebugSettings();

        public AudioEventDelegate mOnAudioPeak;

        #region public Getter

        public float RMS { get { return mRmsValue; } }
        public float RMSLerped { get { return mLerpedRmsValue; } }
        public float dB { get { return mDbValue; } }
        public float dBLerped { get { return mLerpedDbValue; } }
        public float Pitch { get { return mPitchValue; } }
        public float PitchLerped { get { return mLerpedPitchValue; } }
        public float[] Spectrum { get { return mSpectrum; } }

        #endregion

        //-------------------------------------------
        //    RECEIVERS
        //-------------------------------------------

        private Dictionary<float, List<IAnalyzerReceiver>> mReceivers;

        /// <summary>
        /// Receivers are grouped by the Frequency they report at this moment. The list accepts
        /// duplicates, so a receiver added twice gets two callbacks per frame.
        /// </summary>
        public void AddReceiver(IAnalyzerReceiver r)
        {
            if (mReceivers == null)
                mReceivers = new Dictionary<float, List<IAnalyzerReceiver>>(1);
            if (!mReceivers.ContainsKey(r.Frequency))
                mReceivers.Add(r.Frequency, new List<IAnalyzerReceiver>(1));
            mReceivers[r.Frequency].Add(r);
        }

        /// <summary>
        /// Looks the receiver up by its current Frequency, so that value must not change between
        /// add and remove. Empty lists stay in the dictionary.
        /// </summary>
        public void RemoveReceiver(IAnalyzerReceiver r)
        {
            if (mReceivers == null || !mReceivers.ContainsKey(r.Frequency))
                return;
            mReceivers[r.Frequency].Remove(r);
        }

        /// <summary>
        /// Callbacks run while the dictionary and lists are being enumerated, so OnAnalyzerEvent
        /// must not add or remove receivers.
        /// </summary>
        private void EvaluateReceivers(float[] spectrumData)
        {
            if (mReceivers == null)
                return;

            foreach (var collection in mReceivers)
            {
                foreach (IAnalyzerReceiver receiver in collection.Value)
                {
                    SpectrumAnalysisEvent sEvent;
                    if (AnalyzeListening(spectrumData, receiver, out sEvent))
                        receiver.OnAnalyzerEvent(sEvent);
                }
            }
        }

        private bool AnalyzeListening(float[] spectrumData, IAnalyzerReceiver receiver, out SpectrumAnalysisEvent e)
        {
            // The band covers centre ± spread. At 48000 Hz and 1024 samples, 440 ± 10 Hz gives
            // bins 18 to 19; both ends are clamped into the array.
            int iReceiverBegin = GetIndexOfFrequency(receiver.Frequency - receiver.Spread);
            if (iReceiverBegin < 0)
                iReceiverBegin = 0;
            int iReceiverEnd = GetIndexOfFrequency(receiver.Frequency + receiver.Spread);
            if (spectrumData.Length <= iReceiverEnd)
                iReceiverEnd = spectrumData.Length - 1;

            float rawSpectrumValue = 0f;
            int indexAtDetectedValue = 0;

            if (receiver.Type == ValueType.Average)
            {
                //Finde Durchschnittswert in diesem Frequenzbereich
                float sum = 0f;
                for (int i = iReceiverBegin; i <= iReceiverEnd; ++i)
                {
                    sum += spectrumData[i];
                }
                // For the average, the reported bin is the middle of the band, e.g. 17..19 gives
                // 18, which then selects the Corr weight.
                indexAtDetectedValue = (iReceiverEnd + iReceiverBegin) / 2;
                rawSpectrumValue = sum / (iReceiverEnd - iReceiverBegin + 1);
            }
            else if (receiver.Type == ValueType.Maximum)
            {
                //Finde Max Wert in diesem Frequenzbereich
                float max = 0f;
                // A strict comparison keeps the first of several equal peaks. A band of all zeros
                // leaves value 0 at bin 0.
                for (int i = iReceiverBegin; i <= iReceiverEnd; ++i)
                {
                    if (max < spectrumData[i])
                    {
                        max = spectrumData[i];
                        indexAtDetectedValue = i;
                    }
                }
                rawSpectrumValue = max;
            }

            // Drawn for every receiver on every evaluation, whatever debugSettings.display says.
            Debug_DrawListener(receiver.Intensity, receiver.Frequency, receiver.Spread, Color.cyan);

            //Intensität auf Wert übergeben
            if ((rawSpectrumValue * Normalizer * Corr(indexAtDetectedValue)) <= receiver.Intensity)
            {
                // The weighted value must exceed Intensity. For example, raw 0.001 × Normalizer
                // 93.75 × Corr 2.8 ≈ 0.26, which is below the default 1, so no event. The caller
                // ignores this default event.
                e = new SpectrumAnalysisEvent();
                return false;
            }
            else
            {
                // The dB field carries the raw band value here. Raw is the single bin at the
                // centre frequency (the last bin for a centre at or above half the sample rate).
                e = new SpectrumAnalysisEvent(receiver.Frequency, rawSpectrumValue, spectrumData[Mathf.Min(GetIndexOfFrequency(receiver.Frequency), spectrumData.Length - 1)], mRmsValue, mDbValue, mPitchValue);
                return true;
            }
        }

        /// <summary>
        /// Scales raw spectrum magnitudes into the intensity units used by receivers and displays:
        /// 2 × 48000 / 1024 = 93.75.
        /// </summary>
        public float Normalizer { get { return (2 * fSample / qSamples); } }

        /// <summary>
        /// Each bin spans fSample / (2 · qSamples) Hz. At 48000 Hz with 1024 samples, 440 Hz →
        /// floor(18.77) = 18. The result is not clamped, and a negative hz gives a negative index.
        /// </summary>
        public int GetIndexOfFrequency(float hz)
        {
            return Mathf.FloorToInt(2 * hz * qSamples / fSample);
        }

        private float DecibelToIntensity(float dB)
        {
            return Mathf.Log(dB);
        }

        /// <summary>
        /// Graph steps used by Debug_DrawListener, so receiver markers line up with the spectrum
        /// plot.
        /// </summary>
        private float GraphStepX { get { return debugSettings.graphSize.x / qSamples; } }
        private float GraphStepY { get { return debugSettings.graphSize.y / qSamples; } }

        /// <summary>
        /// Spreads 0..hzRange linearly over 380..780 and builds RGB from piecewise linear ramps
        /// across that range.
        /// </summary>
        public static Color GetColorFromFrequency(float hz, float hzRange)
        {
            float r, g, b;

            // For example, hz 5000 with hzRange 10000 gives 580, which falls in the 580–645
            // branch: r = 1, g = 1, b = 0.
            float iWavelength = hz / hzRange * 400 + 380;

            if (iWavelength >= 380 && iWavelength < 440)
            {
                r = -(iWavelength - 440) / (440 - 380);
                g = 0;
                b = 1;
            }
            else if (iWavelength >= 440 && iWavelength < 490)
            {
                r = 0;
                g = (iWavelength - 440) / (490 - 440);
                b = 1;
            }
            else if (iWavelength >= 490 && iWavelength < 510)
            {
                r = 0;
                g = 1;
                b = -(iWavelength - 510) / (510 - 490);
            }
            else if (iWavelength >= 510 && iWavelength < 580)
            {
                r = (iWavelength - 510) / (580 - 510);
                g = 1;
                b = 0;
            }
            else if (iWavelength >= 580 && iWavelength < 645)
            {
                r = 1;
                g = -(iWavelength - 645) / (645 - 580);
                b = 0;
            }
            else if (iWavelength >= 645 && iWavelength <= 780)
            {
                r = 1;
                g = 0;
                b = 0;
            }
            else
            {
                // Anything outside 380..780 is black, e.g. a negative hz or one above hzRange.
                r = 0;
                g = 0;
                b = 0;
            }
            return new Color(r, g, b);
        }
        /// <summary>
        /// Init must run before any Analyze call, because it allocates the buffers. The timer
        /// refers to Analyze by name.
        /// </summary>
        void Start()
        {
            Init();
            if (sampling == SamplingType.Interval)
                InvokeRepeating("Analyze", 0f, samplingInterval);
        }
        void Update()
        {
            if (debugSettings.useDebugInputControls)
            {
                if (Input.GetKeyDown("p"))
                    audioSource.Play();
            }

            if (sampling == SamplingType.Continous)
                Analyze();
            // Runs every frame even in Interval mode, so a single spectrum can fire the same
            // receivers on several frames between analyses.
            EvaluateReceivers(mSpectrum);

            if (display)
            {
                display.text = "RMS: " + mRmsValue.ToString("F2") + " (" + mDbValue.ToString("F1") +
                    " dB)\nPitch: " + mPitchValue.ToString("F0") + " Hz";
            }
        }
        void Init()
        {
            // Without an AudioSource this only logs an error; Analyze then returns early on every
            // call.
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
                if (audioSource == null)
                    Debug.LogError(string.Format("Object {0} does not have an Audio Source!", name));
            }
            samples = new float[qSamples];
            mSpectrum = new float[qSamples];
            fSample = AudioSettings.outputSampleRate;
        }

        void Analyze()
        {
            if (audioSource == null)
                return;
            audioSource.GetOutputData(samples, 0);
            float i;
            float sum = 0;
            for (i = 0; i < qSamples; i++)
            {
                sum += samples[(int)i] * samples[(int)i];
            }
            // Root mean square over the qSamples values from channel 0.
            mRmsValue = Mathf.Sqrt(sum / qSamples); //RMS

            mLerpedRmsValue = Mathf.Lerp(mLerpedRmsValue, mRmsValue, Time.deltaTime * lerpMultiplier);

            // An RMS equal to refValue gives 0 dB. A silent buffer gives log10(0) = -infinity,
            // which the clamp turns into -160.
            mDbValue = 20 * Mathf.Log10(mRmsValue / refValue);
            if (mDbValue < -160)
                mDbValue = -160;

            mLerpedDbValue = Mathf.Lerp(mLerpedDbValue, mDbValue, Time.deltaTime * lerpMultiplier);

            audioSource.GetSpectrumData(mSpectrum, 0, fftWindow);
            float maxV = 0;
            var maxN = 0;
            for (i = 0; i < qSamples; i++)
            { // find max 
                // Keeps the strictly largest bin above threshold, the first one on ties. maxN
                // stays 0 when none qualifies.
                if (!(mSpectrum[(int)i] > maxV) || !(mSpectrum[(int)i] > threshold))
                    continue;

                maxV = mSpectrum[(int)i];
                maxN = (int)i; // maxN is the index of max 
            }
            float freqN = maxN; // pass the index to a float variable 
            // Shifts the peak using both neighbours. Bin 0 and the last bin lack a neighbour, so
            // they are not shifted. For example, dR 0.5 and dL 0 give +0.125 bins.
            if (maxN > 0 && maxN < qSamples - 1)
            { // interpolate index using neighbours 
                var dL = mSpectrum[maxN - 1] / mSpectrum[maxN];
                var dR = mSpectrum[maxN + 1] / mSpectrum[maxN];
                freqN += 0.5f * (dR * dR - dL * dL);
            }
            // Index to hertz: bin 10 at 48000 Hz with 1024 samples gives 10 × 24000 / 1024 ≈ 234.4
            // Hz.
            mPitchValue = freqN * (fSample / 2) / qSamples; // convert index to frequency 

            mLerpedPitchValue = Mathf.Lerp(mLerpedPitchValue, mPitchValue, Time.deltaTime * lerpMultiplier);
            
            // The graph is redrawn only when Analyze runs, so in Interval mode it updates at the
            // sampling rate.
            DrawSpectrum(debugSettings.graphSize);
        }

        public void DrawSpectrum(Vector2 dimension)
        {
            if (!debugSettings.display)
                return;

            float graphStepX = dimension.x / qSamples;
            float logDimY = dimension.y;

            if (debugSettings.displayRuler)
            {
                Debug.DrawLine(Vector3.zero, Vector3.right * graphStepX, Color.gray);
                Debug.DrawLine(Vector3.zero, Vector3.up * logDimY, Color.gray);
            }

            // Starts at 1 and stops before the last bin, so i + 1 always stays inside the
            // spectrum.
            for (int i = 1; i < qSamples - 1; i++)
            {
                Debug.DrawLine(
                    new Vector3(graphStepX * (i - 1), debugSettings.graphSize.y * mSpectrum[i], 0),
                    new Vector3(graphStepX * (i), debugSettings.graphSize.y * mSpectrum[i + 1], 0),
                    debugSettings.rawSpectrumGraph.color, debugSettings.rawSpectrumGraph.delay);

                Debug.DrawLine(
                    new Vector3(graphStepX * (i - 1), debugSettings.graphSize.y * (mSpectrum[i] * Corr(i) * Normalizer), 0),
                    new Vector3(graphStepX * (i), debugSettings.graphSize.y * (mSpectrum[i + 1] * Corr(i) * Normalizer), 0),
                    debugSettings.intensitySpectrumGraph.color, debugSettings.intensitySpectrumGraph.delay);
            }
        }

        /// <summary>
        /// Linear weight 1 + cor · i, applied with Normalizer wherever a bin is compared or plotted
        /// as intensity.
        /// </summary>
        private float Corr(int i) { return (1 + cor * i); }

        /// <summary>
        /// Draws a horizontal line across the band at the threshold height and a vertical line at
        /// the centre, then repeats both at quarter alpha.
        /// </summary>
        private void Debug_DrawListener(float rawIntensity, float rawFrequency, float rawFrequSpread, Color color)
        {
            //Listening Section
            Debug.DrawLine(new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency - rawFrequSpread), rawIntensity * debugSettings.graphSize.y, 0), new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency + rawFrequSpread), rawIntensity * debugSettings.graphSize.y, 0), debugSettings.listenerSamplesGraph.color, debugSettings.listenerSamplesGraph.delay);
            Debug.DrawLine(new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency), 0, 0), new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency), rawIntensity * debugSettings.graphSize.y, 0), debugSettings.listenerSamplesGraph.color, debugSettings.listenerSamplesGraph.delay);
            Debug.DrawLine(new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency - rawFrequSpread), rawIntensity * debugSettings.graphSize.y, 0), new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency + rawFrequSpread), rawIntensity * debugSettings.graphSize.y, 0), debugSettings.listenerSamplesGraph.color * new Color(1,1,1, 0.25f), debugSettings.listenerSamplesGraph.delay);
            Debug.DrawLine(new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency), 0, 0), new Vector3(GraphStepX * GetIndexOfFrequency(rawFrequency), rawIntensity * debugSettings.graphSize.y, 0), debugSettings.listenerSamplesGraph.color * new Color(1,1,1,0.25f), debugSettings.listenerSamplesGraph.delay);
        }
    }
}
