/// <summary>
/// Tag set of a wisepad transaction; each maps to a template in ApduTemplates.
/// </summary>
internal enum TagCode
{
    DEFAULT
}
