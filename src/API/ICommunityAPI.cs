namespace MelbeVik.API
{
    /// <summary>
    /// Interface for connected communities, such as steam, epic, galaxy, etc.
    /// </summary>
    interface ICommunityAPI
    {
        /// <summary>
        /// Short identifier of the community, e.g. "galaxy".
        /// </summary>
        string CommunityID { get; }

        /// <summary>
        /// Community initialization that runs before OpenGL/DirectX/Vulkan goes into place, etc.
        /// </summary>
        bool PreGraphicsInit();

        /// <summary>
        /// Free/deinitialize whatever needed before application shuts down
        /// </summary>
        void Free();

        /// <summary>
        /// The session token of the user logged in
        /// </summary>
        string GetSessionToken();

        /// <summary>
        /// The Game ID we run the game under
        /// </summary>
        string GetUserGameId();
    }
}
