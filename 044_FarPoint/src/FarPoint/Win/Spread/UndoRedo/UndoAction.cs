using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using System;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Represents an action in the spreadsheet that can be undone.
    /// </summary>
    public abstract class UndoAction : Action, System.ICloneable
    {
        /// <summary>
        /// Save the current state of the spreadsheet for undo operation.
        /// </summary>
        /// <returns>True if undo state is saved successfully.</returns>
        protected abstract bool SaveUndoState();

        /// <summary>
        /// Undo this UndoAction and restore previous state.
        /// </summary>
        /// <param name="sender">Sender of this action.</param>
        /// <returns>True if the undo is successful.</returns>
        public abstract bool Undo( Object sender );

        /// <summary>
        /// Execute undo action that will restore the spreadsheet to previous state.
        /// </summary>
        /// <param name="sender">Sender of this action.</param>
        /// <returns>True if the undo is successful.</returns>
        public abstract bool PerformUndoAction(Object sender);

        /// <summary>
        /// Constructor for UndoAction.
        /// </summary>
        public UndoAction() : this( true )
        {
        }

        /// <summary>
        /// The flag is passed to the base Action. The public constructor always passes true.
        /// </summary>
        internal UndoAction(bool bShouldSaveUndoState) : base(bShouldSaveUndoState) { }

        /// <summary>
        /// When this is false, TryUndo passes shouldUpdate as false to ExecuteUndo. The base
        /// ExecuteUndo ignores that flag.
        /// </summary>
        internal virtual bool IsRevertible
        {
            get { return true;}
        }

        #region Action Explicit Interface Imple
        /// <summary>
        /// Executes the undo action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        public override void PerformAction( Object sender )
        {
            // Running the action as a plain Action performs its undo, not a redo.
            PerformUndoAction( sender );
        }

        internal virtual CommandResult ExecuteUndo(object sender, bool shouldUpdate, bool updateBehavior)
        {
            return PerformUndoAction(sender) ? CommandResult.Succeed : CommandResult.Failed;
        }

        internal virtual bool TryUndo(object sender)
        {
            return this.ExecuteUndo(sender, this.IsRevertible, true).Success;
        }

        internal virtual bool IsEnabledForView(SpreadView sheetView)
        {
            return true;
        }

        #endregion

        object System.ICloneable.Clone()
        {
            // This is a shallow copy: reference fields, including any saved undo state, are shared
            // with the copy.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Makes a copy of this instance
        /// </summary>
        /// <returns>A memberwise clone of this instance.</returns>
        public virtual UndoAction Clone()
        {
            return ( UndoAction ) this.MemberwiseClone();
        }

        internal virtual bool ShouldSuspendView(SpreadView sheetView)
        {
            return true;
        }

        /// <summary>
        /// Create clipboard insert action.
        /// </summary>
        /// <returns>Clipboard insert action.</returns>
        public static UndoAction CreateClipboardInsertAction()
        {
            return new ClipboardInsertAction();
        }

        /// <summary>
        /// Create Delete Threaded comment Action
        /// </summary>
        /// <returns>Threaded comment delete action.</returns>
        public static UndoAction DeleteThreadedComment()
        {
            return new ThreadedCommentDeleteAction(ThreadedCommandAction.Delete);
        }

        /// <summary>
        /// Create outline UndoAction.
        /// </summary>
        /// <param name="action">Action type for grouping rows or columns.</param>
        /// <returns>Outline group action.</returns>
        public static UndoAction CreateOutlineAction(RowColumnActionsCommand.GroupActions action)
        {
            return new OutlineGroupAction(action);
        }
    }
}
