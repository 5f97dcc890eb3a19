using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Sheets of a workbook (all, or a selection).</summary>
    public interface ISheets : IEnumerable<ISheet>
    {
        int Count { get; }

        ISheet this[int index] { get; }

        ISheet this[string name] { get; }

        /// <summary>The sheets named, as a group (null when one is missing).</summary>
        ISheets this[string[] names] { get; }

        /// <summary>The sheets at the indexes, as a group.</summary>
        ISheets this[int[] indexes] { get; }

        WorkbookSet WorkbookSet { get; }

        /// <summary>Copies these sheets before the sheet at <paramref name="index"/>.</summary>
        void Copy(int index);

        /// <summary>Selects these sheets (their tabs); <paramref name="replace"/> unselects the other sheets first.</summary>
        void Select(bool replace);
    }
}
