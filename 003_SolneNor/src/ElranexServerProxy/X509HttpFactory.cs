/*
 * Builds the HTTP message handler for Flurl clients so that each request sent through it presents
 * the X.509 client certificate passed to the constructor, via WebRequestHandler's
 * ClientCertificates collection.
 */
using System.Security.Cryptography.X509Certificates;
using Flurl.Http.Configuration;
using System.Net.Http;

namespace ElranexServerProxy
{
    public class X509HttpFactory : DefaultHttpClientFactory
    {
        private readonly X509Certificate2 _cert;

        public X509HttpFactory(X509Certificate2 cert)
        {
            _cert = cert;
        }

        public override HttpMessageHandler CreateMessageHandler()
        {
            return new WebRequestHandler
            {
                ClientCertificates =
                {
                    _cert
                }
            };
        }
    }
}
