/*
 * Holds three per-axis flags, with preset combinations and helpers that test the flags together or
 * zero out vector components according to them.
 */
using UnityEngine;

[System.Serializable()]
public class Bool3
{
	public enum EType
	{
		FreeAxes,
		OnlyOneTrue,
		OnlyOneFalse
	}

	#region Data Members
	public bool x, y, z;
	public EType type;
	#endregion

	#region Static Functions
	/// <summary>
	/// Each preset getter builds a new instance, so changing a returned value never alters later
	/// presets.
	/// </summary>
	static public Bool3 True
	{
		get
		{
			return new Bool3(true, true, true);
		}
	}

	static public Bool3 False
	{
		get
		{
			return new Bool3(false, false, false);
		}
	}

	static public Bool3 Up
	{
		get
		{
			return new Bool3(false, true, false);
		}
	}

	static public Bool3 Right
	{
		get
		{
			return new Bool3(true, false, false);
		}
	}

	static public Bool3 Forward
	{
		get
		{
			return new Bool3(false, false, true);
		}
	}
		#endregion

	#region Constructors
	public Bool3()
	{

	}

	public Bool3(bool X, bool Y, bool Z)
	{
		x = X; y = Y; z = Z;
	}
	#endregion

	#region Member Functions
	public void Negate()
	{
		x = !x;
		y = !y;
		z = !z;
	}

	public bool IsTrue()
	{
		return (x && y && z);
	}

	/// <summary>
	/// Returns d on each true axis and 0 elsewhere: with only x and z true, DOnTrue(2) gives (2, 0,
	/// 2).
	/// </summary>
	public Vector3 DOnTrue(float d)
	{
		return NullFalseAxes(Vector3.one * d);
	}

	public bool IsFalse()
	{
		return (!x && !y && !z);
	}

	/// <summary>
	/// Keeps components whose flag is false; NullFalseAxes below is its mirror.
	/// </summary>
	public Vector3 NullTrueAxes(Vector3 inputV)
	{
		return new Vector3(
			!x ? inputV.x : 0,
			!y ? inputV.y : 0,
			!z ? inputV.z : 0);
	}

	public Vector3 NullFalseAxes(Vector3 inputV)
	{
		return new Vector3(
			x ? inputV.x : 0,
			y ? inputV.y : 0,
			z ? inputV.z : 0);
	} 
	#endregion
}
