/*
 * Looks up three tags in the node list with TlvReader.FindNodeSorted and passes each value through
 * HexCodec.EmptyIfNull. It then sends a raw request with no data at normal priority through the
 * terminal, and outside event mode reports the three values to the controller.
 */
using System;
using System.Collections.Generic;

internal sealed class RecordSubmitter : HandlerBase
{

	internal RecordSubmitter(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
	{

	}
	internal void SubmitRecordFields(List<TlvNode> dataTag, Boolean eventMode)
	{
		String serialTag = HexCodec.EmptyIfNull(TlvReader.FindNodeSorted(dataTag, TagTable.eoz).Value);
		String modelTag = HexCodec.EmptyIfNull(TlvReader.FindNodeSorted(dataTag, TagTable.epa).Value);
		String firmwareTag = HexCodec.EmptyIfNull(TlvReader.FindNodeSorted(dataTag, TagTable.epb).Value);

		statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461784943, PriorityLevels.Normal);

		// The request above goes out in both modes; only the controller notification depends on
		// eventMode.
		if (!eventMode)
		{
			resultSink.RaiseConnectionInfo(serialTag, modelTag, firmwareTag);
		}
	}
}
