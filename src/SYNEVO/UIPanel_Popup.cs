namespace SYNEVO
{
    /// <summary>
    /// The popup panel; its popup helpers are the ones every UIPanel has.
    /// </summary>
    public class UIPanel_Popup : UIPanel
    {
    }
}
