using System;
using System.Collections.Generic;
using UnityEngine;
using Norvatia;
using Happy.Feedback_;

namespace SYNEVO
{
    /// <summary>
    /// The race of a race scene. RaceState calls SetIntroState once the scene is loaded: the
    /// selected track is built on the scene's shape, analysed by its CourseManager and marked, the
    /// car and the race camera are spawned and the countdown of the "RaceStart" panel plays. The
    /// race starts when the countdown is over; the car follows the track at the speed the player's
    /// touch gives it, slowed before curves and after missed drift points, boosted on straights.
    /// After the last lap the results take over (RaceAnywhere.FinishRace).
    /// </summary>
    public class RaceBehaviour : MonoBehaviour
    {
        private const string LOG_TAG = "Race";

        private enum State
        {
            None,
            Countdown,
            Racing,
            Finished
        }

        public CourseManager courseManager;
        public MegaShape trackShape;
        public MegaShapeFollow follower;
        /// <summary>
        /// Shows the track's photo, where the track has one.
        /// </summary>
        public Renderer ground;

        public int laps = 3;
        /// <summary>
        /// World units for the height of the photo the track was drawn on.
        /// </summary>
        public float trackScale = 200f;
        /// <summary>
        /// Distance ahead on the track that gives the car's heading.
        /// </summary>
        public float headingDistance = 1f;

        public TimeSpan duration;
        public List<int> lapTimes = new List<int>();
        public bool isRestarting;

        public bool dontUseLaps { get; set; }

        /// <summary>
        /// Zero-based.
        /// </summary>
        public int CurrentLap { get; private set; }

        public CarBehaviour Car { get; private set; }

        /// <summary>
        /// Metres driven since the start.
        /// </summary>
        public float Distance { get; private set; }

        /// <summary>
        /// Metres per second.
        /// </summary>
        public float Speed { get; private set; }

        private State mState = State.None;
        private bool mPaused;
        private float mLapTime;
        private float mTrackLength;
        private CourseManager.CurveInformation mDriftedCurve;
        private UIPanel mCountdownPanel;
        private Animator mCountdown;

        public void SetIntroState()
        {
            TrackData track = RaceAnywhere.Instance.trackController.LoadTrack(RaceAnywhere.Instance.GetSelectedTrackId());
            SurfaceType surface = RaceAnywhere.Instance.GetSelectedSurfaceType();
            if (track != null)
            {
                if (track.type != SurfaceType.None)
                    surface = track.type;
                this.BuildTrack(track);
            }

            this.courseManager.megaShape = this.trackShape;
            this.courseManager.megaFollower = this.follower;
            this.courseManager.ReadShapeNow();
            this.mTrackLength = this.trackShape.splines[0].length;
            this.PlaceMarkers(track);

            this.Car = Factory.CreateCar(RaceAnywhere.Instance.GetSelectedCarType(), surface);
            Factory.CreateRaceCamera(this.Car.transform);
            this.Speed = Conversion.kmh2ms(this.Car.minVelocity);
            this.MoveCar();

            this.lapTimes = new List<int>();
            this.CurrentLap = 0;
            this.mCountdownPanel = RaceAnywhere.Instance.UI.GetPanel("RaceStart");
            this.mCountdown = this.mCountdownPanel.GetAnimator("PanelRaceStart");
            this.mState = State.Countdown;
            Feedback.Log(LOG_TAG, "Race on a track of {0:0} m, {1} laps", this.mTrackLength, this.laps);
        }

        /// <summary>
        /// The drawn points on the scene's shape, smoothed as the track builder does, with the
        /// photo as the ground.
        /// </summary>
        private void BuildTrack(TrackData track)
        {
            if (track.points != null && 3 <= track.points.Length)
            {
                Vector3[] points = Conversion.GetVector3ArrayFrom(track.points, new Vector2(this.trackScale, this.trackScale));
                this.trackShape.BuildSpline(0, points, true);
                TrackBuilderBehaviour.SmoothTrack(this.trackShape);
            }
            if (this.ground != null && !string.IsNullOrEmpty(track.imageId))
            {
                RaceAnywhere.Instance.trackController.LoadTrackImage(track, texture => {
                    this.ground.material.mainTexture = texture;
                }, error => {
                    Feedback.Warning(LOG_TAG, error);
                });
            }
        }

        private void PlaceMarkers(TrackData track)
        {
            Factory.CreateStartFinishInteractable(this.follower.GetPosDist(0f), SYNEVOUtils.GetFollowerDirection(this.follower, 0f, this.headingDistance), this.courseManager.GetCurveInformation(0f));

            if (track == null || !track.dontUseDriftPoints)
            {
                foreach (CourseManager.CurveInformation curve in this.courseManager.CurveArray)
                {
                    if (curve.type == CurveType.None)
                        continue;
                    float apex = curve.distanceBeginning + this.courseManager.GetNormalizedApexPosition(curve) * curve.length;
                    Factory.CreateDriftBoostPoint(this.follower.GetPosDist(apex), SYNEVOUtils.GetFollowerDirection(this.follower, apex, this.headingDistance), curve, true);
                }
            }

            if (track == null || !track.dontUseBoostAreas)
            {
                CourseManager.CourseTweaks tweaks = this.courseManager.tweaks;
                foreach (CourseManager.StraightInformation straight in this.courseManager.StraightArray)
                {
                    if (straight.length < tweaks.boostAreaMinLength)
                        continue;
                    float start = straight.distanceBeginning + tweaks.boostAreaBeginning * Mathf.Min(straight.length, tweaks.boostAreaMaxLength);
                    Factory.CreateBoostAreaArrow(this.follower.GetPosDist(start), SYNEVOUtils.GetFollowerDirection(this.follower, start, this.headingDistance), straight, true);
                }
            }
        }

        public void PauseRace(bool pause)
        {
            this.mPaused = pause;
        }

        private void Update()
        {
            if (this.mPaused || this.isRestarting)
                return;

            if (this.mState == State.Countdown)
            {
                // The countdown is over once the shown "RaceStart" panel has played it out.
                if (this.mCountdownPanel.shown && 1f <= this.mCountdown.GetCurrentAnimatorStateInfo(0).normalizedTime)
                {
                    this.mState = State.Racing;
                    // The block of the race button (UIPanel.BlockInteractablesManually) holds until
                    // the race runs; from now on the click timer lifts it again.
                    RaceAnywhere.Instance.UI.blockManually = false;
                    RaceAnywhere.Instance.UI.GetPanel("InGame");
                }
            }
            else if (this.mState == State.Racing)
            {
                this.Drive(Time.deltaTime);
            }
        }

        /// <summary>
        /// One step of the race: the player's touch, the areas of the course, the car's move and
        /// the laps.
        /// </summary>
        private void Drive(float dTime)
        {
            CarBehaviour car = this.Car;
            float distance = this.Distance % this.mTrackLength;
            float normalized;
            bool touching = Input.GetMouseButton(0);
            bool inDriftPoint = this.courseManager.IsInCurveDriftPoint(distance);
            bool inBoostArea = this.courseManager.InStraightBoostArea(distance, out normalized);

            if (Input.GetMouseButtonDown(0))
            {
                RaceTutorialController.Mode action = inDriftPoint ? RaceTutorialController.Mode.Drift
                    : (inBoostArea ? RaceTutorialController.Mode.Boost : RaceTutorialController.Mode.Accelerate);
                RaceAnywhere.Instance.raceTutorialController.OnUserAction(action);
            }

            bool boosting = touching && inBoostArea;
            float maxSpeed = Conversion.kmh2ms(boosting ? car.maxVelocityBoost : car.maxVelocity);
            float drift = 0f;
            CourseManager.CurveInformation curve = this.courseManager.GetCurveInformation(distance);
            if (curve == null)
                this.mDriftedCurve = null;
            if (touching && inDriftPoint)
            {
                this.mDriftedCurve = curve;
                drift = 1f;
            }

            // The touch accelerates, fully from a stand and less near the top speed; a boost
            // raises the top speed and accelerates twice as hard. Above the top speed, e.g. after
            // a boost, the car slows down to it.
            if (touching)
                this.Speed += (boosting ? 2f : 1f) * car.maxAcceleration * car.accelerationCurve.Evaluate(1f - this.Speed / maxSpeed) * dTime;
            if (maxSpeed < this.Speed)
                this.Speed = Mathf.Max(maxSpeed, this.Speed - car.maxDeceleration * dTime);

            if (this.courseManager.InCurveDecelerationArea(distance, out normalized))
            {
                this.Speed -= car.maxDeceleration * car.decelerationCurve.Evaluate(normalized) * dTime;
            }
            else if (curve != this.mDriftedCurve && this.courseManager.InCurvePenaltyArea(distance, out normalized))
            {
                this.Speed -= car.maxDeceleration * normalized * dTime;
            }
            this.Speed = Mathf.Max(this.Speed, Conversion.kmh2ms(car.minVelocity));

            this.Distance += this.Speed * dTime;
            this.mLapTime += dTime;
            this.MoveCar();
            car.SetDriftFactor(drift * 0.5f, 1f);
            car.SetDriveParticleFactor(this.Speed / maxSpeed, 1f);
            car.SetDriftBoostParticleFactor(curve != null && curve == this.mDriftedCurve && !inDriftPoint ? 1f : 0f, 1f);
            car.SetLightTrailTime(boosting ? 1f : 0f);

            this.CountLaps();
        }

        private void MoveCar()
        {
            this.Car.transform.position = this.follower.GetPosDist(this.Distance);
            Vector3 heading = SYNEVOUtils.GetFollowerDirection(this.follower, this.Distance, this.headingDistance);
            if (heading != Vector3.zero)
                this.Car.transform.rotation = Quaternion.LookRotation(heading, Vector3.up);
        }

        /// <summary>
        /// A lap is over at the start line; its time is kept in milliseconds unless laps are not
        /// counted. The race is over after the last lap.
        /// </summary>
        private void CountLaps()
        {
            if (this.Distance < (this.CurrentLap + 1) * this.mTrackLength)
                return;
            if (this.dontUseLaps)
            {
                this.Distance -= this.mTrackLength;
                return;
            }
            this.lapTimes.Add(Mathf.RoundToInt(this.mLapTime * 1000f));
            this.mLapTime = 0f;
            Feedback.Log(LOG_TAG, "Lap {0} in {1}", this.CurrentLap + 1, SYNEVOUtils.FormatTimeMs(this.lapTimes[this.CurrentLap], false));
            if (this.CurrentLap + 1 < this.laps)
            {
                this.CurrentLap++;
                return;
            }
            int total = 0;
            foreach (int lapTime in this.lapTimes)
                total += lapTime;
            this.duration = TimeSpan.FromMilliseconds(total);
            this.mState = State.Finished;
            RaceAnywhere.Instance.FinishRace();
        }
    }
}
