namespace Norvatia.Audio
{
    /// <summary>
    /// How a band of the spectrum is read: its mean or its highest bin.
    /// </summary>
    public enum ValueType
    {
        Average,
        Maximum
    }
}
