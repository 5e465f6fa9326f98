/// <summary>
/// Prompt kind of the reader callbacks. ValueN is number N.
/// </summary>
internal enum StatusValue
{
    Value0 = 0,
    Value1 = 1
}
