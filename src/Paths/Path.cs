/*
 * Holds an ordered list of Node objects that form a polyline. Length sums the segment lengths, and
 * PositionOnPath finds the point a given fraction of that length along the line, optionally
 * shifted by a distance that repeats over time. Gizmos draw the line faint, or in full colour when
 * the path is selected, after destroyed or null nodes are removed from the list. Copy and
 * GetVector3Points hand the node data to other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Paths
{
    public class Path : MonoBehaviour
    {
        #region Fields

        public List<Node> _nodes = new List<Node>();

        public float _travelTime = 5;

        public Color _color = Color.white;
        public Color _colorNodes = Color.yellow;
        public float _radiusNodes = 1;

        #endregion Fields

        #region Properties

        public float Length
        {
            get
            {
                // No nodes gives 0; a single node also gives 0, because the loop never runs.
                if (_nodes == null || _nodes.Count == 0)
                {
                    return 0;
                }

                float l = 0;
                Vector3 currentNodePos = _nodes[0].transform.position;

                // Example: nodes at (0,0,0), (3,0,0) and (3,4,0) give 3 + 4 = 7.
                for (int i = 1; i < _nodes.Count; i++)
                {
                    float dist = Vector3.Distance(currentNodePos, _nodes[i].transform.position);
                    l += dist;
                    currentNodePos = _nodes[i].transform.position;
                }
                return l;
            }
        }

        #endregion Properties

        #region Methods

        private void OnEnable()
        {
        }

        public Vector3 PositionOnPath(float percent)
        {
            return PositionOnPath(percent, 0, 0, 0, 0, 0);
        }

        public Vector3 PositionOnPath(float percent, float timeInterval, float timeSinceAnimationStarted, float partLength, int amountParts, int sampling)
        {
            if (_nodes == null || _nodes.Count == 0)
            {
                return Vector3.zero;
            }

            // percent is not clamped. Above 1 the walk runs out of segments and returns the last
            // node; below 0 the loop is skipped and the first node is returned.
            float targetDist = Length * percent;

            float timeToMove = partLength * amountParts * sampling;
            float metersPerSec = (timeToMove) / timeInterval;
            // The added distance grows with time and wraps every timeInterval. With partLength 2,
            // amountParts 3, sampling 1 and timeInterval 6, the speed is 1 unit per second, so 7.5
            // s after the start adds 1.5. With timeInterval 0 the division result above is never
            // used.
            if (timeInterval > 0)
            {
                targetDist += metersPerSec * (timeSinceAnimationStarted % timeInterval);
            }

            float dist = 0;
            Vector3 crt = _nodes[0].transform.position;

            for (int index = 1; index < _nodes.Count && dist < targetDist; index++)
            {
                float d = Vector3.Distance(crt, _nodes[index].transform.position);
                dist += d;

                // Using the nodes from the Length example with a target of 5: dist reaches 7 at
                // index 2, off is 2 and invertedPercent is 0.5, so the lerp from (3,4,0) back
                // toward (3,0,0) gives (3,2,0). A target that lands exactly on a node ends the
                // loop and returns that node.
                if (targetDist < dist)
                {
                    float off = dist - targetDist;
                    float invertedPercent = off / d;
                    return Vector3.Lerp(_nodes[index].transform.position, crt, invertedPercent);
                }

                crt = _nodes[index].transform.position;
            }

            //Same as last node
            return crt;
        }

        protected virtual void CleanList()
        {
            // Removes null entries in place; i-- re-checks the index that the next entry has
            // shifted into. Unity's null comparison also matches destroyed nodes.
            for (int i = 0; i < _nodes.Count; i++)
            {
                if (_nodes[i] == null)
                {
                    _nodes.RemoveAt(i);
                    i--;
                }
            }
        }

        public virtual void OnDrawGizmos()
        {
            CleanList();

            if (_nodes.Count < 2)
            {
                return;
            }

            // Alpha is quartered so the unselected path draws faint; OnDrawGizmosSelected draws it
            // at full colour.
            Gizmos.color = _color * new Color(1, 1, 1, 0.25f);
            for (int i = 1; i < _nodes.Count; i++)
            {
                Gizmos.DrawLine(_nodes[i - 1].transform.position, _nodes[i].transform.position);
            }
        }

        public virtual void OnDrawGizmosSelected()
        {
            CleanList();

            if (_nodes.Count < 2)
            {
                return;
            }

            Gizmos.color = _color;
            for (int i = 1; i < _nodes.Count; i++)
            {
                Gizmos.DrawLine(_nodes[i - 1].transform.position, _nodes[i].transform.position);
            }
        }

        public Path Copy()
        {
            Path p = new Path();
            // The copy gets its own list holding the same Node references, so reordering it leaves
            // this path unchanged, but moving a node moves it in both. Node colour and radius are
            // not copied.
            p._nodes = new List<Node>(_nodes);
            p._color = _color;
            p._travelTime = _travelTime;
            return p;
        }

        public Vector3[] GetVector3Points()
        {
            // Positions are read at call time, one per node, in list order.
            Vector3[] p = new Vector3[_nodes.Count];

            for (int i = 0; i < _nodes.Count; i++)
            {
                p[i] = _nodes[i].transform.position;
            }
            return p;
        }

        #endregion Methods
    }
}
