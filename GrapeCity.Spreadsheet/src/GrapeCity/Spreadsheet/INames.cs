using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The defined names of a workbook or a sheet.</summary>
    public interface INames : IEnumerable<IName>
    {
        int Count { get; }

        IName this[string name] { get; }

        /// <summary>The name as seen from <paramref name="scope"/>: the sheet's own name, else the workbook's (null scope: the workbook's).</summary>
        IName this[string name, IWorksheet scope] { get; }

        IName Add(string name, string refersTo);

        /// <summary>The names of the scopes asked for, filtered as <paramref name="options"/> says.</summary>
        IName[] GetNames(FilterOptions options, FilterScopes scopes, bool includeWorkbook);
    }
}
