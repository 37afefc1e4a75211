namespace Teltemex
{
    /// <summary>
    /// An input's signal status as the device reports it.
    /// </summary>
    public enum SignalStatus
    {
        stsOK = 1,
        stsMissing = 2
    }
}
