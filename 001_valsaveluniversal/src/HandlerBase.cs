/// <summary>
/// Stores the controller, terminal and session passed at construction in protected fields for
/// subclasses to use.
/// </summary>
internal class HandlerBase
{
	protected DeviceController resultSink;
	protected TerminalController statusNotifier;
	protected DeviceSession commandContext;

	protected HandlerBase(DeviceController controller, TerminalController terminal, DeviceSession session)
	{
		resultSink = controller;
		statusNotifier = terminal;
		commandContext = session;
	}
}
