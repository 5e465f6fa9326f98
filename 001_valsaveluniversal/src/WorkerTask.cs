/// <summary>
/// Runs a SessionController for the device. The constructor creates it with this task passed in and
/// connects it with the given URL, data, port and context. Execute starts OpenAsync; GetResultCode
/// releases the session and waits for it to stop being ready. Transmit, Complete and Finish pass
/// data and status on to the DeviceSession and DeviceController.
/// </summary>
internal sealed class WorkerTask : CommandBase {
    private DeviceSession session;
    private DeviceController controller;
    private SessionController sessionController;

    internal WorkerTask(DeviceController controller, DeviceSession session, string strUrl, string strData, string strPort, ContextState context)
        : base() {
        this.controller = controller;
        this.session = session;
        this.sessionController = new SessionController(this);
        this.sessionController.Connect(strUrl, strData, strPort, context);
    }

    internal override void Execute() {
        try {
            this.sessionController.OpenAsync();
        }
        catch (System.Exception) {
        }
    }

    internal override int GetResultCode() {
        try {
            this.sessionController.Release();
            // Polls every 50 ms with no timeout. An exception ends the wait, and 0 is returned
            // either way.
            while (this.sessionController.IsReady()) {
                System.Threading.Thread.Sleep(50);
            }
        }
        catch (System.Exception) {
        }
        return 0;
    }

    internal void Complete() {
        this.controller.SetAudioStatus(this.sessionController);
    }

    internal void Transmit(byte[] data) {
        this.session.OnDataReceived(data);
    }

    internal void Finish() {
        this.controller.RunAudioStopLoop();
    }

}
