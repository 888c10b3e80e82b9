/*
 * Fades UI graphics out over _fadeOutTime seconds after each enable: Update counts down, maps the
 * elapsed fraction through _fadeOutCurve to an alpha, and at zero FadeOutImmediately clears all
 * alphas and disables the component.
 */
using UnityEngine;
using UnityEngine.UI;


public class AlphaFadeOut : MonoBehaviour {


	public float _fadeOutTime = 1.0f;
	public AnimationCurve _fadeOutCurve;
	public Graphic[] _graphicsToFadeOut;

	float mTimer;

	void OnEnable() {
		mTimer = _fadeOutTime;
	}

	// Update is called once per frame
	void Update ()
	{
		mTimer -= Time.deltaTime;
		if (mTimer <= 0.0f) {
			FadeOutImmediately();
			return;
		}

		float time = mTimer / _fadeOutTime;
		float alpha = _fadeOutCurve.Evaluate(1.0f - time);

		for (int i=0; i < _graphicsToFadeOut.Length; ++i) {
			var color = _graphicsToFadeOut[i].color;
			// Alpha is only lowered, never raised.
			if (color.a > alpha) {
				color.a = alpha;
				_graphicsToFadeOut[i].color = color;
			}
		}

	}

	public void FadeOutImmediately() {
		mTimer = 0f;
		enabled = false;
		for (int i=0; i < _graphicsToFadeOut.Length; ++i) {
			var color = _graphicsToFadeOut[i].color;
			color.a = 0f;
			_graphicsToFadeOut[i].color = color;
		}
	}

}
