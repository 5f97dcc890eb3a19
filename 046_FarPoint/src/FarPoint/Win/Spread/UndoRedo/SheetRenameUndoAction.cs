using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Used to add an undo action to the Undo stack
    /// </summary>
    public class SheetRenameUndoAction : UndoAction
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="newName"></param>
        public SheetRenameUndoAction(SheetView sheetView, string newName)
            : base(true)
        {
            this.sheetView = sheetView;
            this.newName = newName;
            oldName = null;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// The method chekcs to see if the needed data has been stored, and
        /// if it hasn't, stores it.  If the data was stored , the function returns true
        /// </summary>
        protected override bool SaveUndoState()
        {
            // The old name is captured only once, so redo after undo does not overwrite it with
            // the new name.
            if (oldName == null && this.sheetView != null)
                oldName = this.sheetView.SheetName;

            return (oldName != null);
        }

        /// <summary>
        /// Executes the undo operation
        /// </summary>
        public override bool Undo(object sender)
        {
            if (oldName != null)
            {
                this.sheetView.SheetName = oldName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Save the current state so we can undo later
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            if (SaveUndoState())
            {
                if (this.newName != null && this.sheetView != null)
                {
                    this.sheetView.SheetName = newName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the string displayed in Undo and Redo on the right-click context menu
        /// </summary>
        public override string ToString()
        {
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.SheetName");
        }
        #endregion

        #region Variables
        /// <summary>
        /// 工作表视图
        /// </summary>
        protected SheetView sheetView;

        /// <summary>
        /// 新名称
        /// </summary>
        protected string newName;


        /// <summary>
        /// 旧名称
        /// </summary>
        protected string oldName;
        #endregion
    }
}
