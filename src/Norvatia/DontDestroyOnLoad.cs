/*
 * Keeps its game object across scene loads from Start onward.
 */
using UnityEngine;

namespace Norvatia
{
	public class DontDestroyOnLoad : MonoBehaviour {
		void Start() {
			DontDestroyOnLoad(gameObject);
		}
	}
}
