/*
 * Treats a Path's nodes as consecutive groups of four points and draws each group in the editor as
 * a LeanTween bezier. It also draws lines from the first to the second and from the third to the
 * fourth point, coordinate labels, and the total curve length and object name. Drawing happens
 * only after null nodes are removed and only when the node count is a positive multiple of four.
 * AlignBezierEndNodes snaps each group's first node onto the previous group's last node so the
 * curves join.
 */
using UnityEngine;
using System.Linq;

namespace Paths
{
    public class LeanTweenPath : Paths.Path
    {
        #region Fields

        public Color _handleColor = Color.yellow;

        public FontDescr _lengthGizmoDescr = new FontDescr(Vector3.up * 0.5f, new Vector2(0.2f, 0.6f), 0.1f, Color.white);

        public FontDescr _nodeGizmoDescr = new FontDescr(Vector3.up * 0.5f, new Vector2(0.2f, 0.6f), 0.1f, Color.white);

        #endregion Fields

        #region Methods

        public override void OnDrawGizmos()
        {
            CleanList();
            // Each group reads four points, so fewer than four nodes, or a count that is not a
            // multiple of four, draws nothing.
            if (_nodes.Count < 4)
            {
                return;
            }
            if (_nodes.Count % 4 != 0)
            {
                return;
            }

            Vector3[] ps = GetVector3Points();

            for (int i = 0; i < ps.Length; i += 4)
            {
                Vector3 p1 = ps[i];
                Vector3 p2 = ps[i + 1];
                Vector3 p3 = ps[i + 2];
                Vector3 p4 = ps[i + 3];
                // Multiplying by (1,1,1,0.25) keeps the RGB and quarters the alpha, so the curve
                // is drawn faint.
                Gizmos.color = _color * new Color(1, 1, 1, 0.25f);
                LeanTween.drawBezierPath(p1, p2, p3, p4);
                Gizmos.color = _handleColor * new Color(1, 1, 1, 0.25f);
                Gizmos.DrawLine(p1, p2);
                Gizmos.DrawLine(p3, p4);
                Gizmos.color = _nodeGizmoDescr._color * new Color(1, 1, 1, 0.25f);

                // Each group's first point is labelled with its coordinates.
                Norvatia.GizmosExtended.DrawInfoNode(p1, _nodeGizmoDescr._offset, _nodeGizmoDescr, p1.ToString());
                //End node always next to a line -> jump over it
                if (ps.Length > i + 4) // jump because one 3dNode counts as 4 entries in ps
                {
                    continue;
                }
                // Only the last group reaches this line. With 8 points, i 0 continues because 8 >
                // 4, and at i 4 the check 8 > 8 fails, so that group's end point gets its label.
                Norvatia.GizmosExtended.DrawInfoNode(p4, _nodeGizmoDescr._offset, _nodeGizmoDescr, p4.ToString());
            }

            // Built from all points to get the summed curve length shown as text.
            LTBezierPath l = new LTBezierPath(ps);
            Gizmos.color = _lengthGizmoDescr._color;

            Norvatia.GizmosExtended.DrawString(transform.position + _lengthGizmoDescr._offset, _lengthGizmoDescr._size, _lengthGizmoDescr._space, l.length.ToString() + " Units");
            // The object name is drawn one text line higher, at half size.
            Norvatia.GizmosExtended.DrawString(transform.position + _lengthGizmoDescr._offset + Vector3.up * (_lengthGizmoDescr._size.y + _lengthGizmoDescr._space), _lengthGizmoDescr._size / 2, _lengthGizmoDescr._space, name);
        }

        /// <summary>
        /// This override is empty, so selecting the path adds no drawing to OnDrawGizmos, unlike
        /// the base Path.
        /// </summary>
        public override void OnDrawGizmosSelected()
        {
        }

        [ContextMenu("Align Bezier End Nodes ()")]
        public virtual void AlignBezierEndNodes()
        {
            CleanList();
            if (_nodes.Count < 4)
            {
                return;
            }
            if (_nodes.Count % 4 != 0)
            {
                return;
            }
            // Example with 8 nodes: i 3 copies node 3's position onto node 4, so the second group
            // starts where the first ends. The loop then stops because 7 + 1 is not below 8.
            for (int i = 3; i + 1 < _nodes.Count; i += 4)
            {
                _nodes[i + 1].transform.position = _nodes[i].transform.position;
            }
        }

        #endregion Methods

        [System.Serializable]
        public class FontDescr : Norvatia.Draw.BaseFontDescription
        {
            #region Fields

            public Color _color = Color.white;

            public Vector3 _offset = Vector3.up * 0.5f;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// Size and spacing go to the base description; colour and offset are stored here.
            /// </summary>
            public FontDescr(Vector3 offset, Vector2 size, float space, Color color) : base(size, space)
            {
                _color = color;
                _offset = offset;
            }

            #endregion Constructors
        }
    }
}
