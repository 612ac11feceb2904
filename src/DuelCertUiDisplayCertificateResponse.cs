/*
 * Carries the outcome of DuelCertUi.DisplayCertificate as a success flag and a message. The
 * interface exposes only getters. The setters on the sealed class let server code fill the object,
 * and COM sees only the interface.
 */
using System.Runtime.InteropServices;


namespace WelreNex.Cert.ComServer
{
    [ComVisible(true)]
    [Guid("85ecb327-5996-45f3-8169-dfdb9c9a5d97")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDuelCertUiDisplayCertificateResponse
    {
        [DispId(1)]
        bool IsOk { get; }

        [DispId(2)]
        string ErrorMessage { get; }
    }

    [ComVisible(true)]
    [Guid("e2debadc-270a-41fa-8296-b054446dbd12")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DuelCert.CertUiShowCertificateResponse")]
    public sealed class DuelCertUiDisplayCertificateResponse : IDuelCertUiDisplayCertificateResponse
    {
        public DuelCertUiDisplayCertificateResponse()
        {
        }

        /// <summary>
        /// Being internal, this factory can't be reached from COM; it holds the message for a
        /// missing certificate to display.
        /// </summary>
        internal static DuelCertUiDisplayCertificateResponse CreateNok() => new DuelCertUiDisplayCertificateResponse
        {
            IsOk = false, ErrorMessage = "Nebyl zadán certifikát pro zobrazení."
        };

        public bool IsOk { get; set; }

        /// <summary>
        /// Filled from CertUi's message when the display call fails.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
