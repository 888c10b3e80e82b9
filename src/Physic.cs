using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unit conversions and simple kinematics helpers for speed, acceleration, g-force and fall arcs.
/// </summary>
public class Physic
{
    public const float kW2PS = 1.359622f;
    public const float W2PS = 0.0013596221f;
    public const float PS2kW = 0.735499f;
    public const float PS2W = 735.499f;
    public const float ms2kmh = 3.6f;
    public const float kmh2ms = 0.2777778f;

    #region Acceleration

    public static Vector3 Acceleration(Vector3 v_0, Vector3 v, float t)
    {
        // A t of 0 yields infinite or NaN components.
        return (v - v_0) / t;
    }

    public static Vector3 AccelerationLocal(Transform transform, Vector3 v_0, Vector3 v, float t)
    {
        return transform.InverseTransformDirection(Acceleration(v_0, v, t));
    }

    public static Vector3 GForce(Vector3 v_0, Vector3 v, float t, Vector3 gravity)
    {
        // Expresses the acceleration in multiples of gravity's magnitude. Example: 19.62 m/s²
        // against 9.81 gives 2 g.
        return (Acceleration(v_0, v, t) / gravity.magnitude);
    }

    public static Vector3 GForce(Vector3 v_0, Vector3 v, float t)
    {
        return GForce(v_0, v, t, Physics.gravity);
    }

    public static Vector3 GForceLocal(Transform transform, Vector3 v_0, Vector3 v, float t)
    {
        return (AccelerationLocal(transform, v_0, v, t) / Physics.gravity.magnitude);
    }

    #endregion

    #region Velocity

    /// <summary>
    /// Calculates the Velocity
    /// of a rotation with the radius
    /// as well as the revolution per miniute (rpm)
    /// </summary>
    /// <param name="rpm">RPM</param>
    /// <param name="r">Radius</param>
    /// <returns>Velocity</returns>
    public static float VelocityRad(float rpm, float r)
    {
        // Circumference times revolutions per second. Example: r 0.5 at 600 rpm gives 3.14 × 10,
        // about 31.4 m/s.
        float circumference = 2 * Mathf.PI * r;
        float n = rpm / 60;
        return circumference * n;
    }

    /// <summary>
    /// Velocity with the distace and the time
    /// after the time
    /// </summary>
    /// <param name="d">Distance</param>
    /// <param name="t">Time</param>
    /// <returns></returns>
    public static float VelocityDis(float d, float t)
    {
        return d / t;
    }

    public static float VelocityDisKmH(float d, float t)
    {
        return VelocityDis(d, t) * ms2kmh;
    }

    /// <summary>
    /// Velocity with the acceleration and the time
    /// at the end
    /// </summary>
    /// <param name="a">Acceleration</param>
    /// <param name="t">Time</param>
    /// <returns></returns>
    public static float VelocityAcc(float a, float t)
    {
        return (a * t);
    }

    /// <summary>
    /// Velocity with the acceleration and the time
    /// with the differnence from the start to the end velocity
    /// </summary>
    /// <param name="v_0">Initial velocity</param>
    /// <param name="a">Acceleration</param>
    /// <param name="t">Time</param>
    /// <returns></returns>
    public static float VelocityAcc(float v_0, float a, float t)
    {
        return v_0 + VelocityAcc(a, t);
    }

    #endregion

    #region Displacement

    /// <summary>
    /// Displacement with velocity and the time
    /// at constant velocity
    /// </summary>
    /// <param name="v">Velocity</param>
    /// <param name="t">Time</param>
    /// <returns></returns>
    public static float DisplacementVel(float v, float t)
    {
        return v * t;
    }

    #endregion

    #region Relation

    /// <summary>
    /// Calculates the relation between
    /// two cogwheels
    /// </summary>
    /// <param name="master">Master Cogwheel</param>
    /// <param name="slave">Slave Cogwheel</param>
    /// <returns></returns>
    public static float GetRelation(float master, float slave)
    {
        return (master / slave);
    }

    #endregion

    #region FallCourse

    /// <summary>
    /// Uses 32 samples over 5 seconds by default.
    /// </summary>
    public static List<Vector3> GetFallCurvePoints(GameObject gameObject)
    {
        return GetFallCurvePoints(gameObject, 32);
    }

    /// <summary>
    /// Requires a Rigidbody on the object, or rb.velocity will throw.
    /// </summary>
    public static List<Vector3> GetFallCurvePoints(GameObject gameObject, int sampleRate)
    {
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        Vector3 position = gameObject.transform.position;
        Vector3 direction = rb.velocity.normalized;
        float velocity = rb.velocity.magnitude;

        return GetFallCurvePoints(position, velocity, direction, 5, sampleRate);
    }

    /// <summary>
    /// Splits the initial velocity into a part along the gravity axis and a part across it. Only
    /// the vertical part is accelerated by gravity.
    /// </summary>
    public static List<Vector3> GetFallCurvePoints(Vector3 position, float velocity, Vector3 direction, float T, int sampleRate)
    {
        // Taking Abs of the normalized gravity gives a 0/1 axis mask, for example (0,1,0) for
        // default gravity.
        Vector3 g = Vector3Extensions.Abs(Physics.gravity.normalized);

        Vector3 v_straight = Vector3.Scale(direction * velocity, Vector3.one - g);
        Vector3 v_dropping = Vector3.Scale(direction * velocity, g);
        
        // Example: T 5 with 32 samples gives dt 0.15625. The last point is at 31·dt, not at T.
        float dt = T / (float)sampleRate;

        List<Vector3> points = new List<Vector3>();
        points.Add(position);

        for(int i = 1; i < sampleRate; i++)
        {
            Vector3 v_addGravity = v_dropping + (Physics.gravity * (dt * i * 0.5f));
            Vector3 v_addStraight = v_straight * (dt * i);
            // The vertical offset is (v0 + ½g·t)·t = v0·t + ½g·t².
            v_addStraight += (v_addGravity * (dt * i));

            Vector3 p = position + v_addStraight;

            points.Add(p);
        }

        return points;
    }

    /// <summary>
    /// Force needed to reach kmh from rest within t seconds, F = m·a. Example: 36 km/h in 2 s for
    /// 1000 kg gives 5000 N.
    /// </summary>
    public static float ForceForVelocityInTime(float kmh, float t, float kg)
    {
        // kmh to ms/s and second to t
        float a = kmh * kmh2ms / t;
        return a * kg;
    }

    #endregion
}
