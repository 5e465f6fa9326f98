/// <summary>
/// Record kind of the reader callbacks. ValueN is number N.
/// </summary>
internal enum StatusKindB
{
    Value0 = 0,
    Value1 = 1
}
