using System;
using System.Collections;
using System.ComponentModel;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Provides undo/redo functionality.
	/// </summary>
	public class UndoRedoManager
	{
		/// <summary>
		/// Both lists act as stacks whose last element is the top. maxLength caps each of them, and
		/// a value of 0 or less means no cap.
		/// </summary>
		protected internal ArrayList undoList;
		protected internal ArrayList redoList;
		protected int maxLength;
		protected RallaTec chart;
		/// <summary>
		/// Set while an action is being performed, undone or redone, so nested calls made from
		/// inside an action's own code are ignored instead of changing the stacks again.
		/// </summary>
		protected bool actionPending;

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoRedoManager"/> class.
		/// </summary>
		/// <param name="chart">The associated chart.</param>
		/// <param name="maxLength">The undo/redo stack depth.</param>
		public UndoRedoManager(RallaTec chart, int maxLength)
		{
			this.chart = chart;
			this.maxLength = maxLength;

			undoList = new ArrayList();
			redoList = new ArrayList();
		}

		/// <summary>
		/// Undoes the last action.
		/// </summary>
		/// <returns>A value indicating whether the action was undone.</returns>
		public bool Undo()
		{
			// An empty stack gives a null action. The cancel event is still raised for it, but the
			// call returns false.
			return Undo(CanUndo ? (UndoAction)undoList[undoList.Count - 1] : null);
		}
		
		/// <summary>
		/// A count of -1 undoes until the stack empties or an undo fails; otherwise it undoes at
		/// most count actions and stops at the first failure.
		/// </summary>
		protected bool Undo(int count)
		{
			bool ret = false;
			if (undoList != null && undoList.Count > 0)
			{
				ret = true;
				if(count==-1)
				{
					while (ret){
						ret = Undo(PopUndo());
						if (!ret) 
							break;
						if (undoList.Count <= 0)
							break;
					}
				}
				else
				{					
					while (ret && count-- > 0 && undoList.Count > 0)
						ret = Undo(PopUndo());			
				}	
			}	
			return ret;
		}

		/// <summary>
		/// Undoes the specified action.
		/// </summary>
		/// <param name="action">The action being undone.</param>
		/// <returns>A value indicating whether the action was undone.</returns>
		protected bool Undo(UndoAction action)
		{
			bool ret = false;
			// notify everyone of the impending undo operation
			// enables consumers to cancel it				
			UndoRedoCancelEventArgs e = new UndoRedoCancelEventArgs(action);
			if (UndoPerforming != null)	UndoPerforming(this.chart, e);
			// A cancel leaves the action on its stack; when this call came from Undo(int), the action
			// was already popped and is lost.
			if (e.Cancel) return ret;		
			
			// if it was in the undo stack, and not the last one,
			// undo all the items up to and including it
			if (undoList!=null && undoList.Contains(action) )
			{
				int index = undoList.IndexOf(action);
				// An action below the top causes every action above it, and then the action
				// itself, to be undone in order. For example, with five actions and index 1, four
				// undos run. Each of these pops raises its own cancel event.
				if (index < undoList.Count - 1)
				{
					// undo everything above the selected action then undo the action
					// removes everything up to and including the selected action
					ret = true;
					while (ret && undoList.Count > index)
						ret &= Undo(PopUndo());
					return ret;
				}
				else
				{
					// undo the last action
					undoList.RemoveAt(index);
				}				
			}
			// don't repeat this if we're already in the middle of an action perform
			if (!actionPending && action!=null)
			{
				try
				{
					actionPending=true;
					// The action is pushed onto the redo stack before it runs, and popped again
					// below if it fails, so the stack stays consistent even when Undo throws.
					PushRedo(action);
					ret = action.Undo(this.chart);
				}
				catch
				{
					ret = false;
				}
				finally
				{
					// This check matters only when the flag was set in the try block just above.
					// UndoComplete fires for failed undos as well.
					if (actionPending)
					{
						if (!ret) PopRedo();
						if (this.UndoComplete != null)
							this.UndoComplete(this.chart, new UndoRedoEventArgs(action));
						actionPending=false;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets a value indicating whether an action can be undone.
		/// </summary>
		/// <value>A value indicating whether an action can be undone.</value>
		public bool CanUndo{ get { return (undoList != null && undoList.Count>0);}}

		/// <summary>
		/// Redoes the last action.
		/// </summary>
		/// <returns>A value indicating whether the action was redone.</returns>
		public bool Redo()
		{
			// Takes the top of the redo stack. An empty stack gives a null action, and the call returns
			// false.
			return Redo(CanRedo ? (UndoAction)redoList[redoList.Count - 1] : null);
		}

		protected bool Redo(int count)
		{
			bool ret = false;
			if (redoList!=null && redoList.Count > 0)
			{
				ret = true;
				if (count==-1)
				{
					while (ret)
					{
						ret = Redo(PopRedo());
						if (!ret)
							break;
						if (redoList.Count <= 0)
							break;
					}
				}		
				else
				{
					while (ret && count-- > 0 && redoList.Count > 0)
						ret = Redo(PopRedo());
				}			
			}	
			
			return ret;
		}

		/// <summary>
		/// Redoes the specified action.
		/// </summary>
		/// <param name="action">The action being redone.</param>
		/// <returns>A value indicating whether the action was redone.</returns>
		protected bool Redo(UndoAction action)
		{
			bool ret = false;
			// notify everyone of the impending Redo operation
			// enables consumers to cancel it						
			UndoRedoCancelEventArgs e = new UndoRedoCancelEventArgs(action);
			if (RedoPerforming != null)	RedoPerforming(this.chart, e);
			if (e.Cancel) return ret;
			
			// if it was in the Redo stack, and not the last one,
			// Redo all the items up to and including it
			if (redoList!=null  && redoList.Contains(action))
			{
				int index = redoList.IndexOf(action);
				if (index < redoList.Count - 1)
				{
					// Redo everything above the selected action then Redo the action
					// removes everything up to and including the selected action
					ret = true;
					// Redoes every action above the chosen one, then the chosen one itself,
					// mirroring Undo.
					while (ret && redoList.Count > index)
						ret &= Redo(PopRedo());
					return ret;
				}
				else
				{
					// Redo the last action
					redoList.RemoveAt(index);
				}				
			}
			// don't repeat this if we're already in the middle of an action Redo
			if (!actionPending && action!=null)
			{
				try
				{
					actionPending=true;
					// Passing false keeps the remaining redo entries, so a redo followed by
					// another redo still works.
					PushUndo(action,false);
					ret = action.PerformUndoAction(this.chart);
				}
				catch
				{
					ret = false;
				}
				finally
				{
					if (actionPending)
					{
						if (!ret) 
							PopUndo();
						// RedoComplete fires even when the redo failed, unlike ActionComplete.
						if (this.RedoComplete != null)
							this.RedoComplete(this.chart, new UndoRedoEventArgs(action));
						actionPending=false;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets a value indicating whether an action can be redone.
		/// </summary>
		/// <value>A value indicating whether an action can be redone.</value>
		public bool CanRedo{ get { return (redoList != null && redoList.Count>0);}}

		/// <summary>
		/// Performs the specified undoable action.
		/// </summary>
		/// <param name="action">The action being performed.</param>
		/// <returns>A value indicating whether the action was performed.</returns>
		public bool PerformUndoAction(UndoAction action)
		{
			bool ret = false;
			// Calls made while another action is running are ignored and return false without
			// raising events.
			if (action!=null && !actionPending)
			{
				// notify everyone of the impending action
				// enables consumers to cancel it
				UndoRedoCancelEventArgs e = new UndoRedoCancelEventArgs(action);
				if (ActionPerforming != null) ActionPerforming(this.chart, e);
				if (!e.Cancel)
				{
					try
					{
						actionPending=true;
						// The action is pushed, with the redo stack cleared, before it runs. If it
						// then fails, the pop removes it again, but the redo stack stays cleared.
						PushUndo(action,true);
						ret = action.PerformUndoAction(this.chart);
					}
					catch
					{
						ret = false;
					}
					finally
					{
						if (actionPending)
						{
							// ActionComplete fires only when the action succeeds.
							if (!ret) 
								PopUndo();
							else if (this.ActionComplete != null)
								this.ActionComplete(this.chart, new UndoRedoEventArgs(action));
							actionPending=false;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Removes the last action from the undo stack and returns it.
		/// </summary>
		/// <returns>The last action from the undo stack.</returns>
		protected UndoAction PopUndo()
		{
			UndoAction retValue = null;
			if (undoList != null && undoList.Count > 0)
			{
				int index = undoList.Count - 1;
				retValue = (UndoAction)undoList[index];
				undoList.RemoveAt(index);
			}
			return retValue;
		}

		/// <summary>
		/// Pushes an action onto the undo stack.
		/// </summary>
		/// <param name="action">The action to push.</param>
		/// <param name="clearRedo">A value indicating whether to clear the redo stack.</param>
		protected void PushUndo(UndoAction action, bool clearRedo)
		{
			if (undoList == null)
				undoList = new ArrayList();

			if (undoList != null && action != null)
			{
				// When the stack is at the cap, the oldest entry at index 0 is dropped; for
				// example, with maxLength 3 and actions A, B, C, pushing D leaves B, C, D.
				if (maxLength > 0 && undoList.Count == maxLength) // remove the first undo if full
					undoList.RemoveRange(0, 1);
				else if (undoList.Count == undoList.Capacity)
					undoList.Capacity += 10;
				undoList.Add(action);

				// trim the redo stack
				if (clearRedo && redoList != null && redoList.Count > 0)
					redoList.Clear();
			}
		}

		/// <summary>
		/// Pushes an action onto the redo stack.
		/// </summary>
		/// <param name="action">The action to push.</param>
		protected void PushRedo(UndoAction action)
		{
			if (redoList == null)
				redoList = new ArrayList();

			if (redoList != null && action != null)
			{
				// The redo stack is capped by the same maxLength as the undo stack.
				if (maxLength > 0 && redoList.Count == maxLength) // remove the first redo if full
					redoList.RemoveRange(0, 1);
				else if (redoList.Count == redoList.Capacity)
					redoList.Capacity += 10;
				redoList.Add(action);
			}
		}

		/// <summary>
		/// Removes the last action from the redo stack and returns it.
		/// </summary>
		/// <returns>The last action from the redo stack.</returns>
		protected UndoAction PopRedo()
		{
			UndoAction retValue = null;
			if (redoList != null && redoList.Count > 0)
			{
				int index = redoList.Count - 1;
				retValue = (UndoAction)redoList[index];
				redoList.RemoveAt(index);
			}
			return retValue;
		}



		/// <summary>
		/// Clears the undo/redo stacks.
		/// </summary>
		public void Clear()
		{
			// Clear throws if either list is null; they are created in the constructor and only
			// reset by the Push methods.
			undoList.Clear();
			redoList.Clear();
		}

		/// <summary>
		/// Occurs when an undoable action has completed.
		/// </summary>
		public event UndoRedoEventHandler ActionComplete;

		/// <summary>
		/// Occurs when an undo action is initiated.
		/// </summary>
		public event UndoRedoEventHandler UndoComplete;

		/// <summary>
		/// Occurs when a redo action is initiated.
		/// </summary>
		public event UndoRedoEventHandler RedoComplete;

		/// <summary>
		/// Occurs after an undoable action is initiated but prior to being performed.
		/// </summary>
		[Browsable(false),
	 EditorBrowsable(EditorBrowsableState.Never)]
		public event UndoRedoCancelEventHandler ActionPerforming;

		/// <summary>
		/// Occurs before an undo action is performed.
		/// </summary>
		[Browsable(false),
	 EditorBrowsable(EditorBrowsableState.Never)]
		public event UndoRedoCancelEventHandler UndoPerforming;

		/// <summary>
		/// Occurs before a redo action is performed.
		/// </summary>
		[Browsable(false),
	 EditorBrowsable(EditorBrowsableState.Never)]
		public event UndoRedoCancelEventHandler RedoPerforming;
	}
}
