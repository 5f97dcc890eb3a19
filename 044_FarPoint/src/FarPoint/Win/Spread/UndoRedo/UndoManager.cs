/*
 * Keeps an undo stack and a redo stack of UndoAction objects, each bounded by maxLength, and moves
 * actions between them. ExecuteAction pushes a new revertible action onto the undo stack, clearing
 * redo, and then runs it, popping it again if it fails. Undo moves the top action to the redo
 * stack and calls its Undo; Redo moves it back and calls TryUndo. actionPending blocks re-entry
 * while an action runs, and CancelAction lets a running action remove itself. Each run is
 * bracketed by InitializeBatching/TerminateBatching on the workbook set, and the matching Complete
 * event is raised.
 */
using System;
namespace FarPoint.Win.Spread.UndoRedo
{
	public class UndoManager
	{
		protected SpreadView spreadView;
		/// <summary>
		/// A value of zero or less leaves both stacks unbounded. At the limit the oldest entry is
		/// dropped: with maxLength 3, [A,B,C] plus D gives [B,C,D].
		/// </summary>
		protected int maxLength;
		/// <summary>
		/// Both lists stay null until their first push, and ClearHistory sets them back to null.
		/// </summary>
		protected global::System.Collections.ArrayList mundoList;
		protected global::System.Collections.ArrayList mredoList;
		/// <summary>
		/// True while an action, undo or redo is running. During that time ExecuteAction and the
		/// Undo/Redo(action) overloads do nothing, and CanUndo/CanRedo report false.
		/// </summary>
		protected bool actionPending;
		/// <summary>
		/// Set by CancelAction. The finally blocks then skip their pop and completion event,
		/// because CancelAction has already popped the entry.
		/// </summary>
		protected bool actionCancelled;
		protected bool actionIsUndo;
		protected bool actionIsRedo;
		private UndoRedoEventHandler actionCompleteHandler;
		private UndoRedoEventHandler undoCompleteHandler;
		private UndoRedoEventHandler redoCompleteHandler;
		internal bool IsRedoing
		{
			get
			{
				return this.actionIsRedo;
			}
		}
		internal bool IsUndoing
		{
			get
			{
				return this.actionIsUndo;
			}
		}
		public UndoManager(SpreadView spreadView, int maxLength)
		{
			this.spreadView = spreadView;
			this.maxLength = maxLength;
			this.actionPending = false;
		}
		protected void PushUndo(global::FarPoint.Win.Spread.UndoRedo.UndoAction action, bool clearRedo)
		{
			if (this.mundoList == null)
			{
				this.mundoList = new global::System.Collections.ArrayList();
			}
			if (this.mundoList != null && action != null)
			{
				if (this.maxLength > 0 && this.mundoList.Count == this.maxLength)
				{
					this.mundoList.RemoveRange(0, 1);
				}
				else
				{
					if (this.mundoList.Count == this.mundoList.Capacity)
					{
						this.mundoList.Capacity += 10;
					}
				}
				this.mundoList.Add(action);
				// Only ExecuteAction passes true here; Redo passes false so the remaining redo
				// entries survive.
				if (clearRedo && this.mredoList != null && this.mredoList.Count > 0)
				{
					this.mredoList.Clear();
				}
			}
		}
		protected global::FarPoint.Win.Spread.UndoRedo.UndoAction PopUndo()
		{
			global::FarPoint.Win.Spread.UndoRedo.UndoAction result = null;
			if (this.mundoList != null && this.mundoList.Count > 0)
			{
				// The top of each stack is the last list element.
				int num = this.mundoList.Count - 1;
				result = (global::FarPoint.Win.Spread.UndoRedo.UndoAction)this.mundoList[num];
				this.mundoList.RemoveAt(num);
			}
			return result;
		}
		protected void PushRedo(global::FarPoint.Win.Spread.UndoRedo.UndoAction action)
		{
			if (this.mredoList == null)
			{
				this.mredoList = new global::System.Collections.ArrayList();
			}
			if (this.mredoList != null && action != null)
			{
				if (this.maxLength > 0 && this.mredoList.Count == this.maxLength)
				{
					this.mredoList.RemoveRange(0, 1);
				}
				else
				{
					if (this.mredoList.Count == this.mredoList.Capacity)
					{
						this.mredoList.Capacity += 10;
					}
				}
				this.mredoList.Add(action);
			}
		}
		protected global::FarPoint.Win.Spread.UndoRedo.UndoAction PopRedo()
		{
			global::FarPoint.Win.Spread.UndoRedo.UndoAction result = null;
			if (this.mredoList != null && this.mredoList.Count > 0)
			{
				int num = this.mredoList.Count - 1;
				result = (global::FarPoint.Win.Spread.UndoRedo.UndoAction)this.mredoList[num];
				this.mredoList.RemoveAt(num);
			}
			return result;
		}
		public global::GrapeCity.Spreadsheet.Commands.CommandResult Execute(global::GrapeCity.Spreadsheet.Commands.Command command)
		{
			if (!this.spreadView.UndoEnabled)
			{
				// With undo disabled, the command is marked as having no undo support before it is
				// wrapped. Cell edit commands get CellEditUndoAction2 and all other commands get
				// CommandUndoAction.
				command.UndoSupport = global::GrapeCity.Spreadsheet.Commands.UndoSupport.None;
			}
			global::GrapeCity.Spreadsheet.Commands.CellEditCommand cellEditCommand = command as global::GrapeCity.Spreadsheet.Commands.CellEditCommand;
			return this.ExecuteAction(((object)cellEditCommand != null) ? new global::CellEditUndoAction2(cellEditCommand) : new global::CommandUndoAction(command));
		}
		public bool Execute(global::GrapeCity.Spreadsheet.Commands.Command[] commands)
		{
			bool undoEnabled = this.spreadView.UndoEnabled;
			for (int i = 0; i < commands.Length; i++)
			{
				if (!undoEnabled)
				{
					commands[i].UndoSupport = global::GrapeCity.Spreadsheet.Commands.UndoSupport.None;
				}
				global::GrapeCity.Spreadsheet.Commands.CellEditCommand cellEditCommand = commands[i] as global::GrapeCity.Spreadsheet.Commands.CellEditCommand;
				// Execution stops at the first failing command and returns false; commands that
				// already ran are not reverted here.
				if (!this.ExecuteAction(((object)cellEditCommand != null) ? new global::CellEditUndoAction2(cellEditCommand) : new global::CommandUndoAction(commands[i])).Success)
				{
					return false;
				}
			}
			return true;
		}
		public bool PerformUndoAction(global::FarPoint.Win.Spread.UndoRedo.UndoAction action)
		{
			global::GrapeCity.Spreadsheet.Commands.CommandResult commandResult = this.ExecuteAction(action);
			// A SuspendCalcService result also counts as success.
			return commandResult.Success || commandResult.CommandAction == global::GrapeCity.Spreadsheet.Commands.CommandActions.SuspendCalcService;
		}
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public bool Perform(global::FarPoint.Win.Spread.Action action)
		{
			SpreadView spreadView = this.spreadView;
			if (spreadView.UndoEnabled)
			{
				global::FarPoint.Win.Spread.UndoRedo.UndoAction undoAction = action as global::FarPoint.Win.Spread.UndoRedo.UndoAction;
				if (undoAction != null)
				{
					return this.ExecuteAction(undoAction).Success;
				}
				if (!action.IsExclusive)
				{
					this.ClearHistory();
				}
			}
			action.PerformAction(spreadView);
			return true;
		}
		internal global::GrapeCity.Spreadsheet.Commands.CommandResult ExecuteAction(global::FarPoint.Win.Spread.UndoRedo.UndoAction action)
		{
			// A null action, or a call made while another action is pending, returns Failed
			// without running anything.
			if (!this.actionPending && action != null)
			{
				global::GrapeCity.Spreadsheet.IWorkbookSet workbookSet = this.spreadView.Owner.p_b.WorkbookSet;
				workbookSet.InitializeBatching();
				if (action.ShouldSuspendView(this.spreadView))
				{
					// Non-revertible actions never enter the stacks. If such an action wraps a
					// command with no undo support, the whole history is cleared before it runs.
					if (!action.IsRevertible)
					{
						global::CommandUndoAction commandUndoAction = action as global::CommandUndoAction;
						if (commandUndoAction != null)
						{
							global::GrapeCity.Spreadsheet.Commands.Command command = commandUndoAction.GetOrCreateCommand(this.spreadView);
							if (command != null && command.UndoSupport == global::GrapeCity.Spreadsheet.Commands.UndoSupport.None)
							{
								this.ClearHistory();
							}
						}
						global::GrapeCity.Spreadsheet.Commands.CommandResult commandResult = action.ExecuteUndo(this.spreadView, false, false);
						// While a copy selection is showing and the action applies to this view,
						// the clipboard and the copy marker are cleared after the run.
						if (this.spreadView != null && this.spreadView.IsCopyingSelection() && action.IsEnabledForView(this.spreadView))
						{
							global::GrapeCity.Spreadsheet.UI.Clipboard.Clear();
							this.spreadView.ResetCopySelecting();
						}
						if (commandResult.Success && this.actionCompleteHandler != null)
						{
							this.actionCompleteHandler(this, new UndoRedoEventArgs(action));
						}
						workbookSet.TerminateBatching();
						return commandResult;
					}
					global::GrapeCity.Spreadsheet.Commands.CommandResult result = global::GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
					try
					{
						this.actionPending = true;
						this.actionIsUndo = false;
						this.actionCancelled = false;
						// The action is pushed before it runs, so that GetActionPending can return
						// it and CancelAction can pop it during the run.
						this.PushUndo(action, true);
						result = action.ExecuteUndo(this.spreadView, true, false);
						bool success = result.Success;
						if (this.spreadView != null && this.spreadView.IsCopyingSelection() && action.IsEnabledForView(this.spreadView))
						{
							global::GrapeCity.Spreadsheet.UI.Clipboard.Clear();
							this.spreadView.ResetCopySelecting();
						}
						if (!success)
						{
							this.spreadView.CommitDragFillRange();
						}
						else
						{
							if (!(action is global::FarPoint.Win.Spread.UndoRedo.CellDragFillUndoAction))
							{
								this.spreadView.BeginDragFill(false, true);
							}
						}
					}
					catch (global::System.Exception ex)
					{
						if (this.spreadView != null)
						{
							this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, ex.Message, ex, false);
						}
					}
					finally
					{
						// If CancelAction ran, it already cleared actionPending and popped the
						// entry, so nothing is done here. A failed result, including one left
						// Failed by an exception, pops the entry pushed above.
						if (this.actionPending && !this.actionCancelled)
						{
							this.actionPending = false;
							if (!result.Success)
							{
								this.PopUndo();
							}
							else
							{
								if (!this.actionCancelled && action.Enabled && this.actionCompleteHandler != null)
								{
									this.actionCompleteHandler(this, new UndoRedoEventArgs(action));
								}
							}
						}
						workbookSet.TerminateBatching();
					}
					return result;
				}
				workbookSet.TerminateBatching();
			}
			return global::GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
		}
		public bool CanUndo
		{
			get
			{
				return !this.actionPending && this.mundoList != null && this.mundoList.Count > 0;
			}
		}
		public bool Undo()
		{
			// On an empty stack PopUndo returns null, and Undo(null) returns false.
			return this.Undo(this.PopUndo());
		}
		public bool Undo(int count)
		{
			bool flag = false;
			if (this.mundoList != null && this.mundoList.Count > 0)
			{
				flag = true;
				// A count of -1 undoes every entry, and any other count undoes up to that many.
				// Both stop at the first failure: Undo(2) with five entries undoes the top two.
				if (count == -1)
				{
					while (flag && this.mundoList.Count > 0)
					{
						flag = this.Undo(this.PopUndo());
					}
				}
				else
				{
					while (flag && count > 0 && this.mundoList.Count > 0)
					{
						flag = this.Undo(this.PopUndo());
						count--;
					}
				}
			}
			return flag;
		}
		public bool Undo(global::FarPoint.Win.Spread.UndoRedo.UndoAction action)
		{
			bool flag = false;
			// If the action is below the top, everything from the top down to and including it is
			// undone. For example, [A,B,C,D] with B has num 1 and pops D, C and then B, leaving
			// [A]; &= stops the loop at the first failure. The top entry is removed and then
			// undone here, and an action missing from the list is still undone.
			if (this.mundoList != null && this.mundoList.Contains(action))
			{
				int num = this.mundoList.IndexOf(action);
				if (num < this.mundoList.Count - 1)
				{
					flag = true;
					while (flag && this.mundoList.Count > num)
					{
						flag &= this.Undo(this.PopUndo());
					}
					return flag;
				}
				this.mundoList.RemoveAt(num);
			}
			if (!this.actionPending && action != null)
			{
				global::GrapeCity.Spreadsheet.IWorkbookSet workbookSet = this.spreadView.Owner.p_b.WorkbookSet;
				workbookSet.InitializeBatching();
				try
				{
					this.actionPending = true;
					this.actionIsUndo = true;
					this.actionCancelled = false;
					// The action goes onto the redo stack before its Undo runs and is popped again
					// if Undo fails.
					this.PushRedo(action);
					flag = action.Undo(this.spreadView);
				}
				catch (global::System.Exception ex)
				{
					flag = false;
					if (this.spreadView != null)
					{
						this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, ex.Message, ex, false);
					}
				}
				finally
				{
					this.actionIsUndo = false;
					if (this.actionPending && !this.actionCancelled)
					{
						if (!flag)
						{
							this.PopRedo();
						}
						// UndoComplete is raised after any run that was not cancelled, even when
						// the undo failed.
						if (this.undoCompleteHandler != null)
						{
							this.undoCompleteHandler(this, new UndoRedoEventArgs(action));
						}
						this.actionPending = false;
					}
					workbookSet.TerminateBatching();
				}
			}
			return flag;
		}
		public bool CanRedo
		{
			get
			{
				return !this.actionPending && this.mredoList != null && this.mredoList.Count > 0;
			}
		}
		public bool Redo()
		{
			return this.Redo(this.PopRedo());
		}
		public bool Redo(int count)
		{
			bool flag = false;
			if (this.mredoList != null && this.mredoList.Count > 0)
			{
				flag = true;
				if (count == -1)
				{
					while (flag && this.mredoList.Count > 0)
					{
						flag = this.Redo(this.PopRedo());
					}
				}
				else
				{
					while (flag && count > 0 && this.mredoList.Count > 0)
					{
						flag = this.Redo(this.PopRedo());
						count--;
					}
				}
			}
			return flag;
		}
		public bool Redo(global::FarPoint.Win.Spread.UndoRedo.UndoAction action)
		{
			bool flag = false;
			if (this.mredoList != null && this.mredoList.Contains(action))
			{
				int num = this.mredoList.IndexOf(action);
				if (num < this.mredoList.Count - 1)
				{
					flag = true;
					while (flag && this.mredoList.Count > num)
					{
						flag &= this.Redo(this.PopRedo());
					}
					return flag;
				}
				this.mredoList.RemoveAt(num);
			}
			if (!this.actionPending && action != null)
			{
				global::GrapeCity.Spreadsheet.IWorkbookSet workbookSet = this.spreadView.Owner.p_b.WorkbookSet;
				workbookSet.InitializeBatching();
				try
				{
					this.actionPending = true;
					this.actionIsUndo = false;
					this.actionCancelled = false;
					// Passing false keeps the remaining redo entries. actionIsRedo and gl stay set
					// only while TryUndo runs and are cleared in finally.
					this.PushUndo(action, false);
					this.actionIsRedo = true;
					this.spreadView.gl = true;
					flag = action.TryUndo(this.spreadView);
				}
				catch (global::System.Exception ex)
				{
					flag = false;
					if (this.spreadView != null)
					{
						this.spreadView.Owner.m_kv(this.spreadView, false, default(global::FarPoint.Win.Spread.EditError), -1, -1, ex.Message, ex, false);
					}
				}
				finally
				{
					this.actionIsRedo = false;
					this.spreadView.gl = false;
					if (this.actionPending && !this.actionCancelled)
					{
						if (!flag)
						{
							// A failed redo takes the action back off the undo stack; RedoComplete
							// is raised either way unless the run was cancelled.
							this.PopUndo();
						}
						if (this.redoCompleteHandler != null)
						{
							this.redoCompleteHandler(this, new UndoRedoEventArgs(action));
						}
						this.actionPending = false;
					}
					workbookSet.TerminateBatching();
				}
			}
			return flag;
		}
		public global::FarPoint.Win.Spread.UndoRedo.UndoAction GetActionPending()
		{
			// Returns the entry just pushed for the running action: the redo top during an undo,
			// and the undo top otherwise. It returns null when nothing is pending.
			global::FarPoint.Win.Spread.UndoRedo.UndoAction result = null;
			if (this.actionPending)
			{
				if (this.actionIsUndo && this.mredoList != null && this.mredoList.Count > 0)
				{
					result = (global::FarPoint.Win.Spread.UndoRedo.UndoAction)this.mredoList[this.mredoList.Count - 1];
				}
				else
				{
					if (!this.actionIsUndo && this.mundoList != null && this.mundoList.Count > 0)
					{
						result = (global::FarPoint.Win.Spread.UndoRedo.UndoAction)this.mundoList[this.mundoList.Count - 1];
					}
				}
			}
			return result;
		}
		public void CancelAction()
		{
			// Pops from the stack the running action was pushed to. When nothing is pending,
			// actionIsUndo is false, so the top of the undo stack is popped.
			this.actionCancelled = true;
			this.actionPending = false;
			if (this.actionIsUndo)
			{
				this.PopRedo();
				return;
			}
			this.PopUndo();
		}
		internal void ClearHistory()
		{
			// Sets both lists to null rather than emptying them; the next push creates a new list.
			this.mundoList = (this.mredoList = null);
		}
		public global::System.Collections.ArrayList UndoList
		{
			get
			{
				// Returns the live list rather than a copy. It may be null.
				return this.mundoList;
			}
		}
		public global::System.Collections.ArrayList RedoList
		{
			get
			{
				return this.mredoList;
			}
		}
		public event UndoRedoEventHandler ActionComplete
		{
			add
			{
				UndoRedoEventHandler undoRedoEventHandler = this.actionCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				// Compare-exchange loop: if another thread changed the handler field between the
				// read and the swap, the combine is retried against the new value so no
				// subscription is lost. The other event accessors work the same way.
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Combine(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.actionCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
			remove
			{
				UndoRedoEventHandler undoRedoEventHandler = this.actionCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Remove(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.actionCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
		}
		public event UndoRedoEventHandler UndoComplete
		{
			add
			{
				UndoRedoEventHandler undoRedoEventHandler = this.undoCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Combine(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.undoCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
			remove
			{
				UndoRedoEventHandler undoRedoEventHandler = this.undoCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Remove(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.undoCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
		}
		public event UndoRedoEventHandler RedoComplete
		{
			add
			{
				UndoRedoEventHandler undoRedoEventHandler = this.redoCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Combine(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.redoCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
			remove
			{
				UndoRedoEventHandler undoRedoEventHandler = this.redoCompleteHandler;
				UndoRedoEventHandler undoRedoEventHandler2;
				do
				{
					undoRedoEventHandler2 = undoRedoEventHandler;
					UndoRedoEventHandler value2 = (UndoRedoEventHandler)global::System.Delegate.Remove(undoRedoEventHandler2, value);
					undoRedoEventHandler = global::System.Threading.Interlocked.CompareExchange<UndoRedoEventHandler>(ref this.redoCompleteHandler, value2, undoRedoEventHandler2);
				}
				while (undoRedoEventHandler != undoRedoEventHandler2);
			}
		}
		internal static global::System.Windows.Forms.IDataObject GetClipboardDataObject()
		{
			global::System.Windows.Forms.IDataObject result;
			try
			{
				// If the first read throws, the code waits 50 ms and tries once more; an exception
				// from the second attempt propagates to the caller.
				result = global::System.Windows.Forms.Clipboard.GetDataObject();
			}
			catch
			{
				global::System.Threading.Thread.Sleep(50);
				result = global::System.Windows.Forms.Clipboard.GetDataObject();
			}
			return result;
		}
	}
}
