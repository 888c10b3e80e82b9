/*
 * Base class for objects that move along a Path. It disables itself when no path is set and, if
 * _autoStartMovement is on, calls StartMovement when enabled; subclasses override StartMovement to
 * move, while the base version only logs.
 */
using UnityEngine;

namespace Paths
{
    public class Agent : MonoBehaviour
    {
        #region Fields

        public Path _path;

        public bool _autoStartMovement = false;

        #endregion Fields

        #region Methods

        private void OnEnable()
        {
            if (_path == null)
            {
                this.enabled = false;
                return;
            }
            if (_autoStartMovement)
            {
                StartMovement();
            }
        }

        public virtual void StartMovement()
        {
            Debug.Log("This is the basic agent. It has no functionality to move along a path. Use a derived class instead.");
        }

        #endregion Methods
    }
}
