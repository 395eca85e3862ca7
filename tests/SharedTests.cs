/*
 * Covers preferences, localization and logging, all of which live in the data folder that TestData
 * sets up. Preferences round-trip through their file, and a missing file yields the game culture
 * and Vulkan. LocalizationTests switches CurrentUICulture per offered culture and captures the
 * "Play" text. LogTests checks launcher.log after concurrent writes.
 */
using Shared.DataModel.Settings;
using Shared.Helpers;
using Shared.Localization;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace MelbeVik.Tests
{
    public class PreferencesTests
    {
        [Fact]
        public void SavedPreferencesComeBackAtTheNextStart()
        {
            // CacheBuster holds braces to check they survive the save and load unchanged.
            var saved = new Preferences()
            {
                SelectedCulture     = CultureInfo.GetCultureInfo("de"),
                UseRenderingBackend = eRenderingBackend.DX11,
                WasOnboarded        = true,
                SendStats           = true,
                CacheBuster         = "v{42}",
            };
            saved.Save();

            // A fresh instance, so every value must come from the file.
            var loaded = new Preferences();
            loaded.Load();

            Assert.Equal("de", loaded.SelectedCulture.Name);
            Assert.Equal(eRenderingBackend.DX11, loaded.UseRenderingBackend);
            Assert.True(loaded.WasOnboarded);
            Assert.True(loaded.SendStats);
            Assert.Equal("v{42}", loaded.CacheBuster);
        }

        [Fact]
        public void FirstStartWithoutFileGetsTheGameCulture()
        {
            // Deleting the file forces the no-file path of Load; another test may have saved one
            // into the shared folder first.
            if (File.Exists(Preferences.DefaultFilePath))
            {
                File.Delete(Preferences.DefaultFilePath);
            }

            var loaded = new Preferences();
            loaded.Load();

            Assert.Equal(LanguageHelper.GetGameCulture(), loaded.SelectedCulture);
            Assert.Equal(eRenderingBackend.Vulkan, loaded.UseRenderingBackend);
        }

        [Fact]
        public void EachBackendLeadsToItsOwnExecutable()
        {
            var preferences = new Preferences() { UseRenderingBackend = eRenderingBackend.Vulkan };
            String vulkan = preferences.GetPathToBG3();
            preferences.UseRenderingBackend = eRenderingBackend.DX11;

            Assert.NotEqual(vulkan, preferences.GetPathToBG3());
        }
    }

    public class LocalizationTests
    {
        [Fact]
        public void EachOfferedLanguageTurnsTheTextsIntoItsOwn()
        {
            String text = null;
            // The handler reads "Play" on each PropertyChanged; text is reset per culture, so a
            // culture that raises no change stays null.
            LocalizationManager.Instance.PropertyChanged += (s, e) => text = LocalizationManager.Instance["Play"];

            var texts = LanguageHelper.EnumerateAvailableCultures().Select(culture =>
            {
                CultureInfo.CurrentUICulture = culture;
                text = null;
                LocalizationManager.UpdateValues();
                return text;
            }).ToList();

            // Exactly two offered cultures, each giving a different text.
            Assert.Equal(2, texts.Count);
            Assert.DoesNotContain(null, texts);
            Assert.Equal(texts.Count, texts.Distinct().Count());
        }
    }

    public class LogTests
    {
        [Fact]
        public void KeepsEveryLineFromAnyThreadBracesIncluded()
        {
            // A unique marker, so only lines from this test match.
            String marker = Guid.NewGuid().ToString("N");

            Parallel.For(0, 40, i => LogHelper.Write(eLogLevel.WARN, $"{{{marker}}} line {i}"));
            // With arguments the message is formatted: "{0} formatted {1}" becomes the marker
            // followed by " formatted 7".
            LogHelper.Write(eLogLevel.ERROR, "{0} formatted {1}", marker, 7);

            String[] lines = File.ReadAllLines(Path.Combine(TestData.Folder, "MelbeVik", "launcher.log"));

            // Each of the 40 concurrent lines must appear whole, ending in its level tag and
            // message.
            Assert.All(Enumerable.Range(0, 40), i => Assert.Contains(lines, line => line.EndsWith($"[WARN] {{{marker}}} line {i}")));
            Assert.Contains(lines, line => line.EndsWith($"[ERROR] {marker} formatted 7"));
        }
    }
}
