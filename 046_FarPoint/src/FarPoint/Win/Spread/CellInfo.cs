/*
 * Holds a snapshot of one spreadsheet cell: raw value, style, formula, note, tag, link
 * coordinates, spans, format settings and conditional formats, plus optional sticky-note,
 * sparkline, aggregation and error data. The constructors form a chain. Shorter overloads fill in
 * defaults (-1 for no link, spans of 1, null sheet and formats) and forward to the
 * thirteen-argument constructor, which does all the copying. Longer overloads reach that
 * constructor directly or through another overload and then set their extra fields. Conditional
 * formats are cloned on the way in, so the instance never shares them with the caller.
 * PrepareForSerialization sets aside a tag or value that cannot be serialized, and
 * RestoreAfterSerialization puts it back, so the two bracket each serialization pass.
 */
using System;
using FarPoint.Win.Spread.Model;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization.Formatters;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    [Serializable()]
    public class CellInfo
    {
        #region Members
        /// <summary>
        /// Raw cell value. FormattedValue turns it into text, and serialization may set it aside
        /// for a while when its type is not serializable.
        /// </summary>
        object value;
        StyleInfo style;
        /// <summary>
        /// Zero-based link coordinates. A value of -1 in either one means there is no link, and
        /// GetLinkString then returns null.
        /// </summary>
        int linkRow = -1;
        int linkCol = -1;
        string formula;
        string note;
        string aggregationFormatString;
        /// <summary>
        /// Stays None unless the aggregation constructor overload or the AggregationType setter
        /// assigns it.
        /// </summary>
        FarPoint.Win.Spread.Model.AggregationType aggregationType  = FarPoint.Win.Spread.Model.AggregationType.None;
        StickyNoteStyleInfo noteStyle;

        SparklineInfo sparklineInfo;

        string errorText;

        string formatString;
        IFormatProvider formatInfo;
        object tag;
        /// <summary>
        /// Only the sheet's name is kept, not the SheetView itself. It stays null when no sheet is
        /// passed to the constructor.
        /// </summary>
        string sheetName;
        /// <summary>
        /// Spans default to one cell each way. The full constructor overwrites both with its
        /// arguments.
        /// </summary>
        int rowSpan = 1;
        int colSpan = 1;

        /// <summary>
        /// Holds clones, never the caller's array or elements. A null value means there are no
        /// conditional formats.
        /// </summary>
        ConditionalFormat[] conditionalFormatting;
        #endregion

		/// <summary>
		/// Leaves every field at its declared default: no link, spans of 1, aggregation None, and
		/// everything else null.
		/// </summary>
		internal CellInfo()
		{

		}

        /// <summary>
        /// Runs the thirteen-argument constructor first, then stores the error text.
        /// </summary>
        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, string errorText) : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats)
        {
            this.errorText = errorText;
        }

        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats)
        {
            this.value = rawValue;
            this.style = style;
            this.formula = formula;
            this.note = note;
            this.tag = tag;
            this.formatString = formatString;
            this.formatInfo = formatInfo;
            this.linkRow = rowLink;
            this.linkCol = columnLink;
            // A null sheet leaves sheetName null.
            if (sheet != null)
            {
                this.sheetName = sheet.SheetName;
            }
            this.rowSpan = rowSpan;
            this.colSpan = columnSpan;
            // Clone is called on each element, so every element must be non-null. A null array
            // leaves conditionalFormatting null.
            if (formats != null)
            {
                conditionalFormatting = new ConditionalFormat[formats.GetLength(0)];
                for (int i = 0; i < formats.GetLength(0); i++)
                {
                    conditionalFormatting[i] = (ConditionalFormat)formats[i].Clone();
                }
            }

        }


        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, AggregationType aggregationType, string aggregationFormatString)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats)
        {
            this.aggregationType = aggregationType;
            this.aggregationFormatString = aggregationFormatString;
        }

        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo noteStyleInfo)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats)
        {
            this.noteStyle = noteStyleInfo;
        }

        /// <summary>
        /// Chains through the sticky-note overload, so the note style is already set when the
        /// sparkline is stored.
        /// </summary>
        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo noteStyleInfo, SparklineInfo sparklineInfo)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats, noteStyleInfo)
        {
            this.sparklineInfo = sparklineInfo;
        }

        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan, ConditionalFormat[] formats, FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo noteStyleInfo, SparklineInfo sparklineInfo, string errorText)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, formats, noteStyleInfo, sparklineInfo)
        {
            this.errorText = errorText;
        }

        /// <summary>
        /// Passes null formats, so no conditional formatting is copied.
        /// </summary>
        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet, int rowSpan, int columnSpan)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, rowSpan, columnSpan, null)
        {
        }

        /// <summary>
        /// Defaults both spans to 1.
        /// </summary>
        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink, string formatString, IFormatProvider formatInfo, SheetView sheet)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, formatString, formatInfo, sheet, 1, 1)
        {
        }


        public CellInfo(object rawValue)
            : this(rawValue, null)
        {
        }


        public CellInfo(object rawValue, StyleInfo style)
            : this(rawValue, style, null)
        {
        }


        public CellInfo(object rawValue, StyleInfo style, string formula)
            : this(rawValue, style, formula, null)
        {
        }


        /// <summary>
        /// Supplies no tag and -1 link coordinates. The chain then adds a null format string,
        /// format provider and sheet, spans of 1, and null formats.
        /// </summary>
        public CellInfo(object rawValue, StyleInfo style, string formula, string note)
            : this(rawValue, style, formula, note, null, -1, -1)
        {
        }


        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag)
            : this(rawValue, style, formula, note, tag, -1, -1)
        {
        }


        public CellInfo(object rawValue, StyleInfo style, string formula, string note, object tag, int rowLink, int columnLink)
            : this(rawValue, style, formula, note, tag, rowLink, columnLink, null, null, null)
        {
        }

        /// <summary>
        /// Get or set the SheetName.
        /// </summary>
        public string SheetName
        {
            get { return sheetName; }
            set { sheetName = value; }
        }

        /// <summary>
        /// Stored by reference, with no copy.
        /// </summary>
        public SparklineInfo SparklineInfo
        {
            get { return sparklineInfo; }
            set { sparklineInfo = value; }
        }

        #region Properties


        /// <summary>
        /// Gets or sets the format string.
        /// </summary>

        public string FormatString
        {
            get
            {
                return (formatString);
            }
            set
            {
                formatString = value;
            }
        }


        /// <summary>
        /// Gets or sets the Aggregation type.
        /// </summary>
        
        public AggregationType AggregationType
        {
            get { return aggregationType; }
            set { aggregationType = value; }
        }


        /// <summary>
        /// Gets or sets the Aggregation format string.
        /// </summary>
        public string AggregationFormatString
        {
            get { return aggregationFormatString; }
            set { aggregationFormatString = value; }
        }


        /// <summary>
        /// Gets or sets the format information.
        /// </summary>

        public IFormatProvider FormatInfo
        {
            get
            {
                return (formatInfo);
            }
            set
            {
                formatInfo = value;
            }
        }


        /// <summary>
        /// Gets or sets the note.
        /// </summary>

        public string Note
        {
            get
            {
                return (note);
            }
            set
            {
                note = value;
            }
        }


        /// <summary>
        /// Gets or sets the error text.
        /// </summary>

        public string ErrorText
        {
            get { return errorText; }
            set { errorText = value; }
        }


        /// <summary>
        /// Gets or sets the note style.
        /// </summary>
        public NoteStyle NoteStyle
        {
            get
            {
                // Without a style there is nowhere to keep the note style. The getter then reports
                // PopupNote and the setter drops the value.
                if (style == null)
                {
                    return NoteStyle.PopupNote;
                }
                return style.NoteStyle;
            }
            set
            {
                if (style != null)
                {
                    style.NoteStyle = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the sticky note style.
        /// </summary>
        public FarPoint.Win.Spread.DrawingSpace.StickyNoteStyleInfo NoteStyleInfo
        {
            get { return noteStyle; }
            set { noteStyle = value; }
        }


        /// <summary>
        /// Gets o rsets the tag.
        /// </summary>

        public object Tag
        {
            get
            {
                return (tag);
            }
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// These hold the tag and value while they are removed for serialization. They are marked
        /// NonSerialized so they are not written themselves.
        /// </summary>
        [NonSerialized]
        private object tagData;
        [NonSerialized]
        private object valueData;

        /// <summary>
        /// Invokes before serialization. This verifies the tag and cleans up it when it is not serializable.
        /// </summary>
        /// <remarks>
        ///  <para>This method erases the tag object and the value when they are not serializable.</para>
        /// </remarks>
        /// <param name="context"><see cref="StreamingContext"/> instance.</param>
        [System.Runtime.Serialization.OnSerializingAttribute]
        internal void PrepareForSerialization(StreamingContext context)
        {
            // Clears anything left over from an earlier pass before deciding whether to set the
            // tag aside.
            tagData = null;
            if (tag != null)
            {
                // A type flagged as serializable may still fail on its contents, so a trial write
                // to a memory stream decides.
                var serializable = tag.GetType().IsSerializable || tag is ISerializable;
                if (serializable)
                {
                    MemoryStream ms = null;

                    try
                    {
                        ms = new System.IO.MemoryStream();
                        bool serialized = false;
                        // The first attempt uses DataContractSerializer, typed as object, with the
                        // shared Spread data contract resolver.
                        DataContractSerializer ser = new DataContractSerializer(typeof(object), new DataContractSerializerSettings
                        {
                            DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver
                        });
                        try
                        {
                            ser.WriteObject(ms, tag);
                            serialized = true;
                        }
                        catch (Exception)
                        {
                            // Discards any partial output before the BinaryFormatter fallback
                            // writes to the same stream.
                            ms.SetLength(0);
                        }

                        if (!serialized)
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Serialize(ms, tag);
                        }
                    }
                    catch
                    {
                        // Any failure here, including one from BinaryFormatter, marks the tag as
                        // not serializable.
                        serializable = false;
                    }
                    finally
                    {
                        ms?.Close();
                    }
                }

                // Moves the tag into tagData and nulls it, so the enclosing serialization writes a
                // null tag.
                if (!serializable)
                {
                    tagData = tag;
                    tag = null;
                }
            }

            // The value is judged only by its type flags, with no trial write. An unserializable
            // value is set aside the same way as the tag.
            if (Value != null)
            {
                var serializableValue = Value.GetType().IsSerializable || Value is ISerializable;

                if (!serializableValue)
                {
                    valueData = Value;
                    Value = null;
                }
            }
        }

        /// <summary>
        /// Invoked after serialization. This restores the tag object if it was erased before serialized.
        /// </summary>
        /// <param name="context"><see cref="StreamingContext"/> instance.</param>
        [System.Runtime.Serialization.OnSerializedAttribute]
        internal void RestoreAfterSerialization(StreamingContext context)
        {
            // Puts back what PrepareForSerialization removed and clears the holders, leaving the
            // cell as it was before serialization.
            if (tagData != null)
            {
                tag = tagData;
                tagData = null;
            }

            if (valueData != null)
            {
                Value = valueData;
                valueData = null;
            }
        }

        /// <summary>
        ///  <para>This property specifies the conditional formattings.</para>
        /// </summary>
        public ConditionalFormat[] ConditionalFormats
        {
            get { return conditionalFormatting; }
            set
            {
                // Same cloning as in the constructor: a new array holding a clone of each element,
                // or null when null is assigned.
                if (value != null)
                {
                    conditionalFormatting = new ConditionalFormat[value.GetLength(0)];
                    for (int i = 0; i < value.GetLength(0); i++)
                    {
                        conditionalFormatting[i] = (ConditionalFormat)value[i].Clone();
                    }
                }
                else
                {
                    conditionalFormatting = null;
                }
            }
        }

        /// <summary>
        /// Gets the link as an absolute cell reference.
        /// </summary>
        /// <remarks>Example formats: "$A$5", "$A$1".</remarks>
        public string GetLinkString()
        {
            // A value of -1 in either coordinate means no link.
            if (this.linkRow == -1 || linkCol == -1)
            {
                return null;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Converts the zero-based column to one-based bijective base 26. The loop emits
            // letters from least to most significant, hence the reversal below. Example: linkCol
            // 27 gives c=28, letter (27%26)=B, then c=27/26=1, letter A, then c=0. Reversed this
            // reads AB, and with linkRow 4 the result is $AB$5.
            int c = linkCol + 1;
            sb.Append("$");
            System.Text.StringBuilder colStringBuilder = new System.Text.StringBuilder();

            for (; c > 0; c = (c - 1) / 26)
            {
                colStringBuilder.Append((char)(65 + (c - 1) % 26));
            }

            // Reverses the letters in place by swapping the two ends and moving toward the middle.
            for (int i = 0; i < colStringBuilder.Length / 2; i++)
            {
                char temp = colStringBuilder[i];
                colStringBuilder[i] = colStringBuilder[colStringBuilder.Length - i - 1];
                colStringBuilder[colStringBuilder.Length - i - 1] = temp;
            }
            sb.Append(colStringBuilder.ToString());
            sb.Append("$");
            sb.Append((linkRow + 1).ToString());
            return sb.ToString();
        }

        /// <summary>
        /// The style is held by reference, and the NoteStyle property reads and writes through it.
        /// </summary>
        public StyleInfo Style
        {
            get { return style; }
            set { style = value; }
        }

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        /// <summary>
        /// Gets the formatted value.
        /// </summary>
        public string FormattedValue
        {
            get
            {
                // When the style has a formatter, the raw value is formatted by it. Otherwise the
                // value's ToString is used, and a null value gives an empty string.
                if (style != null && style.Formatter != null)
                {
                    //using real value
                    return style.Formatter.Format(value);
                }
                return value != null ? value.ToString() : string.Empty;
            }
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
            }
        }

        public int LinkRow
        {
            get { return linkRow; }
            set { linkRow = value; }
        }

        public int LinkColumn
        {
            get { return linkCol; }
            set { linkCol = value; }
        }

        /// <summary>
        /// Spans are stored as given, with no range check.
        /// </summary>
        public int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; }
        }

        public int ColumnSpan
        {
            get { return colSpan; }
            set { colSpan = value; }
        }
        #endregion
    }
}
