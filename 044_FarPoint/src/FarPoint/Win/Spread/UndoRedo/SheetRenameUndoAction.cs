using System;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Defines an action (such as a delete) that can be undone and redone with the UndoRedoManager class.
    /// </summary>
    public class SheetRenameUndoAction : UndoAction
    {
        /// <summary>
        /// Defines the undo action to change a spread view control with the UndoRedoManager class.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// The name of the sheet.
        /// </summary>
        protected string newName;
        /// <summary>
        /// Stores the name of the sheet before modification.
        /// </summary>
        protected string oldName;
        /// <summary>
        /// Constructs a new instance of the SheetRenameUndoAction class. 
        /// </summary>
        /// <param name="sheetView">Defines the undo action to change a spread view control with the UndoRedoManager class.</param>
        /// <param name="newName">The name of the sheet.</param>
        public SheetRenameUndoAction(SheetView sheetView, string newName)
            : base(true)
        {
            this.sheetView = sheetView;
            this.newName = newName;
            this.oldName = null;
        }
        /// <summary>
        /// Indicate if the action can be performed
        /// </summary>
        /// <returns>
        /// true: can be performed
        /// false: can not be performed
        /// </returns>
        protected override bool SaveUndoState()
        {
            // The old name is captured only once, so a redo does not record the new name as the
            // one to undo to.
            if (oldName == null && sheetView != null)
            {
                this.oldName = sheetView.SheetName;
            }
            return oldName != null;
        }
        /// <summary>
        /// Perform the undo action.
        /// </summary>
        /// <param name="sender">The object that initiated the action.</param>
        /// <returns>
        /// True if the action is performed; otherwise, False
        /// </returns>
        public override bool Undo(object sender)
        {
            if (oldName != null)
            {
                sheetView.SheetName = oldName;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Performs the Action.
        /// </summary>
        /// <param name="sender">The object that initiated the action.</param>
        /// <returns>
        /// True if the action is performed; otherwise, False
        /// </returns>
        public override bool PerformUndoAction(object sender)
        {
            // A null new name or missing sheet makes the rename fail without changing anything.
            if (SaveUndoState() && newName != null && sheetView != null)
            {
                sheetView.SheetName = newName;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Create a string that describes the undo action.
        /// </summary>
        /// <returns>A description of the action.</returns>
        public override string ToString()
        {
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.SheetName");
        }
    }
}
