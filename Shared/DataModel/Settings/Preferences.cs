/*
 * Holds the launcher's settings as bindable properties and moves them to and from a JSON object
 * with one key per property. Each setter raises PropertyChanged only when the value differs. Load
 * fills the properties from disk and then picks a culture if none was stored. Save writes them
 * back, creating the folder first. Clone and CopyFrom pass all five values through the same
 * setters, so copying into an instance notifies only for the values that differ.
 */
using Shared.Helpers;
using Shared.ViewModel;
using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;

namespace Shared.DataModel.Settings
{
    /// <summary>
    /// The launcher's settings, kept as JSON in the file at DefaultFilePath.
    /// </summary>
    public class Preferences : ViewModelBase
    {
        public static String DefaultFilePath => Path.Combine(FolderHelper.LauncherFolder, "settings.json");

        /// <summary>
        /// Null until Load or CopyFrom sets it.
        /// </summary>
        private CultureInfo         m_SelectedCulture;
        public  CultureInfo         SelectedCulture
        {
            get { return m_SelectedCulture; }
            set { SetValue(ref m_SelectedCulture, value); }
        }

        private String              m_CacheBuster;
        public  String              CacheBuster
        {
            get { return m_CacheBuster; }
            set { SetValue(ref m_CacheBuster, value); }
        }

        private Boolean             m_WasOnboarded;
        public  Boolean             WasOnboarded
        {
            get { return m_WasOnboarded; }
            set { SetValue(ref m_WasOnboarded, value); }
        }

        private eRenderingBackend   m_UseRenderingBackend = eRenderingBackend.Vulkan;
        public  eRenderingBackend   UseRenderingBackend
        {
            get { return m_UseRenderingBackend; }
            set { SetValue(ref m_UseRenderingBackend, value); }
        }

        private Boolean             m_SendStats;
        public  Boolean             SendStats
        {
            get { return m_SendStats; }
            set { SetValue(ref m_SendStats, value); }
        }

        /// <summary>
        /// The game's executable for the chosen backend, relative to the launcher's folder.
        /// </summary>
        public String GetPathToBG3()
        {
            // The path is relative: DX11 gives bin\Game_DX11.exe, and Vulkan or any other value
            // gives bin\Game.exe.
            return Path.Combine("bin", UseRenderingBackend == eRenderingBackend.DX11 ? "Game_DX11.exe" : "Game.exe");
        }

        /// <summary>
        /// A missing or unreadable file leaves the defaults; a culture still missing afterwards
        /// becomes the game's culture.
        /// </summary>
        public void Load()
        {
            // The assignments run in order, so a file that fails at one key keeps the values read
            // before it and the defaults after it. A missing key reads as null, and casting null
            // to Boolean or parsing null throws.
            try
            {
                if (File.Exists(DefaultFilePath))
                {
                    JsonNode node = JsonNode.Parse(File.ReadAllText(DefaultFilePath));
                    // An absent key or a JSON null gives a null string here, which the next line
                    // turns into a null culture.
                    String  culture = (String)node["SelectedCulture"];

                    // GetCultureInfo throws for an unknown name, which leaves SelectedCulture as
                    // it was and skips every later key.
                    SelectedCulture     = String.IsNullOrEmpty(culture) ? null : CultureInfo.GetCultureInfo(culture);
                    CacheBuster         = (String)node["CacheBuster"];
                    WasOnboarded        = (Boolean)node["WasOnboarded"];
                    // Enum.Parse is case-sensitive here, so the text must match a member name
                    // exactly, as Save writes it with ToString; for example "vulkan" throws.
                    UseRenderingBackend = Enum.Parse<eRenderingBackend>((String)node["UseRenderingBackend"]);
                    SendStats           = (Boolean)node["SendStats"];
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged and nothing is rethrown, so the caller goes on with
                // whatever the properties hold.
                LogHelper.Write(eLogLevel.ERROR, "Failed to load settings from path \"{0}\" for reason: {1}", DefaultFilePath, ex.Message);
            }

            // This also runs after a failed read, so SelectedCulture is set whenever Load returns.
            if (SelectedCulture == null)
            {
                SelectedCulture = LanguageHelper.GetGameCulture();
            }
        }

        public void Save()
        {
            // The keys must match those Load reads; a null culture is written as JSON null, which
            // Load reads back as no culture.
            var node = new JsonObject
            {
                ["SelectedCulture"]     = SelectedCulture?.Name,
                ["CacheBuster"]         = CacheBuster,
                ["WasOnboarded"]        = WasOnboarded,
                ["UseRenderingBackend"] = UseRenderingBackend.ToString(),
                ["SendStats"]           = SendStats,
            };

            // Unlike Load, Save catches nothing, so an IO failure reaches the caller.
            Directory.CreateDirectory(Path.GetDirectoryName(DefaultFilePath));
            File.WriteAllText(DefaultFilePath, node.ToJsonString());
        }

        public Preferences Clone()
        {
            var clone = new Preferences();
            // The new instance starts from the field defaults and then takes every value through
            // the setters; the CultureInfo reference is shared, not copied.
            clone.CopyFrom(this);
            return clone;
        }

        public void CopyFrom(Preferences other)
        {
            SelectedCulture     = other.SelectedCulture;
            CacheBuster         = other.CacheBuster;
            WasOnboarded        = other.WasOnboarded;
            UseRenderingBackend = other.UseRenderingBackend;
            SendStats           = other.SendStats;
        }
    }
}
