using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sheets of a workbook (all, or a selection).</summary>
    public interface ISheets : IEnumerable<ISheet>
    {
        int Count { get; }

        ISheet this[int index] { get; }

        ISheet this[string name] { get; }

        WorkbookSet WorkbookSet { get; }

        /// <summary>Copies these sheets before the sheet at <paramref name="index"/>.</summary>
        void Copy(int index);
    }
}
