/*
 * View model for the settings page, built on two copies of the settings data. PersistentSettings
 * mirrors the file: it is loaded once and written on Save. CurrentSettings is the working clone
 * the page binds to. Save copies working into persistent and writes it, Reload copies persistent
 * back into working, and Reset loads defaults into the working copy only. CacheBuster and the
 * rendering backend are written to both copies at once, so they survive Reload, though they reach
 * disk only on Save. A change of SelectedCulture is applied to the thread cultures and the
 * localized strings.
 */
using Shared.DataModel.Settings;
using Shared.Helpers;
using Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace MelbeVik.ViewModel.Views
{
    public class Preferences : ViewModelBase
    {
        /// <summary>
        /// Shows or hides the reset confirmation; change notification is raised on every set, even
        /// with an unchanged value.
        /// </summary>
        private         Boolean                     m_ShowConfirmResetCache;
        public          Boolean                     ShowConfirmResetCache
        {
            get { return m_ShowConfirmResetCache; }
            set
            {
                m_ShowConfirmResetCache = value;
                NotifyPropertyChanged();
            }
        }

        public          ICommand                    ToggleResetCacheCommand { get; }
        public          ICommand                    ResetAndSaveCommand     { get; }

        private         List<CultureInfo>           m_AvailableCultures;
        /// <summary>
        /// Built on first read and reused afterwards, so the list is fixed for this object's
        /// lifetime.
        /// </summary>
        public          List<CultureInfo>           AvailableCultures       => m_AvailableCultures ?? (m_AvailableCultures = new List<CultureInfo>(LanguageHelper.EnumerateAvailableCultures()));

        public          CultureInfo                 SelectedCulture
        {
            get { return CurrentSettings.SelectedCulture; }
            set { CurrentSettings.SelectedCulture = value; }
        }

        public          String                      PathToBG3
        {
            get { return CurrentSettings.GetPathToBG3(); }
        }

        public          String                      CacheBuster
        {
            get { return CurrentSettings.CacheBuster; }
            set { CurrentSettings.CacheBuster = value; PersistentSettings.CacheBuster = value; }
        }

        public          Boolean                     WasOnboarded
        {
            get { return CurrentSettings.WasOnboarded; }
            set { CurrentSettings.WasOnboarded = value; }
        }

        /// <summary>
        /// Acts like one half of a radio pair: setting false does nothing, setting true selects
        /// DX11, after which UseVulkan reads false.
        /// </summary>
        public          Boolean                     UseDX11
        {
            get { return CurrentBackend == eRenderingBackend.DX11; }
            set { if (value) CurrentBackend = eRenderingBackend.DX11; }
        }

        public          Boolean                     UseVulkan
        {
            get { return CurrentBackend == eRenderingBackend.Vulkan; }
            set { if (value) CurrentBackend = eRenderingBackend.Vulkan; }
        }

        /// <summary>
        /// The private setter writes both copies and re-raises PathToBG3, so bindings re-read the
        /// path after a backend change.
        /// </summary>
        public          eRenderingBackend           CurrentBackend
        {
            get { return CurrentSettings.UseRenderingBackend; }
            private set
            { 
                CurrentSettings.UseRenderingBackend = value;
                PersistentSettings.UseRenderingBackend = value;
                NotifyPropertyChanged("PathToBG3");
            }
        }
        public Boolean SendStats
        {
            get { return CurrentSettings.SendStats; }
            set { CurrentSettings.SendStats = value; }
        }

        private         Shared.DataModel.Settings.Preferences   PersistentSettings
        { get; }

        private         Shared.DataModel.Settings.Preferences   CurrentSettings
        { get; }

        public          Preferences()
        {
            ToggleResetCacheCommand = new Shared.Commands.DelegateCommand(_ => ShowConfirmResetCache = !ShowConfirmResetCache);
            ResetAndSaveCommand     = new Shared.Commands.DelegateCommand(_ => ResetAndSave());

            PersistentSettings = new Shared.DataModel.Settings.Preferences();
            // Loading must come before the clone so the working copy starts with the saved values.
            PersistentSettings.Load();

            CurrentSettings = PersistentSettings.Clone();
            // Change events from the working copy are re-raised here under the same name; the
            // SelectedCulture setter raises nothing itself, so culture changes arrive this way or
            // through NotifyChanged.
            CurrentSettings.PropertyChanged += (s,e) => { NotifyPropertyChanged(e.PropertyName); };

            // Applies the culture each time a SelectedCulture change is raised on this object.
            PropertyChangedEventManager.AddHandler(this, (s, e) => UpdateCulture(), "SelectedCulture");

            UpdateCulture();
        }

        /// <summary>
        /// Hides the confirmation, restores the working copy from the saved one and refreshes the
        /// main bindings.
        /// </summary>
        public void Reload()
        {
            ShowConfirmResetCache = false;
            CurrentSettings.CopyFrom(PersistentSettings);
            NotifyChanged();
        }

        /// <summary>
        /// Failures are logged and not rethrown, so callers cannot tell whether the file was
        /// written.
        /// </summary>
        public void Save()
        {
            try
            {
                PersistentSettings.CopyFrom(CurrentSettings);
                PersistentSettings.Save();
            }

            catch(Exception ex)
            {
                LogHelper.Write(eLogLevel.ERROR, "Failed to save settings to path \"{0}\" for reason: {1}", Shared.DataModel.Settings.Preferences.DefaultFilePath, ex.Message);
            }
        }

        /// <summary>
        /// Resetting the confirmation flag last means the prompt closes even if saving failed and
        /// only logged.
        /// </summary>
        public void ResetAndSave()
        {
            Reset();
            Save();
            ShowConfirmResetCache = false;
        }

        /// <summary>
        /// Only the working copy takes the defaults, and nothing is written until Save. When the
        /// defaults carry no culture, the game's culture is used so SelectedCulture is not left
        /// null.
        /// </summary>
        public void Reset()
        {
            CurrentSettings.CopyFrom(new Shared.DataModel.Settings.Preferences());

            if (SelectedCulture == null)
            {
                SelectedCulture = LanguageHelper.GetGameCulture();
            }

            NotifyChanged();
        }

        private void NotifyChanged()
        {
            NotifyPropertyChanged("SelectedCulture");
            NotifyPropertyChanged("PathToBG3");
            NotifyPropertyChanged("WasOnboarded");
            NotifyPropertyChanged("UseDX11");
            NotifyPropertyChanged("UseVulkan");
        }

        /// <summary>
        /// A null culture leaves the current cultures as they are. Otherwise both the UI and
        /// formatting cultures of the calling thread are set before the localized values are
        /// refreshed.
        /// </summary>
        private void UpdateCulture()
        {
            var culture = SelectedCulture;

            if (culture == null)
            {
                return;
            }

            CultureInfo.CurrentUICulture = CultureInfo.CurrentCulture = culture;

            Shared.Localization.LocalizationManager.UpdateValues();
        }
    }
}
