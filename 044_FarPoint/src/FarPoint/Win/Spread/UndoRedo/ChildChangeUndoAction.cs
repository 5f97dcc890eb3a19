using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Defines an action (such as a delete) that can be undone and redone with the UndoRedoManager class.
	/// </summary>
	public class ChildChangeUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
	{

		/// <summary>
		/// Defines the undo action to change a spread view control with the UndoRedoManager class.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// Defines the undo action to change a shape with the UndoRedoManager class.
		/// </summary>
		protected ElementWindowless shape = null;
		/// <summary>
		/// Defines the spread view control.
		/// </summary>
		protected SpreadView spreadView = null;
		/// <summary>
		/// Defines the index of the chart.
		/// </summary>
		protected int index;
		/// <summary>
		/// Stores the shape settings before modification.
		/// </summary>
		protected string xmlBefore = null;
		/// <summary>
		/// Stores the cell note settings before modification.
		/// </summary>
		protected string xmlAfter = null;
        /// <summary>
		/// Stores the delta value in the x axis.
		/// </summary>
		protected int dx = 0;
		/// <summary>
		/// Stores the delta value in the y axis.
		/// </summary>
		protected int dy = 0;
		/// <summary>
		/// Stores the delta value in the width of the shape.
		/// </summary>
		protected int dw = 0;
		/// <summary>
		/// Stores the delta value in the height of the shape.
		/// </summary>
		protected int dh = 0;
		/// <summary>
		/// Stores the delta value in the rotation angle of the shape.
		/// </summary>
		protected float dr = 0;
		/// <summary>
		/// Defines the undo action to change a control with the UndoRedoManager class.
		/// </summary>
		protected System.Windows.Forms.Control ctl = null;
		/// <summary>
		/// Stores the size and location of the shape before modification.
		/// </summary>
		protected System.Drawing.Rectangle oldBounds = System.Drawing.Rectangle.Empty;
		/// <summary>
		/// Stores the size and location of the shape after modification.
		/// </summary>
		protected System.Drawing.Rectangle newBounds = System.Drawing.Rectangle.Empty;
		/// <summary>
		/// Indicates the event function.
		/// </summary>
		public event System.EventHandler UIChangeComplete;
		
		/// <summary>
		/// Constructs a new instance of the ChildChangeUndoAction class. 
		/// </summary>
		/// <param name="sheetView">Defines the undo action to change a spread view control with the UndoRedoManager class.</param>
        /// <param name="shape">Defines the undo action to change a  with the UndoRedoManager class.</param>
        public ChildChangeUndoAction(SheetView sheetView, ElementWindowless shape) : this(sheetView, shape, true)
        {
        }

        /// <summary>
        /// Constructs a new instance of the ChildChangeUndoAction class. 
        /// </summary>
        /// <param name="sheetView">Defines the undo action to change a spread view control with the UndoRedoManager class.</param>
        /// <param name="shape">Defines the undo action to change a  with the UndoRedoManager class.</param>
        /// <param name="attachUIChangeCompleteHandler">Whether to attach the UIChangeComplete event handler</param>
        public ChildChangeUndoAction(SheetView sheetView, ElementWindowless shape, bool attachUIChangeCompleteHandler)
        {
            // The constructors other than this one take only deltas or control bounds, so an
            // action from them never has a sheet or snapshot.
            this.sheetView = sheetView;
            this.shape = shape;
            // The handler is attached only to PSShape. Other elements never raise UIChangeComplete
            // through this action.
            if (attachUIChangeCompleteHandler && shape is PSShape)
            {
                ((PSShape)shape).UIChangeComplete += OnUIChangeComplete;
            }

            // Notes live in a separate container. The index is looked up there when the shape is
            // not a drawing element, and stays -1 if it is in neither.
            index = sheetView.DrawingContainer.ContainedObjects.IndexOf(shape);
            if (index == -1)
            {
                index = sheetView.NotesContainer.ContainedObjects.IndexOf(shape);
            }

            this.spreadView = null;
            this.xmlAfter = null;

            // The settings are serialized now, before any edit, so Undo can restore the state from
            // before the change.
            SaveUndoState();

        }
		/// <summary>
		/// Constructs a new instance of the ChildChangeUndoAction class. 
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <param name="dw"></param>
		/// <param name="dh"></param>
		/// <param name="dr"></param>
		public ChildChangeUndoAction(int dx, int dy, int dw, int dh, float dr)
		{
			this.dx = dx;
			this.dy = dy;
			this.dw = dw;
			this.dh = dh;
			this.dr = dr;
		}
		/// <summary>
		/// Constructs a new instance of the ChildChangeUndoAction class. 
		/// </summary>
		/// <param name="ctl"></param>
		/// <param name="oldBounds"></param>
		/// <param name="newBounds"></param>
		public ChildChangeUndoAction(System.Windows.Forms.Control ctl, System.Drawing.Rectangle oldBounds, System.Drawing.Rectangle newBounds)
		{
			this.ctl = ctl;
			this.oldBounds = oldBounds;
			this.newBounds = newBounds;
		}
		private void OnUIChangeComplete(object sender, System.EventArgs e)
		{
            if (sender is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
            {
                // Updates from a note whose visual state updates are disabled are not passed on,
                // so listeners only see completed changes.
                if (((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)sender).container.IsVisualStateUpdateDisabled())
                {
                    return;
                }
            }
			if (this.UIChangeComplete != null)
			{
				this.UIChangeComplete(this, e);
			}
		}

        internal override bool ShouldSuspendView(SpreadView spreadView)
        {
            if (!Enabled)
                return true;
            var activeSheetView = spreadView.GetSheetView();
            if (activeSheetView == null)
                return true;
            var activeWorksheet = activeSheetView.Worksheet;

            return ((activeWorksheet.SpreadBook.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
                SpreadView.IsEditAllowed(activeWorksheet, GrapeCity.Spreadsheet.WorksheetLocks.Objects));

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
            if (this.shape != null)
            {
                this.xmlBefore = FarPoint.Win.Spread.Serializer.GetObjectXml(this.shape, "xml");
            }
            return this.xmlBefore != null;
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
			// The view is taken from the sender on every call, even when it is null. This differs
			// from PerformUndoAction, which keeps the earlier view if the sender is null.
			this.spreadView = sender as FarPoint.Win.Spread.SpreadView;

			if (this.spreadView != null && this.ctl != null)
			{
				SheetView sheetView = this.sheetView;
				if (sheetView == null && this.spreadView != null)
				{
					sheetView = this.spreadView.GetSheetView();
				}
				this.ctl.SetBounds(oldBounds.Left, oldBounds.Top, oldBounds.Width, oldBounds.Height);
				if (sheetView.ControlContainer.DesignMode)
				{
					sheetView.ControlContainer.EnsureBorderTop(this.ctl);
				}
				this.spreadView.Invalidate();
				this.spreadView.Owner.Focus();
				return true;
			}

			// The delta path applies only to actions built from deltas, which have no sheet. It
			// restores the bounds the last redo started from; without them it reverses the move by
			// subtracting the deltas. In right-to-left layout the x delta was applied mirrored, so
			// it is added back instead.
			if (this.sheetView == null && this.shape != null && this.spreadView != null)
			{
				System.Drawing.Rectangle decrect = shape.Rectangle;
				if (this.oldBounds != System.Drawing.Rectangle.Empty)
				{
					decrect = this.oldBounds;
				}
				else
				{
					if (this.spreadView.IsLeftToRight())
					{
						decrect.Offset(-dx, -dy);
					}
					else
					{
						decrect.Offset(dx, -dy);
					}
					decrect.Width -= dw;
					decrect.Height -= dh;
				}
                if (dr != 0 && shape is FarPoint.Win.Spread.DrawingSpace.PSObject)
                {
                    FarPoint.Win.Spread.DrawingSpace.PSObject srcShape = (PSObject)shape;
                    // The rotation is reduced modulo 360, but C# % keeps the sign. For example, 10
                    // - 30 gives -20, not 340.
                    float num = (srcShape.RotationAngle - dr) % 360f;
                    srcShape.RotationAngle = num;
                }
                shape.SetBounds(decrect);
                this.spreadView.Owner.ActiveWindowlessObject = shape;
                System.Windows.Forms.Form frm = this.spreadView.Owner.FindForm();
                if (frm != null && frm.ContainsFocus)
                {
                    this.spreadView.Owner.Focus();
                }
                return true;
			}
			else if (this.sheetView != null && this.shape != null && xmlBefore != null)
			{
				Elements elements = this.sheetView.DrawingContainer.ContainedObjects;
                int elementsIndex = elements.IndexOf(this.shape);
                if (elementsIndex == -1)
                {
                    elements = this.sheetView.NotesContainer.ContainedObjects;
                    elementsIndex = this.sheetView.NotesContainer.ContainedObjects.IndexOf(this.shape);
                }
                if (elementsIndex != -1)
                {
                    // The shape is taken out before its settings are replaced and put back
                    // afterward at the same index, so its stacking order is kept.
                    elements.Remove(this.shape);
                    // The images are cleared before deserializing. The snapshot may not set them,
                    // and they would otherwise keep the edited images.
                    this.shape.Picture = null;
                    this.shape.BackgroundImage = null;
                    this.shape.ForegroundImage = null;
                    FarPoint.Win.Spread.Serializer.SetObjectXml(this.shape, xmlBefore, "xml");
                    // The index can now be past the end if the collection shrank, so the shape is
                    // appended in that case.
                    if (elementsIndex < elements.Count)
                    {
                        elements.Insert(elementsIndex, this.shape);
                    }
                    else
                    {
                        elements.Add(this.shape);
                    }
                    if (spreadView != null)
                    {
                        spreadView.Owner.ActiveWindowlessObject = shape;
                        System.Windows.Forms.Form frm = spreadView.Owner.FindForm();
                        if (frm != null && frm.ContainsFocus)
                        {
                            spreadView.Owner.Focus();
                        }
                    }

                    if (shape is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    {
                        FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)shape;
                        // After the snapshot is restored, the note's Comment is brought back in
                        // line with its Text.
                        if (note.Comment != note.Text)
                        {
                            note.Comment = note.Text;
                        }
                    }
                    return true;
				}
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
            if (sender != null)
            {
                this.spreadView = sender as FarPoint.Win.Spread.SpreadView;
            }

			if (this.spreadView != null && this.ctl != null)
			{
                // This redoes a control resize only if the control is not already at the new
                // bounds. Otherwise it falls through to compute the change from deltas.
                if (!this.ctl.Bounds.Equals(newBounds))
                {
                    SheetView sheetView = this.sheetView;
                    if (sheetView == null && this.spreadView != null)
                    {
                        sheetView = this.spreadView.GetSheetView();
                    }
                    this.ctl.SetBounds(newBounds.Left, newBounds.Top, newBounds.Width, newBounds.Height);
                    if (sheetView.ControlContainer.DesignMode)
                    {
                        sheetView.ControlContainer.EnsureBorderTop(this.ctl);
                    }
                    this.spreadView.Invalidate();
                    this.spreadView.Owner.Focus();
                    return true;
                }
            }

			// With no shape given, the active windowless object is used. A shape still being
			// dragged or resized is rejected so that a half-finished gesture is not recorded.
			if (this.shape == null)
			{
                if (spreadView != null)
                {
                    shape = spreadView.Owner.ActiveWindowlessObject;
                    if(shape is FarPoint.Win.Spread.DrawingSpace.PSObject)
                    {
                        if (((FarPoint.Win.Spread.DrawingSpace.PSObject)shape).IsInAction)
                        {
                            return false;
                        }
                    }
                }
			}

			if (this.shape == null)
			{
				if (spreadView != null)
				{
					this.ctl = this.spreadView.Owner.ActiveChildControl;
				}
			}

			if (this.ctl != null)
			{
				if (this.spreadView != null)
				{
					// Old bounds are captured only on the first perform, so redo does not
					// overwrite the state that undo must return to.
					if (this.oldBounds == System.Drawing.Rectangle.Empty) this.oldBounds = this.ctl.Bounds;
					this.newBounds = this.ctl.Bounds;
                if (this.spreadView.IsLeftToRight())
                {
                    this.newBounds.Offset(dx, dy);
                }
                else
                {
                    this.newBounds.Offset(-dx, dy);
                }
                // A size delta is skipped when it would make the size zero or negative. For
                // example, width 20 with dw -25 stays 20.
                this.newBounds.Width += ((this.newBounds.Width + dw) > 0) ? dw : 0;
                this.newBounds.Height += ((this.newBounds.Height + dh) > 0) ? dh : 0;
                if (!this.oldBounds.Equals(this.newBounds))
                    {
                        this.ctl.SetBounds(this.newBounds.Left, this.newBounds.Top, this.newBounds.Width, this.newBounds.Height);
                    }

					SheetView sheetView = this.sheetView;
					if (sheetView == null && this.spreadView != null)
					{
						sheetView = this.spreadView.GetSheetView();
					}
					if (sheetView.ControlContainer.DesignMode)
					{
						sheetView.ControlContainer.EnsureBorderTop(this.ctl);
					}
					this.spreadView.Invalidate();
					this.spreadView.Owner.Focus();
					return true;
				}
			}

            // The delta path runs only for actions without a snapshot. Shapes with a snapshot diff
            // their XML further down instead.
            if (this.xmlBefore == null && this.shape != null)
            {
                if (spreadView != null)
                {
                    System.Drawing.Rectangle sr;
                    if (this.shape is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    {
                        sr = SheetView.CalculateNoteBounds(this.shape as FarPoint.Win.Spread.DrawingSpace.Internal.CellNote, spreadView.IsRightToLeft(), spreadView.ScaleDimensionX);
                    }
                    else
                    {
                        sr = shape.Rectangle;
                    }
					System.Drawing.Rectangle rect = sr;
					this.oldBounds = sr;
					bool result = false;
					bool flag2 = false;
                    bool flag3 = false;
                    // Each axis moves or resizes only if the shape's CanMove or CanSize permits
                    // it. Non-PSObject elements are always allowed.
                    if (dx != 0 &&(!(shape is PSObject) || ((PSObject)shape).CanMove == Moving.Horizontal || ((PSObject)shape).CanMove == Moving.HorizontalAndVertical))
                    {
                        if (this.spreadView.IsLeftToRight())
                        {
                            rect.Offset(dx, 0);
                        }
                        else
                        {
                            rect.Offset(-dx, 0);
                        }
                        flag3 = true;
                    }
                    if (dy != 0 && (!(shape is PSObject) || ((PSObject)shape).CanMove == Moving.Vertical || ((PSObject)shape).CanMove == Moving.HorizontalAndVertical))
                    {
                        rect.Offset(0, dy);
                        flag3 = true;
                    }
					if (dw != 0 && (!(shape is PSObject) || ((PSObject)shape).CanSize == Sizing.Width || ((PSObject)shape).CanSize == Sizing.HeightAndWidth))
					{
						rect.Width += (rect.Width + dw > 0) ? dw : 0;
                        flag2 = true;
					}
					if (dh != 0 && (!(shape is PSObject) || ((PSObject)shape).CanSize == Sizing.Height || ((PSObject)shape).CanSize == Sizing.HeightAndWidth))
					{
						rect.Height += (rect.Height + dh > 0) ? dh : 0;
                        flag2 = true;
					}

					if (!rect.Equals((System.Drawing.Rectangle)sr))
                    {
						bool isChart = shape is Chart.SpreadChart;
                        Chart.SpreadChart chart = null;
                        if (isChart)
                        {
                            chart = (Chart.SpreadChart)shape;
                            // Chart tooltips are turned off while the bounds change and turned on
                            // again afterward.
                            chart.DisableTooltip();
                        }
                        shape.Update();
						shape.SetBounds(rect);
                        if (shape is SpreadCameraShape && ((SpreadCameraShape)shape).needsSizeSet)
                        {
                            ((SpreadCameraShape)shape).needsSizeSet = (rect.Width == sr.Width && rect.Height == sr.Height);
                        }
                        if (isChart)
                        {
                            chart.EnableTooltip();
                        }
						result = true;
						// The resized flag is recomputed from the actual result, because SetBounds
						// may have adjusted the requested size.
						flag2 = shape.Rectangle.Width != sr.Width || shape.Rectangle.Height != sr.Height;
					}
                    if (dr != 0 && (shape is FarPoint.Win.Spread.DrawingSpace.PSObject && ((FarPoint.Win.Spread.DrawingSpace.PSObject)shape).CanRotate))
                    {
                        FarPoint.Win.Spread.DrawingSpace.PSObject srcShape = (PSObject)shape;
                        float num = (srcShape.RotationAngle + dr) % 360f;
                        srcShape.RotationAngle = num;
                        result = true;
                    }
                    this.spreadView.Owner.ActiveWindowlessObject = shape;
                    System.Windows.Forms.Form frm = this.spreadView.Owner.FindForm();
                    if (frm != null && frm.ContainsFocus)
                    {
                        this.spreadView.Owner.Focus();
                    }

                    if (this.shape is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
					{
						if (flag3)
						{
							this.spreadView.GetSheetView().FireNoteMoved((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)this.shape);
							this.spreadView.GetSheetView().FireStickyNoteMoved((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)this.shape);
						}
						if (flag2)
						{
							this.spreadView.GetSheetView().FireNoteSized((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)this.shape);
							this.spreadView.GetSheetView().FireStickyNoteSized((FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)this.shape);
						}
					}
					return result;
				}
			}

            // The first perform records the state after the edit and reports a change only if it
            // differs from the snapshot. Later performs reapply that recorded state.
            if (this.shape != null && xmlAfter == null)
            {
                xmlAfter = FarPoint.Win.Spread.Serializer.GetObjectXml(this.shape, "xml");
                return !xmlAfter.Equals(xmlBefore);
            }
			else if (this.sheetView != null && this.shape != null && xmlAfter != null)
			{
				Elements elements = this.sheetView.DrawingContainer.ContainedObjects;
                int elementsIndex = elements.IndexOf(this.shape);
                if (elementsIndex == -1)
                {
                    elements = this.sheetView.NotesContainer.ContainedObjects;
                    elementsIndex = this.sheetView.NotesContainer.ContainedObjects.IndexOf(this.shape);
                }
                if (elementsIndex != -1)
                {
                    elements.Remove(this.shape);
                    this.shape.Picture = null;
                    this.shape.BackgroundImage = null;
                    this.shape.ForegroundImage = null;
                    FarPoint.Win.Spread.Serializer.SetObjectXml(this.shape, xmlAfter, "xml");
                    if (elementsIndex < elements.Count)
                    {
                        elements.Insert(elementsIndex, this.shape);
                    }
                    else
                    {
                        elements.Add(this.shape);
                    }
                    if (spreadView != null)
                    {
                        spreadView.Owner.ActiveWindowlessObject = shape;
                        System.Windows.Forms.Form frm = spreadView.Owner.FindForm();
                        if (frm != null && frm.ContainsFocus)
                        {
                            spreadView.Owner.Focus();
                        }
                    }

                    if (shape is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
                    {
                        FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)shape;
                        if (note.Comment != note.Text)
                        {
                            note.Comment = note.Text;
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
			if (shape is FarPoint.Win.Spread.DrawingSpace.Internal.CellNote)
			{
				return "Cell Note Change";
			}
			else if (shape is FarPoint.Win.Spread.DrawingSpace.PSShape)
			{
				return "Shape Change";
			}
			else if (ctl != null)
			{
				return "Control Change";
			}
            return base.ToString();
        }

    }
}
