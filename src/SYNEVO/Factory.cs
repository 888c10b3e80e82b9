/*
 * Static helpers that build game objects from prefabs under Resources and set up their starting
 * state. Cars go through CreateCar, which picks a prefab by car type and ghost flag, resets the
 * transform, and then calls SetupCarEffects. SetupCarEffects picks surface-specific particle
 * prefabs, hands them to the car, and places them under the car model. Track markers are placed
 * and oriented along a direction and linked to their curve or straight segment. Challenges get an
 * id hashed from device, track, result and time data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SYNEVO;
using SYNEVO.Controller;
namespace SYNEVO{
	public class Factory : MonoBehaviour {
		
		public static string GetNewUsername()
		{
			// The name is the SHA-1 hex of the current Facebook user id. The same user therefore
			// always gets the same 40-character name, whatever the device.
			return IdProvider.GetShaHashStringFor(RaceAnywhere.Instance.FB.CurrentUser.Id);
		}
		
		public static Norvatia.MusicPlayer CreateMusicPlayer()
		{
			return Object.Instantiate(Resources.Load<Norvatia.MusicPlayer>("MusicPlayer")) as Norvatia.MusicPlayer;
		}
		
		public static Norvatia.AudioPlayer CreateAudioPlayer()
		{
			return Object.Instantiate(Resources.Load<Norvatia.AudioPlayer>("AudioPlayer")) as Norvatia.AudioPlayer;
		}
		
		public static AudioListener CreateAudioListener()
		{
			return Object.Instantiate(Resources.Load<AudioListener>("AudioListener")) as AudioListener;
		}		
		
		public static AudioController CreateAudioController()
		{
			return Object.Instantiate(Resources.Load<AudioController>("AudioController")) as AudioController;
		}
		
		public static void CreateEventSystem()
		{
			// The prefab is loaded without a type, so the clone is cast to GameObject before it is
			// moved to the world origin.
			GameObject eventSystem = Object.Instantiate(Resources.Load("UI/EventSystem")) as GameObject;
			eventSystem.transform.position = Vector3.zero;
		}
		
		public static RaceCameraBehaviour CreateRaceCamera(Transform target)
		{
			RaceCameraBehaviour cam = Object.Instantiate(Resources.Load<RaceCameraBehaviour>("DynamicRaceCamera")) as RaceCameraBehaviour;
			// The camera follows the given target through its copyTransformParameters, set here
			// before the camera is returned.
			cam.copyTransformParameters.target = target;
			return cam;
		}
		
		/// <summary>
		/// Each case builds a path from "Car/", an optional "Ghost" prefix and a model name. For
		/// example, a ghost PoloGTI loads "Car/GhostPoloGTIBehaviour". Car types without a case
		/// throw SYNEVOException, so no car object is created for them.
		/// </summary>
		public static CarBehaviour CreateCar(CarType cartype, SurfaceType surfacetype, bool ghost=false)  {
            CarBehaviour car;
			switch (cartype) {
			case CarType.Polo:
                car = Object.Instantiate(Resources.Load(
                    string.Format("Car/{0}PoloBehaviour", ghost ? "Ghost" : string.Empty),typeof(CarBehaviour))) as CarBehaviour;
				break;
			case CarType.PoloGTI:
                car = Object.Instantiate(Resources.Load(
                    string.Format("Car/{0}PoloGTIBehaviour", ghost ? "Ghost" : string.Empty),typeof(CarBehaviour))) as CarBehaviour;
				break;
			case CarType.PoloRWRC:
                car = Object.Instantiate(Resources.Load(
                    string.Format("Car/{0}PoloRBehaviour",ghost ? "Ghost" : string.Empty),typeof(CarBehaviour))) as CarBehaviour;
				break;
			default:
				throw new SYNEVOException(string.Format("Given CarType {0} does not have a prefab assigned!", cartype));
			}
			// The spawned car is reset to the origin with no rotation and unit scale, whatever the
			// prefab had stored. Callers place it afterwards.
			car.transform.position = Vector3.zero;
			car.transform.rotation = Quaternion.identity;
			car.transform.localScale = Vector3.one;
			
			SetupCarEffects(car, surfacetype);
			
			return car;
		}
		
		/// <summary>
		/// Each surface type has its own pair of drive and drift particle prefabs, and there is one
		/// shared drift-boost prefab. A surface type without a case throws before anything is
		/// instantiated.
		/// </summary>
		public static void SetupCarEffects(CarBehaviour car, SurfaceType surfacetype)
		{
			Norvatia.ParticleEmissionAdapter drive_effect,drift_effect;
			switch(surfacetype)
			{
			case SurfaceType.Tarmac:
				drive_effect = Object.Instantiate(Resources.Load("Effects/PFXDriveTarmac", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				drift_effect = Object.Instantiate(Resources.Load("Effects/PFXDriftTarmac", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				break;
			case SurfaceType.Gravel:
				drive_effect = Object.Instantiate(Resources.Load("Effects/PFXDriveGravel", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				drift_effect = Object.Instantiate(Resources.Load("Effects/PFXDriftGravel", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				break;
			case SurfaceType.Mud:
				drive_effect = Object.Instantiate(Resources.Load("Effects/PFXDriveMud", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				drift_effect = Object.Instantiate(Resources.Load("Effects/PFXDriftMud", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				break;
			case SurfaceType.Snow:
				drive_effect = Object.Instantiate(Resources.Load("Effects/PFXDriveSnow", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				drift_effect = Object.Instantiate(Resources.Load("Effects/PFXDriftSnow", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
				break;
			default:
				throw new SYNEVOException(string.Format("Given SurfaceType {0} does not have a prefab assigned!", surfacetype));			
			}
			
			Norvatia.ParticleEmissionAdapter drift_boost_effect = Object.Instantiate(Resources.Load("Effects/PFXDriftBoost", typeof(Norvatia.ParticleEmissionAdapter))) as Norvatia.ParticleEmissionAdapter;
			
			// The effects are handed to the car first and parented to the model afterwards. Both
			// steps must happen for the car to control effects that also move with it.
			car.InitDriftParticles(drive_effect, drift_effect, drift_boost_effect);
			
			// Setting transform.parent keeps the world position, so the following lines reset the
			// local position to put each effect at the car model's origin.
			drive_effect.transform.parent = car.carModel.transform;
			drift_effect.transform.parent = car.carModel.transform;
			drift_boost_effect.transform.parent = car.carModel.transform;

			drive_effect.transform.localPosition = Vector3.zero;
			// Each effect keeps its prefab's local Euler angles, with only the Y component passed
			// as -90 through SetY.
			drive_effect.transform.localRotation = Quaternion.Euler(drive_effect.transform.localRotation.eulerAngles.SetY(-90));
			drift_effect.transform.localPosition = Vector3.zero;
			drift_effect.transform.localRotation = Quaternion.Euler(drift_effect.transform.localRotation.eulerAngles.SetY(-90));
			drift_boost_effect.transform.localPosition = Vector3.zero;
			drift_boost_effect.transform.localRotation = Quaternion.Euler(drift_boost_effect.transform.localRotation.eulerAngles.SetY(-90));
			
			// The speed trail is not parented or positioned here; only InitLightTrail receives it.
			TrailRenderer speedTrail_effect = Object.Instantiate(Resources.Load<TrailRenderer>("Effects/SpeedTrail")) as TrailRenderer;
			car.InitLightTrail(speedTrail_effect);
		}
		
		/// <summary>
		/// The challenger is the current Facebook user, and the lap-time list is stored as given.
		/// </summary>
		public static ChallengeData CreateChallenge(TrackData trackData, List<int> lapTimes, CarType carType, CarColor carColor)
		{
			// The id hashes the device id, track id, track image id, the sum of the lap times, car
			// type, car colour and the current UTC time. Because of the time, two calls with the
			// same inputs give different ids, unless the clock reading is identical.
			return new ChallengeData() {
				id =  IdProvider.GetShaHashStringFor(SystemInfo.deviceUniqueIdentifier+trackData.id+trackData.imageId+lapTimes.Sum()+carType+carColor+System.DateTime.UtcNow),
				type = ChallengeType.Challenge,
				challengerId = RaceAnywhere.Instance.FB.CurrentUser.Id,
				trackId = trackData.id,
				lapTimes = lapTimes,
				carType = carType,
				carColor = carColor
			};
		}
		
		public static TrackInteractableBehaviour CreateStartFinishInteractable(Vector3 position, Vector3 direction, CourseManager.CurveInformation segmentInformation)
		{
			TrackInteractableBehaviour interactable = Object.Instantiate(Resources.Load<TrackInteractableBehaviour>("Track/StartFinish")) as TrackInteractableBehaviour;
			interactable.transform.position = position;
			// The marker faces along the given direction, with world up as its up axis.
			interactable.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
			interactable.curve = segmentInformation;
			return interactable;
		}
		
		public static TrackInteractableBehaviour CreateDriftBoostPoint(Vector3 position, Vector3 direction, CourseManager.CurveInformation segmentInformation, bool enabled)
		{
			TrackInteractableBehaviour interactable = Object.Instantiate(Resources.Load<TrackInteractableBehaviour>("Track/DriftPoint")) as TrackInteractableBehaviour;
			interactable.transform.position = position;
			interactable.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
			interactable.curve = segmentInformation;
			// Drift points can start inactive. The object still exists and keeps its curve link,
			// so it can be activated later.
			interactable.gameObject.SetActive(enabled);
			return interactable;
		}
		
		public static TrackInteractableBehaviour CreateBoostAreaArrow(Vector3 position, Vector3 direction, CourseManager.StraightInformation segmentInformation, bool enabled)
		{
			TrackInteractableBehaviour interactable = Object.Instantiate(Resources.Load<TrackInteractableBehaviour>("Track/SpeedArea")) as TrackInteractableBehaviour;
			interactable.transform.position = position;
			interactable.transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
			interactable.straight = segmentInformation;
			interactable.gameObject.SetActive(enabled);
			return interactable;
		}
	}
}
