/*
 * Creates, inserts, removes and collects Path and Node objects in the scene. Each overload that
 * inserts into or removes from an existing list rewrites every node's _index and GameObject name
 * to its list position, keeping order, index and name aligned. The appending overload only names
 * the new node after the old count. Nodes made through a path are parented under its GameObject
 * and posed by a position and a LookRotation of a direction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Paths
{
    public static class Utilities
    {

        public static List<Path> GetAllPathsInScene()
        {
            Path[] paths = GameObject.FindObjectsOfType(typeof(Path)) as Path[];
            return paths.ToList();
        }

        public static Path CreatePath(string name, Vector3 pos, Vector3 dir)
        {
            return CreatePath(name, pos, dir, true);
        }

        /// <summary>
        /// Names the GameObject Path_ plus name; the optional first node shares the path's pose and
        /// gets index 0.
        /// </summary>
        public static Path CreatePath(string name, Vector3 pos, Vector3 dir, bool insertInitialNode)
        {
            GameObject GO = new GameObject("Path_" + name);
            GO.transform.position = pos;
            GO.transform.rotation = Quaternion.LookRotation(dir);
            Path p = GO.AddComponent(typeof(Path)) as Path;
            if (insertInitialNode)
            {
                var node = CreateNode(0, pos, dir);
                node.transform.parent = GO.transform;
                p._nodes.Add(node);
            }
            return p;
        }

		/// <summary>
		/// A null path throws; otherwise only enabled nodes on active GameObjects are returned.
		/// </summary>
		public static Transform[] NodeListToTransfArray(Path path)
		{
			if(path == null)
			{
				throw new NullReferenceException("Path is not set!");
			}
			return NodeListToTransfArray(path._nodes);
		}

        public static Node CreateNode(int i, Vector3 pos, Vector3 dir)
        {
            GameObject g = new GameObject("Node_" + i);
            g.transform.position = pos;
            g.transform.rotation = Quaternion.LookRotation(dir);
            Node node = g.AddComponent(typeof(Node)) as Node;
            node.Index = i;
            return node;
        }

        /// <summary>
        /// Appends one node facing the same way as the last. An empty path places it at the path's
        /// own pose; otherwise it goes distance ahead along the last node's forward. Example: a
        /// last node at the origin facing +Z with distance 2 gives (0,0,2).
        /// </summary>
        public static Node CreateNode(Path path, float distance)
        {
            int count = path._nodes.Count;

            Vector3 dir;
            Vector3 pos;

            if (count == 0)
            {
                dir = path.transform.forward;
                pos = path.transform.position;
            }
            else
            {
                dir = path._nodes[count - 1].transform.forward;
                pos = path._nodes[count - 1].transform.position + dir * distance;
            }

            Node node = CreateNode(count, pos, dir);
            node.transform.parent = path.transform;

            path._nodes.Add(node);

            return node;
        }

        /// <summary>
        /// Returns null with a warning if node is not in the path. The new node goes distance
        /// behind node when indexDelta is 0 or less and ahead otherwise. It is inserted at node's
        /// index plus indexDelta, clamped to the list ends. Example: with [A,B,C] and node B,
        /// indexDelta 1 gives [A,B,N,C] and indexDelta 0 gives [A,N,B,C].
        /// </summary>
        public static Node CreateNode(Path path, Node node, int indexDelta, float distance)
        {
            if (!path._nodes.Contains(node))
            {
                Debug.LogWarning("Node does not belong to selected Path!");
                return null;
            }

            int index = path._nodes.IndexOf(node);

            int indexNew = index + indexDelta;

            Vector3 dir = path._nodes[index].transform.forward;
            Vector3 pos = path._nodes[index].transform.position + (indexDelta <= 0 ? -dir : dir) * distance;

            Node node_new = CreateNode(indexNew, pos, dir);
            node_new.transform.parent = path.transform;

            if (indexNew < 0)
            {
                //add node to the first of List
                path._nodes.Insert(0, node_new);
            }
            else if (path._nodes.Count <= indexNew)
            {
                //add node to the last of List
                path._nodes.Add(node_new);
            }
            else
            {
                //add node somewhere inbeetween
                path._nodes.Insert(indexNew, node_new);
            }

            //reindex the nodes
            for (int i = 0; i < path._nodes.Count; i++)
            {
                path._nodes[i]._index = i;
            }

            RenameNodeList(path._nodes);

            return node_new;
        }

        /// <summary>
        /// Puts a node halfway between the two, facing from the lower-indexed toward the higher. It
        /// is inserted just before the higher-indexed one, which lies between them only if they
        /// were neighbours; the same node twice yields null.
        /// </summary>
        public static Node CreateNode(Path path, Node node1, Node node2)
        {
            if (node1 == node2)
            {
                return null;
            }

            int index1 = path._nodes.IndexOf(node1);
            Node node_1 = node1;
            int index2 = path._nodes.IndexOf(node2);
            Node node_2 = node2;

            //order by index
            if (index2 < index1)
            {
                index1 = path._nodes.IndexOf(node2);
                node_1 = node2;
                index2 = path._nodes.IndexOf(node1);
                node_2 = node1;
            }

            int indexNew = index2;

            Vector3 vec = node_2.transform.position - node_1.transform.position;

            Vector3 dir = vec.normalized;
            Vector3 pos = node_1.transform.position + vec * 0.5f;

            Node node_new = CreateNode(indexNew, pos, dir);
            node_new.transform.parent = path.transform;

            //add node somewhere inbeetween
            path._nodes.Insert(indexNew, node_new);

            //reindex the nodes, as the indexDelta overload does
            for (int i = 0; i < path._nodes.Count; i++)
            {
                path._nodes[i]._index = i;
            }

            RenameNodeList(path._nodes);

            return node_new;
        }

        /// <summary>
        /// Returns false with a warning when the node is not listed; otherwise its GameObject is
        /// destroyed and the remaining nodes are renumbered.
        /// </summary>
        public static bool RemoveNode(Path path, Node node)
        {
            if (!path._nodes.Contains(node))
            {
                Debug.LogWarning("Path " + path.name + " does not contain node " + node.name + "!");
                return false;
            }

            bool success = path._nodes.Remove(node);
            if (!success)
            {
                Debug.LogWarning("Couldn't remove Node " + node.name + " from Path " + path.name + "!");
                return false;
            }

            GameObject.Destroy(node.gameObject);
            // The nodes after the removed one have shifted down by one.
            for (int i = 0; i < path._nodes.Count; i++)
            {
                path._nodes[i]._index = i;
            }
            RenameNodeList(path._nodes);
            return true;
        }

        /// <summary>
        /// Names follow list position only, matching the _index values the callers set just before.
        /// </summary>
        public static void RenameNodeList(List<Node> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.name = "Node_" + i;
            }
        }

        public static Transform[] NodeListToTransfArray(List<Node> nodeList)
        {
            return NodeListToTransfArray(nodeList, true);
        }

        /// <summary>
        /// With onlyActive, nodes whose component is disabled or whose GameObject is inactive in
        /// the hierarchy are skipped, so the array can be shorter than the list; the
        /// single-argument overload passes true.
        /// </summary>
        public static Transform[] NodeListToTransfArray(List<Node> nodeList, bool onlyActive)
        {
            List<Transform> transfList = new List<Transform>();
        
            for (int i = 0; i < nodeList.Count; i++)
            {
                if(onlyActive)
                {
                    if(!nodeList[i].enabled || !nodeList[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                }
                transfList.Add(nodeList[i].transform);
            }
        
            return transfList.ToArray();
        }
    }
}
