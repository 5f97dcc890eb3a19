using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace CA
{
    /// <summary>
    /// XML digital signature (RSA-SHA256) of a document whose root carries id="...": the
    /// signature references that id and is placed inside an element of the given name appended to
    /// the root.
    /// </summary>
    public class XmlDsigEnveloping
    {
        private readonly bool includeCertificate;

        /// <param name="includeCertificate">Put the signer's certificate into the signature's KeyInfo.</param>
        public XmlDsigEnveloping(bool includeCertificate)
        {
            this.includeCertificate = includeCertificate;
        }

        /// <summary>
        /// Signs the document with the certificate's private key and returns the document's text
        /// with the signature element added.
        /// </summary>
        public string SignXml(XmlDocument doc, X509Certificate2 cert, string signatureElementName)
        {
            XmlElement root = doc.DocumentElement;
            string id = root.GetAttribute("id");
            if (string.IsNullOrEmpty(id))
                id = root.GetAttribute("Id");

            SignedXml signedXml = new SignedXml(doc);
            signedXml.SigningKey = cert.GetRSAPrivateKey();
            signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;

            Reference reference = new Reference(string.IsNullOrEmpty(id) ? "" : "#" + id);
            reference.DigestMethod = SignedXml.XmlDsigSHA256Url;
            if (string.IsNullOrEmpty(id))
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);

            if (includeCertificate)
            {
                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(new KeyInfoX509Data(cert));
                signedXml.KeyInfo = keyInfo;
            }

            signedXml.ComputeSignature();

            XmlElement holder = doc.CreateElement(signatureElementName, root.NamespaceURI);
            holder.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            root.AppendChild(holder);
            return doc.OuterXml;
        }
    }
}
