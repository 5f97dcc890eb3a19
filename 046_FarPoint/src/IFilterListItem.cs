using System;

/// <summary>
/// A filter item shown in the filter bar's list with a label and a value the user can edit.
/// </summary>
public interface IFilterListItem
{
    /// <summary>
    /// Gets the label shown before the value.
    /// </summary>
    string Label { get; }

    /// <summary>
    /// Gets or sets the value the item filters by.
    /// </summary>
    object ObjectValue { get; set; }

    /// <summary>
    /// Gets whether the value can be edited in the filter bar.
    /// </summary>
    bool IsObjectValueEditable { get; }
}
