/*
 * Contract for a formula editing surface attached to a sheet view. It holds text, an active
 * reference and an active view, and a set of FormulaReference items that can be inserted, merged,
 * removed or cleared. It exposes state flags such as validity, focus, errors, dirtiness and busy.
 * Undo, Redo, Commit, Reset and Close act on the edit as a whole, and FormulaChanged notifies
 * listeners.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using System;

internal interface IFormulaEditor2
{
    bool IsFormulaMode { get; }

    bool HasSelection { get; }

    bool IsCaretAtEnd { get; }

    bool CanEdit { get; }

    bool ContainsFocus { get; }

    void Undo();

    RangeReference ActiveReference { get; set; }

    FarPoint.Win.Spread.SheetView ActiveView { get; set; }

    void Redo();

    /// <summary>
    /// Takes an array and two booleans; References returns the current set as an array.
    /// </summary>
    void InsertReferences(FormulaReference[] references, bool option1, bool option2);

    void ClearReferences();

    void Commit();

    void SetFormulaText(object source, string text);

    bool TryParse();

    void Refresh();

    bool RemoveReference(FormulaReference reference);

    void Close();

    void AttachView(FarPoint.Win.Spread.SheetView view);

    FormulaReference[] References { get; }

    FormulaReference MergeReferences(FormulaReference first, FormulaReference second);

    void Reset();

    event EventHandler FormulaChanged;

    string Text { get; set; }

    bool IsValid { get; }

    bool IsEditable { get; }

    bool IsHighlighted { get; set; }

    bool IsReadOnly2 { get; }

    SyntaxHighlightEntry SyntaxEntry { get; }

    bool HasErrors { get; }

    bool Focused { get; }

    bool IsDirty { get; }

    FarPoint.Win.Spread.Model.SelectionUnit SelectionUnit { get; set; }

    int SelectionStart { get; }

    /// <summary>
    /// Returns a string built from a worksheet, a table, a cell position, item specifiers and an
    /// index range.
    /// </summary>
    string BuildStructuredReference(Worksheet worksheet, SpreadTable table, int row, int column, StructuredItemSpecifiers specifiers, int startIndex, int endIndex, bool option);

    bool IsBusy { get; }
}
