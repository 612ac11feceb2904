// Stand-in for Windows' certificate dialogs (X509Certificate2UI and X509SelectionFlag from
// System.Security.dll), which throw NotImplementedException under Mono. Plain WinForms dialogs with
// only the members that CertUi calls; DuelCert.csproj compiles this file in only off Windows.
using System.Windows.Forms;


namespace System.Security.Cryptography.X509Certificates
{
    internal enum X509SelectionFlag
    {
        SingleSelection
    }

    internal static class X509Certificate2UI
    {
        /// <summary>
        /// Modal picker over the collection with the first certificate preselected; returns the chosen
        /// certificate, or an empty collection on Cancel.
        /// </summary>
        internal static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates,
            string title, string message, X509SelectionFlag selectionFlag)
        {
            var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Subject" };
            foreach (var certificate in certificates) list.Items.Add(certificate);
            if (list.Items.Count > 0) list.SelectedIndex = 0;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Storno", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            var chosen = new X509Certificate2Collection();
            using (var form = new Form { Text = title, AcceptButton = ok, CancelButton = cancel })
            {
                form.Controls.AddRange(new Control[] { list, new Label { Text = message, Dock = DockStyle.Top }, ok, cancel });
                if (form.ShowDialog() == DialogResult.OK && list.SelectedItem != null)
                    chosen.Add((X509Certificate2)list.SelectedItem);
            }

            return chosen;
        }

        /// <summary>
        /// Shows the certificate's details in a modal window.
        /// </summary>
        internal static void DisplayCertificate(X509Certificate2 certificate)
        {
            using (var form = new Form { Text = certificate.Subject })
            {
                form.Controls.Add(new TextBox
                {
                    Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                    Text = certificate.ToString(true)
                });
                form.ShowDialog();
            }
        }
    }
}
