/*
 * Base for post-render GL drawers; by default draws a 5-unit vertical line up from the object's
 * position, both in GL and as a gizmo.
 */
using UnityEngine;

public class GLPostRenderBaseElement : MonoBehaviour {
	public Color	_color	= Color.white;
	public bool		_enabled = true;

	public virtual void OnGLPostRender() {
		GL.Begin(GL.LINES);
		
		GL.Color(_color);
		GL.Vertex(transform.position);
		GL.Vertex(transform.position + Vector3.up * 5);

		GL.End();
	}

	protected virtual void OnDrawGizmos() {
		Gizmos.DrawLine(transform.position, transform.position + Vector3.up * 5);
	}
}
