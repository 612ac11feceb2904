/*
 * Gives COM callers a copy of the main fields of an X509Certificate2, reached through IDispatch.
 * IDuelCertInfo declares the dispatch IDs, and DuelCertInfo fills them from plain auto-properties.
 * The certificate constructor copies every field once and keeps no reference to the certificate. A
 * null certificate, or the parameterless constructor, leaves each property at its default. Name
 * and IssuerName are worked out with GetNameInfo rather than copied.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;


namespace WelreNex.Cert.ComServer
{
    /// <summary>
    /// A dispatch ID is the number a late-bound caller invokes, so renumbering a member changes
    /// what an existing ID reaches.
    /// </summary>
    [ComVisible(true)]
    [Guid("15c728e3-2c8b-4191-8f38-35599f946ff3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDuelCertInfo
    {
        [DispId(1)]
        bool Archived { get; set; }

        [DispId(2)]
        string FriendlyName { get; set; }

        [DispId(3)]
        bool HasPrivateKey { get; set; }

        [DispId(4)]
        string Issuer { get; set; }

        [DispId(5)]
        DateTime NotAfter { get; set; }

        [DispId(6)]
        DateTime NotBefore { get; set; }

        [DispId(7)]
        byte[] RawData { get; set; }

        [DispId(8)]
        string SerialNumber { get; set; }

        [DispId(9)]
        string Subject { get; set; }

        [DispId(10)]
        string Thumbprint { get; set; }

        [DispId(11)]
        int Version { get; set; }

        [DispId(12)]
        string Name { get; set; }

        [DispId(13)]
        string IssuerName { get; set; }
    }

    /// <summary>
    /// ClassInterfaceType.None stops an automatic class interface, so COM sees only IDuelCertInfo;
    /// the ProgId lets scripts create the object by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("377ff098-0fce-42d1-9c1d-68483b2170e8")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("DuelCert.CertInfo")]
    public class DuelCertInfo : IDuelCertInfo
    {
        /// <summary>
        /// COM creation needs a public parameterless constructor; it yields an object whose
        /// properties all hold defaults.
        /// </summary>
        public DuelCertInfo()
        {
        }

        public DuelCertInfo(X509Certificate2 certificate)
        {
            // A null certificate gives false flags, null strings and byte array, DateTime.MinValue
            // dates and Version 0, not an exception.
            if (certificate == null) return;

            Archived = certificate.Archived;
            FriendlyName = certificate.FriendlyName;
            HasPrivateKey = certificate.HasPrivateKey;
            Issuer = certificate.Issuer;
            NotAfter = certificate.NotAfter;
            NotBefore = certificate.NotBefore;
            // RawData is the certificate's encoded bytes, which let a caller rebuild the full
            // certificate.
            RawData = certificate.RawData;
            SerialNumber = certificate.SerialNumber;
            Subject = certificate.Subject;
            // The thumbprint string is the form DuelCertUi.DisplayCertificate and
            // IsCertificateValidByThumbprint accept.
            Thumbprint = certificate.Thumbprint;
            Version = certificate.Version;
            // With SimpleName, false reads the subject and true the issuer, so for a subject of
            // "CN=Test User, O=Example" Name is "Test User".
            Name = certificate.GetNameInfo(X509NameType.SimpleName, false);
            IssuerName = certificate.GetNameInfo(X509NameType.SimpleName, true);
        }

        public bool Archived { get; set; }

        public string FriendlyName { get; set; }

        public bool HasPrivateKey { get; set; }

        public string Issuer { get; set; }

        public DateTime NotAfter { get; set; }

        public DateTime NotBefore { get; set; }

        public byte[] RawData { get; set; }

        public string SerialNumber { get; set; }

        public string Subject { get; set; }

        public string Thumbprint { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string IssuerName { get; set; }
    }
}
