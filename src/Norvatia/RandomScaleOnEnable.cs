/*
 * Each time the component is enabled, sets the local scale from scale.RandomUniform().
 */
using UnityEngine;

namespace Norvatia
{
    public class RandomScaleOnEnable : MonoBehaviour
    {
        public Vector3MinMax scale;

        void OnEnable()
        {
            this.transform.localScale = this.scale.RandomUniform();
        }
    }
}
