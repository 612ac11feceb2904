/*
 * Exercises DuelCertUi through its IDuelCertUi interface against a throwaway Mono certificate
 * store that the static constructor builds before any test runs. Calls that open a dialog are
 * answered by a WinForms timer from Answer, which ticks inside the modal loop and clicks or closes
 * the first open form, so no person is needed. Validation tests compare the exists and valid flags
 * for a stored certificate, loose files and a missing file. The download test uses Serve, a
 * one-shot local HTTP listener, to check that only data that loads as a certificate is saved.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;


namespace WelreNex.Cert.ComServer.Tests
{
    /// <summary>
    /// Runs against a fresh Mono user store: the test CA trusted, its CRL in the CA store and
    /// valid.cer (issued by that CA) in My. untrusted.cer is self-signed and in no store.
    /// </summary>
    public class DuelCertUiTests
    {
        /// <summary>
        /// Must be the thumbprint of valid.cer, which the constructor adds to My; the selection
        /// test compares the picked certificate against it.
        /// </summary>
        private const string ValidThumbprint = "2E3DFCE70649E652549845B3415748789878C7D1";
        /// <summary>
        /// Matches nothing in the store, so lookups by it find no certificate.
        /// </summary>
        private const string UnknownThumbprint = "0123456789ABCDEF0123456789ABCDEF01234567";

        private readonly IDuelCertUi certUi = new DuelCertUi();

        static DuelCertUiTests()
        {
            // A new random directory per run keeps the stores empty apart from what is added
            // below.
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Set before the first store is opened, so the stores filled here and those DuelCertUi
            // opens later resolve under the temporary home.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            AddToStore(StoreName.Root, "ca.cer");
            AddToStore(StoreName.My, "valid.cer");
            // The CRL is copied as a plain file into the CA store directory, so the chain build
            // for valid.cer can find its issuer's revocation list.
            var crls = Directory.CreateDirectory(Path.Combine(home, ".mono", "certs", "CA")).FullName;
            File.Copy(Data("ca.crl"), Path.Combine(crls, "ca.crl"));
        }

        [Fact]
        public void SelectCertificate_ReturnsTheChosenCertificate()
        {
            IDuelCertInfo info;
            // The timer must start before the call because SelectCertificate blocks in the picker
            // until answered; OK takes the preselected first certificate, the only one in My.
            using (Answer(form => form.AcceptButton.PerformClick())) info = certUi.SelectCertificate();

            Assert.Equal(ValidThumbprint, info.Thumbprint);
            Assert.Equal("CN=Jan Novak", info.Subject);
            Assert.Equal("Jan Novak", info.Name);
        }

        [Fact]
        public void SelectCertificate_Cancel_GivesEmptyInfo()
        {
            IDuelCertInfo info;
            // Cancel leaves the picker's collection empty, and the test expects an info whose
            // Thumbprint is null.
            using (Answer(form => form.CancelButton.PerformClick())) info = certUi.SelectCertificate();

            Assert.Null(info.Thumbprint);
        }

        [Fact]
        public void DisplayCertificate_ShowsAKnownCertificateAndRefusesAnUnknownOne()
        {
            IDuelCertUiDisplayCertificateResponse response;
            var shown = false;
            // shown proves the window actually opened; closing it lets DisplayCertificate return.
            using (Answer(form => { shown = true; form.Close(); })) response = certUi.DisplayCertificate(ValidThumbprint);
            Assert.True(shown);
            Assert.True(response.IsOk);

            // No answer is set up here, since an unknown thumbprint returns before any window
            // opens.
            response = certUi.DisplayCertificate(UnknownThumbprint);
            Assert.False(response.IsOk);
            Assert.Equal("Certifikát pro zobrazení nebyl nalezen.", response.ErrorMessage);
        }

        [Fact]
        public void Validation_ByThumbprintAndByFile()
        {
            AssertValidation(true, true, certUi.IsCertificateValidByThumbprint(ValidThumbprint));
            AssertValidation(true, true, certUi.IsCertificateValidByFileName(Data("valid.cer")));
            // untrusted.cer loads from its file but, being self-signed and absent from Root, fails
            // the chain build.
            AssertValidation(true, false, certUi.IsCertificateValidByFileName(Data("untrusted.cer")));
            AssertValidation(false, false, certUi.IsCertificateValidByThumbprint(UnknownThumbprint));
            // A missing file ends like an unknown thumbprint: both flags false.
            AssertValidation(false, false, certUi.IsCertificateValidByFileName(Data("missing.cer")));
        }

        [Fact]
        public void GetCsszCertificate_SavesOnlyACertificate()
        {
            var to = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // The HTML text fails to load as a certificate, so the target file must still not
            // exist.
            var response = certUi.GetCsszCertificate(Serve(Encoding.ASCII.GetBytes("<html>")), to);
            Assert.False(response.IsOk);
            Assert.NotEmpty(response.ErrorMessage);
            Assert.False(File.Exists(to));

            response = certUi.GetCsszCertificate(Serve(File.ReadAllBytes(Data("ca.cer"))), to);
            Assert.True(response.IsOk);
            Assert.Equal(new X509Certificate2(Data("ca.cer")), new X509Certificate2(to));
        }

        private static void AssertValidation(bool exists, bool valid, IDuelCertUiValidationResponse response)
        {
            Assert.Equal(exists, response.IsCertificateExists);
            Assert.Equal(valid, response.IsValid);
        }

        private static string Data(string name) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        private static void AddToStore(StoreName storeName, string name)
        {
            using (var store = new X509Store(storeName, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(new X509Certificate2(Data(name)));
            }
        }

        /// <summary>
        /// The timer ticks inside the modal dialog's loop and answers the first open form.
        /// </summary>
        private static IDisposable Answer(Action<Form> answer)
        {
            // Polls every 100 ms because the form appears only after the caller enters ShowDialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                if (Application.OpenForms.Count == 0) return;
                // Stopped before answering so the same dialog is not answered twice.
                timer.Stop();
                answer(Application.OpenForms[0]);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Serves the body once on 127.0.0.1 and returns its address.
        /// </summary>
        private static string Serve(byte[] body)
        {
            // Port 0 lets the system pick a free port, which is read and then released so
            // HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();

            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            // Answers exactly one request and then stops the listener, so each address from Serve
            // serves a single download.
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                listener.Stop();
            });
            return address + "cssz.cer";
        }
    }
}
