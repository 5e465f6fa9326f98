using System;

// Stand-in for the card reader vendor's Bluetooth serial library LORBETIX_BLUETOOTH (not served by
// any registry): only the members the SDK calls. No Bluetooth device is reachable from here, so
// nothing ever arrives at the registered receive callback.
namespace LORBETIX_BLUETOOTH
{
    public class BluetoothPort
    {
        private Action<byte[]> receive;
        private readonly string portName;

        // The reader's Bluetooth serial port, by its system name.
        public BluetoothPort(string portName)
        {
            this.portName = portName;
        }

        public void setFunc(Action<byte[]> onReceive)
        {
            receive = onReceive;
        }

        // Sends bytes to the paired reader; with no reader reachable they go nowhere.
        public void write(byte[] data)
        {
        }
    }
}
