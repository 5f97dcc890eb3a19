/*
 * SheetStyleInfo pairs a SheetInfo with an ISheetStyleModel, fixed by its constructor and read
 * back through two get-only properties.
 */
using FarPoint.Win.Spread.Model;

internal struct SheetStyleInfo 
{
    private ISheetStyleModel sheetStyleModel;
    private SheetInfo variableDependOnCells;
    /// <summary>
    /// As a struct, default(SheetStyleInfo) leaves both fields null; only this constructor fills
    /// them.
    /// </summary>
    public SheetStyleInfo(SheetInfo sheet, ISheetStyleModel styleModel)
    {
        this.sheetStyleModel = styleModel;
        this.variableDependOnCells = sheet;
    }

    public ISheetStyleModel StyleModel
    {
        get
        {
            return this.sheetStyleModel;
        }
    }

    public SheetInfo Sheet
    {
        get
        {
            return this.variableDependOnCells;
        }
    }
}

internal struct SheetDataSize
{
    public SheetDataSize(DefaultSheetDataModel helper, int token, int parameterIndex, int funcIndex, int functionCount, int value)
    {
    }
}
