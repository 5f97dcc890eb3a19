/*
 * Signs part of a declaration the way the program signs a chosen file and checks the result with
 * the framework's SignedXml. MakeCertificate runs the openssl command line to make a self-signed
 * certificate whose subject carries the tax code and loads it with its private key; Verify
 * reparses the document and checks the signature against that certificate, so any change to the
 * signed part fails it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Xunit;

namespace HTKK.Tests
{
    [Collection("HTKK")]
    public class SignXmlTests
    {
        /// <summary>
        /// A certificate issued to the tax code, made with openssl for the test.
        /// </summary>
        private static X509Certificate2 MakeCertificate(string mst, int validDays)
        {
            // Each certificate gets its own temporary folder, since openssl writes fixed file
            // names.
            string folder = Path.Combine(Path.GetTempPath(), "htkk-ca-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The subject's UID is "MST:" followed by the code, which GetMaSoThueOfCA reads back;
            // -days sets how long it is valid.
            Run(folder, "req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days " + validDays + " -subj \"/CN=Cong ty A/UID=MST:" + mst + "\"");
            Run(folder, "pkcs12 -export -inkey k.pem -in c.pem -out c.pfx -passout pass:t -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            // The PKCS#12 file's password is "t", and the key is loaded as exportable.
            return new X509Certificate2(File.ReadAllBytes(Path.Combine(folder, "c.pfx")), "t", X509KeyStorageFlags.Exportable);
        }

        private static void Run(string folder, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("openssl", args) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true };
            using (Process p = Process.Start(psi))
            {
                // Standard error is read to the end before waiting, so a full error pipe can't
                // stall openssl and, with it, the wait.
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void TheDeclarationIsSignedWithTheTaxpayersCertificate()
        {
            X509Certificate2 cert = MakeCertificate("0101234567", 30);
            Assert.Equal("0101234567", CA.CA_NORLELIO.GetMaSoThueOfCA(cert));
            Assert.True(CA.CA_NORLELIO.CheckValidDate(cert, DateTime.Now));
            // Valid for 30 days: now passes, 60 days on fails.
            Assert.False(CA.CA_NORLELIO.CheckValidDate(cert, DateTime.Now.AddDays(60)));

            // As the program signs a chosen file: the declaration part gets an id, is signed on
            // its own, and the signature element is added to the file's root, which declares xsi.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml("<HSoThueDTu xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><HSoKhaiThue><CTieuTKhaiChinh><ct40>1500000</ct40></CTieuTKhaiChinh></HSoKhaiThue></HSoThueDTu>");
            XmlNode tobesigned = xmlDoc.GetElementsByTagName("HSoKhaiThue")[0];
            XmlAttribute id = xmlDoc.CreateAttribute("id");
            id.Value = "_NODE_TO_SIGN";
            tobesigned.Attributes.Append(id);
            XmlDocument xmlSignDoc = new XmlDocument();
            xmlSignDoc.LoadXml(tobesigned.OuterXml);
            string signedXml = new CA.XmlDsigEnveloping(true).SignXml(xmlSignDoc, cert, "CKyDTu");
            XmlDocument xmlDocSigned = new XmlDocument();
            xmlDocSigned.LoadXml(signedXml);
            // ImportNode copies the signature element into xmlDoc, since a node from another
            // document can't be appended directly.
            xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDocSigned.GetElementsByTagName("CKyDTu")[0], true));

            Assert.True(Verify(xmlDoc, cert));
            xmlDoc.SelectSingleNode("//ct40").InnerText = "1";
            // Changing ct40 inside the signed part breaks its digest, so the check fails.
            Assert.False(Verify(xmlDoc, cert));
        }

        private static bool Verify(XmlDocument doc, X509Certificate2 cert)
        {
            XmlDocument copy = new XmlDocument();
            copy.LoadXml(doc.OuterXml);
            SignedXml check = new SignedXml(copy);
            check.LoadXml((XmlElement)copy.GetElementsByTagName("Signature")[0]);
            // true checks only the signature with the certificate's key, not the certificate's
            // chain.
            return check.CheckSignature(cert, true);
        }
    }
}
