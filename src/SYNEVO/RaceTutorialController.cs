/*
 * Shows tutorial prompts during a race, each at most once, and tracks which modes are done.
 * StartTutorial opens a prompt unless one is already open or its mode is completed, and can switch
 * laps off while it is shown. OnUserAction closes the prompt when the matching action happens, or
 * any action for Mode.Any, then marks the mode completed and restores the lap setting.
 */
using UnityEngine;
using System.Collections.Generic;
using Happy.Feedback_;

namespace SYNEVO
{
	public class RaceTutorialController 
	{
		public enum Mode {
			None,
			Any,
			Boost,
			Drift,
			Accelerate
		}

		const string LOG_TAG = "RaceTutorialCtr";

		/// <summary>
		/// A mode with no key counts as not completed.
		/// </summary>
		Dictionary<Mode, bool> completed = new Dictionary<Mode, bool>();
		string panelName;
		UIPanel activePanel;

		bool wasUsingLapsBefore;
		bool restoreLaps;

		Mode mode;

		public void Init() {
			Reset();
		}

		public void Reset() {
			panelName = string.Empty;
			if(activePanel != null) {
				activePanel.HidePanel(null, null);
			}
			activePanel = null;

			// Reset clears completion as well, so every prompt can show again.
			completed = new Dictionary<Mode, bool>();
			mode = Mode.None;
		}

		public void StartTutorial(Mode mode, string panelName, bool dontUseLaps) {
			if(IsPanelOpen || IsCompleted(mode)) 
				return;
			
			Feedback.Log(LOG_TAG, "Starting {0} Tutorial", mode);

			this.mode = mode;
			this.panelName = panelName;
			activePanel = RaceAnywhere.Instance.UI.GetPanel(panelName, true, true);
			activePanel.SetAsLastSibling();

			// The lap setting is saved so OnUserAction can restore it when the prompt closes; a
			// prompt that keeps the laps leaves it as it is.
			restoreLaps = dontUseLaps;
			if(dontUseLaps) {
				wasUsingLapsBefore = RaceAnywhere.Instance.raceController.dontUseLaps;
				RaceAnywhere.Instance.raceController.dontUseLaps = true;
			}
		}

		public void OnUserAction(Mode triggerMode) {
			if(mode == triggerMode || mode == Mode.Any) {
				if(activePanel != null) {
					activePanel.HidePanel(null, null);
					// The key is the prompt's mode, not the trigger. Under Mode.Any, a Boost
					// action marks Any as completed, not Boost.
					completed[mode] = true;
					if(restoreLaps)
						RaceAnywhere.Instance.raceController.dontUseLaps = wasUsingLapsBefore;
				}
			}
		}

		public bool IsPanelOpen {
			// activePanel is not cleared after hiding, so openness depends on the panel's shown
			// flag.
			get { return activePanel != null && activePanel.shown; }
		}

		public bool IsCompleted(Mode mode) {
			return completed.ContainsKey(mode) ? completed[mode] : false;
		}
	}
}
