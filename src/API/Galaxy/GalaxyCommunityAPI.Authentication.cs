using Shared.Helpers;

namespace MelbeVik.API.Galaxy
{
    internal sealed partial class GalaxyCommunityAPI
    {
        /// <summary>
        /// Once signed in, the app ticket that GetSessionToken hands out is requested.
        /// </summary>
        private void OnAuthenticationSuccess()
        {
            Log(eLogLevel.INFO, "Galaxy signed in");
            RequestAppTicket();
        }
    }
}
