/// <summary>
/// Client label strings, each resolved once from the string table at type initialisation and
/// read-only afterwards.
/// </summary>
internal sealed class ClientLabels
{
	internal static readonly string ClientLabel01 = StringTable3.GetString(461812461);
	internal static readonly string ClientLabel02 = StringTable3.GetString(461812235);
	internal static readonly string ClientLabel03 = StringTable3.GetString(461812257);
	internal static readonly string ClientLabel04 = StringTable3.GetString(461812300);
	internal static readonly string ClientLabel05 = StringTable3.GetString(461812330);
	internal static readonly string ClientLabel06 = StringTable3.GetString(461811072);
	internal static readonly string ClientLabel07 = StringTable3.GetString(461811102);
	internal static readonly string ClientLabel08 = StringTable3.GetString(461811124);
	internal static readonly string ClientLabel09 = StringTable3.GetString(461811154);
	internal static readonly string ClientLabel10 = StringTable3.GetString(461811176);
	internal static readonly string ClientLabel11 = StringTable3.GetString(461810950);
	internal static readonly string ClientLabel12 = StringTable3.GetString(461810972);
	internal static readonly string ClientLabel13 = StringTable3.GetString(461811002);
	internal static readonly string ClientLabel14 = StringTable3.GetString(461811024);
	internal static readonly string ClientLabel15 = StringTable3.GetString(461811058);
	internal static readonly string ClientLabel16 = StringTable3.GetString(461810828);
	internal static readonly string ClientLabel17 = StringTable3.GetString(461810862);
	internal static readonly string ClientLabel18 = StringTable3.GetString(461810888);
	internal static readonly string ClientLabel19 = StringTable3.GetString(461810922);
	internal static readonly string ClientLabel20 = StringTable3.GetString(461810692);
	internal static readonly string ClientLabel21 = StringTable3.GetString(461810726);
	internal static readonly string ClientLabel22 = StringTable3.GetString(461810752);
	internal static readonly string ClientLabel23 = StringTable3.GetString(461810786);
	internal static readonly string ClientLabel24 = StringTable3.GetString(461810812);
	internal static readonly string ClientLabel25 = StringTable3.GetString(461811614);
	internal static readonly string ClientLabel26 = StringTable3.GetString(461811657);
	internal static readonly string ClientLabel27 = StringTable3.GetString(461811700);
	internal static readonly string ClientLabel28 = StringTable3.GetString(461811495);
	internal static readonly string ClientLabel29 = StringTable3.GetString(461811538);
	internal static readonly string ClientLabel30 = StringTable3.GetString(461811581);
	internal static readonly string ClientLabel31 = StringTable3.GetString(461811368);
	internal static readonly string ClientLabel32 = StringTable3.GetString(461811404);
	internal static readonly string ClientLabel33 = StringTable3.GetString(461811440);
	internal static readonly string ClientLabel34 = StringTable3.GetString(461811220);
	internal static readonly string ClientLabel35 = StringTable3.GetString(461811256);
	internal static readonly string ClientLabel36 = StringTable3.GetString(461811292);
	internal static readonly string ClientLabel37 = StringTable3.GetString(461810048);
	internal static readonly string ClientLabel38 = StringTable3.GetString(461810084);
	internal static readonly string ClientLabel39 = StringTable3.GetString(461810120);
	internal static readonly string ClientLabel40 = StringTable3.GetString(461810156);
	internal static readonly string ClientLabel41 = StringTable3.GetString(461809936);
	internal static readonly string ClientLabel42 = StringTable3.GetString(461809972);
	internal static readonly string ClientLabel43 = StringTable3.GetString(461810008);
	internal static readonly string ClientLabel44 = StringTable3.GetString(461810044);
	internal static readonly string ClientLabel45 = StringTable3.GetString(461809824);
	internal static readonly string ClientLabel46 = StringTable3.GetString(461809860);
	internal static readonly string ClientLabel47 = StringTable3.GetString(461809896);
	internal static readonly string ClientLabel48 = StringTable3.GetString(461809676);
	internal static readonly string ClientLabel49 = StringTable3.GetString(461809712);
	internal static readonly string ClientLabel50 = StringTable3.GetString(461809748);
	internal static readonly string ClientLabel51 = StringTable3.GetString(461809784);
	internal static readonly string ClientLabel52 = StringTable3.GetString(461810591);
	internal static readonly string ClientLabel53 = StringTable3.GetString(461810652);
	internal static readonly string ClientLabel54 = StringTable3.GetString(461810465);
	internal static readonly string ClientLabel55 = StringTable3.GetString(461810534);
	internal static readonly string ClientLabel56 = StringTable3.GetString(461810347);
	internal static readonly string ClientLabel57 = StringTable3.GetString(461810378);
	internal static readonly string ClientLabel58 = StringTable3.GetString(461810424);
	internal static readonly string ClientLabel59 = StringTable3.GetString(461810207);
	internal static readonly string ClientLabel60 = StringTable3.GetString(461810274);
	internal static readonly string ClientLabel61 = StringTable3.GetString(461809059);
	internal static readonly string ClientLabel62 = StringTable3.GetString(461809098);
	internal static readonly string ClientLabel63 = StringTable3.GetString(461808926);
	internal static readonly string ClientLabel64 = StringTable3.GetString(461808972);
	internal static readonly string ClientLabel65 = StringTable3.GetString(461809006);
	internal static readonly string ClientLabel66 = StringTable3.GetString(461808776);
}
