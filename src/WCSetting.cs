/*
 * A serializable set of forward and sideways friction values, applied to wheel colliders either at
 * once or faded in over frames, and later faded back. SetSetupToWC stores each collider's friction
 * the first time it sees that collider, and ResetWC moves the collider back toward those stored
 * values. The SetFrictionCurve2 methods apply the same values to a WheelFrictionCurve2 instead.
 * For these, _lerpF is one fade factor shared across calls: _In raises it and _Out lowers it each
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class WCSetting {

    public enum EFadeMode {
        None,
        Lerp
    }

    public WheelFrictionClass _forward;
    public WheelFrictionClass _sideways;
    public EFadeMode _fadeMode = EFadeMode.Lerp;
    public float _lerpInTimeMod = 2f;
    /// <summary>
    /// Kept between 0 and 1; e.g. with _lerpInTimeMod 2, SetFrictionCurve2_In calls take it from 0
    /// to 1 in half a second of frames.
    /// </summary>
    private float _lerpF;
    public float _lerpOutTimeMod = 1f;
    private Dictionary<WheelCollider, WheelFrictionCurve2> _originalValues = new Dictionary<WheelCollider, WheelFrictionCurve2>();

    public WheelFrictionCurve2 SetFrictionCurve2_In(WheelFrictionCurve2 frictionCurve) {
        _lerpF += Time.deltaTime * _lerpInTimeMod;
        _lerpF = Mathf.Clamp01(_lerpF);
        return SetFrictionCurve2(frictionCurve, _lerpF);
    }
    public WheelFrictionCurve2 SetFrictionCurve2_Out(WheelFrictionCurve2 frictionCurve) {
        _lerpF -= Time.deltaTime * _lerpOutTimeMod;
        _lerpF = Mathf.Clamp01(_lerpF);
        return SetFrictionCurve2(frictionCurve, _lerpF);
    }
    public WheelFrictionCurve2 SetFrictionCurve2(WheelFrictionCurve2 frictionCurve, float lerp) {
        WheelFrictionCurve2 _wfc = frictionCurve;
        WheelFrictionClass forward = new WheelFrictionClass();
        WheelFrictionClass sideways = new WheelFrictionClass();

        forward = frictionCurve._forward.ToFrictionClass();
        sideways = frictionCurve._sideways.ToFrictionClass();

        // In Lerp mode the incoming curves and the factor go to ToWheelFrictionCurveLerped;
        // otherwise this setting's values replace them outright.
        if (_fadeMode == EFadeMode.Lerp) {
            _wfc._forward = _forward.ToWheelFrictionCurveLerped(_wfc._forward, lerp);
            _wfc._sideways = _sideways.ToWheelFrictionCurveLerped(_wfc._sideways, lerp);
        }
        else {
            _wfc._forward = _forward.ToWheelFrictionCurve();
            _wfc._sideways = _sideways.ToWheelFrictionCurve();

        }
        return _wfc;
    }

    public void SetSetupToWC(WheelCollider wc) {
        // Saved only on the first call per collider, so per-frame calls don't overwrite the stored
        // values with already blended ones.
        if (!_originalValues.ContainsKey(wc)) _originalValues.Add(wc, WheelFrictionCurve2.FromWheelCollider(wc));
        if (_fadeMode == EFadeMode.Lerp) {
            // The factor is one frame's step, e.g. 0.016 * 2 = 0.032, not an accumulated value;
            // the fade comes from calling this every frame with the collider's current friction as
            // the start.
            wc.forwardFriction = _forward.ToWheelFrictionCurveLerped(wc.forwardFriction, Time.deltaTime * _lerpInTimeMod);
            wc.sidewaysFriction = _sideways.ToWheelFrictionCurveLerped(wc.sidewaysFriction, Time.deltaTime * _lerpInTimeMod);
        } else {
            wc.forwardFriction = _forward.ToWheelFrictionCurve();
            wc.sidewaysFriction = _sideways.ToWheelFrictionCurve();
        }
    }

    public void ResetWC(ref WheelCollider wc) {
        // Colliders never passed to SetSetupToWC are logged and left unchanged.
        if (! _originalValues.ContainsKey(wc)) {
            Debug.LogWarning(wc.name + " has no original values saved! Can't reset!!");
            return;
        }
        if (_fadeMode == EFadeMode.Lerp) {
            // Steps from the current friction toward the stored values by one frame's amount, so
            // this also needs to be called every frame.
            wc.forwardFriction = wc.forwardFriction.Lerp(_originalValues[wc]._forward, Time.deltaTime * _lerpOutTimeMod);
            wc.sidewaysFriction = wc.sidewaysFriction.Lerp(_originalValues[wc]._sideways, Time.deltaTime * _lerpOutTimeMod);
        } else {
            // Without fading, the stored curves are restored in one call.
            wc.forwardFriction = _originalValues[wc]._forward;
            wc.sidewaysFriction = _originalValues[wc]._sideways;
        }
    }
}
