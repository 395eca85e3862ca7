/*
 * Code-behind for the side bar. Its logo mouse-down handler opens the Selnotra webpage through
 * BrowsingHelper, the same as the preferences view.
 */
using MelbeVik.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VM = MelbeVik.ViewModel.Main;

namespace MelbeVik.Presentation.Views
{
    /// <summary>
    /// Interaction logic for SideBar.xaml
    /// </summary>
    public partial class SideBar : UserControl
    {

        public SideBar()
        {
            InitializeComponent();
        }

        public void OnTalverelLogoMouseDown(object sender, MouseEventArgs e)
        {
            BrowsingHelper.OpenSelnotraWebpage();
        }

    }
}
