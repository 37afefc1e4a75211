namespace Teltemex
{
    /// <summary>
    /// One id for each entry of _LogEntry.Messages, in that order.
    /// </summary>
    public enum eMessageID
    {
        eLogCleared = 0,
        eMuxStarted = 1,
        eStopped = 2,
        eSnmpInfo = 3
    }
}
