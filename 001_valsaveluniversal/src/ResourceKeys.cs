/// <summary>
/// Exposes 24 resource key strings as static readonly fields. Each is resolved once from
/// StringTable3.gfm with a fixed numeric id before the class is first used, so later reads do not
/// call the table again. Nothing here relates one key to another or checks them for duplicates.
/// Every member is static, so the public constructor produces instances that carry no state. Adding
/// a key means adding another field with its table id; changing an existing id changes the text
/// that every reader of that field receives.
/// </summary>
internal sealed class ResourceKeys {


    #region Constructor, Destructor
    public ResourceKeys() { }
    #endregion //Constructor, Destructor


    internal static readonly string ResourceKey01 = StringTable3.gfm(461808812);
    internal static readonly string ResourceKey02 = StringTable3.gfm(461808825);
    internal static readonly string ResourceKey03 = StringTable3.gfm(461808838);
    internal static readonly string ResourceKey04 = StringTable3.gfm(461808851);
    internal static readonly string ResourceKey05 = StringTable3.gfm(461808856);
    internal static readonly string ResourceKey06 = StringTable3.gfm(461808869);
    internal static readonly string ResourceKey07 = StringTable3.gfm(461808882);
    internal static readonly string ResourceKey08 = StringTable3.gfm(461808895);
    internal static readonly string ResourceKey09 = StringTable3.gfm(461808644);
    internal static readonly string ResourceKey10 = StringTable3.gfm(461808657);
    internal static readonly string ResourceKey11 = StringTable3.gfm(461808670);
    internal static readonly string ResourceKey12 = StringTable3.gfm(461808683);
    internal static readonly string ResourceKey13 = StringTable3.gfm(461808688);
    internal static readonly string ResourceKey14 = StringTable3.gfm(461808701);
    internal static readonly string ResourceKey15 = StringTable3.gfm(461808714);
    internal static readonly string ResourceKey16 = StringTable3.gfm(461808727);
    internal static readonly string ResourceKey17 = StringTable3.gfm(461808732);
    internal static readonly string ResourceKey18 = StringTable3.gfm(461808745);
    internal static readonly string ResourceKey19 = StringTable3.gfm(461808758);
    internal static readonly string ResourceKey20 = StringTable3.gfm(461809539);
    internal static readonly string ResourceKey21 = StringTable3.gfm(461809544);
    internal static readonly string ResourceKey22 = StringTable3.gfm(461809557);
    internal static readonly string ResourceKey23 = StringTable3.gfm(461809570);
    internal static readonly string ResourceKey24 = StringTable3.gfm(461809583);

}
