/*
 * Holds the observable list of app entries, seeded in the constructor with one fixed entry; the
 * collection reference never changes, though its contents can.
 */
using System.Collections.ObjectModel;

namespace MelbeVik.ViewModel.Apps
{
    public class AppContainer
    {
        public AppContainer()
        {
            Apps = new ObservableCollection<App>()
                {
                    new App()
                    {
                        Name = "BG3",
                        Url  = "https://launcher.example/"
                    }
                };
        }

        public ObservableCollection<App> Apps
        { get; }
    }
}
