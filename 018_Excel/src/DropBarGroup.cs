/*
 * Converts a drop-bar block of chart records to and from a DropBarInfo. Parsing takes DROPBAR,
 * BEGIN, LINEFORMAT, AREAFORAMT, a shape-fill block, a shape-properties block and END in that
 * order, each only if it is the next record. ReadChart then walks the parsed children and builds
 * BarSettings. WriteRecords appends new children built from BarSettings: DROPBAR, BEGIN,
 * LINEFORMAT, AREAFORAMT, an optional shape fill and END, with no shape-properties block.
 * ReadChart must run after parsing for BarSettings to exist, and WriteRecords adds nothing while
 * BarSettings is null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using FarPoint.Excel;

internal class DropBarGroup : ChartRecordBase
{
    /// <summary>
    /// ReadChart replaces this on every call. The private Write helpers read it without a null
    /// check, because WriteRecords only calls them when it is set.
    /// </summary>
    private DropBarInfo dropBarInfo;

    public DropBarInfo BarSettings
    {
        get
        {
            return this.dropBarInfo;
        }
        set
        {
            this.dropBarInfo = value;
        }
    }

    public DropBarGroup(ChartContainer parent, List<IBiff8Structure> pRecordsArray, int pwCurRecordIdx) : base(parent, pRecordsArray, pwCurRecordIdx)
    {
        this.consumedCount = ReadRecords(pRecordsArray, pwCurRecordIdx);
    }

    public DropBarGroup(ChartContainer parent) : base(parent)
    {
    }

    /// <summary>
    /// Returns how many records, starting at startIndex, belong to this block. Records are consumed only in
    /// the order given in the class summary. Every consumed record before END must be followed by
    /// another entry in the list, because the next one is read without a bounds check.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
    {
        int num = 0;
        if (startIndex > records.Count)
        {
            return num;
        }
        BinaryReader input = null;
        // Every record that is examined is cast to UndefinedBiff8Structure, so the list must hold
        // undecoded records at each position read. A record that matches is decoded from its Bytes
        // by the matching typed class.
        UndefinedBiff8Structure structure = (UndefinedBiff8Structure) records[startIndex];
        if (structure.Type == BiffRec.DROPBAR)
        {
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            DropBar pobj = new DropBar();
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
            // After each consumed record, structure moves on to the next entry, so the following
            // check tests that record. A record of an unexpected type stops every later check from
            // matching.
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.BEGIN)
        {
            Begin begin = new Begin();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            begin.Read(input);
            Children.Add(WrapRecord(begin));
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.LINEFORMAT)
        {
            LineFormat pobj = new LineFormat();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.AREAFORAMT)
        {
            AreaFormat pobj = new AreaFormat();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.GELFRAME)
        {
            // ShapeFill parses its own sub-block from the current offset, and num grows by the
            // count it reports. A count of zero adds no child, and the next check then looks at
            // the same record again.
            ShapeFill item = new ShapeFill(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.SHAPEPROPSSTREAM)
        {
            // The shape-properties block is parsed and kept as a child, but ReadChart does not
            // read it and WriteRecords does not write it.
            ShapePropertiesBlock item = new ShapePropertiesBlock(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        // END is the last record taken, and no entry after it is read.
        if (structure.Type == BiffRec.END)
        {
            End pobj = new End();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
        }
        if (input != null)
        {
            input.Close();
        }
        return num;
    }

    public override void ReadChart(JalneFenChartReader reader)
    {
        // A new DropBarInfo and Pattern are built on each call, so earlier BarSettings are
        // dropped. Children are applied in list order. In parsed order the ShapeFill comes after
        // AREAFORAMT, so it refines the fill that AREAFORAMT created.
        this.dropBarInfo = new DropBarInfo();
        this.dropBarInfo.DropBarFormat = new Pattern();
        foreach (ChartItem cycle2 in Children)
        {
            if (cycle2 is ChartRecordItem)
            {
                ChartRecordItem v = cycle2 as ChartRecordItem;
                IBiff8Structure structure = v.Structure;
                switch (structure.Type)
                {
                    case BiffRec.LINEFORMAT:
                    {
                        LineFormat format = structure as LineFormat;
                        // An automatic line format leaves Border null, and WriteLineFormat writes
                        // a null Border back as automatic.
                        if (!format.fAuto)
                        {
                            BorderLine line = new BorderLine {
                                LineColor = format.rgb.color,
                                Style = format.lns
                            };
                            // A None style still produces a Border. IsNoBorder only marks that the
                            // border was removed on purpose.
                            if (format.lns == LineStyle.None)
                            {
                                this.dropBarInfo.IsNoBorder = true;
                            }
                            line.Width = format.we;
                            this.dropBarInfo.DropBarFormat.Border = line;
                        }
                        break;
                    }
                    case BiffRec.AREAFORAMT:
                    {
                        AreaFormat format = structure as AreaFormat;
                        // For a non-automatic area format a FillInfo is always created. An fls of
                        // zero means no pattern fill: it is recorded as IsNoFill and both colors
                        // stay unset.
                        if (!format.fAuto)
                        {
                            this.dropBarInfo.DropBarFormat.Fill = new FillInfo();
                            if (format.fls != 0)
                            {
                                FillInfo info = this.dropBarInfo.DropBarFormat.Fill;
                                info.ForeColor = format.rgbFore.color;
                                info.BackColor = format.rgbBack.color;
                            }
                            else
                            {
                                this.dropBarInfo.IsNoFill = true;
                            }
                            this.dropBarInfo.DropBarFormat.FInvertNeg = format.fInvertNeg;
                        }
                        break;
                    }

                    case BiffRec.DROPBAR:
                    {
                        DropBar rec = structure as DropBar;
                        // Only the gap value is read from DROPBAR.
                        this.dropBarInfo.PcGap = rec.pcGap;
                        break;
                    }
                }
            }
            if (cycle2 is ShapeFill)
            {
                ShapeFill item = cycle2 as ShapeFill;
                item.ReadChart(reader);
                // ShapeFill can only change a fill that a non-automatic AREAFORAMT created. If
                // Fill is null, the ShapeFill is still read but has no effect.
                if ((this.dropBarInfo.DropBarFormat != null) && (this.dropBarInfo.DropBarFormat.Fill != null))
                {
                    // A solid fill clears the background color and replaces the foreground only
                    // when ShapeFill gives one. A gradient copies the shading style and replaces
                    // each color only when it is non-empty.
                    if (item.HasSolidFill)
                    {
                        this.dropBarInfo.DropBarFormat.Fill.BackColor = Color.Empty;
                        if (!item.ForeColor.IsEmpty)
                        {
                            this.dropBarInfo.DropBarFormat.Fill.ForeColor = item.ForeColor;
                        }
                    }
                    else if (item.HasGradientFill)
                    {
                        this.dropBarInfo.DropBarFormat.Fill.ShadingStyle = item.ShadingStyle;
                        if (!item.ForeColor.IsEmpty)
                        {
                            this.dropBarInfo.DropBarFormat.Fill.ForeColor = item.ForeColor;
                        }
                        if (!item.BackColor.IsEmpty)
                        {
                            this.dropBarInfo.DropBarFormat.Fill.BackColor = item.BackColor;
                        }
                    }
                    else
                    {
                        // Any other kind of shape fill removes the fill, so WriteAreaFormat later
                        // writes an automatic area format.
                        this.dropBarInfo.DropBarFormat.Fill = null;
                    }
                }
            }
        }
    }

    public override void WriteRecords(JalneFenChartWriter writer)
    {
        if (this.dropBarInfo != null)
        {
            this.WriteDropBar();
            // BEGIN and END bracket the format records, in the same order ReadRecords expects when
            // reading them back.
            Children.Add(this.WrapRecord(new Begin()));
            this.WriteLineFormat();
            this.WriteAreaFormat();
            this.WriteShapeFill(writer);
            Children.Add(this.WrapRecord(new End()));
        }
    }

    private void WriteDropBar()
    {
        // Only the gap value is carried over, and the other DropBar fields keep their defaults.
        DropBar rec = new DropBar {
            pcGap = this.dropBarInfo.PcGap
        };
        Children.Add(this.WrapRecord(rec));
    }

    private void WriteLineFormat()
    {
        LineFormat pobj = new LineFormat {
            rgb = new LongRGB()
        };
        if ((this.dropBarInfo.DropBarFormat != null) && (this.dropBarInfo.DropBarFormat.Border != null))
        {
            pobj.fAuto = false;
            pobj.rgb.color = this.dropBarInfo.DropBarFormat.Border.LineColor;
            pobj.lns = this.dropBarInfo.DropBarFormat.Border.Style;
            // Width is capped at 2 and then truncated by the short cast. A width of 3 is written
            // as 2, and 1.5 is written as 1.
            pobj.we = (short) Math.Min(2f, this.dropBarInfo.DropBarFormat.Border.Width);
            // The border color goes into both rgb and icvLineColor.
            pobj.icvLineColor = this.dropBarInfo.DropBarFormat.Border.LineColor;
        }
        else
        {
            // With no border, the line is written as automatic with automatic color, which
            // ReadChart then skips because fAuto is set.
            pobj.fAuto = true;
            pobj.fAutoCo = true;
        }
        Children.Add(this.WrapRecord(pobj));
    }

    private void WriteAreaFormat()
    {
        AreaFormat pobj = new AreaFormat();
        pobj.rgbBack = new LongRGB();
        pobj.rgbFore = new LongRGB();
        if ((this.dropBarInfo.DropBarFormat != null) && (this.dropBarInfo.DropBarFormat.Fill != null))
        {
            FillInfo fill = this.dropBarInfo.DropBarFormat.Fill;
            // A fill with EmptyColors is written with fls 0 and empty colors, which ReadChart
            // reads back as IsNoFill. fAuto is left as constructed here.
            if (fill.EmptyColors)
            {
                pobj.rgbBack.color = Color.Empty;
                pobj.icvBackColor = Color.Empty;
                pobj.fls = 0;
                pobj.icvBackColor = Color.Empty;
                pobj.icvForeColor = Color.Empty;
            }
            else
            {
                // A fill that has colors is written as non-automatic with fls 1, the case in which
                // ReadChart copies the colors.
                pobj.fAuto = false;
                pobj.fls = 1;
                // With no shading only the foreground color is written. With shading, both colors
                // are written, each only when it is non-empty.
                if (fill.ShadingStyle == ShadingStyle.None)
                {
                    if (!fill.ForeColor.IsEmpty)
                    {
                        pobj.icvForeColor = fill.ForeColor;
                        pobj.rgbFore.color = fill.ForeColor;
                    }
                }
                else
                {
                    if (!fill.ForeColor.IsEmpty)
                    {
                        pobj.icvForeColor = fill.ForeColor;
                        pobj.rgbFore.color = fill.ForeColor;
                    }
                    if (!fill.BackColor.IsEmpty)
                    {
                        pobj.icvBackColor = fill.BackColor;
                        pobj.rgbBack.color = fill.BackColor;
                    }
                }
            }
        }
        else
        {
            // With no fill, the area format is written as automatic with fls 1.
            pobj.fAuto = true;
            pobj.fls = 1;
        }
        Children.Add(this.WrapRecord(pobj));
    }

    private void WriteShapeFill(JalneFenChartWriter writer)
    {
        // A shape fill is written only for a fill that has colors, the same case in which
        // WriteAreaFormat sets fAuto to false.
        if (((this.dropBarInfo.DropBarFormat != null) && (this.dropBarInfo.DropBarFormat.Fill != null)) && !this.dropBarInfo.DropBarFormat.Fill.EmptyColors)
        {
            ShapeFill item = new ShapeFill(this) {
                ForeColor = this.dropBarInfo.DropBarFormat.Fill.ForeColor,
                BackColor = this.dropBarInfo.DropBarFormat.Fill.BackColor,
                ShadingStyle = this.dropBarInfo.DropBarFormat.Fill.ShadingStyle
            };
            // ShapeFill writes its own records from the three values copied into it before it is
            // added as a child.
            item.WriteRecords(writer);
            Children.Add(item);
        }
    }
}
