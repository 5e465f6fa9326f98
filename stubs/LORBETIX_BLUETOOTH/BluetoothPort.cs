using System;
using CardReader;

// Stand-in for the card reader vendor's Bluetooth serial library LORBETIX_BLUETOOTH (not served by
// any registry): only the members the SDK calls. The reader it reaches is the stand-in reader of
// stubs/CardReader, when the port's name is the reader's port in its settings (CARDREADER_JSON):
// bytes written go to the reader, and the reader's bytes come to the receive callback. On any
// other port no reader answers: writes go nowhere and nothing arrives at the callback.
namespace LORBETIX_BLUETOOTH
{
    public class BluetoothPort
    {
        private Action<byte[]> receive;
        private readonly string portName;
        private bool reachesReader;

        // The reader's Bluetooth serial port, by its system name.
        public BluetoothPort(string portName)
        {
            this.portName = portName;
        }

        public void setFunc(Action<byte[]> onReceive)
        {
            receive = onReceive;
            reachesReader = Reader.Instance.AnswersPort(portName);
            if (reachesReader)
            {
                Reader.Instance.Connect(false, data => receive(data));
            }
        }

        // Sends bytes to the paired reader.
        public void write(byte[] data)
        {
            if (reachesReader)
            {
                Reader.Instance.Receive(data);
            }
        }
    }
}
