using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;


namespace WelreNex.Cert.ComServer
{
    /// <summary>
    /// Certificate logic behind DuelCertUi; works on the current user's personal store (My).
    /// </summary>
    internal static class CertUi
    {
        /// <summary>
        /// Returns the certificate chosen in the picker, or null when nothing is chosen.
        /// </summary>
        internal static X509Certificate2 SelectFromStore(string title, string message)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                var selected = X509Certificate2UI.SelectFromCollection(store.Certificates, title, message,
                    X509SelectionFlag.SingleSelection);
                return selected.Count > 0 ? selected[0] : null;
            }
        }

        internal static DuelCertUiDisplayCertificateResponse DisplayCertificate(string thumbprint)
        {
            var certificate = FindInStore(thumbprint);
            if (certificate == null) return new DuelCertUiDisplayCertificateResponse
            {
                IsOk = false, ErrorMessage = "Certifikát pro zobrazení nebyl nalezen."
            };

            X509Certificate2UI.DisplayCertificate(certificate);
            return new DuelCertUiDisplayCertificateResponse { IsOk = true };
        }

        internal static DuelCertUiValidationResponse IsValidCertificateByThumbprint(string thumbprint)
        {
            return Validate(FindInStore(thumbprint));
        }

        /// <summary>
        /// The file may hold the certificate DER-encoded or in Base64.
        /// </summary>
        internal static DuelCertUiValidationResponse IsValidCertificateByFileName(string fileName)
        {
            return Validate(File.Exists(fileName) ? new X509Certificate2(fileName) : null);
        }

        /// <summary>
        /// Nothing is written unless the downloaded data loads as a certificate; every failure is
        /// returned in ErrorMessage, so no exception reaches the COM caller.
        /// </summary>
        internal static DuelCertUiGetCsszCertificate GetCsszCertificate(string from, string to)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var data = client.DownloadData(from);
                    new X509Certificate2(data).Dispose();
                    File.WriteAllBytes(to, data);
                }

                return new DuelCertUiGetCsszCertificate { IsOk = true };
            }
            catch (Exception ex)
            {
                return new DuelCertUiGetCsszCertificate { IsOk = false, ErrorMessage = ex.Message };
            }
        }

        private static X509Certificate2 FindInStore(string thumbprint)
        {
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadOnly);
                var found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                return found.Count > 0 ? found[0] : null;
            }
        }

        /// <summary>
        /// A null certificate does not exist; otherwise it is valid when its chain builds under the
        /// default policy (trusted root, dates, revocation). X509Certificate2.Verify() is not used
        /// because Mono answers false there even where the chain builds.
        /// </summary>
        private static DuelCertUiValidationResponse Validate(X509Certificate2 certificate)
        {
            if (certificate == null) return new DuelCertUiValidationResponse();

            using (var chain = new X509Chain())
            {
                return new DuelCertUiValidationResponse { IsCertificateExists = true, IsValid = chain.Build(certificate) };
            }
        }
    }
}
