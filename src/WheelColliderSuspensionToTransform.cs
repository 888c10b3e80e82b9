/*
 * Places a target transform where the wheel collider's suspension would rest, by raycasting down
 * along the collider's up axis.
 */
using UnityEngine;

public class WheelColliderSuspensionToTransform : MonoBehaviour
{
    public WheelCollider _wheelCollider;
    public Transform _transform;
    public LayerMask _hitLayer;

    void Update()
    {
        Ray ray = new Ray(_wheelCollider.transform.position, -_wheelCollider.transform.up);

        Debug.DrawRay(ray.origin, ray.direction, Color.yellow);

        RaycastHit hit;
        if (Physics.Raycast(ray,
                            out hit,
                            _wheelCollider.suspensionDistance + _wheelCollider.radius,
                            _hitLayer))
        {
            // On a hit within suspension plus radius, the centre sits one radius above the
            // contact; otherwise it hangs at full suspension travel.
            _transform.position = hit.point + _wheelCollider.transform.up * _wheelCollider.radius;

            Debug.DrawLine(ray.origin, hit.point, Color.red);
        }
        else
        {
            _transform.position = _wheelCollider.transform.position - _wheelCollider.transform.up * _wheelCollider.suspensionDistance;
        }
    }
}
