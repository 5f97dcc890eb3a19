/*
 * Reads and writes the records of one chart group in a BIFF8 chart. The stream constructor calls
 * ReadRecords, which walks a fixed-order run of raw records. It decodes each known record into a
 * typed structure, or hands off to a nested container, and stores the result in Children.
 * ReadChart then visits Children in order to build a SeriesCache, the plot area types, the 3D view
 * and the legend settings, so the record order decides the result. Writing goes the other way:
 * once CachedSeries, View3D and LegendInfo are set, WriteRecords rebuilds Children in the order
 * that ReadRecords accepts.
 */
using System.IO;

namespace FarPoint.Excel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// this structure specifies the chart group in a chart
    /// </summary>
    internal class ChartGroup2 : ChartRecordBase
    {
        /// <summary>
        /// Set by ReadRecords when a CHART3D record is consumed. It is not changed by ReadChart or
        /// by the writers.
        /// </summary>
        bool _has3DChart;
        /// <summary>
        /// Starts true. ReadChart only ever clears it, when a BAR record has fTranspose 1, so a
        /// non-transposed BAR never sets it back to true.
        /// </summary>
        bool _isVertical = true;
        bool _isNamedSeries;
        /// <summary>
        /// Set while parsing whenever a DropBarGroup consumes at least one record. ReadChart later
        /// reads it to choose between the OHLC/VOHLC and HLC stock types.
        /// </summary>
        bool _hasDropBars;
        /// <summary>
        /// Starts true. ReadChart overwrites it from a RADAR or RADATAREA record, and the radar
        /// writers turn it back into fRdrAxLab.
        /// </summary>
        bool _showRadarLabels = true;
        /// <summary>
        /// Only the write-only IsScatterChart setter assigns this. WriteLegend copies it into the
        /// legend group's DefaultLayout.
        /// </summary>
        bool _isScatterChart;
        /// <summary>
        /// Takes cser from a SERIESLIST record during ReadChart.
        /// </summary>
        ushort _seriesCount;

        /// <summary>
        /// Becomes true in ReadChart once a RADAR or RADATAREA record is seen. It has no setter, so
        /// it cannot be set before writing.
        /// </summary>
        bool _hasRadarAxis;

        /// <summary>
        /// Gets or sets a flag indicating if this is a 3d chart or not.
        /// </summary>
        public bool Has3DChart
        {
            get { return _has3DChart; }
            set { _has3DChart = value; }
        }

        public bool IsNamedSeries
        {
            get { return _isNamedSeries; }
            set { _isNamedSeries = value; }
        }

        public bool IsVertical
        {
            get { return _isVertical; }
            set { _isVertical = value; }
        }

        /// <summary>
        /// Write-only. Its only effect is on the default layout of the legend group built in
        /// WriteLegend.
        /// </summary>
        public bool IsScatterChart
        {
            set
            {
                _isScatterChart = value;
            }
        }

        /// <summary>
        /// ReadChart replaces this with a new cache. Several writers (chart format, chart type,
        /// series list, 3D, CRT lines, data format) dereference it without a null check.
        /// </summary>
        private SeriesCache _seriesCache;
        private LegendSettings _legendSettings;
        /// <summary>
        /// Built from CHART3D in ReadChart. When writing, a non-null value marks the group as 3D:
        /// it stops pcOverlap from being written on BAR and allows a CHART3D record.
        /// </summary>
        private View3DInfo _view3D;

        /// <summary>
        /// Stays null until the first AddPlotAreaType call. A group whose only chart-type record is
        /// SURF, BOPPOP or BOPPOPCUSTOM therefore leaves PlotAreaTypes null.
        /// </summary>
        private List<PlotAreaType> _plotAreaTypes;

        public LegendSettings LegendInfo
        {
            get { return _legendSettings; }
            set { _legendSettings = value; }
        }

        public View3DInfo View3D
        {
            get { return _view3D; }
            set { _view3D = value; }
        }

        /// <summary>
        /// Gets or sets whether the radar axis labels are shown.
        /// </summary>
        public bool ShowRadarLabels
        {
            get { return _showRadarLabels; }
            set { _showRadarLabels = value; }
        }

        /// <summary>
        /// Gets whether this chart group is a radar chart.
        /// </summary>
        public bool HasRadarAxis
        {
            get { return _hasRadarAxis; }
        }

        /// <summary>
        /// Gets or sets the series cache.
        /// </summary>
        /// <value>The series cache.</value>
        public SeriesCache CachedSeries
        {
            get { return _seriesCache; }
            set { _seriesCache = value; }
        }

        /// <summary>
        /// Gets the plot area type.
        /// </summary>
        /// <value>The plot area type.</value>
        internal List<PlotAreaType> PlotAreaTypes => _plotAreaTypes;


        /// <summary>
        /// Parses at construction: after the base constructor runs, the number of records
        /// ReadRecords consumed is stored in consumedCount.
        /// </summary>
        public ChartGroup2(ChartContainer parentRecord, List<IBiff8Structure> recordStream, int offset)
            : base(parentRecord, recordStream, offset)
        {
            consumedCount = ReadRecords(recordStream, offset);
        }

        /// <summary>
        /// Used for writing. Children stays empty until WriteRecords fills it.
        /// </summary>
        public ChartGroup2(ChartContainer parentRecord)
            : base(parentRecord)
        { }


        /// <summary>
        /// Walks the records of one chart group starting at offset and returns how many it
        /// consumed. That count becomes consumedCount in the stream constructor. Each record type is tested
        /// once, in the fixed order the group is laid out. A record that appears out of that order
        /// is not matched by the earlier tests, so it and everything after it is left for the
        /// caller.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> recordStream, int offset)
        {
            // step is both the number of records consumed and the offset of the record now being
            // examined.
            int step = 0;
            // An offset past the end of the stream consumes nothing and returns 0.
            if (offset > recordStream.Count)
            {
                return step;
            }

            BinaryReader pRdr = null;
            // Each entry is treated as a raw record carrying a Type, Size and Bytes. The typed
            // record is decoded from Bytes.
            var rec = (UndefinedBiff8Structure)recordStream[offset];
            if (rec.Type == BiffRec.CHARTFORMAT)
            {
                // Pattern used for most records: decode the bytes through a BinaryReader, wrap the
                // typed record, add it to Children, advance step, then fetch the next raw record
                // for the next test.
                var pCf = new ChartFormat();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pCf.Read(pRdr);
                Children.Add(WrapRecord(pCf));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            // BEGIN is consumed but not kept in Children. WriteRecords adds its own Begin in the
            // same position.
            if (rec.Type == BiffRec.BEGIN)
            {
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            // The chart-type records, BAR through SURF, are each tested once in this order. A
            // later type can still match, but an earlier type that comes after a later one is left
            // for the caller.
            if (rec.Type == BiffRec.BAR)
            {
                var pBar = new Bar();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pBar.Read(pRdr);
                Children.Add(WrapRecord(pBar));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }

            if (rec.Type == BiffRec.LINE)
            {
                var pLine = new Line();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pLine.Read(pRdr);
                Children.Add(WrapRecord(pLine));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.BOPPOP)
            {
                var pBop = new BopPop();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pBop.Read(pRdr);
                Children.Add(WrapRecord(pBop));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.BOPPOPCUSTOM)
            {
                // Unlike the other records, BopPopCustom is constructed with the raw record's Size
                // before its bytes are read.
                var pBop = new BopPopCustom(rec.Size);
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pBop.Read(pRdr);
                Children.Add(WrapRecord(pBop));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.PIE)
            {
                var pPie = new Pie();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pPie.Read(pRdr);
                Children.Add(WrapRecord(pPie));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.AREA)
            {
                var pArea = new Area();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pArea.Read(pRdr);
                Children.Add(WrapRecord(pArea));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.SCATTER)
            {
                var pScat = new Scatter();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pScat.Read(pRdr);
                Children.Add(WrapRecord(pScat));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.RADAR)
            {
                var pRdr2 = new Radar();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pRdr2.Read(pRdr);
                Children.Add(WrapRecord(pRdr2));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.RADATAREA)
            {
                var pRdra = new RadarArea();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pRdra.Read(pRdr);
                Children.Add(WrapRecord(pRdra));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.SURF)
            {
                var pSrf = new Surf();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pSrf.Read(pRdr);
                Children.Add(WrapRecord(pSrf));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.CRTLINK)
            {
                var prl = new CrtLink();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                prl.Read(pRdr);
                Children.Add(WrapRecord(prl));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.SERIESLIST)
            {
                var ssl = new SeriesList();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                ssl.Read(pRdr);
                Children.Add(WrapRecord(ssl));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.CHART3D)
            {
                var pCt = new Chart3D();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pCt.Read(pRdr);
                Children.Add(WrapRecord(pCt));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
                // This flag is set only while parsing. The 3D view itself is built later in ReadChart
                // from the stored record.
                _has3DChart = true;
            }
            if (rec.Type == BiffRec.LEGEND)
            {
                // Nested groups parse their own run of records and report how many they used
                // through RecordCount. A group is kept, and step advanced, only when that count is
                // positive.
                var pl = new LegendGroup(this, recordStream, offset + step);
                if (pl.RecordCount > 0)
                {
                    step += pl.RecordCount;
                    Children.Add(pl);
                }
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }

            // CHARTFRTINFO is skipped without being stored, so it is not written back by
            // WriteRecords.
            if (rec.Type == BiffRec.CHARTFRTINFO)
            {
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }

            // Drop bars come in a run. In ReadChart the first one read becomes the up bar and any later
            // one the down bar, so their order in Children matters.
            while (rec.Type == BiffRec.DROPBAR)
            {
                // Nested containers receive this group as parent and the stream position, and
                // parse their own records from there.
                var pdb = new DropBarGroup(this, recordStream, offset + step);
                if (pdb.RecordCount > 0)
                {
                    step += pdb.RecordCount;
                    Children.Add(pdb);
                    _hasDropBars = true;
                }
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            // Each CRTLINE is expected to be followed by its LINEFORMAT. ReadChart applies a LINEFORMAT
            // to whichever CRTLINE came just before it, so the pairs must keep this order.
            while (rec.Type == BiffRec.CRTLINE || rec.Type == BiffRec.LINEFORMAT)
            {
                // Inside one pass, a CRTLINE is read and then an immediately following LINEFORMAT.
                // A LINEFORMAT with no CRTLINE before it is also accepted.
                if (rec.Type == BiffRec.CRTLINE)
                {
                    pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                    var pCl = new CrtLine();
                    pCl.Read(pRdr);
                    Children.Add(WrapRecord(pCl));
                    step++;
                    rec = (UndefinedBiff8Structure)recordStream[offset + step];
                }
                if (rec.Type == BiffRec.LINEFORMAT)
                {
                    pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                    var pl = new LineFormat();
                    pl.Read(pRdr);
                    Children.Add(WrapRecord(pl));
                    step++;
                    rec = (UndefinedBiff8Structure)recordStream[offset + step];
                }
            }
            // Default text items, like drop bars, come as a run of self-parsing containers.
            while (rec.Type == BiffRec.DEFAULTTEXT)
            {
                var dt = new DefaultTextItem(this, recordStream, offset + step);
                if (dt.RecordCount > 0)
                {
                    step += dt.RecordCount;
                    Children.Add(dt);
                }
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            if (rec.Type == BiffRec.DATALABEXTCONTENTS)
            {
                var pdlec = new DataLabExtContents();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                pdlec.Read(pRdr);
                Children.Add(WrapRecord(pdlec));
                step++;
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }

            // The data format block comes after the drop bars and CRTLINE records. ReadChart depends on
            // that order to infer stock chart types before the block is read.
            if (rec.Type == BiffRec.DATAFORMAT)
            {
                var pDf = new SeriesFormatBlock(this, recordStream, offset + step);
                if (pDf.RecordCount > 0)
                {
                    step += pDf.RecordCount;
                    Children.Add(pDf);
                }
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            // Shape property blocks follow the data format block as a run, each parsing its own
            // records.
            while (rec.Type == BiffRec.SHAPEPROPSSTREAM)
            {
                var pshp = new ShapePropertiesBlock(this, recordStream, offset + step);
                if (pshp.RecordCount > 0)
                {
                    step += pshp.RecordCount;
                    Children.Add(pshp);
                }
                rec = (UndefinedBiff8Structure)recordStream[offset + step];
            }
            // END is decoded and kept, and it closes the group. If it is missing, the count
            // returned stops at the last matched record.
            if (rec.Type == BiffRec.END)
            {
                var end = new End();
                pRdr = new BinaryReader(new MemoryStream(rec.Bytes));
                end.Read(pRdr);
                Children.Add(WrapRecord(end));
                step++;
            }

            // Only the most recently created reader is closed here.
            if (pRdr != null)
            {
                pRdr.Close();
            }
            // Example: CHARTFORMAT, BEGIN, BAR, CRTLINK, a five-record legend group, END gives
            // 1+1+1+1+5+1 = 10.
            return step;
        }

        /// <summary>
        /// Turns the stored records into a SeriesCache, the plot area types, the 3D view and the
        /// legend. Items are visited in Children order. Later records can refine what earlier ones set:
        /// CHART3D changes the bar type and gap depth, and the data format block turns a line into
        /// a stock type. Reordering Children changes the result.
        /// </summary>
        public override void ReadChart(JalneFenChartReader reader)
        {
            // A fresh cache on each call keeps values from an earlier call from leaking into this
            // one.
            _seriesCache = new SeriesCache();
            // fFirst makes the first drop bar group the up bar. fBorder and fHigh remember which
            // kind of CRTLINE came last, so the next LINEFORMAT goes to the matching border.
            var fFirst = true;
            var fBorder = false;
            var fHigh = false;
            foreach (ChartItem item in Children)
            {
                if (item is ChartRecordItem rec)
                {
                    var pObj = rec.Structure;
                    switch (pObj.Type)
                    {
                        case BiffRec.CHARTFORMAT:
                            var cf = pObj as ChartFormat;
                            // icrt goes into SeriesTypeIndex, and WriteChartFormat writes it back
                            // unchanged. fVaried 1 turns on VaryColors, and any other value leaves
                            // it false.
                            _seriesCache.SeriesTypeIndex = cf.icrt;
                            if (cf.fVaried == 1)
                            {
                                _seriesCache.VaryColors = true;
                            }
                            break;
                        case BiffRec.BAR:
                            var pBar = pObj as Bar;
                            // Only a transposed bar changes orientation. The field is never set
                            // back to vertical here.
                            if (pBar.fTranspose == 1)
                            {
                                _isVertical = false;
                            }
                            _seriesCache.Percent = pBar.f100 == 1;
                            if (pBar.fStacked == 1)
                            {
                                _seriesCache.SeriesType = SeriesType.StackedBar;
                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.ClusteredBar;
                            }

                            // Percentages become fractions, e.g. pcGap 150 gives GapWidth 1.5. The
                            // fixed GapDepth of 1.5 is replaced by pcGap/100 when a CHART3D record
                            // follows in Children.
                            _seriesCache.GapWidth = pBar.pcGap / 100F;
                            _seriesCache.PcOverlap = pBar.pcOverlap / 100F;
                            _seriesCache.GapDepth = 1.5f;
                            AddPlotAreaType(PlotAreaType.YPlotArea);
                            break;
                        case BiffRec.LINE:
                            var pLine = pObj as Line;
                            _seriesCache.Percent = pLine.f100 == 1;
                            if (pLine.fStacked == 1)
                            {
                                _seriesCache.SeriesType = SeriesType.StackedLine;

                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.Line;
                            }
                            _seriesCache.SeriesPattern.IsLinePattern = true;
                            AddPlotAreaType(PlotAreaType.YPlotArea);
                            break;
                        case BiffRec.BOPPOP:
                            var pBOP = pObj as BopPop;
                            _seriesCache.SeriesType = SeriesType.PieOfPie;
                            // Any pst other than 2 leaves the type as PieOfPie.
                            if (pBOP.pst == 2)//BOS
                            {
                                _seriesCache.SeriesType = SeriesType.BarOfPie;
                            }
                            break;
                        case BiffRec.BOPPOPCUSTOM:
                            var pBOPCustom = pObj as BopPopCustom;
                            break;
                        case BiffRec.PIE:
                            var pPie = pObj as Pie;
                            // pcDonut 0 selects a plain pie. For example, pcDonut 50 gives a
                            // doughnut with PieHoleSize 0.5.
                            _seriesCache.SeriesPattern.StartAngle = pPie.anStart;
                            if (pPie.pcDonut == 0)
                            {
                                _seriesCache.SeriesType = SeriesType.Pie;
                                AddPlotAreaType(PlotAreaType.PiePlotArea);
                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.Doughnut;
                                _seriesCache.SeriesPattern.PieHoleSize = pPie.pcDonut / 100F;
                                AddPlotAreaType(PlotAreaType.DoughnutPlotArea);
                            }
                            break;
                        case BiffRec.AREA:
                            var pArea = pObj as Area;
                            _seriesCache.Percent = pArea.f100 == 1;
                            if (pArea.fStacked == 1)
                            {
                                _seriesCache.SeriesType = SeriesType.StackedArea;
                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.Area;
                            }
                            AddPlotAreaType(PlotAreaType.YPlotArea);
                            break;
                        case BiffRec.SCATTER:
                            var pScat = pObj as Scatter;
                            if (pScat.fBubbles == 1)
                            {
                                _seriesCache.SeriesType = SeriesType.Bubble;
                                // The ratio is divided by 400, e.g. 100 gives 0.25.
                                // WriteChartTypeRecord multiplies by 400 and caps at 300, so 0.25
                                // writes back as 100.
                                _seriesCache.SeriesPattern.BubbleSize = pScat.pcBubbleSizeRatio / (100F * 4F);
                                // Only wBubbleSize 1 means the size represents area. The writer
                                // emits 2 for the other case.
                                _seriesCache.SeriesPattern.SizeRepresentArea = pScat.wBubbleSize == 1;
                                _seriesCache.SeriesPattern.FInvertNeg = pScat.fShowNegBubbles == 1;
                            }
                            else
                            {
                                // Every non-bubble scatter becomes ScatterLine here. The Scatter
                                // and ScatterSmoothLine distinctions used by the writers are not
                                // recovered from this record.
                                _seriesCache.SeriesType = SeriesType.ScatterLine;
                            }
                            AddPlotAreaType(PlotAreaType.XYPlotArea);
                            break;
                        case BiffRec.RADAR:
                            var pRa = pObj as Radar;
                            _seriesCache.SeriesType = SeriesType.Radar;
                            // Labels are shown only when fRdrAxLab is exactly 1.
                            _showRadarLabels = pRa.fRdrAxLab == 1;
                            _hasRadarAxis = true;
                            AddPlotAreaType(PlotAreaType.RadarPlotArea);
                            break;
                        case BiffRec.RADATAREA:
                            var pra = pObj as RadarArea;
                            _seriesCache.SeriesType = SeriesType.FillRadar;
                            _showRadarLabels = pra.fRdrAxLab == 1;
                            _hasRadarAxis = true;
                            AddPlotAreaType(PlotAreaType.RadarPlotArea);
                            break;
                        case BiffRec.SURF:
                            var psb = pObj as Surf;
                            // fFillSurface 0 means a wire frame, and any other value a filled
                            // surface.
                            if (psb.fFillSurface == 0)
                            {
                                _seriesCache.SeriesType = SeriesType.SurfaceWireFrame;
                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.Surface;
                            }
                            break;
                        case BiffRec.CHART3D:
                            var pct = pObj as Chart3D;
                            // CreateView3DInfo reads and may change the series type. This works
                            // because the chart-type record comes before CHART3D in Children.
                            _view3D = CreateView3DInfo(pct);
                            break;
                        case BiffRec.SERIESLIST:
                            var psl = pObj as SeriesList;
                            _seriesCount = psl.cser;
                            break;
                        case BiffRec.CRTLINE:
                            var pcl = pObj as CrtLine;
                            // Both flags are reset at each CRTLINE, so a LINEFORMAT applies only
                            // to the line just before it. An id other than 0 or 1 sets neither
                            // flag, and its LINEFORMAT is ignored.
                            fBorder = false;
                            fHigh = false;
                            if (pcl.id == 0)
                            {
                                _seriesCache.DropLine = true;
                                fBorder = true;
                            }
                            if (pcl.id == 1)
                            {
                                _seriesCache.HighLine = true;
                                fHigh = true;
                            }
                            break;
                        case BiffRec.LINEFORMAT:
                            var plf = pObj as LineFormat;
                            // A LINEFORMAT with fAuto set leaves the border null. The drop line is
                            // tested first, and its color, style and width are copied as read.
                            if (fBorder && !plf.fAuto)
                            {
                                _seriesCache.DropLineBorder = new BorderLine();
                                _seriesCache.DropLineBorder.LineColor = plf.icvLineColor;
                                _seriesCache.DropLineBorder.Style = plf.lns;
                                _seriesCache.DropLineBorder.Width = plf.we;
                            }
                            else if (fHigh && !plf.fAuto)
                            {
                                _seriesCache.HighBorderLine = new BorderLine();
                                _seriesCache.HighBorderLine.LineColor = plf.icvLineColor;
                                _seriesCache.HighBorderLine.Style = plf.lns;
                                _seriesCache.HighBorderLine.Width = plf.we;
                            }
                            break;
                    }
                }
                // Nested containers are read through their own ReadChart, and then their results
                // are copied into this group's state.
                if (item is ChartContainer fml)
                {
                    if (fml is LegendGroup fm2)
                    {
                        fm2.ReadChart(reader);
                        _legendSettings = fm2.Settings;
                    }
                    if (fml is DropBarGroup fh)
                    {
                        fh.ReadChart(reader);
                        // Example: with two drop bar groups, the first fills UpBarInfo and the
                        // second DownBarInfo. A third would overwrite DownBarInfo.
                        if (fFirst)
                        {
                            _seriesCache.UpBarInfo = fh.BarSettings;
                            fFirst = false;
                        }
                        else
                        {
                            _seriesCache.DownBarInfo = fh.BarSettings;
                        }
                    }
                    if (fml is SeriesFormatBlock fDf)
                    {
                        // The cache's series pattern is handed to the block before fDf.ReadChart
                        // runs.
                        fDf.Pattern = _seriesCache.SeriesPattern;
                        // A plain line with a high-low line is treated as a stock chart. If both
                        // drop bars exist and both have no border and no fill, the type is OHLC.
                        // Any visible or missing bar gives VOHLC, and no drop bars at all gives
                        // HLC.
                        if (_seriesCache.SeriesType == SeriesType.Line && _seriesCache.HighLine)
                        {
                            if (_hasDropBars)
                            {
                                if (_seriesCache.DownBarInfo != null && _seriesCache.DownBarInfo.IsNoBorder && _seriesCache.DownBarInfo.IsNoFill && _seriesCache.UpBarInfo != null && _seriesCache.UpBarInfo.IsNoBorder && _seriesCache.UpBarInfo.IsNoFill)
                                {
                                    _seriesCache.SeriesType = SeriesType.OHLCStock;
                                }
                                else
                                {
                                    _seriesCache.SeriesType = SeriesType.VOHLCStock;
                                }
                            }
                            else
                            {
                                _seriesCache.SeriesType = SeriesType.HLCStock;
                            }
                        }
                        fDf.ReadChart(reader);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list on first use and keeps each plot area type once, in the order it first
        /// appears.
        /// </summary>
        private void AddPlotAreaType(PlotAreaType type)
        {
            if (_plotAreaTypes == null)
            {
                _plotAreaTypes = new List<PlotAreaType>();
            }
            if (!_plotAreaTypes.Contains(type))
            {
                _plotAreaTypes.Add(type);
            }
        }

        /// <summary>
        /// Returns null for a null record. Otherwise it copies the 3D fields and also adjusts the
        /// shared series cache.
        /// </summary>
        private View3DInfo CreateView3DInfo(Chart3D chart3D)
        {
            View3DInfo vinfo = null;
            if (chart3D != null)
            {
                vinfo = new View3DInfo();
                vinfo.Cluster = chart3D.fCluster;
                // A clustered bar in a 3D view without clustering becomes a plain Bar.
                // WriteChart3D writes fCluster 1 only for ClusteredBar, which matches this.
                if (_seriesCache.SeriesType == SeriesType.ClusteredBar && chart3D.fCluster == 0)
                {
                    _seriesCache.SeriesType = SeriesType.Bar;
                }
                vinfo.F3DScaling = chart3D.f3DScaling;
                vinfo.FWalls2D = chart3D.fWalls2D;
                vinfo.pcDepth = chart3D.pcDepth;
                vinfo.pcDist = chart3D.pcDist;
                vinfo.pcGap = chart3D.pcGap;
                // Replaces the default gap depth set for bars, e.g. pcGap 150 gives GapDepth 1.5.
                _seriesCache.GapDepth = chart3D.pcGap / 100F;
                vinfo.FPerspective = chart3D.fPerspective;
                vinfo.pcHeigh = chart3D.pcHeigh;
                vinfo.FNotPieChart = chart3D.fNotPieChart;
                vinfo.anElev = chart3D.anElev;
                vinfo.anRot = chart3D.anRot;
            }
            return vinfo;
        }

        /// <summary>
        /// Builds the group's records in the same order that the parser expects, from CHARTFORMAT
        /// through END. Reading them back needs this order. Every record is added to Children, so
        /// calling this twice duplicates them. It assumes CachedSeries has been set.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            // Each step below appends to Children, so the call order here is the record order
            // written.
            WriteChartFormat();
            Children.Add(WrapRecord(new Begin()));
            WriteChartTypeRecord();
            WriteCrtLink();
            WriteSeriesList();
            WriteChart3D();
            WriteLegend(writer);
            WriteDropBars(writer);
            WriteCrtLines();
            WriteDefaultTexts(writer);
            WriteDataFormat(writer);
            Children.Add(WrapRecord(new End()));
        }

        /// <summary>
        /// The inverse of the CHARTFORMAT case in ReadChart: VaryColors becomes fVaried 1 or 0.
        /// </summary>
        private void WriteChartFormat()
        {
            var pChartFormat = new ChartFormat();
            pChartFormat.icrt = _seriesCache.SeriesTypeIndex;
            pChartFormat.fVaried = (byte)(_seriesCache.VaryColors ? 1 : 0);
            Children.Add(WrapRecord(pChartFormat));
        }

        /// <summary>
        /// Emits at most one chart-type record, chosen from the series type. A series type matched
        /// by none of the branches adds no chart-type record.
        /// </summary>
        private void WriteChartTypeRecord()
        {
            if (_seriesCache.SeriesType == SeriesType.None || _seriesCache.SeriesType == SeriesType.StackedBar || _seriesCache.SeriesType == SeriesType.ClusteredBar || _seriesCache.SeriesType == SeriesType.StackedBar100)
            {
                var pBar = new Bar();
                // Vertical false becomes fTranspose 1, which ReadChart turns back into IsVertical
                // false.
                pBar.fTranspose = (byte)(!_seriesCache.Vertical ? 1 : 0);
                pBar.f100 = (byte)(_seriesCache.Percent ? 1 : 0);
                pBar.fStacked = (_seriesCache.SeriesType == SeriesType.StackedBar || _seriesCache.SeriesType == SeriesType.StackedBar100) ? (byte)1 : (byte)0;
                // GapWidth 1.5 becomes pcGap 150 after rounding.
                pBar.pcGap = (ushort)Math.Round(_seriesCache.GapWidth * 100F);
                if (_view3D == null)// 2D chart
                {
                    // In 3D, pcOverlap keeps whatever value a new Bar has.
                    pBar.pcOverlap = (short)Math.Round(_seriesCache.PcOverlap * 100F);
                }

                Children.Add(WrapRecord(pBar));
            }
            else if (_seriesCache.SeriesType == SeriesType.Line || _seriesCache.SeriesType == SeriesType.StackedLine || _seriesCache.SeriesType == SeriesType.StackedLine100)
            {
                var pLine = new Line();
                pLine.f100 = (byte)(_seriesCache.Percent ? 1 : 0);
                // Only a plain Line is unstacked. StackedLine100 differs from StackedLine only
                // through the Percent flag written as f100.
                pLine.fStacked = (byte)((_seriesCache.SeriesType == SeriesType.Line) ? 0 : 1);
                Children.Add(WrapRecord(pLine));
            }
            else if (_seriesCache.SeriesType == SeriesType.HLCStock || _seriesCache.SeriesType == SeriesType.OHLCStock || _seriesCache.SeriesType == SeriesType.VOHLCStock)
            {
                // Stock charts get a plain Line record with its default fields. ReadChart rebuilds
                // the stock type from the high-low line and the drop bars.
                var pLine = new Line();
                Children.Add(WrapRecord(pLine));
            }
            else if (_seriesCache.SeriesType == SeriesType.Pie || _seriesCache.SeriesType == SeriesType.Doughnut)
            {
                Pie pPie = new Pie();
                pPie.anStart = (ushort)Math.Round(_seriesCache.SeriesPattern.StartAngle);
                if (_seriesCache.SeriesType == SeriesType.Doughnut)
                {
                    // pcDonut is written only for a positive hole size, e.g. 0.5 becomes 50.
                    if (_seriesCache.SeriesPattern.PieHoleSize > 0)
                    {
                        pPie.pcDonut = (ushort)Math.Round(_seriesCache.SeriesPattern.PieHoleSize * 100F);
                    }
                }
                Children.Add(WrapRecord(pPie));
            }
            else if (_seriesCache.SeriesType == SeriesType.Area || _seriesCache.SeriesType == SeriesType.StackedArea || _seriesCache.SeriesType == SeriesType.StackedArea100)
            {
                Area pArea = new Area();
                pArea.f100 = (byte)(_seriesCache.Percent ? 1 : 0);
                pArea.fStacked = (byte)((_seriesCache.SeriesType == SeriesType.Area) ? 0 : 1);
                Children.Add(WrapRecord(pArea));
            }
            else if (_seriesCache.SeriesType == SeriesType.Bubble)
            {
                var pScat = new Scatter();
                if (_seriesCache.SeriesPattern.BubbleSize > 0)
                {
                    // Example: BubbleSize 0.5 gives 200, and 1.0 would give 400 but is capped at
                    // 300. A size of zero or less writes 100.
                    pScat.pcBubbleSizeRatio = (ushort)Math.Min(300F, (_seriesCache.SeriesPattern.BubbleSize * 400F));
                }
                else
                {
                    pScat.pcBubbleSizeRatio = 100;
                }
                pScat.fBubbles = 1;
                pScat.wBubbleSize = _seriesCache.SeriesPattern.SizeRepresentArea ? (ushort)1 : (ushort)2;
                pScat.fShowNegBubbles = (byte)(_seriesCache.SeriesPattern.FInvertNeg ? 1 : 0);
                Children.Add(WrapRecord(pScat));
            }
            else if (_seriesCache.SeriesType == SeriesType.Scatter || _seriesCache.SeriesType == SeriesType.ScatterLine || _seriesCache.SeriesType == SeriesType.ScatterSmoothLine)
            {
                Scatter pScat = new Scatter();
                // Every non-bubble scatter gets the same record, with bubbles off and ratio 100.
                pScat.pcBubbleSizeRatio = 100;
                pScat.fBubbles = 0;
                pScat.wBubbleSize = 1;
                Children.Add(WrapRecord(pScat));
            }
            else if (_seriesCache.SeriesType == SeriesType.Radar || _seriesCache.SeriesType == SeriesType.RadarMaker)
            {
                var rabarind = new Radar();
                // Both Radar and RadarMaker map to a RADAR record carrying the label flag.
                rabarind.fRdrAxLab = (byte)(_showRadarLabels ? 0x01 : 0);
                Children.Add(WrapRecord(rabarind));
            }
            else if (_seriesCache.SeriesType == SeriesType.FillRadar)
            {
                RadarArea radararea = new RadarArea();
                radararea.fRdrAxLab = (byte)(_showRadarLabels ? 0x01 : 0);
                Children.Add(WrapRecord(radararea));
            }
            else if (_seriesCache.SeriesType == SeriesType.Surface || _seriesCache.SeriesType == SeriesType.SurfaceWireFrame)
            {
                var surf = new Surf();
                // A wire frame writes fFillSurface 0 and a filled surface 1, the inverse of the
                // SURF case in ReadChart.
                surf.fFillSurface = (byte)((_seriesCache.SeriesType == SeriesType.SurfaceWireFrame) ? 0 : 1);
                Children.Add(WrapRecord(surf));
            }
        }

        /// <summary>
        /// A CrtLink with default fields is always written.
        /// </summary>
        private void WriteCrtLink()
        {
            var pCrt = new CrtLink();
            Children.Add(WrapRecord(pCrt));
        }

        /// <summary>
        /// A series list is written only for VOHLC stock, with four entries numbered 1 to 4.
        /// </summary>
        private void WriteSeriesList()
        {
            var pSl = new SeriesList();
            if (_seriesCache.SeriesType == SeriesType.VOHLCStock)
            {
                pSl.cser = 4;
                pSl.rgiser = new ushort[4];
                for (ushort i = 0; i < 4; i++)
                {
                    pSl.rgiser[i] = (ushort)(i + 1);
                }
                Children.Add(WrapRecord(pSl));
            }
        }

        /// <summary>
        /// A CHART3D record is written only when a 3D view exists and the series type passes
        /// Supports3D.
        /// </summary>
        private void WriteChart3D()
        {
            if (_view3D != null)
            {
                if (Supports3D(_seriesCache.SeriesType))
                {
                    var pCt = new Chart3D();
                    // Depth is clamped to 1..2000, e.g. 0 becomes 1 and 2500 becomes 2000.
                    if (_view3D.pcDepth < 1)
                    {
                        pCt.pcDepth = 1;
                    }
                    else if (_view3D.pcDepth > 2000)
                    {
                        pCt.pcDepth = 2000;
                    }
                    else
                    {
                        pCt.pcDepth = _view3D.pcDepth;
                    }
                    // Scaling, 2D walls and height are written as fixed values, not taken from the
                    // view.
                    pCt.f3DScaling = 0x01;
                    pCt.fWalls2D = 0x00;
                    pCt.pcDist = _view3D.pcDist;
                    // GapDepth is truncated, not rounded, e.g. 1.5 gives 150 and 1.499 gives 149.
                    pCt.pcGap = (ushort)(_seriesCache.GapDepth * 100F);
                    pCt.pcHeigh = 100;
                    if (_seriesCache.SeriesType == SeriesType.Pie || _seriesCache.SeriesType == SeriesType.Doughnut)
                    {
                        pCt.fNotPieChart = 0x00;
                    }
                    else
                    {
                        pCt.fNotPieChart = 0x01;
                    }
                    pCt.anElev = _view3D.anElev;
                    pCt.anRot = _view3D.anRot;
                    // fCluster follows the series type, not the view's Cluster value.
                    if (_seriesCache.SeriesType == SeriesType.ClusteredBar)
                    {
                        pCt.fCluster = 0x01;
                    }
                    else
                    {
                        pCt.fCluster = 0x00;
                    }
                    pCt.fPerspective = _view3D.FPerspective;
                    Children.Add(WrapRecord(pCt));
                }
            }
        }

        /// <summary>
        /// Returns false for the listed bubble, scatter, radar, doughnut and stacked-line types,
        /// and true for every other type, None included.
        /// </summary>
        private bool Supports3D(SeriesType type)
        {
            if (type == SeriesType.Bubble ||
                type == SeriesType.Scatter ||
                type == SeriesType.ScatterLine ||
                type == SeriesType.ScatterSmoothLine ||
                type == SeriesType.Radar ||
                type == SeriesType.RadarMaker ||
                type == SeriesType.FillRadar ||
                type == SeriesType.Doughnut ||
                type == SeriesType.StackedLine || type == SeriesType.StackedLine100)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// A legend group is written only when LegendInfo is set. It builds its own records before
        /// it is added to Children.
        /// </summary>
        private void WriteLegend(JalneFenChartWriter writer)
        {
            if (_legendSettings != null)
            {
                var pl = new LegendGroup(this);
                pl.Settings = _legendSettings;
                pl.DefaultLayout = _isScatterChart;
                pl.WriteRecords(writer);
                Children.Add(pl);
            }
        }

        /// <summary>
        /// Drop bars are written only for VOHLC stock, up bar before down bar, because ReadChart
        /// takes the first group as the up bar.
        /// </summary>
        private void WriteDropBars(JalneFenChartWriter writer)
        {
            if (_seriesCache != null)
            {
                if (_seriesCache.SeriesType == SeriesType.VOHLCStock)
                {
                    WriteUpBar(writer);
                    WriteDownBar(writer);
                }
            }
        }

        /// <summary>
        /// Writes nothing when UpBarInfo is null.
        /// </summary>
        private void WriteUpBar(JalneFenChartWriter writer)
        {
            if (_seriesCache != null)
            {
                if (_seriesCache.UpBarInfo != null)
                {
                    var df = new DropBarGroup(this);
                    var db = _seriesCache.UpBarInfo;
                    df.BarSettings = db;
                    df.WriteRecords(writer);
                    Children.Add(df);
                }
            }
        }

        /// <summary>
        /// Writes nothing when DownBarInfo is null.
        /// </summary>
        private void WriteDownBar(JalneFenChartWriter writer)
        {
            if (_seriesCache != null)
            {
                if (_seriesCache.DownBarInfo != null)
                {
                    var df = new DropBarGroup(this);
                    var db = _seriesCache.DownBarInfo;
                    df.BarSettings = db;
                    df.WriteRecords(writer);
                    Children.Add(df);
                }
            }
        }

        /// <summary>
        /// The drop line and the high-low line each get their own CrtLine and LineFormat
        /// instances.
        /// </summary>
        private void WriteCrtLines()
        {
            // The drop line is written as id 0 only when DropLine is set, followed by its
            // LineFormat.
            var pCl = new CrtLine();
            var plf = new LineFormat();
            if (_seriesCache.DropLine)
            {
                pCl.id = 0;
                Children.Add(WrapRecord(pCl));
                if (_seriesCache.DropLineBorder != null)
                {
                    plf.icvLineColor = _seriesCache.DropLineBorder.LineColor;
                    plf.rgb = new LongRGB();
                    plf.rgb.color = _seriesCache.DropLineBorder.LineColor;
                    plf.lns = _seriesCache.DropLineBorder.Style;
                    // Width is capped at 2 and then cast to short, so 3.5 becomes 2 and 1.7
                    // becomes 1.
                    plf.we = (short)Math.Min(2F, _seriesCache.DropLineBorder.Width);
                    Children.Add(WrapRecord(plf));
                }
                else
                {
                    SetDefaultLineFormat(plf);
                    Children.Add(WrapRecord(plf));
                }
            }
            // Every stock type gets a high-low line (id 1), whether or not HighLine is set.
            // ReadChart relies on that line to tell a stock chart from a plain line.
            if (_seriesCache.SeriesType == SeriesType.HLCStock || _seriesCache.SeriesType == SeriesType.OHLCStock || _seriesCache.SeriesType == SeriesType.VOHLCStock)
            {
                pCl = new CrtLine();
                plf = new LineFormat();
                pCl.id = 1;
                Children.Add(WrapRecord(pCl));
                if (_seriesCache.HighBorderLine != null)
                {
                    plf.icvLineColor = _seriesCache.HighBorderLine.LineColor;
                    plf.rgb = new LongRGB();
                    plf.rgb.color = _seriesCache.HighBorderLine.LineColor;
                    plf.lns = _seriesCache.HighBorderLine.Style;
                    plf.we = (short)Math.Min(2F, _seriesCache.HighBorderLine.Width);
                    Children.Add(WrapRecord(plf));
                }
                else
                {
                    SetDefaultLineFormat(plf);
                    Children.Add(WrapRecord(plf));
                }
            }
        }

        /// <summary>
        /// An automatic format: width -1, solid style, empty color and fAutoCo set.
        /// </summary>
        private void SetDefaultLineFormat(LineFormat plf)
        {
            if (plf != null)
            {
                plf.we = -1;
                plf.lns = LineStyle.Solid;
                plf.icvLineColor = System.Drawing.Color.Empty;
                plf.fAutoCo = true;
                plf.rgb = new LongRGB();
                plf.rgb.color = System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// The same as the default format except that the line style is None.
        /// </summary>
        private void SetNoLineFormat(LineFormat plf)
        {
            if (plf != null)
            {
                plf.we = -1;
                plf.lns = LineStyle.None;
                plf.icvLineColor = System.Drawing.Color.Empty;
                plf.fAutoCo = true;
                plf.rgb = new LongRGB();
                plf.rgb.color = System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// Only HLC stock writes default text items: two of them, for series 0 and 1, each with
        /// DataPointIndex 4.
        /// </summary>
        private void WriteDefaultTexts(JalneFenChartWriter writer)
        {
            if (_seriesCache != null)
            {
                if (_seriesCache.SeriesType == SeriesType.HLCStock)
                {
                    for (var i = 0; i < 2; i++)
                    {
                        var dt = new DefaultTextItem(this);
                        dt.SeriesIndex = i;
                        dt.DataPointIndex = 0x04;
                        dt.WriteRecords(writer);
                        Children.Add(dt);
                    }
                }
            }
        }

        /// <summary>
        /// A data format block is written only for the scatter, bubble and stock cases below.
        /// VaryByPoint is set before the branch is chosen.
        /// </summary>
        private void WriteDataFormat(JalneFenChartWriter writer)
        {
            var pdf = new SeriesFormatBlock(this);
            pdf.VaryByPoint = true;
            // Because && binds tighter than ||, this branch takes bubbles with 3D bubbles, or any
            // Scatter or smooth-line scatter. Other types skip to the stock test.
            if (_seriesCache.SeriesType == SeriesType.Bubble && _seriesCache.SeriesPattern.Bubbles3D || _seriesCache.SeriesType == SeriesType.Scatter || _seriesCache.SeriesType == SeriesType.ScatterSmoothLine)
            {
                // Scatter and bubble blocks reuse the cache's own SeriesPattern. Plain scatter
                // also turns on automatic markers.
                pdf.Pattern = _seriesCache.SeriesPattern;
                if (_seriesCache.SeriesType == SeriesType.Scatter)
                {
                    pdf.AutoMarker = true;
                }
                if (_seriesCache.SeriesType == SeriesType.ScatterSmoothLine)
                {
                    pdf.Pattern.SmoothLine = true;
                }
                pdf.WriteRecords(writer);
                Children.Add(pdf);
            }
            else if (_seriesCache.SeriesType == SeriesType.HLCStock || _seriesCache.SeriesType == SeriesType.OHLCStock || _seriesCache.SeriesType == SeriesType.VOHLCStock)
            {
                // Stock blocks get the whole cache and a new pattern with an invisible border
                // (style None), a default fill, no marker and marker size 3.
                pdf.Cache = _seriesCache;
                pdf.Pattern = new Pattern();
                pdf.Pattern.Border = new BorderLine(System.Drawing.Color.Empty, -1F);
                pdf.Pattern.Border.Style = LineStyle.None;
                pdf.Pattern.Fill = new FillInfo();
                pdf.Pattern.LineMarker = MarkerType.None;
                pdf.Pattern.MarkSize = 3;
                pdf.WriteRecords(writer);
                Children.Add(pdf);
            }
        }
    }
}
