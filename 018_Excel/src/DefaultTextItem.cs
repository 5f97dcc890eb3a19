/*
 * Reads and rebuilds one chart default-text block. ReadRecords parses an optional run of records
 * from the flat record list into Children: a data-label extension, a start marker, the
 * default-text record, a nested text block and an end marker. The nested TextRecord does the
 * detailed label parsing. ReadChart copies one value out of that nested block into DataPointIndex.
 * WriteRecords goes the other way: it appends a default-text record whose id comes from
 * SeriesIndex, then a TextRecord marked as default text whose font index comes from
 * DataPointIndex.
 */
using System;
using System.IO;
using System.Collections.Generic;
using FarPoint.Excel;

internal class DefaultTextItem : ChartRecordBase
{
    /// <summary>
    /// Both indexes start at 0. SeriesIndex is used only when writing, while DataPointIndex is
    /// filled by ReadChart and written back by WriteText.
    /// </summary>
    int nSeriesIndex, nDataPointIndex;

    public int SeriesIndex
	{
        get { return this.nSeriesIndex; }
        set { this.nSeriesIndex = value; }
    }

    public int DataPointIndex
    {
        get { return this.nDataPointIndex; }
        set { this.nDataPointIndex = value; }
    }

	public DefaultTextItem(ChartContainer chartSheet, List<IBiff8Structure> recs, int idx)
		: base(chartSheet, recs, idx)
	{
		this.consumedCount = this.ReadRecords(recs, idx);
	}

    public DefaultTextItem(ChartContainer chartSheet)
		: base(chartSheet)
	{
	}

	protected override int ReadRecords(List<IBiff8Structure> recs, int idx)
	{
		// Each record type is optional, but when present it must come in the fixed order tested
		// below, and a record that does not match falls through to the next test. The return value
		// is the number of records consumed: for example, DEFAULTTEXT, then a 4-record TEXT block,
		// then ENDOBJECT gives 6.
		int size = 0;
		// An index past the end consumes nothing and returns 0.
		if (idx >= recs.Count)
			return size;

		BinaryReader br = null;
		// Every record is expected to be an UndefinedBiff8Structure holding raw bytes; the cast
		// throws otherwise.
		UndefinedBiff8Structure usr = (UndefinedBiff8Structure)recs[idx + size];

        if (usr.Type == BiffRec.DATALABEXT)
        {
            DataLabExt dataLabExt = new DataLabExt();
            br = new BinaryReader(new MemoryStream(usr.Bytes));
            dataLabExt.Read(br);

            Children.Add(WrapRecord(dataLabExt));
            size++;
            usr = (UndefinedBiff8Structure)recs[idx + size];
        }

        if (usr.Type == BiffRec.STARTOBJECT)
        {
            StartObject startClickableObject = new StartObject();
            br = new BinaryReader(new MemoryStream(usr.Bytes));
            startClickableObject.Read(br);

            Children.Add(WrapRecord(startClickableObject));
            size++;
            usr = (UndefinedBiff8Structure)recs[idx + size];
        }

        if (usr.Type == BiffRec.DEFAULTTEXT)
        {
            DefaultText defaultText = new DefaultText();
            br = new BinaryReader(new MemoryStream(usr.Bytes));
            defaultText.Read(br);

            Children.Add(WrapRecord(defaultText));
            size++;
            usr = (UndefinedBiff8Structure)recs[idx + size];
        }

        if (usr.Type == BiffRec.TEXT)
        {
            // The TEXT block spans several records, so the nested reader reports how many it took
            // and size advances by that count rather than by one; a block reporting 0 records is
            // not added.
            TextRecord textRecord = new TextRecord(this, recs, idx + size);
            if (textRecord.RecordCount > 0)
            {
                size += textRecord.RecordCount;
                Children.Add(textRecord);
            }
            usr = (UndefinedBiff8Structure)recs[idx + size];
        }

        if (usr.Type == BiffRec.ENDOBJECT)
        {
            EndObject endObject = new EndObject(usr.Size);
            br = new BinaryReader(new MemoryStream(usr.Bytes));
            endObject.Read(br);

            Children.Add(WrapRecord(endObject));
            size++;
        }

        if (br != null)
			br.Close();

		return size;
	}

	public override void ReadChart(JalneFenChartReader chartReader)
	{
        foreach (ChartItem krs in Children)
        {
            if (krs is ChartContainer)
            {
                if (krs is TextRecord)
                {
                    TextRecord textRecord = krs as TextRecord;
                    textRecord.ReadChart(chartReader);
                    // The font index found in the text block, from FONTX or the first ALRUNS run,
                    // is kept as DataPointIndex, and WriteText writes it back as the same default
                    // index.
                    this.nDataPointIndex = textRecord.Format.DefaultIndex;
                }
            }
        }
	}

	public override void WriteRecords(JalneFenChartWriter chartWriter)
	{
        // Children receives the DEFAULTTEXT record before the TEXT block, which is the order
        // ReadRecords accepts.
        WriteDefaultText();
        WriteText(chartWriter);
    }

    private void WriteDefaultText()
    {
        DefaultText defaultText = new DefaultText();
        defaultText.id = (ushort)this.nSeriesIndex;

        this.Children.Add(WrapRecord(defaultText));
    }

    private void WriteText(JalneFenChartWriter chartWriter)
    {
        TextRecord textRecord = new TextRecord(this);
        // Setting IsDefaultText makes TextRecord.Write emit its block even though this new format
        // has no formula text, and marks the series-value record to be kept unlinked.
        textRecord.IsDefaultText = true;

        textRecord.Format = new CellTextFormat();
        textRecord.Format.DefaultIndex = (short)nDataPointIndex;

        textRecord.WriteRecords(chartWriter);

        Children.Add(textRecord);
    }
}
