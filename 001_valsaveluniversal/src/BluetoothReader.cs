/*
 * Forwards bytes arriving from a BluetoothPort to the DeviceSession. The port constructor
 * registers OnDataReceived as the port's callback, while the MemoryStream constructor keeps no
 * stream or port. Execute does nothing, and GetResultCode reports 0.
 */
using System;
using System.IO.Ports;
using System.IO;
using LORBETIX_BLUETOOTH;

internal sealed class BluetoothReader : CommandBase
{
    private DeviceSession session;
    private DeviceController controller;
    private BluetoothPort port;

    internal BluetoothReader(DeviceController controller, DeviceSession session, MemoryStream stream)
    {
        this.controller = controller;
        this.session = session;
    }

    internal BluetoothReader(DeviceController controller, DeviceSession session, BluetoothPort port)
    {
        this.controller = controller;
        this.session = session;
        this.port = port;
        this.port.setFunc(OnDataReceived);
    }

    internal void OnDataReceived(String text)
    {
    }

    internal void OnDataReceived(byte[] data)
    {
        // Zero-length chunks are dropped, so the session only receives non-empty data.
        if (data.Length != 0)
        {
            this.session.OnDataReceived(data);
        }
    }

    internal override void Execute()
    {
    }

    internal override int GetResultCode()
    {
        return 0;
    }
}
