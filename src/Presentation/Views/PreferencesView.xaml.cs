/*
 * Code-behind for the preferences view. Its logo mouse-down handler opens the Selnotra webpage
 * through BrowsingHelper and ignores the event arguments.
 */
using MelbeVik.Helpers;
using MelbeVik.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace MelbeVik.Presentation.Views
{
    /// <summary>
    /// Interaction logic for PreferencesView.xaml
    /// </summary>
    public partial class PreferencesView : UserControl
    {

        public PreferencesView()
        {
            InitializeComponent();
        }

        public void OnTalverelLogoMouseDown(object sender, MouseEventArgs e)
        {
            BrowsingHelper.OpenSelnotraWebpage();
        }

    }
}
