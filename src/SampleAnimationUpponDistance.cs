using UnityEngine;

/// Used to sample an animation upon a certain metric,
/// i.e.: Sample animation upon car speed, sample based on distance between sun object and camera
[ExecuteInEditMode]
public class SampleAnimationUpponDistance : MonoBehaviour
{
    /// Animation to be sampled
    public Animation _animation;
	public float _currDistance;
    /// Upon the distance between the object and this camera
    public Transform _cameraTransform;
    /// Sample animation with t : 0 if _distanceMin
    public float _distanceMin=5;
    /// Sample animation with t : 1 if _distanceMax
    public float _distanceMax=50;

    /// <summary>
    /// Falls back to the main camera and to this object's own Animation when none are assigned.
    /// </summary>
    private void OnEnable()
    {
        if(_cameraTransform == null && Camera.main != null)
        {
            _cameraTransform = Camera.main.transform;
        }

        if(_animation == null)
        {
            _animation = animation;
        }
    }

    private void Update()
    {
        if(_cameraTransform == null)
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, _cameraTransform.position);
        // Maps _distanceMin to 0 and _distanceMax to 1, clamped; with the defaults 27.5 gives 0.5.
        float t = Mathf.Clamp01( (distance-_distanceMin) / (_distanceMax-_distanceMin) );
		_currDistance = distance;

        var state = _animation[_animation.clip.name];
        state.enabled = true;
        state.weight = 1f;
        state.normalizedTime = t;

        _animation.Sample();
        // Turned off again so the state only poses the object at the sampled time.
        state.enabled = false;
    }
}
