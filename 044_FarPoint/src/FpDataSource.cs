using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;


# region "Fill series classes"
// Abstract classification For recognizing different patterns For autofilling
internal abstract class FillSeriesBase : IRowLayout
{
    private List<Point> _pointArray;
    internal SheetView sheetView;
    protected bool keepFormat;
    protected FillOptions options;
    // constructor
    public FillSeriesBase(SheetView sheet, List<Point> pointArray, bool forward, FillOptions setting)
    {
        this.sheetView = sheet;
        this._pointArray = pointArray;
        this.keepFormat = forward;
        this.options = setting;
    }

    // fill array in row/column direction from index pointArray
    public virtual Point GetRowLocation(int index)
    {
        // A descending fill reads the source cells from the end, so with 3 points index 0 maps to
        // point 2.
        index = options.Ascending ? index : _pointArray.Count - 1 - index;
        if (index >= 0 && index < _pointArray.Count)
            return _pointArray[index];
        // An out-of-range index gives (-1, -1) rather than throwing, so callers must check for it.
        return new Point(-1, -1);
    }

    public virtual object GetRowValue(int index)
    {
        return null;
    }

    public virtual int RowCount { get { return _pointArray.Count; } }

    // fill cells in row/column direction
    public virtual void SetRowValue(int destRow, int destColumn, int step, ModifierFlags flags)
    {
        // convert model row and column index to view row and column index
        int destViewColumn = sheetView.GetViewColumnFromModelColumn(destColumn);
        int destViewRow = sheetView.GetViewRowFromModelRow(destRow);
        // Formatting is copied from the source cell only when some modifier other than Shift is
        // present.
        if (flags != ModifierFlags.Shift && flags != ModifierFlags.NoModifier)
        {
            // Cycles through the source cells, so with 3 sources step 4 takes its format from
            // source 1.
            int srcIndex = step % _pointArray.Count;
            Point srcCell = GetRowLocation(srcIndex);
            // reapply formatting in flags
            ModifierFlags ignoreResetFormatting = flags & ~ModifierFlags.Shift;
            sheetView.CopyRangeWithOptions(srcCell.X, srcCell.Y, destViewRow, destViewColumn, 1, 1, ignoreResetFormatting, false, false);
        }
        object newValue = GetRowValue(step);
        try
        {
            StyleInfo si = new StyleInfo();
            si = sheetView.StyleModel.GetCompositeInfo(destRow, destColumn, 0, si);
            // A text cell that rejects the string still gets the parsed result written, and the
            // throw then raises the invalid-value notification as well.
            if (si.CellType is TextCellType && !si.CellType.IsValid(newValue) && newValue is string)
            {
                object parseResults = ((TextCellType)si.CellType).Parse((string)newValue);
                sheetView.SetValue(destViewRow, destViewColumn, parseResults);
                throw new Exception();//hit the failed value such as 90.1L case
            }
            // A value the cell type rejects is not written; the throw routes it to the
            // notification below.
            if (newValue != null && si.CellType != null && !si.CellType.IsValid(newValue))
            {
                throw new Exception();
            }
            
            sheetView.SetValue(destViewRow, destViewColumn, newValue);
            
        
        }
        catch (Exception ex)
        {
            SpreadView sv = null;
            // Only the view whose owner has focus is notified; if none has focus, the error is
            // dropped silently.
            foreach (SpreadView v in sheetView.SpreadViews)
            {
                if (v.Owner.ContainsFocus)
                {
                    sv = v;
                    break;
                }
            }
            if(sv != null)
            {
            if (!sv.Owner.NotifyInvalidValue(sv, true, EditError.InvalidCellData, destViewRow, destViewColumn, "Invalid value.", 
                ex, false))
            {
                // When the invalid-value notification returns false, the veto path runs instead.
                sv.Owner.NotifyVetoCase(sv, EditError.InvalidCellData, destViewRow, destViewColumn);          
            }
            }
        }

    }
}

// Settings that control how a series is filled
internal class FillOptions
{
    private bool _ascending;
    private GridMode _unit;
    private Phase _textCase;
    private int _padding;

    public GridMode Unit
    {
        get { return _unit; }
    }

    public Phase TextCase
    {
        get { return _textCase; }
    }

    public int Padding
    {
        get { return _padding; }
    }

    public bool Ascending
    {
        get { return _ascending; }
    }

    public FillOptions(bool ascending, GridMode unit, Phase textCase)
        : this(ascending, unit, textCase, 0)
    {
    }

    public FillOptions(bool ascending, GridMode unit, Phase textCase, int padding)
    {
        _ascending = ascending;
        _textCase = textCase;
        _unit = unit;
        _padding = padding;
    }

    /// <summary>
    /// Unit, TextCase and Padding keep their defaults with this constructor, so Padding is 0.
    /// </summary>
    public FillOptions(bool ascending)
    {
        _ascending = ascending;
    }
}

// Quarter series (Q1, Q2, Q3, Q4)
internal class QuarterFillSeries : FillSeriesBase
{
    private string _format = string.Empty;
    private int _start = -1;
    private int _inc = -1;

    public QuarterFillSeries(SheetView sheet, List<object> elements, List<Point> pointArray, FillOptions setting,
        string format, bool forward)
        : base(sheet, pointArray, forward, setting)
    {
        options = setting;
        this._format = format;     
        int direction = setting.Ascending ? 1 : -1;
        // Elements hold quarter numbers 1 to 4 as doubles and are shifted here to 0 to 3.
        if (elements.Count == 1) // one element repeats ex，A，A，A
        {
            //The source value could be in the range of 1st to 4th
            int query = (int)(double)elements[0] - 1;
            // With Q4 ascending, (3+1)%4 gives 0, so the next value is Q1. With Q1 descending the
            // result is -1, which GetRowValue corrects.
            _start = (query + direction) % 4;
            _inc = direction;
        }
        else if (elements.Count > 1) // get from pivot start pointArray[0] and end pointArray[n-1]
        {
            // every step is 4, which need to be considered in the correct order
            // Q1, Q2, Q3, Q4, Q1, Q2, Q3...
            // It only needs to calculate based on first pair Q1 and Q2 for increment step and start
            // Start value range is between 0 and 3.
            int first = (int)(double)elements[0] - 1;
            int second = (int)(double)elements[1] - 1;
            // Unwraps the pair, so Q4 then Q1 gives second=4 and a step of +1 instead of -3.
            second = second < first ? second + 4 : second;

            this._inc = this.options.Ascending ? second - first : -(second - first);

            int index = -1;
            if (setting.Ascending)
            {
                // Ascending continues from the last element; descending steps back from the first.
                index = (int)(double)elements[elements.Count - 1] - 1 + this._inc;
            }
            else
            {
                index = (int)(double)elements[0] - 1 + this._inc;
            }
            // Only a single negative wrap is handled, so the step is assumed to stay within -4 to
            // 4.
            this._start = index < 0 ? 4 + index : index;

            this._start %= 4;
        }

    }

    /// <summary>
    /// Find the quarter string information from the one word.
    /// </summary>
    public static string ParseQuarter(string word, string formatString, out int quarterIndex)
    {
        string[] qtyStrings = new string[] { "quarter", "qtr", "q" };
        string synonym = word.ToLower();
        string lowerFormat = formatString.ToLower();
        //The formatString could be like "QTR{0}" or even "Qtr{0}", hence the below 
        //foreach is added to be sure whether the word is recognized.
        for (int y = 0; y < qtyStrings.Length; y++)
        {
            if (TryGetQuarter(synonym, lowerFormat, qtyStrings[y], out quarterIndex))
                return word.Substring(0, qtyStrings[y].Length);
        }
        quarterIndex = -1;
        //If no quarterIndex was found, set it as -1.
        return string.Empty;
    }

    /// <summary>
    /// Check if the word is recognized as quarter of the format string.
    /// </summary>
    private static bool TryGetQuarter(string synonym, string formatString, string qtyString, out int query)
    {
        // formatString comes lower-cased from ParseQuarter, so a prefix such as "Q" or "QTR"
        // also matches.
        if (formatString.Contains(qtyString) && synonym.StartsWith(qtyString) &&
            synonym.Length > qtyString.Length)
        {
            //ex: qtrq1, Q1, QTR4 and etc
            string remain = synonym.Substring(qtyString.Length);
            //Get the quarter number
            if (int.TryParse(remain, out query) && query < 5 && query > 0)
                return true;
        }
        query = -1;
        return false;
    }


    public override object GetRowValue(int index)
    {
        //each step has 4 points only
        int newIndex = (index * (this._inc) + _start) % 4;
        //_inc negative and index zero, get -0, such as combobox Q4, Q3，Q2，Q1，Q4
        if (!this.options.Ascending && newIndex < 0)
        { newIndex = 4 + newIndex; }

        newIndex += 1;
        return string.Format(this._format, newIndex);
    }
}

// Class representing date inputs
internal class DateFillSeries : FillSeriesBase
{
    private bool _isParsed;
    //_incrValue is fractional for datetime
    private double _incrValue = double.NaN;
    // increment for the time span series
    private TimeSpan _timeSpanValue = TimeSpan.MinValue;
    private DateTime _indexValue = DateTime.MaxValue;
    // current value of the time span series
    private TimeSpan _sourceTimeSpanValue = TimeSpan.MinValue;

    // Constructor For dates
    public DateFillSeries(SheetView sheet, List<DateTime> elements, List<Point> pointArray, FillOptions setting,
        bool isParsed, bool forward)
        : base(sheet, pointArray, forward, setting)
    {
        options = setting;
        _isParsed = isParsed;
        DateTime secondLast = DateTime.MaxValue;

       // The elements list must not be empty; the last element is read without a check.
       _indexValue = elements[elements.Count - 1];
       if (elements.Count > 1)
            secondLast = elements[elements.Count - 2];

        switch (setting.Unit)
        {
            case GridMode.Mode7:
                // The hour difference ignores days, so 23:00 followed by 01:00 gives -22.
                _incrValue = elements.Count > 1 ? _indexValue.Hour - secondLast.Hour : 1;

                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                // Seeds the first filled value one step past the last source; IsRevertOrder may
                // already have reset it to the first element.
                _indexValue = _indexValue.AddHours((int)_incrValue);
                break;
            case GridMode.Mode6:
                _incrValue = elements.Count > 1 ? _indexValue.ToOADate() - secondLast.ToOADate() : 1;

                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                double v = _indexValue.ToOADate() + _incrValue;
                // This assignment is replaced by the next line, so the OA-date sum alone decides
                // the value.
                _indexValue = new DateTime(_indexValue.Year, _indexValue.Month, _indexValue.Day,
                    elements[0].Hour, elements[0].Minute, elements[0].Second, elements[0].Millisecond);
                _indexValue = DateTime.FromOADate(v);
                break;
            case GridMode.Mode8:
                // With a single element, the step is one day.
                _incrValue = elements.Count > 1 ? _indexValue.Day - secondLast.Day : 1;

                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                _indexValue = _indexValue.AddDays((int)_incrValue);
                _indexValue = new DateTime(_indexValue.Year, _indexValue.Month, _indexValue.Day,
                    elements[0].Hour, elements[0].Minute, elements[0].Second, elements[0].Millisecond);
                break;
            case GridMode.Mode9:
                _incrValue = elements.Count > 1 ? (_indexValue.Month) - (secondLast.Month) + (12 * (_indexValue.Year - secondLast.Year)) : 1;

                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                _indexValue = new DateTime(_indexValue.Year, _indexValue.Month, _indexValue.Day,
                    elements[0].Hour, elements[0].Minute, elements[0].Second, elements[0].Millisecond);
                _indexValue = _indexValue.AddMonths((int)_incrValue);

                break;
            case GridMode.Mode12:
                _incrValue = elements.Count > 1 ? (_indexValue.Month) - (secondLast.Month) + (12 * (_indexValue.Year - secondLast.Year)) : 1;

                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                // The day is pinned to 1 so that AddMonths never clamps; GetRowValue then moves to
                // the month end.
                _indexValue = new DateTime(_indexValue.Year, _indexValue.Month, 1,
                        elements[0].Hour, elements[0].Minute, elements[0].Second, elements[0].Millisecond);
                _indexValue = _indexValue.AddMonths((int)_incrValue);
                break;
            case GridMode.Mode10:
                _incrValue = elements.Count > 1 ? _indexValue.Year - secondLast.Year : 1;
                IsRevertOrder(elements[0], setting.Ascending, isParsed);
                _indexValue = new DateTime(_indexValue.Year, _indexValue.Month, _indexValue.Day,
                    elements[0].Hour, elements[0].Minute, elements[0].Second, elements[0].Millisecond);
                _indexValue = _indexValue.AddYears((int)_incrValue);
                break;
        }
    }

    public DateFillSeries(SheetView sheet, List<TimeSpan> elements, List<Point> pointArray, FillOptions setting,
        bool forward)
        : base(sheet, pointArray, forward, setting)
    {
        options = setting;
        if (setting.Unit == GridMode.Mode11)
        {
            _sourceTimeSpanValue = elements[elements.Count - 1];
            TimeSpan secondLast = elements.Count > 1 ? elements[elements.Count - 2] : TimeSpan.MinValue;
            // A single time span steps by one hour.
            _timeSpanValue = elements.Count > 1 ? _sourceTimeSpanValue - secondLast : new TimeSpan(1, 0, 0);

            // _isParsed has not been set on this path, so it is false here.
            IsRevertOrder(elements[0], setting.Ascending, _isParsed);
            _sourceTimeSpanValue = _sourceTimeSpanValue.Add(_timeSpanValue);
        }
    }

    /// <summary>
    /// Runs before the seed step is added, so a descending fill steps backward from the first
    /// element with the step negated.
    /// </summary>
    void IsRevertOrder(object obj, bool isForward, bool forward)
    {
        if (!isForward)
        {
            if (this.options.Unit != GridMode.Mode11)
            {
                this._incrValue = -this._incrValue;
                _indexValue = (DateTime)obj;
            }
            else
            {
                _timeSpanValue = -_timeSpanValue;
                this._sourceTimeSpanValue = (TimeSpan)obj;
            }
        }
    }

    public override object GetRowValue(int index)
    {
        double newIndex = index * this._incrValue;
        switch (options.Unit)
        {
            case GridMode.Mode7:
                return GetCorrectDateTime(this._indexValue.AddHours((int)newIndex));
            case GridMode.Mode8:
                return GetCorrectDateTime(this._indexValue.AddDays((int)newIndex));
            case GridMode.Mode9:
                return GetCorrectDateTime(this._indexValue.AddMonths((int)newIndex));
            case GridMode.Mode12:
                // last day of each month
               DateTime date = this._indexValue.AddMonths((int)newIndex); 
               // From day 1, adding one month and subtracting one day gives the last day, for
               // example Feb 1 gives Feb 28 or Feb 29.
               date = date.AddMonths(1).AddDays(-1);
               return GetCorrectDateTime(date);
            case GridMode.Mode10:
                return GetCorrectDateTime(this._indexValue.AddYears((int)newIndex));
            case GridMode.Mode6:
                double dt = this._indexValue.ToOADate() + newIndex;
                 return GetCorrectDateTime(DateTime.FromOADate(dt));
            case GridMode.Mode11:
                // Index 0 returns the seed itself, which is already one step past the source.
                TimeSpan ticks = TimeSpan.FromTicks(this._timeSpanValue.Ticks * index);
                return this._sourceTimeSpanValue.Add(ticks);
            default:
                return base.GetRowValue(index);
        }
    }

    private object GetCorrectDateTime(DateTime value)
    {
        if (_isParsed)
            return value;
        // Unparsed sources were numeric, so the result is returned as an OLE Automation date
        // double.
        return value.ToOADate();
    }
}

// Class represnting numerical inputs
internal class NumberFillSeries : FillSeriesBase
{
    // the length of starting array in autofill
    private int _queryLength = -1;
    private string _format = string.Empty;
    private double _query = double.NaN;
    private double _increment = double.NaN;

    // constructor for floats
    public NumberFillSeries(SheetView sheet, List<object> elements, List<Point> pointArray, FillOptions setting,
        string format, bool forward)
        : base(sheet, pointArray, forward, setting)
    {
        _queryLength = elements.Count;
        _format = format;
        options = setting;
        int direction = setting.Ascending ? 1 : -1;
        if (elements.Count == 1) // one element repeats ex，1，1，1
        {
            _query = (double)elements[0] + direction;
            _increment = direction;
        }
        else if (elements.Count > 1) // get from pivot start pointArray[0] and end pointArray[n-1]
        {
            double first, second;
            // Mode3 and Mode4 use the difference at each end, and the two must agree in magnitude
            // or the sum of the last two is used as the step.
            if ((options.Unit == GridMode.Mode3 || setting.Unit == GridMode.Mode4))
            {
                first = (double)elements[elements.Count - 1] - (double)elements[elements.Count - 2];
                second = (double)elements[0] - (double)elements[1];
                if (Math.Abs(first) != Math.Abs(second))
                {
                    double sum = (double)elements[elements.Count - 1] + (double)elements[elements.Count - 2];
                    first = sum;
                    second = sum;
                }
                _increment = setting.Ascending ? first : second;
                _query = setting.Ascending ? (double)elements[elements.Count - 1] : (double)elements[0];
                _query += _increment;
            }
            else
            {
                // find slope and intercept
                DoubleListCalcArray yDataList = new DoubleListCalcArray();
                DoubleListCalcArray xDataList = new DoubleListCalcArray();
                DoubleListCalcArray newXDataList = new DoubleListCalcArray();
                CalcArray knownYGroup;

                // Trend is asked for x = n and n+1, the first two positions after the n known
                // points at 0 to n-1.
                newXDataList.AddValue(elements.Count);
                newXDataList.AddValue(elements.Count + 1);

                // Input param x, y
                if (this.options.Ascending)
                {
                    for (int z = 0; z < elements.Count; z++)
                    {
                        yDataList.AddValue((double)elements[z]);
                        xDataList.AddValue(z);
                    }
                }
                else
                {
                    int h = 0;
                    for (int i = elements.Count - 1; i > -1; i--)
                    {
                        yDataList.AddValue((double)elements[i]);
                        xDataList.AddValue(h);
                        ++h;
                    }

                }
                // Evaluate the trend with the calc engine
                TrendFunctionInfo trendFI = new TrendFunctionInfo();
                object[] inputParams = new object[] { yDataList, xDataList, newXDataList };
                object values = trendFI.Evaluate(inputParams);
                knownYGroup = (CalcArray)values;
                double first2 = (double)knownYGroup.GetValue(0, 0);//eg. add = 2;
                double second2 = (double)knownYGroup.GetValue(1, 0);//eg. add = 4;

                // Rounds to 15 decimals to drop floating noise, for example 2.0000000000000004
                // becomes 2.
                second2 = Convert.ToDouble(string.Format("{0:F15}", second2));
                first2 = Convert.ToDouble(string.Format("{0:F15}", first2));

                _query = first2;
                // For the values 2, 4, 6, the trend gives 8 and 10, so the start is 8 and the step
                // is 2.
                _increment = second2 - first2; //eg. =2
            }
        }
    }



    // Returns the query
    public double Start
    {
        get { return _query; }
    }

    // returns if there's any inter-column adjustments
    private bool CheckIncrement(int index, out double newIncrement)
    {
        newIncrement = double.NaN;
        if (this.options.Unit == GridMode.Mode2)
        {
            newIncrement = (double)GetRowValue(index);
            int newIntIncrement = (int)newIncrement;
            // Only true for positive fractions, because casting truncates toward zero.
            if (newIntIncrement < newIncrement) return true;
        }
        return false;
    }

    public override void SetRowValue(int destRow, int destColumn, int index, ModifierFlags flags)
    {
        base.SetRowValue(destRow, destColumn, index, flags);
        double newIncrement;
        //the decimal digits of the parse format are widened to show the fractional part of the value
        if (!keepFormat && options.Unit == GridMode.Mode2 && this.sheetView.StyleModel is FarPoint.Win.Spread.Model.IParseFormatSupport &&
        CheckIncrement(index, out newIncrement))
        {
            FarPoint.Win.Spread.Model.IParseFormatSupport parseSupport = (FarPoint.Win.Spread.Model.IParseFormatSupport)this.sheetView.StyleModel;
            string parseFormat = string.Empty;
            IFormatProvider formatProvider = null;
            parseSupport.GetParseFormat(destRow, destColumn, ref parseFormat, ref formatProvider);

            System.Globalization.NumberFormatInfo nfi = formatProvider as System.Globalization.NumberFormatInfo;
            if (parseFormat.ToLower() == "n" && nfi != null)
            {
                System.Globalization.NumberFormatInfo myNfi = (System.Globalization.NumberFormatInfo)nfi.Clone();
                string intString = newIncrement.ToString(parseFormat, nfi);
                // Formats with 13 decimals and trims trailing zeros to count how many fractional
                // digits the value needs.
                myNfi.NumberDecimalDigits = 13;
                string doubleString = newIncrement.ToString(parseFormat, myNfi).TrimEnd(new char[] { '0' });
                double typedFloat = double.Parse(intString, nfi);
                if (doubleString.Length > intString.Length)
                {
                    // Widens the format by the extra digits, capped at 13. For example, with 2
                    // default digits and a value of 1.2345, the format gets 4 digits.
                    myNfi.NumberDecimalDigits = Math.Min(doubleString.Length - intString.Length + nfi.NumberDecimalDigits, 13);
                    parseSupport.SetParseFormat(destRow, destColumn, parseFormat, myNfi);
                }
            }
        }
    }

    public override object GetRowValue(int index)
    {
        double newIndex = (index) * this._increment + this._query;
        if (this.options.Unit == GridMode.Mode4)
        {
            // The absolute value keeps descending text and ordinal series from showing a sign; a
            // negative value would make FormatOrdinal return empty.
            newIndex = Math.Abs(newIndex);
            if (string.IsNullOrEmpty(this._format))
                return FormatOrdinal((int)(newIndex));
            else
                return string.Format(this._format, FormatOrdinal((int)(newIndex)));
        }
        else if (this.options.Unit == GridMode.Mode3)
            return string.Format(this._format, Math.Abs(newIndex));
        else
            return newIndex;
    }

    // changes 1, 2, 3 to 1st, 2nd, 3rd etc
    public static string GetOrdinalSuffix(int n)
    {
        int lastTwo = n % 100;
        // Numbers ending in 11 to 13 take "th", for example 112th.
        if (lastTwo > 10 && lastTwo < 14) return "th";

        switch (n % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }

    public static string FormatOrdinal(int n)
    {
        // Negative input yields an empty string and no ordinal.
        if (n < 0) return string.Empty;
        return n + GetOrdinalSuffix(n);
    }
}

// Repeats the source values in order
internal class CustomListFillSeries : FillSeriesBase
{
    private List<object> _values;

    public CustomListFillSeries(SheetView sheet, List<object> elements, List<Point> pointArray, bool forward, FillOptions setting)
        : base(sheet, pointArray, forward, setting)
    {
        _values = new List<object>(elements);
    }

    public override object GetRowValue(int index)
    {
        // Cycles the source values; an empty list would fail on the modulo.
        object value = _values[index % _values.Count];
        if (value != null)
            return value.ToString();
        return string.Empty;
    }

    public override int RowCount { get { return _values.Count; } }

    public override void SetRowValue(int destRow, int destColumn, int step, ModifierFlags flags)
    {
        int destViewColumn = sheetView.GetViewColumnFromModelColumn(destColumn);
        int destViewRow = sheetView.GetViewRowFromModelRow(destRow);
        int srcIndex = step % _values.Count;
        Point srcCell = GetRowLocation(srcIndex);
        // Each cell is copied whole from the matching source cell, so the value comes from the
        // copy and not from GetRowValue.
        sheetView.CopyRangeWithOptions(srcCell.X, srcCell.Y, destViewRow, destViewColumn, 1, 1, flags, keepFormat, false);
    }
}

// Text Series (Jan-Dec and Mon-Sun) classification
internal class TextListFillSeries : FillSeriesBase
{
    // start index in the list for the filled values
    private int _query;
    private int _indexStep;
    private List<string> _content;

    private int Find(string str)
    {
        str = str.Trim();
        for (int i = 0; i < _content.Count; i++)
        {
            // Matching is case-insensitive and uses the trimmed input.
            if (string.Compare(_content[i], str, true) == 0)
                return i;
        }
        return -1;
    }

    // Constructor for text series
    public TextListFillSeries(SheetView sheet, List<object> elements, List<Point> pointArray,
        List<string> predefList, FillOptions setting, bool forward)
        : base(sheet, pointArray, forward, setting)
    {
        this.options = setting;
        _content = predefList;
        // +1 For forward For an ordered sequence
        // -1 For backward For an ordered sequence
        int indexDelta = setting.Ascending ? 1 : -1;
        if (elements.Count == 1) // if there's only one value, fill with the next/pre value in the sequence (forward/backward)
        {
            int firstQueryResult = Find((string)elements[0]);
            // An unmatched value leaves _query and _indexStep at 0, so every filled cell repeats
            // the first list item.
            if (firstQueryResult > -1)
            {
                // Increment and loop around if length is exceeded
                _query = (firstQueryResult + indexDelta) % predefList.Count;
                this._indexStep = indexDelta;
            }
        }
        else if (elements.Count > 1)
        {
            int firstQueryResult = Find((string)elements[0]); //The first entry
            int secondQueryResult = Find((string)elements[1]); //The second entry

            if (firstQueryResult > -1 && secondQueryResult > -1)
            {
                // Negates the effect of wrap around to get the raw Increment value (e.g +4 steps means 0- 4 = -4) 
                secondQueryResult = secondQueryResult < firstQueryResult ? secondQueryResult + predefList.Count : secondQueryResult;
                this._indexStep = this.options.Ascending ? secondQueryResult - firstQueryResult : -(secondQueryResult - firstQueryResult); // Deals with different ordering of slices (e.g. Q1, Q2 then Q3 vs Q1, Q2 then Q4)

                // The query result is basically a calculation of the start value by following the .Increment above.
                int queryValue = 0;
                if (this.options.Ascending)
                    queryValue = (elements.Count - 1);

                // Ascending continues from the last element, descending from the first.
                queryValue = Find((string)elements[queryValue]) + this._indexStep; //Get the start
                if (queryValue < 0)
                    queryValue = predefList.Count + queryValue;
                _query = queryValue % predefList.Count;
            }
        }
    }

    // Function For getting the User/d defined string By removing whitespaces
    public override object GetRowValue(int index)
    {
        int value = (index * this._indexStep + this._query) % _content.Count;

        //_indexStep negative and index zero, get last value, such as combobox Q4, Q3，Q2，Q1，Q4
        if (!this.options.Ascending && value < 0)
        { value = (_content.Count) + value; }

        // Padding is applied as leading spaces added to the item's own length.
        int size = _content[value].Length + this.options.Padding;
        if (this.options.TextCase == Phase.End)
            return _content[value].ToUpper().PadLeft(size);
        else if (this.options.TextCase == Phase.Late)
            return _content[value].ToLower().PadLeft(size);
        else if (this.options.TextCase == Phase.Middle)
        {
            string temp = _content[value];
            if (!string.IsNullOrEmpty(temp)) temp = char.ToUpper(temp[0]) + temp.Substring(1).ToLower();
            return temp.PadLeft(size);
        }
        else
            return _content[value].PadLeft(size);
    }
}

// Predefined list classifier composed of different classifers above
internal class FillSeriesList
{
    // list of fill series for a specific autofill operation
    private List<IRowLayout> _pointArray = new List<IRowLayout>();

    // Helpers For the 2d autofill array function to get results
    public IRowLayout Get(int index) { return this._pointArray[index]; }
    public void Add(IRowLayout child) { this._pointArray.Add(child); }
    public void Clear() { this._pointArray.Clear(); }
    public int Count { get { return this._pointArray.Count; } }
}
# endregion
