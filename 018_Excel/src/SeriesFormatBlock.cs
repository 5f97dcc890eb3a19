/*
 * Reads and writes the block of chart records that formats one series or one data point.
 * ReadRecords takes the optional DataFormat, Begin, bar shape, line, area, pie, SerFmt, gel frame,
 * marker, label, shape property and CRTMLFRT records in a fixed order up to End, and wraps each
 * one as a child. ReadChart turns those children into a Pattern and stores it in the SeriesCache,
 * either per data point under the point index or as the series pattern. WriteRecords works the
 * other way, emitting children in the same order from Pattern, Cache and the values set through
 * PointIndex, UseSeriesIndex, SeriesOrdinalValue and AutoMarker. Those values must be assigned
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using FarPoint.Excel;

internal class SeriesFormatBlock : ChartRecordBase
{
    // fields
    private Pattern _pattern;
    /// <summary>
    /// Set on read when the DataFormat IssField is 0xFFFD. On write it makes AddDataFormat emit a
    /// record with IssField 65533 when neither of the other DataFormat cases applies.
    /// </summary>
    private bool _haveDataFormat;
    /// <summary>
    /// When true, AddDataFormat writes a series-wide DataFormat with XiField 65535, ahead of any
    /// point index.
    /// </summary>
    private bool _chartCategoryLables;
    private bool _autoMarker;
    /// <summary>
    /// Point index of the data point this block formats; -1 means the block applies to the whole
    /// series, and this decides where ReadChart stores the Pattern.
    /// </summary>
    private int _formatIndex = -1;
    private SeriesCache _scache;
    /// <summary>
    /// Written to both YiField and IssField of the DataFormat record that AddDataFormat emits in
    /// its first two cases.
    /// </summary>
    private int _aiLinkIndex;

    #region Public

    /// <summary>
    /// Constructor for reader (format read from byte stream)
    /// </summary>
    public SeriesFormatBlock(ChartContainer workbook, List<IBiff8Structure> structs, int start)
        : base(workbook, structs, start)
    {
      // The count lets the parent skip the structures this block consumed.
      consumedCount = ReadRecords(structs,start);
    }

    /// <summary>
    /// Constructor for writer. Create contexts list
    /// </summary>
    public SeriesFormatBlock(ChartContainer workbook) : base(workbook)
    {
       
    }

    public bool VaryByPoint
    {
        get { return _haveDataFormat; }
        set { _haveDataFormat = value; }
    }

    public bool UseSeriesIndex
    {
        set { _chartCategoryLables = value; }
    }

    public int PointIndex
    {
        set { _formatIndex = value; }
    }

    public bool AutoMarker
    {
        set { _autoMarker = value; }
    }

    public SeriesCache Cache
    {
        get { return _scache; }
        set { _scache = value; }
    }

    public Pattern Pattern
    {
        get { return _pattern; }
        set { _pattern = value; }
    }

    public int SeriesOrdinalValue
    {
        set { _aiLinkIndex = value; }
    }

    /// <summary>
    /// Each optional record is tested once, in the order below, against the current structure. A
    /// match is wrapped as a child and the cursor moves on, while a miss leaves the same structure
    /// for the next test. A record that shows up after its slot in this order is therefore not
    /// recognised here. The return value is the number of structures consumed, or 0 when start is
    /// past the end.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> structs, int start)
    {
        int index = 0;
        if (start >= structs.Count)
            return index; //stream count
        BinaryReader reader = null;
        // icon always holds the next unconsumed structure; each matched record increments index
        // and reloads it.
        UndefinedBiff8Structure icon = structs[start + index] as UndefinedBiff8Structure;
        if (icon.Type == BiffRec.DATAFORMAT)
        { 
            DataFormat datafmt = new DataFormat();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            datafmt.Read(reader);
            Children.Add(WrapRecord(datafmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }
       
        if (icon.Type == BiffRec.BEGIN)
        {
            Begin begin = new Begin();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            begin.Read(reader);
            Children.Add(WrapRecord(begin));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }
       
        if (icon.Type == BiffRec.CHART3DBARSHAPE)
        {
            Chart3DBarShape chart3dBarShape = new Chart3DBarShape();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            chart3dBarShape.Read(reader);
            Children.Add(WrapRecord(chart3dBarShape));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.LINEFORMAT)
        { 
            LineFormat lineFmt = new LineFormat();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            lineFmt.Read(reader);
            Children.Add(WrapRecord(lineFmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.AREAFORAMT)
        {
            AreaFormat areaFmt = new AreaFormat();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            areaFmt.Read(reader);
            Children.Add(WrapRecord(areaFmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.PIEFORMAT)
        { 
            PieFormat pieFmt = new PieFormat();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            pieFmt.Read(reader);
            Children.Add(WrapRecord(pieFmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.SERFMT)
        { 
            SerFmt serFmt = new SerFmt();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            serFmt.Read(reader);
            Children.Add(WrapRecord(serFmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        // gelFrame is optional
        if (icon.Type == BiffRec.GELFRAME)
        {
            // ShapeFill is a nested block that reads its own run of structures; a zero RecordCount
            // means it took nothing, so it is not added and index does not move.
            ShapeFill gelFrame = new ShapeFill(this, structs, start + index);
            if (gelFrame.RecordCount > 0)
            {
                index += gelFrame.RecordCount;
                Children.Add(gelFrame);
            }
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.MARKERFORMAT)
        { 
            MarkerFormat markerFmt = new MarkerFormat();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            markerFmt.Read(reader);
            Children.Add(WrapRecord(markerFmt));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.ATTACHEDLABEL)
        {
            AttachedLabel attachedLabel = new AttachedLabel();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            attachedLabel.Read(reader);
            Children.Add(WrapRecord(attachedLabel));
            index++;
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        // Several shape property blocks may follow one another; each is a nested block that
        // advances index by its own record count.
        while (icon.Type == BiffRec.SHAPEPROPSSTREAM)
        {
            ShapePropertiesBlock shapeProps = new ShapePropertiesBlock(this, structs, start + index);
            if (shapeProps.RecordCount > 0)
            {
                index += shapeProps.RecordCount;
                Children.Add(shapeProps);
            }
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        if (icon.Type == BiffRec.CRTMLFRT)
        {
            // The nested CRTMLFRT block takes the CRTMLFRT record plus its continue records, so
            // index moves past all of them at once.
            CrtMlFrtBlock crtFrt = new CrtMlFrtBlock(this, structs, start + index);
            if (crtFrt.RecordCount > 0)
            {
                index += crtFrt.RecordCount;
                Children.Add(crtFrt);
            }
            icon = structs[start + index] as UndefinedBiff8Structure;
        }

        // End closes the block; if the next structure is anything else, the returned count stops
        // before it.
        if (icon.Type == BiffRec.END)
        {
            End end = new End();
            reader = new BinaryReader(new MemoryStream(icon.Bytes));
            end.Read(reader);
            Children.Add(WrapRecord(end));
            index++;
        }
    
       
        if (reader != null)
            reader.Close();
        return index;
    }

    #endregion

    /// <summary>
    /// Copy attribites from reader interpreter contexts
    /// </summary>
    public override void ReadChart(JalneFenChartReader reader)
    {
        // These defaults make sure Pattern and Cache exist, so the record cases below can assign
        // into them without null checks.
        if(_pattern == null)
            _pattern = new Pattern();
        if(Cache == null)
            Cache = new SeriesCache();

        foreach (ChartItem c in Children)
        {
            if (c is ChartRecordItem)
            {
                ChartRecordItem rc = c as ChartRecordItem;
                IBiff8Structure str = rc.Structure;
                switch (str.Type)
                {
                    case BiffRec.DATAFORMAT:
                        DataFormat tmpDatafmt =  str as DataFormat;
                        // XiField 0xFFFF marks a series-wide format, and its YiField is kept as
                        // the series index. Any other XiField is a data point index, which later
                        // sends the Pattern into DataPointPattern.
                        if (tmpDatafmt.XiField == 0xFFFF)
                        {
                            Cache.SeriesIndex = tmpDatafmt.YiField;
                        }
                        else
                        {
                            _formatIndex = tmpDatafmt.XiField;
                        }
                        if (tmpDatafmt.IssField == 0xFFFD)
                            _haveDataFormat = true;
                        break;
                    case BiffRec.CHART3DBARSHAPE:
                        Chart3DBarShape bshp = str as Chart3DBarShape;
                        Cache.BarShape = GetBarShape(bshp);
                        break;
                    case BiffRec.LINEFORMAT:
                        LineFormat trueLinFmt = str as LineFormat;
                        // An automatic line format leaves Pattern.Border null; on write,
                        // AddBorderInformation turns a null border back into an automatic
                        // LineFormat.
                        if (trueLinFmt.fAuto == false)
                        {
                            Pattern.Border = new BorderLine();
                            Pattern.Border.LineColor = trueLinFmt.icvLineColor;
                            Pattern.Border.Style = trueLinFmt.lns;
                            Pattern.Border.Width = trueLinFmt.we;
                        }
                        break;
                    case BiffRec.AREAFORAMT:
                        AreaFormat trueAreaFmt = str as AreaFormat;
                        // An automatic area format leaves Pattern.Fill null. Otherwise a fill is
                        // created, and its colors are copied only when the pattern fls is
                        // non-zero, so fls 0 gives a fill with default colors.
                        if (trueAreaFmt.fAuto == false)
                        {
                            Pattern.Fill = new FillInfo();
                            if (trueAreaFmt.fls != 0)  //Solid
                            {
                                Pattern.Fill.ForeColor = trueAreaFmt.rgbFore.color;
                                Pattern.Fill.BackColor = trueAreaFmt.rgbBack.color;
                            }
                            Pattern.FInvertNeg = trueAreaFmt.fInvertNeg;
                        }
                        break;
                    case BiffRec.PIEFORMAT:
                        PieFormat trueiPie =  str as PieFormat;
                        // pcExplode is a percentage: 25 becomes 0.25, and AddPieForamtting
                        // multiplies by 100 again on write.
                        Pattern.PieExplode = trueiPie.pcExplode / 100F;
                        break;
                    case BiffRec.SERFMT:
                        SerFmt trueSerFmt =  str as SerFmt;
                        Pattern.SmoothLine = trueSerFmt.fSmoothedLine;
                        Pattern.Bubbles3D = trueSerFmt.f3DBubbles;
                        Pattern.ArShadow = trueSerFmt.fArShadow;
                        break;
           
                    case BiffRec.MARKERFORMAT:
                        MarkerFormat markerFmt =  str as MarkerFormat;
                        CopyMarkerFormat(Pattern, markerFmt);
                        break;
                   
                    default:
                        break;
                }
            }
            else if (c is ChartContainer  && c is ShapeFill)
            {
                // gel frame
                ShapeFill gelFrameInterp = c as ShapeFill;
                // The gel frame is read first so its fill kind and colors are known. It only
                // refines a fill already created by a non-automatic AreaFormat, and it is ignored
                // when Pattern.Fill is null.
                gelFrameInterp.ReadChart(reader);
                if (Pattern.Fill != null)
                {
                    // A solid gel fill clears the back color. A gradient takes the shading style
                    // and keeps both colors. A frame with neither kind sets Pattern.Fill to null.
                    // Empty gel colors never overwrite colors that came from the AreaFormat.
                    if (gelFrameInterp.HasSolidFill)
                    {
                        Pattern.Fill.BackColor = Color.Empty;
                        if (!gelFrameInterp.ForeColor.IsEmpty)
                            Pattern.Fill.ForeColor = gelFrameInterp.ForeColor;
                    }
                    else if (gelFrameInterp.HasGradientFill)
                    {
                        Pattern.Fill.ShadingStyle = gelFrameInterp.ShadingStyle;
                        if (!gelFrameInterp.ForeColor.IsEmpty)
                            Pattern.Fill.ForeColor = gelFrameInterp.ForeColor;
                        if(!gelFrameInterp.BackColor.IsEmpty)
                            Pattern.Fill.BackColor = gelFrameInterp.BackColor;
                    }
                    else
                        Pattern.Fill = null; //no fill
                       
                }
            }
        }
        // A point-level block stores its Pattern under the point index. A series-level block
        // becomes the series pattern only when Cache.SeriesIndex is not -1; otherwise the Pattern
        // is kept only on this block.
        if (_formatIndex != -1)
        {
            Cache.DataPointPattern.Add(_formatIndex, Pattern);
        }
        else
        {
            if (Cache.SeriesIndex != -1)
                Cache.SeriesPattern = Pattern;
        }
    }

    /// <summary>
    /// Maps a riser and taper pair to a shape. Riser 0 gives the box family and riser 1 the
    /// cylinder family; taper 0 is plain, 1 full and 2 partial, so riser 1 with taper 2 yields
    /// PartialCone. Any other combination falls back to Box, and AddChart3DBarShape performs the
    /// reverse mapping.
    /// </summary>
    private BarShape GetBarShape(Chart3DBarShape bshp)
    {
        BarShape shape = BarShape.Box;
        if (bshp.riser == 0)
        {
            if (bshp.TaperField == 0)
                shape = BarShape.Box;
            else if (bshp.TaperField == 1)
                shape = BarShape.FullPyramid;
            else if (bshp.TaperField == 2)
                shape = BarShape.PartialPyramid;
        }
        else if (bshp.riser == 1)
        {
            if (bshp.TaperField == 0)
                shape = BarShape.Cylinder;
            else if (bshp.TaperField == 1)
                shape = BarShape.FullCone;
            else if (bshp.TaperField == 2)
                shape = BarShape.PartialCone;
        }
        return shape;
    }

    /// <summary>
    /// Bar markers store their colors in swapped roles. For ShortBar and LongBar the record's fore
    /// color fills the marker and its back color outlines it, while other markers use back for the
    /// fill and fore for the border. AddMarkerFormatting applies the same swap on write, so colors
    /// stay in place across a read and a write.
    /// </summary>
    private void CopyMarkerFormat(Pattern pattern, MarkerFormat markerFmt)
    {
        pattern.AutoMarkerFormat = markerFmt.fAuto;
        if (markerFmt != null && !markerFmt.fAuto)
        {
            pattern.LineMarker = markerFmt.imk;
            // minSize is stored in twentieths, so 100 gives a MarkSize of 5; integer division
            // drops any remainder, so 110 also gives 5.
            pattern.MarkSize = (int)(markerFmt.minSize / 20);
            pattern.MarkerFill = new FillInfo();
            pattern.MarkerBorder = new BorderLine();
            // A zero fNotShowBrd shows the border; any other value sets the marker border style to
            // None, which RetMarkerFmtShowBorder turns back into 1 on write.
            if (markerFmt.fNotShowBrd == 0)
                pattern.ShowBorder = true;
            else
                pattern.MarkerBorder.Style = LineStyle.None;

            if (markerFmt.imk == MarkerType.ShortBar || markerFmt.imk == MarkerType.LongBar)
            {
                pattern.MarkerFill.ForeColor = markerFmt.icvForeColor;
                // A bar marker with no fore color and fNotShowInt 1 gets no fill at all.
                if (markerFmt.icvForeColor.IsEmpty && markerFmt.fNotShowInt == 1)
                    pattern.MarkerFill = null;
                if (markerFmt.icvBackColor.IsEmpty)
                    pattern.MarkerBorder.Style = LineStyle.None;
                else
                    pattern.MarkerBorder.LineColor = markerFmt.icvBackColor;
            }
            else
            {
                pattern.MarkerFill.ForeColor = markerFmt.icvBackColor;
                pattern.MarkerBorder.LineColor = markerFmt.icvForeColor;
            }
        }
    }

    /// <summary>
    /// Copy to internal writer interpretation contexts
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter writer)
    {
        // data format
        AddDataFormat();

        // begin
        Children.Add(WrapRecord(new Begin()));

        // With no Pattern, only DataFormat, Begin and End are written. Children are appended in
        // the order ReadRecords expects: DataFormat, Begin, bar shape, line, area, pie, SerFmt,
        // gel frame, marker, label, End.
        if (Pattern != null)
        {
            // Chart3DBarShape
            if (Cache != null && IsBar(Cache.SeriesType))
                AddChart3DBarShape(Cache.BarShape);
            
            // line format
            if(Cache != null &&Cache.SeriesType == SeriesType.HLCStock)
            {
                // HLC stock series write line and area records only for parts that exist, and the
                // pie record only when both border and fill exist. Other series always write all
                // three, using automatic formats for missing parts.
                AddLineFormatting();
                AddInteriorFormatting();
                AddHighLowLineForamtting();
            }
            else
            {
                AddBorderInformation();
                AddFillInformation();
                AddPieForamtting();
            }

            // serieding. bubbling
            AddSerFormatting();

            //GEL Frame
            if (Pattern.Fill != null && !Pattern.Fill.EmptyColors)
                AddGelFrameFormatting(writer, Pattern.Fill);
            //marker format
            AddMarkerFormatting();
            // attached label
            if (Parent is SeriesChartGroup && Cache != null && Cache.SeriesType == SeriesType.HLCStock)
                AddAttachedLable();
        }
        
        // End is added even when Pattern is null, so the Begin above is always closed.
        Children.Add(WrapRecord(new End()));
    }

    /// <summary>
    /// Showing values wins over showing the category name when both are set; percentage is set
    /// independently. It is called only for HLC stock series whose parent is a SeriesChartGroup.
    /// </summary>
    private void AddAttachedLable()
    {
        AttachedLabel label = new AttachedLabel();
        if (Cache.ShowValuesOnLabels)
           label.fShowValue = 1;
        else if(Cache.ShowCatogryNameOnLabels)
            label.fShowLabel = 1;
        if (Cache.ShowPercentageOnLabels)
            label.fShowPercent = 1;
        Children.Add(WrapRecord(label));
    }

    /// <summary>
    /// Stock chart types count as bars here, so they also get a Chart3DBarShape record.
    /// </summary>
    private bool IsBar(SeriesType type)
    {
        if (type == SeriesType.Bar || type == SeriesType.ClusteredBar ||
          type == SeriesType.StackedBar || type == SeriesType.StackedBar100 ||
          type == SeriesType.HLCStock || type == SeriesType.OHLCStock ||
          type == SeriesType.VOHLCStock)
            return true;
        else
        return false;
    }

    /// <summary>
    /// Writes at most one DataFormat. A series-wide record is written when UseSeriesIndex was set;
    /// otherwise a point record when PointIndex is not -1; otherwise a record with IssField 65533
    /// when VaryByPoint is true. With none of these the block starts directly with Begin. 65535
    /// matches the 0xFFFF series marker that ReadChart tests.
    /// </summary>
    private void AddDataFormat()
    {
        if (this._chartCategoryLables)
        {
            DataFormat dataFormat = new DataFormat();
            dataFormat.XiField = 65535;
            dataFormat.YiField = (UInt16)_aiLinkIndex;
            dataFormat.IssField = (UInt16)_aiLinkIndex;
            Children.Add(WrapRecord(dataFormat));
        }
        else if (_formatIndex != -1)
        {
            DataFormat dataFormat = new DataFormat();
            dataFormat.XiField = (UInt16)_formatIndex;
            dataFormat.YiField = (UInt16)_aiLinkIndex;
            dataFormat.IssField = (UInt16)_aiLinkIndex;
            Children.Add(WrapRecord(dataFormat));
        }
        else if (_haveDataFormat)
        {
            DataFormat dataFormat = new DataFormat();
            dataFormat.XiField = 0;
            dataFormat.YiField = 0;
            dataFormat.IssField = 65533;
            Children.Add(WrapRecord(dataFormat));
        }
    }

    private void AddChart3DBarShape(BarShape bshp)
    {
        // Without 3D the shape is forced to Box, which is written as riser 0 and taper 0.
        if (!Cache.Show3D)
        {
            bshp = BarShape.Box;
        }
        Chart3DBarShape chartBarShape = new Chart3DBarShape();
        switch (bshp)
        {
            case BarShape.Box:
                chartBarShape.riser = 0;
                chartBarShape.TaperField = 0;
                break;
            case BarShape.FullPyramid:
                chartBarShape.riser = 0;
                chartBarShape.TaperField = 1;
                break;
            case BarShape.PartialPyramid:
                chartBarShape.riser = 0;
                chartBarShape.TaperField = 2;
                break;
            case BarShape.Cylinder:
                chartBarShape.riser = 1;
                chartBarShape.TaperField = 0;
                break;
            case BarShape.FullCone:
                chartBarShape.riser = 1;
                chartBarShape.TaperField = 1;
                break;
            case BarShape.PartialCone:
                chartBarShape.riser = 1;
                chartBarShape.TaperField = 2;
                break;
        }
        Children.Add(WrapRecord(chartBarShape));
    }

    private void AddLineFormatting()
    {
         //line formatting
        if (Pattern.Border != null)
            AddBorderInformation();
    }

    private void AddInteriorFormatting()
    {
        if (Pattern.Fill != null)
            AddFillInformation();
    }

     private void AddHighLowLineForamtting()
     {
         if (Pattern.Border != null && Pattern.Fill != null)
             AddPieForamtting();
     }

    /// <summary>
    /// Sets border color, line style, and line thikness.
    /// </summary>
    private void AddBorderInformation()
    {
        // A null border writes an automatic line with an automatic color; otherwise the border's
        // color, style and weight are copied.
        LineFormat lfmt = new LineFormat();
        lfmt.rgb = new LongRGB();
        if (Pattern.Border != null)
        {
             lfmt.rgb.color = Pattern.Border.LineColor;
            // A None style writes weight -1. Other styles cap the weight at 2 and truncate it
            // through the short cast, so width 3.5 becomes 2 and width 1.4 becomes 1.
            LineStyle lnstyle = Pattern.Border.Style;
            lfmt.lns = lnstyle;
            //	check for only none line Style
            if (lnstyle == LineStyle.None)
                lfmt.we = -1;//none 
            else
                lfmt.we = (short)Math.Min(Pattern.Border.Width, 2F);

            lfmt.icvLineColor = Pattern.Border.LineColor;
            // An empty line color is written with fAutoCo set, so the color is left automatic.
            if (Pattern.Border.LineColor == Color.Empty)
            {
                lfmt.fAutoCo = true; 
            }
        }
        else
        {
            lfmt.fAuto = true;
            lfmt.fAutoCo = true;
        }

       
         Children.Add(WrapRecord(lfmt));
    }

    private void AddFillInformation()
    {
        // A null fill writes an automatic area with fls 1. A fill with empty colors writes fls 0
        // and empty colors. Any other fill writes a non-automatic area with fls 1.
        AreaFormat area = new AreaFormat();
        area.rgbBack = new LongRGB();
        area.rgbFore = new LongRGB();
        if (Pattern.Fill != null)
        {
            if (Pattern.Fill.EmptyColors)
            {
                //no border, no fill
                area.rgbBack.color = Color.Empty;
                area.icvBackColor = Color.Empty;
                area.fls = 0;
                area.icvBackColor = Color.Empty;
                area.icvForeColor = Color.Empty;
            }
            else
            {
                area.fAuto = false;
                area.fls = 1;  //solid style
                // Without shading, only the fore color is written and the back color is cleared.
                // With shading, the back color is also written when it is set. An empty fore color
                // is never copied.
                if (Pattern.Fill.ShadingStyle == ShadingStyle.None)
                {
                    if (!Pattern.Fill.ForeColor.IsEmpty)
                    {
                        area.icvForeColor = Pattern.Fill.ForeColor;
                        area.rgbFore.color = Pattern.Fill.ForeColor;
                    }

                    area.rgbBack.color = Color.Empty ;
                    area.icvBackColor = Color.Empty ;
                }
                else
                {

                    if (!Pattern.Fill.ForeColor.IsEmpty)
                    {
                        area.icvForeColor = Pattern.Fill.ForeColor;
                        area.rgbFore.color = Pattern.Fill.ForeColor;
                    }
                    if (!Pattern.Fill.BackColor.IsEmpty)
                    {
                        area.icvBackColor = Pattern.Fill.BackColor;
                        area.rgbBack.color = Pattern.Fill.BackColor ;
                    }
                    else
                    {
                        area.rgbBack.color = Color.Empty ;
                        area.icvBackColor = Color.Empty ;
                    }

                   
                }
            }
        }
        else
        {
            area.fAuto = true;
            area.fls = 1;
        }

        Children.Add(WrapRecord(area));

        
    }

    private void AddPieForamtting()
    {
        PieFormat piefmt = new PieFormat();
        // pcExplode is set only for a positive explode, so 0.25 becomes 25. A zero or negative
        // value still adds a PieFormat, left at its default.
        if (Pattern.PieExplode > 0)
        {
            piefmt.pcExplode = (short)Math.Round((double)(Pattern.PieExplode * 100f));
            Children.Add(WrapRecord(piefmt));
        }
        else
        {
            Children.Add(WrapRecord(piefmt));
        }
    }


    private void AddSerFormatting()
    {
        // A SerFmt is written only when 3D bubbles or smoothing is on; the ArShadow flag on its
        // own is not written.
        if (Pattern.Bubbles3D ||
            Pattern.SmoothLine)
        {
            SerFmt serFmt = new SerFmt();
            serFmt.fSmoothedLine = Pattern.SmoothLine;
            serFmt.f3DBubbles = Pattern.Bubbles3D;
            serFmt.fArShadow = Pattern.ArShadow;
            Children.Add(WrapRecord(serFmt));
        }
    }

    /// <summary>
    /// An AutoMarker line marker writes nothing. Series types that take markers get an explicit
    /// MarkerFormat. Other types get an automatic one only when AutoMarker was set, and otherwise
    /// none.
    /// </summary>
    private void AddMarkerFormatting()
    {
        // no marker for Automatic
        if (Pattern.LineMarker == MarkerType.AutoMarker)
            return;
        //Markers
        if (Cache != null && IsMarkerNeeds(Cache.SeriesType))
        {
            MarkerFormat markerFmt = new MarkerFormat();
            markerFmt.imk = Pattern.LineMarker;
            // MarkSize is written in twentieths, so 5 becomes 100; a non-positive size also writes
            // 100.
            markerFmt.minSize = Pattern.MarkSize > 0 ? (uint)(Pattern.MarkSize * 20) : 100;
            markerFmt.rgbBack = new LongRGB();
            markerFmt.rgbFore = new LongRGB();
            markerFmt.fNotShowBrd = RetMarkerFmtShowBorder(Pattern.MarkerBorder);
            CreateBorderFormat(markerFmt, Pattern.MarkerBorder, Cache.SeriesIndex);
            CreateFillFormat(markerFmt, Pattern.MarkerFill);
            // Bar markers always show a border and swap their fore and back colors, matching the
            // swap CopyMarkerFormat applies on read.
            if (markerFmt.imk == MarkerType.ShortBar || markerFmt.imk == MarkerType.LongBar)
            {

                markerFmt.fNotShowBrd = 0;

                System.Drawing.Color temp = markerFmt.icvForeColor;
                markerFmt.icvForeColor = markerFmt.icvBackColor;
                markerFmt.icvBackColor = temp;
                LongRGB tempRgb = markerFmt.rgbFore;
                markerFmt.rgbFore = markerFmt.rgbBack;
                markerFmt.rgbBack = tempRgb;
            }
           Children.Add(WrapRecord(markerFmt));
        }
        else if (_autoMarker)
        {   // write default marker
            MarkerFormat markerFmt = new MarkerFormat();
            markerFmt.fAuto = true;
            // 60 reads back as a MarkSize of 3.
            markerFmt.minSize = 60;
            markerFmt.rgbBack = new LongRGB();
            markerFmt.rgbFore = new LongRGB();
            markerFmt.rgbBack.color = Color.Empty;
            markerFmt.icvBackColor = Color.Empty;
            markerFmt.rgbFore.color = Color.Empty;
            markerFmt.icvForeColor = Color.Empty;
            Children.Add(WrapRecord(markerFmt));

        }
        
    }

    /// <summary>
    /// Returns 1 only for an existing border whose style is None; a null border counts as shown.
    /// </summary>
    private byte RetMarkerFmtShowBorder(BorderLine line)
    {
        byte bNoShow = 0;
        if (line != null && line.Style == LineStyle.None)
        {
            bNoShow =  1 ;
        }
        return bNoShow;
    }

    /// <summary>
    /// Puts the marker border color, or Color.Empty when there is no border, into the record's fore
    /// color through SetForeColor, passing the series index along.
    /// </summary>
    private void CreateBorderFormat(MarkerFormat markerFmt, BorderLine line, int seriesCount)
    {
        Color color = Color.Empty;
        if (line != null)
            color = line.LineColor;

        markerFmt.SetForeColor(color, seriesCount);
    }

    /// <summary>
    /// fNotShowInt is 1 only for a fill with empty colors. Without shading the fill's fore color is
    /// used; with shading the fore color is used, or the back color when the fore color is empty.
    /// </summary>
    private void CreateFillFormat(MarkerFormat markerFmt, FillInfo fill)
    {
        Color color = Color.Empty;
        markerFmt.fNotShowInt = fill != null && fill.EmptyColors ? (byte)1 : (byte)0;
        if (fill != null && !fill.EmptyColors)
        {
            if (fill.ShadingStyle == ShadingStyle.None)
                color = fill.ForeColor;
            else
                 color = fill.ForeColor.IsEmpty ? fill.BackColor : fill.ForeColor;

        }
       

        // An empty color on a square, diamond, triangular or circular marker goes through
        // SetBackColor. Every other case writes the color straight into both back color fields.
        if (color.IsEmpty )
        {
            if (markerFmt.imk == MarkerType.Square ||
                markerFmt.imk == MarkerType.Diamond_shaped ||
                markerFmt.imk == MarkerType.Triangular ||
                 markerFmt.imk == MarkerType.Circular)
            {
                markerFmt.SetBackColor(color);
                return;
            }
        }

        markerFmt.rgbBack.color = color;
        markerFmt.icvBackColor = color;
       
    }

    /// <summary>
    /// HLC stock counts only with a non-automatic line marker, while OHLC and VOHLC stock always
    /// count.
    /// </summary>
    private bool IsMarkerNeeds(SeriesType type)
    {
        if (type == SeriesType.Line ||
            type == SeriesType.StackedLine ||
            type == SeriesType.StackedLine100 ||
            type == SeriesType.Radar ||
            type == SeriesType.RadarMaker ||
            type == SeriesType.Scatter ||
            type == SeriesType.ScatterLine ||
            type == SeriesType.ScatterSmoothLine ||
            ((type == SeriesType.HLCStock && Pattern.LineMarker != MarkerType.AutoMarker)||
            type == SeriesType.OHLCStock||
            type == SeriesType.VOHLCStock))
             
            return true;
        else
            return false;
    }

    /// <summary>
    /// Builds a ShapeFill from the fill's colors and shading style and has it write its own records
    /// before it is added as a child. It is reached only for a non-null fill whose colors are not
    /// empty.
    /// </summary>
    private void AddGelFrameFormatting(JalneFenChartWriter writer, FillInfo fill)
    {
        ShapeFill gel = new ShapeFill(this);
        gel.ForeColor = fill.ForeColor;
        gel.BackColor = fill.BackColor;
         gel.ShadingStyle = fill.ShadingStyle;
        gel.WriteRecords(writer);
        Children.Add(gel);
    }
}
