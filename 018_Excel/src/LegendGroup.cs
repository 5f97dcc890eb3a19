/*
 * Parses a chart legend block into child items, turns them into a LegendSettings in ReadChart, and
 * builds the block again from Settings in WriteRecords. The reader and writer types change the
 * behaviour. Only a JalneFenChartReader8 applies CrtLayout12 records and the overlay flag. A
 * JalneFenChartWriter5 takes the legend area and size values from the writer and adds layout and
 * overlay records. Settings is shared state: WriteRecords and its helpers both read it and write
 * into it, for example WritePos stores the legend size in Position.Bottom and Position.Right
 * before WriteLayout XORs them. DefaultLayout swaps the stored position for fixed values in
 * WriteLegend and WritePos, and zeroes the layout checksum.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using FarPoint.Excel;

internal class LegendGroup : ChartRecordBase
{
    /// <summary>
    /// Null until ReadChart runs or Settings is assigned. WriteRecords writes nothing while it is
    /// null.
    /// </summary>
    private LegendSettings settings;
    /// <summary>
    /// Set only through the write-only DefaultLayout property. When it is true, WriteLegend and
    /// WritePos do not read Settings.Position.
    /// </summary>
    private bool useDefaultLayout;

    public LegendSettings Settings
    {
        get
        {
            return this.settings;
        }
        set
        {
            this.settings = value;
        }
    }

    public bool DefaultLayout
    {
        set
        {
            this.useDefaultLayout = value;
        }
    }

    public LegendGroup(ChartContainer parent, List<IBiff8Structure> pRecordsArray, int pwCurRecordIdx) : base(parent, pRecordsArray, pwCurRecordIdx)
    {
        this.consumedCount = ReadRecords(pRecordsArray, pwCurRecordIdx);
    }

    public LegendGroup(ChartContainer parent) : base(parent)
    {
    }

    /// <summary>
    /// Returns how many records of the list, starting at index startIndex, belong to this legend. Each
    /// optional record is consumed only in the fixed order checked below, so a record that appears
    /// out of that order ends the block early. After each step the code reads the next entry
    /// without a bounds check, so the list must hold a record after every consumed one.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
    {
        int num = 0;
        if (startIndex > records.Count)
        {
            return num;
        }
        BinaryReader input = null;
        // Every examined record is cast to UndefinedBiff8Structure, so the list must hold
        // undecoded records at each position read.
        UndefinedBiff8Structure structure = (UndefinedBiff8Structure) records[startIndex];
        if (structure.Type == BiffRec.LEGEND)
        {
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            Legend pobj = new Legend();
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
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
        if (structure.Type == BiffRec.POS)
        {
            Pos pobj = new Pos();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.TEXT)
        {
            // Nested blocks such as TEXT, FRAME and rich text parse themselves from the current
            // offset, and num grows by the count they report. A block with a zero count adds no
            // child.
            TextRecord item = new TextRecord(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.FRAME)
        {
            FrameFormatGroup item = new FrameFormatGroup(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (structure.Type == BiffRec.CRTLAYOUT12)
        {
            CrtLayout12 pobj = new CrtLayout12();
            input = new BinaryReader(new MemoryStream(structure.Bytes));
            pobj.Read(input);
            Children.Add(WrapRecord(pobj));
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if ((structure.Type == BiffRec.RICHTEXTSTREAM) || (structure.Type == BiffRec.TEXTPROPSSTREAM))
        {
            RichTextGroup item = new RichTextGroup(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        // Future-record blocks may repeat, and each one may be closed by its own END. That END is
        // consumed here only when another block follows it, so the loop can see that block.
        while (structure.Type == BiffRec.CRTMLFRT)
        {
            CrtMlFrtBlock item = new CrtMlFrtBlock(this, records, startIndex + num);
            if (item.RecordCount > 0)
            {
                num += item.RecordCount;
                Children.Add(item);
            }
            structure = (UndefinedBiff8Structure) records[startIndex + num];
            // This looks one entry past the END, so an END reached here must not be the last
            // record in the list.
            if ((structure.Type == BiffRec.END) && (((UndefinedBiff8Structure) records[startIndex + num + 1]).Type == BiffRec.CRTMLFRT))
            {
                num++;
                structure = (UndefinedBiff8Structure) records[startIndex + num];
            }
        }
        // The closing END is counted but, unlike the other records, it is not added as a child.
        if (structure.Type == BiffRec.END)
        {
            num++;
            structure = (UndefinedBiff8Structure) records[startIndex + num];
        }
        if (input != null)
        {
            input.Close();
        }
        return num;
    }

    /// <summary>
    /// Later records overwrite what earlier ones set. When a layout record is read through an
    /// JalneFenChartReader8, its placement takes over, and ApplyLegendPosition then skips the LEGEND
    /// record's own wType mapping.
    /// </summary>
    public override void ReadChart(JalneFenChartReader reader)
    {
        // Settings is replaced on each call. LEGEND and POS are only remembered during the walk,
        // and ApplyLegendPosition applies them after every child has been seen.
        this.settings = new LegendSettings();
        Legend legend = null;
        Pos pos = null;
        bool fIsExcel2007 = false;
        foreach (ChartItem cycle2 in Children)
        {
            if (cycle2 is ChartRecordItem)
            {
                ChartRecordItem v = cycle2 as ChartRecordItem;
                IBiff8Structure structure = v.Structure;
                if (structure is Legend)
                {
                    legend = structure as Legend;
                }
                if (structure is Pos)
                {
                    pos = structure as Pos;
                }
                if (!(structure is CrtLayout12))
                {
                    continue;
                }
                CrtLayout12 layout = structure as CrtLayout12;
                // Layout records are read only by an JalneFenChartReader8, so only that reader sets
                // fIsExcel2007.
                if (!(reader is JalneFenChartReader8))
                {
                    continue;
                }
                fIsExcel2007 = true;
                // The frame counts as hidden only when both the X and Y modes are automatic. Any
                // manual mode makes it visible.
                if ((layout.wXMode == CrtLayout12Mode.L12MAUTO) && (layout.wYMode == CrtLayout12Mode.L12MAUTO))
                {
                    this.settings.IsFrameVisible = false;
                }
                else
                {
                    this.settings.IsFrameVisible = true;
                }
                // For example, autolayouttype 3 gives Right and visible. 0 and 2 give Bottom and
                // Top but mark the legend as not visible. Any value above 4 also forces the frame
                // visible.
                switch (layout.autolayouttype)
                {
                    case 0:
                        this.Settings.Placement = LegendPosition.Bottom;
                        this.Settings.IsVisible = false;
                        break;

                    case 1:
                        this.Settings.Placement = LegendPosition.TopRight;
                        this.Settings.IsVisible = true;
                        break;

                    case 2:
                        this.Settings.Placement = LegendPosition.Top;
                        this.Settings.IsVisible = false;
                        break;

                    case 3:
                        this.Settings.Placement = LegendPosition.Right;
                        this.Settings.IsVisible = true;
                        break;

                    case 4:
                        this.Settings.Placement = LegendPosition.Left;
                        this.Settings.IsVisible = true;
                        break;

                    default:
                        this.Settings.IsFrameVisible = true;
                        this.Settings.Placement = LegendPosition.Right;
                        this.Settings.IsVisible = true;
                        break;
                }
                continue;
            }
            if (cycle2 is ChartContainer)
            {
                if (cycle2 is TextRecord)
                {
                    TextRecord item = cycle2 as TextRecord;
                    item.ReadChart(reader);
                    // Each nested block reads its own children first, and then its result is
                    // copied into settings.
                    this.settings.TextFormat = item.Format;
                }
                if (cycle2 is FrameFormatGroup)
                {
                    FrameFormatGroup item = cycle2 as FrameFormatGroup;
                    item.ReadChart(reader);
                    this.settings.Pattern = item.Pattern;
                }
                // The overlay flag comes only from the future-record block, and only when the
                // reader is an JalneFenChartReader8.
                if ((reader is JalneFenChartReader8) && (cycle2 is CrtMlFrtBlock))
                {
                    CrtMlFrtBlock item = cycle2 as CrtMlFrtBlock;
                    item.ReadChart(reader);
                    this.settings.IsIncludedInLayout = item.XmlTkEnabled;
                }
            }
        }
        this.ApplyLegendPosition(legend, pos, this.settings, reader, fIsExcel2007);
    }

    /// <summary>
    /// Does nothing when pLegendInfo is null. A new PositionInfo is created only when a LEGEND or
    /// POS record was found. With neither, Position is left as LegendSettings built it.
    /// </summary>
    private void ApplyLegendPosition(Legend pLegend, Pos pPos, LegendSettings pLegendInfo, JalneFenChartReader pLoader, bool fIsExcel2007)
    {
        if (pLegendInfo != null)
        {
            if ((pLegend != null) || (pPos != null))
            {
                pLegendInfo.Position = new PositionInfo();
            }
            if (pLegend != null)
            {
                // IsEnabled is true only when fAutoPosition equals 1.
                pLegendInfo.Position.IsEnabled = pLegend.fAutoPosition == 1;
                if ((pLoader is JalneFenChartReader8) && !fIsExcel2007)
                {
                    // The frame is shown unless all three auto flags equal 1. For example,
                    // fAutoPosition 1, fAutoPosX 1 and fAutoPoxY 0 give a visible frame.
                    pLegendInfo.IsFrameVisible = (pLegend.fAutoPosition != 1) || (pLegend.fAutoPosX != 1) || (pLegend.fAutoPoxY != 1);
                    // wType uses the same table that ReadChart applies to autolayouttype, so this
                    // fills placement when no layout record was read.
                    switch (pLegend.wType)
                    {
                        case 0:
                            Settings.Placement = LegendPosition.Bottom;
                            Settings.IsVisible = false;
                            break;

                        case 1:
                            Settings.Placement = LegendPosition.TopRight;
                            Settings.IsVisible = true;
                            break;

                        case 2:
                            Settings.Placement = LegendPosition.Top;
                            Settings.IsVisible = false;
                            break;

                        case 3:
                            Settings.Placement = LegendPosition.Right;
                            Settings.IsVisible = true;
                            break;

                        case 4:
                            Settings.Placement = LegendPosition.Left;
                            Settings.IsVisible = true;
                            break;

                        default:
                            Settings.IsFrameVisible = true;
                            Settings.Placement = LegendPosition.Right;
                            Settings.IsVisible = true;
                            break;
                    }
                }
                // IsOverlay follows fVert for every reader type.
                pLegendInfo.IsOverlay = pLegend.fVert == 1;
            }
            if (pPos != null)
            {
                if (pPos.mdTopLt == PositionMode.MDCHART)
                {
                    // Coordinates are divided by 4000 and clamped at zero. For example, x1 of 2000
                    // gives 0.5, and a negative x1 gives 0.
                    pLegendInfo.Position.Location = new PointF(Math.Max(pPos.x1 / 4000f, 0f), Math.Max(pPos.y1 / 4000f, 0f));
                    if ((pLegend != null) && (pPos.mdTopLt == PositionMode.MDPARENT))
                    {
                        pLegendInfo.Position.Size = new SizeF(pLegend.dx / 4000f, pLegend.dy / 4000f);
                    }
                }
                else if ((pPos.mdTopLt == PositionMode.MDKTH) && (pPos.mdBotRt == PositionMode.MDPARENT))
                {
                    // A POS with top-left mode MDKTH and bottom-right mode MDPARENT marks the
                    // legend as auto-placed instead of setting a location.
                    pLegendInfo.IsAutoPlaced = true;
                }
            }
            else if (pLegend != null)
            {
                // Without a POS, the LEGEND record gives the location and the size on the same
                // scale. Only the location is clamped, so a dx of 1000 gives a width of 0.25.
                pLegendInfo.Position.Location = new PointF(Math.Max(pLegend.x / 4000f, 0f), Math.Max(pLegend.y / 4000f, 0f));
                pLegendInfo.Position.Size = new SizeF(pLegend.dx / 4000f, pLegend.dy / 4000f);
            }
        }
    }

    /// <summary>
    /// Record order is LEGEND, BEGIN, POS, TEXT, FRAME, then the layout and overlay records for an
    /// JalneFenChartWriter5, then END. ReadRecords expects this same order when the data is read
    /// back.
    /// </summary>
    public override void WriteRecords(JalneFenChartWriter writer)
    {
        if (this.settings != null)
        {
            // For an JalneFenChartWriter5, the writer's legend-area values replace the settings
            // before anything is written. Later methods depend on these values: WriteLayout checks
            // IsFrameVisible and WriteOverlay checks IsIncludedInLayout.
            if (writer is JalneFenChartWriter5)
            {
                bool flag;
                bool flag2;
                int num;
                bool flag3 = false;
                ((JalneFenChartWriter5) writer).ExcelGetLegendAreaInfo(this.SheetIndex, this.ChartIndex, out flag, out flag2, out num, out flag3);
                this.settings.IsIncludedInLayout = flag;
                this.settings.IsFrameVisible = flag2;
                this.settings.Placement = this.ToLegendPosition(num);
                this.settings.IsVisible = flag3;
            }
            this.WriteLegend(writer);
            Children.Add(this.WrapRecord(new Begin()));
            this.WritePos(writer);
            this.WriteText(writer);
            this.WriteFrame(writer);
            // The layout and overlay records go after FRAME and before END.
            if (writer is JalneFenChartWriter5)
            {
                this.WriteLayout(writer);
                this.WriteOverlay(writer);
            }
            Children.Add(this.WrapRecord(new End()));
        }
    }

    private void WriteLayout(JalneFenChartWriter writer)
    {
        // A layout record is written only while the frame is hidden, and all four of its modes are
        // automatic.
        if ((writer is JalneFenChartWriter5) && !this.settings.IsFrameVisible)
        {
            CrtLayout12 pobj = new CrtLayout12 {
                frtHeader = new FrtHeader
                {
                    rt = 0x89d,
                    grbitFrt = new FrtFlags()
                },
                wWidthMode = CrtLayout12Mode.L12MAUTO,
                wHeightMode = CrtLayout12Mode.L12MAUTO,
                wXMode = CrtLayout12Mode.L12MAUTO,
                wYMode = CrtLayout12Mode.L12MAUTO
            };
            // The checksum is the XOR of the four Position fields, or 0 under the default layout.
            // For example, Left 10, Top 3, Bottom 0 and Right 0 give 10 ^ 3 = 9. Bottom and Right
            // hold what WritePos stored, so WritePos must run first.
            int num = 0;
            if (!this.useDefaultLayout)
            {
                num ^= this.settings.Position.Left;
                num ^= this.settings.Position.Top;
                num ^= this.settings.Position.Bottom;
                num ^= this.settings.Position.Right;
                num ^= 0;
                num ^= 0;
                num ^= 0;
            }
            pobj.dwCheckSum = num;
            // ToLayoutType is the inverse of the table ReadChart applies to autolayouttype, so a
            // placement read from a layout record writes back the same value.
            pobj.autolayouttype = this.ToLayoutType(this.settings.Placement);
            Children.Add(this.WrapRecord(pobj));
        }
    }

    private void WriteOverlay(JalneFenChartWriter writer)
    {
        // The overlay record is written only when IsIncludedInLayout is set, and it carries one
        // boolean token with value 1.
        if ((writer is JalneFenChartWriter5) && this.settings.IsIncludedInLayout)
        {
            CrtMlFrt pobj = new CrtMlFrt(0) {
                frtHeader = new FrtHeader {
                    grbitFrt = new FrtFlags(),
                    rt = 0x89e
                }
            };
            XmlTkOverlay overlay = new XmlTkOverlay();
            overlay.XMLTkBool = new XmlTkBool();
            overlay.XMLTkBool.xtHeader = new XmlTkHeader();
            overlay.XMLTkBool.xtHeader.drType = 2;
            overlay.XMLTkBool.xtHeader.xmlTkTag = 0x2f;
            overlay.XMLTkBool.DValue = 1;
            pobj.xmltkChain = new XmlTkChain(0);
            pobj.xmltkChain.xmltkParent = 15;
            pobj.xmltkChain.ChainStructureRecords.Add(overlay);
            // cb is taken from the chain size after the token has been added, so the token must be
            // added first.
            pobj.cb = pobj.xmltkChain.Size;
            Children.Add(this.WrapRecord(pobj));
        }
    }

    /// <summary>
    /// Maps the writer's legend-area code, which is numbered differently from ToLayoutType: 0 Top,
    /// 1 Left, 2 Right, 3 Bottom, 4 TopRight, and anything else Right. For example, code 3 becomes
    /// Bottom, which ToLayoutType then writes as 0.
    /// </summary>
    private LegendPosition ToLegendPosition(int pnEnumVal)
    {
        LegendPosition bottom = LegendPosition.Right;
        switch (pnEnumVal)
        {
            case 0:
                bottom = LegendPosition.Top;
                break;

            case 1:
                bottom = LegendPosition.Left;
                break;

            case 2:
                bottom = LegendPosition.Right;
                break;

            case 3:
                bottom = LegendPosition.Bottom;
                break;

            case 4:
                bottom = LegendPosition.TopRight;
                break;
        }
        return bottom;
    }

    /// <summary>
    /// Placements the switch does not list fall back to 3, the value used for Right.
    /// </summary>
    private byte ToLayoutType(LegendPosition pnEnumVal)
    {
        byte num = 3;
        switch (pnEnumVal)
        {
            case LegendPosition.Bottom:
                num = 0;
                return num;

            case LegendPosition.TopRight:
                num = 1;
                return num;

            case LegendPosition.Top:
                num = 2;
                return num;

            case LegendPosition.Right:
                num = 3;
                return num;

            case LegendPosition.Left:
                num = 4;
                return num;
        }
        num = 3;
        return num;
    }

    private void WriteLegend(JalneFenChartWriter writer)
    {
        Legend pobj = new Legend();
        pobj.wSpace = 1;
        // Under the default layout, fixed coordinates and auto-position flags are written, dx and
        // dy keep their defaults, and Position is not read.
        if (this.useDefaultLayout)
        {
            pobj.x = 0xf86;
            pobj.y = 0x7bc;
            pobj.fAutoPosition = 1;
            pobj.fAutoPosX = 1;
            pobj.fAutoPoxY = 1;
            pobj.fVert = 1;
        }
        else
        {
            pobj.x = this.settings.Position.Left;
            pobj.y = this.settings.Position.Top;
            // WriteLegend runs before WritePos, so the size WritePos later stores in Bottom and
            // Right is not used here. dx and dy come from Column and Row.
            pobj.dx = this.settings.Position.Column;
            pobj.dy = this.settings.Position.Row;
            pobj.fVert = this.settings.IsVisible ? ((byte) 1) : ((byte) 0);
            if (writer is JalneFenChartWriter5)
            {
                // For an JalneFenChartWriter5, fVert is recomputed from placement and frame
                // visibility, replacing the IsVisible value set just above.
                int num = (((this.settings.Placement == LegendPosition.Left) || (this.settings.Placement == LegendPosition.Right)) || ((this.settings.Placement == LegendPosition.TopRight) || this.settings.IsFrameVisible)) ? 1 : 0;
                pobj.fVert = (byte) num;
                // wType is set only for a JalneFenChartWriter5. For other writers it keeps its
                // default.
                pobj.wType = this.ToLayoutType(this.settings.Placement);
            }
        }
        Children.Add(this.WrapRecord(pobj));
    }

    private void WritePos(JalneFenChartWriter writer)
    {
        // A null writer writes no POS record.
        if (writer != null)
        {
            // The top-left mode is relative to the chart. x2 and y2 are filled with the width and
            // height the writer reports.
            Pos pobj = new Pos {
                mdTopLt = PositionMode.MDCHART,
                mdBotRt = PositionMode.MDABS
            };
            if (this.useDefaultLayout)
            {
                // Under the default layout, fixed coordinates are written and x2 and y2 keep their
                // defaults, so the writer's size is not asked for.
                pobj.x1 = 0xfb6;
                pobj.y1 = 0x7bc;
            }
            else
            {
                pobj.x1 = this.settings.Position.Left;
                pobj.y1 = this.settings.Position.Top;
                Size size;
                // For an JalneFenChartWriter5, the legend size is stored in Position.Bottom and
                // Position.Right. WriteLayout later XORs these fields into its checksum. Each
                // dimension is truncated to a short.
                writer.ExcelGetLegendSizeInPoint(this.SheetIndex, this.ChartIndex, out size);
                if (writer is JalneFenChartWriter5)
                {
                    this.settings.Position.Bottom = (short) size.Width;
                    this.settings.Position.Right = (short) size.Height;
                }
                pobj.x2 = (short) size.Width;
                pobj.y2 = (short) size.Height;
            }
            Children.Add(this.WrapRecord(pobj));
        }
    }

    private void WriteText(JalneFenChartWriter writer)
    {
        TextRecord item = new TextRecord(this);
        // The text block is written whatever TextFormat holds, including null, and TextRecord
        // handles that value.
        item.UseFixedOffset = true;
        item.Format = this.settings.TextFormat;
        item.WriteRecords(writer);
        Children.Add(item);
    }

    private void WriteFrame(JalneFenChartWriter writer)
    {
        // A frame block is written only when a Pattern is set. The Pattern is marked for automatic
        // position before the block writes its records.
        if (this.settings.Pattern != null)
        {
            FrameFormatGroup item = new FrameFormatGroup(this);
            item.Pattern = this.settings.Pattern;
            item.Pattern.AutoPosition = true;
            item.WriteRecords(writer);
            Children.Add(item);
        }
    }
}
