/*
 * Connects the game to Galaxy. PreGraphicsInit initializes the SDK, registers an operational state
 * listener, starts sign-in and then polls ProcessData on a timer about 30 times a second, while
 * Free shuts these down again. Sign-in results come back through listener objects whose delegates
 * point at this class, and both failure and lost authentication start sign-in again. SDK calls are
 * wrapped in InvokeWithErrorGuard, which checks GalaxyInstance.GetError afterwards, and that runs
 * inside TryCatchInvoke, which turns exceptions into a logged false. The m_GalaxyInit flag is
 * state they all share: it gates Free and decides whether Log also writes to the Galaxy logger.
 */
using System;
using System.Text;
using System.Threading;

using Galaxy.Api;
using Shared.Helpers;

namespace MelbeVik.API.Galaxy
{
    internal sealed partial class GalaxyCommunityAPI : ICommunityAPI
    {
        // Constants
        private const string CLIENT_ID = "YOUR_CLIENT_ID";
        private const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";

        // Variables
        private bool m_GalaxyInit = false;
        /// <summary>
        /// Runs OnProcessData on a thread-pool thread. PreGraphicsInit creates it, and Free
        /// disposes and clears it.
        /// </summary>
        private Timer m_CallbackTimer;
        /// <summary>
        /// Holds the reason for the most recent authentication failure. It is null until the first
        /// failure and makes a repeated reason get logged only once.
        /// </summary>
        private IAuthListener.FailureReason? m_LastAuthError;
        private GalaxyAuthListener m_AuthListener;
        private GalaxyAppTicketListener m_AppTicketListener;
        private GalaxyOperationalStateListener m_OperationalStateListener;
        /// <summary>
        /// Base64 text of the latest encrypted app ticket, or null if no ticket has arrived or the
        /// last one was empty.
        /// </summary>
        private String m_EncryptedAppTicket;

        // Properties
        public string CommunityID { get { return "galaxy"; } }

        // Methods
        public bool PreGraphicsInit()
        {
            Log(eLogLevel.INFO, "Platform Galaxy");

            // Initialize Galaxy here.
            m_GalaxyInit = TryCatchInvoke(delegate
            {
                var init = new InitParams(CLIENT_ID, CLIENT_SECRET);
                // TryCatchInvoke catches exceptions thrown by Init, and InvokeWithErrorGuard
                // catches errors that Galaxy reports through GetError without throwing. Either
                // path sets the flag to false.
                return InvokeWithErrorGuard(delegate { GalaxyInstance.Init(init); }, "Galaxy initialization failed");
            }, "Galaxy initialization failed");

            // No Free is needed here, because nothing was set up and Free would return at once
            // with m_GalaxyInit false.
            if (!m_GalaxyInit)
                return false;

            // Initialize listeners
            if (!InitListeners())
            {
                // Galaxy is initialized from this point on, so each failure calls Free to shut the
                // SDK down before returning false.
                OnErrorOccurred("Galaxy error listener registrar");
                Free();
                return false;
            }


            // Begin galaxy authentication
            Log(eLogLevel.INFO, "Galaxy beginning authentication");
            // A true result only means the sign-in request was sent. Success or failure arrives
            // later through the auth listener during the ProcessData polls.
            if (!BeginAuthentication())
            {
                OnErrorOccurred("Galaxy error authentication");
                Free();
                return false;
            }

            // Start the Galaxy callback-loop
            m_CallbackTimer = new Timer(new TimerCallback((state) =>
            {
                // Due time and period are both 33.334 ms, so the first poll comes about 33 ms
                // after start and polls then run about 30 times per second (1000 / 33.334 ≈ 30).
                OnProcessData();
            }), null, TimeSpan.FromMilliseconds(33.334f), TimeSpan.FromMilliseconds(33.334f));

            Log(eLogLevel.INFO, "Galaxy initialized");
            return true;
        }

        public void Free()
        {
            // If we never initialized, skip cleaning.
            if (!m_GalaxyInit)
                return;

            Log(eLogLevel.INFO, "Galaxy begin shutdown");

            // The flag is cleared first, so the Log calls below write only to LogHelper, and a
            // second call to Free returns at the check above.
            m_GalaxyInit = false;

            // Dispose timer, waiting for a running callback
            m_CallbackTimer?.DisposeAsync().AsTask().Wait();
            m_CallbackTimer = null;

            Log(eLogLevel.INFO, "Galaxy cleaning registrar");

            // Unregister event listeners
            TryCatchInvoke(delegate
            {
                // A listener is unregistered only if it was created. An error that Galaxy reports
                // for the first listener does not stop the second.
                if (m_OperationalStateListener != null)
                {
                    InvokeWithErrorGuard(delegate { GalaxyInstance.ListenerRegistrar()?.Unregister(ListenerType.OPERATIONAL_STATE_CHANGE, m_OperationalStateListener); }, "Galaxy error registrar unregistration opstate");
                }

                if (m_AuthListener != null)
                {
                    InvokeWithErrorGuard(delegate { GalaxyInstance.ListenerRegistrar()?.Unregister(ListenerType.AUTH, m_AuthListener); }, "Galaxy error registrar unregistration auth");
                }

                return true;
            }, "Galaxy error registrar unregistration");

            // Sign out here
            TryCatchInvoke(delegate
            {
                // Sign-out runs only when the user reports being signed in. A null User() gives
                // null, which does not equal true, so the step is skipped.
                if (GalaxyInstance.User()?.SignedIn() == true)
                {
                    Log(eLogLevel.INFO, "Galaxy signing out");
                    InvokeWithErrorGuard(delegate { GalaxyInstance.User()?.SignOut(); }, "Galaxy error signing out");
                }
                Log(eLogLevel.INFO, "Galaxy is signed out");
                return true;
            }, "Galaxy error signing out");

            // Shutdown galaxy.
            Log(eLogLevel.INFO, "Galaxy shutting down");
            // Each step has its own TryCatchInvoke, so shutdown still runs if unregistering or
            // signing out fails.
            TryCatchInvoke(delegate
            {
                InvokeWithErrorGuard(delegate { GalaxyInstance.Shutdown(true); }, "Galaxy error shutdown");
                return true;
            }, "Galaxy error shutdown");
            Log(eLogLevel.INFO, "Galaxy shutdown done");
        }

        public String GetSessionToken()
        {
            // Stays null until OnEncryptedAppTicketSuccess has stored a non-empty ticket.
            return m_EncryptedAppTicket;
        }

        public String GetUserGameId()
        {
            // The Galaxy client ID constant doubles as the game ID.
            return CLIENT_ID;
        }

        // ------------------------------------------
        private void OnProcessData()
        {
            // Runs on the timer thread. Errors are logged and swallowed, so no exception leaves
            // the timer callback.
            TryCatchInvoke(delegate
            {
                return InvokeWithErrorGuard(delegate { GalaxyInstance.ProcessData(); }, "Galaxy failed to process streams");
            }, "Galaxy failed to process streams");
        }

        private void OnOperationalStateChanged(eOperationalState operationalState)
        {
            // Each flag is tested on its own, so a state of 3 logs both messages and a state of 0
            // logs nothing.
            if ((operationalState & eOperationalState.SignedIn) != 0)
            {
                Log(eLogLevel.INFO, "Galaxy state signed in");
            }

            if ((operationalState & eOperationalState.LoggedOn) != 0)
            {
                Log(eLogLevel.INFO, "Galaxy state logged on");
            }
        }

        private void OnEncryptedAppTicketSuccess()
        {
            // The SDK fills this buffer and writes the ticket length into encryptedAppTicketSize.
            // A 1024-byte buffer is the largest ticket this code accepts.
            byte[] encryptedAppTicketBytes = new byte[1024];
            uint encryptedAppTicketSize = 0;
            GalaxyInstance.User().GetEncryptedAppTicket(encryptedAppTicketBytes, 1024, ref encryptedAppTicketSize);

            if (encryptedAppTicketSize > 0)
            {
                // Trimmed before encoding so unused buffer bytes stay out of the token, e.g. a
                // 300-byte ticket gives a 300-byte array. The ticket is binary, so it goes as Base64.
                Array.Resize(ref encryptedAppTicketBytes, (int)encryptedAppTicketSize);
                m_EncryptedAppTicket = Convert.ToBase64String(encryptedAppTicketBytes);
            }
            else
            {
                m_EncryptedAppTicket = null;
            }

            // Writes only "OK" or "no" to LogHelper, never the ticket, and it does not go through
            // Log to the Galaxy logger.
            LogHelper.Write(eLogLevel.INFO, "Galaxy got ticket: {0}", m_EncryptedAppTicket == null ? "no" : "OK");
        }

        private void OnAuthenticationFailure(IAuthListener.FailureReason failureReason)
        {
            // Keep retrying until we authenticate.
            if (m_LastAuthError != failureReason)
            {
                m_LastAuthError = failureReason;
                OnErrorOccurred("Galaxy failed to authenticate ({0}), retrying...", failureReason);
            }

            BeginAuthentication();
        }

        private void OnAuthenticationLost()
        {
            Log(eLogLevel.INFO, "Galaxy authentication lost, retrying...");
            // Try again.
            BeginAuthentication();
        }

        // ------------------------------------------

        private bool InitListeners()
        {
            return TryCatchInvoke(delegate
            {
                // Only the operational state listener is registered here. The auth listener is
                // passed to each sign-in call instead.
                IListenerRegistrar registrar = GalaxyInstance.ListenerRegistrar();
                if (registrar == null)
                {
                    OnErrorOccurred("Galaxy error, no registrar");
                    return false;
                }

                // Bind default operational state change event
                m_OperationalStateListener = new GalaxyOperationalStateListener(new GalaxyOperationalStateChanged(OnOperationalStateChanged));
                return InvokeWithErrorGuard(delegate { registrar.Register(ListenerType.OPERATIONAL_STATE_CHANGE, m_OperationalStateListener); }, "Galaxy listener registrar error");
            }, "Galaxy failed registrar");
        }

        private bool BeginAuthentication()
        {
            return TryCatchInvoke(delegate
            {
                IUser user = GalaxyInstance.User();
                if (user == null)
                {
                    OnErrorOccurred("Galaxy error, no user");
                    return false;
                }

                // Created once and reused on every retry, so one object receives the callbacks for
                // all attempts.
                if (m_AuthListener == null)
                    m_AuthListener = new GalaxyAuthListener(new GalaxyAuthEvent(OnAuthenticationSuccess), new GalaxyAuthFailureEvent(OnAuthenticationFailure), new GalaxyAuthEvent(OnAuthenticationLost));

                return InvokeWithErrorGuard(delegate { user.SignInGalaxy(false, m_AuthListener); }, "Galaxy sign-in failed");
            }, "Galaxy failed sign-in and authentication");
        }

        // ------------------------------------------

        private bool InvokeWithErrorGuard(Action action, String error)
        {
            // Exceptions thrown by the action are not caught here and propagate to the caller.
            action();

            // Errors are found by reading the SDK's error state after the call, since such errors
            // can occur without an exception being thrown.
            IError galaxyErr = GalaxyInstance.GetError();
            if (galaxyErr != null)
            {
                OnErrorOccurred("{0}: {1}", error, galaxyErr);
                return false;
            }

            return true;
        }

        private bool TryCatchInvoke(Func<bool> action, String error)
        {
            try
            {
                // Returns the delegate's own result. Any exception becomes a logged message and
                // false, and the Galaxy-specific catch comes first because it is the narrower
                // type.
                return action();
            }
            catch (GalaxyInstance.Error galaxyErr)
            {
                OnErrorOccurred("{0}: {1}", error, galaxyErr.Message);
            }
            catch (Exception ex)
            {
                OnErrorOccurred("{0}: {1}", error, ex.Message);
            }

            return false;
        }

        private void OnErrorOccurred(String error, params object[] args)
        {
            // The caller's text is formatted first and the prefix added after, so ("failed ({0})",
            // X) becomes "Galaxy error: failed (X)".
            Log(eLogLevel.ERROR, "Galaxy error: {0}", String.Format(error, args));
        }

        private void Log(eLogLevel level, String message, params object[] args)
        {
            message = String.Format(message, args);
            LogHelper.Write(level, message);

            // LogHelper always gets the message, but the Galaxy logger gets it only while the SDK
            // is initialized.
            if (m_GalaxyInit)
            {
                try
                {
                    switch (level)
                    {
                        // INFO and USER map to Info, ERROR maps to Error, and every other level
                        // maps to Debug.
                        case eLogLevel.INFO:
                        case eLogLevel.USER: { GalaxyInstance.Logger()?.Info(message); } break;
                        case eLogLevel.ERROR: { GalaxyInstance.Logger()?.Error(message); } break;
                        default: { GalaxyInstance.Logger()?.Debug(message); } break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the Galaxy logger is reported only through LogHelper, which
                    // keeps Log from calling itself.
                    LogHelper.Write(eLogLevel.ERROR, "Galaxy error: {0}", ex.Message);
                }
            }

        }

        private bool RequestAppTicket()
        {
            // The listener is created once and reused for later requests.
            if (m_AppTicketListener == null)
                m_AppTicketListener = new GalaxyAppTicketListener(new GalaxyEncryptedAppTicketSuccess(OnEncryptedAppTicketSuccess));

            InvokeWithErrorGuard(delegate { GalaxyInstance.User().RequestEncryptedAppTicket(null, 0, m_AppTicketListener); }, "Galaxy app ticket error");

            return true;
        }
    }

}
