using System;
using System.IO;
using System.Collections.Generic;
using FarPoint.Excel;

/// <summary>
/// Window view records of a chart sheet.
/// </summary>
internal class WindowViewRecords : ChartRecordBase
{
	#region Constructor

	/// <summary>
    /// Initialization constructor
	/// </summary>
	/// <param name="excel">Excel object</param>
    /// <param name="str">Biff8 structure list</param>
	/// <param name="i">Offset</param>
    public WindowViewRecords(ChartContainer excel, List<IBiff8Structure> str, int i)
		: base(excel, str, i)
	{
        // The returned count tells the caller how many window view records to skip.
        consumedCount = ReadRecords(str, i);
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="excel">Excel object</param>
	public WindowViewRecords(ChartContainer excel)
		: base(excel)
	{
	}

    #endregion

    #region Reader

    /// <summary>
    /// Read
    /// </summary>
    /// <param name="data">Biff8 structure list</param>
    /// <param name="i">Offset</param>
    /// <returns>Offset</returns>
    protected override int ReadRecords(List<IBiff8Structure> data, int i)
    {
        // Counts one record for each window view record found, in the order WINDOW2, PLV, SCL,
        // PANE, then any number of SELECTION records.
        int o = 0;
        // FB 26522
        if (i > data.Count)
            return o;
        BinaryReader r = null;
        UndefinedBiff8Structure undefined = null;


        // Read Window2

        int index = FindRecord(data, i + o, BiffRec.WINDOW2);
        // Only WINDOW2 is decoded and stored, sized from the record's own length.
        if (index != -1)
        {
            undefined = (UndefinedBiff8Structure)data[index];

            r = new BinaryReader(new MemoryStream(undefined.Bytes));
            WindowOptions w = new WindowOptions(undefined.Size);
            w.Read(r);
            this.Children.Add(WrapRecord(w));
            ++o;
        }

        // Read Plv

        index = FindRecord(data, i + o, BiffRec.PLV);
        // PLV, SCL and PANE are counted but not decoded.
        if (index != -1)
        {
            ++o;
        }

        // Read Scl

        index = FindRecord(data, i + o, BiffRec.SCL);
        if (index != -1)
        {
            ++o;
        }

        // Read Pane

        index = FindRecord(data, i + o, BiffRec.PANE);
        if (index != -1)
        {
            ++o;
        }

        // Read Selection

        index = FindRecord(data, i + o, BiffRec.SELECTION);

        // Every SELECTION record found is counted until the search returns -1.
        while (index != -1)
        {
            ++o;
            index = FindRecord(data, i + o, BiffRec.SELECTION);
        }

        if (r != null)
        {
            r.Close();
        }

        return o;
    }
    #endregion

    #region Writer

    /// <summary>
    /// Read
    /// </summary>
	/// <param name="chartWriter">reader</param>
    public override void ReadChart(JalneFenChartReader chartWriter)
    {
        // Reading through a chart reader is not supported; this always throws a localized message.
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }

    /// <summary>
    /// Write
    /// </summary>
    /// <param name="chartWriter">writer</param>
    public override void WriteRecords(JalneFenChartWriter chartWriter)
    {
        // Writing is not supported for this record group; this always throws.
        throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.MethodNotImplemented"));
    }
    #endregion

}
