/*
 * Returns the outcome of DuelCertUi.GetCsszCertificate to COM callers as a flag and a message.
 * Only the getters are exposed. DuelCertUi sets both fields when it builds the object.
 */
using System.Runtime.InteropServices;


namespace WelreNex.Cert.ComServer
{
    [ComVisible(true)]
    [Guid("F0909C46-6E36-479C-BAD8-F53593DAA5D5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDuelGetCsszCertificateResponse
    {
        [DispId(1)]
        bool IsOk { get; }

        [DispId(2)]
        string ErrorMessage { get; }
    }

    [ComVisible(true)]
    [Guid("5d8e2b74-a3c1-4e96-b0f2-7c4d1a9e6b53")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DuelCert.GetCsszCertificateResponse")]
    public sealed class DuelCertUiGetCsszCertificate : IDuelGetCsszCertificateResponse
    {
        public DuelCertUiGetCsszCertificate()
        {
        }

        public bool IsOk { get; set; }

        public string ErrorMessage { get; set; }
    }
}
