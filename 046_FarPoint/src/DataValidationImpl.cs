/*
 * Subclass of SpreadDataValidation whose CreateInstance factory returns a new DataValidationImpl.
 */
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;

class DataValidationImpl : SpreadDataValidation
{

    internal override DataValidation CreateInstance()
    {
        return new DataValidationImpl();
    }

}
