/*
 * Pushes rigidbodies along a chosen forward while their colliders stay inside this object's
 * trigger. It can act only on bodies already moving roughly the same way, and stops once they
 * reach a speed cap.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RigidbodyAccelerationArea : MonoBehaviour
{
    public enum EDirection
    {
        ThisForward, OtherForward
    }

    public bool _isKmH = false;
    public EDirection _direction = EDirection.ThisForward;
    public bool _onlyInSimilarDirection = false;
    public float _force = 10f;
    public float _maxVelocity = 30f;
    public float _similarDotBorder = 0.5f;

    void OnEnable()
    {
        // The collider is made a trigger on enable so OnTriggerStay receives overlaps instead of
        // collisions.
        if(!collider.isTrigger)
        {
            collider.isTrigger = true;
        }
    }

    void OnTriggerStay(Collider c)
    {
        Rigidbody otherRb = c.transform.FindParentRigidbody();
        if(otherRb == null)
        {
            return;
        }

        if(_onlyInSimilarDirection)
        {
            // Compared against this object's forward whatever _direction says; a border of 0.5
            // admits headings within 60 degrees, and a body at rest has dot 0 and is rejected.
            float dot = Vector3.Dot(otherRb.velocity.normalized, transform.forward);

            if(dot < _similarDotBorder)
            {
                // not in similar direction
                return;
            }
        }

        float newMaxVelo = _maxVelocity;
        if(_isKmH)
        {
            // 30 km/h becomes about 8.33 m/s.
            newMaxVelo *= Physic.kmh2ms;
        }
        if(newMaxVelo < otherRb.velocity.magnitude)
        {
            // already fast enough
            return;
        }

        Vector3 dir = c.transform.forward;
        if(_direction == EDirection.ThisForward)
        {
            dir = transform.forward;
        }

        // Acceleration mode ignores mass, so _force acts as m/s² on every body alike.
        otherRb.AddForce(dir * _force, ForceMode.Acceleration);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 1, 0, 0.1f);
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0, 1, 1, 0.25f);
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
}
