using System;
using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// A car of the menu's car selection. Playing its Animator state "Race" drives it out of the
    /// menu; EventRaceAnimationFinsihed is raised once that clip is over.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class SelectableCarBehaviour : MonoBehaviour
    {
        public event Action<SelectableCarBehaviour> EventRaceAnimationFinsihed;

        public Animator animator;
        public CarType carType = CarType.PoloRWRC;

        private void Awake()
        {
            if (this.animator == null)
                this.animator = GetComponent<Animator>();
        }

        private void Update()
        {
            // Raised while "Race" is over and someone listens; listeners unsubscribe when called.
            AnimatorStateInfo state = this.animator.GetCurrentAnimatorStateInfo(0);
            if (this.EventRaceAnimationFinsihed != null && state.IsName("Race") && 1f <= state.normalizedTime)
                this.EventRaceAnimationFinsihed(this);
        }
    }
}
