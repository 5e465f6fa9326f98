/// <summary>
/// The receiving side of a device session's transport: Execute starts it when the session opens,
/// GetResultCode stops it when the session closes.
/// </summary>
internal abstract class CommandBase
{
    internal abstract void Execute();

    internal abstract int GetResultCode();
}
