/*
 * Samples a transform's local position and rotation into seven animation curves and, on stop,
 * writes them into a clip added to the Animation component. StartRecord picks a clip and resets
 * the curves and the clock. When _useCoroutineInterval is set, it starts the CRecord coroutine,
 * which samples every _interval seconds; otherwise FixedUpdate samples each physics step.
 * StartRecord does nothing while the component is disabled. StopRecord binds the curves to the
 * clip, registers it under a numbered name and disables the component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Each take is written into a clip of its own, added to the Animation component.
/// </summary>
[RequireComponent(typeof(Animation))]
public class TransformRecorder: MonoBehaviour {
	public bool _useCoroutineInterval;
	/// <summary>
	/// Seconds between coroutine samples; also the time step added per key in that mode.
	/// </summary>
	public float _interval = 0.5f;
	public bool _flattenKeyTangents = false;
	public Transform transformToRecord;
	public AnimationClip m_AnimationClip;
	/// <summary>
	/// Counts takes started; the third take is added as "New Clip 3" with the default name.
	/// </summary>
	private int m_TakeNo;
	private bool m_IsRecording;
	/// <summary>
	/// Time stamp given to the next key; reset to zero per take.
	/// </summary>
	private float m_RecTime;
	public string recordedClipName = "New Clip";
	private AnimationCurve posXCurve = new AnimationCurve();
	private AnimationCurve posYCurve = new AnimationCurve();
	private AnimationCurve posZCurve = new AnimationCurve();
	private AnimationCurve rotXCurve = new AnimationCurve();
	private AnimationCurve rotYCurve = new AnimationCurve();
	private AnimationCurve rotZCurve = new AnimationCurve();
	private AnimationCurve rotWCurve = new AnimationCurve();

	public bool IsRecording { get { return m_IsRecording; } }
	public float RecTime { get { return m_RecTime; } }
	public bool FlattenKeyframes { get { return _flattenKeyTangents; } }
	public AnimationClip Clip { get { return m_AnimationClip; } }

	protected void OnEnable() {
		if (transformToRecord == null) {
			Debug.LogWarning(name + ": No target to record!");
			enabled = false;
		}
	}

	protected void FixedUpdate (){
		if(_useCoroutineInterval){
			return;
		}
		// Inside FixedUpdate, Time.deltaTime yields the fixed timestep, so keys are spaced by it.
		Record(Time.deltaTime);
	}

	IEnumerator CRecord(){
		// The loop also ends when either flag is cleared between samples.
		while(_useCoroutineInterval && IsRecording){
			Record(_interval);
			// Record runs before the wait, so the first key lands at time zero.
			yield return new WaitForSeconds(_interval);
		}
	}

	/// <summary>
	/// Uses the assigned clip, else a new one; StopRecord lets go of it, so the next take gets its own.
	/// </summary>
	public void SetupAnimationClip() {
		if (m_AnimationClip != null) {
			return;
		}
		if (m_AnimationClip == null) {
			Debug.Log(name + ": Creating new Animation Clip.");
			m_AnimationClip = new AnimationClip();
			m_AnimationClip.name = "Recorded";
			animation.clip = m_AnimationClip;
		}
	}

	public virtual void StartRecord() {
		if (!enabled) {
			return;
		}
		SetupAnimationClip();
		// Fresh curves keep keys from an earlier take out of this one.
		posXCurve = new AnimationCurve();
		posYCurve = new AnimationCurve();
		posZCurve = new AnimationCurve();
		rotXCurve = new AnimationCurve();
		rotYCurve = new AnimationCurve();
		rotZCurve = new AnimationCurve();
		rotWCurve = new AnimationCurve();
		m_TakeNo++;
		m_IsRecording = true;
		m_RecTime = 0;
		enabled = true;
		Debug.Log("Recording of '" + transformToRecord.name + "' started.");

		if(_useCoroutineInterval){
			// Started by name so StopRecord can end it with StopCoroutine by the same name.
			StartCoroutine("CRecord");
		}
	}

	public virtual void StopRecord() {
		StopCoroutine("CRecord");
		m_IsRecording = false;
		// Position and rotation are written, and scale is not recorded. The empty path binds the
		// curves to the object holding the Animation.
		Clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", posXCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", posYCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localPosition.z", posZCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localRotation.x", rotXCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localRotation.y", rotYCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localRotation.z", rotZCurve);
		Clip.SetCurve(string.Empty, typeof(Transform), "localRotation.w", rotWCurve);
		Debug.Log("Recording of '" + transformToRecord.name + "' stopped.");
		animation.AddClip(m_AnimationClip, recordedClipName + " " + m_TakeNo);
		Debug.Log("Clip '" + recordedClipName + " " + m_TakeNo + "' added to '" + transformToRecord.name + "'.");
		m_AnimationClip = null;
		this.enabled = false;
	}

	protected virtual void Record(float dTime) {
		if (!IsRecording) {
			return;
		}
		AddKeyFlattenable(ref posXCurve, m_RecTime, transformToRecord.localPosition.x, _flattenKeyTangents);
		AddKeyFlattenable(ref posYCurve, m_RecTime, transformToRecord.localPosition.y, _flattenKeyTangents);
		AddKeyFlattenable(ref posZCurve, m_RecTime, transformToRecord.localPosition.z, _flattenKeyTangents);
		AddKeyFlattenable(ref rotXCurve, m_RecTime, transformToRecord.localRotation.x, _flattenKeyTangents);
		AddKeyFlattenable(ref rotYCurve, m_RecTime, transformToRecord.localRotation.y, _flattenKeyTangents);
		AddKeyFlattenable(ref rotZCurve, m_RecTime, transformToRecord.localRotation.z, _flattenKeyTangents);
		AddKeyFlattenable(ref rotWCurve, m_RecTime, transformToRecord.localRotation.w, _flattenKeyTangents);
		
		// With _interval 0.5, keys fall at 0, 0.5, 1.0 and so on.
		m_RecTime += dTime;
	}

	public void AddKeyFlattenable(ref AnimationCurve curve, float time, float val, bool flat){
		Keyframe kf = new Keyframe(time, val);
		// When flat, both tangents are zeroed, so the curve has a level slope at every key.
		if(flat){
			// a bit redundant!
			kf.inTangent = kf.outTangent = 0f;
		}
		curve.AddKey(kf);
	}
}
