using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// The program's messages, kept as &lt;Message ID="0007"&gt;text&lt;/Message&gt; in Message.xml.
    /// </summary>
    public class XMLMessage
    {
        private readonly XmlDocument doc = new XmlDocument();

        public XMLMessage(string fileName)
        {
            doc.Load(fileName);
        }

        /// <summary>
        /// The text of the message, or "" when there is no such message.
        /// </summary>
        public string GetMessage(string id)
        {
            foreach (XmlNode node in doc.GetElementsByTagName("Message"))
            {
                if (node.Attributes["ID"] != null && node.Attributes["ID"].Value == id)
                    return node.InnerText;
            }
            return "";
        }
    }
}
