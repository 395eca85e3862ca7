using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Shared.Localization
{
    /// <summary>
    /// The launcher's texts for CultureInfo.CurrentUICulture, bound by key through the indexer,
    /// e.g. {Binding [Play], Source={x:Static loc:LocalizationManager.Instance}}.
    /// </summary>
    public class LocalizationManager : INotifyPropertyChanged
    {
        private static readonly ResourceManager s_Strings = new ResourceManager("Shared.Localization.Strings", typeof(LocalizationManager).Assembly);

        public static LocalizationManager Instance { get; } = new LocalizationManager();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An unknown key reads as itself.
        /// </summary>
        public String this[String key] => s_Strings.GetString(key, CultureInfo.CurrentUICulture) ?? key;

        /// <summary>
        /// Makes every bound text read again, in the current UI culture.
        /// </summary>
        public static void UpdateValues()
        {
            Instance.PropertyChanged?.Invoke(Instance, new PropertyChangedEventArgs("Item[]"));
        }
    }
}
