/// <summary>
/// What the reader reported about itself when the link was opened: device info, version, limits,
/// the default amount, option and capability bits, and the payload size of one link frame, which
/// the session uses to cut messages into chunks (GetChunkSize).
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

    internal void SetChunkSize(int chunkSize)
    {
        this.chunkSize = chunkSize;
    }

    internal void SetFirmwareVersion(string version)
    {
        this.version = version;
    }

    internal void SetAmount(MoneyAmount amount)
    {
        this.amount = amount;
    }

    internal void SetFlag(bool flag)
    {
        this.flag = flag;
    }

    internal void SetSerialNumber(string deviceInfo)
    {
        this.deviceInfo = deviceInfo;
    }

    internal void SetLimit(int limit)
    {
        this.limit = limit;
    }

    internal void SetFirstCapability(bool capability)
    {
        this.firstCapability = capability;
    }

    internal void SetOption(int option)
    {
        this.option = option;
    }

    internal void SetSecondCapability(bool capability)
    {
        this.secondCapability = capability;
    }

    internal void SetCount(int count)
    {
        this.count = count;
    }

    internal int GetChunkSize()
    {
        return this.chunkSize;
    }

    internal int GetLimit()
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
