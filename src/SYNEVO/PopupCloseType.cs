namespace SYNEVO
{
    /// <summary>
    /// None until a popup is closed.
    /// </summary>
    public enum PopupCloseType
    {
        None = 0,
        OK,
        Cancelled,
        Confirmed
    }
}
