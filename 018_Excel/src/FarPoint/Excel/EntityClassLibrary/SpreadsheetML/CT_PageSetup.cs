/*
 * Maps the pageSetup element of a sheet. Every attribute carries a DefaultValue, and XmlSerializer
 * writes only the values that differ from it. The initializers give the same values, so a new
 * instance writes an empty element, and a missing attribute reads back as its default.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The page setup of a sheet (pageSetup element): paper, scale, fitting, order, orientation.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PageSetup
    {
        /// <summary>
        /// With a paperSize of 1 the attribute is dropped on write; any other code is written.
        /// </summary>
        [XmlAttribute("paperSize"), DefaultValue(typeof(uint), "1")]
        public uint paperSize = 1;

        /// <summary>
        /// A scale of 100 is omitted; for example, 75 is written as scale="75".
        /// </summary>
        [XmlAttribute("scale"), DefaultValue(typeof(uint), "100")]
        public uint scale = 100;

        [XmlAttribute("firstPageNumber"), DefaultValue(typeof(uint), "1")]
        public uint firstPageNumber = 1;

        /// <summary>
        /// fitToWidth and fitToHeight are each written only when they are not 1, so 0 is written
        /// explicitly.
        /// </summary>
        [XmlAttribute("fitToWidth"), DefaultValue(typeof(uint), "1")]
        public uint fitToWidth = 1;

        [XmlAttribute("fitToHeight"), DefaultValue(typeof(uint), "1")]
        public uint fitToHeight = 1;

        [XmlAttribute("pageOrder"), DefaultValue(ST_PageOrder.downThenOver)]
        public ST_PageOrder pageOrder = ST_PageOrder.downThenOver;

        [XmlAttribute("orientation"), DefaultValue(ST_Orientation.@default)]
        public ST_Orientation orientation = ST_Orientation.@default;

        [XmlAttribute("usePrinterDefaults"), DefaultValue(true)]
        public bool usePrinterDefaults = true;

        /// <summary>
        /// blackAndWhite, useFirstPageNumber and draft have no initializer; the bool default of
        /// false matches their DefaultValue, so each is written only when true.
        /// </summary>
        [XmlAttribute("blackAndWhite"), DefaultValue(false)]
        public bool blackAndWhite;

        /// <summary>
        /// cellComments is written only when it is not none.
        /// </summary>
        [XmlAttribute("cellComments"), DefaultValue(ST_CellComments.none)]
        public ST_CellComments cellComments = ST_CellComments.none;

        [XmlAttribute("useFirstPageNumber"), DefaultValue(false)]
        public bool useFirstPageNumber;
        [XmlAttribute("draft"), DefaultValue(false)]
        public bool draft;
        /// <summary>
        /// horizontalDpi and verticalDpi default to 600 and copies to 1; each is dropped on write
        /// while it equals that value.
        /// </summary>
        [XmlAttribute("horizontalDpi"), DefaultValue(typeof(uint), "600")]
        public uint horizontalDpi = 600;
        [XmlAttribute("verticalDpi"), DefaultValue(typeof(uint), "600")]
        public uint verticalDpi = 600;
        [XmlAttribute("copies"), DefaultValue(typeof(uint), "1")]
        public uint copies = 1;
    }
}
