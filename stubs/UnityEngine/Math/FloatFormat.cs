// Internal helper of the math stand-ins (no Unity API): formats floats for ToString as Unity's Mono runtime did.
using System;
using System.Globalization;

namespace UnityEngine
{
    internal static class FloatFormat
    {
        // Mono (like .NET Framework) rounds a float to 7 significant digits before applying a fixed
        // format and rounds a midpoint away from zero: 0.25f with F1 gives "0.3" (.NET Core's
        // exact formatting gives "0.2"). A float converted to decimal keeps the same 7 digits.
        internal static string F(float value, int decimals)
        {
            string format = "F" + decimals.ToString(CultureInfo.InvariantCulture);
            if (float.IsNaN(value) || float.IsInfinity(value) || Math.Abs(value) > 7.9e27f)
                return value.ToString(format, CultureInfo.InvariantCulture);
            return ((decimal)value).ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
