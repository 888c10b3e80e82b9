/*
 * Flips its own GameObject's activeSelf flag on each Toggle call.
 */
using UnityEngine;

namespace SYNEVO
{
    internal class ToggleGameObject : MonoBehaviour
    {
        public void Toggle()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }
    }
}
