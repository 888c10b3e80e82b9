/*
 * Moves this object along a rail of nodes every LateUpdate, using either a followed Transform's
 * position or its own position as the input point. Without a target rail, the input's x picks a
 * segment, and y and z are interpolated along the node line. With a target rail, the input is
 * matched to a segment of that rail and mapped onto the same-numbered segment of this rail. When
 * areas are enabled and the point lies in one, that area supplies the position instead. m_LastNode
 * carries the chosen segment between calls, and m_LastPosition carries the smoothed result between
 * frames.
 */
using UnityEngine;
using Norvatia;

namespace CYNONIA.RailSystem
{
    public class RailOperator : RailSystemObject
    {
        public Rail _rail;
        /// <summary>
        /// Rail the input point is measured against. Its node i is paired with node i of _rail, so
        /// it needs at least as many nodes as _rail.
        /// </summary>
        public Rail _targetRail;
        public Transform _targetToFollow;

        /// <summary>
        /// When set, each frame covers only a fraction Time.deltaTime * _lerpDelta of the remaining
        /// gap; at 60 fps with a delta of 1 that is about 1/60.
        /// </summary>
        public bool _lerpMovement;
        public float _lerpDelta = 1.0f;
        public bool _userNodeCurve;
        public bool _useAreas;
        public RailArea[] _railAreas;
        /// <summary>
        /// Start index of the segment chosen in the last call. It is kept between frames and reused
        /// when no target-rail segment qualifies.
        /// </summary>
        protected int m_LastNode;
        public bool _clampBetweenOuterNodes;

        private Vector3 m_LastPosition = Vector3.zero;

        // Unity

        void Awake()
        {
            // Seeds the smoothed position with the placed position, so the first lerp starts where
            // the object is and not at the origin.
            m_LastPosition = transform.position;
        }

        void LateUpdate()
        {
            this.UpdatePathMovement();
        }

        void OnDrawGizmos()
        {
            if (_targetRail != null)
            {
                // Pairing lines are drawn only when both rails have the same node count, one
                // dotted line per node index.
                if (_rail != null && _rail._nodes.Length == _targetRail._nodes.Length)
                {
                    Gizmos.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    for (int i = 0; i < _rail._nodes.Length; i++)
                    {
                        GizmosExtended.DottedLine(_rail._nodes[i].transform.position, _targetRail._nodes[i].transform.position, 0.5f, 0.5f);
                    }
                }
            }

            if (_targetToFollow != null)
            {
                Gizmos.DrawLine(transform.position, _targetToFollow.position);
            }
        }

        public bool IsTargetInsideArea { get; protected set; }

        public RailArea CurrentArea { get; protected set; }

        public void UpdatePathMovement()
        {
            if (_targetToFollow != null)
                this.UpdatePathMovement(_targetToFollow.position);
            else
                this.UpdatePathMovement(transform.position);
        }

        public void UpdatePathMovement(Vector3 position)
        {
            // Without a rail there is nothing to place on, so the component switches itself off
            // and LateUpdate stops calling in.
            if (_rail == null)
            {
                enabled = false;
                return;
            }

            // Area membership is evaluated even when _useAreas is off, so IsTargetInsideArea and
            // CurrentArea stay current either way.
            EvaluateTargetInArea(position);
            if (_useAreas && IsTargetInsideArea)
            {
                if (_lerpMovement)
                    m_LastPosition = Vector3.Lerp(m_LastPosition, GetPositionInArea(position), Time.deltaTime * _lerpDelta);
                else
                {
                    m_LastPosition = GetPositionInArea(position);
                }
            }
            else
                if (_lerpMovement)
                    m_LastPosition = Vector3.Lerp(m_LastPosition, GetPosition(_rail, position, _targetRail), Time.deltaTime * _lerpDelta);
                else
                    m_LastPosition = GetPosition(_rail, position, _targetRail);

            transform.position = m_LastPosition;
        }

        public Vector3 GetPosition(Rail rail, Vector3 followerPos, Rail targetRail)
        {
            // An empty rail leaves the input point unchanged.
            if (rail._nodes.Length == 0)
                return followerPos;

            return GetPositionInternal(rail, followerPos, targetRail);
        }

        // Internal

        protected Vector3 GetPositionInternal(Rail rail, Vector3 followerPos, Rail targetRail)
        {
            if (targetRail != null)
                return GetPositionUpponTargetRail(rail, followerPos, targetRail);

            return GetPositionInWorldX(rail, followerPos);
        }


        protected Vector3 GetPositionUpponTargetRail(Rail rail, Vector3 followerPos, Rail targetRail)
        {
            RailNode[] nodes = rail._nodes;

            Vector3 currentValidLerpedPosition = Vector3.zero;
            float currentBestACosine = 0;
            float currentBestBCosine = 0;
            float closestSquaredDistance = float.PositiveInfinity;
            bool targetTooCloseTonode = false;

            // Segment i runs from target node i to node i+1, and the loop runs over this rail's
            // segment count. A node whose _radius contains the follower wins at once. Otherwise a
            // segment is kept only if |c|² ≥ |a|²+|b|²; since c = a - b, this means a·b ≤ 0, which
            // puts the follower inside the sphere whose diameter is the segment. Example: a
            // segment of length 10 with the follower 3 off its midpoint gives 34+34 = 68 ≤ 100 and
            // is kept; 6 off gives 122 and is skipped.
            for (int i = 0; i <nodes.Length - 1; i++)
            {
                currentValidLerpedPosition = GetTargetPositionBetween(targetRail._nodes[i].transform.position, targetRail._nodes[i + 1].transform.position, followerPos);
                Vector3 a = followerPos - targetRail._nodes[i].transform.position;
                Vector3 b = followerPos - targetRail._nodes[i + 1].transform.position;
                Vector3 c = targetRail._nodes[i + 1].transform.position - targetRail._nodes[i].transform.position;

                // These are the cosines between each node-to-follower vector
                // and the segment. A value of 0 or more for a and 0 or less for b means the
                // follower lies between the perpendicular planes through both nodes.
                float aCosine = Vector3.Dot(a.normalized, c.normalized);
                float bCosine = Vector3.Dot(b.normalized, c.normalized);
                float squaredDistance = a.sqrMagnitude + b.sqrMagnitude;
               
                Debug.DrawRay(targetRail._nodes[i].transform.position, c, Color.yellow);

                float distanceToNode = (targetRail._nodes[i].transform.position - followerPos).magnitude;
                targetTooCloseTonode = distanceToNode < targetRail._nodes[i]._radius;
                if (targetTooCloseTonode)
                {
                    Debug.DrawLine(targetRail._nodes[i].transform.position, followerPos, Color.cyan, 0.5f);
                    closestSquaredDistance = 0;
                    m_LastNode = i;
                    break;
                }
                else if (c.sqrMagnitude < squaredDistance)
                    continue;
                else
                    if (0 <= aCosine && bCosine <= 0 && squaredDistance < closestSquaredDistance)
                    {
                        Debug.DrawRay(targetRail._nodes[i + 1].transform.position, b, Color.gray);
                        Debug.DrawRay(targetRail._nodes[i].transform.position, a, Color.white);

                        // The best cosines start at 0, so the first accepted segment needs a
                        // strictly positive aCosine and a strictly negative bCosine. Any later
                        // segment must beat the distance and both cosines.
                        if (currentBestACosine < aCosine && bCosine < currentBestBCosine)
                        {
                            Debug.DrawRay(targetRail._nodes[i].transform.position, c, Color.green);
                            Debug.DrawRay(currentValidLerpedPosition, Vector3.up, Color.red);
                            currentBestACosine = aCosine;
                            currentBestBCosine = bCosine;
                            closestSquaredDistance = squaredDistance;
                            m_LastNode = i;
                        }
                    }

            }

            // The offset is laid along this rail's segment m_LastNode, while the factor is
            // measured on the target rail's matching segment.
            Vector3 targetPosition = nodes[m_LastNode].transform.position;
            Vector3 dir = nodes[m_LastNode + 1].transform.position - nodes[m_LastNode].transform.position;

            // The factor is |a|²/(|a|²+|b|²). It is 0 at the start node, 1 at the end node and 0.5
            // when both are equidistant, but it is not linear in between: a point 3 from the start
            // and 7 from the end gives 9/58 ≈ 0.16.
            float relativeValue = GetRelativeFactorBetween(targetRail._nodes[m_LastNode].transform.position, targetRail._nodes[m_LastNode + 1].transform.position, followerPos);
            // Each axis of the segment vector is scaled by the matching axis curve of the start
            // node, evaluated at the factor before the snapping below.
            Vector3 curved = new Vector3(dir.x * nodes[m_LastNode]._curveToNext.x.Evaluate(relativeValue), dir.y * nodes[m_LastNode]._curveToNext.y.Evaluate(relativeValue), dir.z * nodes[m_LastNode]._curveToNext.z.Evaluate(relativeValue));

            float segmentLength = (targetRail._nodes[m_LastNode].transform.position - targetRail._nodes[m_LastNode + 1].transform.position).magnitude;
            // A band of _rangeSubtract world units near each end snaps the factor. With a segment
            // length of 10 and 2 at both nodes, rA = 0.2 and rB = 0.8, so 0.1 becomes 0 and 0.9
            // becomes 1. The snap changes only the straight offset, because curved was computed
            // earlier.
            float rA = targetRail._nodes[m_LastNode]._rangeSubtract / segmentLength;
            float rB = 1.0f - targetRail._nodes[m_LastNode + 1]._rangeSubtract / segmentLength;

            if (relativeValue < rA)
                relativeValue = 0;
            else
            if (rB < relativeValue)
                relativeValue = 1;

            targetPosition += _userNodeCurve ? curved : dir * relativeValue;

            return targetPosition;
        }

        protected Vector3 GetPositionInWorldX(Rail rail, Vector3 followerPos)
        {
            RailNode[] nodes = rail._nodes;

            // Keeps the highest index whose node x is below the follower's x, and -1 if the
            // follower is left of every node. With nodes ordered by x, this is the start of the
            // enclosing segment.
            m_LastNode = -1;
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i].transform.position.x < followerPos.x)
                    m_LastNode = i;
            }

            // Clamped mode returns the first or last node when the follower is outside the rail.
            // Otherwise the first or last segment is used and extended past the ends.
            if (_clampBetweenOuterNodes)
            {

                if (m_LastNode < 0)
                    return nodes[0].transform.position;
                if (nodes.Length - 1 <= m_LastNode)
                    return nodes[nodes.Length - 1].transform.position;
            }
            else
            {
                if (m_LastNode < 0)
                    m_LastNode = 0;
                if (nodes.Length - 1 <= m_LastNode)
                    m_LastNode = nodes.Length - 2;
            }

            float y = nodes[m_LastNode].transform.position.y;
            float z = nodes[m_LastNode].transform.position.z;

            Vector3 dir = nodes[m_LastNode + 1].transform.position - nodes[m_LastNode].transform.position;
            // y and z follow the segment line at the follower's x. Nodes (0,0,0) and (10,5,0) with
            // x = 4 give y = 5 * 4/10 = 2, and the returned x is the follower's own x.
            y += dir.y * ((followerPos.x - nodes[m_LastNode].transform.position.x) / dir.x);
            z += dir.z * ((followerPos.x - nodes[m_LastNode].transform.position.x) / dir.x);

            return new Vector3(followerPos.x, y, z);
        }


        void EvaluateTargetInArea(Vector3 position)
        {
            // With no areas the flag is cleared, but CurrentArea keeps its last value.
            if (_railAreas == null)
            {
                IsTargetInsideArea = false;
                return;
            }

            if (_railAreas.Length == 0)
            {
                IsTargetInsideArea = false;
                return;
            }

            // The first area in array order that reports the point inside wins, and the loop stops
            // there.
            for (int i = 0; i < _railAreas.Length; i++)
            {
                RailArea area = _railAreas[i];
                if (area.EvaluateIsTargetInside(position))
                {
                    CurrentArea = area;
                    IsTargetInsideArea = true;
                    return;
                }
            }
            IsTargetInsideArea = false;
            CurrentArea = null;
        }

        Vector3 GetPositionInArea(Vector3 position)
        {
            // Returns the origin when no area is current.
            if (CurrentArea == null)
                return Vector3.zero;

            return CurrentArea.GetNodePosition(position);
        }

        public static Vector3 GetTargetPositionBetween(Vector3 vA, Vector3 vB, Vector3 targetPos)
        {
            float relativeValue = GetRelativeFactorBetween(vA, vB, targetPos);
            return GetTargetPositionBetween(vA, vB, relativeValue);
        }

       
        public static float GetRelativeFactorBetween(Vector3 vA, Vector3 vB, Vector3 targetPos)
        {
            float squaredMagnitudeA = (targetPos - vA).sqrMagnitude;
            float squaredMagnitudeB = (vB - targetPos).sqrMagnitude;
            return squaredMagnitudeA / (squaredMagnitudeA + squaredMagnitudeB);
        }

        /// <summary>
        /// Unclamped: an f outside 0..1 extrapolates beyond vA or vB.
        /// </summary>
        public static Vector3 GetTargetPositionBetween(Vector3 vA, Vector3 vB, float f)
        {
            Vector3 lerpValue;
            Vector3 dir = vB - vA;
            lerpValue = dir * f;
            lerpValue += vA;
            return lerpValue;
            
        }
    }
}
