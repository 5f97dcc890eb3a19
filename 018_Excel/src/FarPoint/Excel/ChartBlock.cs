/*
 * Reads and writes the record block of one chart in a BIFF8 workbook. On import, the constructor
 * walks a flat record list in a fixed order. It wraps simple records and hands nested runs to
 * group objects, each of which reports how many records it consumed. ReadChart then visits those
 * children, gathers series, axes, titles and layout, and pushes them to a JalneFenChartReader
 * under the SheetIndex and ChartIndex pair. On export, WriteRecords pulls the same settings back
 * from a JalneFenChartWriter and appends child records in the order ReadRecords consumes them,
 * while series data is shared with the parent SheetLayout and fonts and number formats go through
 * the ChartRootContext two containers up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Globalization;

namespace FarPoint.Excel
{
    /// <summary>
    /// The fields below are filled in two separate passes. Import fills them in ReadChart from the
    /// parsed children, and export fills them step by step in WriteRecords. Several private steps
    /// rely on a value an earlier step left in a field, so the call order inside both entry points
    /// matters.
    /// </summary>
    internal class ChartBlock : ChartRecordBase
    {
        /// <summary>
        /// True only after ReadChart found at least one plot area type among its chart groups;
        /// nothing on the export path sets it.
        /// </summary>
        public bool HasPlotAreas { get { return hasPlotAreas; } }

        /// <summary>
        /// Shares the value dictionary of the parent SheetLayout, keyed by series index. The
        /// explicit cast throws InvalidCastException if the parent is not a SheetLayout.
        /// CacheSeriesValues and CacheStockValues write into it during export.
        /// </summary>
        public Dictionary<int, List<double>> valueLists
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.Values;
            }

        }

        /// <summary>
        /// Returns the parent's XValues dictionary. CacheSeriesValues stores each series'
        /// BubbleList there under its series index when the series has no bubble reader.
        /// </summary>
        public Dictionary<int, List<double>> bubbleLists
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.XValues;
            }

        }
   
        /// <summary>
        /// Returns the parent's Labels dictionary, which receives text category lists keyed by
        /// series index. A stock series repeats the same list under each of its consecutive
        /// indexes.
        /// </summary>
        public Dictionary<int, List<string>> categoryLabels
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.Labels;
            }

        }

        /// <summary>
        /// Returns the parent's ErrorValues dictionary. CacheSeriesValues puts a numeric category
        /// list (CategoryDoubleList) here only when the series has no category reader and no text
        /// category list.
        /// </summary>
        public Dictionary<int, List<double>> categoryValues
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.ErrorValues;
            }

        }

        /// <summary>
        /// The shape the parent layout holds for this chart, or null. ReadChart uses its name in
        /// import warnings and, when it is present, places the chart from it instead of from
        /// default coordinates.
        /// </summary>
        public ExcelShape chartShape
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.Shape;
            }

        }

        /// <summary>
        /// Name from the parent layout, passed as the chart name when AddDefaultChart creates a
        /// chart that has no shape.
        /// </summary>
        public string chartName
        {
            get
            {
                SheetLayout bititem = (SheetLayout)ParentContainer;
                return bititem.ShapeName;
            }

        }

        /// <summary>
        /// Set from the SCL record in ReadChart; when it is positive on a chart sheet, it is
        /// forwarded to the reader as the sheet zoom.
        /// </summary>
        public float ScaleFraction
        {
            get
            { return scaleFraction; }
            set
            { scaleFraction = value; }
        }

        /// <summary>
        /// Fonts taken from a FontRecordGroup child in ReadChart; if several such children exist,
        /// the last one read wins.
        /// </summary>
        public List<Font> Fonts
        {
            get
            { return fonts; }
            set
            { fonts = value; }
        }

        public bool HasAutoPosition
        {
            get
            { return autoPosition; }
            set
            { autoPosition = value; }
        }

        public bool UseInnerLayout
        {
            get
            { return innerLayout; }
            set
            { innerLayout = value; }
        }

        /// <summary>
        /// Counts series groups that carry a series header. ReadRecords increments it once per such
        /// group, on top of whatever value it already had.
        /// </summary>
        public int SeriesCount
        {
            get
            { return seriesCount; }
            set
            { seriesCount = value; }
        }

        /// <summary>
        /// On export, holds the type of the last series group processed by AssignSeriesTypeIndexes.
        /// CreateCategoryAxis reads it to tell surface charts from other XYZ charts.
        /// </summary>
        public SeriesType SeriesKind
        {
            get
            { return seriesKind; }
            set
            { seriesKind = value; }
        }

        /// <summary>
        /// On import it comes from the primary chart group's VaryByCategory flag. On export it
        /// comes from ExcelGetChartInfo and is cleared again in WriteChartGroups when the writer
        /// has no 3D view.
        /// </summary>
        public bool IsSpreadChart
        {
            get
            { return isSpreadChart; }
            set
            { isSpreadChart = value; }
        }

        /// <summary>
        /// Set on import when AXESUSED reports two axis groups, and on export by
        /// ExcelGetShowSecondAxis. WriteChartGroups writes the secondary axis group only while it
        /// is true.
        /// </summary>
        public bool HasSecondAxis
        {
            get { return hasSecondAxis; }
            set
            { hasSecondAxis = value; }
        }

        /// <summary>
        /// Starts true. MergeSeries clears it for any non-pie series on import, and
        /// GroupBySeriesType clears it on export. While it stays true, the first series name serves
        /// as the default title.
        /// </summary>
        bool onlyPieSeries = true;

        /// <summary>
        /// Stays true until WriteChartGroups writes a real chart group. If none was written, a
        /// placeholder group is added so the block always contains one.
        /// </summary>
        bool useDefaultGroup = true;

        List<Font> fonts;

        /// <summary>
        /// On import: one cache per SeriesChartGroup that has a header, in record order, indexed by
        /// the series number stored in data-label TEXT records. On export: rebuilt by CollectSeries
        /// with primary series first, then secondary ones.
        /// </summary>
        List<SeriesCache> seriesList;

        float scaleFraction;

        bool autoPosition;

        bool innerLayout;

        int seriesCount;

        SeriesType seriesKind;

        /// <summary>
        /// Set from HasPercentStack on import. ApplyValueAxes uses them to give a YPlotArea value
        /// axis with no number format (LabelSkip -1) the format index 9: the primary flag for the
        /// first axis only, the secondary flag for any axis.
        /// </summary>
        bool percentStackedPrimary;

        bool percentStackedSecondary;

        bool isSpreadChart;

        /// <summary>
        /// The TEXT record format that is linked to the chart and positioned relative to its
        /// parent. It is applied only when it is not auto-sized.
        /// </summary>
        CellTextFormat chartTitle;

        bool hasSecondAxis;

        /// <summary>
        /// Fallback title text used when the title record is read-only and has no text. ReadChart
        /// replaces it with the first series name when there is one series or only pie series.
        /// </summary>
        string defaultTitle = "Chart Title";

        /// <summary>
        /// Name reader of the first series, rewound to its start. It becomes the title source when
        /// a read-only title record has no reader of its own.
        /// </summary>
        BinaryReader titleReader;

        /// <summary>
        /// Font index from the first DefaultTextItem that reports a positive DataPointIndex;
        /// GetFont falls back to it. The import constructor sets it to -1 so that the first such
        /// item is taken. The export constructor leaves it at 0, which GetFont never uses because
        /// it needs a positive value.
        /// </summary>
        int defaultFontIndex;

        /// <summary>
        /// Pie, doughnut or radar templates that export moves out of the primary group because a
        /// companion plot area type is present. They are written as their own axis group 1 and make
        /// AXESUSED report two axis groups.
        /// </summary>
        List<SeriesCache> extraSeries;

        /// <summary>
        /// Plot area types the writer reports during CollectSeries. The primary and secondary type
        /// choice and the companion-area checks read it afterwards.
        /// </summary>
        List<PlotAreaType> plotAreaTypes;

        bool hasPlotAreas = false;

        /// <summary>
        /// Axis offset value treated as the default: ApplyCategoryAxis skips ExcelSetAxisOffset
        /// when the stored value equals it.
        /// </summary>
        const short DefaultAxisOffset = 100;

        /// <summary>
        /// Set once text measurement throws. After that, every measurement uses the
        /// point-conversion fallback without trying GDI+ again.
        /// </summary>
        bool measureFailed = false;

        /// <summary>
        /// Import constructor. seriesList must exist before ReadRecords runs, and ReadChart later
        /// appends to it. consumedCount tells the caller how many records from offset belong to
        /// this block.
        /// </summary>
        public ChartBlock(ChartContainer workbook, List<IBiff8Structure> records, int offset)
            : base(workbook, records, offset)
        {
            defaultFontIndex = -1;
            seriesList = new List<SeriesCache>();
            consumedCount = ReadRecords(records, offset);
        }

        /// <summary>
        /// Export constructor: no records are read, and seriesList stays null until CollectSeries
        /// creates it inside WriteRecords.
        /// </summary>
        public ChartBlock(ChartContainer workbook) : base(workbook)
        {
        }

        /// <summary>
        /// Consumes the records of one chart block starting at offset and returns how many it took.
        /// It walks the expected record kinds in a fixed sequence: each optional record is taken at
        /// most once, repeating kinds are taken in loops, and nested runs are handed to group
        /// objects that report their own RecordCount. A record of an unexpected kind just ends that
        /// step. Every step re-reads records[offset + num], so the list must continue past each
        /// consumed record or List indexing throws ArgumentOutOfRangeException.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> records, int offset)
        {
            int num = 0;
            // An offset at or past the end of the list yields zero consumed records.
            if (offset >= records.Count)
            {
                return num;
            }
            // The cast assumes the record at this position is an UndefinedBiff8Structure; a record
            // of another class throws InvalidCastException.
            UndefinedBiff8Structure undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset];
            if (undefinedBiff8Structure.Type == BiffRec.CHART)
            {
                Chart chart = new Chart();
                chart.Read(undefinedBiff8Structure.Bytes, 0);
                // Simple records are parsed from their raw bytes and wrapped, so ReadChart can
                // later switch on their Type.
                Children.Add(WrapRecord(chart));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // BEGIN carries no data, so no Read call is made; only its place among the children is
            // kept.
            if (undefinedBiff8Structure.Type == BiffRec.BEGIN)
            {
                Begin begin = new Begin();
                Children.Add(WrapRecord(begin));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // CHARTFRTINFO is stepped over and not kept as a child, so export never writes it
            // back.
            if (undefinedBiff8Structure.Type == BiffRec.CHARTFRTINFO)
            {
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Font lists come after the optional CHARTFRTINFO and before SCL, and several may
            // follow one another.
            while (undefinedBiff8Structure.Type == BiffRec.FRTFONTLIST)
            {
                FontRecordGroup fontGroup = new FontRecordGroup(this, records, offset + num);
                // A sub-group that consumes nothing is not added, and the loop ends there.
                if (fontGroup.RecordCount > 0)
                {
                    num += fontGroup.RecordCount;
                    Children.Add(fontGroup);
                }
                else
                {
                    break;
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            if (undefinedBiff8Structure.Type == BiffRec.SCL)
            {
                Scl scl = new Scl();
                scl.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(scl));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            if (undefinedBiff8Structure.Type == BiffRec.PLOTGROWTH)
            {
                PlotGrowth plotGrowth = new PlotGrowth();
                plotGrowth.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(plotGrowth));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Only one frame group is accepted. A group that consumes nothing is dropped, and the
            // same record is then re-read for the next check.
            if (undefinedBiff8Structure.Type == BiffRec.FRAME)
            {
                FrameFormatGroup frameGroup = new FrameFormatGroup(this, records, offset + num);
                if (frameGroup.RecordCount > 0)
                {
                    num += frameGroup.RecordCount;
                    Children.Add(frameGroup);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // A group without a series header still advances num, so its records are consumed, but
            // it is neither kept nor counted in seriesCount.
            while (undefinedBiff8Structure.Type == BiffRec.SERIES)
            {
                SeriesChartGroup seriesGroup = new SeriesChartGroup(this, records, offset + num);
                if (seriesGroup.RecordCount > 0)
                {
                    num += seriesGroup.RecordCount;
                    if (seriesGroup.HasSeriesHeader)
                    {
                        Children.Add(seriesGroup);
                        seriesCount++;
                    }
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // DATAFORMAT blocks follow the series groups. Each one is kept as a child, but
            // ReadChart's loop has no branch for this class.
            while (undefinedBiff8Structure.Type == BiffRec.DATAFORMAT)
            {
                SeriesFormatBlock formatBlock = new SeriesFormatBlock(this, records, offset + num);
                if (formatBlock.RecordCount > 0)
                {
                    num += formatBlock.RecordCount;
                    Children.Add(formatBlock);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // SHTPROPS holds the hidden-data and blank-cell settings that ReadChart applies last.
            if (undefinedBiff8Structure.Type == BiffRec.SHTPROPS)
            {
                ShtProps shtProps = new ShtProps();
                shtProps.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(shtProps));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Each DefaultTextItem is kept; ReadChart later takes the default font index from the
            // first one that has a positive DataPointIndex.
            while (undefinedBiff8Structure.Type == BiffRec.DEFAULTTEXT)
            {
                DefaultTextItem textItem = new DefaultTextItem(this, records, offset + num);
                if (textItem.RecordCount > 0)
                {
                    num += textItem.RecordCount;
                    Children.Add(textItem);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // AXESUSED comes before the chart groups; ReadChart uses its axis count to set
            // hasSecondAxis.
            if (undefinedBiff8Structure.Type == BiffRec.AXESUSED)
            {
                AxesUsed axesUsed = new AxesUsed();
                axesUsed.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(axesUsed));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Chart groups precede CRTLAYOUT12A in this sequence. ReadChart relies on that: the
            // layout record adjusts the plot area frame that an earlier primary ChartGroup child
            // set.
            while (undefinedBiff8Structure.Type == BiffRec.AXISPARENT)
            {
                ChartGroup chartGroup = new ChartGroup(this, records, offset + num);
                if (chartGroup.RecordCount > 0)
                {
                    num += chartGroup.RecordCount;
                    Children.Add(chartGroup);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // CRTLAYOUT12A is accepted at two points: here, before the DAT group and TEXT records,
            // and again after those TEXT records.
            if (undefinedBiff8Structure.Type == BiffRec.CRTLAYOUT12A)
            {
                CrtLayout12A crtLayout12A = new CrtLayout12A();
                crtLayout12A.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(crtLayout12A));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // The data group is parsed only to learn its length. num skips past its records, but
            // the group is not kept, so ReadChart never sees it and export does not write it back.
            if (undefinedBiff8Structure.Type == BiffRec.DAT)
            {
                DataGroup dataGroup = new DataGroup(this, records, offset + num);
                if (dataGroup.RecordCount > 0)
                {
                    num += dataGroup.RecordCount;
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // TEXT records here hold the chart title and per-series data label settings; ReadChart
            // tells them apart by their link and position fields.
            while (undefinedBiff8Structure.Type == BiffRec.TEXT)
            {
                TextRecord textRecord = new TextRecord(this, records, offset + num);
                if (textRecord.RecordCount > 0)
                {
                    num += textRecord.RecordCount;
                    Children.Add(textRecord);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Second accepted position for CRTLAYOUT12A. Both occurrences become children and
            // ReadChart handles each in order, so for JalneFenChartReader7 the later one
            // overwrites the plot area rectangle.
            if (undefinedBiff8Structure.Type == BiffRec.CRTLAYOUT12A)
            {
                CrtLayout12A crtLayout12A2 = new CrtLayout12A();
                crtLayout12A2.Read(undefinedBiff8Structure.Bytes, 0);
                Children.Add(WrapRecord(crtLayout12A2));
                num++;
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // A single CRTMLFRT block may follow here; more are accepted after the rich text
            // group.
            if (undefinedBiff8Structure.Type == BiffRec.CRTMLFRT)
            {
                CrtMlFrtBlock frtBlock = new CrtMlFrtBlock(this, records, offset + num);
                if (frtBlock.RecordCount > 0)
                {
                    num += frtBlock.RecordCount;
                    Children.Add(frtBlock);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Each pass takes, in this order, an optional DATALABEXT, STARTOBJECT, TEXT and
            // ENDOBJECT. The loop repeats while the next record is one of the first three kinds,
            // so a run may lack any of the four.
            while ((undefinedBiff8Structure.Type == BiffRec.DATALABEXT) || (undefinedBiff8Structure.Type == BiffRec.STARTOBJECT)
                || undefinedBiff8Structure.Type == BiffRec.TEXT)
            {
                if (undefinedBiff8Structure.Type == BiffRec.DATALABEXT)
                {
                    DataLabExt dataLabExt = new DataLabExt();
                    dataLabExt.Read(undefinedBiff8Structure.Bytes, 0);
                    Children.Add(WrapRecord(dataLabExt));
                    num++;
                    undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
                }
                if (undefinedBiff8Structure.Type == BiffRec.STARTOBJECT)
                {
                    StartObject startObject = new StartObject();
                    startObject.Read(undefinedBiff8Structure.Bytes, 0);
                    Children.Add(WrapRecord(startObject));
                    num++;
                    undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
                }
                if (undefinedBiff8Structure.Type == BiffRec.TEXT)
                {
                    TextRecord textRecord2 = new TextRecord(this, records, offset + num);
                    if (textRecord2.RecordCount > 0)
                    {
                        num += textRecord2.RecordCount;
                        Children.Add(textRecord2);
                    }
                    undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
                }
                if (undefinedBiff8Structure.Type == BiffRec.ENDOBJECT)
                {
                    // EndObject is created with the raw record size before its bytes are read.
                    EndObject endObject = new EndObject(undefinedBiff8Structure.Size);
                    endObject.Read(undefinedBiff8Structure.Bytes, 0);
                    Children.Add(WrapRecord(endObject));
                    num++;
                    undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
                }
            }
            // Either stream record starts a rich text group, which consumes the stream records
            // that belong to it.
            if (undefinedBiff8Structure.Type == BiffRec.RICHTEXTSTREAM || undefinedBiff8Structure.Type == BiffRec.TEXTPROPSSTREAM)
            {
                RichTextGroup richTextGroup = new RichTextGroup(this, records, offset + num);
                if (richTextGroup.RecordCount > 0)
                {
                    num += richTextGroup.RecordCount;
                    Children.Add(richTextGroup);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // Any number of further CRTMLFRT blocks may close the block before END.
            while (undefinedBiff8Structure.Type == BiffRec.CRTMLFRT)
            {
                CrtMlFrtBlock frtBlock2 = new CrtMlFrtBlock(this, records, offset + num);
                if (frtBlock2.RecordCount > 0)
                {
                    num += frtBlock2.RecordCount;
                    Children.Add(frtBlock2);
                }
                undefinedBiff8Structure = (UndefinedBiff8Structure)records[offset + num];
            }
            // END is kept and counted only when present; otherwise the block ends at the last
            // accepted record.
            if (undefinedBiff8Structure.Type == BiffRec.END)
            {
                End end = new End();
                Children.Add(WrapRecord(end));
                num++;
            }
            return num;
        }

        /// <summary>
        /// Turns the parsed children into calls on the reader. A first pass over Children collects
        /// records and state in child order, so later children see what earlier ones set. The
        /// second half applies everything in a fixed order: chart creation, frame, plot area,
        /// series, title, 3D view, legend, axes, axis titles and hidden-data setting. A chart whose
        /// groups report no plot area type is only reported through AddImportChartWaring(false,
        /// ...), and nothing else is applied.
        /// </summary>
        public override void ReadChart(JalneFenChartReader excelReader)
        {
            Chart chart = null;
            ShtProps shtProps = null;
            CrtLayout12A crtLayout12A = null;
            FrameFormatGroup frame = null;
            FrameFormat plotAreaFrame = null;
            LegendSettings legend = null;
            List<SeriesCache> normalBarLines = null;
            List<SeriesCache> exceptionBarLines = null;
            AxisBase xAxis = null;
            AxisBase yAxis = null;
            // Axes and titles grouped by plot area type. The 1 maps hold primary axes (applied as
            // category axes), the 2 maps secondary axes (value axes), and the 3 maps depth axes
            // (series axes). Within each list, entries keep the order in which the chart groups
            // appear.
            Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo1 = new Dictionary<PlotAreaType, List<AxisBase>>();
            Dictionary<PlotAreaType, List<CellTextFormat>> axesTitle1 = new Dictionary<PlotAreaType, List<CellTextFormat>>();
            Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo2 = new Dictionary<PlotAreaType, List<AxisBase>>();
            Dictionary<PlotAreaType, List<CellTextFormat>> axesTitle2 = new Dictionary<PlotAreaType, List<CellTextFormat>>();
            Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo3 = new Dictionary<PlotAreaType, List<AxisBase>>();
            Dictionary<PlotAreaType, List<CellTextFormat>> axesTitle3 = new Dictionary<PlotAreaType, List<CellTextFormat>>();
            View3DInfo view3D = null;
            // Plot area types in first-seen order without duplicates; its first entry decides
            // which axes and titles are applied.
            List<PlotAreaType> sourcePlotAreaTypeList = new List<PlotAreaType>();
            List<ChartItem> items = Children;
            for (int i = 0, count = items.Count; i < count; i++)
            {
                ChartItem item = items[i];
                // Wrapped single records are recognised by their record type; nested groups are
                // recognised by their class.
                if (item is ChartRecordItem)
                {
                    ChartRecordItem biffItem = item as ChartRecordItem;

                    Scl scl;
                    PlotGrowth plotGrowth;
                    ShtProps shtProps2;

                    AxesUsed axesUsed;

                    IBiff8Structure structure = biffItem.Structure;
                    switch (structure.Type)
                    {
                        case BiffRec.CHART:
                            chart = (structure as Chart);
                            break;
                        case BiffRec.SCL:
                            scl = (structure as Scl);
                            scaleFraction = scl.Fraction;
                            break;
                        case BiffRec.PLOTGROWTH:
                            plotGrowth = (structure as PlotGrowth);
                            break;
                        case BiffRec.SHTPROPS:
                            shtProps2 = (structure as ShtProps);
                            shtProps = shtProps2;
                            break;
                        case BiffRec.AXESUSED:
                            axesUsed = (structure as AxesUsed);
                            // Two axis groups in AXESUSED mark the chart as having a secondary
                            // axis; any other count leaves the flag as it was.
                            if (axesUsed.cAxes == 2)
                            {
                                hasSecondAxis = true;
                            }
                            break;
                        case BiffRec.CRTLAYOUT12A:
                            crtLayout12A = structure as CrtLayout12A;
                            // Only JalneFenChartReader7 uses this layout. It writes into
                            // plotAreaFrame, which an earlier primary ChartGroup child must
                            // already have set.
                            if (excelReader is JalneFenChartReader7)
                            {
                                // Automatic positioning is kept only when the layout targets the
                                // outer area, the X, Y and width modes are 0 and the height mode
                                // is L12MAUTO. Otherwise a manual rectangle in chart fractions is
                                // built below.
                                plotAreaFrame.Position.IsEnabled = (crtLayout12A.fLayoutTargetInner == 0 && crtLayout12A.wXMode == 0
                                && crtLayout12A.wYMode == 0 && crtLayout12A.wWidthMode == 0 && crtLayout12A.wHeightMode == CrtLayout12Mode.L12MAUTO);
                                if (!plotAreaFrame.Position.IsEnabled)
                                {
                                    // Defaults used for any coordinate whose mode leaves it
                                    // automatic.
                                    float x = 0.2f;
                                    float y = 0.05f;
                                    float w = 0.6f;
                                    float h = 0.85f;
                                    if (crtLayout12A.wXMode != 0)
                                    {
                                        x = (float)crtLayout12A.x;
                                    }
                                    if (crtLayout12A.wYMode != 0)
                                    {
                                        y = (float)crtLayout12A.y;
                                    }
                                    if (crtLayout12A.wWidthMode == CrtLayout12Mode.L12MFACTOR)
                                    {
                                        w = (float)crtLayout12A.dx;
                                    }
                                    // Edge mode stores the distance from the far edge, so the
                                    // width is what remains. With x 0.1 and dx 0.2 the width is 1
                                    // - 0.2 - 0.1 = 0.7; a negative result falls back to 0.6.
                                    if (crtLayout12A.wWidthMode == CrtLayout12Mode.L12MEDGE)
                                    {
                                        w = 1 - (float)crtLayout12A.dx - x;
                                        if (w < 0)
                                        {
                                            w = 0.6f;
                                        }
                                    }
                                    if (crtLayout12A.wHeightMode == CrtLayout12Mode.L12MFACTOR)
                                    {
                                        h = (float)crtLayout12A.dy;
                                    }
                                    // Height follows the same rule from the top: y 0.05 and dy 0.1
                                    // give 0.85, and a negative result falls back to 0.85.
                                    if (crtLayout12A.wHeightMode == CrtLayout12Mode.L12MEDGE)
                                    {
                                        h = 1 - (float)crtLayout12A.dy - y;
                                        if (h < 0)
                                        {
                                            h = 0.85f;
                                        }
                                    }
                                    plotAreaFrame.Position.Location = new PointF(x, y);
                                    plotAreaFrame.Position.Size = new SizeF(w, h);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else if (item is ChartContainer)
                {
                    if (item is FontRecordGroup)
                    {
                        FontRecordGroup biffItem2 = item as FontRecordGroup;
                        // A later font group replaces the list taken from an earlier one.
                        fonts = biffItem2.GetFonts();
                    }
                    if (item is FrameFormatGroup)
                    {
                        frame = (item as FrameFormatGroup);
                    }
                    if (item is SeriesChartGroup)
                    {
                        SeriesChartGroup biffItem3 = item as SeriesChartGroup;
                        // Each series group reads itself first, so its Cache is filled before it
                        // is stored. seriesList therefore follows record order, which is what the
                        // data-label TEXT records index into.
                        biffItem3.ReadChart(excelReader);
                        if (biffItem3.HasSeriesHeader)
                        {
                            seriesList.Add(biffItem3.Cache);
                        }
                    }
                    // Only the first default text item with a positive DataPointIndex is used.
                    // Once defaultFontIndex is no longer -1, later items are not even read.
                    if (item is DefaultTextItem && defaultFontIndex == -1)
                    {
                        DefaultTextItem textItem = (item as DefaultTextItem);
                        textItem.ReadChart(excelReader);
                        if (textItem.DataPointIndex > 0)
                        {
                            defaultFontIndex = textItem.DataPointIndex;
                        }
                    }
                    if (item is ChartGroup)
                    {
                        ChartGroup group = (item as ChartGroup);
                        group.ReadChart(excelReader);
                        // Axis group 0 supplies the plot area frame, the primary axes, the legend,
                        // the 3D view and the spread flag. Group 1 only adds its series, axes and
                        // titles, plus the legend if group 0 had none.
                        if (group.AxisIndex == 0)
                        {
                            // These caches are the group's series templates, one per type index,
                            // not the series themselves; MergeSeriesFormats later matches them to
                            // seriesList.
                            normalBarLines = group.SeriesCaches;
                            plotAreaFrame = group.PlotAreaFormat;
                            xAxis = group.PrimaryAxis;
                            yAxis = group.SecondaryAxis;
                            legend = group.SeriesFormat;
                            view3D = group.View3D;
                            this.isSpreadChart = group.VaryByCategory;

                            // Axes and titles are collected only from groups that report plot area
                            // types, because CollectAxes and CollectAxisTitles key everything by
                            // those types.
                            if (group.PlotAreaTypes != null && group.PlotAreaTypes.Count > 0)
                            {
                                MergePlotTypes(sourcePlotAreaTypeList, group.PlotAreaTypes);
                                CollectAxes(group, XaxisInfo1, XaxisInfo2, XaxisInfo3);
                                CollectAxisTitles(group, axesTitle1, axesTitle2, axesTitle3);
                            }
                        }
                        else if (group.AxisIndex == 1)
                        {
                            exceptionBarLines = group.SeriesCaches;
                            if (group.PlotAreaTypes != null && group.PlotAreaTypes.Count > 0)
                            {
                                MergePlotTypes(sourcePlotAreaTypeList, group.PlotAreaTypes);
                                CollectAxes(group, XaxisInfo1, XaxisInfo2, XaxisInfo3);
                                CollectAxisTitles(group, axesTitle1, axesTitle2, axesTitle3);
                            }

                            if (legend == null)
                            {
                                legend = group.SeriesFormat;
                            }
                            // The secondary X axis is assigned at this point in the loop, so it
                            // only sees axes collected from chart groups read so far.
                            if (group.PercentScaleFlag == 1)
                            {
                                AssignSecondaryXAxis(exceptionBarLines, XaxisInfo1);
                            }
                        }
                    }
                    if (item is TextRecord)
                    {
                        TextRecord blockHeader = (item as TextRecord);
                        blockHeader.ReadChart(excelReader);
                        // A text linked to the chart and positioned relative to its parent in both
                        // directions is taken as the chart title; if several match, the last one
                        // wins.
                        if (blockHeader.Format.Link == LinkObject.Chart && blockHeader.Format.Position.HorizontalMode == PositionMode.MDPARENT && blockHeader.Format.Position.VerticalMode == PositionMode.MDPARENT)
                        {
                            chartTitle = blockHeader.Format;
                        }
                        else if (blockHeader.Format.Link == LinkObject.SeriesOrDataPoints && blockHeader.Format.RowSpan == 0xFFFF)
                        {
                            JalneFenChart excelChart = excelReader as JalneFenChart;
                            // Label settings are taken when the reader is not a JalneFenChart or
                            // supports cross axes. An index out of range, or one pointing at a
                            // null entry, is ignored.
                            if (excelChart == null || excelChart.SupportCrossAxis())
                            {
                                int seriesIndex = blockHeader.Format.ColumnSpan;
                                if (this.seriesList.Count > seriesIndex && this.seriesList[seriesIndex] != null)
                                {
                                    SeriesCache series = this.seriesList[seriesIndex];
                                    series.LabelTextDirection = blockHeader.Format.VerticalText;
                                    series.LabelTextRotationAngle = blockHeader.Format.TextRotation;

                                    series.LabelNumberFormatID = blockHeader.Format.IndentLevel;
                                    series.LabelNumberFormat = blockHeader.Format.Caption;
                                    // A non-negative format index without format text is resolved
                                    // through the root context's number format table.
                                    if (series.LabelNumberFormatID >= 0 && string.IsNullOrEmpty(series.LabelNumberFormat))
                                    {
                                        series.LabelNumberFormat = GetNumberFormat((short)series.LabelNumberFormatID);
                                    }

                                    // The format's flag fields carry the label switches: IsMerged
                                    // for values, IsItalic for percentage, IsShrinkToFit for
                                    // bubble size, IsBold for category name and IsStrikethrough
                                    // for series name.
                                    series.ShowValuesOnLabels = blockHeader.Format.IsMerged;
                                    series.ShowPercentageOnLabels = blockHeader.Format.IsItalic;
                                    series.ShowBubbleSize = blockHeader.Format.IsShrinkToFit;
                                    series.ShowCatogryNameOnLabels = blockHeader.Format.IsBold;
                                    series.ShowSeriesNameOnLabels = blockHeader.Format.IsStrikethrough;
                                }
                            }
                        }
                    }

                }
            }
            // Zoom is applied only on chart sheets, and only when SCL gave a positive fraction.
            if (ChartSheetKind == ChartSheetType.ChartSheet && scaleFraction > 0)
            {
                excelReader.BiffRead.ExcelSetZoom(SheetIndex, scaleFraction);
            }
            // Everything below runs only when some chart group described a plot area.
            if (sourcePlotAreaTypeList.Count > 0)
            {
                hasPlotAreas = true;
                PlotAreaType plotAreaType = sourcePlotAreaTypeList[0];
                // A chart with more than one plot area type is still imported using the first
                // type, but a warning is raised through AddImportChartWaring(true, ...).
                if (sourcePlotAreaTypeList.Count > 1)
                {
                    string shapeName;
                    if (chartShape != null)
                    {
                        shapeName = chartShape.Name;
                    }
                    else
                    {
                        shapeName = string.Format("Chart {0}", ChartIndex);
                    }
                    excelReader.AddImportChartWaring(true, shapeName, SheetIndex, ChartIndex);
                }

                // A shape gives the chart its own position; without one, the chart is created at
                // default coordinates.
                if (chartShape != null)
                {
                    ApplyChartShape(excelReader, chartShape);
                }
                else
                {
                    AddDefaultChart(excelReader, chart);
                }

                // The chart-area frame is applied even when no FRAME record was read;
                // ApplyChartFrame then sets an empty border and a default fill.
                ApplyChartFrame(excelReader, frame);

                // The plot area layout is applied only when at least one series with a header was
                // read.
                if (this.seriesList.Count > 0)
                {
                    ApplyPlotAreaLayout(excelReader, plotAreaFrame, this.isSpreadChart, plotAreaType, xAxis, yAxis);
                }

                // Primary series: the group's caches act as format templates. MergeSeriesFormats
                // copies each template onto the real series that share its SeriesTypeIndex, and
                // the merged list is sent to the reader.
                if (normalBarLines != null && normalBarLines.Count > 0)
                {
                    Dictionary<int, List<SeriesCache>> seriesDic = GroupBySeriesTypeIndex(this.seriesList);
                    if (seriesDic != null && seriesDic.Count > 0)
                    {
                        List<SeriesCache> tmpSeriesLst = MergeSeriesFormats(seriesDic, normalBarLines);
                        ApplySeries(excelReader, tmpSeriesLst);
                    }
                    // Recorded for ApplyValueAxes, which runs later and uses it to choose a
                    // default value-axis format.
                    this.percentStackedPrimary = HasPercentStack(normalBarLines);
                }
                // Secondary series go through the same merge as the primary ones and are sent to
                // the reader after them.
                if (exceptionBarLines != null && exceptionBarLines.Count > 0)
                {
                    Dictionary<int, List<SeriesCache>> seriesDic = GroupBySeriesTypeIndex(this.seriesList);
                    // Secondary Y axis ids are assigned on the group-1 caches before they are
                    // merged onto the series.
                    AssignSecondaryYAxis(exceptionBarLines, XaxisInfo2);
                    if (seriesDic != null && seriesDic.Count > 0)
                    {
                        List<SeriesCache> tmpSeriesLst = MergeSeriesFormats(seriesDic, exceptionBarLines);
                        ApplySeries(excelReader, tmpSeriesLst);
                    }
                    this.percentStackedSecondary = HasPercentStack(exceptionBarLines);
                }
                if (this.seriesList != null && this.seriesList.Count > 0)
                {
                    // With exactly one series, or when MergeSeries met only pie series, the first
                    // series' name becomes the fallback title. Its reader is rewound so the title
                    // reads the name from the start.
                    if (this.seriesList.Count == 1 || onlyPieSeries)
                    {
                        this.defaultTitle = this.seriesList[0].SeriesName;
                        if (this.seriesList[0].SeiresNameReader != null)
                        {
                            this.seriesList[0].SeiresNameReader.BaseStream.Seek(0, SeekOrigin.Begin);
                            this.titleReader = this.seriesList[0].SeiresNameReader;
                        }
                    }
                }

                excelReader.ChangedSeriesTypeInSpreadChart(SheetIndex, ChartIndex);

                // An auto-sized title is left to the reader's defaults; only an explicit title is
                // applied.
                if (chartTitle != null && chartTitle.IsAutoSized == false)
                {
                    ApplyChartTitle(excelReader, chartTitle, chart);
                }

                if (view3D != null)
                {
                    Apply3DView(excelReader, view3D);
                }

                // Without a legend record, or without any series, the chart is explicitly set to
                // have no legend.
                if (legend != null && this.seriesList.Count > 0)
                {
                    ApplyLegend(excelReader, legend, chart);
                }
                else
                {
                    excelReader.ExcelSetNoLegend(SheetIndex, ChartIndex);
                }

                // Axes and titles are applied only for the first plot area type; entries stored
                // under other types are not applied.
                ApplyCategoryAxes(excelReader, plotAreaType, XaxisInfo1);
                ApplyValueAxes(excelReader, plotAreaType, XaxisInfo2);
                ApplySeriesAxes(excelReader, plotAreaType, XaxisInfo3);

                ApplyCategoryAxisTitles(excelReader, plotAreaType, axesTitle1);
                ApplyValueAxisTitles(excelReader, plotAreaType, axesTitle2);
                ApplySeriesAxisTitles(excelReader, plotAreaType, axesTitle3);

                {
                    // A reader that is a JalneFenChart without cross-axis support gets its axis
                    // locations adjusted after all axes are set.
                    JalneFenChart excelChart = excelReader as JalneFenChart;
                    if (excelChart != null && excelChart.SupportCrossAxis() == false)
                    {
                        excelChart.AdjustAxisLocation(SheetIndex, ChartIndex);
                    }
                }

                // Hidden-data settings come last, and only when a SHTPROPS record was read.
                if (shtProps != null)
                {
                    ApplyHiddenDataSetting(excelReader, shtProps);
                }
            }
            else
            {
                // No plot area types means no chart group described a plot. The chart is reported
                // with AddImportChartWaring(false, ...) and nothing is created.
                string name;
                if (chartShape != null)
                {
                    name = chartShape.Name;
                }
                else
                {
                    name = string.Format("Chart {0}", ChartIndex);
                }
                excelReader.AddImportChartWaring(false, name, SheetIndex, ChartIndex);
            }
        }

        /// <summary>
        /// Appends each type that is not already present, keeping first-seen order. For example,
        /// [Y] merged with [Pie, Y] gives [Y, Pie].
        /// </summary>
        private void MergePlotTypes(List<PlotAreaType> allPlotTypeList, List<PlotAreaType> plotTypeList)
        {
            foreach (PlotAreaType item in plotTypeList)
            {
                if (!allPlotTypeList.Contains(item))
                {
                    allPlotTypeList.Add(item);
                }
            }
        }

        /// <summary>
        /// XY series on the secondary group get X axis id 1 only when the XYPlotArea entry already
        /// holds more than one primary axis, so that both axis groups contributed one. Otherwise
        /// they get 0. Series of other families are left unchanged.
        /// </summary>
        private void AssignSecondaryXAxis(List<SeriesCache> exceptionBarLines, Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo)
        {
            if (XaxisInfo == null || XaxisInfo.Count == 0)
            {
                return;
            }
            int seriesAxisId = 0;
            foreach (KeyValuePair<PlotAreaType, List<AxisBase>> item in XaxisInfo)
            {
                PlotAreaType areaType = item.Key;
                if (areaType == PlotAreaType.XYPlotArea && item.Value != null && item.Value.Count > 1)
                {
                    seriesAxisId = 1;
                    break;
                }
            }
            foreach (SeriesCache series in exceptionBarLines)
            {
                if (IsXYSeries(series.SeriesType))
                {
                    series.XAxisID = seriesAxisId;
                }
            }
        }

        /// <summary>
        /// Works per family. Category, XY and radar series on the secondary group get Y axis id 1
        /// only if their plot area type collected more than one secondary axis, and 0 otherwise.
        /// Example: YPlotArea holds two value axes and XYPlotArea one, so a secondary Line series
        /// gets 1 and a secondary Scatter series gets 0.
        /// </summary>
        private void AssignSecondaryYAxis(List<SeriesCache> exceptionBarLines, Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo)
        {
            if (XaxisInfo == null || XaxisInfo.Count == 0)
            {
                return;
            }
            int normalBarAxisId = 0;
            int xyAxisId = 0;
            int radarAxisId = 0;
            foreach (KeyValuePair<PlotAreaType, List<AxisBase>> item in XaxisInfo)
            {
                PlotAreaType areaType = item.Key;
                if (areaType == PlotAreaType.YPlotArea)
                {
                    if (item.Value != null && item.Value.Count > 1)
                    {
                        normalBarAxisId = 1;
                    }
                }
                else if (areaType == PlotAreaType.XYPlotArea)
                {
                    if (item.Value != null && item.Value.Count > 1)
                    {
                        xyAxisId = 1;
                    }
                }
                else if (areaType == PlotAreaType.RadarPlotArea)
                {
                    if (item.Value != null && item.Value.Count > 1)
                    {
                        radarAxisId = 1;
                    }
                }
            }
            foreach (SeriesCache series in exceptionBarLines)
            {
                if (IsCategorySeries(series.SeriesType))
                {
                    series.YAxisID = normalBarAxisId;
                }
                if (IsXYSeries(series.SeriesType))
                {
                    series.YAxisID = xyAxisId;
                }
                if (IsRadarSeries(series.SeriesType))
                {
                    series.YAxisID = radarAxisId;
                }
            }
        }

        /// <summary>
        /// Bar, line, area and stock types; these take the YPlotArea axis id.
        /// </summary>
        private bool IsCategorySeries(SeriesType seriesType)
        {
            if (seriesType == SeriesType.Bar || seriesType == SeriesType.ClusteredBar
                || seriesType == SeriesType.StackedBar || seriesType == SeriesType.StackedBar100
                || seriesType == SeriesType.Line || seriesType == SeriesType.StackedLine
                || seriesType == SeriesType.StackedLine100 || seriesType == SeriesType.Area
                || seriesType == SeriesType.StackedArea || seriesType == SeriesType.StackedArea100
                || seriesType == SeriesType.HLCStock || seriesType == SeriesType.OHLCStock
                || seriesType == SeriesType.VOHLCStock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Bubble and scatter types, tied to the XYPlotArea axis ids.
        /// </summary>
        private bool IsXYSeries(SeriesType seriesType)
        {
            if (seriesType == SeriesType.Bubble || seriesType == SeriesType.Scatter
                || seriesType == SeriesType.ScatterLine || seriesType == SeriesType.ScatterSmoothLine)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Radar types, tied to the RadarPlotArea axis id.
        /// </summary>
        private bool IsRadarSeries(SeriesType seriesType)
        {
            if (seriesType == SeriesType.Radar || seriesType == SeriesType.RadarMaker || seriesType == SeriesType.FillRadar)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Becomes true as soon as one StackedBar, StackedLine or StackedArea series has Percent
        /// set, and the loop stops there. Series of other types never count.
        /// </summary>
        private bool HasPercentStack(List<SeriesCache> normalBarLines)
        {
            bool percent = false;
            foreach (SeriesCache series in normalBarLines)
            {
                if (percent)
                {
                    break;
                }
                if (series.SeriesType == SeriesType.StackedBar || series.SeriesType == SeriesType.StackedLine
                   || series.SeriesType == SeriesType.StackedArea)
                {
                    percent = series.Percent;
                }
            }
            return percent;
        }

        /// <summary>
        /// Files the group's axes under each plot area type it reports, one list entry per group,
        /// so the list index later serves as the axis group index. Returns early when the group has
        /// no axis at all or reports no types.
        /// </summary>
        private void CollectAxes(ChartGroup axisInfo, Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo1, Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo2, Dictionary<PlotAreaType, List<AxisBase>> XaxisInfo3)
        {
            if (axisInfo == null || axisInfo.PrimaryAxis == null && axisInfo.SecondaryAxis == null && axisInfo.DepthAxis == null)
            {
                return;
            }
            if (axisInfo.PlotAreaTypes == null || axisInfo.PlotAreaTypes.Count == 0)
            {
                return;
            }
            foreach (PlotAreaType type in axisInfo.PlotAreaTypes)
            {
                if (axisInfo.PrimaryAxis != null)
                {
                    AddAxis(type, XaxisInfo1, axisInfo.PrimaryAxis);
                }
                if (axisInfo.SecondaryAxis != null)
                {
                    AddAxis(type, XaxisInfo2, axisInfo.SecondaryAxis);
                }
                // A depth entry is added even when DepthAxis is null, as long as the group varies
                // by category. ApplySeriesAxis treats that null entry as an axis to hide.
                if (axisInfo.DepthAxis != null || axisInfo.VaryByCategory)
                {
                    AddAxis(type, XaxisInfo3, axisInfo.DepthAxis);
                }
            }
        }

        /// <summary>
        /// Appends to the list for sourceType, creating the list on first use; a null axis is
        /// stored as given.
        /// </summary>
        private void AddAxis(PlotAreaType sourceType, Dictionary<PlotAreaType, List<AxisBase>> xaxisInfo, AxisBase axisInfo)
        {
            List<AxisBase> lstAxisInfo;


            if (xaxisInfo.ContainsKey(sourceType))
            {
                lstAxisInfo = xaxisInfo[sourceType];
                lstAxisInfo.Add(axisInfo);
            }
            else
            {
                List<AxisBase> itemInfo = new List<AxisBase>();
                itemInfo.Add(axisInfo);
                xaxisInfo.Add(sourceType, itemInfo);
            }
        }

        /// <summary>
        /// Uses the same keying as CollectAxes, but a title is added only when it is not null, so
        /// title lists can be shorter than axis lists. Each title's own Padding, not its list
        /// position, later selects the axis group.
        /// </summary>
        private void CollectAxisTitles(ChartGroup axisInfo, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle1, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle2, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle3)
        {
            if (axisInfo == null || axisInfo.PrimaryAxisTitle == null && axisInfo.SecondaryAxisTitle == null && axisInfo.DepthAxisTitle == null)
            {
                return;
            }
            if (axisInfo.PlotAreaTypes == null || axisInfo.PlotAreaTypes.Count == 0)
            {
                return;
            }
            foreach (PlotAreaType type in axisInfo.PlotAreaTypes)
            {
                AddAxisTitle(type, f_AxesTitle1, axisInfo.PrimaryAxisTitle);
                AddAxisTitle(type, f_AxesTitle2, axisInfo.SecondaryAxisTitle);
                AddAxisTitle(type, f_AxesTitle3, axisInfo.DepthAxisTitle);
            }
        }

        private void AddAxisTitle(PlotAreaType sourcePlotAreaType, Dictionary<PlotAreaType, List<CellTextFormat>> axesTitles, CellTextFormat title)
        {
            if (title == null)
            {
                return;
            }
            List<CellTextFormat> lstTitle;

            if (axesTitles.ContainsKey(sourcePlotAreaType))
            {
                lstTitle = axesTitles[sourcePlotAreaType];
                lstTitle.Add(title);
            }
            else
            {
                List<CellTextFormat> titles = new List<CellTextFormat>();
                titles.Add(title);
                axesTitles.Add(sourcePlotAreaType, titles);
            }
        }

        /// <summary>
        /// Groups the real series by SeriesTypeIndex. A null or empty list returns null, which
        /// callers treat as nothing to merge.
        /// </summary>
        private Dictionary<int, List<SeriesCache>> GroupBySeriesTypeIndex(List<SeriesCache> normalBarLines)
        {
            if (normalBarLines == null || normalBarLines.Count == 0)
            {
                return null;
            }
            Dictionary<int, List<SeriesCache>> seriesDic = new Dictionary<int, List<SeriesCache>>();
            foreach (SeriesCache item in normalBarLines)
            {
                if (seriesDic.ContainsKey(item.SeriesTypeIndex))
                {
                    seriesDic[item.SeriesTypeIndex].Add(item);
                }
                else
                {
                    List<SeriesCache> seriesLst = new List<SeriesCache>();
                    seriesLst.Add(item);
                    seriesDic.Add(item.SeriesTypeIndex, seriesLst);
                }
            }
            return seriesDic;
        }

        /// <summary>
        /// For each template in group order, every series whose SeriesTypeIndex matches the
        /// template's key is merged; a template without matching series contributes nothing.
        /// Example: templates with indexes 0 and 1 over series a(0), b(0), c(1) yield a, b, c.
        /// </summary>
        private List<SeriesCache> MergeSeriesFormats(Dictionary<int, List<SeriesCache>> seriesDic, List<SeriesCache> exceptionBarLines)
        {
            List<SeriesCache> tmpSeriesLst = new List<SeriesCache>();
            foreach (SeriesCache item in exceptionBarLines)
            {
                foreach (KeyValuePair<int, List<SeriesCache>> pair in seriesDic)
                {
                    if (item.SeriesTypeIndex == pair.Key)
                    {
                        List<SeriesCache> lst = MergeSeries(item, pair.Value);
                        if (lst != null && lst.Count > 0)
                        {
                            tmpSeriesLst.AddRange(lst.ToArray());
                        }
                    }
                }
            }
            return tmpSeriesLst;
        }

        /// <summary>
        /// Applies one template to the series of one type index. Pie and ordinary series get the
        /// template's style copied onto themselves. Stock and surface series are collapsed into one
        /// new combined series that keeps each source series under its position i. Returns null
        /// when there is nothing to merge.
        /// </summary>
        private List<SeriesCache> MergeSeries(SeriesCache series, List<SeriesCache> seriesLst)
        {
            if (series == null || seriesLst == null || seriesLst.Count == 0)
            {
                return null;
            }
            SeriesCache hlcSeries = null;
            SeriesCache surfaceSeries = null;
            List<SeriesCache> tmpSeriesLst = new List<SeriesCache>();
            for (int i = 0; i < seriesLst.Count; i++)
            {
                SeriesCache tmpSeries = seriesLst[i];
                if (series.SeriesType == SeriesType.Pie)
                {
                    tmpSeries.CopyStyleFrom(series);

                    // Explosion is copied explicitly after the style copy, so each pie keeps the
                    // template's value.
                    tmpSeries.SeriesPattern.PieExplode = series.SeriesPattern.PieExplode;
                    tmpSeriesLst.Add(tmpSeries);
                }
                else if (series.SeriesType == SeriesType.HLCStock || series.SeriesType == SeriesType.OHLCStock
                    || series.SeriesType == SeriesType.VOHLCStock)
                {
                    onlyPieSeries = false;
                    // The combined series is created and listed once per call; every source series
                    // is then registered into it by its index.
                    if (hlcSeries == null)
                    {
                        hlcSeries = new SeriesCache();
                        hlcSeries.CopyStyleFrom(series);
                        tmpSeriesLst.Add(hlcSeries);
                    }
                    AddStockSeries(i, hlcSeries, tmpSeries);
                }
                else if (series.SeriesType == SeriesType.Surface || series.SeriesType == SeriesType.SurfaceWireFrame)
                {
                    onlyPieSeries = false;
                    if (surfaceSeries == null)
                    {
                        surfaceSeries = new SeriesCache();
                        surfaceSeries.CopyStyleFrom(series);
                        tmpSeriesLst.Add(surfaceSeries);
                    }
                    AddStockSeries(i, surfaceSeries, tmpSeries);
                }
                else
                {
                    onlyPieSeries = false;
                    tmpSeries.CopyStyleFrom(series);

                    // tmpSeries.VaryColors is turned off when the template has it on, more than
                    // one series shares the type index, and the type supports uniform colors.
                    if (series.VaryColors && seriesLst.Count > 1 && SupportsUniformColors(tmpSeries.SeriesType))
                    {
                        tmpSeries.VaryColors = false;
                    }
                    tmpSeriesLst.Add(tmpSeries);
                }
                // Doughnut rings: only the last series keeps the template's explosion. The inner
                // rings have it cleared, together with every data point's explosion.
                if (series.SeriesType == SeriesType.Doughnut)
                {
                    if (i == seriesLst.Count - 1)
                    {
                        tmpSeries.SeriesPattern.PieExplode = series.SeriesPattern.PieExplode;
                    }
                    else
                    {
                        ClearPieExplode(tmpSeries);
                    }
                }
            }
            return tmpSeriesLst;
        }

        /// <summary>
        /// Writes -1 to the series explosion and to the explosion of every data point pattern.
        /// </summary>
        private void ClearPieExplode(SeriesCache cache)
        {
            cache.SeriesPattern.PieExplode = -1;
            if (cache.DataPointPattern != null)
            {
                foreach (KeyValuePair<int, Pattern> pair in cache.DataPointPattern)
                {
                    pair.Value.PieExplode = -1;
                }
            }
        }

        /// <summary>
        /// Registers one source series at position i in the combined series. Category data is
        /// copied from the first source that supplies a category reader or a non-empty category
        /// list. Label display settings come only from position 0.
        /// </summary>
        private void AddStockSeries(int i, SeriesCache series, SeriesCache temp)
        {
            if (series.CategoryReader == null)
            {
                if (series.CategoryValueList == null || series.CategoryValueList.Count == 0)
                {
                    series.CategoryReader = temp.CategoryReader;
                    series.CategoryValueList = temp.CategoryValueList;
                }
            }
            // Name, value list and their readers are filed under i, so the combined series keeps
            // its components in source order.
            series.StockSeriesName.Add(i, temp.SeriesName);
            series.StockSeriesNameReader.Add(i, temp.SeiresNameReader);
            series.StockValueList.Add(i, temp.ValueList);
            series.StockValueReader.Add(i, temp.ValueReader);
            if (i == 0)
            {
                series.ShowValuesOnLabels = temp.ShowValuesOnLabels;
                series.ShowSeriesNameOnLabels = temp.ShowSeriesNameOnLabels;
                series.ShowCatogryNameOnLabels = temp.ShowCatogryNameOnLabels;
                series.ShowBubbleSize = temp.ShowBubbleSize;

                series.LabelNumberFormat = temp.LabelNumberFormat;
                series.LabelNumberFormatID = temp.LabelNumberFormatID;
                series.LabelTextDirection = temp.LabelTextDirection;
                series.LabelTextRotationAngle = temp.LabelTextRotationAngle;

            }
        }

        /// <summary>
        /// Creates and positions the chart from its shape, but only for host-control and
        /// picture-frame shapes. A JalneFenChartReader7 handling a shape outside a chart sheet adds
        /// no chart here and resets its series index instead. In both cases the position is set
        /// from the shape.
        /// </summary>
        private void ApplyChartShape(JalneFenChartReader excelReader, ExcelShape excelShape)
        {
            if (excelShape != null)
            {
                if (excelShape.Type == ShapeType.HOST_CONTROL || excelShape.Type == ShapeType.PICTURE_FRAME)
                {
                    if (!(excelReader is JalneFenChartReader7) || excelShape.BelongInChartSheet)
                    {
                        excelReader.ExcelAddChart(SheetIndex, ChartIndex, excelShape.Name, true);
                    }
                    else if (excelReader is JalneFenChartReader7)
                    {
                        ((JalneFenChartReader7)excelReader).ExcelResetSeriesIndex();
                    }
                    excelReader.ExcelSetChartPosAndSize(SheetIndex, ChartIndex, excelShape);
                }
            }

        }

        /// <summary>
        /// Positions the chart from a sheet client anchor. JalneFenChartReader3 gets the extended
        /// cell bounds plus the four offsets; other readers get only the four cell bounds. Any
        /// other anchor type is ignored.
        /// </summary>
        private void ApplyClientAnchor(JalneFenChartReader excelReader, IBiff8Structure location1)
        {
            if (location1 is OfficeArtClientAnchorSheet)
            {
                OfficeArtClientAnchorSheet clientAnchorSheet = location1 as OfficeArtClientAnchorSheet;
                if (excelReader is JalneFenChartReader3)
                {
                    ((JalneFenChartReader3)excelReader).ExcelSetChartPosAndSize(SheetIndex, ChartIndex, clientAnchorSheet.Left_New, clientAnchorSheet.Right_New,
                    clientAnchorSheet.Top_New, clientAnchorSheet.Bottom_New, clientAnchorSheet.LeftOffset, clientAnchorSheet.RightOffSet,
                    clientAnchorSheet.TopOffset, clientAnchorSheet.BottomOffset);
                }
                else
                {
                    excelReader.ExcelSetChartPosAndSize(SheetIndex, ChartIndex, clientAnchorSheet.Left, clientAnchorSheet.Right, clientAnchorSheet.Top, clientAnchorSheet.Bottom);
                }
            }
        }

        /// <summary>
        /// Creates the chart under chartName and places it. On a chart sheet a lossless reader
        /// supplies the default rectangle, and fixed coordinates are used otherwise. On a worksheet
        /// fixed coordinates are always used. JalneFenChartReader3 receives the extended overload
        /// with zero offsets.
        /// </summary>
        private void AddDefaultChart(JalneFenChartReader excelReader, Chart chart)
        {
            excelReader.ExcelAddChart(SheetIndex, ChartIndex, chartName, true);
            if (ChartSheetKind == ChartSheetType.ChartSheet)
            {
                JalneFenLossless lossless = excelReader as JalneFenLossless;
                if (lossless != null)
                {
                    // The eight-value default is used only when both the lossless object and the
                    // reader support the extended overload.
                    if (lossless is JalneFenLossless2 && excelReader is JalneFenChartReader3)
                    {
                        int left;
                        int right;
                        int top;
                        int bottom;
                        double xOffset;
                        double xoffset_right_New;
                        double yOffset;
                        double yoffset_bottom_New;
                        ((JalneFenLossless2)lossless).GetDefaultPositonAndSizeOfChart(out left, out right, out top, out bottom, out xOffset, out xoffset_right_New, out yOffset, out yoffset_bottom_New);
                        ((JalneFenChartReader3)excelReader).ExcelSetChartPosAndSize(SheetIndex, ChartIndex, left, right, top, bottom, xOffset, xoffset_right_New, yOffset, yoffset_bottom_New);
                    }
                    else
                    {
                        double x;
                        double y;
                        double width;
                        double height;
                        lossless.GetDefaultPositonAndSizeOfChart(out x, out y, out width, out height);
                        excelReader.ExcelSetChartPosAndSize(SheetIndex, ChartIndex, x, y, width, height);
                    }
                }
                else
                {
                    if (excelReader is JalneFenChartReader3)
                    {
                        ((JalneFenChartReader3)excelReader).ExcelSetChartPosAndSize(SheetIndex, ChartIndex, 0, 7, 0, 17, 0, 0, 0, 0);
                    }
                    else
                    {
                        excelReader.ExcelSetChartPosAndSize(SheetIndex, ChartIndex, 0d, 7d, 0d, 17d);
                    }
                }
            }
            else
            {
                if (excelReader is JalneFenChartReader3)
                {
                    ((JalneFenChartReader3)excelReader).ExcelSetChartPosAndSize(SheetIndex, ChartIndex, 2, 8, 2, 15, 0, 0, 0, 0);
                }
                else
                {
                    excelReader.ExcelSetChartPosAndSize(SheetIndex, ChartIndex, 2d, 8d, 2d, 15d);
                }
            }
        }

        /// <summary>
        /// fPlotVisOnly 0 means hidden cells are plotted. WriteSheetProperties writes the inverse
        /// of the same flag, so the setting survives a round trip. mdBlank is passed through
        /// unchanged.
        /// </summary>
        private void ApplyHiddenDataSetting(JalneFenChartReader excelReader, ShtProps ecs)
        {
            if (ecs != null)
            {
                bool showForChart = false;
                if (ecs.fPlotVisOnly == 0)
                {
                    showForChart = true;
                }
                short type = ecs.mdBlank;
                excelReader.ExcelSetShowHiddenData(this.SheetIndex, this.ChartIndex, type, showForChart);
            }
        }

        /// <summary>
        /// Reads the frame group and applies the chart-area border and fill. When drawing records
        /// are present, a missing border becomes a zero-width line so a border call is still made,
        /// and a missing fill becomes white. Without a frame, an empty border with LineStyle.None
        /// and a default FillInfo are applied.
        /// </summary>
        private void ApplyChartFrame(JalneFenChartReader excelReader, FrameFormatGroup frame)
        {
            Pattern pattern;
            if (frame != null)
            {
                frame.ReadChart(excelReader);
                pattern = frame.Pattern;
                if (hasDrawingRecords)
                {
                    if (pattern.Border == null)
                    {
                        pattern.Border = new BorderLine();
                        pattern.Border.Width = 0;
                    }
                }
                if (pattern.Border != null)
                {
                    excelReader.ExcelSetChartBorder(SheetIndex, ChartIndex, pattern.Border, pattern.ShowShadow, pattern.ShowCornerRound);
                }
                if (pattern.Fill == null)
                {
                    pattern.Fill = CreateDefaultFill();
                }
                excelReader.ExcelSetChartArea(SheetIndex, ChartIndex, pattern.Fill);
            }
            else
            {
                BorderLine border = CreateEmptyBorder();
                excelReader.ExcelSetChartBorder(SheetIndex, ChartIndex, border, false, false);
                FillInfo fill = new FillInfo();
                excelReader.ExcelSetChartArea(SheetIndex, ChartIndex, fill);
            }
        }

        /// <summary>
        /// Computes the plot rectangle in chart fractions from the frame position, which is stored
        /// in units where 4000 spans the chart. Example: Left 400, Top 200, Column 3000 and Row
        /// 3000 with both label estimates 0 give x = 400 / 4000 + 0.1 = 0.2, y = 0.1, w = 3000 /
        /// 4000 * 0.85 = 0.6375 and h = 0.6375.
        /// </summary>
        private void ApplyPlotAreaLayout(JalneFenChartReader excelReader, FrameFormat crtLayout, bool hasDrawArea, PlotAreaType type, AxisBase xAxis, AxisBase yAxis)
        {
            float x = 0.1f;
            float y = 0.1f;
            float w = 0.75f;
            float h = 0.75f;
            if (crtLayout != null && crtLayout.Position != null)
            {
                // Label size estimates: the value-label width widens x and narrows w, and the
                // category label height narrows h. Both are 0 when the axis or its style is
                // missing.
                float left = EstimateValueLabelWidth(yAxis);
                float top = EstimateLabelHeight(xAxis);
                PositionInfo position = crtLayout.Position;
                if (position.HorizontalMode == PositionMode.MDPARENT)
                {
                    // Each value is capped at 1, and a negative result falls back to the default.
                    // The 0.1 and 0.05 offsets are the ones CreatePlotAreaFrame subtracts on
                    // export, so x and y round-trip when the label width estimate is 0.
                    x = Math.Min((position.Left + left) / 4000f + 0.1f, 1f);
                    x = x >= 0 ? x : 0.1f;
                    y = Math.Min(position.Top / 4000f + 0.05f, 1f);
                    y = y >= 0 ? y : 0.05f;
                }
                if (position.VerticalMode == PositionMode.MDPARENT)
                {
                    w = Math.Min((position.Column - left) / 4000f * 0.85f, 1f);
                    w = w >= 0 ? w : 0.05f;
                    h = Math.Min((position.Row - top) / 4000f * 0.85f, 1f);
                    // JalneFenChartReader7 also rejects a zero height, such as Row equal to the
                    // label height, and uses 0.05 instead; other readers accept 0.
                    h = ((excelReader is JalneFenChartReader7) ? h > 0 : h >= 0) ? h : 0.05f;
                }
            }

            bool isVisible = crtLayout != null ? crtLayout.IsVisible : false;
            excelReader.ExcelSetPlotAreaLayout(SheetIndex, ChartIndex, new PointF(x, y), new SizeF(w, h), isVisible, hasDrawArea, type);
            // Border and fill are set only for flat charts. A frame with no pattern gets no border
            // line and no shading.
            if (!hasDrawArea)
            {
                if (crtLayout != null)
                {
                    if (crtLayout.Pattern != null)
                    {
                        if (crtLayout.Pattern.Border == null)
                        {
                            crtLayout.Pattern.Border = CreateDefaultBorder();
                        }
                        if (crtLayout.Pattern.Fill == null)
                        {
                            crtLayout.Pattern.Fill = CreateDefaultFill();
                        }
                        excelReader.ExcelSetPlotAreaBorder(SheetIndex, ChartIndex, crtLayout.Pattern.Border, crtLayout.Pattern.ShowShadow);
                        excelReader.ExcelSetPlotAreaArea(SheetIndex, ChartIndex, crtLayout.Pattern.Fill);
                    }
                    else
                    {
                        BorderLine border = new BorderLine();
                        border.Style = LineStyle.None;
                        excelReader.ExcelSetPlotAreaBorder(SheetIndex, ChartIndex, border, false);
                        FillInfo fill = new FillInfo();
                        fill.ShadingStyle = ShadingStyle.None;
                        excelReader.ExcelSetPlotAreaArea(SheetIndex, ChartIndex, fill);
                    }
                }
            }
            // Manual layout is the opposite of the enabled flag that ReadChart derived from
            // CRTLAYOUT12A.
            if ((excelReader is JalneFenChartReader7) && crtLayout != null)
            {
                ((JalneFenChartReader7)excelReader).ExcelSetChartPlotAreaManualLayout(SheetIndex, ChartIndex, !crtLayout.Position.IsEnabled);
            }
        }

        /// <summary>
        /// Black 0.25-width line, used wherever a border is missing but should be drawn.
        /// </summary>
        private BorderLine CreateDefaultBorder()
        {
            return new BorderLine(Color.Black, (float).25);
        }

        /// <summary>
        /// White foreground fill, used wherever a fill is missing but should be drawn.
        /// </summary>
        private FillInfo CreateDefaultFill()
        {
            FillInfo reval = new FillInfo();
            reval.ForeColor = Color.White;
            return reval;
        }

        /// <summary>
        /// Sends each merged series to the reader in list order; a null list sends nothing.
        /// </summary>
        private void ApplySeries(JalneFenChartReader excelReader, List<SeriesCache> cache)
        {
            if (cache != null)
            {
                foreach (SeriesCache series in cache)
                {
                    excelReader.ExcelSetSeires(SheetIndex, ChartIndex, true, series);
                }
            }
        }

        /// <summary>
        /// Applies an explicit chart title. Font and color come from the title's font index, with
        /// ForeColor as the fallback color. A read-only title gets the fallback text and the
        /// first-series reader. Nothing is applied unless the title ends up with text or a reader.
        /// </summary>
        private void ApplyChartTitle(JalneFenChartReader excelReader, CellTextFormat title1, Chart chart)
        {
            Color fontColor = Color.Empty;
            Font font = null;
            font = GetFont(title1.DefaultIndex, out fontColor);
            if (fontColor.IsEmpty)
            {
                fontColor = title1.ForeColor;
            }
            Pattern pattern1 = title1.Pattern;
            // A read-only title with no text shows defaultTitle, which ReadChart may already have
            // replaced with the first series name.
            if (string.IsNullOrEmpty(title1.FormulaText) && title1.IsReadOnly)
            {
                title1.FormulaText = defaultTitle;
            }
            if (title1.Reader == null && title1.IsReadOnly)
            {
                title1.Reader = this.titleReader;
            }
            // JalneFenChartReader2 also receives text direction and rotation; other readers
            // receive text, font and color only.
            if (!string.IsNullOrEmpty(title1.FormulaText) || title1.Reader != null)
            {
                if (excelReader is JalneFenChartReader2)
                {
                    ((JalneFenChartReader2)excelReader).ExcelSetChartTitle(SheetIndex, ChartIndex, title1.Tag, title1.Reader, title1.FormulaText, font, fontColor, title1.VerticalText, title1.TextRotation);
                }
                else
                {
                    excelReader.ExcelSetChartTitle(SheetIndex, ChartIndex, title1.Tag, title1.Reader, title1.FormulaText, font, fontColor);
                }
                // IsLocked is passed as the overlay flag to JalneFenChartReader7, and IsHidden as
                // the manual-layout flag to JalneFenChartReader8; WriteChartTitle fills both slots
                // from the writer.
                if (excelReader is JalneFenChartReader7)
                {
                    ((JalneFenChartReader7)excelReader).ExcelSetChartTitleOverlay(SheetIndex, ChartIndex, title1.IsLocked);

                }
                if (excelReader is JalneFenChartReader8)
                {
                    ((JalneFenChartReader8)excelReader).ExcelSetChartTitleManualLayout(SheetIndex, ChartIndex, title1.IsHidden);
                }
                // A title pattern without border or fill gets the black default border and the
                // white fill. No pattern at all means no border line and a default FillInfo.
                if (pattern1 != null)
                {
                    if (pattern1.Border == null)
                    {
                        pattern1.Border = CreateDefaultBorder();
                    }
                    if (pattern1.Fill == null)
                    {
                        pattern1.Fill = CreateDefaultFill();
                    }
                    excelReader.ExcelSetChartTitleBorder(SheetIndex, ChartIndex, pattern1.Border, pattern1.ShowShadow);
                    excelReader.ExcelSetChartTitleArea(SheetIndex, ChartIndex, pattern1.Fill);
                }
                else
                {
                    BorderLine border = new BorderLine();
                    border.Style = LineStyle.None;
                    excelReader.ExcelSetChartTitleBorder(SheetIndex, ChartIndex, border, false);
                    FillInfo fill = new FillInfo();
                    excelReader.ExcelSetChartTitleArea(SheetIndex, ChartIndex, fill);
                }
                // The position is stored as an offset from (0.5, 0.02) in 1/4000 units, and
                // CreateTitlePosition subtracts the same base on export. Example: Left 400 and Top
                // 80 give (0.6, 0.04). Without a position, the size stays a minimal 0.001 by 0.
                float x = 0.5f;
                float y = 0.02f;
                PointF pointf = new PointF();
                SizeF sizef = new SizeF((float)0.001, 0);
                if (title1.Position != null)
                {
                    x += title1.Position.Left / (float)4000f;
                    y += title1.Position.Top / (float)4000f;
                    sizef.Width = title1.Position.Column / (float)4000f;
                    sizef.Height = title1.Position.Row / (float)4000f;
                }
                pointf = new PointF(x, y);
                excelReader.ExcelSetChartTitlePostion(SheetIndex, ChartIndex, pointf, sizef);
            }
        }

        /// <summary>
        /// Estimates the width of value labels as a character count times a character width. The
        /// count is the text length of the larger of p_p and p_n, but at least 3. For example,
        /// 12345 gives 5 characters, and with no font 5 * 7 = 35. Returns 0 when the axis or its
        /// p_x style is missing.
        /// </summary>
        private float EstimateValueLabelWidth(AxisBase yAxis)
        {
            float reval = 0;
            if (yAxis != null)
            {
                int len = 3;
                double value = Math.Max(yAxis.p_p, yAxis.p_n);
                // The text length uses the current culture, so group separators, decimal
                // separators and a minus sign count as characters.
                if (value.ToString(NumberFormatInfo.CurrentInfo).Length > len)
                {
                    len = value.ToString(NumberFormatInfo.CurrentInfo).Length;
                }
                if (yAxis.p_x != null)
                {
                    Color tmpColor;
                    Font tmpFont = null;
                    if (yAxis.p_x.Alignment > 0)
                    {
                        tmpFont = GetFont(yAxis.p_x.Alignment, out tmpColor);
                    }
                    // Without a resolved font, each character is taken as 7 wide.
                    float tmpWidth = tmpFont != null ? MeasureCharWidth(tmpFont) : 7;
                    reval = tmpWidth * len;
                }
            }
            return reval;
        }

        /// <summary>
        /// Estimates the category label height from the font in the p_x style, or 25 when no font
        /// resolves. Returns 0 when the axis or its style is missing.
        /// </summary>
        private float EstimateLabelHeight(AxisBase xAxis)
        {
            float reval = 0;
            if (xAxis != null && xAxis.p_x != null)
            {
                Color color;
                Font font = null;
                if (xAxis.p_x.Alignment > 0)
                {
                    font = GetFont(xAxis.p_x.Alignment, out color);
                }
                reval = font != null ? font.Height : 25;
            }
            return reval;
        }

        /// <summary>
        /// The 3D view is passed as given; ReadChart calls this only when the primary group had
        /// one.
        /// </summary>
        private void Apply3DView(JalneFenChartReader excelReader, View3DInfo viewinfo3D)
        {
            if (viewinfo3D != null)
            {
                excelReader.ExcelSetPlotArea3DView(SheetIndex, ChartIndex, true, viewinfo3D);

            }
        }

        /// <summary>
        /// Walls are drawn only for spread charts. Their border sits in the style's RightBorder and
        /// their fill in Fill, the same slots ReadWalls fills on export. An overridden border
        /// becomes a black 0.25 line, and HasFill forces a white fill.
        /// </summary>
        private void ApplyWalls(JalneFenChartReader excelReader, ValueAxisSettings yAxisLine)
        {
            if (this.isSpreadChart == true && yAxisLine.Format != null)
            {
                if (yAxisLine.Format.RightBorder != null)
                {
                    CellBorder item = yAxisLine.Format.RightBorder;
                    if (item.IsOverridden == true)
                    {
                        excelReader.ExcelSetWallBorder(SheetIndex, ChartIndex, WallType.Walls, new BorderLine(Color.Black, (float).25));
                    }
                    else
                    {
                        excelReader.ExcelSetWallBorder(SheetIndex, ChartIndex, WallType.Walls, item.Line);
                    }
                }
                if (yAxisLine.Format.HasFill)
                {
                    excelReader.ExcelSetWallArea(SheetIndex, ChartIndex, WallType.Walls, new FillInfo(Color.White));
                }
                else if (yAxisLine.Format.Fill != null)
                {
                    excelReader.ExcelSetWallArea(SheetIndex, ChartIndex, WallType.Walls, yAxisLine.Format.Fill);
                }
            }

        }

        /// <summary>
        /// Applies the same rules as ApplyWalls to the floor, with a gray fill when HasFill is set.
        /// </summary>
        private void ApplyFloor(JalneFenChartReader excelReader, CategoryAxisSettings pAxesSX)
        {
            if (this.isSpreadChart == true && pAxesSX.Format != null)
            {
                if (pAxesSX.Format.RightBorder != null)
                {
                    CellBorder item = pAxesSX.Format.RightBorder;
                    if (item.IsOverridden == true)
                    {
                        excelReader.ExcelSetWallBorder(SheetIndex, ChartIndex, WallType.FloorWall, new BorderLine(Color.Black, (float).25));
                    }
                    else
                    {
                        excelReader.ExcelSetWallBorder(SheetIndex, ChartIndex, WallType.FloorWall, item.Line);
                    }
                }
                if (pAxesSX.Format.HasFill)
                {
                    excelReader.ExcelSetWallArea(SheetIndex, ChartIndex, WallType.FloorWall, new FillInfo(Color.Gray));
                }
                else if (pAxesSX.Format.Fill != null)
                {
                    excelReader.ExcelSetWallArea(SheetIndex, ChartIndex, WallType.FloorWall, pAxesSX.Format.Fill);
                }
            }

        }

        /// <summary>
        /// Applies legend font, position, border and fill only when the legend is not auto-placed;
        /// an auto-placed legend keeps the reader's defaults. A missing pattern gets the default
        /// black border and white fill.
        /// </summary>
        private void ApplyLegend(JalneFenChartReader excelReader, LegendSettings legend1, Chart chart)
        {
            if (legend1.IsAutoPlaced == false)
            {
                Font font = null;
                Color fontColor = Color.Empty;
                if (legend1.TextFormat != null)
                {
                    font = GetFont(legend1.TextFormat.DefaultIndex, out fontColor);
                }
                if (fontColor.IsEmpty)
                {
                    fontColor = legend1.TextFormat.ForeColor;
                }
                if (font != null)
                {
                    excelReader.ExcelSetLegendFont(SheetIndex, ChartIndex, font, fontColor);
                }
                if (legend1.Position != null)
                {
                    PointF p = legend1.Position.Location;
                    SizeF sz = legend1.Position.Size;
                    // For readers other than JalneFenChartReader8, an enabled position makes
                    // visibility follow IsOverlay, and those readers always receive
                    // LegendPosition.Right.
                    if (!(excelReader is JalneFenChartReader8) && legend1.Position.IsEnabled)
                    {
                        legend1.IsVisible = legend1.IsOverlay;
                    }
                    if (excelReader is JalneFenChartReader8)
                    {
                        ((JalneFenChartReader8)excelReader).ExcelSetLegendPosition(SheetIndex, ChartIndex, p, sz, legend1.Placement, legend1.IsVisible, false);
                        ((JalneFenChartReader8)excelReader).ExcelSetChartLegendLayoutInfo(SheetIndex, ChartIndex, legend1.IsIncludedInLayout, legend1.IsFrameVisible);
                    }
                    else
                    {
                        excelReader.ExcelSetLegendPosition(SheetIndex, ChartIndex, p, sz, LegendPosition.Right, legend1.IsVisible);
                    }
                }
                if (legend1.Pattern != null)
                {
                    if (legend1.Pattern.Border == null)
                    {
                        legend1.Pattern.Border = CreateDefaultBorder();
                    }
                    if (legend1.Pattern.Fill == null)
                    {
                        legend1.Pattern.Fill = CreateDefaultFill();
                    }
                    excelReader.ExcelSetLegendBorder(SheetIndex, ChartIndex, legend1.Pattern.Border, legend1.Pattern.ShowShadow);
                    excelReader.ExcelSetLegendArea(SheetIndex, ChartIndex, legend1.Pattern.Fill);
                }
                else
                {
                    excelReader.ExcelSetLegendBorder(SheetIndex, ChartIndex, CreateDefaultBorder(), false);
                    excelReader.ExcelSetLegendArea(SheetIndex, ChartIndex, CreateDefaultFill());
                }
            }
        }

        /// <summary>
        /// Applies the primary axes of one plot area type. A ValueAxisSettings entry goes through
        /// ApplyCategoryAxis and ApplyWalls; a CategoryAxisSettings entry goes through ApplyAxis as
        /// a category axis and then ApplyFloor. The list index is the axis group. Pie plots have no
        /// axes and are skipped.
        /// </summary>
        private void ApplyCategoryAxes(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<AxisBase>> xaxisInfo)
        {
            if (xaxisInfo == null || xaxisInfo.Count == 0 || sourceType == PlotAreaType.PiePlotArea)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<AxisBase>> source_info in xaxisInfo)
            {
                if (sourceType == source_info.Key)
                {
                    for (int i = 0; source_info.Value != null && i < source_info.Value.Count; i++)
                    {
                        AxisBase axisInfo = source_info.Value[i];
                        if (axisInfo != null && axisInfo is ValueAxisSettings)
                        {
                            ValueAxisSettings yAxisLine = axisInfo as ValueAxisSettings;
                            // For a radar plot with two value-axis entries, the second entry's
                            // flags are folded into the first before it is applied. p_g becomes
                            // true if the second is logarithmic, and p_x.IsMerged becomes true if
                            // the second's format has it.
                            if (sourceType == PlotAreaType.RadarPlotArea && source_info.Value.Count == 2 && source_info.Value[1] is ValueAxisSettings)
                            {
                                ValueAxisSettings tmpYAxisLine = source_info.Value[1] as ValueAxisSettings;
                                axisInfo.p_g = axisInfo.p_g || tmpYAxisLine.IsLogarithmic;
                                if (axisInfo.p_x != null && tmpYAxisLine.Format != null)
                                {
                                    axisInfo.p_x.IsMerged = axisInfo.p_x.IsMerged || tmpYAxisLine.Format.IsMerged;
                                }
                            }
                            ApplyCategoryAxis(excelReader, sourceType, i, yAxisLine);
                            ApplyWalls(excelReader, yAxisLine);
                        }
                        else if (axisInfo != null && axisInfo is CategoryAxisSettings)
                        {
                            CategoryAxisSettings pAxesSX = axisInfo as CategoryAxisSettings;
                            ApplyAxis(excelReader, sourceType, AxisType.CategoryAxis, i, pAxesSX);
                            ApplyFloor(excelReader, pAxesSX);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Sets up a category axis from a ValueAxisSettings. Only axis group 0 is applied, so a
        /// secondary entry only gets its walls.
        /// </summary>
        private void ApplyCategoryAxis(JalneFenChartReader excelReader, PlotAreaType type, int axisGroup, ValueAxisSettings yAxis)
        {
            if (yAxis != null && axisGroup == 0)
            {
                if (excelReader is JalneFenChartReader2)
                {
                    ((JalneFenChartReader2)excelReader).ExcelCreateXAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location, yAxis.MajorUnit, yAxis.IsAutoMin, yAxis.IsVisible);
                }
                else
                {
                    excelReader.ExcelCreateXAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location);
                }
                excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yAxis.IsReversed, yAxis.IsAutoMax, yAxis.IsInverted, yAxis.CrossesAt);
                // LabelSkip holds a number format index here. A negative value is treated as 0,
                // and an empty Title is replaced by that format's text, so a label format is
                // always sent.
                if (yAxis.LabelSkip < 0)
                {
                    yAxis.LabelSkip = 0;
                }

                if (yAxis.LabelSkip >= 0)
                {
                    if (string.IsNullOrEmpty(yAxis.Title))
                    {
                        yAxis.Title = GetNumberFormat((short)yAxis.LabelSkip);
                    }
                    if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelSetAxisLabelFormat(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, true, yAxis.LabelSkip, yAxis.Title, yAxis.IsAutoMin);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisLabelFormat(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, true, yAxis.LabelSkip, yAxis.Title);
                    }
                }
                // The axis offset is sent only for YPlotArea, when it is positive and differs from
                // DefaultAxisOffset. CreateCategoryAxis reads it back into TickLabelRotation on
                // export.
                if (type == PlotAreaType.YPlotArea && yAxis.TickLabelRotation > 0 && yAxis.TickLabelRotation != DefaultAxisOffset)
                {
                    excelReader.ExcelSetAxisOffset(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yAxis.TickLabelRotation);
                }
                {
                    JalneFenChart excelChart = excelReader as JalneFenChart;
                    if (excelChart == null || excelChart.SupportCrossAxis())
                    {
                        // The second scale call is made only for readers that are not
                        // JalneFenChart or that support cross axes.
                        excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yAxis.IsAutoMajor, yAxis.Maximum, yAxis.IsGridLinesVisible, yAxis.Minimum, yAxis.IsCrossingAtMax, yAxis.LogBase, yAxis.IsAutoMinor, yAxis.Origin);
                    }
                }
                
                // Format slots follow the mapping CreateAxisStyle uses on export: BottomBorder
                // holds the major gridlines, LeftBorder the minor gridlines and TopBorder the axis
                // line. IsHidden, IsLocked and IsMerged carry the tick settings, and Alignment
                // carries the font index.
                if (yAxis.Format != null)
                {
                    if (yAxis.Format.BottomBorder != null)
                    {
                        CellBorder yLine = yAxis.Format.BottomBorder;
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yLine.Line, yLine.IsVisible);
                    }
                    else if (type != PlotAreaType.RadarPlotArea)
                    {
                        // When there are no major gridline settings, the gridlines are hidden,
                        // except on radar plots, where the reader's default is kept.
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, null, false);
                    }
                    if (yAxis.Format.LeftBorder != null)
                    {
                        CellBorder minorLine = yAxis.Format.LeftBorder;
                        excelReader.ExcelSetAxisMinorGridLine(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, minorLine.Line, minorLine.IsVisible);
                    }
                    if (yAxis.Format.TopBorder != null)
                    {
                        CellBorder tick_Line = yAxis.Format.TopBorder;
                        excelReader.ExcelSetAxisRuleLine(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, tick_Line.Line, tick_Line.IsVisible);
                    }
                    excelReader.ExcelSetAxisTick(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yAxis.Format.IsHidden, yAxis.Format.IsLocked, yAxis.Format.IsMerged);
                    Color fontColor;
                    Font font = GetFont(yAxis.Format.Alignment, out fontColor);
                    // Label font and color are sent only when the font index resolves to a font,
                    // either directly or through defaultFontIndex.
                    if (font != null)
                    {
                        if (excelReader is JalneFenChartReader2)
                        {
                            ((JalneFenChartReader2)excelReader).ExcelSetAxisLabels(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, font, yAxis.Format.ForeColor, yAxis.Format.VerticalText, yAxis.Format.TextRotation);
                        }
                        else
                        {
                            excelReader.ExcelSetAxisLabels(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, font, yAxis.Format.ForeColor);
                        }
                    }
                }
                // This call can only hide the axis: when the flag is false, false is passed; when
                // it is true, nothing is called.
                if (yAxis.IsLogarithmic == false)
                {
                    excelReader.ExcelSetAxisVisible(SheetIndex, ChartIndex, type, AxisType.CategoryAxis, axisGroup, yAxis.IsLogarithmic);
                }
            }

        }

        /// <summary>
        /// Applies each title stored for the given plot area type, with the title's Padding
        /// carrying its axis group. Pie plots are skipped.
        /// </summary>
        private void ApplyCategoryAxisTitles(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle)
        {
            if (f_AxesTitle == null || f_AxesTitle.Count == 0 || sourceType == PlotAreaType.PiePlotArea)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<CellTextFormat>> source_title in f_AxesTitle)
            {
                if (sourceType == source_title.Key)
                {
                    for (int i = 0; source_title.Value != null && i < source_title.Value.Count; i++)
                    {
                        CellTextFormat axis_title = source_title.Value[i];
                        ApplyCategoryAxisTitle(excelReader, sourceType, axis_title.Padding, axis_title);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the title only when it has formula text. The first matching reader type in the
        /// order 8, 6, 2, 5 gets its overload, so a reader that implements several receives the one
        /// with the most settings. The overloads for 8, 6 and 5 read axis_title.Position.
        /// </summary>
        private void ApplyCategoryAxisTitle(JalneFenChartReader excelReader, PlotAreaType sourcePlotType, int groupIndex, CellTextFormat axis_title)
        {
            if (axis_title != null)
            {
                Color color = Color.Empty;
                Font font = GetFont(axis_title.DefaultIndex, out color);


                if (color.IsEmpty)
                {
                    color = axis_title.ForeColor;
                }
                Pattern pattern = axis_title.Pattern;
                if (!string.IsNullOrEmpty(axis_title.FormulaText))
                {
                    if (excelReader is JalneFenChartReader8)
                    {
                        ((JalneFenChartReader8)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.CategoryAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation, axis_title.Position.Top, axis_title.Position.Left,false,false,axis_title.IsLocked,axis_title.IsHidden);
                    }
                    else if (excelReader is JalneFenChartReader6)
                    {
                        ((JalneFenChartReader6)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.CategoryAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation, axis_title.Position.Top, axis_title.Position.Left,false,false);
                    }
                    else if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.CategoryAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation);
                    }
                    else if (excelReader is JalneFenChartReader5)
                    {
                        ((JalneFenChartReader5)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.CategoryAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.Position.Top, axis_title.Position.Left,false);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.CategoryAxis, groupIndex, axis_title.FormulaText, font, color);
                    }
                }
            }

        }

        /// <summary>
        /// Applies the secondary axes of one type as value axes. Only CategoryAxisSettings entries
        /// are used, and the list index is the axis group.
        /// </summary>
        private void ApplyValueAxes(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<AxisBase>> xaxisInfo)
        {
            if (xaxisInfo == null || xaxisInfo.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<AxisBase>> source_info in xaxisInfo)
            {
                if (sourceType == source_info.Key)
                {
                    for (int i = 0; source_info.Value != null && i < source_info.Value.Count; i++)
                    {
                        AxisBase axisInfo = source_info.Value[i];
                        if (axisInfo != null && axisInfo is CategoryAxisSettings)
                        {
                            CategoryAxisSettings pAxesSX = axisInfo as CategoryAxisSettings;
                            if (sourceType == PlotAreaType.YPlotArea)
                            {
                                // A YPlotArea value axis with no number format (-1) gets format
                                // index 9 when its group is percent-stacked. The primary flag
                                // applies to the first entry only; the secondary flag applies to
                                // any entry.
                                if (this.percentStackedPrimary && i == 0 && pAxesSX.LabelSkip == -1)
                                {
                                    pAxesSX.LabelSkip = 9;
                                }
                                else if (this.percentStackedSecondary && pAxesSX.LabelSkip == -1)
                                {
                                    pAxesSX.LabelSkip = 9;
                                }
                            }
                            
                            ApplyAxis(excelReader, sourceType, AxisType.ValueAxis, i, pAxesSX);
                            ApplyFloor(excelReader, pAxesSX);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Creates and configures a value or category axis from a CategoryAxisSettings. The eight
        /// scale values are passed in the positional order in which CreateValueAxis stored them, so
        /// a write-then-read cycle keeps each value in its slot.
        /// </summary>
        private void ApplyAxis(JalneFenChartReader excelReader, PlotAreaType type, AxisType axisType, int axisGroup, CategoryAxisSettings yAxis)
        {
            if (yAxis != null)
            {
                if (axisType == AxisType.ValueAxis)
                {
                    if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelCreateYAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location, yAxis.Spacing);
                    }
                    else
                    {
                        excelReader.ExcelCreateYAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location);
                    }
                }
                else
                {
                    if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelCreateXAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location, yAxis.Spacing, yAxis.IsAutoMin, yAxis.IsVisible);
                    }
                    else
                    {
                        excelReader.ExcelCreateXAxis(SheetIndex, ChartIndex, axisGroup, type, yAxis.Location);
                    }
                }
                excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, axisType, axisGroup, yAxis.IsLabelsVisible, yAxis.IsTickMarksVisible,true,1);
                excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, axisType, axisGroup, yAxis.IsAutoMax, yAxis.Maximum, yAxis.IsAutoMinor, yAxis.Minimum, yAxis.IsLogarithmic, yAxis.MinorUnit, yAxis.IsAutoMajor,yAxis.MajorUnit);
                // Category axes treat a negative format index as 0. Value axes keep -1 and then
                // skip the label format entirely.
                if (yAxis.LabelSkip < 0 && axisType != AxisType.ValueAxis)
                {
                    yAxis.LabelSkip = 0;
                }

                if (yAxis.LabelSkip >= 0)
                {
                    if (string.IsNullOrEmpty(yAxis.Title))
                    {
                        yAxis.Title = GetNumberFormat((short)yAxis.LabelSkip);
                    }
                    if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelSetAxisLabelFormat(SheetIndex, ChartIndex, type, axisType, axisGroup, true, yAxis.LabelSkip, yAxis.Title, yAxis.IsAutoMin);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisLabelFormat(SheetIndex, ChartIndex, type, axisType, axisGroup, true, yAxis.LabelSkip, yAxis.Title);
                    }
                }
                // Spacing is sent only when it is automatic or when Width differs from 1.
                if (yAxis.IsAutoSpacing || yAxis.Width != 1)
                {
                    excelReader.ExcelSetYAxisScale(SheetIndex, ChartIndex, type, axisType, axisGroup, yAxis.IsAutoSpacing, yAxis.Offset, yAxis.Width);
                }
                if (yAxis.Format != null)
                {
                    if (yAxis.Format.BottomBorder != null)
                    {
                        CellBorder yLine = yAxis.Format.BottomBorder;
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, axisType, axisGroup, yLine.Line, yLine.IsVisible);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, axisType, axisGroup, null, false);
                    }
                    if (yAxis.Format.LeftBorder != null)
                    {
                        CellBorder minorLine = yAxis.Format.LeftBorder;
                        excelReader.ExcelSetAxisMinorGridLine(SheetIndex, ChartIndex, type, axisType, axisGroup, minorLine.Line, minorLine.IsVisible);
                    }
                    if (yAxis.Format.TopBorder != null)
                    {
                        CellBorder tick_Line = yAxis.Format.TopBorder;
                        excelReader.ExcelSetAxisRuleLine(SheetIndex, ChartIndex, type, axisType, axisGroup, tick_Line.Line, tick_Line.IsVisible);
                    }
                    excelReader.ExcelSetAxisTick(SheetIndex, ChartIndex, type, axisType, axisGroup, yAxis.Format.IsHidden, yAxis.Format.IsLocked, yAxis.Format.IsMerged);
                    Color fontColor;
                    Font font = GetFont(yAxis.Format.Alignment, out fontColor);
                    if (font != null)
                    {
                        if (excelReader is JalneFenChartReader2)
                        {
                            ((JalneFenChartReader2)excelReader).ExcelSetAxisLabels(SheetIndex, ChartIndex, type, axisType, axisGroup, font, yAxis.Format.ForeColor, yAxis.Format.VerticalText, yAxis.Format.TextRotation);
                        }
                        else
                        {
                            excelReader.ExcelSetAxisLabels(SheetIndex, ChartIndex, type, axisType, axisGroup, font, yAxis.Format.ForeColor);
                        }
                    }
                }
                // On this path IsReversed holds visibility, because CreateValueAxis stores
                // ExcelGetAxisVisible's result there. The axis is only ever hidden, never shown
                // explicitly.
                if (yAxis.IsReversed == false)
                {
                    excelReader.ExcelSetAxisVisible(SheetIndex, ChartIndex, type, axisType, axisGroup, yAxis.IsReversed);
                }
            }
        }

        /// <summary>
        /// Same as ApplyCategoryAxisTitles, but for value-axis titles.
        /// </summary>
        private void ApplyValueAxisTitles(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle)
        {
            if (f_AxesTitle == null || f_AxesTitle.Count == 0 || sourceType == PlotAreaType.PiePlotArea)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<CellTextFormat>> source_title in f_AxesTitle)
            {
                if (sourceType == source_title.Key)
                {
                    for (int i = 0; source_title.Value != null && i < source_title.Value.Count; i++)
                    {
                        CellTextFormat axis_title = source_title.Value[i];
                        ApplyValueAxisTitle(excelReader, sourceType, axis_title.Padding, axis_title);
                    }
                }
            }
        }

        /// <summary>
        /// Same reader dispatch as ApplyCategoryAxisTitle, with AxisType.ValueAxis and
        /// Position.Left passed before Position.Top.
        /// </summary>
        private void ApplyValueAxisTitle(JalneFenChartReader excelReader, PlotAreaType sourcePlotType, int groupIndex, CellTextFormat axis_title)
        {
            if (axis_title != null)
            {
                Color color = Color.Empty;
                Font font = null;
                font = GetFont(axis_title.DefaultIndex, out color);
                if (color.IsEmpty)
                {
                    color = axis_title.ForeColor;
                }
                Pattern pattern = axis_title.Pattern;
                if (!string.IsNullOrEmpty(axis_title.FormulaText))
                {
                    if (excelReader is JalneFenChartReader8)
                    {
                        ((JalneFenChartReader8)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.ValueAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation, axis_title.Position.Left, axis_title.Position.Top, false, false, axis_title.IsLocked, axis_title.IsHidden);
                    }
                    else if (excelReader is JalneFenChartReader6)
                    {
                        ((JalneFenChartReader6)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.ValueAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation, axis_title.Position.Left, axis_title.Position.Top, false, false);
                    }
                    else if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.ValueAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation);
                    }
                    else if (excelReader is JalneFenChartReader5)
                    {
                        ((JalneFenChartReader5)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.ValueAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.Position.Left, axis_title.Position.Top, false);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.ValueAxis, groupIndex, axis_title.FormulaText, font, color);
                    }
                }
            }

        }

        /// <summary>
        /// Applies depth axes. Entries that are not SeriesAxisSettings, including the null
        /// placeholders CollectAxes may add, reach ApplySeriesAxis as null and hide the series
        /// axis.
        /// </summary>
        private void ApplySeriesAxes(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<AxisBase>> xaxisInfo)
        {
            if (xaxisInfo == null || xaxisInfo.Count == 0 || sourceType == PlotAreaType.PiePlotArea)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<AxisBase>> source_info in xaxisInfo)
            {
                if (sourceType == source_info.Key)
                {
                    for (int i = 0; i < source_info.Value.Count; i++)
                    {
                        SeriesAxisSettings yAxis = source_info.Value[i] as SeriesAxisSettings;
                        ApplySeriesAxis(excelReader, sourceType, yAxis);
                    }
                }
            }
        }

        /// <summary>
        /// Series axes always use axis group 0. A null axis turns off the major gridlines and hides
        /// the axis.
        /// </summary>
        private void ApplySeriesAxis(JalneFenChartReader excelReader, PlotAreaType type, SeriesAxisSettings yAxis)
        {
            if (yAxis != null)
            {
                excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, yAxis.IsReversed, yAxis.IsLabelsVisible, yAxis.IsInverted, yAxis.Origin);
                excelReader.ExcelSetAxisScale(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, yAxis.IsAutoMin, yAxis.Maximum, yAxis.IsAutoMax, yAxis.Minimum, yAxis.IsLogarithmic, yAxis.MinorUnit, yAxis.IsAutoMajor, yAxis.MajorUnit);
                // Unlike the other axes, a negative format index is not clamped here, so no label
                // format is sent for it.
                if (yAxis.LabelSkip >= 0)
                {
                    if (string.IsNullOrEmpty(yAxis.Title))
                    {
                        yAxis.Title = GetNumberFormat((short)yAxis.LabelSkip);
                    }
                    excelReader.ExcelSetAxisLabelFormat(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, true, yAxis.LabelSkip, yAxis.Title);
                }

                if (yAxis.Format != null)
                {
                    if (yAxis.Format.BottomBorder != null)
                    {
                        CellBorder yLine = yAxis.Format.BottomBorder;
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, yLine.Line, yLine.IsVisible);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, null, false);
                    }
                    if (yAxis.Format.LeftBorder != null)
                    {
                        CellBorder minorLine = yAxis.Format.LeftBorder;
                        excelReader.ExcelSetAxisMinorGridLine(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, minorLine.Line, minorLine.IsVisible);
                    }
                    if (yAxis.Format.TopBorder != null)
                    {
                        CellBorder tick_Line = yAxis.Format.TopBorder;
                        excelReader.ExcelSetAxisRuleLine(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, tick_Line.Line, tick_Line.IsVisible);
                    }
                    excelReader.ExcelSetAxisTick(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, yAxis.Format.IsHidden, yAxis.Format.IsLocked, yAxis.Format.IsMerged);
                    Color fontColor;
                    Font font = GetFont(yAxis.Format.Alignment, out fontColor);
                    if (font != null)
                    {
                        if (excelReader is JalneFenChartReader2)
                        {
                            ((JalneFenChartReader2)excelReader).ExcelSetAxisLabels(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, font, yAxis.Format.ForeColor, yAxis.Format.VerticalText, yAxis.Format.TextRotation);
                        }
                        else
                        {
                            excelReader.ExcelSetAxisLabels(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, font, yAxis.Format.ForeColor);
                        }
                    }
                }
                // Here IsStacked plays the visibility role: the axis is hidden when it is false.
                if (yAxis.IsStacked == false)
                {
                    excelReader.ExcelSetAxisVisible(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, yAxis.IsStacked);
                }
            }
            else
            {
                excelReader.ExcelSetAxisMajorGridLine(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, null, false);
                excelReader.ExcelSetAxisVisible(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, 0, false);
            }
        }

        /// <summary>
        /// Same as ApplyCategoryAxisTitles, but for depth-axis titles.
        /// </summary>
        private void ApplySeriesAxisTitles(JalneFenChartReader excelReader, PlotAreaType sourceType, Dictionary<PlotAreaType, List<CellTextFormat>> f_AxesTitle)
        {
            if (f_AxesTitle == null || f_AxesTitle.Count == 0 || sourceType == PlotAreaType.PiePlotArea)
            {
                return;
            }
            foreach (KeyValuePair<PlotAreaType, List<CellTextFormat>> source_title in f_AxesTitle)
            {
                if (sourceType == source_title.Key)
                {
                    for (int i = 0; source_title.Value != null && i < source_title.Value.Count; i++)
                    {
                        CellTextFormat axis_title = source_title.Value[i];
                        ApplySeriesAxisTitle(excelReader, sourceType, axis_title.Padding, axis_title);
                    }
                }
            }
        }

        /// <summary>
        /// Only JalneFenChartReader2 gets text direction and rotation; other readers get text, font
        /// and color.
        /// </summary>
        private void ApplySeriesAxisTitle(JalneFenChartReader excelReader, PlotAreaType sourcePlotType, int groupIndex, CellTextFormat axis_title)
        {
            if (axis_title != null)
            {
                Color color = Color.Empty;
                Font font = null;
                font = GetFont(axis_title.DefaultIndex, out color);
                if (color.IsEmpty)
                {
                    color = axis_title.ForeColor;
                }
                Pattern pattern = axis_title.Pattern;
                if (!string.IsNullOrEmpty(axis_title.FormulaText))
                {
                    if (excelReader is JalneFenChartReader2)
                    {
                        ((JalneFenChartReader2)excelReader).ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.SeriesAxis, groupIndex, axis_title.FormulaText, font, color, axis_title.VerticalText, axis_title.TextRotation);
                    }
                    else
                    {
                        excelReader.ExcelSetAxisTitle(SheetIndex, ChartIndex, sourcePlotType, AxisType.SeriesAxis, groupIndex, axis_title.FormulaText, font, color);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the child records of the block from the writer's chart. Steps share state through
        /// fields, so their order matters. ReadChartInfo sets isSpreadChart; CollectSeries fills
        /// seriesList, plotAreaTypes, seriesKind and extraSeries; WriteAxesUsed sets hasSecondAxis,
        /// all before WriteChartGroups. Records come out in the order ReadRecords consumes: CHART,
        /// BEGIN, SCL, PLOTGROWTH, frame, series, SHTPROPS, default texts, AXESUSED, chart groups,
        /// CRTLAYOUT12A, TEXT, END.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter excelWriter)
        {
            ReadChartInfo(excelWriter);
            WriteChartSize(excelWriter);
            Children.Add(WrapRecord(new Begin()));
            WriteZoom(excelWriter);
            WritePlotGrowth(excelWriter);
            WriteFrame(excelWriter);
            List<SeriesCache> normalBarLines;
            List<SeriesCache> exceptionBarLines;
            CollectSeries(excelWriter, out normalBarLines, out exceptionBarLines);
            WriteSheetProperties(excelWriter);
            WriteDefaultTexts(excelWriter);
            WriteAxesUsed(excelWriter);
            WriteChartGroups(excelWriter, normalBarLines, exceptionBarLines);
            WritePlotAreaLayout(excelWriter);
            WriteChartTitle(excelWriter);
            if (excelWriter is JalneFenChartWriter2)
            {
                // Only JalneFenChartWriter2 exports data-label records.
                WriteSeriesLabels(excelWriter);
            }
            Children.Add(WrapRecord(new End()));
        }

        /// <summary>
        /// Writes one data-label TEXT record for series position i, using the mapping ReadChart
        /// decodes. ColumnSpan is the index, RowSpan 0xFFFF marks a whole series, and IsBold,
        /// IsMerged, IsItalic and IsStrikethrough carry category name, value, percentage and series
        /// name. For a JalneFenChart without cross-axis support, the format is written empty.
        /// </summary>
        private void WriteSeriesLabel(JalneFenChartWriter excelWriter, SeriesCache cache, int i)
        {
            TextRecord textRecord = new TextRecord(this);

            CellTextFormat labelFormat = new CellTextFormat();
            JalneFenChart excelChart = excelWriter as JalneFenChart;
            if (excelChart == null || excelChart.SupportCrossAxis())
            {
                labelFormat.VerticalText = cache.LabelTextDirection;
                labelFormat.TextRotation = cache.LabelTextRotationAngle;
                labelFormat.IndentLevel = cache.LabelNumberFormatID;
                labelFormat.Caption = cache.LabelNumberFormat;
                labelFormat.Link = LinkObject.SeriesOrDataPoints;
                labelFormat.ColumnSpan = (ushort)i;
                labelFormat.RowSpan = 0xFFFF;
                labelFormat.IsBold = cache.ShowCatogryNameOnLabels;
                labelFormat.IsMerged = cache.ShowValuesOnLabels;
                labelFormat.IsItalic = cache.ShowPercentageOnLabels;
                labelFormat.IsStrikethrough = cache.ShowSeriesNameOnLabels;
            }

            textRecord.Format = labelFormat;
            textRecord.Write(excelWriter, cache);
            Children.Add(textRecord);
        }

        /// <summary>
        /// isSpreadChart changes only when the writer reports chart info; otherwise it keeps its
        /// previous value.
        /// </summary>
        private void ReadChartInfo(JalneFenChartWriter excelWriter)
        {
            bool enable;
            if (excelWriter.ExcelGetChartInfo(SheetIndex, ChartIndex, out enable))
            {
                this.isSpreadChart = enable;
            }
        }

        /// <summary>
        /// Writes the CHART record with the chart size converted to fixed point; an empty size
        /// writes dx 0 and dy 2 instead.
        /// </summary>
        private void WriteChartSize(JalneFenChartWriter excelWriter)
        {
            PointF reval1;
            SizeF reval2;
            excelWriter.ExcelGetChartSize(SheetIndex, ChartIndex, out reval1, out reval2);
            Chart chart = new Chart();
            if (!reval2.IsEmpty)
            {
                chart.dx = FixedPointConverter.ToFixedPoint(reval2.Width);
                chart.dy = FixedPointConverter.ToFixedPoint(reval2.Height);
            }
            else
            {
                chart.dx = 0;
                chart.dy = 2;
            }
            Children.Add(WrapRecord(chart));
        }

        /// <summary>
        /// Writes the zoom as a fraction. The denominator grows from 10 by factors of 10, up to
        /// 1000, only while zoom * den exceeds its rounded value; Convert.ToInt16 then rounds the
        /// product. Example: 1.25 * 10 = 12.5 exceeds its rounded 12, so den becomes 100 and
        /// 125/100 is written. A product above 32767 makes Convert.ToInt16 throw. No SCL is written
        /// when the writer reports no zoom.
        /// </summary>
        private void WriteZoom(JalneFenChartWriter excelWriter)
        {
            float zoom = 0;
            short num = 0;
            short den = 10;
            if (excelWriter.BiffWrite.ExcelGetZoom(SheetIndex, ref zoom))
            {
                float tmpValue1 = zoom * den;
                float tmpValue2 = (float)Math.Round(zoom * den, 0);
                while ((den < 1000) && (zoom * den - Math.Round(zoom * den, 0)) > 0)
                {
                    den *= 10;
                }
                num = Convert.ToInt16(zoom * den, CultureInfo.InvariantCulture);
                Scl scl = new Scl();
                scl.nscl = num;
                scl.dscl = den;
                Children.Add(WrapRecord(scl));
            }
        }

        /// <summary>
        /// Plot growth is written with the same fixed value in both directions on every export.
        /// </summary>
        private void WritePlotGrowth(JalneFenChartWriter excelWriter)
        {
            PlotGrowth plotGrowth = new PlotGrowth();
            plotGrowth.dxPlotGrowth = 65536;
            plotGrowth.dyPlotGrowth = 65536;
            Children.Add(WrapRecord(plotGrowth));
        }

        /// <summary>
        /// The chart-area frame is always written, auto-positioned and not auto-sized, with its
        /// border and fill taken from the writer.
        /// </summary>
        private void WriteFrame(JalneFenChartWriter excelWriter)
        {
            FrameFormatGroup frame = new FrameFormatGroup(this);
            ReadChartBorder(excelWriter, frame);
            frame.Pattern.AutoPosition = true;
            frame.Pattern.AutoSize = false;
            frame.WriteRecords(excelWriter);
            Children.Add(frame);
        }

        /// <summary>
        /// Border, shadow and corner settings are copied only when the writer reports a border.
        /// With drawing records present, a transparent, empty or all-zero ARGB color sets the line
        /// style to None. A null fill from the writer leaves the frame's own fill unchanged.
        /// </summary>
        private void ReadChartBorder(JalneFenChartWriter excelWriter, FrameFormatGroup frame)
        {
            BorderLine border;
            bool showshadow;
            bool showcorner;
            if (excelWriter.ExcelGetChartBorder(SheetIndex, ChartIndex, out border, out showshadow, out showcorner))
            {
                frame.Pattern.Border = border;
                if (hasDrawingRecords)
                {
                    if (border.LineColor == Color.Transparent || border.LineColor == Color.Empty
                        || border.LineColor == Color.FromArgb(0, 0, 0, 0))
                    {
                        frame.Pattern.Border.Style = LineStyle.None;
                    }
                }
                frame.Pattern.ShowShadow = showshadow;
                frame.Pattern.ShowCornerRound = showcorner;
            }
            FillInfo fill = null;
            excelWriter.ExcelGetChartArea(SheetIndex, ChartIndex, out fill);
            if (fill != null)
            {
                frame.Pattern.Fill = fill;
            }
        }

        /// <summary>
        /// Gathers series from the writer and prepares them for the series and chart-group records.
        /// Primary and secondary series are grouped by type, and each group gets a SeriesTypeIndex
        /// that continues across both lists. One template per group goes into normalBarLines or
        /// exceptionBarLines, and all series go into seriesList for WriteSeries. A chart with no
        /// series gets a clustered-bar placeholder only after WriteSeries, so it gets no series
        /// record.
        /// </summary>
        private void CollectSeries(JalneFenChartWriter excelWriter, out List<SeriesCache> normalBarLines, out List<SeriesCache> exceptionBarLines)
        {
            this.seriesList = new List<SeriesCache>();
            normalBarLines = new List<SeriesCache>();
            exceptionBarLines = new List<SeriesCache>();
            List<SeriesCache> tempNormalLines = new List<SeriesCache>();
            List<SeriesCache> tempExceptionLines = new List<SeriesCache>();

            // The writer fills two temporary lists; the second one ends up in axis group 1.
            excelWriter.ExcelGetSeries(SheetIndex, ChartIndex, true, tempNormalLines, tempExceptionLines);
            excelWriter.ExcelGetPlotAreaTypes(SheetIndex, ChartIndex, out plotAreaTypes);
            // Continuous series indexes are assigned only when both lists are non-empty; otherwise
            // SeriesIndex stays as the writer returned it.
            if (tempNormalLines.Count > 0 && tempExceptionLines.Count > 0)
            {
                AssignSeriesIndexes(tempNormalLines, tempExceptionLines);
            }
            int itemCount = 0;
            if (tempNormalLines.Count > 0)
            {
                Dictionary<SeriesType, List<SeriesCache>> dic = GroupBySeriesType(tempNormalLines);
                AssignSeriesTypeIndexes(itemCount, normalBarLines, dic);
                // Secondary groups continue numbering after the primary groups: two primary types
                // use indexes 0 and 1, so the first secondary type gets 2.
                itemCount += dic.Count;
                this.seriesList.AddRange(tempNormalLines.ToArray());
            }
            if (tempExceptionLines.Count > 0)
            {
                Dictionary<SeriesType, List<SeriesCache>> dic = GroupBySeriesType(tempExceptionLines);
                AssignSeriesTypeIndexes(itemCount, exceptionBarLines, dic);
                this.seriesList.AddRange(tempExceptionLines.ToArray());
            }
            // WriteSeries runs before the placeholder below is added, so the placeholder appears
            // in seriesList but gets no series record.
            WriteSeries(excelWriter);
            if (this.seriesList.Count == 0)
            {
                SeriesCache series = new SeriesCache();
                series.SeriesType = SeriesType.ClusteredBar;
                series.GapWidth = 1.5f;
                series.YAxisID = 0;
                series.Vertical = true;
                series.SeriesTypeIndex = 0;
                this.seriesList.Add(series);
            }
        }

        /// <summary>
        /// Numbers the primary series from 0 and the secondary ones after them. For example, three
        /// primary and two secondary series get 0 to 2 and 3 to 4.
        /// </summary>
        private void AssignSeriesIndexes(List<SeriesCache> tempNormalLines, List<SeriesCache> tempExceptionLines)
        {
            int i = 0;
            foreach (SeriesCache tempLine in tempNormalLines)
            {
                tempLine.SeriesIndex = i;
                i++;
            }
            foreach (SeriesCache tempLine in tempExceptionLines)
            {
                tempLine.SeriesIndex = i;
                i++;
            }
        }

        /// <summary>
        /// Groups series by type and clears onlyPieSeries if any series is not a pie; null or empty
        /// input returns null.
        /// </summary>
        private Dictionary<SeriesType, List<SeriesCache>> GroupBySeriesType(List<SeriesCache> tempSeriesCache)
        {
            Dictionary<SeriesType, List<SeriesCache>> dicSeriesCache = null;
            if (tempSeriesCache != null && tempSeriesCache.Count > 0)
            {
                dicSeriesCache = new Dictionary<SeriesType, List<SeriesCache>>();
                foreach (SeriesCache item in tempSeriesCache)
                {
                    if (item.SeriesType != SeriesType.Pie)
                    {
                        onlyPieSeries = false;
                    }
                    if (dicSeriesCache.ContainsKey(item.SeriesType))
                    {
                        dicSeriesCache[item.SeriesType].Add(item);
                    }
                    else
                    {
                        List<SeriesCache> tmpSeires = new List<SeriesCache>();
                        tmpSeires.Add(item);
                        dicSeriesCache.Add(item.SeriesType, tmpSeires);
                    }
                }
            }
            return dicSeriesCache;
        }

        /// <summary>
        /// Gives every series of a group the current index, then advances it by one per group. Only
        /// the first series of each group becomes a template. A pie or doughnut template goes to
        /// extraSeries next to a Y, XY, XYZ or radar area, and so does a radar template next to a
        /// Y, XY or XYZ area. Otherwise the template goes to the given list. Example: Bar a, Bar b,
        /// Line c, with Bar enumerated first, give a and b index 0, c index 1, and templates a and
        /// c.
        /// </summary>
        private void AssignSeriesTypeIndexes(int itemCount, List<SeriesCache> normalBarLines, Dictionary<SeriesType, List<SeriesCache>> seriesGroups)
        {
            if (seriesGroups != null && normalBarLines != null)
            {
                foreach (KeyValuePair<SeriesType, List<SeriesCache>> pair in seriesGroups)
                {
                    bool mark = true;
                    this.seriesKind = pair.Key;
                    List<SeriesCache> list = pair.Value;
                    if (!hasDrawingRecords)
                    {
                        DisableVaryColors(this.seriesKind, list);
                    }
                    foreach (SeriesCache cache in list)
                    {
                        cache.SeriesTypeIndex = (short)itemCount;
                        if (mark == true)
                        {
                            mark = false;
                            if (HasPieCompanionArea())
                            {
                                if (pair.Key == SeriesType.Pie || pair.Key == SeriesType.Doughnut)
                                {
                                    AddExtraSeries(cache);
                                    continue;
                                }
                            }
                            if (HasRadarCompanionArea())
                            {
                                if (pair.Key == SeriesType.Radar || pair.Key == SeriesType.RadarMaker || pair.Key == SeriesType.FillRadar)
                                {
                                    AddExtraSeries(cache);
                                    continue;
                                }
                            }
                            normalBarLines.Add(cache);
                        }
                    }
                    itemCount++;
                }
            }
        }

        /// <summary>
        /// For types that support uniform colors, vary-colors is turned off on every series of a
        /// group with more than one series; a single series keeps its setting.
        /// </summary>
        private void DisableVaryColors(SeriesType seriesType, List<SeriesCache> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }
            int seriesCount = list.Count;
            bool seriesType1 = SupportsUniformColors(seriesType);
            if (seriesType1)
            {
                if (seriesCount > 1)
                {
                    foreach (SeriesCache item in list)
                    {
                        item.VaryColors = false;
                    }
                }
            }
        }

        /// <summary>
        /// Bar, line, scatter, bubble and radar types; any type not listed returns false.
        /// </summary>
        private bool SupportsUniformColors(SeriesType seriesType)
        {
            if (seriesType == SeriesType.Bar || seriesType == SeriesType.ClusteredBar || seriesType == SeriesType.StackedBar
                || seriesType == SeriesType.StackedBar100)
            {
                return true;
            }
            if (seriesType == SeriesType.Line || seriesType == SeriesType.StackedLine || seriesType == SeriesType.StackedLine100)
            {
                return true;
            }
            if (seriesType == SeriesType.Scatter || seriesType == SeriesType.ScatterLine || seriesType == SeriesType.ScatterSmoothLine)
            {
                return true;
            }
            if (seriesType == SeriesType.Bubble)
            {
                return true;
            }
            if (seriesType == SeriesType.Radar || seriesType == SeriesType.RadarMaker || seriesType == SeriesType.FillRadar)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A pie or doughnut group is moved to a separate axis group when any of these plot area
        /// types is present.
        /// </summary>
        private bool HasPieCompanionArea()
        {
            if (this.plotAreaTypes == null || this.plotAreaTypes.Count == 0)
            {
                return false;
            }
            if (this.plotAreaTypes.Contains(PlotAreaType.YPlotArea) || this.plotAreaTypes.Contains(PlotAreaType.XYPlotArea)
                || this.plotAreaTypes.Contains(PlotAreaType.XYZPlotArea) || this.plotAreaTypes.Contains(PlotAreaType.RadarPlotArea))
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test for radar groups, without counting the radar type itself.
        /// </summary>
        private bool HasRadarCompanionArea()
        {
            if (this.plotAreaTypes == null || this.plotAreaTypes.Count == 0)
            {
                return false;
            }
            if (this.plotAreaTypes.Contains(PlotAreaType.YPlotArea) || this.plotAreaTypes.Contains(PlotAreaType.XYPlotArea)
                || this.plotAreaTypes.Contains(PlotAreaType.XYZPlotArea))
            {

                return true;
            }
            return false;
        }

        private void AddExtraSeries(SeriesCache series)
        {
            if (extraSeries == null)
            {
                extraSeries = new List<SeriesCache>();
            }
            extraSeries.Add(series);
        }

        /// <summary>
        /// Writes one series group per entry of seriesList, then caches that series' data in the
        /// parent's dictionaries; stock series are cached by their per-component value lists.
        /// </summary>
        private void WriteSeries(JalneFenChartWriter excelWriter)
        {
            if (this.seriesList != null)
            {
                foreach (SeriesCache series in this.seriesList)
                {
                    SeriesChartGroup bitItem = new SeriesChartGroup(this);
                    bitItem.Cache = series;
                    bitItem.WriteRecords(excelWriter);
                    Children.Add(bitItem);

                    if (series.SeriesType == SeriesType.HLCStock ||
                        series.SeriesType == SeriesType.OHLCStock || series.SeriesType == SeriesType.VOHLCStock)
                    {
                        CacheStockValues(series);
                    }
                    else
                    {
                        CacheSeriesValues(series);
                    }
                }
            }
        }

        /// <summary>
        /// A stock series occupies consecutive indexes from SeriesIndex, one per component. Each
        /// index gets the shared text categories (when there is no category reader) and its own
        /// value list when it is non-empty. Example: SeriesIndex 3 with four value lists fills
        /// indexes 3 to 6.
        /// </summary>
        private void CacheStockValues(SeriesCache series)
        {
            if (series == null)
            {
                return;
            }
            if (series.CategoryReader == null && series.CategoryValueList != null && series.CategoryValueList.Count > 0)
            {
                int count = GetStockCount(series.StockValueList, series.StockValueReader);
                for (int i = 0; i < count; i++)
                {
                    categoryLabels[series.SeriesIndex + i] = series.CategoryValueList;
                }
            }
            if (series.StockValueList != null && series.StockValueList.Count > 0)
            {
                int count = GetStockCount(series.StockValueList, series.StockValueReader);
                for (int i = 0; i < count; i++)
                {
                    List<double> list;
                    bool m = series.StockValueList.TryGetValue(i, out list);
                    if (m && list != null && list.Count > 0)
                    {
                        valueLists[series.SeriesIndex + i] = list;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the larger of the two counts, treating null as 0; four value lists and no
        /// readers give 4.
        /// </summary>
        private int GetStockCount(Dictionary<int, List<double>> reader1, Dictionary<int, BinaryReader> reader2)
        {
            int count1 = ((reader1 != null) ? reader1.Count : 0);
            int count2 = ((reader2 != null) ? reader2.Count : 0);
            if (count1 == count2)
            {
                return count1;
            }
            return Math.Max(count1, count2);
        }

        /// <summary>
        /// Values, categories and bubble sizes are cached only when the series has no reader for
        /// them and the list is non-empty. Text categories take precedence over numeric ones.
        /// </summary>
        private void CacheSeriesValues(SeriesCache series)
        {
            if (series == null)
            {
                return;
            }
            if (series.ValueReader == null && series.ValueList != null && series.ValueList.Count > 0)
            {
                valueLists[series.SeriesIndex] = series.ValueList;
            }
            if (series.CategoryReader == null)
            {
                if (series.CategoryValueList != null && series.CategoryValueList.Count > 0)
                {
                    categoryLabels[series.SeriesIndex] = series.CategoryValueList;
                }
                else if (series.CategoryDoubleList != null && series.CategoryDoubleList.Count > 0)
                {
                    categoryValues[series.SeriesIndex] = series.CategoryDoubleList;
                }
            }
            if (series.BubbleReader == null &&
                series.BubbleList != null && series.BubbleList.Count > 0)
            {
                bubbleLists[series.SeriesIndex] = series.BubbleList;
            }
        }

        /// <summary>
        /// The flags set to 1 are written the same on every export. fPlotVisOnly is 0 when hidden
        /// data is shown, the inverse that ApplyHiddenDataSetting reads back. The blank mode is
        /// truncated to a byte.
        /// </summary>
        private void WriteSheetProperties(JalneFenChartWriter excelWriter)
        {
            ShtProps sht = new ShtProps();
            bool showForChart;
            short type;
            excelWriter.ExcelGetShowHiddenData(SheetIndex, ChartIndex, out showForChart, out type);
            sht.fManSerAlloc = 1;
            sht.fPlotVisOnly = (byte)(showForChart ? 0 : 1);
            sht.fManPlotArea = 1;
            sht.fAlwaysAutoPlotArea = 1;
            sht.mdBlank = (byte)type;
            Children.Add(WrapRecord(sht));
        }

        /// <summary>
        /// Two default text items are written, with SeriesIndex 2 and 3.
        /// </summary>
        private void WriteDefaultTexts(JalneFenChartWriter excelWriter)
        {
            DefaultTextItem textItem = null;
            for (int i = 0; i < 2; i++)
            {
                textItem = new DefaultTextItem(this);
                textItem.SeriesIndex = 2 + i;
                textItem.WriteRecords(excelWriter);
                Children.Add(textItem);
            }
        }

        /// <summary>
        /// The second-axis flag comes from the writer. Extra pie or radar series also force two
        /// axis groups, because WriteChartGroups writes them as group 1.
        /// </summary>
        private void WriteAxesUsed(JalneFenChartWriter excelWriter)
        {
            excelWriter.ExcelGetShowSecondAxis(SheetIndex, ChartIndex, out this.hasSecondAxis);
            AxesUsed au = new AxesUsed();

            if (this.hasSecondAxis || (extraSeries != null && extraSeries.Count > 0))
            {
                au.cAxes = 2;
            }
            else
            {
                au.cAxes = 1;
            }
            Children.Add(WrapRecord(au));

        }

        /// <summary>
        /// Writes up to two chart groups. Group 0 holds the primary templates. Group 1 holds either
        /// the secondary templates, when the second axis is on, or the extra series. If no group
        /// was written, a default group with placeholder axes and plot frame is added.
        /// </summary>
        private void WriteChartGroups(JalneFenChartWriter excelWriter, List<SeriesCache> normalBarLines, List<SeriesCache> exceptionBarLines)
        {
            ChartGroup group = null;
            if (normalBarLines != null && normalBarLines.Count > 0)
            {
                useDefaultGroup = false;
                group = new ChartGroup(this);
                group.AxisIndex = 0;
                group.SeriesCaches = normalBarLines;
                // A spread chart for which the writer has no 3D view is turned into a flat chart
                // here, before the plot frame, depth axis and walls depend on the flag.
                if (this.isSpreadChart)
                {
                    group.View3D = ReadView3D(excelWriter);
                    if (group.View3D == null)
                    {
                        this.isSpreadChart = false;
                    }
                }
                group.PlotAreaFormat = CreatePlotAreaFrame(excelWriter);
                PlotAreaType type = GetPrimaryPlotAreaType();
                group.PrimaryAxis = CreateCategoryAxis(excelWriter, 0, type);
                group.PrimaryAxisTitle = CreateCategoryAxisTitle(excelWriter, 0);
                group.SecondaryAxis = CreateValueAxis(excelWriter, 0, type);
                group.SecondaryAxisTitle = CreateValueAxisTitle(excelWriter, 0);
                group.SeriesFormat = CreateLegend(excelWriter);
                if (this.isSpreadChart)
                {
                    // Whether a depth axis is written is decided from the first template's type
                    // only.
                    bool fourYAxis = HasDepthAxis(type, normalBarLines[0].SeriesType);
                    if (fourYAxis)
                    {
                        group.DepthAxis = CreateSeriesAxis(excelWriter, 0, type);
                        group.DepthAxisTitle = CreateSeriesAxisTitle(excelWriter, 0);
                    }
                    // Walls and floor are read into the axes' formats (RightBorder and Fill),
                    // which ApplyWalls and ApplyFloor read on import.
                    if (group.PrimaryAxis is ValueAxisSettings)
                    {
                        ValueAxisSettings es = group.PrimaryAxis as ValueAxisSettings;
                        ReadWalls(excelWriter, ref es);
                    }
                    else if (group.PrimaryAxis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings es = group.PrimaryAxis as CategoryAxisSettings;
                        ReadCategoryWalls(excelWriter, ref es);
                    }
                    if (group.SecondaryAxis is CategoryAxisSettings)
                    {
                        CategoryAxisSettings es = group.SecondaryAxis as CategoryAxisSettings;
                        ReadFloor(excelWriter, ref es);
                    }
                }
                group.WriteRecords(excelWriter);
                Children.Add(group);
            }
            // Secondary templates are written only when the second axis is on; otherwise they get
            // no group of their own.
            if (this.hasSecondAxis && exceptionBarLines != null && exceptionBarLines.Count > 0)
            {
                useDefaultGroup = false;
                group = new ChartGroup(this);
                group.AxisIndex = 1;
                group.SeriesCaches = exceptionBarLines;
                PlotAreaType type1 = GetPrimaryPlotAreaType();
                group.PrimaryAxis = CreateCategoryAxis(excelWriter, 1, type1);
                group.PrimaryAxisTitle = CreateCategoryAxisTitle(excelWriter, 1);
                group.SecondaryAxis = CreateValueAxis(excelWriter, 1, type1);
                group.SecondaryAxisTitle = CreateValueAxisTitle(excelWriter, 1);
                group.WriteRecords(excelWriter);
                Children.Add(group);
            }
            else if (extraSeries != null && extraSeries.Count > 0)
            {
                useDefaultGroup = false;
                group = new ChartGroup(this);
                group.AxisIndex = 1;
                group.SeriesCaches = extraSeries;
                PlotAreaType type2 = GetSecondaryPlotAreaType();
                // The extra group reads its axes from axis group 0 of the secondary plot area
                // type.
                group.PrimaryAxis = CreateCategoryAxis(excelWriter, 0, type2);
                group.SecondaryAxis = CreateValueAxis(excelWriter, 0, type2);

                // The second radar plot area shares its gridlines with the first one, so hide them here.
                if (type2 == PlotAreaType.RadarPlotArea && group.SecondaryAxis != null && group.SecondaryAxis.p_x != null)
                {
                    if (group.SecondaryAxis.p_x.BottomBorder != null)
                    {
                        group.SecondaryAxis.p_x.BottomBorder.IsVisible = false;
                    }
                    if (group.SecondaryAxis.p_x.LeftBorder != null)
                    {
                        group.SecondaryAxis.p_x.LeftBorder.IsVisible = false;
                    }
                }

                group.WriteRecords(excelWriter);
                Children.Add(group);
            }
            // Placeholder frame in 1/4000 units: round(0.05 * 4000) = 200 from the left, 80 from
            // the top, 3400 wide and 3600 high.
            if (this.useDefaultGroup)
            {
                group = new ChartGroup(this);
                group.AxisIndex = 0;
                group.UseDefaultStyle = this.useDefaultGroup;
                group.SeriesCaches = this.seriesList;
                group.PrimaryAxis = new ValueAxisSettings();
                group.SecondaryAxis = new CategoryAxisSettings();
                group.SecondaryAxis.p_x = new CellStyle();
                group.SecondaryAxis.p_x.BottomBorder = new CellBorder(true);
                FrameFormat plotFrame = new FrameFormat();
                plotFrame.Position.VerticalMode = PositionMode.MDPARENT;
                plotFrame.Position.HorizontalMode = PositionMode.MDPARENT;
                plotFrame.Position.Left = (short)Math.Round((float)0.05 * 4000);
                plotFrame.Position.Top = (short)Math.Round((float)0.02 * 4000);
                plotFrame.Position.Column = (short)Math.Round(0.85 * 4000);
                plotFrame.Position.Row = (short)Math.Round(0.9 * 4000);
                group.PlotAreaFormat = plotFrame;
                group.WriteRecords(excelWriter);
                Children.Add(group);

            }
        }

        /// <summary>
        /// Only bar, line and area charts on a YPlotArea, and surface charts on an XYZPlotArea, get
        /// a depth axis.
        /// </summary>
        private bool HasDepthAxis(PlotAreaType type, SeriesType seriesType)
        {
            if (type == PlotAreaType.YPlotArea)
            {
                if (seriesType == SeriesType.Bar || seriesType == SeriesType.Line || seriesType == SeriesType.Area)
                {
                    return true;
                }
            }
            if (type == PlotAreaType.XYZPlotArea)
            {
                if (seriesType == SeriesType.Surface || seriesType == SeriesType.SurfaceWireFrame)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With several types, the preference is Y, XY, XYZ, radar, pie. No types, or a set
        /// matching none of these, falls back to YPlotArea. Example: {Pie, Y} gives Y.
        /// </summary>
        private PlotAreaType GetPrimaryPlotAreaType()
        {
            if (this.plotAreaTypes == null || this.plotAreaTypes.Count == 0)
            {
                return PlotAreaType.YPlotArea;
            }
            else if (this.plotAreaTypes.Count == 1)
            {
                return this.plotAreaTypes[0];
            }
            else
            {
                if (this.plotAreaTypes.Contains(PlotAreaType.YPlotArea))
                {
                    return PlotAreaType.YPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.XYPlotArea))
                {
                    return PlotAreaType.XYPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.XYZPlotArea))
                {
                    return PlotAreaType.XYZPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.RadarPlotArea))
                {
                    return PlotAreaType.RadarPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.PiePlotArea))
                {
                    return PlotAreaType.PiePlotArea;
                }
            }
            return PlotAreaType.YPlotArea;
        }

        /// <summary>
        /// Preference here is radar, pie, Y, XY, XYZ, with PiePlotArea as the fallback. {Pie, Y}
        /// gives Pie, so the primary and secondary types differ.
        /// </summary>
        private PlotAreaType GetSecondaryPlotAreaType()
        {
            if (this.plotAreaTypes == null || this.plotAreaTypes.Count == 0)
            {
                return PlotAreaType.PiePlotArea;
            }
            else if (this.plotAreaTypes.Count == 1)
            {
                return this.plotAreaTypes[0];
            }
            else
            {
                if (this.plotAreaTypes.Contains(PlotAreaType.RadarPlotArea))
                {
                    return PlotAreaType.RadarPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.PiePlotArea))
                {
                    return PlotAreaType.PiePlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.YPlotArea))
                {
                    return PlotAreaType.YPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.XYPlotArea))
                {
                    return PlotAreaType.XYPlotArea;
                }
                else if (this.plotAreaTypes.Contains(PlotAreaType.XYZPlotArea))
                {
                    return PlotAreaType.XYZPlotArea;
                }
            }
            return PlotAreaType.PiePlotArea;
        }

        /// <summary>
        /// Converts the writer's plot area rectangle back to 1/4000 units by subtracting the
        /// offsets ApplyPlotAreaLayout adds. Location (0.2, 0.1) becomes Left 400 and Top 200, and
        /// a width of 0.6 becomes Column round(0.75 * 4000) = 3000. A spread chart gets an empty
        /// border and fill. Otherwise a missing border becomes empty, and the fill is taken as the
        /// writer returns it.
        /// </summary>
        private FrameFormat CreatePlotAreaFrame(JalneFenChartWriter excelWriter)
        {
            FrameFormat reval = new FrameFormat();
            reval.Position.VerticalMode = PositionMode.MDPARENT;
            reval.Position.HorizontalMode = PositionMode.MDPARENT;
            PointF lt;
            SizeF sz;
            excelWriter.ExcelGetPlotAreaSize(SheetIndex, ChartIndex, out lt, out sz);


            // An x that drops below 0 after the shift falls back to 0.05.
            float x1 = lt.X - (float)0.1;
            x1 = (x1 >= 0) ? x1 : (float).05;
            float y1 = lt.Y - (float).05;
            x1 = (x1 >= 0) ? x1 : (float).02;
            float w1 = sz.Width + (float).15;

            float h1 = sz.Height + (float).15;

            reval.Position.Left = (short)Math.Round(x1 * 4000);
            reval.Position.Top = (short)Math.Round(y1 * 4000);
            reval.Position.Column = (short)Math.Round(w1 * 4000);
            reval.Position.Row = (short)Math.Round(h1 * 4000);

            if (this.isSpreadChart)
            {
                reval.Pattern = new Pattern();
                reval.Pattern.Border = CreateEmptyBorder();
                reval.Pattern.Fill = CreateEmptyFill();
            }
            else
            {
                reval.Pattern = new Pattern();
                BorderLine border;
                bool showshadow;
                excelWriter.ExcelGetPlotAreaBorder(SheetIndex, ChartIndex, out border, out showshadow);
                if (border == null)
                {
                    border = CreateEmptyBorder();
                }
                FillInfo fill;
                excelWriter.ExcelGetPlotAreaArea(SheetIndex, ChartIndex, out fill);
                reval.Pattern.Border = border;
                reval.Pattern.Fill = fill;
            }
            return reval;
        }

        /// <summary>
        /// Builds the primary axis. XY plots, and XYZ plots that are not surfaces, get a
        /// CategoryAxisSettings with spacing settings. Other plots get a ValueAxisSettings with
        /// crossing settings and, for YPlotArea, the axis offset. Scale and format values go into
        /// the p_* members in the order the writer returns them. Pie plots return null.
        /// </summary>
        private AxisBase CreateCategoryAxis(JalneFenChartWriter excelWriter, int axisGroup, PlotAreaType plotAreaType)
        {
            AxisBase axis = null;
            if (excelWriter != null && plotAreaType != PlotAreaType.PiePlotArea)
            {
                bool isTimeScale = false;
                if (plotAreaType == PlotAreaType.XYPlotArea || (plotAreaType == PlotAreaType.XYZPlotArea && this.seriesKind != SeriesType.Surface
                     && this.seriesKind != SeriesType.SurfaceWireFrame))
                {
                    isTimeScale = true;
                    axis = new CategoryAxisSettings();
                }
                else
                {
                    axis = new ValueAxisSettings();
                }
                bool isTimeScaleAxis1 = false;
                if (excelWriter is JalneFenChartWriter2)
                {
                    bool isValueAxis = false;
                    ((JalneFenChartWriter2)excelWriter).ExcelCheckCatAxisType(SheetIndex, ChartIndex, plotAreaType, AxisType.CategoryAxis, axisGroup, out isTimeScaleAxis1, out isValueAxis);
                    axis.p_j = isTimeScaleAxis1;
                    axis.fvz = isValueAxis;
                }

                {
                    bool isVisible;
                    excelWriter.ExcelGetAxisVisible(SheetIndex, ChartIndex, plotAreaType, AxisType.CategoryAxis, axisGroup, out isVisible);
                    axis.p_g = isVisible;
                }
                {
                    bool autoMin, autoMax, autoMajor, autoMinor, autoCross;
                    double minValue, maxValue, majorValue, minorValue, crossValue;
                    excelWriter.ExcelGetAxisScale(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out autoMin, out minValue, out autoMax, out maxValue, out autoMajor, out majorValue, out autoMinor, out minorValue, out autoCross, out crossValue);
                    axis.p_k = autoMin;
                    axis.p_l = minValue;
                    axis.p_m = autoMax;
                    axis.p_n = maxValue;
                    axis.p_q = autoMajor;
                    axis.p_r = majorValue;
                    axis.p_o = autoMinor;
                    axis.p_p = minorValue;
                    axis.p_s = autoCross;
                    axis.p_t = crossValue;
                }


                // This branch reads offset, auto spacing and width; JalneFenChartWriter2 also
                // supplies the values stored in kcc and p_i.
                if (isTimeScale)
                {
                    double resvalue1, resvalue2;
                    bool m_st_Auto, m_st_Auto_Step;
                    AxisLocation location;
                    if (excelWriter is JalneFenChartWriter2)
                    {
                        double resvalue6 = 0;
                        bool resvalue11 = true;
                        ((JalneFenChartWriter2)excelWriter).ExcelGetYAxisScale(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out resvalue1, out m_st_Auto_Step, out resvalue2, out m_st_Auto, out location, out resvalue6, out resvalue11);
                        axis.kcc = resvalue6;
                        axis.p_i = resvalue11;
                    }
                    else
                    {
                        excelWriter.ExcelGetYAxisScale(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out resvalue1, out m_st_Auto_Step, out resvalue2, out m_st_Auto, out location);
                    }
                    ((CategoryAxisSettings)axis).Offset = resvalue1;
                    ((CategoryAxisSettings)axis).IsAutoSpacing = m_st_Auto_Step;
                    ((CategoryAxisSettings)axis).Width = resvalue2;
                    axis.p_h = m_st_Auto;
                    axis.p_w = location;
                }
                else
                {
                    bool isAuto_Cross, isBetweenCategory;
                    AxisLocation excelAxisLocation;
                    if (excelWriter is JalneFenChartWriter2)
                    {
                        double resvalue12 = 0d;
                        ((JalneFenChartWriter2)excelWriter).ExcelGetAxisScale(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out isAuto_Cross, out isBetweenCategory, out excelAxisLocation, out resvalue12);
                        axis.kcc = resvalue12;
                    }
                    else
                    {
                        excelWriter.ExcelGetAxisScale(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out isAuto_Cross, out isBetweenCategory, out excelAxisLocation);
                    }
                    axis.p_h = isAuto_Cross;
                    JalneFenChart excelChart = excelWriter as JalneFenChart;
                    if (excelChart != null && excelChart.SupportCrossAxis() == false)
                    {
                        axis.p_i = isBetweenCategory;
                    }

                    axis.p_w = excelAxisLocation;

                    // Only YPlotArea category axes carry the axis offset, which is stored in
                    // TickLabelRotation for ApplyCategoryAxis.
                    if (plotAreaType == PlotAreaType.YPlotArea)
                    {
                        short positionValue1;
                        excelWriter.ExcelGetAxisOffset(SheetIndex, ChartIndex, axisGroup, plotAreaType, AxisType.CategoryAxis, out positionValue1);
                        (axis as ValueAxisSettings).TickLabelRotation = positionValue1;
                    }
                }
                int formatId;
                string formatText;
                if (excelWriter is JalneFenChartWriter2)
                {
                    ((JalneFenChartWriter2)excelWriter).ExcelGetAxisLabelFormat(SheetIndex, ChartIndex, plotAreaType, AxisType.CategoryAxis, axisGroup, true, out formatId, out formatText, isTimeScaleAxis1);
                }
                else
                {
                    excelWriter.ExcelGetAxisLabelFormat(SheetIndex, ChartIndex, plotAreaType, AxisType.CategoryAxis, axisGroup, true, out formatId, out formatText);
                }
                axis.p_u = formatId;
                axis.p_v = formatText;
                // A format given only as text, with id -1, is looked up in the root context's
                // number format table.
                if (!string.IsNullOrEmpty(formatText) && formatId == -1)
                {
                    axis.p_u = GetNumberFormatId(formatText);
                }
                // Ticks, label font, axis line and gridlines come from CreateAxisStyle.
                axis.p_x = CreateAxisStyle(plotAreaType, AxisType.CategoryAxis, axisGroup, excelWriter);
            }
            return axis;
        }

        /// <summary>
        /// Builds the secondary axis as a CategoryAxisSettings. Scale outputs are stored by
        /// position (autoMin into IsAutoMax, minValue into Maximum, and so on). ApplyAxis passes
        /// the same properties back in the same order, so the values stay paired across a round
        /// trip. Pie plots return null.
        /// </summary>
        private AxisBase CreateValueAxis(JalneFenChartWriter excelWriter, int axisGroup, PlotAreaType type)
        {
            CategoryAxisSettings valueAxis = null;
            if (excelWriter != null && type != PlotAreaType.PiePlotArea)
            {
                valueAxis = new CategoryAxisSettings();
                bool isVisible;
                excelWriter.ExcelGetAxisVisible(SheetIndex, ChartIndex, type, AxisType.ValueAxis, axisGroup, out isVisible);
                // Visibility is stored in IsReversed, which ApplyAxis reads as the visibility
                // flag.
                valueAxis.IsReversed = isVisible;
                bool autoMin, autoMax, autoMajor, autoMinor, autoCross;
                double minValue, maxValue, majorValue, minorValue, crossValue;
                excelWriter.ExcelGetYAxisScale(SheetIndex, ChartIndex, axisGroup, type, out autoMin, out minValue, out autoMax, out maxValue, out autoMajor, out majorValue, out autoMinor, out minorValue, out autoCross, out crossValue);
                valueAxis.IsAutoMax = autoMin;
                valueAxis.Maximum = minValue;
                valueAxis.IsAutoMinor = autoMax;
                valueAxis.Minimum = maxValue;
                valueAxis.IsLogarithmic = autoMajor;
                valueAxis.MinorUnit = majorValue;
                valueAxis.IsAutoMajor = autoMinor;
                valueAxis.MajorUnit = minorValue;
                valueAxis.IsInverted = autoCross;
                valueAxis.Origin = crossValue;
                double resvalue1, resvalue2;
                bool isAuto_Max, isMaxCross;
                AxisLocation excelAxisLocation;
                // JalneFenChartWriter2 also supplies Spacing, which ApplyAxis passes to
                // ExcelCreateYAxis on import, and IsTickMarksVisible.
                if (excelWriter is JalneFenChartWriter2)
                {
                    double spacing;
                    bool resvalue9 = true;
                    ((JalneFenChartWriter2)excelWriter).ExcelGetYAxisScale(SheetIndex, ChartIndex, axisGroup, type, AxisType.ValueAxis, out resvalue1, out isAuto_Max, out resvalue2, out isMaxCross, out excelAxisLocation, out spacing, out resvalue9);
                    valueAxis.Spacing = spacing;
                    valueAxis.IsTickMarksVisible = resvalue9;
                }
                else
                {
                    excelWriter.ExcelGetYAxisScale(SheetIndex, ChartIndex, axisGroup, type, AxisType.ValueAxis, out resvalue1, out isAuto_Max, out resvalue2, out isMaxCross, out excelAxisLocation);
                }
                valueAxis.Offset = resvalue1;
                valueAxis.IsAutoSpacing = isAuto_Max;
                valueAxis.Width = resvalue2;
                valueAxis.IsLabelsVisible = isMaxCross;
                valueAxis.Location = excelAxisLocation;
                int formatId;
                string formatText;
                excelWriter.ExcelGetAxisLabelFormat(SheetIndex, ChartIndex, type, AxisType.ValueAxis, axisGroup, true, out formatId, out formatText);
                valueAxis.LabelSkip = formatId;
                valueAxis.Title = formatText;
                if (!string.IsNullOrEmpty(formatText) && formatId == -1)
                {
                    valueAxis.LabelSkip = GetNumberFormatId(formatText);
                }
                valueAxis.Format = CreateAxisStyle(type, AxisType.ValueAxis, axisGroup, excelWriter);
            }
            return valueAxis;
        }

        /// <summary>
        /// Builds the depth axis from two scale calls and the label format; pie plots return null.
        /// </summary>
        private AxisBase CreateSeriesAxis(JalneFenChartWriter excelWriter, int axisGroup, PlotAreaType type)
        {
            AxisBase reval = null;
            if (excelWriter != null && type != PlotAreaType.PiePlotArea)
            {
                reval = new SeriesAxisSettings();
                bool autoMin, autoMax, autoMajor, autoMinor, autoCross;
                double minValue, maxValue, majorValue, minorValue, crossValue;
                excelWriter.ExcelGetAxisScale(SheetIndex, ChartIndex, axisGroup, type, AxisType.SeriesAxis, out autoMin, out minValue, out autoMax, out maxValue, out autoMajor, out majorValue, out autoMinor, out minorValue, out autoCross, out crossValue);
                reval.p_k = autoMin;
                reval.p_l = minValue;
                reval.p_m = autoMax;
                reval.p_n = maxValue;
                reval.p_q = autoMajor;
                reval.p_r = majorValue;
                reval.p_o = autoMinor;
                reval.p_p = minorValue;
                reval.p_s = autoCross;
                reval.p_t = crossValue;
                bool isAuto_Cross, isBetweenCategory;
                AxisLocation excelAxisLocation;
                excelWriter.ExcelGetAxisScale(SheetIndex, ChartIndex, axisGroup, type, AxisType.SeriesAxis, out isAuto_Cross, out isBetweenCategory, out excelAxisLocation);
                reval.p_h = isAuto_Cross;
                reval.p_i = isBetweenCategory;

                int formatId;
                string formatText;
                excelWriter.ExcelGetAxisLabelFormat(SheetIndex, ChartIndex, type, AxisType.SeriesAxis, axisGroup, true, out formatId, out formatText);
                reval.p_u = formatId;
                reval.p_v = formatText;
                if (!string.IsNullOrEmpty(formatText) && formatId == -1)
                {
                    reval.p_u = GetNumberFormatId(formatText);
                }
                reval.p_x = CreateAxisStyle(type, AxisType.SeriesAxis, axisGroup, excelWriter);
            }
            return reval;
        }

        /// <summary>
        /// Captures tick, label and line settings into a CellStyle, using the slots ApplyAxis reads
        /// back. IsHidden, IsLocked and IsMerged hold the outside, inside and no-label tick flags.
        /// Alignment holds the font index. TopBorder, BottomBorder and LeftBorder hold the axis
        /// line, major gridlines and minor gridlines.
        /// </summary>
        private CellStyle CreateAxisStyle(PlotAreaType sourceType, AxisType axisType, int groupIndex, JalneFenChartWriter excelWriter)
        {
            CellStyle reval = new CellStyle();
            bool outSide;
            bool inSide;
            bool noLabel;
            excelWriter.ExcelGetAxisTick(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out outSide, out inSide, out noLabel);
            reval.IsHidden = outSide;
            reval.IsLocked = inSide;
            reval.IsMerged = noLabel;
            Font font;
            Color color;
            TextVerticalType textVerticalType = TextVerticalType.horz;
            int textRotationAngle = 0;
            JalneFenChartWriter2 jalneFenChartWriter2 = excelWriter as JalneFenChartWriter2;
            if (jalneFenChartWriter2 != null)
            {
                jalneFenChartWriter2.ExcelGetAxisLabel(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out font, out color, out textVerticalType, out textRotationAngle);
            }
            else
            {
                excelWriter.ExcelGetAxisLabel(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out font, out color);
            }
            // The font and color are mapped to an index through the root context, and that index
            // stands in for the font in the record.
            reval.Alignment = (short)GetFontIndex(font, color);
            reval.ForeColor = color;
            if (jalneFenChartWriter2 != null)
            {
                reval.VerticalText = textVerticalType;
                reval.TextRotation = textRotationAngle;
            }
            reval.TopBorder = CreateAxisLine(sourceType, axisType, groupIndex, excelWriter);
            reval.BottomBorder = CreateMajorGridLine(sourceType, axisType, groupIndex, excelWriter);
            reval.LeftBorder = CreateMinorGridLine(sourceType, axisType, groupIndex, excelWriter);
            return reval;
        }

        private CellBorder CreateAxisLine(PlotAreaType sourceType, AxisType axisType, int groupIndex, JalneFenChartWriter excelWriter)
        {
            CellBorder reval = new CellBorder();
            BorderLine line;
            bool isVisible;
            excelWriter.ExcelGetAxisLine(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out line, out isVisible);
            reval.IsVisible = isVisible;
            reval.Line = line;
            return reval;
        }

        private CellBorder CreateMajorGridLine(PlotAreaType sourceType, AxisType axisType, int groupIndex, JalneFenChartWriter excelWriter)
        {
            CellBorder reval = new CellBorder();
            bool isVisible;
            BorderLine line;
            excelWriter.ExcelGetAxisMajorGridLine(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out line, out isVisible);
            reval.IsVisible = isVisible;
            reval.Line = line;
            return reval;
        }

        private CellBorder CreateMinorGridLine(PlotAreaType sourceType, AxisType axisType, int groupIndex, JalneFenChartWriter excelWriter)
        {
            CellBorder reval = new CellBorder();
            BorderLine line;
            bool isVisible;
            excelWriter.ExcelGetAxisMinorGridLine(SheetIndex, ChartIndex, sourceType, axisType, groupIndex, out line, out isVisible);
            reval.IsVisible = isVisible;
            reval.Line = line;
            return reval;
        }

        /// <summary>
        /// Returns a title only when it is visible and has text. Its size is estimated as the text
        /// length times the width of '0', by the font's height; with no font, a fixed 23 by 44 is
        /// used. JalneFenChartWriter4 also supplies the flags stored in IsHidden and IsLocked,
        /// which ApplyCategoryAxisTitle passes to JalneFenChartReader8.
        /// </summary>
        private CellTextFormat CreateCategoryAxisTitle(JalneFenChartWriter excelWriter, int axisGroup)
        {
            CellTextFormat reval = null;
            string title;
            Font font;
            Color color;
            bool isVisible;
            TextVerticalType textVerticalType = TextVerticalType.horz;
            int textRotationAngle = 0;
            JalneFenChartWriter2 jalneFenChartWriter2 = excelWriter as JalneFenChartWriter2;
            JalneFenChartWriter4 jalneFenChartWriter4 = excelWriter as JalneFenChartWriter4;
            bool autoText = false;
            bool centerText = false;
            float tu = 0;
            float tv = 0;
            if (jalneFenChartWriter4 != null)
            {
                jalneFenChartWriter4.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.CategoryAxis, axisGroup, out title, out font, out color, out isVisible, out textVerticalType, out textRotationAngle, out autoText, out centerText, out tu, out tv);
            }
            else if (jalneFenChartWriter2 != null)
            {
                jalneFenChartWriter2.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.CategoryAxis, axisGroup, out title, out font, out color, out isVisible, out textVerticalType, out textRotationAngle);
            }
            else
            {
                excelWriter.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.CategoryAxis, axisGroup, out title, out font, out color, out isVisible);
            }
            if (isVisible && !string.IsNullOrEmpty(title))
            {
                reval = new CellTextFormat();
                reval.Link = LinkObject.CategoryAxis;
                reval.FormulaText = title;
                reval.DefaultIndex = (short)this.GetFontIndex(font, color);
                reval.ForeColor = color;
                if (jalneFenChartWriter2 != null)
                {
                    reval.VerticalText = textVerticalType;
                    reval.TextRotation = textRotationAngle;
                }
                reval.Position = new PositionInfo();
                reval.Position.VerticalMode = PositionMode.MDPARENT;
                reval.Position.HorizontalMode = PositionMode.MDPARENT;
                if (jalneFenChartWriter4 != null)
                {
                    reval.IsHidden = centerText;
                    reval.IsLocked = autoText;
                }
                if (font != null)
                {
                    // Example: a 5-character title with a measured width of 7 gives Column 35.
                    reval.Position.Column = (short)(title.ToCharArray().Length * MeasureCharWidth(font));
                    reval.Position.Row = (short)font.Height;
                }
                else
                {
                    reval.Position.Column = 23;
                    reval.Position.Row = 44;
                }
            }
            return reval;
        }

        /// <summary>
        /// Same as CreateCategoryAxisTitle, except that width and height are swapped. Writers other
        /// than JalneFenChartWriter2 get a 90-degree anchor rotation instead of an explicit
        /// direction and rotation.
        /// </summary>
        private CellTextFormat CreateValueAxisTitle(JalneFenChartWriter excelWriter, int axisGroup)
        {
            CellTextFormat reval = null;
            string title;
            Font font;
            Color color;
            bool isVisible;
            TextVerticalType textVerticalType = TextVerticalType.horz;
            int textRotationAngle = 0;
            JalneFenChartWriter2 jalneFenChartWriter2 = excelWriter as JalneFenChartWriter2;
            JalneFenChartWriter4 jalneFenChartWriter4 = excelWriter as JalneFenChartWriter4;
            bool autoText = false;
            bool centerText = false;
            float tu = 0;
            float tv = 0;
            if (jalneFenChartWriter4 != null)
            {
                jalneFenChartWriter4.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.ValueAxis, axisGroup, out title, out font, out color, out isVisible, out textVerticalType, out textRotationAngle, out autoText, out centerText, out tu, out tv);
            }
            else if (jalneFenChartWriter2 != null)
            {
                jalneFenChartWriter2.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.ValueAxis, axisGroup, out title, out font, out color, out isVisible, out textVerticalType, out textRotationAngle);
            }
            else
            {
                excelWriter.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.ValueAxis, axisGroup, out title, out font, out color, out isVisible);
            }
            if (isVisible && !string.IsNullOrEmpty(title))
            {
                reval = new CellTextFormat();
                reval.Link = LinkObject.ValueAxis;
                reval.FormulaText = title;
                reval.DefaultIndex = (short)this.GetFontIndex(font, color);
                reval.ForeColor = color;
                if (jalneFenChartWriter2 != null)
                {
                    reval.VerticalText = textVerticalType;
                    reval.TextRotation = textRotationAngle;
                }
                reval.Position = new PositionInfo();
                reval.Position.VerticalMode = PositionMode.MDPARENT;
                reval.Position.HorizontalMode = PositionMode.MDPARENT;

                if (jalneFenChartWriter4 != null)
                {
                    reval.IsHidden = centerText;
                    reval.IsLocked = autoText;
                }
                if (font != null)
                {
                    reval.Position.Column = (short)font.Height;
                    reval.Position.Row = (short)(title.ToCharArray().Length * MeasureCharWidth(font));

                }
                else
                {
                    reval.Position.Column = 23;
                    reval.Position.Row = 44;
                }
                if (jalneFenChartWriter2 == null)
                {
                    reval.Anchor = new CellTextLayout();
                    reval.Anchor.TextRotationAngle = 90;
                }
            }
            return reval;
        }

        /// <summary>
        /// Unlike the other axis titles, a visible title with empty text still yields a format,
        /// just without a position.
        /// </summary>
        private CellTextFormat CreateSeriesAxisTitle(JalneFenChartWriter excelWriter, int axisGroup)
        {

            string title;
            Font font;
            Color color;
            bool isVisible;
            TextVerticalType textVerticalType = TextVerticalType.horz;
            int textRotationAngle = 0;
            JalneFenChartWriter2 jalneFenChartWriter2 = excelWriter as JalneFenChartWriter2;
            if (jalneFenChartWriter2 != null)
            {
                jalneFenChartWriter2.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.SeriesAxis, axisGroup, out title, out font, out color, out isVisible, out textVerticalType, out textRotationAngle);
            }
            else
            {
                excelWriter.ExcelGetAxisTitle(SheetIndex, ChartIndex, AxisType.SeriesAxis, axisGroup, out title, out font, out color, out isVisible);
            }
            if (!isVisible)
            {
                return null;
            }
            CellTextFormat reval = new CellTextFormat();
            reval.Link = LinkObject.SeriesAxis;
            reval.FormulaText = title;
            reval.DefaultIndex = (short)this.GetFontIndex(font, color);
            reval.ForeColor = color;
            if (jalneFenChartWriter2 != null)
            {
                reval.VerticalText = textVerticalType;
                reval.TextRotation = textRotationAngle;
            }
            if (!string.IsNullOrEmpty(title))
            {
                reval.Position = new PositionInfo();
                reval.Position.VerticalMode = PositionMode.MDPARENT;
                reval.Position.HorizontalMode = PositionMode.MDPARENT;
                if (font != null)
                {
                    reval.Position.Column = (short)(title.ToCharArray().Length * MeasureCharWidth(font));
                    reval.Position.Row = (short)font.Height;
                }
                else
                {
                    reval.Position.Column = 23;
                    reval.Position.Row = 44;
                }
            }
            return reval;
        }

        /// <summary>
        /// Width of the character '0' in the given font. It is rounded up for GdiCharSet 128, 129
        /// and 136 and rounded to the nearest value otherwise, so 6.4 gives 7 or 6.
        /// </summary>
        private int MeasureCharWidth(Font font)
        {
            StringFormat stringFormat2 = StringFormat.GenericTypographic;
            stringFormat2.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            SizeF sizefs = MeasureText(font, stringFormat2);
            int len1 = 0;
            if (font.GdiCharSet == 128 || font.GdiCharSet == 129 || font.GdiCharSet == 136)
            {
                len1 = (int)Math.Ceiling(sizefs.Width);
            }
            else
            {
                len1 = (int)Math.Round(sizefs.Width);
            }
            return len1;
        }        

        /// <summary>
        /// Measures '0' on a 1 by 1 bitmap after demanding unmanaged-code permission. Any exception
        /// sets measureFailed, and from then on the size is approximated from the font in points:
        /// Size 12 and Height 16 give 9 by 12.
        /// </summary>
        internal SizeF MeasureText(Font font, StringFormat format)
        {
            SizeF sizefs = SizeF.Empty;
            if (!measureFailed)
            {
                try
                {
                    System.Security.Permissions.SecurityPermission permission = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode);
                    permission.Demand();
                    // The bitmap only provides a Graphics object to measure with, and the layout
                    // width of 999 leaves room for the single character measured.
                    Bitmap bit = new Bitmap(1, 1);
                    Graphics graphic = Graphics.FromImage(bit);
                    graphic.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    sizefs = graphic.MeasureString("0", font, 999, format);
                    graphic.Dispose();
                    return sizefs;
                }
                catch
                {
                    measureFailed = true;
                }
            }
            sizefs = new SizeF(PixelsToPoints(font.Size), PixelsToPoints(font.Height));
            return sizefs;
        }

        /// <summary>
        /// Converts at 96 dots per inch to 72 points per inch: 16 becomes 16 * 72 / 96 = 12.
        /// </summary>
        public static float PixelsToPoints(float v)
        {
            int dpi = 96;
            int pointsPerInch = 72;
            return (v * pointsPerInch / dpi);
        }

        /// <summary>
        /// Returns null when the writer reports no legend. Position and size are converted to
        /// 1/4000 units, with negative coordinates first clamped to 0.005. For
        /// JalneFenChartWriter5, 0.18 is subtracted from the top when autoText is set and a title
        /// exists, or when autoText is clear and layout is 0 or 4; it is added for layout 3.
        /// Example: Y 0.4 with layout 0 gives round(0.22 * 4000) = 880.
        /// </summary>
        private LegendSettings CreateLegend(JalneFenChartWriter excelWriter)
        {
            LegendSettings reval = null;
            bool autoText = false;
            bool centerText = false;
            bool left = false;
            bool enable = false;
            int layout = 0;
            if (excelWriter is JalneFenChartWriter5)
            {
                ((JalneFenChartWriter5)excelWriter).ExcelGetLegendAreaInfo(SheetIndex, ChartIndex, out centerText, out autoText, out layout, out left);
                enable = excelWriter.ExcelGetChartTitle(SheetIndex, ChartIndex);
            }
            if (excelWriter.ExcelGetLegend(SheetIndex, ChartIndex))
            {
                reval = new LegendSettings();
                reval.Position = new PositionInfo();
                PointF pt;
                SizeF sz;
                excelWriter.ExcelGetLegendPosition(SheetIndex, ChartIndex, out pt, out sz);
                if (!pt.IsEmpty)
                {
                    if (pt.X < 0)
                    {
                        pt.X = (float)0.005;
                    }
                    if (pt.Y < 0)
                    {
                        pt.Y = (float)0.005;
                    }
                    reval.Position.Left = (short)Math.Round((pt.X) * 4000);
                    if (excelWriter is JalneFenChartWriter5)
                    {
                        if (autoText && enable)
                        {
                            reval.Position.Top = (short)Math.Round((pt.Y - (float)0.18) * 4000);
                        }
                        else if (!autoText)
                        {
                            if (layout == 0 || layout == 4)
                            {
                                reval.Position.Top = (short)Math.Round((pt.Y - (float)0.18) * 4000);
                            }
                            else if (layout == 3)
                            {
                                reval.Position.Top = (short)Math.Round((pt.Y + (float)0.18) * 4000);
                            }
                            else
                            {
                                reval.Position.Top = (short)Math.Round((pt.Y) * 4000);
                            }
                        }
                        else
                        {
                            reval.Position.Top = (short)Math.Round((pt.Y) * 4000);
                        }
                    }
                    else
                    {
                        reval.Position.Top = (short)Math.Round((pt.Y) * 4000);
                    }

                }
                if (!sz.IsEmpty)
                {
                    reval.Position.Column = (short)Math.Round(sz.Width * 4000);
                    reval.Position.Row = (short)Math.Round(sz.Height * 4000);
                }
                Font font;
                Color color;
                excelWriter.ExcelGetLegendFont(SheetIndex, ChartIndex, out font, out color);
                reval.TextFormat.DefaultIndex = (short)this.GetFontIndex(font, color);
                reval.TextFormat.ForeColor = color;
                reval.Pattern = CreateLegendPattern(excelWriter);
            }
            return reval;
        }

        /// <summary>
        /// A missing border or fill becomes an empty one; with drawing records present, the empty
        /// border also gets width -1.
        /// </summary>
        private Pattern CreateLegendPattern(JalneFenChartWriter excelWriter)
        {
            Pattern reval = new Pattern();
            BorderLine border;
            bool hasShadow;
            excelWriter.ExcelGetLegendBorder(SheetIndex, ChartIndex, out border, out hasShadow);
            if (border == null)
            {
                border = CreateEmptyBorder();
                if (this.hasDrawingRecords)
                {
                    border.Width = -1;
                }
            }
            FillInfo fill;
            excelWriter.ExcelGetLegendArea(SheetIndex, ChartIndex, out fill);
            if (fill == null)
            {
                fill = CreateEmptyFill();
            }
            if ((border != null) || (fill != null))
            {
                reval.Border = border;
                reval.ShowShadow = hasShadow;
                reval.Fill = fill;
            }
            return reval;
        }

        /// <summary>
        /// Stores the wall border in Format.RightBorder and the wall fill in Format.Fill, replacing
        /// nulls with empty values; ApplyWalls reads the same slots. The axis's Format must already
        /// exist.
        /// </summary>
        private void ReadWalls(JalneFenChartWriter excelWriter, ref ValueAxisSettings yAxisLine)
        {
            if (yAxisLine != null)
            {
                BorderLine line1;
                excelWriter.ExcelGetWallBorder(SheetIndex, ChartIndex, WallType.Walls, out line1);
                yAxisLine.Format.RightBorder = new CellBorder();
                if (line1 == null)
                {
                    line1 = CreateEmptyBorder();
                }
                yAxisLine.Format.RightBorder.Line = line1;

                FillInfo info;
                excelWriter.ExcelGetWallArea(SheetIndex, ChartIndex, WallType.Walls, out info);
                if (info == null)
                {
                    info = CreateEmptyFill();
                }

                yAxisLine.Format.Fill = info;
            }
        }

        /// <summary>
        /// Same as ReadWalls, for a primary axis that is a CategoryAxisSettings.
        /// </summary>
        private void ReadCategoryWalls(JalneFenChartWriter excelWriter, ref CategoryAxisSettings yAxisSX)
        {
            if (yAxisSX != null)
            {
                BorderLine line1;
                excelWriter.ExcelGetWallBorder(SheetIndex, ChartIndex, WallType.Walls, out line1);
                yAxisSX.Format.RightBorder = new CellBorder();
                if (line1 == null)
                {
                    line1 = CreateEmptyBorder();
                }
                yAxisSX.Format.RightBorder.Line = line1;

                FillInfo info;
                excelWriter.ExcelGetWallArea(SheetIndex, ChartIndex, WallType.Walls, out info);
                if (info == null)
                {
                    info = CreateEmptyFill();
                }

                yAxisSX.Format.Fill = info;
            }
        }

        /// <summary>
        /// Fills the same slots as ReadWalls, from the floor settings, on the secondary axis.
        /// </summary>
        private void ReadFloor(JalneFenChartWriter excelWriter, ref CategoryAxisSettings yAxisSX)
        {
            if (yAxisSX != null)
            {
                BorderLine line1;
                excelWriter.ExcelGetWallBorder(SheetIndex, ChartIndex, WallType.FloorWall, out line1);
                yAxisSX.Format.RightBorder = new CellBorder();
                if (line1 == null)
                {
                    line1 = CreateEmptyBorder();
                }
                yAxisSX.Format.RightBorder.Line = line1;

                FillInfo info;
                excelWriter.ExcelGetWallArea(SheetIndex, ChartIndex, WallType.FloorWall, out info);
                if (info == null)
                {
                    info = CreateEmptyFill();
                }

                yAxisSX.Format.Fill = info;
            }
        }

        /// <summary>
        /// May return null, which WriteChartGroups treats as a flat chart.
        /// </summary>
        private View3DInfo ReadView3D(JalneFenChartWriter excelWriter)
        {
            View3DInfo info;
            excelWriter.ExcelGetPlotArea3DView(SheetIndex, ChartIndex, true, out info);
            return info;
        }

        /// <summary>
        /// Only JalneFenChartWriter5 writes a CRTLAYOUT12A. By default all modes are automatic with
        /// the outer target, which ReadChart reads back as an enabled position. When the first flag
        /// from ExcelGetPlotAreaInfo is set, edge modes, the inner target and fixed corner values
        /// are written instead.
        /// </summary>
        private void WritePlotAreaLayout(JalneFenChartWriter excelWriter)
        {
            if (excelWriter is JalneFenChartWriter5)
            {
                bool autoText = false;
                bool centerText = false;
                ((JalneFenChartWriter5)excelWriter).ExcelGetPlotAreaInfo(SheetIndex, ChartIndex, out autoText, out centerText);

                CrtLayout12A lo = new CrtLayout12A();
                lo.frtHeader = new FrtHeader();
                lo.frtHeader.rt = 2215;
                lo.frtHeader.grbitFrt = new FrtFlags();
                lo.wWidthMode = CrtLayout12Mode.L12MAUTO;
                lo.wHeightMode = CrtLayout12Mode.L12MAUTO;
                lo.wXMode = CrtLayout12Mode.L12MAUTO;
                lo.wYMode = CrtLayout12Mode.L12MAUTO;

                lo.fLayoutTargetInner = 0;
                lo.dwCheckSum = 1;
                if (autoText)
                {
                    lo.xTL = 14;
                    lo.xBR = 3261;
                    lo.yTL = 558;
                    lo.yBR = 3473;
                    lo.wXMode = CrtLayout12Mode.L12MEDGE;
                    lo.wYMode = CrtLayout12Mode.L12MEDGE;
                    lo.wHeightMode = CrtLayout12Mode.L12MEDGE;
                    lo.wWidthMode = CrtLayout12Mode.L12MEDGE;
                    lo.fLayoutTargetInner = 1;
                }
                Children.Add(WrapRecord(lo));
            }
        }

        /// <summary>
        /// Writes one label record per series, and one per component value list for stock series,
        /// numbering them consecutively. A format given only as text, with id -1, is looked up
        /// first so the record carries an id.
        /// </summary>
        private void WriteSeriesLabels(JalneFenChartWriter excelWriter)
        {
            if (this.seriesList != null && this.seriesList.Count > 0)
            {
                int serieCount = this.seriesList.Count;
                int index = 0;
                for (int m = 0; m < serieCount; m++)
                {
                    SeriesCache serie = this.seriesList[m];
                    if(!string.IsNullOrEmpty(serie.LabelNumberFormat) && serie.LabelNumberFormatID == -1)
                    {
                        serie.LabelNumberFormatID = GetNumberFormatId(serie.LabelNumberFormat);
                    }

                    if (serie.SeriesType == SeriesType.HLCStock
                        || serie.SeriesType == SeriesType.VOHLCStock || serie.SeriesType == SeriesType.OHLCStock)
                    {
                        // Each stock component gets its own consecutive label index.
                        for (int i = 0, sqr = GetStockCount(serie.StockValueList, serie.StockValueReader); i < sqr; i++)
                        {
                            WriteSeriesLabel(excelWriter, serie, index++);
                        }
                    }
                    else
                    {
                        WriteSeriesLabel(excelWriter, serie, index++);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the title record when the writer has a title. Without a title, a default
        /// auto-sized title record is still written when there is one series, exactly one series
        /// with values, or only pie series.
        /// </summary>
        private void WriteChartTitle(JalneFenChartWriter excelWriter)
        {
            if (excelWriter.ExcelGetChartTitle(SheetIndex, ChartIndex))
            {
                TextRecord titleRecord = new TextRecord(this);
                CellTextFormat titleFormat = new CellTextFormat();
                titleFormat.Link = LinkObject.Chart;
                string strFormula = String.Empty;
                System.IO.BinaryReader reval = null;
                excelWriter.ExcelGetChartTitleFormula(SheetIndex, ChartIndex, true, out strFormula, out reval);
                titleFormat.Reader = reval;

                String name;
                Font font;
                Color color;
                TextVerticalType textVerticalType = TextVerticalType.horz;
                int textRotationAngle = 0;
                JalneFenChartWriter2 jalneFenChartWriter2 = excelWriter as JalneFenChartWriter2;

                if (jalneFenChartWriter2 != null)
                {
                    jalneFenChartWriter2.ExcelGetChartTitle(SheetIndex, ChartIndex, out name, out font, out color, out textVerticalType, out textRotationAngle);
                }
                else
                {
                    excelWriter.ExcelGetChartTitle(SheetIndex, ChartIndex, out name, out font, out color);
                }
                if (jalneFenChartWriter2!= null)
                {
                    titleFormat.VerticalText = textVerticalType;
                    titleFormat.TextRotation = textRotationAngle;
                }

                JalneFenChartWriter5 jalneFenChartWriter5 = excelWriter as JalneFenChartWriter5;
                if (jalneFenChartWriter5 != null)
                {
                    bool overlay = false;
                    bool autoscaling = false;
                    jalneFenChartWriter5.ExcelGetLabelAreaInfo(SheetIndex, ChartIndex, out overlay, out autoscaling);
                    // These slots receive the overlay and autoscaling flags read back by
                    // ApplyChartTitle.
                    titleFormat.IsLocked = overlay;
                    titleFormat.IsHidden = autoscaling;
                }

                titleFormat.FormulaText = name;
                titleFormat.DefaultIndex = (short)this.GetFontIndex(font, color);
                titleFormat.ForeColor = color;

                titleFormat.Position = CreateTitlePosition(excelWriter);
                titleFormat.Pattern = CreateTitlePattern(excelWriter);
                // An empty name with no formula reader marks the record as auto-sized default
                // text.
                if (string.IsNullOrEmpty(name) && reval == null)
                {
                    titleFormat.IsAutoSized = true;
                    titleRecord.IsDefaultText = true;
                }
                titleRecord.Format = titleFormat;
                titleRecord.WriteRecords(excelWriter);
                Children.Add(titleRecord);
            }
            else if (this.seriesList != null)
            {
                // Same condition as the default title on import, plus the case where exactly one
                // series has values.
                if (this.seriesList.Count == 1 || CountSeriesWithValues(this.seriesList) == 1 || this.onlyPieSeries)
                {
                    TextRecord titleRecord = new TextRecord(this);
                    titleRecord.IsDefaultText = true;
                    CellTextFormat titleFormat = new CellTextFormat();
                    titleFormat.Link = LinkObject.Chart;
                    titleFormat.IsAutoSized = true;
                    titleRecord.Format = titleFormat;
                    titleRecord.WriteRecords(excelWriter);
                    Children.Add(titleRecord);
                }
            }
        }

        /// <summary>
        /// Counts non-null series whose ValueCount is above 0.
        /// </summary>
        private int CountSeriesWithValues(List<SeriesCache> seriesCaches)
        {
            int index = 0;
            foreach (SeriesCache value in seriesCaches)
            {
                if (value != null && value.ValueCount > 0)
                {
                    index++;
                }
            }
            return index;
        }

        /// <summary>
        /// Stores the offset from (0.5, 0.02) in 1/4000 units, truncated toward zero: X 0.6 gives
        /// Left 400. ApplyChartTitle adds the base back.
        /// </summary>
        private PositionInfo CreateTitlePosition(JalneFenChartWriter excelWriter)
        {
            PositionInfo reval = new PositionInfo();
            reval.HorizontalMode = PositionMode.MDPARENT;
            reval.VerticalMode = PositionMode.MDPARENT;
            PointF pointf1;
            SizeF sizef1;
            excelWriter.ExcelGetChartTitlePos(SheetIndex, ChartIndex, out pointf1, out sizef1);
            reval.Left = (short)((pointf1.X - (float).5) * 4000);
            reval.Top = (short)((pointf1.Y - .02) * 4000);
            return reval;
        }

        /// <summary>
        /// Builds an auto-sized pattern. A missing border or fill becomes an empty one, so both are
        /// always set.
        /// </summary>
        private Pattern CreateTitlePattern(JalneFenChartWriter excelWriter)
        {
            Pattern reval = new Pattern();
            reval.AutoSize = true;
            BorderLine line1;
            bool hasShadow;
            excelWriter.ExcelGetChartTitleBorder(SheetIndex, ChartIndex, out line1, out hasShadow);
            if (line1 == null)
            {
                line1 = CreateEmptyBorder();
            }
            FillInfo info;
            excelWriter.ExcelGetChartTitleArea(SheetIndex, ChartIndex, out info);
            if (info == null)
            {
                info = CreateEmptyFill();
            }
            if ((info != null) || (line1 != null))
            {
                reval.Border = line1;
                reval.ShowShadow = hasShadow;
                reval.Fill = info;
            }
            return reval;
        }

        /// <summary>
        /// No color and LineStyle.None; used wherever a line must exist but should not be drawn.
        /// </summary>
        private BorderLine CreateEmptyBorder()
        {
            BorderLine line1 = new BorderLine(Color.Empty);
            line1.Style = LineStyle.None;
            return line1;
        }

        private FillInfo CreateEmptyFill()
        {
            return new FillInfo();
        }

        /// <summary>
        /// A positive index is looked up in the root context; if that yields no font,
        /// defaultFontIndex is used when it is positive. color starts as Color.Empty and only those
        /// lookups change it, and callers fall back to their own ForeColor while it stays empty.
        /// </summary>
        private Font GetFont(int index, out Color color)
        {
            color = Color.Empty;
            Font font = null;
            if (index > 0)
            {
                font = ((ChartRootContext)ParentContainer.ParentContainer).GetFont(index, out color);
            }
            if (font == null)
            {
                if (defaultFontIndex > 0)
                {
                    font = ((ChartRootContext)ParentContainer.ParentContainer).GetFont(defaultFontIndex, out color);
                }
            }
            return font;
        }

        /// <summary>
        /// The root context is the container two levels up; the cast throws if it is not a
        /// ChartRootContext.
        /// </summary>
        private int GetFontIndex(Font font, Color color)
        {
            return ((ChartRootContext)ParentContainer.ParentContainer).GetFontIndex(font, color);
        }

        /// <summary>
        /// Returns the format text for a number format index from the root context.
        /// </summary>
        private string GetNumberFormat(short index)
        {
            ChartRootContext fontCache = (ChartRootContext)ParentContainer.ParentContainer;
            return fontCache.GetNumberFormat(index);
        }

        /// <summary>
        /// Reverse lookup from format text to index, used when a format arrives as text with id -1.
        /// </summary>
        private int GetNumberFormatId(string val)
        {
            ChartRootContext fontCache = (ChartRootContext)ParentContainer.ParentContainer;
            return fontCache.GetNumberFormatIndex(val);
        }
    }
}
