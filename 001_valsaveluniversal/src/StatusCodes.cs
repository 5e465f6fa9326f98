/// <summary>
/// Reply status that Packet.GetStatus returns; 0 is a reply that is neither pending nor done.
/// </summary>
internal enum StatusCodes
{
    Pending = 1,
    Done = 2
}
