/// <summary>
/// Persistent configuration request of the reader callbacks. OrderN is number N.
/// </summary>
internal enum OrderValue
{
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
    Order3 = 3,
    Order4 = 4
}
