/*
 * Draws a Path after rendering as GL lines between consecutive node transforms, using a cached
 * transform array that OnGLPostRender rebuilds as needed.
 */
using UnityEngine;
using Paths;

public class GGLPath : GLPostRenderBaseElement {
	public 	Path		_path;
	public bool 		_parseOnlyActiveNodes;
	protected bool		m_ParseOnlyActiveNodes;
	public	string		_colorCodeId		= string.Empty;
	protected ColorCode	_colorCode			= null;
	protected Transform[] _pathTransfArray;

	[ContextMenu("Create Transform Path")]
	public void CreateTransformArray() {
		_pathTransfArray = Paths.Utilities.NodeListToTransfArray(_path._nodes, _parseOnlyActiveNodes);
		m_ParseOnlyActiveNodes = _parseOnlyActiveNodes;
	}


	
	public override void OnGLPostRender() {
		if(_path == null) { return; }

		// Rebuilt every frame while filtering active nodes; otherwise only when the cache is
		// missing or the filter flag differs from the one last built with.
		if(_parseOnlyActiveNodes 
			|| _pathTransfArray == null 
			|| m_ParseOnlyActiveNodes != _parseOnlyActiveNodes) {
			CreateTransformArray();
		}

		if(_pathTransfArray.Length < 2) {
			return;
		}

		GL.Begin(GL.LINES);
		
		GL.Color(_color);
		for (int i = 1; i < _pathTransfArray.Length; i++) {
			GL.Vertex(_pathTransfArray[i-1].position);
			GL.Vertex(_pathTransfArray[i].position);
		}

		GL.End();
	}

}
