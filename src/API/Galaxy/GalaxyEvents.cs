/*
 * Declares the delegate types that the listener adapters call, and the bit flags read from
 * Galaxy's operational state value.
 */
using Galaxy.Api;
using System;

namespace MelbeVik.API.Galaxy
{
    delegate void GalaxyEncryptedAppTicketSuccess();
    delegate void GalaxyAuthEvent();
    delegate void GalaxyAuthFailureEvent(IAuthListener.FailureReason failureReason);
    delegate void GalaxyOperationalStateChanged(eOperationalState operationalState);

    [Flags]
    enum eOperationalState : int
    {
        SignedIn = 1 << 0,
        LoggedOn = 1 << 1,
    }
}
