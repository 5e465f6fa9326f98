/// <summary>
/// Persistent configuration request. The encryption-algorithm reply raises 1 to 4 by number;
/// rz is the remaining value 0.
/// </summary>
internal enum OrderSource
{
    Order0 = 0,
    Order1 = 1,
    Order2 = 2,
    Order3 = 3,
    Order4 = 4,
    rz = Order0
}
