/// <summary>
/// Queues a resume request under State.syncLock, and only when State.EnsureReady succeeds. It
/// enables cashback on TerminalController, resets retryCount to 0, stores a fixed-blob Packet with
/// no payload as pendingRequest and enqueues it. The lock keeps these shared writes together.
/// </summary>
internal sealed class ResumeCommand : RequestHandlerBase {

    #region Constructor, Destructor

    internal ResumeCommand(DeviceController o, TerminalController e, DeviceSession af) : base (o, e, af) {
    }

    #endregion //Constructor, Destructor


    #region Internal
    internal void SendResumeRequest() {
        lock (State.syncLock) {
            if (!State.EnsureReady()) {
                return;
            }

            TerminalController.IsCashbackEnabled = true;

            TerminalController.retryCount = 0;
            TerminalController.pendingRequest = new Packet(ConstantTable.Blob461786976, TerminalController.DefaultChannel, PriorityLevels.Normal, null);

            Queue.Enqueue(TerminalController.pendingRequest);
        }
    }
    #endregion //Internal

}
