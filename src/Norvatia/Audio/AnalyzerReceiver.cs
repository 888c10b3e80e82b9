/*
 * A scene object that listens to one frequency band of the analyzer and reacts when the band
 * crosses its intensity threshold. OnEnable resolves the analyzer, Start registers with it and
 * OnDestroy unregisters. The inspector fields are exposed through the IAnalyzerReceiver
 * properties.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    public class AnalyzerReceiver : MonoBehaviour, IAnalyzerReceiver
    {
        //Referenz Analyzer
        public Analyzer analyzerToUse;

        //Working Variables
        public float listeningHz = 440;
        public float listeningSpread = 10;
        public float listeningIntensity = 1;
        public ValueType listeningType = ValueType.Maximum;

        private void OnEnable()
        {
            // If no analyzer is assigned or found, the component disables itself, so Start does
            // not register it.
            if (analyzerToUse == null)
            {
                analyzerToUse = Analyzer.Instance;
                if (analyzerToUse == null)
                {
                    enabled = false;
                    return;
                }
            }
        }

        protected virtual void Start()
        {
            // Registration is keyed by listeningHz at this moment, so changing it at runtime stops
            // RemoveReceiver from finding this receiver. Disabling the component does not
            // unregister it.
            analyzerToUse.AddReceiver(this);
        }

        private void OnDestroy()
        {
            if (analyzerToUse != null)
                analyzerToUse.RemoveReceiver(this);
        }
        public float Frequency { get { return listeningHz; } }

        public float Spread { get { return listeningSpread; } }

        public float Intensity { get { return listeningIntensity; } }

        public ValueType Type { get { return listeningType; } }

        public virtual void OnAnalyzerEvent(Analyzer.SpectrumAnalysisEvent e)
        {
            transform.localScale = Vector3MinMax.RandomOne + Vector3.one;
            // Random.value times Vector3.one applies the same random angle to all three axes.
            transform.localRotation = Quaternion.Euler(Vector3.one * Random.value * 360f);
        }
    }
}
