/*
 * Lists a workbook's worksheets, found by position or by name, and adds new ones with or without a
 * given name.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sheets of a workbook.</summary>
    public interface IWorksheets : IEnumerable<IWorksheet>
    {
        int Count { get; }

        IWorksheet this[int index] { get; }

        IWorksheet this[string name] { get; }

        IWorksheet Add();

        IWorksheet Add(string name);
    }
}
