/*
 * Drives a car model's visual state from outside calls. SetDriftFactor yaws the model around Y
 * away from a base angle and passes the same factor on to the drift particles. Three particle
 * methods hand an absolute factor and a clamped direction value to the adapters stored by
 * InitDriftParticles, and each one does nothing until its adapter is set. InitLightTrail attaches
 * a trail renderer to the model, and Update then eases the trail's time toward the value last
 * given to SetLightTrailTime.
 */
using UnityEngine;
using Norvatia;

public class CarBehaviour : MonoBehaviour
{
	// [BEGIN] Props
	public Transform carModel;
	/// <summary>
	/// Added to the model's local Y angle on every SetDriftFactor call, so a drift factor of 0
	/// leaves the model at exactly this angle.
	/// </summary>
	public float carModelYRotFix = -90f;
	
	public Transform steerTurnFrontLeft;
	public Vector3 steerTurnFrontLeftRotationAxis = Vector3.up;
	public Vector3 steerTurnFrontLeftRotationOffset = Vector3.zero;
	
	public Transform steerTurnFrontRight;
	public Vector3 steerTurnFrontRightRotationAxis = Vector3.up;
	public Vector3 steerTurnFrontRightRotationOffset = Vector3.zero;

	/* Wheel Speed Controlling algorithm */

	[Tooltip("Unit is km/h")]
	public float minVelocity = 60;
	[Tooltip("Unit is km/h")]
	public float maxVelocity = 120;
	[Tooltip("Unit is km/h")]
	public float maxVelocityBoost = 160;
	
	public Transform wheelFrontLeft;
	public Transform wheelFrontRight;
	public Transform wheelRearLeft;
	public Transform wheelRearRight;

	public AnimationCurve maxVelocityUponDotCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve accelerationCurve = AnimationCurve.EaseInOut(1f, 1f, 0f, 0f);
	[Tooltip("Unit is m/s^2")]
	public float maxAcceleration = 10;
	public AnimationCurve decelerationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	[Tooltip("Unit is m/s^2")]
	public float maxDeceleration = 10;
	public float maxDriftAngle = 45;
	public AnimationCurve velocityDriftCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve cornerDriftCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	
	public void SetDriftFactor(float driftFactor, float directionalDotProduct)
	{
		Vector3 curRot = carModel.transform.localRotation.eulerAngles;
		// The factor is scaled to degrees and added to the base yaw, with no clamp: with the
		// default -90, a factor of 0.5 gives -45 and a factor of -1 gives -180. X and Z keep their
		// current Euler values.
		curRot.y = carModelYRotFix + driftFactor * 90;
		carModel.transform.localRotation = Quaternion.Euler(curRot);
	
		// The signed factor goes on, and SetDriftParticleFactor takes its absolute value, so
		// drifting to either side emits equally.
		SetDriftParticleFactor(driftFactor, directionalDotProduct);
	}
	
	private ParticleEmissionAdapter driveParticlesAdapter = null;
	private ParticleEmissionAdapter driftParticlesAdapter = null;
	private ParticleEmissionAdapter driftBoostParticlesAdapter = null;
	public void InitDriftParticles(
		ParticleEmissionAdapter drive, 
		ParticleEmissionAdapter drift, 
		ParticleEmissionAdapter driftBoost)
	{
		driveParticlesAdapter = drive;
		driftParticlesAdapter = drift;
		driftBoostParticlesAdapter = driftBoost;
	}

	public void SetDriftParticleFactor(float factor, float dirDotProd)
	{
		if(driftParticlesAdapter  == null) return;
		
		// A negative factor maps to the same emission strength as the positive one, and the
		// direction value is held to [-1, 1] before it reaches the adapter.
		factor = Mathf.Abs(factor);
		dirDotProd = Mathf.Clamp(dirDotProd, -1, 1);
		driftParticlesAdapter.SetEmissionRate(factor, dirDotProd);
	}
	
	public void SetDriftBoostParticleFactor(float factor, float dirDotProd)
	{
		if(driftBoostParticlesAdapter  == null) return;
		
		factor = Mathf.Abs(factor);
		dirDotProd = Mathf.Clamp(dirDotProd, -1, 1);
		driftBoostParticlesAdapter.SetEmissionRate(factor, dirDotProd);
	}

	public void SetDriveParticleFactor(float factor, float dirDotProd)
	{
		if(driveParticlesAdapter  == null) return;
		
		factor = Mathf.Abs(factor);
		dirDotProd = Mathf.Clamp(dirDotProd, -1, 1);
		driveParticlesAdapter.SetEmissionRate(factor, dirDotProd);
	}
	
	private TrailRenderer lightTrail = null;
	/// <summary>
	/// -1 marks that no aim has been given yet.
	/// </summary>
	private float lightTrailAimLivetime = -1f;
	
	// [END] Props


	// [BEGIN] Unity Life-cycle
	private void Awake()
	{
	}
	
	private void Update()
	{
		// Lerp with Time.deltaTime closes a frame-sized fraction of the remaining gap each frame,
		// about 1/60 of it at 60 fps, so the time approaches the aim gradually rather than jumping
		// to it.
		if(lightTrail != null)
		{
			// Eases toward a set aim; while the aim is still -1 the trail keeps its time.
			if(lightTrailAimLivetime != -1)
				lightTrail.time = Mathf.Lerp(lightTrail.time, lightTrailAimLivetime, Time.deltaTime);
		}
	}
	// [END] Unity Life-cycle
	
	// [BEGIN] Light Trail
	public void InitLightTrail(TrailRenderer trailRenderer)
	{
		lightTrail = trailRenderer;
		// As a child of the model the trail also follows the drift yaw. carModel must be assigned
		// before this call, and the trail sits 7 units up the model's local Y with no extra
		// rotation.
		lightTrail.transform.parent = carModel;
		lightTrail.transform.localPosition = Vector3.up*7;
		lightTrail.transform.localRotation = Quaternion.identity;
	}
	
	public void SetLightTrailTime(float time)
	{
		// Not applied to the trail here; Update eases toward it over later frames, and passing -1
		// stops the easing.
		lightTrailAimLivetime = time;
	}
	// [END] Light Trail
}
