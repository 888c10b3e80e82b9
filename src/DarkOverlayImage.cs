using UnityEngine.UI;
using UnityEngine;


public class DarkOverlayImage : MonoBehaviour {

    Image _Renderer;

    public float _OverlayTransparency = 1f;


	// Use this for initialization
	void Start () {
        _Renderer = gameObject.GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {

        // Set every frame so animated edits to the field reach the shader.
        _Renderer.material.SetFloat("_OverlayTransparency01", _OverlayTransparency);
	}
}
