/*
 * Treats a rail's nodes as the corners of a regular polygon around this object and maps a target's
 * bearing to a point on that polygon's edge. Alongside this it offers a radius check and two angle
 * helpers.
 */
using UnityEngine;

namespace CYNONIA.RailSystem
{
    public class RailArea : Rail
    {
        public float _radius = 1f;
        public int _sides = 3;

        /// <summary>
        /// Uses full 3D distance, height included, and counts a target exactly on the radius as
        /// inside.
        /// </summary>
        public bool EvaluateIsTargetInside(Vector3 targetPosition)
        {
            float dis = (targetPosition - transform.position).magnitude;

            return dis <= _radius;
        }

        public Vector3 GetNodePosition(Vector3 targetPosition)
        {
            float step = Mathf.PI * 2 / _sides;

            Vector3 targetDirection = targetPosition.SetY(0) - transform.position.SetY(0);
            Debug.DrawRay(transform.position, targetDirection, Color.cyan);

            float dotForward = Vector3.Dot(transform.forward, targetDirection.normalized);
            Debug.DrawRay(transform.position, transform.forward * _radius, Color.blue);

            float dotRight = Vector3.Dot(transform.right, targetDirection.normalized);
            Debug.DrawRay(transform.position, transform.right * _radius, Color.red);

            // The angle a runs from forward toward right over 0 to 2π: a target on the right keeps
            // acos, because the two flips cancel, and a target on the left ends as 2π minus acos.
            dotForward = Mathf.Clamp(dotForward, -1, 1);
            float a = Mathf.Acos(dotForward);
            if(0 < dotRight)
            {
                a = Mathf.Acos(dotForward);
                a = Mathf.PI * 2 - a;
            }

            a = Mathf.PI * 2 - a;

            // With 4 sides (step π/2), a target 45° to the right gives a = π/4, so index_0 = 0,
            // index_1 = 1 and relation 0.5, the midpoint of nodes 0 and 1; indices past the array
            // wrap to node 0.
            int index_0 = (int)(a / step);
            if(_nodes.Length <= index_0)
            {
                index_0 = 0;
            }
            int index_1 = index_0 + 1;
            if(_nodes.Length <= index_1)
            {
                index_1 = 0;
            }

            float relation = (a % step) / step;

            return _nodes[index_0].transform.position + ((_nodes[index_1].transform.position - _nodes[index_0].transform.position)) * relation;
        }

        public float UnsignedAngleBetweenTwoV3(Vector3 v1, Vector3 v2)
        {
            v1.Normalize();
            v2.Normalize();

            return Mathf.Acos(Vector3.Dot(v1, v2));
        }

        /// <summary>
        /// Returns radians, negative when FromVector lies on the side opposite DestVectorsRight.
        /// </summary>
        public static double GetSignedAngleBetween2DVectors(Vector3 FromVector, Vector3 DestVector, Vector3 DestVectorsRight)
        {
            FromVector.Normalize();
            DestVector.Normalize();
            DestVectorsRight.Normalize();

            var dot = Vector3.Dot(DestVector, FromVector);
            var dot2 = Vector3.Dot(DestVectorsRight, FromVector);
            dot = Mathf.Clamp(dot, -1, 1);
            double angle = Mathf.Acos(dot);
            if(dot2 < 0)
            {
                angle *= -1d;
            }

            return angle;
        }
    }
}
