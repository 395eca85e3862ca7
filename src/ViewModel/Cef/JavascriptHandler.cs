/*
 * Methods the embedded web page can call, exposed through the Launcher view's resolver under the
 * name "launcher". They report user and community details, returning null when no community is
 * present, and read or change preferences on the Main singleton. They can also start the game or
 * hand focus back to the WPF window. Backend names cross between the page and the app as the
 * lowercase strings "vulkan" and "dx11".
 */
using MelbeVik.Helpers;
using Shared.DataModel.Settings;
using Shared.Helpers;
using System;

namespace MelbeVik.ViewModel.Cef
{
    public class JavascriptHandler
    {
        public String GetUserPlatform()
        {
            return API.CommunityFactory.Community?.CommunityID.ToLower();
        }

        public String GetGraphicsBackend()
        {
            switch (Main.Instance.Preferences.CurrentBackend)
            {
                case eRenderingBackend.Vulkan: return "vulkan";
                case eRenderingBackend.DX11:   return "dx11";
            }

            // Any backend other than the two named ones is reported to the page as "vulkan".
            return "vulkan";
        }

        public String GetUserToken()
        {
            return API.CommunityFactory.Community?.GetSessionToken();
        }

        public String GetUserGameId()
        {
            return API.CommunityFactory.Community?.GetUserGameId();
        }

        /// <summary>
        /// Expects a non-null name. Example: " DX11 " becomes "dx11", stores DX11 as the chosen
        /// backend and launches with it; an unknown name is logged and launches with Vulkan without
        /// changing the stored choice.
        /// </summary>
        public void RunGame(String renderingAPI)
        {
            renderingAPI = renderingAPI.ToLower().Trim();

            eGameRenderingBackend backend = eGameRenderingBackend.Vulkan;

            switch (renderingAPI)
            {
                case "vulkan": backend = eGameRenderingBackend.Vulkan; Main.Instance.Preferences.UseVulkan = true; break;
                case "dx11":   backend = eGameRenderingBackend.DX11;   Main.Instance.Preferences.UseDX11 = true;   break;

                default: LogHelper.Write(eLogLevel.ERROR, "Unknown rendering api \"{0}\", using Vulkan", renderingAPI); break;
            }

            MelbeVik.Helpers.GameHelper.RunGame(backend);
        }

        /// <summary>
        /// Saving right away means the next startup skips the first-run cache deletion in App.
        /// </summary>
        public void CompleteOnboarding()
        {
            var preferences = Main.Instance.Preferences;
            preferences.WasOnboarded = true;
            preferences.Save();
        }

        /// <summary>
        /// Moves keyboard focus to the next element after the browser, taking it out of the web
        /// view.
        /// </summary>
        public void LeaveWebview()
        {
            Main.Instance.GiveWpfFocus();
        }

        public string GetLanguageIso()
        {
            return Main.Instance.Preferences.SelectedCulture.Name;
        }

        public string GetPlatform()
        {
            return API.CommunityFactory.Community?.CommunityID.ToLower();
        }

        public string GetSystem()
        {
            return "windows";
        }

        /// <summary>
        /// Reads the version of the executable at the game path held in preferences.
        /// </summary>
        public string GetVersion()
        {
            return Shared.Helpers.FileHelper.GetExeVersionString(Main.Instance.Preferences.PathToBG3);
        }
    }
}
