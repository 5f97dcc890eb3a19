using System;

/// <summary>
/// An object holding a validate action that may give an invalid-cell style.
/// </summary>
internal interface IInvalidCellStyleHost
{
    /// <summary>
    /// Gets the action that gives the style, or null.
    /// </summary>
    IInvalidCellStyleProvider StyleProvider { get; }
}
