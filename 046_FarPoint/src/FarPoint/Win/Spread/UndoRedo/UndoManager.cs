/*
 * Keeps the undo and redo stacks of UndoAction objects for one SpreadView and runs commands and
 * actions through them. Execute wraps commands and hands them to ExecuteAction, which runs
 * non-undoable actions directly and otherwise pushes the action, runs it and pops it back if it
 * fails. Undo and Redo move an action from one stack to the other before running it and move it
 * back on failure. actionPending blocks new runs while one is in progress, and actionIsUndo and
 * actionIsRedo tell other code which kind is running. Each run is wrapped in workbook-set
 * batching, and completion is reported through the ActionComplete, UndoComplete and RedoComplete
 * events.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    using FarPoint.Win.Spread;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using System.ComponentModel;
    using GrapeCity.Spreadsheet.UI;

    /// <summary>
    /// Passes the finished action to ActionComplete, UndoComplete and RedoComplete handlers.
    /// </summary>
    public class UndoRedoEventArgs : EventArgs
    {
        private UndoAction action;

        public UndoRedoEventArgs(UndoAction action)
        {
            this.action = action;
        }

        public UndoAction Action
        {
            get
            {
                return this.action;
            }
        }
    }

    public class UndoManager
    {
        /// <summary>
        /// Cap on each stack; zero or less means no cap. At the cap the oldest entry, at index 0,
        /// is dropped.
        /// </summary>
        protected int maxLength;
        /// <summary>
        /// Both stacks keep their newest entry last; they are created on first push and set to null
        /// by ClearHistory.
        /// </summary>
        protected ArrayList mredoList;
        protected ArrayList mundoList;
        protected SpreadView spreadView;
        /// <summary>
        /// Set by CancelAction; while true the finally blocks skip their pops and completion
        /// events. Each new run resets it to false.
        /// </summary>
        protected bool actionCancelled;
        /// <summary>
        /// True only while Redo is running an action.
        /// </summary>
        protected bool actionIsRedo;
        protected bool actionIsUndo;
        /// <summary>
        /// True while an action is running; ExecuteAction, Undo and Redo ignore new requests then,
        /// and CanUndo and CanRedo report false.
        /// </summary>
        protected bool actionPending;

        private UndoRedoEventHandler actionComplete;
        private UndoRedoEventHandler undoComplete;
        private UndoRedoEventHandler redoComplete;

        internal bool IsRedoAction
        {
            get 
            {
                return this.actionIsRedo;
            }
        }

        internal bool IsUndoAction
        {
            get
            {
                return this.actionIsUndo;
            }
        }

        /// <summary>
        /// Whether the current action is being done by an undo or a redo.
        /// </summary>
        internal bool IsCommingFromUndoRedoAction
        {
            get
            {
                return this.actionIsUndo || this.actionIsRedo;
            }
        }

        /// <summary>
        /// Both stacks stay null until the first push.
        /// </summary>
        public UndoManager(SpreadView spreadView, int maxLength)
        {
            this.spreadView = spreadView;
            this.maxLength = maxLength;
            this.actionPending = false;
        }

        /// <summary>
        /// Trace with maxLength 3 and [A, B, C]: pushing D drops A, giving [B, C, D]. clearRedo is
        /// true for new actions, which empty the redo stack, and false when Redo moves an action
        /// back.
        /// </summary>
        protected void PushUndo(UndoAction action, bool clearRedo)
        {
            if (this.mundoList == null)
            {
                this.mundoList = new ArrayList();
            }
            if ((this.mundoList != null) && (action != null))
            {
                if ((this.maxLength > 0) && (this.mundoList.Count == this.maxLength))
                {
                    this.mundoList.RemoveRange(0, 1);
                }
                else if (this.mundoList.Count == this.mundoList.Capacity)
                {
                    this.mundoList.Capacity += 10;
                }
                this.mundoList.Add(action);
                if (clearRedo && ((this.mredoList != null) && (this.mredoList.Count > 0)))
                {
                    this.mredoList.Clear();
                }
            }
        }

        /// <summary>
        /// Returns null on a null or empty stack; Undo and Redo then return false for that null.
        /// </summary>
        protected UndoAction PopUndo()
        {
            UndoAction action = null;
            if ((this.mundoList != null) && (this.mundoList.Count > 0))
            {
                int index = this.mundoList.Count - 1;
                action = (UndoAction)this.mundoList[index];
                this.mundoList.RemoveAt(index);
            }
            return action;
        }

        /// <summary>
        /// Same trimming rule as PushUndo, leaving the undo stack untouched.
        /// </summary>
        protected void PushRedo(UndoAction action)
        {
            if (this.mredoList == null)
            {
                this.mredoList = new ArrayList();
            }
            if ((this.mredoList != null) && (action != null))
            {
                if ((this.maxLength > 0) && (this.mredoList.Count == this.maxLength))
                {
                    this.mredoList.RemoveRange(0, 1);
                }
                else if (this.mredoList.Count == this.mredoList.Capacity)
                {
                    this.mredoList.Capacity += 10;
                }
                this.mredoList.Add(action);
            }
        }

        protected UndoAction PopRedo()
        {
            UndoAction action = null;
            if ((this.mredoList != null) && (this.mredoList.Count > 0))
            {
                int index = this.mredoList.Count - 1;
                action = (UndoAction)this.mredoList[index];
                this.mredoList.RemoveAt(index);
            }
            return action;
        }

        /// <summary>
        /// With undo switched off the command is marked UndoSupport.None before it is wrapped; cell
        /// edits get a CellEditCommandUndoAction, every other command a CommandAction.
        /// </summary>
        public CommandResult Execute(Command command)
        {
            if (!this.spreadView.AllowUndoInternal)
            {
                command.UndoSupport = UndoSupport.None;
            }

            var cmdEdit = command as CellEditCommand;
            if (cmdEdit != null)
            {
                return ExecuteAction(new CellEditCommandUndoAction(cmdEdit));
            }
            else
            {
                return ExecuteAction(new CommandAction(command));
            }
        }

        /// <summary>
        /// Runs the commands in order and stops at the first failure, returning false with earlier
        /// commands already applied; an empty array returns true.
        /// </summary>
        public bool Execute(Command[] commands)
        {
            bool allowUndo = this.spreadView.AllowUndoInternal;
            for (int i = 0; i < commands.Length; i++)
            {
                if (!allowUndo)
                {
                    commands[i].UndoSupport = UndoSupport.None;
                }

                var cmdEdit = commands[i] as CellEditCommand;
                if (!ExecuteAction(cmdEdit != null ? (UndoAction)new CellEditCommandUndoAction(cmdEdit) : new CommandAction(commands[i])).Success)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A cancelled result also counts as success here.
        /// </summary>
        public bool PerformUndoAction(UndoAction action)
        {
            var result = ExecuteAction(action);
            return result.Success || result.CommandAction == CommandActions.Cancel;
        }

        /// <summary>
        /// With undo allowed, an UndoAction goes through ExecuteAction, and any other action that
        /// is not persistent clears both stacks first. Every action not sent to ExecuteAction is
        /// then performed directly and true is returned.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Perform(FarPoint.Win.Spread.Action action)
        {
            var spread = spreadView;
            if (spread.AllowUndoInternal)
            {
                var undoAction = action as UndoAction;
                if (undoAction != null)
                {
                    return ExecuteAction(undoAction).Success;
                }
                if (!action.IsPersistent)
                {
                    ClearHistory();
                }
            }

            action.PerformAction(spread);
            return true;
        }

        /// <summary>
        /// Returns CommandResult.Failed without running when an action is already pending, the
        /// action is null or it does not apply to this view.
        /// </summary>
        internal CommandResult ExecuteAction(UndoAction action)
        {
            if (!this.actionPending && (action != null))
            {
                IWorkbookSet set = this.spreadView.Owner.Workbook.WorkbookSet;
                // Batching is opened here and closed before each return below.
                set.InitializeBatching();

                if (action.IsApplicableInView(this.spreadView))
                {
                    // Non-undoable actions run without touching the stacks, except that a
                    // CommandAction whose command has UndoSupport.None clears the whole history
                    // first.
                    if (!action.IsUndoable)
                    {
                        var cmdA = action as CommandAction;
                        if (cmdA != null)
                        {
                            var cmd = cmdA.GetCommand(this.spreadView);
                            if ((cmd != null) && (cmd.UndoSupport == GrapeCity.Spreadsheet.Commands.UndoSupport.None))
                            {
                                ClearHistory();
                            }
                        }


                        var ret = action.ExecuteUndo(this.spreadView, false, false);

                        // After the action, a pending copy source is cleared from both the
                        // clipboard and the view when the action can be performed in this view.
                        if ((this.spreadView != null) && this.spreadView.HasCopyingWorkbook() && action.CanPerformInView(this.spreadView))
                        {
                            GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                            // 确保不会反复触发Clipboard.Clear();方法。
                            this.spreadView.ClearCopyingSelection();
                        }

                        if (ret.Success && (this.actionComplete != null))
                        {
                            this.actionComplete(this, new UndoRedoEventArgs(action));
                        }

                        set.TerminateBatching();

                        return ret;
                    }
                    else
                    {
                        var ret = CommandResult.Failed;
                        try
                        {
                            // The action is pushed before it runs, which clears the redo stack,
                            // and popped again in the finally block if it fails.
                            this.actionPending = true;
                            this.actionIsUndo = false;
                            this.actionCancelled = false;
                            this.PushUndo(action, true);

                            ret = action.ExecuteUndo(this.spreadView, true, false);
                            var res = ret.Success;

                            if ((this.spreadView != null) && (this.spreadView.HasCopyingWorkbook()) && action.CanPerformInView(this.spreadView))
                            {
                                GrapeCity.Spreadsheet.UI.Clipboard.Clear();
                                // 确保不会反复触发Clipboard.Clear();方法。
                                this.spreadView.ClearCopyingSelection();
                            }

                            // A failed run restores the drag fill; a successful one restarts it
                            // unless the action was itself a drag fill.
                            if (!res)
                            {
                                this.spreadView.RestoreDragFill();
                            }
                            else
                            {
                                if (!(action is CellDragFillUndoAction))
                                {
                                    this.spreadView.BeginDragFill(false, true);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // When the exception comes from ExecuteUndo, ret stays Failed, so the
                            // finally block removes the pushed entry.
                            if (this.spreadView != null)
                            {
                                this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception.Message, exception, false);
                            }
                        }
                        finally
                        {
                            // Skipped when CancelAction ran during the action, since it already
                            // cleared pending and popped the entry.
                            if (this.actionPending && !this.actionCancelled)
                            {
                                this.actionPending = false;
                                if (!ret.Success)
                                {
                                    this.PopUndo();
                                }
                                else if (!this.actionCancelled && action.Enabled && (this.actionComplete != null))
                                {
                                    this.actionComplete(this, new UndoRedoEventArgs(action));
                                }
                            }
                            set.TerminateBatching();
                        }
                        return ret;
                    }
                }
                set.TerminateBatching();
            }

            return CommandResult.Failed;
        }

        public bool CanUndo
        {
            get
            {
                return (!this.actionPending && ((this.mundoList != null) && (this.mundoList.Count > 0)));
            }
        }

        /// <summary>
        /// Undoes the newest entry; returns false when the stack is empty.
        /// </summary>
        public bool Undo()
        {
            UndoAction action = this.PopUndo();
            return this.Undo(action);
        }

        /// <summary>
        /// A count of -1 undoes until a step fails or the stack is empty; otherwise up to count
        /// entries are undone, stopping at the first failure. Example: five entries and count 2
        /// undo the two newest. A null or empty stack returns false.
        /// </summary>
        public bool Undo(int count)
        {
            bool flag = false;
            if ((this.mundoList != null) && (this.mundoList.Count > 0))
            {
                flag = true;
                if (count == -1)
                {
                    for (flag = this.Undo(this.PopUndo()); flag; flag = this.Undo(this.PopUndo()))
                    {
                        if (this.mundoList.Count <= 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    while (flag && ((count > 0) && (this.mundoList.Count > 0)))
                    {
                        flag = this.Undo(this.PopUndo());
                        count--;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// If the action is in the stack below the top, every entry above it and then the action
        /// itself are undone newest first. Trace with [A, B, C, D] and B at index 1: D, C and B are
        /// popped and undone, leaving [A]. A top entry is removed and undone directly; an action
        /// not in the stack, as after PopUndo, is undone as given.
        /// </summary>
        public bool Undo(UndoAction action)
        {
            bool flag = false;
            if ((this.mundoList != null) && this.mundoList.Contains(action))
            {
                int index = this.mundoList.IndexOf(action);
                if (index < (this.mundoList.Count - 1))
                {
                    flag = true;
                    while (flag && (this.mundoList.Count > index))
                    {
                        flag &= this.Undo(this.PopUndo());
                    }
                    return flag;
                }

                this.mundoList.RemoveAt(index);
            }

            if (!this.actionPending && (action != null))
            {
                IWorkbookSet set = this.spreadView.Owner.Workbook.WorkbookSet;
                set.InitializeBatching();

                try
                {
                    this.actionPending = true;
                    this.actionIsUndo = true;
                    this.actionCancelled = false;
                    // The action goes onto the redo stack before it runs and is popped again on
                    // failure.
                    this.PushRedo(action);
                    flag = action.Undo(this.spreadView);
                }
                catch (Exception exception)
                {
                    flag = false;
                    if (this.spreadView != null)
                    {
                        this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception.Message, exception, false);
                    }
                }
                finally
                {
                    // UndoComplete fires whether or not the undo succeeded, unless the action was
                    // cancelled.
                    this.actionIsUndo = false;
                    if (this.actionPending && !this.actionCancelled)
                    {
                        if (!flag)
                        {
                            this.PopRedo();
                        }

                        if (this.undoComplete != null)
                        {
                            this.undoComplete(this, new UndoRedoEventArgs(action));
                        }
                        this.actionPending = false;
                    }
                    set.TerminateBatching();
                }
            }

            return flag;
        }

        public bool CanRedo
        {
            get
            {
                return (!this.actionPending && ((this.mredoList != null) && (this.mredoList.Count > 0)));
            }
        }

        public bool Redo()
        {
            UndoAction action = this.PopRedo();
            return this.Redo(action);
        }

        /// <summary>
        /// Same counting rules as Undo(int), applied to the redo stack.
        /// </summary>
        public bool Redo(int count)
        {
            bool flag = false;
            if ((this.mredoList != null) && (this.mredoList.Count > 0))
            {
                flag = true;
                if (count == -1)
                {
                    for (flag = this.Redo(this.PopRedo()); flag; flag = this.Redo(this.PopRedo()))
                    {
                        if (this.mredoList.Count <= 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    while (flag && ((count > 0) && (this.mredoList.Count > 0)))
                    {
                        flag = this.Redo(this.PopRedo());
                        count--;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Mirrors Undo(UndoAction): entries above the action on the redo stack are redone first,
        /// newest first.
        /// </summary>
        public bool Redo(UndoAction action)
        {
            bool flag = false;
            if ((this.mredoList != null) && this.mredoList.Contains(action))
            {
                int index = this.mredoList.IndexOf(action);
                if (index < (this.mredoList.Count - 1))
                {
                    flag = true;
                    while (flag && (this.mredoList.Count > index))
                    {
                        flag &= this.Redo(this.PopRedo());
                    }
                    return flag;
                }

                this.mredoList.RemoveAt(index);
            }

            if (!this.actionPending && (action != null))
            {
                IWorkbookSet set = this.spreadView.Owner.Workbook.WorkbookSet;
                set.InitializeBatching();
                try
                {
                    this.actionPending = true;
                    this.actionIsUndo = false;
                    this.actionCancelled = false;
                    // Pushing with clearRedo false keeps the remaining redo entries available.
                    this.PushUndo(action, false);
                    this.actionIsRedo = true;
                    // actionIsRedo and spreadView.o7 are true only while TryExecuteUndo runs; both
                    // are reset in the finally block before any event.
                    this.spreadView.o7 = true;
                    flag = action.TryExecuteUndo(this.spreadView);
                }
                catch (Exception exception)
                {
                    flag = false;
                    if (this.spreadView != null)
                    {
                        this.spreadView.Owner.RaiseErrorWithDefaults(this.spreadView, false, default(EditError), -1, -1, exception.Message, exception, false);
                    }
                }
                finally
                {
                    this.actionIsRedo = false;
                    this.spreadView.o7 = false;
                    if (this.actionPending && !this.actionCancelled)
                    {
                        if (!flag)
                        {
                            this.PopUndo();
                        }
                        // RedoComplete fires whether the redo succeeded or not, unless it was
                        // cancelled.
                        if (this.redoComplete != null)
                        {
                            this.redoComplete(this, new UndoRedoEventArgs(action));
                        }
                        this.actionPending = false;
                    }
                    set.TerminateBatching();
                }
            }

            return flag;
        }

        /// <summary>
        /// During an undo the running action is the top of the redo stack; during a new run or a
        /// redo it is the top of the undo stack. Returns null when nothing is pending.
        /// </summary>
        public UndoAction GetActionPending()
        {
            UndoAction action = null;
            if (this.actionPending)
            {
                if (this.actionIsUndo && ((this.mredoList != null) && (this.mredoList.Count > 0)))
                {
                    action = (UndoAction)this.mredoList[this.mredoList.Count - 1];
                }
                else if (!this.actionIsUndo && ((this.mundoList != null) && (this.mundoList.Count > 0)))
                {
                    action = (UndoAction)this.mundoList[this.mundoList.Count - 1];
                }
            }

            return action;
        }

        /// <summary>
        /// Removes the running action from the stack it was pushed onto: the redo top during an
        /// undo, otherwise the undo top, which also covers Redo. Clearing actionPending and setting
        /// actionCancelled makes the running finally block skip its own pop and event.
        /// </summary>
        public void CancelAction()
        {
            this.actionCancelled = true;
            this.actionPending = false;
            if (this.actionIsUndo)
            {
                this.PopRedo();
            }
            else
            {
                this.PopUndo();
            }
        }

        /// <summary>
        /// Both stacks become null; the next push creates them again.
        /// </summary>
        internal void ClearHistory()
        {
            this.mredoList = (this.mundoList = null);
        }

        /// <summary>
        /// Returns the live list, which is null before the first push or after ClearHistory.
        /// </summary>
        public ArrayList UndoList
        {
            get
            {
                return this.mundoList;
            }
        }

        public ArrayList RedoList
        {
            get
            {
                return this.mredoList;
            }
        }

        public event UndoRedoEventHandler ActionComplete
        {
            // Lock-free add: the handler is combined with a snapshot and stored only if the field
            // still holds that snapshot; otherwise the loop retries with the newer value.
            add
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.actionComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.actionComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.actionComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.actionComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Uses the same compare-and-retry accessors as ActionComplete.
        /// </summary>
        public event UndoRedoEventHandler UndoComplete
        {
            add
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.undoComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.undoComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.undoComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.undoComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        public event UndoRedoEventHandler RedoComplete
        {
            add
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.redoComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.redoComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                UndoRedoEventHandler handler2;
                UndoRedoEventHandler handler = this.redoComplete;
                do
                {
                    handler2 = handler;
                    UndoRedoEventHandler handler3 = (UndoRedoEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.redoComplete, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Retries once after a 50 ms pause if the first clipboard read throws; a second failure
        /// propagates to the caller.
        /// </summary>
        internal static System.Windows.Forms.IDataObject GetClipboardDataObject()
        {
            try
            {
                return System.Windows.Forms.Clipboard.GetDataObject();
            }
            catch
            {
                System.Threading.Thread.Sleep(50);
                return System.Windows.Forms.Clipboard.GetDataObject();
            }
        }
    }
}
