/*
 * Draws the dotted path as flat quads of width _width, spreading each dash sideways from its
 * direction, and draws the raw node-to-node outline as gray gizmo lines.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GGLPathThickDotted : GGLPathDotted {
	public float	_width	= 1F;

	public override void OnGLPostRender() {
		if(_path == null) { return; }

		CreateDottedPath();

		if(m_DottedPath.Length < 2) {
			return;
		}

		GL.Begin(GL.QUADS);
		_sampling = Mathf.Clamp(_sampling, 1, 32);
		int curColorIndex = 0;
		for (int i = 1; i < m_DottedPath.Length; i+= _sampling) {
			GL.Color(_colors[curColorIndex]);
			Vector3 prev = m_DottedPath[i-1];
			Vector3 next = m_DottedPath[i];

			Vector3 tan = next-prev;
			// Cross with world up gives a vector perpendicular to the segment and to up; its
			// length is the sine of the angle to up, so it is zero for a vertical segment.
			Vector3 upVec = Vector3.Cross(tan.normalized, Vector3.up);
			Vector3 adjUpVec = upVec;
			// Start edge blends with the previous segment's direction and end edge with the next
			// one's, so dash ends tilt toward their neighbours.
			if(0 <= i-2) {
				Vector3 prev2 = m_DottedPath[i-2];
				Vector3 tan2 = prev - prev2;
				upVec = Vector3.Lerp(upVec, Vector3.Cross(tan2.normalized, Vector3.up), 0.5F);
			}

			if(i+1 < m_DottedPath.Length) {
				Vector3 next2 = m_DottedPath[i+1];
				Vector3 tan2 = next2 - next;
				adjUpVec = Vector3.Lerp(adjUpVec, Vector3.Cross(tan2.normalized, Vector3.up), 0.5F);
			}

			// Each edge sits _width/2 to either side; e.g. width 1 and upVec (0,0,1) put prevLeft
			// at prev minus (0,0,0.5).
			Vector3 prevLeft = prev - upVec * (_width/2F);
			Vector3 prevRight = prev + upVec * (_width/2F);
			Vector3 nextLeft = next - adjUpVec * (_width/2F);
			Vector3 nextRight = next + adjUpVec * (_width/2F);

			GL.Vertex(prevLeft);
			GL.Vertex(nextLeft);
			GL.Vertex(nextRight);
			GL.Vertex(prevRight);


			curColorIndex++;
			if(_colors.Count <= curColorIndex) {
				curColorIndex = 0;
			}
		}
		
		GL.End();

	}

	void OnDrawGizmos() {
		if(_path == null) { return; }

		Gizmos.color = Color.gray;
		for (int i = 1; i < _path._nodes.Count; i++) {
			Vector3 prev = _path._nodes[i-1].transform.position ;
			Vector3 next = _path._nodes[i].transform.position;
			

			Vector3 tan = next-prev;
			Vector3 upVec = Vector3.Cross(tan.normalized, Vector3.up);
			Vector3 adjUpVec = upVec;

			Vector3 prevLeft = prev - upVec * (_width/2F);
			Vector3 prevRight = prev + upVec * (_width/2F);
			Vector3 nextLeft = next - adjUpVec * (_width/2F);
			Vector3 nextRight = next + adjUpVec * (_width/2F);

			Gizmos.DrawLine(prevLeft, nextLeft);
			Gizmos.DrawLine(prevRight, nextRight);
		}
	}

}
