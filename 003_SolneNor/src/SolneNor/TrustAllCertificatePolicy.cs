using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace SolneNor
{
    /// <summary>
    /// Implements a policy that allows the use of a certificate
    /// only when its validation reported no problem.
    /// </summary>
    class TrustAllCertificatePolicy : ICertificatePolicy
    {
        /// <summary>
        /// Ctr
        /// </summary>
        public TrustAllCertificatePolicy()
        { }

        /// <summary>
        /// Certificate check function implementation
        /// </summary>
        /// <returns>true if it's OK!</returns>
        public bool CheckValidationResult(ServicePoint sp,
          X509Certificate cert, WebRequest req, int problem)
        {
            // Zero means the certificate validation reported no problem; any nonzero problem code
            // rejects the certificate, despite the class name.
            return problem == 0;
        }
    }
}
