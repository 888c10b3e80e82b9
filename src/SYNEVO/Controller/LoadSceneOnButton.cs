/*
 * Wires an optional button so that a click loads the configured scene after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYNEVO.Controller {	
	public class LoadSceneOnButton : MonoBehaviour {
		public Button btnRace;
		
		public string sceneNameRace =  string.Empty;
		public float sceneChangeDelay = 1f;
		
			
		void Start () {		
			if (btnRace) {
				btnRace.onClick.AddListener(onRaceClicked);
			}
		}		

		public void onRaceClicked() {
			// Invoke finds LoadRace by its string name, so renaming that method silently stops the
			// scene load.
			Invoke("LoadRace", sceneChangeDelay);
		}
		
		void LoadRace() {			
			Application.LoadLevel(sceneNameRace);
		}
	}
}
