/*
 * Contract to validate data and to accept data from a shape or a FormatControlCommand.
 */
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

internal interface IControlDataBinder
{
    bool ValidateData();
    void AcceptData(IShape shape);
    void AcceptData(FormatControlCommand command);
}
