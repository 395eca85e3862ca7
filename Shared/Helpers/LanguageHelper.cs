using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Shared.Helpers
{
    public static class LanguageHelper
    {
        /// <summary>
        /// The languages of Localization/Strings*.resx; English is the neutral one.
        /// </summary>
        private static readonly String[] s_ShippedLanguages = { "en", "de" };

        public static IEnumerable<CultureInfo> EnumerateAvailableCultures()
        {
            return s_ShippedLanguages.Select(CultureInfo.GetCultureInfo);
        }

        /// <summary>
        /// The system's UI language when the launcher ships its strings, else English.
        /// </summary>
        public static CultureInfo GetGameCulture()
        {
            String language = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;

            return CultureInfo.GetCultureInfo(s_ShippedLanguages.Contains(language) ? language : s_ShippedLanguages[0]);
        }
    }
}
