/// <summary>
/// Record status of the legacy driver. ValueN is number N.
/// </summary>
internal enum RecordWithCount
{
    Value0 = 0,
    Value2 = 2
}
