namespace SYNEVO
{
    /// <summary>
    /// The popup panel a PopupData is shown on; stored as int in templates and popup JSON.
    /// </summary>
    public enum PanelType
    {
        Normal = 0,
        Scrollable,
        TextInput,
        OptionsMenu,
        Tutorial,
        Tall
    }
}
