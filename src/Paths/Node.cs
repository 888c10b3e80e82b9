/*
 * A scene marker that stores its position index on a path, plus gizmo radius and colour settings.
 * Setting Index renames the GameObject to "Node_" followed by the index, and writing _index
 * directly skips that rename.
 */
using System;
using UnityEngine;

namespace Paths
{
    [ExecuteInEditMode]
    public class Node : MonoBehaviour
    {
        #region Fields

        public int _index;

        private float m_GizmoRadius = 0.2f;

        private Color m_GizmoColor = Color.white;

        #endregion Fields

        #region Properties

        public int Index
        {
            get { return _index; }
            set
            {
                // Setting Index to 3 names the object Node_3; setting 3 again changes nothing.
                if (_index != value)
                {
                    this.name = "Node_" + value;
                    _index = value;
                }
            }
        }

        public float GizmoRadius
        {
            get { return m_GizmoRadius; }
            set { m_GizmoRadius = value; }
        }

        public Color GizmoColor
        {
            get { return m_GizmoColor; }
            set { m_GizmoColor = value; }
        }

        #endregion Properties

        #region Methods

        private void OnEnable()
        {
        }

        private void Update()
        {
        }

        #endregion Methods
    }
}
