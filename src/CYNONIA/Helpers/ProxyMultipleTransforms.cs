/*
 * Keeps a GameObject at the average position of a set of target transforms, recomputed every
 * frame, and reports how far the farthest target lies from it. Start caches the object's
 * transform, and Update then moves it.
 */
using UnityEngine;

namespace CYNONIA.Helpers {

    public class ProxyMultipleTransforms : MonoBehaviour {
        public Transform[] targets;
    
        Transform m_transform;

        void Start() {
            m_transform = transform;
        }

        void Update() {
            m_transform.position = PositionInBetween();
        }

        Vector3 PositionInBetween() {
            // With no targets the object stays where it is.
            if (targets.Length == 0)
                return m_transform.position;
            Vector3 sum = Vector3.zero;
            foreach (var trans in targets) {
                sum += trans.position;
            }
            return sum / (float)targets.Length;
        }

        /// <summary>
        /// Measures from the current position, which Update last set to the average. Targets at
        /// (0,0,0) and (4,0,0) give 2, and no targets give 0.
        /// </summary>
        public float GetLongestDistanceToCenter() {
            float longest = 0;
            float calc = 0;
            foreach (var trans in targets) {
                calc = Vector3.Distance(transform.position, trans.position);
                if (longest < calc)
                    longest = calc;
            }
            return longest;
        }
    }
}
