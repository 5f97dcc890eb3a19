/*
 * Opens an in-place rich text box over a shape or cell comment so its text can be typed directly,
 * and later commits or discards that text. BeginTextEdit checks that editing is allowed and works
 * out the on-screen text area. It then fills and focuses the editor and records it in the shared
 * textEditor, selectedShape and IsPendingUpdate fields. EndTextEdit, reached directly or through
 * the editor's LostFocus handler, reads those fields to push the change through the undo manager,
 * restore focus and dispose of the editor. It must follow BeginTextEdit, since it returns at once
 * while IsPendingUpdate is false.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;

internal sealed partial class ShapeEditor
{
	internal void BeginTextEdit(SpreadView spreadView, int rowViewportIndex, int columnViewportIndex, Worksheet worksheet, GrapeCity.Spreadsheet.Drawing.Shape shape, char ch)
	{
		// Only one edit can run at a time: nothing starts while an edit is pending, the shape is
		// already editing, or another shape interaction is under way.
		if (!IsPendingUpdate && !shape.IsEditing && CurrentInteraction == ShapeInteraction.None)
		{
			RalraNo ralraNo = spread;
			GroupShape groupShape = shape as GroupShape;
			// For a group, editing goes to the one selected child; with no single selected child,
			// nothing opens.
			if (groupShape != null)
			{
				IShape shape2 = null;
				if (FindSingleSelectedShape(groupShape, ref shape2))
				{
					shape = (GrapeCity.Spreadsheet.Drawing.Shape)shape2;
				}
				else
				{
					return;
				}
			}
			bool? canEditText = shape.CanEditText;
			// When the shape gives no explicit answer, text edits are blocked by locked text on a
			// protected sheet, or when the control's text-editing behaviour flag is off; an
			// explicit false always blocks.
			if (!canEditText.HasValue)
			{
				if (!SpreadView.IsSheetUnlockedFor(worksheet, WorksheetLocks.Objects) && ((DrawingObject)shape).LockedText)
				{
					return;
				}
				if ((ralraNo.EnhancedShapeBehaviors & EnhancedShapeBehaviors.TextEditing) == 0)
				{
					return;
				}
			}
			else if (!canEditText.Value)
			{
				return;
			}
			// min and max are the anchor cells spanned by the shape, used below to pick the frozen
			// band it sits in.
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.UnionAnchorPoints((IList<DrawingObject>)new GrapeCity.Spreadsheet.Drawing.Shape[1] { shape }, out var min, out var max);
			GridLayout2 presenter = spreadView.GetViewportLayout(true);
			bool displayFormulas = worksheet.View.DisplayFormulas;
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
			// num is the zoom scale reused for the shape bounds, the text rectangle and the
			// editor's ZoomFactor.
			float num = GetZoomScale(worksheet, spreadView, spreadView.GetViewportWidth(columnViewportIndex, true), spreadView.GetViewportHeight(rowViewportIndex, true));
			GrapeCity.Drawing.Rectangle original = GetShapeBounds(shape, drawing, spreadView, rowViewportIndex, columnViewportIndex, num);
			SheetView activeSheet = ralraNo.ActiveSheet;
			int num5;
			int num4;
			int num3;
			int num2;
			// The clip box (left num5, top num4, right num2, bottom num3) is taken from the
			// viewport directly on chart sheets.
			if (worksheet.Type == WorksheetType.ChartSheet)
			{
				num5 = presenter.GetColumnStart(columnViewportIndex);
				num4 = presenter.GetRowStart(rowViewportIndex);
				num3 = num4 + presenter.GetRowSize(rowViewportIndex);
				num2 = num5 + presenter.GetColumnSize(columnViewportIndex);
			}
			else
			{
				// For listed viewport cases the clip top is the viewport's own top; otherwise it
				// follows the shape's first row: frozen leading rows use the header band, frozen
				// trailing rows the footer band, and other rows the first or last viewport.
				if ((rowViewportIndex == 0 && presenter.ActiveRow > 0) || (rowViewportIndex > 0 && rowViewportIndex < presenter.RowCount) || (rowViewportIndex == presenter.RowCount && presenter.FocusRow > 0) || rowViewportIndex == -1)
				{
					num4 = GetViewportTop(spreadView, rowViewportIndex);
				}
				else if (min.Row < activeSheet.FrozenRowCount)
				{
					num4 = presenter.HeaderY;
				}
				else if (min.Row >= activeSheet.RowCount - activeSheet.FrozenTrailingRowCount)
				{
					num4 = presenter.FooterY;
				}
				else if (rowViewportIndex == 0)
				{
					num4 = GetViewportTop(spreadView, 0);
				}
				else
				{
					num4 = GetViewportTop(spreadView, presenter.RowCount - 1);
				}
				// The bottom edge uses the same scheme, keyed on the shape's last anchor row.
				if ((rowViewportIndex == -1 && presenter.ActiveRow > 0) || (rowViewportIndex == presenter.RowCount - 1 && presenter.FocusRow > 0) || (rowViewportIndex > 0 && rowViewportIndex < presenter.RowCount - 1) || rowViewportIndex == presenter.RowCount)
				{
					num3 = GetViewportTop(spreadView, rowViewportIndex) + GetViewportHeight(spreadView, rowViewportIndex);
				}
				else if (max.Row < activeSheet.FrozenRowCount)
				{
					num3 = presenter.HeaderY + presenter.HeaderHeight;
				}
				else if (max.Row >= activeSheet.RowCount - activeSheet.FrozenTrailingRowCount)
				{
					num3 = presenter.FooterY + presenter.FooterHeight;
				}
				else if (rowViewportIndex == 0)
				{
					num3 = GetViewportTop(spreadView, 0) + GetViewportHeight(spreadView, 0);
				}
				else
				{
					num3 = GetViewportTop(spreadView, presenter.RowCount) + GetViewportHeight(spreadView, presenter.RowCount);
				}
				// Left and right edges repeat the row logic for columns, using the first and last
				// anchor columns.
				if ((columnViewportIndex == 0 && presenter.IsSelectionActive > 0) || (columnViewportIndex > 0 && columnViewportIndex < presenter.ColumnCount) || (columnViewportIndex == presenter.ColumnCount && presenter.FocusColumn > 0) || columnViewportIndex == -1)
				{
					num5 = GetViewportLeft(spreadView, columnViewportIndex);
				}
				else if (min.Column < activeSheet.FrozenColumnCount)
				{
					num5 = presenter.HeaderX;
				}
				else if (min.Column >= activeSheet.ColumnCount - activeSheet.FrozenTrailingColumnCount)
				{
					num5 = presenter.FooterX;
				}
				else if (columnViewportIndex == 0)
				{
					num5 = GetViewportLeft(spreadView, 0);
				}
				else
				{
					num5 = GetViewportLeft(spreadView, presenter.ColumnCount - 1);
				}
				if ((columnViewportIndex == -1 && presenter.IsSelectionActive > 0) || (columnViewportIndex == presenter.ColumnCount - 1 && presenter.FocusColumn > 0) || (columnViewportIndex > 0 && columnViewportIndex < presenter.ColumnCount - 1) || columnViewportIndex == presenter.ColumnCount)
				{
					num2 = GetViewportLeft(spreadView, columnViewportIndex) + GetViewportWidth(spreadView, columnViewportIndex);
				}
				else if (max.Column < activeSheet.FrozenColumnCount)
				{
					num2 = presenter.HeaderX + presenter.HeaderWidth;
				}
				else if (max.Column >= activeSheet.ColumnCount - activeSheet.FrozenTrailingColumnCount)
				{
					num2 = presenter.FooterX + presenter.FooterWidth;
				}
				else if (columnViewportIndex == 0)
				{
					num2 = GetViewportLeft(spreadView, 0) + GetViewportWidth(spreadView, 0);
				}
				else
				{
					num2 = GetViewportLeft(spreadView, presenter.ColumnCount) + GetViewportWidth(spreadView, presenter.ColumnCount);
				}
			}
			GrapeCity.Drawing.Rectangle rectangle = GrapeCity.Drawing.Rectangle.Empty;
			// Shape bounds are relative to the viewport, so they are shifted into control
			// coordinates before clipping; a shape wholly outside the clip box leaves the
			// rectangle empty and no editor opens.
			if (!original.IsEmpty)
			{
				original.Offset(GetViewportLeft(spreadView, columnViewportIndex), GetViewportTop(spreadView, rowViewportIndex));
				rectangle = GrapeCity.Drawing.Rectangle.Intersect(original, new GrapeCity.Drawing.Rectangle(num5, num4, num2, num3));
			}
			if (rectangle.IsEmpty)
			{
				return;
			}
			// Rotation is in degrees and is converted to radians; the editor becomes the
			// axis-aligned box around the rotated corners.
			if (shape.Rotation != 0.0)
			{
				GrapeCity.Drawing.Point[] array = GeometryHelper.Rotate(rectangle, shape.Rotation * 3.141592653589793 / 180.0);
				GeometryHelper.MinMax(array, out var minx, out var maxx, out var miny, out var maxy);
				rectangle = new GrapeCity.Drawing.Rectangle(minx, miny, maxx, maxy);
			}
			GrapeCity.Spreadsheet.Drawing.Shape shape3 = shape;
			bool num6 = ((IShapeBase)shape3).TextFrame.HorizontalOverflow;
			bool flag = ((IShapeBase)shape3).TextFrame.VerticalOverflow;
			GrapeCity.Drawing.Rectangle textRectangle = shape.GetTextRectangle(rectangle, num);
			// When text may overflow the frame, the rendered text bounds, enlarged by 5%, widen or
			// heighten the text rectangle, which keeps its top-left corner.
			if (num6 | flag && ((DrawingObject)shape).VisualElement is ShapeVisual visual && visual.TextVisualElement != null)
			{
				GrapeCity.Drawing.Rectangle bounds = visual.TextVisualElement.Bounds;
				bounds.Width *= 1.05;
				bounds.Height *= 1.05;
				double num7 = textRectangle.X;
				double num8 = textRectangle.Y;
				double num9 = num7 + Math.Max(bounds.Width, textRectangle.Width);
				double num10 = num8 + Math.Max(bounds.Height, textRectangle.Height);
				GrapeCity.Drawing.Rectangle b = new GrapeCity.Drawing.Rectangle(num7, num8, num9, num10);
				if (num6 && b.Width < textRectangle.Width)
				{
					b.Width = b.Width;
				}
				if (flag && b.Height < textRectangle.Height)
				{
					b.Height = textRectangle.Height;
				}
				textRectangle = b;
			}
			// A zero-width text area is stretched so its right inset matches its left one: a box
			// from 100 to 300 with text starting at 110 gets a right edge of 290.
			if (textRectangle.Width == 0.0)
			{
				double num11 = textRectangle.X - rectangle.X;
				textRectangle.Right = rectangle.Right - num11;
			}
			if (textRectangle.IsInvalid || textRectangle.IsEmpty)
			{
				return;
			}
			// Each value is rounded away from zero, so 10.5 becomes 11; a result with no positive
			// size opens nothing.
			System.Drawing.Rectangle gdiRectangle = new System.Drawing.Rectangle((int)Math.Round(textRectangle.X, MidpointRounding.AwayFromZero), (int)Math.Round(textRectangle.Y, MidpointRounding.AwayFromZero), (int)Math.Round(textRectangle.Width, MidpointRounding.AwayFromZero), (int)Math.Round(textRectangle.Height, MidpointRounding.AwayFromZero));
			if (gdiRectangle.Width <= 0 || gdiRectangle.Height <= 0)
			{
				return;
			}
			RichTextBoxEx richTextBoxEx = new RichTextBoxEx(true, true, false);
			richTextBoxEx.LostFocus += OnEditorLostFocus;
			richTextBoxEx.Bounds = gdiRectangle;
			Workbook workbook = worksheet.Workbook;
			CellNote cellNote = shape as CellNote;
			// Comments load their rich text with the workbook's normal-style font; a typed
			// character is appended to a copy so the comment itself is not changed until the edit
			// is committed.
			if (cellNote != null)
			{
				Comment comment = cellNote.Comment;
				richTextBoxEx.ShowFormatMenu = true;
				richTextBoxEx.FormatCellsText = SpreadResources.ResourceStrings2.GetString("ShapeContextMenu.FormatComment");
				richTextBoxEx.PendingComment = comment;
				GrapeCity.Spreadsheet.Font font = workbook.Styles.GetNormalStyleRef().Font;
				GrapeCity.Spreadsheet.Color color = worksheet.WorkbookSet.ColorManager.ToArgbColor(workbook, font.Color);
				richTextBoxEx.ForeColor = (color.IsAutoColor() ? SystemColors.WindowText : System.Drawing.Color.FromArgb(color.ToArgb()));
				richTextBoxEx.Font = (System.Drawing.Font)font.ToGdiFont(workbook, ShapeEditor.LayoutCallbacks.Callback ?? (ShapeEditor.LayoutCallbacks.Callback = FontExtension.FontCreator), 1f, 0);
				RichText richText = comment.RichText;
				if (ch > '\0')
				{
					if (richText == null)
					{
						richText = new RichText(ch.ToString());
					}
					else
					{
						richText = richText.Clone();
						richText.Append(ch.ToString());
					}
				}
				if (richText == null)
				{
					richTextBoxEx.Clear();
				}
				else
				{
					richTextBoxEx.LoadRichText(workbook, richText);
				}
				// The caret goes after the last character so typing continues at the end.
				richTextBoxEx.Select(((System.Windows.Forms.Control)richTextBoxEx).Text.Length, 0);
				// Marking the box modified makes EndTextEdit commit even when the user types
				// nothing more after the seeding character.
				if (ch > '\0')
				{
					richTextBoxEx.Modified = true;
				}
			}
			else
			{
				// Other shapes load plain text with the shape's own text font and colour;
				// automatic colour maps to the system window text colour.
				GrapeCity.Spreadsheet.Font textFont = shape.TextFont;
				GrapeCity.Spreadsheet.Color color2 = worksheet.WorkbookSet.ColorManager.ToArgbColor(workbook, textFont.Color);
				richTextBoxEx.ForeColor = (color2.IsAutoColor() ? SystemColors.WindowText : System.Drawing.Color.FromArgb(color2.ToArgb()));
				richTextBoxEx.Font = (System.Drawing.Font)textFont.ToGdiFont(workbook, ShapeEditor.LayoutCallbacks.Callback ?? (ShapeEditor.LayoutCallbacks.Callback = FontExtension.FontCreator), 1f, 0);
				string text = ((IShapeBase)shape).TextFrame.TextRange.Text;
				if (ch > '\0')
				{
					text = text + ch;
				}
				richTextBoxEx.Text = text;
				richTextBoxEx.Select(text.Length, 0);
				if (ch > '\0')
				{
					richTextBoxEx.Modified = true;
				}
			}
			// These fields are the state EndTextEdit and ClearEditingShape depend on.
			IsPendingUpdate = true;
			textEditor = richTextBoxEx;
			shape.IsEditingText = true;
			selectedShape = shape;
			ralraNo.Update();
			ralraNo.Controls.Add(richTextBoxEx);
			richTextBoxEx.ZoomFactor = num / spreadView.OwnerScaleDimension;
			richTextBoxEx.Focus();
		}
	}

	/// <summary>
	/// The edit ends only when focus has left the editor and its child controls and the editor is
	/// not suppressing formatting.
	/// </summary>
	private void OnEditorLostFocus(object sender, EventArgs e)
	{
		if (!textEditor.ContainsFocus && !textEditor.SuppressFormatting)
		{
			EndTextEdit(spread.ActiveView, fCancelEdit: false);
		}
	}

	/// <summary>
	/// Deselects the edited shape and clears its editing flag; it is also hidden while an update is
	/// pending.
	/// </summary>
	internal void ClearEditingShape()
	{
		if (selectedShape != null)
		{
			selectedShape.WorksheetDrawing.Deselect(selectedShape, false, false, true);
			selectedShape.IsEditingText = false;
			if (HasPendingUpdate)
			{
				selectedShape.Visible = false;
			}
			selectedShape = null;
		}
	}

	internal void EndTextEdit(SpreadView spreadView, bool fCancelEdit)
	{
		if (!IsPendingUpdate)
		{
			return;
		}
		// The handler is detached first so that moving focus or removing the editor below cannot
		// call back into this method.
		textEditor.LostFocus -= OnEditorLostFocus;
		GrapeCity.Spreadsheet.Drawing.Shape f = selectedShape;
		// A change is committed only when not cancelled and the box was modified; rich text is
		// preferred and plain text is the fallback. Running it through the undo manager makes it
		// undoable.
		if (!fCancelEdit && textEditor.Modified)
		{
			RichText richText = RichTextBoxEx.GetRichText(textEditor, false);
			ShapeActionsCommand command = ((richText == null) ? new ShapeActionsCommand(f, textEditor.Text, ShapeActionsCommand.Actions.ShapeText) : new ShapeActionsCommand(f, richText, ShapeActionsCommand.Actions.ShapeText));
			spreadView.UndoManager.Execute(command);
		}
		IsPendingUpdate = false;
		selectedShape.IsEditingText = false;
		Form formInternal = spread.FindForm();
		if (formInternal != null)
		{
			System.Windows.Forms.Control control = null;
			control = formInternal;
			// Walks down from the form through whichever child contains focus to the innermost
			// focused control, stopping at the editor.
			while (control.ContainsFocus && !control.Focused)
			{
				bool flag = false;
				foreach (System.Windows.Forms.Control control2 in control.Controls)
				{
					if (control2.ContainsFocus)
					{
						control = control2;
						flag = true;
						break;
					}
				}
				if (!flag || control == textEditor)
				{
					break;
				}
			}
			try
			{
				// Focus moves to that control when it is neither the form nor the editor;
				// otherwise the spread control gets it if the form lost focus or the editor held
				// it. Any failure falls back to the spread control.
				if (control != formInternal && control != textEditor && !control.IsDisposed && !formInternal.IsDisposed)
				{
					formInternal.ActiveControl = control;
				}
				else if (!formInternal.ContainsFocus || control == textEditor)
				{
					if (!spread.IsDisposed && !formInternal.IsDisposed)
					{
						formInternal.ActiveControl = spread;
					}
				}
			}
			catch
			{
				formInternal.ActiveControl = spread;
			}
		}
		// The editor is removed from the control and disposed, and the shared fields are cleared
		// so a new edit can start.
		if (spread.Controls.Contains(textEditor))
		{
			spread.Controls.Remove(textEditor);
		}
		textEditor.Dispose();
		textEditor = null;
		selectedShape = null;
	}

	/// <summary>
	/// Undoes the active command. If a drag target exists and the drawing is in shape-text editing,
	/// the drag target is replaced by the shape in that editing data.
	/// </summary>
	private void UndoLastCommand()
	{
		if (ActiveCommand != null)
		{
			ActiveCommand.Undo(false);
			GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Worksheet)ActiveCommand.Worksheet).Drawing;
			if (dragTarget != null && drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeText)
			{
				dragTarget = drawing.ShapeEditingData.Shape;
			}
			ActiveCommand = null;
		}
	}

	/// <summary>
	/// Moves each edge inward to whole pixels: X 10.3 and right 20.7 become 11 and 20.
	/// </summary>
	private void ShrinkToWholePixels(ref GrapeCity.Drawing.Rectangle rectangle)
	{
		double x = Math.Ceiling(rectangle.X);
		double right = Math.Floor(rectangle.Right);
		double y = Math.Ceiling(rectangle.Y);
		double bottom = Math.Floor(rectangle.Bottom);
		rectangle = new GrapeCity.Drawing.Rectangle(x, y, right, bottom);
	}

	/// <summary>
	/// Moves each edge outward to whole pixels: X 10.3 and right 20.7 become 10 and 21.
	/// </summary>
	private void ExpandToWholePixels(ref GrapeCity.Drawing.Rectangle rectangle)
	{
		double x = Math.Floor(rectangle.X);
		double right = Math.Ceiling(rectangle.Right);
		double y = Math.Floor(rectangle.Y);
		double bottom = Math.Ceiling(rectangle.Bottom);
		rectangle = new GrapeCity.Drawing.Rectangle(x, y, right, bottom);
	}
}
