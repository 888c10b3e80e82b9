/*
 * FixedUpdate casts a ray forward, up to depth, against hitLayer. It stores the hit point, or this
 * object's own position on a miss. Update then eases transformToPlace toward that point by
 * Time.deltaTime * 2 each frame.
 */
using UnityEngine;

namespace Norvatia
{
    public class RaycastPlaceTransform : MonoBehaviour
    {
        public LayerMask hitLayer;
        public Transform transformToPlace;
        public float depth = 100.0f;

        public Vector3 mRaycastPosition = Vector3.zero;


        void Update()
        {
            this.transformToPlace.position = Vector3.Lerp(this.transformToPlace.position, this.mRaycastPosition, Time.deltaTime * 2);
        }

        void FixedUpdate()
        {
            RaycastHit hit;
            if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, this.depth, (int)this.hitLayer))
            {
                this.mRaycastPosition = hit.point;
            }
            else
            {
                this.mRaycastPosition = this.transform.position;
            }

        }
    }
}
