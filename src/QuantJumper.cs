/*
 * Aims a ray along an origin object's forward and teleports to the point it hit. Update polls aim
 * before jump, so pressing both in one frame jumps to the freshly aimed point. JumpPosition keeps
 * its last hit when a ray misses, and starts at the world origin.
 */
using UnityEngine;

public class QuantJumper : MonoBehaviour
{
    public GameObject _quantOrigin;

    public GameObject _customJumper; 

    public float _rayNearDistance = 50.0f;
	public string _aimingButtonName = string.Empty;
	public string _aimingAxisName = string.Empty;
	public string _jumpButtonName = string.Empty;
	public string	_jumpAxisName = string.Empty;

    Vector3 m_JumpPosition = Vector3.zero;

    public Vector3 JumpPosition
    {
        get {
            return m_JumpPosition;
        }
    }

    void Start()
    {
        if(_quantOrigin == null)
        {
			_quantOrigin = gameObject;
        }
    }

    void Update()
    {
        EvaluateAim();
        EvaluateJump();
    }

    public void EvaluateJump()
    {
		// The axis counts every frame it is held below -0.9, while the button counts only on the
		// frame it is pressed.
		bool axisJump = Input.GetAxis(_jumpAxisName) < -0.9f;
		bool butJump = Input.GetButtonDown(_jumpButtonName);
		if (axisJump || butJump)
		{
			Jump();
		}
    }

    public void EvaluateAim()
    {
		bool axisAim = Input.GetAxis(_aimingAxisName) < -0.9f;
		bool butAim = Input.GetButtonDown(_aimingButtonName);
		if (axisAim || butAim)
		{
			Aim();
		}
    }

    /// <summary>
    /// get targetpoint in quanterion direction
    /// </summary>
    public void Aim()
    {
        RaycastHit hit;

        Vector3 dir = _quantOrigin.transform.forward;
        // The ray starts _rayNearDistance ahead of the origin, so surfaces nearer than that are
        // never hit.
        Vector3 nearPoint = _quantOrigin.transform.position + dir * _rayNearDistance;
        float infinityRayDistance = float.PositiveInfinity;
        if(Physics.Raycast(nearPoint, dir, out hit, infinityRayDistance))
        {
            m_JumpPosition = hit.point;
        }
    }

    public void Jump()
    {
        // A custom jumper takes priority over this object; either way the Rigidbody is moved when
        // present, else the Transform.
        if(_customJumper)
        {
            if(_customJumper.rigidbody)
            {
                _customJumper.rigidbody.position = JumpPosition;
            }
            else
            {
                _customJumper.transform.position = JumpPosition;
            }
        }
        else if(rigidbody)
        {
            rigidbody.position = JumpPosition;
        }
        else
        {
            transform.position = JumpPosition;
        }
    }
}
