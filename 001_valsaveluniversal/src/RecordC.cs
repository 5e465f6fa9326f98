/// <summary>
/// Record kind of the legacy driver. ValueN is number N.
/// </summary>
internal enum RecordC
{
    Value0 = 0,
    Value1 = 1
}
