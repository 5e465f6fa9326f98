/// <summary>
/// A message of the serial and USB link of the older reader, turned into its framed bytes by
/// BuildPayload.
/// </summary>
internal abstract class BaseMessage
{
    internal abstract byte[] BuildPayload();
}
