/// <summary>
/// Amount value kept by SessionState; the code only casts numbers to it, so it names no member.
/// </summary>
internal enum MoneyAmount
{
}
