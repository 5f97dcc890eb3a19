/*
 * Edits the cell borders of the preview grid in PreviewSpread and clears borders on the target
 * Spread. The four Apply handlers read PreviewControl.CurrentSelection to decide which preview
 * cells exist: [2,2] alone, [2,2] with [4,2], [2,2] with [2,4], or all of [2,2], [2,4], [4,2] and
 * [4,4]. Each handler rebuilds those cells' ComplexBorder from the current style fields, copying
 * untouched positions and diagonals from the existing border when it is a ComplexBorder.
 * ClearBorders clears the stored selection on the target sheet and resets the split flags that
 * ApplyDiagonalBorders reads. ShowBorderEditor caches a custom border chosen in a dialog on
 * PreviewControl, and Dispose detaches image lists before releasing components.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The user control allows setting of all the possible borders combinations the control supports.
	/// </summary>
	public partial class BorderEditorControl : UserControl
	{
		/// <summary>
		/// Rebuilds each preview cell that the current mode shows so it carries selectedLineStyle
		/// in previewBox.BackColor. Positions passed as new sides get that style or None. Positions
		/// not rewritten are copied from the cell's existing ComplexBorder, along with its
		/// Diagonal, DiagonalUp and DiagonalDown. A Border that is null or of another type counts
		/// as none: its kept positions become None sides and the four-argument constructor is used.
		/// Mode values outside Mode0 to Mode3 change nothing.
		/// </summary>
		private void ApplyOuterBorders(object sender, EventArgs e)
		{
			Cell cell;
			ComplexBorder oldBorder;
			ComplexBorderSide col3Left, col3Right, row3Top, row3Bottom;
			ComplexBorderSide bs;

			switch (PreviewControl.CurrentSelection)
			{
				case Mode.Mode0:
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];

					// Mode0 has only cell [2,2]. The one-side constructor reuses bs for the whole
					// border, and because the old border is never read, a diagonal set earlier on
					// this cell is not kept.
					bs = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					cell.Border = new ComplexBorder(bs);
					break;
				case Mode.Mode1:
					// Mode1 shows cells [2,2] and [4,2]. On [2,2] the first three positions take
					// the new style and the fourth keeps the old Bottom side.
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					// Cell [4,2] gets the new style in every position except the second, which is
					// set to None, so no side is inherited from its old border; only the diagonals
					// carry over.
					cell = PreviewSpread.ActiveSheet.Cells[4, 2];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);

					}
					break;
				case Mode.Mode2:
					// Mode2 shows cells [2,2] and [2,4]. For [2,2] the third position is copied
					// from the old border's Right side instead of being recomputed, while the
					// other three take the new style.
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Top = oldBorder.Right;
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					// On [2,4] the first position is None and the other three are styled, so like
					// [4,2] in Mode1 it inherits no side.
					cell = PreviewSpread.ActiveSheet.Cells[2, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					break;
				case Mode.Mode3:
					// Mode3 shows the 2x2 grid [2,2], [2,4], [4,2], [4,4]. Each cell styles a
					// different subset of positions, and every unstyled position is either set to
					// None or copied from the old border. For example, [2,2] keeps the old Right
					// and Bottom sides in its third and fourth positions.
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Top = oldBorder.Right;
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					// [2,4]: the first position is None, the second and third are styled, and the
					// fourth is kept from the old Bottom side.
					cell = PreviewSpread.ActiveSheet.Cells[2, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{

						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					// [4,2]: the first and fourth positions are styled, the second is None, and
					// the third is copied from the old Right side.
					cell = PreviewSpread.ActiveSheet.Cells[4, 2];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Top = oldBorder.Right;
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);
					}
					// [4,4] is the only Mode3 cell that inherits no side: its first and second
					// positions are None and its third and fourth are styled.
					cell = PreviewSpread.ActiveSheet.Cells[4, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(selectedLineStyle, this.previewBox.BackColor);
					if (oldBorder != null)
					{

						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						cell.Border = new ComplexBorder(col3Left, col3Right, row3Top, row3Bottom);

					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Puts a side built from BottomStyle and BottomColor into the third constructor position
		/// of the preview cells in the highest-indexed preview column. That column is column 2 in
		/// Mode0 and Mode1, and column 4 in Mode2 and Mode3. Column 2 cells are not touched in
		/// Mode2 or Mode3. Positions not forced to None are copied from the old ComplexBorder
		/// together with its diagonals.
		/// </summary>
		private void ApplyRightBorders2(object sender, EventArgs e)
		{
			Cell cell;
			ComplexBorder oldBorder;
			ComplexBorderSide col3Left, row3Top, row3Bottom;
			// Built once and shared by every cell this call updates.
			ComplexBorderSide outlineBorder = new ComplexBorderSide(BottomStyle, BottomColor);

			switch (PreviewControl.CurrentSelection)
			{
				// Mode0 and Mode1 both start with [2,2], keeping its first, second and fourth
				// positions from the old border.
				case Mode.Mode0:
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					if (oldBorder != null)
					{
						col3Left = oldBorder.Left;
						row3Top = oldBorder.Top;
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					break;
				case Mode.Mode1:
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					if (oldBorder != null)
					{
						col3Left = oldBorder.Left;
						row3Top = oldBorder.Top;
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					// Mode1 also updates [4,2]. Its second position is forced to None instead of
					// being inherited, while the first and fourth are kept.
					cell = PreviewSpread.ActiveSheet.Cells[4, 2];
					oldBorder = cell.Border as ComplexBorder;
					row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						col3Left = oldBorder.Left;
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					break;
				case Mode.Mode2:
					// Mode2 updates only [2,4], forcing its first position to None.
					cell = PreviewSpread.ActiveSheet.Cells[2, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Bottom = oldBorder.Bottom;
						row3Top = oldBorder.Top;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					break;
				case Mode.Mode3:
					// Mode3 updates [2,4] and [4,4]. Both force the first position to None, and
					// [4,4] also forces the second, so only its fourth position is inherited.
					cell = PreviewSpread.ActiveSheet.Cells[2, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Top = oldBorder.Top;
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					cell = PreviewSpread.ActiveSheet.Cells[4, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Bottom = oldBorder.Bottom;
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, row3Top, outlineBorder, row3Bottom);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sets the diagonal on each preview cell the mode shows, copying the old Left, Top, Right
		/// and Bottom sides into the first four constructor positions. Unlike the other handlers it
		/// does not switch on the mode. [2,2] is always updated, even for a mode outside Mode0 to
		/// Mode3, and the other cells are added by independent checks, so Mode3 reaches all four.
		/// The diagonal flags come from IsHorizontalSplit and IsVerticalSplit rather than the old
		/// border, so these fields must be set before the call; ClearBorders resets both to false.
		/// </summary>
		private void ApplyDiagonalBorders(object sender, EventArgs e)
		{
			Cell cell;
			ComplexBorder oldBorder;
			ComplexBorderSide col3Left, col3Right, row3Top, row3Bottom;
			// One side built from ActiveDiagonalStyle and ColorDiagonalDown is shared by every
			// updated cell.
			ComplexBorderSide innerBorder = new ComplexBorderSide(ActiveDiagonalStyle, ColorDiagonalDown);

			cell = PreviewSpread.ActiveSheet.Cells[2, 2];
			oldBorder = cell.Border as ComplexBorder;
			if (oldBorder != null)
			{
				col3Left = oldBorder.Left;
				col3Right = oldBorder.Right;
				row3Top = oldBorder.Top;
				row3Bottom = oldBorder.Bottom;
			}
			else
			{
				col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
			}
			// The old Diagonal, DiagonalUp and DiagonalDown are discarded here and replaced by
			// innerBorder and the two split flags.
			cell.Border = new ComplexBorder(col3Left, row3Top, col3Right, row3Bottom, innerBorder, IsHorizontalSplit, IsVerticalSplit);
			// [4,2] exists only in Mode1 and Mode3.
			if ((PreviewControl.CurrentSelection == Mode.Mode1) || (PreviewControl.CurrentSelection == Mode.Mode3))
			{
				cell = PreviewSpread.ActiveSheet.Cells[4, 2];
				oldBorder = cell.Border as ComplexBorder;
				if (oldBorder != null)
				{
					col3Left = oldBorder.Left;
					col3Right = oldBorder.Right;
					row3Top = oldBorder.Top;
					row3Bottom = oldBorder.Bottom;
				}
				else
				{
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				}
				cell.Border = new ComplexBorder(col3Left, row3Top, col3Right, row3Bottom, innerBorder, IsHorizontalSplit, IsVerticalSplit);
			}
			// [2,4] exists only in Mode2 and Mode3.
			if ((PreviewControl.CurrentSelection == Mode.Mode2) || (PreviewControl.CurrentSelection == Mode.Mode3))
			{
				cell = PreviewSpread.ActiveSheet.Cells[2, 4];
				oldBorder = cell.Border as ComplexBorder;
				if (oldBorder != null)
				{
					col3Left = oldBorder.Left;
					col3Right = oldBorder.Right;
					row3Top = oldBorder.Top;
					row3Bottom = oldBorder.Bottom;
				}
				else
				{
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				}
				cell.Border = new ComplexBorder(col3Left, row3Top, col3Right, row3Bottom, innerBorder, IsHorizontalSplit, IsVerticalSplit);
			}
			// [4,4] exists only in Mode3.
			if ((PreviewControl.CurrentSelection == Mode.Mode3))
			{
				cell = PreviewSpread.ActiveSheet.Cells[4, 4];
				oldBorder = cell.Border as ComplexBorder;
				if (oldBorder != null)
				{
					col3Left = oldBorder.Left;
					col3Right = oldBorder.Right;
					row3Top = oldBorder.Top;
					row3Bottom = oldBorder.Bottom;
				}
				else
				{
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Top = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
				}
				cell.Border = new ComplexBorder(col3Left, row3Top, col3Right, row3Bottom, innerBorder, IsHorizontalSplit, IsVerticalSplit);
			}
		}

		/// <summary>
		/// Writes a side built from InsideStyle and ColorDiagonalUp into the second constructor
		/// position of the preview cells in row 2. That is [2,2] in every listed mode, plus [2,4]
		/// in Mode2 and Mode3. Row 4 cells are left alone even in Mode1 and Mode3. The other
		/// positions and the diagonals are carried over from an existing ComplexBorder or become
		/// None.
		/// </summary>
		private void ApplyTopBorders2(object sender, EventArgs e)
		{
			Cell cell;
			ComplexBorder oldBorder;
			ComplexBorderSide col3Left, col3Right, row3Bottom;
			ComplexBorderSide diagBorder = new ComplexBorderSide(InsideStyle, ColorDiagonalUp);

			switch (PreviewControl.CurrentSelection)
			{
				// Mode0 and Mode1 have one cell in row 2. The Mode2/Mode3 branch repeats this same
				// step for [2,2] before handling [2,4].
				case Mode.Mode0:
				case Mode.Mode1:
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					if (oldBorder != null)
					{
						col3Left = oldBorder.Left;
						row3Bottom = oldBorder.Bottom;
						col3Right = oldBorder.Right;
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom);
					}
					break;
				case Mode.Mode2:
				case Mode.Mode3:
					cell = PreviewSpread.ActiveSheet.Cells[2, 2];
					oldBorder = cell.Border as ComplexBorder;
					if (oldBorder != null)
					{
						col3Left = oldBorder.Left;
						row3Bottom = oldBorder.Bottom;
						col3Right = oldBorder.Right;
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom);
					}
					// On [2,4] the first position is forced to None and only the third and fourth
					// are inherited.
					cell = PreviewSpread.ActiveSheet.Cells[2, 4];
					oldBorder = cell.Border as ComplexBorder;
					col3Left = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
					if (oldBorder != null)
					{
						row3Bottom = oldBorder.Bottom;
						col3Right = oldBorder.Right;
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom, oldBorder.Diagonal, oldBorder.DiagonalUp, oldBorder.DiagonalDown);
					}
					else
					{
						row3Bottom = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						col3Right = new ComplexBorderSide(ComplexBorderSideStyle.None, this.previewBox.BackColor);
						cell.Border = new ComplexBorder(col3Left, diagBorder, col3Right, row3Bottom);
					}
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Removes borders from the target Spread, not the preview, over the stored selection given
		/// by SelectionRow, SelectionColumn, selectionRowCount and selectionColumnCount.
		/// HasPendingClear is tested first, then HasPendingSelection; only when neither is set does
		/// the per-column, per-row or per-cell clear run.
		/// </summary>
		private void ClearBorders()
		{
			if (PreviewControl.HasPendingClear)
			{
				//outer
				FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(SelectionRow, SelectionColumn, selectionRowCount, selectionColumnCount);
				// Passing null removes the outline border of the range. CellRange takes row,
				// column, row count and column count, so row 1, column 2 with counts 3 and 2
				// covers rows 1 to 3 and columns 2 to 3.
				this.Spread.ActiveSheet.SetOutlineBorder(range, null);
			}
			else if (PreviewControl.HasPendingSelection)
			{
				//inner
				FarPoint.Win.Spread.Model.CellRange range = new FarPoint.Win.Spread.Model.CellRange(SelectionRow, SelectionColumn, selectionRowCount, selectionColumnCount);
				// Null here clears only the borders between cells inside the range, leaving its
				// outline alone.
				this.Spread.ActiveSheet.SetInsideBorder(range, null);
			}
			else
			{
				//custom border clear
				if (SelectionRow == -1)
				{
					//column clear
					for (int i = SelectionColumn; i < (SelectionColumn + selectionColumnCount); i++)
					{
						// A SelectionRow of -1 marks a column selection, so each selected column's
						// Border is cleared. For example, column 3 with a count of 2 clears
						// columns 3 and 4.
						this.Spread.ActiveSheet.Columns[i].Border = null;
					}
				}
				else if (SelectionColumn == -1)
				{
					//row clear
					for (int i = SelectionRow; i < (SelectionRow + selectionRowCount); i++)
					{
						// A SelectionColumn of -1 marks a row selection, which is cleared row by
						// row in the same way.
						this.Spread.ActiveSheet.Rows[i].Border = null;
					}
				}
				else
				{
					for (int i = SelectionRow; i < (SelectionRow + selectionRowCount); i++)
					{
						for (int j = SelectionColumn; j < (SelectionColumn + selectionColumnCount); j++)
						{
							// Otherwise every cell in the rectangle is cleared one at a time. For
							// example, rows 1 to 2 by columns 0 to 2 clears six cells.
							this.Spread.ActiveSheet.Cells[i, j].Border = null;
						}
					}
				}
			}

			//reset horizonal and vertical border flags
			IsVerticalSplit = IsHorizontalSplit = false;
		}

		/// <summary>
		/// Opens BorderEditorUI seeded with PreviewControl.SourceBorder and, on OK, reads the
		/// border back from its SuperEditPreview control. The search covers the dialog's direct
		/// children and one level inside each GroupBox; if it finds several previews, the last one
		/// visited wins. Any result other than OK only changes the caption, and CachedBorder keeps
		/// its previous value.
		/// </summary>
		private void ShowBorderEditor(object sender, EventArgs e)
		{
			BorderEditorUI editor = new BorderEditorUI(PreviewControl.SourceBorder);
			IBorder border = null;
			if (editor.ShowDialog(this) == DialogResult.OK)
			{
				foreach (Control control in editor.Controls)
				{
					if (control is SuperEditPreview)
					{
						border = ((SuperEditBase)control).Border;
					}
					else if (control is GroupBox)
					{
						foreach (Control child in control.Controls)
						{
							if (child is SuperEditPreview)
							{
								border = ((SuperEditBase)child).Border;
							}
						}
					}
				}
				// A null border, as when no preview control is found, leaves the cache, caption
				// and list selection unchanged.
				if (border != null)
				{
					PreviewControl.CachedBorder = border;
					string borderType;
					// Only three types are named; any other IBorder is labelled EmptyBorder.
					if (border is LineBorder)
					{
						borderType = "LineBorder";
					}
					else if (border is BevelBorder)
					{
						borderType = "BevelBorder";
					}
					else if (border is CompoundBorder)
					{
						borderType = "CompoundBorder";
					}
					else
					{
						borderType = "EmptyBorder";
					}
					this.LabelCaption.Text = "Custom border set to: " + borderType;
					// Selects and scrolls to the list item at index LineStyleImageCount, so
					// LineStyleList must hold more than LineStyleImageCount items or the indexer
					// throws.
					LineStyleList.Items[LineStyleImageCount].Selected = true;
					LineStyleList.Items[LineStyleImageCount].EnsureVisible();
				}
			}
			else
			{
				this.LabelCaption.Text = "Custom border cleared.";
			}
		}

		/// <summary>
		/// Detaches the ImageList from each button. When called from another thread it marshals the
		/// assignment onto the button's UI thread through Invoke, which waits for it to finish
		/// before the next button is handled.
		/// </summary>
		private void ClearButtonImages(params Button[] buttons)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				Button button = buttons[i];
				if (button.InvokeRequired)
				{
					button.Invoke(new System.Action(() => button.ImageList = null));
				}
				else
				{
					button.ImageList = null;
				}
			}
		}

		/// <summary>
		/// Detaches image lists from the border buttons and LineStyleList before anything is
		/// disposed. The detach and the disposal of the three scaling objects run whether or not
		/// disposing is true; only Components is gated on disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			ClearButtonImages(BorderTopButton, BorderInsideVerticalButton, BorderInsideHorizontalButton, ButtonTop, BorderRightButton, BorderBottomButton, BorderLeftButton, ButtonBottom, ButtonVertical, ButtonNone, ButtonHorizontal);
			// Same thread check as ClearButtonImages, applied to both image lists of the list view
			// in a single Invoke.
			if (LineStyleList.InvokeRequired)
			{
				LineStyleList.Invoke(
					new System.Action(
						delegate ()
						{
							LineStyleList.LargeImageList = null;
							LineStyleList.SmallImageList = null;
						}));
			}
			else
			{
				LineStyleList.LargeImageList = null;
				LineStyleList.SmallImageList = null;
			}

			if (disposing && (Components != null))
			{
				Components.Dispose();
			}

			// Each scaling field is set to null after Dispose, so a second call to Dispose skips
			// it.
			if (ButtonImageScaling != null)
			{
				ButtonImageScaling.Dispose();
				ButtonImageScaling = null;
			}
			if (LabelImageScaling != null)
			{
				LabelImageScaling.Dispose();
				LabelImageScaling = null;
			}
			if (ListImageScaling != null)
			{
				ListImageScaling.Dispose();
				ListImageScaling = null;
			}
			
			// The base UserControl disposal runs last, after this class's own resources are
			// released.
			base.Dispose(disposing);
		}

	}
}
