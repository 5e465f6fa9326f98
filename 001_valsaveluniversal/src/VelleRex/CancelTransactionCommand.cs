/*
 * Under State.syncLock and once both State readiness checks pass, resets
 * TerminalController.retryCount and queues a packet with command Blob461784446 and no payload as
 * the new pendingRequest.
 */
namespace VelleRex
{
	internal sealed class CancelTransactionCommand : RequestHandlerBase
	{
		internal CancelTransactionCommand(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session)
		{
		}

		internal void Execute()
		{
			lock (State.syncLock)
			{
				if (!State.EnsureReady())
				{
					return;
				}
				if (!State.IsReadyForCommand())
				{
					return;
				}
				TerminalController.retryCount = 0;
				TerminalController.pendingRequest = new Packet(ConstantTable.Blob461784446, TerminalController.DefaultChannel, PriorityLevels.Normal, null);
				Queue.Enqueue(TerminalController.pendingRequest);
			}
		}
	}
}
