/*
 * Acts as the COM entry object for certificate work, and each method hands off to the static
 * CertUi helper. Every CertUi result is copied field by field into a COM-visible response object,
 * so callers never get CertUi's own types. SelectCertificate opens a store picker and wraps the
 * chosen certificate in DuelCertInfo. The class holds no state, so the methods can be called in
 * any order.
 */
using System;
using System.Runtime.InteropServices;


namespace WelreNex.Cert.ComServer
{
    /// <summary>
    /// Every method returns an interface type, so dispatch clients get IDispatch objects they can
    /// query by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("4ab1e210-c831-4803-8633-5055025998df")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDuelCertUi
    {
        [DispId(1)]
        IDuelCertInfo SelectCertificate();

        [DispId(2)]
        IDuelCertUiDisplayCertificateResponse DisplayCertificate(string thumbprint);

        [DispId(3)]
        IDuelCertUiValidationResponse IsCertificateValidByThumbprint(string thumbprint);

        [DispId(4)]
        IDuelCertUiValidationResponse IsCertificateValidByFileName(string fileName);

        [DispId(5)]
        IDuelGetCsszCertificateResponse GetCsszCertificate(string from, string to);
    }

    [ComVisible(true)]
    [Guid("32b7e41b-334b-4e16-a804-a5389cd7bc38")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DuelCert.CertUi")]
    public class DuelCertUi : IDuelCertUi
    {
        public IDuelCertInfo SelectCertificate()
        {
            // The first text is the dialog's title and the second its prompt; both are shown to
            // the user as written.
            var cert = CertUi.SelectFromStore("Vybrat certifikát", "Vyberte certifikát pro podepsání písemnosti");

            // DuelCertInfo accepts null, so an empty picker result reaches the caller as an object
            // with default values.
            return new DuelCertInfo(cert);
        }

        public IDuelCertUiDisplayCertificateResponse DisplayCertificate(string thumbprint)
        {
            // A null or empty thumbprint returns the fixed failure from CreateNok and never
            // reaches CertUi.
            if (string.IsNullOrEmpty(thumbprint)) return DuelCertUiDisplayCertificateResponse.CreateNok();

            var response = CertUi.DisplayCertificate(thumbprint);
            return new DuelCertUiDisplayCertificateResponse
            { IsOk = response.IsOk, ErrorMessage = response.ErrorMessage };
        }

        public IDuelCertUiValidationResponse IsCertificateValidByThumbprint(string thumbprint)
        {
            // Unlike DisplayCertificate, this passes the argument to CertUi unchecked, so a null
            // or empty value is handled there.
            var response = CertUi.IsValidCertificateByThumbprint(thumbprint);
            return new DuelCertUiValidationResponse
            { IsValid = response.IsValid, IsCertificateExists = response.IsCertificateExists };
        }

        public IDuelCertUiValidationResponse IsCertificateValidByFileName(string fileName)
        {
            var response = CertUi.IsValidCertificateByFileName(fileName);
            return new DuelCertUiValidationResponse
            { IsValid = response.IsValid, IsCertificateExists = response.IsCertificateExists };
        }

        /// <summary>
        /// Both range values go through unchanged, and only IsOk and ErrorMessage come back to the
        /// COM caller.
        /// </summary>
        public IDuelGetCsszCertificateResponse GetCsszCertificate(string from, string to)
        {
            var response = CertUi.GetCsszCertificate(from, to);

            return new DuelCertUiGetCsszCertificate
            {
                IsOk = response.IsOk,
                ErrorMessage = response.ErrorMessage
            };
        }
    }
}
