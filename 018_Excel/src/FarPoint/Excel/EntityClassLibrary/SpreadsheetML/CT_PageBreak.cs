namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The manual page breaks of a sheet (rowBreaks or colBreaks element).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PageBreak
    {
        [XmlElement("brk")]
        public CT_Break[] brk;
        [XmlAttribute("count"), DefaultValue(typeof(uint), "0")]
        public uint count;
        [XmlAttribute("manualBreakCount"), DefaultValue(typeof(uint), "0")]
        public uint manualBreakCount;
    }

    /// <summary>One manual page break (brk element): the 0-based row or column before which it falls, counted 1-based in the file.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Break
    {
        [XmlAttribute("id"), DefaultValue(typeof(uint), "0")]
        public uint id;
        [XmlAttribute("max"), DefaultValue(typeof(uint), "0")]
        public uint max;
        [XmlAttribute("man"), DefaultValue(false)]
        public bool man;
    }
}
