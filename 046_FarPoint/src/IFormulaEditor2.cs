using System.Collections.Generic;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;

/// <summary>
/// The formula editor of a spread view (the formula text box in the cell or in the formula bar):
/// the text being edited with its syntax and the cell references it holds, the selection, and the
/// clipboard and undo commands of the box.
/// </summary>
internal interface IFormulaEditor2
{
    SheetView SheetView { get; set; }

    /// <summary>
    /// The formula text being edited.
    /// </summary>
    string Text { get; set; }

    event System.EventHandler FormulaChanged;

    void AttachView(SheetView sheetView);

    bool ContainsFocus { get; }

    bool Focused { get; }

    bool HasFocusFlag { get; }

    void Refocus();

    bool IsReadOnlyMode { get; }

    bool IsMultiLine { get; }

    bool IsInsertMode { get; }

    bool IsAutoComplete { get; set; }

    SyntaxHighlightEntry SyntaxHighlight { get; }

    /// <summary>
    /// The ranges the formula refers to, in the order they appear.
    /// </summary>
    List<RangeReference> References { get; set; }

    FormulaReference[] SelectedRanges { get; }

    bool IsInSelection(FormulaReference reference);

    /// <summary>
    /// Replaces the selected text with the references (a range picked on the sheet).
    /// </summary>
    void ReplaceSelection(FormulaReference[] references, bool starting, bool removeSelected);

    FormulaReference MergeRanges(FormulaReference oldReference, FormulaReference newReference);

    string ResolveStructuredReference(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.Win.SpreadTable table, int row, int column, StructuredItemSpecifiers specifiers, int firstColumn, int lastColumn, bool useThisRow);

    void InsertText(object value, string fieldName);

    FarPoint.Win.Spread.Model.SelectionUnit SelectionUnit { get; set; }

    int SelectionStart { get; }

    bool HasSelection { get; }

    void SelectAll();

    void ClearSelection();

    bool CanCut { get; }

    bool CanCopy { get; }

    bool CanPaste { get; }

    bool CanUndo { get; }

    void Cut();

    void Copy();

    bool Paste();

    void Undo();

    void Redo();
}
