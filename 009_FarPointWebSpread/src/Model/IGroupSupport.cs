/*
 * Presents a data model grouped by SortInfo keys and a comparer over a target model, and tells
 * which rows are groups or group footers. Group footers can be turned on and off, and Dispose is
 * part of the contract.
 */
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
    public interface IGroupSupport : ISheetDataModel
    {
        bool IsGroup(int row);
        Group GetGroup(int row);

        void Group(SortInfo[] sortInfo, IComparer groupComparer);
        SortInfo[] SortInfo { get; }
        IComparer GroupComparer { get; }
        ISheetDataModel TargetModel { get; }

        void Dispose();

        string GetColumnName(int column);

        bool IsGroupFooter(int row);
        GroupFooter GetGroupFooter(int row);

        bool EnableGroupFooter { get; set; }
    }
}
