using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using FarPoint.Excel;

/// <summary>
/// Cell data of a chart sheet.
/// </summary>
internal class SheetCellData : ChartRecordBase
{
	#region Fields

    private Dictionary<int, List<double>> _nums; //FB 26522 for displaying Numeric DataChart
    private Dictionary<int, List<double>> _numLogData; //FB 26522 for displaying Numeric Log DataChart
    private Dictionary<int, List<string>> _strings; //FB 26522 for displaying Text DataChart
    private Dictionary<int, List<double>> _dates; //FB 26522 for displaying Date DataChart

	#endregion

	#region Properties

	/// <summary>
	/// Number dictionary
	/// </summary>
    public Dictionary<int, List<double>> FirstValues
    {
        get { return _nums; }
        set { _nums = value; }
    }

	/// <summary>
	/// Number log dictionary
	/// </summary>
    public Dictionary<int, List<double>> ThirdValues
    {
        get { return _numLogData; }
        set { _numLogData = value; }
    }

	/// <summary>
	/// String dictionary
	/// </summary>
    public Dictionary<int, List<string>> StringValues
    {
        get { return _strings; }
        set { _strings = value; }
    }

	/// <summary>
	/// Date dictionary
	/// </summary>
    public Dictionary<int, List<double>> SecondValues
    {
        get { return _dates; }
        set { _dates = value; }
    }

	#endregion

    #region Constructor

	/// <summary>
    /// Initialization constructor
	/// </summary>
	/// <param name="excel">Excel object</param>
    /// <param name="str">Biff8 structure list</param>
	/// <param name="i">Offset</param>
    public SheetCellData(ChartContainer excel, List<IBiff8Structure> str, int i)
		: base(excel, str, i)
	{
        _nums = new Dictionary<int, List<double>>();
        _numLogData = new Dictionary<int, List<double>>();
        _strings = new Dictionary<int, List<string>>();
        _dates = new Dictionary<int, List<double>>();
        // The dictionaries must exist before parsing, because ParseRecords fills them. The
        // returned count tells the caller how many records were consumed.
        consumedCount = ReadRecords(str, i);
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="excel">Excel object</param>
	public SheetCellData(ChartContainer excel)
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
        // Counts the records consumed from position i. The method returns it at every exit so the
        // caller can skip past them.
        int o = 0;
        // FB 26522
        if (i > data.Count)
            return o;
        BinaryReader r = null;
        // The record at i must be an UndefinedBiff8Structure; any other type throws here, outside
        // any try block.
        UndefinedBiff8Structure undefined = (UndefinedBiff8Structure)data[i];

        // Read Dimension
        if (undefined.Type == BiffRec.DIMENSIONS)
        {
            r = new BinaryReader(new MemoryStream(undefined.Bytes));
            Dimensions dimesion = new Dimensions();
            dimesion.Read(r);
            this.Children.Add(WrapRecord(dimesion));
            ++o;

            // DIMENSIONS is optional. The record after it is the first one tested for SIINDEX.
            undefined = (UndefinedBiff8Structure)data[i + o];
        }

        // Each SIINDEX opens a section of cell records. Its numIndex picks the target: 1 numeric,
        // 2 category, 3 log. The section ends at the first record that is not NUMBER, BOOLERR,
        // BLANK or LABEL, and that record is not counted.
        while (undefined.Type == BiffRec.SIINDEX)
        {
            // Read SIIndex BiffRec
            r = new BinaryReader(new MemoryStream(undefined.Bytes));
            SIIndex siindex = new SIIndex();
            siindex.Read(r);
            this.Children.Add(WrapRecord(siindex));
            ++o; //index to next rocord
            // Stop before indexing past the end of the list, so a section can end the record list.
            if (i + o >= data.Count)
            {
                if (r != null)
                {
                    r.Close();
                }

                return o;
            }

            try
            {
                undefined = (UndefinedBiff8Structure)data[i + o]; //initialize to first Data BiffRec
            }
            catch
            {
                if (r != null)
                {
                    r.Close();
                }

                return o;
            }

            //read data till no more data to read; current BiffRec is not part of data anymore
            while (undefined.Type == BiffRec.NUMBER || undefined.Type == BiffRec.BOOLERR
                || undefined.Type == BiffRec.BLANK || undefined.Type == BiffRec.LABEL)
            {
                // Read Number
                if (undefined.Type == BiffRec.NUMBER)
                {
                    // Values are appended per column in record order. The list position becomes
                    // the row number when the series is written back.
                    r = new BinaryReader(new MemoryStream(undefined.Bytes));
                    Number number = new Number();
                    number.Read(r);
                    this.Children.Add(WrapRecord(number));
                    // add number in data dictionary
                    if (siindex.numIndex == 1) // data chart
                        AddNumber(number.CellField.Column, number.num);
                    else if (siindex.numIndex == 2) // category
                    {
                        // In a category section, only NUMBER cells feed the dates list. BOOLERR,
                        // BLANK and LABEL feed only the strings list, so the two lists for one
                        // column can differ in length. The invariant culture gives, for example,
                        // 1.5 as "1.5" whatever the machine locale.
                        AddDate(number.CellField.Column, number.num);
                        AddString(number.CellField.Column, number.num.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (siindex.numIndex == 3) // log chart
                        AddLogNumber(number.CellField.Column, number.num);
                }
                // Read BoolErr
                else if (undefined.Type == BiffRec.BOOLERR)
                {
                    r = new BinaryReader(new MemoryStream(undefined.Bytes));
                    BoolErr boolErr = new BoolErr();
                    boolErr.Read(r);
                    this.Children.Add(WrapRecord(boolErr));

                    if (siindex.numIndex == 1) // data chart
                    {
                        // bBoolErr 0x2A becomes NaN; any other value becomes 0.0. The writer turns
                        // NaN back into a SpanRecord instead of a number.
                        double b = BoolErrToDouble(boolErr.BoolOrError.bBoolErr);
                        AddNumber(boolErr.CellField.Column, b);
                    }
                    else if (siindex.numIndex == 2) // category
                    {
                        // The text comes from both flag bytes; see BoolErrToText.
                        string s = BoolErrToText(boolErr.BoolOrError.bBoolErr, boolErr.BoolOrError.fError);
                        AddString(boolErr.CellField.Column, s);
                    }
                    else if (siindex.numIndex == 3) // log chart
                        AddLogNumber(boolErr.CellField.Column, BoolErrToDouble(boolErr.BoolOrError.bBoolErr));
                }
                // Read Blank
                else if (undefined.Type == BiffRec.BLANK)
                {
                    r = new BinaryReader(new MemoryStream(undefined.Bytes));
                    Blank blank = new Blank();
                    blank.Read(r);
                    this.Children.Add(WrapRecord(blank));

                    // Blank cells still take a slot: 0.0 for numeric and log series, an empty
                    // string for category. This keeps later values at their row positions.
                    if (siindex.numIndex == 1) // data chart
                        AddNumber(blank.CellField.Column, 0.0);
                    else if (siindex.numIndex == 2) // category
                        AddString(blank.CellField.Column, string.Empty);
                    else if (siindex.numIndex == 3) // log chart
                        AddLogNumber(blank.CellField.Column, 0.0);
                }
                // Read Label
                else if (undefined.Type == BiffRec.LABEL)
                {
                    r = new BinaryReader(new MemoryStream(undefined.Bytes));
                    LabelRecord lb = new LabelRecord();
                    lb.Read(r);
                    this.Children.Add(WrapRecord(lb));
                    // Label text is parsed only in numeric and log sections, using the current
                    // culture. Text that does not parse leaves 0.0; for example "abc" gives 0.0.
                    double value = 0.0;
                    try
                    {
                        if (siindex.numIndex == 1 || siindex.numIndex == 3)
                            value = Convert.ToDouble(lb.LabelText.Text);
                    }
                    catch
                    {
                        if (double.IsNaN(value))
                            value = 0.0;
                    }
                    if (siindex.numIndex == 1) // data chart
                        AddNumber(lb.LabelCell.Column, value);
                    else if (siindex.numIndex == 2) // category
                        AddString(lb.LabelCell.Column, lb.LabelText.Text);
                    else if (siindex.numIndex == 3) // log chart
                        AddLogNumber(lb.LabelCell.Column, value);
                }

                // Move past the cell just read. If the list ends here, return the count so far.
                ++o;
                if (i + o >= data.Count)
                {
                    if (r != null)
                    {
                        r.Close();
                    }

                    return o;
                }

                try
                {
                    undefined = (UndefinedBiff8Structure)data[i + o];
                }
                catch
                {
                    if (r != null)
                    {
                        r.Close();
                    }

                    return o;
                }
            }
        } // while (undefined.Type == BiffRec.SIINDEX)

        if (r != null)
        {
            r.Close();
        }

        return o;
    }

    /// <summary>
    /// Function to convert first byte of a cell in SIIndexBiffRec in double value
    /// </summary>
    /// <param name="bBoolErr">first byte of a cell </param>
    /// <returns></returns>
    private double BoolErrToDouble(byte bBoolErr) // BOOLERR.bBoolErr
    {
        // Only 0x2A maps to NaN, which marks a gap in the series. Every other byte, including a
        // true boolean, maps to 0.0.
        if (bBoolErr == 0x2A)
        {
            return double.NaN;
        }
        else
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Function to convert second and third bytes in SIIndexBiffRec into a string value
    /// </summary>
    /// <param name="bBoolErr">second byte in cell</param>
    /// <param name="fError">third byte in cell</param>
    /// <returns></returns>
    private string BoolErrToText(byte bBoolErr, byte fError) // BOOLERR.bBoolErr: BOOLERR.fError
    {
        string s = string.Empty;
        // A second byte of 0x00 marks a boolean: "True" for a first byte of 0x01, else "False".
        // Otherwise the first byte selects an error text, and any code not listed gives "False".
        if (fError == 0x00)
        {
            s = (bBoolErr == 0x01) ? "True" : "False";
        }
        else
        {
            switch (bBoolErr)
            {
                case 0x00:
                    s = "#NULL!";
                    break;
                case 0x07:
                    s = "#DIV/0!";
                    break;
                case 0x0F:
                    s = "#VALUE!";
                    break;
                case 0x17:
                    s = "#REF!";
                    break;
                case 0x1D:
                    s = "#NAME?";
                    break;
                case 0x24:
                    s = "#NUM!";
                    break;
                case 0x2A:
                    s = "#N/A";
                    break;
                case 0x2B:
                    s = "#GETTING_DATA";
                    break;
                default:
                    s = "False";
                    break;
            }
        }
        return s;
    }

    /// <summary>
    /// Update numbers dictionary, create new if neccessary
    /// </summary>
    /// <param name="col">Column position</param>
    /// <param name="value">Double value</param>
    void AddNumber(int col, double value)
    {
        // Appends to the column's list, creating the list on the column's first value. Duplicate
        // columns never replace earlier values.
        if (_nums.ContainsKey(col))
        {
            List<double> values = _nums[col];
            values.Add(value);
        }
        else
        {
            List<double> values = new List<double>();
            values.Add(value);
            _nums[col] = values;
        }
    }

    /// <summary>
    /// Update dates dictionary, create if necessary
    /// </summary>
    /// <param name="col">Column position</param>
    /// <param name="value">Double value</param>
    void AddDate(int col, double value)
    {
        // Same append rule as AddNumber, for category numbers.
        if (_dates.ContainsKey(col))
        {
            List<double> values = _dates[col];
            values.Add(value);
        }
        else
        {
            List<double> values = new List<double>();
            values.Add(value);
            _dates[col] = values;
        }
    }

    /// <summary>
    /// Update strings dictionary, create new if neccessary
    /// </summary>
    /// <param name="col">Column position</param>
    /// <param name="value">string value</param>
    void AddString(int col, string value)
    {
        // Same append rule as AddNumber, for category text. Empty strings are kept so positions
        // stay aligned.
        if (_strings.ContainsKey(col))
        {
            List<string> values = _strings[col];
            values.Add(value);
        }
        else
        {
            List<string> values = new List<string>();
            values.Add(value);
            _strings[col] = values;
        }
    }

    /// <summary>
    /// Update numbers Log dictionary, create new if neccessary
    /// </summary>
    /// <param name="col">Column position</param>
    /// <param name="value">Double value</param>
    void AddLogNumber(int col, double value)
    {
        // Same append rule as AddNumber, for log series.
        if (_numLogData.ContainsKey(col))
        {
            List<double> values = _numLogData[col];
            values.Add(value);
        }
        else
        {
            List<double> values = new List<double>();
            values.Add(value);
            _numLogData[col] = values;
        }
    }

    #endregion

    #region Writer

    /// <summary>
    /// Read
    /// </summary>
	/// <param name="chartWriter">reader</param>
    public override void ReadChart(JalneFenChartReader chartWriter)
    {
    }

    /// <summary>
    /// Write
    /// </summary>
    /// <param name="chartWriter">writer</param>
    public override void WriteRecords(JalneFenChartWriter chartWriter)
    {
        // Sections are written in this order: dimensions, then category (SIINDEX 2), numeric (1)
        // and log (3). The reader routes cells by numIndex, not by position, so each section
        // returns to the dictionary it came from. An SIINDEX header is written even for an empty
        // or null dictionary.
        WriteDimensions(chartWriter);
        WriteCategoryData(_strings, _dates);
        WriteNumbers(_nums);
        WriteLogNumbers(_numLogData);
    }

    /// <summary>
    /// Function to Set dimension bounds
    /// </summary>
    private void WriteDimensions(JalneFenChartWriter stream)
    {
        int c = 0;
        int r = 0;

        // A DIMENSIONS record is written only when the writer and BiffWrite exist and the
        // dimensions call returns true. Without it the reader still accepts the data, since
        // DIMENSIONS is optional there.
        if (stream != null && stream.BiffWrite != null && stream.BiffWrite.ExcelGetDimensions(this.SheetIndex, ref c, ref r))
        {
            //Create Dimensions object
            Dimensions dimension = new Dimensions();

            // Bounds are clamped before the narrowing casts. For example, c = 300 is stored as
            // 255, and r = 70000 as 65535.
            if (c > byte.MaxValue)
                c = byte.MaxValue;

            if (r > ushort.MaxValue)
                r = ushort.MaxValue;

            dimension.colMax = (short)c;
            dimension.rwMac = r;

            this.Children.Add(WrapRecord(dimension));
        }
    }

    // ***********************  DataChart  ***********************
    /// <summary>
    /// Function for writing data for fixed number of columns
    /// </summary>
    /// <param name="strings">strings dictionary</param>
    /// <param name="dates">dates dictionary</param>
    private void WriteCategoryData(Dictionary<int, List<string>> strings, Dictionary<int, List<double>> dates)
    {
        // Write as label
        SIIndex siindex = new SIIndex();
        // Must match the reader's category branch (numIndex 2). Strings are written before dates
        // within this one section.
        siindex.numIndex = 2;
        this.Children.Add(WrapRecord(siindex));

        // string section
        if (strings != null && strings.Count > 0)
            WriteStrings(strings);
        // dates section
        if (dates != null && dates.Count > 0)
            WriteDates(dates);
    }

    /// <summary>
    /// Function to write data with columns defined by string
    /// </summary>
    /// <param name="strings">strings dictionary</param>
    private void WriteStrings(Dictionary<int, List<string>> strings)
    {
        // The row is the list position, not a stored value. Null or empty strings produce no LABEL
        // but still advance the row. For example, ["a", "", "b"] is written to rows 0 and 2.
        foreach (KeyValuePair<int, List<string>> kvp in strings)
        {
            int c = kvp.Key;
            List<string> vts = kvp.Value;
            if (vts == null)
                continue;

            UInt16 r = 0;
            foreach (string v in vts)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    LabelRecord lb = new LabelRecord();
                    lb.LabelCell = new Cell();
                    lb.LabelCell.Row = r;
                    lb.LabelCell.Column = (UInt16)c;
                    lb.LabelText = new XLUnicodeString();
                    lb.LabelText.Text = v;

                    this.Children.Add(WrapRecord(lb));
                }
                ++r;
            }
        }
    }

    private void WriteDates(Dictionary<int, List<double>> dates)
    {
        foreach (KeyValuePair<int, List<double>> kvp in dates)
        {
            int c = kvp.Key;
            List<double> vts = kvp.Value;
            if (vts == null)
                continue;

            // Every value produces a NUMBER record, so rows run 0, 1, 2 and so on without gaps.
            UInt16 r = 0;
            foreach (Double v in vts)
            {
                Number number = new Number();
                number.CellField = new Cell();
                number.CellField.Row = r;
                number.CellField.Column = (UInt16)c;

                // NaN is written as a SpanRecord with these fixed bounds, and num is left unset.
                // All other values are stored in num.
                if (Double.IsNaN(v))
                {
                    SpanRecord span = new SpanRecord();
                    span.FirstIndex = -1;
                    span.LastIndex = 256;
                    number.SpanRecordValue = span;
                }

                else
                    number.num = v;

                this.Children.Add(WrapRecord(number));
                ++r;
            }
        }
    }

    // ***********************  No DataChart  ***********************
    /// <summary>
    /// Function for writing data for freestyle number of columns
    /// </summary>
    /// <param name="nums">numbers dictionary</param>
    private void WriteNumbers(Dictionary<int, List<double>> nums)
    {
        SIIndex siindex = new SIIndex();
        // Must match the reader's numeric branch (numIndex 1). The header is written even when
        // nums is null.
        siindex.numIndex = 1;
        this.Children.Add(WrapRecord(siindex));

        if (nums != null)
        {
            foreach (KeyValuePair<int, List<double>> kvp in nums)
            {
                int c = kvp.Key;
                List<double> vts = kvp.Value;
                if (vts == null)
                    continue;

                UInt16 r = 0;
                foreach (Double v in vts)
                {
                    Number number = new Number();
                    number.CellField = new Cell();
                    number.CellField.Row = r;
                    number.CellField.Column = (UInt16)c;

                    // Same NaN handling as WriteDates.
                    if (Double.IsNaN(v))
                    {
                        SpanRecord span = new SpanRecord();
                        span.FirstIndex = -1;
                        span.LastIndex = 256;
                        number.SpanRecordValue = span;
                    }

                    else
                        number.num = v;

                    this.Children.Add(WrapRecord(number));
                    ++r;
                }
            }
        }
    }

    //FB 26522
    /// <summary>
    /// Function for writing Log data for freestyle number of columns
    /// </summary>
    /// <param name="nums">numbers dictionary</param>
    private void WriteLogNumbers(Dictionary<int, List<double>> nums)
    {
        SIIndex siindex = new SIIndex();
        // Must match the reader's log branch (numIndex 3). The header is written even when nums is
        // null.
        siindex.numIndex = 3;
        this.Children.Add(WrapRecord(siindex));

        if (nums != null)
        {
            foreach (KeyValuePair<int, List<double>> kvp in nums)
            {
                int c = kvp.Key;
                List<double> vts = kvp.Value;
                if (vts == null)
                    continue;

                UInt16 r = 0;
                foreach (Double v in vts)
                {
                    Number number = new Number();
                    number.CellField = new Cell();
                    number.CellField.Row = r;
                    number.CellField.Column = (UInt16)c;

                    // Same NaN handling as WriteDates.
                    if (Double.IsNaN(v))
                    {
                        SpanRecord span = new SpanRecord();
                        span.FirstIndex = -1;
                        span.LastIndex = 256;
                        number.SpanRecordValue = span;
                    }

                    else
                        number.num = v;

                    this.Children.Add(WrapRecord(number));
                    ++r;
                }
            }
        }
    }

    #endregion
}
