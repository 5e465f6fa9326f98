/// <summary>
/// A message of the older link that carries ready-made payload bytes. Like a CommandMessage it
/// waits for the reader's answer, so SerialProtocolClient lets only one of either be outstanding.
/// </summary>
internal sealed class PayloadSource : BaseMessage
{
    private readonly byte[] payload;

    internal PayloadSource(byte[] payload)
    {
        this.payload = payload;
    }

    internal override byte[] BuildPayload()
    {
        return payload;
    }
}
