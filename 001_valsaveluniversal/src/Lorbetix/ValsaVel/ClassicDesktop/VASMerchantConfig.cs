/*
 * Holds one merchant's VAS settings: a protocol mode defaulting to FULL, plus filter, merchant ID
 * and URL strings that start empty.
 */
namespace Lorbetix.ValsaVel.ClassicDesktop
{
    public class VASMerchantConfig
    {
        public VASProtocolMode protocolMode = VASProtocolMode.FULL;
        public string filter = System.String.Empty;
        public string merchantID = System.String.Empty;
        public string url = System.String.Empty;
    }
}
