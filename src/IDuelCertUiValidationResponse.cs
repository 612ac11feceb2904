/*
 * Carries a certificate check as two flags copied unchanged from CertUi. COM callers read them
 * through the getter-only interface. The class setters serve only the server code that builds it.
 */
using System.Runtime.InteropServices;


namespace WelreNex.Cert.ComServer
{
    [ComVisible(true)]
    [Guid("7E219A7B-F794-4B5B-88D3-64F009605C60")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDuelCertUiValidationResponse
    {
        [DispId(1)]
        bool IsValid { get; }

        [DispId(2)]
        bool IsCertificateExists { get; }
    }

    [ComVisible(true)]
    [Guid("c1f5a0d2-6b3e-4f7a-9d18-2e4b7c9a0f31")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DuelCert.CertUiValidationResponse")]
    public sealed class DuelCertUiValidationResponse : IDuelCertUiValidationResponse
    {
        public DuelCertUiValidationResponse()
        {
        }

        public bool IsValid { get; set; }

        /// <summary>
        /// This flag is separate from IsValid, so a caller can tell an absent certificate from one
        /// that exists but fails validation.
        /// </summary>
        public bool IsCertificateExists { get; set; }
    }
}
