using System;

using System.Xml;
using System.Runtime.Serialization;
using System.Collections;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
using _B = GrapeCity.Spreadsheet.Win.ConditionalFormatting;

#pragma warning disable 0618
#pragma warning disable 0619
#pragma warning disable 0169
#pragma warning disable 0414

namespace FarPoint.Win.Spread.Model
{
	/// <summary>
	/// Row, column, cell and sheet-default styles and parse formats are stored in _worksheet, not
	/// in this object. The buffers inherited from the base class hold styles only between
	/// deserialization or detachment and the next AttachWorkSheet, and during GetObjectData. Most
	/// members dereference _worksheet without a null check, so a worksheet must be attached before
	/// they run.
	/// </summary>
	[Serializable]
    internal class WorksheetStyleModel : DefaultSheetStyleModel, IRangeSupport, IDeferredSerialization, ISerializeSupport2, ISerializeSupport, IFilteredRowSupport3, IFilteredRowSupport2, IFilteredRowSupport, IOptimizedFilterStyleModel, ICellStyleQuery, ISheetStyleModelTableSupport, ICompositeStyleSource, IDeserializationCallback, IStyleIdHolder, ISupportIgnoreCreateWorksheetDuringSerialize
    {
        /// <summary>
        /// Model reached through Parent. Its Changed events are forwarded by parent_Changed, and
        /// its IsEmpty result counts toward this model's IsEmpty. The constructors assign this
        /// field directly, which skips the event subscription that the Parent setter makes.
        /// </summary>
        private ISheetStyleModel parent;
        /// <summary>
        /// Number of alternating-row slots and the length of alternatingStyleIds. The AltRowCount
        /// setter refuses values under 2, and whole-sheet clears reset it to 2.
        /// </summary>
        private int alternatingCount;
        /// <summary>
        /// Sheet-default style restored by the binary constructor. AttachWorkSheet writes it to the
        /// new worksheet at (-1, -1) and then sets it to null, so it is applied once.
        /// </summary>
        private object sheetInfo;
        /// <summary>
        /// Worksheet that stores the styles and parse formats. setWorkSheet keeps the worksheet's
        /// StyleModel pointing back at this object and clears it on the worksheet being replaced.
        /// </summary>
        private SpreadWorksheet2 _worksheet;
        internal bool SynchronizeWorksheet;
        /// <summary>
        /// Alternating-row styles as StyleInfo objects or names, with null for unset slots. They
        /// are held from binary loading or worksheet detachment until AttachWorkSheet replays them
        /// through CopyAlterStylesToWorksheet.
        /// </summary>
        private ArrayList alterList;
        /// <summary>
        /// Workbook style id for each alternating-row slot, with int.MinValue meaning no style.
        /// GetStyle and SetStyle reach these slots through column index -2, with the slot number
        /// passed as the row.
        /// </summary>
        private int[] alternatingStyleIds;
        /// <summary>
        /// Boxed workbook style ids keyed by row, for rows styled by a row filter. AddRows and
        /// RemoveRows shift this array unless ignoreFilteredInfoChanging is set.
        /// </summary>
        internal SparseArray2 filteredRowStyleIds;
        /// <summary>
        /// Read only from streams that lack the alterInfoList entry, and written back unchanged by
        /// GetObjectData.
        /// </summary>
        private SparseArray2 alternatingInfo;
        internal NamedStyleCollection namedStyles;
        /// <summary>
        /// When true, OnDeserialization does not create a worksheet. Both serializers write the
        /// current value and then reset the field to false, so one setting covers a single save and
        /// load.
        /// </summary>
        internal bool ignoreCreateWorksheet;
        /// <summary>
        /// When set, the optimized NextNonEmptyRow scans also stop at styles that set Locked or
        /// carry a lock fore or back color.
        /// </summary>
        private bool includeCellLocked;
        /// <summary>
        /// Binary format version. Streams written with a lower version get an empty name index on
        /// their named-style collection.
        /// </summary>
        private const int saveVersion = 4;
        /// <summary>
        /// Between IDeferredSerialization.BeginSerialization and EndSerialization, CanSerializeXml
        /// returns this cached answer instead of enumerating every style again.
        /// </summary>
        private bool cacheCanSerializeXml;
        private bool useCacheCanSerialize;
        /// <summary>
        /// Set and cleared through IFilteredRowSupport3. While set, row inserts and removals leave
        /// filteredRowStyleIds unshifted.
        /// </summary>
        private bool ignoreFilteredInfoChanging;
        private NamedStyle compose = new NamedStyle(null);
        /// <summary>
        /// Row and column counts read by the binary constructor, and -1 otherwise. rowCount and
        /// columnCount report 0 while no worksheet is attached, so the code that creates a
        /// worksheet falls back to these values.
        /// </summary>
        private int derializedRowCount = -1;
        private int derializedColumnCount = -1;
        private StyleInfo composeBufferStyle = new StyleInfo();
        /// <summary>
        /// Id that IStyleIdHolder.UpdateStyleId finds for the style named DataAreaDefault. It is
        /// int.MinValue until then and after ClearStyleId.
        /// </summary>
        private int styleId = int.MinValue;

        /// <summary>
        /// Returns 0 instead of throwing when no worksheet is attached, so construction,
        /// deserialization and the size checks can run before a worksheet exists. The public
        /// RowCount and ColumnCount dereference _worksheet directly. columnCount below follows the
        /// same rule.
        /// </summary>
        private int rowCount
        {
            get
            {
                if (null == _worksheet)
                    return 0;
                return _worksheet.RowCount;
            }
        }

        private int columnCount
        {
            get
            {
                if (null == _worksheet)
                    return 0;
                return _worksheet.ColumnCount;
            }
        }

        #region constructors

        /// <summary>
        /// Links the worksheet first so that rowCount and columnCount give the buffer sizes, which
        /// are 0 each without a worksheet. Both alternating slots start unset. A supplied
        /// named-style collection is adopted as is; otherwise a new one is bound to the worksheet's
        /// SpreadBook, or to null when there is no worksheet.
        /// </summary>
        internal WorksheetStyleModel(SpreadWorksheet2 worksheet, ISheetStyleModel parent, NamedStyleCollection namedStyles)
        {
            setWorkSheet(worksheet);
            UpdateStyleForParentModel();
            this.parent = parent;
            alternatingCount = 2;
            sheetInfo = null;
            InitSizes(rowCount, columnCount);
            ConditionalFormatSheetInfo = new ConditionalFormatCollection();
            alternatingStyleIds = new int[alternatingCount];
            FillArrayItems(alternatingStyleIds, int.MinValue);

            if (namedStyles != null)
                this.namedStyles = namedStyles;
            else
                this.namedStyles = new NamedStyleCollection(worksheet != null ? worksheet.SpreadBook : null);
        }

        /// <summary>
        /// Replaces the transfer buffers, the conditional-format structures and the filtered-row
        /// ids with empty ones of the given size, dropping whatever they held. The constructor
        /// passes the worksheet's counts.
        /// </summary>
        internal void InitSizes(int rowCount, int columnCount)
        {
            RowInfo = new SparseArray2(rowCount);
            ColumnInfo = new SparseArray2(columnCount);
            CellInfo = new SparseMatrix(rowCount, columnCount);
            ConditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
            ConditionalFormatRowInfo = new SparseArray2(rowCount);
            ConditionalFormatColumnInfo = new SparseArray2(columnCount);
            filteredRowStyleIds = new SparseArray2(rowCount);
        }

        /// <summary>
        /// Creates a detached model with no worksheet, no parent and its own named-style collection
        /// without a workbook. A worksheet must be attached, for example through AttachWorkSheet,
        /// before style members are used.
        /// </summary>
        internal WorksheetStyleModel() : this(null, null, null)
        {
        }

        /// <summary>
        /// Restores the binary form written by GetObjectData. The version, counts,
        /// alternatingCount, sheetInfo, row, column and cell buffers, alternating and filtered ids
        /// and ignoreCreateWorksheet are required and throw when missing. Optional entries fall
        /// back to empty structures sized from the stored counts. No worksheet is created here;
        /// OnDeserialization creates one afterwards unless ignoreCreateWorksheet was saved as true.
        /// </summary>
        protected WorksheetStyleModel(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("WorksheetStyleModel_saveVersion");

            // A parent that cannot be read is tolerated and left null.
            try
            {
                parent = (ISheetStyleModel)info.GetValue("parent", typeof(ISheetStyleModel));
            }
            catch (Exception)
            {
            }

            // Kept separately because rowCount and columnCount read 0 until a worksheet is
            // attached, and the worksheet created later must match these sizes.
            int rows = derializedRowCount = info.GetInt32("rowCount");
            int columns = derializedColumnCount = info.GetInt32("columnCount");
            alternatingCount = info.GetInt32("alternatingCount");
            sheetInfo = info.GetValue("sheetInfo", typeof(object));
            RowInfo = (SparseArray2)info.GetValue("rowInfo", typeof(SparseArray2));
            ColumnInfo = (SparseArray2)info.GetValue("columnInfo", typeof(SparseArray2));
            CellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));

            // Newer streams hold the alternating styles as a list of style objects. When that
            // entry is missing, the older sparse-array entry is read instead; if both are missing,
            // the second exception escapes.
            try
            {
                alterList = (ArrayList)info.GetValue("alterInfoList", typeof(ArrayList));
            }
            catch (Exception)
            {
                alternatingInfo = (SparseArray2)info.GetValue("alternatingInfo", typeof(SparseArray2));
            }

            try
            {
                ConditionalFormatCellInfo = (SparseMatrix)info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                ConditionalFormatCellInfo = new SparseMatrix(rows, columns);
            }

            try
            {
                ConditionalFormatRowInfo = (SparseArray2)info.GetValue("conditionalFormatRowInfo", typeof(SparseArray2));
                ConditionalFormatColumnInfo = (SparseArray2)info.GetValue("conditionalFormatColumnInfo", typeof(SparseArray2));
            }
            catch (SerializationException)
            {
                ConditionalFormatRowInfo = new SparseArray2(rows);
                ConditionalFormatColumnInfo = new SparseArray2(columns);
            }

            try
            {
                ConditionalFormatSheetInfo = (ConditionalFormatCollection)info.GetValue("conditionalFormatSheetViewInfo", typeof(ConditionalFormatCollection));
            }
            catch (SerializationException)
            {
                ConditionalFormatSheetInfo = new ConditionalFormatCollection();
            }

            try
            {
                FilteredRowFormats = (SparseArray2)info.GetValue("filteredRowInfo", typeof(SparseArray2));
            }
            catch
            {
                FilteredRowFormats = new SparseArray2(rows);
            }

            try
            {
                ParseFormats = (SparseMatrix)info.GetValue("parseFormats", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                ParseFormats = new SparseMatrix(rows, columns);
            }

            alternatingStyleIds = (int[])info.GetValue("alternatingStyleIds", typeof(int[]));
            filteredRowStyleIds = (SparseArray2)info.GetValue("filteredRowStyleIds", typeof(SparseArray2));
            compose = new NamedStyle(null);

            try
            {
                namedStyles = (NamedStyleCollection)info.GetValue("namedStyles", typeof(NamedStyleCollection));
            }
            catch (SerializationException)
            {
                namedStyles = new NamedStyleCollection();
            }

            // Streams from before version 4 get a fresh, empty name index on the collection.
            if (version < saveVersion)
                namedStyles.indexByName = new Dictionary<string, int>();

            ignoreCreateWorksheet = info.GetBoolean("ignoreCreateWorksheet");
        }

        #endregion

        #region serialization

        /// <summary>
        /// Takes a snapshot of the worksheet's styles for binary serialization. If no worksheet
        /// exists, one is attached first, which also replays any buffered styles into it. The row,
        /// column, cell, parse-format and filtered-row buffers are then rebuilt from the worksheet
        /// and written together with the conditional-format data. The buffers keep the snapshot
        /// afterwards.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (null == _worksheet)
            {
                // rowCount and columnCount are 0 without a worksheet, so the deserialized sizes
                // are used to build one.
                AttachWorkSheet(WorksheetFactory.CreateWorksheet(rowCount == 0 ? derializedRowCount : rowCount, columnCount == 0 ? derializedColumnCount : columnCount, null, LegacyBehaviors.All));
            }

            info.AddValue("WorksheetStyleModel_saveVersion", saveVersion);
            // The flag is written before being reset, so the saved value affects only the next
            // load.
            info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheet);
            ignoreCreateWorksheet = false;
            info.AddValue("parent", parent);
            info.AddValue("rowCount", rowCount);
            info.AddValue("columnCount", columnCount);
            info.AddValue("alternatingCount", alternatingCount);
            // Saved as the current sheet-level direct style, which is either a StyleInfo or a
            // style name.
            info.AddValue("sheetInfo", GetStyle(-1, -1));

            // Fresh buffers ensure that only the worksheet's current state is written, not
            // leftovers from an earlier load or snapshot.
            ParseFormats = new SparseMatrix(rowCount, columnCount);
            RowInfo = new SparseArray2(rowCount);
            ColumnInfo = new SparseArray2(columnCount);
            CellInfo = new SparseMatrix(rowCount, columnCount);
            FilteredRowFormats = new SparseArray2(rowCount);

            CopyRowStylesFromWorksheet(RowInfo);
            CopyColumnStylesFromWorksheet(ColumnInfo);
            CopyCellStylesFromWorksheet(CellInfo, ParseFormats, true);
            CopyFilteredRowStyleFromWorksheet(FilteredRowFormats);

            // One entry per alternating slot, null for unset slots. The constructor restores this
            // list into alterList.
            ArrayList alterStyles = CopyAlterStylesFromWorksheet();
            info.AddValue("alterInfoList", alterStyles);
            info.AddValue("rowInfo", RowInfo);
            info.AddValue("columnInfo", ColumnInfo);
            info.AddValue("cellInfo", CellInfo);
            info.AddValue("alternatingInfo", alternatingInfo);

            // Each cell-level collection is prepared with its own coordinates before the matrix is
            // serialized. The row-level and column-level collections below get -1 for the missing
            // coordinate.
            int row = ConditionalFormatCellInfo.GetNextRow(-1);
            while (row != -1)
            {
                int column = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, -1);
                while (column != -1)
                {
                    ((ConditionalFormatCollection)ConditionalFormatCellInfo[row, column]).PrepareSerialize(row, column);
                    column = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
                }
                row = ConditionalFormatCellInfo.GetNextRow(row);
            }

            info.AddValue("conditionalFormatCellInfo", ConditionalFormatCellInfo);
            info.AddValue("filteredRowInfo", FilteredRowFormats);

            for (int i = 0; i < ConditionalFormatRowInfo.Length; i++)
            {
                if (ConditionalFormatRowInfo[i] != null)
                    ((ConditionalFormatCollection)ConditionalFormatRowInfo[i]).PrepareSerialize(i, -1);
            }

            for (int i = 0; i < ConditionalFormatColumnInfo.Length; i++)
            {
                if (ConditionalFormatColumnInfo[i] != null)
                    ((ConditionalFormatCollection)ConditionalFormatColumnInfo[i]).PrepareSerialize(-1, i);
            }

            info.AddValue("conditionalFormatRowInfo", ConditionalFormatRowInfo);
            info.AddValue("conditionalFormatColumnInfo", ConditionalFormatColumnInfo);
            info.AddValue("conditionalFormatSheetViewInfo", ConditionalFormatSheetInfo);
            info.AddValue("parseFormats", ParseFormats);
            info.AddValue("alternatingStyleIds", alternatingStyleIds);
            info.AddValue("filteredRowStyleIds", filteredRowStyleIds);

            // A collection shared with the sheet view or with RalraNo is not saved with this
            // model. Only a collection the model owns is written; otherwise the entry is null.
            NamedStyleCollection stylesToSave = namedStyles;
            if (null != _worksheet && null != _worksheet.SheetView)
            {
                if (namedStyles == _worksheet.SheetView.namedStyles ||
                    (null != _worksheet.SheetView.RalraNo && namedStyles == _worksheet.SheetView.RalraNo.NamedStyles))
                    stylesToSave = null;
            }
            info.AddValue("namedStyles", stylesToSave);
        }

        /// <summary>
        /// Writes the model as XML in one of two forms. With isOpt set, styles are enumerated as
        /// objects, and each StyleInfo is replaced by a generated named style found or created
        /// through FindNamedStyle, so equal styles are written once. Otherwise each distinct
        /// workbook style id is written once as a named style whose name is the id plus
        /// StartStyleIndex, and row, column and cell entries refer to it by name. Conditional
        /// formats follow in both forms, and the method returns true.
        /// </summary>
        internal override bool SerializeInternal(XmlTextWriter w, Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> addedStyles, bool isOpt)
        {
            SortedList<StyleInfo, NamedStyle> styleList = addedStyles;
            // Prefix for generated style names in the isOpt form. GetValidName appends an
            // underscore and a number to it.
            string key = "N_s_f";
            int row, column;
            object style;
            bool inAltRowStyles = false;
            bool inColumnStyles = false;
            bool inRowStyles = false;
            bool inCellStyles = false;

            // The flag is written before being reset, so it applies to a single load.
            w.WriteAttributeString("ignoreCreateWorksheet", ignoreCreateWorksheet.ToString(CultureInfo.InvariantCulture));
            ignoreCreateWorksheet = false;
            w.WriteAttributeString("Rows", RowCount.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("Columns", ColumnCount.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("AltRowCount", AltRowCount.ToString(CultureInfo.InvariantCulture));

            if (Parent != null && Serializer.CanSerializeObject(Parent))
                Serializer.SerializeObject(Parent, "Parent", w);

            if (isOpt)
            {
                MemoryStream stream = new MemoryStream();
                XmlTextWriter bufferWriter = null;
                XmlTextWriter mainWriter = null;

                // Named styles must come before the entries that use them, but generated names
                // only appear while the column, row and cell styles are written. When the model
                // has named styles, those sections are therefore written to a memory buffer and
                // copied out after one combined NamedStyles element.
                if (NamedStyles != null && NamedStyles.Count > 0)
                {
                    styleList = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());
                    bufferWriter = new XmlTextWriter(stream, Encoding.UTF8);
                }

                // A named default is written by name. A StyleInfo default is written inline unless
                // it is empty.
                object defaultStyle = GetStyle(-1, -1);
                if (defaultStyle is string)
                {
                    w.WriteStartElement("DefaultStyle");
                    w.WriteAttributeString("Name", (string)defaultStyle);
                    w.WriteEndElement();
                }
                else if (defaultStyle is StyleInfo)
                {
                    StyleInfo defaultInfo = (StyleInfo)defaultStyle;
                    if (!defaultInfo.IsEmpty)
                        Serializer.SerializeObject(defaultInfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
                }

                // Alternating-row styles go to the main writer before any buffering. They are
                // written inline rather than through a generated name unless the slot holds a
                // style name. Unset slots are skipped, and the wrapper element opens at the first
                // set slot.
                if (alternatingStyleIds.Length != 0)
                {
                    for (int index = 0; index < alternatingStyleIds.Length; index++)
                    {
                        int id = alternatingStyleIds[index];
                        if (id == int.MinValue)
                            continue;

                        if (!inAltRowStyles)
                        {
                            w.WriteStartElement("AltRowStyles");
                            inAltRowStyles = true;
                        }

                        style = _worksheet.GetStyleInfo(id, false);
                        // Only empty StyleInfo objects are left out; names are always written.
                        if (!(style is StyleInfo) || !((StyleInfo)style).IsEmpty)
                        {
                            w.WriteStartElement("AltRowStyle");
                            w.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));
                            if (style is string)
                                w.WriteAttributeString("Name", (string)style);
                            else
                                Serializer.SerializeObject(style, null, w, Assembly.GetExecutingAssembly());
                            w.WriteEndElement();
                        }
                    }

                    if (inAltRowStyles)
                        w.WriteEndElement();
                }

                // From here on, the column, row, cell and parse-format sections go to the buffer
                // when one exists.
                if (bufferWriter != null)
                {
                    mainWriter = w;
                    w = bufferWriter;
                }

                WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
                while (enumerator.MoveNext())
                    SerializeColumnStyle(w, restrictedNamedStyle, styleList, key, isOpt, enumerator.ColumnIndex, enumerator.CurrentStyleInfo, ref inColumnStyles);
                if (inColumnStyles)
                    w.WriteEndElement();

                enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
                while (enumerator.MoveNext())
                    SerializeRowStyle(w, restrictedNamedStyle, styleList, key, isOpt, enumerator.RowIndex, enumerator.CurrentStyleInfo, ref inRowStyles);
                if (inRowStyles)
                    w.WriteEndElement();

                enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
                // Parse formats are collected while the cells are enumerated and written after the
                // CellStyles section closes.
                SparseMatrix parseFormats = new SparseMatrix(RowCount, ColumnCount);
                while (enumerator.MoveNext())
                {
                    object cellStyle = enumerator.CurrentStyleInfo;
                    ISpreadWinNumberFormatExtendData numberFormat = enumerator.CurrentNumberFormatExtendData;
                    if (numberFormat != null)
                    {
                        string formatString;
                        IFormatProvider formatProvider;
                        numberFormat.GetParseFormat(out formatProvider, out formatString);
                        // A cell gets an entry only when its number format supplies a format
                        // string or a provider.
                        if (!string.IsNullOrEmpty(formatString) || formatProvider != null)
                            parseFormats[enumerator.RowIndex, enumerator.ColumnIndex] = new ParseFormatEntry(formatString, formatProvider);
                    }
                    SerializeCellStyle(w, restrictedNamedStyle, styleList, key, isOpt, enumerator.RowIndex, enumerator.ColumnIndex, cellStyle, ref inCellStyles);
                }
                if (inCellStyles)
                    w.WriteEndElement();

                // Each entry holds the format string and, when the provider is a
                // DateTimeFormatInfo or NumberFormatInfo, that provider. Provider objects of other
                // types are not written.
                if (parseFormats.DataRows > 0)
                {
                    w.WriteStartElement("ParseFormats");
                    row = parseFormats.GetNextRow(-1);
                    while (row != -1)
                    {
                        column = parseFormats.GetNextColumnAtOrAfter(row, -1);
                        while (column != -1)
                        {
                            w.WriteStartElement("ParseFormat");
                            w.WriteAttributeString("Row", row.ToString(CultureInfo.InvariantCulture));
                            w.WriteAttributeString("Column", column.ToString(CultureInfo.InvariantCulture));
                            ParseFormatEntry entry = (ParseFormatEntry)parseFormats[row, column];
                            Serializer.SerializeString(entry.FormatString, "FormatString", w);
                            if (entry.FormatProvider is DateTimeFormatInfo)
                                Serializer.SerializeDateTimeFormatInfo((DateTimeFormatInfo)entry.FormatProvider, "DateTimeFormatInfo", w);
                            else if (entry.FormatProvider is NumberFormatInfo)
                                Serializer.SerializeNumberFormatInfo((NumberFormatInfo)entry.FormatProvider, "NumberFormatInfo", w);
                            w.WriteEndElement();
                            column = parseFormats.GetNextColumnAtOrAfter(row, column);
                        }
                        row = parseFormats.GetNextRow(row);
                    }
                    w.WriteEndElement();
                }

                // The combined collection holds the model's own named styles followed by the
                // generated ones. The buffered sections are copied after it, so every generated
                // name is defined before it is referenced.
                if (bufferWriter != null)
                {
                    w = mainWriter;
                    NamedStyleCollection allStyles = new NamedStyleCollection();
                    foreach (NamedStyle namedStyle in NamedStyles)
                        allStyles.Add(namedStyle);
                    foreach (NamedStyle namedStyle in styleList.Values)
                        allStyles.Add(namedStyle);
                    Serializer.SerializeObject(allStyles, "NamedStyles", w, Assembly.GetExecutingAssembly());
                    SparklineHelper.CopyStream(bufferWriter, w);
                }
            }
            else
            {
                // The style sections are built in a string buffer because FindStyleName adds to
                // styles while they are written, and the NamedStyles element must come before
                // them.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter styleWriter = new XmlTextWriter(stringWriter);
                NamedStyleCollection styles = new NamedStyleCollection();
                int startIndex = -1;

                // Named styles shared with the sheet view or RalraNo are not copied, matching the
                // rule in GetObjectData.
                NamedStyleCollection ownStyles = namedStyles;
                if (null != _worksheet && null != _worksheet.SheetView)
                {
                    if (namedStyles == _worksheet.SheetView.namedStyles ||
                        (null != _worksheet.SheetView.RalraNo && namedStyles == _worksheet.SheetView.RalraNo.NamedStyles))
                        ownStyles = null;
                }

                // startIndex becomes the largest numeric name among the model's own named styles,
                // or -1 when there is none. Generated names are the id plus startIndex, so with
                // own styles named "3" and "7", the style with id 5 is written as "12".
                // Deserialize treats only numeric names above StartStyleIndex as generated.
                if (ownStyles != null)
                {
                    foreach (NamedStyle namedStyle in NamedStyles)
                    {
                        styles.Add(namedStyle);
                        int number;
                        if (int.TryParse(namedStyle.Name, out number) && number > startIndex)
                            startIndex = number;
                    }
                }

                // Written before NamedStyles so that Deserialize knows the boundary by the time it
                // reaches the named styles.
                if (startIndex > -1)
                    w.WriteElementString("StartStyleIndex", startIndex.ToString(CultureInfo.InvariantCulture));

                string name = string.Empty;
                // A sheet default that the book knows by name is written by name. Any other
                // default id is written as a full StyleInfo.
                int id = _worksheet.GetDirectStyleId(-1, -1);
                if (id != int.MinValue)
                {
                    if (_worksheet.SpreadBook.TryGetName(id, out name))
                    {
                        styleWriter.WriteStartElement("DefaultStyle");
                        styleWriter.WriteAttributeString("Name", name);
                        styleWriter.WriteEndElement();
                    }
                    else
                    {
                        StyleInfo defaultInfo = _worksheet.GetStyleInfo(id, false) as StyleInfo;
                        Serializer.SerializeObject(defaultInfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
                    }
                }

                if (alternatingStyleIds.Length != 0)
                {
                    for (int index = 0; index < alternatingStyleIds.Length; index++)
                    {
                        id = alternatingStyleIds[index];
                        if (id == int.MinValue)
                            continue;

                        if (!inAltRowStyles)
                        {
                            styleWriter.WriteStartElement("AltRowStyles");
                            inAltRowStyles = true;
                        }

                        // Each set slot is written by name, and FindStyleName adds the style to
                        // the collection the first time its id appears.
                        name = FindStyleName(styles, id, startIndex);
                        styleWriter.WriteStartElement("AltRowStyle");
                        styleWriter.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));
                        styleWriter.WriteAttributeString("Name", name);
                        styleWriter.WriteEndElement();
                    }

                    if (inAltRowStyles)
                        styleWriter.WriteEndElement();
                }

                // Each interval is a first and last column. The style id is read from the first
                // column and written for every column in the run under the same name.
                List<Tuple<int, int>> intervals = _worksheet.GetColumnStyleIntervals();
                for (int n = 0; n < intervals.Count; n++)
                {
                    int first = intervals[n].Item1;
                    int last = intervals[n].Item2;
                    id = _worksheet.GetDirectStyleId(-1, first);
                    if (id == int.MinValue)
                        continue;

                    name = FindStyleName(styles, id, startIndex);
                    if (!inColumnStyles)
                    {
                        styleWriter.WriteStartElement("ColumnStyles");
                        inColumnStyles = true;
                    }

                    for (int c = first; c <= last; c++)
                    {
                        styleWriter.WriteStartElement(GetTagName("ColumnStyle"));
                        styleWriter.WriteAttributeString(GetTagName("Index"), c.ToString(CultureInfo.InvariantCulture));
                        styleWriter.WriteAttributeString(GetTagName("Name"), name);
                        styleWriter.WriteEndElement();
                    }
                }
                if (inColumnStyles)
                    styleWriter.WriteEndElement();

                // Rows are written the same way from the row intervals.
                intervals = _worksheet.GetRowStyleIntervals();
                for (int n = 0; n < intervals.Count; n++)
                {
                    int first = intervals[n].Item1;
                    int last = intervals[n].Item2;
                    id = _worksheet.GetDirectStyleId(first, -1);
                    if (id == int.MinValue)
                        continue;

                    name = FindStyleName(styles, id, startIndex);
                    if (!inRowStyles)
                    {
                        styleWriter.WriteStartElement("RowStyles");
                        inRowStyles = true;
                    }

                    for (int r = first; r <= last; r++)
                    {
                        styleWriter.WriteStartElement(GetTagName("RowStyle"));
                        styleWriter.WriteAttributeString(GetTagName("Index"), r.ToString(CultureInfo.InvariantCulture));
                        styleWriter.WriteAttributeString(GetTagName("Name"), name);
                        styleWriter.WriteEndElement();
                    }
                }
                if (inRowStyles)
                    styleWriter.WriteEndElement();

                SparseMatrix parseFormats = new SparseMatrix(RowCount, ColumnCount);
                WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
                while (enumerator.MoveNext())
                {
                    // Entries whose id is -1 are skipped.
                    id = enumerator.Current;
                    if (id == -1)
                        continue;

                    ISpreadWinNumberFormatExtendData numberFormat = enumerator.CurrentNumberFormatExtendData;
                    if (numberFormat != null)
                    {
                        string formatString;
                        IFormatProvider formatProvider;
                        numberFormat.GetParseFormat(out formatProvider, out formatString);
                        if (!string.IsNullOrEmpty(formatString) || formatProvider != null)
                            parseFormats[enumerator.RowIndex, enumerator.ColumnIndex] = new ParseFormatEntry(formatString, formatProvider);
                    }

                    name = FindStyleName(styles, id, startIndex);
                    if (!inCellStyles)
                    {
                        styleWriter.WriteStartElement("CellStyles");
                        inCellStyles = true;
                    }

                    styleWriter.WriteStartElement(GetTagName("CellStyle"));
                    styleWriter.WriteAttributeString(GetTagName("Row"), enumerator.RowIndex.ToString(CultureInfo.InvariantCulture));
                    styleWriter.WriteAttributeString(GetTagName("Column"), enumerator.ColumnIndex.ToString(CultureInfo.InvariantCulture));
                    styleWriter.WriteAttributeString(GetTagName("Name"), name);
                    styleWriter.WriteEndElement();
                }
                if (inCellStyles)
                    styleWriter.WriteEndElement();

                // styles now holds the model's own named styles plus one for each distinct id met
                // above. It is written before the buffered sections that refer to those names.
                if (styles != null && styles.Count > 0)
                    Serializer.SerializeObject(styles, "NamedStyles", w, Assembly.GetExecutingAssembly());

                // WriteRaw inserts the buffered XML as is, after the named styles.
                w.WriteRaw(stringWriter.ToString());

                if (parseFormats.DataRows > 0)
                {
                    w.WriteStartElement("ParseFormats");
                    row = parseFormats.GetNextRow(-1);
                    while (row != -1)
                    {
                        column = parseFormats.GetNextColumnAtOrAfter(row, -1);
                        while (column != -1)
                        {
                            w.WriteStartElement("ParseFormat");
                            w.WriteAttributeString("Row", row.ToString(CultureInfo.InvariantCulture));
                            w.WriteAttributeString("Column", column.ToString(CultureInfo.InvariantCulture));
                            ParseFormatEntry entry = (ParseFormatEntry)parseFormats[row, column];
                            Serializer.SerializeString(entry.FormatString, "FormatString", w);
                            if (entry.FormatProvider is DateTimeFormatInfo)
                                Serializer.SerializeDateTimeFormatInfo((DateTimeFormatInfo)entry.FormatProvider, "DateTimeFormatInfo", w);
                            else if (entry.FormatProvider is NumberFormatInfo)
                                Serializer.SerializeNumberFormatInfo((NumberFormatInfo)entry.FormatProvider, "NumberFormatInfo", w);
                            w.WriteEndElement();
                            column = parseFormats.GetNextColumnAtOrAfter(row, column);
                        }
                        row = parseFormats.GetNextRow(row);
                    }
                    w.WriteEndElement();
                }
            }

            // Conditional formats go inside one wrapper in this order: sheet-level collections
            // without coordinates, row-level with Row, column-level with Column, and cell-level
            // with both. Deserialize picks the level from which of these attributes are present.
            if (ConditionalFormatCellInfo.DataRows > 0 || ConditionalFormatRowInfo.Length > 0 || ConditionalFormatColumnInfo.Length > 0 || ConditionalFormatSheetInfo.Count > 0)
            {
                w.WriteStartElement("ConditionalFormatCollections");

                for (int n = 0; n < ConditionalFormatSheetInfo.Count; n++)
                {
                    w.WriteStartElement("ConditionalFormats");
                    ConditionalFormatSheetInfo[n].Serialize(w, -1, -1);
                    w.WriteEndElement();
                }

                for (row = 0; row < ConditionalFormatRowInfo.Length; row++)
                {
                    if (ConditionalFormatRowInfo[row] != null)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(CultureInfo.InvariantCulture));
                        ((ConditionalFormatCollection)ConditionalFormatRowInfo[row]).Serialize(w, row, -1);
                        w.WriteEndElement();
                    }
                }

                for (column = 0; column < ConditionalFormatColumnInfo.Length; column++)
                {
                    if (ConditionalFormatColumnInfo[column] != null)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Column", column.ToString(CultureInfo.InvariantCulture));
                        ((ConditionalFormatCollection)ConditionalFormatColumnInfo[column]).Serialize(w, -1, column);
                        w.WriteEndElement();
                    }
                }

                row = ConditionalFormatCellInfo.GetNextRow(-1);
                while (row != -1)
                {
                    column = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, -1);
                    while (column != -1)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(CultureInfo.InvariantCulture));
                        w.WriteAttributeString("Column", column.ToString(CultureInfo.InvariantCulture));
                        ((ConditionalFormatCollection)ConditionalFormatCellInfo[row, column]).Serialize(w, row, column);
                        w.WriteEndElement();
                        column = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
                    }
                    row = ConditionalFormatCellInfo.GetNextRow(row);
                }

                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Returns the name that stands for styleId in the non-optimized XML, which is styleId plus
        /// startIndex written in invariant digits. The first time a name is met, the id's StyleInfo
        /// is added to collection under that name with its Parent kept. If the book returns a style
        /// name instead, that name is returned and nothing is added. Any other result gives an
        /// empty name. Example: startIndex -1 and id 4 give "3".
        /// </summary>
        private string FindStyleName(NamedStyleCollection collection, int styleId, int startIndex)
        {
            string name = (styleId + startIndex).ToString(CultureInfo.InvariantCulture);
            if (collection.Find(name) == null)
            {
                object style = _worksheet.GetStyleInfo(styleId, false);
                if (style is StyleInfo)
                    collection.Add(new NamedStyle(name, ((StyleInfo)style).Parent, style as StyleInfo));
                else if (style is string)
                    name = (string)style;
                else
                    name = string.Empty;
            }
            return name;
        }

        /// <summary>
        /// Writes one ColumnStyle element and opens the ColumnStyles wrapper on first use through
        /// the ref flag, which the caller closes. Empty StyleInfo objects are skipped. A name is
        /// written as Name, and a StyleInfo becomes either a generated style name (isOpt) or an
        /// inline style. An object that is neither produces an element with only Index; the row and
        /// cell versions instead serialize any non-string object inline when isOpt is false.
        /// </summary>
        private void SerializeColumnStyle(XmlTextWriter w, Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> styleList, string key, bool isOpt, int column, object o, ref bool inColumnStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
                return;

            if (!inColumnStyles)
            {
                w.WriteStartElement("ColumnStyles");
                inColumnStyles = true;
            }

            w.WriteStartElement(GetTagName("ColumnStyle"));
            w.WriteAttributeString(GetTagName("Index"), column.ToString(CultureInfo.InvariantCulture));
            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (o is StyleInfo)
            {
                if (isOpt)
                {
                    StyleInfo style = (StyleInfo)o;
                    NamedStyle namedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, style);
                    w.WriteAttributeString(GetTagName("Name"), namedStyle.Name);
                }
                else
                    Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Row counterpart of SerializeColumnStyle. In isOpt mode an object that is not a StyleInfo
        /// gets only the Index attribute.
        /// </summary>
        private void SerializeRowStyle(XmlTextWriter w, Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> styleList, string key, bool isOpt, int row, object o, ref bool inRowStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
                return;

            if (!inRowStyles)
            {
                w.WriteStartElement("RowStyles");
                inRowStyles = true;
            }

            w.WriteStartElement(GetTagName("RowStyle"));
            w.WriteAttributeString(GetTagName("Index"), row.ToString(CultureInfo.InvariantCulture));
            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (isOpt)
            {
                StyleInfo style = o as StyleInfo;
                if (style != null)
                {
                    NamedStyle namedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, style);
                    w.WriteAttributeString(GetTagName("Name"), namedStyle.Name);
                }
            }
            else
                Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
            w.WriteEndElement();
        }

        /// <summary>
        /// Same pattern as SerializeRowStyle, except that an empty StyleInfo is still written when
        /// it is a NamedStyle with a non-empty name. Cells that point at a named style with no own
        /// properties therefore keep that reference.
        /// </summary>
        private void SerializeCellStyle(XmlTextWriter w, Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> styleList, string key, bool isOpt, int row, int column, object o, ref bool inCellStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
            {
                if (!(o is NamedStyle) || ((NamedStyle)o).Name.Length <= 0)
                    return;
            }

            if (!inCellStyles)
            {
                w.WriteStartElement("CellStyles");
                inCellStyles = true;
            }

            w.WriteStartElement(GetTagName("CellStyle"));
            w.WriteAttributeString(GetTagName("Row"), row.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(GetTagName("Column"), column.ToString(CultureInfo.InvariantCulture));
            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (isOpt)
            {
                StyleInfo style = o as StyleInfo;
                if (style != null)
                {
                    NamedStyle namedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, style);
                    w.WriteAttributeString(GetTagName("Name"), namedStyle.Name);
                }
            }
            else
                Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
            w.WriteEndElement();
        }

        /// <summary>
        /// Copies every cell style into cellInfo. When shouldGetParseFormat is true, the cell's
        /// parse format is also copied into parseFormatInfo if it has a format string or a
        /// provider.
        /// </summary>
        private void CopyCellStylesFromWorksheet(SparseMatrix cellInfo, SparseMatrix parseFormatInfo, bool shouldGetParseFormat)
        {
            WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);

            if (!shouldGetParseFormat)
            {
                while (enumerator.MoveNext())
                    cellInfo[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
                return;
            }

            while (enumerator.MoveNext())
            {
                cellInfo[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;

                ISpreadWinNumberFormatExtendData numberFormat = enumerator.CurrentNumberFormatExtendData;
                if (numberFormat != null)
                {
                    string formatString;
                    IFormatProvider formatProvider;
                    numberFormat.GetParseFormat(out formatProvider, out formatString);
                    if (!string.IsNullOrEmpty(formatString) || formatProvider != null)
                        parseFormatInfo[enumerator.RowIndex, enumerator.ColumnIndex] = new ParseFormatEntry(formatString, formatProvider);
                }
            }
        }

        /// <summary>
        /// Fills the buffer with the worksheet's row styles as style objects, keyed by row index.
        /// </summary>
        private void CopyRowStylesFromWorksheet(SparseArray2 rowInfo)
        {
            WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
            while (enumerator.MoveNext())
                rowInfo[enumerator.RowIndex] = enumerator.CurrentStyleInfo;
        }

        /// <summary>
        /// Turns the stored filtered-row ids back into the row filter's in and out styles by
        /// comparing each id with their style ids. Rows whose id matches neither are left empty.
        /// Nothing is copied unless the sheet view's filter is a StyleRowFilter.
        /// </summary>
        private void CopyFilteredRowStyleFromWorksheet(SparseArray2 filteredRowInfo)
        {
            if (null == _worksheet.SheetView)
                return;

            StyleRowFilter filter = _worksheet.SheetView.RowFilter as StyleRowFilter;
            if (filter != null)
            {
                NamedStyle inStyle = (NamedStyle)filter.InStyle;
                int inStyleId = inStyle.GetStyleId();
                NamedStyle outStyle = (NamedStyle)filter.OutStyle;
                int outStyleId = outStyle.GetStyleId();

                int row = filteredRowStyleIds.NextNonNullIndexOf(-1);
                while (row != -1)
                {
                    int id = (int)filteredRowStyleIds[row];
                    if (id == inStyleId)
                        filteredRowInfo[row] = inStyle;
                    else if (id == outStyleId)
                        filteredRowInfo[row] = outStyle;
                    row = filteredRowStyleIds.NextNonNullIndexOf(row);
                }
            }
        }

        private void CopyColumnStylesFromWorksheet(SparseArray2 columnInfo)
        {
            WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
            while (enumerator.MoveNext())
                columnInfo[enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
        }

        /// <summary>
        /// Registers each distinct style of filteredRowInfo in the workbook once and records its id
        /// for every row that uses it. Example: rows 2 and 5 with styles the dictionary treats as
        /// equal, plus row 7 with another style, give two SetStyleInfo calls, and rows 2 and 5
        /// share one id.
        /// </summary>
        private void CopyFilteredStyleToWorksheet(SparseArray2 filteredRowInfo)
        {
            if (filteredRowInfo == null)
                return;

            if (filteredRowStyleIds == null)
                filteredRowStyleIds = new SparseArray2(filteredRowInfo.Length);

            if (filteredRowInfo.PopulatedEnd > 0)
            {
                Dictionary<StyleInfo, int> ids = new Dictionary<StyleInfo, int>();
                int row = -1;
                StyleInfo style = filteredRowInfo.GetNext(ref row) as StyleInfo;
                while (row != -1)
                {
                    if (!ids.ContainsKey(style))
                    {
                        int id = _worksheet.SpreadBook.SetStyleInfo(style, 1);
                        filteredRowStyleIds[row] = id;
                        ids.Add(style, id);
                    }
                    else
                        filteredRowStyleIds[row] = ids[style];

                    style = filteredRowInfo.GetNext(ref row) as StyleInfo;
                }
            }
        }

        /// <summary>
        /// Applies each stored cell entry through AddStyle. Strings become style names, named
        /// styles are stored by name, and other StyleInfo objects are stored as new StyleInfo
        /// objects.
        /// </summary>
        private void CopyCellStylesToWorksheet(SparseMatrix cellInfo)
        {
            if (cellInfo == null || cellInfo.DataRows <= 0)
                return;

            for (int row = cellInfo.GetNextRow(-1); row != -1; row = cellInfo.GetNextRow(row))
            {
                int column = cellInfo.GetNextColumnAtOrAfter(row, -1);
                while (column != -1)
                {
                    AddStyle(cellInfo[row, column], row, column);
                    column = cellInfo.GetNextColumnAtOrAfter(row, column);
                }
            }
        }

        /// <summary>
        /// Applies buffered parse formats straight to the worksheet, cell by cell.
        /// </summary>
        private void CopyParseFormatsToWorksheet(SparseMatrix parseFormats)
        {
            if (parseFormats == null || parseFormats.DataRows <= 0)
                return;

            for (int row = parseFormats.GetNextRow(-1); row != -1; row = parseFormats.GetNextRow(row))
            {
                int column = parseFormats.GetNextColumnAtOrAfter(row, -1);
                while (column != -1)
                {
                    ParseFormatEntry entry = (ParseFormatEntry)parseFormats[row, column];
                    _worksheet.SetParseFormat(row, column, entry.FormatString, entry.FormatProvider);
                    column = parseFormats.GetNextColumnAtOrAfter(row, column);
                }
            }
        }

        /// <summary>
        /// Row and column entries go through AddStyle with -1 for the other index, so they follow
        /// the same string and StyleInfo rules as cells.
        /// </summary>
        private void CopyRowStylesToWorksheet(SparseArray2 rowInfo)
        {
            if (rowInfo == null || rowInfo.PopulatedEnd <= 0)
                return;

            int row = -1;
            object style = rowInfo.GetNext(ref row);
            while (row != -1)
            {
                AddStyle(style, row, -1);
                style = rowInfo.GetNext(ref row);
            }
        }

        private void CopyColumnStylesToWorksheet(SparseArray2 columnInfo)
        {
            if (columnInfo == null || columnInfo.PopulatedEnd <= 0)
                return;

            int column = -1;
            object style = columnInfo.GetNext(ref column);
            while (column != -1)
            {
                AddStyle(style, -1, column);
                style = columnInfo.GetNext(ref column);
            }
        }

        /// <summary>
        /// Takes a snapshot of the alternating slots: one entry per slot, null where the id is
        /// int.MinValue, and otherwise the book's style object for the id.
        /// </summary>
        private ArrayList CopyAlterStylesFromWorksheet()
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < alternatingStyleIds.Length; i++)
            {
                int id = alternatingStyleIds[i];
                if (id == int.MinValue)
                    list.Add(null);
                else
                    list.Add(_worksheet.GetStyleInfo(id, false));
            }
            return list;
        }

        /// <summary>
        /// Clears every slot, then re-adds each non-null entry through AddStyle with column -2.
        /// SetStyle drops entries at or beyond alternatingCount, so a list of three applied to a
        /// two-slot model sets only slots 0 and 1.
        /// </summary>
        private void CopyAlterStylesToWorksheet(ArrayList alterStyleList)
        {
            if (alterStyleList == null || alterStyleList.Count == 0)
                return;

            FillArrayItems(alternatingStyleIds, int.MinValue);
            for (int i = 0; i < alterStyleList.Count; i++)
            {
                object style = alterStyleList[i];
                if (style != null)
                    AddStyle(style, i, -2);
            }
        }

        /// <summary>
        /// AltRowCount is set first so that the target array has a slot for every source index. A
        /// slot takes the source's StyleInfo when it has one and otherwise its name; slots with
        /// neither stay as they were.
        /// </summary>
        private void CopyAlterStylesToWorksheet(DefaultSheetStyleModel styleModel)
        {
            AltRowCount = styleModel.AltRowCount;

            for (int i = 0; i < styleModel.AltRowCount; i++)
            {
                StyleInfo style = styleModel.GetDirectAltRowInfo(i, null);
                if (style != null)
                {
                    SetDirectAltRowInfo(i, style);
                }
                else
                {
                    string name = styleModel.GetDirectAltRowName(i);
                    if (!string.IsNullOrEmpty(name))
                        SetDirectAltRowName(i, name);
                }
            }
        }

        /// <summary>
        /// Resizes the conditional-format structures to the source model's size. It then copies the
        /// source's row, column, cell and sheet conditional formats, in that order, through
        /// SetConditionalFormat.
        /// </summary>
        private void CopyOldCFStylesToWorksheet(DefaultSheetStyleModel styleModel)
        {
            int row = -1;
            int column = -1;
            int rows = styleModel.RowCount;
            int columns = styleModel.ColumnCount;

            ConditionalFormatRowInfo.Length = rows;
            ConditionalFormatColumnInfo.Length = columns;
            ConditionalFormatCellInfo.RowCount = rows;
            ConditionalFormatCellInfo.ColumnCount = columns;

            int count;
            if ((count = styleModel.ConditionalFormatRowInfo.PopulatedEnd) != 0)
            {
                for (int r = 0; r < count; r++)
                {
                    // The index is passed by reference, so the call may move r forward, and the
                    // loop continues from the updated value.
                    ConditionalFormat[] formats = styleModel.GetRowConditionalFormats(ref r, false);
                    if (formats != null && formats.Length != 0)
                    {
                        for (int n = 0; n < formats.Length; n++)
                            SetConditionalFormat(r, -1, formats[n]);
                    }
                }
            }

            if ((count = styleModel.ConditionalFormatColumnInfo.PopulatedEnd) != 0)
            {
                for (int c = 0; c < count; c++)
                {
                    ConditionalFormat[] formats = styleModel.GetColumnConditionalFormats(ref c, false);
                    if (formats != null && formats.Length != 0)
                    {
                        for (int n = 0; n < formats.Length; n++)
                            SetConditionalFormat(-1, c, formats[n]);
                    }
                }
            }

            if (styleModel.ConditionalFormatCellInfo.ElementCount != 0)
            {
                rows = styleModel.ConditionalFormatCellInfo.RowCount;
                columns = styleModel.ConditionalFormatCellInfo.ColumnCount;

                // Each call moves row and column forward by reference. When the column reaches the
                // column count, the scan restarts at column -1 of the next row. The loop stops on
                // null or once row passes the last row.
                ConditionalFormat[] formats = styleModel.GetConditionalFormats(ref row, ref column, true);
                while (formats != null && row < rows)
                {
                    if (column >= columns)
                    {
                        column = -1;
                        row++;
                    }
                    else
                    {
                        for (int n = 0; n < formats.Length; n++)
                            SetConditionalFormat(row, column, formats[n]);
                    }
                    formats = styleModel.GetConditionalFormats(ref row, ref column, true);
                }
            }

            ConditionalFormat[] sheetFormats = styleModel.GetConditionalFormats(-1, -1);
            if (sheetFormats != null && sheetFormats.Length != 0)
            {
                for (int n = 0; n < sheetFormats.Length; n++)
                    SetConditionalFormat(-1, -1, sheetFormats[n]);
            }
        }

        /// <summary>
        /// Adds through the NamedStyles property, so the entries join whatever collection that
        /// property currently returns.
        /// </summary>
        private void CopyNamedStyles(NamedStyleCollection collection)
        {
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                NamedStyle style = collection[i];
                NamedStyles.Add(style);
            }
        }

        /// <summary>
        /// Returns the generated named style for style, creating one the first time it is met. The
        /// name comes from GetValidName with the current list size as the suffix, and the new named
        /// style keeps style's Parent. Lookups use the comparer of styleList.
        /// </summary>
        private NamedStyle FindNamedStyle(Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> styleList, string key, StyleInfo style)
        {
            NamedStyle namedStyle = styleList.ContainsKey(style) ? styleList[style] : null;
            if (namedStyle == null)
            {
                string name = GetValidName(key, restrictedNamedStyle, styleList.Count);
                namedStyle = new NamedStyle(name, style.Parent, style);
                styleList.Add(style, namedStyle);
            }
            return namedStyle;
        }

        /// <summary>
        /// Appends an underscore and index to key, and repeats while the result is a restricted
        /// name. Example: key N_s_f with index 3 gives N_s_f_3; if that name is restricted, the
        /// next try is N_s_f_3_3.
        /// </summary>
        private string GetValidName(string key, Hashtable restrictedNames, int index)
        {
            do
            {
                key = key + "_" + index.ToString();
            }
            while (restrictedNames != null && restrictedNames.ContainsKey(key));

            return key;
        }

        /// <summary>
        /// Public entry point. It always uses the non-optimized form with no restricted names.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            return SerializeInternal(w, null, null, false);
        }

        /// <summary>
        /// Returns the name unchanged. Every style tag and attribute name passes through here.
        /// </summary>
        private string GetTagName(string name)
        {
            return name;
        }

        /// <summary>
        /// Reads XML written by SerializeInternal in either form, or an encoded binary model. Rows
        /// and Columns are required. A worksheet of that size is created only when none is attached
        /// and ignoreCreateWorksheet is present and false. Style entries are applied to the
        /// worksheet as they are read, and indexes outside the sheet are skipped. Returns false
        /// when a required attribute is missing, otherwise true.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            // In the encoded form, the element text is a whole serialized model. It is decoded and
            // copied in through CopyFrom, and the Read calls move past the text and the element
            // end.
            if (r.MoveToAttribute("encoded") && r.Value == "true")
            {
                r.Read();
                object decoded = Serializer.DecodeObject(r.Value, null);
                r.Read();
                r.Read();

                WorksheetStyleModel model = decoded as WorksheetStyleModel;
                if (model != null)
                {
                    CopyFrom(model);
                    return true;
                }
                return false;
            }

            bool readNext = true;
            bool inAltRowCount = false;
            bool inAltRowStyles = false;
            bool inColumnStyles = false;
            bool inRowStyles = false;
            bool inCellStyles = false;
            bool inParseFormats = false;
            bool inParseFormat = false;
            bool inFormatInfo = false;
            bool inConditionalFormats = false;
            bool inStartStyleIndex = false;
            int startStyleIndex = -1;
            int rows, columns;
            int row = -1;
            int column = -1;
            string formatString = string.Empty;
            object obj;

            if (!r.MoveToAttribute("Rows"))
                return false;
            rows = XmlConvert.ToInt32(r.Value);

            if (!r.MoveToAttribute("Columns"))
                return false;
            columns = XmlConvert.ToInt32(r.Value);

            if (null == _worksheet && r.MoveToAttribute("ignoreCreateWorksheet") && !XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)))
                setWorkSheet(WorksheetFactory.CreateWorksheet(rows, columns, null, LegacyBehaviors.All));

            // The conditional-format structures are sized to the worksheet, and the sheet-level
            // list is emptied before any collections are read.
            ConditionalFormatCellInfo.RowCount = RowCount;
            ConditionalFormatCellInfo.ColumnCount = ColumnCount;
            ConditionalFormatColumnInfo.Length = ColumnCount;
            ConditionalFormatRowInfo.Length = RowCount;
            ConditionalFormatSheetInfo.Clear();

            if (r.IsEmptyElement)
                return true;

            // Maps each generated numeric style name to the workbook id it is registered under, so
            // later Name attributes can be resolved to ids. Names not in the map are treated as
            // named-style names.
            Dictionary<string, int> styleIds = new Dictionary<string, int>();

            // readNext is cleared after a helper has read a whole element and left the reader on
            // the next node, so that node is not skipped by another Read.
            while (!readNext || r.Read())
            {
                readNext = true;

                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name == "AltRowCount")
                        {
                            inAltRowCount = true;
                        }
                        else if (r.Name == "Parent")
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
                            if (obj != null)
                                Parent = (ISheetStyleModel)obj;
                            readNext = false;
                        }
                        else if (r.Name == "StartStyleIndex")
                        {
                            inStartStyleIndex = true;
                        }
                        else if (r.Name == "NamedStyles")
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyleCollection));
                            if (obj != null)
                            {
                                NamedStyleCollection loaded = (NamedStyleCollection)obj;
                                NamedStyleCollection kept = new NamedStyleCollection();
                                for (int i = 0, count = loaded.Count; i < count; i++)
                                {
                                    NamedStyle style = loaded[i];
                                    string name = style.GetName();
                                    int number = -1;
                                    // A numeric name above StartStyleIndex marks a generated
                                    // style: its name is cleared and it is registered in the
                                    // workbook as a plain style. Other styles are kept as named
                                    // styles and replace NamedStyles only if at least one remains.
                                    // StartStyleIndex has to be read before this point, which the
                                    // writer ensures by placing it first.
                                    if (int.TryParse(name, out number) && number > startStyleIndex)
                                    {
                                        style.SetName("");
                                        styleIds.Add(name, _worksheet.SpreadBook.SetStyleInfo(style, 0));
                                    }
                                    else
                                        kept.Add(style);
                                }
                                if (kept.Count > 0)
                                    NamedStyles = kept;
                            }
                            readNext = false;
                        }
                        else if (r.Name == "DefaultStyle")
                        {
                            // A name resolves to a generated id when possible and is otherwise
                            // stored as a named-style reference. Without a name, the inline
                            // StyleInfo is read.
                            if (r.MoveToAttribute("Name"))
                            {
                                if (styleIds.ContainsKey(r.Value))
                                    _worksheet.SetStyleInfo(-1, -1, styleIds[r.Value]);
                                else
                                    SetDirectName(-1, -1, r.Value);
                            }
                            else
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (obj != null)
                                    SetDirectInfo(-1, -1, (StyleInfo)obj);
                                readNext = false;
                            }
                        }
                        else if (r.Name == "AltRowStyles")
                        {
                            inAltRowStyles = true;
                        }
                        else if (inAltRowStyles && r.Name == "AltRowStyle")
                        {
                            if (!r.MoveToAttribute("Index"))
                                return false;
                            row = XmlConvert.ToInt32(r.Value);

                            // AltRowCount comes earlier in the XML, so alternatingCount already
                            // has the saved size. For an invalid index, the element is still
                            // consumed through the object branch, but nothing is stored.
                            bool valid = 0 <= row && row < alternatingCount;
                            if (valid && r.MoveToAttribute("Name"))
                            {
                                if (styleIds.ContainsKey(r.Value))
                                {
                                    int id = styleIds[r.Value];
                                    if (id != int.MinValue)
                                    {
                                        alternatingStyleIds[row] = id;
                                        // The id goes straight into the array rather than through
                                        // the worksheet, so the book's reference count is raised
                                        // here.
                                        _worksheet.SpreadBook.IncreaseRefCount(id);
                                    }
                                }
                                else
                                    SetDirectAltRowName(row, r.Value);
                            }
                            else
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && obj != null)
                                    SetDirectAltRowInfo(row, (StyleInfo)obj);
                                readNext = false;
                            }
                        }
                        else if (r.Name == "ColumnStyles")
                        {
                            inColumnStyles = true;
                        }
                        else if (inColumnStyles && r.Name == GetTagName("ColumnStyle"))
                        {
                            if (!r.MoveToAttribute(GetTagName("Index")))
                                return false;
                            column = XmlConvert.ToInt32(r.Value);

                            // Columns, rows and cells follow the same rule. Known generated names
                            // set the style id directly, other names are stored as names, and
                            // inline styles are deserialized and applied. Out-of-range indexes are
                            // read but ignored.
                            bool valid = 0 <= column && column < ColumnCount;
                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (styleIds.ContainsKey(r.Value))
                                    _worksheet.SetStyleInfo(-1, column, styleIds[r.Value]);
                                else
                                    SetDirectName(-1, column, r.Value);
                            }
                            else
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && obj != null)
                                    SetDirectInfo(-1, column, (StyleInfo)obj);
                                readNext = false;
                            }
                        }
                        else if (r.Name == "RowStyles")
                        {
                            inRowStyles = true;
                        }
                        else if (inRowStyles && r.Name == GetTagName("RowStyle"))
                        {
                            if (!r.MoveToAttribute(GetTagName("Index")))
                                return false;
                            row = XmlConvert.ToInt32(r.Value);

                            bool valid = 0 <= row && row < RowCount;
                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (styleIds.ContainsKey(r.Value))
                                    _worksheet.SetStyleInfo(row, -1, styleIds[r.Value]);
                                else
                                    SetDirectName(row, -1, r.Value);
                            }
                            else
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && obj != null)
                                    SetDirectInfo(row, -1, (StyleInfo)obj);
                                readNext = false;
                            }
                        }
                        else if (r.Name == "CellStyles")
                        {
                            inCellStyles = true;
                        }
                        else if (inCellStyles && r.Name == GetTagName("CellStyle"))
                        {
                            if (!r.MoveToAttribute(GetTagName("Row")))
                                return false;
                            row = XmlConvert.ToInt32(r.Value);
                            if (!r.MoveToAttribute(GetTagName("Column")))
                                return false;
                            column = XmlConvert.ToInt32(r.Value);

                            bool valid = 0 <= row && row < RowCount && 0 <= column && column < ColumnCount;
                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (styleIds.ContainsKey(r.Value))
                                    _worksheet.SetStyleInfo(row, column, styleIds[r.Value]);
                                else
                                    SetDirectName(row, column, r.Value);
                            }
                            else
                            {
                                obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && obj != null)
                                    SetDirectInfo(row, column, (StyleInfo)obj);
                                readNext = false;
                            }
                        }
                        else if (r.Name == "ParseFormats")
                        {
                            inParseFormats = true;
                        }
                        else if (inParseFormats && r.Name == "ParseFormat")
                        {
                            if (!r.MoveToAttribute("Row"))
                                return false;
                            row = XmlConvert.ToInt32(r.Value);
                            if (!r.MoveToAttribute("Column"))
                                return false;
                            column = XmlConvert.ToInt32(r.Value);
                            // Row and column are kept for the FormatString and provider children
                            // that follow.
                            inParseFormat = true;
                        }
                        else if (inParseFormat && r.Name == "FormatString")
                        {
                            formatString = Serializer.DeserializeString(r);
                        }
                        else if (inParseFormat && r.Name == "FormatInfo")
                        {
                            inFormatInfo = true;
                        }
                        else if (inParseFormat && r.Name == "DateTimeFormatInfo")
                        {
                            obj = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            // SetParseFormat throws for indexes outside the sheet, so they are
                            // checked first.
                            if (obj is DateTimeFormatInfo && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                                SetParseFormat(row, column, formatString, (DateTimeFormatInfo)obj);
                            readNext = false;
                        }
                        else if (inParseFormat && r.Name == "NumberFormatInfo")
                        {
                            obj = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (obj is NumberFormatInfo && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                                SetParseFormat(row, column, formatString, (NumberFormatInfo)obj);
                            readNext = false;
                        }
                        else if (r.Name == "ConditionalFormatCollections")
                        {
                            inConditionalFormats = true;
                        }
                        else if (inConditionalFormats && r.Name == "ConditionalFormats")
                        {
                            ConditionalFormatCollection formats = new ConditionalFormatCollection();
                            row = -1;
                            column = -1;
                            if (r.MoveToAttribute("Row"))
                                row = XmlConvert.ToInt32(r.Value);
                            if (r.MoveToAttribute("Column"))
                                column = XmlConvert.ToInt32(r.Value);
                            r.MoveToElement();
                            // The collection reads its own content. The level comes from the
                            // attributes: neither attribute means the sheet list, where the
                            // collection is appended; Row alone means a row, Column alone a
                            // column, and both a cell.
                            formats.Deserialize(r, row, column);

                            if (column == -1 && row == -1)
                                ConditionalFormatSheetInfo.Add(formats);
                            else if (column == -1)
                                ConditionalFormatRowInfo[row] = formats;
                            else if (row == -1)
                                ConditionalFormatColumnInfo[column] = formats;
                            else
                                ConditionalFormatCellInfo[row, column] = formats;

                            readNext = false;
                        }
                        break;

                    case XmlNodeType.Text:
                        // Text inside AltRowCount resizes the alternating slots. Text inside
                        // FormatInfo is a decoded provider object for the current parse-format
                        // cell.
                        if (inAltRowCount)
                            AltRowCount = XmlConvert.ToInt32(r.Value);

                        if (inStartStyleIndex)
                        {
                            startStyleIndex = XmlConvert.ToInt32(r.Value);
                        }
                        else if (inFormatInfo)
                        {
                            obj = Serializer.DecodeObject(r.Value, null);
                            if (obj is IFormatProvider && 0 <= row && row < RowCount && 0 <= column && column < ColumnCount)
                                SetParseFormat(row, column, formatString, (IFormatProvider)obj);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Closing tags reset the section flags, so later elements are matched only
                        // inside their own section.
                        if (inAltRowCount && r.Name == "AltRowCount")
                            inAltRowCount = false;

                        if (inStartStyleIndex && r.Name == "StartStyleIndex")
                            inStartStyleIndex = false;
                        else if (inAltRowStyles && r.Name == "AltRowStyles")
                            inAltRowStyles = false;
                        else if (inColumnStyles && r.Name == "ColumnStyles")
                            inColumnStyles = false;
                        else if (inRowStyles && r.Name == "RowStyles")
                            inRowStyles = false;
                        else if (inCellStyles && r.Name == "CellStyles")
                            inCellStyles = false;
                        else if (inParseFormat && r.Name == "ParseFormat")
                            inParseFormat = false;
                        else if (inFormatInfo && r.Name == "FormatInfo")
                            inFormatInfo = false;
                        else if (inParseFormats && r.Name == "ParseFormats")
                            inParseFormats = false;
                        else if (inConditionalFormats && r.Name == "ConditionalFormatCollections")
                            inConditionalFormats = false;
                        break;
                }
            }

            return true;
        }

        void IDeferredSerialization.BeginSerialization()
        {
            // Computed once here so that repeated checks during one serialization pass do not
            // enumerate the styles again.
            cacheCanSerializeXml = CanSerializeXml;
            useCacheCanSerialize = true;
        }

        void IDeferredSerialization.EndSerialization()
        {
            useCacheCanSerialize = false;
        }

        #endregion

        /// <summary>
        /// Checks the sheet default, column, row, alternating and cell styles, and returns false at
        /// the first one that reports it cannot be written as XML. If no worksheet is attached, one
        /// is first created from the deserialized sizes.
        /// </summary>
        public override bool CanSerializeXml
        {
            get
            {
                if (useCacheCanSerialize)
                    return cacheCanSerializeXml;

                if (null == _worksheet)
                {
					AttachWorkSheet(WorksheetFactory.CreateWorksheet(rowCount == 0 ? derializedRowCount : rowCount, columnCount == 0 ? derializedColumnCount : columnCount, null, LegacyBehaviors.All));
				}

				object temp = null;

				StyleInfo defaultStyleInfo = GetStyle(-1, -1) as StyleInfo;
				if (sheetInfo is ICanSerializeXml && !defaultStyleInfo.CanSerializeXml)
					return false;

				WorksheetStyleEnumerator enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Column);
				while (enumerator.MoveNext())
				{
					temp = enumerator.CurrentStyleInfo;
					if (temp is ICanSerializeXml && !((ICanSerializeXml)temp).CanSerializeXml)
						return false;
				}

				enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
				while (enumerator.MoveNext())
				{
					temp = enumerator.CurrentStyleInfo;
					if (temp is ICanSerializeXml && !((ICanSerializeXml)temp).CanSerializeXml)
						return false;
				}

				for (int i = 0; i < alternatingStyleIds.Length; i++)
				{
					if (alternatingStyleIds[i] != -1)
					{
						temp = _worksheet.GetStyleInfo(alternatingStyleIds[i], false);
						if (temp is ICanSerializeXml && !((ICanSerializeXml)temp).CanSerializeXml)
							return false;
					}
				}

				enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
				while (enumerator.MoveNext())
				{
					temp = enumerator.CurrentStyleInfo;
					ICanSerializeXml canSerializeXml = temp as ICanSerializeXml;
					if (null != canSerializeXml)
					{
						if (!canSerializeXml.CanSerializeXml)
							return false;
					}
				}

				return true;
			}
		}

		internal SpreadWorksheet2 worksheet
		{
			get { return _worksheet; }
		}

		#region override properties and methods

		public override int AltRowCount
		{
			get
			{
				return alternatingCount;
			}
			// Values below 2 and the current value are ignored. The first min(old, new) ids are
			// kept, and new slots start unset: ids [a, b, c] resized to 2 give [a, b], and resized
			// to 4 give [a, b, c, unset]. A sheet-wide Changed event follows.
			set
			{
				if (alternatingCount != value && value >= 2)
				{
					int sourceCount = System.Math.Min(alternatingCount, value);
					alternatingCount = value;

					int[] source = alternatingStyleIds;
					alternatingStyleIds = new int[value];
					FillArrayItems(alternatingStyleIds, int.MinValue);

					System.Array.Copy(source, alternatingStyleIds, sourceCount);

					FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

        /// <summary>
        /// Requires an attached worksheet, unlike the private columnCount and rowCount.
        /// </summary>
        public override int ColumnCount
        {
            get { return _worksheet.ColumnCount; }
        }

        public override int RowCount
        {
            get { return _worksheet.RowCount; }
        }

        public override ISheetStyleModel Parent
        {
            get
            {
                return parent;
            }
            // Unsubscribes from the previous parent and frees the worksheet's style id before
            // switching. It then lets a new parent that holds a style id look that id up in the
            // worksheet, and subscribes to the new parent's Changed event.
            set
            {
                if (parent != value)
                {
                    if (null != parent)
                    {
                        parent.Changed -= new SheetStyleModelEventHandler(parent_Changed);
                        worksheet.FreeStyleId();
                    }

                    parent = value;

                    UpdateStyleForParentModel();

                    if (null != parent)
                    {
                        parent.Changed += new SheetStyleModelEventHandler(parent_Changed);
                    }
                }
            }
        }

        private void UpdateStyleForParentModel()
        {
            //	If, parent is configured and this is SheetModel, find the StyleId for DataArea style
            if(parent != null && parent is IStyleIdHolder && _worksheet != null)
            {
                (parent as IStyleIdHolder).UpdateStyleId(_worksheet);
            }
        }

        public override NamedStyleCollection NamedStyles
        {
            get
            {
                return namedStyles;
            }
            // The previous collection is dropped unchanged when it is the one shared with the
            // sheet view or RalraNo; otherwise it is detached from its workbook. A new collection
            // is adopted when it has no workbook or belongs to this worksheet's workbook, and
            // copied into a fresh collection otherwise. Null yields an empty collection. The
            // cached sheet style is cleared so that lookups see the change.
            set
            {
                if (namedStyles != null)
                {
                    if ((null != _worksheet.SheetView) &&
                        (namedStyles == _worksheet.SheetView.namedStyles ||
                        (null != _worksheet.SheetView.RalraNo && namedStyles == _worksheet.SheetView.RalraNo.NamedStyles)))
                        namedStyles = null;
                    else
                        namedStyles.DetachWorkbook();
                }

                if (value != null)
                {
                    if (value.workbook == null || value.workbook == _worksheet.Workbook)
                    {
                        namedStyles = value;
                        namedStyles.ReplaceWorkbook(_worksheet.SpreadBook);
                    }
                    else
                    {
                        namedStyles = new NamedStyleCollection(_worksheet.SpreadBook);
                        namedStyles.AddRange(value.ToArray());
                    }
                }
                else
                    namedStyles = new NamedStyleCollection(_worksheet.SpreadBook);

                _worksheet.ClearCachedSheetStyle(false);
            }
        }

        public override string GetDirectName(int row, int column)
        {
            // Valid indexes run from -1 to the count minus 1, with -1 meaning the whole row,
            // column or sheet. The method returns the direct style's name whether it is stored as
            // a NamedStyle or as a string, and an empty string for an unnamed or missing style.
            if (row < -1 || row >= RowCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            if (column < -1 || column >= ColumnCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));

            object style = GetStyle(row, column);
            if (style is NamedStyle)
                return ((NamedStyle)style).Name;
            else if (style is string)
                return (string)style;

            return string.Empty;
        }

        public override void SetDirectName(int row, int column, string styleName)
        {
            if (row < -1 || row >= RowCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            if (column < -1 || column >= ColumnCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));

            // A name found in namedStyles is applied through SetDirectInfo. An unknown name is
            // still stored as a name, and Changed fires only if the stored value differs from that
            // name.
            NamedStyle style = namedStyles.Find(styleName);
            if (style != null)
                SetDirectInfo(row, column, style);
            else
            {
                object oldStyle = GetStyle(row, column);

                AddStyle(styleName, row, column);

                if (!object.Equals(oldStyle, styleName))
                    FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        public override string GetDirectAltRowName(int index)
        {
            // Alternating slots accept indexes 0 to AltRowCount minus 1.
            if (index < 0 || index >= alternatingCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6"), index.ToString(), AltRowCount.ToString()));

            object style = GetStyle(index, -2);
            if (style is NamedStyle)
                return ((NamedStyle)style).Name;
            else if (style is string)
                return (string)style;

            return string.Empty;
        }

        public override void SetDirectAltRowName(int index, string styleName)
        {
            if (index < 0 || index >= alternatingCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6"), index.ToString(), AltRowCount.ToString()));

            // Same rule as SetDirectName, but for one alternating slot. The Changed event covers
            // the whole sheet because a slot affects every matching row.
            NamedStyle style = namedStyles.Find(styleName);
            if (style != null)
                SetDirectAltRowInfo(index, style);
            else
            {
                object oldStyle = GetStyle(index, -2);

                AddStyle(styleName, index, -2);

                if (!object.Equals(oldStyle, styleName))
                    FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        [CLSCompliant(false)]
        public override void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            // Validates the indexes like the other accessors, then reads the worksheet's parse
            // format for the cell, row, column or sheet.
            if (row < -1 || row >= RowCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
            if (column < -1 || column >= ColumnCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));

            _worksheet.GetParseFormat(row, column, out formatString, out info);
        }

        public override void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
			if (row < -1 || row >= RowCount)
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (RowCount - 1).ToString()));
			if (column < -1 || column >= ColumnCount)
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (ColumnCount - 1).ToString()));

			_worksheet.SetParseFormat(row, column, formatString, info);
		}

        public override bool IsEmpty()
        {
            // Empty only when no alternating slot is set, the worksheet stores no styles, no row
            // filter is applied, no cell conditional formats exist, and the parent is absent or
            // empty.
            if (!IsSettingAlternatingStyle() &&
                _worksheet.IsStyleStorageEmpty() &&
                IsFilterStyleEmptyInternal() &&
                (this.ConditionalFormatCellInfo.DataRows == 0) &&
                (parent == null || parent.IsEmpty()))
                return true;

            return false;
        }

		/// <summary>
		/// Reports filter styles as present only when the sheet view's row filter is a
		/// StyleRowFilter whose auto-filter adapter has a filter applied. Every other case counts
		/// as empty.
		/// </summary>
		private bool IsFilterStyleEmptyInternal()
		{
			if (_worksheet.SheetView != null)
			{
				var filter = _worksheet.SheetView.RowFilter;
				if (filter != null && filter is StyleRowFilter)
				{
					AutoFilterAdapter filterModel;
					if ((filterModel = ((StyleRowFilter)filter).SpreadCommonAutoFilter) != null)
						return !filterModel.IsAnyFilterApplied(-1);
					return true;
				}
				return true;
			}
			return true;
		}

        /// <summary>
        /// This method is obsoleted.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsRowUsed(int row)
        {
            // A row counts as used when it is in range and any of its cells has a style, the row
            // has a style, or conditional formats cover it at cell or row level.
            return (0 <= row && row < this.RowCount &&
                (_worksheet.HasAnyCellInRowGotStyle(row) ||
                _worksheet.HasRowGotStyle(row) ||
                ConditionalFormatIsRowUsed(row) ||
                ConditionalFormatRowInfo[row] != null));
        }

        /// <summary>
        /// This method is obsoleted.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            // Row -1 asks about column styles. For a data row, the result is the next column that
            // holds either a cell conditional format or a cell style, with -1 meaning none. With a
            // conditional format at column 5 and a style at column 3, the result is 3.
            if (-1 == row)
                return _worksheet.NextNonEmptyInColumnStyles(column);

            if (row >= 0 && row < this.RowCount && column >= -1 && column < this.ColumnCount)
            {
                int index1 = ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
                int index2 = _worksheet.NextNonEmptyColumnInRowInCellStyles(row, column);

                if (-1 == index1)
                    return index2;
                if (-1 == index2)
                    return index1;

                return System.Math.Min(index1, index2);
            }

            return -1;
        }

        internal override int GetNonEmptyCellStyleRowCount()
        {
            return _worksheet.GetCellStylesRowCount();
        }

        internal override int GetNonEmptyCellStyleColumnCount()
        {
            return _worksheet.GetCellStylesColumnCount();
        }

        /// <summary>
        /// This method is obsoleted.
        /// </summary>
        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyRow(int row)
        {
            // Combines the next conditional-format row and the next cell-style row the same way,
            // taking the smaller unless one of them is -1.
            int index1 = this.ConditionalFormatCellInfo.GetNextRow(row);
            int index2 = _worksheet.NextNonEmptyRowInCellStyles(row);

            if (-1 == index1)
                return index2;
            if (-1 == index2)
                return index1;

            return System.Math.Min(index1, index2);
        }
        
        internal int NextNonEmptyRowInColumn(int column, int row)
		{
			// Only the first row after row that holds any cell conditional format is checked for
			// this column. If that row has none in this column, the conditional-format candidate
			// is dropped.
			int index1 = this.ConditionalFormatCellInfo.GetNextRow(row);
			if(index1 != -1 && this.ConditionalFormatCellInfo[index1, column] == null)
				index1 = -1;

			int index2 = -1;
            var enumerator = new WorksheetStyleEnumerator(this._worksheet, WorksheetStyleEnumerator.Filter.Cell);
			index2 = enumerator.NextNonEmptyRowInColumn(column, row);

			if (-1 == index1)
				return index2;
			if (-1 == index2)
				return index1;

			return System.Math.Min(index1, index2);
		}
		#endregion

		#region IOptimizedFilterStyleModel implementation
		bool IOptimizedFilterStyleModel.IncludeCellLocked
		{
			get { return includeCellLocked; }
			set { includeCellLocked = value; }
		}

		/// <summary>
		/// Walks the row styles, skipping those at or before the given row, and returns the first
		/// row whose style (with named parents resolved) has a fore color when foreColor is true,
		/// or a back color otherwise. With includeCellLocked set, a style that sets Locked or has a
		/// lock color also qualifies. row is reset to -1 after each miss, so -1 means there is no
		/// such row.
		/// </summary>
		int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, bool foreColor)
		{
			var enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Row);
			int startRow = row;
			row = -1;
			while (enumerator.MoveNext())
			{
				if (enumerator.RowIndex <= startRow)
					continue;

				row = enumerator.RowIndex;

				StyleInfo sinfo = GetStyleInfoFromObject(enumerator.CurrentStyleInfo);
				if (foreColor)
				{
					if (!GetAffectedForeColor(sinfo).IsEmpty)
						break;

					if (includeCellLocked)
					{
						if (sinfo.IsPropertySet(SheetStyleProperty.Locked))
							break;

						if (!GetAffectedLockForeColor(sinfo).IsEmpty)
							break;
					}
				}

				if (!foreColor)
				{
					if (!GetAffectedBackColor(sinfo).IsEmpty)
						break;

					if (includeCellLocked)
					{
						if (sinfo.IsPropertySet(SheetStyleProperty.Locked))
							break;

						if (!GetAffectedLockBackColor(sinfo).IsEmpty)
							break;
					}
				}

				row = -1;
			}

			return row;
		}

		/// <summary>
		/// Applies the same test to the cell styles of one column, starting after row. Cells whose
		/// style resolves to null are passed over, and -1 means none.
		/// </summary>
		int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, int column, bool foreColor)
		{
			var enumerator = _worksheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Cell);
			row = enumerator.NextNonEmptyRowInColumn(column, row);
			StyleInfo sinfo;
			while (row >= 0)
			{
				sinfo = GetStyleInfoFromObject(enumerator.CurrentStyleInfo);
				if (sinfo != null)
				{
					if (foreColor)
					{
						if (!GetAffectedForeColor(sinfo).IsEmpty)
							break;

						if (includeCellLocked)
						{
							if (sinfo.IsPropertySet(SheetStyleProperty.Locked))
								break;

							if (!GetAffectedLockForeColor(sinfo).IsEmpty)
								break;
						}
					}

					if (!foreColor)
					{
						if (!GetAffectedBackColor(sinfo).IsEmpty)
							break;

						if (includeCellLocked)
						{
							if (sinfo.IsPropertySet(SheetStyleProperty.Locked))
								break;

							if (!GetAffectedLockBackColor(sinfo).IsEmpty)
								break;
						}
					}
				}

				row = enumerator.NextNonEmptyRowInColumn(row);
			}

			return row;
		}

		Color IOptimizedFilterStyleModel.GetCompositeBackColor(StyleInfo style)
		{
			return GetAffectedBackColor(style);
		}

		/// <summary>
		/// Returns the lock back color, following Parent names through namedStyles while the color
		/// is empty. The walk stops at a missing parent name or an unknown named style and then
		/// returns the empty color. Example: a style with no color whose parent A sets one returns
		/// A's color. The other GetAffected color methods walk the chain the same way.
		/// </summary>
		private Color GetAffectedLockBackColor(StyleInfo style)
		{
			Color color = style.LockBackColor;

			while (color.IsEmpty && !string.IsNullOrEmpty(style.Parent))
			{
				style = namedStyles.Find(style.Parent);
				if (style == null)
					break;

				color = style.LockBackColor;
			}

			return color;
		}

		/// <summary>
		/// Follows the parent chain only while locked is false and the current style does not set
		/// Locked itself, so an explicit false is not overridden by a parent.
		/// </summary>
		private bool GetAffectedLocked(StyleInfo style)
		{
			bool locked = style.Locked;

			while (!locked && !string.IsNullOrEmpty(style.Parent) && !style.IsLockedSet())
			{
				style = namedStyles.Find(style.Parent);
				if (style == null)
					break;

				locked = style.Locked;
			}

			return locked;
		}

		private Color GetAffectedBackColor(StyleInfo style)
		{
			Color color = style.BackColor;

			while (color.IsEmpty && !string.IsNullOrEmpty(style.Parent))
			{
				style = namedStyles.Find(style.Parent);
				if (style == null)
					break;

				color = style.BackColor;
			}

			return color;
		}

		private Color GetAffectedLockForeColor(StyleInfo style)
		{
			Color color = style.LockForeColor;

			while (color.IsEmpty && !string.IsNullOrEmpty(style.Parent))
			{
				style = namedStyles.Find(style.Parent);
				if (style == null)
					break;

				color = style.LockForeColor;
			}

			return color;
		}

		Color IOptimizedFilterStyleModel.GetCompositeForeColor(StyleInfo style)
		{
			return GetAffectedForeColor(style);
		}

		private Color GetAffectedForeColor(StyleInfo style)
		{
			Color color = style.ForeColor;

			while (color.IsEmpty && !string.IsNullOrEmpty(style.Parent))
			{
				style = namedStyles.Find(style.Parent);
				if (style == null)
					break;

				color = style.ForeColor;
			}

			return color;
		}

		bool IOptimizedFilterStyleModel.IsConditionalFormatEmpty
		{
			get
			{
				// True only when the cell, column, row and sheet conditional-format counts are all
				// zero.
				return this.ConditionalFormatCellInfo.ElementCount == 0
                    && ConditionalFormatColumnInfo.Count == 0
                    && ConditionalFormatRowInfo.Count == 0
                    && ConditionalFormatSheetInfo.Count == 0;
           }
		}

		bool IOptimizedFilterStyleModel.IsFilteredStyleEmpty
		{
			get
			{
				return IsFilterStyleEmptyInternal();
			}
		}

		#endregion

		#region IStyleInfoProvider implementation

		/// <summary>
		/// Fills destInfo with the composite style from the worksheet; destInfo is created when
		/// null and reset when not empty. For a data cell whose cell type, renderer, formatter or
		/// editor supports parse formats, the cell's parse format goes to the cell type if it
		/// supports parse formats. Otherwise it goes to each of the renderer, editor and formatter
		/// that do.
		/// </summary>
		public override StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
		{
			ValidateIndexes(row, column, altIndex);

			if (null == destInfo)
				destInfo = new StyleInfo();
			else if (!destInfo.IsEmpty)
				destInfo.Reset();

            bool hasAlternatingStyle;
            StyleInfo tempInfo = _worksheet.GetCompositeStyleInfoFromModelOnly(row, column, altIndex, out hasAlternatingStyle) as StyleInfo;
            destInfo.CopyFrom(tempInfo);

			if (row >= 0 && row < rowCount && column >= 0 && column < columnCount)
			{
				if (destInfo.CellType is IParseFormatSupport || destInfo.Renderer is IParseFormatSupport || destInfo.Formatter is IParseFormatSupport || destInfo.Editor is IParseFormatSupport)
				{
					string format = string.Empty;
					IFormatProvider formatProvider = null;

					GetParseFormat(row, column, ref format, ref formatProvider);


					if (destInfo.CellType is IParseFormatSupport)
					{
						((IParseFormatSupport)destInfo.CellType).SetParseFormat(row, column, format, formatProvider);
					}
					else
					{
						if (destInfo.Renderer is IParseFormatSupport)
							((IParseFormatSupport)destInfo.Renderer).SetParseFormat(row, column, format, formatProvider);
						if (destInfo.Editor is IParseFormatSupport)
							((IParseFormatSupport)destInfo.Editor).SetParseFormat(row, column, format, formatProvider);
						if (destInfo.Formatter is IParseFormatSupport)
							((IParseFormatSupport)destInfo.Formatter).SetParseFormat(row, column, format, formatProvider);
					}
				}
			}
            return destInfo;
		}


		/// <summary>
		/// -1 is a valid row or column and means the whole column, row or sheet. The default
		/// altIndex of int.MaxValue skips the alternating check; any other value must lie between
		/// -1 and alternatingCount minus 1.
		/// </summary>
		private void ValidateIndexes(int row, int column, int altIndex = int.MaxValue)
		{
			if (row < -1 || row >= rowCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
			}

			if (column < -1 || column >= columnCount)
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
			}
			if (altIndex != int.MaxValue && (altIndex < -1 || altIndex >= alternatingCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidAltIndex"), altIndex.ToString(), (alternatingCount - 1).ToString()));
			}
		}

        /// <summary>
        /// Builds the cell type and formatter from the composite extend data. For a data cell with
        /// a number-format parse format, the format is given to the cell type, or else to the
        /// formatter, with -1 coordinates.
        /// </summary>
        internal void GetCompositeCellType(int modelRow, int modelColumn, int altIndex, out ICellType cellType, out IFormatter formatter)
        {
            ValidateIndexes(modelRow, modelColumn, altIndex);

            SpreadWinExtendData styleExtendData;
            ISpreadWinNumberFormatExtendData numberFormatExtendData;
            _worksheet.GetCompositeCellTypeFromModelOnly(modelRow, modelColumn, altIndex, out styleExtendData, out numberFormatExtendData);

            cellType = CellPainter.GetCellType(styleExtendData, numberFormatExtendData, out formatter);
            NumberFormatExtendData parseFormat = numberFormatExtendData as NumberFormatExtendData;
            if (null != parseFormat)
            {
                if (0 <= modelRow && modelRow < rowCount && 0 <= modelColumn && modelColumn < columnCount)
                {
                    if (cellType is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)cellType).SetParseFormat(-1, -1, parseFormat.FormatString, parseFormat.FormatProvider);
                    }
                    else if (formatter is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)formatter).SetParseFormat(-1, -1, parseFormat.FormatString, parseFormat.FormatProvider);
                    }
                }
            }
        }                                                          

		/// <summary>
		/// Finds the cell type and formatter by checking the cell's direct style, then its row's,
		/// then its column's, and finally the composite sheet style. index counts how many of the
		/// two have been found, and the search stops once both are set. A value found at an earlier
		/// level is never replaced. Only when the sheet level is reached is the formatter given the
		/// cell's parse format.
		/// </summary>
		void IOptimizedFilterStyleModel.GetCompositeCellType(int modelRow, int modelColumn, out ICellType cellType, out IFormatter formatter)
		{
			cellType = null;
			formatter = null;

			int index = 0;

			// Retrieve styleInfo for cell style
            StyleInfo sinfo;
            object o = _worksheet.GetDirectStyleInfo(modelRow, modelColumn);
			if (null != o)
			{
				sinfo = GetStyleInfoFromObject(o);

				if (null != sinfo)
				{
					cellType = sinfo.CellType;
					if (cellType != null)
						index++;
					formatter = sinfo.Formatter;
					if (formatter != null)
						index++;
					if (index == 2)
						return;
				}
			}

			// Retrieve styleInfo for row style
			o = _worksheet.GetDirectStyleInfo(modelRow, -1);
			if (o != null)
			{
				sinfo = GetStyleInfoFromObject(o);
				if (null != sinfo)
				{
					if (cellType == null)
					{
						cellType = sinfo.CellType;
						if (cellType != null)
							index++;
					}
					if (formatter == null)
					{
						formatter = sinfo.Formatter;
						if (formatter != null)
							index++;
					}
					if (index == 2) return;
				}
			}

			//Retrieve styleInfo at column style
			o = _worksheet.GetDirectStyleInfo(-1, modelColumn);
			if (o != null)
			{
				sinfo = GetStyleInfoFromObject(o);
				if (null != sinfo)
				{
					if (cellType == null)
					{
						cellType = sinfo.CellType;
						if (cellType != null)
							index++;
					}
					if (formatter == null)
					{
						formatter = sinfo.Formatter;
						if (formatter != null)
							index++;
					}
					if (index == 2) return;
				}
			}

			// Retrieve styleInfo for sheet
			sinfo = GetCompositeInfo(-1, -1, modelRow % alternatingCount, null);
			if (cellType == null)
				cellType = sinfo.CellType;
			if (formatter == null)
				formatter = sinfo.Formatter;
			IParseFormatSupport parseFormatSupport = formatter as IParseFormatSupport;
			if (parseFormatSupport != null)
			{
				string currentFormatString = string.Empty;
				IFormatProvider currentFormatProvider = null;

				GetParseFormat(modelRow, modelColumn, ref currentFormatString, ref currentFormatProvider);
				parseFormatSupport.SetParseFormat(modelRow, modelColumn, currentFormatString, currentFormatProvider);
			}
		}

		StyleInfo IOptimizedFilterStyleModel.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
		{
			return ((ICompositeStyleSource)this).GetCompositeInfo(row, column, altIndex, destInfo, false);
		}

		/// <summary>
		/// ignoreAlternating passes -1 as the alternating index. After the composite is built, a
		/// data cell's parse format is pushed into the cell type again when the cell type supports
		/// parse formats.
		/// </summary>
		StyleInfo ICompositeStyleSource.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool ignoreAlternating)
		{
			if (null == destInfo)
				destInfo = new StyleInfo();
			else if (!destInfo.IsEmpty)
				destInfo.ResetOverlayProperties();

			destInfo = GetCompositeInfo(row, column, ignoreAlternating ? -1 : altIndex, destInfo);

			// if the cellType is IParseFormatSupport, update it's ParseFormat info.
			bool rowInViewportRegion = 0 <= row && row < RowCount;
			bool columnInViewportRegion = 0 <= column && column < ColumnCount;

			if (rowInViewportRegion && columnInViewportRegion && destInfo.CellType is IParseFormatSupport)
			{
				IParseFormatSupport parseFormatSupport = (IParseFormatSupport)destInfo.CellType;
				string format = string.Empty;
				IFormatProvider provider = null;

				GetParseFormat(row, column, ref format, ref provider);

				parseFormatSupport.SetParseFormat(row, column, format, provider);
			}

			return destInfo;
		}
		#endregion

        internal StyleInfo GetCompositeInfo(int row, int column, int altIndex, bool ignoreAlternating)
        {
            // Convenience overload that always fills and returns a new StyleInfo.
            StyleInfo result = new StyleInfo(false);
            return GetCompositeInfo(row, column, ignoreAlternating ? -1 : altIndex, result);
        }

        #region GetInfos
        /// <summary>
        /// Returns the composite StyleFormat from the worksheet. For a data cell that has both
        /// style extend data and a number format with a parse format, the parse format goes to the
        /// cell type when it supports parse formats. Otherwise it goes to each of the renderer,
        /// editor and formatter that do.
        /// </summary>
        internal StyleFormat GetCompositeStyleFormat(int row, int column, int altIndex, bool getExtendDataOnly = true, bool ignoreSheetLevel = false)
        {
            ValidateIndexes(row, column, altIndex);

            // Get hold of CellType, Renderer, Editor and Formatter from the worksheet model.
            // If one of them is IParseFormatSupport, pass the parse format of the number format extend data to it.
            StyleFormat styleFormat = _worksheet.GetCompositeStyleFormatFromModelOnly(row, column, altIndex, getExtendDataOnly, ignoreSheetLevel);
            StyleExtendData styleInfoExtendData = StyleUtils.GetExtendData(ref styleFormat) as StyleExtendData;

            if (styleInfoExtendData != null && 0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
                IFormatter formatter = CellPainter.GetFormatter(ref styleFormat);
                ICellType cellType = CellPainter.GetCellType(ref styleFormat);
                NumberFormatExtendData parseFormat = StyleUtils.GetNumberFormatExtendData(ref styleFormat) as NumberFormatExtendData;

                if (null != parseFormat && (cellType is IParseFormatSupport || styleInfoExtendData.Renderer is IParseFormatSupport ||
                    formatter is IParseFormatSupport || styleInfoExtendData.Editor is IParseFormatSupport))
                {
                    if (cellType is IParseFormatSupport)
                        ((IParseFormatSupport)cellType).SetParseFormat(row, column, parseFormat.FormatString, parseFormat.FormatProvider);
                    else
                    {
                        if (styleInfoExtendData.Renderer is IParseFormatSupport)
                            ((IParseFormatSupport)styleInfoExtendData.Renderer).SetParseFormat(row, column, parseFormat.FormatString, parseFormat.FormatProvider);
                        if (styleInfoExtendData.Editor is IParseFormatSupport)
                            ((IParseFormatSupport)styleInfoExtendData.Editor).SetParseFormat(row, column, parseFormat.FormatString, parseFormat.FormatProvider);
                        if (formatter is IParseFormatSupport)
                            ((IParseFormatSupport)formatter).SetParseFormat(row, column, parseFormat.FormatString, parseFormat.FormatProvider);
                    }
                }
            }

            return styleFormat;
        }

        /// <summary>
        /// Returns null when the location has no direct style. When the direct style refers to a
        /// named style, the name is resolved to its id, and the extend data is read from that style
        /// instead.
        /// </summary>
        internal ICellType GetDirectCellType(int row, int column)
        {
            ValidateIndexes(row, column);

            string styleName = string.Empty;
            SpreadWinExtendData sfed;
            ISpreadWinNumberFormatExtendData numfed;
            if (_worksheet.GetDirectStyleExtendData(row, column, out sfed, out numfed, out styleName))
            {
                if (!string.IsNullOrEmpty(styleName))
                {
                    int id = _worksheet.FindStyleIdByName(styleName);
                    _worksheet.GetDirectStyleExtendData(id, out sfed, out numfed, out styleName);
                }
                IFormatter formatter;
                return CellPainter.GetCellType(sfed, numfed, out formatter);
            }
            return null;
        }

        /// <summary>
        /// Resolves a named reference the same way as GetDirectCellType. StyleFormat.Empty is
        /// returned when there is no direct style.
        /// </summary>
        internal StyleFormat GetStyleFormat(int row, int column)
        {
            ValidateIndexes(row, column);

            StyleFormat sf = StyleFormat.Empty;
            string styleName = string.Empty;
            if (_worksheet.GetStyleFormat(row, column, ref sf, out styleName))
            {
                if (!string.IsNullOrEmpty(styleName))
                {
                    int id = _worksheet.FindStyleIdByName(styleName);
                    _worksheet.GetDirectStyle(id, ref sf, ref styleName);
                }
            }
            return sf;
        }

        /// <summary>
        /// Writes the format over a block. A -1 row becomes rows 0 to RowCount minus 1 and a -1
        /// column becomes every column, so (-1, 3) writes column 3 of every row and (-1, -1) writes
        /// the whole sheet. Events use the original indexes with a 1 by 1 size.
        /// </summary>
        internal void SetDirectStyleformat(int row, int column, StyleFormat sf, bool fireCellChanged, bool fireImeChange, int flagStyleChange = -1)
        {
            ValidateIndexes(row, column);
            _worksheet.SetStyleFormat(row < 0 ? 0 : row, column < 0 ? 0 : column, row < 0 ? _worksheet.RowCount : 1, column < 0 ? _worksheet.ColumnCount : 1, sf);

            if (fireCellChanged)
                FireChanged(row, column, 1, 1, flagStyleChange);
            if (fireImeChange)
                RaiseStyleChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }

        internal void ClearStyleformat(int row, int column)
        {
            // Clears the direct style data of one location and raises both the Changed and the
            // style-changed events.
            ValidateIndexes(row, column);
            _worksheet.ClearStyleData(row, column, 1, 1);
            FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            RaiseStyleChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// When destInfo is null, the stored StyleInfo object itself is returned, or the named
        /// style for a stored name. Otherwise the style is copied into destInfo, which is reset
        /// when nothing is stored.
        /// </summary>
        public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            ValidateIndexes(row, column);

            object info = GetStyle(row, column);

            if (destInfo == null)
            {
                StyleInfo returnInfo = info as StyleInfo;

                if (returnInfo != null)
                    return returnInfo;
                else if (info is string)
                    return namedStyles.Find((string)info);

                return null;
            }
            else
            {
                if (info == null)
                {
                    if (!destInfo.IsEmpty)
                        destInfo.Reset();
                }
                else if (info is StyleInfo)
                    destInfo.CopyFrom(info);
                else if (info is string)
                {
                    NamedStyle style2 = namedStyles.Find((string)info);
                    if (style2 != null)
                        style2.CopyTo(destInfo);
                }
            }

            return destInfo;
        }

        internal bool HasDirectStyleInfo(int row, int column)
        {
            ValidateIndexes(row, column);
            return _worksheet.HasDirectStyleInfo(row, column);
        }

        /// <summary>
        /// Resolves either stored form to a StyleInfo: the object itself, or the named style a name
        /// refers to. Anything else gives null.
        /// </summary>
        internal override StyleInfo GetStyleInfoFromObject(object obj)
        {
            StyleInfo si = obj as StyleInfo;
            if (null != si)
                return si;
            string str = obj as string;
            if (null != str)
                return namedStyles.Find(str);
            return null;
        }

        internal override ICellType GetCompositeCellType(object cellInfo, object rowInfo, int column)
        {
            return new GeneralCellType();
        }

        /// <summary>
        /// Takes the first direct cell type found at the cell, its row, its column and the sheet,
        /// in that order. Returns null when none of them has one.
        /// </summary>
        internal override ICellType GetCompositeCellType(int row, int column, bool ignoreCell)
        {
            ICellType type = GetDirectCellType(row, column);

            if (type == null)
            {
                type = GetDirectCellType(row, -1);
                if (null == type)
                {
                    type = GetDirectCellType(-1, column);
                    if (null == type)
                        type = GetDirectCellType(-1, -1);
                }
            }
            return type;
        }

        public override StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            // Same lookup as GetDirectInfo, but for an alternating slot numbered 0 to AltRowCount
            // minus 1.
            if (index < 0 || index >= alternatingCount)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6"), index.ToString(), AltRowCount.ToString()));

            object info = GetStyle(index, -2);

            if (destInfo == null)
            {
                StyleInfo returnInfo = info as StyleInfo;
                if (returnInfo != null)
                    return returnInfo;
                else if (info is string)
                    return namedStyles.Find((string)info);

                return null;
            }
            else
            {
                if (info == null)
                {
                    if (!destInfo.IsEmpty)
                        destInfo.Reset();
                }
                else if (info is StyleInfo)
                    destInfo.CopyFrom(info);
                else if (info is string)
                    destInfo.CopyFrom(namedStyles.Find((string)info));
            }

            return destInfo;
        }

        /// <summary>
        /// Stores info through AddStyle, and fires Changed only when the value differs. Removing a
        /// style counts as a change when one existed; a NamedStyle is compared with IsSameAs and
        /// anything else with Equals. RaiseImeChangeIfNeeded is called in every case with the old
        /// and new values.
        /// </summary>
        public override void SetDirectInfo(int row, int column, StyleInfo info)
        {
            ValidateIndexes(row, column);

            object oldStyle = GetStyle(row, column);

            AddStyle(info, row, column);

            bool res = false;

            if (null == info)
                res = (oldStyle != null);
            else if (info is NamedStyle)
                res = !((NamedStyle)info).IsSameAs(oldStyle);
            else
                res = !object.Equals(oldStyle, info);

            if (res)
                FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);

            RaiseImeChangeIfNeeded(oldStyle, info, row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }

        public override void SetDirectAltRowInfo(int index, StyleInfo info)
        {
            // Only negative indexes are rejected here. An index at or past AltRowCount reaches
            // SetStyle, which ignores it.
            if (index < 0)
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex6"), index.ToString(), AltRowCount.ToString()));

            object oldStyle = GetStyle(index, -2);

            AddStyle(info, index, -2);

            if (!object.Equals(oldStyle, info))
                FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);

            RaiseImeChangeIfNeeded(oldStyle, info, -1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
        }

        #endregion

        #region range of columns/rows

        /// <summary>
        /// Shifts the row-indexed conditional formats, the cell conditional formats and, unless
        /// shifting is suspended, the filtered-row ids. row may equal the current length, which
        /// appends. Expression views are cleared because they were created for fixed row and column
        /// ranges.
        /// </summary>
        void IRangeSupport.AddRows(int row, int rowCount)
        {
            if (row >= 0 && row <= ConditionalFormatRowInfo.Length)
            {
                this.ConditionalFormatRowInfo.Insert(row, rowCount);
                this.ConditionalFormatCellInfo.InsertRows(row, rowCount);
                if (!ignoreFilteredInfoChanging)
                {
                    if (null != this.filteredRowStyleIds)
                        this.filteredRowStyleIds.Insert(row, rowCount);
                    else
                    {
                        // A missing array is recreated at the current row count rather than
                        // shifted.
                        this.filteredRowStyleIds = new SparseArray2(this.RowCount);
                    }
                }
                this.ClearAllExpressionView();
                this.FireChanged(row, -1, rowCount, -1, SheetStyleModelEventType.RowsAdded);
            }
        }

        /// <summary>
        /// Columns have no filtered-row data, so only the conditional-format structures shift.
        /// </summary>
        void IRangeSupport.AddColumns(int column, int columnCount)
        {
            if (column >= 0 && column <= ConditionalFormatColumnInfo.Length)
            {
                this.ConditionalFormatColumnInfo.Insert(column, columnCount);
                this.ConditionalFormatCellInfo.InsertColumns(column, columnCount);
                this.ClearAllExpressionView();
                FireChanged(-1, column, -1, columnCount, SheetStyleModelEventType.ColumnsAdded);
            }
        }

        /// <summary>
        /// Only a starting row inside the current length is accepted.
        /// </summary>
        void IRangeSupport.RemoveRows(int row, int rowCount)
        {
            if (row >= 0 && row < ConditionalFormatRowInfo.Length)
            {
                this.ConditionalFormatRowInfo.RemoveRange(row, rowCount);
                this.ConditionalFormatCellInfo.RemoveRows(row, rowCount);
                if (!ignoreFilteredInfoChanging)
                {
                    if (null != this.filteredRowStyleIds)
                        this.filteredRowStyleIds.RemoveRange(row, rowCount);
                }
                this.ClearAllExpressionView();
                FireChanged(row, -1, rowCount, -1, SheetStyleModelEventType.RowsRemoved);
            }
        }

        void IRangeSupport.RemoveColumns(int column, int columnCount)
        {
            if (column >= 0 && column < ConditionalFormatColumnInfo.Length)
            {
                this.ConditionalFormatColumnInfo.RemoveRange(column, columnCount);
                this.ConditionalFormatCellInfo.RemoveColumns(column, columnCount);
                this.ClearAllExpressionView();
                FireChanged(-1, column, -1, columnCount, SheetStyleModelEventType.ColumnsRemoved);
            }

        }

        #endregion

        #region Modify sheet model

        /// <summary>
        /// Moves conditional formats only. For a whole-row move the row collections move first, and
        /// the cell matrix is then handled as a full-width block starting at column 0; whole-column
        /// moves work the same way by columns. When a target count is given, that many entries are
        /// copied through a temporary array, the source range is cleared, and the copy is placed at
        /// the destination.
        /// </summary>
        internal void ProcessMove(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool fireEvent, int toRowCount = -1, int toColumnCount = -1)
        {
            //	Move the row layout model alone.
            if (fromColumn == -1 && (0 <= fromRow && fromRow < this.rowCount) &&
                (0 <= toRow && toRow < this.rowCount))
            {
                if (toRowCount == -1)
                    SparseArray2.MoveRange(ConditionalFormatRowInfo, fromRow, ConditionalFormatRowInfo, toRow, rowCount);
                else
                {
                    SparseArray2 temp = new SparseArray2(toRowCount);
                    SparseArray2.CopyElements(ConditionalFormatRowInfo, fromRow, temp, 0, toRowCount, false);
                    ConditionalFormatRowInfo.ClearRange(fromRow, rowCount);
                    SparseArray2.CopyElements(temp, 0, ConditionalFormatRowInfo, toRow, toRowCount, false);
                }

                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
            //	Move the column layout model alone.
            else if (fromRow == -1 && (0 <= fromColumn && fromColumn < this.columnCount) &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                if (toColumnCount == -1)
                    SparseArray2.MoveRange(ConditionalFormatColumnInfo, fromColumn, ConditionalFormatColumnInfo, toColumn, columnCount);
                else
                {
                    SparseArray2 temp = new SparseArray2(toColumnCount);
                    SparseArray2.CopyElements(ConditionalFormatColumnInfo, fromColumn, temp, 0, toColumnCount, false);
                    ConditionalFormatColumnInfo.ClearRange(fromColumn, columnCount);
                    SparseArray2.CopyElements(temp, 0, ConditionalFormatColumnInfo, toColumn, toColumnCount, false);
                }

                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount &&
                0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.ConditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                if (fireEvent)
                {
                    FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                    FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                }
            }
        }

        /// <summary>
        /// Clears conditional formats only; worksheet style data is not touched. A whole-sheet
        /// clear also resets the alternating slots to two unset ones.
        /// </summary>
        internal void ProcessClear(int row, int column, int rowCount, int columnCount)
        {
            if (row == -1 && column == -1)
            {
                if (RowCount > 0)
                {
                    ConditionalFormatRowInfo.ClearRange(0, this.rowCount);
                }
                if (this.columnCount > 0)
                {
                    ConditionalFormatColumnInfo.ClearRange(0, this.columnCount);
                }
                if (this.rowCount > 0 && this.columnCount > 0)
                {
                    this.ConditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                }

                alternatingCount = 2;
                alternatingStyleIds = new int[alternatingCount];
                FillArrayItems(alternatingStyleIds, int.MinValue);

                ConditionalFormatSheetInfo.Clear();
            }
            if (column == -1 && (0 <= row && row < this.rowCount))
            {
                ConditionalFormatRowInfo[row] = null;
                // Clears rows row through row plus rowCount minus 1. A whole-row clear then covers
                // every column of those rows in the cell matrix.
                for (int i = 0; i < rowCount; i++)
                    ConditionalFormatRowInfo[row + i] = null;
                column = 0;
                columnCount = ColumnCount;

            }
            else if (row == -1 && (0 <= column && column < this.columnCount))
            {
                ConditionalFormatColumnInfo[column] = null;
                for (int i = 0; i < columnCount; i++)
                    ConditionalFormatColumnInfo[column + i] = null;
                row = 0;
                rowCount = this.rowCount;
            }

            if (row >= 0 && row < this.rowCount && column >= 0 && column < this.columnCount)
            {
                this.ConditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            RaiseStyleChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Copies conditional formats only. Row or column collections are copied first, then the
        /// cell block, and Changed fires only when the cell matrix has data.
        /// </summary>
        internal void ProcessCopy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && (0 <= fromRow && fromRow < this.rowCount) &&
                (0 <= toRow && toRow < this.rowCount))
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
                SparseArray2.CopyRange(ConditionalFormatRowInfo, fromRow, ConditionalFormatRowInfo, toRow, rowCount, true);
            }
            else if (fromRow == -1 && (0 <= fromColumn && fromColumn < this.columnCount) &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                SparseArray2.CopyRange(ConditionalFormatColumnInfo, fromColumn, ConditionalFormatColumnInfo, toColumn, columnCount, true);
            }
            if (this.ConditionalFormatCellInfo.DataRows != 0 &&
                0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount &&
                0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.ConditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Swaps only cell conditional formats. Whole-row or whole-column swaps are turned into
        /// full-width or full-height cell blocks.
        /// </summary>
        internal void ProcessSwap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            if (fromColumn == -1 && (0 <= fromRow && fromRow < this.rowCount) &&
                (0 <= toRow && toRow < this.rowCount))
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
            else if (fromRow == -1 && (0 <= fromColumn && fromColumn < this.columnCount) &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.ConditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.ClearAllExpressionView();
                FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        public override void Clear(int row, int column, int rowCount, int columnCount)
        {
            ClearInternal(row, column, rowCount, columnCount, true);
        }

        /// <summary>
        /// A whole-sheet request (-1, -1) clears row, column, cell and sheet-default styles,
        /// conditional formats, and alternating and filtered-row data. A whole-row or whole-column
        /// request clears those row or column styles, then the matching full-width or full-height
        /// cell block: Clear(2, -1, 3, -1) clears the row styles of rows 2 to 4 and then every cell
        /// in rows 2 to 4. Events fire for the adjusted block when fireEvent is set.
        /// </summary>
        internal void ClearInternal(int row, int column, int rowCount, int columnCount, bool fireEvent)
        {
            if (row == -1 && column == -1)
            {
                if (RowCount > 0)
                {
                    _worksheet.ClearStyleData(0, -1, this.rowCount, -1);
                    ConditionalFormatRowInfo.ClearRange(0, this.rowCount);
                }
                if (this.columnCount > 0)
                {
                    _worksheet.ClearStyleData(-1, 0, -1, this.columnCount);
                    ConditionalFormatColumnInfo.ClearRange(0, this.columnCount);
                }
                if (this.rowCount > 0 && this.columnCount > 0)
                {
                    _worksheet.ClearStyleData(0, 0, this.rowCount, this.columnCount);
                    this.ConditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                }

                alternatingCount = 2;
                alternatingStyleIds = new int[alternatingCount];
                FillArrayItems(alternatingStyleIds, int.MinValue);

                filteredRowStyleIds = new SparseArray2(this.RowCount);

                // The sheet-level direct style is cleared last.
                _worksheet.ClearStyleData(-1, -1, -1, -1);

                ConditionalFormatSheetInfo.Clear();
            }
            if (column == -1 && (0 <= row && row < this.rowCount))
            {
                _worksheet.ClearStyleData(row, -1, rowCount, -1);
                ConditionalFormatRowInfo[row] = null;
                for (int i = 0; i < rowCount; i++)
                    ConditionalFormatRowInfo[row + i] = null;
                column = 0;
                columnCount = ColumnCount;

            }
            else if (row == -1 && (0 <= column && column < this.columnCount))
            {
                _worksheet.ClearStyleData(-1, column, -1, columnCount);
                ConditionalFormatColumnInfo[column] = null;
                for (int i = 0; i < columnCount; i++)
                    ConditionalFormatColumnInfo[column + i] = null;
                row = 0;
                rowCount = this.rowCount;
            }

            if (row >= 0 && row < this.rowCount && column >= 0 && column < this.columnCount)
            {
                _worksheet.ClearStyleData(row, column, rowCount, columnCount);
                this.ConditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            if (fireEvent)
            {
                FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                RaiseStyleChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Counts are clamped first. A whole-row copy copies row styles and row conditional
        /// formats, then all cells of those rows; a whole-column copy works the same way by
        /// columns. Changed fires only for the destination.
        /// </summary>
        public override void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            //	Copy the row layout model alone.
            if (fromColumn == -1 &&
                (0 <= fromRow && fromRow < this.rowCount) && (0 <= toRow && toRow < this.rowCount))
            {
                _worksheet.CopyStyleData(fromRow, -1, toRow, -1, rowCount, -1);

                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
                SparseArray2.CopyRange(ConditionalFormatRowInfo, fromRow, ConditionalFormatRowInfo, toRow, rowCount, true);
            }
            //	Copy the column layout model alone.
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                _worksheet.CopyStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);

                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                SparseArray2.CopyRange(ConditionalFormatColumnInfo, fromColumn, ConditionalFormatColumnInfo, toColumn, columnCount, true);
            }

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount &&
                0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                _worksheet.CopyStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);

                this.ConditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Shrinks the counts so that neither block runs past the sheet. Example: with 10 rows,
        /// fromRow 8, toRow 2 and rowCount 5 give a rowCount of 2, because 8 + 5 exceeds 10.
        /// </summary>
        private void AdjustOverlapRange(int fromRow, int fromColumn, int toRow, int toColumn, ref int rowCount, ref int columnCount)
        {
            if (fromRow + rowCount > this.RowCount)
                rowCount = this.RowCount - fromRow;

            if (toRow + rowCount > this.RowCount)
                rowCount = this.RowCount - toRow;

            if (fromColumn + columnCount > this.ColumnCount)
                columnCount = this.ColumnCount - fromColumn;

            if (toColumn + columnCount > this.ColumnCount)
                columnCount = this.ColumnCount - toColumn;
        }

        /// <summary>
        /// Works like Copy but moves the style data and the row or column conditional formats, and
        /// raises Changed for both the source and the destination blocks.
        /// </summary>
        public override void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            //	Move the row layout model alone.
            if (fromColumn == -1 && (0 <= fromRow && fromRow < this.rowCount) &&
                (0 <= toRow && toRow < this.rowCount))
            {
                _worksheet.MoveStyleData(fromRow, -1, toRow, -1, rowCount, -1);
                SparseArray2.MoveRange(ConditionalFormatRowInfo, fromRow, ConditionalFormatRowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
            //	Move the column layout model alone.
            else if (fromRow == -1 && (0 <= fromColumn && fromColumn < this.columnCount) &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                _worksheet.MoveStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);
                SparseArray2.MoveRange(ConditionalFormatColumnInfo, fromColumn, ConditionalFormatColumnInfo, toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount &&
                0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                _worksheet.MoveStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);

                this.ConditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Swaps style data. Row and column conditional formats stay in place; only the cell
        /// conditional formats are swapped, after which expression views are cleared.
        /// </summary>
        public override void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            //	Swap the row layout model alone.
            if (fromColumn == -1 && (0 <= fromRow && fromRow < this.rowCount) &&
                (0 <= toRow && toRow < this.rowCount))
            {
                _worksheet.SwapStyleData(fromRow, -1, toRow, -1, rowCount, -1);

                fromColumn = 0;
                toColumn = 0;
                columnCount = ColumnCount;
            }
            //	Swap the column layout model alone.
            else if (fromRow == -1 && (0 <= fromColumn && fromColumn < this.columnCount) &&
                (0 <= toColumn && toColumn < this.columnCount))
            {
                _worksheet.SwapStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }

            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount &&
                0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                _worksheet.SwapStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                this.ConditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.ClearAllExpressionView();
                FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        public override int NonEmptyColumnCount
        {
            get
            {
                // A row style covers every column, so the full count is returned whenever one
                // exists. Otherwise the result is the widest of the cell styles, column styles and
                // cell conditional formats: cell styles up to 4 columns and conditional formats up
                // to 6 give 6.
                if (_worksheet.GetRowStylesRowCount() > 0)
                    return this.columnCount;
                else
                    return System.Math.Max(System.Math.Max(_worksheet.GetCellStylesColumnCount(),
                        _worksheet.GetColumnStylesColumnCount()), this.ConditionalFormatCellInfo.DataColumns);
            }
        }

        public override int NonEmptyRowCount
        {
            get
            {
                // Mirror of NonEmptyColumnCount: any column style makes every row count.
                if (_worksheet.GetColumnStylesColumnCount() > 0)
                    return this.rowCount;
                else
                    return System.Math.Max(System.Math.Max(_worksheet.GetCellStylesRowCount(),
                        _worksheet.GetRowStylesRowCount()), this.ConditionalFormatCellInfo.DataRows);
            }
        }

		#endregion

		#region private method

		/// <summary>
		/// Narrows [row, row2] in a column to the first and last rows that carry cell or row
		/// conditional formats. A column-level format covers every row, so the bounds stay as given
		/// in that case. When nothing is found, both bounds become int.MaxValue.
		/// </summary>
		internal void OldConditionalFormatShrinkBoundary(int column, ref int row, ref int row2)
        {
            // If column style conditional format, just return.
            if (ConditionalFormatColumnInfo[column] != null)
                return;

            row = OldConditionalFormatNextNonEmptyRowInColumn(column, row - 1);
            if (-1 == row)
            {
                row = row2 = 0x7fffffff;
            }
            else
            {
                row2 = OldConditionalFormatPreviousNonEmptyRowInColumn(column, row2 + 1);
                if (-1 == row2)
                {
                    row = row2 = 0x7fffffff;
                }
            }

            return;
        }

        /// <summary>
        /// Returns the next row after row that has a cell conditional format in this column. The
        /// search stops at the next row with a row-level format and returns that row instead, and
        /// gives -1 when neither exists.
        /// </summary>
        internal int OldConditionalFormatNextNonEmptyRowInColumn(int column, int row)
        {
            int maxRow = ConditionalFormatRowInfo.NextNonNullIndexOf(row);

            while (true)
            {
                int result = ConditionalFormatCellInfo.GetNextRow(row);

                if (-1 == result || (-1 != maxRow && result >= maxRow))
                    break;

                if (ConditionalFormatCellInfo[result, column] != null)
                    return result;

                row = result;
            }

            return maxRow;
        }

        /// <summary>
        /// Mirror of the forward search: it moves toward row 0 and stops at the previous row with a
        /// row-level format.
        /// </summary>
        internal int OldConditionalFormatPreviousNonEmptyRowInColumn(int column, int row)
        {
            int minRow = ConditionalFormatRowInfo.PreviousNonNullIndexOf(row);

            while (true)
            {
                int result = ConditionalFormatCellInfo.GetPreviousRow(row);

                if (-1 == result || (-1 != minRow && result <= minRow))
                    break;

                if (ConditionalFormatCellInfo[result, column] != null)
                    return result;

                row = result;

            }

            return minRow;
        }
        #endregion

        #region conditional formatting

        /// <summary>
        /// Returns the merged style of every satisfied condition for the cell, or null. Only one
        /// level is consulted, in the order cell, row, column, sheet, and only when dm is a
        /// DefaultSheetDataModel. Conditions are evaluated through expression views cached on the
        /// collection, one pair per format, built on first use.
        /// </summary>
        [Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm)
		{
			ConditionalFormatCollection cfs = null;
			string foundState = "";

            if (ConditionalFormatCellInfo.DataRows > 0 && this.ConditionalFormatCellInfo[row, column] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatCellInfo[row, column];
                foundState = "cell";
            }
            else if (null != ConditionalFormatRowInfo && !ConditionalFormatRowInfo.IsEmpty && ConditionalFormatRowInfo[row] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatRowInfo[row];
                foundState = "row";
            }
            else if (null != ConditionalFormatColumnInfo && !ConditionalFormatColumnInfo.IsEmpty && ConditionalFormatColumnInfo[column] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatColumnInfo[column];
                foundState = "column";
            }
            else if (null != ConditionalFormatSheetInfo && ConditionalFormatSheetInfo.Count > 0)
            {
                cfs = ConditionalFormatSheetInfo;
                foundState = "sheet";
            }

            if ((cfs == null) || (cfs.Count == 0))
                return null;

            string firstCondition = null;
            string lastCondition = null;

            if (dm is DefaultSheetDataModel)
            {
                DefaultSheetDataModel cpModel = (DefaultSheetDataModel)dm;

                // Rich-text values are compared by their plain text, with empty text counting as
                // null, and check-box values 1 and 0 become true and false. Any failure here
                // leaves the value unchanged.
                if (this is IConditionalFormatSupport)
                {
                    try
                    {
                        object cellValue = value;
                        StyleInfo si = GetCompositeInfo(row, column, 0, true);
                        if (si.CellType is RichTextCellType)
                        {
                            string rv = RichTextCellType.RtfCache.GetCachedEntry(cellValue as string, true).Value.Key;
                            cellValue = string.IsNullOrEmpty(rv) ? null : rv;


                        }
                        else if (si.CellType is CheckBoxCellType)
                        {
                            if (cellValue != null)
                                if (cellValue.Equals(1))
                                    cellValue = true;
                                else if (cellValue.Equals(0))
                                    cellValue = false;
                        }
                        value = cellValue;
                    }
                    catch { }
                }

                bool satisfied = false;
                int count = cfs.Count;
                NamedStyle returnStyle = null;
                ReferenceStyle refS = cpModel.ReferenceStyle;
                var expressionViews = cfs.ExpressionViews;

                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        ConditionalFormat cf = cfs[i];
                        object ctx = null;
                        object cty = null;
                        GrapeCity.CalcEngine.CalcError err = 0;
                        // Cell and row formats are evaluated at the actual row, and cell and
                        // column formats at the actual column. The other coordinate is -1, and the
                        // expression view then spans that whole dimension. Example: a column-level
                        // format at column 4 gets a view over rows 0 to RowCount minus 1 in column
                        // 4, evaluated at offset (row, 0).
                        int conditionalFormatRow = foundState == "cell" || foundState == "row" ? row : -1;
                        int conditionalFormatColumn = foundState == "cell" || foundState == "column" ? column : -1;

                        if (expressionViews == null)
                        {
                            expressionViews = cfs.ExpressionViews = new List<List<ExpressionView>>();
                        }

                        // The first evaluation of format i builds its views; later evaluations
                        // reuse expressionViews[i]. Entry 0 is the first condition and entry 1 the
                        // last, and either may be null.
                        if (expressionViews.Count <= i)
                        {
                            bool tempFirst = false;
                            if (null != cf.FirstConditionExpression)
                            {
                                firstCondition = cpModel.UnparseFormula(conditionalFormatRow, conditionalFormatColumn, cf.FirstConditionExpression);
                                tempFirst = true;
                            }
                            else if (null != cf.FirstCondition && cf.FirstCondition.Length > 0)
                            {
                                // Condition text that came from an expression is in R1C1 form, so
                                // the reference style is switched for this evaluation and restored
                                // once both conditions are built.
                                if (cf.FirstConditionDeserializedFromExpression)
                                    cpModel.ReferenceStyle = ReferenceStyle.R1C1;
                                firstCondition = cf.FirstCondition;
                                tempFirst = true;
                            }

                            List<ExpressionView> views = new List<ExpressionView>();
                            if (!string.IsNullOrEmpty(firstCondition))
                            {
                                var exp = _worksheet.CreateExpressionView((conditionalFormatRow == -1 ? 0 : conditionalFormatRow),
                               (conditionalFormatColumn == -1 ? 0 : conditionalFormatColumn),
                               (conditionalFormatRow == -1 ? _worksheet.RowCount - 1 : conditionalFormatRow),
                               (conditionalFormatColumn == -1 ? _worksheet.ColumnCount - 1 : conditionalFormatColumn), firstCondition, true);
                                try
                                {
                                    ctx = _B.CfUtils.GetValue(exp, conditionalFormatRow != -1 ? 0 : row, conditionalFormatColumn != -1 ? 0 : column, out err);
                                    // On success the text is parsed into an expression that is
                                    // kept on the format. On an error result or an exception, the
                                    // raw text becomes the comparison operand.
                                    if (err == 0 && tempFirst)
                                    {
                                        cf.FirstConditionExpression = cpModel.ParseFormula(row, column, firstCondition);
                                    }
                                    else
                                        ctx = firstCondition;
                                    views.Add(exp);
                                }
                                catch
                                {
                                    ctx = firstCondition;
                                    views.Add(null);

                                }
                            }
                            else
                            {
                                views.Add(null);
                            }

                            tempFirst = false;
                            if (null != cf.LastConditionExpression)
                            {
                                lastCondition = cpModel.UnparseFormula(conditionalFormatRow, conditionalFormatColumn, cf.LastConditionExpression);
                                tempFirst = true;
                            }
                            else if (null != cf.LastCondition && cf.LastCondition.Length > 0)
                            {
                                if (cf.LastConditionDeserializedFromExpression)
                                    cpModel.ReferenceStyle = ReferenceStyle.R1C1;
                                lastCondition = cf.LastCondition;
                                tempFirst = true;
                            }

                            if (!string.IsNullOrEmpty(lastCondition))
                            {
                                var exp = _worksheet.CreateExpressionView((conditionalFormatRow == -1 ? 0 : conditionalFormatRow),
                               (conditionalFormatColumn == -1 ? 0 : conditionalFormatColumn),
                               (conditionalFormatRow == -1 ? _worksheet.RowCount - 1 : conditionalFormatRow),
                               (conditionalFormatColumn == -1 ? _worksheet.ColumnCount - 1 : conditionalFormatColumn), lastCondition, true);
                                try
                                {
                                    cty = _B.CfUtils.GetValue(exp, conditionalFormatRow != -1 ? 0 : row, conditionalFormatColumn != -1 ? 0 : column, out err);
                                    if (err == 0 && tempFirst)
                                    {
                                        cf.LastConditionExpression = cpModel.ParseFormula(row, column, lastCondition);
                                    }
                                    else
                                        cty = lastCondition;
                                    views.Add(exp);
                                }
                                catch
                                {
                                    cty = lastCondition;
                                    views.Add(null);

                                }
                            }
                            else
                            {
                                views.Add(null);
                            }

                            expressionViews.Add(views);

                            cpModel.ReferenceStyle = refS;

                        }
                        else
                        {
                            // Cached views are evaluated directly, and the condition text is used
                            // instead when the evaluation returns an error.
                            var firstView = expressionViews[i][0];
                            var lastView = expressionViews[i][1];

                            if (null != firstView)
                            {
                                ctx = _B.CfUtils.GetValue(firstView, conditionalFormatRow != -1 ? 0 : row, conditionalFormatColumn != -1 ? 0 : column, out err);
                                if (err != 0)
                                {
                                    ctx = cf.FirstCondition;
                                }

                            }
                            else
                            {
                                ctx = cf.FirstCondition;
                            }

                            if (null != lastView)
                            {
                                cty = _B.CfUtils.GetValue(lastView, conditionalFormatRow != -1 ? 0 : row, conditionalFormatColumn != -1 ? 0 : column, out err);
                                if (err != 0)
                                {
                                    cty = cf.LastCondition;
                                }

                            }
                            else
                            {
                                cty = cf.LastCondition;
                            }
                        }

                        if (value != null)
                        {
                            // Dates and time spans are turned into numbers so that they compare
                            // with numeric condition values.
                            if (value.GetType() == typeof(DateTime) || value.GetType() == typeof(TimeSpan))
                            {
                                value = _B.CfUtils.GetNumberFromDateTimeOrTimeSpanType(value, _worksheet);
                            }
                        }

                        // Between is inclusive at both ends, and NotBetween is true strictly
                        // outside. IsTrue and IsFalse test the evaluated first condition when
                        // there is one and the value itself otherwise. IsEmpty tests for null.
                        switch (cf.ComparisonOperator)
                        {
                            case ComparisonOperator.Between:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, ctx) &&
                                    (bool)FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, cty);
                                break;
                            case ComparisonOperator.EqualTo:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.EqualOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.GreaterThan:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.GreaterThanOrEqualTo:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.IsFalse:
                                if (ctx == null)
                                    satisfied = value is bool && !((bool)value);
                                else
                                    satisfied = ctx is bool ? !((bool)ctx) : false;
                                break;
                            case ComparisonOperator.IsTrue:
                                if (ctx == null)
                                    satisfied = value is bool && (bool)value;
                                else
                                    satisfied = ctx is bool ? (bool)ctx : false;
                                break;
                            case ComparisonOperator.LessThan:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.LessThanOrEqualTo:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.NotBetween:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.LessThanOperator.Evaluate(value, ctx) ||
                                    (bool)FarPoint.CalcEngine.BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, cty);
                                break;
                            case ComparisonOperator.NotEqualTo:
                                satisfied = (bool)FarPoint.CalcEngine.BinaryOperatorInfo.NotEqualOperator.Evaluate(value, ctx);
                                break;
                            case ComparisonOperator.IsEmpty:
                                satisfied = null == value;
                                break;
                        }

                        // The first satisfied format's style is cloned and each later satisfied
                        // style is merged into it, so later formats add to earlier ones.
                        if (satisfied)
                        {
                            if (returnStyle == null)
                            {
                                returnStyle = (NamedStyle)cf.Style.Clone();
                            }
                            else
                            {
                                returnStyle.Merge(cf.Style);
                            }
                        }
                    }
                    catch
                    {
                        // A failing format is skipped, and the reference style is restored.
                        cpModel.ReferenceStyle = refS;
                    }
                }

                return returnStyle;
            }

            return null;
        }

        /// <summary>
        /// Deletes the cached expression views of the collection at one level and drops the list,
        /// so the next evaluation rebuilds them. A level with no collection uses an empty one, and
        /// nothing is deleted.
        /// </summary>
        private void ClearExpressionView(int row, int column)
        {
            ConditionalFormatCollection cfs = new ConditionalFormatCollection();

            if (row != -1 && column != -1 && this.ConditionalFormatCellInfo[row, column] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatCellInfo[row, column];
            }
            else if (row != -1 && column == -1 && null != ConditionalFormatRowInfo && ConditionalFormatRowInfo[row] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatRowInfo[row];
            }
            else if (row == -1 && column != -1 && null != ConditionalFormatColumnInfo && ConditionalFormatColumnInfo[column] != null)
            {
                cfs = (ConditionalFormatCollection)ConditionalFormatColumnInfo[column];
            }
            else if (row == -1 && column == -1 && null != ConditionalFormatSheetInfo && ConditionalFormatSheetInfo.Count > 0)
            {
                cfs = ConditionalFormatSheetInfo;
            }

            var val = cfs.ExpressionViews;
            if (null != val && val.Count > 0)
            {
                for (int i = 0; i < val.Count; i++)
                {
                    for (int j = 0; j < val[i].Count; j++)
                    {
                        var view = val[i][j];
                        if (null != view)
                            view.Delete();
                    }
                }
                cfs.ExpressionViews = null;
            }
        }

        /// <summary>
        /// Runs only when HaveOldConditionalFormat reports formats, and visits every cell, row,
        /// column and sheet collection inside the sheet.
        /// </summary>
        internal void ClearAllExpressionView()
        {
            if (HaveOldConditionalFormat())
            {
                if (this.ConditionalFormatCellInfo.ElementCount > 0)
                {
                    int row = this.ConditionalFormatCellInfo.GetNextRowFrom(0);
                    while (-1 != row && row < this.rowCount)
                    {
                        int column = this.ConditionalFormatCellInfo.GetNextColumn(row, 0);
                        while (-1 != column && column < this.columnCount)
                        {
                            this.ClearExpressionView(row, column);
                            column = this.ConditionalFormatCellInfo.GetNextColumnAtOrAfter(row, column);
                        }
                        row = this.ConditionalFormatCellInfo.GetNextRow(row);
                    }
                }
                if (ConditionalFormatRowInfo.PopulatedEnd > 0)
                {
                    int row = ConditionalFormatRowInfo.NextIndexInclusive(0);
                    while (-1 != row && row < this.rowCount)
                    {
                        this.ClearExpressionView(row, -1);
                        row = ConditionalFormatRowInfo.NextNonNullIndexOf(row);
                    }
                }
                if (ConditionalFormatColumnInfo.PopulatedEnd > 0)
                {
                    int column = ConditionalFormatColumnInfo.NextIndexInclusive(0);
                    while (-1 != column && column < this.columnCount)
                    {
                        this.ClearExpressionView(-1, column);
                        column = ConditionalFormatColumnInfo.NextNonNullIndexOf(column);
                    }
                }
                if (ConditionalFormatSheetInfo.Count > 0)
                {
                    this.ClearExpressionView(-1, -1);
                }
            }
        }
        protected internal override bool SetConditionalFormat(int row, int column, ConditionalFormat cf)
        {
            var cfModel = _worksheet?.ConditionalFormattingStore;
            return base.SetConditionalFormat(row, column, cf);
        }

        #endregion

        #region IFilteredRowSupport2

        /// <summary>
        /// This method always return true;
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool SetFilteredRowFormat(int row, StyleInfo style)
        {
            // Filtered-row styles are kept as ids through SetFilteredRowFormatInternal; this
            // override only reports success.
            return true;  //just for do nothing
        }

        /// <summary>
        /// It's ok to expose because no hard reference created on StyleInfo.
        /// </summary>
        internal void SetFilteredRowFormatInternal(int row, int styleId)
        {
            // Stores a workbook id, not a StyleInfo, at the row.
            this.filteredRowStyleIds[row] = styleId;
        }

        /// <summary>
        /// It's ok to expose because no hard reference created on StyleInfo.
        /// </summary>
        internal int GetFilteredRowFormatInternal(int row)
        {
            object styleId = this.filteredRowStyleIds[row];
            // int.MinValue stands for no filter style on the row.
            if (null == styleId)
                return int.MinValue;

            return (int)styleId;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearFilterRowFormats()
        {
            this.filteredRowStyleIds = new SparseArray2(RowCount);
        }

        #endregion


        #region private method

        private void setWorkSheet(SpreadWorksheet2 worksheet)
        {
            // Unlinks the previous worksheet's StyleModel before linking the new one, so only the
            // current worksheet points back here. Expression views are cleared because they belong
            // to the worksheet they were created on.
            if (null != _worksheet)
            {
                _worksheet.StyleModel = null;
            }

            _worksheet = worksheet;

            if (null != _worksheet)
            {
                _worksheet.StyleModel = this;
            }

            ClearAllExpressionView();

        }

        /// <summary>
        /// Stores o at the location and returns the new StyleInfo when one is made, null otherwise.
        /// Null or an empty string clears the location. A non-empty string, or a NamedStyle with a
        /// name, is stored as a name. Any other StyleInfo, including an unnamed NamedStyle, is
        /// stored as a new StyleInfo built from it.
        /// </summary>
        private StyleInfo AddStyle(object o, int row, int column)
        {
            StyleInfo result = null;

            if (o == null)
            {
                SetStyle(row, column, null, null, true);
                return null;
            }

            if (o is string)
            {
                string name = (string)o;
                SetStyle(row, column, null, name.Length > 0 ? name : null, name.Length == 0);
            }
            else if (o is NamedStyle && ((NamedStyle)o).Name.Length > 0)
            {
                SetStyle(row, column, null, ((NamedStyle)o).Name, false);
            }
            else if (o is StyleInfo)
            {
                result = new StyleInfo((StyleInfo)o);
                SetStyle(row, column, result, null, true);
            }

            return result;
        }

        /// <summary>
        /// Maps the index convention onto the worksheet: a cell, a whole row (column -1), a whole
        /// column (row -1), the sheet (-1, -1), or an alternating slot (column -2 with the slot as
        /// the row). An alternating slot returns the book's name for its id when one exists,
        /// otherwise the style object. Any other index pair gives null.
        /// </summary>
        private object GetStyle(int row, int column)
        {
            object style = null;

            if (0 <= row && row < rowCount && 0 <= column && column < columnCount)
                style = _worksheet.GetDirectStyleInfo(row, column);
            else if (0 <= row && row < rowCount && column == -1)
                style = _worksheet.GetDirectStyleInfo(row, -1);
            else if (row == -1 && 0 <= column && column < columnCount)
                style = _worksheet.GetDirectStyleInfo(-1, column);
            else if (row == -1 && column == -1)
                style = _worksheet.GetDirectStyleInfo(-1, -1);
            else if (column == -2 && 0 <= row && row < alternatingCount)
            {
                int id = GetAlternatingRowStyleId(row);
                string name;
                if (_worksheet.SpreadBook.TryGetName(id, out name))
                    style = name;
                else
                    style = _worksheet.GetStyleInfo(id, false);
            }

            return style;
        }

        /// <summary>
        /// Uses the same index convention as GetStyle. For an alternating slot, a StyleInfo is
        /// registered in the book and the previous id is removed after the new one is stored, while
        /// a name is looked up with FindStyleId. Index pairs outside every case are ignored.
        /// </summary>
        private void SetStyle(int row, int column, StyleInfo styleInfo, string styleName, bool isStyleInfo)
        {
            if (0 <= row && row < rowCount && 0 <= column && column < columnCount)
            {
                if (isStyleInfo)
                    _worksheet.SetStyleInfo(row, column, styleInfo);
                else
                    _worksheet.SetStyleName(row, column, styleName);
            }
            else if (column == -1 && 0 <= row && row < rowCount)
            {
                if (isStyleInfo)
                    _worksheet.SetStyleInfo(row, -1, styleInfo);
                else
                    _worksheet.SetStyleName(row, -1, styleName);
            }
            else if (row == -1 && 0 <= column && column < columnCount)
            {
                if (isStyleInfo)
                    _worksheet.SetStyleInfo(-1, column, styleInfo);
                else
                    _worksheet.SetStyleName(-1, column, styleName);
            }
            else if (row == -1 && column == -1)
            {
                if (isStyleInfo)
                    _worksheet.SetStyleInfo(-1, -1, styleInfo);
                else
                    _worksheet.SetStyleName(-1, -1, styleName);
            }
            else if (column == -2 && 0 <= row && row < alternatingCount)
            {
                if (isStyleInfo)
                {
                    int oldId = alternatingStyleIds[row];
                    alternatingStyleIds[row] = _worksheet.SpreadBook.SetStyleInfo(styleInfo, 1);
                    if (oldId != int.MinValue)
                        _worksheet.SpreadBook.RemoveStyle(oldId);
                }
                else
                    alternatingStyleIds[row] = _worksheet.SpreadBook.FindStyleId(styleName);
            }
        }

        private void parent_Changed(object sender, SheetStyleModelEventArgs e)
        {
            // Re-raises the parent's change as a CellsUpdated event for the same block, passing
            // the parent's event type as the changed-property value.
            FireChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
        }

        internal override void SetInnerDataStore(SparseMatrix table)
        {
            // Loads a cell-style matrix straight into the worksheet through AddStyle.
            CopyCellStylesToWorksheet(table);
        }

        internal int LastNonEmptyStyleRow()
        {
            return _worksheet.LastNonEmptyStyleRow();
        }

        /// <summary>
        /// The out flag from the worksheet is discarded here and in FirstNonEmptyStyleColumn.
        /// </summary>
        internal int LastNonEmptyStyleColumn()
        {
            bool row;
            return _worksheet.LastNonEmptyStyleColumn(out row);
        }

        internal int FirstNonEmptyStyleColumn()
        {
            bool row;
            return _worksheet.FirstNonEmptyStyleColumn(out row);
        }

        internal int FirstNonEmptyStyleRow()
        {
            return _worksheet.FirstNonEmptyStyleRow();
        }

        #endregion

        #region ICellStyleQuery implementation

        /// <summary>
        /// These queries pass straight to the worksheet without any index checks.
        /// </summary>
        bool ICellStyleQuery.HasCellGotDirectStyle(int rowIndex, int columnIndex)
        {
            return _worksheet.HasDirectStyleInfo(rowIndex, columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int columnIndex)
        {
            return _worksheet.HasAnyCellInColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int rowIndex)
        {
            return _worksheet.HasAnyCellInRowGotStyle(rowIndex);
        }

        bool ICellStyleQuery.HasColumnGotColumnStyle(int columnIndex)
        {
            return _worksheet.HasColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasRowGotRowStyle(int rowIndex)
        {
            return _worksheet.HasRowGotStyle(rowIndex);
        }

        int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _worksheet.NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _worksheet.PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveFilterRowFormats(int rowIndex)
        {
            // Clears the stored id for one row, with no index check here.
            filteredRowStyleIds[rowIndex] = null;
        }

        void IFilteredRowSupport3.IgnoreFilterInfoChanging()
        {
            ignoreFilteredInfoChanging = true;
        }

        void IFilteredRowSupport3.ResumeFilterInfoChanging()
        {
            ignoreFilteredInfoChanging = false;
        }

        #region private methods
        private bool IsSettingAlternatingStyle()
        {
            // True when at least one alternating slot holds an id other than int.MinValue.
            return HasDifferentItem(alternatingStyleIds, int.MinValue);

        }

        private bool HasDifferentItem(int[] intArray, int value)
        {
            for (int i = 0; i < intArray.Length; i++)
            {
                if (intArray[i] != value)
                    return true;
            }
            return false;
        }

        private void FillArrayItems(int[] intArray, int value)
        {
            for (int i = 0; i < intArray.Length; i++)
                intArray[i] = value;
        }

        /// <summary>
        /// Drops the transfer buffers once their content has reached the worksheet.
        /// FilteredRowFormats is cleared separately by AttachWorkSheet.
        /// </summary>
        private void ClearStyleinfos()
        {
            if (RowInfo != null)
            {
                this.RowInfo.Clear();
                RowInfo = null;
            }
            if (this.ColumnInfo != null)
            {
                this.ColumnInfo.Clear();
                this.ColumnInfo = null;
            }
            if (CellInfo != null)
            {
                CellInfo.Reset();
                CellInfo = null;
            }
            if (null != alterList)
            {
                alterList.Clear();
                alterList = null;
            }
            if (this.ParseFormats != null)
            {
                this.ParseFormats.Reset();
                this.ParseFormats = null;
            }
        }

        #endregion

        /// <summary>
        /// Copies styles from another model's worksheet into this one; the copy returns maps from
        /// the source's style ids to the new ones. Alternating and filtered-row ids are copied and
        /// then remapped with those maps. namedStyles is set to null before RemapStyleIds so that
        /// its named-style branch is skipped, and is then rebuilt from the source collection.
        /// Legacy conditional formats are copied last.
        /// </summary>
        internal void CopyFrom(WorksheetStyleModel source)
        {
            int[] cellStyleIds, parseFormatIds;
            WorksheetExtension.SpreadWinStyleCopyTo(source._worksheet, _worksheet, out cellStyleIds, out parseFormatIds);

            if (source.alternatingCount > 0)
            {
                alternatingCount = source.alternatingCount;
                alternatingStyleIds = new int[source.alternatingCount];
                System.Array.Copy(source.alternatingStyleIds, alternatingStyleIds, source.alternatingCount);
            }

            if (source.filteredRowStyleIds != null)
            {
                filteredRowStyleIds = new SparseArray2(source.filteredRowStyleIds.Length);
                System.Array.Copy((object[])source.filteredRowStyleIds, (object[])filteredRowStyleIds, source.filteredRowStyleIds.Length);
            }

            bool cloneNameStyle = source.namedStyles != null;
            if (cloneNameStyle)
                namedStyles = null;
            RalraNo sourceSpread = source._worksheet.SheetView != null ? source._worksheet.SheetView.RalraNo : null;
            var evveRioamedStyleColllection = sourceSpread != null ? sourceSpread.NamedStyles : null;

            RemapStyleIds(cellStyleIds, evveRioamedStyleColllection);

            if (cloneNameStyle)
            {
                namedStyles = new NamedStyleCollection(_worksheet.SpreadBook);
                namedStyles.AddRange(source.namedStyles.ToArray());
            }

            CopyOldCFStylesToWorksheet(source);
        }

		/// <summary>
		/// Moves this model onto changingWorksheet and returns the worksheet it had before; passing
		/// the current worksheet does nothing. Styles on a previous worksheet are copied into the
		/// buffers and cleared from it. The new worksheet is then linked, and the buffered sheet,
		/// row, column, cell, parse-format, alternating and filtered-row styles are applied to it
		/// before the buffers are released.
		/// </summary>
		internal SpreadWorksheet2 AttachWorkSheet(SpreadWorksheet2 changingWorksheet, NamedStyleCollection nscCollection = null)
        {
            SpreadWorksheet2 oldWorksheet = _worksheet;

            if (changingWorksheet == _worksheet)
                return oldWorksheet;

            if (null != _worksheet)
            {
                //	There was a worksheet already associated with this stylemodel, so trasfer over to sheet
                this.ParseFormats = new SparseMatrix(rowCount, columnCount);
                RowInfo = new SparseArray2(rowCount);
                this.ColumnInfo = new SparseArray2(columnCount);
                CellInfo = new SparseMatrix(rowCount, columnCount);

                CopyRowStylesFromWorksheet(RowInfo);
                _worksheet.ClearStyleData(0, -1, rowCount, -1);
                CopyColumnStylesFromWorksheet(this.ColumnInfo);
                _worksheet.ClearStyleData(-1, 0, -1, columnCount);
                CopyCellStylesFromWorksheet(CellInfo, this.ParseFormats, true);
                _worksheet.ClearStyleData(0, 0, rowCount, columnCount);

                alterList = CopyAlterStylesFromWorksheet();
            }

            setWorkSheet(changingWorksheet);

            // Apply the given named styles to the sheet of the new worksheet.
            if (nscCollection != null && _worksheet.SheetView != null)
            {
                _worksheet.SheetView.NamedStyles = nscCollection;
                // Named styles that have no workbook yet are bound to the workbook of the supplied
                // collection.
                if (namedStyles != null && namedStyles != nscCollection && namedStyles.workbook == null)
                    namedStyles.ReplaceWorkbook(nscCollection.workbook);
            }

            // Applied once and then cleared, so a later attach does not reapply it.
            if (null != sheetInfo)
            {
                AddStyle(sheetInfo, -1, -1);
                sheetInfo = null;
            }

            CopyRowStylesToWorksheet(RowInfo);
            CopyColumnStylesToWorksheet(this.ColumnInfo);
            CopyCellStylesToWorksheet(CellInfo);
            CopyParseFormatsToWorksheet(this.ParseFormats);
            CopyAlterStylesToWorksheet(alterList);
            CopyFilteredStyleToWorksheet(FilteredRowFormats);

            if (null != FilteredRowFormats)
                FilteredRowFormats.Clear();

            if (null != alterList)
                alterList.Clear();

            alterList = null;


            ClearStyleinfos();

            UpdateStyleForParentModel();
            return oldWorksheet;
        }

        /// <summary>
        /// Loads a DefaultSheetStyleModel of the same size, throwing ArgumentException when the row
        /// or column counts differ. Everything is cleared without events, then named styles,
        /// styles, parse formats, alternating, filtered-row and conditional formats are copied. The
        /// parent chain of model is cut at its first WorksheetStyleModel parent before model's
        /// parent becomes this model's parent.
        /// </summary>
        internal void AttachModel(DefaultSheetStyleModel model)
        {
            if (null != model)
            {
                string msg = SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidStyleSize");

                if (model.RowCount != RowCount)
                {
                    msg = string.Format(msg, "Row", RowCount);
                    throw new ArgumentException(msg);
                }

                if (model.ColumnCount != ColumnCount)
                {
                    msg = string.Format(msg, "Column", ColumnCount);
                    throw new ArgumentException(msg);
                }

                ConditionalFormatRowInfo = new SparseArray2(RowCount);
                ConditionalFormatColumnInfo = new SparseArray2(ColumnCount);
                ConditionalFormatCellInfo = new SparseMatrix(RowCount, ColumnCount);
                ClearInternal(-1, -1, -1, -1, false);

                CopyNamedStyles(model.NamedStyles);

                CopyRowStylesToWorksheet(model.RowInfo);
                CopyColumnStylesToWorksheet(model.ColumnInfo);
                CopyCellStylesToWorksheet(model.CellInfo);
                CopyParseFormatsToWorksheet(model.ParseFormats);
                CopyAlterStylesToWorksheet(model);
                CopyFilteredStyleToWorksheet(model.FilteredRowFormats);
                CopyOldCFStylesToWorksheet(model);

                if (null != model.SheetLevelInfo)
                    AddStyle(model.SheetLevelInfo, -1, -1);
                // Example: when model.Parent is itself a WorksheetStyleModel, model.Parent is set
                // to null on the first pass, and this model ends up with no parent.
                DefaultSheetStyleModel try1 = model;
                while (try1.Parent != null)
                {
                    if (try1.Parent is WorksheetStyleModel)
                    {
                        //case has a DefaultSheetStyleModel with a WorksheetStyleModel at its parent, just leave it null 
                        try1.Parent = null;
                        break;
                    }
                    else
                        try1 = try1.Parent as DefaultSheetStyleModel;
                    if (try1 == null)
                        break;
                }
                Parent = model.Parent;
            }
        }

        internal bool HasAlternatingStyles()
        {
            // Same test as IsSettingAlternatingStyle, with a guard for a missing or empty array.
            if (alternatingStyleIds == null || alternatingStyleIds.Length == 0)
                return false;

            foreach (int id in alternatingStyleIds)
            {
                if (id != int.MinValue)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An id that the book also knows by name is resolved to the worksheet's id for that name
        /// when that lookup finds one. Otherwise the stored id is returned, and int.MinValue is
        /// returned for an index out of range.
        /// </summary>
        internal int GetAlternatingRowStyleId(int alterIndex)
        {
            if (alterIndex >= 0 && alterIndex < alternatingCount)
            {
                int id = alternatingStyleIds[alterIndex];
                string name;

                // AltRow styles might have style names set as style id. 
                // Avoid returning such style Ids
                if (id != int.MinValue && _worksheet.SpreadBook.TryGetName(id, out name))
                {
                    int retId = _worksheet.FindStyleIdByName(name);
                    if (retId != int.MinValue)
                        return retId;
                }

                return id;
            }

            return int.MinValue;
        }

        /// <summary>
        /// Raises Changed for the block as updated cells, telling which style properties changed
        /// (-1: any of them).
        /// </summary>
        protected void FireChanged(int row, int column, int rowCount, int columnCount, int changedStyleInfo)
        {
            OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated, changedStyleInfo));
        }

        internal void FireChangedEvent(int row, int column, bool fireCellChanged, bool fireImeChange, int flagStyleChange = -1, int rowCount = 1, int columnCount = 1)
        {
            // Lets callers choose the Changed event, the style-changed event, or both, for a block
            // of any size.
            if (fireCellChanged)
                FireChanged(row, column, rowCount, columnCount, flagStyleChange);
            if (fireImeChange)
                RaiseStyleChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
        }

        internal void SetStyleId(int row, int column, int styleId, bool numberFormatChanged)
        {
            _worksheet.SetDirectStyleId(row, column, styleId, numberFormatChanged);
        }

        internal int GetStyleId(int row, int column)
        {
            // Ids that stand for a named style are resolved to the worksheet's id for that name;
            // other ids pass through unchanged.
            int styleId = _worksheet.GetStyleId(row, column);
            return GetStyleId(styleId);
        }

        internal int GetStyleId(int styleId)
        {
            string name;
            if (styleId != int.MinValue && _worksheet.SpreadBook.TryGetName(styleId, out name))
            {
                return _worksheet.FindStyleIdByName(name);
            }
            return styleId;
        }

        internal int GetParentStyleId()
        {
            // The parent's style id counts only when the parent implements IStyleIdHolder;
            // otherwise the result is int.MinValue.
            if (parent != null && parent is IStyleIdHolder)
                return ((IStyleIdHolder)(parent)).StyleId;
            return int.MinValue;
        }

        // StyleIds are assigned by lazyUpdateStyleID in every render operation. 
        //This method need to be called whenever a "WorksheetStyleModel" is added to SheetTabPageCollection of RalraNo. 
        //It will make sure the parent aka sheet level styleId is updated
        internal void UpdateParentStyleId()
        {
            UpdateStyleForParentModel();
        }

        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet newWorksheet)
        {
            // Switches worksheets without moving any styles, unlike AttachWorkSheet.
            setWorkSheet(newWorksheet as SpreadWorksheet2);

            UpdateStyleForParentModel();
        }

        /// <summary>
        /// Rewrites the stored ids through mapStyleIds, which is indexed by old id. Negative ids,
        /// including int.MinValue for unset slots, are left alone. Example: alternating id 3 with
        /// mapStyleIds[3] = 11 becomes 11, and the book's count for 11 is raised. Named styles are
        /// remapped only when the model owns a collection other than spreadNamedStyles.
        /// </summary>
        internal void RemapStyleIds(int[] mapStyleIds, NamedStyleCollection spreadNamedStyles)
        {
            // Update the newly created model
            if (namedStyles != null && namedStyles != spreadNamedStyles)
            {
				_worksheet.FreeStyleId();
                namedStyles.RemapStyleIds(_worksheet.SpreadBook, mapStyleIds);
				_worksheet.UpdateParentStyleId();
            }

            for (int i = 0; i < AltRowCount; i++)
            {
                if (alternatingStyleIds[i] >= 0)
                {
                    alternatingStyleIds[i] = mapStyleIds[alternatingStyleIds[i]];

                    // Force new worksheet to hold a reference to this styleId.
                    _worksheet.SpreadBook.IncreaseRefCount(alternatingStyleIds[i]);
                }
            }

            int temp = filteredRowStyleIds.NextNonNullIndexOf(-1);
            while (temp != -1)
            {
                int oldId = (int)filteredRowStyleIds[temp];
                if (oldId >= 0)
                {
                    filteredRowStyleIds[temp] = oldId = mapStyleIds[oldId];

                    // Force new worksheet to hold a reference to this styleId.
                    _worksheet.SpreadBook.IncreaseRefCount(oldId);
                }

                temp = filteredRowStyleIds.NextNonNullIndexOf(temp);
            }
        }

        #region ISheetStyleModelTableSupport implementation
        StyleInfo ISheetStyleModelTableSupport.GetHigherCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            // Returns a composite only when row or column lies inside the sheet. Otherwise a new
            // empty StyleInfo is returned and destInfo is ignored. destInfo is not reset before
            // the copy.
            bool rowInViewportRegion = 0 <= row && row < rowCount;
            bool columnInViewportRegion = 0 <= column && column < columnCount;

            if (rowInViewportRegion || columnInViewportRegion)
            {
                var style = _worksheet.GetHigherCompositeStyleInfo(row, column, altIndex);

                if (null == destInfo)
                    destInfo = new StyleInfo();

                if (style is StyleInfo) destInfo.CopyFrom((StyleInfo)style);

                return destInfo;
            }

            return new StyleInfo();
        }

        StyleInfo ISheetStyleModelTableSupport.GetLowerCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            // Unlike the higher variant, all three indexes are validated and throw when out of
            // range.
            if (row < -1 || row >= rowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (rowCount - 1).ToString()));
            }

            if (column < -1 || column >= columnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (columnCount - 1).ToString()));
            }

            if (altIndex < -1 || altIndex >= alternatingCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidAltIndex"), altIndex.ToString(), (alternatingCount - 1).ToString()));
            }

            var style = _worksheet.GetLowerCompositeStyleInfo(row, column, altIndex);

            if (null == destInfo)
                destInfo = new StyleInfo();

            if (style is StyleInfo) destInfo.CopyFrom((StyleInfo)style);

            return destInfo;
        }
        #endregion ISheetStyleModelTableSupport implementation

        #region IDeserializationCallback implementation
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // Runs after binary deserialization. It creates a worksheet of the saved size and
            // replays the buffered styles through AttachWorkSheet, unless ignoreCreateWorksheet
            // was saved as true; the flag is then cleared.
            if (!ignoreCreateWorksheet)
				AttachWorkSheet(WorksheetFactory.CreateWorksheet(rowCount == 0 ? derializedRowCount : rowCount, columnCount == 0 ? derializedColumnCount : columnCount, null, LegacyBehaviors.All));
			ignoreCreateWorksheet = false;
		}
        #endregion IDeserializationCallback implementation

        void IStyleIdHolder.UpdateStyleId(SpreadWorksheet worksheet)
        {
            // Looks up the style named DataAreaDefault in the given worksheet and keeps its id for
            // the StyleId property.
            styleId = worksheet.FindStyleIdByName("DataAreaDefault");
        }

        int IStyleIdHolder.StyleId
        {
            get { return styleId; }
        }

        void IStyleIdHolder.ClearStyleId()
        {
            styleId = int.MinValue;
        }

		bool ISupportIgnoreCreateWorksheetDuringSerialize.IgnoreCreateWorksheet
		{
			get { return ignoreCreateWorksheet; }
			set { ignoreCreateWorksheet = value; }
		}
	}
}
