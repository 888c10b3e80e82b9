/*
 * Destroys every child GameObject of a parent, walking child indices from last down to first.
 */
using UnityEngine;

public class GameObjectExt {
    public static void DestroyAllChildren(Transform parent) {
        for (int i = parent.childCount - 1; 0 <= i; i--) {
          Object.Destroy(parent.GetChild(i).gameObject);
        }
    }
}
