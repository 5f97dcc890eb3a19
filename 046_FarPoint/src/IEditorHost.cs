using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

/// <summary>
/// A control that edits worksheet cells in place: the sheet view enters and leaves cells through it,
/// pushes the cell style into it and reads the typed value back.
/// </summary>
internal interface IEditorHost
{
    /// <summary>Occurs when the text of the editor changes.</summary>
    event EventHandler TextChanged;
    /// <summary>Occurs when the selection in the editor changes.</summary>
    event EventHandler SelectionChanged;
    /// <summary>Occurs when the number format of the edited text changes.</summary>
    event EventHandler FormatChanged;
    /// <summary>Occurs when the validation state of the edited text changes.</summary>
    event EventHandler ValidationChanged;

    string Text { get; set; }
    string SelectedText { get; set; }
    int SelectionStart { get; set; }
    int SelectionLength { get; set; }
    bool Modified { get; set; }
    bool IsReadOnly { get; }
    bool IsEditing { get; }
    bool IsMultiline { get; }
    /// <summary>Gets whether a pick list of the editor is open.</summary>
    bool IsDirty { get; }
    /// <summary>Gets the value the editor holds now.</summary>
    CellValue CurrentValue { get; }
    /// <summary>Gets the number format of the edited text.</summary>
    NumberFormat NumberFormatInfo { get; }

    void EnterCell(IWorksheet worksheet, int row, int column, DirectionHolder direction);
    void BeginEdit(IWorksheet worksheet, int row, int column);
    void LeaveCell(IWorksheet worksheet, int row, int column, EditorState2 state);
    void ApplyStyleFormat(ref StyleFormat format);
    void ApplyStyle(Sign2 sign);
    void SetValue(object value);
    void SetCaretPosition(int position);
    bool TryCommit(bool fullEdit);
    void Refresh();
    void Reset2();
}
