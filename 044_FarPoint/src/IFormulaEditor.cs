/*
 * Contract for a formula text editor tied to a target sheet and an active range. It groups
 * read-only state queries about focus, selection, caret and pending changes with operations to
 * begin editing, insert, merge or remove references, commit, undo and leave edit mode. It also
 * exposes a FormulaChanged event.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using SpreadTable = GrapeCity.Spreadsheet.Win.SpreadTable;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

internal interface IFormulaEditor
{
    bool IsReadOnly { get; }

    bool IsActive { get; }

    bool HasSelection { get; }

    bool IsDirty { get; }

    bool ContainsFocus { get; }

    void Reset();

    RangeReference ActiveRange { get; set; }

    SheetView TargetSheet { get; set; }

    void BeginEdit();

    void InsertReferences(FormulaReference[] references, bool replace, bool select);

    void Refresh();

    void ClearHighlights();

    void NotifyChange(object sender, string propertyName);

    bool TryCommit();

    void ExitEditMode();

    bool RemoveReference(FormulaReference reference);

    void Undo();

    void BindSheet(SheetView sheet);

    FormulaReference[] References { get; }

    /// <summary>
    /// Combines two references and returns the result as a single reference.
    /// </summary>
    FormulaReference MergeReferences(FormulaReference first, FormulaReference second);

    void UpdateReferences();

    event EventHandler FormulaChanged;

    string Text { get; set; }

    bool CanEdit { get; }

    bool IsOverwriteMode { get; }

    bool IsCaretVisible { get; set; }

    bool IsMultiLine { get; }

    SyntaxHighlightEntry CurrentHighlight { get; }

    bool IsCursorAtEnd { get; }

    bool Focused { get; }

    bool IsSelectingText { get; }

    SelectionUnit SelectionMode { get; set; }

    int SelectionStart { get; }

    /// <summary>
    /// Produces reference text from a worksheet, a table cell position, a span in rows and columns,
    /// structured item specifiers and an absolute flag.
    /// </summary>
    string ResolveReference(Worksheet worksheet, SpreadTable table, int row, int column, StructuredItemSpecifiers specifiers, int rowCount, int columnCount, bool absolute);

    bool HasPendingChanges { get; }
}
