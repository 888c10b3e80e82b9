/*
 * Hides a set of trail renderers whenever the object is enabled and shows them again a tenth of a
 * second later, restoring each trail's time as it was captured on the first enable.
 */
using UnityEngine;

namespace EvraNix {
	public class TrailToggler : MonoBehaviour {
		
		public TrailRenderer[] 	trails;
		
		private TrailState[] 	trailsInternal;
		private bool 			initialized;
	
		#region methods
		
			private void OnEnable(){
				// Original trail times are captured only on the first enable, so later changes to
				// the trails array or their times are not picked up.
				if (initialized == false) Init();
				DisableTrails();
				// Invoke finds EnableTrails by its name string, so renaming that method silently
				// breaks the re-enable step.
				Invoke("EnableTrails", 0.1f);
			}
			
			private void OnDisable(){
				DisableTrails();	
			}
		
			private void Init(){
				trailsInternal = new TrailState[trails.Length];
				for (int i = 0; i < trails.Length; ++i){
					// A null slot keeps a default entry whose renderer is null, which both loops
					// skip.
					if (trails[i] == null) continue; 
					trailsInternal[i] = new TrailState(trails[i]);
				}
				initialized = true;
			}
		
			private void EnableTrails(){
				foreach (var tr in trailsInternal){
					if (tr.trailRenderer == null) continue;
					tr.trailRenderer.time = tr.time;
				}
			}
			
			private void DisableTrails(){
				SetTrailsTime(-1f);
			}
			
			private void SetTrailsTime(float time){
				foreach (var tr in trailsInternal){
					if (tr.trailRenderer == null) continue;
					tr.trailRenderer.time = time;
				}
			}
		#endregion
		
		#region struct
		
			private struct TrailState {
				public TrailRenderer 	trailRenderer;
				public float 			time;
				
				public TrailState(TrailRenderer trailRenderer){
					this.trailRenderer = trailRenderer;
					this.time = trailRenderer.time;
				}
			}
		#endregion
	}
}
