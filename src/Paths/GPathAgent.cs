/*
 * Moves a GameObject along the node positions of a Path over the path's _travelTime using iTween,
 * with easing curves for position and for facing. OnEnable turns the node lists into Transform
 * arrays and reuses the movement path for looking when no look path is set. StartMoveAlongThePath
 * resets the timer and sets Moving; Update then places the object each frame until the clamped
 * progress reaches 1, which sets Finished and stops. ExecuteInEditMode makes this also run in the
 * editor.
 */
using UnityEngine;

namespace Paths
{
    [ExecuteInEditMode]
    public class GPathAgent : MonoBehaviour
    {
        #region Fields

        public Path _path;

        public Path _pathLookat;

        public Transform _lookAt;

        public AnimationCurve _moveCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public AnimationCurve _lookCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        private Transform[] _pathNodes;
        private Transform[] _pathNodesLookat;

        private float m_Timer = 0.0f;

        private float m_PathPercentage;

        #endregion Fields

        #region Properties

        public bool Moving { get; private set; }

        public bool Finished { get; private set; }

        #endregion Properties

        #region Methods

        private void OnEnable()
        {
            if (_path == null)
            {
                this.enabled = false;
                return;
            }
            _pathNodes = Utilities.NodeListToTransfArray(_path._nodes);

            if (_pathLookat == null)
            {
                _pathNodesLookat = _pathNodes; /// Look at the path we are "walking"
            }
            else
            {
                _pathNodesLookat = Utilities.NodeListToTransfArray(_pathLookat._nodes);
            }
        }

        private void Update()
        {
            if (!Moving)
            {
                return;
            }

            MoveOnPath();
        }

        [ContextMenu("Put on beginning")]
        public void PutOnStart()
        {
            // Needs OnEnable to have built _pathNodes first.
            iTween.PutOnPath(this.gameObject, _pathNodes, 0);
        }

        [ContextMenu("Walk")]
        public void StartMoveAlongThePath()
        {
            if (Moving)
            {
                return;
            }

            m_Timer = 0;
            Moving = true;
            Finished = false;
        }

        private void MoveOnPath()
        {
            m_Timer += Time.deltaTime;

            float duration = _path._travelTime;
            // Example: _travelTime 5 with 2 seconds elapsed gives 0.4. The clamp holds the value
            // at exactly 1 once the time has passed the duration, which the equality check below
            // relies on. A _travelTime of 0 gives infinity, clamped to 1, so the walk ends on the
            // first frame.
            m_PathPercentage = Mathf.Clamp01(m_Timer / duration);

            float movePercent = _moveCurve.Evaluate(m_PathPercentage);
            float lookPercent = _lookCurve.Evaluate(m_PathPercentage);

            /// Keep on the path
            iTween.PutOnPath(this.gameObject, _pathNodes, movePercent);

            /// Look at the point on the path
            float offset = 0;
            if (_pathNodesLookat == _pathNodes) //if the path is the same, we get stucked at a certain moment, cause the lookPercent = 1
            {
                offset = 0.05f;
            }

            // When _lookAt is set, that transform is turned instead of this object.
            if (_lookAt)
            {
                _lookAt.LookAt(iTween.PointOnPath(_pathNodesLookat, lookPercent + offset));
            }
            else
            {
                transform.LookAt(iTween.PointOnPath(_pathNodesLookat, lookPercent + offset));
            }

            if (m_PathPercentage == 1f)
            {
                Finished = true;
                EndMovement();
            }
        }

        [ContextMenu("Stop")]
        public void EndMovement()
        {
            // Finished is not changed here, so stopping by hand leaves it false. A later
            // StartMoveAlongThePath restarts from the beginning because the timer is reset.
            Moving = false;
        }

        #endregion Methods
    }
}
