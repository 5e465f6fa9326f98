// Stand-in for the card reader vendor's USB HID library LORBETIX_USB_HID (not served by any
// registry): only the members the SDK calls. The reader it reaches is the stand-in reader of
// stubs/CardReader, found when its settings (CARDREADER_JSON) attach it over USB and the ids asked
// for are its vendor and product id; otherwise detection finds nothing and opening reports
// TARGET_DEVICE_NOT_FOUND. An open reader moves 134-byte feature reports: a report written is
// [3][link frame]; a report read is [3][1][link frame] when the reader has a frame to give, and
// [3][0] when it has none.
using System;
using System.Collections.Generic;
using CardReader;

namespace LORBETIX_USB_HID
{
    public class usb_hid
    {
        public enum UsbConnectStatus
        {
            TARGET_DEVICE_OPENED,
            TARGET_DEVICE_NOT_FOUND,
            TARGET_DEVICE_NOT_OPENED,
            HID_CAP_DATA_ACQUIRE_FAIL,
            HID_PREPARSED_DATA_ACQUIRE_FAIL
        }

        private const int ReportSize = 134;

        // The reader's frames not read yet, and the link they come on while the reader is open.
        private readonly Queue<byte[]> frames = new Queue<byte[]>();
        private Action<byte[]> link;

        public bool Async_mode { get; set; }

        public static bool USB_HID_Detect(string vid, string pid)
        {
            return Reader.Instance.AnswersUsb(vid, pid);
        }

        public static bool USB_HID_Detect(string vid, string pid, string path)
        {
            return USB_HID_Detect(vid, pid);
        }

        public UsbConnectStatus USB_HID_Dev_Open(string vid, string pid)
        {
            if (!USB_HID_Detect(vid, pid))
            {
                return UsbConnectStatus.TARGET_DEVICE_NOT_FOUND;
            }
            lock (frames)
            {
                frames.Clear();
                link = frame =>
                {
                    lock (frames)
                    {
                        frames.Enqueue(frame);
                    }
                };
                Reader.Instance.Connect(true, link);
            }
            return UsbConnectStatus.TARGET_DEVICE_OPENED;
        }

        public UsbConnectStatus USB_HID_Dev_Open(string vid, string pid, string path)
        {
            return USB_HID_Dev_Open(vid, pid);
        }

        public void USB_HID_Dev_Close()
        {
            lock (frames)
            {
                if (link != null)
                {
                    Reader.Instance.Disconnect(link);
                    link = null;
                }
            }
        }

        public int Get_FeatureReportSize()
        {
            return link == null ? 0 : ReportSize;
        }

        public int Get_OutputReportSize()
        {
            return 0;
        }

        public bool USB_ReadData(ref byte[] buffer, bool blocking, int timeoutMs)
        {
            return false;
        }

        public bool USB_WriteData(ref byte[] buffer)
        {
            return false;
        }

        public bool USB_ReadFeatureReport(ref byte[] buffer)
        {
            lock (frames)
            {
                if (link == null)
                {
                    return false;
                }
                buffer[1] = 0;
                if (frames.Count > 0)
                {
                    byte[] frame = frames.Dequeue();
                    buffer[1] = 1;
                    Array.Copy(frame, 0, buffer, 2, Math.Min(frame.Length, buffer.Length - 2));
                }
                return true;
            }
        }

        public bool USB_WriteFeatureReport(ref byte[] buffer)
        {
            if (link == null || buffer.Length < 6 || buffer[0] != 3)
            {
                return false;
            }
            // The frame is its header, length, payload and checksum; the rest of a report is padding.
            byte[] frame = new byte[Math.Min(((buffer[3] << 8) | buffer[4]) + 5, buffer.Length - 1)];
            Array.Copy(buffer, 1, frame, 0, frame.Length);
            Reader.Instance.Receive(frame);
            return true;
        }
    }
}
