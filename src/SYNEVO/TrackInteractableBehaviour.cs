using UnityEngine;

namespace SYNEVO
{
    /// <summary>
    /// A course marker (start/finish, drift point, boost arrow) placed by Factory; it keeps the
    /// curve or straight of the course it marks.
    /// </summary>
    public class TrackInteractableBehaviour : MonoBehaviour
    {
        public CourseManager.CurveInformation curve;
        public CourseManager.StraightInformation straight;
    }
}
