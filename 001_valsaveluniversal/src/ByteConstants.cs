/// <summary>
/// Exposes the byte values 0 through 7 as named static readonly fields, one field per value, with
/// no other logic.
/// </summary>
internal sealed class ByteConstants
{
	internal static readonly byte Code0 = 0;
	internal static readonly byte Code1 = 1;
	internal static readonly byte Code2 = 2;
	internal static readonly byte Code3 = 3;
	internal static readonly byte Code4 = 4;
	internal static readonly byte Code5 = 5;
	internal static readonly byte Code6 = 6;
	internal static readonly byte Code7 = 7;
}
