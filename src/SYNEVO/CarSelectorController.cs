using System.Collections;
using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// The car carousel of the main menu: one car is shown at a time and stepped through with next
    /// and previous; the car shown is the selected car type of RaceAnywhere.
    /// </summary>
    public class CarSelectorController : MonoBehaviour
    {
        public static CarSelectorController Instance { get; private set; }

        public SelectableCarBehaviour[] cars = new SelectableCarBehaviour[0];
        public string carOutSoundId = "CarOut";

        private int mActiveIndex;

        public SelectableCarBehaviour ActiveCar
        {
            get { return this.cars[this.mActiveIndex]; }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// Starts at the selected car type, so coming back to the menu shows the car raced last.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < this.cars.Length; i++)
            {
                if (this.cars[i].carType == RaceAnywhere.Instance.GetSelectedCarType())
                    this.mActiveIndex = i;
            }
            this.ShowActiveCar();
        }

        public void onNextCarClicked()
        {
            this.mActiveIndex = (this.mActiveIndex + 1) % this.cars.Length;
            this.ShowActiveCar();
        }

        public void onPreviousCarClicked()
        {
            this.mActiveIndex = (this.mActiveIndex + this.cars.Length - 1) % this.cars.Length;
            this.ShowActiveCar();
        }

        /// <summary>
        /// Back from the car selection to the track selection, the way UITrackSelectionPanel.OnCarSelect came.
        /// </summary>
        public void onBackSelected()
        {
            UIPanel carSelect = RaceAnywhere.Instance.UI.GetPanel("CarSelect", false, false);
            if (carSelect != null)
            {
                carSelect.HidePanel();
                carSelect.SetPornCamState("Back");
            }
            RaceAnywhere.Instance.UI.GetPanel("TrackSelect");
        }

        /// <summary>
        /// Ends the selection: the active car is the selected one and goes back to idle.
        /// </summary>
        public void FinishSelecting()
        {
            RaceAnywhere.Instance.SetSelectedCarType(this.ActiveCar.carType);
            this.ActiveCar.animator.Play("Idle");
        }

        public void PlayCarOutSound()
        {
            AudioController.Play(this.carOutSoundId);
        }

        /// <summary>
        /// Plays the "Value" state of the active car after the delay, once the car selection shows.
        /// </summary>
        public IEnumerator Co_PlayValueAnimationDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.ActiveCar.animator.Play("Value");
        }

        private void ShowActiveCar()
        {
            for (int i = 0; i < this.cars.Length; i++)
                this.cars[i].gameObject.SetActive(i == this.mActiveIndex);
            RaceAnywhere.Instance.SetSelectedCarType(this.ActiveCar.carType);
        }
    }
}
