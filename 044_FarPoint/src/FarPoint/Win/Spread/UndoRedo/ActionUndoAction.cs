using System;
using System.Collections.Generic;

using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Defines an action (such as a delete) that can be undone and redone with the UndoRedoManager class.
    /// </summary>
    public class AddChildUndoAction : UndoAction
    {
        /// <summary>
        /// Defines the undo action to modify the defalut value of a spread view control with the UndoRedoManager class.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// Defines the undo action to modify the defalut value of a child with the UndoRedoManager class.
        /// </summary>
        protected object child;

        /// <summary>
        /// Constructs a new instance of the AddChildUndoAction class. 
        /// </summary>
        /// <param name="sheetView">Defines the undo action to modify the defalut value of a spread view control with the UndoRedoManager class.</param>
        /// <param name="child">Defines the undo action to modify the defalut value of a child with the UndoRedoManager class.</param>
        public AddChildUndoAction(SheetView sheetView, object child)
        {
            this.sheetView = sheetView;
            this.child = child;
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
            return true;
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
            SpreadView spreadView = sender as SpreadView;
            if (sheetView != null)
            {
                // Only a shape still in the container is removed. The selection is cleared first
                // so the view does not keep a removed element active.
                if (child is FarPoint.Win.Spread.DrawingSpace.PSShape && sheetView.DrawingContainer.ContainedObjects.Contains(child))
                {
                    if (spreadView != null && spreadView.Owner.ActiveWindowlessObject == (ElementWindowless)child)
                    {
                        spreadView.Owner.ActiveWindowlessObject = null;
                    }
                    sheetView.DrawingContainer.ContainedObjects.Remove(child);
                    if (spreadView != null && sheetView.DrawingContainer.ContainedObjects.Count == 0)
                    {
                        spreadView.Owner.ActiveWindowlessObject = null;
                    }
                    return true;
                }
                else if (child is System.Windows.Forms.Control)
                {
                    return sheetView.ControlContainer.RemoveChild(((System.Windows.Forms.Control)child).Name);
                }
            }
            return false;
        }
        /// <summary>
        /// Performs the Action.
        /// </summary>
        /// <returns>
        /// True if the action is performed; otherwise, False
        /// </returns>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            if (sheetView != null)
            {
                if (child is FarPoint.Win.Spread.DrawingSpace.PSShape)
                {
                    // Redoing an add also activates the target sheet and selects the new shape, so
                    // the user sees the result.
                    sheetView.DrawingContainer.AddShape((FarPoint.Win.Spread.DrawingSpace.PSShape)child);
                    if (spreadView != null)
                    {
                        SheetView activeSheet = spreadView.Owner.ActiveSheet;
                        if (activeSheet != sheetView)
                        {
                            spreadView.Owner.ActiveSheet = sheetView;
                        }
                        spreadView.Owner.ActiveWindowlessObject = (ElementWindowless)child;

                        if (!spreadView.Owner.ContainsFocus)
                        {
                            spreadView.Owner.Focus();
                        }
                    }
                    return true;
                }
                else if (child is System.Windows.Forms.Control)
                {
                    // The container is invalidated so the re-added control is painted straight
                    // away.
                    sheetView.ControlContainer.AddChild((System.Windows.Forms.Control)child);
                    sheetView.ControlContainer.Invalidate();
                    if (spreadView != null)
                    {
                        SheetView activeSheet = spreadView.Owner.ActiveSheet;
                        if (activeSheet != sheetView)
                        {
                            spreadView.Owner.ActiveSheet = sheetView;
                        }
                        if (sheetView.ControlContainer.DesignMode)
                        {
                            sheetView.ControlContainer.EnsureBorderTop((System.Windows.Forms.Control)child);
                        }

                        if (!spreadView.Owner.ContainsFocus)
                        {
                            spreadView.Owner.Focus();
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Create a string that describes the undo action.
        /// </summary>
        /// <returns>A description of the action.</returns>
        public override string ToString()
        {
            PSShape shape = child as PSShape;
            if (shape != null)
            {
                return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Add") + " " + child.GetType().Name + " \"" + ((PSShape)child).Name + "\"";
            }
            // Non-shape children are described by their ToString, so a null child would throw
            // here.
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Add") + " \"" + child.ToString() + "\"";
        }
    }

    /// <summary>
    /// Provides data for an event that is described by a string with a value that can be undone.
    /// </summary>
    public class UndoRedoEventArgs : EventArgs
    {
        private UndoAction action;
        /// <summary>
        /// Constructs a new instance of the UndoRedoEventArgs class. 
        /// </summary>
        public UndoRedoEventArgs(UndoAction action)
        {
            this.action = action;
        }
        /// <summary>
        /// Retrieves the last undone action.
        /// </summary>
        public UndoAction Action
        {
            get { return action; }
        }
    }
}
