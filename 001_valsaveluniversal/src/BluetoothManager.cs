/// <summary>
/// Discovery and connection of Bluetooth readers through the system's Bluetooth stack. The SDK's
/// sources hold no such code and readers are connected here only through a Bluetooth port handed
/// to the controller (ConnectBluetoothPort), so scanning, connecting to a discovered reader and
/// closing an LE link have nothing to act on. Disconnect reports the link as gone once the
/// controller has closed the session.
/// </summary>
internal sealed class BluetoothManager
{
    private DeviceController controller;

    internal BluetoothManager(DeviceController controller)
    {
        this.controller = controller;
    }

    internal void StartScan()
    {
    }

    internal void StartScan(string[] devices)
    {
    }

    internal void StartScan(string[] devices, int scanTime)
    {
    }

    internal void StopScan()
    {
    }

    internal void Connect(object device)
    {
    }

    internal void Disconnect()
    {
        this.controller.HandleBluetoothIdle();
    }

    internal void Close()
    {
    }
}
