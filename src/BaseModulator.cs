using UnityEngine;

/// <summary>
/// Represents a soft to hard clipping curve, taking in x-values [x1,x2] and outputting y-Values limited to [y1,y2]. Initializes as a hard linear f(x)=x curve that is passed through unchanged provided for x within [x1, x2]
/// </summary>
[System.Serializable]
public class BaseModulator
{
    #region Fields

    /// <summary>
    /// Which ends of the input range are enforced before the input is turned into a fraction.
    /// </summary>
    public enum ClampMode
    {
        None,
        Lower,
        Upper,
        Both
    }

    /// <summary>
    /// The minimum input.
    /// </summary>
    public float xMin;
    /// <summary>
    /// The maximum input.
    /// </summary>
    public float xMax = 1;
    /// <summary>
    /// The mimimum output.
    /// </summary>
    public float yMin;
    /// <summary>
    /// The maximum output.
    /// </summary>
    public float yMax = 1;

    /// <summary>
    /// Determines whether the input, x, is given as a range relative to the interval [_x1,_x2] or as an absolute value.
    /// </summary>
    public bool xInputIsAbsolute = true;

    /// <summary>
    /// Determines whether the output, y, is supposed to be mapped to the range [_y1,_y2] or whether it is a relative output of the function within a the ´fraction [0,1] of the supplied soft2hard curve that maps [0,1] -> [_y1,_y2])
    /// </summary>
    public bool yOutputIsAbsolute = true;

    public ClampMode xClampMode = ClampMode.Both;

    public bool bypass;
    //            0-1      min->max
    // relBypass-YVALUE
    public float relBypassY;
    private float _cachedRawXInput;

    #endregion Fields

    #region Contructors

    public BaseModulator()
    {
    }

    #endregion Contructors

    /// <summary>
    /// Returns the clamped input as a fraction of [xMin, xMax] in absolute mode, of [-1, 1] in
    /// relative mode. Example: xMin 2, xMax 6, input 5 gives 0.75. Input 8 with Both is clamped to 6
    /// and gives 1.
    /// </summary>
    public virtual float EvaluateRelativeInput(float xInput)
    {
        float xFraction = 0;
        float x1 = 0;
        float x2 = 0;
        float xClamped = 0;

        _cachedRawXInput = xInput;

        if (this.xInputIsAbsolute)
        {
            x1 = this.xMin;
            x2 = this.xMax;
        }
        else
        {
            x1 = -1;
            x2 = 1;
        }

        switch (this.xClampMode)
        {
            case ClampMode.Both:
                xClamped = Mathf.Clamp(xInput, x1, x2);
                break;
            case ClampMode.None:

                xClamped = xInput;

                break;
            case ClampMode.Lower:
                // Using the input itself as the upper bound leaves values above x1 untouched and
                // lifts lower ones to x1.
                xClamped = Mathf.Clamp(xInput, x1, xInput);

                break;
            case ClampMode.Upper:
                // Using the input itself as the lower bound only pulls values above x2 down to x2.
                xClamped = Mathf.Clamp(xInput, xInput, x2);

                break;
            default:

                xClamped = xInput;
                break;
        }

        // x1 and x2 must differ. With ClampMode None or a one-sided mode, the fraction can fall
        // outside [0,1].
        xFraction = (xClamped - x1) / (x2 - x1);
        return xFraction;
    }

    /// <summary>
    /// Evaluates the input based on the clipping curve.
    /// </summary>
    /// <returns>Clipped output of x.</returns>
    /// <param name="xInput">X input.</param>
    public virtual float Evaluate(float xInput)
    {
        // While bypassed the input comes back unchanged, with no clamping or range mapping.
        if (bypass)
        {
            return xInput;
        }

        float xClamped = 0;
        float yOut = 0;

        xClamped = EvaluateRelativeInput(xInput);

        if (this.yOutputIsAbsolute)
        {
            // Example: fraction 0.25 with yMin 0, yMax 20 gives 5.
            yOut = this.yMin + xClamped * (this.yMax - this.yMin);
        }
        else
        {
            yOut = xClamped;
        }

        return yOut;
    }
}
