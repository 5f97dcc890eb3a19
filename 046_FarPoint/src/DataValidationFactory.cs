/*
 * Overrides CreateInstance so each call returns a fresh DataValidationFactory instance.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

internal class DataValidationFactory: SpreadDataValidation
{
    internal override DataValidation CreateInstance()
    {
        return new DataValidationFactory();
    }
}
