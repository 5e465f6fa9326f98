namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// Body of the sale request.
    /// </summary>
    public class request
    {
        public double amount { get; set; }
        public string arqc { get; set; }
        public string codeL { get; set; }
        public string data { get; set; }
        public string encEmvTags { get; set; }
        public double geoLatitude { get; set; }
        public double geoLongitude { get; set; }
        public int payNum { get; set; }
        public bool interest { get; set; }
        public string serialNum { get; set; }
        public string track1 { get; set; }
        public string track2 { get; set; }
        public string ksn { get; set; }
        public bool hook { get; set; }
        public int idCommerce { get; set; }
        public string inputMode { get; set; }
        public string readerType { get; set; }
        public double tip { get; set; }
    }
}
