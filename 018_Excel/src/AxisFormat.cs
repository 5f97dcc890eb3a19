/*
 * Reads, interprets and rewrites the formatting records of one chart axis. ReadRecords walks the
 * shared record list from a start index and takes each optional record type in a fixed order:
 * number format, tick, font, axis line and line format pairs, area format, fill container, shape
 * properties, and text properties with continuations. It stores them in Children and returns the
 * count, which becomes consumedCount. ReadChart turns those children into a fresh CellStyle (tick
 * flags, font index, four borders and fill) and also sets the axis-line flag and number format.
 * WriteRecords reverses this from the style, in the order ReadRecords expects, and writes nothing
 * while the style is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;

/// <summary>
/// Groups the formatting records of one chart axis; ParseStructures collects them in file order
/// into Children and LoadFormatting maps them onto a CellStyle, which WriteStructures turns back into
/// records.
/// </summary>
internal class AxisFormat : ChartRecordBase
{
    /// <summary>
    /// Cleared on read only when the line with id 0 is both off and styled None. On write it sets
    /// the top line's fAxisOn, and false forces that line to None.
    /// </summary>
    private bool axisLineVisible = true;
    private CellStyle style;
    private AxisType axisKind;
    /// <summary>
    /// -1 means no number format record was read or set; WriteNumberFormat then writes one only for
    /// a value axis.
    /// </summary>
    private int numberFormat = -1;

    public bool AxisLineVisible
    {
        get
        {
            return this.axisLineVisible;
        }
        set
        {
            this.axisLineVisible = value;
        }
    }

    public CellStyle AxisOptions
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }

    /// <summary>
    /// Write-only; WriteNumberFormat reads it to decide whether an axis without a number format
    /// still gets a default format record.
    /// </summary>
    internal AxisType AxisKind
    {
        set
        {
            this.axisKind = value;
        }
    }

    internal int NumberFormat
    {
        get
        {
            return this.numberFormat;
        }
        set
        {
            this.numberFormat = value;
        }
    }

    /// <summary>
    /// Parses at once; the count ReadRecords returns is kept in consumedCount.
    /// </summary>
    public AxisFormat(ChartContainer _cchart, List<IBiff8Structure> bytes, int startIndex)
      : base(_cchart, bytes, startIndex)
    {
        this.consumedCount = ReadRecords(bytes, startIndex);
    }

    /// <summary>
    /// Used when building an axis for writing; Children stays empty until WriteRecords appends
    /// records.
    /// </summary>
    public AxisFormat(ChartContainer _cchart)
      : base(_cchart)
    {
    }

    /// <summary>
    /// Each record type is optional and is checked once at its slot, except line records and shape
    /// property blocks, which can repeat. num1 is the cursor relative to startIndex and also the
    /// returned count. Example: IFmt, Tick, AxisLine, LineFormat followed by an unrelated record
    /// gives a return of 4 with four wrapped children. Parsing stops at the first record that does
    /// not fit the next expected slot, leaving it for the caller.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> bytes, int startIndex)
    {
        int num1 = 0;
        if (startIndex > bytes.Count)
            return num1;
        BinaryReader binaryReader = null;
        // Every entry is cast to UndefinedBiff8Structure, so entries from startIndex on must be
        // raw records of that type.
        UndefinedBiff8Structure biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex];
        if (biff8Structure1.Type == BiffRec.IFMTRECORD)
        {
            IFmtRecord iFmtRecord = new IFmtRecord();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            iFmtRecord.Read(binaryReader);
            this.Children.Add(this.WrapRecord(iFmtRecord));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.TICK)
        {
            Tick tick = new Tick();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            tick.Read(binaryReader);
            this.Children.Add(this.WrapRecord(tick));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.FONTX)
        {
            FontX fontX = new FontX();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            fontX.Read(binaryReader);
            this.Children.Add(this.WrapRecord(fontX));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        // AxisLine and LineFormat normally alternate, and ReadChart relies on each LineFormat
        // following the AxisLine whose id picks its border. A LineFormat without a preceding
        // AxisLine is also accepted here.
        while (biff8Structure1.Type == BiffRec.AXISLINE || biff8Structure1.Type == BiffRec.LINEFORMAT)
        {
            AxisLine axisLine = null;
            LineFormat lineFormat = null;
            if (biff8Structure1.Type == BiffRec.AXISLINE)
            {
                axisLine = new AxisLine();
                binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
                axisLine.Read(binaryReader);
                this.Children.Add(this.WrapRecord(axisLine));
                ++num1;
                biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
            }
            if (biff8Structure1.Type == BiffRec.LINEFORMAT)
            {
                lineFormat = new LineFormat();
                binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
                lineFormat.Read(binaryReader);
                this.Children.Add(this.WrapRecord(lineFormat));
                ++num1;
                biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
            }
        }
        if (biff8Structure1.Type == BiffRec.AREAFORAMT)
        {
            AreaFormat areaFormat = new AreaFormat();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            areaFormat.Read(binaryReader);
            this.Children.Add(this.WrapRecord(areaFormat));
            ++num1;
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        // The fill container may span several records; its RecordCount moves the cursor, and a zero
        // count leaves the cursor where it was.
        if (biff8Structure1.Type == BiffRec.GELFRAME)
        {
            ShapeFill shapeFill = new ShapeFill(this, bytes, startIndex + num1);
            if (shapeFill.RecordCount > 0)
            {
                num1 += shapeFill.RecordCount;
                this.Children.Add(shapeFill);
            }
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        // Each shape properties block is a container that advances the cursor by its own
        // RecordCount and is kept only when that count is above zero.
        while (biff8Structure1.Type == BiffRec.SHAPEPROPSSTREAM)
        {
            ShapePropertiesBlock shapeProperties = new ShapePropertiesBlock(this, bytes, startIndex + num1);
            if (shapeProperties.RecordCount > 0)
            {
                num1 += shapeProperties.RecordCount;
                this.Children.Add(shapeProperties);
            }
            biff8Structure1 = (UndefinedBiff8Structure)bytes[startIndex + num1];
        }
        if (biff8Structure1.Type == BiffRec.TEXTPROPSSTREAM)
        {
            TextPropsStream textPropsStream = new TextPropsStream();
            binaryReader = new BinaryReader(new MemoryStream(biff8Structure1.Bytes));
            textPropsStream.Read(binaryReader);
            this.Children.Add(this.WrapRecord(textPropsStream));
            ++num1;
            UndefinedBiff8Structure biff8Structure2 = (UndefinedBiff8Structure)bytes[startIndex + num1];
            // Continuation records extend the text properties stream and are kept in Children right
            // after it.
            while (biff8Structure2.Type == BiffRec.CONTINUEFRT12)
            {
                ContinueFrt12 continueFrt12 = new ContinueFrt12(biff8Structure2.Size);
                binaryReader = new BinaryReader(new MemoryStream(biff8Structure2.Bytes));
                continueFrt12.Read(binaryReader);
                this.Children.Add(this.WrapRecord(continueFrt12));
                ++num1;
                biff8Structure2 = (UndefinedBiff8Structure)bytes[startIndex + num1];
            }
        }
        if (binaryReader != null)
            binaryReader.Close();
        return num1;
    }

    /// <summary>
    /// Builds a new style on every call and applies children in stored order, so later records
    /// overwrite earlier ones for the same property. num holds the id of the last AxisLine seen and
    /// picks the border for a following LineFormat. It starts at -1, so a LineFormat with no
    /// preceding AxisLine sets no border.
    /// </summary>
    public override void ReadChart(JalneFenChartReader _jalnefen)
    {
        this.style = new CellStyle();
        short num = -1;
        foreach (ChartItem item in this.Children)
        {
            if (item is ChartRecordItem)
            {
                IBiff8Structure structure = (item as ChartRecordItem).Structure;
                switch (structure.Type)
                {
                    case BiffRec.IFMTRECORD:
                        this.numberFormat = (structure as IFmtRecord).ifmt;
                        break;
                    case BiffRec.TICK:
                        Tick tick = structure as Tick;
                        // These tick mappings are reversed by WriteTick. A nonzero minor tick type
                        // sets IsLocked, written back as 1. A zero major type clears IsHidden,
                        // which is written as 2 when set. A zero label position clears IsMerged,
                        // which is written as 3 when set.
                        if (tick.tktMinor != 0)
                            this.style.IsLocked = true;
                        if (tick.tktMajor == 0)
                            this.style.IsHidden = false;
                        if (tick.tlt == 0)
                            this.style.IsMerged = false;
                        this.style.ForeColor = tick.icvTextColor;
                        // A rotation byte of 255 marks stacked vertical text with rotation 0; any
                        // other value is converted to an angle with horizontal text.
                        if (tick.TextRotation == byte.MaxValue)
                        {
                            this.style.VerticalText = TextVerticalType.wordArtVert;
                            this.style.TextRotation = 0;
                            break;
                        }
                        this.style.VerticalText = TextVerticalType.horz;
                        this.style.TextRotation = OfficeArtRecordProbe.ConvertRotationAngle(tick.TextRotation);
                        break;
                    case BiffRec.FONTX:
                        this.style.Alignment = (short)(structure as FontX).iFont;
                        break;
                    case BiffRec.AXISLINE:
                        // Ids 0 to 3 select the top, bottom, left and right border for the next
                        // LineFormat.
                        num = (structure as AxisLine).id;
                        break;
                    case BiffRec.LINEFORMAT:
                        LineFormat lineFormat = structure as LineFormat;
                        CellBorder border = new CellBorder();
                        // A line counts as hidden only when the axis flag is off and the style is
                        // None; for id 0 this also clears axisLineVisible, which WriteAxisLines
                        // uses for the top line.
                        if (!lineFormat.fAxisOn && lineFormat.lns == LineStyle.None)
                        {
                            border.IsVisible = false;
                            if (num == 0)
                                this.axisLineVisible = false;
                        }
                        border.Line = new BorderLine();
                        // When hasDrawingRecords is set, an empty line color reads as black.
                        if (this.hasDrawingRecords)
                            border.Line.LineColor = lineFormat.icvLineColor == System.Drawing.Color.Empty ? System.Drawing.Color.Black : lineFormat.icvLineColor;
                        else
                            border.Line.LineColor = lineFormat.icvLineColor;
                        border.Line.Style = lineFormat.lns;
                        // Example: a stored weight of 1 becomes width 1.5. ApplyBorderLine caps
                        // the width at 2 and casts to short, so 1.5 is written back as 1, and a
                        // weight of 2 (width 3) is written back as 2.
                        border.Line.Width = lineFormat.we * 1.5f;
                        switch (num)
                        {
                            case 0:
                                this.style.TopBorder = border;
                                break;
                            case 1:
                                this.style.BottomBorder = border;
                                break;
                            case 2:
                                this.style.LeftBorder = border;
                                break;
                            case 3:
                                this.style.RightBorder = border;
                                // Only the right border keeps the line format's auto flag.
                                this.style.RightBorder.IsOverridden = lineFormat.fAuto;
                                break;
                            default:
                                break;
                        }
                        break;
                    case BiffRec.AREAFORAMT:
                        AreaFormat areaFormat = structure as AreaFormat;
                        // HasFill mirrors the automatic flag. A FillInfo is created only for a
                        // non-automatic area, and its colors are copied only when the pattern
                        // value is nonzero.
                        this.style.HasFill = areaFormat.fAuto;
                        if (!areaFormat.fAuto)
                        {
                            this.style.Fill = new FillInfo();
                            if (areaFormat.fls > 0U)
                            {
                                this.style.Fill.BackColor = areaFormat.rgbBack.color;
                                this.style.Fill.ForeColor = areaFormat.rgbFore.color;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // The fill container refines a fill already created from the area format. A solid fill
            // empties the back color and takes a non-empty fore color. A gradient fill takes its
            // shading and any non-empty colors. Any other fill removes the fill. Without a prior
            // FillInfo the container is read but has no effect.
            if (item is ChartContainer && item is ShapeFill)
            {
                ShapeFill shapeFill = item as ShapeFill;
                shapeFill.ReadChart(_jalnefen);
                if (this.style.Fill != null)
                {
                    if (shapeFill.HasSolidFill)
                    {
                        this.style.Fill.BackColor = System.Drawing.Color.Empty;
                        if (!shapeFill.ForeColor.IsEmpty)
                            this.style.Fill.ForeColor = shapeFill.ForeColor;
                    }
                    else if (shapeFill.HasGradientFill)
                    {
                        this.style.Fill.ShadingStyle = shapeFill.ShadingStyle;
                        if (!shapeFill.ForeColor.IsEmpty)
                            this.style.Fill.ForeColor = shapeFill.ForeColor;
                        if (!shapeFill.BackColor.IsEmpty)
                            this.style.Fill.BackColor = shapeFill.BackColor;
                    }
                    else
                        this.style.Fill = null;
                }
            }
        }
    }

    /// <summary>
    /// Appends to Children in the same order ReadRecords consumes records; that order matters
    /// because the reader checks each type only at its own slot.
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter _jalnefen)
    {
        if (this.style == null)
            return;
        this.WriteNumberFormat();
        this.WriteTick();
        this.WriteFont();
        this.WriteAxisLines();
        this.WriteAreaFormat();
        this.WriteShapeFill(_jalnefen);
    }

    /// <summary>
    /// A value of -1 skips the record, except on a value axis, which gets a record with the default
    /// ifmt.
    /// </summary>
    private void WriteNumberFormat()
    {
        IFmtRecord iFmtRecord1 = new IFmtRecord();
        if (this.numberFormat != -1)
        {
            iFmtRecord1.ifmt = (ushort)this.numberFormat;
            this.Children.Add(this.WrapRecord(iFmtRecord1));
        }
        else
        {
            if (this.axisKind != AxisType.ValueAxis)
                return;
            this.Children.Add(this.WrapRecord(iFmtRecord1));
        }
    }

    /// <summary>
    /// The background mode and both color fields are always set. Rotation depends on the vertical
    /// text type: horizontal converts the style rotation, the word-art types write 255 as ReadChart
    /// expects, the vertical types use 90 and vert270 uses -90. Other types leave the record's
    /// default rotation.
    /// </summary>
    private void WriteTick()
    {
        Tick tick1 = new Tick();
        tick1.tktMajor = this.style.IsHidden ? (byte)2 : (byte)0;
        tick1.tktMinor = this.style.IsLocked ? (byte)1 : (byte)0;
        tick1.tlt = this.style.IsMerged ? (byte)3 : (byte)0;
        tick1.wBkgMode = 1;
        tick1.rgb = new LongRGB();
        tick1.rgb.color = this.style.ForeColor;
        tick1.icvTextColor = this.style.ForeColor;
        switch (this.style.VerticalText)
        {
            case TextVerticalType.horz:
                tick1.TextRotation = (byte)OfficeArtRecordProbe.ConvertRotationToAngle(this.style.TextRotation);
                break;
            case TextVerticalType.wordArtVert:
            case TextVerticalType.wordArtVertRtl:
                tick1.TextRotation = byte.MaxValue;
                break;
            case TextVerticalType.vert:
            case TextVerticalType.mongolianVert:
            case TextVerticalType.eaVert:
                tick1.TextRotation = (byte)OfficeArtRecordProbe.ConvertRotationToAngle(90);
                break;
            case TextVerticalType.vert270:
                tick1.TextRotation = (byte)OfficeArtRecordProbe.ConvertRotationToAngle(-90);
                break;
        }
        this.Children.Add(this.WrapRecord(tick1));
    }

    /// <summary>
    /// The font index travels in Alignment; -1 means no font record.
    /// </summary>
    private void WriteFont()
    {
        if (this.style.Alignment == -1)
            return;
        FontX fontX1 = new FontX();
        fontX1.iFont = (ushort)this.style.Alignment;
        this.Children.Add(this.WrapRecord(fontX1));
    }

    /// <summary>
    /// Writes one AxisLine and LineFormat pair per non-null border, with ids 0 to 3 matching
    /// ReadChart's mapping, so each pair reads back onto the same border.
    /// </summary>
    private void WriteAxisLines()
    {
        AxisLine axisLine = null;
        LineFormat lineFormat = null;
        if (this.style.TopBorder != null)
        {
            axisLine = new AxisLine();
            axisLine.id = 0;
            lineFormat = new LineFormat();
            // Only the top line takes its axis flag from axisLineVisible. Hiding it also clears
            // fAuto, so when axisLineVisible is false ReadChart sees the flag off with style None
            // and clears axisLineVisible again.
            lineFormat.fAxisOn = this.axisLineVisible;
            if (this.style.TopBorder.Line != null)
                this.ApplyBorderLine(lineFormat, this.style.TopBorder.Line);
            else
                this.ApplyDefaultLine(lineFormat);
            if (!this.style.TopBorder.IsVisible || !this.axisLineVisible)
            {
                lineFormat.fAuto = false;
                lineFormat.lns = LineStyle.None;
            }
            this.Children.Add(this.WrapRecord(axisLine));
            this.Children.Add(this.WrapRecord(lineFormat));
        }
        if (this.style.BottomBorder != null)
        {
            axisLine = new AxisLine();
            axisLine.id = 1;
            lineFormat = new LineFormat();
            lineFormat.fAxisOn = this.style.BottomBorder.IsVisible;
            if (this.style.BottomBorder.Line != null)
                this.ApplyBorderLine(lineFormat, this.style.BottomBorder.Line);
            else
                this.ApplyDefaultLine(lineFormat);
            if (!this.style.BottomBorder.IsVisible)
                lineFormat.lns = LineStyle.None;
            this.Children.Add(this.WrapRecord(axisLine));
            this.Children.Add(this.WrapRecord(lineFormat));
        }
        if (this.style.LeftBorder != null)
        {
            axisLine = new AxisLine();
            axisLine.id = 2;
            lineFormat = new LineFormat();
            lineFormat.fAxisOn = this.style.LeftBorder.IsVisible;
            if (this.style.LeftBorder.Line != null)
                this.ApplyBorderLine(lineFormat, this.style.LeftBorder.Line);
            else
                this.ApplyDefaultLine(lineFormat);
            if (!this.style.LeftBorder.IsVisible)
                lineFormat.lns = LineStyle.None;
            this.Children.Add(this.WrapRecord(axisLine));
            this.Children.Add(this.WrapRecord(lineFormat));
        }
        if (this.style.RightBorder == null)
            return;
        axisLine = new AxisLine();
        axisLine.id = 3;
        lineFormat = new LineFormat();
        lineFormat.fAxisOn = this.style.RightBorder.IsVisible;
        if (this.style.RightBorder.Line != null)
            this.ApplyBorderLine(lineFormat, this.style.RightBorder.Line);
        else
            this.ApplyDefaultLine(lineFormat);
        if (!this.style.RightBorder.IsVisible)
            lineFormat.lns = LineStyle.None;
        this.Children.Add(this.WrapRecord(axisLine));
        this.Children.Add(this.WrapRecord(lineFormat));
    }

    /// <summary>
    /// Copies color, style and width into the line format; the width is capped at 2 before the cast
    /// to short.
    /// </summary>
    private void ApplyBorderLine(LineFormat _linef, BorderLine _bline)
    {
        if (_bline == null)
            return;
        _linef.icvLineColor = _bline.LineColor;
        _linef.lns = _bline.Style;
        _linef.we = (short)Math.Min(2f, _bline.Width);
        _linef.rgb = new LongRGB();
        _linef.rgb.color = _bline.LineColor;
    }

    /// <summary>
    /// fAxisOn must be set before this call, because the automatic line and color flags are set
    /// only for a visible axis.
    /// </summary>
    private void ApplyDefaultLine(LineFormat _linef)
    {
        _linef.rgb = new LongRGB();
        if (!_linef.fAxisOn)
            return;
        _linef.fAutoCo = true;
        _linef.fAuto = true;
    }

    /// <summary>
    /// Runs only when a right border exists. With an unshaded fill the pattern is 1, or 0 with
    /// empty colors when EmptyColors is set, and a non-empty fore color is copied either way. A
    /// shaded fill also copies the back color or writes it empty. Without a fill the record is
    /// automatic with pattern 0 and empty colors.
    /// </summary>
    private void WriteAreaFormat()
    {
        if (this.style.RightBorder == null)
            return;
        AreaFormat areaFormat = new AreaFormat();
        areaFormat.rgbFore = new LongRGB();
        areaFormat.rgbBack = new LongRGB();
        if (this.style.Fill != null)
        {
            areaFormat.fAuto = false;
            areaFormat.fls = 1;
            if (this.style.Fill.ShadingStyle == ShadingStyle.None)
            {
                if (this.style.Fill.EmptyColors)
                {
                    areaFormat.fls = 0;
                    areaFormat.rgbBack.color = System.Drawing.Color.Empty;
                    areaFormat.icvBackColor = System.Drawing.Color.Empty;
                    areaFormat.icvBackColor = System.Drawing.Color.Empty;
                    areaFormat.icvForeColor = System.Drawing.Color.Empty;
                }
                if (!this.style.Fill.ForeColor.IsEmpty)
                {
                    areaFormat.icvForeColor = this.style.Fill.ForeColor;
                    areaFormat.rgbFore.color = this.style.Fill.ForeColor;
                }
            }
            else
            {
                if (!this.style.Fill.ForeColor.IsEmpty)
                {
                    areaFormat.icvForeColor = this.style.Fill.ForeColor;
                    areaFormat.rgbFore.color = this.style.Fill.ForeColor;
                }
                if (!this.style.Fill.BackColor.IsEmpty)
                {
                    areaFormat.icvBackColor = this.style.Fill.BackColor;
                    areaFormat.rgbBack.color = this.style.Fill.BackColor;
                }
                else
                {
                    areaFormat.rgbBack.color = System.Drawing.Color.Empty;
                    areaFormat.icvBackColor = System.Drawing.Color.Empty;
                }
            }
        }
        else
        {
            areaFormat.fls = 0;
            areaFormat.fAuto = true;
            areaFormat.rgbBack.color = System.Drawing.Color.Empty;
            areaFormat.icvBackColor = System.Drawing.Color.Empty;
            areaFormat.icvBackColor = System.Drawing.Color.Empty;
            areaFormat.icvForeColor = System.Drawing.Color.Empty;
        }
        this.Children.Add(this.WrapRecord(areaFormat));
    }

    /// <summary>
    /// Written only for a fill that has colors; the container carries both colors and the shading,
    /// writes its own records, and is appended after the area format.
    /// </summary>
    private void WriteShapeFill(JalneFenChartWriter _jalnefen)
    {
        if (this.style.Fill == null || this.style.Fill.EmptyColors)
            return;
        ShapeFill shapeFill = new ShapeFill(this);
        shapeFill.ForeColor = this.style.Fill.ForeColor;
        shapeFill.BackColor = this.style.Fill.BackColor;
        shapeFill.ShadingStyle = this.style.Fill.ShadingStyle;
        shapeFill.WriteRecords(_jalnefen);
        this.Children.Add(shapeFill);
    }
}
