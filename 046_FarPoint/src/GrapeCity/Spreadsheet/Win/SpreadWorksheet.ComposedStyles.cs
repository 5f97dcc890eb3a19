using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The styles of a grid sheet (a sheet view's worksheet or one of its header and footer areas) as
    /// the grid composes them from the style ids of the sheet: cell over row over column over sheet,
    /// each completed by the named style it names as parent.
    /// </summary>
    public abstract partial class SpreadWorksheet
    {
        private const int MaxParentDepth = 16;

        /// <summary>
        /// The style of a cell as the grid composes it from the style ids of the sheet alone (not from
        /// conditional formats): the cell's own style over its row's, its column's and the sheet's
        /// (the sheet's left out with <paramref name="ignoreSheetLevel"/>), each completed by the named
        /// style it names as parent; a lock none of them sets is the workbook's Normal style's. With
        /// <paramref name="extendDataOnly"/> only the grid-only parts are looked for.
        /// </summary>
        internal StyleFormat GetCompositeStyleFormatFromModelOnly(int row, int column, int altIndex, bool extendDataOnly, bool ignoreSheetLevel)
        {
            StyleFormat result = StyleFormat.Empty;
            SpreadWorkbook book = SpreadBook;
            if (book == null)
                return result;
            MergeLevel(ref result, book, GetDirectStyleId(row, column), extendDataOnly);
            if (row >= 0)
                MergeLevel(ref result, book, GetDirectStyleId(row, -1), extendDataOnly);
            if (column >= 0)
                MergeLevel(ref result, book, GetDirectStyleId(-1, column), extendDataOnly);
            if (!ignoreSheetLevel)
                MergeLevel(ref result, book, GetDirectStyleId(-1, -1), extendDataOnly);
            if (!extendDataOnly)
                result.Protection.Merge(book.Styles.NormalStyle.Protection, false);
            return result;
        }

        internal static void MergeLevel(ref StyleFormat result, SpreadWorkbook book, int id, bool extendDataOnly)
        {
            for (int depth = 0; depth < MaxParentDepth && id != SpreadWorkbook.NoStyle; depth++)
            {
                StyleFormat level = book.GetStyleFormat(id);
                if (extendDataOnly)
                {
                    if (result.Extended == null && level.Extended != null)
                        result.Extended = level.Extended;
                }
                else
                {
                    result.Merge(level, false);
                }
                var extendData = level.Extended as StyleExtendData;
                string parent = extendData != null && extendData.HasParent() ? extendData.Parent : null;
                id = string.IsNullOrEmpty(parent) ? SpreadWorkbook.NoStyle : book.FindStyleId(parent);
            }
        }

        /// <summary>The composed style of a cell as a grid style (see <see cref="GetCompositeStyleFormatFromModelOnly"/>).</summary>
        internal object GetCompositeStyleInfoFromModelOnly(int row, int column, int altIndex, out bool hasAlternatingStyle)
        {
            hasAlternatingStyle = false;
            return ToStyleInfo(GetCompositeStyleFormatFromModelOnly(row, column, altIndex, false, false));
        }

        internal object ToStyleInfo(StyleFormat format)
        {
            SpreadWorkbook book = SpreadBook;
            if (book == null)
                return null;
            BaseStyleInfo info = book.CreateEmptyStyleInfo();
            book.ConvertToStyleInfo(ref format, info);
            return info;
        }
    }
}
