/*
 * Counts elapsed time from _start and reports each update that passes _end, through its return
 * value and an optional callback, optionally wrapping the counter back.
 */
using System;
using UnityEngine;

[ Serializable ]
public class Timer {
		public Delegate         	onTimerFlip;
        public float                _start = 0;
        public float                _current = 0;
        public float                _end = 1;
        public bool                 _resetCounter = true;
        public bool                 _passCounterModulo = true;
        
        public Timer(float start, float end){
            _start = start;
            _end = end;
            Reset();
        }
        
        public void Reset(){
            _current = _start;
        }
        
        public bool Update(){
            return Update(Time.deltaTime);
        }
        
        public bool Update(float dTime){
            _current += dTime;
            // With start 0 and end 1, current 0.9 plus 0.3 gives 1.2, which exceeds 1; with modulo
            // on it becomes 0.2, otherwise 0, and true is returned. Reaching exactly _end does not
            // count, and without reset every later update returns true.
            if(_end < _current){
                if (_resetCounter){
                    _current = _start + (_passCounterModulo ? _current % _end : 0);
                }
				OnTimerFlip();
                return true;
            }
            return false;
        }
		
		private void OnTimerFlip(){
			if (onTimerFlip != null){
				// DynamicInvoke is called with no arguments, so the delegate must take no
				// parameters.
				onTimerFlip.DynamicInvoke();
			}	
		}
}
