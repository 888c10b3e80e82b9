/*
 * Holds a preset curve in a public field visible in the Inspector.
 */
using UnityEngine;

public class CurveExtendedTests : MonoBehaviour
{
	// Create a curve.
	public AnimationCurve test = CurveExtended.Special.Lansalia.DownUp();

	void Start()
	{
	}

	void Update()
	{
	}
}
