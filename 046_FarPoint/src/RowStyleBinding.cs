/*
 * Pairs a RowCalc with a sheet style model; both are fixed by the constructor and exposed
 * read-only.
 */
using FarPoint.Win.Spread.Model;

internal struct RowStyleBinding
{
    private ISheetStyleModel styleModel;
    private RowCalc row;

    public RowStyleBinding(RowCalc row, ISheetStyleModel styleModel)
    {
        this.styleModel = styleModel;
        this.row = row;
    }

    public ISheetStyleModel StyleModel
    {
        get { return this.styleModel; }
    }

    public RowCalc Row
    {
        get { return this.row; }
    }
}
