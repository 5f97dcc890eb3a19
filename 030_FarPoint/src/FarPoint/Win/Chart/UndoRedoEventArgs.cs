using System;

namespace FarPoint.Win.Chart
{
	/// <summary>
	/// Provides contextual information for actions related to the undo/redo system.
	/// </summary>
	public class UndoRedoEventArgs : EventArgs
	{
		/// <summary>
		/// The action this event concerns; it can be null when the undo stack was empty.
		/// </summary>
		private UndoAction _action;

		///<summary>
		///Initializes a new instance of the <see cref="UndoRedoEventArgs"/> class.
		///</summary>
		///<param name="action">The action being performed.</param>
		public UndoRedoEventArgs(UndoAction action)
		{
			_action = action;
		}

		/// <summary>
		/// Gets the action being performed.
		/// </summary>
		/// <value>The action being performed.</value>
		public UndoAction Action { get { return _action; } }
	}
	/// <summary>
	/// Represents an undo/redo cancellable event.
	/// </summary>
	public class UndoRedoCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// The action about to run; handlers set Cancel to stop it.
		/// </summary>
		private UndoAction _action;

		///<summary>
		///Initializes a new instance of the <see cref="UndoRedoCancelEventArgs"/> class.
		///</summary>
		///<param name="action">The action being performed.</param>
		public UndoRedoCancelEventArgs(UndoAction action)
		{
			_action = action;
		}

		/// <summary>
		/// Gets the action being performed.
		/// </summary>
		/// <value>The action being performed.</value>
		public UndoAction Action { get { return _action; } }

	}
}
