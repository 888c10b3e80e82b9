using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the arc in play mode by moving one prefab instance to each sample point. The component
/// disables itself when no prefab is set.
/// </summary>
public class FallCurveVisualizationInGame : FallCurveVisualization
{
    public GameObject _pointPrefab;
    List<GameObject> _pointList;

    protected override void OnEnable()
    {
        if (_pointPrefab == null)
        {
            this.enabled = false;
            return;
        }

        if (_pointList == null)
            _pointList = new List<GameObject>();
        // Instances are made up to _samplingRate, which matches the point count returned by
        // GetFallCurvePoints; those of an earlier enable are reused.
        for (int i = _pointList.Count; i < _samplingRate; i++)
        {
            GameObject go = Instantiate(_pointPrefab, transform.position, Quaternion.identity) as GameObject;
            _pointList.Add(go);
        }

        base.OnEnable();
    }

    /// <summary>
    /// Assumes _samplingRate is not changed after OnEnable; more points than instances would index
    /// past the list.
    /// </summary>
    void FixedUpdate()
    {
        List<Vector3> points = EvaluateFallPoints();
        for (int i = 0; i < points.Count; i++)
        {
            _pointList[i].transform.position = points[i];
        }
    }
}
