using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// The camera of the main menu; its Animator moves it between the states "Back", "Side",
    /// "TrackType" and "TrackTypeToSide". It makes itself the menu camera of RaceAnywhere.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class MenuCameraBehaviour : MonoBehaviour
    {
        public Animator animator;

        private void Awake()
        {
            if (this.animator == null)
                this.animator = GetComponent<Animator>();
        }

        private void Start()
        {
            RaceAnywhere.Instance.menuCam = this;
        }
    }
}
