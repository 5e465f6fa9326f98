using System.IO.Ports;

/// <summary>
/// The connect thread ConnectAsync starts: opens the named port and starts the link in the framed
/// (0x55) mode with the connection still pending, as HandleFrame and OnTimeout expect until the
/// reader's handshake or the last resend. A port that does not open closes the link and reports
/// FAIL_TO_START_BTV2, as the failed handshake does.
/// </summary>
internal sealed partial class SerialProtocolClient
{
    private sealed partial class SendContext
    {
        internal void Run()
        {
            owner.isConnecting = true;
            try
            {
                owner.port = new SerialPort(message);
                owner.port.Open();
            }
            catch
            {
                owner.Close();
                owner.session.SetLinkMode(ConnectionState.Disconnected);
                owner.session.StartErrorCodeTask(ErrorCode.FAIL_TO_START_BTV2, string.Empty);
                return;
            }
            owner.isEncrypted = true;
            owner.isConnected = true;
            owner.InitializePort();
        }
    }
}
