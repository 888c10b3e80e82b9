/*
 * Plain data holder that pairs a unityid with an fbid value.
 */
namespace SYNEVO
{
    public class ChallengeUploadedData
    {
        public string unityid;
        public string fbid;

        public ChallengeUploadedData()
        {
        }
    }
}
