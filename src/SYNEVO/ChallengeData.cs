/*
 * JSON-mapped record of a challenge: its track, images, car, challenger and lap times. The
 * constructor gives the ids and enums empty defaults.
 */
using System.Collections.Generic;
using System.Linq;

namespace SYNEVO
{
    public class ChallengeData : JsonData<ChallengeData>
    {
        public string id;
        public ChallengeType type;
        public string trackUrl;
        public string imageUrl;
		public string thumbImageUrl;
		public string thumbPathUrl;
        public string trackId;
        public CarType carType;
        public CarColor carColor;
        public string challengerId;
        public List<int> lapTimes;

        public ChallengeData()
        {
			id = string.Empty;
            type = ChallengeType.None;
			trackId = string.Empty;
			carType = CarType.None;
			carColor = CarColor.None;
			challengerId = string.Empty;
            lapTimes = new List<int>();
        }

        /// <summary>
        /// Adds up every lap time, so the result is the total over all laps. An empty list gives 0.
        /// </summary>
        public int GetBestTime()
        {
            return lapTimes.Sum();
        }
    }
}
