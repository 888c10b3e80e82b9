/*
 * Starts a race tutorial panel when something enters this trigger, after resetting
 * RaceTutorialController when the object starts.
 */
using UnityEngine;

namespace SYNEVO {
    public class RaceTutorialTrigger : MonoBehaviour {
        public RaceTutorialController.Mode mode;
        public string panelName;
        public bool dontUseLaps;
        public int triggerInLap;


        RaceTutorialController raceTutorialCtr;
        void Start() {
            this.raceTutorialCtr = RaceAnywhere.Instance.raceTutorialController;
            this.raceTutorialCtr.Reset();
        }

        public void OnTriggerEnter() {
            // Compares CurrentLap+1, so with CurrentLap 0 a triggerInLap of 1 fires (0+1 >= 1), as
            // does every later lap; it never fires while a tutorial panel is open.
            if (!this.raceTutorialCtr.IsPanelOpen && RaceAnywhere.Instance.raceController.CurrentLap+1 >= triggerInLap) {
                this.raceTutorialCtr.StartTutorial(mode, panelName, dontUseLaps);
            }
        }
    }
}
