/*
 * Keeps an ordered array of RailNode components, rebuilt from the editor context menu by walking
 * the next-linked chain that starts at a child named Node0.
 */
using UnityEngine;

namespace CYNONIA.RailSystem
{
    public class Rail : RailSystemObject
    {
        public RailNode[] _nodes;

        static Color c_Transparent = new Color(1, 1, 1, 0.25f);

        [ContextMenu("Setup list from Node0")]
        void SetupList()
        {
            Transform node0Transf = transform.Find("Node0");

            if(node0Transf == null)
            {
                return;
            }

            RailNode n = node0Transf.GetComponent<RailNode>();

            if(n == null)
            {
                return;
            }

            // The chain is renamed Node0, Node1, ... in order before it is counted and copied; a
            // missing child or component leaves the array as it was.
            n.Rename();

            _nodes = null;
            _nodes = new RailNode[n.GetLength()];
            n.FillNodeArray(_nodes);
        }
    }
}
