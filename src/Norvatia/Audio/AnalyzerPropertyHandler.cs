/*
 * Shows the singleton analyzer's raw and smoothed RMS, dB and pitch as three GUI labels each
 * OnGUI. It needs Analyzer.Instance to exist whenever the handler draws.
 */
using UnityEngine;

namespace Norvatia.Audio
{
    public class AnalyzerPropertyHandler : MonoBehaviour
    {
        void OnGUI()
        {
            GUILayout.Label(string.Format("RMS (raw): {0} (lerped): {1}", Analyzer.Instance.RMS.ToString("000.00"), Analyzer.Instance.RMSLerped.ToString("000.00")));
            GUILayout.Label(string.Format("dB (raw): {0} (lerped): {1}", Analyzer.Instance.dB.ToString("000.00"), Analyzer.Instance.dBLerped.ToString("000.00")));
            GUILayout.Label(string.Format("Pitch (raw): {0} (lerped): {1}", Analyzer.Instance.Pitch.ToString("000.00"), Analyzer.Instance.PitchLerped.ToString("000.00")));
        }
    }
}
