/*
 * Serializable named set of polylines with an offset and a scale; the polyline list is hidden in
 * the Inspector but still serialized.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GISData
{
  public string _name = string.Empty;
  
  [HideInInspector]
  public List<Polyline> _polylineList = new List<Polyline>();

  public Vector3 _offset = Vector3.zero;
  public float _scale = 1;

  [System.Serializable]
  public class Polyline
  {
    public List<Vector3> _pointList = new List<Vector3>();
  }
}
