/// <summary>
/// Transaction result of the legacy driver. CodeN is number N.
/// </summary>
internal enum ErrorCodeB
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code7 = 7,
    Code13 = 13,
    Code14 = 14,
    Code15 = 15,
    Code16 = 16,
    Code17 = 17
}
