/// <summary>
/// Holds one cell's position, its data and text value, plus a second row/column pair that defaults
/// to -1 when unset. IsText is computed once in the constructor, so assigning TextValue later does
/// not change it. The class only stores values and runs no other logic.
/// </summary>
internal class CutCellSnapshot
{
    private int row;
    private int column;
    private object data;
    private object textValue;
    private bool isText;
    internal bool modified;
    private int extraRow = -1;
    private int extraColumn = -1;
    // Methods
    public CutCellSnapshot(int row, int column, object data, object textValue, int extraRow, int extraColumn)
    {
        this.row = row;
        this.column = column;
        this.data = data;
        this.textValue = textValue;
        // A null textValue gives false here, and so does any non-string value, such as a boxed
        // number.
        this.isText = textValue is string;
        this.extraRow = extraRow;
        this.extraColumn = extraColumn;
    }

    // Properties
    public bool IsText
    {
        get
        {
            return this.isText;
        }
    }

    public int Row
    {
        get
        {
            return this.row;
        }
        set
        {
            this.row = value;
        }
    }

    public int ExtraRow
    {
        get
        {
            return this.extraRow;
        }
        set
        {
            this.extraRow = value;
        }
    }

    public int ExtraColumn
    {
        get
        {
            return this.extraColumn;
        }
        set
        {
            this.extraColumn = value;
        }
    }

    public int Column
    {
        get
        {
            return this.column;
        }
        set
        {
            this.column = value;
        }
    }

    public object Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    public object TextValue
    {
        get
        {
            return this.textValue;
        }
        set
        {
            this.textValue = value;
        }
    }
}
