/// <summary>
/// Record label strings, each resolved once from the string table at type initialisation.
/// </summary>
internal sealed class RecordLabels
{
	internal static readonly string RecordLabel01 = StringTable3.GetString(461806563);
	internal static readonly string RecordLabel02 = StringTable3.GetString(461806370);
	internal static readonly string RecordLabel03 = StringTable3.GetString(461806447);
	internal static readonly string RecordLabel04 = StringTable3.GetString(461806279);
	internal static readonly string RecordLabel05 = StringTable3.GetString(461806091);
	internal static readonly string RecordLabel06 = StringTable3.GetString(461806154);
	internal static readonly string RecordLabel07 = StringTable3.GetString(461806196);
	internal static readonly string RecordLabel08 = StringTable3.GetString(461804972);
	internal static readonly string RecordLabel09 = StringTable3.GetString(461805037);
	internal static readonly string RecordLabel10 = StringTable3.GetString(461804828);
	internal static readonly string RecordLabel11 = StringTable3.GetString(461804878);
	internal static readonly string RecordLabel12 = StringTable3.GetString(461804709);
	internal static readonly string RecordLabel13 = StringTable3.GetString(461804732);
	internal static readonly string RecordLabel14 = StringTable3.GetString(461804762);
	internal static readonly string RecordLabel15 = StringTable3.GetString(461804787);
	internal static readonly string RecordLabel16 = StringTable3.GetString(461816997);
	internal static readonly string RecordLabel17 = StringTable3.GetString(461804551);
	internal static readonly string RecordLabel18 = StringTable3.GetString(461804573);
	internal static readonly string RecordLabel19 = StringTable3.GetString(461830672);
	internal static readonly string RecordLabel20 = StringTable3.GetString(461830706);
	internal static readonly string RecordLabel21 = StringTable3.GetString(461830734);
	internal static readonly string RecordLabel22 = StringTable3.GetString(461830752);
	internal static readonly string RecordLabel23 = StringTable3.GetString(461804598);
	internal static readonly string RecordLabel24 = StringTable3.GetString(461804621);
}
