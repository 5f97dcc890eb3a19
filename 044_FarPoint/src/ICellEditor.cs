/*
 * Contract for an in-cell editor. The three BeginEdit variants start editing at a worksheet row
 * and column, and CommitEdit or CancelEdit end it. Events report commit, cancel, value change and
 * edit start. Text, selection, alignment and max-length members expose the editing surface, while
 * CurrentValue, CurrentNumberFormat, IsEditing and IsReadOnly can only be read.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Windows.Forms;

internal interface ICellEditor
{
    /// <summary>
    /// The format is passed by ref, so an implementation can write changes back into the caller's
    /// StyleFormat.
    /// </summary>
    void ApplyStyle(ref StyleFormat format);

    bool Modified { get; set; }

    int SelectionStart { get; set; }

    int SelectionLength { get; set; }

    string SelectedText { get; set; }

    string Text { get; set; }

    event EventHandler Committed;

    event EventHandler Cancelled;

    event EventHandler ValueChanged;

    event EventHandler EditStarted;

    GrapeCity.CalcEngine.CellValue CurrentValue { get; }

    NumberFormat CurrentNumberFormat { get; }

    bool IsEditing { get; }

    bool ShouldCommit(bool value);

    void BeginEdit(IWorksheet worksheet, int row, int column);

    void BeginEditWithHandler(IWorksheet worksheet, int row, int column, DirectionHolder direction);

    void BeginEditWithOptions(IWorksheet worksheet, int row, int column, EditorState state);

    bool IsReadOnly { get; }

    void SetValue(object value);

    FarPoint.Win.VerticalAlignment AlignVert { get; set; }

    FarPoint.Win.HorizontalAlignment AlignHorz { get; set; }

    bool IsMultiline { get; }

    /// <summary>
    /// Takes a CaretPlacement, which is either Start or End.
    /// </summary>
    void SetCaretPlacement(CaretPlacement placement);

    void CommitEdit();

    void CancelEdit();

    void SetMaxLength(int maxLength);

    bool HasFocus { get; }
}
