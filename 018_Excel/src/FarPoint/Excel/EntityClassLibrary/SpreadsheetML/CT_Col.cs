/*
 * Maps one col element, whose settings apply to every column from min to max inclusive. The
 * optional attributes use Specified flags, and each flag must be set for its value to be written.
 * min and max have no flag and are always written.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The width, format and visibility of a run of columns.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Col
    {
        /// <summary>
        /// First column of the run; with min 2 and max 4 the settings cover columns 2, 3 and 4.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("min")]
        public uint min;

        /// <summary>
        /// Last column of the run, inclusive; it equals min when the run is a single column.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("max")]
        public uint max;

        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public double width;
        /// <summary>
        /// If this flag is false, width is not written, even when it is nonzero.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified;

        /// <summary>
        /// Index into the cell formats list, in the same way that s is for a cell.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("style")]
        public uint style;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool styleSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("customWidth")]
        public bool customWidth;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool customWidthSpecified;

        /// <summary>
        /// A byte, so an outline level above 255 cannot be held.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("outlineLevel")]
        public byte outlineLevel;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outlineLevelSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("collapsed")]
        public bool collapsed;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool collapsedSpecified;
    }
}
