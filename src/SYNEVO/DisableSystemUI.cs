namespace SYNEVO
{
    /// <summary>
    /// Keeps the system navigation bar hidden while the game runs. Only Android shows one over the
    /// game; on the other platforms there is nothing to hide.
    /// </summary>
    public static class DisableSystemUI
    {
        public static void DisableNavUI()
        {
        }
    }
}
