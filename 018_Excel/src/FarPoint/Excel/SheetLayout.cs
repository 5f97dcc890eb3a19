/*
 * Parses and builds the record sequence of one chart sheet's body. ReadRecords walks a flat BIFF8
 * record list from a start index in a fixed order. It skips some records, decodes others into
 * wrapped leaf children, lets nested blocks consume their own runs, and returns how many records
 * it used. ReadChart then applies the parsed children through the reader, including the tab color
 * and the protection flag. WriteRecords appends a new set of children for output. Series values, X
 * values, labels and error values are exchanged with the nested SheetCellData block in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FarPoint.Excel
{
    internal class SheetLayout : ChartRecordBase
    {
        #region Members

        /// <summary>
        /// _values, _xValues, _labels and _errorValues are taken from SheetCellData's FirstValues,
        /// ThirdValues, StringValues and SecondValues when reading. They are handed back under the
        /// same names when writing.
        /// </summary>
        Dictionary<int, List<double>> _values;

        Dictionary<int, List<double>> _xValues;

        Dictionary<int, List<string>> _labels;

        Dictionary<int, List<double>> _errorValues;

        /// <summary>
        /// Only ReadChart sets this, from a PROTECT record's lock flag. It is false until then, and
        /// WriteRecords leaves it unchanged.
        /// </summary>
        bool _isProtected = false;

        #endregion

        #region Property

        /// <summary>
        /// These setters only replace the map reference. WriteRecords overwrites all four fields
        /// with new empty maps before passing them to SheetCellData.
        /// </summary>
        public Dictionary<int, List<double>> Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public Dictionary<int, List<double>> XValues
        {
            get { return _xValues; }
            set { _xValues = value; }
        }

        public Dictionary<int, List<string>> Labels
        {
            get { return _labels; }
            set { _labels = value; }
        }

        public Dictionary<int, List<double>> ErrorValues
        {
            get { return _errorValues; }
            set { _errorValues = value; }
        }

        public ExcelShape Shape
        {
            get
            {
                // Parent must be a ChartRootContext; any other parent throws InvalidCastException.
                return ((ChartRootContext)this.Parent).ChartShape;
            }
        }

        public string ShapeName
        {
            get
            {
                // Uses the same cast as Shape, so the same parent rule applies.
                return ((ChartRootContext)this.Parent).ShapeName;
            }
        }

        public bool IsProtected
        {
            get { return _isProtected; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// Parsing happens during construction, so the records must already be in the list.
        /// base.consumedCount receives how many entries from startIndex belong to this sheet.
        /// </summary>
        public SheetLayout(ChartContainer parent, List<IBiff8Structure> records, int startIndex)
            : base(parent, records, startIndex)
        {
            base.consumedCount = this.ReadRecords(records, startIndex);
        }

        /// <summary>
        /// Creates a layout with no parsed children; WriteRecords adds them later.
        /// </summary>
        public SheetLayout(ChartContainer parent)
            : base(parent)
        { }

        #endregion

        /// <summary>
        /// Every entry visited is cast to UndefinedBiff8Structure, so an entry of another structure
        /// type throws InvalidCastException. After each consumed record or block, the next entry is
        /// read at once. The list must therefore continue past every consumed piece except the
        /// trailing cell-data block, which alone checks the bounds. Records are matched only in
        /// this fixed order, and one that appears earlier than expected is not matched by the later
        /// checks.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> list, int index)
        {
            // begin is the offset from index of the next unread record and becomes the return
            // value. Example: CHARTFRTINFO, then SHEETEXT, then a page-setup run of 3 records
            // moves begin to 1, then 2, then 5 before the PRINTSIZE check.
            int begin = 0;
            BinaryReader reader = null;
            UndefinedBiff8Structure data = (UndefinedBiff8Structure)list[index];
            // CHARTFRTINFO, WINDOWPROTECT, WEBPUB, the HFPICTURE run, PRINTSIZE, HEADERFOOTER and
            // UNITS are counted in begin but not kept as children. ReadChart and GetAllStructures
            // therefore never see them.
            if (data.Type == BiffRec.CHARTFRTINFO)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.WINDOWPROTECT)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // A recognised record is decoded from its raw bytes into a typed structure and added
            // as a wrapped leaf. Later passes can then switch on the typed object.
            if (data.Type == BiffRec.SHEETEXT)
            {
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                SheetExt _ext = new SheetExt();
                _ext.Read(reader);
                base.Children.Add(WrapRecord(_ext));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.WEBPUB)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // HFPICTURE, FBI and FBI2 may repeat, so they are consumed with loops instead of
            // single checks. The loops stop at the first entry of another type.
            while (data.Type == BiffRec.HFPICTURE)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // Nested blocks report their length in RecordCount; zero means absent, and the block is then
            // dropped without advancing.
            PageSetupRecords _container = new PageSetupRecords(this, list, index + begin);
            if (_container.RecordCount > 0)
            {
                begin += _container.RecordCount;
                base.Children.Add(_container);
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.PRINTSIZE)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.HEADERFOOTER)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            ChartImageRecords chartCondata = new ChartImageRecords(this, list, index + begin);
            if (chartCondata.RecordCount > 0)
            {
                begin += chartCondata.RecordCount;
                base.Children.Add(chartCondata);
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // Each FBI record becomes its own child, kept in list order.
            while (data.Type == BiffRec.FBI)
            {
                FontBaseInfo fbi = new FontBaseInfo();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                fbi.Read(reader);
                base.Children.Add(WrapRecord(fbi));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            while (data.Type == BiffRec.FBI2)
            {
                FontBaseInfo2 fbi2 = new FontBaseInfo2();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                fbi2.Read(reader);
                base.Children.Add(WrapRecord(fbi2));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.CLRTCLIENT)
            {
                ClrtClinet clrt = new ClrtClinet();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                clrt.Read(reader);
                base.Children.Add(WrapRecord(clrt));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            ProtectionRecords seriesList = new ProtectionRecords(this, list, index + begin);
            if (seriesList.RecordCount > 0)
            {
                begin += seriesList.RecordCount;
                base.Children.Add(seriesList);
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.PALETTE)
            {
                Paletee p = new Paletee();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                p.Read(reader);
                base.Children.Add(WrapRecord(p));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.SXVIEWLINK)
            {
                SXViewLink p = new SXViewLink();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                p.Read(reader);
                base.Children.Add(WrapRecord(p));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.PIVOTCHARTBITS)
            {
                PivotChartBits pc = new PivotChartBits();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                pc.Read(reader);
                base.Children.Add(WrapRecord(pc));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.SBASEREF)
            {
                SBaseRef sbr = new SBaseRef();
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                sbr.Read(reader);
                base.Children.Add(WrapRecord(sbr));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.MSODRAWINGGROUP)
            {
                // Unlike the other decoded records, MsoDrawingGroup is constructed with the
                // record's Size before its bytes are read.
                MsoDrawingGroup msodg = new MsoDrawingGroup(data.Size);
                reader = new BinaryReader(new MemoryStream(data.Bytes));
                msodg.Read(reader);
                base.Children.Add(WrapRecord(msodg));
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // Like the page-setup, image and protection blocks, this one is kept only when it
            // consumed at least one record.
            DrawingObjectRecords _lineFormat = new DrawingObjectRecords(this, list, index + begin);
            if (_lineFormat.RecordCount > 0)
            {
                begin += _lineFormat.RecordCount;
                base.Children.Add(_lineFormat);
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            if (data.Type == BiffRec.UNITS)
            {
                begin++;
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            ChartBlock _plotArea = new ChartBlock(this, list, index + begin);
            if (_plotArea.RecordCount > 0)
            {
                begin += _plotArea.RecordCount;
                base.Children.Add(_plotArea);
                data = (UndefinedBiff8Structure)list[index + begin];
            }

            // The cell-data block comes last. After it, the next entry is read only if the list
            // has one, so a sheet whose records end the list does not throw. The four value maps
            // are taken only when the block consumed records; otherwise the fields keep their
            // earlier values.
            SheetCellData _sourceLink = new SheetCellData(this, list, index + begin);
            if (_sourceLink.RecordCount > 0)
            {
                begin += _sourceLink.RecordCount;
                base.Children.Add(_sourceLink);
                if ((index + begin) < list.Count)
                {
                    data = (UndefinedBiff8Structure)list[index + begin];
                }

                this._values = _sourceLink.FirstValues;
                this._xValues = _sourceLink.ThirdValues;
                this._labels = _sourceLink.StringValues;
                this._errorValues = _sourceLink.SecondValues;
            }

            // reader stays null when no record was decoded, and nothing is closed then.
            if (reader != null)
            {
                reader.Close();
            }

            // The offset past the last consumed record equals the number of records this sheet
            // used.
            return begin;
        }

        /// <summary>
        /// Walks the children in stored order. Leaf records are dispatched on their BIFF type and
        /// containers on their class. Each recognised container runs its own ReadChart against the
        /// same reader, in the order the containers were added.
        /// </summary>
        public override void ReadChart(JalneFenChartReader reader)
        {
            foreach (var chartunit in base.Children)
            {
                if (chartunit is ChartRecordItem)
                {
                    ChartRecordItem _simple = chartunit as ChartRecordItem;
                    IBiff8Structure struc = _simple.Structure;
                    switch (struc.Type)
                    {
                        case BiffRec.SHEETEXT:

                            SheetExt _ext = struc as SheetExt;
                            // The tab color decoded from SHEETEXT is applied to the sheet
                            // identified by this layout's FirstIndex.
                            reader.BiffRead.ExcelSetSheetTabColor(this.FirstIndex, _ext.TabColor);
                            break;
                        case BiffRec.FBI:

                            FontBaseInfo _fbi = struc as FontBaseInfo;
                            break;
                        case BiffRec.FBI2:

                            FontBaseInfo2 _fbi2 = struc as FontBaseInfo2;
                            break;
                        case BiffRec.CLRTCLIENT:

                            ClrtClinet _clrt = struc as ClrtClinet;
                            break;
                        case BiffRec.PALETTE:

                            Paletee _pall = struc as Paletee;
                            break;
                        case BiffRec.SXVIEWLINK:

                            SXViewLink _sxvl = struc as SXViewLink;
                            break;
                        case BiffRec.PIVOTCHARTBITS:

                            PivotChartBits _pivc = struc as PivotChartBits;
                            break;
                        case BiffRec.SBASEREF:

                            SBaseRef _sbr = struc as SBaseRef;
                            break;
                        case BiffRec.MSODRAWING:

                            MsoDrawing _msodg = struc as MsoDrawing;
                            List<byte> _bytelist = new List<byte>();
                            int _lengthRec = 0;
                            // Bytes 4 to 7 of rgChildRec hold a 32-bit length, read with
                            // BitConverter. A null or empty array leaves the length at 0 and the
                            // buffer empty.
                            if (_msodg.rgChildRec != null && _msodg.rgChildRec.Length > 0)
                            {
                                _bytelist.AddRange(_msodg.rgChildRec);
                                _lengthRec = BitConverter.ToInt32(_msodg.rgChildRec, 4);
                            }

                            // Parsing proceeds only when the buffer holds the 8-byte record header
                            // plus the stated length. For example, a length of 100 needs at least
                            // 108 bytes. With an empty buffer, 0 >= 8 fails and nothing is parsed.
                            if (_bytelist.Count >= (_lengthRec + 8))
                            {
                                OfficeArtDgContainer _ctr = new OfficeArtDgContainer();
                                MemoryStream ms = new MemoryStream(_bytelist.ToArray());
                                BinaryReader reader1 = new BinaryReader(ms);
                                _ctr.Read(reader1);
                                reader1.Close();
                                ms.Close();
                                ms.Dispose();
                            }

                            break;
                        default:

                            break;
                    }
                }
                else if (chartunit is ChartContainer)
                {
                    // Containers of any type other than these five are not read here.
                    if (chartunit is PageSetupRecords)
                    {
                        PageSetupRecords _container = chartunit as PageSetupRecords;
                        _container.ReadChart(reader);
                    }
                    else if (chartunit is ChartImageRecords)
                    {
                        ChartImageRecords chartCondata = chartunit as ChartImageRecords;
                        chartCondata.ReadChart(reader);
                    }
                    else if (chartunit is ProtectionRecords)
                    {
                        ProtectionRecords seriesList = chartunit as ProtectionRecords;
                        seriesList.ReadChart(reader);
                        // The sheet is protected when its PROTECT record has the lock flag set.
                        foreach (ChartItem item in seriesList.Children)
                        {
                            // If the block holds several PROTECT records, the last one decides the
                            // flag. If it holds none, the flag keeps its value.
                            if (item is ChartRecordItem && ((ChartRecordItem)item).Structure is Protect)
                            {
                                this._isProtected = ((Protect)((ChartRecordItem)item).Structure).fLock;
                            }
                        }
                    }
                    else if (chartunit is DrawingObjectRecords)
                    {
                        DrawingObjectRecords _lineFormat = chartunit as DrawingObjectRecords;
                        _lineFormat.ReadChart(reader);
                    }
                    else if (chartunit is ChartBlock)
                    {
                        ChartBlock _plotArea = chartunit as ChartBlock;
                        _plotArea.ReadChart(reader);
                    }
                }
            }
        }

        /// <summary>
        /// The four maps are replaced by new empty dictionaries, so SheetCellData receives empty
        /// maps here rather than any values read earlier. Children are appended in the same
        /// relative order in which ReadRecords consumes them: SHEETEXT, page setup, PRINTSIZE,
        /// protection, UNITS, chart block and cell data, with EOF last.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            this._values = new Dictionary<int, List<double>>();
            this._labels = new Dictionary<int, List<string>>();
            this._errorValues = new Dictionary<int, List<double>>();
            this._xValues = new Dictionary<int, List<double>>();
            // A SHEETEXT record is emitted only for chart sheets whose tab color lookup succeeds
            // and returns a non-empty color. Any other sheet type, or an empty color, writes no
            // SHEETEXT.
            if (this.SheetType == ChartSheetType.ChartSheet)
            {
                System.Drawing.Color tabcolor = System.Drawing.Color.Empty;
                if (writer.BiffWrite.ExcelGetSheetTabColor(this.FirstIndex, out tabcolor) && !tabcolor.IsEmpty)
                {
                    SheetExt _ext = new SheetExt();
                    _ext.cb = 0x14;
                    _ext.TabColor = tabcolor;
                    base.Children.Add(WrapRecord(_ext));
                }
            }

            // Each nested block is filled through its own WriteRecords with the same writer before
            // it is added, so its records are complete when placed among the children.
            PageSetupRecords _container = new PageSetupRecords(this);
            _container.WriteRecords(writer);
            base.Children.Add(_container);

            PrintSize _psize = new PrintSize();
            _psize.printSize = 3;
            base.Children.Add(WrapRecord(_psize));

            // A Protect structure with default field values is added as a direct leaf, not inside
            // a ProtectionRecords block.
            Protect _protect = new Protect();
            base.Children.Add(WrapRecord(_protect));

            Units _unit = new Units();
            base.Children.Add(WrapRecord(_unit));

            ChartBlock _plotArea = new ChartBlock(this);
            _plotArea.WriteRecords(writer);
            base.Children.Add(_plotArea);

            // Each map is handed over under the same name it was read from in ReadRecords, so the
            // read and write mappings stay symmetric.
            SheetCellData sourceLink = new SheetCellData(this);
            sourceLink.StringValues = this._labels;
            sourceLink.SecondValues = this._errorValues;
            sourceLink.FirstValues = this._values;
            sourceLink.ThirdValues = this._xValues;
            sourceLink.WriteRecords(writer);
            base.Children.Add(sourceLink);

            // EOF closes this sheet's record run and is always the last child appended.
            base.Children.Add(WrapRecord(new EOF()));
        }
    }
}
