/// <summary>
/// Configuration item of the wisepad callbacks. CodeN is number N.
/// </summary>
internal enum ConfigItem
{
    Code3 = 3,
    Code4 = 4,
    Code7 = 7,
    Code9 = 9,
    Code10 = 10,
    Code11 = 11,
    Code12 = 12,
    Code13 = 13,
    Code14 = 14,
    Code16 = 16,
    Code18 = 18,
    Code19 = 19,
    Code20 = 20,
    Code21 = 21,
    Code24 = 24,
    Code31 = 31,
    Code33 = 33
}
