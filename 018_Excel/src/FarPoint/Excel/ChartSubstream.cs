using System.Collections.Generic;
using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// The root of the record tree of one chart substream of a .xls file, from its BOF of type
    /// chart to its EOF, on a chart sheet or embedded in a worksheet. It holds the chart sheet
    /// block (SheetLayout) and gives the blocks below it the shape of the chart's drawing object and
    /// the palette, fonts and number formats of the workbook the binary reader has read (written, a
    /// chart has the default palette and the built-in number formats, and its fonts go to the FONT
    /// table of the binary writer).
    /// </summary>
    internal class ChartSubstream : SheetBlock, ChartRootContext
    {
        /// <summary>The BOF type of a chart substream.</summary>
        internal const ushort ChartBofType = 0x0020;

        private readonly BiffReader workbook;

        /// <summary>The shape of the chart's drawing object on its sheet; null for a chart sheet.</summary>
        private readonly ExcelShape shape;

        /// <summary>Written, the FONT index the binary writer gives a font of the chart.</summary>
        private readonly System.Func<Font, Color, int> fontIndex;

        /// <summary>Builds the tree from the records of the substream, its BOF first.</summary>
        public ChartSubstream(short sheetIndex, short chartIndex, ChartSheetType sheetType, List<IBiff8Structure> records, BiffReader workbook, ExcelShape shape)
            : base(sheetIndex, chartIndex, sheetType, records)
        {
            this.workbook = workbook;
            this.shape = shape;
            this.consumedCount = this.ReadRecords(records, 0);
        }

        /// <summary>
        /// A tree to be filled by WriteRecords from the host's chart writer, for a chart embedded
        /// in a sheet the binary writer writes (which keeps no palette for it and gives the FONT index of each of its fonts).
        /// </summary>
        public ChartSubstream(short sheetIndex, short chartIndex, ChartSheetType sheetType, JalneFenChartWriter writer, ExcelShape shape, System.Func<Font, Color, int> fontIndex)
            : base(sheetIndex, chartIndex, sheetType, writer)
        {
            this.shape = shape;
            this.fontIndex = fontIndex;
        }

        protected override int ReadRecords(List<IBiff8Structure> records, int startIndex)
        {
            int count = 0;
            if (startIndex < records.Count && records[startIndex].Type == BiffRec.BOF)
            {
                this.Children.Add(this.WrapRecord(records[startIndex]));
                count++;
            }
            SheetLayout layout = new SheetLayout(this, records, startIndex + count);
            if (layout.RecordCount > 0)
            {
                count += layout.RecordCount;
                this.Children.Add(layout);
            }
            // The chart sheet block leaves the EOF that closes the substream.
            if (startIndex + count < records.Count && records[startIndex + count].Type == BiffRec.EOF)
            {
                this.Children.Add(this.WrapRecord(records[startIndex + count]));
                count++;
            }
            return count;
        }

        public override void ReadChart(JalneFenChartReader reader)
        {
            foreach (ChartItem item in this.Children)
            {
                if (item is SheetLayout)
                {
                    ((SheetLayout)item).ReadChart(reader);
                }
            }
        }

        /// <summary>A BOF of type chart, then the chart sheet block, which ends with the EOF.</summary>
        public override void WriteRecords(JalneFenChartWriter writer)
        {
            BOF bof = new BOF();
            bof.vers = 0x0600;
            bof.dt = ChartBofType;
            this.Children.Add(this.WrapRecord(bof));
            SheetLayout layout = new SheetLayout(this);
            layout.WriteRecords(writer);
            this.Children.Add(layout);
        }

        public byte[,] Palette
        {
            get { return this.workbook != null ? this.workbook.palette : null; }
        }

        /// <summary>
        /// The shape the drawing records of the sheet gave the chart; without one the chart takes
        /// its default place. (The tree's own Children holds the child nodes.)
        /// </summary>
        ExcelShape ChartRootContext.ChartShape
        {
            get { return this.shape; }
        }

        public string ShapeName
        {
            get { return this.shape != null ? this.shape.Name : null; }
        }

        /// <summary>FONT indexes skip 4, so index 5 is the fifth font read.</summary>
        public Font GetFont(int index, out Color color)
        {
            int i = index > 4 ? index - 1 : index;
            color = Color.Empty;
            if (this.workbook == null || i < 0 || i >= this.workbook.fontList.Count)
            {
                return null;
            }
            color = Utilities.ColorFromIndex((short)this.workbook.fontColorList[i], 255, this.workbook.palette);
            return (Font)this.workbook.fontList[i];
        }

        /// <summary>The FONT index of a font of the workbook with that colour; 0 (the default font) for another. Written, the index the binary writer gives it.</summary>
        public int GetFontIndex(Font font, Color color)
        {
            if (this.fontIndex != null)
            {
                return this.fontIndex(font, color);
            }
            for (int i = 0; this.workbook != null && i < this.workbook.fontList.Count; i++)
            {
                Color fontColor;
                if (font.Equals(this.GetFont(i > 3 ? i + 1 : i, out fontColor)) && color == fontColor)
                {
                    return i > 3 ? i + 1 : i;
                }
            }
            return 0;
        }

        /// <summary>A built-in format index, or one of the workbook's FORMAT records.</summary>
        public string GetNumberFormat(short index)
        {
            string code = ChartFormat2.ToFormatCode(index);
            return code ?? (this.workbook != null ? (string)this.workbook.formatTable[index] : null);
        }

        /// <summary>The index of a built-in or workbook number format; -1 for another.</summary>
        public int GetNumberFormatIndex(string formatCode)
        {
            for (short i = 0; i < 50; i++)
            {
                if (ChartFormat2.ToFormatCode(i) == formatCode)
                {
                    return i;
                }
            }
            if (this.workbook == null)
            {
                return -1;
            }
            foreach (System.Collections.DictionaryEntry entry in this.workbook.formatTable)
            {
                if ((string)entry.Value == formatCode)
                {
                    return (short)entry.Key;
                }
            }
            return -1;
        }
    }
}
