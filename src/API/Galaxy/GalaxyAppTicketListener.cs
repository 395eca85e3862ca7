/*
 * Turns the Galaxy encrypted app ticket callback into a call to the delegate given at
 * construction. Only the success callback is passed on.
 */
using Galaxy.Api;

namespace MelbeVik.API.Galaxy
{
    class GalaxyAppTicketListener : IEncryptedAppTicketListener
    {
        private event GalaxyEncryptedAppTicketSuccess RetrieveSuccess;

        public GalaxyAppTicketListener(GalaxyEncryptedAppTicketSuccess onSuccess)
        {
            this.RetrieveSuccess += onSuccess;
        }

        public override void OnEncryptedAppTicketRetrieveSuccess()
        {
            this.RetrieveSuccess?.Invoke();
        }
    }
}
