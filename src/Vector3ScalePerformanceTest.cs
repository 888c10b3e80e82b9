/*
 * Times four ways of multiplying two vectors component by component: Vector3.Scale, an inline
 * constructor, the InDirection extension method and the static Vector3Extended.InDirection.
 * Setting the flag in the Inspector runs one measurement on the next frame. Each iteration
 * multiplies the loop count, and all timings are logged together at the end.
 */
using UnityEngine;
using System.Diagnostics;

public class Vector3ScalePerformanceTest : MonoBehaviour 
{
	public bool _executeNow = false;
	public int _iterations = 3;
	public int _loopIterationMultiply = 100;
	public int _loopCycles = 1000;
	
	private Vector3 _vectorA = new Vector3(1.1f, 1.1f, 1.1f);
	private Vector3 _vectorB = new Vector3(10.0f, 10f, 10f);
	private Vector3 _vectorC = Vector3.zero;
	
	void Update()
	{
		if(_executeNow)
		{
			Calculate();
			// Clearing the flag makes each request run exactly once.
			_executeNow = false;
		}
			
		
	}
	

	public void Calculate()
	{
		string s = "Vector3.Scale vs. Multiply-All-Axes-by-Yourself:\n\n";
		int loopCycles = _loopCycles;
		for(int it = 0; it < _iterations; it++)
		{
			s += "Cycles: " + _loopCycles + "\n";
			// One Stopwatch is reused, and the Reset before each Start keeps the timings apart.
			// ElapsedMilliseconds drops fractions, so a short loop can report 0.
			Stopwatch w = new Stopwatch();
			w.Start();
			for(int i = 0; i < _loopCycles; i++)
			{
				_vectorC = Vector3.Scale(_vectorA, _vectorB);
			}
			w.Stop();
			s += "V3.Scale-Operation took " + w.ElapsedMilliseconds + " ms.\n";
			w.Reset();
			w.Start();
			for(int i = 0; i < _loopCycles; i++)
			{
				_vectorC = new Vector3(_vectorA.x * _vectorB.x, _vectorA.y * _vectorB.y, _vectorA.z * _vectorB.z);
			}
			w.Stop();
			s += "Own-Multiply-Operation took " + w.ElapsedMilliseconds + " ms.\n";
			w.Reset();
			w.Start();
			for(int i = 0; i < _loopCycles; i++)
			{
				_vectorC = _vectorA.InDirection(_vectorB);
			}
			w.Stop();
			s += "Extension.InDirection-Operation took " + w.ElapsedMilliseconds + " ms.\n";
			w.Reset();
			w.Start();
			for(int i = 0; i < _loopCycles; i++)
			{
				_vectorC = Vector3Extended.InDirection( _vectorA, _vectorB);
			}
			w.Stop();
			s += "StaticFunc.InDirection-Operation took " + w.ElapsedMilliseconds + " ms.\n";
			s += "\n";
			// With the defaults, a run uses 1000, 100000 and 10000000; the field is restored after
			// it, so every run starts from 1000.
			_loopCycles *= _loopIterationMultiply;
		}
		_loopCycles = loopCycles;
		UnityEngine.Debug.Log( s );
	}
}
