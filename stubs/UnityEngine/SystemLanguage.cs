// Stand-in for UnityEngine.SystemLanguage and Application.systemLanguage: the device language, here the one of the current UI culture.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        German = 15,
        Unknown = 42
    }

    public static partial class Application
    {
        /// <summary>The neutral culture's English name as a SystemLanguage ("de-AT" → German); Unknown if none matches.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) && Enum.IsDefined(language) ? language : SystemLanguage.Unknown;
            }
        }
    }
}
