/*
 * Adapts one header or footer part of a spreadsheet worksheet to the sheet style model interfaces,
 * so the part's sheet-wide default, row, column and cell styles are read and written through that
 * part's own storage. The mode given at construction picks the part: Multiple selects the row
 * header, Single the column footer, and any other value the column header. AttachWorksheet and
 * ChangeWorksheet repeat that choice whenever a new worksheet arrives. Style writes made by this
 * class go through SetDirectInfo, which stores the style and raises Changed. Styles round-trip
 * either as XML through Serialize and Deserialize, or through binary serialization, where a
 * snapshot held in the loaded fields is replayed by AttachWorksheet once a worksheet is attached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread.Model
{
    [Serializable()]
    internal sealed class SubDefaultSheetStyleModel : ISheetStyleModel, IRangeSupport, ISerializeSupport,  System.Runtime.Serialization.ISerializable,ICellStyleQuery ,IOptimizedEnumerationSupport2, IOptimizedEnumerationSupport
    {
        #region Fields

        /// <summary>
        /// Chooses which part of _worksheet backs this model. It is read again each time a
        /// worksheet is attached or changed, and both serialization formats write it.
        /// </summary>
        SelectionMode2 _modelType = SelectionMode2.None;
        /// <summary>
        /// The owning worksheet. It is null after the parameterless or deserialization constructor
        /// until a worksheet is attached, and Deserialize checks that before building one itself.
        /// </summary>
        internal GrapeCity.Spreadsheet.Worksheet _worksheet;
        /// <summary>
        /// The header or footer part that all style reads and writes go to. It is derived from
        /// _worksheet and _modelType and is never set on its own.
        /// </summary>
        private GrapeCity.Spreadsheet.Worksheet _subWorksheet;

        const int _saveVersion = 0;
        /// <summary>
        /// When false, XML output also records the model type and the part's row and column counts,
        /// and both load paths create a fresh worksheet. When true, neither load path creates one,
        /// so a worksheet must already be attached before XML styles are applied, or must be
        /// attached later for the binary snapshot to be replayed.
        /// </summary>
        internal bool ignoreCreateWorksheetWhenSerialize = false;

        /// <summary>
        /// Snapshot of the default, row, column and cell styles. The binary deserialization
        /// constructor fills it, and AttachWorksheet consumes it and then clears it. GetObjectData
        /// also uses these fields as scratch while writing and clears them afterwards.
        /// </summary>
        StyleInfo loadedSheetInfo;
        SparseArray2 loadedRowInfo;
        SparseArray2 loadedColumnInfo;
        SparseMatrix loadedCellInfo;

        [NonSerialized()]
        SheetStyleModelEventHandler changed;

        #endregion

        internal SubDefaultSheetStyleModel()
        {
        }

        /// <summary>
        /// Binds to the worksheet at once and picks the part from subModelType. The worksheet must
        /// not be null because its parts are read here.
        /// </summary>
        public SubDefaultSheetStyleModel(GrapeCity.Spreadsheet.Worksheet worksheet, SelectionMode2 subModelType)
        {
            _worksheet = worksheet;
            _modelType = subModelType;
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    _subWorksheet = _worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
                case SelectionMode2.Single:
                    _subWorksheet = _worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
                    break;
                default:
                    _subWorksheet = _worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
            }
        }


        public event SheetStyleModelEventHandler Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                changed += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                changed -= value;
            }
        }

        /// <summary>
        /// SelectionStyleChanged is reported to listeners as CellsUpdated for the same range, so
        /// handlers never receive it from this method. Any other type passes through unchanged.
        /// </summary>
        internal void FireChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type, int flagStyleChange = 0)
        {
            if (type == SheetStyleModelEventType.SelectionStyleChanged)
                OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated, 0));
            else
                OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, type));
        }

        private void OnChanged(SheetStyleModelEventArgs e)
        {
            if (changed != null)
                changed(this, e);
        }

        /// <summary>
        /// Binds to a new worksheet, reselects the part, then replays the snapshot left by the
        /// binary deserialization constructor. Each entry goes through SetDirectInfo, so every
        /// replayed style raises Changed. The sheet-wide default is always written, even when the
        /// snapshot holds none.
        /// </summary>
        internal void AttachWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            _worksheet = worksheet;
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    _subWorksheet = _worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
                case SelectionMode2.Single:
                    _subWorksheet = _worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
                    break;
                default:
                    _subWorksheet = _worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
            }

            ISheetStyleModel model = this;
            // Row -1 together with column -1 addresses the sheet-wide default style.
            model.SetDirectInfo(-1, -1, loadedSheetInfo);

            // SeekNextValue moves block to the next used index and returns its value. Starting
            // from -1 it yields the first entry, and the loop stops when block comes back as -1.
            // Each entry becomes a row style, with column -1 meaning the whole row.
            if (loadedRowInfo != null && loadedRowInfo.UsedLength > 0)
            {
                var block = -1;
                var obj = loadedRowInfo.SeekNextValue(ref block);
                while (block != -1)
                {
                    model.SetDirectInfo(block, -1, obj as StyleInfo);
                    obj = loadedRowInfo.SeekNextValue(ref block);
                }
            }

            // Same walk as for rows, but each entry becomes a column style, with row -1 meaning
            // the whole column.
            if (loadedColumnInfo != null && loadedColumnInfo.UsedLength > 0)
            {
                var block = -1;
                var obj = loadedColumnInfo.SeekNextValue(ref block);
                while (block != -1)
                {
                    model.SetDirectInfo(-1, block, obj as StyleInfo);
                    obj = loadedColumnInfo.SeekNextValue(ref block);
                }
            }

            // Walks the matrix's used rows, and within each row its used columns, both searches
            // starting from -1. One cell style is written per occupied cell, and an entry that is
            // not a StyleInfo is passed on as null.
            if (loadedCellInfo != null && loadedCellInfo.UsedRows > 0)
            {
                int blockR = loadedCellInfo.FindNextRow(-1);
                while (blockR != -1)
                {
                    int blockC = loadedCellInfo.FindNextColumn(blockR, -1);
                    while (blockC != -1)
                    {
                        object obj = loadedCellInfo[blockR, blockC];
                        model.SetDirectInfo(blockR, blockC, obj as StyleInfo);
                        blockC = loadedCellInfo.FindNextColumn(blockR, blockC);

                    }
                    blockR = loadedCellInfo.FindNextRow(blockR);
                }
            }

            // Dropping the snapshot stops a later attach from replaying it again over newer
            // styles.
            loadedSheetInfo = null;
            loadedRowInfo = null;
            loadedColumnInfo = null;
            loadedCellInfo = null;
        }

        /// <summary>
        /// Rebinds to another worksheet and reselects the part, without replaying any snapshot or
        /// raising Changed.
        /// </summary>
        internal void ChangeWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            _worksheet = worksheet;
            switch (_modelType)
            {
                case SelectionMode2.Multiple:
                    _subWorksheet = _worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
                case SelectionMode2.Single:
                    _subWorksheet = _worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
                    break;
                default:
                    _subWorksheet = _worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
                    break;
            }
        }

        /// <summary>
        /// Alternating row styles are not kept by this model: the count always reads 1 and
        /// assignments are dropped.
        /// </summary>
        int ISheetStyleModel.AltRowCount
        {
            get
            {
                return 1;
            }
            set
            {
                // ignore, not supported.
            }
        }

        bool ISheetStyleModel.IsEmpty()
        {
            return _subWorksheet.IsStorageEmpty(false);
        }

        bool ISheetStyleModel.IsRowUsed(int row)
        {
            return _subWorksheet.IsRowUsed(false, row);
        }

        /// <summary>
        /// altIndex is ignored because this model holds no alternating row styles.
        /// </summary>
        StyleInfo ISheetStyleModel.GetCompositeInfo(int row, int column, int altIndex, StyleInfo destInfo)
        {
            bool dummy;
            return GetCompositeInfo(row, column, destInfo, out dummy);
        }

        /// <summary>
        /// Fills destInfo, or a new StyleInfo when it is null, with the composite style built from
        /// the part's stored styles only, passing -1 as the third lookup argument. wrapText is
        /// filled by the same lookup. destInfo is reset first when it holds anything, so no stale
        /// property survives the copy.
        /// </summary>
        internal StyleInfo GetCompositeInfo(int row, int column, StyleInfo destInfo, out bool wrapText)
        {
            if (destInfo == null)
                destInfo = new StyleInfo();
            else
                if (!destInfo.IsEmpty)
                    destInfo.Reset();
            StyleInfo resultInfo = _subWorksheet.GetCompositeStyleInfoFromModelOnly(row, column, -1, out wrapText) as StyleInfo; //resultInfo only contains the Model Only Style Info.

            destInfo.CopyFrom(resultInfo);
            return destInfo;
        }

        /// <summary>
        /// With a null destInfo, the stored style is returned as the part hands it back, or null
        /// when none is stored. With a destInfo, it is filled from the stored style, or reset when
        /// none exists. That same destInfo is then returned, so in this case the caller never gets
        /// null.
        /// </summary>
        StyleInfo ISheetStyleModel.GetDirectInfo(int row, int column, StyleInfo destInfo)
        {
            object obj = _subWorksheet.GetDirectStyleInfo(row, column);
            if (destInfo == null)
            {
                if (obj is StyleInfo)
                    return (StyleInfo)obj;
                else
                    return null;
            }

            if (obj is StyleInfo)
                destInfo.CopyFrom(obj);
            else
                if (!destInfo.IsEmpty)
                    destInfo.Reset();

            return destInfo;
        }

        StyleInfo ISheetStyleModel.GetDirectAltRowInfo(int index, StyleInfo destInfo)
        {
            return null;
        }

        /// <summary>
        /// Stores info at (row, column), where -1 stands for all rows or all columns. It then
        /// raises CellsUpdated for a 1 by 1 range at those indices, even when one of them is -1.
        /// AttachWorksheet, Deserialize and Import_CorrectRenderer all write through here.
        /// </summary>
        void ISheetStyleModel.SetDirectInfo(int row, int column, StyleInfo info)
        {
            _subWorksheet.SetStyleInfo(row, column, info);
            FireChanged(row, column, 1, 1, SheetStyleModelEventType.CellsUpdated);
            return;
        }

        void ISheetStyleModel.SetDirectAltRowInfo(int index, StyleInfo info)
        {
            return;
        }

        /// <summary>
        /// Inserting, removing, copying, moving or swapping rows and columns leaves the stored
        /// styles untouched; of the range operations, only Clear acts.
        /// </summary>
        void IRangeSupport.AddRows(int row, int rowCount)
        {
        }

        void IRangeSupport.AddColumns(int column, int columnCount)
        {
        }

        void IRangeSupport.RemoveRows(int row, int rowCount)
        {
        }
        void IRangeSupport.RemoveColumns(int column, int columnCount)
        {
        }

        /// <summary>
        /// Removes every kind of style in the range from the part, then reports the whole range as
        /// updated.
        /// </summary>
        void IRangeSupport.Clear(int row, int column, int rowCount, int columnCount)
        {
            _subWorksheet.Clear(row, column, rowCount, columnCount, ManipulationOptions.AllStyle);
            FireChanged(row, column, rowCount, columnCount, SheetStyleModelEventType.CellsUpdated);
        }
        void IRangeSupport.Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {
        }
        void IRangeSupport.Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount,
           int columnCount)
        {
        }

        void IRangeSupport.Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount,
            int columnCount)
        {
        }

        /// <summary>
        /// Writes the part's styles as XML inside the element the caller has opened. The order is
        /// the default style, then column styles, row styles and cell styles. Each group is wrapped
        /// in ColumnStyles, RowStyles or CellStyles only when it has at least one entry. The method
        /// always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            bool wroteColumns = false;
            bool wroteRows = false;
            bool wroteCells = false;
            int directStyleId;
            var styleInfo = new StyleInfo();
            XmlTextWriter writer = w;
            ISheetStyleModel model = this;
            var sheet = _subWorksheet;
            w.WriteAttributeString("ignoreCreateWorksheet", ignoreCreateWorksheetWhenSerialize.ToString(CultureInfo.InvariantCulture));

            // Deserialize needs these attributes to build a worksheet of the right size. They hold
            // the part's own row and column counts, and they are left out when the flag is set.
            if (!ignoreCreateWorksheetWhenSerialize)
            {
                w.WriteAttributeString("modelType", ((int)_modelType).ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("rows", sheet.RowCount.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("columns", sheet.ColumnCount.ToString(CultureInfo.InvariantCulture));
            }

            //[Default]
            StyleInfo info = (StyleInfo)model.GetDirectInfo(-1, -1, null);
            // The DefaultStyle element is written only when a default exists and has some property
            // set.
            if (info != null && !info.IsEmpty)
            {
                Serializer.SerializeObject(info, "DefaultStyle", w, System.Reflection.Assembly.GetExecutingAssembly());
            }

            //[ColumnStyles]
            var intervals = sheet.GetColumnStyleIntervals();
            // Each interval is an inclusive start and end index sharing one style, so the style id
            // is looked up once, at the start index. An int.MinValue result means the interval has
            // no direct style and is skipped.
            for (int i = 0, length = intervals.Count; i < length; i++)
            {
                var interval = intervals[i];
                var start = interval.Item1;
                var end = interval.Item2;
                directStyleId = sheet.GetDirectStyleId(-1, start);

                if (directStyleId != int.MinValue)
                {
                    styleInfo = sheet.GetStyleInfo(directStyleId, false) as StyleInfo;
                    // The wrapper is opened on the first styled interval, so a part with no column
                    // styles writes no empty ColumnStyles element.
                    if (wroteColumns == false)
                    {
                        writer.WriteStartElement("ColumnStyles");
                        wroteColumns = true;
                    }
                    // The interval is expanded into one element per index. For example, an
                    // interval from 2 to 4 writes ColumnStyle elements with Index 2, 3 and 4, each
                    // carrying the same style.
                    for (var index = start; index <= end; index++)
                    {
                        writer.WriteStartElement("ColumnStyle");
                        writer.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));

                        Serializer.SerializeObject(styleInfo, null, w, System.Reflection.Assembly.GetExecutingAssembly());
                        writer.WriteEndElement();
                    }
                }
            }
            if (wroteColumns)
            {
                writer.WriteEndElement();
            }

            //[RowStyles]
            intervals = sheet.GetRowStyleIntervals();
            // Same scheme as the columns, except that each interval's style is looked up at
            // (start, -1) and one RowStyle is written per index.
            for (int i = 0, length = intervals.Count; i < length; i++)
            {
                var interval = intervals[i];
                var start = interval.Item1;
                var end = interval.Item2;
                directStyleId = sheet.GetDirectStyleId(start, -1);

                if (directStyleId != int.MinValue)
                {
                    styleInfo = sheet.GetStyleInfo(directStyleId, false) as StyleInfo;
                    if (wroteRows == false)
                    {
                        writer.WriteStartElement("RowStyles");
                        wroteRows = true;
                    }
                    for (var index = start; index <= end; index++)
                    {
                        writer.WriteStartElement("RowStyle");
                        writer.WriteAttributeString("Index", index.ToString(CultureInfo.InvariantCulture));

                        Serializer.SerializeObject(styleInfo, null, w, System.Reflection.Assembly.GetExecutingAssembly());
                        writer.WriteEndElement();
                    }
                }
            }
            if (wroteRows)
            {
                writer.WriteEndElement();
            }

            //[CellStyles]
            var enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.CellStyles);
            // The enumerator yields a style id per visited cell, with -1 meaning the cell has no
            // style. Each styled cell becomes a CellStyle element with its Row and Column.
            while (enumerator.MoveNext())
            {
                directStyleId = enumerator.Current;
                if (directStyleId != -1)
                {
                    styleInfo = sheet.GetStyleInfo(directStyleId, false) as StyleInfo;
                    if (wroteCells == false)
                    {
                        writer.WriteStartElement("CellStyles");
                        wroteCells = true;
                    }
                    writer.WriteStartElement("CellStyle");
                    writer.WriteAttributeString("Row", enumerator.RowIndex.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("Column", enumerator.ColumnIndex.ToString(CultureInfo.InvariantCulture));

                    Serializer.SerializeObject(styleInfo, null, w, System.Reflection.Assembly.GetExecutingAssembly());
                    writer.WriteEndElement();
                }
            }
            if (wroteCells)
            {
                writer.WriteEndElement();
            }

            return true;
        }

        /// <summary>
        /// Reads the XML that Serialize writes and applies each style through SetDirectInfo, so
        /// each one raises Changed. Groups may come in any order, but ColumnStyle, RowStyle and
        /// CellStyle are only taken inside their wrapper elements. The method returns false when a
        /// required attribute is absent, and styles read before that point stay applied.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            bool needRead = true;
            bool inColumns = false;
            bool inRows = false;
            bool inCells = false;

            object obj;
            int row = -1;
            int column = -1;

            ISheetStyleModel model = this;
            // An empty element carries no styles, and its attributes are not read, so no worksheet
            // is created.
            if (r.IsEmptyElement)
            {
                return true;
            }

            //create
            if (_worksheet == null && r.MoveToAttribute("ignoreCreateWorksheet") && !XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture)))
            {
                // Reached only when no worksheet is attached and ignoreCreateWorksheet is present
                // and false. A missing modelType keeps the current _modelType.
                if (r.MoveToAttribute("modelType"))
                {
                    _modelType = (SelectionMode2)(XmlConvert.ToInt32(r.Value));
                }

                var worksheet = WorksheetFactory.CreateWorksheet(null);
                var rows = 0;
                var columns = 0;
                // rows is required; columns may be absent, in which case it stays 0.
                if (r.MoveToAttribute("rows"))
                { rows = XmlConvert.ToInt32(r.Value); }
                else
                    return false;
                if (r.MoveToAttribute("columns"))
                { columns = XmlConvert.ToInt32(r.Value); }
                // The counts go where the mode points. For Single and None, rows set the chosen
                // part's row count and columns set the worksheet's column count. For Multiple,
                // columns set the row header's column count and rows set the worksheet's row
                // count. Any other mode sizes nothing.
                switch (_modelType)
                {
                    case SelectionMode2.Single:
                        (worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet).SetRowCount(rows, false);
                        worksheet.ColumnCount = columns;
                        break;
                    case SelectionMode2.None:
                        (worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet).SetRowCount(rows, false);
                        worksheet.ColumnCount = columns;
                        break;
                    case SelectionMode2.Multiple:
                        (worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet).ColumnCount = columns;
                        worksheet.RowCount = rows;
                        break;
                }
                // Attaching selects _subWorksheet, which the style writes below rely on, and also
                // replays any pending binary snapshot.
                AttachWorksheet(worksheet);
            }

            // When needRead is false, the condition assigns true and evaluates to true, so one
            // pass runs without calling Read. The next pass therefore examines the current node
            // instead of advancing past it; needRead is cleared after each nested style
            // deserialization.
            while (needRead ? r.Read() : needRead = true)
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        #region Element
                        // DefaultStyle is accepted at any depth and applied as the sheet-wide
                        // style, with row and column -1.
                        if (r.Name.Equals("DefaultStyle"))
                        {
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (obj != null)
                                model.SetDirectInfo(-1, -1, (StyleInfo)obj);
                            needRead = false;
                        }
                        else if (r.Name.Equals("ColumnStyles"))
                        {
                            inColumns = true;
                        }
                        else if (inColumns && r.Name.Equals("ColumnStyle"))
                        {
                            // A ColumnStyle without Index makes the whole read return false.
                            if (r.MoveToAttribute("Index"))
                            { column = XmlConvert.ToInt32(r.Value); }
                            else
                                return false;
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (obj != null)
                                model.SetDirectInfo(-1, column, (StyleInfo)obj);
                            needRead = false;
                        }
                        else if (r.Name.Equals("RowStyles"))
                        {
                            inRows = true;
                        }
                        else if (inRows && r.Name.Equals("RowStyle"))
                        {
                            if (r.MoveToAttribute("Index"))
                            { row = XmlConvert.ToInt32(r.Value); }
                            else
                                return false;
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (obj != null)
                                model.SetDirectInfo(row, -1, (StyleInfo)obj);
                            needRead = false;
                        }
                        else if (r.Name.Equals("CellStyles"))
                        {
                            inCells = true;
                        }
                        else if (inCells && r.Name.Equals("CellStyle"))
                        {
                            // Both Row and Column are required, and the style is stored at exactly
                            // that cell.
                            if (r.MoveToAttribute("Row"))
                            { row = XmlConvert.ToInt32(r.Value); }
                            else
                                return false;
                            if (r.MoveToAttribute("Column"))
                            { column = XmlConvert.ToInt32(r.Value); }
                            else
                                return false;
                            obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(StyleInfo));
                            if (obj != null)
                                model.SetDirectInfo(row, column, (StyleInfo)obj);
                            needRead = false;
                        }
                        #endregion
                        break;
                    case System.Xml.XmlNodeType.Text:
                        break;
                    // Leaving a wrapper clears its flag, so ColumnStyle, RowStyle or CellStyle
                    // elements found outside their wrapper are ignored.
                    case System.Xml.XmlNodeType.EndElement:
                        #region EndElement
                        if (inColumns && r.Name.Equals("ColumnStyles"))
                        {
                            inColumns = false;
                        }
                        else if (inRows && r.Name.Equals("RowStyles"))
                        {
                            inRows = false;
                        }
                        else if (inCells)
                        {
                            if (r.Name.Equals("CellStyles"))
                            {
                                inCells = false;
                            }
                        }
                        #endregion
                        break;
                }
            }

            return true;
        }
        /// <summary>
        /// Binary serialization writes the version, the flag and the mode. It then copies the
        /// part's default, row, column and cell styles into one SparseArray2 per axis and a
        /// SparseMatrix sized to the part's row and column counts. The loaded fields hold these
        /// while they are built and are cleared at the end, so the object keeps no snapshot after
        /// saving.
        /// </summary>
        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            var model = this as ISheetStyleModel; 
            var sheet = _subWorksheet;
            var rows = _subWorksheet.RowCount;
            var columns = _subWorksheet.ColumnCount;
            info.AddValue("SubDefaultSheetStyleModel_saveVersion", _saveVersion);
            info.AddValue("ignoreCreateWorksheet", ignoreCreateWorksheetWhenSerialize);
            info.AddValue("_modelType", _modelType);

            loadedSheetInfo = model.GetDirectInfo(-1, -1, null);
            info.AddValue("sheetInfo", loadedSheetInfo);

            loadedRowInfo = new SparseArray2(_subWorksheet.RowCount);
            loadedColumnInfo = new SparseArray2(_subWorksheet.ColumnCount);
            loadedCellInfo = new SparseMatrix(rows, columns);

            //row style
            WorksheetStyleEnumerator enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.RowStyles);
            while (enumerator.MoveNext())
            {
                // Each row style is stored at its row index; the column and cell loops below do
                // the same by column index and by row and column.
                loadedRowInfo[enumerator.RowIndex] = enumerator.CurrentStyleInfo;
            }

            //column style
            enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.ColumnStyles);
            while (enumerator.MoveNext())
            {
                loadedColumnInfo[enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
            }

            //cell style
            enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.CellStyles);
            while (enumerator.MoveNext())
            {
                loadedCellInfo[enumerator.RowIndex, enumerator.ColumnIndex] = enumerator.CurrentStyleInfo;
            }

            info.AddValue("rowInfo", loadedRowInfo);
            info.AddValue("columnInfo", loadedColumnInfo);
            info.AddValue("cellInfo", loadedCellInfo);

            loadedRowInfo = null;
            loadedColumnInfo = null;
            loadedCellInfo = null;
            loadedSheetInfo = null;

        }

        /// <summary>
        /// Binary deserialization restores the mode and the style snapshot into the loaded fields.
        /// With the flag false, a new worksheet is created and attached, which replays and clears
        /// the snapshot. With the flag true, the snapshot waits for a later AttachWorksheet call.
        /// </summary>
        internal SubDefaultSheetStyleModel(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetInt32("SubDefaultSheetStyleModel_saveVersion");
            _modelType = (SelectionMode2)info.GetValue("_modelType", typeof(SelectionMode2));
            
            loadedSheetInfo = (StyleInfo)info.GetValue("sheetInfo", typeof(StyleInfo));
            loadedRowInfo = (SparseArray2)info.GetValue("rowInfo", typeof(SparseArray2));
            loadedColumnInfo = (SparseArray2)info.GetValue("columnInfo", typeof(SparseArray2));
            loadedCellInfo = (SparseMatrix)info.GetValue("cellInfo", typeof(SparseMatrix));

            ignoreCreateWorksheetWhenSerialize = info.GetBoolean("ignoreCreateWorksheet");
            if (!ignoreCreateWorksheetWhenSerialize)
            {
                AttachWorksheet(WorksheetFactory.CreateWorksheet(null));
            }
        }

        #region ICorrectRenderer
        /// <summary>
        /// Sets the given renderer on every row, column and cell style of the part, in that order.
        /// Each style is written back through SetDirectInfo, raising Changed once per style.
        /// </summary>
        internal void Import_CorrectRenderer(IRenderer renderer)
        {
            var sheet = _subWorksheet;
            var model = this as ISheetStyleModel;
            var enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.RowStyles);
            StyleInfo info;
            while (enumerator.MoveNext())
            {
                info = enumerator.CurrentStyleInfo as StyleInfo;
                info.Renderer = renderer;
                model.SetDirectInfo(enumerator.RowIndex, -1, info);
            }
            enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.ColumnStyles);
            while (enumerator.MoveNext())
            {
                info = enumerator.CurrentStyleInfo as StyleInfo;
                info.Renderer = renderer;
                model.SetDirectInfo(-1, enumerator.ColumnIndex , info);
            }
            enumerator = sheet.CreateStyleEnumerator(WorksheetStyleEnumerator.Filter.CellStyles);
            while (enumerator.MoveNext())
            {
                info = enumerator.CurrentStyleInfo as StyleInfo;
                info.Renderer = renderer;
                model.SetDirectInfo(enumerator.RowIndex, enumerator.ColumnIndex , info);
            }
        }
        #endregion

        #region Misc
        /// <summary>
        /// Each of these four helpers returns what the part reports; the two column versions
        /// discard the extra out value.
        /// </summary>
        internal int LastNonEmptyStyleRow()
        {
            return _subWorksheet.LastNonEmptyStyleRow();
        }

        internal int LastNonEmptyStyleColumn()
        {
            int outColumnStyleInfo;
            return _subWorksheet.LastNonEmptyStyleColumn(out outColumnStyleInfo);
        }

        internal int FirstNonEmptyStyleColumn()
        {
            int outColumnStyleInfo;
            return _subWorksheet.FirstNonEmptyStyleColumn(out outColumnStyleInfo);
        }

        internal int FirstNonEmptyStyleRow()
        {
            return _subWorksheet.FirstNonEmptyStyleRow();
        }

        /// <summary>
        /// Each ICellStyleQuery member forwards to the part with the same indices.
        /// </summary>
        bool ICellStyleQuery.HasCellGotDirectStyle(int rowIndex, int columnIndex)
        {
            return _subWorksheet.HasDirectStyleInfo(rowIndex, columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInColumnGotDirectStyle(int columnIndex)
        {
            return _subWorksheet.HasAnyCellInColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasAnyCellInRowGotDirectStyle(int rowIndex)
        {
            return _subWorksheet.HasAnyCellInRowGotStyle(rowIndex);
        }

        bool ICellStyleQuery.HasColumnGotColumnStyle(int columnIndex)
        {
            return _subWorksheet.HasColumnGotStyle(columnIndex);
        }

        bool ICellStyleQuery.HasRowGotRowStyle(int rowIndex)
        {
            return _subWorksheet.HasRowGotStyle(rowIndex);
        }


        /// <summary>
        /// currentListIndex is passed by reference, so the part can move the caller's position in
        /// the sorted index list.
        /// </summary>
        int ICellStyleQuery.GetNextNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _subWorksheet.NextNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }

        int ICellStyleQuery.GetPreviousNonEmptyCellStyleIndexInRowFromSortedListIndex(int row, List<int> listIndex, ref int currentListIndex)
        {
            return _subWorksheet.PreviousNonEmptyColumnInRowInCellStylesFromSortedListIndex(row, listIndex, ref currentListIndex);
        }
        #endregion

        #region StyleId

        /// <summary>
        /// Style ids are read and written directly on the part. Unlike SetDirectInfo, SetStyleId
        /// raises no Changed event.
        /// </summary>
        internal int GetStyleId(int row, int col)
        {
            return _subWorksheet.GetStyleId(row, col);
        }

        internal void SetStyleId(int row, int col, int newStyleId, bool numberFormatChanged)
        {
            _subWorksheet.SetDirectStyleId(row, col, newStyleId, numberFormatChanged);
        }

        #endregion

        #region CopyFrom
        //just for import
        internal void CopyFrom(SubDefaultSheetStyleModel source)
        {
            // Copies the styles of source's part into this model's part. The two index maps
            // returned by the copy are discarded, and no Changed event is raised.
            int[] workbookMap;
            int[] sheetMap;

            source._subWorksheet.SpreadWinStyleCopyTo(this._subWorksheet, out workbookMap, out sheetMap);
        }

        #endregion

        /// <summary>
        /// Searches cell styles only; row-wide styles are not considered here.
        /// </summary>
        int IOptimizedEnumerationSupport2.NextNonEmptyRow(int row)
        {
            return _subWorksheet.NextNonEmptyRowInCellStyles(row);
        }

        /// <summary>
        /// A row counts as used only when it lies in 0 to RowCount-1 and has a cell style or a
        /// whole-row style. For a part with 3 rows, row 3 or row -1 returns false without any style
        /// query.
        /// </summary>
        bool IOptimizedEnumerationSupport.IsRowUsed(int row)
        {
            return 0 <= row && row < _subWorksheet.RowCount && (_subWorksheet.HasAnyCellInRowGotStyle(row) || _subWorksheet.HasRowGotStyle(row));
        }

        /// <summary>
        /// Row -1 searches the column styles instead of a row's cells. For any other row, both
        /// indices are range-checked, with column -1 allowed as the position before the first
        /// column. Anything out of range returns -1.
        /// </summary>
        int IOptimizedEnumerationSupport.NextNonEmptyColumnInRow(int row, int column)
        {
            if (row == -1)
                return _subWorksheet.NextNonEmptyInColumnStyles(column);
            if (0 <= row && row < _subWorksheet.RowCount && -1 <= column && column < _subWorksheet.ColumnCount)
                return _subWorksheet.NextNonEmptyColumnInRowInCellStyles(row, column);
            return -1;
        }
    }
}
