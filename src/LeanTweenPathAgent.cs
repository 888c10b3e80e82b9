/*
 * Moves a GameObject along its path's points with a LeanTween move tween, using either a fixed
 * duration or a duration derived from the path length and a speed. It keeps the tween id so a
 * restart can cancel the running tween. While a tween is running, a gizmo label shows the
 * estimated distance covered so far.
 */
using UnityEngine;
using System.Collections;
using Paths;
using Norvatia;

public class LeanTweenPathAgent : Agent
{
	public enum MoveType
	{
		None,
		Time,
		Velocity
	}
	
	public LeanTweenType _ease = LeanTweenType.linear;
	public MoveType _moveType = MoveType.Velocity;
	public float _time = 1.0f;
	public float _velocity = 1.0f;
	public bool _orientToPath = true;
	protected int m_TweenId = -1;
	
	public Color _gizmoColor = Color.white;
	public Vector3 _fontOffset = Vector3.up;
	public Vector2 _fontSize = new Vector2(0.2f, 0.6f);
	public float _fontSpace = 0.1f;
	
#region Initialization
	[ContextMenu("Move Along Path ()")]	
	public override void StartMovement()
	{
		if(_path == null)
		{
			Debug.LogError("LeanTweenAgent: No path set on " + name + "!");
			return;
		}
		
		if(LeanTween.isTweening(gameObject))
		{
			// Cancels the previous tween before a new one starts, so two moves never fight over
			// the object.
			LeanTween.cancel(gameObject, m_TweenId);
		}
		
		Hashtable htable = new Hashtable();
		htable.Add("ease", _ease);
		htable.Add("orientToPath", _orientToPath);
		
		if(_moveType == MoveType.Velocity)
		{
			LTBezierPath linePath = new LTBezierPath(_path.GetVector3Points());
			// Overwrites _time: a path 10 units long at velocity 2 gives 5 seconds, and this value
			// stays in the field afterwards.
			_time = linePath.length / _velocity;
		}
		
		m_TweenId = LeanTween.move(gameObject, _path.GetVector3Points(), _time, htable);
	}
#endregion
	
#region Gizmos
	public virtual void OnDrawGizmos()
	{
		if(!LeanTween.isTweening(gameObject))
			return;
		
		// Multiplies only alpha by 0.25, keeping the hue of _gizmoColor but making it faint.
		Gizmos.color = _gizmoColor * new Color(1f,1f,1f,0.25f);
		LeanTweenDescr descr = LeanTween.description(m_TweenId);
		float length;
		if(_moveType == MoveType.Time)
		{
			// Fraction of the duration elapsed times the path length, e.g. 2 of 4 seconds on an
			// 8-unit path gives 4 units.
			length = descr.path.length * (descr.passed / _time);
		}
		else
		{
			length = (descr.passed * _velocity);
		}
		
		GizmosExtended.DrawString(transform.position + _fontOffset, _fontSize, _fontSpace, length.ToString("0.00") + " Units");
	}
#endregion
}
