namespace SYNEVO
{
    /// <summary>
    /// Indexes CourseTweaks.curves, so the values stay 0..3 in this order.
    /// </summary>
    public enum CurveType
    {
        None,
        Slight,
        Medium,
        Hairpin
    }
}
