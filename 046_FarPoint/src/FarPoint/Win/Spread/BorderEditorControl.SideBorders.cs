/*
 * Keeps a preview spreadsheet in step with the border editor's picks. The click handlers update
 * stored style and colour state and then trigger a border pass, and the Apply methods rewrite cell
 * borders on the preview's active sheet. The preview uses up to four cells, [2,2], [2,4], [4,2]
 * and [4,4], and CurrentSelection picks which ones: ClearBorders shows Mode0 uses [2,2] alone,
 * Mode1 adds [4,2] below it, Mode2 adds [2,4] beside it, and Mode3 uses all four. Each Apply
 * method reads a cell's ComplexBorder, replaces one or two sides, and writes back a new
 * ComplexBorder that keeps the other sides and the three diagonal parts. Whenever a row-4 cell is
 * rewritten its top becomes None, and whenever a column-4 cell is rewritten its left becomes None,
 * so lines between preview cells sit only on the bottom or right side of the row-2 or column-2
 * cells.
 */
using System;
using System.Windows;
using System.Windows.Forms;
namespace FarPoint.Win.Spread
{
	public partial class BorderEditorControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Toggles IsHorizontalSplit with the current pick, then leaves the redraw to
		/// ApplyDiagonalBorders. The stored pair it compares against and updates,
		/// ActiveDiagonalStyle and ColorDiagonalDown, is the same pair OnBottomChanged uses, so a
		/// pick made through one handler changes what the other handler's next comparison sees.
		/// </summary>
		private void OnTopChanged(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			// Acts as a toggle. The flag turns on only when a style other than ComplexBorderSideStyle.None
			// is selected and something differs from the last stored state: the style, the colour,
			// or the flag itself being off. For example, if the flag is on and the same style and
			// colour are clicked again, all three tests fail and the flag turns off.
			this.IsHorizontalSplit = (this.selectedLineStyle != ComplexBorderSideStyle.None && (this.ActiveDiagonalStyle != this.selectedLineStyle || !this.ColorDiagonalDown.Equals(this.previewBox.BackColor) || !this.IsHorizontalSplit));
			// The stored pair is refreshed only when the flag ends up on. Turning the flag off
			// leaves the last style and colour in place, so the next click with that same pair
			// turns it on again, because the flag test alone differs.
			if (this.IsHorizontalSplit)
			{
				this.ActiveDiagonalStyle = this.selectedLineStyle;
				this.ColorDiagonalDown = this.previewBox.BackColor;
			}
			// HasPendingClear is reset before ApplyDiagonalBorders runs, so that call always sees
			// it false, whichever way the flag went.
			this.PreviewControl.HasPendingClear = false;
			this.ApplyDiagonalBorders(sender, e);
		}

		/// <summary>
		/// Same toggle as OnTopChanged, but on IsVerticalSplit, sharing the stored pair. Example:
		/// horizontal is turned on with style A, then vertical is turned on with style B, so the
		/// stored style becomes B. A later top click with A then finds B != A and keeps the
		/// horizontal flag on, storing A, rather than turning it off.
		/// </summary>
		private void OnBottomChanged(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			this.IsVerticalSplit = (this.selectedLineStyle != ComplexBorderSideStyle.None && (this.ActiveDiagonalStyle != this.selectedLineStyle || !this.ColorDiagonalDown.Equals(this.previewBox.BackColor) || !this.IsVerticalSplit));
			if (this.IsVerticalSplit)
			{
				this.ActiveDiagonalStyle = this.selectedLineStyle;
				this.ColorDiagonalDown = this.previewBox.BackColor;
			}
			this.PreviewControl.HasPendingClear = false;
			this.ApplyDiagonalBorders(sender, e);
		}

		/// <summary>
		/// Toggles InsideStyle: a click whose style matches InsideStyle and whose colour matches
		/// ColorDiagonalUp clears it to None, and any other click sets it to the selected style.
		/// The new state is then pushed to the preview control before ApplyTopBorders2 redraws.
		/// </summary>
		private void OnVerticalToggled(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			// Both tests must match for the click to count as a repeat. For example, the same
			// style with a new preview colour keeps the line set and simply takes the new colour.
			if (this.InsideStyle == this.selectedLineStyle && this.ColorDiagonalUp.Equals(this.previewBox.BackColor))
			{
				this.InsideStyle = ComplexBorderSideStyle.None;
			}
			else
			{
				this.InsideStyle = this.selectedLineStyle;
			}
			// Stored on both branches, so the next repeat test compares against this click's
			// colour even when the line was just cleared.
			this.ColorDiagonalUp = this.previewBox.BackColor;
			this.PreviewControl.HasPendingClear = false;
			// Both calls come after the field updates, so anything they read from InsideStyle or
			// ColorDiagonalUp is this click's value.
			this.PushStateToPreview();
			this.ApplyTopBorders2(sender, e);
		}

		/// <summary>
		/// Same toggle as OnVerticalToggled, applied to DiagonalStyle with ColorDefault as the
		/// stored colour. ApplyHorizontalBorders builds the right side of the left-column cells
		/// from exactly these two fields, so the redraw reflects the toggle directly.
		/// </summary>
		private void OnHorizontalToggled(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			// A repeat needs both the same style and the same colour; the same style with a
			// different colour keeps the line and recolours it on the following
			// ApplyHorizontalBorders pass.
			if (this.DiagonalStyle == this.selectedLineStyle && this.ColorDefault.Equals(this.previewBox.BackColor))
			{
				this.DiagonalStyle = ComplexBorderSideStyle.None;
			}
			else
			{
				this.DiagonalStyle = this.selectedLineStyle;
			}
			this.ColorDefault = this.previewBox.BackColor;
			this.PreviewControl.HasPendingSelection = false;
			this.PushStateToPreview();
			this.ApplyHorizontalBorders(sender, e);
		}

		/// <summary>
		/// Key handler that marks F1 as handled so this key event's later processing skips it;
		/// every other key passes through untouched.
		/// </summary>
		private void SuppressHelpKey(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Sets the bottom side of each lowest-row cell to LeftStyle with ColorTop: [2,2] in Mode0,
		/// [4,2] in Mode1, [2,2] and [2,4] in Mode2, [4,2] and [4,4] in Mode3. Upper-row cells in
		/// Mode1 and Mode3 are left as they are, and any other CurrentSelection value changes
		/// nothing.
		/// </summary>
		private void ApplyTopBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			case Mode.Mode0:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				// One side object is built up front and becomes the bottom in both branches.
				ComplexBorderSide complexBorderSide = new ComplexBorderSide(this.LeftStyle, this.ColorTop);
				// A null from the cast means the cell has no border or a border of another type.
				// Either way it is replaced by a fresh ComplexBorder whose other three sides are
				// None in the preview box colour; the four-argument form carries no diagonal
				// parts.
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right, complexBorderSide);
					return;
				}
				// With an existing ComplexBorder, the left, top and right sides and all three
				// diagonal parts carry over, and only the bottom is replaced.
				cell.Border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder.Right, complexBorderSide, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode1:
			{
				// In the two-row layout the outer bottom belongs to the lower cell [4,2]. Its top
				// is forced to None in the same write, so setting the bottom also drops any top
				// line that cell held.
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(this.LeftStyle, this.ColorTop);
					cell.Border = new ComplexBorder(left, top, right, bottom);
					return;
				}
				ComplexBorderSide left2 = complexBorder.Left;
				ComplexBorderSide right2 = complexBorder.Right;
				ComplexBorderSide bottom2 = new ComplexBorderSide(this.LeftStyle, this.ColorTop);
				cell.Border = new ComplexBorder(left2, top, right2, bottom2, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode2:
			{
				// The two side-by-side cells in row 2 both receive the same bottom3 side object.
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide bottom3 = new ComplexBorderSide(this.LeftStyle, this.ColorTop);
				if (complexBorder != null)
				{
					ComplexBorderSide left2 = complexBorder.Left;
					ComplexBorderSide top2 = complexBorder.Top;
					ComplexBorderSide right2 = complexBorder.Right;
					cell.Border = new ComplexBorder(left2, top2, right2, bottom3, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right, bottom3);
				}
				// The right-hand cell [2,4] also gets its left reset to None while keeping its
				// existing top and right.
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide left3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left3, top, right, bottom3);
					return;
				}
				ComplexBorderSide right3 = complexBorder.Right;
				ComplexBorderSide top3 = complexBorder.Top;
				cell.Border = new ComplexBorder(left3, top3, right3, bottom3, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode3:
			{
				// In the four-cell layout, both lower cells get the new bottom and a None top;
				// [4,2] keeps its left, while [4,4] loses its left as well.
				ComplexBorderSide bottom4 = new ComplexBorderSide(this.LeftStyle, this.ColorTop);
				ComplexBorderSide top4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide left3;
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				ComplexBorder complexBorder = (cell.Border as ComplexBorder);
				if (complexBorder != null)
				{
					left3 = complexBorder.Left;
					ComplexBorderSide right2 = complexBorder.Right;
					cell.Border = new ComplexBorder(left3, top4, right2, bottom4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					left3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left3, top4, right, bottom4);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 4];
				complexBorder = (cell.Border as ComplexBorder);
				// left3 is reused: it held [4,2]'s left above and is replaced with a None side
				// here before [4,4] is written.
				left3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left3, top4, right, bottom4);
					return;
				}
				ComplexBorderSide right3 = complexBorder.Right;
				cell.Border = new ComplexBorder(left3, top4, right3, bottom4, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Draws the line between the two columns as the right side of the left-column cells, built
		/// from DiagonalStyle and ColorDefault, and resets the left side of the right-column cells
		/// to None. Only Mode2 and Mode3 have two columns, so Mode0 and Mode1 fall to the default
		/// branch and nothing changes.
		/// </summary>
		private void ApplyHorizontalBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			case Mode.Mode2:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				// This side goes into the third (right) constructor slot in both branches below.
				ComplexBorderSide complexBorderSide = new ComplexBorderSide(this.DiagonalStyle, this.ColorDefault);
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide bottom = complexBorder.Bottom;
					cell.Border = new ComplexBorder(left, top, complexBorderSide, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, complexBorderSide, bottom);
				}
				// If [2,4] has no border, it gains a ComplexBorder with four None sides rather
				// than staying empty.
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide left2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left2, top, right, bottom);
					return;
				}
				ComplexBorderSide top2 = complexBorder.Top;
				ComplexBorderSide right2 = complexBorder.Right;
				ComplexBorderSide bottom2 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left2, top2, right2, bottom2, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode3:
			{
				// The same right side object is given to both left-column cells, [2,2] and [4,2],
				// so the divider runs the full height of the preview.
				ComplexBorderSide right = new ComplexBorderSide(this.DiagonalStyle, this.ColorDefault);
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide bottom = complexBorder.Bottom;
					ComplexBorderSide top = complexBorder.Top;
					cell.Border = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right, bottom);
				}
				// [4,2] also has its top reset to None, as every row-4 write in this file does.
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top2, right, bottom);
				}
				else
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide bottom = complexBorder.Bottom;
					cell.Border = new ComplexBorder(left, top2, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide left2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left2, top, right3, bottom);
				}
				else
				{
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide right3 = complexBorder.Right;
					ComplexBorderSide bottom = complexBorder.Bottom;
					cell.Border = new ComplexBorder(left2, top, right3, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				// [4,4] is in both the lower row and the right column, so its top and left both
				// become None while its right and bottom are kept.
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide left3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide right3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left3, top3, right3, bottom);
					return;
				}
				ComplexBorderSide right4 = complexBorder.Right;
				ComplexBorderSide bottom2 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left3, top3, right4, bottom2, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Unlike the other Apply methods, builds the inner lines directly from selectedLineStyle
		/// and previewBox.BackColor rather than from stored style fields. Mode1 sets the bottom of
		/// [2,2], Mode2 the right of [2,2], and Mode3 both of those plus the bottom of [2,4] and
		/// the right of [4,2]. The facing top and left sides in row 4 and column 4 are reset to
		/// None, and Mode0, which has no inner line, changes nothing.
		/// </summary>
		private void ApplySelectedBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			case Mode.Mode1:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide bottom = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide right = complexBorder.Right;
					cell.Border = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right, bottom);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				// When [4,2] has no border, its bottom also becomes None, since there is no
				// existing side to keep.
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top2, right, bottom2);
					return;
				}
				ComplexBorderSide left2 = complexBorder.Left;
				ComplexBorderSide right2 = complexBorder.Right;
				ComplexBorderSide bottom3 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left2, top2, right2, bottom3, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode2:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				// Despite the variable name, this side is passed in the third (right) slot below,
				// so Mode2 draws the column divider, not a bottom line.
				ComplexBorderSide bottom = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide top3 = complexBorder.Top;
					ComplexBorderSide bottom3 = complexBorder.Bottom;
					// The existing bottom is passed through unchanged, in the fourth slot; only
					// the right side of [2,2] changes.
					cell.Border = new ComplexBorder(left, top3, bottom, bottom3, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top3, bottom, bottom3);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide left2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide top4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left2, top4, right, bottom4);
					return;
				}
				ComplexBorderSide top5 = complexBorder.Top;
				ComplexBorderSide right2 = complexBorder.Right;
				ComplexBorderSide bottom5 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left2, top5, right2, bottom5, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode3:
			{
				// top6 and right3 carry the same style and colour. right3 goes in the right slot
				// and top6 in the bottom slot of [2,2], so the upper-left cell carries both inner
				// lines.
				ComplexBorderSide top6 = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide right3 = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide top = complexBorder.Top;
					cell.Border = new ComplexBorder(left, top, right3, top6, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right3, top6);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide left2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				// left3 goes in the bottom slot of [2,4], continuing the horizontal divider across
				// the right column, while left2 clears that cell's left side.
				ComplexBorderSide left3 = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left2, top2, right, left3);
				}
				else
				{
					ComplexBorderSide top2 = complexBorder.Top;
					ComplexBorderSide right = complexBorder.Right;
					cell.Border = new ComplexBorder(left2, top2, right, left3, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				// bottom6 is a None side used as [4,2]'s top, and right2 continues the vertical
				// divider down the left column.
				ComplexBorderSide bottom6 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide right2 = new ComplexBorderSide(this.selectedLineStyle, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, bottom6, right2, bottom);
				}
				else
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide bottom = complexBorder.Bottom;
					cell.Border = new ComplexBorder(left, bottom6, right2, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 4];
				// [4,4] carries no part of either divider. Going by constructor position rather
				// than variable names, its left and top become None, and its existing right and
				// bottom are kept along with the diagonals.
				ComplexBorder complexBorder2 = cell.Border as ComplexBorder;
				ComplexBorderSide right5 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide complexBorderSide = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder2 == null)
				{
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					// In the null branch all four sides are None.
					cell.Border = new ComplexBorder(right5, complexBorderSide, bottom, top);
					return;
				}
				ComplexBorderSide bottom7 = complexBorder2.Right;
				ComplexBorderSide top7 = complexBorder2.Bottom;
				cell.Border = new ComplexBorder(right5, complexBorderSide, bottom7, top7, complexBorder2.Diagonal, complexBorder2.DiagonalUp, complexBorder2.DiagonalDown);
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Sets the left side of the left-column cells from RightStyle and ColorLeft: [2,2] alone
		/// in Mode0 and Mode2, and [2,2] plus [4,2] in Mode1 and Mode3. Right-column cells are
		/// never touched here, since their left sides face the inner divider.
		/// </summary>
		private void ApplyRightBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			// Mode0 and Mode2 share one branch because each has a single row, so only [2,2] lies
			// on the left edge.
			case Mode.Mode0:
			case Mode.Mode2:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide left = new ComplexBorderSide(this.RightStyle, this.ColorLeft);
				if (complexBorder != null)
				{
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide bottom = complexBorder.Bottom;
					ComplexBorderSide right = complexBorder.Right;
					cell.Border = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
					return;
				}
				ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide bottom2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide right2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				cell.Border = new ComplexBorder(left, top2, right2, bottom2);
				return;
			}
			case Mode.Mode1:
			case Mode.Mode3:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				ComplexBorderSide left = new ComplexBorderSide(this.RightStyle, this.ColorLeft);
				if (complexBorder != null)
				{
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide bottom = complexBorder.Bottom;
					ComplexBorderSide right = complexBorder.Right;
					cell.Border = new ComplexBorder(left, top, right, bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide top3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top3, right2, bottom3);
				}
				// The same left side object is reused for [4,2], whose top is reset to None in the
				// same write.
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top4, right, bottom4);
					return;
				}
				ComplexBorderSide right3 = complexBorder.Right;
				ComplexBorderSide bottom5 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left, top4, right3, bottom5, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Draws the divider between the two rows, built from StyleBottom and ColorBottom, as the
		/// bottom side of the row-2 cells, and resets the top of the row-4 cells to None. Only
		/// Mode1 and Mode3 have two rows; Mode0 and Mode2 make no change.
		/// </summary>
		private void ApplyBottomBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			case Mode.Mode1:
			{
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				// Named right, but passed as the fourth (bottom) argument in both branches below.
				ComplexBorderSide right = new ComplexBorderSide(this.StyleBottom, this.ColorBottom);
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide top = complexBorder.Top;
					ComplexBorderSide right2 = complexBorder.Right;
					cell.Border = new ComplexBorder(left, top, right2, right, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right2, right);
				}
				// [4,2] only loses its top; its left, right and bottom stay.
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top2, right3, bottom);
					return;
				}
				ComplexBorderSide left2 = complexBorder.Left;
				ComplexBorderSide right4 = complexBorder.Right;
				ComplexBorderSide bottom2 = complexBorder.Bottom;
				cell.Border = new ComplexBorder(left2, top2, right4, bottom2, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				return;
			}
			case Mode.Mode3:
			{
				// In Mode3 the divider spans both columns, so [2,2] and [2,4] share bottom5.
				ComplexBorderSide bottom5 = new ComplexBorderSide(this.StyleBottom, this.ColorBottom);
				Cell cell = this.PreviewSpread.ActiveSheet.Cells[2, 2];
				ComplexBorder complexBorder = cell.Border as ComplexBorder;
				if (complexBorder != null)
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide right = complexBorder.Right;
					cell.Border = new ComplexBorder(left, complexBorder.Top, right, bottom5, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				else
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top, right2, bottom5);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[2, 4];
				complexBorder = (cell.Border as ComplexBorder);
				// [2,4] also loses its left, the same column-4 reset the other methods make.
				ComplexBorderSide left2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide top2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right2 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left2, top2, right2, bottom5);
				}
				else
				{
					ComplexBorderSide top3 = complexBorder.Top;
					ComplexBorderSide right3 = complexBorder.Right;
					cell.Border = new ComplexBorder(left2, top3, right3, bottom5, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 2];
				complexBorder = (cell.Border as ComplexBorder);
				ComplexBorderSide top4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder == null)
				{
					ComplexBorderSide left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide right4 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left, top4, right4, bottom);
				}
				else
				{
					ComplexBorderSide left = complexBorder.Left;
					ComplexBorderSide right4 = complexBorder.Right;
					ComplexBorderSide bottom2 = complexBorder.Bottom;
					cell.Border = new ComplexBorder(left, top4, right4, bottom2, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
				}
				// [4,4] gets None for its top and left and keeps its right and bottom; it holds no
				// part of the divider.
				cell = this.PreviewSpread.ActiveSheet.Cells[4, 4];
				ComplexBorder complexBorder2 = cell.Border as ComplexBorder;
				ComplexBorderSide top5 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				ComplexBorderSide left3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				if (complexBorder2 == null)
				{
					ComplexBorderSide right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					ComplexBorderSide bottom3 = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(left3, top5, right, bottom3);
					return;
				}
				ComplexBorderSide right5 = complexBorder2.Right;
				ComplexBorderSide bottom4 = complexBorder2.Bottom;
				cell.Border = new ComplexBorder(left3, top5, right5, bottom4, complexBorder2.Diagonal, complexBorder2.DiagonalUp, complexBorder2.DiagonalDown);
				return;
			}
			default:
				return;
			}
		}

		/// <summary>
		/// Removes the whole border, diagonals included, from each cell the current mode uses, then
		/// turns both split flags off. Cells outside the mode are left alone: for example, in Mode0
		/// only [2,2] is emptied, and whatever [2,4], [4,2] and [4,4] hold stays.
		/// </summary>
		private void ClearBorders(object sender, EventArgs e)
		{
			switch (this.PreviewControl.CurrentSelection)
			{
			case Mode.Mode0:
				// With Border set to null, the next Apply call on this cell takes its null branch
				// and rebuilds the unchanged sides as None.
				this.PreviewSpread.ActiveSheet.Cells[2, 2].Border = null;
				break;
			case Mode.Mode1:
				this.PreviewSpread.ActiveSheet.Cells[2, 2].Border = null;
				this.PreviewSpread.ActiveSheet.Cells[4, 2].Border = null;
				break;
			case Mode.Mode2:
				this.PreviewSpread.ActiveSheet.Cells[2, 2].Border = null;
				this.PreviewSpread.ActiveSheet.Cells[2, 4].Border = null;
				break;
			case Mode.Mode3:
				this.PreviewSpread.ActiveSheet.Cells[2, 2].Border = null;
				this.PreviewSpread.ActiveSheet.Cells[4, 2].Border = null;
				this.PreviewSpread.ActiveSheet.Cells[2, 4].Border = null;
				this.PreviewSpread.ActiveSheet.Cells[4, 4].Border = null;
				break;
			}
			// Both flags go false together, so the next OnTopChanged or OnBottomChanged click with
			// a style other than None turns its flag back on, whatever the stored style and colour
			// are.
			this.IsHorizontalSplit = (this.IsVerticalSplit = false);
		}
	}
}
