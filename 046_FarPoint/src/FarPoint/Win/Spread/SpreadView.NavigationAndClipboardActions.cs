/*
 * Maps keyboard and command bindings to SpreadView behavior through many small action classes,
 * plus a static helper in BuiltInAction that turns a spreadsheet StyleFormat into font, color and
 * alignment settings on a Cell, Column or Row. Each action gets the target object in
 * PerformAction, casts it to SpreadView or tests whether it is one, and forwards to one view
 * method, so the movement, selection, scroll, clipboard, paste, shape and child-control logic all
 * lives on SpreadView. The classes share no state, and only a few keep per-instance fields. Three
 * actions check worksheet protection before moving. The clipboard and shape actions call the
 * GrapeCity.Spreadsheet command layer directly when legacy style behavior is off or the
 * worksheet's drawing has selected objects.
 */
using System;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using System.Runtime.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.ComponentModel.Design;
using PageSettings = System.Drawing.Printing.PageSettings;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.Tracing;
using Microsoft.Win32;
using WorksheetLocks = GrapeCity.Spreadsheet.WorksheetLocks;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using FontAttributes = GrapeCity.Spreadsheet.FontAttributes;
using UnderlineStyle = GrapeCity.Spreadsheet.UnderlineStyle;
using AlignmentAttributes = GrapeCity.Spreadsheet.AlignmentAttributes;
using SpreadsheetHelper = GrapeCity.Spreadsheet.SpreadsheetHelper;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
	{
		
		public partial class BuiltInAction : Action
		{
			/// <summary>
			/// Built in actions
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public enum Actions
			{
				/// <summary>
				/// Show Format Cells Dialog
				/// </summary>
				ShowFormatCellsDialog,

				/// <summary>
				/// Show hyperlink Dialog
				/// </summary>
				ShowHyperlinkDialog,

				/// <summary>
				/// DisplayFormulas
				/// </summary>
				DisplayFormulas,

				/// <summary>
				/// Pull down a card with examples for a given function.
				/// </summary>
				ShowCard,

				/// <summary>
				/// Select the worksheet in Select All mode.
				/// </summary>
				SelectEntireTableOrWorksheet,

				/// <summary>
				/// Starts creating a threaded comment.
				/// </summary>
				StartAddingCommentThreaded,

				/// <summary>
				/// Cancel the creation of a new threaded comment.
				/// </summary>
				CancelCommentThreaded,

				/// <summary>
				/// Starts replying to an existing comment.
				/// </summary>
				StartReplyingToCommentThreaded,

				/// <summary>
				/// Toggles the visibility of the insert function in the spread.
				/// </summary>
				ToggleInsertFunction,

				/// <summary>
				/// Paste a defined name into a formula.
				/// </summary>
				PasteName,

				/// <summary>
				/// Merge cells.
				/// </summary>
				MergeCellsCenter,

				/// <summary>
				/// Merge cells across
				/// </summary>
				MergeCellsAcross,

				/// <summary>
				/// Merge cells
				/// </summary>
				MergeCells,

				/// <summary>
				/// Unmerge cells
				/// </summary>
				UnmergeCells,

				/// <summary>
				/// Creates a new comment
				/// </summary>
				CreateCommentThreaded,

				/// <summary>
				/// Hide Sheet
				/// </summary>
				HideSheet,

				/// <summary>
				/// Unhide Sheet
				/// </summary>
				UnhideSheets,

				/// <summary>
				/// Delete Sheet
				/// </summary>
				DeleteSheet,

				/// <summary>
				/// Auto Fit Rows
				/// </summary>
				AutoFitRows,

				/// <summary>
				/// Auto Fit Columns
				/// </summary>
				AutoFitColumns,

				/// <summary>
				/// Zoom To Selections
				/// </summary>
				ZoomToSelections,

				/// <summary>
				/// Toggle Table Total Row
				/// </summary>
				ToggleTableTotalRow,

				/// <summary>
				/// Calculate Entire Workbook
				/// </summary>
				CalculateEntireWorkbook,

				/// <summary>
				/// Calculate Sheet
				/// </summary>
				CalculateSheet,

				/// <summary>
				/// Format Cell
				/// </summary>
				FormatCell,

				/// <summary>
				/// Create Table
				/// </summary>
				CreateTable,

				/// <summary>
				/// Show Name Manager
				/// </summary>
				ShowNameManager,


				/// <summary>
				/// Start Comment Editing
				/// </summary>
				StartCommentEditing,
				/// <summary>
				/// Show Activate Sheet Dialog
				/// </summary>
				ShowActivateSheetDialog,
			}


			/// <summary>
			/// Applies one StyleFormat to a Cell, Column or Row passed as object. Any other type
			/// can only receive word wrap, and only if it implements IWordWrapSupport. The target's
			/// effective font is the starting point, and each set font attribute rebuilds it in
			/// turn. A font color or fill switches the method to writing a color instead of the
			/// font. When increaseSize is null the style's size is used as given; true or false
			/// steps that size one point up or down. Of the alignment attributes, only the first
			/// one set is applied, checked in the order horizontal, vertical, wrap.
			/// </summary>
			static void ApplyFormat(SheetView sheet, object cell, StyleFormat style, bool? increaseSize = null)
			{
				// ColorManager.ToArgbColor needs the workbook to resolve the style's colors to
				// ARGB values further down.
				var workbook = sheet.Worksheet.WorkbookImpl;
				// f is the font assigned when no color is involved. Every attribute step below
				// starts from it, so an attribute the style leaves unset keeps the target's
				// current value.
				var f = GetEffectiveFont(sheet, cell);
				// Three-state switch for the write phase: null writes the font f, false writes
				// colorObject as ForeColor, and true writes it as BackColor. Each target gets only
				// one of these per call.
				bool? isbackground = null;
				Color colorObject = Color.Empty;
				var font = style.Font;
				// IsEmpty here means no font attribute is set, so the whole font chain is skipped,
				// font color included.
				if (!font.IsEmpty())
				{
					font = style.Font;
					if (font.IsSet(FontAttributes.Name))
					{
						// Takes the name from the style and the size from the current font. The
						// Font(string, float) constructor gives a regular style; bold, italic or
						// underline come back only if the style sets them below.
						f = new Font(font.Name, (float)f.Size);
					}
					font = style.Font;
					if (font.IsSet(FontAttributes.Size))
					{
						if (increaseSize != null)
						{
							// The step starts from the style's size, not the cell's, and never
							// goes below one point. Example: size 10.5 increased gives 11.5, which
							// ToEven rounds to 12. Size 10.5 decreased gives 9.5, which
							// AwayFromZero rounds to 10. Size 1 decreased gives 0, which Math.Max
							// raises to 1.
							double s = (increaseSize != null && increaseSize == true ? 1 : -1);
							double size = Math.Max(1, Math.Round(font.Size + s, (s < 0 ? MidpointRounding.AwayFromZero : MidpointRounding.ToEven)));
							// Keeps the current family and style, so a name change made above
							// carries through the resize.
							f = new Font(f.FontFamily, (float)size, f.Style);
						}
						else
						{
							// Without a step, the style's size is used exactly, even a fractional
							// one.
							f = new Font(f.FontFamily, (float)font.Size, f.Style);
						}
					}
					font = style.Font;
					// Bold, italic and underline each set or clear only their own FontStyle flag
					// and leave the other flags of f as they were. An attribute that is not set
					// leaves its flag as the target had it.
					if (font.IsSet(FontAttributes.Bold))
					{
						font = style.Font;
						if (font.Bold)
						{
							f = new Font(f, f.Style | FontStyle.Bold);
						}
						else
						{
							f = new Font(f, f.Style & ~FontStyle.Bold);
						}
					}
					font = style.Font;
					if (font.IsSet(FontAttributes.Italic))
					{
						font = style.Font;
						if (font.Italic)
						{
							f = new Font(f, f.Style | FontStyle.Italic);
						}
						else
						{
							f = new Font(f, f.Style & ~FontStyle.Italic);
						}
					}
					font = style.Font;
					if (font.IsSet(FontAttributes.Underline))
					{
						font = style.Font;
						// Only Single counts as underlined; any other UnderlineStyle value clears
						// the underline flag.
						if (font.Underline == UnderlineStyle.Single)
						{
							f = new Font(f, f.Style | FontStyle.Underline);
						}
						else
						{
							f = new Font(f, f.Style & ~FontStyle.Underline);
						}
					}
					font = style.Font;
					if (font.IsSet(FontAttributes.Color))
					{
						// A font color makes this call write ForeColor. The font built above is
						// then not assigned to the target, because the write phase picks exactly
						// one property.
						isbackground = false;
						colorObject = Color.Empty;
						var color = font.Color;
						// An empty color leaves colorObject as Color.Empty, and that value is
						// still written to the target.
						if (!color.IsEmpty())
						{
							// ToArgbColor resolves the style color against the workbook, and
							// Color.FromArgb on its ToArgb value turns it into a System.Drawing
							// color.
							var c = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, font.Color);
							colorObject = Color.FromArgb(c.ToArgb());
						}
					}
				}
				// Fill is checked after the font, so a non-empty fill wins over a font color.
				// isbackground becomes true, and colorObject is replaced by the fill's background
				// color, or by Color.Empty when that is empty.
				if (!style.Fill.IsEmpty())
				{
					isbackground = true;
					var fill = style.Fill;
					colorObject = Color.Empty;
					var c = fill.BackgroundColor;
					if (!c.IsEmpty())
					{
						c = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, fill.BackgroundColor);
						colorObject = Color.FromArgb(c.ToArgb());
					}
				}

				// The target is tested against Cell, Column and Row in turn. The three blocks
				// differ only in the receiving type, and an object matches at most one of them.
				var cell1 = cell as Cell;
				if (cell1 != null)
				{
					if (isbackground != null)
					{
						if (isbackground == true)
						{
							cell1.BackColor = colorObject;
						}
						else
						{
							cell1.ForeColor = colorObject;
						}
					}
					else
					{
						cell1.Font = f;
					}
				}

				var column = cell as Column;
				if (column != null)
				{
					if (isbackground != null)
					{
						if (isbackground == true)
						{
							column.BackColor = colorObject;
						}
						else
						{
							column.ForeColor = colorObject;
						}
					}
					else
					{
						column.Font = f;
					}
				}

				var row = cell as Row;
				if (row != null)
				{
					if (isbackground != null)
					{
						if (isbackground == true)
						{
							row.BackColor = colorObject;
						}
						else
						{
							row.ForeColor = colorObject;
						}
					}
					else
					{
						row.Font = f;
					}
				}

				// Alignment is handled after the font or color write and does not depend on it, so
				// a single style can change both a color and an alignment.
				if (!style.Alignment.IsEmpty())
				{
					var alignment = style.Alignment;
					// The else-if chain applies at most one alignment attribute per call. A style
					// with both horizontal and vertical set only changes the horizontal alignment.
					if (alignment.IsSet(AlignmentAttributes.HAlignment))
					{
						// The horizontal value is cast directly to CellHorizontalAlignment with no
						// offset, unlike the vertical value below.
						var value = (CellHorizontalAlignment)alignment.HAlignment;
						var cell2 = cell as Cell;
						if (cell2 != null)
						{
							cell2.HorizontalAlignment = value; ;
							return;
						}
						var column1 = cell as Column;
						if (column1 != null)
						{
							column1.HorizontalAlignment = value; ;
							return;
						}
						var row1 = cell as Row;
						if (row1 != null)
						{
							row1.HorizontalAlignment = value; ;
							return;
						}
					}
					else if (alignment.IsSet(AlignmentAttributes.VAlignment))
					{
						// The vertical value is shifted by one before the cast, so underlying
						// value 0 becomes CellVerticalAlignment value 1, 1 becomes 2, and so on.
						CellVerticalAlignment value = (CellVerticalAlignment)((short)alignment.VAlignment + 1);
						var cell2 = cell as Cell;
						if (cell2 != null)
						{
							cell2.VerticalAlignment = value;
							return;
						}
						var column1 = cell as Column;
						if (column1 != null)
						{
							column1.VerticalAlignment = value;
							return;
						}
						var row1 = cell as Row;
						if (row1 != null)
						{
							row1.VerticalAlignment = value;
							return;
						}
					}
					else if(alignment.IsSet(AlignmentAttributes.WrapText))
					{
						// Wrap goes to any object that implements IWordWrapSupport, whether or not
						// it is a Cell, Column or Row. If the object does not implement it,
						// nothing changes.
						var cellType = cell as IWordWrapSupport;
						if (cellType != null)
						{
							cellType.WordWrap = alignment.WrapText;
						}
					}
				}
			}
		}

		#region built in action

		/// <summary>
		/// Moves the active cell through MoveToLastCell. Like every Action subclass in this region,
		/// it passes false to the base constructor and declares no fields of its own.
		/// </summary>
		private class MoveToLastCellAction : Action
		{
			public MoveToLastCellAction()
				:base(false)
			{
			}
			/// <summary>
			/// The direct cast throws InvalidCastException for a target that is not a SpreadView,
			/// and a null target throws NullReferenceException at the call. Most actions here share
			/// this contract; the exceptions are those that test with is or as.
			/// </summary>
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToLastCell();
			}
		}

		/// <summary>
		/// The WithData move calls MoveToLastCellWithData, a separate view method from the plain
		/// last-cell move above.
		/// </summary>
		private class MoveToLastCellWithDataAction : Action
		{
			public MoveToLastCellWithDataAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToLastCellWithData();
			}
		}

		/// <summary>
		/// Sheet switching goes through ActivatePreviousSheet and ActivateNextSheet. What happens
		/// at the first or last sheet is decided by those view methods.
		/// </summary>
		private class MoveToPreviousSheetAction : Action
		{
			public MoveToPreviousSheetAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ActivatePreviousSheet();
			}
		}
		private class MoveToNextSheetAction : Action
		{
			public MoveToNextSheetAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ActivateNextSheet();
			}
		}

		/// <summary>
		/// This action and the next three call the one-step move methods MoveUpOneRow,
		/// MoveDownOneRow, MoveLeftOneColumn and MoveRightOneColumn. Whatever selection change
		/// follows comes from those view methods.
		/// </summary>
		private class ExtendToPreviousRowAction : Action
		{
			public ExtendToPreviousRowAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveUpOneRow();
			}
		}

		private class ExtendToNextRowAction : Action
		{
			public ExtendToNextRowAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveDownOneRow();
			}
		}

		private class ExtendToPreviousColumnAction : Action
		{
			public ExtendToPreviousColumnAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveLeftOneColumn();
			}
		}


		private class ExtendToNextColumnAction : Action
		{
			public ExtendToNextColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveRightOneColumn();
			}
		}

		/// <summary>
		/// The Visual column pair uses MoveBackOneColumn and MoveForwardOneColumn, which are
		/// separate from the left and right methods used by the pair above.
		/// </summary>
		private class ExtendToPreviousColumnVisualAction : Action
		{
			public ExtendToPreviousColumnVisualAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveBackOneColumn();
			}
		}

		private class ExtendToNextColumnVisualAction : Action
		{
			public ExtendToNextColumnVisualAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveForwardOneColumn();
			}
		}
		
		/// <summary>
		/// The page-sized extend actions go through the ExtendPage methods. Each class is
		/// stateless, so one instance can serve any number of views.
		/// </summary>
		private class ExtendToPreviousPageOfRowsAction : Action
		{
			public ExtendToPreviousPageOfRowsAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendPageUpRows();
			}
		}
		
		private class ExtendToNextPageOfRowsAction : Action
		{
			public ExtendToNextPageOfRowsAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendPageDownRows();
			}
		}
		
		private class ExtendToPreviousPageOfColumnsAction : Action
		{
			public ExtendToPreviousPageOfColumnsAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendPageLeftColumns();
			}
		}
		
		private class ExtendToNextPageOfColumnsAction : Action
		{
			public ExtendToNextPageOfColumnsAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendPageRightColumns();
			}
		}

		/// <summary>
		/// Rows, columns and the two corner cells each have an Extend action here. The WithData
		/// variants call the ExtendToLastNonEmpty methods instead of the plain end methods.
		/// </summary>
		private class ExtendToFirstRowAction : Action
		{
			public ExtendToFirstRowAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToTopRow();
			}
		}

		private class ExtendToLastRowAction : Action
		{
			public ExtendToLastRowAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToBottomRow();
			}
		}

		private class ExtendToLastRowWithDataAction : Action
		{
			public ExtendToLastRowWithDataAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToLastNonEmptyRow();
			}
		}

		private class ExtendToFirstColumnAction : Action
		{
			public ExtendToFirstColumnAction()
				:base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToFirstColumn();
			}
		}

		private class ExtendToLastColumnAction : Action
		{
			public ExtendToLastColumnAction()
				: base(false)
			{
			}

			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToLastColumn();
			}
		}

		private class ExtendToLastColumnWithDataAction : Action
		{
			public ExtendToLastColumnWithDataAction()
				: base(false)
			{
			}

			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToLastNonEmptyColumn();
			}
		}


		private class ExtendToFirstCellAction : Action
		{
			public ExtendToFirstCellAction()
				: base(false)
			{
			}

			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToTopLeftCell();
			}
		}


		private class ExtendToLastCellAction : Action
		{
			public ExtendToLastCellAction()
				: base(false)
			{
			}

			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToBottomRightCell();
			}
		}

		private class ExtendToLastCellWithDataAction : Action
		{
			public ExtendToLastCellWithDataAction()
				: base(false)
			{
			}

			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendToLastNonEmptyCell();
			}
		}

		/// <summary>
		/// The scroll actions forward to the view's scroll methods. The view is taken from the
		/// target on every call, so nothing is cached between key presses.
		/// </summary>
		private class ScrollToPreviousRowAction : Action
		{
			public ScrollToPreviousRowAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollRowUp();
			}
		}

		private class ScrollToNextRowAction : Action
		{
			public ScrollToNextRowAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollRowDown();
			}
		}

		private class ScrollToPreviousColumnAction : Action
		{
			public ScrollToPreviousColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollColumnLeft();
			}
		}

		private class ScrollToNextColumnAction : Action
		{
			public ScrollToNextColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollColumnRight();
			}
		}

		/// <summary>
		/// The Visual column scrolls call ScrollVisibleColumnLeft and ScrollVisibleColumnRight,
		/// separate from ScrollColumnLeft and ScrollColumnRight above.
		/// </summary>
		private class ScrollToPreviousColumnVisualAction : Action
		{
			public ScrollToPreviousColumnVisualAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollVisibleColumnLeft();
			}
		}

		private class ScrollToNextColumnVisualAction : Action
		{
			public ScrollToNextColumnVisualAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollVisibleColumnRight();
			}
		}

		private class ScrollToPreviousPageOfRowsAction : Action
		{
			public ScrollToPreviousPageOfRowsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollPageUp();
			}
		}

		private class ScrollToNextPageOfRowsAction : Action
		{
			public ScrollToNextPageOfRowsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollPageDown();
			}
		}

		private class ScrollToPreviousPageOfColumnsAction : Action
		{
			public ScrollToPreviousPageOfColumnsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollPageLeft();
			}
		}

		private class ScrollToNextPageOfColumnsAction : Action
		{
			public ScrollToNextPageOfColumnsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollPageRight();
			}
		}

		private class ScrollToFirstRowAction : Action
		{
			public ScrollToFirstRowAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToTopRow();
			}
		}

		private class ScrollToLastRowAction : Action
		{
			public ScrollToLastRowAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToLastRow();
			}
		}

		private class ScrollToLastRowWithDataAction : Action
		{
			public ScrollToLastRowWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToLastNonEmptyRow();
			}
		}

		private class ScrollToFirstColumnAction : Action
		{
			public ScrollToFirstColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToLeftmostColumn();
			}
		}

		private class ScrollToLastColumnAction : Action
		{
			public ScrollToLastColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToRightmostColumn();
			}
		}

		private class ScrollToLastColumnWithDataAction : Action
		{
			public ScrollToLastColumnWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToLastNonEmptyColumn();
			}
		}

		/// <summary>
		/// First cell, last cell and last cell with data map to ScrollToOrigin, ScrollToBottomRight
		/// and ScrollToLastNonEmptyCell.
		/// </summary>
		private class ScrollToFirstCellAction : Action
		{
			public ScrollToFirstCellAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToOrigin();
			}
		}

		private class ScrollToLastCellAction : Action
		{
			public ScrollToLastCellAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToBottomRight();
			}
		}

		private class ScrollToLastCellWithDataAction : Action
		{
			public ScrollToLastCellWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ScrollToLastNonEmptyCell();
			}
		}

		/// <summary>
		/// Moves the active row up, but only after the protection check below.
		/// </summary>
		private class MoveToPreviousItemAction : Action
		{
			public MoveToPreviousItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				var v = (SpreadView)target;
				// The sheet view and worksheet are read before the check, so they are evaluated on
				// every call, even when the check lets the move through.
				var w = v.GetSheetView().Worksheet;
				// Stops without moving when all three hold: this action is Enabled, the workbook's
				// LegacyBehaviorsValue lacks the Protect flag, and the worksheet is not unlocked
				// for SelectUnlockedCells. If the Protect legacy bit is set or the action is
				// disabled, the move always goes ahead.
				if (Enabled && (w.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) == 0 && !SpreadView.IsSheetUnlockedFor(w, WorksheetLocks.SelectUnlockedCells))
					return;
				((SpreadView)target).MoveActiveRowUp();
			}
		}

		private class MoveToNextItemAction : Action
		{
			public MoveToNextItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				var v = (SpreadView)target;
				var w = v.GetSheetView().Worksheet;
				// Same protection check as the previous-item action, here placed before
				// MoveActiveRowDown.
				if (Enabled && (w.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) == 0 && !SpreadView.IsSheetUnlockedFor(w, WorksheetLocks.SelectUnlockedCells))
					return;
				((SpreadView)target).MoveActiveRowDown();
			}
		}

		/// <summary>
		/// Unlike the previous-item and next-item moves, the page, first-item and last-item moves
		/// below have no protection check.
		/// </summary>
		private class MoveToPreviousPageOfItemsAction : Action
		{
			public MoveToPreviousPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).PageUpActiveRows();
			}
		}

		private class MoveToNextPageOfItemsAction : Action
		{
			public MoveToNextPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).PageDownActiveRows();
			}
		}

		private class MoveToFirstItemAction : Action
		{
			public MoveToFirstItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToTopActiveRow();
			}
		}

		private class MoveToLastItemAction : Action
		{
			public MoveToLastItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToBottomActiveRow();
			}
		}

		private class MoveToLastItemWithDataAction : Action
		{
			public MoveToLastItemWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToLastNonEmptyActiveRow();
			}
		}

		/// <summary>
		/// The item extend actions call ExtendActiveRowUp and ExtendActiveRowDown for single steps,
		/// and the SelectPage and SelectTo methods for pages and ends.
		/// </summary>
		private class ExtendToPreviousItemAction : Action
		{
			public ExtendToPreviousItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendActiveRowUp();
			}
		}

		private class ExtendToNextItemAction : Action
		{
			public ExtendToNextItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendActiveRowDown();
			}
		}

		private class ExtendToPreviousPageOfItemsAction : Action
		{
			public ExtendToPreviousPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectPageUpRows();
			}
		}

		private class ExtendToNextPageOfItemsAction : Action
		{
			public ExtendToNextPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectPageDownRows();
			}
		}

		private class ExtendToFirstItemAction : Action
		{
			public ExtendToFirstItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectToTopRow();
			}
		}

		private class ExtendToLastItemAction : Action
		{
			public ExtendToLastItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectToBottomRow();
			}
		}

		private class ExtendToLastItemWithDataAction : Action
		{
			public ExtendToLastItemWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectToLastNonEmptyRow();
			}
		}

		/// <summary>
		/// SelectPreviousItemAction calls ReturnToActiveRow while SelectNextItemAction calls
		/// MoveToNextRow, so the two are not mirror images in the view methods they use.
		/// </summary>
		private class SelectPreviousItemAction : Action
		{
			public SelectPreviousItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ReturnToActiveRow();
			}
		}

		private class SelectNextItemAction: Action
		{
			public SelectNextItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToNextRow();
			}
		}

		private class SelectPreviousPageOfItemsAction : Action
		{
			public SelectPreviousPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).PageUp();
			}
		}

		private class SelectNextPageOfItemsAction : Action
		{
			public SelectNextPageOfItemsAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).PageDown();
			}
		}

		private class SelectFirstItemAction : Action
		{
			public SelectFirstItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToFirstRow();
			}
		}

		private class SelectLastItemAction : Action
		{
			public SelectLastItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToLastRow();
			}
		}

		private class SelectLastItemWithDataAction : Action
		{
			public SelectLastItemWithDataAction()
				: base(false)
			{
			}
			/// <summary>
			/// Uses MoveToLastNonEmptyRow2, a different view method from the
			/// MoveToLastNonEmptyActiveRow used by MoveToLastItemWithDataAction.
			/// </summary>
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToLastNonEmptyRow2();
			}
		}

		private class ToggleItemAction : Action
		{
			public ToggleItemAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				var v = (SpreadView)target;
				var w = v.GetSheetView().Worksheet;
				// Same protection check as the item moves; when it passes, the view runs
				// ExtendRowSelectionToStart.
				if (Enabled && (w.WorkbookImpl.LegacyBehaviorsValue & LegacyBehaviors.Protect) == 0 && !SpreadView.IsSheetUnlockedFor(w, WorksheetLocks.SelectUnlockedCells))
					return;
				((SpreadView)target).ExtendRowSelectionToStart();
			}
		}

		/// <summary>
		/// Whole-row, whole-column and whole-sheet selection map to SelectActiveRow,
		/// SelectActiveColumn and SelectAllCells.
		/// </summary>
		private class SelectRowAction : Action
		{
			public SelectRowAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectActiveRow();
			}
		}

		private class SelectColumnAction : Action
		{
			public SelectColumnAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectActiveColumn();
			}
		}

		private class SelectSheetAction : Action
		{
			public SelectSheetAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectAllCells();
			}
		}

		/// <summary>
		/// ActionBase subclasses such as this one declare no constructor, so they keep ActionBase's
		/// defaults rather than the false passed by the Action subclasses.
		/// </summary>
		private class CutSelectionAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).CutSelection();
			}
		}

		private class DeleteSelectionContentsAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).DeleteSelectionContents();
			}
		}

		/// <summary>
		/// Plain copy goes through CopyToClipboard with no options. The CopyWithOptions actions
		/// below each pick one ClipboardCopyOptions value.
		/// </summary>
		private class ClipboardCopyAction : Action
		{
			public ClipboardCopyAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyToClipboard();
			}
		}

		/// <summary>
		/// Cut or copy of the selected cells as a plain action (no undo entry): the binding used
		/// when the default cut, copy and paste set is not wanted.
		/// </summary>
		private class ClipboardCutCopyAction : Action
		{
			/// <summary>
			/// Set once in the constructor. True routes to CutSelection and false to
			/// CopyToClipboard, so cut and copy bindings need separate instances.
			/// </summary>
			private readonly bool cut;
			public ClipboardCutCopyAction(bool cut)
				: base(false)
			{
				this.cut = cut;
			}
			public override void PerformAction(object target)
			{
				SpreadView view = (SpreadView)target;
				if (this.cut)
					view.CutSelection();
				else
					view.CopyToClipboard();
			}
		}

		/// <summary>
		/// The AsString and AsStringSkipHidden copies report IsPersistent as true, while the
		/// Formatting, Formulas and Values copies keep the inherited value.
		/// </summary>
		private class ClipboardCopyAsStringAction : Action
		{
			public ClipboardCopyAsStringAction()
				: base(false)
			{
			}
			internal override bool IsPersistent
			{
				get { return true; }
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyWithOptions(ClipboardCopyOptions.AsString);
			}
		}

		private class ClipboardCopyAsStringSkipHiddenAction : Action
		{
			public ClipboardCopyAsStringSkipHiddenAction()
				: base(false)
			{
			}
			internal override bool IsPersistent
			{
				get { return true; }
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyWithOptions(ClipboardCopyOptions.AsStringSkipHidden);
			}
		}

		private class ClipboardCopyFormattingAction : Action
		{
			public ClipboardCopyFormattingAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyWithOptions(ClipboardCopyOptions.Formatting);
			}
		}

		private class ClipboardCopyFormulasAction : Action
		{
			public ClipboardCopyFormulasAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyWithOptions(ClipboardCopyOptions.Formulas);
			}
		}

		private class ClipboardCopyValuesAction : Action
		{
			public ClipboardCopyValuesAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).CopyWithOptions(ClipboardCopyOptions.Values);
			}
		}

		private class ClipboardCopyActiveSheetAction : Action
		{
			public ClipboardCopyActiveSheetAction()
				: base(false)
			{
			}
			internal override bool IsPersistent
			{
				get { return true; }
			}
			public override void PerformAction(object target)
			{
				// Using as rather than a cast turns a null or non-SpreadView target into a silent
				// no-op.
				var v = target as SpreadView;
				if (v != null)
				{
					var w = v.GetSheetView();
					// The DataObject collects every format before one SetDataObject call, so a
					// reader sees the stream and the sheet together.
					var d = new DataObject();
					// When the owner has the legacy Style bit set, only the SheetView entry goes
					// on the clipboard.
					if ((v.Owner.LegacyBehaviors & LegacyBehaviors.Style) == 0)
					{
						var worksheet = w.Worksheet;
						// Copies the whole sheet from the top-left cell. For example, 100 rows and
						// 26 columns give the range 0,0 to 99,25. The options combine All with
						// SheetView.SupportedManipulationOptions.
						var command = new GrapeCity.Spreadsheet.Commands.LegacyClipboardCopyCommand(worksheet, 0, 0, w.RowCount - 1, w.ColumnCount - 1, GrapeCity.Spreadsheet.ManipulationOptions.All | SheetView.SupportedManipulationOptions, false, true, null);
						var result = command.Execute(v.Owner.Workbook);
						var m = result.CustomData as System.IO.MemoryStream;
						// The stream is stored under the full type name of MemoryStream, so a
						// paste has to look it up under that same key.
						d.SetData(typeof(MemoryStream).FullName, m);
						// The slicer flag is set before the clipboard call and always cleared
						// after it, so it is true only while SetDataObject runs.
						w.hasSlicerInClipboard = SpreadsheetHelper.ContainsSlicer(worksheet, -1, -1, -1, -1);
					}
					// The SheetView object itself is stored in every case, keyed by its own full
					// type name.
					d.SetData(typeof(SheetView).FullName, w);
					// Passing true tells Windows Forms to keep the data on the clipboard after the
					// application exits.
					Clipboard.SetDataObject(d, true);
					w.hasSlicerInClipboard = false;
				}
			}
		}

		/// <summary>
		/// This class and the six after it are ActionBase subclasses that each run one paste
		/// method: RowInsertAction PasteValues, RowDeleteAction PasteAll, SortAction
		/// PasteValuesOnly, SheetInsertAction PasteFormatting, SheetDeleteAction PasteFormulas,
		/// ColumnInsertAction PasteAsLink and ColumnDeleteAction PasteAsText.
		/// </summary>
		private class RowInsertAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				// The type test makes a null or non-SpreadView target do nothing instead of
				// throwing, unlike the cast-only actions.
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteValues();
				}
			}
		}

		private class RowDeleteAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteAll();
				}
			}
		}

		private class SortAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteValuesOnly();
				}
			}
		}

		private class SheetInsertAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteFormatting();
				}
			}
		}

		private class SheetDeleteAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteFormulas();
				}
			}
		}

		private class ColumnInsertAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteAsLink();
				}
			}
		}

		private class ColumnDeleteAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteAsText();
				}
			}
		}

		private class DropDownOpenAction : Action
		{ 
			public DropDownOpenAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ShowEditor(false);
			}
		}

		/// <summary>
		/// ClearActiveCellValue acts on the active cell, while the next class clears the whole
		/// selection through ClearSelectionContents.
		/// </summary>
		private class ClearCellAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).ClearActiveCellValue();
			}
		}

		private class ClearSelectedCellsAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).ClearSelectionContents();
			}
		}

		/// <summary>
		/// The data-row and data-column moves call the MoveTo data methods, and the matching extend
		/// actions below call ExtendSelectionTo. None of these classes keeps state.
		/// </summary>
		private class MoveToPreviousRowWithDataAction : Action
		{
			public MoveToPreviousRowWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToPreviousDataRow();
			}
		}

		private class MoveToNextRowWithDataAction : Action
		{
			public MoveToNextRowWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToNextDataRow();
			}
		}

		private class MoveToPreviousColumnWithDataAction : Action
		{
			public MoveToPreviousColumnWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToPreviousDataColumn();
			}
		
		}

		private class MoveToNextColumnWithDataAction : Action
		{
			public MoveToNextColumnWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveToNextDataColumn();
			}
		
		}
		
		private class ExtendToPreviousRowWithDataAction : Action
		{
			public ExtendToPreviousRowWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendSelectionToPreviousDataRow();
			}
		
		}
		
		private class ExtendToNextRowWithDataAction : Action
		{
			public ExtendToNextRowWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendSelectionToNextDataRow();
			}
		
		}
		
		private class ExtendToPreviousColumnWithDataAction : Action
		{
			public ExtendToPreviousColumnWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendSelectionToPreviousDataColumn();
			}
		
		}
		
		private class ExtendToNextColumnWithDataAction : Action
		{
			public ExtendToNextColumnWithDataAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExtendSelectionToNextDataColumn();
			}
		
		}

		/// <summary>
		/// The view's UpdateDateEditorValue does the work; this class reads no date or time itself.
		/// </summary>
		private class DateTimeNowAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).UpdateDateEditorValue();
			}
		}

		private class ComboShowListAction : Action
		{
			/// <summary>
			/// Set once by the constructor and passed to ShowSuggestionsOrEditor on every run. It
			/// is a separate field from the inherited Enabled property that the protection checks
			/// read.
			/// </summary>
			private bool enabled;
			public ComboShowListAction(bool enabled)
				:base(false)
			{
				this.enabled = enabled;
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ShowSuggestionsOrEditor(enabled);
			}
		}

		/// <summary>
		/// The shape nudges are ActionBase subclasses with hard casts. Each one calls one MoveShape
		/// method on the view.
		/// </summary>
		private class MoveShapeUpAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveShapeUp();
			}
		}

		private class MoveShapeDownAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveShapeDown();
			}
		}

		private class MoveShapeLeftAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveShapeLeft();
			}
		}

		private class MoveShapeRightAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveShapeRight();
			}
		}

		/// <summary>
		/// Shape activation and deactivation are Action subclasses that call SelectNextShape,
		/// SelectPreviousShape and ExitShapeSelection.
		/// </summary>
		private class ActivateNextShapeAction : Action
		{
			public ActivateNextShapeAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectNextShape();
			}
		}

		private class ActivatePreviousShapeAction : Action
		{
			public ActivatePreviousShapeAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).SelectPreviousShape();
			}
		}

		private class DeactivateShapeAction : Action
		{
			public DeactivateShapeAction()
				: base(false)
			{
			}
			public override void PerformAction(object target)
			{
				((SpreadView)target).ExitShapeSelection();
			}
		}

		/// <summary>
		/// The resize and rotate actions each call a single view method. The size of each step is
		/// decided by the view.
		/// </summary>
		private class IncreaseShapeWidthAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).IncreaseShapeWidth();
			}
		}

		private class DecreaseShapeWidthAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).DecreaseShapeWidth();
			}

		}

		private class IncreaseShapeHeightAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).IncreaseShapeHeight();
			}
		}

		private class DecreaseShapeHeightAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).DecreaseShapeHeight();
			}
		}

		private class RotateShapeClockwiseAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).RotateShapeClockwise();
			}
		}

		private class RotateShapeCounterclockwiseAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).RotateShapeCounterclockwise();
			}
		}

		private class DeleteShapeAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).DeleteShape();
			}
		}

		internal class ClipboardCopyShapeAction : Action
		{
			public ClipboardCopyShapeAction()
				: base(false)
			{
			}
			/// <summary>
			/// Holds the last command created. It is replaced on every copy of a drawing selection
			/// and left unchanged when the CopyShape path runs.
			/// </summary>
			GrapeCity.Spreadsheet.Commands.ClipboardCopyShapeCommand copyShapeCommand;
			internal override bool IsPersistent
			{
				get { return true; }
			}
			public override void PerformAction(object target)
			{
				var w = (SpreadView)target;
				var v = w.GetSheetView();
				var worksheet = v.Worksheet;
				// When the worksheet has a drawing with at least one selected object, the
				// ClipboardCopyShapeCommand does the copy; otherwise the view's own CopyShape is
				// used.
				if (worksheet.Drawing != null && worksheet.Drawing.SelectedDrawingObjectCount > 0)
				{
					copyShapeCommand = new GrapeCity.Spreadsheet.Commands.ClipboardCopyShapeCommand(worksheet);
					copyShapeCommand.Execute(worksheet.Workbook);
				}
				else
				{
					w.CopyShape();
				}
			}
		}

		internal class CellEditAction : ActionBase
		{
			/// <summary>
			/// Cuts shapes with the same two-way split as the copy above. The last
			/// ClipboardCutShapeCommand is kept in this field, and each cut of a drawing selection
			/// replaces it.
			/// </summary>
			GrapeCity.Spreadsheet.Commands.ClipboardCutShapeCommand cutShapeCommand;
			public override void PerformAction(object target)
			{
				var u = (SpreadView)target;
				var v = u.GetSheetView();
				var worksheet = v.Worksheet;
				// A selected drawing object routes to the command against the worksheet's
				// workbook; otherwise CutShape on the view handles it.
				if (worksheet.Drawing != null && worksheet.Drawing.SelectedDrawingObjectCount > 0)
				{
					var workbook = worksheet.Workbook;
					cutShapeCommand = new GrapeCity.Spreadsheet.Commands.ClipboardCutShapeCommand(worksheet);
					cutShapeCommand.Execute(workbook);
				}
				else
				{
					u.CutShape();
				}
			}
		}


		
		internal class FillAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				// Runs PasteShape when the target is a SpreadView; a null or other target does
				// nothing.
				if (target != null && target is SpreadView)
				{
					((SpreadView)target).PasteShape();
				}
			}
		}
		
		private class UndoAction2 : Action
		{
			public UndoAction2()
				: base(false)
			{
			}
			internal override bool IsPersistent
			{
				get { return true; }
			}
			public override void PerformAction(object target)
			{
				var sv = target as SpreadView;
				// Undo runs only when AllowUndoInternal is true. A null or non-SpreadView target,
				// or undo being turned off, makes the action do nothing.
				if (sv != null && sv.AllowUndoInternal)
					sv.UndoManager.Undo();
			}
		}
		
		private class RedoAction : Action
		{
			public RedoAction()
				: base(false)
			{
			}

			internal override bool IsPersistent
			{
				get { return true; }
			}

			public override void PerformAction(object target)
			{
				var sv = target as SpreadView;
				// Redo uses the same checks as undo before calling UndoManager.Redo.
				if (sv != null && sv.AllowUndoInternal)
					sv.UndoManager.Redo();
			}
		}
		
		/// <summary>
		/// The child-control nudges are ActionBase subclasses with hard casts. Each one calls one
		/// MoveChildControl method on the view.
		/// </summary>
		private class MoveChildControlUpAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveChildControlUp();
			}
		}

		private class MoveChildControlDownAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveChildControlDown();
			}
		}

		private class MoveChildControlLeftAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveChildControlLeft();
			}
		}

		private class MoveChildControlRightAction : ActionBase
		{
			public override void PerformAction(object target)
			{
				((SpreadView)target).MoveChildControlRight();
			}
		}
		
		private partial class ActivateNextChildAction : Action
		{
			/// <summary>
			/// Passes false to the base constructor like the other Action subclasses in this
			/// region.
			/// </summary>
			public ActivateNextChildAction()
				: base(false)
			{
			}
		}

		#endregion
	}
}
