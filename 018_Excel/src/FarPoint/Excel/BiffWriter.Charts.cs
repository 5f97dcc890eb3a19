using System.Collections.Generic;
using System.IO;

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
        /// <summary>The drawings and shapes written so far; null until a sheet has one.</summary>
        private DrawingGroupBuilder drawingGroupBuilder;

        /// <summary>
        /// Writes the charts of the sheet: the host gives their shapes, each chart is found by its
        /// name among the charts of the host's chart writer and written from it.
        /// </summary>
        private void WriteCharts(short sheet, MemoryStream ms)
        {
            JalneFenChartWriter charts = Host.ExcelChartWriter;
            JalneFenBiffWrite3 host = Host as JalneFenBiffWrite3;
            if (charts == null || host == null)
                return;
            List<ExcelChartShape> shapes = host.ExcelGetChartShape(sheet);
            if (shapes == null || shapes.Count == 0)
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
                short index = charts.ExcelGetChartIndex(sheet, shapes[i].ChartName);
                ChartSubstream chart = new ChartSubstream(sheet, index, ChartSheetType.EmbeddedChartSheet, charts, shapes[i], ChartFontIndex);
                chart.WriteRecords(charts);
                foreach (IBiff8Structure record in chart.GetAllStructures())
                    BiffWriter2.WriteStructureTo(record, ms);
                start = end;
                if (i + 2 < blocks.Length)
                    end += ((IBiff8Structure)blocks[i + 2]).Size;
            }
        }

        /// <summary>The drawing group of the workbook when a sheet has a drawing; null otherwise.</summary>
        private OfficeArtDggContainer BuildDrawingGroup()
        {
            drawingGroup = drawingGroupBuilder != null ? drawingGroupBuilder.BuildDrawingContainer() : null;
            return drawingGroup;
        }
    }
}
