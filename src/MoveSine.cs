using UnityEngine;

/// <summary>
/// Moves forward in a straight line from the start pose while swaying sideways along a sine of
/// amplitude maxAmplitude.
/// </summary>
public class MoveSine : MonoBehaviour
{
    #region Fields

    public Vector3 initPos;
    public Vector3 initForward;
    public Vector3 initRight;
    public float length;

    public float phase;
    public float amplitude;

    public float pieceLength = 100;
    public float pieceDrawTime = 1;
    private float maxAmplitude = 30;

    public float velocity = 1;
    public float rotVelocity = 1;

    #endregion Fields

    #region Methods

    // Use this for initialization
    private void Start()
    {
        // One full sine period takes pieceDrawTime and covers pieceLength. Example: 100 units in 1
        // s gives 100 units/s and 2π rad/s.
        velocity = pieceLength / pieceDrawTime;
        rotVelocity = 2 * Mathf.PI / pieceDrawTime;
        initPos = this.transform.position;
        initForward = this.transform.forward;
        initRight = this.transform.right;
    }

    // Update is called once per frame
    private void Update()
    {
        phase += rotVelocity * Time.deltaTime;
        length += velocity * Time.deltaTime;
        amplitude = maxAmplitude * Mathf.Sin(phase);

        Vector3 target = initPos + initForward * length + initRight * amplitude;
        // dir points from the old position to the new one, so the object faces where it moves.
        Vector3 dir = (target - transform.position).normalized;
        transform.position = target;
        transform.LookAt(target + dir);
    }

    #endregion Methods
}
