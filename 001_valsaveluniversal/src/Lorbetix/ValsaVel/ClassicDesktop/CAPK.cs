/*
 * Groups seven string fields for one CAPK entry, all starting as empty strings; CapkDetailRelay
 * hands such an object to onReturnCAPKDetail.
 */
namespace Lorbetix.ValsaVel.ClassicDesktop
{
    public class CAPK
    {
        public string location = System.String.Empty;
        public string rid = System.String.Empty;
        public string index = System.String.Empty;
        public string exponent = System.String.Empty;
        public string modulus = System.String.Empty;
        public string checksum = System.String.Empty;
        public string size = System.String.Empty;
    }
}
