namespace Shared.Helpers
{
    /// <summary>
    /// Severity of a log line; LogHelper writes its name.
    /// </summary>
    public enum eLogLevel
    {
        INFO,
        USER,
        WARN,
        ERROR,
    }
}
