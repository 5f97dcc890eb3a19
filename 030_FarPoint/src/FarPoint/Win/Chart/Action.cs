using System;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Provides the base class for all supported actions.
	/// </summary>
	public abstract class Action
	{	
		/// <summary>
		/// Defaults to true, so every action starts enabled.
		/// </summary>
		private bool allowRepeat = true;

		/// <summary>
		/// Only derived classes can construct an action.
		/// </summary>
		protected Action()
		{
		}

		internal virtual bool Enabled
		{
			get
			{
				return this.allowRepeat;
			}
			set
			{
				this.allowRepeat = value;
			}
		}
		
		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public abstract void PerformAction(object sender);
	}

	/// <summary>
	/// Represents an undoable action.
	/// </summary>
	public abstract class UndoAction : Action
	{

		/// <summary>
		/// Saves the state of the instance 
		/// </summary>
		protected abstract bool SaveUndoState();


		protected UndoAction()
		{
		}

		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public override void PerformAction(object sender)
		{
			// Performing an action here runs its undoable form; the manager calls
			// PerformUndoAction directly.
			PerformUndoAction(sender);
		}

		/// <summary>
		/// Undoes the action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public abstract bool Undo(object sender);

		/// <summary>
		/// Performs the undo action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public abstract bool PerformUndoAction(object sender);
	}
}
