/*
 * Keeps one best entry per track id in highscore.json. Init loads the file or creates and saves an
 * empty one, and every set rewrites the whole file, so Init must run before any other method.
 */
using System;
using Happy.Feedback_;

using Norvatia;

namespace SYNEVO
{
    public class HighscoreController
    {
        private const String HIGHSCORE_FILE = "highscore.json";
        HighscoreData highscoreData;

        public HighscoreController()
        {

        }

        public void Init()
        {
            if (!ResourceManager.FileExists(HIGHSCORE_FILE))
            {
                highscoreData = new HighscoreData();
                Save();
            }
            else
            {
                Load();
            }
        }

        private void Save()
        {
            ResourceManager.SaveTextfile(HIGHSCORE_FILE, highscoreData.ToJson());
        }

        private void Load()
        {
            var json = ResourceManager.LoadTextfile(HIGHSCORE_FILE);
            highscoreData = JsonData<HighscoreData>.FromJson(json);
        }

        /// <summary>
        /// A null track has no highscore; call this before GetHighscoreForTrack, which indexes by
        /// id without checking.
        /// </summary>
        public Boolean HasHighscoreForTrack(TrackData track)
        {
            if (track == null)
            {
                return false;
            }

            return highscoreData.highscorePerTrack.ContainsKey(track.id);
        }

        public HighscoreEntry GetHighscoreForTrack(TrackData track)
        {
            return highscoreData.highscorePerTrack[track.id];
        }

        /// <summary>
        /// Replaces any previous entry for the same id and saves at once.
        /// </summary>
        public void SetHighscoreForTrack(TrackData track, HighscoreEntry entry)
        {
            highscoreData.highscorePerTrack[track.id] = entry;
            Save();
        }
    }
}
