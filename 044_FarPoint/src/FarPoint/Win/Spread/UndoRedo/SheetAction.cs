using System;
using System.Windows.Forms;

using GcLocalizer = GrapeCity.Spreadsheet.Localization.Localizer;

namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Represents an action of moving sheet tabs of which this undo action is a part of.
	/// </summary>
	public class SheetTabDragDropUndoAction : UndoAction
	{
		/// <summary>
		/// List of sheets.
		/// </summary>
		protected int[] list;
		/// <summary>
		/// Source sheet.
		/// </summary>
		protected int from;
		/// <summary>
		/// Destinated sheet.
		/// </summary>
		protected int to;
		/// <summary>
		/// This is recorded by a multi-sheet perform and restored on undo, because moving several
		/// tabs changes which sheet is active.
		/// </summary>
		private int prevActiveSheetIndex;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTabDragDropUndoAction"/> class.
		/// </summary>
		/// <param name="from">Source sheet.</param>
		/// <param name="to">Destinated sheet.</param>
		public SheetTabDragDropUndoAction(
			int from,
			int to)
			: base(true)
		{
			this.from = from;
			this.to = to;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTabDragDropUndoAction"/> class.
		/// </summary>
		/// <param name="list">List of sheets.</param>
		/// <param name="to">Destinated sheet.</param>
		public SheetTabDragDropUndoAction(
			int[] list,
			int to)
			:base(true)
		{
			this.list = list;
			this.to = to;
			// The first listed sheet counts as the source, and it becomes the active sheet after
			// the move.
			this.from = list[0];
		}

		/// <summary>
		/// Saves the state for undoing this action.
		/// </summary>
		/// <returns>Whether the state is changed.</returns>
		protected override bool SaveUndoState()
		{
			return true;
		}

		/// <summary>
		/// Undoes this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object of undo event.</param>
		/// <returns>Whether the undo is successfully performed.</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if (spreadView != null)
			{
				int count = spreadView.Sheets.Count;

				if (this.from != this.to || this.list != null)
				{
					if (0 <= this.from && this.from < count &&
						0 <= this.to && this.to < count)
					{
						if (this.list == null)
						{
							// For a single sheet, undo is the reverse Move from to back to from.
							spreadView.Sheets.Move(this.to, this.from);
							spreadView.Owner.AsWorkbook().Sheets[new int[] { this.from }].Select(true);
							spreadView.RefreshActiveSheet(true, true);
							return true;
						}
						else //'this.list is not null
						{
							#region comments
							/*
			movingcount...the count of sheets alone 
 this.list:    0  3  4  5  6 -> 2 to end
movingcount:   2  3  4  5  6 -> 2 to end
				The sheets are the range of insert point(to).

			 === case1 movingcount = 0 ===
						        "0 to end" }
			this.list:    0  3  4  5  6 -> 2 to end
movingcount:   2  3  4  5  6 -> 2 to end
				 ===============
				case1: movingcount = 0, the sheets(0,2~end) to move is the all selected sheets.
				 step1 you must move the sheets from end to front(1~end down to 0) to keep the relative position. 
	
			 === case2 movingcount > 0 ===
					"0 to movingcount-1" }  { "movingcount to end"}
			this.list:    0  3  4  5  6 -> 2 to end
movingcount:   2  3  4  5  6 -> 2 to end
				 ==============
				case2: movingcount > 0, the sheets(0~movingcount-1) to move is some sheets(some selected sheets + target sheet). 
				 step1 you must move the sheets from movingcount-1 to front(movingcount-1 down to 0) to keep the relative position. 
				 step2 you must move the sheets from end to movingcount(end down to movingcount) to keep the relative position.
							 */
							#endregion


							int array_count = list.Length;
							// This is the number of listed sheets that sit at or before the drop
							// point. Those were moved forward, and the rest were moved in reverse.
							// See the region comment above.
							int movingcount = -1; 
							for (int i = 0; i < array_count; i++)
							{
								if (movingcount < 0 && list[i] > this.to)
								{
									movingcount = i;//case2, the sheets to move are them between "0 to movingcount-1".
									break;
								}
							}
							if (movingcount < 0)
							{
								movingcount = array_count;//case1, move all the sheets (Move forward from the end.)
							}
							// After the perform, the moved block starts at to - movingcount + 1
							// when sheets came from before the drop point, and at to when none
							// did. For example, with to = 4 and list [1,2,6] (movingcount 2), the
							// block starts at 3.
							int offset = (movingcount == 0) ? this.to : this.to - movingcount + 1;
							for (int i = 0; i < movingcount; i++)
							{
								var fromIndex = this.list[i];//forward
								spreadView.Sheets.Move(offset + i, fromIndex);
							}
							for (int i = array_count - 1; i >= movingcount; i--)
							{
								var fromIndex = this.list[i];//reverse
								spreadView.Sheets.Move(offset + i, fromIndex);
							}
							// Every listed sheet gets TabSelected set back.
							for (int i = 0; i < array_count; i++)
							{
								var fromIndex = this.list[i];
								spreadView.Sheets[fromIndex].Worksheet.View.TabSelected = true;
							}

							spreadView.ActiveSheetIndex = this.prevActiveSheetIndex;
							spreadView.RefreshActiveSheet(true, true);
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Performs this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object which initiates this action.</param>
		/// <returns>Whether this action is successfully performed.</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView view = sender as SpreadView;
			if (view != null)
			{
				int count = view.Sheets.Count;

				if (this.from != this.to || this.list != null)
				{
					if (0 <= this.from && this.from < count &&
						0 <= this.to && this.to < count)
					{
						if (this.list == null)
						{
							view.Sheets.Move(this.from, this.to);
							view.Owner.OnModelChanged();
							return true;
						}
						else //'this.list is not null
						{
							prevActiveSheetIndex = view.ActiveSheetIndex;

							int listCount = this.list.Length;
							// SheetView references are captured before any move, because indexes
							// change after each Move and IndexOf is used instead.
							SheetView[] views = new SheetView[listCount];
							int movecount = -1;
							bool sheetsInDragDropOutFromDestinationSheet = true;

							for (int i = 0; i < listCount; i++)
							{
								views[i] = view.Sheets[this.list[i]];
								// This finds the first listed sheet past the drop point. Sheets
								// before it are moved to 'to' in order. Sheets after it are moved
								// in reverse, just after 'to', so that their relative order is
								// kept.
								if (sheetsInDragDropOutFromDestinationSheet && this.list[i] > this.to)
								{
									movecount = i;//"0 to movecount" => same direction, "movecount to end" => reverse
									sheetsInDragDropOutFromDestinationSheet = false;
								}
							}
							if (movecount < 0)
							{
								movecount = listCount;
							} 
						
							for (int i = 0; i < movecount; i++)//Move forward
							{
								var index = view.Sheets.IndexOf(views[i]);
								view.Sheets.Move(index, this.to);
							}
							if (!sheetsInDragDropOutFromDestinationSheet)
							{
								// With movecount 0 no sheet has taken 'to' yet, so the reversed
								// group starts there. Otherwise it goes right after the ones
								// already placed.
								var offset = (movecount == 0) ? this.to : this.to + 1;
								for (int i = listCount - 1; i >= movecount; i--)//Move reverse
								{
									var index = view.Sheets.IndexOf(views[i]);
									view.Sheets.Move(index, offset);
								}
							}
							for (int i = 1; i < listCount; i++)
							{
								views[i].Worksheet.View.TabSelected = false;
							}
							view.ActiveSheetIndex = view.Sheets.IndexOf(views[0]);
							view.Owner.OnModelChanged();
							if (this.prevActiveSheetIndex != view.ActiveSheetIndex)
							{
								view.ResetAllLayouts(false);
							}

							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts this object to <see cref="System.String"/>.
		/// </summary>
		public override string ToString()
		{
			return "Sheet Move";
		}

	}

	/// <summary>
	/// Represents an action of moving sheet tabs of which this undo action is a part of.
	/// </summary>
	public class SheetTabDragDropCopyUndoAction : UndoAction
	{
		/// <summary>
		/// List of sheet indices.
		/// </summary>
		protected int[] list;
		/// <summary>
		/// The source sheet index.
		/// </summary>
		protected int from;
		/// <summary>
		/// The destinated sheet index.
		/// </summary>
		protected int to;
	
		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTabDragDropCopyUndoAction"/> class.
		/// </summary>
		/// <param name="from">The index of source sheet.</param>
		/// <param name="to">The index of destinated sheet.</param>
		public SheetTabDragDropCopyUndoAction(
			int from,
			int to)
		{
			this.from = from;
			this.to = to;
			Enabled = true;
		}

		/// <summary>
		/// A copy cannot be reverted in the sense this property defines, although Undo removes the
		/// inserted sheets.
		/// </summary>
		internal override bool IsUndoable
		{
			get { return false; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SheetTabDragDropCopyUndoAction"/> class.
		/// </summary>
		/// <param name="list">List of sheets.</param>
		/// <param name="to">Destinated sheet.</param>
		public SheetTabDragDropCopyUndoAction(
			int[] list,
			int to)
			:base(true)
		{
			this.list = list;
			this.to = to;
			this.from = list[0];
		}

		/// <summary>
		/// Saves the state for undoing this action.
		/// </summary>
		/// <returns>Whether the state is changed.</returns>
		protected override bool SaveUndoState()
		{
			return true;
		}

		/// <summary>
		/// Undoes this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object of undo event.</param>
		/// <returns>Whether the undo is successfully performed.</returns>
		public override bool Undo(object sender)
		{
			SpreadView spreadView = sender as SpreadView;
			if (spreadView != null)
			{
				int count = spreadView.Sheets.Count;

				if (this.from != this.to || this.list != null)
				{
					if (0 <= this.from && this.from < count &&
						0 <= this.to && this.to < count)
					{
						if (this.list == null)
						{
							spreadView.Sheets.RemoveAt(this.to);
							return true;
						}
						else
						{
							int listCount = this.list.Length;
							for (int i = 0; i < listCount; i++)
							{
								// The copies were inserted together starting at 'to', so removing
								// at 'to' listCount times removes each one.
								spreadView.Sheets.RemoveAt(this.to);
							}
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Performs this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object which initiates this action.</param>
		/// <returns>Whether this action is successfully performed.</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView view = sender as SpreadView;
			if (view != null)
			{
				int count = view.Sheets.Count;

				if (this.from != this.to || this.list != null)
				{
					if (0 <= this.from && this.from < count &&
						0 <= this.to && this.to <= count)
					{
						Cursor cur = Cursor.Current;
						bool needReset = false;

						// The wait cursor is only set, and later restored, if it was not already
						// showing. This avoids clearing a wait cursor that a caller set.
						if (cur != Cursors.WaitCursor)
						{
							needReset = true;
							Cursor.Current = Cursors.WaitCursor;
						}
						try
						{
							if (this.list == null)
							{
								var sheet = view.Sheets[this.from];
								// The worksheet Copy path is used unless the legacy Style
								// behaviour is enabled. In that case the sheet is cloned and
								// inserted directly.
								if (0 == (view.Owner.LegacyBehaviors & LegacyBehaviors.Style))
								{
									sheet.Worksheet.Copy(to);
								}
								else
								{
									SheetView dup = sheet.Clone();
									dup.SheetName = sheet.Worksheet.DuplicateName();
									view.Sheets.Insert(this.to, dup);
									view.Sheets[this.to].Worksheet.View.TabSelected = false;
									sheet.Worksheet.View.TabSelected = false;
								}
							}
							else
							{
								int listCount = this.list.Length;
								if (0 == (view.Owner.LegacyBehaviors & LegacyBehaviors.Style))
								{
									view.Owner.AsWorkbook().Sheets[this.list].Copy(to);
								}
								else
								{
									SheetView[] views = new SheetView[listCount];
									for (int i = 0; i < listCount; i++)
									{
										views[i] = view.Sheets[this.list[i]];
									}
									//Move backward from this.to
									for (int i = listCount - 1; i >= 0; i--)
									{
										var dup = views[i].Clone();
										dup.SheetName = views[i].Worksheet.DuplicateName();
										view.Sheets.Insert(this.to, dup);
										view.Sheets[this.to].Worksheet.View.TabSelected = false;
										views[i].Worksheet.View.TabSelected = false;
									}
								}
							}

							if (view.ActiveSheetIndex == this.to)
							{
								view.RefreshActiveSheet(true, true);
							}
							else
							{
								view.ActiveSheetIndex = this.to;
							}

							view.Owner.OnModelChanged();

							return true;
						}
						finally
						{
							if (needReset)
							{
								Cursor.Current = cur;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Converts this object to <see cref="System.String"/>.
		/// </summary>
		public override string ToString()
		{
			return "Sheet Copy";
		}
	}

	/// <summary>
	/// Represents an action of zooming this undo action is a part of.
	/// </summary>
	public class ZoomUndoAction : UndoAction
	{
		/// <summary>
		/// The sheet of this Undo action.
		/// </summary>
		protected SheetView sheetView;
		/// <summary>
		/// Ratio to zoom.
		/// </summary>
		protected float zoomFactor;
		/// <summary>
		/// The previous ratio to zoom.
		/// </summary>
		protected float prevZoomFactor;
		/// <summary>
		/// Whether it supports zooming to fit.
		/// </summary>
		protected bool prevZoomToFit;
	

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoomUndoAction"/> class.
		/// </summary>
		/// <param name="sheetView">The sheet of this Undo action.</param>
		/// <param name="zoomFactor">The ratio to zoom.</param>
		public ZoomUndoAction(SheetView sheetView, float zoomFactor)
			: base(true)
		{
			this.sheetView = sheetView;
			this.zoomFactor = zoomFactor;

			this.prevZoomFactor = 0.0f;
			Enabled = true;
		}

		/// <summary>
		/// This always returns false for any view.
		/// </summary>
		internal override bool CanPerformInView(SpreadView sender)
		{
			return false;
		}

		/// <summary>
		/// Saves the state for undoing this action.
		/// </summary>
		/// <returns>Whether the state is changed.</returns>
		protected override bool SaveUndoState()
		{
			// The previous zoom is captured once only, while prevZoomFactor is still 0. Redo calls
			// this again and must not overwrite the state from before the first zoom.
			if (sheetView != null && this.prevZoomFactor == 0.0f)
			{
				this.prevZoomFactor = sheetView.ZoomFactor;
				this.prevZoomToFit = sheetView.Worksheet.View.ZoomToFit;
			}
			// The zoom is only recorded when the previous factor lies in (0.1, 4.0]. The same
			// range gates Undo and Perform.
			return ((0.1 < this.prevZoomFactor) && (this.prevZoomFactor <= 4.0f));
		}

		/// <summary>
		/// Undoes this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object of undo event.</param>
		/// <returns>Whether the undo is successfully performed.</returns>
		public override bool Undo(object sender)
		{
			SpreadView view = sender as SpreadView;
			if (this.sheetView != null)
			{
				sheetView.Worksheet.View.ZoomToFit = this.prevZoomToFit;
				// When the sheet was zoom-to-fit before, turning that back on is enough, and the
				// factor is not set.
				if (this.prevZoomToFit)
				{
					return true;
				}

				if ((0.1 < this.prevZoomFactor) && (this.prevZoomFactor <= 4.0f))
				{
					if (view != null)
					{
						// Owner.Zoom receives the current and the wanted factor, and its result is
						// what is stored. Without a view, the saved factor is set directly.
						this.sheetView.ZoomFactor = view.Owner.RaiseUserZooming(this.zoomFactor, this.prevZoomFactor);
					}
					else
					{
						this.sheetView.ZoomFactor = this.prevZoomFactor;
					}

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Performs this action.
		/// </summary>
		/// <param name="sender">The <see cref="SpreadView"/> object which initiates this action.</param>
		/// <returns>Whether this action is successfully performed.</returns>
		public override bool PerformUndoAction(object sender)
		{
			SpreadView view = sender as SpreadView;
			if (this.SaveUndoState() &&
				this.sheetView != null &&
				(0.1 < this.zoomFactor &&
				this.zoomFactor <= 4.0f))
			{
				if (view != null)
				{
					this.sheetView.ZoomFactor = view.Owner.RaiseUserZooming(this.prevZoomFactor, this.zoomFactor);
				}
				else
				{
					this.sheetView.ZoomFactor = this.zoomFactor;
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts this object to <see cref="System.String"/>.
		/// </summary>
		public override string ToString()
		{
			return GcLocalizer.ResourceStrings.GetLocalizedText("Action.Description.View.Zoom", null);
		}
	}
}
