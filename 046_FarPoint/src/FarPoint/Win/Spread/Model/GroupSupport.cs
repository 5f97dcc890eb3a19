using System;
using System.Collections;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents the method that handles a change of a group footer.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    [Serializable]
    public delegate void GroupFooterEventHandler(object sender, SheetDataModelEventArgs e);

    /// <summary>
    /// Specifies how groups are expanded.
    /// </summary>
    [Serializable]
    public enum GroupingPolicy
    {
        /// <summary>
        /// NotSet is zero, the enum default, so a policy that was never assigned reads as NotSet
        /// rather than as any expand or collapse choice. The type is serializable, so these numbers
        /// can end up in stored data, and renumbering them would change what stored values read
        /// back as.
        /// </summary>
        NotSet = 0,
        ExpandAll = 1,
        CollapseAll = 2,
        ExpandParents = 3,
    }

    /// <summary>
    /// Provides the support for grouping rows of a data model.
    /// </summary>
    public interface IGroupSupport : ISheetDataModel
    {
        /// <summary>
        /// Determines whether the specified row is a group row.
        /// </summary>
        bool IsGroup(int row);

        /// <summary>
        /// Gets the group at the specified row.
        /// </summary>
        Group GetGroup(int row);

        /// <summary>
        /// Groups the rows with the specified sort information and comparer.
        /// </summary>
        void Group(SortInfo[] sortInfo, IComparer groupComparer);

        /// <summary>
        /// Gets the sort information used for grouping.
        /// </summary>
        SortInfo[] SortInfo { get; }

        /// <summary>
        /// Gets the comparer used for grouping.
        /// </summary>
        IComparer GroupComparer { get; }

        /// <summary>
        /// Gets the model that is grouped.
        /// </summary>
        ISheetDataModel TargetModel { get; }

        /// <summary>
        /// Releases the resources used by the grouping.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Gets the name of the specified column.
        /// </summary>
        string GetColumnName(int column);
    }

    /// <summary>
    /// Provides the support for suspending grouping.
    /// </summary>
    public interface IGroupSupport2 : IGroupSupport, ISheetDataModel
    {
        /// <summary>
        /// Gets or sets whether grouping is suspended.
        /// </summary>
        bool SuspendGrouping { get; set; }
    }

    /// <summary>
    /// Provides the support for group footers.
    /// </summary>
    public interface IGroupFooterSupport : IGroupSupport, ISheetDataModel
    {
        /// <summary>
        /// Gets or sets whether the group footers are visible.
        /// </summary>
        bool GroupFooterVisible { get; set; }

        /// <summary>
        /// Determines whether the specified row is a group footer.
        /// </summary>
        bool IsGroupFooter(int row);

        /// <summary>
        /// Gets the group footer at the specified row.
        /// </summary>
        GroupFooter GetGroupFooter(int row);
    }

    /// <summary>
    /// Provides the support for column styles of group footers.
    /// </summary>
    public interface IGroupFooterStyleSupport
    {
        /// <summary>
        /// Sets the style of the specified column.
        /// </summary>
        void SetColumnStyle(int column, StyleInfo style);

        /// <summary>
        /// Gets the style of the specified column.
        /// </summary>
        StyleInfo GetColumnStyle(int column);
    }
}
