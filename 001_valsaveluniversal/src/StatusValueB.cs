/// <summary>
/// Record status of the reader callbacks. ValueN is number N.
/// </summary>
internal enum StatusValueB
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2
}
