namespace Shared.Helpers
{
    /// <summary>
    /// Info, Message and Error are aliases of INFO, USER and ERROR.
    /// </summary>
    public enum eLogLevel
    {
        INFO,
        USER,
        WARN,
        ERROR,

        Info    = INFO,
        Message = USER,
        Error   = ERROR,
    }
}
