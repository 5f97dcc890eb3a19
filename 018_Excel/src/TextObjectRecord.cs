/*
 * Collects a TXO record and the CONTINUE records that follow it as children, and records how many
 * list entries were consumed so DrawingObjectRecords can step past them. ReadChart and
 * WriteRecords do nothing.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class TextObjectRecord : ChartRecordBase
{
    public TextObjectRecord(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        IBiff8Structure structure = rst[index];
        // Returns 0 if index is past the end or the entry is not TXO. It also returns 0 if the
        // entry has the TXO type but is not a TXO instance, because the CONTINUE loop then sees
        // the TXO entry and stops at once.
        if (structure.Type == BiffRec.TXO)
        {
            if (structure is TXO)
            {
                TXO txo = (TXO) structure;
                this.Children.Add(this.WrapRecord(txo));
                num++;
                structure = rst[index + num];
            }
            while (structure.Type == BiffRec.CONTINUE)
            {
                // CONTINUE entries may already be parsed as TXO_Continue1 or TxORuns, and those
                // are wrapped unchanged. Any other CONTINUE is taken as raw bytes and parsed into
                // a Continue. Each kind counts as one entry.
                if (structure is TXO_Continue1)
                {
                    TXO_Continue1 qquu = (TXO_Continue1) structure;
                    this.Children.Add(this.WrapRecord(qquu));
                }
                else if (structure is TxORuns)
                {
                    TxORuns runs = (TxORuns) structure;
                    this.Children.Add(this.WrapRecord(runs));
                }
                else
                {
                    UndefinedBiff8Structure structure2 = (UndefinedBiff8Structure) structure;
                    Continue continue2 = new Continue(structure2.Size);
                    getReader = new BinaryReader(new MemoryStream(structure2.Bytes));
                    continue2.Read(getReader);
                    this.Children.Add(this.WrapRecord(continue2));
                }
                num++;
                structure = rst[index + num];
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
