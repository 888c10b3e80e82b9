/*
 * Calls Throw when the inspector flag is set or the named input button is pressed, then clears the
 * flag.
 */
using UnityEngine;

public class ThrowRigidbody : AddForceToRigidbody
{
    public bool _throwNow = false;
    public string _inputManagerButtonName = "RB_1";

    void Update()
    {
        if(_throwNow || Input.GetButtonDown(_inputManagerButtonName))
        {
            Throw();
            _throwNow = false;
        }
    }
}
