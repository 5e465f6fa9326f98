/// <summary>
/// What the reader reported about itself when the link was opened: device info, version, limits,
/// the default amount, option and capability bits, and the payload size of one link frame, which
/// the session uses to cut messages into chunks (idv).
/// </summary>
internal sealed class SessionState
{
    private int chunkSize;
    private string deviceInfo;
    private string version;
    private int limit;
    private MoneyAmount amount;
    private bool flag;
    private int option;
    private bool firstCapability;
    private bool secondCapability;
    private int count;

    internal void fst(int chunkSize)
    {
        this.chunkSize = chunkSize;
    }

    internal void fst(string version)
    {
        this.version = version;
    }

    internal void fst(MoneyAmount amount)
    {
        this.amount = amount;
    }

    internal void fst(bool flag)
    {
        this.flag = flag;
    }

    internal void fsu(string deviceInfo)
    {
        this.deviceInfo = deviceInfo;
    }

    internal void fsu(int limit)
    {
        this.limit = limit;
    }

    internal void fsu(bool capability)
    {
        this.firstCapability = capability;
    }

    internal void fsv(int option)
    {
        this.option = option;
    }

    internal void fsv(bool capability)
    {
        this.secondCapability = capability;
    }

    internal void fsx(int count)
    {
        this.count = count;
    }

    internal int idv()
    {
        return this.chunkSize;
    }

    internal int idy()
    {
        return this.limit;
    }

    internal string GetFirmwareVersion()
    {
        return this.version;
    }

    internal string GetSerialNumber()
    {
        return this.deviceInfo;
    }

    /// <summary>
    /// Clears what the reader reported. The chunk size belongs to the open link and stays until
    /// the next handshake sets it.
    /// </summary>
    internal void Reset()
    {
        this.deviceInfo = null;
        this.version = null;
        this.limit = 0;
        this.amount = default(MoneyAmount);
        this.flag = false;
        this.option = 0;
        this.firstCapability = false;
        this.secondCapability = false;
        this.count = 0;
    }
}
