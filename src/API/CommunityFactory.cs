namespace MelbeVik.API
{
    /// <summary>
    /// The community the launcher runs under: Galaxy, until RunWithoutCommunity drops it.
    /// </summary>
    static class CommunityFactory
    {
        public static ICommunityAPI Community
            { get; private set; } = new Galaxy.GalaxyCommunityAPI();

        /// <summary>
        /// From here on the launcher runs standalone and the page's community calls answer null.
        /// </summary>
        public static void RunWithoutCommunity()
        {
            Community = null;
        }
    }
}
