// Stand-in for the Galaxy SDK (a sign-in service that NuGet does not serve here): the listener
// base classes whose callbacks the SDK delivers inside GalaxyInstance.ProcessData.
namespace Galaxy.Api
{
    public enum ListenerType
    {
        OPERATIONAL_STATE_CHANGE,
        AUTH,
    }

    public abstract class IGalaxyListener
    {
    }

    public abstract class IAuthListener : IGalaxyListener
    {
        public enum FailureReason
        {
            UNDEFINED,
            CONNECTION_FAILURE,
        }

        public abstract void OnAuthSuccess();

        public abstract void OnAuthFailure(FailureReason failureReason);

        public abstract void OnAuthLost();
    }

    public abstract class IEncryptedAppTicketListener : IGalaxyListener
    {
        public abstract void OnEncryptedAppTicketRetrieveSuccess();
    }

    public abstract class IOperationalStateChangeListener : IGalaxyListener
    {
        /// <summary>
        /// Bit 0: signed in, bit 1: logged on.
        /// </summary>
        public abstract void OnOperationalStateChanged(uint operationalState);
    }
}
