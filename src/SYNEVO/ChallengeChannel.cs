namespace SYNEVO
{
    /// <summary>
    /// FacebookRequest sends a friend request (FacebookController.Challenge), FacebookWallPost
    /// shares a score link (FacebookController.Score).
    /// </summary>
    public enum ChallengeChannel
    {
        FacebookRequest,
        FacebookWallPost
    }
}
