namespace Norvatia.Audio
{
    /// <summary>
    /// Listens to one band of the Analyzer's spectrum: Frequency ± Spread, fired above Intensity.
    /// </summary>
    public interface IAnalyzerReceiver
    {
        float Frequency { get; }
        float Spread { get; }
        float Intensity { get; }
        ValueType Type { get; }
        void OnAnalyzerEvent(Analyzer.SpectrumAnalysisEvent e);
    }
}
