// Stand-in for the card reader vendor's USB HID library LORBETIX_USB_HID (not served by any
// registry): only the members the SDK calls. No USB device is reachable from here, so detection
// finds nothing and opening reports TARGET_DEVICE_NOT_FOUND.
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

        public bool Async_mode { get; set; }

        public static bool USB_HID_Detect(string vid, string pid)
        {
            return false;
        }

        public static bool USB_HID_Detect(string vid, string pid, string path)
        {
            return false;
        }

        public UsbConnectStatus USB_HID_Dev_Open(string vid, string pid)
        {
            return UsbConnectStatus.TARGET_DEVICE_NOT_FOUND;
        }

        public UsbConnectStatus USB_HID_Dev_Open(string vid, string pid, string path)
        {
            return UsbConnectStatus.TARGET_DEVICE_NOT_FOUND;
        }

        public void USB_HID_Dev_Close()
        {
        }

        public int Get_FeatureReportSize()
        {
            return 0;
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
            return false;
        }

        public bool USB_WriteFeatureReport(ref byte[] buffer)
        {
            return false;
        }
    }
}
