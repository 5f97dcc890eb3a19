/*
 * Reads and writes the frame formatting block of a chart element, covering its border, fill,
 * shadow and sizing flags, and maps it to and from a Pattern object. The reading constructor
 * consumes the raw records into Children, and ReadChart then builds a fresh Pattern from those
 * children. WriteRecords goes the other way, appending a frame, begin, line format, area format,
 * optional gel fill and end record built from the current Pattern. Line widths and fill states are
 * translated between record codes and Pattern values, with a separate width mapping when
 * hasDrawingRecords is set and the parent is a ChartBlock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel;
using System.Drawing;

namespace FarPoint.Excel
{
    internal class FrameFormatGroup : ChartRecordBase
    {
        /// <summary>
        /// Stays null until ReadChart runs or the Pattern property is read or set; WriteRecords
        /// writes nothing while it is null.
        /// </summary>
        private Pattern pattern;
        private bool axisOn;
        /// <summary>
        /// Copied from the line format's axis flag when reading, and written back into the line
        /// format record.
        /// </summary>
        public bool AxisOn
        {
            get { return axisOn; }
            set { axisOn = value; }
        }
        /// <summary>
        /// Reading this property creates an empty Pattern if none exists, so a later WriteRecords
        /// call then emits a full block for it.
        /// </summary>
        public Pattern Pattern
        {
            get
            {
                if (pattern == null)
                {
                    pattern = new Pattern();
                }
                return pattern;
            }
            set { pattern = value; }
        }

        /// <summary>
        /// Children and consumedCount are set here; ReadChart must run afterwards to turn them into
        /// a Pattern.
        /// </summary>
        public FrameFormatGroup(ChartContainer parent, List<IBiff8Structure> structs, int pos)
            : base(parent, structs, pos)
        {
            this.consumedCount = ReadRecords(structs, pos);
        }

        /// <summary>
        /// Leaves Children empty and pattern null, so WriteRecords writes nothing until a Pattern
        /// is set or read.
        /// </summary>
        public FrameFormatGroup(ChartContainer parent) : base(parent)
        {
        }
        /// <summary>
        /// Expects frame, begin, line format, area format, an optional gel fill block, an optional
        /// shape property block and end, in that order, each taken only if the current record
        /// matches. Returns the number of records used. For example, frame, begin, line, area, a
        /// three-record gel block and end gives 8.
        /// </summary>
        protected override int ReadRecords(List<IBiff8Structure> structures, int pos)
        {
            int index = 0;
            if (pos >= structures.Count)
            {
                return index;
            }
            BinaryReader reader = null;
            UndefinedBiff8Structure record = (UndefinedBiff8Structure)structures[pos + index];

            if (record.Type == BiffRec.FRAME)
            {
                Frame frame = new Frame();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                frame.Read(reader);
                Children.Add(WrapRecord(frame));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            if (record.Type == BiffRec.BEGIN)
            {
                Begin begin = new Begin();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                begin.Read(reader);
                Children.Add(WrapRecord(begin));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            if (record.Type == BiffRec.LINEFORMAT)
            {
                LineFormat lineFormat = new LineFormat();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                lineFormat.Read(reader);
                Children.Add(WrapRecord(lineFormat));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }
            if (record.Type == BiffRec.AREAFORAMT)
            {
                AreaFormat areaFormat = new AreaFormat();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                areaFormat.Read(reader);
                Children.Add(WrapRecord(areaFormat));
                index++;
                record = (UndefinedBiff8Structure)structures[pos + index];
            }

            // The gel fill block spans several records and reports how many it used in RecordCount. It is
            // kept only when it used at least one, and index moves past all of them.
            if (record.Type == BiffRec.GELFRAME)
            {
                ShapeFill gelFrame = new ShapeFill(this, structures, pos + index);
                if (gelFrame.RecordCount > 0)
                {
                    index += gelFrame.RecordCount;
                    Children.Add(gelFrame);
                }
                record = (UndefinedBiff8Structure)structures[pos + index];
            }
            if (record.Type == BiffRec.SHAPEPROPSSTREAM)
            {
                // The shape property block is handled like the gel block: it parses its own
                // records from this position, and it is kept and counted only if it used any.
                ShapePropertiesBlock props = new ShapePropertiesBlock(this, structures, pos + index);
                if (props.RecordCount > 0)
                {
                    index += props.RecordCount;
                    Children.Add(props);
                }
                record = (UndefinedBiff8Structure)structures[pos + index];
            }
            // End is the last step, so no record after it is fetched.
            if (record.Type == BiffRec.END)
            {
                End end = new End();
                reader = new BinaryReader(new MemoryStream(record.Bytes));
                end.Read(reader);
                Children.Add(WrapRecord(end));
                index++;
            }

            if (reader != null)
            {
                reader.Close();
            }
            return index;
        }

        /// <summary>
        /// Builds a new Pattern on each call, so values from an earlier Pattern are dropped. Record
        /// items and the gel fill block are visited in Children order.
        /// </summary>
        public override void ReadChart(JalneFenChartReader chartReader)
        {
            pattern = new Pattern();
            foreach (ChartItem struc in Children)
            {
                if (struc is ChartRecordItem)
                {
                    ChartRecordItem tmpStruc = struc as ChartRecordItem;
                    IBiff8Structure structure = tmpStruc.Structure;
                    switch (structure.Type)
                    {
                        case BiffRec.LINEFORMAT:
                            LineFormat lineFmt = structure as LineFormat;
                            // A non-automatic line gets an explicit border with the record's color
                            // and style.
                            if (!lineFmt.fAuto)
                            {
                                pattern.Border = new BorderLine();
                                pattern.Border.LineColor = lineFmt.icvLineColor;
                                pattern.Border.Style = lineFmt.lns;

                                // In this case the stored weight code becomes a point width: -1
                                // gives 0.25, 0 gives 1, 1 gives 2 and 2 gives 3, and an empty
                                // color becomes black. WriteLineFormat maps these widths back to
                                // the same codes.
                                if (hasDrawingRecords && ParentContainer is ChartBlock)
                                {
                                    pattern.Border.LineColor = lineFmt.icvLineColor == Color.Empty ? Color.Black : lineFmt.icvLineColor;
                                    pattern.Border.Width = lineFmt.we < 0 ? 0.25f : lineFmt.we == 0 ? 1 : lineFmt.we + 1f;
                                }
                                else
                                {
                                    // Elsewhere the weight code is copied unchanged as the width,
                                    // and WriteLineFormat writes it back capped at 2.
                                    pattern.Border.Width = lineFmt.we;
                                }
                            }
                            else
                            {
                                // Here fAuto is true, so ShowBorder becomes true. No Border is
                                // created except in the drawing-records case below, which supplies
                                // a thin black one.
                                pattern.ShowBorder = lineFmt.fAuto;
                                if (hasDrawingRecords && ParentContainer is ChartBlock)
                                {
                                    pattern.Border = new BorderLine();
                                    pattern.Border.Width = 0.25f;
                                    pattern.Border.LineColor = Color.Black;
                                }
                            }
                            axisOn = lineFmt.fAxisOn;
                            break;
                        case BiffRec.AREAFORAMT:
                            AreaFormat area = structure as AreaFormat;
                            // An automatic area leaves Fill null and FInvertNeg untouched. A
                            // non-automatic one always gets a Fill, but its colors are copied only
                            // when fls is nonzero, so fls 0 keeps FillInfo's own defaults.
                            if (!area.fAuto)
                            {
                                pattern.Fill = new FillInfo();
                                if (area.fls != 0)
                                {
                                    pattern.Fill.ForeColor = area.rgbFore.color;
                                    pattern.Fill.BackColor = area.rgbBack.color;

                                }
                                pattern.FInvertNeg = area.fInvertNeg;
                            }
                            break;
                        case BiffRec.FRAME:
                            Frame frame = structure as Frame;
                            pattern.AutoSize = frame.fAutoSize;
                            pattern.AutoPosition = frame.fAutoPosition;
                            // frt 0 means an ordinary rectangle with no shadow, and frt 4 means a
                            // shadow with rounded corners. Any other value leaves both off.
                            if (frame.frt == 0)
                            {
                                pattern.ShowShadow = false;
                            }
                            else if(frame.frt == 4)
                            {
                                pattern.ShowShadow = true;
                                pattern.ShowCornerRound = true;
                            }
                            break;
                    }
                }

                // The gel fill only refines a fill that AREAFORMAT already created. The fixed read
                // order puts AREAFORMAT earlier in Children, so its Fill is set before this point.
                if (struc is ChartContainer && struc is ShapeFill)
                {
                    ShapeFill gelStruc = struc as ShapeFill;
                    gelStruc.ReadChart(chartReader);
                    // With a gel block present, a solid fill keeps only the fore color, a gradient
                    // fill takes the shading style and any non-empty colors, and a block with
                    // neither removes the fill entirely.
                    if (pattern.Fill != null)
                    {
                        if (gelStruc.HasSolidFill)
                        {
                            pattern.Fill.BackColor = Color.Empty;
                            if (!gelStruc.ForeColor.IsEmpty)
                            {
                                pattern.Fill.ForeColor = gelStruc.ForeColor;
                            }
                        }
                        else if (gelStruc.HasGradientFill)
                        {
                            pattern.Fill.ShadingStyle = gelStruc.ShadingStyle;
                            if (!gelStruc.ForeColor.IsEmpty)
                                pattern.Fill.ForeColor = gelStruc.ForeColor;
                            if (!gelStruc.BackColor.IsEmpty)
                                pattern.Fill.BackColor = gelStruc.BackColor;
                        }
                        else
                        {
                            pattern.Fill = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends records for the current Pattern to Children in the order ReadRecords expects, so
        /// the block can be read back. The gel fill child is added only for a fill whose colors are
        /// not empty, after it has built its own records.
        /// </summary>
        public override void WriteRecords(JalneFenChartWriter chartWriter)
        {
            if (pattern == null)
            {
                return;
            }
            WriteFrame();
            // Begin opens the nested part, and the End added last closes it, matching the read
            // order.
            Children.Add(WrapRecord(new Begin()));

            WriteLineFormat();
            WriteAreaFormat();

            if (pattern.Fill != null && !pattern.Fill.EmptyColors)
            {
                ShapeFill shapeFill = new ShapeFill(this);
                shapeFill.ShadingStyle = pattern.Fill.ShadingStyle;
                shapeFill.ForeColor = pattern.Fill.ForeColor;
                shapeFill.BackColor = pattern.Fill.BackColor;
                shapeFill.WriteRecords(chartWriter);
                Children.Add(shapeFill);
            }

            Children.Add(WrapRecord(new End()));
        }

        private void WriteFrame()
        {
            Frame frame = new Frame();

            frame.fAutoSize = pattern.AutoSize;
            frame.fAutoPosition = pattern.AutoPosition;

            // Only 4 or 0 is ever written. A shadow without rounded corners, or no shadow at all,
            // becomes 0, and Load reads 0 back as no shadow.
            if (pattern.ShowShadow && pattern.ShowCornerRound)
            {
                frame.frt = 4;
            }
            else
            {
                frame.frt = 0;
            }
            Children.Add(WrapRecord(frame));
        }

        /// <summary>
        /// Builds the line format from Pattern.Border in one of three ways: coded widths for a
        /// ChartBlock parent with drawing records, raw widths elsewhere, or an automatic line when
        /// there is no border.
        /// </summary>
        private void WriteLineFormat()
        {
            LineFormat fmt;
            fmt = new LineFormat();
            fmt.fAxisOn = axisOn;
            if (hasDrawingRecords && pattern.Border != null && ParentContainer is ChartBlock)
            {
                // A zero width returns before the record is added, so the block then has no line
                // format record at all.
                if (pattern.Border.Width == 0f)
                {
                    return;
                }
                LongRGB rgb = new LongRGB();
                rgb.color = pattern.Border.LineColor;
                fmt.icvLineColor = pattern.Border.LineColor;
                fmt.rgb = rgb;
                fmt.lns = pattern.Border.Style;
                if (pattern.Border.Style == LineStyle.None)
                {
                    fmt.lns = LineStyle.None;
                }
                else
                {
                    // Dash types are folded into the record's fewer styles, so long and system
                    // dashes both become Dash, for example; any unlisted type becomes Solid.
                    switch (pattern.Border.DashType)
                    {
                        case LineDashType.dash:
                        case LineDashType.lgDash:
                        case LineDashType.sysDash:
                            fmt.lns = LineStyle.Dash;
                            break;
                        case LineDashType.dashDot:
                        case LineDashType.lgDashDot:
                        case LineDashType.sysDashDot:
                            fmt.lns = LineStyle.Dash_dot;
                            break;
                        case LineDashType.lgDashDotDot:
                        case LineDashType.sysDashDotDot:
                            fmt.lns = LineStyle.Dash_dot_dot;
                            break;
                        case LineDashType.dot:
                        case LineDashType.sysDot:
                            fmt.lns = LineStyle.Dot;
                            break;
                        case LineDashType.solid:
                            fmt.lns = LineStyle.Solid;
                            break;
                        default:
                            fmt.lns = LineStyle.Solid;
                            break;
                    }
                }

                // Inverse of the width decoding in ReadChart: below 1 gives -1, exactly 1 gives 0,
                // above 1 up to 2 gives 1 and above 2 gives 2, so 1.5 is written as 1 and 3 as 2.
                if (pattern.Border.Width < 1f)
                {
                    fmt.we = -1;
                }
                else if (pattern.Border.Width == 1f)
                {
                    fmt.we = 0;
                }
                else if (pattern.Border.Width > 1f && pattern.Border.Width <= 2f)
                {
                    fmt.we = 1;
                }
                else if (pattern.Border.Width > 2)
                {
                    fmt.we = 2;
                }
            }
            else if (pattern.Border != null)
            {
                LongRGB rgb = new LongRGB();
                rgb.color = pattern.Border.LineColor;
                fmt.rgb = rgb;
                fmt.lns = pattern.Border.Style;
                // The width is capped at 2 and truncated to a whole number, so 1.5 becomes 1 and
                // 3.5 becomes 2; no coding is applied here.
                fmt.we = (short)Math.Min(2f, pattern.Border.Width);
                fmt.icvLineColor = pattern.Border.LineColor;

            }
            else
            {
                // With no border the record is marked automatic, with an empty color, solid style
                // and the thinnest weight code.
                fmt.fAuto = true;
                fmt.fAutoCo = true;
                fmt.rgb = new LongRGB();
                fmt.rgb.color = Color.Empty;
                fmt.lns = LineStyle.Solid;
                fmt.we = -1;
                fmt.icvLineColor = Color.Empty;
            }
            Children.Add(WrapRecord(fmt));
        }

        private void WriteAreaFormat()
        {
            // Both color records are created up front so the branches below can set or clear their
            // colors directly.
            AreaFormat area = new AreaFormat();
            area.rgbFore = new LongRGB();
            area.rgbBack = new LongRGB();

            // Three cases: no fill writes an automatic area; a fill with empty colors writes a
            // non-automatic area with pattern 0 and cleared colors, which ReadChart reads back as
            // a Fill with default colors; any other fill writes pattern 1 with its colors.
            if (pattern.Fill != null)
            {
                area.fAuto = false;
                area.fls = 1;
                area.fInvertNeg = pattern.FInvertNeg;

                if (pattern.Fill.EmptyColors)
                {
                    area.rgbBack.color = Color.Empty;
                    area.icvBackColor = Color.Empty;
                    area.fls = 0;
                    area.icvBackColor = Color.Empty;
                    area.icvForeColor = Color.Empty;
                }
                else
                {
                    area.fAuto = false;
                    area.fls = 1;
                    // An unshaded fill writes only a non-empty fore color and leaves the back
                    // color record as created; a shaded fill also writes the back color, which is
                    // cleared when it is empty.
                    if (pattern.Fill.ShadingStyle == ShadingStyle.None)
                    {
                        if (!pattern.Fill.ForeColor.IsEmpty)
                        {
                            area.icvForeColor = pattern.Fill.ForeColor;
                            area.rgbFore.color = pattern.Fill.ForeColor;
                        }
                    }
                    else
                    {
                        if (!pattern.Fill.ForeColor.IsEmpty)
                        {
                            area.icvForeColor = pattern.Fill.ForeColor;
                            area.rgbFore.color = pattern.Fill.ForeColor;
                        }

                        if (!pattern.Fill.BackColor.IsEmpty)
                        {
                            area.icvBackColor = pattern.Fill.BackColor;
                            area.rgbBack.color = pattern.Fill.BackColor;
                        }
                        else
                        {
                            area.rgbBack.color = Color.Empty;
                            area.icvBackColor = Color.Empty;
                        }
                    }
                }
            }
            else
            {
                area.fAuto = true;
                area.fls = 1;
                area.rgbFore.color = Color.Empty;
                area.icvForeColor = Color.Empty;
                area.rgbBack.color = Color.Empty;
                area.icvBackColor = Color.Empty;
            }
            Children.Add(WrapRecord(area));
        }
    }
}
