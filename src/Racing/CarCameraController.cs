/*
 * Drives a chase camera for a car. Init caches the target's transform and rigidbody and collects
 * its CarCameraPoint children. Each LateUpdate, UpdateStates eases speed, steering, spin and
 * in-air values into factors that the field-of-view, position and look-at steps then read in that
 * order. The current point's kind picks the position rule: only rear points are computed, while
 * other points are used as placed. The look direction comes from the car, its velocity, the point
 * or a look-ahead spot, and roll is added last. Writes go to the camera's rigidbody when it has
 * one, else to its transform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Racing
{
	[RequireComponent (typeof (Camera))]
	public class CarCameraController : MonoBehaviour
	{   
		public GameObject _target;
		public Transform _frontLeftWheel;
		public ELookType _lookType;
		public EPositions _initPosition;

		public bool freeLookAround;

		[HideInInspector]
		public bool useCustomRearPos;

		public bool _useRearPanRestriction;
		public bool useRollOnSteering = true;
		public bool useRollOnDrifting = true;

		public float rollMAX = 10f;
		public float rollLerp = 1f;

		public AnimationCurve rollCurve = AnimationCurve.Linear (-1f, -1f, 1f, 1f);

		public AnimationCurve rollVelRelCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);

		public EPositioningType _positioningType = EPositioningType.CameraPoint;

		public Vector3 lookAheadOffset = new Vector3 (0f, 1f, 10f);
		public Vector3 lookAheadModifier = new Vector3 (10f, 0f, 2f);

		public AnimationCurve lookAheadVelocityCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
		public AnimationCurve lookAheadSteeringCurve = AnimationCurve.Linear (-1f, -1f, 1f, 1f);

		public bool useRSLookAround = true;
		public bool invertRSLookAround = true;
		public float lookBehindYAxisLimit = 0.5f;

		/// <summary>
		/// rSInput holds the newest stick value from CustomLook, and rSPreInput holds the smoothed
		/// value from the previous frame.
		/// </summary>
		Vector2 rSInput = Vector2.zero;
		Vector2 rSPreInput = Vector2.zero;
		public Vector2 freeLookSpeed = Vector2.one;

		public float RSLookInputLerp = 3f;
		public Vector3 lookAheadRSOffset = new Vector3 (100f, 0f, 100f);

		public bool useLookAtCarAngularVelocity = true;

		public float lookAtCarAngularVelocityMax = 2f;

		public AnimationCurve lookAtCarAngularVelocityCurve = AnimationCurve.EaseInOut (0.25f, 0f, 1f, 1f);

		public bool useLookAtCarVelocity = true;

		public AnimationCurve lookAtCarVelocityCurve = AnimationCurve.EaseInOut (0.0f, 0f, 0.05f, 1f);

		public bool useLookAtCarOffGround = true;

		public AnimationCurve lookAtCarOffGroundCurve = AnimationCurve.EaseInOut (0.0f, 0f, 1f, 1f);

		[HideInInspector]
		public Vector3 customRearPos = Vector3.zero;
		[HideInInspector]
		public AnimationCurve3 customRearPosCurve = AnimationCurve3.Linear (0f, 0f, 1f, 1f);
		/// <summary>
		/// Static, so every controller shares this box; ChangeCustomRearPosition clamps
		/// customRearPos to it.
		/// </summary>
		[HideInInspector]
		static Vector3 customRearPosArea = new Vector3 (5f, 5f, 5f);

		public float rearDistanceMin = 1f;
		public float rearDistanceMax = 10f;

		public float _rearMinY = 5f;

		public float _rearPanAngle = 90f;

		public Vector2 _frontFovRange = new Vector2 (35f, 85f);
		public Vector2 _rearFovRange = new Vector2 (35f, 85f);

		public AnimationCurve _rearFovVelCurve = AnimationCurve.EaseInOut (0.0f, 0f, 1f, 1f);

		float m_VelocityKmH;
		float m_VelocityF;
		float m_SteeringInput;
		float m_SteeringF;
		float angularVelocityFactor;
		float m_OffGroundF;
		/// <summary>
		/// Rates per second: each smoothed factor moves rate × dTime of its gap per frame, e.g. 3 ×
		/// 0.02 s = 6%.
		/// </summary>
		float m_InputDampingVelocity = 3f;
		float m_InputDampingSteering = 3f;
		float m_InputDampingAngularVelocity = 3f;
		float m_InputDampingOffGround = 3f;
		public float _maxVelocityKmH = 800f;
		public float _maxSteeringAngle = 25f;
		float dotProdCarCamera;

		Camera _camera;

		Rigidbody m_CachedRigidbody;
		Transform m_CachedTransform;
		Transform m_CachedTargetTransform;
		Rigidbody m_CachedTargetRigidbody;

		Vector3 m_VelocityVector = Vector3.zero;
		Vector3 m_LookAheadPosition = Vector3.zero;

		List<CarCameraPoint> m_CameraPointList;

		/// <summary>
		/// Kept in range by Init and ChangePosition.
		/// </summary>
		int m_CurrenctCameraPointIndex;

		bool m_bLookBehind;

		RaycastHit m_Hit = new RaycastHit ();

		/// <summary>
		/// Last rear position, used for the sideways ray when no ground lies below.
		/// </summary>
		Vector3 m_LastPosition;

		public bool _gizmoDebug;

		public float SteeringInput {
			get {
				return m_SteeringInput;
			}
			set {
				m_SteeringInput = Mathf.Clamp (value, -1f, 1f);
			}
		}

		/// <summary>
		/// Set from outside; UpdateStates eases m_OffGroundF toward it.
		/// </summary>
		public float InAirFactor {
			get;
			set;
		}

		public Vector3 LookAheadPosition {
			get {
				return m_LookAheadPosition;
			}
		} 

		/// <summary>
		/// Throws if Init failed (the component is then disabled).
		/// </summary>
		public CarCameraPoint CurrentCameraPosition {
			get {
				return m_CameraPointList [m_CurrenctCameraPointIndex];
			}
		}

		protected virtual void Start ()
		{
			// Runs once; if it fails the component is disabled, so LateUpdate never runs.
			Init ();
		}

		protected virtual void LateUpdate ()
		{
            UpdateCamera(Time.deltaTime);
		}

		protected virtual void Init ()
		{
			try {
				if (_target == null) {
					throw new NullReferenceException ("There's NO TARGET defined! (" + this.name + ")");
				}

				m_CachedTargetTransform = _target.transform;
				// UpdateStates and the rear position read this every frame without a null check,
				// so the target needs a Rigidbody.
				m_CachedTargetRigidbody = _target.rigidbody;

				if (this.rigidbody) {
					m_CachedRigidbody = this.rigidbody;
				}

				m_CachedTransform = this.transform;
				_camera = this.camera;

				m_CameraPointList = new List<CarCameraPoint> ();
				// Includes a point on the target itself; this order decides index 0 and the order
				// ChangePosition cycles through.
				m_CameraPointList = _target.transform.GetComponentsInChildren<CarCameraPoint> ().ToList ();

				if (m_CameraPointList.Count == 0) {
					throw new NullReferenceException ("There're NO POSITIONS for the camera (" + this.name + ") in the target (" + _target.name + ")!");
				} else {
					if (_initPosition == EPositions.Undefined) {
						m_CurrenctCameraPointIndex = 0;
					} else {
						// GetPositionIndex returns -1 when no point has that position; that fails
						// like a missing target, as every later lookup by index would throw.
						m_CurrenctCameraPointIndex = GetPositionIndex (_initPosition);
						if (m_CurrenctCameraPointIndex < 0) {
							throw new NullReferenceException ("There's NO " + _initPosition + " POSITION for the camera (" + this.name + ") in the target (" + _target.name + ")!");
						}
					}
				}

				// Clamped because it is compared with the smoothed stick y, which lies in -1..1.
				lookBehindYAxisLimit = Mathf.Clamp (lookBehindYAxisLimit, -1f, 1f);

			} catch (Exception e) {
				Debug.LogError (e.ToString ());
				this.enabled = false;
			}
		}

		protected virtual void UpdateStates (float dTime)
		{
			//VELOCITY & VELOCITY VECTOR & STEERING
			m_VelocityKmH = m_CachedTargetRigidbody.velocity.magnitude * 3.6f;
			// Example: 50 m/s is 180 km/h, and 180 / 800 = 0.225; any speed at or above the
			// maximum gives 1.
			m_VelocityF = Mathf.Clamp01 (m_VelocityKmH / _maxVelocityKmH);
            

			// Eases toward the unit direction of travel, so it can be shorter than 1 while turning
			// and shrinks toward zero when the car stops.
			m_VelocityVector = Vector3.Lerp (m_VelocityVector, m_CachedTargetRigidbody.velocity.normalized, m_InputDampingVelocity * dTime);

			// Vector3.Angle is unsigned, so the next test supplies the sign: a wheel pointing to
			// the car's left gives a negative value, e.g. 12.5° of 25° becomes -0.5.
			float signedAngle = Mathf.Clamp01 (Vector3.Angle (m_CachedTargetTransform.forward, _frontLeftWheel.forward) / _maxSteeringAngle);
			float dotProd = Vector3.Dot (_frontLeftWheel.forward, m_CachedTargetTransform.right);
			if (dotProd < 0f) {
				signedAngle *= -1f;
			}
	
			m_SteeringF = Mathf.Lerp (m_SteeringF, signedAngle, m_InputDampingSteering * dTime);

			//angular velocity
			angularVelocityFactor = Mathf.Lerp (angularVelocityFactor, Mathf.Clamp (m_CachedTargetRigidbody.angularVelocity.magnitude / lookAtCarAngularVelocityMax, -1f, 1f), 
				m_InputDampingAngularVelocity * dTime);


			m_OffGroundF = Mathf.Lerp (m_OffGroundF, InAirFactor, m_InputDampingOffGround * dTime);

			// Below 0 means the camera faces against the car; the stick's sideways shift reads it.
			dotProdCarCamera = Vector3.Dot (m_CachedTransform.forward, m_CachedTargetTransform.forward);
		}

		protected virtual void UpdateCamera (float dTime)
		{
			// States come first because all three steps read them; position is set before the
			// look-at, which aims from the new camera position.
			UpdateStates (dTime);

			LateUpdate_FoV (dTime);
			LateUpdate_Position (dTime);

			Update_LookAt (dTime);
		}

		/// <summary>
		/// Only the z euler angle is changed, eased from the camera's current roll toward the target
		/// roll at rollLerp per second.
		/// </summary>
		Quaternion LateUpdate_Roll (Quaternion rotation, float dTime)
		{
			Vector3 eulerRotation = rotation.eulerAngles;
			float roll = 0f;

			if (useRollOnDrifting) {
				// 0 when the car moves along its nose, forwards or backwards, and 1 when it slides
				// fully sideways.
				float driftFactor = 1f - Mathf.Abs (Vector3.Dot (m_CachedTargetTransform.forward, m_VelocityVector));
				roll = rollMAX * rollCurve.Evaluate (driftFactor);
			}
			if (useRollOnSteering) {
				// Example: steering 0.5, linear curves and velocity factor 0.225 give 0.1125, so a
				// roll of 1.125° with rollMAX 10.
				float velocitySteering = m_SteeringF * rollVelRelCurve.Evaluate (m_VelocityF);
				roll = rollMAX * rollCurve.Evaluate (velocitySteering);
			}
				

			// Only z comes from the camera's current roll; x and y stay as passed in.
			eulerRotation.z = Mathf.LerpAngle (m_CachedTransform.rotation.eulerAngles.z, roll, rollLerp * dTime);

			return Quaternion.Euler (eulerRotation);
		}

		void LateUpdate_Position (float dTime)
		{
			// With CameraPointDirectly, or for an Undefined point, this position is used
			// unchanged.
			Vector3 position = m_CameraPointList [m_CurrenctCameraPointIndex].transform.position;

			if (_positioningType == EPositioningType.CameraPoint) {
				if (m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Rear) {
					position = Evaluate___RearPosition (position);
				} else if (m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Front) {
					position = Evaluate___FrontPosition (position);
				} else if (m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Cockpit) {
					position = Evaluate___CockpitPosition (position);
				}
			}

			SetCameraPosition (position);
		}

		Vector3 Evaluate___RearPosition (Vector3 basePosition)
		{
			// Distance grows with speed: a factor of 0.225 gives 1 + 9 × 0.225 = 3.025.
			float distance = Mathf.Lerp (rearDistanceMin, rearDistanceMax, m_VelocityF);

			Vector3 modBasePos = basePosition;

			// Only the y component of modBasePos is read later, so the custom offset changes just
			// the height.
			if (useCustomRearPos) {
				modBasePos -= customRearPos;
			}

			Vector3 newRearPosition;
			// Above 10% of max speed the camera sits behind the smoothed travel direction; slower,
			// it moves 10% per frame from where it is toward the spot behind the car's nose.
			if (0.1f < m_VelocityF) {
				newRearPosition = m_CachedTargetRigidbody.position - m_VelocityVector.normalized.SetY (0f) * distance;
			} else {
				newRearPosition = Vector3.Lerp (m_CachedTransform.position, m_CachedTargetRigidbody.position - m_CachedTargetTransform.forward * distance, 0.1f);
			}

			if (_useRearPanRestriction) {
				// The angle is 0° with the camera straight behind the car; with a 90° pan angle,
				// anything past 45° is pulled 10% toward the spot behind.
				Vector3 targetDir = (m_CachedTargetRigidbody.position - GetCameraPosition ()).normalized;
				float angle = Vector3.Angle (m_CachedTargetTransform.forward, targetDir);

				bool isOutOfRange = (_rearPanAngle / 2f) < angle;
				if (isOutOfRange) {

					targetDir = (GetCameraPosition () - m_CachedTargetRigidbody.position).normalized;
					//dot product to determine left or right
					float dotProd = Vector3.Dot (m_CachedTargetTransform.right, targetDir);
					bool onRightSide = 0f < dotProd;

					Vector3 newPosition = m_CachedTargetTransform.forward;

					newRearPosition = Vector3.Lerp (newRearPosition, m_CachedTargetRigidbody.position - m_CachedTargetTransform.forward * distance, 0.1f);
				}
			}

			// Height comes from the camera point, less any custom offset, not from the computed
			// spot.
			newRearPosition.y = modBasePos.y;

			// Ground closer than _rearMinY below lifts the camera to exactly _rearMinY above the
			// hit, e.g. a hit at y 2 with 5 gives 7.
			if (Physics.Raycast (newRearPosition, -Vector3.up, out m_Hit, _rearMinY)) {
				Debug.DrawLine (newRearPosition, m_Hit.point, Color.red, 0.1f);

				newRearPosition.y = m_Hit.point.y + _rearMinY;

				Debug.DrawLine (newRearPosition, m_Hit.point, Color.green, 0.1f);
			} else {
				// With no ground below, a ray along the move since last frame raises the camera
				// over whatever it hit.
				Vector3 dir = newRearPosition - m_LastPosition;
				Debug.DrawRay (newRearPosition, dir.normalized, Color.yellow, 0.5f);

				if (Physics.Raycast (newRearPosition, dir.normalized, out m_Hit, dir.magnitude)) {
					newRearPosition.y = m_Hit.point.y + _rearMinY;
				}
			}

			// Kept for next frame's sideways ray.
			m_LastPosition = newRearPosition;

			return newRearPosition;
		}

		Vector3 Evaluate___FrontPosition (Vector3 basePosition)
		{
			return basePosition;
		}

		Vector3 Evaluate___CockpitPosition (Vector3 basePosition)
		{
			return basePosition;
		}

		CarCameraPoint GetPosition (EPositions position)
		{
			foreach (CarCameraPoint point in m_CameraPointList) {
				if (point._position == position)
					return point;
			}
			// The first match wins; with no match an error is logged and null is returned.
			Debug.LogError ("Desired Camera Position was not in List!");
			return null;
		}

		void LateUpdate_FoV (float dTime)
		{ 
			if (CurrentCameraPosition._position == EPositions.Rear) {
				// Factor 0 gives 35°, 1 gives 85° and 0.5 gives 60° with the default range.
				float factor = _rearFovVelCurve.Evaluate (m_VelocityF);
				_camera.fieldOfView = Mathf.Lerp (_rearFovRange.x, _rearFovRange.y, factor);
			} else if (CurrentCameraPosition._position == EPositions.Front) {
				float factor = _rearFovVelCurve.Evaluate (m_VelocityF);
				_camera.fieldOfView = Mathf.Lerp (_frontFovRange.x, _frontFovRange.y, factor);
			} else {
				// Cockpit and Undefined points use their own fixed field of view.
				_camera.fieldOfView = CurrentCameraPosition._fov;
			}
		}

		protected virtual void Update_LookAt (float dTime)
		{ 
			Quaternion forgedRotation = Quaternion.LookRotation (m_CachedTargetTransform.forward);

			if (_lookType == ELookType.VelocityForward) {				
				forgedRotation = Quaternion.LookRotation (m_VelocityVector);
			} else if (_lookType == ELookType.CameraPointForward) {				
				forgedRotation = Quaternion.LookRotation (m_CameraPointList [m_CurrenctCameraPointIndex].transform.forward);
			} else if (_lookType == ELookType.LookAhead) {
				// Moving against the nose above 10% of max speed flips forward and right, so the
				// look point stays ahead in the direction of travel.
				bool bFrontBlock = (Vector3.Dot (m_CachedTargetTransform.forward, m_VelocityVector) < 0f);

				bool bMovement = (0.1f < m_VelocityF);
				Vector3 forward = m_CachedTargetTransform.forward;
				Vector3 right = m_CachedTargetTransform.right;

				if (bFrontBlock && bMovement) {
					forward *= -1f;
					right *= -1f;
				}

				// Your Look Ahead: The Line Out Front of your Car 
				m_LookAheadPosition = m_CachedTargetTransform.position + forward * (lookAheadOffset.z + (lookAheadModifier.z * lookAheadVelocityCurve.Evaluate (m_VelocityF))) 
					+ m_CachedTargetTransform.up * lookAheadOffset.y
					+ right * ((lookAheadModifier.x * lookAheadSteeringCurve.Evaluate (m_SteeringF)) + lookAheadOffset.x);
				
				// Each blend below pulls the point toward a spot above the car by a curve weight;
				// a weight of 1 looks at the car itself. Example before blending: linear curves,
				// velocity 0.225 and steering 0.5 give 10.45 ahead, 1 up and 5 to the right.
				if (useLookAtCarOffGround) {
					m_LookAheadPosition = m_LookAheadPosition * (1f - lookAtCarOffGroundCurve.Evaluate (m_OffGroundF)) +
					(m_CachedTargetTransform.position + Vector3.up * lookAheadOffset.y) * lookAtCarOffGroundCurve.Evaluate (m_OffGroundF);
				}

				if (useLookAtCarAngularVelocity) {
					m_LookAheadPosition = m_LookAheadPosition * (1f - lookAtCarAngularVelocityCurve.Evaluate (angularVelocityFactor)) + 
					(m_CachedTargetTransform.position + Vector3.up * lookAheadOffset.y) * lookAtCarAngularVelocityCurve.Evaluate (angularVelocityFactor);
				}

				// Weights are reversed here, so slow cars look at themselves; the default curve
				// reaches 1 at 5% of max speed, 40 km/h with 800.
				if (useLookAtCarVelocity) {
					m_LookAheadPosition = m_LookAheadPosition * lookAtCarVelocityCurve.Evaluate (m_VelocityF) + 
					(m_CachedTargetTransform.position + Vector3.up * lookAheadOffset.y) * (1f - lookAtCarVelocityCurve.Evaluate (m_VelocityF));
				}

				
				if (useRSLookAround) {
					// Both axes ease from last frame's smoothed value, and y is negated when
					// invertRSLookAround is set.
					rSInput = new Vector2 (Mathf.Lerp (rSPreInput.x, rSInput.x, RSLookInputLerp * Time.deltaTime), Mathf.Lerp (rSPreInput.y, invertRSLookAround ? -rSInput.y : rSInput.y, RSLookInputLerp * Time.deltaTime));

					// Raises or lowers the point by stick y, capped above by the look-behind
					// limit; with the default y offset of 0 this adds nothing.
					m_LookAheadPosition += Vector3.up * lookAheadRSOffset.y * -Mathf.Clamp (rSPreInput.y, -1f, lookBehindYAxisLimit);

					// Past the limit (0.5 by default) the point moves behind the camera along the
					// car's backward direction, so the camera looks back.
					if (lookBehindYAxisLimit < rSPreInput.y) {
						m_LookAheadPosition = this.transform.position - m_CachedTargetTransform.forward * lookAheadOffset.z;
					}	
					
					if (freeLookAround) {
						m_CachedTransform.Rotate (rSInput.y * freeLookSpeed.y, rSInput.x * freeLookSpeed.x, 0f);
					} else {
						
						// When the camera faces against the car, the sideways shift changes sign.
						if (dotProdCarCamera < 0f) {
							m_LookAheadPosition -= m_CachedTargetTransform.right * lookAheadRSOffset.x * rSPreInput.x;
						} else {
							m_LookAheadPosition += m_CachedTargetTransform.right * lookAheadRSOffset.x * rSPreInput.x;
						}
					}
					

					
					// The smoothed value carries over to the next frame.
					rSPreInput = rSInput;
				}

				Vector3 targetDir = m_LookAheadPosition - m_CachedTransform.position;
				// Free look keeps the camera's own rotation, turned by the stick above.
				forgedRotation = useRSLookAround && freeLookAround ? m_CachedTransform.rotation : Quaternion.LookRotation (targetDir);

			}

			// ROLLING
			forgedRotation = LateUpdate_Roll (forgedRotation, dTime);

			// FIN
			SetCameraRotation (forgedRotation);
		}

		private void SetPositionHeightDamped (float dtime)
		{
			float height = 0;
			if (m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Cockpit) {
			} else if (m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Front || m_CameraPointList [m_CurrenctCameraPointIndex]._position == EPositions.Rear) {
			} else {
				m_CachedTransform.position = m_CachedTargetTransform.position;

			}
		}



		/// <summary>
		/// Only read in LookAhead mode with useRSLookAround on.
		/// </summary>
		public void CustomLook (float xAxis, float yAxis)
		{
			rSInput = new Vector2 (Mathf.Clamp (xAxis, -1f, 1f), Mathf.Clamp (yAxis, -1f, 1f));
		}

		/// <summary>
		/// Cycles through the points: with three, 0 → 1 → 2 → 0.
		/// </summary>
		public void ChangePosition ()
		{
			m_CurrenctCameraPointIndex++;
			if (m_CameraPointList.Count <= m_CurrenctCameraPointIndex) {
				m_CurrenctCameraPointIndex = 0;
			}
		}

		public void ChangeCustomRearPosition (float x, float y)
		{
			// x moves sideways within ±2.5 and the y argument moves z within 0..5; the y component
			// is only re-clamped, never changed by the arguments.
			customRearPos = new Vector3 (Mathf.Clamp (customRearPos.x + x, -customRearPosArea.x / 2f, customRearPosArea.x / 2f),
			                             Mathf.Clamp (customRearPos.y, 0f, customRearPosArea.y),
			                             Mathf.Clamp (customRearPos.z + y, 0f, customRearPosArea.z));
		}

		/// <summary>
		/// Returns the first match or null, without logging.
		/// </summary>
		public CarCameraPoint GetCameraPoint (EPositions position)
		{
			foreach (CarCameraPoint point in m_CameraPointList) {
				if (position == point._position) 
					return point;
			}
			return null;
		}

		/// <summary>
		/// Returns the first matching index or -1, which Init treats as a failure.
		/// </summary>
		public int GetPositionIndex (EPositions position)
		{
			int i = 0;
			foreach (CarCameraPoint point in m_CameraPointList) {
				if (position == point._position) {
					return i;
				}
				i++;
			}

			return -1;
		}

		protected void SetCameraPosition (Vector3 position)
		{ 
			if (m_CachedRigidbody != null) {
				m_CachedRigidbody.position = position;
			} else {
				m_CachedTransform.position = position;
			}
		}

		protected Vector3 GetCameraPosition ()
		{ 
			if (m_CachedRigidbody != null) {
				return m_CachedRigidbody.position;
			} else {
				return m_CachedTransform.localPosition;
			}
		}

		protected void SetCameraRotation (Quaternion rotation)
		{ 
			if (m_CachedRigidbody != null) {
				m_CachedRigidbody.rotation = rotation;
			} else {
				m_CachedTransform.rotation = rotation;
			}
		}

		protected Quaternion GetCameraRotation ()
		{ 
			if (m_CachedRigidbody != null) {
				return m_CachedRigidbody.rotation;
			} else {
				return m_CachedTransform.rotation;
			}
		}

		public enum ELookType
		{
			TargetForward,
			VelocityForward,
			CameraPointForward,
			LookAhead
		}

		public enum EPositioningType
		{
			CameraPointDirectly,
			CameraPoint
		}

		/// <summary>
		/// Init treats Undefined as no choice and starts at index 0.
		/// </summary>
		public enum EPositions
		{
			Undefined,
			Cockpit,
			Front,
			Rear
		}

		void OnDrawGizmos ()
		{
			if (!_gizmoDebug)
				return;

			// LOOK AHEAD
			Gizmos.color = Color.red;
			Gizmos.DrawSphere (LookAheadPosition, 0.5f);

			Gizmos.color = Color.yellow;
			// Yellow shows the smoothed travel direction and green the raw one, each 5 units long;
			// both read fields set by Init.
			Gizmos.DrawRay (m_CachedTargetRigidbody.position, m_VelocityVector * 5f);

			Gizmos.color = Color.green;
			Gizmos.DrawRay (m_CachedTargetRigidbody.position, m_CachedTargetRigidbody.velocity.normalized * 5f);
		}
	}
}
