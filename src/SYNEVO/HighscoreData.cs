/*
 * JSON-mapped table holding one highscore entry per track key. Each entry stores a car type and
 * lap times.
 */
using System.Collections.Generic;
using System.Linq;

namespace SYNEVO
{
	public class HighscoreData : JsonData<HighscoreData>
	{
		public Dictionary<string, HighscoreEntry> highscorePerTrack = new Dictionary<string, HighscoreEntry>();
	}

	/* Entry for a single track */
	public class HighscoreEntry
	{
		public CarType carType;
		public List<int> lapTimes;

		/// <summary>
		/// Adds up the lap times; a null list counts as 0.
		/// </summary>
		public int GetBestTime()
		{
			return lapTimes == null ? 0 : lapTimes.Sum();
		}
	}
}
