public enum CarColor
{
    /// <summary>
    /// None is 0, so an unset CarColor reads as None.
    /// </summary>
    None = 0,
    Silver
}
