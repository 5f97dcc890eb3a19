/*
 * Four undo actions, each of which turns the spread control's current state into a spreadsheet
 * Command: inserting copied cells, adding or editing a note, outline grouping, and a
 * threaded-comment action. Each CreateCommand checks the sheet, selection and features, and
 * returns null when it cannot proceed, sometimes after a warning or dialog. Clone builds a fresh
 * instance carrying only the constructor argument, and every action reports itself revertible. The
 * clipboard insert is the most involved: it checks where the copied range may land, can reshape
 * the selection to fit it, and may ask for a shift direction through a QueryData handler.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

#region ClipboardInsertAction
internal class ClipboardInsertAction : CommandUndoAction
{
    /// <summary>
    /// Passed as the options argument of every InsertCells call here that takes one.
    /// </summary>
    private const ManipulationOptions AllManipulationOptions = (ManipulationOptions)2047;

    public ClipboardInsertAction()
    {
    }

    /// <summary>
    /// Detaches itself first, so the prompt appears at most once per command, and then asks the
    /// user for an insert direction. If ShowInsertOptions returns false, e.Result is left as it
    /// was.
    /// </summary>
    private void RichClipboardTargeting( object sender, ReturnEventArgs<InsertShiftDirection?> e )
    {
        var cmd = (ClipboardInsertCommand)sender;
        cmd.QueryData -= RichClipboardTargeting;
        object shift;
        if( DeleteCellsUndoAction.ShowInsertOptions( (SpreadWorksheetAdapter)cmd.TargetWorksheet, false, out shift ) )
            e.Result = (InsertShiftDirection)shift;
    }

    private protected override Command CreateCommand( SpreadView spread )
    {
        SheetView sheetView = spread.GetSheetView();
        if( sheetView == null )
            return null;

        // Any of these states returns null without a message. Examples are a non-normal operation
        // mode, edit mode, an active child control, no selection, a parent or child sheet,
        // grouping support, drag-fill or a protected sheet.
        if( spread.OperationMode != FarPoint.Win.Spread.OperationMode.Normal || spread.EditMode ||
            spread.Owner.ActiveChildControl != null || sheetView.Worksheet.View.SelectionCount == 0 ||
            sheetView.Parent != null || sheetView.ChildRelationCount > 0 ||
            spread.Owner.ActiveWindowlessObject != null ||
            ( spread.Owner.Features.EnhancedShapeEngine && sheetView.Worksheet.Drawing.ContainsSelectedDrawingObjects ) ||
            sheetView.DataModel is IGroupSupport || spread.IsDragFillVisible() || sheetView.Protect )
            return null;

        Command command = null;
        bool handled = false;

        // The rich path is taken only with a nonempty selection, a RalraNoWorkbook, a nonzero
        // copySelecting and exactly one copied range. In any other case handled stays false and
        // the plain path below runs.
        if( spread.Owner.Features.RichClipboard )
        {
            Worksheet worksheet = sheetView.Worksheet;
            Reference selection = worksheet.View.GetSelection( -1 );
            if( !selection.IsEmpty() )
            {
                int row = selection.Row;
                int col = selection.Column;
                Workbook workbook = worksheet.WorkbookSet.CopyingWorkbook;
                RalraNoWorkbook spreadWorkbook = workbook as RalraNoWorkbook;
                if( spreadWorkbook != null )
                {
                    byte copySelecting = spreadWorkbook.SpreadControl.ActiveView.IsUICopySelecting;
                    if( copySelecting != 0 && workbook.CopyingRanges.Length == 1 )
                    {
                        Worksheet copyingWorksheet = (Worksheet)workbook.CopyingRanges[ 0 ].Worksheet;
                        Reference copyingRange = workbook.CopyingRanges[ 0 ].Range;
                        // A negative count on the copied range means it spans that whole axis, so
                        // the source sheet's full count is used. For example, a whole-column copy
                        // from a 100-row sheet gives rows = 100.
                        int rows = copyingRange.RowCount < 0 ? copyingWorksheet.RowCount : copyingRange.RowCount;
                        int cols = copyingRange.ColumnCount < 0 ? copyingWorksheet.ColumnCount : copyingRange.ColumnCount;
                        // Refused with a warning: a paste that would run past the target sheet's
                        // edge, whole rows placed right of column 0, whole columns placed below
                        // row 0, a whole-sheet copy, or a cut whose anchor lies inside its own
                        // source.
                        if( row + rows > sheetView.RowCount || col + cols > sheetView.ColumnCount ||
                            ( ( copyingRange.Column < 0 && col > 0 ) || ( copyingRange.Row < 0 && row > 0 ) ||
                            ( copyingRange.Column < 0 && copyingRange.Row < 0 ) ||
                            workbook.IsClipboardCutting && copyingWorksheet == worksheet && copyingRange.Contains( row, col ) ) )
                        {
                            MessageBox.Show( SpreadResources.HelpStrings.GetString( "RalraNo.InvalidSelection" ),
                                sheetView.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                            return null;
                        }

                        // For a plain block copy, the selection is replaced by one of the copied
                        // size at the anchor, with negative indices clamped to 0. Update is called
                        // before the selection is read again.
                        if( !( copyingRange.Row == -1 || copyingRange.Column == -1 ||
                            copyingRange.RowCount == copyingWorksheet.RowCount ||
                            copyingRange.ColumnCount == copyingWorksheet.ColumnCount ) )
                        {
                            row = Math.Max( 0, row );
                            col = Math.Max( 0, col );
                            sheetView.SetActiveCell( row, col );
                            sheetView.ClearSelection();
                            sheetView.AddSelection( row, col, rows, cols );
                            spread.Owner.Update();
                            selection = worksheet.View.GetSelection( -1 );
                            if( worksheet == copyingWorksheet )
                            {
                                // On the same sheet, an anchor inside the source is refused unless
                                // copySelecting is 1 and the new selection equals the source
                                // exactly.
                                if( copyingRange.Contains( row, col ) )
                                {
                                    if( copySelecting != 1 || !copyingRange.Equals( selection ) )
                                    {
                                        MessageBox.Show( SpreadResources.HelpStrings.GetString( "RalraNo.InvalidSelection" ),
                                            sheetView.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                        return null;
                                    }
                                }

                                // With copySelecting 2 and a shared row or column, cells are
                                // inserted directly. A shared row shifts Down, otherwise the shift
                                // is Right. For example, source row 3 pasted at (3,5) shifts Down.
                                if( copySelecting == 2 &&
                                    ( copyingRange.Row == row || copyingRange.Column == col ) )
                                {
                                    handled = true;
                                    command = ClipboardInsertCommand.InsertCells( copyingWorksheet, copyingRange.Row, copyingRange.Column,
                                        worksheet, AllManipulationOptions,
                                        true, copyingRange.Row == row ? InsertShiftDirection.Down : InsertShiftDirection.Right, true );
                                }
                            }
                        }

                        if( command == null )
                        {
                            InsertShiftDirection dir = InsertShiftDirection.Down;
                            bool save = true;
                            // When a whole-row or whole-column case is involved, the selection is
                            // rebuilt at the anchor and no direction prompt is attached. Otherwise
                            // RichClipboardTargeting is hooked to QueryData so the command can ask
                            // for a direction, with Down as the starting value.
                            if( row == -1 || col == -1 || copyingRange.Row == -1 || copyingRange.Column == -1 )
                            {
                                sheetView.ClearSelection();
                                sheetView.AddSelection( row, col, rows, cols );
                                selection = worksheet.View.GetSelection( -1 );
                                save = false;
                            }

                            command = ClipboardInsertCommand.InsertCells( copyingWorksheet, copyingRange.Row, copyingRange.Column,
                                worksheet, AllManipulationOptions,
                                copySelecting == 2, dir, true );

                            if( save )
                            {
                                ClipboardInsertCommand clipboardInsertCommand = command as ClipboardInsertCommand;
                                if( clipboardInsertCommand != null )
                                {
                                    clipboardInsertCommand.QueryData += RichClipboardTargeting;
                                }
                            }
                            handled = true;
                        }
                    }
                }
            }
        }

        // The plain path lets CanExecute decide. A refusal shows its message only when the message
        // is non-empty.
        if( !handled )
        {
            InsertShiftDirection? direction = null;
            Worksheet worksheet = sheetView.Worksheet;

            string message;
            if( !ClipboardInsertCommand.CanExecute( worksheet, out message, ref direction ) )
            {
                if( !string.IsNullOrEmpty( message ) )
                    MessageBox.Show( message, sheetView.RalraNo.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return null;
            }

            // When CanExecute gives no direction, the user is asked through
            // RichClipboardTargeting. When it gives a known direction, cells are inserted from
            // (0,0) of the same worksheet without asking.
            command = direction == null
                ? ClipboardInsertCommand.InsertCells( worksheet, new EventHandler<ReturnEventArgs<InsertShiftDirection?>>( RichClipboardTargeting ) )
                : ClipboardInsertCommand.InsertCells( worksheet, 0, 0, worksheet,
                    AllManipulationOptions,
                    false, direction.Value, false );
        }

        return command;
    }

    /// <summary>
    /// A new action is created each time, because this action has no constructor state to carry
    /// over.
    /// </summary>
    public override UndoAction Clone()
    {
        return new ClipboardInsertAction();
    }

    internal override bool IsRevertible
    {
        get
        {
            return true;
        }
    }
}
#endregion

#region CreateCommentAction
internal class CreateCommentAction : CommandUndoAction
{
    public CreateCommentAction()
    {
    }

    /// <summary>
    /// Works on the active sheet's active cell. A comment already stored there is edited, otherwise
    /// a note is added. A sheet with no comment storage available takes the add path.
    /// </summary>
    private protected override Command CreateCommand( SpreadView spread )
    {
        SheetView view = spread.Sheets[ spread.activeSheet ];
        int curRow = view.ActiveRowIndex;
        int curCol = view.ActiveColumnIndex;
        CommentBase comment;
        if( view.Worksheet.IsCommentStorageAvailable() && view.Worksheet.GetCommentStorage().TryGet( curRow, curCol, out comment ) )
        {
            return NoteActionsCommand.Edit( view.Worksheet );
        }
        return NoteActionsCommand.Add( view.Worksheet );
    }

    public override UndoAction Clone()
    {
        return new CreateCommentAction();
    }

    internal override bool IsRevertible
    {
        get
        {
            return true;
        }
    }
}
#endregion

#region OutlineGroupAction
internal class OutlineGroupAction : CommandUndoAction
{
    private RowColumnActionsCommand.GroupActions _groupAction;

    internal OutlineGroupAction( RowColumnActionsCommand.GroupActions groupAction )
    {
        _groupAction = groupAction;
    }

    private protected override Command CreateCommand( SpreadView spread )
    {
        RalraNo owner = spread.Owner;
        SheetView view = owner.ActiveView2.GetSheetView();
        if( view == null )
            return null;
        Worksheet worksheet = view.Worksheet;
        Command command = null;

        switch( _groupAction )
        {
            case RowColumnActionsCommand.GroupActions.Group:
            case RowColumnActionsCommand.GroupActions.Ungroup:
                {
                    bool group = _groupAction == RowColumnActionsCommand.GroupActions.Group;
                    ResourceManager r = SpreadResources.HelpStrings;

                    // More than one selection is refused with a warning before anything else.
                    if( view.SelectionCount > 1 )
                    {
                        MessageBox.Show( r.GetString( "RangeGroupMultipleWarning" ), r.GetString( "RangeGroupMultipleWarningTitle" ),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning );
                        return null;
                    }

                    if( view != null && view.SelectionCount > 0 )
                    {
                        CellRange range = view.GetSelection( 0 );
                        // The selection is widened by GetSpanAnchorRange before its bounds are
                        // read.
                        range = SpreadView.BuiltInAction.GetSpanAnchorRange( range, owner, false, true );

                        // Column -1 marks full rows, Row -1 marks full columns, and both together
                        // mean the whole sheet.
                        bool entireRows = range.Column == -1;
                        bool entireColumns = range.Row == -1;

                        // For the whole sheet, an axis is picked only when the other axis has
                        // nothing visible: no visible columns groups all rows, and no visible rows
                        // groups all columns. Otherwise the dialog below decides. The first
                        // constructor argument is true for columns and false for rows.
                        if( entireRows && entireColumns )
                        {
                            if( view.GetVisibleColumnCount() == 0 )
                            {
                                command = new RowColumnActionsCommand( false, worksheet, 0, worksheet.RowCount - 1, group );
                            }
                            else if( view.GetVisibleRowCount() == 0 )
                            {
                                command = new RowColumnActionsCommand( true, worksheet, 0, worksheet.ColumnCount - 1, group );
                            }
                        }
                        else if( entireRows )
                        {
                            command = new RowColumnActionsCommand( false, worksheet, range.Row, range.Row2, group );
                        }
                        else if( entireColumns )
                        {
                            command = new RowColumnActionsCommand( true, worksheet, range.Column, range.Column2, group );
                        }

                        if( command == null )
                        {
                            FrmGroupOption frm = new FrmGroupOption( group );
                            frm.Title = group ? r.GetString( "GroupDlgTitle" ) : r.GetString( "UnGroupDlgTitle" );

                            if( frm.ShowDialog( owner.TopLevelControl ) == DialogResult.OK )
                            {
                                // Along an axis the range spans fully, the span runs from 0 to the
                                // sheet's last index. For example, with whole columns 2..4 and
                                // rows picked, start is 0 and end is RowCount - 1. Cancel leaves
                                // command null.
                                int start = frm.RowSelected ? ( ( range.Row == -1 ) ? 0 : range.Row ) : ( ( range.Column == -1 ) ? 0 : range.Column );
                                int end = frm.RowSelected ? ( ( range.Row == -1 ) ? worksheet.RowCount - 1 : range.Row2 ) : ( ( range.Column == -1 ) ? worksheet.ColumnCount - 1 : range.Column2 );
                                command = new RowColumnActionsCommand( !frm.RowSelected, worksheet, start, end, group );
                            }
                        }
                    }
                    break;
                }

            case RowColumnActionsCommand.GroupActions.Collapse:
            case RowColumnActionsCommand.GroupActions.Expand:
                {
                    bool hide = _groupAction == RowColumnActionsCommand.GroupActions.Collapse;
                    ResourceManager r = SpreadResources.HelpStrings;

                    if( view.SelectionCount > 1 )
                    {
                        MessageBox.Show( r.GetString( "RangeGroupMultipleWarning" ), r.GetString( "RangeGroupMultipleWarningTitle" ),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning );
                        return null;
                    }

                    if( view != null && view.SelectionCount > 0 )
                    {
                        CellRange range = view.GetSelection( 0 );
                        range = SpreadView.BuiltInAction.GetSpanAnchorRange( range, owner, false, true );
                        // The last argument is !hide, so Expand passes true and Collapse passes
                        // false. Row2 and Column2 become -1 on any axis the range spans.
                        command = new RowColumnActionsCommand( worksheet, range.Row, range.Column,
                            range.Row == -1 ? -1 : range.Row2, range.Column == -1 ? -1 : range.Column2, !hide );
                    }
                    break;
                }

            case RowColumnActionsCommand.GroupActions.ClearOutline:
                {
                    // Clearing the outline needs no selection and shows no warnings.
                    command = RowColumnActionsCommand.ClearOutline( worksheet );
                    break;
                }
        }

        return command;
    }

    public override UndoAction Clone()
    {
        return new OutlineGroupAction( _groupAction );
    }

    internal override bool IsRevertible
    {
        get
        {
            return true;
        }
    }
}
#endregion

#region ThreadedCommentDeleteAction
internal class ThreadedCommentDeleteAction : CommandUndoAction
{
    private ThreadedCommandAction _action;

    public ThreadedCommentDeleteAction( ThreadedCommandAction action )
    {
        _action = action;
    }

    private protected override Command CreateCommand( SpreadView spread )
    {
        // Without the enhanced shape engine, no command is created.
        if( !spread.Owner.Features.EnhancedShapeEngine )
            return null;

        SheetView sheetView = spread.GetSheetView();
        if( sheetView != null )
        {
            Worksheet worksheet = sheetView.Worksheet;
            // The active view indices are mapped to model indices before the cell lookup, so the
            // comment is read from the model cell that sits under the active cell.
            CommentBase comment = worksheet.Cells[ sheetView.GetModelRowFromViewRow( sheetView.ActiveRowIndex ),
                sheetView.GetModelColumnFromViewColumn( sheetView.ActiveColumnIndex ) ].CommentThreaded as CommentBase;
            // Only a threaded comment that is not a legacy note yields a command. The text
            // argument is null and the stored _action is passed through.
            if( comment != null && !comment.IsLegacyComment() )
                return new ThreadedCommentCommand( (ICommentThreaded)comment, (string)null, _action );
        }
        return null;
    }

    public override UndoAction Clone()
    {
        // The copy carries the same _action, so it builds the same kind of command.
        return new ThreadedCommentDeleteAction( _action );
    }

    internal override bool IsRevertible
    {
        get
        {
            return true;
        }
    }
}
#endregion
