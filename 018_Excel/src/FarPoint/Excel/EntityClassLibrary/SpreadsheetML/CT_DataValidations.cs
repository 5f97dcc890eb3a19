/*
 * Maps a sheet's list of data validations together with their count.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The data validations of a sheet (dataValidations element).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_DataValidations
    {
        [XmlElement("dataValidation")]
        public CT_DataValidation[] dataValidation;
        /// <summary>
        /// Left out when it is 0. Nothing here keeps count equal to the length of dataValidation.
        /// </summary>
        [XmlAttribute("count"), DefaultValue(typeof(uint), "0")]
        public uint count;
    }
}
