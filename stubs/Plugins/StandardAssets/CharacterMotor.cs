// Stand-in for Standard Assets' CharacterMotor: walks its transform along the input direction at its top speed and jumps on inputJump (no ground but the height it jumped from).
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public Vector3 inputMoveDirection = Vector3.zero;
    public bool inputJump = false;

    const float maxSpeed = 10f;
    const float gravity = 10f;
    const float jumpHeight = 1f;

    float verticalSpeed;
    float groundY;
    bool grounded = true;

    void Update()
    {
        Vector3 position = transform.position + inputMoveDirection * (maxSpeed * Time.deltaTime);
        if (grounded && inputJump)
        {
            grounded = false;
            groundY = position.y;
            verticalSpeed = Mathf.Sqrt(2f * jumpHeight * gravity);
        }
        if (!grounded)
        {
            verticalSpeed -= gravity * Time.deltaTime;
            position.y += verticalSpeed * Time.deltaTime;
            if (position.y <= groundY)
            {
                position.y = groundY;
                grounded = true;
            }
        }
        transform.position = position;
    }
}
