namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// device_info.json: what the reader told of itself.
    /// </summary>
    public class DeviceInfo
    {
        public string vendorID { get; set; }
        public string uid { get; set; }
        public string trackKsn { get; set; }
        public string terminalSettingVersion { get; set; }
        public string serialNumber { get; set; }
        public string sdkVersion { get; set; }
        public string productID { get; set; }
        public string productId { get; set; }
        public string pinKsn { get; set; }
        public string macKsn { get; set; }
        public string isUsbConnected { get; set; }
        public string isSupportedTrack3 { get; set; }
        public string isSupportedTrack2 { get; set; }
        public string isSupportedTrack1 { get; set; }
        public string isSupportedNfc { get; set; }
        public string isCharging { get; set; }
        public string hardwareVersion { get; set; }
        public string formatID { get; set; }
        public string firmwareVersion { get; set; }
        public string firmwareID { get; set; }
        public string emvKsn { get; set; }
        public string deviceSettingVersion { get; set; }
        public string caKeyVersion { get; set; }
        public string bootloaderVersion { get; set; }
        public string bootloaderID { get; set; }
        public string bID { get; set; }
        public string batteryPercentage { get; set; }
        public string batteryLevel { get; set; }
    }
}
