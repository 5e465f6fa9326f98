/// <summary>
/// The thread body of a log entry: its fields (time, kind, name, text) go to the controller's
/// handler for object maps, the one DeviceEventForwarder feeds TerminalController's debug entries
/// of the same shape.
/// </summary>
internal sealed partial class Logger2
{
    private sealed partial class LogContext
    {
        internal void Run()
        {
            POSController.hib(Fields);
        }
    }
}
