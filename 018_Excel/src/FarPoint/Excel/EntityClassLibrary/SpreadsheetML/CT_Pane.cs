/*
 * Maps the pane element of a sheet view. Each value-type attribute has a Specified flag.
 * XmlSerializer writes the attribute only when its flag is true, and it sets the flag when it
 * reads the attribute, so a caller that sets xSplit must also set xSplitSpecified.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>Split or frozen panes of a sheet window.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Pane
    {
        [System.Xml.Serialization.XmlAttributeAttribute("xSplit")]
        public double xSplit;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xSplitSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("ySplit")]
        public double ySplit;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ySplitSpecified;

        /// <summary>
        /// topLeftCell is a reference string and is left out when null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("topLeftCell")]
        public string topLeftCell;

        /// <summary>
        /// Without the flag, an activePane at the enum's zero value could not be told apart from
        /// one that was never read.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("activePane")]
        public ST_Pane activePane;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool activePaneSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("state")]
        public ST_PaneState state;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stateSpecified;
    }
}
