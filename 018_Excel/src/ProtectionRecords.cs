/*
 * Reads the protection block of a chart sheet and applies its lock flag when the chart is read.
 * When writing, it adds a Protect record only if the workbook reports protection for the sheet.
 * PROTECT, SCENPROTECT, OBJPROTECT and PASSWORD are matched in that order, and each is optional.
 */
using FarPoint.Excel;
using System;
using System.Collections.Generic;
using System.IO;

internal class ProtectionRecords : ChartRecordBase
{
    public ProtectionRecords(ChartContainer rec, List<IBiff8Structure> rst, int index)
        : base(rec, rst, index)
    {
        this.consumedCount = ReadRecords(rst, index);
    }

    /// <summary>
    /// Creates an empty container for writing, and WriteRecords fills Children.
    /// </summary>
    public ProtectionRecords(ChartContainer rec)
        : base(rec)
    {
    }

    /// <summary>
    /// Only PROTECT becomes a child. SCENPROTECT, OBJPROTECT and PASSWORD are parsed and counted so
    /// the returned count covers the whole block. For example, PROTECT, PASSWORD, then another
    /// record returns 2.
    /// </summary>
    protected override int ReadRecords(List<IBiff8Structure> rst, int index)
    {
        int num = 0;
        if (index >= rst.Count)
        {
            return num;
        }
        BinaryReader getReader = null;
        UndefinedBiff8Structure structure = (UndefinedBiff8Structure) rst[index];
        if (structure.Type == BiffRec.PROTECT)
        {
            Protect protect = new Protect();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            protect.Read(getReader);
            this.Children.Add(this.WrapRecord(protect));
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.SCENPROTECT)
        {
            ScenarioProtect s = new ScenarioProtect();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            s.Read(getReader);
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.OBJPROTECT)
        {
            ObjProtect s = new ObjProtect();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            s.Read(getReader);
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (structure.Type == BiffRec.PASSWORD)
        {
            Password s = new Password();
            getReader = new BinaryReader(new MemoryStream(structure.Bytes));
            s.Read(getReader);
            num++;
            structure = (UndefinedBiff8Structure) rst[index + num];
        }
        if (getReader != null)
        {
            getReader.Close();
        }
        return num;
    }

    /// <summary>
    /// Embedded chart sheets are skipped. Otherwise each Protect child passes its fLock to
    /// rec.BiffRead for this sheet, and other children are ignored.
    /// </summary>
    public override void ReadChart(JalneFenChartReader rec)
    {
        if (this.ChartSheetKind == ChartSheetType.EmbeddedChartSheet)
        {
            return;
        }
        foreach (ChartItem child in this.Children)
        {
            if (child is ChartRecordItem)
            {
                ChartRecordItem childRecord = child as ChartRecordItem;
                IBiff8Structure record = childRecord.Structure;
                switch (record.Type)
                {
                    case BiffRec.PROTECT:
                    {
                        Protect protect = record as Protect;
                        rec.BiffRead.ExcelSetProtect(this.SheetIndex, protect.fLock);
                        break;
                    }
                    default:
                        break;
                }
            }
        }
    }

    public override void WriteRecords(JalneFenChartWriter rec)
    {
        // Only a standalone chart sheet gets a Protect record. ExcelGetProtect fills isLocked
        // through ref. A false return means no record is added, so an unprotected sheet writes
        // nothing here.
        if (this.ChartSheetKind == ChartSheetType.ChartSheet)
        {
            bool isLocked = false;
            if (rec.BiffWrite.ExcelGetProtect(this.SheetIndex, ref isLocked))
            {
                Protect protect = new Protect();
                protect.fLock = isLocked;
                this.Children.Add(this.WrapRecord(protect));
            }
        }
    }
}
