using System;
using System.Drawing;
using System.IO;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// Helpers of the Open XML chart reader and writer: text direction and rotation of chart text,
    /// chart colours and chart parts read from their streams.
    /// </summary>
    internal static partial class ExcelXMLHelpers
    {
        /// <summary>DrawingML angles are in 60000ths of a degree.</summary>
        public const int RotationUnit = 60000;

        /// <summary>The text direction of a chart text body (the two enums name the same directions).</summary>
        public static TextVerticalType IsVerticalText(ST_TextVerticalType vert)
        {
            TextVerticalType result;
            return Enum.TryParse(vert.ToString(), out result) ? result : TextVerticalType.horz;
        }

        /// <summary>The text body direction of a chart text direction.</summary>
        public static ST_TextVerticalType GetDrawingTextVerticalType(TextVerticalType vert)
        {
            ST_TextVerticalType result;
            return Enum.TryParse(vert.ToString(), out result) ? result : ST_TextVerticalType.horz;
        }

        /// <summary>Marks the rotation and direction just set on a text body as written.</summary>
        public static void SetTextBodySpecified(CT_TextBodyProperties bodyProperties)
        {
            bodyProperties.rotSpecified = true;
            bodyProperties.vertSpecified = true;
        }

        /// <summary>A colour of an extended chart as its red, green and blue bytes.</summary>
        public static EntityClassLibrary.DrawingEx.CT_SRgbColor ChartEx_GetDrawingColorByColor(Color color)
        {
            EntityClassLibrary.DrawingEx.CT_SRgbColor result = new EntityClassLibrary.DrawingEx.CT_SRgbColor();
            result.val = new byte[] { color.R, color.G, color.B };
            return result;
        }

        /// <summary>
        /// A chart part (chart space, chart style or colour style) read from its stream as an object
        /// of type, or null when it is not such a part; the stream is closed afterwards when asked.
        /// The reader, sheet and open flags are those of the workbook being opened.
        /// </summary>
        public static object DeserializeObjectFromStream(Stream stream, Type type, bool closeStream, JalneFenRead reader, short sheetIndex, object context, ExcelOpenFlags openFlags, object state)
        {
            try
            {
                return CreateObjectFromStream(stream, type);
            }
            finally
            {
                if (closeStream)
                    stream.Close();
            }
        }
    }
}
