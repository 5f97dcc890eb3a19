using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

/// <summary>A page of a format dialog: checks what was entered, then writes it to the shape or to the command.</summary>
internal interface IDataAcceptor
{
    /// <summary>False when the page holds a value that cannot be applied.</summary>
    bool ValidateData();

    void AcceptData(IShape shape);

    void AcceptData(FormatControlCommand command);
}
