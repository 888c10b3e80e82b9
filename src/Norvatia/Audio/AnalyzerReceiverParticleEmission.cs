/*
 * Emits a burst of particles from this object's particle system each time its band fires.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    public class AnalyzerReceiverParticleEmission : AnalyzerReceiver
    {
        public int burst = 10;

        public override void OnAnalyzerEvent(Analyzer.SpectrumAnalysisEvent e)
        {
            particleSystem.Emit(burst);
        }
    }
}
