/*
 * Extends the plain data bar with extra settings and places the type in the extension namespace.
 * The copy constructor lifts a plain bar's thresholds, color and value display into a new extended
 * bar, while the extended attributes keep their initializer defaults. XmlSerializer uses the
 * parameterless constructor when it reads. The bool and enum options carry default values, so only
 * the ones that differ from their defaults are written.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A data bar rule with the settings of the 2010 extension (axis, border, direction, gradient, negative bars).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_DataBar2010 : CT_DataBar
    {
        /// <summary>
        /// Required by XmlSerializer, which builds instances through a public parameterless
        /// constructor.
        /// </summary>
        public CT_DataBar2010()
        {
        }

        /// <summary>Starts from the thresholds, color and value display of a plain data bar.</summary>
        public CT_DataBar2010(CT_DataBar dataBar)
        {
            // With a null source, the bar keeps null thresholds, no color and showValue true.
            if (dataBar != null)
            {
                // Shares the array and the color object with the source rather than copying them,
                // so a change made through one is seen through the other.
                cfvo = dataBar.cfvo;
                color = dataBar.color;
                showValue = dataBar.showValue;
            }
        }

        /// <summary>
        /// A null color element is left out of the output.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("borderColor")]
        public CT_Color borderColor;

        [System.Xml.Serialization.XmlElementAttribute("negativeFillColor")]
        public CT_Color negativeFillColor;

        [System.Xml.Serialization.XmlElementAttribute("negativeBorderColor")]
        public CT_Color negativeBorderColor;

        [System.Xml.Serialization.XmlElementAttribute("axisColor")]
        public CT_Color axisColor;

        /// <summary>
        /// Defaults to false, so it is written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("border")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool border = false;

        /// <summary>
        /// Defaults to true, so it is written only when false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("gradient")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool gradient = true;

        [System.Xml.Serialization.XmlAttributeAttribute("direction")]
        [System.ComponentModel.DefaultValueAttribute(ST_DataBarDirection.context)]
        public ST_DataBarDirection direction = ST_DataBarDirection.context;

        /// <summary>
        /// Defaults to false, so it is written only when true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("negativeBarColorSameAsPositive")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool negativeBarColorSameAsPositive = false;

        /// <summary>
        /// Unlike the fill setting, this defaults to true, so it is written only when false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("negativeBarBorderColorSameAsPositive")]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool negativeBarBorderColorSameAsPositive = true;

        /// <summary>
        /// Written only when it is not automatic.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("axisPosition")]
        [System.ComponentModel.DefaultValueAttribute(ST_DataBarAxisPosition.automatic)]
        public ST_DataBarAxisPosition axisPosition = ST_DataBarAxisPosition.automatic;
    }
}
