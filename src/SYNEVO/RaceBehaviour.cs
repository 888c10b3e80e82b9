using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// The race of a race scene: RaceState starts it with SetIntroState; the laps it counts and the
    /// race's duration are read by RaceResultState.
    /// </summary>
    public class RaceBehaviour : MonoBehaviour
    {
        public TimeSpan duration;
        public List<int> lapTimes = new List<int>();
        public bool isRestarting;

        public bool dontUseLaps { get; set; }

        /// <summary>
        /// Zero-based.
        /// </summary>
        public int CurrentLap { get; private set; }

        private bool mPaused;

        public void SetIntroState()
        {
        }

        public void PauseRace(bool pause)
        {
            this.mPaused = pause;
        }
    }
}
