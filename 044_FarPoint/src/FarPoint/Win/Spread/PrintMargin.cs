/*
 * Holds six page margins as whole numbers in hundredths of the worksheet's margin unit, either
 * standalone or bound to a worksheet's PageSetup. While a worksheet is attached, each getter reads
 * and rounds the PageSetup value, and each setter writes both the PageSetup and the local field.
 * Detach copies the sheet's values into the fields before unbinding. Attach either pushes the
 * local values into the sheet or adopts the sheet's values as they stand. XML serialization and
 * equality both go through the properties, so they reflect the sheet whenever one is attached.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// PrintMargin class. Defines page margin.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    [FpDescription("PrintMargin")]
    public class PrintMargin : ISerializeSupport, IEquatable<PrintMargin>
    {
        /// <summary>
        /// Local margins in hundredths, all starting at 0. The getters return them only while
        /// worksheet is null.
        /// </summary>
        int left = 0, top = 0, right = 0, bottom = 0, header = 0, footer = 0;

        /// <summary>
        /// When set, this sheet's PageSetup holds the live margins. The field is excluded from
        /// binary serialization, so a deserialized instance comes back unbound and uses the local
        /// fields.
        /// </summary>
        [NonSerialized] internal GrapeCity.Spreadsheet.Worksheet worksheet = null;

        /// <summary>
        /// Initializes a new instance of the PrintMargin class.
        /// </summary>
        public PrintMargin()
        {
        }

        /// <summary>
        /// Initializes a new instance of the PrintMargin class with the specified page margins for left, top, right, bottom, header, and footer.
        /// </summary>
        /// <param name="left">Left margin</param>
        /// <param name="top">Top margin</param>
        /// <param name="right">Right margin</param>
        /// <param name="bottom">Bottom margin</param>
        /// <param name="header">Header margin</param>
        /// <param name="footer">Footer margin</param>
        public PrintMargin(int left, int top, int right, int bottom, int header, int footer)
        {
            // Values are stored as given, without the negative-value check that the property
            // setters apply.
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.header = header;
            this.footer = footer;
        }

        internal void Detach()
        {
            // Snapshots the sheet's margins into the fields before unbinding, so the getters
            // return the same numbers afterwards. Calling this when already unbound does nothing.
            if (worksheet != null)
            {
                CaptureValues();
                worksheet = null;
            }
        }

        /// <summary>
        /// Each property is read into its field. While bound, this copies the rounded PageSetup
        /// values; while unbound, each field is simply assigned to itself.
        /// </summary>
        internal void CaptureValues()
        {
            top = Top;
            left = Left;
            right = Right;
            bottom = Bottom;
            header = Header;
            footer = Footer;
        }

        internal void Attach(GrapeCity.Spreadsheet.Worksheet sheet, bool bIsCopy = false)
        {
            // sheet is dereferenced before anything changes, so a null sheet throws
            // NullReferenceException and the instance stays as it was.
            GrapeCity.Spreadsheet.Printing.PageSetup pSetup = sheet.PageSetup;
            // With bIsCopy, the local hundredths are pushed into the sheet; for example, top = 75
            // sets TopMargin to 0.75. Without it, the sheet keeps its own margins, and those
            // become what the getters report.
            if (bIsCopy)
            {
                pSetup.TopMargin = this.top / 100.0;
                pSetup.LeftMargin = this.left / 100.0;
                pSetup.RightMargin = this.right / 100.0;
                pSetup.HeaderMargin = this.header / 100.0;
                pSetup.FooterMargin = this.footer / 100.0;
                pSetup.BottomMargin = this.bottom / 100.0;
            }

            // From here on, every property reads from and writes to this sheet's PageSetup.
            worksheet = sheet;
        }

        /// <summary>
        /// Gets or sets the left margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Left")]
        public int Left
        {
            get
            {
                // Converts the sheet value back to hundredths and rounds to the nearest integer,
                // with midpoints rounded away from zero. For example, LeftMargin 0.756 gives 75.6,
                // which returns 76.
                if (worksheet != null)
                    return (int)Math.Round(worksheet.PageSetup.LeftMargin * 100.0, MidpointRounding.AwayFromZero);
                return this.left;
            }
            set
            {
                // Zero is allowed; only negative values are rejected. The rejection happens before
                // any write, so both the sheet and the field keep their old values.
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                // Both the sheet and the field are written, so the field also tracks the latest
                // value while bound.
                if (worksheet != null)
                    worksheet.PageSetup.LeftMargin = value / 100.0;
                this.left = value;
            }
        }

        /// <summary>
        /// Gets or sets the top margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Top")]
        public int Top
        {
            get
            {
                // Uses the same hundredths round trip as Left: TopMargin 0.5 reads as 50.
                if (worksheet != null)
                {
                    return (int)Math.Round(worksheet.PageSetup.TopMargin * 100.0, MidpointRounding.AwayFromZero);
                }
                return this.top;
            }
            set
            {
                // Applies the same non-negative rule as Left.
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                if (worksheet != null)
                    worksheet.PageSetup.TopMargin = value / 100.0;
                this.top = value;
            }
        }

        /// <summary>
        /// Gets or sets the right margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Right")]
        public int Right
        {
            get
            {
                if (worksheet != null)
                    return (int)Math.Round(worksheet.PageSetup.RightMargin * 100.0, MidpointRounding.AwayFromZero);
                return this.right;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                if (worksheet != null)
                    worksheet.PageSetup.RightMargin = value / 100.0;
                this.right = value;
            }
        }

        /// <summary>
        /// Gets and sets the bottom margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Bottom")]
        public int Bottom
        {
            get
            {
                // A sheet value such as 1.234 reads as 123, so a sheet margin finer than
                // hundredths does not survive a read-then-write cycle.
                if (worksheet != null)
                    return (int)Math.Round(worksheet.PageSetup.BottomMargin * 100.0, MidpointRounding.AwayFromZero);
                return this.bottom;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                if (worksheet != null)
                    worksheet.PageSetup.BottomMargin = value / 100.0;
                this.bottom = value;
            }
        }

        /// <summary>
        /// Gets or sets the header margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Header")]
        public int Header
        {
            get
            {
                if (worksheet != null)
                    return (int)Math.Round(worksheet.PageSetup.HeaderMargin * 100.0, MidpointRounding.AwayFromZero);
                return this.header;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                // Setting Header to 40 while bound stores 0.4 in HeaderMargin.
                if (worksheet != null)
                    worksheet.PageSetup.HeaderMargin = value / 100.0;
                this.header = value;
            }
        }

        /// <summary>
        /// Gets or sets the footer margin.
        /// </summary>
        [DefaultValue(0)]
        [FpDescription("PrintMargin.Footer")]
        public int Footer
        {
            get
            {
                if (worksheet != null)
                    return (int)Math.Round(worksheet.PageSetup.FooterMargin * 100.0, MidpointRounding.AwayFromZero);
                return this.footer;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(SpreadResources.Strings.GetString("RalraNo.PositiveValueRequired"));
                }
                // Setting Footer to 0 while bound stores 0.0 in FooterMargin.
                if (worksheet != null)
                    worksheet.PageSetup.FooterMargin = value / 100.0;
                this.footer = value;
            }
        }

        public override string ToString()
        {
            return null;
        }

        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            // Writes six elements in the order Top, Left, Right, Bottom, Header, Footer, each as
            // an invariant-culture integer, so the output does not depend on the current locale.
            // Because the values come from the properties, a bound instance writes the sheet's
            // rounded margins.
            writer.WriteElementString("Top", this.Top.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Left", this.Left.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Right", this.Right.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Bottom", this.Bottom.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Header", this.Header.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Footer", this.Footer.ToString(CultureInfo.InvariantCulture));

            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            // One flag per margin records which element the reader is inside, so the following
            // text node goes to the matching property.
            bool inTop = false;
            bool inLeft = false;
            bool inRight = false;
            bool inBottom = false;
            bool inHeader = false;
            bool inFooter = false;

            // The loop reads until the reader is exhausted, so it consumes every remaining node.
            // Element names not listed below leave all flags unchanged.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name.Equals("Top"))
                        {
                            inTop = true;
                        }
                        else if (reader.Name.Equals("Left"))
                        {
                            inLeft = true;
                        }
                        else if (reader.Name.Equals("Right"))
                        {
                            inRight = true;
                        }
                        else if (reader.Name.Equals("Bottom"))
                        {
                            inBottom = true;
                        }
                        else if (reader.Name.Equals("Header"))
                        {
                            inHeader = true;
                        }
                        else if (reader.Name.Equals("Footer"))
                        {
                            inFooter = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        // Text is assigned through the setters, so a negative number throws
                        // ArgumentException, and while bound the value also goes to the sheet.
                        // XmlConvert.ToInt32 throws FormatException on text such as 1.5.
                        if (inTop)
                        {
                            this.Top = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (inLeft)
                        {
                            this.Left = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (inRight)
                        {
                            this.Right = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (inBottom)
                        {
                            this.Bottom = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (inHeader)
                        {
                            this.Header = XmlConvert.ToInt32(reader.Value);
                        }
                        else if (inFooter)
                        {
                            this.Footer = XmlConvert.ToInt32(reader.Value);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Each flag is cleared only by its own matching end tag, so text outside a
                        // margin element is not assigned.
                        if (inTop && reader.Name.Equals("Top"))
                        {
                            inTop = false;
                        }
                        else if (inLeft && reader.Name.Equals("Left"))
                        {
                            inLeft = false;
                        }
                        else if (inRight && reader.Name.Equals("Right"))
                        {
                            inRight = false;
                        }
                        else if (inBottom && reader.Name.Equals("Bottom"))
                        {
                            inBottom = false;
                        }
                        else if (inHeader && reader.Name.Equals("Header"))
                        {
                            inHeader = false;
                        }
                        else if (inFooter)
                        {
                            if (reader.Name.Equals("Footer"))
                                inFooter = false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }

        public override bool Equals(Object obj)
        {
            // Null or any object that is not a PrintMargin compares unequal.
            PrintMargin tgt = obj as PrintMargin;
            return tgt != null ? this.Equals(tgt) : false;
        }

        public bool Equals(PrintMargin target)
        {
            // Compares all six margins through the properties. A bound and an unbound instance are
            // therefore equal when the sheet's rounded values match the other's fields; for
            // example, LeftMargin 0.5 on the sheet equals a left field of 50.
            return (target != null && (this.Left == target.Left) && (this.Right == target.Right) && (this.Top == target.Top) && (this.Bottom == target.Bottom) && (this.Header == target.Header) && (this.Footer == target.Footer));
        }
    }
}
