using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// The charts, shapes and notes of a sheet in its substream: the drawing of the sheet (one drawing
    /// record a shape, the first also opening the drawing and its shape group), each followed by
    /// the shape's OBJ record and the chart substream or the shape's text; the drawing group of
    /// the workbook counts the drawings and shapes written and keeps the pictures.
    /// </summary>
    internal partial class BiffWriter
    {
        /// <summary>The drawings and shapes written so far; null until a sheet has one.</summary>
        private DrawingGroupBuilder drawingGroupBuilder;

        /// <summary>
        /// Writes the charts, shapes, pictures and notes of the sheet: the host gives their shapes,
        /// each chart is found by its name among the charts of the host's chart writer and written
        /// from it, a shape's text box follows its OBJ record with its TXO records; the NOTE
        /// records close the drawing.
        /// </summary>
        private void WriteCharts(short sheet, MemoryStream ms)
        {
            JalneFenChartWriter charts = Host.ExcelChartWriter;
            JalneFenBiffWrite3 host = Host as JalneFenBiffWrite3;
            List<ExcelShape> shapes = new List<ExcelShape>();
            List<ExcelChartShape> chartShapes = charts != null && host != null ? host.ExcelGetChartShape(sheet) : null;
            if (chartShapes != null)
                shapes.AddRange(chartShapes);
            ExcelShape[] drawn = Host is JalneFenBiffWrite4 ? ((JalneFenBiffWrite4)Host).ExcelGetExcelShape(sheet) : null;
            if (drawn != null)
                shapes.AddRange(drawn);
            ExcelShape[] cells = Host is JalneFenBiffWrite5 ? ((JalneFenBiffWrite5)Host).ExcelGetImageCellAsShape(sheet) : null;
            if (cells != null)
                shapes.AddRange(cells);
            ExcelShape[] notes = Host.ExcelGetNoteAsShape(sheet) ?? new ExcelShape[0];
            shapes.AddRange(notes);
            if (shapes.Count == 0)
                return;

            if (drawingGroupBuilder == null)
                drawingGroupBuilder = new DrawingGroupBuilder();
            for (int i = 0; i < shapes.Count; i++)
            {
                // The drawing numbers its shapes on from the patriarch (its spidCur counts them so).
                shapes[i].Id = ExcelShape.ROOT_SPGR_ID + i + 1;
                // A picture goes once into the blip store of the drawing group, where its shape finds
                // it; an image cell's picture goes in for its cell, by which its shape finds it.
                if (shapes[i].Image != null && (shapes[i].ConvertedFromImageCellType || drawingGroupBuilder.FindImage(shapes[i].Image) < 0))
                    drawingGroupBuilder.AddImage(shapes[i].Image, 1, new Dictionary<System.Drawing.Image, ExcelShape> { { shapes[i].Image, shapes[i] } });
            }
            int drawing = drawingGroupBuilder.DrawingCount++;
            drawingGroupBuilder.ShapeCount += shapes.Count + 1;
            drawingGroupBuilder.AddIdclEntry(drawing + 1, shapes.Count + 1);
            // The text runs of a shape find their font in the FONT table (indexes 0 to 3 the default font).
            drawingGroupBuilder.Groups = new ArrayList();
            drawingGroupBuilder.Links = new ArrayList();
            for (int i = 0; i < fonts.Count; i++)
            {
                for (int n = i == 0 ? 4 : 1; n > 0; n--)
                {
                    drawingGroupBuilder.Groups.Add(fonts[i].Font);
                    drawingGroupBuilder.Links.Add(fonts[i].Color);
                }
            }
            ShapeDrawingBuilder builder = new ShapeDrawingBuilder(drawingGroupBuilder);
            builder.SetShapes(shapes.ToArray());
            List<IBiff8Structure> objects = new List<IBiff8Structure>();
            List<IBiff8Structure> texts = new List<IBiff8Structure>();
            OfficeArtDgContainer container = builder.BuildDrawingContainer(drawing, objects, texts, Host as ISupportedProduct);

            MemoryStream data = new MemoryStream();
            container.Write(new BinaryWriter(data));
            byte[] bytes = data.ToArray();
            // The shape containers follow the patriarch in the group: the first drawing record
            // runs to the end of the first shape, each next one holds one shape; a shape's text box
            // record ends it and goes in a drawing record of its own after the OBJ record.
            IOfficeDrawingStructure[] blocks = container.groupShape.rgfb;
            int start = 0;
            int end = bytes.Length;
            int text = 0;
            for (int i = 2; i < blocks.Length; i++)
                end -= blocks[i].Size;
            for (int i = 0; i < shapes.Count; i++)
            {
                OfficeArtClientTextbox textbox = ((OfficeArtSpContainer)blocks[i + 1]).clientTextbox;
                int textStart = textbox != null ? end - textbox.Size : end;
                WriteRecord(ms, BiffRec.MSODRAWING, w => w.Write(bytes, start, textStart - start));
                BiffWriter2.WriteStructureTo(objects[i], ms);
                if (textbox != null)
                {
                    WriteRecord(ms, BiffRec.MSODRAWING, w => w.Write(bytes, textStart, end - textStart));
                    BiffWriter2.WriteStructureTo(texts[text++], ms);
                    while (text < texts.Count && texts[text].Type == BiffRec.CONTINUE)
                        BiffWriter2.WriteStructureTo(texts[text++], ms);
                }
                if (shapes[i] is ExcelChartShape)
                {
                    ExcelChartShape shape = (ExcelChartShape)shapes[i];
                    short index = charts.ExcelGetChartIndex(sheet, shape.ChartName);
                    ChartSubstream chart = new ChartSubstream(sheet, index, ChartSheetType.EmbeddedChartSheet, charts, shape, ChartFontIndex);
                    chart.WriteRecords(charts);
                    foreach (IBiff8Structure record in chart.GetAllStructures())
                        BiffWriter2.WriteStructureTo(record, ms);
                }
                start = end;
                if (i + 2 < blocks.Length)
                    end += blocks[i + 2].Size;
            }
            foreach (ExcelNoteShape note in notes)
            {
                WriteRecord(ms, BiffRec.NOTE, w =>
                {
                    w.Write((ushort)note.Row);
                    w.Write((ushort)note.Column);
                    w.Write((ushort)(note.Show ? 0x0002 : 0));
                    w.Write((ushort)note.GetObjectId());
                    // No author: an empty string, then the unused byte.
                    w.Write((ushort)0);
                    w.Write((byte)0);
                    w.Write((byte)0);
                });
            }
        }

        /// <summary>
        /// Writes the drawing group of the workbook when a sheet has a drawing: a drawing group
        /// record, continued in CONTINUE records past the 8224 bytes a record body holds.
        /// </summary>
        private void WriteDrawingGroup(MemoryStream ms)
        {
            OfficeArtDggContainer drawings = BuildDrawingGroup();
            if (drawings == null)
                return;
            MemoryStream data = new MemoryStream();
            drawings.Write(new BinaryWriter(data));
            byte[] bytes = data.ToArray();
            for (int start = 0; start < bytes.Length; start += 8224)
            {
                int offset = start;
                WriteRecord(ms, offset == 0 ? BiffRec.MSODRAWINGGROUP : BiffRec.CONTINUE, w => w.Write(bytes, offset, System.Math.Min(8224, bytes.Length - offset)));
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
