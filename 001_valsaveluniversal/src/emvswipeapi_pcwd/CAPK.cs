/*
 * Holds one CAPK record as seven public string fields, each starting empty rather than null.
 */
namespace emvswipeapi_pcwd
{
    public class CAPK
    {
        public string location = string.Empty;
        public string rid = string.Empty;
        public string index = string.Empty;
        public string exponent = string.Empty;
        public string modulus = string.Empty;
        public string checksum = string.Empty;
        public string size = string.Empty;
    }
}
