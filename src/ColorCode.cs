using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named list of colours. GL path elements cycle through _glColors, one colour per dash.
/// </summary>
[System.Serializable]
public class ColorCode {
	public string _id = string.Empty;
	public List<Color> _glColors = new List<Color>();
}
