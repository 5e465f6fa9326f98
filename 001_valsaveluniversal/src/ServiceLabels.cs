/// <summary>
/// Label strings, each loaded once from the string table when the class is first used.
/// </summary>
internal sealed class ServiceLabels
{
	internal static readonly string ServiceLabel01 = StringTable3.GetString(461794967);
	internal static readonly string ServiceLabel02 = StringTable3.GetString(461795010);
	internal static readonly string ServiceLabel03 = StringTable3.GetString(461795053);
	internal static readonly string ServiceLabel04 = StringTable3.GetString(461794840);
	internal static readonly string ServiceLabel05 = StringTable3.GetString(461794870);
	internal static readonly string ServiceLabel06 = StringTable3.GetString(461794892);
	internal static readonly string ServiceLabel07 = StringTable3.GetString(461794922);
	internal static readonly string ServiceLabel08 = StringTable3.GetString(461793664);
	internal static readonly string ServiceLabel09 = StringTable3.GetString(461793694);
	internal static readonly string ServiceLabel10 = StringTable3.GetString(461793716);
	internal static readonly string ServiceLabel11 = StringTable3.GetString(461793746);
	internal static readonly string ServiceLabel12 = StringTable3.GetString(461793768);
	internal static readonly string ServiceLabel13 = StringTable3.GetString(461793542);
	internal static readonly string ServiceLabel14 = StringTable3.GetString(461793564);
	internal static readonly string ServiceLabel15 = StringTable3.GetString(461793600);
	internal static readonly string ServiceLabel16 = StringTable3.GetString(461793645);
	internal static readonly string ServiceLabel17 = StringTable3.GetString(461793434);
	internal static readonly string ServiceLabel18 = StringTable3.GetString(461793456);
	internal static readonly string ServiceLabel19 = StringTable3.GetString(461793490);
	internal static readonly string ServiceLabel20 = StringTable3.GetString(461793516);
	internal static readonly string ServiceLabel21 = StringTable3.GetString(461793294);
	internal static readonly string ServiceLabel22 = StringTable3.GetString(461793316);
	internal static readonly string ServiceLabel23 = StringTable3.GetString(461793346);
	internal static readonly string ServiceLabel24 = StringTable3.GetString(461793368);
	internal static readonly string ServiceLabel25 = StringTable3.GetString(461793398);
	internal static readonly string ServiceLabel26 = StringTable3.GetString(461794223);
	internal static readonly string ServiceLabel27 = StringTable3.GetString(461794266);
	internal static readonly string ServiceLabel28 = StringTable3.GetString(461794292);
}
