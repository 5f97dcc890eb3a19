using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CA
{
    /// <summary>
    /// Digital-signature certificates of the taxpayer: choosing one from the user's certificate
    /// store, the tax code it was issued to, and whether it is valid on a date.
    /// </summary>
    public static class CA_NORLELIO
    {
        /// <summary>
        /// Lets the user pick one of the certificates with a private key in the current user's
        /// personal store; null when there is none or the user cancels.
        /// </summary>
        public static X509Certificate2 GetCertificate()
        {
            List<X509Certificate2> certs = new List<X509Certificate2>();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                foreach (X509Certificate2 cert in store.Certificates)
                    if (cert.HasPrivateKey)
                        certs.Add(cert);
            }
            finally
            {
                store.Close();
            }
            if (certs.Count == 0)
                return null;

            using (Form form = new Form())
            using (ListBox list = new ListBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                form.Text = "Chọn chứng thư số";
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(420, 220);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                list.SetBounds(8, 8, 404, 170);
                foreach (X509Certificate2 cert in certs)
                    list.Items.Add(cert.GetNameInfo(X509NameType.SimpleName, false) + " (" + cert.NotAfter.ToString("dd/MM/yyyy") + ")");
                list.SelectedIndex = 0;
                ok.SetBounds(246, 186, 80, 25);
                ok.Text = "Đồng ý";
                ok.DialogResult = DialogResult.OK;
                cancel.SetBounds(332, 186, 80, 25);
                cancel.Text = "Hủy";
                cancel.DialogResult = DialogResult.Cancel;
                form.Controls.AddRange(new Control[] { list, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                    return null;
                return certs[list.SelectedIndex];
            }
        }

        /// <summary>
        /// The tax code written in the certificate's subject as "MST:0101234567" (a 13-digit code
        /// may carry its dash); "" when the subject holds none.
        /// </summary>
        public static string GetMaSoThueOfCA(X509Certificate2 cert)
        {
            Match match = Regex.Match(cert.Subject, @"MST:\s*([0-9]{10}(-?[0-9]{3})?)");
            return match.Success ? match.Groups[1].Value.Replace("-", "") : "";
        }

        /// <summary>
        /// True when the date lies within the certificate's validity.
        /// </summary>
        public static bool CheckValidDate(X509Certificate2 cert, DateTime date)
        {
            return date >= cert.NotBefore && date <= cert.NotAfter;
        }
    }
}
