/*
 * Deletes a drawing object or a Windows Forms control from a sheet as an undoable step, and puts
 * it back on undo. PerformUndoAction first calls SaveUndoState. For an instance built without
 * arguments, that call takes the target from the sender's active windowless object or, in design
 * mode, from the focused child control. PerformUndoAction then removes the target and records
 * where it was: the container index for windowless elements and the bounds for controls. Undo uses
 * that state to reinsert the element at the same index, or to re-add the control at its old
 * bounds. So for controls, Undo depends on a prior PerformUndoAction having filled the bounds.
 */
using System;
using System.Text;
using System.Drawing;

using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace.Internal;

namespace FarPoint.Win.Spread.UndoRedo
{
    /// <summary>
    /// Defines an action (such as a delete) that can be undone and redone with the UndoRedoManager class.
    /// </summary>
    public class DeleteChildObjectUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
    {
        /// <summary>
        /// Defines the undo action to delete a spread view control with the UndoRedoManager class.
        /// </summary>
        protected SheetView sheetView;
        /// <summary>
        /// Defines the undo action to delete a child with the UndoRedoManager class.
        /// </summary>
        protected object child;
        /// <summary>
        /// Defines the bounds for the child object.
        /// </summary>
        protected System.Drawing.Rectangle bounds;
        /// <summary>
        /// Defines the spread view control.
        /// </summary>
        protected FarPoint.Win.Spread.SpreadView spreadView;

        /// <summary>
        /// Defines the index of the chart.
        /// </summary>
        protected int index;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteChildObjectUndoAction"/> class.
        /// </summary>
        public DeleteChildObjectUndoAction()
            : base(true)
        {
            // With nothing set, SaveUndoState picks the target from the spread view on the first
            // perform; index -1 stands until then.
            this.sheetView = null;
            this.child = null;
            this.spreadView = null;
            this.index = -1;

        }

        /// <summary>
        /// Constructs a new instance of the DeleteChildObjectUndoAction class. 
        /// </summary>
        /// <param name="sheetView">Defines the undo action to delete a spread view control with the UndoRedoManager class.</param>
        /// <param name="child">Defines the undo action to delete a child with the UndoRedoManager class.</param>
        public DeleteChildObjectUndoAction(SheetView sheetView, object child)
            : base(true)
        {
            this.sheetView = sheetView;
            this.child = child;

            // The index is recorded only for windowless elements already in the drawing container.
            // Otherwise index keeps the int default of 0 until PerformUndoAction sets it.
            if (child is FarPoint.Win.Spread.DrawingSpace.ElementWindowless)
            {
                if (sheetView.DrawingContainer.ContainedObjects.Contains(child))
                {
                    index = sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
                }
            }

            // The view is taken from the sender in PerformUndoAction or Undo, not at construction.
            this.spreadView = null;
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
            // Resolution runs only when both sheetView and child are unset, as after the
            // parameterless constructor, and only after PerformUndoAction has stored the view. The
            // active windowless object takes priority; a focused design-mode control is the
            // fallback.
            if (sheetView == null && child == null && spreadView != null)
            {
                sheetView = spreadView.GetSheetView();
                if (sheetView != null)
                {
                    child = spreadView.Owner.ActiveWindowlessObject;
                    if (child != null)
                    {
                        // IndexOf yields -1 when the active object is not in this sheet's drawing
                        // container.
                        index = sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
                    }
                    else if (sheetView.ControlContainer.DesignMode)
                    {
                        child = sheetView.ControlContainer.GetFocusChild();
                    }
                }
            }

            // A false result makes PerformUndoAction return false without removing anything.
            return child != null;
        }
        internal override bool ShouldSuspendView(SpreadView spreadView)
        {
            // A disabled action always gets true. Otherwise the result is false only when the
            // legacy Protect flag is clear and the worksheet does not allow object edits.
            if (!Enabled)
                return true;
            var resultSheetView = spreadView.GetSheetView();
            var activeWorksheet = resultSheetView.Worksheet;
            
            return ((activeWorksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
                SpreadView.IsEditAllowed(activeWorksheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects));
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
            // A null sender keeps the view stored by the last perform, so undo can still select
            // and focus through it.
            if (sender != null)
            {
                this.spreadView = sender as FarPoint.Win.Spread.SpreadView;
            }

            if (sheetView != null && child != null)
            {
                if (child is FarPoint.Win.Spread.DrawingSpace.ElementWindowless)
                {
                    // Inserting at the saved index restores the element's former place in the
                    // container's order. That index is taken just before removal in
                    // PerformUndoAction.
                    sheetView.DrawingContainer.ContainedObjects.Insert(index, child);
                    // Sheet activation, reselection and focus only happen when the view still
                    // holds this sheet. Focus is taken only if the form already contains it.
                    if (spreadView != null && spreadView.Sheets.Contains(sheetView))
                    {
                        int sheetIndex = spreadView.Sheets.IndexOf(sheetView);
                        if (spreadView.ActiveSheetIndex != sheetIndex)
                        {
                            spreadView.ActiveSheetIndex = sheetIndex;
                        }
                        spreadView.Owner.ActiveWindowlessObject = (FarPoint.Win.Spread.DrawingSpace.ElementWindowless)child;
                        System.Windows.Forms.Form form6 = spreadView.Owner.FindForm();
                        if (form6 != null && form6.ContainsFocus)
                        {
                            spreadView.Owner.Focus();
                        }
                    }
                    return true;
                }
                else if (child is System.Windows.Forms.Control)
                {
                    ((System.Windows.Forms.Control)child).SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    // The bounds saved at removal are applied before the control is re-added to
                    // the container.
                    sheetView.ControlContainer.AddChild((System.Windows.Forms.Control)child);
                    if (spreadView != null && spreadView.Sheets.Contains(sheetView))
                    {
                        int sheetIndex = spreadView.Sheets.IndexOf(sheetView);
                        if (spreadView.ActiveSheetIndex != sheetIndex)
                        {
                            spreadView.ActiveSheetIndex = sheetIndex;
                        }
                        // The repaint area is the control's bounds shifted by the container
                        // offsets. In design mode it is grown by 7 pixels on each side to cover
                        // the selection border, so a 100x20 control repaints 114x34.
                        System.Drawing.Rectangle rect = ((System.Windows.Forms.Control)child).Bounds;
                        rect.Offset(sheetView.ControlContainer.XOffset, sheetView.ControlContainer.YOffset);
                        if (sheetView.ControlContainer.DesignMode)
                        {
                            rect.Inflate(7, 7);
                            sheetView.ControlContainer.EnsureBorderTop((System.Windows.Forms.Control)child);
                        }
                        spreadView.Invalidate(rect);
                        spreadView.Owner.Update();
                        spreadView.Owner.Focus();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Depth-first search through ChildViews; it returns the first sheet whose drawing
        /// container holds the shape, or null if none does.
        /// </summary>
        private FarPoint.Win.Spread.SheetView FindActiveChild(FarPoint.Win.Spread.SheetView sheetView, FarPoint.Win.Spread.DrawingSpace.ElementWindowless shape)
        {
            if (sheetView.DrawingContainer.ContainedObjects.Contains(shape))
            {
                return sheetView;
            }

            foreach (SheetView view in sheetView.ChildViews)
            {
                SheetView ret = FindActiveChild(view, shape);
                if (ret != null)
                {
                    return ret;
                }
            }
            return null;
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
            if (sender != null)
            {
                this.spreadView = sender as FarPoint.Win.Spread.SpreadView;
            }

            // This call must come first so a parameterless instance has a sheet and a child before
            // any removal.
            if (SaveUndoState() == false)
            {
                return false;
            }

            // When the child is itself the active windowless object, the removal is delegated to
            // the view. Sticky-note comments and data-validation notes are excluded here and fall
            // through to the later paths.
            if (spreadView != null && spreadView.Owner.ActiveWindowlessObject != null)
            {
                if (this.child is DrawingSpace.ElementWindowless && !(spreadView.Owner.ActiveWindowlessObject is DrawingSpace.Internal.StickyNoteCommentBase) && !(spreadView.Owner.ActiveWindowlessObject is DrawingSpace.DataValidationNote))
                {
                    if (child == spreadView.Owner.ActiveWindowlessObject)
                    {
                        // A chart supplies its own sheet. Any other shape is found by climbing to
                        // the root sheet and searching down, because it may live in a child view
                        // rather than the stored sheet.
                        if (child is Chart.SpreadChart)
                        {
                            FarPoint.Win.Spread.Chart.SpreadChart spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)child;
                            this.sheetView = spreadChart.SheetView;
                        }
                        else
                        {
                            SheetView parent = this.sheetView;
                            while (parent.Parent != null)
                            {
                                parent = (SheetView)parent.Parent;
                            }
                            parent = FindActiveChild(parent, (FarPoint.Win.Spread.DrawingSpace.ElementWindowless)child);
                            if (parent != null)
                            {
                                this.sheetView = parent;
                            }
                        }
                        // The index is taken before removal so Undo can reinsert at the same slot.
                        index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
                        spreadView.RemoveShapeFromSheet(this.sheetView);
                        return true;
                    }
                }
            }

            if (spreadView != null && this.sheetView != null)
            {
                if (this.child is System.Windows.Forms.Control)
                {
                    // The bounds are saved for Undo before removal; the result of RemoveChild
                    // becomes the action's result.
                    this.bounds = ((System.Windows.Forms.Control)child).Bounds;
                    return this.sheetView.ControlContainer.RemoveChild(((System.Windows.Forms.Control)child).Name);
                }
            }
            if (this.sheetView != null && this.child is FarPoint.Win.Spread.DrawingSpace.ElementWindowless)
            {
                // An index of -1 means the element is not on the stored sheet, and the action
                // returns false.
                index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(this.child);
                if (index != -1)
                {

                    RalraNo activeSpread = null;
                    // The owning control that currently has this child selected is remembered, so
                    // its selection can be moved once the child is gone.
                    foreach (SpreadView view in this.sheetView.SpreadViews)
                    {
                        if (view.Owner.ActiveWindowlessObject == this.child)
                        {
                            activeSpread = view.Owner;
                            break;
                        }
                    }

                    if (child is Chart.SpreadChart)
                    {
                        FarPoint.Win.Spread.Chart.SpreadChart spreadChart = (FarPoint.Win.Spread.Chart.SpreadChart)child;
                        this.sheetView = spreadChart.SheetView;
                    }
                    else
                    {
                        SheetView parent = this.sheetView;
                        while (parent.Parent != null)
                        {
                            parent = (SheetView)parent.Parent;
                        }
                        parent = FindActiveChild(parent, (FarPoint.Win.Spread.DrawingSpace.ElementWindowless)child);
                        if (parent != null)
                        {
                            this.sheetView = parent;
                        }
                    }
                    // The index is recomputed because sheetView may just have been replaced by the
                    // chart's or the found child sheet.
                    index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(this.child);
                    this.sheetView.DrawingContainer.RemoveShape(((FarPoint.Win.Spread.DrawingSpace.ElementWindowless)child).Name);
                    if (activeSpread != null)
                    {
                        Elements children = this.sheetView.DrawingContainer.ContainedObjects;
                        int count = children.Count;
                        if (count != 0)
                        {
                            // Selection moves to the element before the removed one, wrapping to
                            // the last element when the first one was removed. For example,
                            // removing index 2 of 5 selects the new index 1. Removing index 0 of 5
                            // leaves 4 elements and selects index 3.
                            activeSpread.ActiveWindowlessObject = (FarPoint.Win.Spread.DrawingSpace.ElementWindowless)((index == 0) ? children[count - 1] : children[index - 1]);
                        }
                        else
                        {
                            // An empty container leaves nothing to select.
                            activeSpread.ActiveWindowlessObject = null;
                        }
                        Form form = activeSpread.FindForm();
                        if (form != null && form.ContainsFocus)
                        {
                            activeSpread.Focus();
                        }
                        activeSpread.Invalidate();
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
            // The same resource string describes the action whatever kind of child was deleted.
            return ResourceHolder.Resources.GetString("ChartUndoAction.DeleteChart");
        }
    }

}
