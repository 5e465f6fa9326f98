/// <summary>
/// Confirms an operation unconditionally
/// </summary>
internal sealed class ConfirmationCheck
{
    public ConfirmationCheck()
    {
    }

    /// <summary>
    /// Always true; no condition is checked.
    /// </summary>
    internal bool Confirm()
    {
        return true;
    }
}
