using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// The charts of a sheet in its substream: the drawing of the sheet (one drawing record a
    /// chart, holding its shape, the first also opening the drawing and its shape group), each
    /// followed by the chart's OBJ record and its chart substream; the drawing group of the
    /// workbook counts the drawings and shapes written.
    /// </summary>
    internal partial class BiffWriter
    {
        /// <summary>EMU per pixel (at 96 dpi) and per twip.</summary>
        private const int EmuPerPixel = 9525;
        private const int EmuPerTwip = 635;

        /// <summary>The drawings and shapes written so far; null until a sheet has one.</summary>
        private DrawingGroupBuilder drawingGroupBuilder;

        /// <summary>
        /// Writes the charts the host's chart writer gives for the sheet, placed on the cells of
        /// their anchors; a chart the host gives no anchor for is not written.
        /// </summary>
        private void WriteCharts(short sheet, MemoryStream ms, ArrayList rows, ArrayList columns)
        {
            JalneFenChartWriter charts = Host.ExcelChartWriter;
            if (charts == null)
                return;
            short count = charts.ExcelGetChartCount(sheet);
            List<short> indexes = new List<short>();
            List<ExcelShape> shapes = new List<ExcelShape>();
            for (short i = 0; i < count; i++)
            {
                string name;
                CT_TwoCellAnchor anchor;
                charts.ExcelGetChartAnchor(sheet, i, out name, out anchor);
                if (anchor == null)
                    continue;
                indexes.Add(i);
                shapes.Add(GetChartShape(shapes.Count, name, anchor, rows, columns));
            }
            if (shapes.Count == 0)
                return;

            if (drawingGroupBuilder == null)
                drawingGroupBuilder = new DrawingGroupBuilder();
            int drawing = drawingGroupBuilder.DrawingCount++;
            drawingGroupBuilder.ShapeCount += shapes.Count + 1;
            drawingGroupBuilder.AddIdclEntry(drawing + 1, shapes.Count + 1);
            ShapeDrawingBuilder builder = new ShapeDrawingBuilder(drawingGroupBuilder);
            builder.SetShapes(shapes.ToArray());
            List<IBiff8Structure> objects = new List<IBiff8Structure>();
            OfficeArtDgContainer container = builder.BuildDrawingContainer(drawing, objects, new List<IBiff8Structure>(), Host as ISupportedProduct);

            MemoryStream data = new MemoryStream();
            container.Write(new BinaryWriter(data));
            byte[] bytes = data.ToArray();
            // The shape containers follow the patriarch in the group: the first drawing record
            // runs to the end of the first chart's shape, each next one holds one shape.
            IOfficeDrawingStructure[] blocks = container.groupShape.rgfb;
            int start = 0;
            int end = bytes.Length;
            for (int i = 2; i < blocks.Length; i++)
                end -= ((IBiff8Structure)blocks[i]).Size;
            for (int i = 0; i < shapes.Count; i++)
            {
                int length = end - start;
                WriteRecord(ms, BiffRec.MSODRAWING, w => w.Write(bytes, start, length));
                BiffWriter2.WriteStructureTo(objects[i], ms);
                ChartSubstream chart = new ChartSubstream(sheet, indexes[i], ChartSheetType.EmbeddedChartSheet, charts, shapes[i]);
                chart.WriteRecords(charts);
                foreach (IBiff8Structure record in chart.GetAllStructures())
                    BiffWriter2.WriteStructureTo(record, ms);
                start = end;
                if (i + 2 < blocks.Length)
                    end += ((IBiff8Structure)blocks[i + 2]).Size;
            }
        }

        /// <summary>
        /// The shape of a chart on the sheet: a host control shape with its name, placed by the
        /// cells of its anchor, the offsets into them as fractions of the cells' widths and
        /// heights, moving and sizing with the cells as the anchor says.
        /// </summary>
        private ExcelShape GetChartShape(int number, string name, CT_TwoCellAnchor anchor, ArrayList rows, ArrayList columns)
        {
            ExcelChartShape shape = new ExcelChartShape();
            shape.Id = ExcelShape.ROOT_SPGR_ID + number + 1;
            shape.Type = ShapeType.HOST_CONTROL;
            shape.ChartName = name;
            shape.Anchor = anchor.editAs == ST_EditAs.twoCell ? AnchorProperties.MOVE_AND_SIZE_WITH_CELLS
                : anchor.editAs == ST_EditAs.oneCell ? AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS
                : AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS;
            if (anchor.clientData != null)
            {
                shape.PrintObject = anchor.clientData.fPrintsWithSheet;
                shape.Locked = anchor.clientData.fLocksWithSheet;
            }
            shape.Left_New = anchor.from.col;
            shape.LeftOffset = anchor.from.colOff / (double)AxisSizeEmu(columns, anchor.from.col, false);
            shape.Top_New = anchor.from.row;
            shape.TopOffset = anchor.from.rowOff / (double)AxisSizeEmu(rows, anchor.from.row, true);
            shape.Right_New = anchor.to.col;
            shape.RightOffset = anchor.to.colOff / (double)AxisSizeEmu(columns, anchor.to.col, false);
            shape.Bottom_New = anchor.to.row;
            shape.BottomOffset = anchor.to.rowOff / (double)AxisSizeEmu(rows, anchor.to.row, true);
            shape.Left = shape.Left_New + shape.LeftOffset;
            shape.Top = shape.Top_New + shape.TopOffset;
            shape.Right = shape.Right_New + shape.RightOffset;
            shape.Bottom = shape.Bottom_New + shape.BottomOffset;
            return shape;
        }

        /// <summary>
        /// The width of a column (pixels) or height of a row (twips) in EMU, from the sheet's
        /// column or row information, else the sheet default.
        /// </summary>
        private long AxisSizeEmu(ArrayList blocks, int index, bool rows)
        {
            foreach (RowBlock block in blocks)
            {
                if (block._first <= index && index <= (rows ? block._first : block._last) && block._size > 0)
                    return (long)block._size * (rows ? EmuPerTwip : EmuPerPixel);
            }
            return rows ? (long)defaultColumnFormat * EmuPerTwip : (long)defaultColumnWidth * columnWidthUnit * EmuPerPixel;
        }

        /// <summary>The drawing group of the workbook when a sheet has a drawing; null otherwise.</summary>
        private OfficeArtDggContainer BuildDrawingGroup()
        {
            drawingGroup = drawingGroupBuilder != null ? drawingGroupBuilder.BuildDrawingContainer() : null;
            return drawingGroup;
        }
    }
}
