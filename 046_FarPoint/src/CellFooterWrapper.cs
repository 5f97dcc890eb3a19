using System.ComponentModel;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

/// <summary>
/// What the default group footer editor shows in its property grid for one cell of the footer being
/// edited: the aggregation of the cell (kept by the footer's data model), its formula and value, its
/// cell type and its look. Every property reads and writes the cell of the editing sheet; Invalidate
/// repaints that cell after a nested value (a cell type or picture property) changed.
/// </summary>
internal class CellFooterWrapper
{
    private readonly SheetView sheet;
    private readonly int row;
    private readonly int column;

    public CellFooterWrapper(SheetView sheet, int row, int column)
    {
        this.sheet = sheet;
        this.row = row;
        this.column = column;
    }

    private Cell Cell => sheet.Cells[row, column];

    private IAggregationSupport Aggregation => sheet.Models.Data as IAggregationSupport;

    [Category("Aggregation")]
    [DefaultValue(AggregationType.None)]
    [RefreshProperties(RefreshProperties.Repaint)]
    public AggregationType AggregationType
    {
        get
        {
            IAggregationSupport aggregation = Aggregation;
            return aggregation != null ? aggregation.GetCelAggregationType(row, column) : AggregationType.None;
        }
        set
        {
            IAggregationSupport aggregation = Aggregation;
            if (aggregation != null)
            {
                aggregation.SetCellAggregationType(row, column, value);
                Invalidate();
            }
        }
    }

    [Category("Aggregation")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.Repaint)]
    public string AggregationFormatString
    {
        get
        {
            IAggregationSupport aggregation = Aggregation;
            return aggregation != null ? aggregation.GetCellAggregationFormat(row, column) ?? string.Empty : string.Empty;
        }
        set
        {
            IAggregationSupport aggregation = Aggregation;
            if (aggregation != null)
            {
                aggregation.SetCellAggregationFormat(row, column, value);
                Invalidate();
            }
        }
    }

    [Category("Data")]
    [DefaultValue("")]
    public string Formula
    {
        get { return Cell.Formula; }
        set { Cell.Formula = value; }
    }

    [Category("Data")]
    [DefaultValue(null)]
    [TypeConverter(typeof(StringConverter))]
    public object Value
    {
        get { return Cell.Value; }
        set { Cell.Value = value; }
    }

    [Category("Behavior")]
    [DefaultValue(null)]
    public ICellType CellType
    {
        get { return Cell.CellType; }
        set { Cell.CellType = value; }
    }

    [Category("Appearance")]
    public Color BackColor
    {
        get { return Cell.BackColor; }
        set { Cell.BackColor = value; }
    }

    [Category("Appearance")]
    public Color ForeColor
    {
        get { return Cell.ForeColor; }
        set { Cell.ForeColor = value; }
    }

    [Category("Appearance")]
    public Font Font
    {
        get { return Cell.Font; }
        set { Cell.Font = value; }
    }

    [Category("Appearance")]
    public CellHorizontalAlignment HorizontalAlignment
    {
        get { return Cell.HorizontalAlignment; }
        set { Cell.HorizontalAlignment = value; }
    }

    [Category("Appearance")]
    public CellVerticalAlignment VerticalAlignment
    {
        get { return Cell.VerticalAlignment; }
        set { Cell.VerticalAlignment = value; }
    }

    /// <summary>
    /// Repaints the cell.
    /// </summary>
    public void Invalidate()
    {
        sheet.RaiseCellChanged(row, column);
    }
}
