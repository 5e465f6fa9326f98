/// <summary>
/// The thread body of command 48: the switch state the reader sent (on when its byte is 0) goes
/// to the session's switch task, the one bool task no other code starts.
/// </summary>
internal sealed partial class CommandHandler
{
    private sealed partial class ThreadStarter
    {
        internal void Run()
        {
            Owner.session.StartSwitchTask(Enabled);
        }
    }
}
