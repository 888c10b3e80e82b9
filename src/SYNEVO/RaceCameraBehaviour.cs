using UnityEngine;
using Norvatia;

namespace SYNEVO
{
    /// <summary>
    /// The race camera of the prefab DynamicRaceCamera: it copies the pose of its target (the car)
    /// through its CopyTransformParameters.
    /// </summary>
    [RequireComponent(typeof(CopyTransformParameters))]
    public class RaceCameraBehaviour : MonoBehaviour
    {
        public CopyTransformParameters copyTransformParameters;

        private void Awake()
        {
            if (this.copyTransformParameters == null)
                this.copyTransformParameters = GetComponent<CopyTransformParameters>();
        }
    }
}
