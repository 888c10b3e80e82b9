/*
 * Lets sliders in the debug GUI drive a car's drive and drift effects every frame. Start uses the
 * assigned car or spawns one from the factory, and disables the component if neither yields a car.
 * Update feeds the velocity slider to the drive particles and the drift slider, scaled by
 * velocity, to the car's yaw and drift particles.
 */
using Norvatia;
using UnityEngine;

namespace SYNEVO
{
	public class CarEffectsTestBehaviour : MonoBehaviour
	{
		[Tooltip("If car is already set, no other one will be spawned on Start.")]
		public CarBehaviour car;
		public CarType carToSpawn = CarType.Polo;
		public SurfaceType onSurface = SurfaceType.Tarmac;
		
		private float velocityFactor = 0;
		private float driftFactor = 0;
		
		// [BEGIN] Unity Life-cycle
		private void Start()
		{
			SetupCar();
		}
		
		private void Update()
		{
			car.SetDriveParticleFactor(CalculateVelocityFactor(), 0);
			car.SetDriftFactor(CalculateDriftFactor(), 0);
		}
		// [END] Unity Life-cycle
		
		private void SetupCar()
		{
			if(car == null)
			{
				car = Factory.CreateCar(carToSpawn, onSurface, false);
			}
			
			if(car == null)
			{
				Debug.LogError("No CarBehaviour in scene!");
				// Disabling stops Update, which would otherwise use a null car every frame.
				enabled = false;
				return;
			}
		}
		
		// [BEGIN] Debug UI
		private void OnGUI() 
		{
			GUILayout.Label(string.Format("Velocity factor ({0}):", velocityFactor.ToString("0.00")));
			velocityFactor = GUILayout.HorizontalSlider(velocityFactor, 0, 1);
			
			GUILayout.Label(string.Format("Drift factor ({0}):", driftFactor.ToString("0.00")));
			driftFactor = GUILayout.HorizontalSlider(driftFactor, -1, 1);
		}
		// [END] Debug UI
		
		private float CalculateVelocityFactor()
		{
			return velocityFactor;
		}
		
		private float CalculateDriftFactor()
		{
			// Drift scales with speed: a drift slider of -1 at velocity 0.5 gives -0.5, which is
			// -45 degrees of extra yaw, and zero speed means no drift.
			return driftFactor * velocityFactor;
		}
	}
}
