/*
 * Resolves a chart data field's formula into a flat list of values and hands them to the chart
 * through several interfaces. Parsing and reading happen lazily, in that order: Segments parses
 * the formula into pieces on first use, and Values walks those pieces, reading sheet cells in the
 * chosen orientation and converting each value for the data type. Both results are cached.
 * SetDirty drops both caches, ClearCache and FireDataFieldChanged drop only the values, and the
 * property setters decide which of these run. The matrix, min/max and date-check members all work
 * from the same cached values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// One field of the data of a chart series (its values, its category names or its name), given
    /// by a formula: cell ranges of the sheets of a spread (Sheet1!$B$2:$B$5), array constants
    /// ({1,2,3}), numbers or quoted strings, separated by commas. The values are read from the
    /// cells in the direction of <see cref="DataOrientation"/> and cached until the field is set
    /// dirty; the chart reads them as a one-row matrix.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SeriesDataFieldConverter))]
    public class SeriesDataField : FarPoint.Win.Chart.IMatrixData, FarPoint.Win.Chart.IChartSupportDataSource, ISerializable, IXmlSerializable
    {
        /// <summary>
        /// Only the property setter marks the field dirty; the serialization constructor does not
        /// restore this field, so after binary deserialization it stays null until Spread is
        /// assigned.
        /// </summary>
        private RalraNo spread;
        private string fieldName;
        private string formula;
        private SegmentDataType dataType;
        private ChartDataSetting dataSetting;
        private DataOrientation dataOrientation = DataOrientation.Vertical;
        private bool visible = true;
        /// <summary>
        /// Set when the formula fails to parse or a range has no sheet; nothing in this class ever
        /// resets it to false.
        /// </summary>
        private bool referenceError;
        /// <summary>
        /// Both caches are derived data and are not serialized; after deserialization they are null
        /// and get rebuilt on first access.
        /// </summary>
        [NonSerialized]
        private List<ISegmentData> segments;
        [NonSerialized]
        private List<object> cache;

        /// <summary>Occurs when the values or the formula of the field change.</summary>
        public event EventHandler<DataFieldChangedEventArgs> DataChanged;

        /// <summary>
        /// Leaves spread, name and formula null; Segments then parses a null formula, with whatever
        /// result the parser gives for it.
        /// </summary>
        public SeriesDataField()
        {
            this.dataSetting = new ChartDataSetting();
        }

        public SeriesDataField(RalraNo spread, string fieldName, string formula)
            : this(spread, fieldName, formula, SegmentDataType.Number, new ChartDataSetting(), DataOrientation.Vertical)
        {
        }

        public SeriesDataField(RalraNo spread, string fieldName, string formula, SegmentDataType dataType)
            : this(spread, fieldName, formula, dataType, new ChartDataSetting(), DataOrientation.Vertical)
        {
        }

        public SeriesDataField(RalraNo spread, string fieldName, string formula, SegmentDataType dataType, ChartDataSetting dataSetting)
            : this(spread, fieldName, formula, dataType, dataSetting, DataOrientation.Vertical)
        {
        }

        /// <summary>
        /// A null dataSetting is replaced by a new default one, so the rest of the class can
        /// usually rely on it being set.
        /// </summary>
        public SeriesDataField(RalraNo spread, string fieldName, string formula, SegmentDataType dataType, ChartDataSetting dataSetting, DataOrientation dataOrientation)
        {
            this.spread = spread;
            this.fieldName = fieldName;
            this.formula = formula;
            this.dataType = dataType;
            this.dataSetting = dataSetting ?? new ChartDataSetting();
            this.dataOrientation = dataOrientation;
        }

        /// <summary>
        /// Reads the same keys GetObjectData writes; renaming a key on one side breaks loading of
        /// data saved by the other.
        /// </summary>
        protected SeriesDataField(SerializationInfo info, StreamingContext context)
        {
            this.fieldName = info.GetString("FieldName");
            this.formula = info.GetString("Formula");
            this.dataType = (SegmentDataType)info.GetValue("DataType", typeof(SegmentDataType));
            this.dataOrientation = (DataOrientation)info.GetValue("DataOrientation", typeof(DataOrientation));
            this.visible = info.GetBoolean("Visible");
            this.dataSetting = (ChartDataSetting)info.GetValue("DataSetting", typeof(ChartDataSetting));
        }

        #region Properties

        /// <summary>Gets or sets the spread whose sheets the formula refers to.</summary>
        [Browsable(false)]
        public RalraNo Spread
        {
            get { return this.spread; }
            set
            {
                // Reference comparison: assigning the same spread again keeps the caches.
                if (this.spread != value)
                {
                    this.spread = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>Gets the name of the field.</summary>
        public string FieldName
        {
            get { return this.fieldName; }
        }

        /// <summary>Gets or sets the formula the values come from.</summary>
        public string Formula
        {
            get { return this.formula; }
            set
            {
                if (this.formula != value)
                {
                    // SetDirty must run before the event, so handlers that read values get ones
                    // from the new formula rather than stale cached ones.
                    this.formula = value;
                    this.SetDirty();
                    this.OnDataChanged(new DataFieldChangedEventArgs(true));
                }
            }
        }

        /// <summary>Gets or sets whether the values are read as numbers, as text or as point positions.</summary>
        public SegmentDataType DataType
        {
            get { return this.dataType; }
            set
            {
                if (this.dataType != value)
                {
                    // A change of type changes every converted value, so both caches are dropped,
                    // not only the values.
                    this.dataType = value;
                    this.SetDirty();
                    this.OnDataChanged(DataFieldChangedEventArgs.Empty);
                }
            }
        }

        /// <summary>Gets or sets how empty and hidden cells are read.</summary>
        public ChartDataSetting DataSetting
        {
            get { return this.dataSetting; }
            set
            {
                // Marks dirty even when the same setting object is assigned again; unlike the
                // other setters, no DataChanged is raised.
                this.dataSetting = value ?? new ChartDataSetting();
                this.SetDirty();
            }
        }

        /// <summary>Gets or sets the direction the values run through the cells of a range.</summary>
        public DataOrientation DataOrientation
        {
            get { return this.dataOrientation; }
            set
            {
                // Changing direction reorders the values without changing the formula, so no
                // DataChanged is raised here.
                if (this.dataOrientation != value)
                {
                    this.dataOrientation = value;
                    this.SetDirty();
                }
            }
        }

        /// <summary>Gets or sets whether the field is shown by the chart.</summary>
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

        /// <summary>Gets or sets whether the formula refers to something that does not exist (a removed sheet).</summary>
        [Browsable(false)]
        public bool ReferenceError
        {
            get { return this.referenceError; }
            set { this.referenceError = value; }
        }

        /// <summary>Gets the pieces the formula consists of.</summary>
        [Browsable(false)]
        public List<ISegmentData> Segments
        {
            get
            {
                // Parses lazily; stays cached until SetDirty or UpdateCacheRanges clears it.
                if (this.segments == null)
                {
                    this.segments = this.ParseSegments();
                }
                return this.segments;
            }
        }

        /// <summary>Gets the number of values.</summary>
        public int Count
        {
            get { return this.Values.Count; }
        }

        /// <summary>Gets the number of rows of the field seen as a matrix: the cell rows (or columns, across the orientation) its ranges span.</summary>
        public int RowCount
        {
            // Takes the widest range across the orientation, and non-range pieces count as 1. For
            // example, with Vertical orientation, Sheet1!$B$2:$D$5 has ColumnCount 3, so RowCount
            // is 3; with no pieces it is 0.
            get
            {
                int rows = 0;
                foreach (ISegmentData segment in this.Segments)
                {
                    SheetCellRange range = segment as SheetCellRange;
                    int across = range == null ? 1 : (this.dataOrientation == DataOrientation.Vertical ? range.ColumnCount : range.RowCount);
                    rows = Math.Max(rows, across);
                }
                return rows;
            }
        }

        /// <summary>
        /// For the chart, the field is a single row whose columns are the values, so a field of 4
        /// values is a 1-by-4 matrix.
        /// </summary>
        int FarPoint.Win.Chart.IMatrixData.ColumnCount
        {
            get { return this.Count; }
        }

        int FarPoint.Win.Chart.IMatrixData.RowCount
        {
            get { return this.Count == 0 ? 0 : 1; }
        }

        /// <summary>
        /// The row is ignored because the matrix has at most one row.
        /// </summary>
        object FarPoint.Win.Chart.IMatrixData.GetValue(int row, int column)
        {
            return this.GetValue(column);
        }

        #endregion

        #region Values

        private List<object> Values
        {
            get
            {
                // Built lazily from Segments; cleared by SetDirty, ClearCache, UpdateCacheRanges
                // and FireDataFieldChanged.
                if (this.cache == null)
                {
                    this.cache = this.ReadValues();
                }
                return this.cache;
            }
        }

        /// <summary>Gets the value at the index (null for an empty cell).</summary>
        public object GetValue(int index)
        {
            List<object> values = this.Values;
            // Out-of-range indexes return null instead of throwing, the same as an empty cell.
            return index >= 0 && index < values.Count ? values[index] : null;
        }

        private List<object> ReadValues()
        {
            List<object> values = new List<object>();
            // Values of all pieces are appended in formula order. With AutoIndex the number is
            // values.Count + 1, so numbering continues across pieces: three constants followed by
            // a two-cell range give 1, 2, 3, 4, 5.
            foreach (ISegmentData segment in this.Segments)
            {
                SheetCellRange range = segment as SheetCellRange;
                if (range != null)
                {
                    this.ReadRange(range, values);
                }
                else
                {
                    for (int i = 0; i < segment.Count; i++)
                    {
                        values.Add(this.dataType == SegmentDataType.AutoIndex ? (double)(values.Count + 1) : this.Convert(segment.GetValue(i)));
                    }
                }
            }
            return values;
        }

        private void ReadRange(SheetCellRange range, List<object> values)
        {
            SheetView sheet = range.SheetView;
            // A range whose sheet no longer exists adds no values and flags the field, so later
            // pieces shift left in the list.
            if (sheet == null)
            {
                this.referenceError = true;
                return;
            }
            // A null setting counts as showing hidden cells.
            bool showHidden = this.dataSetting == null || this.dataSetting.ShowHiddenData;
            // End bounds are clamped to the sheet size, so a range reaching past the last row or
            // column only reads the cells that exist.
            int rowEnd = Math.Min(range.Row + range.RowCount, sheet.RowCount);
            int columnEnd = Math.Min(range.Column + range.ColumnCount, sheet.ColumnCount);
            // Vertical reads column by column: B2:C3 gives B2, B3, C2, C3. Horizontal reads row by
            // row: B2, C2, B3, C3.
            if (this.dataOrientation == DataOrientation.Vertical)
            {
                for (int c = range.Column; c < columnEnd; c++)
                {
                    // A hidden column is skipped whole; hidden cells add no entry at all, so
                    // AutoIndex numbers stay gapless.
                    if (!showHidden && !sheet.GetColumnVisible(c))
                    {
                        continue;
                    }
                    for (int r = range.Row; r < rowEnd; r++)
                    {
                        if (showHidden || sheet.GetRowVisible(r))
                        {
                            values.Add(this.dataType == SegmentDataType.AutoIndex ? (double)(values.Count + 1) : this.Convert(sheet.GetValue(r, c)));
                        }
                    }
                }
            }
            else
            {
                for (int r = range.Row; r < rowEnd; r++)
                {
                    if (!showHidden && !sheet.GetRowVisible(r))
                    {
                        continue;
                    }
                    for (int c = range.Column; c < columnEnd; c++)
                    {
                        if (showHidden || sheet.GetColumnVisible(c))
                        {
                            values.Add(this.dataType == SegmentDataType.AutoIndex ? (double)(values.Count + 1) : this.Convert(sheet.GetValue(r, c)));
                        }
                    }
                }
            }
        }

        /// <summary>Text fields keep text; number fields turn numbers and numeric text into doubles (other values count as empty, or zero with NotANumberAsZero).</summary>
        private object Convert(object value)
        {
            // An empty cell becomes 0.0 only for Number fields with the Zero empty style;
            // otherwise it stays null, which the chart sees as missing.
            if (value == null)
            {
                return this.dataType == SegmentDataType.Number && this.dataSetting != null && this.dataSetting.EmptyValueStyle == EmptyValueStyle.Zero ? 0.0 : null;
            }
            // Text fields keep any value as text in the current culture and never reach the
            // numeric steps below.
            if (this.dataType == SegmentDataType.Text)
            {
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            // Dates become their OLE Automation day number, so they can be plotted and later
            // checked by CanConvertToDateTime.
            if (value is DateTime)
            {
                return ((DateTime)value).ToOADate();
            }
            if (value is bool)
            {
                return (bool)value ? 1.0 : 0.0;
            }
            // Strings are excluded here so they are parsed with the current culture below instead
            // of the invariant one. A conversion that throws FormatException or
            // InvalidCastException falls through to the final fallback.
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
            double d;
            // Numeric text follows the user's culture: "3.5" gives 3.5 where the decimal separator
            // is a point.
            if (value is string && double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
            {
                return d;
            }
            // Anything still unconverted, such as "abc", becomes 0.0 with NotANumberAsZero,
            // otherwise null.
            return this.dataSetting != null && this.dataSetting.NotANumberAsZero ? 0.0 : null;
        }

        #endregion

        #region Formula

        private List<ISegmentData> ParseSegments()
        {
            bool refersToOtherSheet;
            bool error;
            // The other-sheet flag from the parser is not used; only the error flag matters here.
            List<ISegmentData> result = FormulaSegmentParser.Parse(this.formula, this.spread, null, out refersToOtherSheet, out error);
            if (error)
            {
                this.referenceError = true;
            }
            return result;
        }

        /// <summary>Returns the formula as it is kept for code generation (the formula, or empty).</summary>
        internal object GetFormulaOrValue()
        {
            return this.formula ?? string.Empty;
        }

        /// <summary>Points the references to a sheet of the old name at the given sheet (its copy) and reads the values again.</summary>
        internal void ReplaceSheet(string oldSheetName, SheetView sheet)
        {
            if (string.IsNullOrEmpty(this.formula) || string.IsNullOrEmpty(oldSheetName) || sheet == null)
            {
                return;
            }
            string newName = sheet.SheetName;
            // The quoted form is replaced first, with embedded quotes doubled as in formula
            // syntax; the new name is always written quoted, so names with spaces stay valid.
            string quotedOld = "'" + oldSheetName.Replace("'", "''") + "'!";
            string quotedNew = "'" + newName.Replace("'", "''") + "'!";
            string text = this.formula.Replace(quotedOld, quotedNew);
            // The lookbehind keeps the unquoted match from hitting a longer name or the quoted
            // text just written. With old name Sheet1, "Sheet1!$A$1" is replaced, but
            // "MySheet1!A1" is left alone.
            text = Regex.Replace(text, @"(?<![\w'])" + Regex.Escape(oldSheetName) + "!", quotedNew);
            // Assigning through the property marks the field dirty and raises DataChanged when the
            // text actually changed.
            this.Formula = text;
        }

        #endregion

        #region Changes

        /// <summary>Drops the parsed pieces and the cached values, so they are read again on the next use.</summary>
        internal void SetDirty()
        {
            this.segments = null;
            this.cache = null;
        }

        /// <summary>Drops the cached values (the pieces stay).</summary>
        internal void ClearCache()
        {
            this.cache = null;
        }

        /// <summary>Parses the formula again, so the ranges follow renamed or restored sheets, and clears the values.</summary>
        internal void UpdateCacheRanges()
        {
            // Reading Segments right away forces the parse now, so ReferenceError reflects the
            // current sheets before any value is requested.
            this.segments = null;
            this.cache = null;
            List<ISegmentData> unused = this.Segments;
        }

        /// <summary>Raises <see cref="DataChanged"/>.</summary>
        internal void OnDataChanged(DataFieldChangedEventArgs e)
        {
            if (this.DataChanged != null)
            {
                // A null argument is sent as Empty, so handlers always get a non-null argument.
                this.DataChanged(this, e ?? DataFieldChangedEventArgs.Empty);
            }
        }

        /// <summary>Clears the cached values and raises <see cref="DataChanged"/>.</summary>
        internal void FireDataFieldChanged(DataFieldChangedEventArgs e)
        {
            // Only the values are dropped: the ranges are unchanged, but the cell contents have
            // changed.
            this.cache = null;
            this.OnDataChanged(e);
        }

        #endregion

        #region IChartSupportDataSource

        bool FarPoint.Win.Chart.IChartSupportDataSource.CanConvertToDateTime()
        {
            // Non-double values (nulls and text) are ignored, so an empty field returns true; a
            // single double outside the bounds below makes it false.
            foreach (object v in this.Values)
            {
                if (v is double && (((double)v) < -657435.0 || ((double)v) > 2958465.99999999))
                {
                    return false;
                }
            }
            return true;
        }

        bool FarPoint.Win.Chart.IChartSupportDataSource.ContainsDateTimeOnly()
        {
            // Checks the raw cell values, not the converted ones, and ignores the hidden-cell
            // setting; any piece that is not a range with a sheet makes the answer false.
            foreach (ISegmentData segment in this.Segments)
            {
                SheetCellRange range = segment as SheetCellRange;
                SheetView sheet = range == null ? null : range.SheetView;
                if (sheet == null)
                {
                    return false;
                }
                for (int r = range.Row; r < Math.Min(range.Row + range.RowCount, sheet.RowCount); r++)
                {
                    for (int c = range.Column; c < Math.Min(range.Column + range.ColumnCount, sheet.ColumnCount); c++)
                    {
                        object v = sheet.GetValue(r, c);
                        // Empty cells are allowed; any other non-date value fails the check.
                        if (v != null && !(v is DateTime))
                        {
                            return false;
                        }
                    }
                }
            }
            // A field of only empty cells is not treated as date-only; Count must be above zero.
            return this.Count > 0;
        }

        double FarPoint.Win.Chart.IChartSupportDataSource.GetMinValue()
        {
            // NaN marks "nothing seen yet"; a field with no numeric values returns 0 instead of
            // NaN.
            double min = double.NaN;
            foreach (double d in ((FarPoint.Win.Chart.IChartSupportDataSource)this).GetDoubleEnumerable())
            {
                if (double.IsNaN(min) || d < min) min = d;
            }
            return double.IsNaN(min) ? 0 : min;
        }

        double FarPoint.Win.Chart.IChartSupportDataSource.GetMaxValue()
        {
            double max = double.NaN;
            foreach (double d in ((FarPoint.Win.Chart.IChartSupportDataSource)this).GetDoubleEnumerable())
            {
                if (double.IsNaN(max) || d > max) max = d;
            }
            return double.IsNaN(max) ? 0 : max;
        }

        IEnumerable<double> FarPoint.Win.Chart.IChartSupportDataSource.GetDoubleEnumerable()
        {
            // Only converted doubles are yielded, so Text fields and empty cells contribute
            // nothing to min and max.
            foreach (object v in this.Values)
            {
                if (v is double)
                {
                    yield return (double)v;
                }
            }
        }

        double FarPoint.Win.Chart.IChartSupportDataSource.GetDoubleValue(int index)
        {
            object v = this.GetValue(index);
            // Null, text and out-of-range indexes all give NaN, which the chart reads as no point.
            return v is double ? (double)v : double.NaN;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Neither the spread nor ReferenceError is stored; both have to be restored by the owner
        /// after loading.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FieldName", this.fieldName);
            info.AddValue("Formula", this.formula);
            info.AddValue("DataType", this.dataType);
            info.AddValue("DataOrientation", this.dataOrientation);
            info.AddValue("Visible", this.visible);
            info.AddValue("DataSetting", this.dataSetting);
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Missing attributes leave the current values; an unknown enum name makes Enum.Parse
        /// throw. DataSetting is neither read nor written in XML.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            this.fieldName = reader.GetAttribute("fieldName");
            this.formula = reader.GetAttribute("formula");
            string type = reader.GetAttribute("dataType");
            if (type != null)
            {
                this.dataType = (SegmentDataType)Enum.Parse(typeof(SegmentDataType), type);
            }
            string orientation = reader.GetAttribute("dataOrientation");
            if (orientation != null)
            {
                this.dataOrientation = (DataOrientation)Enum.Parse(typeof(DataOrientation), orientation);
            }
            string vis = reader.GetAttribute("visible");
            if (vis != null)
            {
                this.visible = bool.Parse(vis);
            }
            // Must be read before ReadStartElement, since after it the reader has moved past the
            // start tag; only a non-empty element has an end tag to consume.
            bool empty = reader.IsEmptyElement;
            reader.ReadStartElement("SeriesDataField");
            if (!empty)
            {
                reader.ReadEndElement();
            }
            // Drops caches left from before the load, so the values are rebuilt from the loaded
            // formula.
            this.SetDirty();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("SeriesDataField");
            // Null name and formula are omitted; on reading, GetAttribute returns null for them
            // again.
            if (this.fieldName != null)
            {
                writer.WriteAttributeString("fieldName", this.fieldName);
            }
            if (this.formula != null)
            {
                writer.WriteAttributeString("formula", this.formula);
            }
            writer.WriteAttributeString("dataType", this.dataType.ToString());
            writer.WriteAttributeString("dataOrientation", this.dataOrientation.ToString());
            writer.WriteAttributeString("visible", this.visible.ToString());
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Shows the formula, or an empty string when it is null, for example where a property grid
        /// displays the field.
        /// </summary>
        public override string ToString()
        {
            return this.formula ?? string.Empty;
        }
    }
}
