/*
 * View model for the web launcher page. It carries the page URL, the app list and the JavaScript
 * handler, and it answers the browser's lookup of script objects by name.
 */
using MelbeVik.Helpers;
using MelbeVik.Interfaces;
using MelbeVik.ViewModel.Cef;
using Shared.Helpers;
using Shared.ViewModel;
using System;

namespace MelbeVik.ViewModel.Views
{
    public class Launcher : ViewModelBase, IJavascriptObjectResolver
    {
        public  JavascriptHandler   JavascriptHandler
        { get; }

        public  Apps.AppContainer   AppContainer
        { get; }

        private String  m_Url;
        public  String  Url
        {
            get { return m_Url; }
            set { SetValueForceNotify(ref m_Url, value); }
        }

        public Launcher()
        {
            JavascriptHandler = new JavascriptHandler();
            AppContainer      = new Apps.AppContainer();
        }

        /// <summary>
        /// Only the exact, case-sensitive name "launcher" resolves, giving the handler and true;
        /// any other name gives null and false.
        /// </summary>
        Boolean IJavascriptObjectResolver.TryResolve(String objectName, out Object handler)
        {
            if(objectName == "launcher")
            {
                handler = JavascriptHandler;
            }

            else
            {
                handler = null;
            }

            return handler != null;
        }
    }
}
