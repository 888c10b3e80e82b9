/*
 * When this object collides with a GameObject named "Plane", hands it back to the DemoGameManager
 * pool that matches its whoAmI type.
 */
using UnityEngine;

public class ObjectCollision : MonoBehaviour
{
    #region Fields

    public ObjType whoAmI;

    #endregion Fields

    #region Methods

    private void OnCollisionEnter(Collision collision)
    {
        // Only the first contact point is checked, and a collision with any other object is
        // ignored.
        if (collision.contacts[0].otherCollider.gameObject.name != "Plane")
        {
            return;
        }
        switch (whoAmI)
        {
            case ObjType.Cube:
                DemoGameManager.instance.cubes.ReleaseElement(this.gameObject, true);
                break;
            case ObjType.Sphere:
                DemoGameManager.instance.spheres.ReleaseElement(this.gameObject, true);
                break;
            case ObjType.Capsule:
                // The capsule pool takes the Rigidbody component rather than the GameObject.
                DemoGameManager.instance.capsules.ReleaseElement(this.rigidbody, true);
                break;
        }
    }

    #endregion Methods
}
