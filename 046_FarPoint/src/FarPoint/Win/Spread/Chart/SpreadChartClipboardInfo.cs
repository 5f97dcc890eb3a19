using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    ///     This class is used to store the <see cref="FarPoint.Win.Spread.Chart.SpreadChart"/> object and its
    ///     index list come from the clipboard.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced), Serializable]
    public class SpreadChartClipboardInfo
    {
        #region Fields

        /// <summary>
        ///     Represents the <see cref="T:System.Windows.Forms.DataFormats.Format" /> object that identifies the
        ///     <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> way of clipboard when accessed by a <see cref="T:System.Windows.Forms.DataFormats" />.
        /// </summary>
        public static readonly DataFormats.Format ClipboardFormat;

        #endregion

        #region Constructor

        /// <summary>
        /// Registers the clipboard format under the type's full name, which is the same key
        /// GetFromClipboard reads.
        /// </summary>
        static SpreadChartClipboardInfo()
        {
            ClipboardFormat = DataFormats.GetFormat(typeof(SpreadChartClipboardInfo).FullName);
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the <see cref="T:FarPoint.Win.Spread.Chart.SpreadChart" /> collection stored in
        ///     <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> class.
        /// </summary>
        /// <value>
        ///     The <see cref="T:FarPoint.Win.Spread.Chart.SpreadChart" /> collection stored in
        ///     <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> class.
        /// </value>
        public List<SpreadChart> Charts;

        /// <summary>
        ///     Gets or sets the index slice of the charts which were copied from a <see cref="T:FarPoint.Win.Spread.SheetView" />.
        /// </summary>
        /// <value>
        ///     The index slice of the charts which were copied from a
        ///     <see cref="T:FarPoint.Win.Spread.SheetView" />.
        /// </value>
        public List<int> ChartIndexes;

        public bool ReActivate;

        #endregion

        #region Methods

        #region Xml Methods

        /// <summary>
        ///     Serializes the contents of the <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> class
        ///     by using the specified <see cref="T:System.Xml.XmlTextWriter" />.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlTextWriter" /> to use.</param>
        public void Serialize(XmlTextWriter writer)
        {
            // The layout written here is read back by GetFromClipboard with fixed Read calls, so
            // the element order must not change.
            writer.WriteStartElement(typeof(SpreadChartClipboardInfo).Name);
            writer.WriteStartElement("Charts");
            foreach (SpreadChart c in Charts)
            {
                ((ISerializeSupport)c).Serialize(writer);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ChartIndexes");
            // Indexes are written as one comma-separated string, for example "0,2,5".
            writer.WriteString(string.Join(",", ChartIndexes));
            writer.WriteEndElement();
            writer.WriteStartElement("ReActivate");
            writer.WriteString(ReActivate.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        ///     Gets the <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> class
        ///     from the clipboard.
        /// </summary>
        /// <returns>
        ///     Returns the <see cref="T:FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo" /> class
        ///     from the clipboard.
        ///     If system clipboard does not contain any chart information, return null.
        /// </returns>
        public static SpreadChartClipboardInfo GetFromClipboard()
        {
            // Any failure, including an empty clipboard, missing data or malformed XML, returns
            // null instead of throwing.
            try
            {
                IDataObject obj = Clipboard.GetDataObject();
                byte[] buf = (byte[])obj.GetData(typeof(SpreadChartClipboardInfo).FullName);
                MemoryStream ms = new MemoryStream(buf);
                XmlReader reader = XmlReader.Create(ms);
                // Skips forward to the root element in the stream.
                while (reader.Name != "SpreadChartClipboardInfo")
                {
                    reader.Read();
                }

                SpreadChartClipboardInfo info = new SpreadChartClipboardInfo();
                info.Charts = new List<SpreadChart>();
                info.ChartIndexes = new List<int>();
                string xmlStr = reader.ReadOuterXml();
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlStr);
                XmlNode node = doc.FirstChild;
                using (XmlNodeReader re = new XmlNodeReader(node))
                {
                    re.Read();//enter SpreadChartClipboardInfo
                    re.Read();//enter Charts
                    re.Read();//enter SpreadChart
                    // Each Deserialize call has to leave the reader on the next sibling. The loop
                    // stops at the ChartIndexes element.
                    while (!re.NodeType.Equals(XmlNodeType.EndElement) && re.Name != "ChartIndexes")
                    {
                        SpreadChart chart = new SpreadChart();
                        ((ISerializeSupport)chart).Deserialize(re);
                        info.Charts.Add(chart);
                    }
                    re.Read();
                    string r = re.ReadString();
                    // An empty index string yields one empty entry, which makes int.Parse throw,
                    // so the result is null.
                    string[] rs = r.Split(new char[] { ',' }, StringSplitOptions.None);
                    foreach (var x in rs)
                    {
                        info.ChartIndexes.Add(int.Parse(x));
                    }
                    re.Read();
                    // Relies on ReActivate.ToString writing "True" or "False", which bool.Parse
                    // accepts.
                    info.ReActivate = bool.Parse(re.ReadString());
                    re.Read();
                    return info;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
