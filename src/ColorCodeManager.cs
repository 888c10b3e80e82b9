using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the colour codes of the scene and finds them by id.
/// </summary>
public class ColorCodeManager : MonoBehaviour {
	public List<ColorCode> _colorCodes = new List<ColorCode>();

	private static ColorCodeManager s_Instance;

	/// <summary>
	/// The manager that woke last, else the first one found in the scene; null when there is none.
	/// </summary>
	public static ColorCodeManager Instance {
		get {
			if(s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(ColorCodeManager)) as ColorCodeManager;
			}
			return s_Instance;
		}
	}

	void Awake() {
		s_Instance = this;
	}

	/// <summary>
	/// The first code with that id, or null when there is no manager or no such code.
	/// </summary>
	public static ColorCode GetColorCode(string id) {
		if(Instance == null) {
			return null;
		}
		for (int i = 0; i < Instance._colorCodes.Count; i++) {
			if(Instance._colorCodes[i]._id == id) {
				return Instance._colorCodes[i];
			}
		}
		return null;
	}
}
