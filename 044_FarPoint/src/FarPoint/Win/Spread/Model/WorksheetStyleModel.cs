/*
 * Keeps sheet styles for a spreadsheet sheet by sending cell, row, column, sheet-default and
 * alternating-row style reads and writes to the attached worksheet adapter. Conditional formats,
 * alternating slot ids and filtered-row style ids stay in this object's own sparse stores. The
 * legacy buffers rowInfo, columnInfo, cellInfo, parseFormats and alterList only carry styles
 * across a worksheet swap or a binary save and load: AttachWorkSheet copies styles out of the old
 * worksheet and replays them into the new one. XML is written by SerializeInternal in an optimized
 * or a plain layout, and Deserialize reads either back, resolving generated style names through a
 * dictionary filled from the NamedStyles element. Range edits update the worksheet and the
 * conditional format stores together, and cached expression views are dropped whenever the layout
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Reflection;

using System.Globalization;

using System.Xml;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using FarPoint;
using FarPoint.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Coordinates follow one convention across the class: -1 for a row or column means the whole
    /// column, whole row or whole sheet, and column -2 addresses alternating-row slot indexes.
    /// GetStyle and SetStyle ignore any other combination.
    /// </summary>
    [Serializable]
    internal class WorksheetStyleModel : DefaultSheetStyleModel, IRangeSupport, ISerializationScope, ISerializeSupport2, ISerializeSupport, IFilteredRowSupport3, IFilteredRowSupport2, IFilteredRowSupport, IOptimizedFilterStyleModel, ICellStyleQuery, ISheetStyleModelTableSupport, IStyleCompositor, IDeserializationCallback, IStyleIdHolder, ISupportIgnoreCreateWorksheetDuringSerialize
    {
        /// <summary>
        /// Parent style model. While it is set through the Parent property, its Changed event is
        /// re-raised by parent_Changed and its style id is refreshed by UpdateStyleForParentModel.
        /// </summary>
        private ISheetStyleModel parent;
        /// <summary>
        /// Number of alternating-row slots. The AltRowCount setter keeps it at 2 or more, and
        /// alternatingStyleIds is always rebuilt to this length.
        /// </summary>
        private int alternatingCount;
        /// <summary>
        /// Sheet default style read by binary deserialization. AttachWorkSheet writes it into the
        /// new worksheet at (-1,-1) and then sets it back to null, so it is replayed once.
        /// </summary>
        private object sheetInfo;
        /// <summary>
        /// Backing field for worksheet. Only setWorkSheet assigns it, which keeps the worksheet's
        /// StyleModel back-reference in step.
        /// </summary>
        private SpreadWorksheetAdapter _worksheet;
        internal bool SynchronizeWorksheet;
        /// <summary>
        /// Alternating-row styles held while no worksheet holds them, either from binary data or
        /// from a worksheet being detached. AttachWorkSheet empties it and sets it to null after
        /// replaying it.
        /// </summary>
        private ArrayList alterList;
        /// <summary>
        /// Workbook style id per alternating slot. int.MinValue marks an empty slot, and every
        /// resize or whole-sheet clear refills new slots with it.
        /// </summary>
        private int[] alternatingStyleIds;

        /// <summary>
        /// Boxed workbook style id per filtered row, indexed by row. It is shifted with row inserts
        /// and removals unless ignoreFilteredInfoChanging is set.
        /// </summary>
        internal SparseArray2 filteredRowStyleIds;

        /// <summary>
        /// Older alternating-row store. The deserialization constructor reads it only when the
        /// alterInfoList entry is missing.
        /// </summary>
        private SparseArray2 alternatingInfo;
        /// <summary>
        /// Named styles for this sheet. This may be the same instance as the active view's workbook
        /// collection; in that case serialization writes null for it and the NamedStyles setter
        /// does not detach it.
        /// </summary>
        internal NamedStyleCollection namedStyles;

        /// <summary>
        /// One-shot flag. When true, binary deserialization and XML reading skip creating a
        /// worksheet. Each serialize pass writes its value and then resets it to false.
        /// </summary>
        internal bool ignoreCreateWorksheet = false;
        /// <summary>
        /// When true, the optimized filter row searches also stop on rows whose style sets Locked
        /// or resolves a lock colour.
        /// </summary>
        private bool includeCellLocked = false;

        //WorksheetStyleModel version
        private const int saveVersion = 4;

        /// <summary>
        /// Snapshot of CanSerializeXml taken by BeginSerialization. It is returned instead of
        /// rescanning every style while useCacheCanSerialize is true.
        /// </summary>
        private bool cacheCanSerializeXml = false;
        private bool useCacheCanSerialize = false;
        /// <summary>
        /// Set between IgnoreFilterInfoChanging and ResumeFilterInfoChanging, so that row inserts
        /// and removals leave filteredRowStyleIds unshifted.
        /// </summary>
        private bool ignoreFilteredInfoChanging = false;

        /// <summary>
        /// Worksheet row count, or 0 before a worksheet is attached. Unlike the public RowCount it
        /// never dereferences a null worksheet, so the serialization paths use it and fall back to
        /// derializedRowCount when it is 0.
        /// </summary>
        private int rowCount
        {
            get
            {
                if (worksheet == null)
                {
                    return 0;
                }
                return worksheet.RowCount;
            }
        }

        /// <summary>
        /// Column counterpart of rowCount, with the same 0 result when no worksheet is attached.
        /// </summary>
        private int columnCount
        {
            get
            {
                if (worksheet == null)
                {
                    return 0;
                }
                return worksheet.ColumnCount;
            }
        }

        internal SpreadWorksheetAdapter worksheet
        {
            get
            {
                return _worksheet;
            }
        }


        //for op.
        private NamedStyle compose = new NamedStyle(null);
        /// <summary>
        /// Row count read from binary data, or -1 otherwise. It sizes a fresh worksheet when
        /// rowCount still reads 0 because none is attached.
        /// </summary>
        private int derializedRowCount = -1;
        /// <summary>
        /// Column count read from binary data, used the same way as derializedRowCount.
        /// </summary>
        private int derializedColumnCount = -1;
        private StyleInfo composeBufferStyle = new StyleInfo();

        /// <summary>
        /// Id of the style that IStyleIdHolder.UpdateStyleId looks up by a fixed name in a
        /// worksheet. int.MinValue means it is not set.
        /// </summary>
        private int styleId = int.MinValue;

        /// <summary>
        /// Attaches the worksheet first, so that its StyleModel points back here and the sizing
        /// below reads its dimensions. With a null worksheet every store is sized 0 by 0.
        /// Alternating slots start as two empty slots. When no named style collection is passed, a
        /// new one is bound to the worksheet's workbook, or to null when there is no worksheet.
        /// </summary>
        internal WorksheetStyleModel(SpreadWorksheetAdapter worksheet, ISheetStyleModel parent, NamedStyleCollection namedStyles)
        {
            this.setWorkSheet(worksheet);
            this.UpdateStyleForParentModel();
            this.parent = parent;
            alternatingCount = 2;
            sheetInfo = null;
            InitSizes(this.rowCount, this.columnCount);

            sheetConditionalFormats = new ConditionalFormatCollection();

            alternatingStyleIds = new int[alternatingCount];
            FillArrayItems(alternatingStyleIds, int.MinValue);

            if (namedStyles != null)
                this.namedStyles = namedStyles;
            else
                this.namedStyles = new NamedStyleCollection((SpreadWorkbook)worksheet?.SpreadBook);
        }

        /// <summary>
        /// Recreates every row, column and cell sparse store at the given size and discards their
        /// contents. filteredRowStyleIds is replaced as well, so stored filter style ids are lost.
        /// </summary>
        internal void InitSizes(int rowCount, int columnCount)
        {
            rowInfo = new SparseArray2(rowCount);
            columnInfo = new SparseArray2(columnCount);

            cellInfo = new SparseMatrix(rowCount, columnCount);
            conditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);

            conditionalFormatRowInfo = new SparseArray2(rowCount);
          
            conditionalFormatColumnInfo = new SparseArray2(columnCount);
            filteredRowStyleIds = new SparseArray2(rowCount);
        }

        /// <summary>
        /// Creates a model with no worksheet, parent or named styles. rowCount and columnCount read
        /// 0 until AttachWorkSheet is called.
        /// </summary>
        internal WorksheetStyleModel()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// Serialization Constructor used only serialization.
        /// Don't use this constructor because it can't initialize style items.
        /// </summary>
        protected WorksheetStyleModel(SerializationInfo info, StreamingContext context)
        {
            // The stored version decides below whether the named style name index is replaced.
            // Data written before version 4 gets a fresh empty index.
            int saveVersion = info.GetInt32("WorksheetStyleModel_saveVersion");

            // A missing or unreadable parent entry leaves parent null instead of failing the whole
            // load.
            try
            {
                parent = (ISheetStyleModel)info.GetValue("parent", typeof(ISheetStyleModel));
            }
            catch (Exception)
            {

            }

            // The counts are also kept in derializedRowCount and derializedColumnCount because no
            // worksheet exists yet; OnDeserialization uses them to size one.
            int rowCount = derializedRowCount = info.GetInt32("rowCount");
            int columnCount = derializedColumnCount = info.GetInt32("columnCount");
            alternatingCount = info.GetInt32("alternatingCount");

            sheetInfo = info.GetValue("sheetInfo", typeof(object));

            // These legacy buffers only hold styles until OnDeserialization replays them into a
            // new worksheet through AttachWorkSheet.
            rowInfo = (SparseArray2)info.GetValue("rowInfo", typeof(SparseArray2));
            columnInfo = (SparseArray2)info.GetValue("columnInfo", typeof(SparseArray2));
            cellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));

            // Newer data stores alternating styles as alterInfoList. When that entry is absent,
            // the older alternatingInfo array is read instead.
            try
            {
                alterList = (ArrayList)info.GetValue("alterInfoList", typeof(ArrayList));
            }
            catch (Exception)
            {
                alternatingInfo = (SparseArray2)info.GetValue("alternatingInfo", typeof(SparseArray2));
            }

            // Each optional entry below falls back to an empty store of the deserialized size when
            // it is absent, so data from older writers still loads.
            try
            {
                conditionalFormatCellInfo = (SparseMatrix)info.GetValue("conditionalFormatCellInfo", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                conditionalFormatCellInfo = new SparseMatrix(rowCount, columnCount);
            }


            try
            {
                conditionalFormatRowInfo = (SparseArray2)info.GetValue("conditionalFormatRowInfo", typeof(SparseArray2));
                conditionalFormatColumnInfo = (SparseArray2)info.GetValue("conditionalFormatColumnInfo", typeof(SparseArray2));
            }
            catch (SerializationException)
            {
                conditionalFormatRowInfo = new SparseArray2(rowCount); 
                conditionalFormatColumnInfo = new SparseArray2(columnCount);
            }

            try
            {
                sheetConditionalFormats = (ConditionalFormatCollection)info.GetValue("conditionalFormatSheetViewInfo", typeof(ConditionalFormatCollection));
            }
            catch (SerializationException)
            {
                sheetConditionalFormats = new ConditionalFormatCollection();
            }

            // Any failure here, not only a missing entry, gives an empty filtered-row buffer sized
            // to the deserialized row count.
            try
            {
                filteredRowInfo = (SparseArray2)info.GetValue("filteredRowInfo", typeof(SparseArray2));
            }
            catch//for old saved spd file.
            {
                filteredRowInfo = new SparseArray2(rowCount);
            }


            try
            {
                parseFormats = (SparseMatrix)info.GetValue("parseFormats", typeof(SparseMatrix));
            }
            catch (SerializationException)
            {
                parseFormats = new SparseMatrix(rowCount, columnCount);
            }

            // The alternating and filtered ids are read without a fallback, so data that lacks
            // them makes GetValue throw here.
            this.alternatingStyleIds = (int[])info.GetValue("alternatingStyleIds", typeof(int[]));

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
            if (saveVersion < 4)
                namedStyles.nameIndex = new Dictionary<string, int>();
            // Read last. OnDeserialization checks it to decide whether to build a worksheet.
            ignoreCreateWorksheet = info.GetBoolean("ignoreCreateWorksheet");
        }

        /// <summary>
        /// Binary save. If no worksheet is attached, one is attached first, sized from the live or
        /// deserialized counts, because all style data is read from the worksheet. The legacy row,
        /// column, cell, parse format and filtered-row buffers are rebuilt from the worksheet on
        /// every call, overwriting what they held. They are then written together with the
        /// conditional format stores and the alternating and filtered ids. The named styles are
        /// written only when they are not shared with the view.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if ((worksheet == null))
            {
                AttachWorkSheet(WorksheetFactory.CreateSizedWorksheet(rowCount != 0 ? rowCount : derializedRowCount, columnCount != 0 ? columnCount : derializedColumnCount, null, LegacyBehaviors.All));
            }

            info.AddValue("WorksheetStyleModel_saveVersion", saveVersion);
            info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheet);
            // The flag applies to one save only: it is written on the line above and cleared here.
            ignoreCreateWorksheet = false;

            info.AddValue("parent", parent);
            info.AddValue("rowCount", rowCount);
            info.AddValue("columnCount", columnCount);
            info.AddValue("alternatingCount", alternatingCount);

            // The sheet default is saved as whatever GetStyle returns: a StyleInfo, a style name
            // string, or null.
            info.AddValue("sheetInfo", GetStyle(-1, -1));

            // New buffers drop anything left from an earlier call before the worksheet's styles
            // are copied into them.
            parseFormats = new SparseMatrix(rowCount, columnCount);

            rowInfo = new SparseArray2(rowCount);
            columnInfo = new SparseArray2(columnCount);
            cellInfo = new SparseMatrix(rowCount, columnCount);
            filteredRowInfo = new SparseArray2(rowCount);

            CopyRowStylesFromWorksheet(rowInfo);
            CopyColumnStylesFromWorksheet(columnInfo);
            CopyCellStylesFromWorksheet(cellInfo, parseFormats, true);
            CopyFilteredRowStyleFromWorksheet(filteredRowInfo);

            // Alternating styles are saved as one entry per slot, with null for empty slots, so
            // slot indexes line up when they are read back.
            ArrayList alterInfoList = CopyAlterStylesFromWorksheet();
            info.AddValue("alterInfoList", alterInfoList);

            info.AddValue("rowInfo", rowInfo);
            info.AddValue("columnInfo", columnInfo);
            info.AddValue("cellInfo", cellInfo);

            info.AddValue("alternatingInfo", alternatingInfo);

            // Before the matrix is written, FireImeChange is called on each cell-level conditional
            // format collection with its own row and column, visiting them through FindNextRow and
            // FindNextColumn.
            int row = -1, column = -1;
            row = conditionalFormatCellInfo.FindNextRow(row);
            while (row != -1)
            {
                column = conditionalFormatCellInfo.FindNextColumn(row, column);
                while (column != -1)
                {
                    ((ConditionalFormatCollection)(conditionalFormatCellInfo[row, column])).FireImeChange(row, column);
                    column = conditionalFormatCellInfo.FindNextColumn(row, column);
                }
                row = conditionalFormatCellInfo.FindNextRow(row);
            }

            info.AddValue("conditionalFormatCellInfo", conditionalFormatCellInfo);
            info.AddValue("filteredRowInfo", filteredRowInfo);

            // Row-level and column-level collections get the same call, with -1 for the coordinate
            // they do not use.
            for (row = 0; row < conditionalFormatRowInfo.Length; row++)
            {
                if (conditionalFormatRowInfo[row] != null)
                {
                    ((ConditionalFormatCollection)(conditionalFormatRowInfo[row])).FireImeChange(row, -1);
                }
            }

            for (column = 0; column < conditionalFormatColumnInfo.Length; column++)
            {
                if (conditionalFormatColumnInfo[column] != null)
                {
                    ((ConditionalFormatCollection)(conditionalFormatColumnInfo[column])).FireImeChange(-1, column);
                }
            }

            info.AddValue("conditionalFormatRowInfo", conditionalFormatRowInfo);
            info.AddValue("conditionalFormatColumnInfo", conditionalFormatColumnInfo);
            info.AddValue("conditionalFormatSheetViewInfo", sheetConditionalFormats);
            info.AddValue("parseFormats", parseFormats);
            info.AddValue("alternatingStyleIds", alternatingStyleIds);

            // Filtered-row ids are written as stored. They refer to workbook style ids rather than
            // style objects.
            info.AddValue("filteredRowStyleIds", filteredRowStyleIds);

            //SaveOptimization support when multiple sheets share the named styles of the spread.
            NamedStyleCollection namedStylesForSerialize = namedStyles;

            if (worksheet != null && worksheet.ActiveView != null)
            {
                if (namedStyles == worksheet.ActiveView.WorkbookNamedStyles || (worksheet.ActiveView.RalraNo != null && namedStyles == worksheet.ActiveView.RalraNo.NamedStyles))
                    namedStylesForSerialize = null;
            }
            info.AddValue("namedStyles", namedStylesForSerialize);
        }

        /// <summary>
        /// Writes XML in one of two layouts. With isOpt, each StyleInfo is replaced by a generated
        /// named style held in a list sorted by a comparer, so equal styles share one name. Column,
        /// row, cell and parse format output is staged in a memory-backed writer and appended after
        /// NamedStyles. Without isOpt, each distinct worksheet style id becomes a NamedStyle named
        /// from the id plus the largest numeric existing name, and references are staged in a
        /// string writer emitted after NamedStyles. Conditional formats follow in both layouts, and
        /// the method returns true.
        /// </summary>
        internal override bool SerializeInternal(XmlTextWriter w, Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> addedStyles, bool isOpt)
        {
            // Starts as the caller's list. It is replaced by a new sorted list when this sheet has
            // named styles of its own.
            SortedList<StyleInfo, NamedStyle> styleList = addedStyles;

            NamedStyleCollection usingNamedStyle = new NamedStyleCollection();
            // Prefix from which GetValidName builds generated style names in the optimized layout.
            string key = "N_s_f";

            int row;
            int column;
            object v;


            bool inAltRowStyles = false;
            bool inColumnStyles = false;
            bool inRowStyles = false;
            bool inCellStyles = false;

            // Written before the flag is reset, so that a reader sees the value that applied to
            // this save.
            w.WriteAttributeString("ignoreCreateWorksheet", ignoreCreateWorksheet.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ignoreCreateWorksheet = false;

            // Rows and Columns are required attributes: Deserialize returns false without them and
            // uses them to size a new worksheet.
            w.WriteAttributeString("Rows", RowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString("Columns", ColumnCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            w.WriteElementString("AltRowCount", AltRowCount.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // The parent model is written inline only when the serializer can handle its type;
            // otherwise it is left out.
            if (this.Parent != null && Serializer.CanSerializeObject(this.Parent))
                Serializer.SerializeObject(this.Parent, "Parent", w);

            if (isOpt)
            {
                // A staging writer exists only when this sheet has named styles. Otherwise output
                // goes straight to w and styleList stays the caller's list.
                MemoryStream stream = new MemoryStream();
                XmlTextWriter addedStylesWriter = null;
                XmlTextWriter originalWriter = null;

                if (this.NamedStyles != null && this.NamedStyles.Count > 0)
                {
                    styleList = new SortedList<StyleInfo, NamedStyle>(new StyleInfoComparer());
                    addedStylesWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
                }

                //DefaultStyle
                object obj = GetStyle(-1, -1);

                // The default style is written by name when it is stored as a name, inline when it
                // is a non-empty StyleInfo, and not at all otherwise.
                if (obj is string)
                {
                    w.WriteStartElement("DefaultStyle");
                    w.WriteAttributeString("Name", (string)obj);
                    w.WriteEndElement();
                }
                else if (obj is StyleInfo)
                {
                    StyleInfo sinfo = obj as StyleInfo;

                    if (!(sinfo.IsEmpty))
                    {
                        Serializer.SerializeObject(sinfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
                    }
                }
                //AltRowStyles
                if (alternatingStyleIds.Length != 0)
                {
                    // Empty slots (int.MinValue) are skipped, and the AltRowStyles wrapper is
                    // opened only once a slot is written, so no empty wrapper appears. Each entry
                    // carries its slot index, so gaps survive a round trip.
                    for (int i = 0, count = alternatingStyleIds.Length; i < count; i++)
                    {
                        int id = alternatingStyleIds[i];
                        if (id == int.MinValue)
                            continue;

                        if (!inAltRowStyles)
                        {
                            w.WriteStartElement("AltRowStyles");
                            inAltRowStyles = true;
                        }

                        // The style id is looked up in the worksheet, which may give a name string
                        // or a StyleInfo. An empty StyleInfo is skipped after the wrapper is
                        // opened.
                        obj = worksheet.GetStyleInfo(id, false);

                        if (obj is StyleInfo && ((StyleInfo)obj).IsEmpty)
                            continue;

                        w.WriteStartElement("AltRowStyle");
                        w.WriteAttributeString("Index", i.ToString(CultureInfo.InvariantCulture));
                        if (obj is string)
                        {
                            w.WriteAttributeString("Name", (string)obj);
                        }
                        else
                        {
                            Serializer.SerializeObject(obj, null, w, Assembly.GetExecutingAssembly());
                        }
                        w.WriteEndElement();
                    }

                    if (inAltRowStyles)
                        w.WriteEndElement();
                }

                // From here on, output goes to the staging writer when one exists. The alternating
                // and default styles written above stay on the original writer.
                if (addedStylesWriter != null)
                {
                    originalWriter = w;
                    w = addedStylesWriter;
                }

                //ColumnStyles - also uses styleInfo table
                var styleEnumerator = ((Worksheet)worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Inactive_Column_Style_AutoFilter_Style);
                // Column styles come from the enumerator filter that also covers autofilter column
                // styles. SerializeColumnStyle opens the ColumnStyles element on first use through
                // the ref flag, and the wrapper is closed here only if it was opened.
                while (styleEnumerator.MoveNext())
                {
                    object value = styleEnumerator.CurrentStyleInfo;
                    SerializeColumnStyle(w, restrictedNamedStyle, styleList, key, isOpt, styleEnumerator.ColumnIndex, value, ref inColumnStyles);
                }
                if (inColumnStyles)
                    w.WriteEndElement();

                //RowStyles
                styleEnumerator = ((Worksheet)worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Row_Styles);
                // Row styles use the non-empty row filter. Empty StyleInfo values are skipped
                // inside SerializeRowStyle.
                while (styleEnumerator.MoveNext())
                {
                    object value = styleEnumerator.CurrentStyleInfo;
                    SerializeRowStyle(w, restrictedNamedStyle, styleList, key, isOpt, styleEnumerator.RowIndex, value, ref inRowStyles);
                }
                if (inRowStyles)
                    w.WriteEndElement();

                //CellStyles
                styleEnumerator = ((Worksheet)worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);

                // Parse formats are gathered while cells are enumerated and written afterwards as
                // a separate ParseFormats block, keyed by row and column.
                SparseMatrix seiInfoForSerialization = new SparseMatrix(this.RowCount, this.ColumnCount);

                while (styleEnumerator.MoveNext())
                {
                    object value = styleEnumerator.CurrentStyleInfo;
                    var parseFormatWrapper = styleEnumerator.CurrentNumberFormatExtendData;
                    if (parseFormatWrapper != null)
                    {
                        String formatString;
                        IFormatProvider formatInfo;
                        parseFormatWrapper.GetParseFormat(out formatInfo, out formatString);
                        // An entry is kept only when it has a non-empty format string or a
                        // provider. For example, a format string "0.00" with a null provider is
                        // kept, while an empty string with a null provider is dropped.
                        if ((formatString != null && formatString.Length > 0) || formatInfo != null)
                            seiInfoForSerialization[styleEnumerator.RowIndex, styleEnumerator.ColumnIndex] = new DefaultSheetStyleModel.ParseFormatEntry(formatString, formatInfo);
                    }
                    SerializeCellStyle(w, restrictedNamedStyle, styleList, key, isOpt, styleEnumerator.RowIndex, styleEnumerator.ColumnIndex, value, ref inCellStyles);
                }

                if (inCellStyles)
                    w.WriteEndElement();

                //ParseFormats
                if (seiInfoForSerialization.UsedRows > 0)
                {
                    // Each entry writes its coordinates and format string. The provider is written
                    // as date-time or number format info; any other provider type is left out.
                    w.WriteStartElement("ParseFormats");
                    row = seiInfoForSerialization.FindNextRow(-1);
                    while (row != -1)
                    {
                        column = seiInfoForSerialization.FindNextColumn(row, -1);
                        while (column != -1)
                        {
                            w.WriteStartElement("ParseFormat");
                            w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            v = seiInfoForSerialization[row, column];
                            Serializer.SerializeString(((DefaultSheetStyleModel.ParseFormatEntry)v).formatString, "FormatString", w);
                            if (((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider is DateTimeFormatInfo)
                                Serializer.SerializeDateTimeFormatInfo(
                                    (DateTimeFormatInfo)(((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider),
                                    "DateTimeFormatInfo",
                                    w);
                            else if (((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider is NumberFormatInfo)
                                Serializer.SerializeNumberFormatInfo(
                                    (NumberFormatInfo)(((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider),
                                    "NumberFormatInfo",
                                    w);
                            w.WriteEndElement();
                            column = seiInfoForSerialization.FindNextColumn(row, column);
                        }
                        row = seiInfoForSerialization.FindNextRow(row);
                    }

                    w.WriteEndElement();
                }



                // Switching back to the original writer, NamedStyles is written with the sheet's
                // own styles first and the generated ones after them. The staged column, row, cell
                // and parse format XML is then appended, so every name it references is already
                // defined when it is read.
                if (addedStylesWriter != null)
                {
                    w = originalWriter;

                    NamedStyleCollection namedStyle = new NamedStyleCollection();

                    if (this.NamedStyles != null)
                        foreach (NamedStyle item in this.NamedStyles)
                            namedStyle.Add(item);

                    foreach (NamedStyle item in styleList.Values)
                        namedStyle.Add(item);

                    Serializer.SerializeObject(namedStyle, "NamedStyles", w, Assembly.GetExecutingAssembly());

                    // to get style names in CellStyles element
                    SheetStreamHelper.CopyStream(addedStylesWriter, w);
                }

            }

            else
            {
                // Plain layout: references are staged in conditionInfo and emitted raw after
                // NamedStyles.
                StringWriter conditionInfo = new StringWriter();
                XmlTextWriter conditionInfoWriter = new XmlTextWriter(conditionInfo);

                NamedStyleCollection usingNamedStyles = new NamedStyleCollection();

                // Largest numeric name among this sheet's own named styles, or -1 when there is
                // none; generated names are the style id plus this value. For example, with
                // existing names "3" and "7" it is 7, and style id 2 is written as "9".
                int startStyleIndex = -1;

                // Named styles shared with the view's workbook or its RalraNo are not copied into
                // this sheet's output.
                var sheetNamedStyles = namedStyles;

                if (worksheet != null && worksheet.ActiveView != null)
                {
                    if (namedStyles == worksheet.ActiveView.WorkbookNamedStyles || (worksheet.ActiveView.RalraNo != null && namedStyles == worksheet.ActiveView.RalraNo.NamedStyles))
                        sheetNamedStyles = null;
                }

                if (sheetNamedStyles != null)
                {
                    foreach (NamedStyle item in this.NamedStyles)
                    {
                        usingNamedStyles.Add(item);
                        int intValue = 0;
                        if (int.TryParse(item.Name, out intValue))
                        {
                            if (intValue > startStyleIndex)
                                startStyleIndex = intValue;
                        }
                    }
                }

                if (startStyleIndex > -1)
                    w.WriteElementString("StartStyleIndex", startStyleIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));

                string name = String.Empty;
                // A sheet default whose id has a workbook name is referenced by that name in the
                // staged output. A nameless one is written inline straight to w, ahead of
                // NamedStyles.
                int styleId = worksheet.GetDirectStyleId(-1, -1);

                if (styleId != int.MinValue)
                {
                    if (worksheet.SpreadBook.TryGetName(styleId, out name))
                    {
                        conditionInfoWriter.WriteStartElement("DefaultStyle");
                        conditionInfoWriter.WriteAttributeString("Name", name);
                        conditionInfoWriter.WriteEndElement();
                    }
                    else
                    {
                        StyleInfo sinfo = worksheet.GetStyleInfo(styleId, false) as StyleInfo;
                        Serializer.SerializeObject(sinfo, "DefaultStyle", w, Assembly.GetExecutingAssembly());
                    }
                }

                // alternate style
                if (alternatingStyleIds.Length != 0)
                {
                    // Alternating slots are written by name only. FindStyleName registers a
                    // generated NamedStyle for ids that have no name.
                    for (int alterIndex = 0, count = alternatingStyleIds.Length; alterIndex < count; alterIndex++)
                    {
                        styleId = alternatingStyleIds[alterIndex];
                        if (styleId == int.MinValue)
                            continue;

                        if (!inAltRowStyles)
                        {
                            conditionInfoWriter.WriteStartElement("AltRowStyles");
                            inAltRowStyles = true;
                        }

                        name = FindStyleName(usingNamedStyles, styleId, startStyleIndex);

                        conditionInfoWriter.WriteStartElement("AltRowStyle");
                        conditionInfoWriter.WriteAttributeString("Index", alterIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        conditionInfoWriter.WriteAttributeString("Name", name);
                        conditionInfoWriter.WriteEndElement();
                    }
                    if (inAltRowStyles)
                        conditionInfoWriter.WriteEndElement();
                }

                //ColumnStyle
                {
                    // Each interval holds an inclusive start and end column, as the <= bound below
                    // shows. For example, an interval (2,4) writes three ColumnStyle elements that
                    // all carry the same name.
                    var columnStyleRanges = worksheet.GetColumnStyleIntervals();
                    for (int j = 0, count = columnStyleRanges.Count; j < count; j++)
                    {
                        int start = columnStyleRanges[j].Item1;
                        int end = columnStyleRanges[j].Item2;

                        styleId = worksheet.GetDirectStyleId(-1, start); // Get styleId for start index of the range. All styleIds are same for this range.
                        if (styleId == int.MinValue)
                            continue;

                        v = FindStyleName(usingNamedStyles, styleId, startStyleIndex);


                        if (!inColumnStyles)
                        {
                            conditionInfoWriter.WriteStartElement("ColumnStyles");
                            inColumnStyles = true;
                        }

                        for (int i = start; i <= end; i++) // Loop to use same styleId for each style index. Each nameless styles have unique id.
                        {
                            conditionInfoWriter.WriteStartElement(GetTagName("ColumnStyle"));
                            conditionInfoWriter.WriteAttributeString(GetTagName("Index"), i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            conditionInfoWriter.WriteAttributeString(GetTagName("Name"), ((string)v));
                            conditionInfoWriter.WriteEndElement();
                        }
                    }
                }

                if (inColumnStyles)
                    conditionInfoWriter.WriteEndElement();


                //RowStyle
                {
                    // Row intervals are handled like column intervals, with the style looked up at
                    // column -1.
                    var rowStyleRanges = worksheet.GetRowStyleIntervals();
                    for (int j = 0, count = rowStyleRanges.Count; j < count; j++)
                    {
                        int start = rowStyleRanges[j].Item1;
                        int end = rowStyleRanges[j].Item2;

                        styleId = worksheet.GetDirectStyleId(start, -1); // Get styleId for start index of the range. All styleIds are same for this range.
                        if (styleId == int.MinValue)
                            continue;

                        v = FindStyleName(usingNamedStyles, styleId, startStyleIndex);


                        if (!inRowStyles)
                        {
                            conditionInfoWriter.WriteStartElement("RowStyles");
                            inRowStyles = true;
                        }

                        for (int i = start; i <= end; i++) // Loop to use same styleId for each style index. Each nameless styles have unique id.
                        {
                            conditionInfoWriter.WriteStartElement(GetTagName("RowStyle"));
                            conditionInfoWriter.WriteAttributeString(GetTagName("Index"), i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            conditionInfoWriter.WriteAttributeString(GetTagName("Name"), ((string)v));
                            conditionInfoWriter.WriteEndElement();
                        }
                    }
                }

                if (inRowStyles)
                    conditionInfoWriter.WriteEndElement();


                //CellStyles
                SparseMatrix seiInfoForSerialization = new SparseMatrix(this.RowCount, this.ColumnCount);
                // Unlike the optimized layout, cells are enumerated by style id; an id of -1 is
                // skipped.
                var styleEnumerator = ((Worksheet)worksheet).CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);

                while (styleEnumerator.MoveNext())
                {
                    styleId = styleEnumerator.Current;
                    if (styleId != -1)
                    {
                        var parseFormatWrapper = styleEnumerator.CurrentNumberFormatExtendData;

                        if (parseFormatWrapper != null)
                        {
                            String formatString;
                            IFormatProvider formatInfo;
                            parseFormatWrapper.GetParseFormat(out formatInfo, out formatString);
                            if ((formatString != null && formatString.Length > 0) || formatInfo != null)
                                seiInfoForSerialization[styleEnumerator.RowIndex, styleEnumerator.ColumnIndex] = new DefaultSheetStyleModel.ParseFormatEntry(formatString, formatInfo);
                        }

                        // Parse formats for the cell are gathered before its name is resolved, and
                        // only for cells whose id is not -1.
                        name = FindStyleName(usingNamedStyles, styleId, startStyleIndex);

                        if (!inCellStyles)
                        {
                            conditionInfoWriter.WriteStartElement("CellStyles");
                            inCellStyles = true;
                        }

                        conditionInfoWriter.WriteStartElement(GetTagName("CellStyle"));
                        conditionInfoWriter.WriteAttributeString(GetTagName("Row"), styleEnumerator.RowIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        conditionInfoWriter.WriteAttributeString(GetTagName("Column"), styleEnumerator.ColumnIndex.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        conditionInfoWriter.WriteAttributeString(GetTagName("Name"), name);
                        conditionInfoWriter.WriteEndElement();
                    }
                }

                if (inCellStyles)
                    conditionInfoWriter.WriteEndElement();

                // NamedStyles goes to w before the staged references, so that Deserialize has
                // filled its name dictionary by the time it meets them.
                if (usingNamedStyles != null && usingNamedStyles.Count > 0)
                    Serializer.SerializeObject(usingNamedStyles, "NamedStyles", w, Assembly.GetExecutingAssembly());



                // WriteRaw copies the staged text as is; it is XML built by a separate writer and
                // is not checked against w's state.
                w.WriteRaw(conditionInfo.ToString());

                //ParseFormats
                if (seiInfoForSerialization.UsedRows > 0)
                {
                    w.WriteStartElement("ParseFormats");
                    row = seiInfoForSerialization.FindNextRow(-1);
                    while (row != -1)
                    {
                        column = seiInfoForSerialization.FindNextColumn(row, -1);
                        while (column != -1)
                        {
                            w.WriteStartElement("ParseFormat");
                            w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            v = seiInfoForSerialization[row, column];
                            Serializer.SerializeString(((DefaultSheetStyleModel.ParseFormatEntry)v).formatString, "FormatString", w);
                            if (((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider is DateTimeFormatInfo)
                                Serializer.SerializeDateTimeFormatInfo(
                                    (DateTimeFormatInfo)(((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider),
                                    "DateTimeFormatInfo",
                                    w);
                            else if (((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider is NumberFormatInfo)
                                Serializer.SerializeNumberFormatInfo(
                                    (NumberFormatInfo)(((DefaultSheetStyleModel.ParseFormatEntry)v).formatProvider),
                                    "NumberFormatInfo",
                                    w);
                            w.WriteEndElement();
                            column = seiInfoForSerialization.FindNextColumn(row, column);
                        }
                        row = seiInfoForSerialization.FindNextRow(row);
                    }

                    w.WriteEndElement();
                }

            }
            // The conditional format block is written in both layouts. Sheet-level entries carry
            // no coordinates, row entries carry Row, column entries carry Column, and cell entries
            // carry both; Deserialize uses which attributes are present to pick the target store.
            if (this.conditionalFormatCellInfo.UsedRows > 0 || this.conditionalFormatRowInfo.Length > 0 || this.conditionalFormatColumnInfo.Length > 0 || sheetConditionalFormats.Count > 0)
            {
                w.WriteStartElement("ConditionalFormatCollections");

                for (int i = 0; i < sheetConditionalFormats.Count; i++)
                {
                    w.WriteStartElement("ConditionalFormats");
                    sheetConditionalFormats[i].Serialize(w, -1, -1);
                    w.WriteEndElement();
                }
                for (row = 0; row < conditionalFormatRowInfo.Length; row++)
                {
                    if (conditionalFormatRowInfo[row] != null)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ConditionalFormatCollection tmp = (ConditionalFormatCollection)conditionalFormatRowInfo[row];
                        tmp.Serialize(w, row, -1);
                        w.WriteEndElement();
                    }
                }

                for (column = 0; column < conditionalFormatColumnInfo.Length; column++)
                {
                    if (conditionalFormatColumnInfo[column] != null)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ConditionalFormatCollection tmp = (ConditionalFormatCollection)conditionalFormatColumnInfo[column];
                        tmp.Serialize(w, -1, column);
                        w.WriteEndElement();
                    }
                }

                row = conditionalFormatCellInfo.FindNextRow(-1);
                while (row != -1)
                {
                    column = conditionalFormatCellInfo.FindNextColumn(row, -1);
                    while (column != -1)
                    {
                        w.WriteStartElement("ConditionalFormats");
                        w.WriteAttributeString("Row", row.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        w.WriteAttributeString("Column", column.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        ConditionalFormatCollection tmp = (ConditionalFormatCollection)conditionalFormatCellInfo[row, column];
                        tmp.Serialize(w, row, column);
                        w.WriteEndElement();
                        column = conditionalFormatCellInfo.FindNextColumn(row, column);
                    }
                    row = conditionalFormatCellInfo.FindNextRow(row);
                }

                w.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Returns the name a style id is written under in the plain layout. The candidate name is
        /// the id plus StartIndex. If no style by that name has been collected yet: a StyleInfo is
        /// registered under it with its parent, a style that is itself a name returns that name,
        /// and anything else gives an empty string. For example, id 4 with StartIndex 10 yields
        /// "14", and a later call for id 4 finds "14" already collected.
        /// </summary>
        private string FindStyleName(NamedStyleCollection collection, int styleId, int StartIndex)
        {
            string name = (styleId + StartIndex).ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (collection.Find(name) == null)
            {
                object styleInfo = worksheet.GetStyleInfo(styleId, false);

                if (styleInfo is StyleInfo)
                {
                    NamedStyle usingNamedStyle = new NamedStyle(name, ((StyleInfo)styleInfo).Parent, styleInfo as StyleInfo);
                    collection.Add(usingNamedStyle);
                }
                else if (styleInfo is string)
                    name = (string)styleInfo;
                else
                    name = String.Empty;
            }
            return name;
        }

        /// <summary>
        /// Writes one ColumnStyle element and skips empty StyleInfo values. A name string is
        /// written as the Name attribute. A StyleInfo becomes a generated name in the optimized
        /// layout and is serialized inline otherwise. The ColumnStyles wrapper is opened on the
        /// first written entry, and the caller closes it when the ref flag is set.
        /// </summary>
        private void SerializeColumnStyle(
            XmlTextWriter w,
            Hashtable restrictedNamedStyle,
            SortedList<StyleInfo, NamedStyle> styleList,
            string key,
            bool isOpt,
            int column,
            object o,
            ref bool inColumnStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
                return;

            if (!inColumnStyles)
            {
                w.WriteStartElement("ColumnStyles");
                inColumnStyles = true;
            }
            
            w.WriteStartElement(GetTagName("ColumnStyle"));
            w.WriteAttributeString(GetTagName("Index"), column.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (o is StyleInfo)
            {
                if (isOpt)
                {
                    StyleInfo styleInfo = o as StyleInfo;

                    if (styleInfo != null)
                    {
                        NamedStyle usingNamedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, styleInfo);

                        w.WriteAttributeString(GetTagName("Name"), usingNamedStyle.Name);
                    }
                }
                else
                    Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Row counterpart of SerializeColumnStyle. In the plain layout, any value that is not a
        /// name string is passed to the serializer inline.
        /// </summary>
        private void SerializeRowStyle(
            XmlTextWriter w,
            Hashtable restrictedNamedStyle,
            SortedList<StyleInfo, NamedStyle> styleList,
            string key,
            bool isOpt,
            int row,
            object o,
            ref bool inRowStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
                return;

            if (!inRowStyles)
            {
                w.WriteStartElement("RowStyles");
                inRowStyles = true;
            }

            w.WriteStartElement(GetTagName("RowStyle"));
            w.WriteAttributeString(GetTagName("Index"), row.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (isOpt)
            {
                StyleInfo styleInfo = o as StyleInfo;

                if (styleInfo != null)
                {

                    NamedStyle usingNamedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, styleInfo);
                    w.WriteAttributeString(GetTagName("Name"), usingNamedStyle.Name);

                }
            }
            else
                Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());
            w.WriteEndElement();

        }

        /// <summary>
        /// Cell counterpart of SerializeColumnStyle. An empty StyleInfo is still written when it is
        /// a NamedStyle with a non-empty name, because the name alone carries the reference.
        /// </summary>
        private void SerializeCellStyle(
            XmlTextWriter w,
            Hashtable restrictedNamedStyle,
            SortedList<StyleInfo, NamedStyle> styleList,
            string key,
            bool isOpt,
            int row,
            int column,
            object o,
            ref bool inCellStyles)
        {
            if (o is StyleInfo && ((StyleInfo)o).IsEmpty)
            {
                if (!(o is NamedStyle && ((NamedStyle)o).Name.Length > 0))
                    return;
            }

            if (!inCellStyles)
            {
                w.WriteStartElement("CellStyles");
                inCellStyles = true;
            }

            w.WriteStartElement(GetTagName("CellStyle"));
            w.WriteAttributeString(GetTagName("Row"), row.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteAttributeString(GetTagName("Column"), column.ToString(System.Globalization.CultureInfo.InvariantCulture));

            if (o is string)
            {
                w.WriteAttributeString(GetTagName("Name"), (string)o);
            }
            else if (isOpt)
            {
                StyleInfo styleInfo = o as StyleInfo;

                if (styleInfo != null)
                {
                    NamedStyle usingNamedStyle = FindNamedStyle(restrictedNamedStyle, styleList, key, styleInfo);
                    w.WriteAttributeString(GetTagName("Name"), usingNamedStyle.Name);
                }
            }
            else
                Serializer.SerializeObject(o, null, w, Assembly.GetExecutingAssembly());

            w.WriteEndElement();
        }

        /// <summary>
        /// Copies every non-empty cell style into cellInfo at its row and column. With
        /// shouldGetParseFormat it also records parse formats that have a format string or a
        /// provider, in parseFormatInfo at the same coordinates.
        /// </summary>
        private void CopyCellStylesFromWorksheet(SparseMatrix cellInfo, SparseMatrix parseFormatInfo, bool shouldGetParseFormat)
        {
            var styleEnumerator = ((Worksheet)worksheet)
                .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);

            if (shouldGetParseFormat)
            {

                while (styleEnumerator.MoveNext())
                {
                    cellInfo[styleEnumerator.RowIndex, styleEnumerator.ColumnIndex]
                        = styleEnumerator.CurrentStyleInfo;

                    var parseFormatWrapper = styleEnumerator.CurrentNumberFormatExtendData;

                    if (parseFormatWrapper != null)
                    {
                        String formatString;
                        IFormatProvider formatInfo;
                        parseFormatWrapper.GetParseFormat(out formatInfo, out formatString);
                        if ((formatString != null && formatString.Length > 0) || formatInfo != null)
                            parseFormatInfo[styleEnumerator.RowIndex, styleEnumerator.ColumnIndex]
                                = new DefaultSheetStyleModel.ParseFormatEntry(formatString, formatInfo);
                    }
                }
            }
            else
            {
                while (styleEnumerator.MoveNext())
                {
                    cellInfo[styleEnumerator.RowIndex, styleEnumerator.ColumnIndex]
                        = styleEnumerator.CurrentStyleInfo;
                }
            }
        }

        /// <summary>
        /// Copies each non-empty row style into rowInfo by row index. Entries that are not
        /// overwritten keep their old value, which is why callers pass a fresh array.
        /// </summary>
        private void CopyRowStylesFromWorksheet(SparseArray2 rowInfo)
        {
            var styleEnumerator = ((Worksheet)worksheet)
                .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Row_Styles);
            while (styleEnumerator.MoveNext())
            {
                rowInfo[styleEnumerator.RowIndex] = styleEnumerator.CurrentStyleInfo;
            }
        }

        /// <summary>
        /// Only a StyleRowFilter on the active view is handled. Each filtered-row id equal to the
        /// filter's in-style or out-style id is written as that NamedStyle; other ids leave their
        /// entry unset. Without an active view nothing is copied.
        /// </summary>
        private void CopyFilteredRowStyleFromWorksheet(SparseArray2 filteredRowInfo)
        {
            if (worksheet.ActiveView == null)
                return;

            IRowFilter filter = worksheet.ActiveView.RowFilter;
            if (filter != null && filter is StyleRowFilter)
            {
                StyleRowFilter styleRowFilter = (StyleRowFilter)filter;

                NamedStyle inStyle = (NamedStyle)styleRowFilter.InStyle;
                // The ids are compared with the stored boxed ids, so the two filter styles must
                // already be registered under the same ids the rows hold.
                var inStyleId = inStyle.GetStyleId();
                NamedStyle outStyle = (NamedStyle)styleRowFilter.OutStyle;
                var outStyleId = outStyle.GetStyleId();

                for (int i = filteredRowStyleIds.GetNextNonNull(-1); i != -1; i = filteredRowStyleIds.GetNextNonNull(i))
                {
                    int styleId = (int)filteredRowStyleIds[i];
                    if (styleId == inStyleId)
                    {
                        filteredRowInfo[i] = inStyle;
                    }
                    else if (styleId == outStyleId)
                    {
                        filteredRowInfo[i] = outStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Copies column styles using the same enumerator filter as serialization, so autofilter
        /// column styles are included.
        /// </summary>
        private void CopyColumnStylesFromWorksheet(SparseArray2 columnInfo)
        {
            var styleEnumerator = ((Worksheet)worksheet)
                .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Inactive_Column_Style_AutoFilter_Style);
            while (styleEnumerator.MoveNext())
            {
                columnInfo[styleEnumerator.ColumnIndex] = styleEnumerator.CurrentStyleInfo;
            }
        }

        /// <summary>
        /// Registers each distinct filtered-row style with the workbook once, with reference count
        /// 1, and stores the id per row. The dictionary lets rows with equal styles share one id:
        /// rows 3 and 8 holding equal styles register once and both get that id. A null
        /// filteredRowStyleIds is first created at the buffer's length.
        /// </summary>
        private void CopyFilteredStyleToWorksheet(SparseArray2 filteredRowInfo)
        {
            if (filteredRowInfo != null)
            {
                if (filteredRowStyleIds == null)
                {
                    filteredRowStyleIds = new SparseArray2(filteredRowInfo.Length);
                }
                if (0 < filteredRowInfo.UsedLength)
                {
                    Dictionary<StyleInfo, int> styleDict = new Dictionary<StyleInfo, int>();

                    int row = -1;
                    // SeekNextValue moves row to the next used index and returns its value. It
                    // leaves row at -1 when none remain, which ends the loop.
                    StyleInfo info = filteredRowInfo.SeekNextValue(ref row) as StyleInfo;

                    while (row != -1)
                    {
                        if (!styleDict.ContainsKey(info))
                        {
                            int id = worksheet.SpreadBook.SetStyleInfo(info, 1);

                            filteredRowStyleIds[row] = id;
                            styleDict.Add(info, id);
                        }
                        else
                        {
                            filteredRowStyleIds[row] = styleDict[info];
                        }

                        info = filteredRowInfo.SeekNextValue(ref row) as StyleInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Replays each stored cell entry through AddStyle, so names, named styles, style infos and
        /// nulls are each stored the way AddStyle maps them.
        /// </summary>
        private void CopyCellStylesToWorksheet(SparseMatrix cellInfo)
        {
            object o = null;
            if (cellInfo != null && cellInfo.UsedRows > 0)
            {
                for (int i = cellInfo.FindNextRow(-1); i != -1; i = cellInfo.FindNextRow(i))
                {
                    for (int j = cellInfo.FindNextColumn(i, -1); j != -1; j = cellInfo.FindNextColumn(i, j))
                    {
                        o = cellInfo[i, j];
                        AddStyle(o, i, j);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each buffered parse format straight to the worksheet at its coordinates. There is
        /// no range check here, so the buffer must match the worksheet size.
        /// </summary>
        private void CopyParseFormatsToWorksheet(SparseMatrix parseFormats)
        {
            if (parseFormats != null && parseFormats.UsedRows > 0)
            {
                DefaultSheetStyleModel.ParseFormatEntry info;
                for (int i = parseFormats.FindNextRow(-1); i != -1; i = parseFormats.FindNextRow(i))
                {
                    for (int j = parseFormats.FindNextColumn(i, -1); j != -1; j = parseFormats.FindNextColumn(i, j))
                    {
                        info = (DefaultSheetStyleModel.ParseFormatEntry)parseFormats[i, j];
                        worksheet.SetParseFormat(i, j, info.formatString, info.formatProvider);
                    }
                }
            }
        }

        /// <summary>
        /// Replays row entries through AddStyle with column -1, which SetStyle stores as a row
        /// style.
        /// </summary>
        private void CopyRowStylesToWorksheet(SparseArray2 rowInfo)
        {
            object o = null;
            if (rowInfo != null && rowInfo.UsedLength > 0)
            {
                int row = -1;
                o = rowInfo.SeekNextValue(ref row);

                while (row != -1)
                {
                    AddStyle(o, row, -1);
                    o = rowInfo.SeekNextValue(ref row);
                }
            }
        }

        /// <summary>
        /// Replays column entries through AddStyle with row -1, which SetStyle stores as a column
        /// style.
        /// </summary>
        private void CopyColumnStylesToWorksheet(SparseArray2 columnInfo)
        {
            object o = null;
            if (columnInfo != null && columnInfo.UsedLength > 0)
            {
                int column = -1;

                o = columnInfo.SeekNextValue(ref column);
                while (column != -1)
                {
                    AddStyle(o, -1, column);
                    o = columnInfo.SeekNextValue(ref column);
                }
            }
        }

        /// <summary>
        /// Builds one entry per alternating slot: null for empty slots, otherwise the worksheet's
        /// style object for that id, which may be a name string or a StyleInfo.
        /// </summary>
        private ArrayList CopyAlterStylesFromWorksheet()
        {
            ArrayList alterList = new ArrayList();

            for (int i = 0, count = alternatingStyleIds.Length; i < count; i++)
            {
                int id = alternatingStyleIds[i];

                if (id == int.MinValue)
                    alterList.Add(null);
                else
                    alterList.Add(worksheet.GetStyleInfo(id, false));
            }
            return alterList;
        }

        /// <summary>
        /// Clears all slots, then replays each non-null entry through AddStyle at column -2, which
        /// stores it in alternating slot i. Entries at or past alternatingCount fall outside
        /// SetStyle's range and are dropped. An empty or null list leaves the slots untouched.
        /// </summary>
        private void CopyAlterStylesToWorksheet(ArrayList alterStyleList)
        {
            if (alterStyleList == null || alterStyleList.Count == 0)
                return;

            object o = null;
            FillArrayItems(alternatingStyleIds, int.MinValue);

            for (int i = 0; i < alterStyleList.Count; i++)
            {
                o = alterStyleList[i];
                if (o != null)
                {
                    AddStyle(o, i, -2);
                }
            }
        }

        /// <summary>
        /// Copies alternating styles from a legacy model. The slot count is set first, so the slots
        /// exist before they are filled. Each slot is then copied as its StyleInfo when it has one,
        /// or by name when only a non-empty name is set.
        /// </summary>
        private void CopyAlterStylesToWorksheet(DefaultSheetStyleModel styleModel)
        {
            this.AltRowCount = styleModel.AltRowCount;

            if (styleModel.AltRowCount > 0)
            {
                object info;
                for (int i = 0; i < styleModel.AltRowCount; i++)
                {
                    info = styleModel.GetDirectAltRowInfo(i, null);
                    if (info != null)
                    {
                        SetDirectAltRowInfo(i, (StyleInfo)info);
                    }
                    else
                    {
                        string name = styleModel.GetDirectAltRowName(i);
                        if (!string.IsNullOrEmpty(name))
                            SetDirectAltRowName(i, name);
                    }
                }
            }
        }


        /// <summary>
        /// Resizes the conditional format stores to the source model's dimensions. It then re-adds
        /// the source's row, column, cell and sheet-level conditional formats through
        /// SetConditionalFormat, one format at a time.
        /// </summary>
        private void CopyOldCFStylesToWorksheet(DefaultSheetStyleModel styleModel)
        {
            int row = -1,
                column = -1,
                rows = styleModel.RowCount,
                columns = styleModel.ColumnCount;

            conditionalFormatRowInfo.Length = rows;
            conditionalFormatColumnInfo.Length = columns;
            conditionalFormatCellInfo.Rows = rows;
            conditionalFormatCellInfo.Columns = columns;

            int usedCount;

            if ((usedCount = styleModel.conditionalFormatRowInfo.UsedLength) != 0)
            {
                ConditionalFormat[] cfColumn = null;
                // i is passed by reference, so the source model's lookup may move it forward, and
                // the loop continues from there.
                for (int i = 0; i < usedCount; i++)
                {
                    cfColumn = styleModel.GetRowConditionalFormats(ref i, false);
                    if (cfColumn != null && cfColumn.Length != 0)
                    {
                        for (int j = 0; j < cfColumn.Length; j++)
                        {
                            SetConditionalFormat(i, -1, cfColumn[j]);
                        }
                    }
                }
            }

            if ((usedCount = styleModel.conditionalFormatColumnInfo.UsedLength) != 0)
            {
                ConditionalFormat[] cfRow = null;
                // Column-level formats are copied the same way, with -1 as the row.
                for (int i = 0; i < usedCount; i++)
                {
                    cfRow = styleModel.GetColumnConditionalFormats(ref i, false);
                    if (cfRow != null && cfRow.Length != 0)
                    {
                        for (int j = 0; j < cfRow.Length; j++)
                        {
                            SetConditionalFormat(-1, i, cfRow[j]);
                        }
                    }

                }
            }

            // The cell walk uses the source matrix's bounds. A column past the last one moves the
            // walk to the next row, a row past the last one ends it, and it also stops when the
            // lookup returns null.
            if (styleModel.conditionalFormatCellInfo.ElementCount != 0)
            {
                rows = styleModel.conditionalFormatCellInfo.Rows;
                columns = styleModel.conditionalFormatCellInfo.Columns;
                ConditionalFormat[] qTmp = styleModel.GetConditionalFormats(ref row, ref column, true);
                while (qTmp != null)
                {
                    if (row >= rows)
                        break;

                    if (column >= columns)
                    {
                        column = -1;
                        row++;
                        qTmp = styleModel.GetConditionalFormats(ref row, ref column, true);
                        continue;
                    }

                    for (int i = 0; i < qTmp.Length; i++)
                    {
                        SetConditionalFormat(row, column, qTmp[i]);

                    }
                    qTmp = styleModel.GetConditionalFormats(ref row, ref column, true);
                }
            }

            // Sheet-level formats are copied last, at (-1,-1).
            var cfTmp = styleModel.GetConditionalFormats(-1, -1);
            if (cfTmp != null && cfTmp.Length != 0)
            {
                for (int i = 0; i < cfTmp.Length; i++)
                {
                    SetConditionalFormat(-1, -1, cfTmp[i]);
                }
            }

        }

        /// <summary>
        /// Adds each style of the given collection to this model's NamedStyles, in order.
        /// </summary>
        private void CopyNamedStyles(NamedStyleCollection collection)
        {
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                NamedStyle dictItem = collection[i];
                NamedStyles.Add(dictItem);
            }
        }

        /// <summary>
        /// Returns the generated named style for a StyleInfo in the optimized layout. styleList is
        /// ordered by a comparer, so a style equal to one already listed reuses its entry.
        /// Otherwise a new NamedStyle is created with the next name and the style's parent, and
        /// added. For example, with two entries already listed, the new name is built from index 2.
        /// </summary>
        private NamedStyle FindNamedStyle(Hashtable restrictedNamedStyle, SortedList<StyleInfo, NamedStyle> styleList, string key, StyleInfo style)
        {
            string name = String.Empty;

            NamedStyle result = styleList.ContainsKey(style) ? styleList[style] : null;

            if (result == null)
            {
                name = GetValidName(key, restrictedNamedStyle, styleList.Count);

                result = new NamedStyle(name, style.Parent, style);

                styleList.Add(style, result);
            }

            return result;
        }

        /// <summary>
        /// Appends "_" and the index to the key, and keeps appending while the result is in
        /// restrictedNames. For key K and index 2 the first try is K_2; if that is restricted, the
        /// next try is K_2_2.
        /// </summary>
        private string GetValidName(string key, Hashtable restrictedNames, int index)
        {
            do
            {
                key = key + "_" + index.ToString();
            }
            while (restrictedNames != null && restrictedNames.ContainsKey(key));  // valid name for named styles.

            return key;
        }

        /// <summary>
        /// The public XML save always uses the plain layout, with no restricted names and no caller
        /// style list.
        /// </summary>
        public override bool Serialize(XmlTextWriter w)
        {
            Object o = null;

            return SerializeInternal(w, null, o as SortedList<StyleInfo, NamedStyle>, false);
        }

        /// <summary>
        /// Returns the tag name unchanged. Every style element and attribute name passes through
        /// it, so renaming a tag here changes both writing and reading.
        /// </summary>
        private string GetTagName(string name)
        {
            return name;
        }

        /// <summary>
        /// Reads XML written by SerializeInternal, or an encoded binary copy. The reader runs as
        /// one flat loop, with in-flags tracking which wrapper element is open. Handlers that
        /// consume a whole subtree set updating to false, so the next pass examines the node they
        /// stopped on instead of skipping it with another Read. It returns false when a required
        /// attribute such as Rows, Columns or an entry index is missing.
        /// </summary>
        public override bool Deserialize(XmlNodeReader r)
        {
            Boolean updating = true;

            Boolean inAltRowCount = false;
            Boolean inAltRowStyles = false;
            Boolean inColumnStyles = false;
            Boolean inRowStyles = false;
            Boolean inCellStyles = false;
            Boolean inParseFormats = false;
            Boolean inFormatString = false;
            Boolean inFormatInfo = false;
            Boolean inConditionalFormatCollections = false;
            Boolean inStartStyleIndex = false;

            int startStyleIndex = -1;
            int rows = 0;
            int columns = 0;
            int row = -1;
            int column = -1;
            String formatString = String.Empty;

            // An encoded payload holds a whole binary-serialized model. Its styles are copied in
            // with CopyFrom, and the rest of the XML is not read.
            if (r.MoveToAttribute("encoded") && r.Value == "true")
            {
                r.Read();

                object obj = Serializer.DecodeObject(r.Value, null);
                r.Read();
                r.Read();

                if (obj is WorksheetStyleModel)
                {
                    WorksheetStyleModel modelObj = obj as WorksheetStyleModel;

                    this.CopyFrom(modelObj);
                    return true;
                }
                return false;
            }

            if (r.MoveToAttribute("Rows"))
                rows = XmlConvert.ToInt32(r.Value);
            else
                return false;

            if (r.MoveToAttribute("Columns"))
                columns = XmlConvert.ToInt32(r.Value);
            else
                return false;

            // A worksheet is created only when none is attached and the attribute is present and
            // false. Its size comes from the Rows and Columns attributes.
            if (worksheet == null && r.MoveToAttribute("ignoreCreateWorksheet") && XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture)) == false)
            {
                this.setWorkSheet(WorksheetFactory.CreateSizedWorksheet(rows, columns, null, LegacyBehaviors.All));
            }

            // The conditional format stores take the current sheet size before any entries are
            // read into them, and earlier sheet-level formats are cleared.
            conditionalFormatColumnInfo.Length = ColumnCount;
            conditionalFormatRowInfo.Length = RowCount;
            conditionalFormatCellInfo.Columns = ColumnCount;
            conditionalFormatCellInfo.Rows = RowCount;

            sheetConditionalFormats.Clear();
            if (r.IsEmptyElement)
            {
                //empty style XML
                return true;
            }
            // Maps each generated style name to the workbook style id registered for it while
            // NamedStyles is read. Name attributes later in the XML check this dictionary first.
            Dictionary<string, int> namedStylesDict = new Dictionary<string, int>();

            // Read subsequent nodes
            while (updating ? r.Read() : true)
            {
                // Reset before each node, so that only handlers which consumed a subtree suppress
                // the next Read.
                updating = true;

                switch (r.NodeType)
                {
                    // Look for and handle Element nodes
                    case XmlNodeType.Element:

                        if (r.Name.Equals("AltRowCount"))
                        {
                            inAltRowCount = true;
                        }
                        else if (r.Name.Equals("Parent"))
                        {
                            object parent = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(ISheetStyleModel));
                            if (parent != null)
                            {
                                this.Parent = (ISheetStyleModel)parent;
                            }
                            updating = false;
                        }
                        else if (r.Name.Equals("StartStyleIndex"))
                        {
                            inStartStyleIndex = true;
                        }
                        else if (r.Name.Equals("NamedStyles"))
                        {
                            // A name that parses as an integer greater than startStyleIndex is
                            // treated as generated: its name is cleared and it is registered in
                            // the workbook keyed by the old name. For example, with
                            // startStyleIndex 7, a style named "9" becomes a nameless style id,
                            // while "5" or "Header" stay named styles.
                            object namedStyles = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(NamedStyleCollection));
                            if (namedStyles != null)
                            {
                                NamedStyleCollection inputNamedStyleCollection = (NamedStyleCollection)namedStyles;
                                NamedStyleCollection outputNamedStyleCollection = new NamedStyleCollection();
                                for (int i = 0, numCount = inputNamedStyleCollection.Count; i < numCount; i++)
                                {
                                    BaseStyleInfo namedItem = inputNamedStyleCollection[i];
                                    String name = namedItem.GetName();
                                    int intValue = -1;
                                    if (int.TryParse(name, out intValue) && intValue > startStyleIndex)
                                    {
                                        namedItem.SetName("");
                                        namedStylesDict.Add(name, worksheet.SpreadBook.SetStyleInfo(namedItem, 0));//suppress ref count
                                    }
                                    else
                                        outputNamedStyleCollection.Add(namedItem as NamedStyle);
                                }

                                // The sheet's named styles are replaced only when at least one
                                // real named style was read.
                                if (outputNamedStyleCollection.Count > 0)
                                    this.NamedStyles = outputNamedStyleCollection;
                            }
                            updating = false;
                        }
                        else if (r.Name.Equals("DefaultStyle"))
                        {
                            // A name reference resolves through namedStylesDict first. Any other
                            // name is stored as a plain style name.
                            if (r.MoveToAttribute("Name"))
                            {
                                if (namedStylesDict.ContainsKey(r.Value))
                                {
                                    worksheet.SetStyleInfo(-1, -1, namedStylesDict[r.Value]);
                                }
                                else
                                {
                                    SetDirectName(-1, -1, r.Value);
                                }
                            }
                            else
                            {
                                object info = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));

                                //Note: don't return null so that if fails, it tries again
                                if (info != null)
                                {
                                    SetDirectInfo(-1, -1, (StyleInfo)info);
                                }
                                updating = false;
                            }
                        }
                        else if (r.Name.Equals("AltRowStyles"))
                        {
                            inAltRowStyles = true;
                        }
                        else if (inAltRowStyles && r.Name.Equals("AltRowStyle"))
                        {

                            if (r.MoveToAttribute("Index"))
                                row = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            // Out-of-range indexes are still read past, so the reader stays in
                            // step, but nothing is stored for them.
                            bool valid = 0 <= row && row < this.alternatingCount;

                            if (valid && r.MoveToAttribute("Name"))
                            {
                                if (namedStylesDict.ContainsKey(r.Value))
                                {
                                    int styleId = namedStylesDict[r.Value];


                                    // continue goes back to the loop with updating still true, so
                                    // the next node is read and the empty id is not stored.
                                    if (styleId == int.MinValue)
                                        continue;
                                    alternatingStyleIds[row] = styleId;
                                    // Dictionary ids were registered with a reference count of 0,
                                    // so each alternating slot that uses one adds its own
                                    // reference here.
                                    this.worksheet.SpreadBook.IncreaseRefCount(styleId);
                                }
                                else
                                {
                                    SetDirectAltRowName(row, r.Value);
                                }
                            }
                            else
                            {

                                object info = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                //Note: don't return null so that if fails, it tries again
                                if (valid && info != null)
                                    SetDirectAltRowInfo(row, (StyleInfo)info);
                                updating = false;
                            }
                        }
                        else if (r.Name.Equals("ColumnStyles"))
                        {
                            inColumnStyles = true;
                        }
                        else if (inColumnStyles && r.Name.Equals(GetTagName("ColumnStyle")))
                        {
                            if (r.MoveToAttribute(GetTagName("Index")))
                                column = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            // Column entries outside 0..ColumnCount-1 are read but not stored.
                            bool valid = 0 <= column && column < ColumnCount;

                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (namedStylesDict.ContainsKey(r.Value))
                                {
                                    worksheet.SetStyleInfo(-1, column, namedStylesDict[r.Value]);
                                }
                                else
                                {
                                    SetDirectName(-1, column, r.Value);
                                }
                            }
                            else
                            {
                                object info = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && info != null)
                                    SetDirectInfo(-1, column, (StyleInfo)info);
                                updating = false;
                            }
                        }
                        else if (r.Name.Equals("RowStyles"))
                        {
                            inRowStyles = true;
                        }
                        else if (inRowStyles && r.Name.Equals(GetTagName("RowStyle")))
                        {
                            if (r.MoveToAttribute(GetTagName("Index")))
                                row = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            // Row entries outside 0..RowCount-1 are read but not stored.
                            bool valid = 0 <= row && row < this.RowCount;

                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (namedStylesDict.ContainsKey(r.Value))
                                {
                                    worksheet.SetStyleInfo(row, -1, namedStylesDict[r.Value]);
                                }
                                else
                                {
                                    SetDirectName(row, -1, r.Value);
                                }
                            }
                            else
                            {
                                object info = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && info != null)
                                    SetDirectInfo(row, -1, (StyleInfo)info);
                                updating = false;
                            }
                        }
                        else if (r.Name.Equals("CellStyles"))
                        {
                            inCellStyles = true;
                        }
                        else if (inCellStyles && r.Name.Equals(GetTagName("CellStyle")))
                        {

                            if (r.MoveToAttribute(GetTagName("Row")))
                                row = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            if (r.MoveToAttribute(GetTagName("Column")))
                                column = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            // A cell entry is stored only when both its row and its column fall
                            // inside the sheet.
                            bool valid = 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount;

                            if (valid && r.MoveToAttribute(GetTagName("Name")))
                            {
                                if (namedStylesDict.ContainsKey(r.Value))
                                {
                                    worksheet.SetStyleInfo(row, column, namedStylesDict[r.Value]);

                                }
                                else
                                {
                                    SetDirectName(row, column, r.Value);
                                }
                            }
                            else
                            {
                                object info = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                                if (valid && info != null)
                                    SetDirectInfo(row, column, (StyleInfo)info);
                                updating = false;
                            }
                        }
                        else if (r.Name.Equals("ParseFormats"))
                        {
                            inParseFormats = true;
                        }
                        else if (inParseFormats && r.Name.Equals("ParseFormat"))
                        {
                            // Row and Column here set the target for the FormatString and format
                            // info children that follow.
                            if (r.MoveToAttribute("Row"))
                                row = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            if (r.MoveToAttribute("Column"))
                                column = XmlConvert.ToInt32(r.Value);
                            else
                                return false;

                            inFormatString = true;
                        }
                        else if (inFormatString && r.Name.Equals("FormatString"))
                        {
                            // The format string is read before the provider element, which passes
                            // it to SetParseFormat.
                            formatString = Serializer.DeserializeString(r);
                        }
                        else if (inFormatString && r.Name.Equals("FormatInfo"))
                        {
                            // FormatInfo wraps an encoded provider in a text node, which the Text
                            // case below handles.
                            inFormatInfo = true;
                        }
                        else if (inFormatString && r.Name.Equals("DateTimeFormatInfo"))
                        {
                            object info = Serializer.DeserializeDateTimeFormatInfo(Serializer.ExtractNode(r));
                            if (info is DateTimeFormatInfo && 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
                                SetParseFormat(row, column, formatString, (DateTimeFormatInfo)info);
                            updating = false;
                        }
                        else if (inFormatString && r.Name.Equals("NumberFormatInfo"))
                        {
                            object info = Serializer.DeserializeNumberFormatInfo(Serializer.ExtractNode(r));
                            if (info is NumberFormatInfo && 0 <= row && row < this.RowCount && 0 <= column && column < this.ColumnCount)
                                SetParseFormat(row, column, formatString, (NumberFormatInfo)info);
                            updating = false;
                        }
                        else if (r.Name.Equals("ConditionalFormatCollections"))
                        {
                            inConditionalFormatCollections = true;
                        }
                        else if (inConditionalFormatCollections)
                        {
                            if (r.Name.Equals("ConditionalFormats"))
                            {
                                // Row and Column attributes are optional. Which ones appear
                                // decides whether the collection goes to the sheet, a row, a
                                // column or a cell store, matching SerializeInternal's output.
                                ConditionalFormatCollection tmpCol = new ConditionalFormatCollection();
                                row = -1;
                                column = -1;
                                if (r.MoveToAttribute("Row"))
                                {
                                    row = XmlConvert.ToInt32(r.Value);
                                }
                                if (r.MoveToAttribute("Column"))
                                {
                                    column = XmlConvert.ToInt32(r.Value);
                                }
                                r.MoveToElement();
                                tmpCol.Deserialize(r, row, column);
                                if (column == -1 && row == -1)
                                {
                                    sheetConditionalFormats.Add(tmpCol);
                                }
                                else if (column == -1)
                                {
                                    conditionalFormatRowInfo[row] = tmpCol;
                                }
                                else if (row == -1)
                                {
                                    conditionalFormatColumnInfo[column] = tmpCol;
                                }
                                else
                                {
                                    conditionalFormatCellInfo[row, column] = tmpCol;
                                }
                                updating = false;
                            }
                        }




                        break;


                    // Look for and handle Text nodes
                    case XmlNodeType.Text:
                        // AltRowCount goes through the property, which ignores values below 2.
                        // StartStyleIndex must be read before NamedStyles for the generated-name
                        // test there to use it, and SerializeInternal writes it first.
                        if (inAltRowCount)
                            AltRowCount = XmlConvert.ToInt32(r.Value);
                        if (inStartStyleIndex)
                        {
                            startStyleIndex = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        if (!inFormatInfo)
                            break;

                        // An encoded provider is applied only inside FormatInfo and only for
                        // in-range coordinates; text outside those cases is ignored.
                        object o = Serializer.DecodeObject(r.Value, null);
                        if (o is IFormatProvider)
                        {
                            if (0 > row) break;
                            if (row >= RowCount) break;
                            if (0 > column) break;
                            if (column >= ColumnCount) break;

                            SetParseFormat(row, column, formatString, (IFormatProvider)o);
                        }

                        break;
                    // Handle the end of an element
                    case XmlNodeType.EndElement:

                        // Each end tag clears the flag of the wrapper it closes. Nested element
                        // names are matched only while their wrapper flag is set.
                        if (inAltRowCount && r.Name.Equals("AltRowCount"))
                        {
                            inAltRowCount = false;
                        }
                        else if (inStartStyleIndex && r.Name.Equals("StartStyleIndex"))
                        {
                            inStartStyleIndex = false;
                        }
                        else if (inAltRowStyles && r.Name.Equals("AltRowStyles"))
                        {
                            inAltRowStyles = false;
                        }
                        else if (inColumnStyles && r.Name.Equals("ColumnStyles"))
                        {
                            inColumnStyles = false;
                        }
                        else if (inRowStyles && r.Name.Equals("RowStyles"))
                        {
                            inRowStyles = false;
                        }
                        else if (inCellStyles && r.Name.Equals("CellStyles"))
                        {
                            inCellStyles = false;
                        }
                        else if (inFormatString && r.Name.Equals("ParseFormat"))
                        {
                            inFormatString = false;
                        }
                        else if (inFormatInfo && r.Name.Equals("FormatInfo"))
                        {
                            inFormatInfo = false;
                        }
                        else if (inParseFormats && r.Name.Equals("ParseFormats"))
                        {
                            inParseFormats = false;
                        }
                        else if (inConditionalFormatCollections)
                        {
                            if (r.Name.Equals("ConditionalFormatCollections"))
                            {
                                inConditionalFormatCollections = false;
                            }
                        }
                        break;
                }
            }
            return true;
        }

        #region ICanSerializeXml Members

        /// <summary>
        /// Caches CanSerializeXml for the length of a serialization pass, so repeated queries do
        /// not rescan every style.
        /// </summary>
        void ISerializationScope.BeginSerialization()
        {
            this.cacheCanSerializeXml = this.CanSerializeXml;
            this.useCacheCanSerialize = true;
        }

        /// <summary>
        /// Ends the pass. Later reads of CanSerializeXml scan again.
        /// </summary>
        void ISerializationScope.EndSerialization()
        {
            this.useCacheCanSerialize = false;
        }

        /// <summary>
        /// Returns false as soon as the sheet default, any column, row or alternating style, or any
        /// cell style reports that it cannot be written as XML. Reading it may attach a new
        /// worksheet when none exists, sized from the live or deserialized counts.
        /// </summary>
        public override bool CanSerializeXml
        {
            get
            {
                if (this.useCacheCanSerialize)
                    return this.cacheCanSerializeXml;

                if ((worksheet == null))
                {
                    AttachWorkSheet(WorksheetFactory.CreateSizedWorksheet(rowCount != 0 ? rowCount : derializedRowCount, columnCount != 0 ? columnCount : derializedColumnCount, null, LegacyBehaviors.All));
                }

                object v = null;

                StyleInfo sinfo = GetStyle(-1, -1) as StyleInfo;
                if (sheetInfo is ICanSerializeXml && !((ICanSerializeXml)sinfo).CanSerializeXml)
                    return false;

                var styleEnumerator = ((Worksheet)worksheet)
                    .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.Inactive_Column_Style_AutoFilter_Style);

                while (styleEnumerator.MoveNext())
                {
                    v = styleEnumerator.CurrentStyleInfo;

                    if (v is ICanSerializeXml && !((ICanSerializeXml)v).CanSerializeXml)
                        return false;
                }

                styleEnumerator = ((Worksheet)worksheet)
                    .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Row_Styles);

                while (styleEnumerator.MoveNext())
                {
                    v = styleEnumerator.CurrentStyleInfo;

                    if (v is ICanSerializeXml && !((ICanSerializeXml)v).CanSerializeXml)
                        return false;
                }

                for (int i = 0; i < alternatingStyleIds.Length; i++)
                {
                    if (alternatingStyleIds[i] != -1)
                    {
                        v = worksheet.GetStyleInfo(alternatingStyleIds[i], false);
                        if (v is ICanSerializeXml && !((ICanSerializeXml)v).CanSerializeXml)
                            return false;
                    }
                }

                styleEnumerator = ((Worksheet)worksheet)
                    .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);

                while (styleEnumerator.MoveNext())
                {
                    v = styleEnumerator.CurrentStyleInfo;

                    ICanSerializeXml item = v as ICanSerializeXml;
                    if (item != null && !item.CanSerializeXml)
                        return false;
                }


                return true;
            }
        }


        #endregion

        #region IModel Members


        /// <summary>
        /// A new count is taken only if it differs from the current one and is at least 2; smaller
        /// values are ignored without error. The slot array is rebuilt and keeps existing ids up to
        /// the smaller size. Going from 3 slots to 2 keeps slots 0 and 1; going from 2 to 4 keeps
        /// both and adds two empty slots.
        /// </summary>
        public override int AltRowCount
        {
            get
            {
                return this.alternatingCount;
            }

            set
            {
                if (this.alternatingCount != value && 2 <= value)
                {
                    int count = Math.Min(this.alternatingCount, value);

                    this.alternatingCount = value;

                    int[] alternatingStylesTmp = this.alternatingStyleIds;
                    this.alternatingStyleIds = new int[value];

                    FillArrayItems(this.alternatingStyleIds, int.MinValue);

                    Array.Copy(alternatingStylesTmp, this.alternatingStyleIds, count);


                    this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
                }
            }
        }

        /// <summary>
        /// Unlike rowCount and columnCount, the public counts read the worksheet directly, so they
        /// need an attached worksheet.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                return this.worksheet.ColumnCount;
            }
        }

        public override int RowCount
        {
            get
            {
                return this.worksheet.RowCount;
            }
        }
        /// <summary>
        /// On a change, the old parent's event is unhooked and the worksheet's parent style is
        /// cleared before the new parent is stored. The new parent's style id is then refreshed,
        /// and its Changed event is hooked so that its changes are re-raised from this model.
        /// </summary>
        public override ISheetStyleModel Parent
        {
            get
            {
                return this.parent;
            }

            set
            {
                if (!(parent == value))
                {
                    if (parent != null)
                    {
                        this.parent.Changed -= new SheetStyleModelEventHandler(parent_Changed);
                        this.worksheet.ClearParentStyle();
                    }
                    this.parent = value;

                    this.UpdateStyleForParentModel();

                    if (parent != null)
                    {
                        this.parent.Changed += new SheetStyleModelEventHandler(parent_Changed);
                    }
                }
            }
        }
        /// <summary>
        /// Asks a parent that holds a style id to look it up in this worksheet. It does nothing
        /// unless both exist.
        /// </summary>
        private void UpdateStyleForParentModel()
        {
            if (parent != null && parent is IStyleIdHolder && this.worksheet != null)
            {
                ((IStyleIdHolder)parent).UpdateStyleId(this.worksheet);
            }
        }
        /// <summary>
        /// A current collection shared with the view's workbook or its RalraNo stays attached; any
        /// other current collection is detached from its workbook. A new collection with no
        /// workbook, or with this workbook, is adopted and bound to this workbook. One bound to
        /// another workbook is cloned into a new collection for this workbook. Null is replaced by
        /// an empty collection. Cached sheet styles are cleared afterwards.
        /// </summary>
        public override NamedStyleCollection NamedStyles
        {
            get
            {
                return namedStyles;
            }

            set
            {
                if (namedStyles != null)
                {
                    if (this.worksheet.ActiveView != null)
                    {
                        if (namedStyles == this.worksheet.ActiveView.WorkbookNamedStyles || (this.worksheet.ActiveView.RalraNo != null && namedStyles == this.worksheet.ActiveView.RalraNo.NamedStyles))
                            namedStyles = null;
                    }

                    if (namedStyles != null)
                        namedStyles.DetachWorkbook();
                }

                if (value != null)
                {
                    if (value.workbook == null || value.workbook == this.worksheet.SpreadBook)
                    {
                        this.namedStyles = value;
                        namedStyles.SwapWorkbook(worksheet.SpreadBook);
                    }
                    else
                    {
                        this.namedStyles = new NamedStyleCollection((SpreadWorkbook)worksheet.SpreadBook);
                        namedStyles.AddRange(value.CloneStyles());
                    }
                }
                else
                {
                    namedStyles = new NamedStyleCollection((SpreadWorkbook)worksheet.SpreadBook);
                }
                worksheet.ClearCachedSheetStyle(false);
            }
        }



        /// <summary>
        /// Valid coordinates run from -1, meaning whole row, column or sheet, to count - 1. Returns
        /// the name of a named style or a stored name string, and an empty string for anything
        /// else.
        /// </summary>
        public override string GetDirectName(int row, int column)
        {
            if (row < -1 || row >= this.RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }

            object obj = this.GetStyle(row, column);

            if (obj is NamedStyle)
                return ((NamedStyle)obj).Name;
            else if (obj is string)
                return ((string)obj);
            else
                return String.Empty;
        }

        /// <summary>
        /// A name that matches one of this sheet's named styles is stored as that style through
        /// SetDirectInfo, which raises its own events. Otherwise the bare name is stored, and the
        /// change event fires only when the old value differs from it.
        /// </summary>
        public override void SetDirectName(int row, int column, String styleName)
        {
            if (row < -1 || row >= this.RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }


            NamedStyle namedStyle = namedStyles.Find(styleName);

            if (namedStyle != null)
            {
                SetDirectInfo(row, column, namedStyle);
            }
            else
            {
                object oldStyle = GetStyle(row, column);
                AddStyle(styleName, row, column);

                if (!object.Equals(oldStyle, styleName))
                    this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
        }


        /// <summary>
        /// Slot indexes run from 0 to alternatingCount - 1. The result comes from the slot's name
        /// or named style, and is an empty string otherwise.
        /// </summary>
        public override string GetDirectAltRowName(int index)
        {
            if (index < 0 || index >= this.alternatingCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), index.ToString(), this.AltRowCount.ToString()));
            }

            object obj = this.GetStyle(index, -2);

            if (obj is NamedStyle)
                return ((NamedStyle)obj).Name;
            else if (obj is string)
                return ((string)obj);
            else
                return String.Empty;
        }

        /// <summary>
        /// Works like SetDirectName for an alternating slot, but any change is reported for the
        /// whole sheet (-1 coordinates), since a slot affects every row that maps to it.
        /// </summary>
        public override void SetDirectAltRowName(int index, String styleName)
        {
            if (index < 0 || index >= this.alternatingCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), index.ToString(), this.AltRowCount.ToString()));
            }


            NamedStyle namedStyle = namedStyles.Find(styleName);

            if (namedStyle != null)
            {
                SetDirectAltRowInfo(index, namedStyle);
            }
            else
            {
                object oldStyle = GetStyle(index, -2);

                AddStyle(styleName, index, -2);

                if (!object.Equals(oldStyle, styleName))
                    this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
            }
        }


        /// <summary>
        /// Checks the coordinates, then reads the parse format straight from the worksheet.
        /// </summary>
        [CLSCompliant(false)]
        public override void GetParseFormat(int row, int column, ref string formatString, ref IFormatProvider info)
        {
            if (row < -1 || row >= this.RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }
            worksheet.GetParseFormat(row, column, out formatString, out info);
        }

        /// <summary>
        /// Checks the coordinates, then writes the parse format straight to the worksheet.
        /// </summary>
        public override void SetParseFormat(int row, int column, string formatString, IFormatProvider info)
        {
            if (row < -1 || row >= this.RowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.RowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.ColumnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.ColumnCount - 1).ToString()));
            }

            worksheet.SetParseFormat(row, column, formatString, info);
        }

        /// <summary>
        /// Returns false when any alternating slot is set, the worksheet holds any style, a filter
        /// style is applied, any cell-level conditional format exists, or the parent model is not
        /// empty. Row, column and sheet-level conditional formats are not checked here.
        /// </summary>
        public override bool IsEmpty()
        {
            if (
                this.IsSettingAlternatingStyle()
                || !worksheet.IsStyleStorageEmpty()
                || !this.IsFilterStyleEmptyInternal()
                || conditionalFormatCellInfo.UsedRows != 0
                || ((parent != null && !(parent.IsEmpty())))
                )
                return false;

            return true;
        }

        /// <summary>
        /// Reports empty unless the active view's filter is a StyleRowFilter whose autofilter has a
        /// filter applied. No view, another filter type, or no autofilter all count as empty.
        /// </summary>
        private bool IsFilterStyleEmptyInternal()
        {
            if (worksheet.ActiveView != null)
            {
                IRowFilter filter = worksheet.ActiveView.RowFilter;
                if (filter != null && filter is StyleRowFilter)
                {
                    var af = ((StyleRowFilter)filter).SpreadCommonAutoFilter;

                    if (af != null)
                        return af.IsAnyFilterApplied(-1) == false;
                    else
                        return true;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool IsRowUsed(int row)
        {
            // A row counts as used when it is in range and has a cell style, a row style, a cell
            // conditional format, or a row-level conditional format.
            if (0 <= row && row < RowCount
                && (
                        (worksheet.HasAnyCellInRowGotStyle(row)) 
                        || (worksheet.HasRowGotStyle(row)) 
                        || (ConditionalFormatIsRowUsed(row)) 
                        || (conditionalFormatRowInfo[row] != null)
                    )
                    )
                return true;

            return false;
        }


        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyColumnInRow(int row, int column)
        {
            // Row -1 searches column styles. Otherwise the nearer of the next cell conditional
            // format and the next cell style after column wins: if the next format is at column 5
            // and the next style at column 3, the result is 3. -1 means neither exists.
            if (row == -1)
                return worksheet.NextNonEmptyInColumnStyles(column);
            else if (0 <= row && row < this.RowCount && -1 <= column && column < this.ColumnCount)
            {
                int testCfCol = conditionalFormatCellInfo.FindNextColumn(row, column);
                int testCellCol = worksheet.NextNonEmptyColumnInRowInCellStyles(row, column);
                if (testCfCol == -1)
                    return testCellCol;
                else if (testCellCol == -1)
                    return testCfCol;
                else
                    return Math.Min(testCfCol, testCellCol);
            }

            return -1;
        }

        internal override int GetNonEmptyCellStyleRowCount()
        {
            return worksheet.GetCellStylesRowCount();
        }

        internal override int GetNonEmptyCellStyleColumnCount()
        {
            return worksheet.GetCellStylesColumnCount();
        }

        [Obsolete("This API is obsoleted because of its performance.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int NextNonEmptyRow(int row)
        {
            // Returns the nearer of the next row with a cell conditional format and the next row
            // with a cell style, or -1 when both searches find nothing.
            int testCf = conditionalFormatCellInfo.FindNextRow(row);
            int testCell = worksheet.NextNonEmptyRowInCellStyles(row);
            if (testCf == -1)
                return testCell;
            else if (testCell == -1)
                return testCf;
            else
                return Math.Min(testCf, testCell);
        }

        /// <summary>
        /// The conditional format candidate is the next row with any cell format. If that row has
        /// none in this column, the candidate is dropped rather than searched further.
        /// </summary>
        internal int NextNonEmptyRowInColumn(int column, int row)
        {
            int testCfRow = conditionalFormatCellInfo.FindNextRow(row);
            if (testCfRow != -1 && conditionalFormatCellInfo[testCfRow, column] == null)
                testCfRow = -1;

            int testCellRow = -1;
            var enumerator = new WorksheetStyleEnumerator(this.worksheet, WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);
            testCellRow = enumerator.NextNonEmptyRowInColumn(column, row);
            if (testCfRow == -1)
                return testCellRow;
            else if (testCellRow == -1)
                return testCfRow;
            else
                return Math.Min(testCfRow, testCellRow);
        }

        bool IOptimizedFilterStyleModel.IncludeCellLocked
        {
            get
            {
                return this.includeCellLocked;
            }

            set
            {
                this.includeCellLocked = value;
            }
        }

        /// <summary>
        /// Walks the non-empty row styles from the start. It stops at the first row whose resolved
        /// fore or back colour is set, or, with includeCellLocked, whose Locked is set or whose
        /// lock colour resolves. If none qualifies, the result is the last row visited, or the
        /// argument when there are no row styles.
        /// </summary>
        int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, bool foreColor)
        {
            var enumerator = ((Worksheet)this.worksheet)
                .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Row_Styles);

            while (enumerator.MoveNext())
            {
                row = enumerator.RowIndex;

                var sinfo = GetStyleInfoFromObject(enumerator.CurrentStyleInfo);

                if (foreColor)
                {
                    if (!GetAffectedForeColor(sinfo).IsEmpty)
                        break;
                    if (this.includeCellLocked)
                    {
                        bool isLockedSet = sinfo.IsPropertySet(SheetStyleProperty.Locked);
                        if (isLockedSet)
                        {
                            break;
                        }
                        if (!GetAffectedLockForeColor(sinfo).IsEmpty)
                        {
                            break;
                        }
                    }
                }
                if (!foreColor)
                {
                    if (!GetAffectedBackColor(sinfo).IsEmpty)
                        break;
                    if (this.includeCellLocked)
                    {
                        bool isLockedSet = sinfo.IsPropertySet(SheetStyleProperty.Locked);
                        if (isLockedSet)
                        {
                            break;
                        }
                        if (!GetAffectedLockBackColor(sinfo).IsEmpty)
                        {
                            break;
                        }
                    }
                }
            }

            return row;
        }

        /// <summary>
        /// Walks the non-empty cell styles in one column from row, using the same stop rules as the
        /// row overload. The loop ends with -1 when the column has no more styled cells.
        /// </summary>
        int IOptimizedFilterStyleModel.NextNonEmptyRow(int row, int column, bool foreColor)
        {
            var enumerator = ((Worksheet)this.worksheet)
                .CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.NonEmpty_Cell_Styles);

            row = enumerator.NextNonEmptyRowInColumn(column, row);

            while (row >= 0)
            {
                StyleInfo sinfo = GetStyleInfoFromObject(enumerator.CurrentStyleInfo);
                if (sinfo != null)
                {
                    if (foreColor)
                    {
                        if (!GetAffectedForeColor(sinfo).IsEmpty)
                            break;

                        if (this.includeCellLocked)
                        {
                            bool isLockedSet = sinfo.IsPropertySet(SheetStyleProperty.Locked);
                            if (isLockedSet)
                            {
                                break;
                            }
                            if (!GetAffectedLockForeColor(sinfo).IsEmpty)
                            {
                                break;
                            }
                        }
                    }
                    if (!foreColor)
                    {
                        if (!GetAffectedBackColor(sinfo).IsEmpty)
                            break;

                        if (this.includeCellLocked)
                        {
                            bool isLockedSet = sinfo.IsPropertySet(SheetStyleProperty.Locked);
                            if (isLockedSet)
                            {
                                break;
                            }
                            if (!GetAffectedLockBackColor(sinfo).IsEmpty)
                            {
                                break;
                            }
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
        /// Resolves the lock back colour by walking the Parent chain through this sheet's named
        /// styles. It stops at the first non-empty colour, a missing parent name, or a style with
        /// no parent. For example, a style without a colour whose parent "A" sets red resolves to
        /// red.
        /// </summary>
        private System.Drawing.Color GetAffectedLockBackColor(StyleInfo style)
        {
            Color info = style.LockBackColor;

            while (info.IsEmpty && !String.IsNullOrEmpty(style.Parent))
            {
                style = this.namedStyles.Find(style.Parent);
                if (style == null)
                    break;
                info = style.LockBackColor;
            }
            return info;
        }

        /// <summary>
        /// Follows parents only while Locked is false and not explicitly set, so an explicit false
        /// on a style stops the walk.
        /// </summary>
        private bool GetAffectedLocked(StyleInfo style)
        {
            bool info = style.Locked;

            while (!info && !String.IsNullOrEmpty(style.Parent) && !style.IsLockedSet())
            {
                style = namedStyles.Find(style.Parent);
                if (style == null)
                    break;
                info = style.Locked;
            }
            return info;
        }

        /// <summary>
        /// Same parent walk as GetAffectedLockBackColor, for the back colour.
        /// </summary>
        private Color GetAffectedBackColor(StyleInfo style)
        {
            Color info = style.BackColor;

            while (info.IsEmpty && !String.IsNullOrEmpty(style.Parent))
            {
                style = namedStyles.Find(style.Parent);
                if (style == null)
                    break;
                info = style.BackColor;
            }
            return info;
        }

        /// <summary>
        /// Same parent walk, for the lock fore colour.
        /// </summary>
        private Color GetAffectedLockForeColor(StyleInfo style)
        {
            Color info = style.LockForeColor;

            while (info.IsEmpty && !String.IsNullOrEmpty(style.Parent))
            {
                style = this.namedStyles.Find(style.Parent);
                if (style == null)
                    break;
                info = style.LockForeColor;
            }
            return info;
        }

        Color IOptimizedFilterStyleModel.GetCompositeForeColor(StyleInfo style)
        {
            return GetAffectedForeColor(style);
        }

        /// <summary>
        /// Same parent walk, for the fore colour.
        /// </summary>
        private Color GetAffectedForeColor(StyleInfo style)
        {
            Color info = style.ForeColor;

            while (info.IsEmpty && !String.IsNullOrEmpty(style.Parent))
            {
                style = this.namedStyles.Find(style.Parent);
                if (style == null)
                    break;
                info = style.ForeColor;
            }
            return info;
        }

        bool IOptimizedFilterStyleModel.IsConditionalFormatEmpty
        {
            get
            {
                // Empty only when there are no cell, column, row or sheet-level legacy conditional
                // formats.
                return conditionalFormatCellInfo.ElementCount == 0 && conditionalFormatColumnInfo.TotalNonNullCount == 0 && conditionalFormatRowInfo.TotalNonNullCount == 0 && this.sheetConditionalFormats.Count == 0;
            }
        }

        bool IOptimizedFilterStyleModel.IsFilteredStyleEmpty
        {
            get
            {
                return IsFilterStyleEmptyInternal();
            }
        }

        /// <summary>
        /// Composes the style for the given coordinates and alternating index from the worksheet
        /// model into destInfo, which is reset first or created when null. For an in-range cell,
        /// the parse format is pushed into the parts that accept one: the cell type alone when it
        /// supports parse formats, otherwise each of the renderer, editor and formatter that does.
        /// </summary>
        public override StyleInfo GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            ValidateIndexes(row, column, altIndex);

            if (destInfo == null)
                destInfo = new StyleInfo();
            else if (!destInfo.IsEmpty)
                destInfo.Reset();


            StyleInfo sinfo;
            bool isEmpty;
            sinfo = worksheet.GetCompositeStyleInfoFromModelOnly(
                row, column, altIndex, out isEmpty) as StyleInfo;

            destInfo.CopyFrom(sinfo);

            
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                
                if (destInfo.CellType is IParseFormatSupport || destInfo.Renderer is IParseFormatSupport ||
                    destInfo.Formatter is IParseFormatSupport || destInfo.Editor is IParseFormatSupport)
                {
                    String formatString = String.Empty;
                    IFormatProvider fInfo = null;
                    GetParseFormat(row, column, ref formatString, ref fInfo);


                    if (destInfo.CellType is IParseFormatSupport)
                    {
                        ((IParseFormatSupport)destInfo.CellType).SetParseFormat(row, column, formatString, fInfo);
                    }
                    else
                    {
                        if (destInfo.Renderer is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)destInfo.Renderer).SetParseFormat(row, column, formatString, fInfo);
                        }

                        if (destInfo.Editor is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)destInfo.Editor).SetParseFormat(row, column, formatString, fInfo);
                        }

                        if (destInfo.Formatter is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)destInfo.Formatter).SetParseFormat(row, column, formatString, fInfo);
                        }
                    }
                }
            }
            return destInfo;
        }

        /// <summary>
        /// Rows and columns may run from -1 to count - 1. altIndex is checked from -1 to
        /// alternatingCount - 1 only when it is passed, since its default int.MaxValue means no
        /// alternating index.
        /// </summary>
        private void ValidateIndexes(int row, int column, int altIndex = int.MaxValue)
        {
            if (row < -1 || row >= this.rowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.rowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.columnCount - 1).ToString()));
            }
            if (altIndex != int.MaxValue)
            {
                if (altIndex < -1 || altIndex >= this.alternatingCount)
                {
                    throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidAltIndex"), altIndex.ToString(), (alternatingCount - 1).ToString()));
                }
            }
        }

        /// <summary>
        /// Builds the composite cell type and formatter from the worksheet's extend data. For an
        /// in-range cell with number format data, that data's format code and provider are passed
        /// to the cell type, or to the formatter when the cell type does not accept them.
        /// </summary>
        internal void GetCompositeCellType(int modelRow, int modelColumn, int altIndex, out ICellType cellType, out IFormatter formatter)
        {
            ValidateIndexes(modelRow, modelColumn, altIndex);

            SpreadWinExtendData cellTypeWrapper;
            ISpreadWinNumberFormatExtendData formatWrapper;
            worksheet.GetCompositeCellTypeFromModelOnly(modelRow, modelColumn, altIndex, out cellTypeWrapper, out formatWrapper);

            cellType = StyleBridge.ExtractCellType(cellTypeWrapper, formatWrapper, out formatter);

            WinNumberFormatExtendData _formatWrapper = formatWrapper as WinNumberFormatExtendData;

            if (_formatWrapper != null && 0 <= modelRow && modelRow < this.rowCount && 0 <= modelColumn && modelColumn < this.columnCount)
            {
                if (cellType is IParseFormatSupport)
                {
                    ((IParseFormatSupport)cellType).SetParseFormat(-1, -1, _formatWrapper.formatCode, _formatWrapper.formatProvider);
                }
                else if (formatter is IParseFormatSupport)
                {
                    ((IParseFormatSupport)formatter).SetParseFormat(-1, -1, _formatWrapper.formatCode, _formatWrapper.formatProvider);
                }
            }
        }

        /// <summary>
        /// Fills the cell type and formatter from direct styles in the order cell, row, column, and
        /// returns as soon as both are found. Missing parts come from the sheet default composed
        /// with the row's alternating slot; for row 5 with 2 slots the slot is 5 % 2 = 1. After
        /// that fallback, a formatter that supports parse formats is given the cell's parse format.
        /// </summary>
        void IOptimizedFilterStyleModel.GetCompositeCellType(int modelRow, int modelColumn, out ICellType cellType, out IFormatter formatter)
        {
            cellType = null;
            formatter = null;

            int count = 0;

            StyleInfo info;
            object o;

            o = worksheet.GetDirectStyleInfo(modelRow, modelColumn);
            if (o != null)
            {
                info = GetStyleInfoFromObject(o);

                if (info != null)
                {
                    cellType = info.CellType;
                    if (cellType != null) count++;

                    formatter = info.Formatter;
                    if (formatter != null) count++;

                    if (count == 2)
                        return;
                }
            }

            o = worksheet.GetDirectStyleInfo(modelRow, -1);
            if (o != null)
            {
                info = GetStyleInfoFromObject(o);

                if (info != null)
                {
                    if (cellType == null)
                    {
                        cellType = info.CellType;
                        if (cellType != null) count++;
                    }

                    if (formatter == null)
                    {
                        formatter = info.Formatter;
                        if (formatter != null) count++;
                    }

                    if (count == 2)
                        return;
                }
            }

            o = worksheet.GetDirectStyleInfo(-1, modelColumn);
            if (o != null)
            {
                info = GetStyleInfoFromObject(o);

                if (info != null)
                {
                    if (cellType == null)
                    {
                        cellType = info.CellType;
                        if (cellType != null) count++;
                    }

                    if (formatter == null)
                    {
                        formatter = info.Formatter;
                        if (formatter != null) count++;
                    }

                    if (count == 2)
                        return;
                }
            }

            info = GetCompositeInfo(-1, -1, modelRow % this.alternatingCount, null);

            if (cellType == null) cellType = info.CellType;

            if (formatter == null) formatter = info.Formatter;

            IParseFormatSupport fInfo = formatter as IParseFormatSupport;

            if (fInfo != null)
            {
                String formatString = String.Empty;
                IFormatProvider formatInfor = null;
                GetParseFormat(modelRow, modelColumn, ref formatString, ref formatInfor);

                fInfo.SetParseFormat(modelRow, modelColumn, formatString, formatInfor);
            }
        }

        /// <summary>
        /// Uses the alternating index as given, without ignoring alternating styles.
        /// </summary>
        StyleInfo IOptimizedFilterStyleModel.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            return ((IStyleCompositor)this).GetCompositeInfo(row, column, altIndex, destInfo, false);
        }

        /// <summary>
        /// With ignoreAlternating set, the composite is built with altIndex -1, so no alternating
        /// slot contributes. For an in-range cell, the cell type then receives the cell's parse
        /// format.
        /// </summary>
        StyleInfo IStyleCompositor.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo, bool ignoreAlternating)
        {
            if (destInfo == null)
                destInfo = new StyleInfo();
            else if (!destInfo.IsEmpty)
                destInfo.Reset();

            destInfo = GetCompositeInfo(row, column, ignoreAlternating ? -1 : altIndex, destInfo);

            bool haveValidRow = 0 <= row && row < this.RowCount;
            bool haveValidColumn = 0 <= column && column < this.ColumnCount;

            if (haveValidRow && haveValidColumn && destInfo.CellType is IParseFormatSupport)
            {
                IParseFormatSupport iParse = (IParseFormatSupport)destInfo.CellType;

                String formatString = String.Empty;
                IFormatProvider fInfo = null;
                GetParseFormat(row, column, ref formatString, ref fInfo);

                iParse.SetParseFormat(row, column, formatString, fInfo);
            }
            return destInfo;
        }

        /// <summary>
        /// Builds into a new StyleInfo created with a false constructor argument and returns it.
        /// </summary>
        internal StyleInfo GetCompositeInfo(int row, int column, int altIndex, bool ignoreAlternating)
        {
            StyleInfo destInfo = new StyleInfo(false);
            return GetCompositeInfo(row, column, ignoreAlternating ? -1 : altIndex, destInfo);
        }

        /// <summary>
        /// Same composition as GetCompositeInfo, but on a StyleFormat. For an in-range cell with
        /// Windows extend data and number format data, the parse format is pushed into the cell
        /// type alone when it accepts one, otherwise into each of renderer, editor and formatter
        /// that does.
        /// </summary>
        internal StyleFormat GetCompositeStyleFormat(int row, int column, int altIndex, bool getExtendDataOnly = true, bool ignoreSheetLevel = false)
        {
            ValidateIndexes(row, column, altIndex);

            StyleFormat sf = worksheet.GetCompositeStyleFormatFromModelOnly(
                row, column, altIndex, getExtendDataOnly, ignoreSheetLevel);
            var spreadWinExtendData = GrapeCity.Spreadsheet.Win.StyleUtils.GetExtendData(ref sf) as CellStyleInfo;

            if (spreadWinExtendData != null && 0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                IFormatter formatter = StyleBridge.GetFormatter(ref sf);
                ICellType cellType = StyleBridge.GetCellType(ref sf);
                var numExtend = GrapeCity.Spreadsheet.Win.StyleUtils.GetNumberFormatExtendData(ref sf) as WinNumberFormatExtendData;
                if (numExtend != null)
                {
                    if (cellType is IParseFormatSupport || spreadWinExtendData.Renderer is IParseFormatSupport || formatter is IParseFormatSupport || spreadWinExtendData.Editor is IParseFormatSupport)
                    {
                        if (cellType is IParseFormatSupport)
                        {
                            ((IParseFormatSupport)cellType).SetParseFormat(row, column, numExtend.formatCode, numExtend.formatProvider);
                        }
                        else
                        {
                            if (spreadWinExtendData.Renderer is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)spreadWinExtendData.Renderer).SetParseFormat(row, column, numExtend.formatCode, numExtend.formatProvider);
                            }
                            if (spreadWinExtendData.Editor is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)spreadWinExtendData.Editor).SetParseFormat(row, column, numExtend.formatCode, numExtend.formatProvider);
                            }
                            if (formatter is IParseFormatSupport)
                            {
                                ((IParseFormatSupport)formatter).SetParseFormat(row, column, numExtend.formatCode, numExtend.formatProvider);
                            }
                        }
                    }
                }
            }

            return sf;
        }

        /// <summary>
        /// When the direct style is a reference by name, the extend data is fetched again from the
        /// id that name resolves to, so the named style's cell type is returned. Without direct
        /// extend data the result is null.
        /// </summary>
        internal ICellType GetDirectCellType(int row, int column)
        {
            ValidateIndexes(row, column);
            StyleFormat sf = StyleFormat.Empty;
            string name = string.Empty;

            SpreadWinExtendData sw;
            ISpreadWinNumberFormatExtendData ns;
            if (worksheet.GetDirectStyleExtendData(row, column, out sw, out ns, out name))
            {
                IFormatter formatter;

                if (!string.IsNullOrEmpty(name))
                {
                    int id = worksheet.FindStyleIdByName(name);
                    worksheet.GetDirectStyleExtendData(id, out sw, out ns, out name);
                }

                return StyleBridge.ExtractCellType(sw, ns, out formatter);
            }
            return null;
        }

        /// <summary>
        /// Returns the cell's direct style format. If that is a reference by name, the named
        /// style's format is fetched by id instead; otherwise the result is empty.
        /// </summary>
        internal StyleFormat GetStyleFormat(int row, int column)
        {
            ValidateIndexes(row, column);
            StyleFormat sf = StyleFormat.Empty;
            string name = string.Empty;
            if (worksheet.GetStyleFormat(row, column, ref sf, out name))
            {
                if (!string.IsNullOrEmpty(name))
                {
                    int id = worksheet.FindStyleIdByName(name);
                    worksheet.GetDirectStyle(id, ref sf, ref name);
                }
            }
            return sf;
        }



        /// <summary>
        /// Writes the format, then raises the cell-changed event and the second change event only
        /// when asked. flagStyleChange is passed as the event type of the first.
        /// </summary>
        internal void SetDirectStyleformat(int row, int column, StyleFormat sf,
            bool fireCellChanged, bool fireImeChange, int flagStyleChange = -1)
        {
            ValidateIndexes(row, column);
            ((Worksheet)worksheet).SetStyleFormat(row, column, sf);
            if (fireCellChanged)
            {
                FireChanged(row, column, 1, 1, flagStyleChange);
            }
            if (fireImeChange)
            {
                FireChangedEvent2(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Clears the style data of one cell and raises both change events for it.
        /// </summary>
        internal void ClearStyleformat(int row, int column)
        {
            ValidateIndexes(row, column);


            worksheet.ClearStyleData(row, column, 1, 1);
            FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            FireChangedEvent2(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }


        /// <summary>
        /// With a null destInfo, it returns the StyleInfo that GetStyle produced, or the named
        /// style its name finds, or null, without creating a new instance here. With a destInfo, it
        /// copies into it: reset for no style, a copy of a StyleInfo, or the named style's values
        /// for a name.
        /// </summary>
        public override StyleInfo GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            ValidateIndexes(row, column);
            object style = this.GetStyle(row, column);

            if (destInfo == null)
            {
                StyleInfo styleInfo = style as StyleInfo;

                if (styleInfo != null)
                    return styleInfo;

                string styleName = style as string;

                if (styleName != null)
                    return namedStyles.Find(styleName) as StyleInfo;

                return null;

            }
            else if (style == null)
            {
                if (!destInfo.IsEmpty)
                    destInfo.Reset();
            }
            else if (style is StyleInfo)
            {
                destInfo.CopyFrom(style);
            }
            else if (style is string)
            {
                NamedStyle namedStyle = namedStyles.Find((string)style) as NamedStyle;

                if (namedStyle != null)
                    namedStyle.CopyTo(destInfo);
            }
            return destInfo;
        }

        internal bool HasDirectStyleInfo(int row, int column)
        {
            ValidateIndexes(row, column);
            return worksheet.HasDirectStyleInfo(row, column);
        }

        /// <summary>
        /// Turns a stored style object into a StyleInfo: a StyleInfo is returned as is, a name is
        /// looked up in this sheet's named styles, and anything else gives null.
        /// </summary>
        internal override StyleInfo GetStyleInfoFromObject(object obj)
        {
            StyleInfo info = obj as StyleInfo;
            if (info != null)
                return info;

            string name = obj as string;
            if (name != null)
                return namedStyles.Find(name);

            return null;
        }

        /// <summary>
        /// Always returns a new GeneralCellType. The arguments are not used.
        /// </summary>
        internal override ICellType GetCompositeCellType(object cellInfo, object rowInfo, int column)
        {
            return new GeneralCellType();
        }
        /// <summary>
        /// Falls back from the cell's direct cell type to the row's, then the column's, then the
        /// sheet default's, and returns null when none sets one.
        /// </summary>
        internal override ICellType GetCompositeCellType(int row, int column, bool ignoreCell)
        {
            ICellType t = GetDirectCellType(row, column);
            if (t == null)
            {
                t = GetDirectCellType(row, -1);
                if (t == null)
                {
                    t = GetDirectCellType(-1, column);
                    if (t == null)
                        t = GetDirectCellType(-1, -1);
                }
            }
            return t;
        }

        /// <summary>
        /// Alternating-slot counterpart of GetDirectInfo, with the same null and copy rules.
        /// </summary>
        public override FarPoint.Win.Spread.Model.StyleInfo GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            if (index < 0 || index >= this.alternatingCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), index.ToString(), this.AltRowCount.ToString()));
            }

            object style = this.GetStyle(index, -2);

            if (destInfo == null)
            {
                StyleInfo styleInfo = style as StyleInfo;

                if (styleInfo != null)
                    return styleInfo;

                string styleName = style as string;

                if (styleName != null)
                    return namedStyles.Find(styleName) as StyleInfo;

                return null;
            }

            else if (style == null)
            {
                if (!destInfo.IsEmpty)
                    destInfo.Reset();
            }
            else if (style is StyleInfo)
            {
                destInfo.CopyFrom(style);
            }
            else if (style is string)
            {
                destInfo.CopyFrom(namedStyles.Find((string)style));
            }

            return destInfo;
        }

        /// <summary>
        /// Stores the style through AddStyle, then raises CellsUpdated only when it changed. For
        /// null, that means something was stored before; for a NamedStyle, that its style content
        /// differs from the old value; otherwise, that the objects are not equal. The input-style
        /// notification is sent every time, with the old and new values.
        /// </summary>
        public override void SetDirectInfo(int row, int column, StyleInfo info)
        {
            ValidateIndexes(row, column);
            object oldInfo = GetStyle(row, column);
            AddStyle(info, row, column);

            bool eventRequired = false;

            if (info == null)
            {
                eventRequired = oldInfo != null;
            }
            else if (info is NamedStyle)
            {
                eventRequired = !(((NamedStyle)info).EqualsStyle(oldInfo));
            }
            else
            {
                eventRequired = !object.Equals(oldInfo, info);
            }

            if (eventRequired)
                this.FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);

            this.NotifyInputStyleChanged(oldInfo, info, row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Only negative indexes throw. An index at or past alternatingCount falls through SetStyle
        /// without being stored.
        /// </summary>
        public override void SetDirectAltRowInfo(int index, StyleInfo info)
        {
            if (index < 0)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex6"), index.ToString(), this.AltRowCount.ToString()));
            }

            object oldInfo = GetStyle(index, -2);

            AddStyle(info, index, -2);

            if (!object.Equals(oldInfo, info))
                this.FireChanged(-1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);

            this.NotifyInputStyleChanged(oldInfo, info, -1, -1, -1, -1, SheetStyleModelEventType.CellsUpdated);
        }
        #endregion

        #region IRangeSupport Members

        /// <summary>
        /// Inserts rowCount empty rows at row in the row and cell conditional format stores and,
        /// unless suspended, in filteredRowStyleIds; row may equal the current length to append. A
        /// null filteredRowStyleIds is created at RowCount instead of being shifted. Cached
        /// expression views are cleared because they were built over the old row ranges.
        /// </summary>
        void IRangeSupport.AddRows(int row, int rowCount)
        {
            if (0 <= row && row <= conditionalFormatRowInfo.Length)
            {
                conditionalFormatRowInfo.InsertRange(row, rowCount);
                conditionalFormatCellInfo.InsertRows(row, rowCount);

                if (!ignoreFilteredInfoChanging)
                {
                    if (filteredRowStyleIds != null)
                    {
                        filteredRowStyleIds.InsertRange(row, rowCount);
                    }
                    else
                    {
                        filteredRowStyleIds = new SparseArray2(this.RowCount);
                    }
                }

                ClearAllExpressionView();
                this.FireChanged(row, -1, rowCount, -1, SheetStyleModelEventType.RowsAdded);
            }
        }



        /// <summary>
        /// Column counterpart of AddRows. Filtered-row ids are per row, so they are not touched.
        /// </summary>
        void IRangeSupport.AddColumns(int column, int columnCount)
        {
            if (0 <= column && column <= conditionalFormatColumnInfo.Length)
            {
                conditionalFormatColumnInfo.InsertRange(column, columnCount);
                conditionalFormatCellInfo.InsertColumns(column, columnCount);

                ClearAllExpressionView();
                this.FireChanged(-1, column, -1, columnCount, SheetStyleModelEventType.ColumnsAdded);
            }
        }


        /// <summary>
        /// Removes rowCount rows at row from the conditional format stores and, unless suspended,
        /// from filteredRowStyleIds. A row at or past the current length is ignored.
        /// </summary>
        void IRangeSupport.RemoveRows(int row, int rowCount)
        {
            if (0 <= row && row < conditionalFormatRowInfo.Length)
            {
                conditionalFormatRowInfo.RemoveRange(row, rowCount);
                conditionalFormatCellInfo.RemoveRows(row, rowCount);

                if ((!ignoreFilteredInfoChanging) && filteredRowStyleIds != null)
                {
                    filteredRowStyleIds.RemoveRange(row, rowCount);
                }

                ClearAllExpressionView();
                this.FireChanged(row, -1, rowCount, -1, SheetStyleModelEventType.RowsRemoved);
            }
        }



        /// <summary>
        /// Column counterpart of RemoveRows.
        /// </summary>
        void IRangeSupport.RemoveColumns(int column, int columnCount)
        {
            if (0 <= column && column < conditionalFormatColumnInfo.Length)
            {
                conditionalFormatColumnInfo.RemoveRange(column, columnCount);
                conditionalFormatCellInfo.RemoveColumns(column, columnCount);
                ClearAllExpressionView();
                this.FireChanged(-1, column, -1, columnCount, SheetStyleModelEventType.ColumnsRemoved);
            }
        }


        /// <summary>
        /// Moves only the conditional format stores; worksheet style data is not touched here,
        /// unlike Move. A whole-row move (fromColumn -1) cuts the row-level entries and then widens
        /// to all columns so the cell matrix moves too. A whole-column move does the same across
        /// all rows. For example, moving row 2 to row 6 with rowCount 1 moves cells (2,
        /// 0..ColumnCount-1) to row 6.
        /// </summary>
        internal void ProcessMove(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool fireEvent)
        {
            // move row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                // move row
                SparseArray2.CutRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            // move column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                SparseArray2.CutRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            // move range
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.conditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);

                if (fireEvent)
                {
                    this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                    this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                }
            }
        }

        /// <summary>
        /// Clears only conditional formats and, for the whole sheet, resets the alternating slots
        /// to two empty ones. Row or column clears widen to a cell range across the other
        /// dimension. Both events fire even when the coordinates matched no branch.
        /// </summary>
        internal void ProcessClear(int row, int column, int rowCount, int columnCount)
        {
            // clear whole sheet
            if (row == -1 && column == -1)
            {
                if (RowCount > 0)
                {
                    this.conditionalFormatRowInfo.ResetRange(0, this.rowCount);
                }
                if (this.columnCount > 0)
                {
                    this.conditionalFormatColumnInfo.ResetRange(0, this.columnCount);
                }
                if (this.rowCount > 0 && this.columnCount > 0)
                {
                    this.conditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                }
                this.alternatingCount = 2;
                this.alternatingStyleIds = new int[this.alternatingCount];
                FillArrayItems(this.alternatingStyleIds, int.MinValue);

                this.sheetConditionalFormats.Clear();
            }
            // clear rows
            if (column == -1 && 0 <= row && row < this.rowCount)
            {
                // The entry row is cleared before the loop, which also covers it, so a rowCount of
                // 0 still clears that one row.
                this.conditionalFormatRowInfo[row] = null;
                for (int i = 0; i < rowCount; i++)
                    this.conditionalFormatRowInfo[row + i] = null;

                column = 0;
                columnCount = this.ColumnCount;
            }
            // clear columns
            else if (row == -1 && 0 <= column && column < this.columnCount)
            {
                this.conditionalFormatColumnInfo[column] = null;
                for (int i = 0; i < columnCount; i++)
                    this.conditionalFormatColumnInfo[column + i] = null;

                row = 0;
                rowCount = this.rowCount;
            }
            // clear range
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                this.conditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            this.FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            this.FireChangedEvent2(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
        }

        /// <summary>
        /// Copies only conditional formats. Whole rows or columns copy their row-level or
        /// column-level entries and widen to a cell range. The cell matrix copy and its event run
        /// only when some cell conditional format exists.
        /// </summary>
        internal void ProcessCopy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // copy row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;

                SparseArray2.CopyRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount, true);
            }
            // copy column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;

                SparseArray2.CopyRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount, true);
            }
            // copy range
            if (this.conditionalFormatCellInfo.UsedRows != 0 && 0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.conditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Swaps only cell conditional formats. Whole rows or columns widen to a cell range;
        /// row-level and column-level entries are not swapped.
        /// </summary>
        internal void ProcessSwap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // swap row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            // swap column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            // swap range
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.conditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.ClearAllExpressionView();
                this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Public clear, always raising change events.
        /// </summary>
        public override void Clear(int row, int column, int rowCount, int columnCount)
        {
            // clear all
            ClearInternal(row, column, rowCount, columnCount, true);
        }

        /// <summary>
        /// Clears both worksheet style data and conditional formats. Row -1 with column -1 clears
        /// everything: row, column and cell styles, the sheet default, filtered-row ids and
        /// sheet-level formats, and it resets the alternating slots to two empty ones. A row or
        /// column clear also clears the cells it spans by widening to the full other dimension. For
        /// example, clearing rows 4..5 clears row styles 4 and 5 and cells (4..5,
        /// 0..ColumnCount-1).
        /// </summary>
        internal void ClearInternal(int row, int column, int rowCount, int columnCount, bool fireEvent)
        {
            // clear whole sheet
            if (row == -1 && column == -1)
            {
                if (RowCount > 0)
                {
                    this.worksheet.ClearStyleData(0, -1, this.rowCount, -1);
                    this.conditionalFormatRowInfo.ResetRange(0, this.rowCount);
                }
                if (this.columnCount > 0)
                {
                    this.worksheet.ClearStyleData(-1, 0, -1, this.columnCount);
                    this.conditionalFormatColumnInfo.ResetRange(0, this.columnCount);
                }
                if (this.rowCount > 0 && this.columnCount > 0)
                {
                    this.worksheet.ClearStyleData(0, 0, this.rowCount, this.columnCount);
                    this.conditionalFormatCellInfo.ClearRange(0, 0, this.rowCount - 1, this.columnCount - 1);
                }
                this.alternatingCount = 2;
                this.alternatingStyleIds = new int[this.alternatingCount];
                FillArrayItems(this.alternatingStyleIds, int.MinValue);
                this.filteredRowStyleIds = new SparseArray2(this.RowCount);
                this.worksheet.ClearStyleData(-1, -1, -1, -1);
                this.sheetConditionalFormats.Clear();
            }
            // clear rows
            if (column == -1 && 0 <= row && row < this.rowCount)
            {
                this.worksheet.ClearStyleData(row, -1, rowCount, -1);
                // As in ProcessClear, the entry row is cleared before the loop, so a rowCount of 0
                // still clears one row.
                this.conditionalFormatRowInfo[row] = null;
                for (int i = 0; i < rowCount; i++)
                    this.conditionalFormatRowInfo[row + i] = null;

                column = 0;
                columnCount = this.ColumnCount;
            }
            // clear columns
            else if (row == -1 && 0 <= column && column < this.columnCount)
            {
                this.worksheet.ClearStyleData(-1, column, -1, columnCount);
                this.conditionalFormatColumnInfo[column] = null;
                for (int i = 0; i < columnCount; i++)
                    this.conditionalFormatColumnInfo[column + i] = null;

                row = 0;
                rowCount = this.rowCount;
            }
            // clear range
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                this.worksheet.ClearStyleData(row, column, rowCount, columnCount);
                this.conditionalFormatCellInfo.ClearRange(row, column, row + rowCount - 1, column + columnCount - 1);
            }

            if (fireEvent)
            {
                this.FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChangedEvent2(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// The counts are first clipped so that neither the source nor the target runs past the
        /// sheet. Row or column copies also copy their style data and conditional formats, then
        /// widen to a cell range. The cell range's style data and cell formats are copied, and
        /// CellsUpdated fires for the target only.
        /// </summary>
        public override void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // copy all
            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            // copy row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                this.worksheet.CopyStyleData(fromRow, -1, toRow, -1, rowCount, -1);
                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
                SparseArray2.CopyRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount, true);
            }
            // copy column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.CopyStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
                SparseArray2.CopyRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount, true);
            }
            // copy range
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.CopyStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                this.conditionalFormatCellInfo.CopyRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn, true);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }


        /// <summary>
        /// Shrinks the counts so that both ranges end inside the sheet. For RowCount 10, fromRow 4,
        /// toRow 8 and rowCount 5, the source check keeps 5 (4 + 5 is not past 10) and the target
        /// check gives 10 - 8 = 2.
        /// </summary>
        private void AdjustOverlapRange(int fromRow, int fromColumn, int toRow, int toColumn, ref int rowCount, ref int columnCount)
        {
            if (fromRow + rowCount > RowCount)
            {
                rowCount = RowCount - fromRow;
            }
            if (toRow + rowCount > RowCount)
            {
                rowCount = RowCount - toRow;
            }
            if (fromColumn + columnCount > ColumnCount)
            {
                columnCount = ColumnCount - fromColumn;
            }
            if (toColumn + columnCount > ColumnCount)
            {
                columnCount = ColumnCount - toColumn;
            }
        }



        /// <summary>
        /// Same widening as Copy, but entries are cut from the source, and events fire for both the
        /// source and the target range.
        /// </summary>
        public override void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // move all

            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            // move row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                this.worksheet.MoveStyleData(fromRow, -1, toRow, -1, rowCount, -1);

                // move row
                SparseArray2.CutRange(this.conditionalFormatRowInfo, fromRow, this.conditionalFormatRowInfo, toRow, rowCount);

                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            // move column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.MoveStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);

                SparseArray2.CutRange(this.conditionalFormatColumnInfo, fromColumn, this.conditionalFormatColumnInfo, toColumn, columnCount);
                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            // move range
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.MoveStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);
                this.conditionalFormatCellInfo.MoveRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }



        /// <summary>
        /// Swaps style data of whole rows or columns, then of the widened cell range. Cell
        /// conditional formats swap with it, expression views are cleared, and both ranges raise
        /// events.
        /// </summary>
        public override void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
            // swap all
            AdjustOverlapRange(fromRow, fromColumn, toRow, toColumn, ref rowCount, ref columnCount);

            // swap row
            if (fromColumn == -1 && 0 <= fromRow && fromRow < this.rowCount && 0 <= toRow && toRow < this.rowCount)
            {
                this.worksheet.SwapStyleData(fromRow, -1, toRow, -1, rowCount, -1);

                fromColumn = 0;
                toColumn = 0;
                columnCount = this.ColumnCount;
            }
            // swap column
            else if (fromRow == -1 && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.SwapStyleData(-1, fromColumn, -1, toColumn, -1, columnCount);

                fromRow = 0;
                toRow = 0;
                rowCount = this.rowCount;
            }
            // swap range
            if (0 <= fromRow && fromRow < this.rowCount && 0 <= fromColumn && fromColumn < this.columnCount && 0 <= toRow && toRow < this.rowCount && 0 <= toColumn && toColumn < this.columnCount)
            {
                this.worksheet.SwapStyleData(fromRow, fromColumn, toRow, toColumn, rowCount, columnCount);

                this.conditionalFormatCellInfo.SwapRange(fromRow, fromColumn, fromRow + rowCount - 1, fromColumn + columnCount - 1, toRow, toColumn);
                this.ClearAllExpressionView();
                this.FireChanged(fromRow, fromColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
                this.FireChanged(toRow, toColumn, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }

        }
        #endregion

        /// <summary>
        /// Any row style makes every column count as used, so the full column count is returned.
        /// Otherwise the result is the widest of cell styles, column styles and cell conditional
        /// formats. For example, with no row styles, cell styles reaching 4 columns and column
        /// styles 6, the result is 6 unless conditional formats reach further.
        /// </summary>
        public override int NonEmptyColumnCount
        {
            get
            {
                if (worksheet.GetRowStylesRowCount() > 0)
                {
                    return this.columnCount;
                }

                return Math.Max(
                            Math.Max(worksheet.GetCellStylesColumnCount(), worksheet.GetColumnStylesColumnCount()),
                            conditionalFormatCellInfo.UsedColumns);
            }
        }


        /// <summary>
        /// Mirror of NonEmptyColumnCount: any column style makes every row count as used.
        /// </summary>
        public override int NonEmptyRowCount
        {
            get
            {
                if (worksheet.GetColumnStylesColumnCount() > 0)
                {
                    return this.rowCount;
                }

                return Math.Max(
                            Math.Max(worksheet.GetCellStylesRowCount(), worksheet.GetRowStylesRowCount()),
                            conditionalFormatCellInfo.UsedRows);
            }
        }

        /// <summary>
        /// Narrows [row, row2] in a column to the first and last rows that carry a row-level or
        /// cell-level conditional format. A column-level format covers every row, so the bounds
        /// stay as they are.
        /// </summary>
        internal void OldConditionalFormatShrinkBoundary(int column, ref int row, ref int row2)
        {
            if (conditionalFormatColumnInfo[column] != null)
                return;

            row = OldConditionalFormatNextNonEmptyRowInColumn(column, row - 1);
            
            if (row == -1)
            {
                row = row2 = int.MaxValue; // if no any conditional format, use this value to ignore.
                return;
            }

            row2 = OldConditionalFormatPreviousNonEmptyRowInColumn(column, row2 + 1);

            if (row2 == -1)
            {
                row = row2 = int.MaxValue;
                return;
            }
            
    
        }

        /// <summary>
        /// Searches rows after row. Cell-level entries are checked in this column up to the next
        /// row-level format, and that row is returned if no cell in between has one. For example,
        /// with a row format at 10 and cell formats at row 4 (another column) and row 7 (this
        /// column), a search from 2 returns 7.
        /// </summary>
        internal int OldConditionalFormatNextNonEmptyRowInColumn(int column, int row)
        {
            int testCF = conditionalFormatRowInfo.GetNextNonNull(row);
            while (true)
            {
                int testCell = conditionalFormatCellInfo.FindNextRow(row);
                if (testCell == -1 || (testCF != -1 && testCell >= testCF))
                {
                    break;
                }

                if (conditionalFormatCellInfo[testCell, column] != null)
                {
                    return testCell;
                }

                row = testCell;
            }
            return testCF;
        }

        /// <summary>
        /// Backward mirror of the next-row search: it stops at the nearest earlier row-level
        /// format, or earlier, at a row whose cell in this column has a format.
        /// </summary>
        internal int OldConditionalFormatPreviousNonEmptyRowInColumn(int column, int row)
        {
            int testCF = conditionalFormatRowInfo.GetPreviousNonNull(row);
            while (true)
            {
                int testCell = conditionalFormatCellInfo.FindPreviousRow(row);
                if (testCell == -1 || (testCF != -1 && testCell <= testCF))
                {
                    break;
                }

                if (conditionalFormatCellInfo[testCell, column] != null)
                {
                    return testCell;
                }

                row = testCell;


            }
            return testCF;

        }


        /// <summary>
        /// Evaluates the legacy conditional formats that apply to a cell and returns the merged
        /// style of those that match, or null. One collection is used: the first found among cell,
        /// row, column and sheet levels. Condition values come from expression views cached in the
        /// collection's ExpressionViews list, two per format. They are built on first use across
        /// the range the format covers and read at the cell's offset inside it. Only a
        /// DefaultSheetDataModel is supported; any other data model gives null.
        /// </summary>
        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override NamedStyle GetValidConditionalFormat(int row, int column, object value, ISheetDataModel dm)
        {
            ConditionalFormatCollection cfc = null;
            string source = "";

            if (conditionalFormatCellInfo.UsedRows > 0 && conditionalFormatCellInfo[row, column] != null)
            {
                cfc = (ConditionalFormatCollection)(conditionalFormatCellInfo[row, column]);
                source = "cell";
            }
            else if (conditionalFormatRowInfo != null && !conditionalFormatRowInfo.IsEmpty && conditionalFormatRowInfo[row] != null)
            {
                cfc = (ConditionalFormatCollection)conditionalFormatRowInfo[row];
                source = "row";
            }
            else if (conditionalFormatColumnInfo != null && !conditionalFormatColumnInfo.IsEmpty && conditionalFormatColumnInfo[column] != null)
            {
                cfc = (ConditionalFormatCollection)conditionalFormatColumnInfo[column];
                source = "column";
            }
            else if (sheetConditionalFormats != null && sheetConditionalFormats.Count > 0)
            {
                cfc = sheetConditionalFormats;
                source = "sheet";
            }
            
            if (cfc == null || cfc.Count == 0)
                return null;

            string condition1 = null;
            string condition2 = null;

            if (dm is DefaultSheetDataModel)
            {
                DefaultSheetDataModel dataModel = (DefaultSheetDataModel)dm;

                DateTime a = DateTime.Now;
                DateTime b = DateTime.Now;
                DateTime c = DateTime.Now;

                if (this != null)
                {
                    IConditionalFormatSupport iConditionStyle = this;
                    
                    // Rich text cells compare by their parsed plain text, with empty text counting
                    // as null. Check box cells map 1 and 0 to true and false. A failure leaves the
                    // value as given.
                    try
                    {
                        object v = value;
                        StyleInfo styleInfo = GetCompositeInfo(row, column, 0, true);
                        if (styleInfo.CellType is RichTextCellType)
                        {
                            string cv = RichTextCellType.RtfCache.GetOrParse(v as string, true).Value.Key;
                            v=string.IsNullOrEmpty(cv)? null : cv;
                        }
                        else if (styleInfo.CellType is CheckBoxCellType && v!=null)
                        {
                            if (v.Equals(1))
                                v = true;
                            else if (v.Equals(0))
                                v = false;
                        }
                        value = v;
                    }
                    catch { }
                }

                bool match = false;
                int count = cfc.Count;
                NamedStyle cfStyle = null;

                ReferenceStyle os = dataModel.ReferenceStyle;

                var list = cfc.ExpressionViews;

                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        ConditionalFormat cf = cfc[i];

                        object cv1 = null;
                        object cv2 = null;

                        GrapeCity.CalcEngine.CalcError calcError = GrapeCity.CalcEngine.CalcError.None;

                        // Cell and row formats anchor the view at the format's own row, while
                        // column and sheet formats span all rows. For a row format on row 3 the
                        // view covers row 3 only and is read at row offset 0; a column format's
                        // view covers rows 0..RowCount-1 and is read at the cell's row.
                        int cfRow = source == "cell" || source == "row" ? row : -1;
                        int cfColumn = source == "cell" || source == "column" ? column : -1;

                        if (list == null)
                        {
                            list = cfc.ExpressionViews = new List<List<ExpressionView>>();
                        }

                        // First use for format i: the condition text comes from the stored
                        // expression, unparsed at the format's anchor, or from the condition
                        // string. A string that came from an expression is read with R1C1
                        // references, and the reference style is put back once both views are
                        // built.
                        if (list.Count <= i)
                        {
                            bool r1IsFormula = false;

                            if (cf.FirstConditionExpression != null)
                            {
                                condition1 = dataModel.UnparseFormula(cfRow, cfColumn, cf.FirstConditionExpression);
                                r1IsFormula = true;
                            }
                            else if (cf.FirstCondition != null && cf.FirstCondition.Length > 0)
                            {
                                if (cf.FirstConditionDeserializedFromExpression)
                                    dataModel.ReferenceStyle = ReferenceStyle.R1C1;

                                condition1 = cf.FirstCondition;
                                r1IsFormula = true;
                            }


                            var @my = new List<ExpressionView>();

                            if (!string.IsNullOrEmpty(condition1))
                            {
                                ExpressionView exView =
                                    ((Worksheet)worksheet).CreateExpressionView(
                                            cfRow==-1?0:cfRow,
                                            cfColumn==-1?0:cfColumn,
                                            cfRow==-1?worksheet.RowCount - 1 :cfRow,
                                            cfColumn == -1? worksheet.ColumnCount - 1 : cfColumn,
                                            condition1,
                                            true);

                                try
                                {
                                    cv1 = CfUtils.GetValue(exView, cfRow!=-1 ? 0:row, cfColumn!= -1 ? 0 : column, out calcError);

                                    // On success, a string condition is parsed and stored back as
                                    // the format's expression. On a calculation error the raw
                                    // condition text is compared instead.
                                    if (calcError == GrapeCity.CalcEngine.CalcError.None && r1IsFormula)
                                        cf.FirstConditionExpression = dataModel.ParseFormula(row, column, condition1);
                                    else
                                        cv1 = condition1;

                                    my.Add(exView);
                                }
                                catch
                                {
                                    cv1 = condition1;
                                    my.Add(null);
                                }
                            }
                            else
                            {
                                // A null placeholder keeps two entries per format, so later reads
                                // can index [0] and [1].
                                my.Add(null);
                            }

                            bool r2IsFormula = false;

                            if (cf.LastConditionExpression != null)
                            {
                                condition2 = dataModel.UnparseFormula(cfRow, cfColumn, cf.LastConditionExpression);
                                r2IsFormula = true;
                            }
                            else if (cf.LastCondition != null && cf.LastCondition.Length > 0)
                            {
                                if (cf.LastConditionDeserializedFromExpression)
                                    dataModel.ReferenceStyle = ReferenceStyle.R1C1;

                                condition2 = cf.LastCondition;
                                r2IsFormula = true;
                            }

                            if (!string.IsNullOrEmpty(condition2))
                            {
                                ExpressionView exView =
                                    ((Worksheet)worksheet).CreateExpressionView(
                                            cfRow == -1 ? 0 : cfRow,
                                            cfColumn == -1 ? 0 : cfColumn,
                                            cfRow == -1 ? worksheet.RowCount - 1 : cfRow,
                                            cfColumn == -1 ? worksheet.ColumnCount - 1 : cfColumn,
                                            condition2,
                                            true);
                                try
                                {
                                    cv2 = CfUtils.GetValue(exView, cfRow != -1 ? 0 : row, cfColumn != -1 ? 0 : column, out calcError);

                                    if (calcError == GrapeCity.CalcEngine.CalcError.None && r2IsFormula)
                                        cf.LastConditionExpression = dataModel.ParseFormula(row, column, condition2);
                                    else
                                        cv2 = condition2;

                                    my.Add(exView);
                                }
                                catch
                                {
                                    cv2 = condition2;
                                    my.Add(null);
                                }
                            }
                            else
                            {
                                my.Add(null);
                            }

                            list.Add(my);
                            dataModel.ReferenceStyle = os;
                        }
                        else
                        {
                            // Later uses read the cached views. A null view or a calculation error
                            // falls back to the raw condition string.
                            var my = list[i];

                            var exView1 = my[0];
                            var exView2 = my[1];

                            if (exView1 != null)
                            {
                                cv1 = CfUtils.GetValue(exView1, cfRow != -1 ? 0 : row, cfColumn != -1 ? 0 : column, out calcError);
                                if (calcError != GrapeCity.CalcEngine.CalcError.None)
                                    cv1 = cf.FirstCondition;
                            }
                            else
                            {
                                cv1 = cf.FirstCondition;
                            }
                            if (exView2 != null)
                            {
                                cv2 = CfUtils.GetValue(exView2, cfRow != -1 ? 0 : row, cfColumn != -1 ? 0 : column, out calcError);
                                if (calcError != GrapeCity.CalcEngine.CalcError.None)
                                    cv2 = cf.LastCondition;
                            }
                            else
                            {
                                cv2 = cf.LastCondition;
                            }
                        }

                        // Dates and time spans are turned into numbers so that they compare with
                        // numeric condition values.
                        if (value != null)
                        {
                            if (value.GetType() == typeof(DateTime)
                                || value.GetType() == typeof(TimeSpan))
                            {
                                value = CfUtils.GetNumberFromDateTimeOrTimeSpanType(value, this.worksheet);
                            }
                        }

                        // Between and NotBetween use cv1 as the lower bound and cv2 as the upper.
                        // For value 5 with cv1 1 and cv2 10, Between matches and NotBetween does
                        // not. IsTrue and IsFalse test the condition result when there is one, and
                        // the cell value itself otherwise.
                        switch (cf.ComparisonOperator)
                        {
                            case ComparisonOperator.Between:
                                match = ((bool)BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, cv1))
                                        && ((bool)BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, cv2));
                                break;

                            case ComparisonOperator.EqualTo:
                                match = (bool)BinaryOperatorInfo.EqualOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.GreaterThan:
                                match = (bool)BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.GreaterThanOrEqualTo:
                                match = (bool)BinaryOperatorInfo.GreaterThanOrEqualOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.IsFalse:
                                if (cv1 == null)
                                    match = (value is bool && (bool)value == false);
                                else
                                    match = cv1 is bool ? ((bool)cv1) == false : false;
                                break;

                            case ComparisonOperator.IsTrue:
                                if (cv1 == null)
                                    match = (value is bool && (bool)value == true);
                                else
                                    match = cv1 is bool ? ((bool)cv1) == true : false;
                                break;

                            case ComparisonOperator.LessThan:
                                match = (bool)BinaryOperatorInfo.LessThanOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.LessThanOrEqualTo:
                                match = (bool)BinaryOperatorInfo.LessThanOrEqualOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.NotBetween:
                                match = ((bool)BinaryOperatorInfo.LessThanOperator.Evaluate(value, cv1)) || ((bool)BinaryOperatorInfo.GreaterThanOperator.Evaluate(value, cv2));
                                break;

                            case ComparisonOperator.NotEqualTo:
                                match = (bool)BinaryOperatorInfo.NotEqualOperator.Evaluate(value, cv1);
                                break;

                            case ComparisonOperator.IsEmpty:
                                match = value == null;
                                break;
                        }

                        // The first match is cloned and later matches are merged into it, so
                        // several matching formats combine into one style.
                        if (match)
                            if (cfStyle == null)
                                cfStyle = (NamedStyle)cf.Style.Clone();
                            else
                                cfStyle.Merge(cf.Style);
                    }
                    catch
                    {
                        // Any failure for one format restores the reference style, and evaluation
                        // moves on to the next format.
                        dataModel.ReferenceStyle = os;
                    }
                }

                return cfStyle;
            }

            return null;
        }


        /// <summary>
        /// Deletes the cached expression views of the collection at the given coordinates and sets
        /// the cache to null, so the next evaluation rebuilds them. When no collection is found, a
        /// new empty collection is used, which holds no views.
        /// </summary>
        private void ClearExpressionView(int row, int column)
        {
            ConditionalFormatCollection cfc = new ConditionalFormatCollection();
            if (row != -1 && column != -1 && conditionalFormatCellInfo[row, column] != null)
            {
                cfc = (ConditionalFormatCollection)(conditionalFormatCellInfo[row, column]);
            }
            else if (row != -1 && column == -1 && conditionalFormatRowInfo != null && conditionalFormatRowInfo[row] != null)
            {
                cfc = (ConditionalFormatCollection)conditionalFormatRowInfo[row];
            }
            else if (row == -1 && column != -1 && conditionalFormatColumnInfo != null && conditionalFormatColumnInfo[column] != null)
            {
                cfc = (ConditionalFormatCollection)conditionalFormatColumnInfo[column];
            }
            else if (row == -1 && column == -1 && sheetConditionalFormats != null && sheetConditionalFormats.Count > 0)
            {
                cfc = sheetConditionalFormats;
            }

            var list = cfc.ExpressionViews;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    for (int j = 0; j < list[i].Count; j++)
                    {
                        var ev = list[i][j];

                        if (ev != null)
                        {
                            ev.Delete();
                        }
                    }
                }

                cfc.ExpressionViews = null;
            }
        }

        /// <summary>
        /// Clears cached views for every cell, row, column and sheet collection, but only when some
        /// legacy conditional format exists, and only within the current sheet size.
        /// </summary>
        internal void ClearAllExpressionView()
        {
            if (HaveOldConditionalFormat())
            {
                if (conditionalFormatCellInfo.ElementCount > 0)
                {
                    int row = conditionalFormatCellInfo.GetNextRow(0);
                    while (row != -1 && row < this.rowCount)
                    {
                        int column = conditionalFormatCellInfo.GetNextColumn(row, 0);
                        while (column != -1 && column < this.columnCount)
                        {
                            ClearExpressionView(row, column);
                            column = conditionalFormatCellInfo.FindNextColumn(row, column);
                        }
                        row = conditionalFormatCellInfo.FindNextRow(row);
                    }
                }

                if (conditionalFormatRowInfo.UsedLength > 0)
                {
                    int testCellRow = conditionalFormatRowInfo.GetNonNullAtOrAfter(0);
                    while (testCellRow != -1 && testCellRow < this.rowCount)
                    {
                        ClearExpressionView(testCellRow, -1);
                        testCellRow = conditionalFormatRowInfo.GetNextNonNull(testCellRow);
                    }
                }

                if (conditionalFormatColumnInfo.UsedLength > 0)
                {
                    int column = conditionalFormatColumnInfo.GetNonNullAtOrAfter(0);
                    while (column != -1 && column < this.columnCount)
                    {
                        ClearExpressionView(-1, column);
                        column = conditionalFormatColumnInfo.GetNextNonNull(column);
                    }
                }

                if (sheetConditionalFormats.Count > 0)
                {
                    ClearExpressionView(-1, -1);
                }
            }
        }

        /// <summary>
        /// Passes the format to the base model's store.
        /// </summary>
        protected internal override bool SetConditionalFormat(int row, int column, ConditionalFormat cf)
        {
            var ucm = this.worksheet?.FormatConditionSet;

            return base.SetConditionalFormat(row, column, cf);
        }

        /// <summary>
        /// Returns true without storing anything. This model records filtered row styles by id
        /// through SetFilteredRowFormatInternal.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool SetFilteredRowFormat(int row, StyleInfo style)
        {
            return true;
        }

        /// <summary>
        /// Stores a boxed workbook style id for the row. The array must already cover that row.
        /// </summary>
        internal void SetFilteredRowFormatInternal(int row, int styleId)
        {
            filteredRowStyleIds[row] = styleId;
        }

        /// <summary>
        /// Returns int.MinValue for rows that have no id.
        /// </summary>
        internal int GetFilteredRowFormatInternal(int row)
        {
            object obj = filteredRowStyleIds[row];
            if (obj == null)
                return int.MinValue;
            return (int)obj;
        }

        /// <summary>
        /// Drops all filtered-row ids by replacing the store with an empty one of RowCount length.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearFilterRowFormats()
        {
            this.filteredRowStyleIds = new SparseArray2(this.RowCount);
        }

        #region private member functions
        /// <summary>
        /// Moves the StyleModel back-reference from the old worksheet to the new one, so only the
        /// new worksheet points here. It then clears cached expression views, since they were
        /// created through the old worksheet.
        /// </summary>
        private void setWorkSheet(SpreadWorksheetAdapter worksheet)
        {
            if (this.worksheet != null)
            {
                this.worksheet.StyleModel = null;
            }

            this._worksheet = worksheet;

            if (this.worksheet != null)
            {
                this.worksheet.StyleModel = this;
            }

            ClearAllExpressionView();
        }


        /// <summary>
        /// Maps a style object to a SetStyle call. Null clears the entry. An empty string clears
        /// through the StyleInfo path, and a non-empty string is stored as a name. A NamedStyle
        /// with a name is stored by that name. Any other StyleInfo, including a NamedStyle without
        /// a name, is stored as a new StyleInfo built from it, which is also returned; the other
        /// cases return null.
        /// </summary>
        private StyleInfo AddStyle(object o, int row, int column)
        {
            StyleInfo result = null;
            if (o == null)
            {
                this.SetStyle(row, column, null, null, true);
                return null;
            }
            else if (o is string)
            {
                string name = (string)o;

                this.SetStyle(row, column, null, (name.Length > 0) ? name : null, name.Length == 0);
            }
            else if (o is NamedStyle && ((NamedStyle)o).Name.Length > 0)
            {
                NamedStyle o1 = (NamedStyle)o;

                this.SetStyle(row, column, null, o1.Name, false);
            }
            else if (o is StyleInfo)
            {
                result = new StyleInfo((StyleInfo)o);

                this.SetStyle(row, column, result, null, true);
            }
            return result;
        }

        /// <summary>
        /// Reads the stored style for a cell, row (column -1), column (row -1), the sheet default
        /// (-1,-1) or an alternating slot (column -2). For a slot, a style id with a workbook name
        /// returns that name, otherwise the worksheet's StyleInfo for the id. Any other coordinates
        /// return null.
        /// </summary>
        private object GetStyle(int row, int column)
        {
            object o = null;
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                o = this.worksheet.GetDirectStyleInfo(row, column);
            }
            else if (0 <= row && row < this.rowCount && column == -1)
            {
                o = this.worksheet.GetDirectStyleInfo(row, -1);
            }
            else if (row == -1 && 0 <= column && column < this.columnCount)
            {
                o = this.worksheet.GetDirectStyleInfo(-1, column);
            }
            else if (row == -1 && column == -1)
            {
                o = this.worksheet.GetDirectStyleInfo(-1, -1);
            }
            else if (column == -2 && 0 <= row && row < this.alternatingCount)
            {
                int styleId = GetAlternatingRowStyleId(row);
                string name;
                if (worksheet.SpreadBook.TryGetName(styleId, out name))
                {
                    o = name;
                }
                else
                {
                    o = worksheet.GetStyleInfo(styleId, false);
                }

            }

            return o;
        }
        /// <summary>
        /// Writes to the same locations GetStyle reads, either as a StyleInfo or as a name,
        /// depending on isStyleInfo. Coordinates outside every branch are ignored.
        /// </summary>
        private void SetStyle(int row, int column, StyleInfo styleInfo, string styleName, bool isStyleInfo)
        {
            if (0 <= row && row < this.rowCount && 0 <= column && column < this.columnCount)
            {
                if (isStyleInfo)
                    this.worksheet.SetStyleInfo(row, column, styleInfo);
                else
                    this.worksheet.SetStyleName(row, column, styleName);
            }
            else if (column == -1 && 0 <= row && row < this.rowCount)
            {
                if (isStyleInfo)
                    this.worksheet.SetStyleInfo(row, -1, styleInfo);
                else
                    this.worksheet.SetStyleName(row, -1, styleName);
            }
            else if (row == -1 && 0 <= column && column < this.columnCount)
            {
                if (isStyleInfo)
                    this.worksheet.SetStyleInfo(-1, column, styleInfo);
                else
                    this.worksheet.SetStyleName(-1, column, styleName);
            }
            else if (row == -1 && column == -1)
            {
                if (isStyleInfo)
                    this.worksheet.SetStyleInfo(-1, -1, styleInfo);
                else
                    this.worksheet.SetStyleName(-1, -1, styleName);
            }
            else if (column == -2 && 0 <= row && row < this.alternatingCount)
            {
                if (isStyleInfo)
                {
                    int old = alternatingStyleIds[row];

                    // The new style is registered with one reference before the old slot id's
                    // reference is removed.
                    alternatingStyleIds[row] = worksheet.SpreadBook.SetStyleInfo(styleInfo, 1);

                    if (old != int.MinValue)
                        worksheet.SpreadBook.RemoveStyle(old);
                }
                else
                {
                    alternatingStyleIds[row] = worksheet.SpreadBook.SetWorksheetStyleName(styleName);
                }

            }
        }

        /// <summary>
        /// Re-raises the parent's change with the same coordinates and type, so listeners of this
        /// model see parent changes.
        /// </summary>
        private void parent_Changed(object sender, SheetStyleModelEventArgs e)
        {
            this.FireChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
        }
        #endregion
        /// <summary>
        /// Replays a legacy cell table into the worksheet through AddStyle.
        /// </summary>
        internal override void SetInnerDataStore(SparseMatrix table)
        {
            this.CopyCellStylesToWorksheet(table);
        }

        internal int LastNonEmptyStyleRow()
        {
            return worksheet.LastNonEmptyStyleRow();
        }

        /// <summary>
        /// Returns the last styled column; the extra column index the worksheet reports is
        /// discarded.
        /// </summary>
        internal int LastNonEmptyStyleColumn()
        {
            int columnIndexLastItemsColumn;
            return worksheet.LastNonEmptyStyleColumn(out columnIndexLastItemsColumn);
        }

        /// <summary>
        /// Returns the first styled column; the row the worksheet reports with it is discarded.
        /// </summary>
        internal int FirstNonEmptyStyleColumn()
        {
            int row;
            return worksheet.FirstNonEmptyStyleColumn(out row);
        }

        internal int FirstNonEmptyStyleRow()
        {
            return worksheet.FirstNonEmptyStyleRow();
        }


        #region ICellStyleQuery Members


        /// <summary>
        /// The ICellStyleQuery members forward directly to the worksheet, without index checks.
        /// </summary>
        bool ICellStyleQuery.HasCellGotDirectStyle(int rowIndex, int columnIndex)
        {
            return worksheet.HasDirectStyleInfo(rowIndex, columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int columnIndex)
        {
            return worksheet.HasAnyCellInColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int rowIndex)
        {
            return worksheet.HasAnyCellInRowGotStyle(rowIndex);
        }

        bool ICellStyleQuery.HasColumnGotColumnStyle(int columnIndex)
        {
            return worksheet.HasColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasRowGotRowStyle(int rowIndex)
        {
            return worksheet.HasRowGotStyle(rowIndex);
        }

        int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return worksheet.NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return worksheet.PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        #endregion

        /// <summary>
        /// Clears the id of one filtered row.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void RemoveFilterRowFormats(int rowIndex)
        {
            this.filteredRowStyleIds[rowIndex] = null;
        }

        #region IFilteredRowSupport3 Members

        /// <summary>
        /// Suspends shifting of filteredRowStyleIds by AddRows and RemoveRows until
        /// ResumeFilterInfoChanging.
        /// </summary>
        void IFilteredRowSupport3.IgnoreFilterInfoChanging()
        {
            this.ignoreFilteredInfoChanging = true;
        }

        void IFilteredRowSupport3.ResumeFilterInfoChanging()
        {
            this.ignoreFilteredInfoChanging = false;
        }

        #endregion

        #region Alternate style handle helpers
        /// <summary>
        /// True when any alternating slot holds an id.
        /// </summary>
        private bool IsSettingAlternatingStyle()
        {
            return HasDifferentItem(this.alternatingStyleIds, int.MinValue);
        }

        private bool HasDifferentItem(int[] intArray, int value)
        {
            for (int i = 0; i < intArray.Length; i++)
            {
                if (intArray[i] != value)
                {
                    return true;
                }
            }
            return false;
        }




        /// <summary>
        /// Overwrites every element of the array with value.
        /// </summary>
        private void FillArrayItems(int[] intArray, int value)
        {
            for (int i = 0; i < intArray.Length; i++)
            {
                intArray[i] = value;
            }
        }


        #endregion

        #region for saveOp. bug 38043
        /// <summary>
        /// Empties and drops the legacy buffers once their styles live in the worksheet.
        /// filteredRowInfo is not among them; AttachWorkSheet clears it separately.
        /// </summary>
        private void ClearStyleinfos()
        {
            if (rowInfo != null)
            {
                rowInfo.Clear();
                rowInfo = null;
            }

            if (columnInfo != null)
            {
                columnInfo.Clear();
                columnInfo = null;
            }

            if (cellInfo != null)
            {
                cellInfo.Reset();
                cellInfo = null;
            }

            if (alterList != null)
            {
                alterList.Clear();
                alterList = null;
            }

            if (parseFormats != null)
            {
                parseFormats.Reset();
                parseFormats = null;
            }
        }
        #endregion

        #region internal method for spread RemapValues();

        /// <summary>
        /// Copies another model's styles into this worksheet. The worksheet copy produces an id map
        /// that is used to translate this model's alternating and filtered ids, which are copied as
        /// source ids first. namedStyles is set to null before RemapStyleIds, so that step skips
        /// named style remapping, and afterwards it is rebuilt from clones of the source's styles.
        /// Legacy conditional formats are copied last.
        /// </summary>
        internal void CopyFrom(WorksheetStyleModel source)
        {
            int[] srcIds;
            int[] destIds;

            ((Worksheet)source.worksheet).SpreadWinStyleCopyTo(this.worksheet, out srcIds, out destIds);

            // Slots and filtered ids still hold source workbook ids at this point; RemapStyleIds
            // translates them below.
            if (source.alternatingCount > 0)
            {
                this.alternatingCount = source.alternatingCount;
                this.alternatingStyleIds = new int[source.alternatingCount];
                Array.Copy(source.alternatingStyleIds, this.alternatingStyleIds, source.alternatingCount);
            }

            if (source.filteredRowStyleIds != null)
            {
                this.filteredRowStyleIds = new SparseArray2(source.filteredRowStyleIds.Length);
                Array.Copy((object[])source.filteredRowStyleIds, (object[])this.filteredRowStyleIds, source.filteredRowStyleIds.Length);
            }

            bool sourceModelHasDifferentNamedStyle = source.namedStyles != null;

            if (sourceModelHasDifferentNamedStyle)
                this.namedStyles = null;

            RalraNo sourceSpread = source.worksheet.View != null ? source.worksheet.View.RalraNo : null;
            NamedStyleCollection srcNamedSytel = sourceSpread != null ? sourceSpread.NamedStyles : null;


            this.RemapStyleIds(srcIds, srcNamedSytel );

            if (sourceModelHasDifferentNamedStyle)
            {
                namedStyles = new NamedStyleCollection((SpreadWorkbook)this.worksheet.SpreadBook);
                namedStyles.AddRange(source.namedStyles.CloneStyles());
            }

            this.CopyOldCFStylesToWorksheet(source);
        }

        /// <summary>
        /// Swaps the worksheet and returns the previous one. If an old worksheet exists, its row,
        /// column, cell, parse format and alternating styles are copied into the legacy buffers and
        /// cleared from it. The new worksheet is then attached and the buffered sheet default,
        /// rows, columns, cells, parse formats, alternating and filtered styles are replayed into
        /// it. The buffers are cleared afterwards. Passing the current worksheet does nothing.
        /// </summary>
        internal SpreadWorksheetAdapter AttachWorkSheet(SpreadWorksheetAdapter changingWorksheet, NamedStyleCollection nscCollection = null)
        {
            SpreadWorksheetAdapter oldWorksheet = worksheet;

            if (!(changingWorksheet == worksheet))
            {
                if (worksheet != null)
                {
                    this.parseFormats = new SparseMatrix(rowCount, columnCount);
                    rowInfo = new SparseArray2(rowCount);
                    columnInfo = new SparseArray2(columnCount);

                    cellInfo = new SparseMatrix(rowCount, columnCount);

                    CopyRowStylesFromWorksheet(rowInfo);
                    worksheet.ClearStyleData(0, -1, rowCount, -1);

                    CopyColumnStylesFromWorksheet(columnInfo);
                    worksheet.ClearStyleData(-1, 0, -1, columnCount);

                    CopyCellStylesFromWorksheet(cellInfo, parseFormats, true);
                    worksheet.ClearStyleData(0, 0, rowCount, columnCount);


                    alterList = CopyAlterStylesFromWorksheet();

                }

                this.setWorkSheet(changingWorksheet);

                // A given collection becomes the view's named styles, and this model's own unbound
                // collection is moved to that collection's workbook.
                if (nscCollection != null && worksheet.ActiveView != null)
                {
                    worksheet.ActiveView.NamedStyles = nscCollection;

                    if (namedStyles != null && (namedStyles != nscCollection) && namedStyles.workbook == null)
                        namedStyles.SwapWorkbook(nscCollection.workbook);
                }

                if (sheetInfo != null)
                {
                    AddStyle(sheetInfo, -1, -1);
                    sheetInfo = null;
                }

                CopyRowStylesToWorksheet(rowInfo);
                CopyColumnStylesToWorksheet(columnInfo);
                CopyCellStylesToWorksheet(cellInfo);
                CopyParseFormatsToWorksheet(parseFormats);
                CopyAlterStylesToWorksheet(alterList);

                CopyFilteredStyleToWorksheet(filteredRowInfo);
                if (filteredRowInfo != null)
                {
                    filteredRowInfo.Clear();
                }

                if (alterList != null)
                {
                    alterList.Clear();
                }
                alterList = null;

                // After replay the buffers are dropped, so a later attach with no old worksheet
                // has nothing to replay.
                ClearStyleinfos();
                this.UpdateStyleForParentModel();
            }
            return oldWorksheet;
        }

        /// <summary>
        /// Loads a legacy model of the same size. It throws ArgumentException when the row or
        /// column counts differ. Fresh conditional format stores are made and everything is cleared
        /// without events. Named styles are copied before the rows, columns and cells that
        /// reference them by name, followed by parse formats, alternating, filtered and conditional
        /// styles and the sheet default.
        /// </summary>
        internal void AttachModel(DefaultSheetStyleModel model)
        {
            if (model != null)
            {
                String errMsg = SpreadResources.Strings.GetString("RalraNo.InvalidStyleSize");
                if (model.RowCount != this.RowCount)
                {
                    errMsg = String.Format(errMsg, "Row", this.RowCount);
                    throw (new ArgumentException(errMsg));
                }
                if (model.ColumnCount != this.ColumnCount)
                {
                    errMsg = String.Format(errMsg, "Column", this.ColumnCount);
                    throw (new ArgumentException(errMsg));
                }

                this.conditionalFormatRowInfo = new SparseArray2(RowCount);
                this.conditionalFormatColumnInfo = new SparseArray2(ColumnCount);
                this.conditionalFormatCellInfo = new SparseMatrix(RowCount, ColumnCount);

                this.ClearInternal(-1, -1, -1, -1, false);
                this.CopyNamedStyles(model.NamedStyles);
                this.CopyRowStylesToWorksheet(model.rowInfo);
                this.CopyColumnStylesToWorksheet(model.columnInfo);
                this.CopyCellStylesToWorksheet(model.cellInfo);
                this.CopyParseFormatsToWorksheet(model.parseFormats);

                this.CopyAlterStylesToWorksheet(model);
                this.CopyFilteredStyleToWorksheet(model.filteredRowInfo);
                this.CopyOldCFStylesToWorksheet(model);

                if (model.sheetInfo2 != null)
                {
                    this.AddStyle(model.sheetInfo2, -1, -1);
                }

                // Walks the legacy model's parent chain and sets to null the first Parent that is
                // a WorksheetStyleModel. If model.Parent is itself one, model.Parent becomes null
                // and so does this model's parent below.
                var modelParent = model;
                while (modelParent.Parent != null)
                {
                    if (modelParent.Parent is WorksheetStyleModel)
                    {
                        modelParent.Parent = null;
                        break;
                    }

                    modelParent = modelParent.Parent as DefaultSheetStyleModel;

                    if (modelParent == null) break;
                }

                this.Parent = model.Parent;
            }
        }
        #endregion

        /// <summary>
        /// Same test as IsSettingAlternatingStyle, with a guard for a null or empty array.
        /// </summary>
        internal bool HasAlternatingStyles()
        {
            if (alternatingStyleIds == null || alternatingStyleIds.Length == 0)
                return false;

            int[] i_array = alternatingStyleIds;

            for (int i = 0, count = i_array.Length; i < count; i++)
            {
                if (i_array[i] != int.MinValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the current id for slot alterIndex. An id that carries a workbook name is
        /// resolved again by that name through the worksheet, falling back to the stored id when
        /// the name is not found. An index outside the slots gives int.MinValue.
        /// </summary>
        internal int GetAlternatingRowStyleId(int alterIndex)
        {
            if (alterIndex >= 0 && alterIndex < this.alternatingCount)
            {
                int styleindex = alternatingStyleIds[alterIndex];

                string name;

                if (styleindex != int.MinValue && this.worksheet.SpreadBook.TryGetName(styleindex, out name))
                {
                    var id = this.worksheet.FindStyleIdByName(name);
                    if (id != int.MinValue)
                        return id;
                }

                return styleindex;
            }
            return int.MinValue;
        }

        /// <summary>
        /// Raises the cell-changed event, the second change event, or both, over the given range.
        /// rowCount and columnCount default to one cell.
        /// </summary>
        internal void FireChangedEvent(int row, int column, bool fireCellChanged, bool fireImeChange, int flagStyleChange = -1, int rowCount = 1, int columnCount = 1)
        {
            if (fireCellChanged)
            {
                this.FireChanged(row, column, rowCount, columnCount, flagStyleChange);
            }
            if (fireImeChange)
            {
                this.FireChangedEvent2(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
            }
        }

        /// <summary>
        /// Writes a raw style id to the worksheet; numberFormatChanged is passed through.
        /// </summary>
        internal void SetStyleId(int row, int column, int styleId, bool numberFormatChanged)
        {
            this.worksheet.SetDirectStyleId(row, column, styleId, numberFormatChanged);
        }

        /// <summary>
        /// Reads the worksheet's style id and resolves it through its name, as GetStyleId(int)
        /// does.
        /// </summary>
        internal int GetStyleId(int row, int column)
        {
            int styleId = this.worksheet.GetStyleId(row, column);
            return this.GetStyleId(styleId);
        }

        /// <summary>
        /// An id with a workbook name is replaced by the worksheet's id for that name; int.MinValue
        /// and nameless ids are returned unchanged.
        /// </summary>
        internal int GetStyleId(int styleId)
        {
            string styleName;

            if (styleId != int.MinValue && this.worksheet.SpreadBook.TryGetName(styleId, out styleName))
            {
                return this.worksheet.FindStyleIdByName(styleName);
            }
            return styleId;
        }

        /// <summary>
        /// Returns the parent's style id when the parent holds one, and int.MinValue otherwise.
        /// </summary>
        internal int GetParentStyleId()
        {
            if (this.parent != null && this.parent is IStyleIdHolder)
            {
                return ((IStyleIdHolder)this.parent).StyleId;
            }
            return int.MinValue;
        }

        internal void UpdateParentStyleId()
        {
            this.UpdateStyleForParentModel();
        }

        /// <summary>
        /// Attaches the new worksheet without copying styles, unlike AttachWorkSheet, and then
        /// refreshes the parent's style id.
        /// </summary>
        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet newWorksheet)
        {
            this.setWorkSheet(newWorksheet as SpreadWorksheetAdapter);
            this.UpdateStyleForParentModel();
        }

        /// <summary>
        /// Translates stored ids into the target workbook's ids: mapStyleIds[old] gives the new id,
        /// and each remapped alternating or filtered id adds a reference. For example, slot id 4
        /// with mapStyleIds[4] = 9 becomes 9. Negative ids, including the empty int.MinValue, are
        /// left unchanged. Named styles are remapped too, unless the collection is the given spread
        /// collection, with the worksheet's parent style cleared before and updated after.
        /// </summary>
        internal void RemapStyleIds(int[] mapStyleIds, NamedStyleCollection spreadNamedStyles)
        {
            if (namedStyles != null && namedStyles != spreadNamedStyles)
            {
                this.worksheet.ClearParentStyle();
                namedStyles.RemapWorkbook(this.worksheet.SpreadBook, mapStyleIds);
                this.worksheet.UpdateParentStyleId();
            }

            int altCount;
            for (altCount = 0; altCount < this.AltRowCount; altCount++)
            {
                if (this.alternatingStyleIds[altCount] >= 0)
                {
                    this.alternatingStyleIds[altCount] = mapStyleIds[this.alternatingStyleIds[altCount]];
                    this.worksheet.SpreadBook.IncreaseRefCount(this.alternatingStyleIds[altCount]);
                }
            }

            int row = this.filteredRowStyleIds.GetNextNonNull(-1);

            while (row != -1)
            {
                int styleId = (int)this.filteredRowStyleIds[row];
                if (styleId >= 0)
                {
                    this.filteredRowStyleIds[row] = styleId = mapStyleIds[styleId];
                    this.worksheet.SpreadBook.IncreaseRefCount(styleId);
                }
                row = this.filteredRowStyleIds.GetNextNonNull(row);
            }
        }
        #region Implementation of ISheetStyleModelTableSupport

        /// <summary>
        /// When both row and column are out of range, a new empty StyleInfo is returned and
        /// destInfo is ignored. Otherwise the worksheet's higher composite format is converted into
        /// destInfo, which is created when null.
        /// </summary>
        StyleInfo ISheetStyleModelTableSupport.GetHigherCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            bool haveValidRow = 0 <= row && row < this.rowCount;
            bool haveValidColumn = 0 <= column && column < this.columnCount;

            if (haveValidRow || haveValidColumn)
            {
                StyleFormat sf = this.worksheet.GetHigherCompositeStyleInfo(row, column, altIndex);

                if (destInfo == null)
                    destInfo = new StyleInfo();

                this.worksheet.SpreadBook.ConvertToStyleInfo(ref sf, destInfo);

                return destInfo;
            }
            return new StyleInfo();
        }

        /// <summary>
        /// Validates all three indexes, including altIndex, then converts the worksheet's lower
        /// composite format into destInfo, which is created when null.
        /// </summary>
        StyleInfo ISheetStyleModelTableSupport.GetLowerCompositeStyleInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            if (row < -1 || row >= this.rowCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex3"), row.ToString(), (this.rowCount - 1).ToString()));
            }
            else if (column < -1 || column >= this.columnCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex5"), column.ToString(), (this.columnCount - 1).ToString()));
            }
            else if (altIndex < -1 || altIndex >= this.alternatingCount)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidAltIndex"), altIndex.ToString(), (this.alternatingCount - 1).ToString()));
            }

            StyleFormat sf = this.worksheet.GetLowerCompositeStyleInfo(row, column, altIndex);

            if (destInfo == null)
                destInfo = new StyleInfo();

            this.worksheet.SpreadBook.ConvertToStyleInfo(ref sf, destInfo);

            return destInfo;
        }
        #endregion

        /// <summary>
        /// Runs after binary deserialization. Unless the flag says to skip it, this builds a
        /// worksheet sized from the deserialized counts and replays the buffered styles through
        /// AttachWorkSheet. The flag is then reset for the next load.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (!ignoreCreateWorksheet)
            {
                AttachWorkSheet(WorksheetFactory.CreateSizedWorksheet(rowCount != 0 ? rowCount : derializedRowCount, columnCount != 0 ? columnCount : derializedColumnCount, null, LegacyBehaviors.All));
            }

            ignoreCreateWorksheet = false;
        }

        /// <summary>
        /// Looks up the id of the style named "DataAreaDefault" in the given worksheet and stores
        /// it in styleId.
        /// </summary>
        void IStyleIdHolder.UpdateStyleId(SpreadWorksheet worksheet)
        {
            this.styleId = worksheet.FindStyleIdByName("DataAreaDefault");
        }

        int IStyleIdHolder.StyleId
        {
            get
            {
                return this.styleId;
            }
        }

        void IStyleIdHolder.ClearStyleId()
        {
            this.styleId = int.MinValue;
        }

        /// <summary>
        /// Lets callers set the one-shot flag before a save, so the next reader skips creating a
        /// worksheet.
        /// </summary>
        bool ISupportIgnoreCreateWorksheetDuringSerialize.IgnoreCreateWorksheet
        {
            get
            {
                return this.ignoreCreateWorksheet;
            }
            set
            {
                this.ignoreCreateWorksheet = value;
            }
        }
    }


}
