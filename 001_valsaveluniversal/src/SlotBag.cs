/// <summary>
/// Plain holder of seven text slots, each starting empty rather than null.
/// </summary>
internal sealed class SlotBag
{
	public string Slot01 = string.Empty;
	public string Slot02 = string.Empty;
	public string Slot03 = string.Empty;
	public string Slot04 = string.Empty;
	public string Slot05 = string.Empty;
	public string Slot06 = string.Empty;
	public string Slot07 = string.Empty;
}
