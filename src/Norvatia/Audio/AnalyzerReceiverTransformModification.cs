/*
 * A receiver that, on each event, applies a random scale and rotation from its configured ranges.
 * When colorizeUpponFrequency is set, Start tints the first child's material by listening
 * frequency over 0–10000 Hz; for example, 440 Hz gives a violet.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    public class AnalyzerReceiverTransformModification : AnalyzerReceiver {

        public Vector3MinMax randomScale;
        public Vector3MinMax randomRotation;
        public bool modifyScale = true;
        public bool modifyRotation = true;
        public bool colorizeUpponFrequency = true;

        protected override void Start () {
            base.Start();
            if(colorizeUpponFrequency)
                transform.GetChild(0).renderer.material.color = Analyzer.GetColorFromFrequency(listeningHz, 10000f);
        }

        public override void OnAnalyzerEvent(Analyzer.SpectrumAnalysisEvent e) {
            if(modifyScale)
                transform.localScale = randomScale.Random();
            if(modifyRotation)
                transform.localRotation = Quaternion.Euler(randomRotation.Random());
        }
    }
}
