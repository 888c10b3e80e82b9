/*
 * Draws a path as alternating colored dashes. Each frame it copies the path, drops inactive nodes
 * when filtering, and samples positions along it with Path.PositionOnPath and Time.time. It then
 * emits one GL line per sampling step, cycling through the color code's colors or the single base
 * color.
 */
using UnityEngine;
using System.Collections.Generic;
using Paths;

public class GGLPathDotted : GGLPath {
	protected List<Color> _colors		= new List<Color>();
	public 	int			_sampling 		= 2;
	public float		_partLength		= 1F;
	public float		_intervalTime	= 1F;
	protected Vector3[] m_DottedPath;

	[ContextMenu("Create Dotted V3 Path")]
	public void CreateDottedPath() {

		//Parse Path
		CreateTransformArray();

		//Remove Inactive
		Path newPath = _path.Copy();
		// Removing at i and then decrementing keeps the node that slides into slot i from being
		// skipped.
		for (int i = 0; i < newPath._nodes.Count; i++) {
			if(_parseOnlyActiveNodes) {
				if(!newPath._nodes[i].enabled || !newPath._nodes[i].gameObject.activeInHierarchy) {
					newPath._nodes.RemoveAt(i);
					i--;
				}
			}
		}

		// Keeps the divisor at least 0.1, so the dash count stays finite.
		_partLength = Mathf.Clamp(_partLength, 0.1F, float.PositiveInfinity);

		//Color Code
		if(_colorCode == null && ColorCodeManager.Instance != null) {
			_colorCode = ColorCodeManager.GetColorCode(_colorCodeId);
		}

		if(_colorCode != null && 0 < _colorCode._glColors.Count) {
			_colors = _colorCode._glColors;
		} else {
			_colors = new List<Color>();
			_colors.Add(_color);
		}

		//Create Path
		float pathLength = newPath.Length;
		int numberOfDotts = (int)Mathf.Ceil(pathLength / _partLength);

		// Extra leading points with negative track times; e.g. sampling 2 with 3 colors adds 6, so
		// i = 0 gives trackTime -6/numberOfDotts.
		int emptyPartCount = _sampling * _colors.Count;
		int numberOfDottedPathPoints = numberOfDotts+emptyPartCount;
		m_DottedPath = new Vector3[numberOfDottedPathPoints];

		for (int i = 0; i < m_DottedPath.Length; i++) {
			float trackTime = (i-emptyPartCount)/(float)numberOfDotts;
			m_DottedPath[i] = newPath.PositionOnPath(trackTime, _intervalTime, Time.time, _partLength, _colors.Count, _sampling);
		}
	}

	public override void OnGLPostRender() {
		if(_path == null) { return; }

		_sampling = Mathf.Clamp(_sampling, 1, 32);

		CreateDottedPath();

		if(m_DottedPath.Length < 2) {
			return;
		}

		GL.Begin(GL.LINES);
		int curColorIndex = 0;
		// Stepping by _sampling leaves gaps between drawn segments; with sampling 2, segments join
		// points 0-1, 2-3 and so on.
		for (int i = 1; i < m_DottedPath.Length; i+= _sampling) {
			var r = (float) i/m_DottedPath.Length * 5F;
			Debug.DrawRay(m_DottedPath[i-1], Vector3.up*r, _colors[curColorIndex], 0.25F);
			
			GL.Color(_colors[curColorIndex]);
			GL.Vertex(m_DottedPath[i-1]);
			GL.Vertex(m_DottedPath[i]);
			curColorIndex++;
			if(_colors.Count <= curColorIndex) {
				curColorIndex = 0;
			}
		}
		
		GL.End();

	}

}
