/*
 * Preset text warp names written as they stand. A field of this type left unset holds textNoShape,
 * the first member. Names must match the XML exactly, because XmlSerializer rejects unknown enum
 * text when reading.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The preset text warps of a text body.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_TextShapeType
    {
        textNoShape,
        textPlain,
        textStop,
        textTriangle,
        textTriangleInverted,
        textChevron,
        textChevronInverted,
        textRingInside,
        textRingOutside,
        textArchUp,
        textArchDown,
        textCircle,
        textButton,
        textArchUpPour,
        textArchDownPour,
        textCirclePour,
        textButtonPour,
        textCurveUp,
        textCurveDown,
        textCanUp,
        textCanDown,
        textWave1,
        textWave2,
        /// <summary>
        /// textDoubleWave1 sits between textWave2 and textWave4. Member order sets only the numeric
        /// values, not the written names.
        /// </summary>
        textDoubleWave1,
        textWave4,
        textInflate,
        textDeflate,
        textInflateBottom,
        textDeflateBottom,
        textInflateTop,
        textDeflateTop,
        textDeflateInflate,
        textDeflateInflateDeflate,
        textFadeRight,
        textFadeLeft,
        textFadeUp,
        textFadeDown,
        textSlantUp,
        textSlantDown,
        textCascadeUp,
        textCascadeDown,
    }
}
