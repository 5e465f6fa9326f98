/// <summary>
/// Prompt kind of the legacy driver. ValueN is number N.
/// </summary>
internal enum RecordE
{
    Value0 = 0,
    Value1 = 1
}
