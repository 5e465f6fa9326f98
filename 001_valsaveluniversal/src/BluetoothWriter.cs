using System.IO;
using LORBETIX_BLUETOOTH;

/// <summary>
/// The sending side of a Bluetooth session: each link frame goes as it is to the Bluetooth port,
/// or to the stream the application reads and sends itself.
/// </summary>
internal sealed class BluetoothWriter : ResponseHandlerBase
{
    private DeviceController controller;
    private DeviceSession session;
    private MemoryStream stream;
    private BluetoothPort port;

    internal BluetoothWriter(DeviceController controller, DeviceSession session, MemoryStream stream)
    {
        this.controller = controller;
        this.session = session;
        this.stream = stream;
    }

    internal BluetoothWriter(DeviceController controller, DeviceSession session, BluetoothPort port)
    {
        this.controller = controller;
        this.session = session;
        this.port = port;
    }

    /// <summary>
    /// Writes to the stream hold its lock, so the application can take the bytes out under the
    /// same lock without losing any.
    /// </summary>
    internal override void HandleResponse(byte[] response)
    {
        if (this.port != null)
        {
            this.port.write(response);
            return;
        }
        lock (this.stream)
        {
            this.stream.Write(response, 0, response.Length);
        }
    }

    internal override void Complete()
    {
    }

    internal override int GetResponseLength()
    {
        return 0;
    }
}
