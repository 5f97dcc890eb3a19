using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The named styles of a workbook.</summary>
    public interface IStyles : IEnumerable<IStyle>
    {
        IStyle this[BuiltInStyle style] { get; }

        IStyle this[string name] { get; }

        int Count { get; }

        /// <summary>True when cells keep full styles of their own rather than references to named styles.</summary>
        bool IsFlattenStyles { get; }

        IStyle Add(string name);
    }
}
