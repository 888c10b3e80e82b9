/*
 * Attaches a Note to a scene object and marks the object in the editor with a white wire-plane
 * gizmo.
 */
using UnityEngine;

public class MonoNote : MonoBehaviour
{
    public Note _note;

    #region Methods

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Norvatia.GizmosExtended.DrawWiredPlaneFromCenter(this.transform.position, this.transform.right, this.transform.up, 10f, 10f);
    }

    #endregion Methods
}
