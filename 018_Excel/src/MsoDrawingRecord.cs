/*
 * Reads one MSODRAWING record and the CONTINUE records directly after it, wrapping each as a child
 * item, and stores the number consumed. DrawingObjectRecords uses that count to step over the
 * group. ReadChart and WriteRecords do nothing.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class MsoDrawingRecord : ChartRecordBase
{
    public MsoDrawingRecord(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    /// <summary>
    /// Returns 0 when index is past the end or the entry is not MSODRAWING. Otherwise it returns 1
    /// plus each following CONTINUE. For example, MSODRAWING, CONTINUE, CONTINUE, OBJ yields 3.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        IBiff8Structure structure = rst[index];
        if (structure.Type == BiffRec.MSODRAWING)
        {
            UndefinedBiff8Structure structure2 = (UndefinedBiff8Structure) rst[index];
            MsoDrawing drawing = new MsoDrawing(structure2.Size);
            getReader = new BinaryReader(new MemoryStream(structure2.Bytes));
            drawing.Read(getReader);
            this.Children.Add(this.WrapRecord(drawing));
            num++;
            // The loop stops at the first entry that is not CONTINUE and leaves that entry for the
            // caller.
            for (structure = rst[index + num]; structure.Type == BiffRec.CONTINUE; structure = rst[index + num])
            {
                structure2 = (UndefinedBiff8Structure) rst[index + num];
                Continue continue2 = new Continue(structure2.Size);
                getReader = new BinaryReader(new MemoryStream(structure2.Bytes));
                continue2.Read(getReader);
                num++;
                this.Children.Add(this.WrapRecord(continue2));
            }
        }
        if (getReader != null)
        {
            getReader.Close();
        }
        return num;
    }

    public override void ReadChart(JalneFenChartReader rec)
    {
    }

    public override void WriteRecords(JalneFenChartWriter rec)
    {
    }
}
