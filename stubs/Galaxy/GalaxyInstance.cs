// Stand-in for the Galaxy SDK (a sign-in service that NuGet does not serve here). It signs in
// a local user at once; callbacks reach listeners only inside ProcessData, as the SDK's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Galaxy.Api
{
    public interface IError
    {
    }

    public interface ILogger
    {
        void Info(string message);
        void Error(string message);
        void Debug(string message);
    }

    public interface IListenerRegistrar
    {
        void Register(ListenerType type, IGalaxyListener listener);
        void Unregister(ListenerType type, IGalaxyListener listener);
    }

    public interface IUser
    {
        bool SignedIn();
        void SignOut();
        void SignInGalaxy(bool requireOnline, IAuthListener listener);
        void RequestEncryptedAppTicket(byte[] data, uint dataSize, IEncryptedAppTicketListener listener);
        void GetEncryptedAppTicket(byte[] encryptedAppTicket, uint bufferSize, ref uint currentSize);
    }

    public class InitParams
    {
        public string ClientID { get; }

        /// <summary>
        /// No server checks the secret here, so only the client ID is kept.
        /// </summary>
        public InitParams(string clientID, string clientSecret)
        {
            ClientID = clientID;
        }
    }

    public static class GalaxyInstance
    {
        public class Error : Exception, IError
        {
            public Error(string message) : base(message)
            {
            }

            public override string ToString()
            {
                return Message;
            }
        }

        private static readonly object       s_Lock = new object();
        private static readonly Session      s_Session = new Session();
        private static InitParams            s_InitParams;
        private static Error                 s_PendingError;
        private static string                s_FailNextInit;
        private static IAuthListener.FailureReason? s_FailNextSignIn;

        /// <summary>
        /// Test hook: the next Init throws with this message.
        /// </summary>
        public static void FailNextInit(string message)
        {
            lock (s_Lock) { s_FailNextInit = message; }
        }

        /// <summary>
        /// Test hook: the next sign-in reports this failure instead of success.
        /// </summary>
        public static void FailNextSignIn(IAuthListener.FailureReason reason)
        {
            lock (s_Lock) { s_FailNextSignIn = reason; }
        }

        public static void Init(InitParams initParams)
        {
            lock (s_Lock)
            {
                if (s_FailNextInit is string message)
                {
                    s_FailNextInit = null;
                    throw new Error(message);
                }

                s_InitParams = initParams;
            }
        }

        public static IListenerRegistrar ListenerRegistrar()
        {
            return Initialized();
        }

        public static IUser User()
        {
            return Initialized();
        }

        public static ILogger Logger()
        {
            return Initialized();
        }

        /// <summary>
        /// The error that the last call left pending, cleared by this read.
        /// </summary>
        public static IError GetError()
        {
            lock (s_Lock)
            {
                var error = s_PendingError;
                s_PendingError = null;
                return error;
            }
        }

        /// <summary>
        /// Delivers the queued callbacks on the calling thread.
        /// </summary>
        public static void ProcessData()
        {
            lock (s_Lock)
            {
                Initialized().RunCallbacks();
            }
        }

        /// <summary>
        /// This stub ignores unloadModule because it loads no native library; the SDK uses it to
        /// decide whether to unload its module.
        /// </summary>
        public static void Shutdown(bool unloadModule)
        {
            lock (s_Lock)
            {
                s_Session.Reset();
                s_InitParams = null;
            }
        }

        private static Session Initialized()
        {
            if (s_InitParams == null)
            {
                throw new Error("Galaxy is not initialized");
            }

            return s_Session;
        }

        /// <summary>
        /// The signed-in user, the registered listeners and the callbacks waiting for ProcessData.
        /// </summary>
        private class Session : IListenerRegistrar, IUser, ILogger
        {
            private readonly Dictionary<ListenerType, List<IGalaxyListener>> m_Listeners = new Dictionary<ListenerType, List<IGalaxyListener>>();
            private readonly Queue<Action>  m_Callbacks = new Queue<Action>();
            private string                  m_UserSession;
            private byte[]                  m_Ticket;

            public void Reset()
            {
                m_Listeners.Clear();
                m_Callbacks.Clear();
                m_UserSession = null;
                m_Ticket      = null;
            }

            public void RunCallbacks()
            {
                // Callbacks queued by a callback wait for the next ProcessData.
                var pending = m_Callbacks.ToArray();
                m_Callbacks.Clear();

                foreach (var callback in pending)
                {
                    callback();
                }
            }

            public void Register(ListenerType type, IGalaxyListener listener)
            {
                lock (s_Lock)
                {
                    if (!m_Listeners.TryGetValue(type, out var listeners))
                    {
                        m_Listeners[type] = listeners = new List<IGalaxyListener>();
                    }

                    listeners.Add(listener);
                }
            }

            public void Unregister(ListenerType type, IGalaxyListener listener)
            {
                lock (s_Lock)
                {
                    if (m_Listeners.TryGetValue(type, out var listeners))
                    {
                        listeners.Remove(listener);
                    }
                }
            }

            public bool SignedIn()
            {
                lock (s_Lock) { return m_UserSession != null; }
            }

            public void SignOut()
            {
                lock (s_Lock)
                {
                    m_UserSession = null;
                    m_Ticket      = null;
                    NotifyOperationalState(0);
                }
            }

            public void SignInGalaxy(bool requireOnline, IAuthListener listener)
            {
                lock (s_Lock)
                {
                    if (s_FailNextSignIn is IAuthListener.FailureReason reason)
                    {
                        s_FailNextSignIn = null;
                        m_Callbacks.Enqueue(() => listener.OnAuthFailure(reason));
                        return;
                    }

                    // This stub ignores requireOnline, and sign-in succeeds with a random session
                    // ID and no network call, whereas the SDK signs in through its service and can
                    // fail offline.
                    m_UserSession = Guid.NewGuid().ToString("N");
                    NotifyOperationalState(1 | 2);
                    m_Callbacks.Enqueue(listener.OnAuthSuccess);
                }
            }

            /// <summary>
            /// The ticket is raw bytes, as the SDK's encrypted one is: the user's session, the client
            /// ID and the given data.
            /// </summary>
            public void RequestEncryptedAppTicket(byte[] data, uint dataSize, IEncryptedAppTicketListener listener)
            {
                lock (s_Lock)
                {
                    if (m_UserSession == null)
                    {
                        s_PendingError = new Error("no user is signed in");
                        return;
                    }

                    byte[] ticket = Guid.ParseExact(m_UserSession, "N").ToByteArray()
                        .Concat(Encoding.UTF8.GetBytes(s_InitParams.ClientID))
                        .Concat((data ?? Array.Empty<byte>()).Take((int)dataSize)).ToArray();

                    m_Callbacks.Enqueue(() =>
                    {
                        m_Ticket = ticket;
                        listener.OnEncryptedAppTicketRetrieveSuccess();
                    });
                }
            }

            public void GetEncryptedAppTicket(byte[] encryptedAppTicket, uint bufferSize, ref uint currentSize)
            {
                lock (s_Lock)
                {
                    currentSize = (uint)Math.Min(m_Ticket?.Length ?? 0, bufferSize);
                    Array.Copy(m_Ticket ?? Array.Empty<byte>(), encryptedAppTicket, currentSize);
                }
            }

            public void Info(string message)  => Write("INFO", message);
            public void Error(string message) => Write("ERROR", message);
            public void Debug(string message) => Write("DEBUG", message);

            private static void Write(string level, string message)
            {
                System.Diagnostics.Trace.WriteLine($"[Galaxy {level}] {message}");
            }

            private void NotifyOperationalState(uint state)
            {
                if (m_Listeners.TryGetValue(ListenerType.OPERATIONAL_STATE_CHANGE, out var listeners))
                {
                    foreach (IOperationalStateChangeListener listener in listeners.ToArray())
                    {
                        m_Callbacks.Enqueue(() => listener.OnOperationalStateChanged(state));
                    }
                }
            }
        }
    }
}
