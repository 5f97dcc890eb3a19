/*
 * Copies a border layout drawn in a small preview spreadsheet onto the selected ranges of the main
 * spreadsheet, and handles four buttons that switch individual border sides on and off.
 * ApplyBorder takes one of two routes. If the preview control has no cached border, it walks every
 * range in Selections, sorts each one by shape (single cell, one-row strip or whole rows,
 * one-column strip or whole columns, block, or whole sheet) and builds each cell's border from the
 * preview cells at rows and columns 2 and 4. If there is a cached border, it applies that single
 * border to the selection held in SelectionRow, SelectionColumn and the two count fields. Each
 * click handler updates a style and color pair from the shared previewBox color, clears a pending
 * flag on PreviewControl, calls PushStateToPreview, and then calls a per-side apply method, so the
 * pending flags it clears decide which branch a later cached-border ApplyBorder takes.
 */
using System;
using FarPoint.Win.Spread.Model ;
using FarPoint.Win.Spread.CellType ;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public partial class BorderEditorControl : UserControl
	{
		/// <summary>
		/// Writes borders into Spread.ActiveSheet and only reads PreviewSpread, PreviewControl and
		/// IsDiagonalEnabled. The one exception is a block range with a non-null TableBorderValue:
		/// there the method replaces TableBorderValue instead of changing any cell.
		/// </summary>
		public void ApplyBorder()
		{
			// A null CachedBorder selects the per-range path, which rebuilds borders from the
			// preview cells. A non-null cached border skips this whole loop and is applied as one
			// border further down.
			if (this.PreviewControl.CachedBorder == null)
			{
				// Each range is handled on its own, so when several selected ranges share cells,
				// the later range overwrites the borders the earlier one wrote.
				for (int i = 0; i < this.Selections.Length; i ++)
				{
					// Values of -1 in Row, Column or the counts are read below as whole-row or
					// whole-column spans: they lead to writes on Rows, Columns or the default
					// style rather than on individual cells.
					CellRange cellRange = this.Selections[i];
					// The shape tests run in order and the first match wins, so a range with more
					// than one row and more than one column is always a block (Mode3). Because &&
					// binds tighter than ||, each of the two middle tests reads as "whole span, or
					// a strip one cell thick".
					global::Mode mode ;
					// Example: RowCount 3 with ColumnCount 4 gives Mode3, RowCount 1 with
					// ColumnCount 4 gives Mode2, and RowCount 3 with ColumnCount 1 gives Mode1.
					if (cellRange.ColumnCount > 1 && cellRange.RowCount > 1)
					{
						mode = global::Mode.Mode3;
					}
					else if (cellRange.Column == -1 && cellRange.ColumnCount == -1 && cellRange.RowCount >= 1 || cellRange.ColumnCount > 1 && cellRange.RowCount == 1)
					{
						// Column -1 with ColumnCount -1 describes whole rows, while RowCount 1
						// with several columns is a horizontal strip. Both reach the Mode2 case,
						// which tells them apart by testing ColumnCount == -1.
						mode = global::Mode.Mode2;
					}
					else if (cellRange.Row == -1 && cellRange.RowCount == -1 && cellRange.ColumnCount >= 1 || cellRange.RowCount > 1 && cellRange.ColumnCount == 1)
					{
						// Row -1 with RowCount -1 describes whole columns, while several rows in
						// one column is a vertical strip. The Mode1 case tells them apart by
						// testing RowCount == -1.
						mode = global::Mode.Mode1;
					}
					else if (cellRange.Row == -1 && cellRange.Column == -1 && cellRange.ColumnCount == -1 && cellRange.RowCount == -1)
					{
						// Only a range with all four fields at -1 gets here. The Mode4 case
						// handles it by writing the sheet's default style.
						mode = global::Mode.Mode4;
					}
					else
					{
						// Every other range, such as a single cell with both counts equal to 1,
						// falls to Mode0, which touches only the cell at Row, Column.
						mode = global::Mode.Mode0;
					}
					// The outer switch on range shape decides which sheet cells are written.
					// Inside each case, a second switch on PreviewControl.CurrentSelection decides
					// which preview cells supply the sides. Any combination without a matching
					// inner case leaves the sheet unchanged.
					switch (mode)
					{
						case global::Mode.Mode0:
						{
							// The preview grid is read at four index pairs: (2,2) top-left, (2,4)
							// top-right, (4,2) bottom-left and (4,4) bottom-right. Each case below
							// folds some of them into one border for this single cell.
							Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column];
							switch (this.PreviewControl.CurrentSelection)
							{
								case global::Mode.Mode0:
									// With a single-cell preview the mapping is one to one: the
									// top-left preview border is copied as is, including when it
									// is null.
									cell.Border = this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
									break;
								case global::Mode.Mode1:
								{
									// The casts throw InvalidCastException unless the preview
									// border is a ComplexBorder or null. A null is then replaced
									// by an all-None ComplexBorder so its side properties can
									// still be read.
									ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
									ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
									IBorder border;
									// When diagonals are enabled, the cell border is cleared to
									// null instead of being assembled from the preview.
									if (this.IsDiagonalEnabled)
									{
										border = null;
									}
									else
									{
										if (complexBorder == null)
										{
											complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										if (complexBorder2 == null)
										{
											complexBorder2 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										// A vertical preview folded into one cell: left, top,
										// right and the diagonals come from the top preview cell,
										// and only the bottom comes from the bottom-left preview
										// cell (4,2).
										border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder.Right, complexBorder2.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
									}
									cell.Border = border;
									break;
								}
								case global::Mode.Mode2:
								{
									ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
									ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
									IBorder border;
									if (this.IsDiagonalEnabled)
									{
										border = null;
									}
									else
									{
										if (complexBorder == null)
										{
											complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										if (complexBorder2 == null)
										{
											complexBorder2 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										// A horizontal preview folded into one cell: the right
										// side comes from (2,4), and every other side and the
										// diagonals come from (2,2).
										border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder2.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
									}
									cell.Border = border;
									break;
								}
								case global::Mode.Mode3:
								{
									ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
									ComplexBorder complexBorder3 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 4].Border;
									IBorder border;
									if (this.IsDiagonalEnabled)
									{
										border = null;
									}
									else
									{
										if (complexBorder == null)
										{
											complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										if (complexBorder3 == null)
										{
											complexBorder3 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
										}
										// A block preview folded into one cell: left, top and the
										// diagonals come from the top-left cell, and right and
										// bottom come from the bottom-right cell (4,4).
										border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder3.Right, complexBorder3.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
									}
									cell.Border = border;
									break;
								}
							}
							break;
						}
						case global::Mode.Mode1:
						{
							// RowCount -1 means whole columns, so each column's Border is set
							// straight from the top-left preview cell with no per-cell merging.
							// Example: Column 3 with ColumnCount 2 writes columns 3 and 4.
							if (cellRange.RowCount == -1)
							{
								for (int j = 1; j <= cellRange.ColumnCount; j ++)
								{
									this.Spread.ActiveSheet.Columns[cellRange.Column + j - 1].Border = this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
								}
							}
							else
							{
								// Otherwise the range is a one-column strip of at least two rows,
								// so the first-row and last-row branches are always different
								// cells. Example: RowCount 4 gives k = 1 as the first row, k = 2
								// and 3 as middle rows, and k = 4 as the last row.
								for (int k = 1; k <= cellRange.RowCount; k ++)
								{
									global::Mode mode2 ;
									if (k == 1)
									{
										Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column];
										mode2 = this.PreviewControl.CurrentSelection;
										switch (mode2)
										{
											case global::Mode.Mode1:
											{
												// With a vertical preview, the first cell copies the
												// top preview cell unchanged, including when it is
												// null.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												cell.Border = complexBorder;
												break;
											}
											case global::Mode.Mode3:
											{
												// With a block preview on a one-column strip, the
												// top-left cell supplies left, top and the
												// diagonals, and the top-right cell (2,4) supplies
												// right and bottom.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder2 == null)
													{
														complexBorder2 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder2.Right, complexBorder2.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
									else if (k == cellRange.RowCount)
                                    {
                                        // The row index is Row + k - 1, so k = RowCount addresses
                                        // the last row. Example: Row 5 with RowCount 4 gives row
                                        // 8.
                                        Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + k - 1, cellRange.Column];
										mode2 = this.PreviewControl.CurrentSelection;
										switch (mode2)
										{
											case global::Mode.Mode1:
											{
												// With a vertical preview, the last cell copies the
												// bottom preview cell (4,2) unchanged.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												cell.Border = complexBorder;
												break;
											}
											case global::Mode.Mode3:
											{
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												ComplexBorder complexBorder4 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 4].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder4 == null)
													{
														complexBorder4 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													// The top side is set to a None side instead of
													// being taken from a preview cell. Left and the
													// diagonals come from (4,2), and right and bottom
													// come from (4,4).
													border = new ComplexBorder(complexBorder.Left, new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder4.Right, complexBorder4.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
									else
									{
                                        Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + k - 1, cellRange.Column];
										mode2 = this.PreviewControl.CurrentSelection;
										switch (mode2)
										{
											case global::Mode.Mode1:
											{
												// Middle rows reuse the top preview cell with its
												// top side replaced by None. When diagonals are
												// enabled, the preview border is used unchanged, top
												// side included.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													border = new ComplexBorder(complexBorder.Left, new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
											case global::Mode.Mode3:
											{
												// Middle rows with a block preview: left and the
												// diagonals come from (2,2), right and bottom come
												// from (2,4), and the top is set to None.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder5 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder5 == null)
													{
														complexBorder5 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													border = new ComplexBorder(complexBorder.Left, new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder5.Right, complexBorder5.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
								}
							}
							break;
						}
						case global::Mode.Mode2:
						{
							// ColumnCount -1 means whole rows, so each row's Border is set from
							// (2,2). Example: Row 4 with RowCount 3 writes rows 4, 5 and 6.
							if (cellRange.ColumnCount == -1)
							{
								for (int l = 1; l <= cellRange.RowCount; l ++)
								{
									this.Spread.ActiveSheet.Rows[cellRange.Row + l - 1].Border = this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
								}
							}
							else
							{
								// Otherwise the range is a one-row strip of at least two columns.
								// It mirrors the column case, with a first-column branch, a
								// last-column branch and a branch for every column between them.
								for (int m = 1; m <= cellRange.ColumnCount; m ++)
								{
									if (m == 1)
									{
										Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column];
										global::Mode mode3 = this.PreviewControl.CurrentSelection;
										switch (mode3)
										{
											case global::Mode.Mode2:
											{
												// With a horizontal preview, the first cell copies
												// (2,2) unchanged.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												cell.Border = complexBorder;
												break;
											}
											case global::Mode.Mode3:
											{
												// With a block preview, the first cell takes left,
												// top and the diagonals from (2,2), and right and
												// bottom from the bottom-left preview cell (4,2).
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder2 == null)
													{
														complexBorder2 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													border = new ComplexBorder(complexBorder.Left, complexBorder.Top, complexBorder2.Right, complexBorder2.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
									else if (m == cellRange.ColumnCount)
									{
										// The column index is Column + m - 1, so m = ColumnCount
										// addresses the last column. Example: Column 2 with
										// ColumnCount 5 gives column 6.
										Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column + m - 1];
										global::Mode mode4 = this.PreviewControl.CurrentSelection;
										switch (mode4)
										{
											case global::Mode.Mode2:
											{
												// With a horizontal preview, the last cell copies
												// the top-right preview cell (2,4) unchanged.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												cell.Border = complexBorder;
												break;
											}
											case global::Mode.Mode3:
											{
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												ComplexBorder complexBorder3 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 4].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder3 == null)
													{
														complexBorder3 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													// The left side is set to None. Top and the
													// diagonals come from (2,4), and right and bottom
													// come from (4,4).
													border = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Top, complexBorder3.Right, complexBorder3.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
									else
									{
                                        Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column + m - 1];
										switch (this.PreviewControl.CurrentSelection)
										{
											case global::Mode.Mode2:
											{
												// Middle columns take (2,2) with its left side
												// replaced by None. When diagonals are enabled, the
												// preview border is used unchanged.
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													border = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Top, complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
											case global::Mode.Mode3:
											{
												ComplexBorder complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												IBorder border;
												if (this.IsDiagonalEnabled)
												{
													border = null;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													if (complexBorder2 == null)
													{
														complexBorder2 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													// Same sources as the first-cell block case, except
													// the left side is set to None: top and the
													// diagonals come from (2,2), and right and bottom
													// come from (4,2).
													border = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Top, complexBorder2.Right, complexBorder2.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												cell.Border = border;
												break;
											}
										}
									}
								}
							}
							break;
						}
						case global::Mode.Mode3:
						{
							// These locals collect sides for a TableBorder. complexBorder is also
							// reused as a scratch variable by the per-cell branches further down.
							ComplexBorder complexBorder = null;
							ComplexBorderSide left = null;
							ComplexBorderSide top = null;
							ComplexBorderSide right = null;
							ComplexBorderSide bottom = null;
							ComplexBorderSide diagonal = null;
							ComplexBorderSide diagonalUp = null;
							// When TableBorderValue is present, the block is not written cell by
							// cell. A new TableBorder is built from the preview and stored in
							// TableBorderValue, and the sheet's cells are left as they are.
							if (this.TableBorderValue != null)
							{
								complexBorder = null;
								left = null;
								top = null;
								right = null;
								bottom = null;
								diagonal = null;
								diagonalUp = null;
								// The 'as' operator yields null for a border that is not a
								// ComplexBorder, so this branch does not throw the way the casts
								// elsewhere can. A null corner leaves its sides null.
								complexBorder = (this.PreviewSpread.ActiveSheet.Cells[2, 2].Border as ComplexBorder);
								if (complexBorder != null)
								{
									// A side is kept only when the matching Inset value is
									// nonzero; otherwise it stays null. The bottom and right sides
									// of (2,2) feed the diagonal and diagonalUp arguments.
									top = ((complexBorder.Inset.Top != 0) ? complexBorder.Top : null);
									left = ((complexBorder.Inset.Left != 0) ? complexBorder.Left : null);
									diagonal = ((complexBorder.Inset.Bottom != 0) ? complexBorder.Bottom : null);
									diagonalUp = ((complexBorder.Inset.Right != 0) ? complexBorder.Right : null);
								}
								complexBorder = (this.PreviewSpread.ActiveSheet.Cells[4, 4].Border as ComplexBorder);
								if (complexBorder != null)
								{
									// Right and bottom come from the bottom-right preview cell
									// (4,4), again kept only when its Inset values are nonzero.
									right = ((complexBorder.Inset.Right != 0) ? complexBorder.Right : null);
									bottom = ((complexBorder.Inset.Bottom != 0) ? complexBorder.Bottom : null);
								}
								// The argument order is left, top, right, bottom, then diagonalUp
								// before diagonal.
								TableBorder tableBorder = new TableBorder(left, top, right, bottom, diagonalUp, diagonal);
								this.TableBorderValue = tableBorder;
							}
							else
							{
								// With diagonals enabled, every cell of the block is cleared to
								// null and no outline is set afterwards.
								if (this.IsDiagonalEnabled)
								{
									for (int j = 1; j <= cellRange.RowCount; j ++)
									{
										for (int k = 1; k <= cellRange.ColumnCount; k ++)
										{
                                            Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + j - 1, cellRange.Column + k - 1];
											cell.Border = null;
										}
									}
								}
								else
								{
									// These are the four preview corners: complexBorder2 is
									// top-left, complexBorder3 top-right, complexBorder4
									// bottom-left and complexBorder5 bottom-right. These casts
									// throw if a preview border is not a ComplexBorder or null.
									ComplexBorder complexBorder2 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
									ComplexBorder complexBorder3 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
									ComplexBorder complexBorder4 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
									ComplexBorder complexBorder5 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 4].Border;
									// Each flag is true only when the corners involved exist and
									// agree on a side. flag covers the top edge and flag2 the
									// bottom edge. flag3 covers the left edge and flag4 the right
									// edge. flag5 is the inner vertical line (the rights of 2 and
									// 4, and the lefts of 3 and 5), and flag6 is the inner
									// horizontal line (the bottoms of 2 and 3, and the tops of 4
									// and 5). A true flag takes that side from the preview; a
									// false flag keeps what the cell already has.
									bool flag = complexBorder2 != null && complexBorder3 != null && complexBorder2.Top.Equals(complexBorder3.Top);
									bool flag2 = complexBorder4 != null && complexBorder5 != null && complexBorder4.Bottom.Equals(complexBorder5.Bottom);
									bool flag3 = complexBorder2 != null && complexBorder4 != null && complexBorder2.Left.Equals(complexBorder4.Left);
									bool flag4 = complexBorder3 != null && complexBorder5 != null && complexBorder3.Right.Equals(complexBorder5.Right);
									bool flag5 = complexBorder2 != null && complexBorder4 != null && complexBorder3 != null && complexBorder5 != null && complexBorder2.Right.Equals(complexBorder4.Right) && complexBorder3.Left.Equals(complexBorder5.Left);
									bool flag6 = complexBorder2 != null && complexBorder3 != null && complexBorder4 != null && complexBorder5 != null && complexBorder2.Bottom.Equals(complexBorder3.Bottom) && complexBorder4.Top.Equals(complexBorder5.Top);
									// The branches are tested in order and the first match handles
									// the cell, so corners are caught before edges. Because a
									// block has at least two rows and two columns, the branches
									// together cover every cell exactly once. Example: a 3 by 3
									// block has 4 corners, 4 edge cells and 1 interior cell.
									for (int l = 1; l <= cellRange.RowCount; l ++)
									{
										for (int m = 1; m <= cellRange.ColumnCount; m ++)
										{
											if (l == 1 && m == 1)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column];
												// Every cell is merged the same way. If the cell
												// already has a ComplexBorder, each side comes from
												// the preview when its flag is true and from the
												// cell when it is false. If the cell has no border
												// or an EmptyBorder, a false flag leaves that side
												// null. Any other border type is replaced by the
												// preview border unchanged. The diagonals always
												// come from the preview, and a null preview corner
												// clears the cell's border.
												ComplexBorder complexBorder6 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												if (complexBorder6 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														// Top-left corner: left follows flag3, top follows
														// flag, and right and bottom follow the inner flags
														// flag5 and flag6.
														complexBorder6 = new ComplexBorder(flag3 ? complexBorder6.Left : ((ComplexBorder)cell.Border).Left, flag ? complexBorder6.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder6.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder6.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder6.Diagonal, complexBorder6.DiagonalUp, complexBorder6.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder6 = new ComplexBorder(flag3 ? complexBorder6.Left : null, flag ? complexBorder6.Top : null, flag5 ? complexBorder6.Right : null, flag6 ? complexBorder6.Bottom : null, complexBorder6.Diagonal, complexBorder6.DiagonalUp, complexBorder6.DiagonalDown);
													}
												}
												cell.Border = complexBorder6;
											}
											else if (l == 1 && m == cellRange.ColumnCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column + m - 1];
												ComplexBorder complexBorder7 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												if (complexBorder7 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														// Top-right corner: right follows flag4, left
														// follows the inner vertical flag5, top follows flag
														// and bottom follows flag6.
														complexBorder7 = new ComplexBorder(flag5 ? complexBorder7.Left : ((ComplexBorder)cell.Border).Left, flag ? complexBorder7.Top : ((ComplexBorder)cell.Border).Top, flag4 ? complexBorder7.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder7.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder7.Diagonal, complexBorder7.DiagonalUp, complexBorder7.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder7 = new ComplexBorder(flag5 ? complexBorder7.Left : null, flag ? complexBorder7.Top : null, flag4 ? complexBorder7.Right : null, flag6 ? complexBorder7.Bottom : null, complexBorder7.Diagonal, complexBorder7.DiagonalUp, complexBorder7.DiagonalDown);
													}
												}
												cell.Border = complexBorder7;
											}
											else if (l == 1 && m < cellRange.ColumnCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row, cellRange.Column + m - 1];
                                                // Top-edge cells between the corners start from
                                                // (2,2) with the left side set to None. Top follows
                                                // flag, and the other three sides follow the inner
                                                // flags.
                                                complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder8;
												if (this.IsDiagonalEnabled)
												{
													complexBorder8 = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													complexBorder8 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Top, complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												if (complexBorder8 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder8 = new ComplexBorder(flag5 ? complexBorder8.Left : ((ComplexBorder)cell.Border).Left, flag ? complexBorder8.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder8.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder8.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder8.Diagonal, complexBorder8.DiagonalUp, complexBorder8.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder8 = new ComplexBorder(flag5 ? complexBorder8.Left : null, flag ? complexBorder8.Top : null, flag5 ? complexBorder8.Right : null, flag6 ? complexBorder8.Bottom : null, complexBorder8.Diagonal, complexBorder8.DiagonalUp, complexBorder8.DiagonalDown);
													}
												}
												cell.Border = complexBorder8;
											}
											else if (m == 1 && l == cellRange.RowCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column];
												// Bottom-left corner from (4,2): left follows flag3,
												// bottom follows flag2, top follows flag6 and right
												// follows flag5.
												ComplexBorder complexBorder9 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												if (complexBorder9 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder9 = new ComplexBorder(flag3 ? complexBorder9.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder9.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder9.Right : ((ComplexBorder)cell.Border).Right, flag2 ? complexBorder9.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder9.Diagonal, complexBorder9.DiagonalUp, complexBorder9.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder9 = new ComplexBorder(flag3 ? complexBorder9.Left : null, flag6 ? complexBorder9.Top : null, flag5 ? complexBorder9.Right : null, flag2 ? complexBorder9.Bottom : null, complexBorder9.Diagonal, complexBorder9.DiagonalUp, complexBorder9.DiagonalDown);
													}
												}
												cell.Border = complexBorder9;
											}
											else if (m == cellRange.ColumnCount && l == cellRange.RowCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column + m - 1];
												// Bottom-right corner from (4,4): right follows
												// flag4, bottom follows flag2, and left and top
												// follow the inner flags.
												ComplexBorder complexBorder10 = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 4].Border;
												if (complexBorder10 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder10 = new ComplexBorder(flag5 ? complexBorder10.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder10.Top : ((ComplexBorder)cell.Border).Top, flag4 ? complexBorder10.Right : ((ComplexBorder)cell.Border).Right, flag2 ? complexBorder10.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder10.Diagonal, complexBorder10.DiagonalUp, complexBorder10.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder10 = new ComplexBorder(flag5 ? complexBorder10.Left : null, flag6 ? complexBorder10.Top : null, flag4 ? complexBorder10.Right : null, flag2 ? complexBorder10.Bottom : null, complexBorder10.Diagonal, complexBorder10.DiagonalUp, complexBorder10.DiagonalDown);
													}
												}
												cell.Border = complexBorder10;
											}
											else if (m == 1 && l < cellRange.RowCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column];
                                                // Left-edge cells start from (2,2) with the top set
                                                // to None. Left follows flag3, right follows flag5,
                                                // and both top and bottom follow flag6.
                                                complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder11;
												if (this.IsDiagonalEnabled)
												{
													complexBorder11 = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													complexBorder11 = new ComplexBorder(complexBorder.Left, new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												if (complexBorder11 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder11 = new ComplexBorder(flag3 ? complexBorder11.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder11.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder11.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder11.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder11.Diagonal, complexBorder11.DiagonalUp, complexBorder11.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder11 = new ComplexBorder(flag3 ? complexBorder11.Left : null, flag6 ? complexBorder11.Top : null, flag5 ? complexBorder11.Right : null, flag6 ? complexBorder11.Bottom : null, complexBorder11.Diagonal, complexBorder11.DiagonalUp, complexBorder11.DiagonalDown);
													}
												}
												cell.Border = complexBorder11;
											}
											else if (m == cellRange.ColumnCount && l < cellRange.RowCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column + m - 1];
                                                // Right-edge cells start from (2,4) with left and
                                                // top set to None. Right follows flag4, and the
                                                // other sides follow the inner flags.
                                                complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 4].Border;
												ComplexBorder complexBorder12;
												if (this.IsDiagonalEnabled)
												{
													complexBorder12 = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													complexBorder12 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												if (complexBorder12 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder12 = new ComplexBorder(flag5 ? complexBorder12.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder12.Top : ((ComplexBorder)cell.Border).Top, flag4 ? complexBorder12.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder12.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder12.Diagonal, complexBorder12.DiagonalUp, complexBorder12.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder12 = new ComplexBorder(flag5 ? complexBorder12.Left : null, flag6 ? complexBorder12.Top : null, flag4 ? complexBorder12.Right : null, flag6 ? complexBorder12.Bottom : null, complexBorder12.Diagonal, complexBorder12.DiagonalUp, complexBorder12.DiagonalDown);
													}
												}
												cell.Border = complexBorder12;
											}
											else if (l == cellRange.RowCount && m < cellRange.ColumnCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column + m - 1];
                                                // Bottom-edge cells start from (4,2) with left and
                                                // top set to None. Bottom follows flag2, and the
                                                // other sides follow the inner flags.
                                                complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[4, 2].Border;
												ComplexBorder complexBorder13;
												if (this.IsDiagonalEnabled)
												{
													complexBorder13 = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													complexBorder13 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												if (complexBorder13 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder13 = new ComplexBorder(flag5 ? complexBorder13.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder13.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder13.Right : ((ComplexBorder)cell.Border).Right, flag2 ? complexBorder13.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder13.Diagonal, complexBorder13.DiagonalUp, complexBorder13.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder13 = new ComplexBorder(flag5 ? complexBorder13.Left : null, flag6 ? complexBorder13.Top : null, flag5 ? complexBorder13.Right : null, flag2 ? complexBorder13.Bottom : null, complexBorder13.Diagonal, complexBorder13.DiagonalUp, complexBorder13.DiagonalDown);
													}
												}
												cell.Border = complexBorder13;
											}
											else if (l < cellRange.RowCount && m < cellRange.ColumnCount)
											{
                                                Cell cell = this.Spread.ActiveSheet.Cells[cellRange.Row + l - 1, cellRange.Column + m - 1];
                                                // Interior cells start from (2,2) with left and top
                                                // set to None, and only the inner flags flag5 and
                                                // flag6 apply.
                                                complexBorder = (ComplexBorder)this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
												ComplexBorder complexBorder14;
												if (this.IsDiagonalEnabled)
												{
													complexBorder14 = complexBorder;
												}
												else
												{
													if (complexBorder == null)
													{
														complexBorder = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None));
													}
													complexBorder14 = new ComplexBorder(new ComplexBorderSide(ComplexBorderSideStyle.None), new ComplexBorderSide(ComplexBorderSideStyle.None), complexBorder.Right, complexBorder.Bottom, complexBorder.Diagonal, complexBorder.DiagonalUp, complexBorder.DiagonalDown);
												}
												if (complexBorder14 != null)
												{
													if (cell.Border is ComplexBorder)
													{
														complexBorder14 = new ComplexBorder(flag5 ? complexBorder14.Left : ((ComplexBorder)cell.Border).Left, flag6 ? complexBorder14.Top : ((ComplexBorder)cell.Border).Top, flag5 ? complexBorder14.Right : ((ComplexBorder)cell.Border).Right, flag6 ? complexBorder14.Bottom : ((ComplexBorder)cell.Border).Bottom, complexBorder14.Diagonal, complexBorder14.DiagonalUp, complexBorder14.DiagonalDown);
													}
													else if (cell.Border == null || cell.Border is EmptyBorder)
													{
														complexBorder14 = new ComplexBorder(flag5 ? complexBorder14.Left : null, flag6 ? complexBorder14.Top : null, flag5 ? complexBorder14.Right : null, flag6 ? complexBorder14.Bottom : null, complexBorder14.Diagonal, complexBorder14.DiagonalUp, complexBorder14.DiagonalDown);
													}
												}
												cell.Border = complexBorder14;
											}
										}
									}
									// When all four outer edges agree and the left, bottom, right
									// and top sides equal one another, the outline is set in one
									// call using the top-left cell's left side on all four sides.
									// The four outer flags being true guarantees all four corners
									// are non-null here. The call runs after the cell loop, so it
									// is applied on top of the merged cell borders.
									if (flag3 && flag4 && flag && flag2 && complexBorder2.Left.Equals(complexBorder4.Bottom) && complexBorder4.Bottom.Equals(complexBorder5.Right) && complexBorder3.Right.Equals(complexBorder2.Top))
									{
										this.Spread.ActiveSheet.SetOutlineBorder(cellRange, new ComplexBorder(complexBorder2.Left, complexBorder2.Left, complexBorder2.Left, complexBorder2.Left, complexBorder2.Diagonal, complexBorder2.DiagonalUp, complexBorder2.DiagonalDown));
									}
								}
							}
							break;
						}
						case global::Mode.Mode4:
							// For a whole-sheet selection, the top-left preview border becomes the
							// sheet's default style border instead of being written to cells.
							this.Spread.ActiveSheet.DefaultStyle.Border = this.PreviewSpread.ActiveSheet.Cells[2, 2].Border;
							break;
					} // switch
					

				} // for
				return;
			}
			IBorder iBorder = null;
			// On the cached path, one border object is applied to the single selection held in
			// SelectionRow, SelectionColumn, selectionRowCount and selectionColumnCount. The
			// Selections array is not used.
			iBorder = this.PreviewControl.CachedBorder;
			// HasPendingClear is checked first, so when both pending flags are set only the
			// outline call runs.
			if (this.PreviewControl.HasPendingClear)
			{
				CellRange range = new CellRange(this.SelectionRow, this.SelectionColumn, this.selectionRowCount, this.selectionColumnCount);
				this.Spread.ActiveSheet.SetOutlineBorder(range, iBorder);
				return;
			}
			// Only the inside lines of the range take the cached border in this branch.
			if (this.PreviewControl.HasPendingSelection)
			{
				CellRange range2 = new CellRange(this.SelectionRow, this.SelectionColumn, this.selectionRowCount, this.selectionColumnCount);
				this.Spread.ActiveSheet.SetInsideBorder(range2, iBorder);
				return;
			}
			// SelectionRow -1 means whole columns. Example: SelectionColumn 2 with
			// selectionColumnCount 3 writes columns 2, 3 and 4.
			if (this.SelectionRow == -1)
			{
				int num = this.SelectionColumn;
                for (; num <= this.SelectionColumn + this.selectionColumnCount - 1; num++)
				{
					this.Spread.ActiveSheet.Columns[num].Border = iBorder;
				}
			}
			else if (this.SelectionColumn == -1)
			{
				// SelectionColumn -1 means whole rows, written the same way from SelectionRow
				// through SelectionRow + selectionRowCount - 1.
				int num2 = this.SelectionRow;
                for (; num2 <= this.SelectionRow + this.selectionRowCount - 1; num2++)
                {
                    this.Spread.ActiveSheet.Rows[num2].Border = iBorder;
				}
			}
			else
			{
				// Otherwise every cell in the rectangle gets the same border object, one row at a
				// time.
				int num3 = this.SelectionRow;
                for (; num3 <= this.SelectionRow + this.selectionRowCount - 1; num3++)
				{
					int num4 = this.SelectionColumn;
					for (; num4 <= this.SelectionColumn + this.selectionColumnCount - 1; num4 ++)
					{
						this.Spread.ActiveSheet.Cells[num3, num4].Border = iBorder;
					}
				}
			}
		} // ApplyBorder




		/// <summary>
		/// Button handler that toggles LeftStyle and ColorTop using the picked line style and the
		/// previewBox color, then refreshes the preview and applies top borders.
		/// </summary>
		private void OutlineButtonClick(object sender, EventArgs e)
		{
			// Each side button turns diagonal mode off, so later ApplyBorder calls merge sides
			// instead of clearing cells to null.
			this.IsDiagonalEnabled = false;
			// A second click with the same style and color switches the side off. This comparison
			// has to run before ColorTop is overwritten below; otherwise the color test would
			// always pass.
			if (this.LeftStyle == this.selectedLineStyle && this.ColorTop.Equals(this.previewBox.BackColor))
			{
				this.LeftStyle = ComplexBorderSideStyle.None;
			}
			else
			{
				this.LeftStyle = this.selectedLineStyle;
			}
			this.ColorTop = this.previewBox.BackColor;
			// Clearing HasPendingClear keeps a later cached-border ApplyBorder from taking the
			// outline branch.
			this.PreviewControl.HasPendingClear = false;
			// PushStateToPreview runs only after the style, color and flag are updated, and the
			// per-side apply call comes last.
			this.PushStateToPreview();
			this.ApplyTopBorders(sender, e);
		}

		/// <summary>
		/// Same toggle pattern, here for StyleBottom and ColorBottom. It clears HasPendingSelection
		/// instead of HasPendingClear and finishes by calling ApplyBottomBorders.
		/// </summary>
		private void InsideButtonClick(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			if (StyleBottom == this.selectedLineStyle && this.ColorBottom.Equals(this.previewBox.BackColor))
			{
				StyleBottom = ComplexBorderSideStyle.None;
			}
			else
			{
				StyleBottom = this.selectedLineStyle;
			}
			this.ColorBottom = this.previewBox.BackColor;
			// With HasPendingSelection cleared, a later cached-border ApplyBorder calls
			// SetInsideBorder no more, and only reaches the outline call if HasPendingClear is
			// set.
			this.PreviewControl.HasPendingSelection = false;
			this.PushStateToPreview();
			this.ApplyBottomBorders(sender, e);
		}

		/// <summary>
		/// Same toggle pattern, here for RightStyle and ColorLeft, finishing with
		/// ApplyRightBorders.
		/// </summary>
		private void GridButtonClick(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			// Example: if RightStyle already equals selectedLineStyle and ColorLeft equals
			// previewBox.BackColor, the click sets RightStyle to None; if either differs,
			// RightStyle becomes selectedLineStyle.
			if (this.RightStyle == this.selectedLineStyle && this.ColorLeft.Equals(this.previewBox.BackColor))
			{
				this.RightStyle = ComplexBorderSideStyle.None;
			}
			else
			{
				this.RightStyle = this.selectedLineStyle;
			}
			this.ColorLeft = this.previewBox.BackColor;
			this.PreviewControl.HasPendingClear = false;
			this.PushStateToPreview();
			this.ApplyRightBorders(sender, e);
		}

		/// <summary>
		/// Same toggle pattern, here for BottomStyle and BottomColor, clearing HasPendingClear and
		/// finishing with ApplyRightBorders2.
		/// </summary>
		private void SideButtonClick(object sender, EventArgs e)
		{
			this.IsDiagonalEnabled = false;
			if (this.BottomStyle == this.selectedLineStyle && BottomColor.Equals(this.previewBox.BackColor))
			{
				this.BottomStyle = ComplexBorderSideStyle.None;
			}
			else
			{
				this.BottomStyle = this.selectedLineStyle;
			}
			BottomColor = this.previewBox.BackColor;
			this.PreviewControl.HasPendingClear = false;
			this.PushStateToPreview();
			this.ApplyRightBorders2(sender, e);
		}
	}
}
