/*
 * Applies a fixed impulse force and impulse torque to this object's required Rigidbody each time
 * Throw is called.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class AddForceToRigidbody : MonoBehaviour
{
    public Vector3 _force = new Vector3(0, 500, 0);
    public Vector3 _angularTorque = new Vector3(-200, 400, 100);

    public void Throw()
    {
        rigidbody.AddForce(_force, ForceMode.Impulse);
        rigidbody.AddTorque(_angularTorque, ForceMode.Impulse);
    }
}
