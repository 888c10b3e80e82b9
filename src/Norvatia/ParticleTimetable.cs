/*
 * Emits particle bursts on a schedule, where each TimeSlot gives a time in seconds and a particle
 * count. OnEnable sorts the list by time and starts the clock at zero, or, when setIndex is on, at
 * the time of a chosen slot. Update advances the clock, emits every slot that is due, in order,
 * and disables the component once all slots are spent, so enabling it again restarts the schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Norvatia
{
    public class ParticleTimetable : MonoBehaviour
    {
        #region Fields

        public ParticleSystem particleSystem;
        private float crtSecond;
        private int crtIndex;

        public bool setIndex = false;
        public int setIndexTo = 0;
        public List<TimeSlot> timetable = new List<TimeSlot>(0);

        #endregion Fields

        #region Methods

        private void OnEnable()
        {
            if (particleSystem == null)
            {
                particleSystem = this.GetComponent<ParticleSystem>();
                if (particleSystem == null)
                {
                    this.enabled = false;
                    return;
                }
            }

            if (timetable == null)
            {
                this.enabled = false;
                return;
            }
            Sort();

            // The index is clamped into the list, so setIndexTo 7 with 3 slots becomes 2. The
            // clock jumps to that slot's time, so the slot fires on the next Update.
            if (setIndex && 0 < timetable.Count)
            {
                setIndexTo = Mathf.Clamp(setIndexTo, 0, timetable.Count - 1);

                crtSecond = timetable[setIndexTo].time;
                crtIndex = setIndexTo;
            }
            else
            {
                crtSecond = 0;
                crtIndex = 0;
            }
        }

        private void Sort()
        {
            timetable.Sort((a, b) => a.time.CompareTo(b.time));
        }

        private void Update()
        {
            crtSecond += Time.deltaTime;
            // Several slots due in the same frame all fire in that frame. A null slot halts the
            // loop at its index.
            while (crtIndex < timetable.Count && timetable[crtIndex] != null && timetable[crtIndex].time <= crtSecond)
            {
                particleSystem.Emit(timetable[crtIndex].burst);
                ++crtIndex;
            }

            // An empty timetable disables the component on its first Update.
            if (timetable.Count <= crtIndex)
            {
                this.enabled = false;
            }
        }

        #endregion Methods

        [Serializable]
        public class TimeSlot
        {
            #region Fields

            public float time;
            public int burst;

            #endregion Fields
        }
    }
}
