/*
 * Two undo actions cover drawing objects and hosted controls on a sheet.
 * DeleteChildObjectUndoAction removes a shape or control; undo reinserts a shape at its saved list
 * index, or re-adds a control at its saved bounds. Built without arguments, it picks its target at
 * first run from the active windowless object or, in design mode, the focused control.
 * ChildChangeUndoAction records moves, resizes and rotations in one of three ways: as deltas, as
 * old and new control bounds, or as XML snapshots taken before and after the change. The sender is
 * taken as the SpreadView used for activation and focus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread.DrawingSpace;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Used to add an undo action to the Undo stack
	/// </summary>
	public class DeleteChildObjectUndoAction : UndoAction
	{
		#region 变量
		/// <summary>
		/// Sheet view that holds the child
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// The deleted child object
		/// </summary>
		protected object child;

		/// <summary>
		/// Bounds of a deleted control
		/// </summary>
		protected Rectangle bounds;

		/// <summary>
		/// Spread view
		/// </summary>
		protected SpreadView spreadView;

		/// <summary>
		/// Index of the deleted shape
		/// </summary>
		protected int index;
		#endregion

		#region 构造函数

		/// <summary>
		/// Constructor
		/// </summary>
		public DeleteChildObjectUndoAction()
			: base(true)
		{
			// With every target left null, SaveUndoState fills sheetView and child from the
			// SpreadView passed to the first PerformUndoAction.
			this.sheetView = null;
			this.child = null;
			this.spreadView = null;
			this.index = -1;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sheetView"></param>
		/// <param name="child"></param>
		public DeleteChildObjectUndoAction(SheetView sheetView, object child)
			: base(true)
		{
			this.sheetView = sheetView;
			this.child = child;
			// An index is recorded only for a windowless element already in the drawing container;
			// otherwise it stays at the int default of 0. PerformUndoAction looks the index up
			// again before removing anything.
			if (child is ElementWindowless)
			{
				if (this.sheetView.DrawingContainer.ContainedObjects.Contains(child))
				{
					this.index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
				}
			}
			this.spreadView = null;
		}
		#endregion

		/// <summary>
		/// When an element is replaced by a new instance, the held child follows, so later undo and
		/// redo act on the live object.
		/// </summary>
		internal override void OnElementsChanged(
			ElementWindowless oldElement,
			ElementWindowless newElement)
		{
			if (this.child == oldElement)
			{
				this.child = newElement;
			}
			base.OnElementsChanged(oldElement, newElement);
		}

		#region 重写方法

		/// <summary>
		/// The method chekcs to see if the needed data has been stored, and
		/// if it hasn't, stores it.  If the data was stored , the function returns true
		/// </summary>
		protected override bool SaveUndoState()
		{
			// This runs only for the parameterless constructor once a SpreadView is known. A
			// constructor-supplied child is kept as is.
			if (this.sheetView == null && this.child == null && this.spreadView != null)
			{
				this.sheetView = this.spreadView.GetSheetView();
				if (this.sheetView != null)
				{
					child = this.spreadView.Owner.ActiveWindowlessObject;
					if (child != null)
					{
						this.index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
					}
					else if (this.sheetView.ControlContainer.DesignMode)
					{
						child = this.sheetView.ControlContainer.GetFocusChild();
					}
				}
			}

			// False means nothing was found to delete, and PerformUndoAction then does nothing.
			return (child != null);
		}

		internal override bool IsApplicableInView(
			SpreadView view)
		{
			if (this.Enabled)
			{
				SheetView sheet = view.GetSheetView();
				// Deleting is allowed when the workbook has the Protect legacy behavior or the
				// sheet is unlocked for objects.
				return (sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || SpreadView.IsSheetUnlockedFor(sheet.Worksheet, WorksheetLocks.Objects);
			}
			return true;
		}

		/// <summary>
		/// Executes the undo operation
		/// </summary>
		public override bool Undo(object sender)
		{
			// A null sender keeps the SpreadView stored by an earlier call.
			if (sender != null)
			{
				this.spreadView = sender as SpreadView;
			}

			if (this.sheetView != null && child != null)
			{
				if (this.child is ElementWindowless)
				{
					// The shape goes back at the index taken just before its removal, so its place
					// among the other drawing objects is kept.
					this.sheetView.DrawingContainer.ContainedObjects.Insert(this.index, child);

					// Activation happens only when the sheet belongs to that view's Sheets
					// collection; otherwise the shape is only reinserted.
					if (this.spreadView != null && this.spreadView.Sheets.Contains(this.sheetView))
					{
						int viewIdx = this.spreadView.Sheets.IndexOf(this.sheetView);
						if (this.spreadView.ActiveSheetIndex != viewIdx)
						{
							this.spreadView.ActiveSheetIndex = viewIdx;
						}

						this.spreadView.Owner.ActiveWindowlessObject = (ElementWindowless)child;
						Form parentForm = this.spreadView.Owner.FindForm();
						// Focus moves to the spread only when its form already holds focus.
						if (parentForm != null && parentForm.ContainsFocus)
						{
							this.spreadView.Owner.Focus();
						}
					}

					return true;
				}
				else if (this.child is Control)
                {
					((Control)this.child).SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
					// The control is re-added after its bounds are set from the rectangle saved
					// when it was removed.
					this.sheetView.ControlContainer.AddChild((Control)this.child);

					if (this.spreadView != null && this.spreadView.Sheets.Contains(this.sheetView))
					{
						int viewIdx = this.spreadView.Sheets.IndexOf(this.sheetView);
						if (this.spreadView.ActiveSheetIndex != viewIdx)
						{
							this.spreadView.ActiveSheetIndex = viewIdx;
						}
						Rectangle controlBounds = ((Control)child).Bounds;
						// The control's bounds are shifted by the container's X and Y offsets
						// before the view region is invalidated.
						controlBounds.Offset(sheetView.ControlContainer.XOffset, sheetView.ControlContainer.YOffset);
						if (this.sheetView.ControlContainer.DesignMode)
						{
							// increase size to account for selection adorners in design mode
							controlBounds.Inflate(7, 7);
							sheetView.ControlContainer.SetFocusChild((Control)child);
						}
						this.spreadView.Invalidate(controlBounds);
						this.spreadView.Owner.Update();
						this.spreadView.Owner.Focus();
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Searches depth-first through ChildViews and returns the first sheet whose drawing
		/// container holds the element, or null when none does.
		/// </summary>
		private SheetView FindOwningSheetView(SheetView sheet, ElementWindowless element)
		{
			Elements elements = sheet.DrawingContainer.ContainedObjects;
			if (elements.Contains(element))
			{
				return sheet;
			}
			foreach (SheetView childView in sheet.ChildViews)
			{
				SheetView result;
				if ((result = this.FindOwningSheetView(childView, element)) != null)
				{
					return result;
				}
			}
			return null;
		}

		/// <summary>
		/// Save the current state so we can undo later
		/// </summary>
		public override bool PerformUndoAction(object sender)
		{
			if (sender != null)
			{
				this.spreadView = sender as SpreadView;
			}

			if (!SaveUndoState())
				return false;

			// The first branch handles a child that is the view's active windowless object, as
			// long as that object is neither a sticky-note comment nor a data-validation note.
			if (spreadView != null && this.spreadView.Owner.ActiveWindowlessObject != null && child is ElementWindowless && !(this.spreadView.Owner.ActiveWindowlessObject is DrawingSpace.Internal.StickyNoteCommentBase) && !(this.spreadView.Owner.ActiveWindowlessObject is DataValidationNote) && (child == this.spreadView.Owner.ActiveWindowlessObject))
			{
				// A chart names its own sheet. Any other shape is found by climbing to the root
				// sheet and searching down through the child views.
				if (child is Chart.SpreadChart)
				{
					Chart.SpreadChart chart = (Chart.SpreadChart)child;
					this.sheetView = chart.SheetView;
				}
				else
				{
					SheetView pageRoot;
					// This empty loop only walks Parent links up to the root sheet.
					for (pageRoot = this.sheetView; pageRoot.Parent != null; pageRoot = pageRoot.Parent)
					{
					}
					SheetView tempView = this.FindOwningSheetView(pageRoot, (ElementWindowless)child);
					if (tempView != null)
					{
						this.sheetView = tempView;
					}
				}

				// The index is read on the owning sheet before removal, so Undo inserts into the
				// same list.
				this.index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
				spreadView.RemoveShape(this.sheetView);
				return true;
			}
			else if (this.spreadView != null && this.sheetView != null && child is Control)
			{
				// Bounds are kept for Undo, which applies them before re-adding the control.
				this.bounds = ((Control)child).Bounds;
				return this.sheetView.ControlContainer.RemoveChild(((Control)this.child).Name);
			}
			else if (this.sheetView != null && child is ElementWindowless)
			{
				// The third branch handles a shape that is not active in the sender's view. A
				// shape not found in this sheet's container returns false.
				this.index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
				if (this.index != -1)
				{
					RalraNo spread = null;
					// The first view whose owner has this child active is remembered, so its
					// selection can be moved after removal.
					foreach (SpreadView view in this.sheetView.SpreadViews)
					{
						if (view.Owner.ActiveWindowlessObject == child)
						{
							spread = view.Owner;
							break;
						}
					}

					if (child is Chart.SpreadChart)
					{
						Chart.SpreadChart chart = (Chart.SpreadChart)child;
						this.sheetView = chart.SheetView;
					}
					else
					{
						SheetView pageRoot;
						for (pageRoot = this.sheetView; pageRoot.Parent != null; pageRoot = pageRoot.Parent)
						{
						}
						SheetView tempView = this.FindOwningSheetView(pageRoot, (ElementWindowless)child);
						if (tempView != null)
						{
							this.sheetView = tempView;
						}
					}

					// The index is read again because the owning sheet may differ from the one
					// first searched.
					this.index = this.sheetView.DrawingContainer.ContainedObjects.IndexOf(child);
					this.sheetView.DrawingContainer.RemoveShape(((ElementWindowless)child).Name);					
					if (spread != null)
					{
						Elements el = this.sheetView.DrawingContainer.ContainedObjects;
						int count = el.Count;
						if (count != 0)
						{
							// Selection moves to the previous shape, wrapping to the last one. For
							// example, removing index 0 with 3 left selects el[2]; removing index
							// 2 selects el[1]; an emptied container clears the selection.
							if (this.index == 0)
							{
								spread.ActiveWindowlessObject = (ElementWindowless)el[count - 1];
							}
							else
							{
								spread.ActiveWindowlessObject = (ElementWindowless)el[index - 1];
							}
						}
						else
						{
							spread.ActiveWindowlessObject = null;
						}

						Form parentForm = spread.FindForm();
						if (parentForm != null && parentForm.ContainsFocus)
						{
							spread.Focus();
						}
						spread.Invalidate();
					}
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
			// The same chart-delete resource text is shown for every kind of child.
			return SpreadResources.ResourceStrings2.GetString("ChartUndoAction.DeleteChart");
		}
		#endregion
	}

	/// <summary>
	/// Three constructors pick the mode. With a sheet and a shape, XML snapshots are used. With
	/// only deltas, the active shape or control is moved by those amounts. With a control and two
	/// rectangles, fixed bounds are applied.
	/// </summary>
	public class ChildChangeUndoAction : UndoAction
	{
		#region 变量
		/// <summary>
		/// 工作表视图
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// 无窗口元素
		/// </summary>
		protected ElementWindowless shape;

		/// <summary>
		/// Spread view
		/// </summary>
		protected SpreadView spreadView;

		/// <summary>
		/// Index of the shape
		/// </summary>
		protected int index;

		/// <summary>
		/// Serialized shape before the change
		/// </summary>
		protected string xmlBefore;

		/// <summary>
		/// Serialized shape after the change
		/// </summary>
		protected string xmlAfter;

		/// <summary>
		/// Horizontal offset
		/// </summary>
		protected int dx;

		/// <summary>
		/// Vertical offset
		/// </summary>
		protected int dy;

		/// <summary>
		/// Width change
		/// </summary>
		protected int dw;

		/// <summary>
		/// Height change
		/// </summary>
		protected int dh;

		/// <summary>
		/// Rotation change
		/// </summary>
		protected float dr;

		/// <summary>
		/// Control being changed
		/// </summary>
		protected Control ctl;

		/// <summary>
		/// 新边界
		/// </summary>
		protected Rectangle newBounds;
		#endregion

		#region 事件
		/// <summary>
		/// Event to notify when the UI is complete
		/// </summary>
		public event EventHandler UIChangeComplete;
		#endregion

		#region 构造函数

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="sheetView">工作表视图</param>
		/// <param name="shape">无窗口元素</param>
		public ChildChangeUndoAction(
			SheetView sheetView,
			ElementWindowless shape)
			: this(sheetView, shape, true)
		{

		}

		/// <summary>
		/// 旧边界
		/// </summary>
		protected Rectangle oldBounds = Rectangle.Empty;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="sheetView">工作表视图</param>
		/// <param name="shape">无窗口元素</param>
		/// <param name="attachUIChangeCompleteHandler"></param>
		public ChildChangeUndoAction(
			SheetView sheetView,
			ElementWindowless shape,
			bool attachUIChangeCompleteHandler)
		{
			this.sheetView = sheetView;
			this.shape = shape;

			// The shape's UIChangeComplete event is forwarded through
			// ChildChangeUndoAction_UIChangeComplete only for a PSShape and only when the flag is
			// set.
			if (attachUIChangeCompleteHandler && shape is PSShape)
			{
				((PSShape)shape).UIChangeComplete += new EventHandler(ChildChangeUndoAction_UIChangeComplete);
			}

			// The shape is looked up first among drawing objects and then among notes; -1 means it
			// is in neither.
			this.index = sheetView.DrawingContainer.ContainedObjects.IndexOf(shape);
			if (this.index == -1)
			{
				this.index = sheetView.NotesContainer.ContainedObjects.IndexOf(shape);
			}

			this.spreadView = null;
			this.xmlAfter = null;
			// Called here so xmlBefore holds the shape's state before any change is made.
			SaveUndoState();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <param name="dw"></param>
		/// <param name="dh"></param>
		/// <param name="dr"></param>
		public ChildChangeUndoAction(
			int dx,
			int dy,
			int dw,
			int dh,
			float dr)
		{
			// This form records only a delta; PerformUndoAction adds it and keeps the bounds it
			// started from, which Undo restores.
			this.dx = dx;
			this.dy = dy;
			this.dw = dw;
			this.dh = dh;
			this.dr = dr;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="ctl"></param>
		/// <param name="oldBounds"></param>
		/// <param name="newBounds"></param>
		public ChildChangeUndoAction(
			Control ctl,
			Rectangle oldBounds,
			Rectangle newBounds)
		{
			// Control mode does not use sheetView; PerformUndoAction and Undo take the sheet from
			// the SpreadView instead.
			this.ctl = ctl;
			this.oldBounds = oldBounds;
			this.newBounds = newBounds;
		}
		#endregion

	/// <summary>
	/// The event is re-raised with this action as sender. It is suppressed for a cell note whose
	/// container has layout suspended.
	/// </summary>
	private void ChildChangeUndoAction_UIChangeComplete(object sender, EventArgs e)
	{
		if (sender is DrawingSpace.Internal.CellNote && ((DrawingSpace.Internal.CellNote)sender).container.IsLayoutSuspended())
		{
			return;
		}
		if (this.UIChangeComplete != null)
		{
			this.UIChangeComplete(this, e);
		}
	}

	internal override bool IsApplicableInView(SpreadView view)
	{
		if (this.Enabled)
		{
			SheetView sheetView = view.GetSheetView();
			// Same protection rule as deleting objects, except that a view with no sheet is always
			// allowed.
			return sheetView == null || ((sheetView.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || SpreadView.IsSheetUnlockedFor(sheetView.Worksheet, WorksheetLocks.Objects));
		}
		return true;
	}

	#region 重写方法

	/// <summary>
	/// The method chekcs to see if the needed data has been stored, and
	/// if it hasn't, stores it.  If the data was stored , the function returns true
	/// </summary>
	protected override bool SaveUndoState()
	{
		if (this.shape != null)
		{
			// Only the shape constructors set a shape here, so the delta and control forms return
			// false.
			this.xmlBefore = Serializer.GetObjectXml(this.shape, "xml");
		}


		return (this.xmlBefore != null);
	}

	/// <summary>
	/// Executes the undo operation
	/// </summary>
	public override bool Undo(object sender)
	{
		// Unlike PerformUndoAction, a null sender also clears the stored SpreadView here.
		this.spreadView = sender as SpreadView;

		// handle controls
		if (this.spreadView != null && this.ctl != null)
		{
			SheetView view = this.sheetView;
			if (view == null && this.spreadView != null)
			{
				view = this.spreadView.GetSheetView();
			}

			ctl.SetBounds(oldBounds.Left, oldBounds.Top, oldBounds.Width, oldBounds.Height);
			if (view.ControlContainer.DesignMode)
			{
				view.ControlContainer.SetFocusChild(ctl);
			}
			this.spreadView.Invalidate();
			this.spreadView.Owner.Focus();
			return true;
		}
		else if (this.sheetView == null && this.shape != null && this.spreadView != null)
		{
			// Delta mode for a shape is recognised by sheetView being null.
			Rectangle tempbounds = shape.Rectangle;

			// The bounds the last redo started from are restored; without them the deltas are
			// subtracted.
			if (oldBounds != Rectangle.Empty)
				tempbounds = oldBounds;
			else
			{
				// In right-to-left layout the horizontal delta is mirrored. For example, dx 10 is
				// undone by -10 in left-to-right layout and by +10 in right-to-left layout.
				if (spreadView.IsLeftToRight())
					tempbounds.Offset(-dx, -dy);
				else
					tempbounds.Offset(dx, -dy);

				tempbounds.Width -= dw;
				tempbounds.Height -= dh;
			}
			if (dr != 0 && shape is PSObject)
			{
				PSObject shape = (PSObject)this.shape;
				// C# remainder keeps the sign, so an angle of 10 with dr 20 becomes -10 rather
				// than 350.
				float fTemp = (shape.RotationAngle - dr) % 360;
				shape.RotationAngle = fTemp;
			}

			shape.SetBounds(tempbounds);
			this.spreadView.Owner.ActiveWindowlessObject = this.shape;
			Form parentForm = this.spreadView.Owner.FindForm();
			if (parentForm != null && parentForm.ContainsFocus)
			{
				this.spreadView.Owner.Focus();
			}
			return true;
		}
		else if (this.sheetView != null && this.shape != null && this.xmlBefore != null)
		{
			// XML mode: the shape is searched in the drawing container first, then in the notes
			// container.
			Elements drawingObjects = this.sheetView.DrawingContainer.ContainedObjects;
			int idx = drawingObjects.IndexOf(this.shape);
			if (idx == -1)
            {
				drawingObjects = this.sheetView.NotesContainer.ContainedObjects;
				idx = this.sheetView.NotesContainer.ContainedObjects.IndexOf(this.shape);
            }
			if (idx != -1)
			{
				drawingObjects.Remove(this.shape);
				this.shape.Picture = null;
				this.shape.BackgroundImage = null;
				this.shape.ForegroundImage = null;
				Serializer.SetObjectXml(shape, this.xmlBefore, "xml");
				// The index was taken before the removal. For example, a shape at index 3 of 4
				// leaves 3 entries, so it is appended; at index 1 it is inserted back there.
				if (idx < drawingObjects.Count)
				{
					drawingObjects.Insert(idx, this.shape);
				}
				else
				{
					drawingObjects.Add(this.shape);
				}
				if (this.spreadView != null)
				{
					this.spreadView.Owner.ActiveWindowlessObject = this.shape;
					Form parentForm = this.spreadView.Owner.FindForm();
					if (parentForm != null && parentForm.ContainsFocus)
					{
						this.spreadView.Owner.Focus();
					}
				}
				// After the XML is applied, the note's Comment is set to match its Text when the
				// two differ.
				if (shape is DrawingSpace.Internal.CellNote)
				{
					DrawingSpace.Internal.CellNote note = (DrawingSpace.Internal.CellNote)shape;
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
	/// Executes the undo operation
	/// </summary>
	public override bool PerformUndoAction(object sender)
	{
		if (sender != null)
		{
			this.spreadView = sender as SpreadView;
		}

		// handle controls
		if (this.spreadView != null && this.ctl != null)
		{

			// The fixed-bounds path applies only when the control is not already at newBounds;
			// otherwise the later checks run.
			if (!ctl.Bounds.Equals(this.newBounds))
			{
				SheetView sheetView = this.sheetView;
				if (sheetView == null && this.spreadView != null)
				{
					sheetView = this.spreadView.GetSheetView();
				}

				ctl.SetBounds(newBounds.Left, newBounds.Top, newBounds.Width, newBounds.Height);
				if (sheetView.ControlContainer.DesignMode)
				{
					sheetView.ControlContainer.SetFocusChild(ctl);
				}
				this.spreadView.Invalidate();
				this.spreadView.Owner.Focus();
				return true;
			}
		}

		if (this.shape == null && this.spreadView != null)
		{
			// Delta mode takes the active windowless object. A locked PSObject makes the action
			// return false.
			shape = this.spreadView.Owner.ActiveWindowlessObject;
			if (shape is PSObject && ((PSObject)shape).IsLockObject)
			{
				return false;
			}
		}

		if (this.shape == null && this.spreadView != null)
		{
			// With no active shape, the active child control becomes the target instead.
			this.ctl = spreadView.Owner.ActiveChildControl;
		}

		// handle controls
		if (this.ctl != null && this.spreadView != null)
		{
			// oldBounds is kept from the first run, so repeated redo keeps the original starting
			// bounds.
			if (oldBounds == Rectangle.Empty) oldBounds = ctl.Bounds;

			newBounds = ctl.Bounds;
			if (spreadView.IsLeftToRight())
				newBounds.Offset(dx, dy);
			else
				newBounds.Offset(-dx, dy);

			// A size delta is applied only if the result stays positive. For example, width 20
			// with dw -30 would give -10, so the width stays 20.
			newBounds.Width += ((newBounds.Width + dw) > 0 ? dw : 0);
			newBounds.Height += ((newBounds.Height + dh) > 0 ? dh : 0);

			if (!oldBounds.Equals(newBounds))
			{
				ctl.SetBounds(newBounds.Left, newBounds.Top, newBounds.Width, newBounds.Height);
			}
			SheetView sheetView = this.sheetView;
			if (sheetView == null && this.spreadView != null)
			{
				sheetView = this.spreadView.GetSheetView();
			}
			if (sheetView.ControlContainer.DesignMode)
			{
				sheetView.ControlContainer.SetFocusChild(ctl);
			}
			this.spreadView.Invalidate();
			this.spreadView.Owner.Focus();
			return true;
		}

		// A null xmlBefore marks the delta form, since the shape constructors snapshot at once.
		if (this.xmlBefore == null && this.shape != null && this.spreadView != null)
		{
			Rectangle rect;
			if (shape is DrawingSpace.Internal.CellNote)
			{
				// A cell note's rectangle comes from ConvertNoteBounds, using the view's
				// right-to-left flag and horizontal scale.
				rect = SheetView.ConvertNoteBounds(shape as DrawingSpace.Internal.CellNote, this.spreadView.IsRightToLeftLayout(), this.spreadView.ScaleDimensionX);
			}
			else
			{
				rect = this.shape.Rectangle;
			}

			Rectangle tempbounds = rect;
			oldBounds = rect;
			bool changed = false;
			bool size_changed = false;
			bool move_changed = false;

			if (this.dx != 0)
			{
				// Each delta is applied only to shapes that are not PSObject, or whose CanMove or
				// CanSize allows that axis.
				if (!(this.shape is PSObject) || ((PSObject)this.shape).CanMove == Moving.Horizontal || ((PSObject)this.shape).CanMove == Moving.HorizontalAndVertical)
				{
					if (spreadView.IsLeftToRight())
						tempbounds.Offset(dx, 0);
					else
						tempbounds.Offset(-dx, 0);
					move_changed = true;
				}
			}

			if (this.dy != 0)
			{
				if (!(this.shape is PSObject) || ((PSObject)this.shape).CanMove == Moving.Vertical || ((PSObject)this.shape).CanMove == Moving.HorizontalAndVertical)
				{
					tempbounds.Offset(0, dy);
					move_changed = true;
				}
			}

			if (this.dw != 0)
			{
				if (!(this.shape is PSObject) || ((PSObject)this.shape).CanSize == Sizing.Width || ((PSObject)this.shape).CanSize == Sizing.HeightAndWidth)
				{
					tempbounds.Width = tempbounds.Width + ((tempbounds.Width + dw) > 0 ? dw : 0);
					size_changed = true;
				}
			}

			if (this.dh != 0)
			{
				if (!(this.shape is PSObject) || ((PSObject)this.shape).CanSize == Sizing.Height || ((PSObject)this.shape).CanSize == Sizing.HeightAndWidth)
				{
					tempbounds.Height = tempbounds.Height + ((tempbounds.Height + dh) > 0 ? dh : 0);
					size_changed = true;
				}
			}

			if (!tempbounds.Equals(rect))
			{
				// For a chart, tooltips are disabled while its bounds are set and enabled again
				// afterwards.
				bool flag = shape is Chart.SpreadChart;
				Chart.SpreadChart chart = null;
				if (flag)
				{
					chart = (Chart.SpreadChart)shape;
					chart.DisableTooltip();
				}
				shape.Update();
				shape.SetBounds(tempbounds);
				// needSetSize stays true only when neither width nor height changed.
				if (shape is SpreadCameraShape && ((SpreadCameraShape)shape).needSetSize)
				{
					((SpreadCameraShape)shape).needSetSize = tempbounds.Width == rect.Width && tempbounds.Height == rect.Height;
				}
				if (flag)
				{
					chart.EnableTooltip();
				}
				changed = true;
				// size_changed is recomputed from the shape's rectangle after SetBounds, so it
				// reflects the bounds the shape actually took.
				size_changed = (this.shape.Rectangle.Width != rect.Width || this.shape.Rectangle.Height != rect.Height);
			}
			// Rotation is applied only to a PSObject that allows it, wrapped with the same signed
			// remainder as in Undo.
			if (dr != 0 && this.shape is PSObject && ((PSObject)shape).CanRotate)
			{
				PSObject shape = (PSObject)this.shape;
				float fTemp = (shape.RotationAngle + dr) % 360;
				shape.RotationAngle = fTemp;
				changed = true;
			}

			this.spreadView.Owner.ActiveWindowlessObject = this.shape;
			Form parentForm = this.spreadView.Owner.FindForm();
			if (parentForm != null && parentForm.ContainsFocus)
			{
				this.spreadView.Owner.Focus();
			}
			// Cell notes raise both the note and sticky-note events, for moves and for size
			// changes separately.
			if (this.shape is DrawingSpace.Internal.CellNote)
			{
				if (move_changed)
				{
					this.spreadView.GetSheetView().RaiseNoteMoved(this.shape as DrawingSpace.Internal.CellNote);
					this.spreadView.GetSheetView().RaiseStickyNoteMoved(this.shape as DrawingSpace.Internal.CellNote);
				}
				if (size_changed)
				{
					this.spreadView.GetSheetView().RaiseNoteSized(this.shape as DrawingSpace.Internal.CellNote);
					this.spreadView.GetSheetView().RaiseStickyNoteSized(this.shape as DrawingSpace.Internal.CellNote);
				}
			}
			// A delta that changed neither bounds nor rotation returns false.
			return changed;
		}
		else if (this.shape != null && xmlAfter == null)
		{
			// The first redo in XML mode only captures the state after the user's change. It
			// reports whether that state differs from the snapshot taken before.
			xmlAfter = Serializer.GetObjectXml(this.shape, "xml");
			return !xmlAfter.Equals(this.xmlBefore);
		}
		else if (this.sheetView != null && this.shape != null && this.xmlAfter != null)
		{
			// Later redos rebuild the shape from xmlAfter, mirroring what Undo does with
			// xmlBefore.
			Elements drawingObjects = this.sheetView.DrawingContainer.ContainedObjects;
			int idx = drawingObjects.IndexOf(this.shape);
			if (idx == -1)
			{
				drawingObjects = this.sheetView.NotesContainer.ContainedObjects;
				idx = this.sheetView.NotesContainer.ContainedObjects.IndexOf(this.shape);
			}
			if (idx != -1)
			{
				drawingObjects.Remove(this.shape);
				this.shape.Picture = null;
				this.shape.BackgroundImage = null;
				this.shape.ForegroundImage = null;
				Serializer.SetObjectXml(this.shape, this.xmlAfter, "xml");
				if (idx < drawingObjects.Count)
				{
					drawingObjects.Insert(idx, this.shape);
				}
				else
				{
					drawingObjects.Add(this.shape);
				}
				if (this.spreadView != null)
				{
					this.spreadView.Owner.ActiveWindowlessObject = this.shape;
					Form parentForm = this.spreadView.Owner.FindForm();
					if (parentForm != null && parentForm.ContainsFocus)
					{
						this.spreadView.Owner.Focus();
					}
				}
				if (shape is DrawingSpace.Internal.CellNote)
				{
					DrawingSpace.Internal.CellNote note = (DrawingSpace.Internal.CellNote)shape;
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
	/// Gets the string displayed in Undo and Redo on the right-click context menu
	/// </summary>
	public override string ToString()
	{
		// Cell notes are tested before PSShape, so a note gets its own label.
		if (shape is DrawingSpace.Internal.CellNote)
			return "Cell Note Change";
		else if (shape is PSShape)
			return "Shape Change";
		else if (ctl != null)
			return "Control Change";
		return base.ToString();
	}
	#endregion
}
}
