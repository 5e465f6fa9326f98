/// <summary>
/// The last scene the older reader reported (cdr), with the function code (cds) and the charge
/// code (cdt) that come with some scenes.
/// </summary>
internal sealed class EventHub
{
    internal enum HostStatus
    {
        Other,
        Vivoscene,
        Scancodescene,
        Chargescene,
        Notifyscene,
        Function,
        CheckCodeError,
        DataLengthError
    }

    internal HostStatus cdr;
    internal int cds;
    internal string cdt;
}
