/*
 * Extends BaseModulator by passing the relative input fraction through an AnimationCurve and
 * scaling the curve's result to [yMin, yMax]. When bypass is set, the stored relBypassY replaces
 * the input before evaluation. The static factories set a y-range, turn the given default output
 * into a fraction of that range, store it as relBypassY and as a flat curve, and start bypassed.
 */
using System;
using Norvatia;

[System.Serializable]
public class Modulator : BaseModulator
{
    public UnityEngine.AnimationCurve modCurve = UnityEngine.AnimationCurve.Linear(0, 0, 1, 1);

    public Modulator()
    {

    }

    /// <summary>
    /// Sets only the ranges, curve and bypass; relBypassY stays 0, and that x value is what
    /// Evaluate uses while bypassed.
    /// </summary>
    public Modulator(float x1, float y1, float x2, float y2, UnityEngine.AnimationCurve curve, bool bypassed)
    {
        this.xMin = x1;
        this.xMax = x2;
        this.yMin = y1;
        this.yMax = y2;
        this.bypass = bypassed;
        this.modCurve = curve;
    }

    public override float Evaluate(float xInput)
    {
        float calcX = xInput;

        if (bypass)
        {
            calcX = this.relBypassY;
        }

        // Unlike the base class, yOutputIsAbsolute is not read here, and bypass does not return
        // the input unchanged. Example with Spectrum_x0_1y10_22k(1000): relBypassY is
        // (1000-10)/21990, about 0.045; with bypass on, that fraction passes the [0,1] clamp and
        // the flat curve unchanged, and 10 + 21990 * 0.045 gives back 1000.
        return this.yMin + (this.yMax - this.yMin) * modCurve.Evaluate(EvaluateRelativeInput(calcX));
    }

    #region Standard Modulator

    public static Modulator Spectrum_x0_1y10_22k(float defaultYValue)
    {
        Modulator m = new Modulator();
        m.yMin = 10;
        m.yMax = 22000;
        defaultYValue = (defaultYValue - m.yMin) / (m.yMax - m.yMin);
        m.relBypassY = defaultYValue;
        m.modCurve = UnityEngine.AnimationCurve.Linear(0, defaultYValue, 1, defaultYValue);
        m.bypass = true;

        return m;
    }

    public static Modulator Mix_x0_1y0_1(float defaultYValue)
    {
        Modulator m = new Modulator();
        // yMin 0 and yMax 1 keep their defaults, so the default output is already a fraction and
        // needs no conversion.
        m.relBypassY = defaultYValue / 1;
        m.modCurve = UnityEngine.AnimationCurve.Linear(0, defaultYValue / 1, 1, defaultYValue / 1);
        m.bypass = true;

        return m;
    }

    public static Modulator LFODelay_x0_1y0d1_100(float defaultYValue)
    {
        Modulator m = new Modulator();
        m.yMin = 0.1f;
        m.yMax = 100;
        defaultYValue = (defaultYValue - m.yMin) / (m.yMax - m.yMin);
        m.relBypassY = defaultYValue;
        m.modCurve = UnityEngine.AnimationCurve.Linear(0, defaultYValue, 1, defaultYValue);
        m.bypass = true;

        return m;
    }

    public static Modulator LFOModRate_x0_1y0_20(float defaultYValue)
    {
        Modulator m = new Modulator();
        m.yMin = 0;
        m.yMax = 20;
        defaultYValue = (defaultYValue - m.yMin) / (m.yMax - m.yMin);
        m.relBypassY = defaultYValue;
        m.modCurve = UnityEngine.AnimationCurve.Linear(0, defaultYValue, 1, defaultYValue);
        m.bypass = true;

        return m;
    }

    #endregion Standard Modulator

    public static Modulator CustomYRange_x0_1(float y1, float y2, float yDefault)
    {
        Modulator m = new Modulator();
        m.yMin = y1;
        m.yMax = y2;

        // y1 and y2 must differ, or this fraction divides by zero.
        yDefault = (yDefault - m.yMin) / (m.yMax - m.yMin);
        m.relBypassY = yDefault;
        m.modCurve = UnityEngine.AnimationCurve.Linear(0, yDefault, 1, yDefault);
        m.bypass = true;

        return m;
    }
}
