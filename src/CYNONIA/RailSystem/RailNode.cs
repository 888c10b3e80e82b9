/*
 * Links rail nodes into a singly linked chain through next. Recursive helpers rename, count and
 * copy the chain from any node onward.
 */
using UnityEngine;

namespace CYNONIA.RailSystem
{
    public class RailNode : RailSystemObject
    {
        public RailNode next;
        public Transform _depthOfFieldTarget;
		public AnimationCurve3 _curveToNext = AnimationCurve3.Linear(0f, 0f, 1f, 1f);
		public float _radius = 1.0f;
		public float _rangeSubtract = 1.0f;
		public float _fov = 45.0f;

        int _sampleRateCurve = 16;

        [ContextMenu("Rename from here")]
        public void Rename()
        {
            RenameNext(0);
        }

        /// <summary>
        /// The tail is renamed first, then this node, so names run NodeN, NodeN+1, ... from the
        /// given index.
        /// </summary>
        public void RenameNext(int index)
        {
            if(next != null)
            {
                next.RenameNext(index + 1);
            }
            name = "Node" + index;
        }

        public int GetLength()
        {
            return GetLength(0);
        }

        /// <summary>
        /// Each node adds one and passes the running total on, so a three-node chain returns 3 from
        /// GetLength().
        /// </summary>
        public int GetLength(int amount)
        {
            amount++;

            if(next != null)
            {
                return next.GetLength(amount);
            }

            return amount;
        }

        public void FillNodeArray(RailNode[] nodeArray)
        {
            FillNodeArray(nodeArray, 0);
        }

        /// <summary>
        /// Writes this node at index and its successors after it, so the array must hold at least
        /// the chain length from here.
        /// </summary>
        public void FillNodeArray(RailNode[] nodeArray, int index)
        {
            nodeArray[index] = this;

            if (next != null)
            {
                index++;
                next.FillNodeArray(nodeArray, index);
            }
        }
    }
}
