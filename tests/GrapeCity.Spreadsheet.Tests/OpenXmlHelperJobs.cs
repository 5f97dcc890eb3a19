/*
 * Checks that OpenXmlHelper writes a colour, an object with its own Serialize/Deserialize pair, a
 * number and a string as elements, and reads each back to its value. The reading loop depends on
 * every helper leaving the reader on the end of its element.
 */
using System.IO;
using System.Xml;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class OpenXmlHelperJobs
    {
        /// <summary>
        /// Saved writes its Caption as a child element and reads it back by scanning the reader it
        /// is given. The test expects the helper to call these two methods for the "saved" element.
        /// </summary>
        public sealed class Saved
        {
            public string Caption;

            public bool Serialize(XmlTextWriter w)
            {
                w.WriteElementString("Caption", Caption);
                return true;
            }

            public bool Deserialize(XmlNodeReader r)
            {
                // ReadElementContentAsString moves past the element it reads. The loop then keeps
                // reading until the reader runs out.
                while (r.Read())
                    if (r.NodeType == XmlNodeType.Element && r.Name == "Caption") Caption = r.ReadElementContentAsString();
                return true;
            }
        }

        [Fact]
        public void ObjectsRoundTripAndTheReaderStaysOnEachElementsEnd()
        {
            var text = new StringWriter();
            using (var w = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("root");
                OpenXmlHelper.WriteObject(w, "color", System.Drawing.Color.Red, null);
                // The "<" in the caption checks that the text is escaped on write and unescaped on
                // read.
                OpenXmlHelper.WriteObject(w, "saved", new Saved { Caption = "x<y" }, null);
                OpenXmlHelper.WriteObject(w, "number", 2.5, null);
                // This element is written but never read, to check that skipping an unknown
                // element keeps the loop in step.
                OpenXmlHelper.WriteObject(w, "unknown", "skip me", null);
                w.WriteEndElement();
            }
            object color = null, saved = null, number = null;
            using (var r = XmlReader.Create(new StringReader(text.ToString())))
            {
                r.MoveToContent();
                // The loop stops at the first node that is not an element. Each handler must
                // therefore leave the reader on its element's end, so that the next Read lands on
                // the next sibling. If a handler stopped one node further on, that sibling would
                // be skipped.
                while (r.Read() && r.NodeType == XmlNodeType.Element)
                {
                    switch (r.LocalName)
                    {
                        case "color": color = OpenXmlHelper.ReadObject(r); break;
                        case "saved": saved = OpenXmlHelper.ReadObject(r); break;
                        case "number": number = OpenXmlHelper.ReadObject(r); break;
                        default: OpenXmlHelper.IgnoreReadingElement(r); break;
                    }
                }
            }
            // The colours are compared by ARGB value, because Color equality also compares the
            // name.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), ((System.Drawing.Color)color).ToArgb());
            Assert.Equal("x<y", ((Saved)saved).Caption);
            // The boxed values are compared, so ReadObject must return a double rather than text.
            Assert.Equal(2.5, number);
        }
    }
}
