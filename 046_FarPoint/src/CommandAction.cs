using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;

/// <summary>
/// An undoable action that runs a command of the worksheet model against the workbook of the
/// spread. Derived actions build their command on first use (CreateCommand); the command keeps its
/// own undo state.
/// </summary>
internal class CommandAction : UndoAction
{
    /// <summary>
    /// Built by GetCommand on first use when not given to the constructor.
    /// </summary>
    private protected Command command;

    private bool suspendLayout;

    public CommandAction(Command command)
    {
        this.command = command;
        // Without a command the action starts enabled; otherwise it follows the command.
        base.Enabled = command == null || command.IsUIAction;
    }

    public CommandAction()
        : base(true)
    {
    }

    internal Command Command
    {
        get { return this.command; }
        set { this.command = value; }
    }

    /// <summary>
    /// The layout of the spread is suspended while the command executes (a fill over many cells).
    /// </summary>
    internal bool SuspendLayout
    {
        get { return this.suspendLayout; }
        set { this.suspendLayout = value; }
    }

    /// <summary>
    /// Also marks the command as started from the user interface.
    /// </summary>
    internal override bool Enabled
    {
        get { return base.Enabled; }
        set
        {
            if (this.command != null)
                this.command.IsUIAction = value;
            base.Enabled = value;
        }
    }

    /// <summary>
    /// Only a command that records its undo state can be undone.
    /// </summary>
    internal override bool IsUndoable
    {
        get { return this.command != null && this.command.UndoSupport == UndoSupport.Supported; }
    }

    public override string ToString()
    {
        if (this.command != null)
            return this.command.ToString();
        return base.ToString();
    }

    public override UndoAction Clone()
    {
        return new CommandAction(this.command != null ? this.command.Clone() : null);
    }

    /// <summary>
    /// The command of the action, built once for the view and kept for redo and undo.
    /// </summary>
    internal Command GetCommand(SpreadView view)
    {
        if (this.command == null)
        {
            Command created = CreateCommand(view);
            if (created != null)
                created.IsUIAction = Enabled;
            this.command = created;
        }
        return this.command;
    }

    /// <summary>
    /// None by default: an action given no command then fails.
    /// </summary>
    private protected virtual Command CreateCommand(SpreadView view)
    {
        return null;
    }

    /// <summary>
    /// The command keeps its own undo state.
    /// </summary>
    protected override bool SaveUndoState()
    {
        return true;
    }

    internal override bool TryExecuteUndo(object target)
    {
        return ExecuteUndo(target, true, true).Success;
    }

    public override bool PerformUndoAction(object target)
    {
        return ExecuteUndo(target, true, false).Success;
    }

    /// <summary>
    /// Runs the command without recording undo state.
    /// </summary>
    public override void PerformAction(object target)
    {
        ExecuteUndo(target, false, false);
    }

    /// <summary>
    /// Runs (isRedo: runs again) the command on the workbook of the view, recording its undo state
    /// when doOperation is set, then puts the selection, the active cell and the copy marquee the
    /// result names on the sheet.
    /// </summary>
    internal override CommandResult ExecuteUndo(object target, bool doOperation, bool isRedo)
    {
        SpreadView view = (SpreadView)target;
        Command cmd = GetCommand(view);
        if (cmd == null)
            return CommandResult.Failed;
        cmd.UndoSupport = doOperation ? UndoSupport.Supported : UndoSupport.NotSupported;
        SheetView sheetView = view.GetSheetView();
        Workbook workbook = view.Owner.Workbook;
        CommandResult result;
        if (isRedo)
        {
            result = cmd.Redo();
        }
        else
        {
            RalraNo owner = view.Owner;
            if (this.suspendLayout)
                owner.SuspendLayout();
            try
            {
                result = cmd.Execute(workbook);
            }
            finally
            {
                if (this.suspendLayout)
                    owner.ResumeLayout();
            }
            // A message the command left for the user is shown on the first execution only.
            string text = result.CustomData as string;
            if (text != null)
            {
                System.Windows.Forms.MessageBox.Show(text, owner.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK,
                    result.Success ? System.Windows.Forms.MessageBoxIcon.Information : System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        switch (result.CommandAction)
        {
            case CommandActions.ResetCurrentCell:
            case CommandActions.SelectCell:
            case CommandActions.CopySelection:
                if (result.Worksheet != null)
                {
                    SelectResult(result.Worksheet, ref result);
                }
                break;
            case CommandActions.Copy:
            case CommandActions.Cut:
                MarkCopyingRanges(view, sheetView, ref result, result.CommandAction == CommandActions.Cut ? (byte)2 : (byte)1);
                break;
        }
        // A command that ends the copy marquee clears it on the spread being copied from.
        if (result.Success && cmd.StopClipboardCopying)
        {
            view.IsUICopySelecting = 0;
        }
        return result;
    }

    /// <summary>
    /// Undoes the command when it recorded its undo state, and puts back the selection and the copy
    /// marquee the undo result names.
    /// </summary>
    public override bool Undo(object target)
    {
        if (this.command == null || this.command.UndoSupport != UndoSupport.Supported)
            return false;
        CommandResult result = this.command.Undo(true);
        if (!result.Success)
            return false;
        SpreadView view = target as SpreadView;
        if (view != null && (result.CommandAction & (CommandActions.Cut | CommandActions.Copy)) != 0)
        {
            MarkCopyingRanges(view, view.GetSheetView(), ref result, (result.CommandAction & CommandActions.Cut) != 0 ? (byte)2 : (byte)1);
        }
        if ((result.CommandAction & CommandActions.SelectCell) != 0 && result.Worksheet != null)
        {
            SelectResult(result.Worksheet, ref result);
        }
        return true;
    }

    /// <summary>
    /// Selects the ranges of the result on its worksheet (a single range grows to the merged area
    /// it touches) and makes its active cell current.
    /// </summary>
    private static void SelectResult(IWorksheet worksheet, ref CommandResult result)
    {
        int length = result.SelectionLength;
        if (length == 1)
        {
            Reference selection = result.GetSelection(0);
            Reference merged;
            if (selection.Row >= 0 && selection.Column >= 0 && ((Worksheet)worksheet).LayoutManager.FindMergedCell(selection.Row, selection.Column, selection.Row2, selection.Column2, out merged))
                selection = merged;
            IRange range = worksheet.Cells[selection.Row, selection.Column, selection.Row2, selection.Column2];
            if (range != null)
                range.Select();
        }
        else if (length > 1)
        {
            Reference[] references = new Reference[length];
            for (int i = 0; i < length; i++)
                references[i] = result.GetSelection(i);
            IRange range = worksheet.Range(references);
            if (range != null)
                range.Select();
        }
        if (!result.ActiveCell.IsEmpty())
        {
            ((Worksheet)worksheet).View.SetActiveCell(result.ActiveCell.Row, result.ActiveCell.Column, true, true);
        }
    }

    /// <summary>
    /// Shows the copy marquee (1 copy, 2 cut) around the ranges the result copies.
    /// </summary>
    private static void MarkCopyingRanges(SpreadView view, SheetView sheetView, ref CommandResult result, byte state)
    {
        int count = result.CopyingRanges.Length;
        FarPoint.Win.Spread.Model.CellRange[] ranges = new FarPoint.Win.Spread.Model.CellRange[count];
        for (int i = 0; i < count; i++)
            ranges[i] = new FarPoint.Win.Spread.Model.CellRange(result.CopyingRanges[i].Range);
        sheetView.CopyCellRanges = ranges;
        view.SetClipboardCopyState(state, sheetView);
    }
}
