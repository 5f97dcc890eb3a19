using System.Collections.Generic;
using FarPoint.Excel;

/// <summary>
/// A block of chart records that knows its own layout: a subclass reads its records from the
/// list of records of the chart substream (ReadRecords, called from its constructor, returns
/// how many it consumed, kept in consumedCount), hands what they hold to a chart reader (ReadChart), and
/// builds its records again from a chart writer (WriteRecords).
/// </summary>
internal abstract class ChartRecordBase : ChartContainer
{
    /// <summary>How many records of the list this block consumed; 0 when it found none.</summary>
    protected int consumedCount;

    /// <summary>Set when the chart came with drawing (MSODRAWING) records, whose colours take precedence.</summary>
    protected bool hasDrawingRecords;

    /// <summary>A block to be filled by WriteRecords; it takes the drawing flag of its parent block.</summary>
    protected ChartRecordBase(ChartContainer parent)
        : base(parent)
    {
        if (parent is ChartRecordBase)
        {
            this.hasDrawingRecords = ((ChartRecordBase)parent).hasDrawingRecords;
        }
    }

    /// <summary>
    /// The subclass reads the records itself, from startIndex, in its constructor; the block takes
    /// the drawing flag of its parent block.
    /// </summary>
    protected ChartRecordBase(ChartContainer parent, List<IBiff8Structure> records, int startIndex)
        : base(parent)
    {
        if (parent is ChartRecordBase)
        {
            this.hasDrawingRecords = ((ChartRecordBase)parent).hasDrawingRecords;
        }
    }

    protected ChartRecordBase(ChartContainer parent, List<IBiff8Structure> records, int startIndex, bool isMSOFound)
        : base(parent)
    {
        this.hasDrawingRecords = isMSOFound;
    }

    /// <summary>How many records this block consumed when it was read.</summary>
    public int RecordCount
    {
        get { return this.consumedCount; }
    }

    /// <summary>Reads the block from records at startIndex; returns how many records it consumed.</summary>
    protected abstract int ReadRecords(List<IBiff8Structure> records, int startIndex);

    /// <summary>Hands what the block holds to the chart reader.</summary>
    public abstract void ReadChart(JalneFenChartReader reader);

    /// <summary>Fills the block with records built from what the chart writer gives.</summary>
    public abstract void WriteRecords(JalneFenChartWriter writer);

    /// <summary>Wraps one record as a child node of this block.</summary>
    protected ChartItem WrapRecord(IBiff8Structure record)
    {
        return new RecordWrapper(this, record);
    }

    /// <summary>The index of the first record of the given type at or after start, or -1.</summary>
    protected int FindRecord(List<IBiff8Structure> records, int start, BiffRec type)
    {
        for (int i = start; i < records.Count; i++)
        {
            if (records[i].Type == type)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>Whether a record of the given type is among the count records from start.</summary>
    protected bool ContainsRecord(List<IBiff8Structure> records, int start, int count, BiffRec type)
    {
        for (int i = start; i < start + count && i < records.Count; i++)
        {
            if (records[i].Type == type)
            {
                return true;
            }
        }
        return false;
    }
}
