/*
 * Holds the optional highlight attributes a conditional formatting rule applies to a cell: font
 * style, fore and back colors, border and number formatter. Each attribute has a bit in
 * customStyle that records whether it was assigned, and the internal setters keep the value and
 * its bit in step, so clearing writes Color.Empty or null and drops the bit. MergeFrom fills only
 * the attributes still unset here, LoadFrom and ApplyTo move the assigned attributes between this
 * object and a StyleInfo, and CreateDifferentialFormat turns them into the spreadsheet engine's
 * differential format. Binary serialization writes and reads only the assigned attributes.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using Buffalo = GrapeCity.Spreadsheet;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines highlight conditional style.
    /// </summary>
    [Serializable]
    public class HighlightConditionalFormattingStyle : ISerializable
    {
        #region contents

        #region constants
        /// <summary>
        /// Bit flags combined in customStyle, one per attribute; for example a style with back
        /// color and border assigned holds 0x4 | 0x10 = 0x14. IsFontStyleSet and SetSpreadFontStyle
        /// use the literal 0x1, which is the same bit as FontStyleFlag.
        /// </summary>
        internal const int FontStyleFlag = 0x1;
        internal const int ForeColorFlag = 0x2;
        internal const int BackColorFlag = 0x4;
        internal const int FormatterFlag = 0x8;
        internal const int BorderFlag = 0x10;
        #endregion members

        /// <summary>
        /// Builds a fresh StyleInfo that carries only the attributes assigned here; every other
        /// member keeps whatever a new StyleInfo starts with.
        /// </summary>
        internal StyleInfo ToStyleInfo()
        {
            StyleInfo info = new StyleInfo();
            ApplyTo(info);
            return info;
        }

        #region Method
        /// <summary>
        /// Initializes a new instance of the HighlightConditionalFormattingStyle class.
        /// </summary>
        public HighlightConditionalFormattingStyle()
        {
            // No attribute is assigned at the start, so every Is...Set query returns false until a
            // setter runs.
            this.customStyle = 0;
        }

        /// <summary>
        /// Fills in attributes from source only where this style has none of its own, so attributes
        /// already set here always win over source.
        /// </summary>
        internal void MergeFrom(HighlightConditionalFormattingStyle source)
        {
            // A source with no flag bits has nothing to contribute, so the method returns before
            // touching any attribute.
            if (source.customStyle == 0)
                return;

            // For a source attribute that is unset, the value passed is Color.Empty or null, which
            // the setters treat as a clear, so an attribute unset on both sides stays unset.
            SetDefaultBackColor(source.backColor);
            SetDefaultBorder(source.border);
            // Font style merges part by part rather than all or nothing: this object's
            // bold/italic, underline and strikeout parts stay, and only its NotSet parts are taken
            // from source (see SpreadFontStyle.Merge).
            MergeFontStyle(source.fontStyle);
            SetDefaultForeColor(source.foreColor);
            SetDefaultFormatter(source.formatter);
        }        

        /// <summary>
        /// Copies only the assigned attributes onto info and leaves its other members untouched, so
        /// a later ApplyTo from another style overrides only what that style sets.
        /// </summary>
        internal void ApplyTo(StyleInfo info)
        {
            if (IsBackColorSet())
            {
                info.BackColor = this.backColor;
            }
            if (IsForeColorSet())
            {
                info.ForeColor = this.foreColor;
                info.ECFForeColorSet = true;
            }
            if (IsFontStyleSet())
            {
                info.ECFFontStyle = fontStyle;
            }
            if (IsBorderSet())
            {
                info.Border = this.border;
            }
            if (IsFormatterSet())
            {
                info.Formatter = this.formatter;
            }
        }
        #endregion

        #region Member
        /// <summary>
        /// Bit set built from the ...Flag constants, telling which of the fields below hold
        /// assigned values; a field is read as assigned only while its bit is set.
        /// </summary>
        private int customStyle;
        private SpreadFontStyle fontStyle;
        private Color foreColor;
        private Color backColor;
        private IFormatter formatter;
        private IBorder border;

        private const int defaultStyle = 0;

        /// <summary>
        /// Gets or sets the font style value.
        /// </summary>
        /// <value>
        /// Returns null if the font style value has not been assigned.
        /// </value>
        public SpreadFontStyle FontStyle
        {
            get { return this.fontStyle; }
            // Skips the work when the same instance is assigned again; otherwise
            // SetSpreadFontStyle stores the value and sets or clears the font bit depending on
            // whether any part of it is set.
            internal set
            {
                if (!ReferenceEquals(this.fontStyle, value))
                {
                    SetSpreadFontStyle(value);
                }
            }
        }

        /// <summary>
        /// Example: this holds Bold with nothing else set, and source holds Italic, underline None
        /// and Strikeout; the result is Bold with strikeout and an explicit no-underline. When
        /// neither side has any part set, Merge returns null and the font bit ends up clear.
        /// </summary>
        internal void MergeFontStyle(SpreadFontStyle source)
        {
            FontStyle = SpreadFontStyle.Merge(this.FontStyle, source);
        }

        /// <summary>
        /// Gets or sets the foreground color value.
        /// </summary>
        /// <remarks>
        /// Setting forecolor to Color.Empty resets the fore color.
        /// </remarks>
        public Color ForeColor
        {
            get { return this.foreColor;}
            internal set
            {
                // Color.Empty is the clearing marker, so an empty color can never be stored as an
                // assigned fore color.
                if (value.IsEmpty)
                {
                    ClearForeColor();
                }
                else
                {
                    SetForeColor(value);
                }
            }
        }

        /// <summary>
        /// Used by MergeFrom: takes source only when no fore color is assigned; an empty source
        /// then just clears an already clear field.
        /// </summary>
        internal void SetDefaultForeColor(Color source)
        {
            if (IsForeColorSet())
                return;
            this.ForeColor = source;
        }

        /// <summary>
        /// Gets or sets the background color value.
        /// </summary>
        /// <remarks>
        /// Setting backcolor to Color.Empty resets the back color.
        /// </remarks>
        public Color BackColor
        {
            get { return this.backColor; }
            // Same rule as ForeColor: Color.Empty clears the value and its bit instead of being
            // stored.
            internal set
            {
                if (value.IsEmpty)
                {
                    ClearBackColor();
                }
                else
                {
                    SetBackColor(value);
                }
            }
        }

        internal void SetDefaultBackColor(Color source)
        {
            if (IsBackColorSet())
                return;
            this.BackColor = source;
        }

        /// <summary>
        /// Gets or sets the formatter value.
        /// </summary>
        /// <value>
        /// Returns null if the formatter value has not been assigned.
        /// </value>
        public IFormatter Formatter
        {
            get { return formatter; }
            // null is the clearing marker for the formatter, as it is for the border below.
            internal set
            {
                if (value == null)
                {
                    ClearFormatter();
                }
                else
                {
                    SetFormatter(value);
                }
            }
        }

        internal void SetDefaultFormatter(IFormatter source)
        {
            if (IsFormatterSet())
                return;
            this.Formatter = source;
        }

        /// <summary>
        /// Gets or sets the single layer border.
        /// </summary>
        /// <value>
        /// Returns null if the border value has not been assigned.
        /// </value>
        public IBorder Border
        {
            get{ return this.border; }
            internal set
            {
                if (value == null)
                {
                    ClearBorder();
                }
                else
                {
                    SetBorder(value);
                }
            }
        }

        internal void SetDefaultBorder(IBorder source)
        {
            if (IsBorderSet())
                return;
            this.Border = source;
        }

     

        /// <summary>
        /// Copies every field and the flag bits directly, bypassing the setters, so item's
        /// assignment state is reproduced exactly, including a stored font style whose bit is
        /// clear; the same formatter, border and font style references end up shared by both
        /// objects.
        /// </summary>
        internal void CopyFrom(HighlightConditionalFormattingStyle item)
        {
            this.backColor = item.backColor;
            this.border = item.border;
            this.fontStyle = item.fontStyle;
            this.foreColor = item.foreColor;
            this.formatter = item.formatter;
            this.customStyle = item.customStyle;
        }

        /// <summary>
        /// Replaces every attribute from info: an attribute info has not set is cleared here rather
        /// than kept, so the result mirrors info. The font style is taken as is, and its bit
        /// follows whether it has any part set.
        /// </summary>
        internal void LoadFrom(StyleInfo info)
        {
            if (info.IsBackColorSet())
            {
                SetBackColor(info.BackColor);
            }
            else
            {
                ClearBackColor();
            }

            if (info.IsBorderSet())
            {
                SetBorder(info.Border);
            }
            else
            {
                ClearBorder();
            }

            if (info.IsForeColorSet())
            {
                SetForeColor(info.ForeColor);
            }
            else
            {
                ClearForeColor();
            }

            if (info.IsFormatterSet())
            {
                SetFormatter(info.Formatter);
            }
            else
            {
                ClearFormatter();
            }

            SetSpreadFontStyle(info.ECFFontStyle);
        }

        /// <summary>
        /// Indicates whether the back color is set.
        /// </summary>
        /// <returns>true if the back color is assigned; otherwise, false.</returns>
        public bool IsBackColorSet()
        {
            // Tests the BackColorFlag bit alone; for example customStyle 0x14 gives true here and
            // false for IsForeColorSet, since 0x14 & 0x2 is 0.
            return (this.customStyle & BackColorFlag) == BackColorFlag;
        }

        /// <summary>
        /// Indicates whether the border is set.
        /// </summary>
        /// <returns>true if the single border is assigned; otherwise, false.</returns>
        public bool IsBorderSet()
        {
            return (this.customStyle & BorderFlag) == BorderFlag;
        }

        /// <summary>
        /// Indicates whether the fore color is set.
        /// </summary>
        /// <returns>true if the fore color is assigned; otherwise, false.</returns>
        public bool IsForeColorSet()
        {
            return (this.customStyle & ForeColorFlag) == ForeColorFlag;
        } 

        /// <summary>
        /// Indicates whether the formatter is set.
        /// </summary>
        /// <returns>true if the formatter is assigned; otherwise, false.</returns>
        public bool IsFormatterSet()
        {
            return (this.customStyle & FormatterFlag) == FormatterFlag;
        }

        /// <summary>
        /// Indicates whether the font style is set.
        /// </summary>
        /// <returns>true if the font style is assigned; otherwise, false.</returns>
        public bool IsFontStyleSet()
        {
            return (this.customStyle & 0x1) == 0x1;
        }

        /// <summary>
        /// These font queries read fontStyle directly and return false when it is null, so they
        /// never throw on an unassigned font style. IsBold and IsItalic are both true for
        /// BoldItalic.
        /// </summary>
        internal bool IsRegular()
        {
            return this.fontStyle != null && fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Regular;
        }

        internal bool IsBold()
        {
            return this.fontStyle != null && (this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Bold || this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.BoldItalic);
        }

        internal bool IsItalic()
        {
            return this.fontStyle != null && (this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.Italic || this.fontStyle.RegularBoldItalic == RegularBoldItalicFontStyle.BoldItalic);
        }

        internal bool IsUnderlined()
        {
            return this.fontStyle != null && this.fontStyle.Underline == UnderlineFontStyle.Underline;
        }

        /// <summary>
        /// Checks for an explicit None, which differs from NotSet: a NotSet underline makes both
        /// IsUnderlined and IsNotUnderlined return false.
        /// </summary>
        internal bool IsNotUnderlined()
        {
            return this.fontStyle != null && this.fontStyle.Underline == UnderlineFontStyle.None;
        }

        internal bool IsStrikeout()
        {
            return this.fontStyle != null && this.fontStyle.Strikeout == StrikeoutFontStyle.Strikeout;
        }

        internal bool IsNotStrikeout()
        {
            return this.fontStyle != null && this.fontStyle.Strikeout == StrikeoutFontStyle.None;
        }

        internal void ClearBackColor()
        {
            this.backColor = Color.Empty;
            this.customStyle &= ~BackColorFlag;
        }

        void SetBackColor(Color value)
        {
            this.backColor = value;
            this.customStyle |= BackColorFlag;
        }

        internal void ClearBorder()
        {
            this.border = null;
            this.customStyle &= ~BorderFlag;
        }

        void SetBorder(IBorder value)
        {
            this.border = value;
            this.customStyle |= BorderFlag;
        }

        /// <summary>
        /// Keeps the value even when none of its parts is set, but the font bit follows
        /// IsFontStyleSet, so a style whose parts are all NotSet counts as unassigned.
        /// </summary>
        void SetSpreadFontStyle(SpreadFontStyle value)
        {
            this.fontStyle = value;
            if (value != null && value.IsFontStyleSet())
            {
                this.customStyle |= 0x1;
            }
            else
            {
                this.customStyle &= ~0x1;
            }
        }

        internal void ClearForeColor()
        {
            this.foreColor = Color.Empty;
            this.customStyle &= ~ForeColorFlag;
        }

        void SetForeColor(Color value)
        {
            this.foreColor = value;
            this.customStyle |= ForeColorFlag;
        }

        internal void ClearFormatter()
        {
            this.formatter = null;
            this.customStyle &= ~FormatterFlag;
        }

        void SetFormatter(IFormatter value)
        {
            this.formatter = value;
            this.customStyle |= FormatterFlag;
        }
        #endregion

        /// <summary>
        /// Writes the version entry first, then one entry for each assigned attribute only; the
        /// deserializing constructor below relies on absent entries leaving attributes unassigned.
        /// </summary>
        void ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("HighlightConditionalFormattingStyleSaveVersion", defaultStyle);

            if (IsBackColorSet())
            {
                info.AddValue("BackColor", this.backColor, typeof(Color));
            }
            if (IsBorderSet())
            {
                info.AddValue("Border", this.border);
            }
            if (IsFontStyleSet())
            {
                info.AddValue("FontStyle", this.fontStyle, typeof(SpreadFontStyle));
            }
            if (IsForeColorSet())
            {
                info.AddValue("ForeColor", this.foreColor, typeof(Color));
            }
            if (IsFormatterSet())
            {
                info.AddValue("Formatter", this.formatter);
            }
        }

        /// <summary>
        /// Reads the version entry, which must exist or GetInt32 throws SerializationException,
        /// then walks every entry and assigns the known names through the property setters, so each
        /// one also sets its flag bit; unknown names are ignored.
        /// </summary>
        private HighlightConditionalFormattingStyle(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("HighlightConditionalFormattingStyleSaveVersion");

            SerializationInfoEnumerator ie = info.GetEnumerator();
            while (ie.MoveNext())
            {
                SerializationEntry se = ie.Current;
                switch (se.Name)
                {
                    case "BackColor":
                        this.BackColor = (Color)se.Value;
                        break;
                    case "Border":
                        this.Border = (IBorder)se.Value;
                        break;
                    case "FontStyle":
                        this.FontStyle = (SpreadFontStyle)se.Value;
                        break;
                    case "ForeColor":
                        this.ForeColor = (Color)se.Value;
                        break;
                    case "Formatter":
                        this.Formatter = (IFormatter)se.Value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Starts from an empty font and sets only the parts this style specifies, so a part the
        /// style leaves NotSet stays unset on the font.
        /// </summary>
        internal Buffalo.Font CreateGrapeCityFont()
        {
            Buffalo.Font font = Buffalo.Font.Empty;
            // FontStyle is non-null whenever the font bit is set, because SetSpreadFontStyle sets
            // that bit only for a non-null value; the strikeout check below depends on this.
            if (IsFontStyleSet())
            {
                // Regular has no Bold or Italic flag to turn on, so the Style attribute is marked
                // through Set instead.
                if (IsRegular())
                    font.Set(GrapeCity.Spreadsheet.FontAttributes.Style);
                if (IsItalic())
                    font.Italic = true;
                if (IsBold())
                    font.Bold = true;
                // Underline maps to Single, an explicit None maps to None, and NotSet leaves the
                // font's underline untouched.
                if (IsUnderlined())
                    font.Underline = Buffalo.UnderlineStyle.Single;
                else if (IsNotUnderlined())
                    font.Underline = Buffalo.UnderlineStyle.None;
                // NotSet leaves strikethrough untouched; any other value sets it, true only for
                // Strikeout.
                if (FontStyle.Strikeout != StrikeoutFontStyle.NotSet)
                    font.Strikethrough = FontStyle.Strikeout == StrikeoutFontStyle.Strikeout;
            }
            // The fore color travels inside the font, which is rebuilt with the converted color.
            if (IsForeColorSet())
                font = Buffalo.Win.StyleUtils.CreateFontWithColor(ref font, Buffalo.Win.SCStyleExtensions.ToColorData(ForeColor));
            return font;
        }

        /// <summary>
        /// Builds a differential format from the workbook's styles with fill, border and number
        /// formatter for the assigned attributes only. The font is always assigned, even as an
        /// empty font when neither a font style nor a fore color is set.
        /// </summary>
        internal GrapeCity.Spreadsheet.DifferentialFormat CreateDifferentialFormat(SpreadWorkbookImpl workbook)
        {
            Buffalo.Styles styles = workbook.Styles;
            Buffalo.DifferentialFormat diffFormat = styles.CreateDifferentialFormat();
            if (IsBackColorSet())
                diffFormat.Fill = Buffalo.Win.SCStyleExtensions.GetFillFromBackColor(BackColor);

            diffFormat.Font = CreateGrapeCityFont();

            if (IsBorderSet())
                diffFormat.Border = DifferentialFormatExtensions.ToBorder(border);

            if (IsFormatterSet())
            {
                NumberFormatExtendData extendData = new NumberFormatExtendData();
                extendData.Formatter = Formatter;
                diffFormat.SetFormatExtendData(extendData);
            }

            return diffFormat;
        }
        #endregion
    }
}//end of Namespace FarPoint.Win.Spread
