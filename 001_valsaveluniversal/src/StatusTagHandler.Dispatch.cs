/*
 * Reads the value of the node found under TagTable.Key461779581 and sends a raw request at normal
 * priority. Only when suppressResult is false does it pass ConfigBuilder.Build(value, 0) to
 * RaiseBluetoothRssi.
 */
using System.Collections.Generic;

internal sealed class StatusTagHandler : HandlerBase
{
	internal StatusTagHandler(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
	{
	}

	internal void Dispatch(List<TlvNode> nodes, bool suppressResult)
	{
		string value = TlvReader.FindNodeSorted(nodes, TagTable.Key461779581).Value;
		statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784079, PriorityLevels.Normal);
		if (!suppressResult)
		{
			resultSink.RaiseBluetoothRssi(ConfigBuilder.Build(value, 0));
		}
	}
}
