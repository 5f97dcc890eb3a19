using FarPoint.Win.Spread.Model;

//Class used to keep a cell range together with its header and value options.
internal class CellRangeOptions
{
    private CellRange range;
    private bool isHeader;
    private bool ignoreValues;

    public CellRange Range
    {
        get { return this.range; }
    }

    public bool IsHeader
    {
        get { return this.isHeader; }
    }

    public bool IgnoreValues
    {
        get { return this.ignoreValues; }
    }

    public CellRangeOptions(CellRange range, bool isHeader, bool ignoreValues)
    {
        this.range = range;
        this.isHeader = isHeader;
        this.ignoreValues = ignoreValues;
    }
}
