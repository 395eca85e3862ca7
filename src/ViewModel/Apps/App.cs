/*
 * Plain data entry pairing a display name with a web address.
 */
using System;

namespace MelbeVik.ViewModel.Apps
{
    public class App
    {
        public String Name
        { get; set; }

        public String Url
        { get; set; }
    }
}
