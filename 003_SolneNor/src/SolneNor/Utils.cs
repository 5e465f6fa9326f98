using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace SolneNor
{
    public static class Utils
    {
        /// <summary>
        /// The directory of this DLL, where the settings files live.
        /// </summary>
        public static string GetAssemblyDirectory()
        {
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Finds a certificate by subject name in the current user's personal store; null when
        /// there is none.
        /// </summary>
        public static X509Certificate2 GetCertificate(string cn)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindBySubjectName, cn, false);
                return found.Count > 0 ? found[0] : null;
            }
            finally
            {
                store.Close();
            }
        }
    }
}
