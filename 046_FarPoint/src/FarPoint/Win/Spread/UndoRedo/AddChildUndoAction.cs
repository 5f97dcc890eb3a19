using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Chart;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Localization;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Used to add an undo action to the Undo stack
	/// </summary>
	public class AddChildUndoAction : UndoAction
	{
		#region Variables
		/// <summary>
		/// Sheet view that holds the child
		/// </summary>
		protected SheetView sheetView;

		/// <summary>
		/// The added child object
		/// </summary>
		protected object child;
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sheetView"></param>
		/// <param name="child"></param>
		public AddChildUndoAction(SheetView sheetView, object child)
		{
			this.sheetView = sheetView;
			this.child = child;
		}
		#endregion

		#region Overridden Methods
		/// <summary>
		/// The method chekcs to see if the needed data has been stored, and
		/// if it hasn't, stores it.  If the data was stored , the function returns true
		/// </summary>
		protected override bool SaveUndoState()
		{
			// Nothing needs capturing because the child itself is the whole undo state.
			return true;
		}

		/// <summary>
		/// Executes the undo operation
		/// </summary>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if (this.sheetView != null)
			{
				if (this.child is PSShape && this.sheetView.DrawingContainer.ContainedObjects.Contains(child))
				{
					// The active object is cleared before removal so the view never points at a
					// shape no longer in the sheet.
					if (spreadView != null && spreadView.Owner.ActiveWindowlessObject == this.child)
					{
						spreadView.Owner.ActiveWindowlessObject = null;
					}
					this.sheetView.DrawingContainer.ContainedObjects.Remove(child);
					if (spreadView != null && this.sheetView.DrawingContainer.ContainedObjects.Count == 0)
					{
						spreadView.Owner.ActiveWindowlessObject = null;
					}
					return true;
				}
				else if (this.child is Control)
				{
					return this.sheetView.ControlContainer.RemoveChild(((Control)this.child).Name);					
				}
			}

			return false;
		}

		/// <summary>
		/// Save the current state so we can undo later
		/// </summary>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if (this.sheetView != null)
			{
				if (this.child is PSShape)
				{
					// AddShape is used on redo, while Undo removes directly from the contained
					// objects.
					this.sheetView.DrawingContainer.AddShape((PSShape)this.child);

					if (spreadView != null)
					{
						SheetView view = spreadView.Owner.ActiveSheet;
						if (view != this.sheetView)
						{
							// The sheet holding the child is activated so the added object is
							// visible when it is selected.
							spreadView.Owner.ActiveSheet = this.sheetView;
						}
						spreadView.Owner.ActiveWindowlessObject = (ElementWindowless)this.child;
						if (!spreadView.Owner.ContainsFocus)
						{
							spreadView.Owner.Focus();
						}
					}

					return true;
				}
                else if (this.child is Control)
                {
					this.sheetView.ControlContainer.AddChild((Control)this.child);
					this.sheetView.ControlContainer.Invalidate();
					if (spreadView != null)
					{
						SheetView view = spreadView.Owner.ActiveSheet;
						if (view != this.sheetView)
						{
							spreadView.Owner.ActiveSheet = this.sheetView;
						}
						if (sheetView.ControlContainer.DesignMode)
						{
							sheetView.ControlContainer.SetFocusChild((Control)child);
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
		/// Gets the string displayed in Undo and Redo on the right-click context menu
		/// </summary>
		public override string ToString()
		{
			if (this.child is PSShape)
				return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Add") + " " + this.child.GetType().Name + " \"" + ((PSShape)this.child).Name + "\"";
			else
				return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Add") + " \"" + this.child.ToString() + "\"";
		}
		#endregion

	}
}
