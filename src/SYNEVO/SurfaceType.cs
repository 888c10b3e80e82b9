namespace SYNEVO
{
    /// <summary>
    /// Stored as int in track JSON and PlayerPrefs; the names are scene names ("Race" + type) and
    /// Animator states. None is the default of new track data.
    /// </summary>
    public enum SurfaceType
    {
        None,
        Tarmac,
        Gravel,
        Mud,
        Snow
    }
}
