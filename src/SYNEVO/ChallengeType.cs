/*
 * Whether a challenge is attached: None or Challenge.
 */
namespace SYNEVO
{
    public enum ChallengeType
    {
        None,
        Challenge
    }
}
