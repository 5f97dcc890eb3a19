/*
 * Keeps the shapes on a sheet anchored to cells as rows and columns change. Each shape can carry a
 * ShapeAnchor: start and end row and column indices plus pixel offsets inside those cells. These
 * methods shift the anchor indices when rows or columns are taken out at one index and counted
 * back in at another, turn anchors back into rectangles through ApplyShapeBounds, and rebuild
 * anchors from rectangles or from anchorRegistry. An index equal to RowCount + 1 or ColumnCount +
 * 1 is handled as its own case throughout, alongside the frozen trailing rows and columns. Most
 * entry points do nothing while `suspend` is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
	/// <summary>
	/// Represents a container of all shapes in a spread sheet.
	/// </summary>
	public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
	{
		/// <summary>
		/// Shifts row anchors after nEndRowAulFit rows starting at nStartRow are taken out and
		/// counted back in around nEndRow. Example: a fixed-size shape at rows 10–12, nStartRow 2,
		/// count 3, nEndRow 20. rowDelEndPos is 4 and shapeResizeNormal is false, so both offsets
		/// become -3. nEndRow is not before row 10, so nothing is added back, and the anchor
		/// becomes rows 7–9. The shape is then laid out from the new anchor.
		/// </summary>
		internal void AdjustShapesForRows(int nStartRow, int nEndRow, int nEndRowAulFit)
		{
			// Nothing to adjust with no shapes, or while updates are suspended.
			if (ContainedObjects.Count == 0 || suspend)
			{
				return;
			}

			foreach (PSShape shape in ContainedObjects)
			{
				if (!ShouldSkipShape(shape))
				{
					// The anchor is changed in place, so the shape's own ChartAnchor object
					// receives every shift below.
					ShapeAnchor vValue = shape.ChartAnchor;
					if (vValue != null)
					{
						// Frozen trailing state is read for each shape because the end index can
						// be pulled to or pushed from the first frozen trailing row.
						bool isFrozenTrailingRows = sheetView.HasFrozenTrailingRow;
						int firstfootetrailingRow = sheetView.FirstFrozenTrailingRowIndex;
						// Both ends sit at the RowCount + 1 index, so no row offsets apply; the
						// rectangle is only recomputed along the row axis.
						if (vValue.StartRow == (sheetView.RowCount + 1) && vValue.EndRow == (sheetView.RowCount + 1))
						{
							this.UpdateShapeForAxis(shape, true, false);
						}
						else if (vValue.EndRow >= (sheetView.RowCount + 1) || vValue.EndRow >= nStartRow || vValue.EndRow >= nEndRow)
						{
							// Together with the preceding test, this passes only shapes that the
							// moved range, its end position nEndRow or the RowCount + 1 index can
							// reach. Others keep their anchor untouched.
							if (vValue.StartRow >= (sheetView.RowCount + 1) || nStartRow + nEndRowAulFit >= vValue.StartRow || nEndRow >= vValue.StartRow)
							{
								bool shapeHeightStatus = true;

								int startOffset = 0;
								int endOffset = 0;

								// Index of the last row in the range that leaves, starting at
								// nStartRow.
								int rowDelEndPos = nStartRow + nEndRowAulFit - 1;
								// A shape that starts above the frozen trailing rows and ends
								// exactly at RowCount + 1 with no offset. Its end is pulled to the
								// first frozen trailing row before the arithmetic and restored to
								// RowCount + 1 after the end offset is applied.
								bool frozenChange = isFrozenTrailingRows && vValue.StartRow < firstfootetrailingRow && vValue.EndRow == sheetView.RowCount + 1 && vValue.EndRowOffset == 0;

								// Marks shapes lying wholly on one side of the frozen trailing
								// boundary; the restore step after the end offset checks this
								// flag.
								bool includeFrozenRows = frozenChange;
								if (isFrozenTrailingRows)
								{
									if (vValue.StartRow < firstfootetrailingRow && vValue.EndRow < firstfootetrailingRow)
										includeFrozenRows = true;
									else if (vValue.StartRow >= firstfootetrailingRow && vValue.StartRow < (sheetView.RowCount + 1) && vValue.EndRow >= firstfootetrailingRow && vValue.EndRow < (sheetView.RowCount + 1))
										includeFrozenRows = true;
								}
								if (frozenChange)
									vValue.EndRow = firstfootetrailingRow;

								// End fixed at RowCount + 1: only the start is shifted, by the
								// full count when the range lies above it, or back to nStartRow
								// when the range covers the start.
								if (vValue.EndRow == (sheetView.RowCount + 1))
								{
									if (rowDelEndPos < vValue.StartRow)
									{
										startOffset = startOffset - nEndRowAulFit;
									}
									else if (rowDelEndPos >= vValue.StartRow && nStartRow <= vValue.StartRow)
									{
										// The start row is inside the range that leaves, so it
										// snaps to nStartRow and loses its pixel offset.
										startOffset = startOffset - (vValue.StartRow - nStartRow);
										vValue.StartRowOffset = 0;
									}

									// The rows come back in above the start, so the count is added
									// back.
									if (nEndRow < vValue.StartRow || (nEndRow == vValue.StartRow && nEndRow < nStartRow))
									{
										startOffset = startOffset + nEndRowAulFit;
									}
								}
								else if (vValue.StartRow == (sheetView.RowCount + 1))
								{
									// Start fixed at RowCount + 1: only the end can move, and only
									// for shapes whose size follows the cells.
									if (IsSizeAdjustable(shape))
									{
										if (nStartRow <= vValue.EndRow)
										{
											// The end is shifted by the removal only when the
											// range reaches past the first frozen trailing row;
											// otherwise it shrinks only if nEndRow lies past the
											// end.
											if (rowDelEndPos >= firstfootetrailingRow)
											{
												if (rowDelEndPos < vValue.EndRow)
												{
													endOffset = endOffset - nEndRowAulFit;

												}
												else
												{
													endOffset = endOffset - (vValue.EndRow - nStartRow);
													vValue.EndRowOffset = 0;
												}

												// Adds the count back when the rows are reinserted
												// inside the shape's span, so the end returns to its
												// original row.
												if ((nEndRow <= (vValue.EndRow - 1) && (nStartRow >= nEndRow || nEndRow != vValue.StartRow)) || (nEndRow < (nStartRow) && (nEndRow < vValue.StartRow || (nEndRow == vValue.EndRow && vValue.EndRowOffset > 0))))
												{
													endOffset = endOffset + nEndRowAulFit;
												}
											}
											else if (nEndRow > vValue.EndRow)
											{
												endOffset = endOffset - nEndRowAulFit;
											}
										}
										else if (nEndRow < vValue.EndRow || (nEndRow == vValue.EndRow && vValue.EndRowOffset > 0))
										{
											endOffset = endOffset + nEndRowAulFit;
										}
									}
								}
								else
								{
									// True when the shape ends past nEndRow + 1, or on it with a
									// pixel offset, and does not start below nEndRow. In that case
									// the reinsertion lands inside the shape.
									bool shapeResizeNormal = ((vValue.EndRow > (nEndRow + 1) || (vValue.EndRow == (nEndRow + 1) && vValue.EndRowOffset > 0)) && !(vValue.StartRow > nEndRow));
									if (!shapeResizeNormal && rowDelEndPos < vValue.StartRow)
									{
										// Range wholly above the shape with no reinsertion inside
										// it: the whole shape moves up by the count.
										startOffset = startOffset - nEndRowAulFit;
										endOffset = endOffset - nEndRowAulFit;
									}
									else if (rowDelEndPos < vValue.StartRow)
									{
										startOffset = startOffset - nEndRowAulFit;
										// Range above, reinsertion inside: only the start moves
										// up. Clearing shapeHeightStatus skips the add-back step.
										shapeHeightStatus = false;
									}
									else if (rowDelEndPos >= vValue.StartRow)
									{
										if (nStartRow <= vValue.StartRow)
										{
											// The shape lies inside the range, counting an end at
											// rowDelEndPos + 1 with zero offset. It moves as a
											// block by the distance to nEndRow.
											if (rowDelEndPos >= vValue.EndRow || (vValue.EndRowOffset == 0 && vValue.EndRow == (rowDelEndPos + 1)))
											{
												shapeHeightStatus = false;
												if (nStartRow < nEndRow)
												{
													// Example: nStartRow 2, count 3, nEndRow 10 gives an
													// offset of 10 - 2 - 3 + 1 = 6, so both ends move
													// down six rows.
													startOffset = nEndRow - nStartRow - nEndRowAulFit + 1;
												}
												else
												{
													startOffset = nEndRow - nStartRow;
												}

												endOffset = startOffset;
											}
											else
											{
												// The range covers the start but not the end. The
												// start snaps to nStartRow, and a resizable shape's
												// end loses the full count.
												startOffset = startOffset - (vValue.StartRow - nStartRow);
												vValue.StartRowOffset = 0;
												if (IsSizeAdjustable(shape))
												{
													endOffset = -nEndRowAulFit;
												}

											}
										}
										else if (nStartRow <= vValue.EndRow && IsSizeAdjustable(shape))
										{
											// The range starts inside the shape: only the end of a
											// resizable shape shrinks, either by the count or back
											// to nStartRow.
											if (rowDelEndPos < vValue.EndRow)
											{
												endOffset = endOffset - nEndRowAulFit;
											}
											else
											{
												endOffset = endOffset - (vValue.EndRow - nStartRow);
												vValue.EndRowOffset = 0;
											}
										}
									}

									// Reinsertion step. The count is added to the start when the
									// rows come back above it, and to a resizable shape's end when
									// they come back inside its span.
									if (shapeHeightStatus)
									{
										if (nEndRow < vValue.StartRow || (nEndRow == vValue.StartRow && nEndRow < nStartRow))
										{
											startOffset = startOffset + nEndRowAulFit;
										}

										if (this.IsSizeAdjustable(shape))
										{
											if ((nStartRow < nEndRow && (nEndRow < (vValue.EndRow - 1) ||
												(nEndRow == vValue.EndRow - 1 && vValue.EndRowOffset > 0))) || (nEndRow < nStartRow &&
												(nEndRow < vValue.EndRow || (nEndRow == vValue.EndRow && vValue.EndRowOffset > 0))))
											{
												endOffset = endOffset + nEndRowAulFit;
											}
										}
									}

									// Fixed-size shapes keep their height in rows: the end follows
									// the start exactly.
									if (!this.IsSizeAdjustable(shape))
									{
										endOffset = startOffset;
									}
								}

								if (vValue.StartRow != (sheetView.RowCount + 1))
								{
									// With the end at RowCount + 1, a start pushed across the
									// first frozen trailing row snaps to RowCount + 1 with no
									// offset.
									if (firstfootetrailingRow > 0 && vValue.EndRow == (sheetView.RowCount + 1) && vValue.StartRow < firstfootetrailingRow && (vValue.StartRow + startOffset) >= firstfootetrailingRow)
									{
										vValue.StartRow = sheetView.RowCount + 1;
										vValue.StartRowOffset = 0;
									}
									else
										vValue.StartRow += startOffset;
								}

								if (vValue.EndRow != (sheetView.RowCount + 1))
								{
									// Mirror case for a start at RowCount + 1: an end that would
									// fall above the first frozen trailing row is clamped to that
									// row.
									if (firstfootetrailingRow > 0 && vValue.StartRow == (sheetView.RowCount + 1) && vValue.EndRow >= firstfootetrailingRow && (vValue.EndRow + endOffset) < firstfootetrailingRow)
									{
										vValue.EndRow = firstfootetrailingRow;
										vValue.EndRowOffset = 0;
									}
									else
									{
										vValue.EndRow += endOffset;
										// Returns an end pulled to the first frozen trailing row
										// back to RowCount + 1. This applies when the shape moved
										// and lies wholly on one side of the boundary, or did not
										// move but was pulled by frozenChange.
										if (isFrozenTrailingRows)
										{
											if ((endOffset != 0 & includeFrozenRows) ||
												(endOffset == 0 & frozenChange))
											{
												if (vValue.StartRow < firstfootetrailingRow &&
													vValue.EndRow == firstfootetrailingRow && vValue.EndRowOffset == 0)
												{
													vValue.EndRow = (sheetView.RowCount + 1);
												}
											}
										}
									}
								}

								//--------------------------
								// reset shape size property.
								//--------------------------
								Rectangle tRectangle = GetShapeRectangleForAxis(shape, true, vValue);
								// Lays the shape out from the updated anchor, using the row axis
								// only.
								this.ApplyShapeBounds(shape, tRectangle, this.IsShapeVisible(shape), true, true);

								// A shape that does not resize with cells keeps its pixel size, so
								// its end row and offset are read back from the laid-out
								// rectangle.
								if (!shape.DynamicSize)
								{
									int toRow = -1;
									int toRowOffset = -1;
									this.GetShapeEdgeIndex(shape, ref toRow, ref toRowOffset, true);
									vValue.EndRow = toRow;
									vValue.EndRowOffset = toRowOffset;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Re-lays out shapes whose anchor ends at or after startRow and startColumn. The rectangle
		/// comes from the whole anchor, not from one axis.
		/// </summary>
		internal void RefreshShapesInRange(int startRow, int startColumn, int endRow, int endColumn)
		{
			if (ContainedObjects.Count == 0 || suspend)
			{
				return;
			}

			foreach (PSShape shape in ContainedObjects)
			{
				if (ShouldSkipShape(shape))
					continue;
				ShapeAnchor vValue = shape.ChartAnchor;
				// Shapes without an anchor, or ending before the given start, are left as they
				// are.
				if (vValue == null || startRow > vValue.EndRow || startColumn > vValue.EndColumn) continue;

				Rectangle newRect = GetRectangleForRange(shape, vValue);
				shape.UpdateRect(newRect.X, newRect.Y, newRect.Width, newRect.Height);
			}
		}

		/// <summary>
		/// Builds and stores anchors for unlocked shapes before a row or column change at
		/// startRowCol. With frozen trailing rows or columns the threshold drops to their first
		/// index, so shapes in that area are always included.
		/// </summary>
		internal void EnsureShapeBoundsAt(int startRowCol, bool rowChanged)
		{
			int startPositon = startRowCol;
			if (rowChanged && sheetView.HasFrozenTrailingRow)
			{
				startPositon = Math.Min(startRowCol, sheetView.FirstFrozenTrailingRowIndex);
			}
			else if (!rowChanged && sheetView.HasFrozenTrailingColumn)
			{
				startPositon = Math.Min(startRowCol, sheetView.FirstFrozenTrailingColumnIndex);
			}
			foreach (PSShape shape in ContainedObjects)
			{
				if (!this.IsShapeLocked(shape, false))
				{
					ShapeAnchor vValue = shape.ChartAnchor;
					if (vValue == null)
					{
						// A shape without an anchor gets one built from its registry entry.
						vValue = this.BuildShapeInfoFull(shape, this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
					}
					else if (!shape.DynamicSize)
					{
						ShapeAnchor newProp = this.BuildShapeInfoFull(shape, this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, false, true);
						// A fixed-size shape keeps its start from the stored anchor. Its end is
						// taken from a fresh build, and both are written to a copy, not to the
						// existing anchor.
						vValue = vValue.Copy();
						vValue.EndColumn = newProp.EndColumn;
						vValue.EndColumnOffset = newProp.EndColumnOffset;
						vValue.EndRow = newProp.EndRow;
						vValue.EndRowOffset = newProp.EndRowOffset;
					}
					// The anchor is stored only for shapes ending at or after the threshold on the
					// changed axis.
					bool needProcess = (rowChanged ? vValue.EndRow : vValue.EndColumn) >= startPositon;
					if (needProcess)
						shape.ChartAnchor = vValue;
				}
			}
		}

		/// <summary>
		/// Stores anchors on unlocked shapes touched by a selection, ahead of an operation on it.
		/// Here -1 for beforeRow or beforeCol means whole columns or whole rows. The diff values
		/// give the extent of the range and are added to both the before and after positions.
		/// </summary>
		internal void CacheShapesInRange(int beforeRow, int beforeCol, int afterRow, int afterCol, int beforeRowDiff, int beforeColDiff)
		{
			foreach (PSShape shape in ContainedObjects)
			{
				if (IsShapeLocked(shape, false))
					continue;

				ShapeAnchor vValue = shape.ChartAnchor;
				if (vValue == null)
				{
					// Same anchor rebuild as EnsureShapeBoundsAt: build a missing anchor, or
					// refresh a fixed-size shape's end on a copy.
					vValue = this.BuildShapeInfoFull(shape, this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, true, true);
				}
				else if (!shape.DynamicSize)
				{
					ShapeAnchor newProp = this.BuildShapeInfoFull(shape, this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString()), 0, 0, -1, -1, false, true);
					vValue = vValue.Copy();
					vValue.EndColumn = newProp.EndColumn;
					vValue.EndColumnOffset = newProp.EndColumnOffset;
					vValue.EndRow = newProp.EndRow;
					vValue.EndRowOffset = newProp.EndRowOffset;
				}
				bool isSelect = false;
				int beforeEndRow = beforeRow + beforeRowDiff;
				int beforeEndCol = beforeCol + beforeColDiff;
				int afterEndRow = afterRow + beforeRowDiff;
				int afterEndCol = afterCol + beforeColDiff;
				// Both indices are -1: every unlocked shape is cached.
				if (beforeRow == -1 && beforeCol == -1)
				{
					isSelect = true;
				}
				else if (beforeRow == -1)
				{
					// for entire column selection
					if ((vValue.EndColumn >= beforeCol || (vValue.EndColumn >= afterCol && afterCol != -1)) && (beforeEndCol >= vValue.StartColumn || (afterEndCol >= vValue.StartColumn && afterCol != -1))
						|| vValue.StartColumn == sheetView.ColumnCount + 1 || vValue.EndColumn == sheetView.ColumnCount + 1)
					{
						isSelect = true;
					}
				}
				else if (beforeCol == -1)
				{
					// for entire row selection
					if ((vValue.EndRow >= beforeRow || (vValue.EndRow >= afterRow && afterRow != -1)) && (beforeEndRow >= vValue.StartRow || (afterEndRow >= vValue.StartRow && afterRow != -1))
						|| vValue.StartRow == sheetView.RowCount + 1 || vValue.EndRow == sheetView.RowCount + 1)
					{
						isSelect = true;
					}
				}
				else
				{
					// Cell-range case: the shape must lie fully inside the before range. An end
					// one past the range with zero offset still counts as inside.
					if (beforeCol <= vValue.StartColumn)
					{
						if (beforeEndCol >= vValue.EndColumn || (vValue.EndColumnOffset == 0 && vValue.EndColumn == beforeEndCol + 1))
						{
							if (beforeRow <= vValue.StartRow)
							{
								if (beforeEndRow >= vValue.EndRow || (vValue.EndRowOffset == 0 && vValue.EndRow == beforeEndRow + 1))
								{
									isSelect = true;
								}
							}
						}
					}
				}
				if (isSelect)
					shape.ChartAnchor = vValue;
			}
		}

		/// <summary>
		/// Writes cached pairs back after an operation. A pair with no anchor has its shape sent to
		/// UpdateShapesCollection; otherwise the shape gets a copy of the anchor and is laid out
		/// from the whole range.
		/// </summary>
		internal void ApplyShapeUpdates(List<ShapeAnchorComparer> shapePropPairs)
		{
			if (shapePropPairs != null && shapePropPairs.Count > 0)
			{
				foreach (ShapeAnchorComparer pair in shapePropPairs)
				{
					PSShape shape = pair.Shape;
					if (pair.Anchor == null)
					{
						UpdateShapesCollection(shape);
					}
					else
					{
						shape.ChartAnchor = pair.Anchor.Copy();
						Rectangle rectM = this.GetRectangleForRange(shape, pair.Anchor.Copy());
						this.ApplyShapeBounds(shape, rectM, this.IsShapeVisible(shape), true, true);
					}
				}
			}
		}

		/// <summary>
		/// Reapplies cached anchors along one axis through AssignShapeInfo. Unlike
		/// ApplyShapeUpdates, every pair needs a non-null Anchor here.
		/// </summary>
		internal void RestoreShapeUpdates(List<ShapeAnchorComparer> shapePropPairs, bool isRow)
		{
			if (shapePropPairs != null && shapePropPairs.Count > 0)
			{
				foreach (ShapeAnchorComparer pair in shapePropPairs)
				{
					this.AssignShapeInfo(pair.Shape, pair.Anchor.Copy(), isRow);
				}
			}
		}

		/// <summary>
		/// Converts the bottom edge (rows) or right edge (columns) of the shape's pixel rectangle
		/// into a cell index and an offset inside that cell.
		/// </summary>
		private void GetShapeEdgeIndex(PSShape shape, ref int toRow, ref int toRowOffset, bool isRow)
		{
			Rectangle rtRect = shape.Rectangle;
			if (isRow)
				this.LocateRowInSpread(rtRect.Top + rtRect.Height, ref toRow, ref toRowOffset, true);
			else this.LocateColumnInSpread(rtRect.Left + rtRect.Width, ref toRow, ref toRowOffset, true);
		}

		// Colum -->
		internal void AdjustShapesForColumns(int nStartCol, int nEndCol, int nEndColAulFit)
		{
			// Column counterpart of AdjustShapesForRows, with ColumnCount + 1 and the frozen
			// trailing columns. The middle branches also require the start to be below ColumnCount
			// + 1, and the second of them requires shapeResizeNormal. The block-move test accepts
			// any end up to colDelEndPos + 1 with zero offset.
			if (ContainedObjects.Count == 0 || suspend)
			{
				return;
			}

			foreach (PSShape shape in ContainedObjects)
			{
				if (ShouldSkipShape(shape))
					continue;
				ShapeAnchor vValue = shape.ChartAnchor;
				if (vValue == null)
					continue;
				bool isFrozenTrailingColumns = sheetView.HasFrozenTrailingColumn;
				int firstfootetrailingColumn = sheetView.FirstFrozenTrailingColumnIndex;

				if (vValue.EndColumn == (sheetView.ColumnCount + 1) && vValue.StartColumn == (sheetView.ColumnCount + 1))
				{
					UpdateShapeForAxis(shape, false, true);
				}
				else if (vValue.EndColumn >= (sheetView.ColumnCount + 1) || vValue.EndColumn >= nStartCol || vValue.EndColumn >= nEndCol)
				{
					if (vValue.StartColumn >= (sheetView.ColumnCount + 1) || nStartCol + nEndColAulFit >= vValue.StartColumn || nEndCol >= vValue.StartColumn)
					{
						bool shapeWidthStatus = true;

						int startOffset = 0;
						int endOffset = 0;

						int colDelEndPos = nStartCol + nEndColAulFit - 1;
						// Same pull of an end at ColumnCount + 1 to the first frozen trailing
						// column as for rows; it is undone after the end offset is applied.
						bool frozenChange = isFrozenTrailingColumns && vValue.StartColumn < firstfootetrailingColumn && vValue.EndColumn == sheetView.ColumnCount + 1 && vValue.EndColumnOffset == 0;

						bool includeFrozenColumns = frozenChange;
						if (isFrozenTrailingColumns)
						{
							if (vValue.StartColumn < firstfootetrailingColumn && vValue.EndColumn < firstfootetrailingColumn)
								includeFrozenColumns = true;
							else if (vValue.StartColumn >= firstfootetrailingColumn && vValue.StartColumn < (sheetView.ColumnCount + 1) && vValue.EndColumn >= firstfootetrailingColumn && vValue.EndColumn < (sheetView.ColumnCount + 1))
								includeFrozenColumns = true;
						}
						if (frozenChange)
							vValue.EndColumn = firstfootetrailingColumn;

						if (vValue.EndColumn == (sheetView.ColumnCount + 1))
						{
							if (colDelEndPos < vValue.StartColumn)
							{
								startOffset = startOffset - nEndColAulFit;
							}
							else if (colDelEndPos >= vValue.StartColumn && nStartCol <= vValue.StartColumn)
							{
								startOffset = startOffset - (vValue.StartColumn - nStartCol);
								vValue.StartColumnOffset = 0;
							}

							if (nEndCol < vValue.StartColumn || (nEndCol == vValue.StartColumn && nEndCol < nStartCol))
							{
								startOffset = startOffset + nEndColAulFit;
							}
						}
						else if (vValue.StartColumn == (sheetView.ColumnCount + 1))
						{
							if (IsSizeAdjustable(shape))
							{
								if (nStartCol <= vValue.EndColumn)
								{
									if (colDelEndPos >= firstfootetrailingColumn)
									{
										if (colDelEndPos < vValue.EndColumn)
										{
											endOffset = endOffset - nEndColAulFit;
										}
										else
										{
											endOffset = endOffset - (vValue.EndColumn - nStartCol);
											vValue.EndColumnOffset = 0;
										}

										if ((nEndCol <= (vValue.EndColumn - 1) && (nStartCol >= nEndCol || nEndCol != vValue.StartColumn)) || (nEndCol < (nStartCol) && (nEndCol < vValue.EndColumn || (nEndCol == vValue.EndColumn && vValue.EndColumnOffset > 0))))
										{
											endOffset = endOffset + nEndColAulFit;
										}
									}
									else if (nEndCol > vValue.EndColumn)
									{
										endOffset = endOffset - nEndColAulFit;
									}
								}
								else if (nEndCol < vValue.EndColumn || (nEndCol == vValue.EndColumn && vValue.EndColumnOffset > 0))
								{
									endOffset = endOffset + nEndColAulFit;
								}
							}

						}
						else
						{
							// True when the reinsertion at nEndCol falls inside the shape, as for
							// rows.
							bool shapeResizeNormal = ((vValue.EndColumn > (nEndCol + 1) || (vValue.EndColumn == (nEndCol + 1) && vValue.EndColumnOffset > 0)) && !(vValue.StartColumn > nEndCol));

							if (!shapeResizeNormal && colDelEndPos < vValue.StartColumn && vValue.StartColumn < (sheetView.ColumnCount + 1))
							{
								startOffset = startOffset - nEndColAulFit;
								endOffset = endOffset - nEndColAulFit;
							}
							else if (shapeResizeNormal && colDelEndPos < vValue.StartColumn && vValue.StartColumn < (sheetView.ColumnCount + 1))
							{
								startOffset = startOffset - nEndColAulFit;
								shapeWidthStatus = false;
							}
							else if (colDelEndPos >= vValue.StartColumn)
							{
								if (nStartCol <= vValue.StartColumn)
								{
									// Uses >= rather than the row version's ==, so an end anywhere
									// up to one past the range with zero offset counts as fully
									// covered.
									if (colDelEndPos >= vValue.EndColumn || (vValue.EndColumnOffset == 0 && (colDelEndPos + 1) >= vValue.EndColumn))
									{
										shapeWidthStatus = false;
										if (nStartCol < nEndCol)
										{
											// Example: nStartCol 1, count 2, nEndCol 6 gives 6 - 1
											// - 2 + 1 = 4, so the whole shape moves four columns
											// right.
											startOffset = nEndCol - nStartCol - nEndColAulFit + 1;
										}
										else
										{
											startOffset = nEndCol - nStartCol;
										}

										endOffset = startOffset;
									}
									else
									{
										startOffset = startOffset - (vValue.StartColumn - nStartCol);
										vValue.StartColumnOffset = 0;
										if (IsSizeAdjustable(shape))
										{
											endOffset = -nEndColAulFit;
										}
									}

								}
								else if (nStartCol <= vValue.EndColumn && IsSizeAdjustable(shape))
								{
									if (colDelEndPos < vValue.EndColumn)
									{
										endOffset = endOffset - nEndColAulFit;
									}
									else
									{
										endOffset = endOffset - (vValue.EndColumn - nStartCol);
										vValue.EndColumnOffset = 0;
									}
								}
							}

							if (shapeWidthStatus)
							{
								if (nEndCol < vValue.StartColumn || (nEndCol == vValue.StartColumn && nEndCol < nStartCol))
								{
									startOffset = startOffset + nEndColAulFit;
								}

								if (IsSizeAdjustable(shape))
								{
									if ((nStartCol < nEndCol && (nEndCol < (vValue.EndColumn - 1) ||
										(nEndCol == vValue.EndColumn - 1 && vValue.EndColumnOffset > 0))) || (nEndCol < nStartCol &&
										(nEndCol < vValue.EndColumn || (nEndCol == vValue.EndColumn && vValue.EndColumnOffset > 0))))
									{
										endOffset = endOffset + nEndColAulFit;
									}
								}
							}

							// Fixed-width shapes move both ends together.
							if (!IsSizeAdjustable(shape))
							{
								endOffset = startOffset;
							}
						}

						if (vValue.StartColumn != (sheetView.ColumnCount + 1))
						{
							// Start snaps to ColumnCount + 1 once it crosses into the frozen
							// trailing columns while the end is there.
							if (firstfootetrailingColumn > 0 && vValue.EndColumn == (sheetView.ColumnCount + 1) && vValue.StartColumn < firstfootetrailingColumn && (vValue.StartColumn + startOffset) >= firstfootetrailingColumn)
							{
								vValue.StartColumn = (sheetView.ColumnCount + 1);
								vValue.StartColumnOffset = 0;
							}
							else
								vValue.StartColumn += startOffset;
						}

						if (vValue.EndColumn != (sheetView.ColumnCount + 1))
						{
							if (firstfootetrailingColumn > 0 && vValue.StartColumn == (sheetView.ColumnCount + 1) && vValue.EndColumn >= firstfootetrailingColumn && (vValue.EndColumn + endOffset) < firstfootetrailingColumn)
							{
								vValue.EndColumn = firstfootetrailingColumn;
								vValue.EndColumnOffset = 0;
							}
							else
							{
								vValue.EndColumn += endOffset;
								// Restores the ColumnCount + 1 end pulled in by frozenChange,
								// under the same conditions as for rows.
								if (isFrozenTrailingColumns)
								{
									if ((endOffset != 0 & includeFrozenColumns) ||
										(endOffset == 0 & frozenChange))
									{
										if (vValue.StartColumn < firstfootetrailingColumn &&
											vValue.EndColumn == firstfootetrailingColumn && vValue.EndColumnOffset == 0)
										{
											vValue.EndColumn = (sheetView.ColumnCount + 1);
										}
									}
								}
							}
						}
						//--------------------------
						// reset shape size property.
						//--------------------------
						Rectangle tRectangle = GetShapeRectangleForAxis(shape, false, vValue);

						ApplyShapeBounds(shape, tRectangle, IsShapeVisible(shape), true, true);

						// A fixed-size shape's end column and offset are read back from its
						// laid-out right edge.
						if (!shape.DynamicSize)
						{
							int toColumn = -1;
							int toColumnOffset = -1;
							GetShapeEdgeIndex(shape, ref toColumn, ref toColumnOffset, false);
							vValue.EndColumn = toColumn;
							vValue.EndColumnOffset = toColumnOffset;
						}
					}
				}
			}
		}

		/// <summary>
		/// A shape follows cell size only if it is non-null, marked DynamicSize, and not one whose
		/// camera size is ignored.
		/// </summary>
		internal bool IsSizeAdjustable(PSShape shape)
		{
			return shape != null && shape.DynamicSize && !(this.IsCameraSizeIgnored(shape));
		}

		/// <summary>
		/// May be called only for shapes where IsCameraSizeIgnored holds, and throws otherwise. The
		/// shape is cast to SpreadCameraShape, and both out flags come from its range visibility.
		/// </summary>
		private bool GetCameraAdjustFlags(PSShape shape, out bool outsidePS, out bool insidePS)
		{
			if (!this.IsCameraSizeIgnored(shape))
			{
				throw new InvalidOperationException();
			}
			SpreadCameraShape camera = (SpreadCameraShape)shape;
			return camera.IsRangeVisible(out outsidePS, out insidePS);
		}

		/// <summary>
		/// Camera shapes report their own IsAdjustSizeOnly flag, other shapes give false, and null
		/// gives true.
		/// </summary>
		private bool IsAdjustSizeOnlyShape(PSShape shape)
		{
			SpreadCameraShape camera = shape as SpreadCameraShape;
			if (camera != null)
				return camera.IsAdjustSizeOnly;
			if (shape != null)
				return false;
			return true;
		}

		// Colum <--

		private bool ShouldSkipShape(PSShape shape)
		{
			// The lock test with the side effect on: a skipped shape is also passed to
			// UpdateShapesCollection.
			return IsShapeLocked(shape, true);
		}

		/// <summary>
		/// Charts are locked while the sheet has a pending layout. Shapes in design preview, unable
		/// to change visibility, or not set to move with cells are locked too, and are optionally
		/// sent to UpdateShapesCollection.
		/// </summary>
		private bool IsShapeLocked(PSShape shape, bool updateShapesCollection)
		{
			if (sheetView.hasPendingLayout && shape is FarPoint.Win.Spread.Chart.SpreadChart)
				return true;

			bool ignored = false;
			if (shape.DesignPreview || !shape.canChangeVisibleProperty || !shape.DynamicMove)
			{
				if (updateShapesCollection)
					UpdateShapesCollection(shape);
				ignored = true;
			}
			return ignored;
		}

		/// <summary>
		/// Moves the anchor's Bounds to the top-left of its cell range while keeping the shape's
		/// pixel size, then derives the end row and column from the far edges. Without an anchor it
		/// falls back to the registry entry keyed by UniqueIdentifierPriv.
		/// </summary>
		private void SetShapeBounds(PSShape shape, ShapeAnchor vValue, bool all)
		{
			if (suspend)
			{
				return;
			}
			if (vValue == null)
			{
				vValue = this.anchorRegistry.GetByKey(shape.UniqueIdentifierPriv.ToString());
			}

			// Hidden shapes are skipped unless `all` is set.
			if (shape.Visible | all)
			{
				int _visibleEndRow = -1;
				int _visibleEndColumn = -1;
				int _visibleEndRowPositionWeight = 0;
				int _visibleEndColumnPositionWeight = 0;

				Rectangle tRect = shape.Rectangle;
				tRect.X = this.GetRangeLeft(vValue);
				tRect.Y = this.GetRangeTop(vValue);
				vValue.Bounds = tRect;
				this.LocateRowInSpread(tRect.Top + tRect.Height, ref _visibleEndRow, ref _visibleEndRowPositionWeight, true);
				vValue.EndRow = _visibleEndRow;
				vValue.EndRowOffset = _visibleEndRowPositionWeight;


				this.LocateColumnInSpread(tRect.Left + tRect.Width, ref _visibleEndColumn, ref _visibleEndColumnPositionWeight, true);
				vValue.EndColumn = _visibleEndColumn;
				vValue.EndColumnOffset = _visibleEndColumnPositionWeight;
			}
		}

		/// <summary>
		/// True only when the column span and then the row span both pass the linear-range check.
		/// GetShapeRectangle can then use the direct range geometry.
		/// </summary>
		private bool IsRangeVisible(ShapeAnchor vValue)
		{
			bool shapeInViewRange = false;
			bool useLinearAxisMode = false;
			int startRow = vValue.StartRow;
			int startCol = vValue.StartColumn;
			// An end offset of zero means the shape stops at the top of EndRow, so the last
			// occupied row is EndRow - 1.
			int endRow = vValue.EndRowOffset == 0 ? vValue.EndRow - 1 : vValue.EndRow;
			int endCol = vValue.EndColumnOffset == 0 ? vValue.EndColumn - 1 : vValue.EndColumn;
			if (startCol <= endCol)
			{
				if (sheetView.CachedLinearRangeAxisManager.IsLinearColumnRange(startCol, endCol == sheetView.ColumnCount ? endCol - startCol : endCol - startCol + 1))
				{
					shapeInViewRange = true;
				}
			}
			if (shapeInViewRange && startRow <= endRow)
			{
				// Span length: Example: StartRow 3, EndRow 6 with offset 0 gives endRow 5 and a
				// length of 3. When endRow equals RowCount, the length leaves out the end.
				if (sheetView.CachedLinearRangeAxisManager.IsLinearRowRange(startRow, endRow == sheetView.RowCount ? endRow - startRow : endRow - startRow + 1))
				{
					useLinearAxisMode = true;
				}
			}
			return useLinearAxisMode && shapeInViewRange;
		}

		/// <summary>
		/// The flags are passed in as true and stay true only while every row (or column) from the
		/// start up to, not including, the computed end is hidden. The scan stops at the first
		/// visible one.
		/// </summary>
		private void CheckHiddenRowsAndColumns(ShapeAnchor vValue, ref bool rowVisibile, ref bool columnVisibile)
		{
			int startRow = vValue.StartRow;
			int startCol = vValue.StartColumn;
			int endRow = vValue.EndRowOffset == 0 ? vValue.EndRow - 1 : vValue.EndRow;
			int endCol = vValue.EndColumnOffset == 0 ? vValue.EndColumn - 1 : vValue.EndColumn;
			for (int i = startRow; i < endRow; i++)
			{
				bool vv = sheetView.RowAxisModel.GetVisible(sheetView.GetModelRowFromViewRow(i));
				rowVisibile = rowVisibile && !vv;
				if (!rowVisibile)
					break;
			}
			for (int i = startCol; i < endCol; i++)
			{
				bool vv = sheetView.ColumnAxisModel.GetVisible(sheetView.GetModelColumnFromViewColumn(i));
				columnVisibile = columnVisibile && !vv;
				if (!columnVisibile)
					break;
			}
		}

		/// <summary>
		/// Builds a pixel rectangle from an anchor. When IsRangeVisible holds it uses the range
		/// geometry helpers. Otherwise it sums row heights and column widths, counting hidden rows
		/// and columns as zero unless the whole span is hidden.
		/// </summary>
		internal Rectangle GetShapeRectangle(ShapeAnchor vValue, bool horzTrue)
		{
			bool useLinearAxis = IsRangeVisible(vValue);
			int top;
			int height;
			int left;
			int width;

			if (useLinearAxis)
			{
				top = this.GetRangeTop(vValue);
				height = this.GetRangeHeight(vValue);
				left = this.GetRangeLeft(vValue);
				width = this.GetRangeWidth(vValue);
				return new Rectangle(left, top, width, height);
			}

			bool verify1 = true;
			bool verify2 = true;
			CheckHiddenRowsAndColumns(vValue, ref verify1, ref verify2);
			// Top equals the heights of all rows above the start, plus the start offset capped at
			// the start row's own height.
			int top1 = Math.Min(vValue.StartRowOffset, this.GetRowExtent(vValue.StartRow, verify1));
			for (int i = 0; i < vValue.StartRow; i++)
			{
				top1 += this.GetRowExtent(i, verify1);
			}

			height = 0;
			for (int row = vValue.StartRow; row <= vValue.EndRow; row++)
			{
				// With horzTrue, hidden rows inside the span always add zero.
				int esHeight = this.GetRowExtent(row, horzTrue ? false : verify1);
				if (vValue.StartRow == vValue.EndRow)
				{
					// Single-row shape: Example: with a 20-pixel row, start offset 5 and end
					// offset 15, the height is 15. If the end offset were 25, the height would be
					// 20 - 5 = 15.
					height = esHeight >= vValue.EndRowOffset ? vValue.EndRowOffset : esHeight - vValue.StartRowOffset;
				}
				else if (row == vValue.StartRow)
				{
					height += esHeight - vValue.StartRowOffset;
				}
				else if (row == vValue.EndRow)
				{
					// The last row adds only the part above the end offset; rows strictly between
					// the ends add their full height.
					height += vValue.EndRowOffset;
				}
				else
				{
					height += esHeight;
				}
			}
			// Left edge, computed like the top from column widths and the start column offset.
			int left1 = Math.Min(vValue.StartColumnOffset, this.GetColumnExtent(vValue.StartColumn, verify2));
			for (int i = 0; i < vValue.StartColumn; i++)
			{
				left1 += this.GetColumnExtent(i, verify2);
			}

			width = 0;
			for (int col = vValue.StartColumn; col <= vValue.EndColumn; col++)
			{
				// Passes verify2, the column flag, so column widths follow the hidden-column
				// result.
				int esWidth = this.GetColumnExtent(col, horzTrue ? false : verify2);
				if (vValue.StartColumn == vValue.EndColumn)
				{
					// Single-column width, computed with the same rule as the single-row height.
					width = esWidth >= vValue.EndColumnOffset ? vValue.EndColumnOffset : esWidth - vValue.StartColumnOffset;
				}
				else if (col == vValue.StartColumn)
				{
					width += esWidth - vValue.StartColumnOffset;
				}
				else if (col == vValue.EndColumn)
				{
					width += vValue.EndColumnOffset;
				}
				else
				{
					width += esWidth;
				}

			}
			return new Rectangle(left1, top1, width, height);
		}

		/// <summary>
		/// Only updates whether a movable, anchored shape shows, based on IsShapeInViewport.
		/// Nothing happens when the sheet has no views.
		/// </summary>
		internal void UpdateShapeMove(PSShape shape)
		{
			if ((sheetView != null) && (sheetView.SpreadViews.Count == 0))
			{
				return;
			}
			if (ShouldSkipShape(shape))
			{
				return;
			}
			ShapeAnchor vValue = shape.ChartAnchor;
			if (vValue != null && shape.DynamicMove)
			{
				bool _isNormalShapeWidthMode = this.IsShapeInViewport(shape, vValue);
				this.SetShapeVisibility(shape, _isNormalShapeWidthMode);
			}
		}

		/// <summary>
		/// Re-lays out one shape along the row axis, the column axis or both. Shapes without an
		/// anchor, or not set to move with cells, are passed to UpdateShapesCollection instead.
		/// </summary>
		private void UpdateShapeForAxis(PSShape shape, bool row, bool col)
		{
			if (sheetView != null && sheetView.SpreadViews.Count == 0)
			{
				return;
			}

			if (!row && !col)
				return;

			if (this.ShouldSkipShape(shape))
			{
				return;
			}

			Rectangle rect = shape.Rectangle;
			ShapeAnchor vValue = shape.ChartAnchor;
			bool inplace = false;
			if (vValue != null && shape.DynamicMove)
			{
				if (row && col)
					rect = this.GetRectangleForRange(shape, vValue);
				else rect = this.GetShapeRectangleForAxis(shape, row, vValue);
				bool scale = this.IsShapeInViewport(shape, vValue);
				this.ApplyShapeBounds(shape, rect, scale, true, true);
				inplace = true;
			}

			if (!inplace)
				UpdateShapesCollection(shape);
		}

		/// <summary>
		/// Gives every shape an anchor built from the registry, where it lacks one.
		/// </summary>
		internal void CacheAllShapeBounds()
		{
			foreach (PSShape shape in ContainedObjects)
			{
				this.CacheShapeBounds(shape);
			}
		}

		/// <summary>
		/// Only a movable shape without an anchor and with a registry entry gets a new anchor.
		/// </summary>
		internal void CacheShapeBounds(PSShape shape)
		{
			ShapeAnchor lTemp = null;
			if (shape.ChartAnchor == null && shape.DynamicMove)
			{
				if ((lTemp = this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString())) != null)
				{
					shape.ChartAnchor = this.CreateShapeInfoAt(shape, lTemp, -1, -1, true);
				}
			}
		}

		/// <summary>
		/// Like CacheAllShapeBounds, but skipped while the sheet is initializing, and the registry
		/// lookup is passed on without a null check.
		/// </summary>
		internal void CacheMissingShapeBounds()
		{
			foreach (PSShape shape in ContainedObjects)
			{
				if (shape.ChartAnchor == null && shape.DynamicMove && this.SheetView != null && !this.SheetView.isInitializing)
				{
					ShapeAnchor lTemp = this.anchorRegistry.GetByKey(shape.UniqueIdentifier.ToString());
					shape.ChartAnchor = this.CreateShapeInfoAt(shape, lTemp, -1, -1, true);
				}
			}
		}

		/// <summary>
		/// Re-lays out all shapes along one axis: rows when `row` is true, columns otherwise.
		/// </summary>
		internal void SetFrozenAxisUpdate(bool row)
		{
			if (suspend)
			{
				return;
			}

			foreach (PSShape shape in ContainedObjects)
			{
				this.UpdateShapeForAxis(shape, row, !row);
			}
		}

		internal void RefreshFrozenShapes()
		{
			if (sheetView == null || sheetView.isInitializing)
				return;
			this.UpdateFrozenTrailingShapes(true);
		}

		/// <summary>
		/// With frozen trailing rows or columns, or visible preview rows, dynamic shape info is
		/// initialized before the base class writes the XML.
		/// </summary>
		public override bool Serialize(XmlTextWriter w)
		{
			if (sheetView.FrozenTrailingColumnCount > 0 ||
				sheetView.FrozenTrailingRowCount > 0 ||
				sheetView.PreviewRowInfo.Visible)
			{
				InitializeDynamicShapeInfo();
			}
			return base.Serialize(w);
		}

		/// <summary>
		/// Finds registry anchors that reach into the frozen trailing rows or columns and re-lays
		/// out their shapes on those axes, creating anchors for movable shapes that lack one.
		/// </summary>
		private void UpdateFrozenTrailingShapes(bool adjustSize)
		{
			if (suspend || (this.anchorRegistry == null))
			{
				return;
			}
			bool hasFrozenTrailingColumns = sheetView.FrozenTrailingColumnCount > 0;
			bool hasFrozenTrailingRows = sheetView.FrozenTrailingRowCount > 0;
			// Last row before the frozen trailing rows. Example: RowCount 100 with 3 trailing rows
			// gives 96; -1 when all rows are trailing.
			int activeRow = Math.Max(0, sheetView.RowCount - sheetView.FrozenTrailingRowCount) - 1;
			int activeCol = Math.Max(0, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount) - 1;
			if (!hasFrozenTrailingColumns && !hasFrozenTrailingRows)
				return;

			bool rowInside = false;
			bool columnInside = false;
			PSShape fs = null;
			int shapeEndRowPositionWeight = 0;
			int shapeEndColumnPositionWeight = 0;
			if (hasFrozenTrailingRows && activeRow >= 0)
			{
				// Offset threshold inside the last ordinary row. Rows use GetRowPrintOffset here,
				// columns use the column width.
				shapeEndRowPositionWeight = GetRowPrintOffset(activeRow);
			}
			if (hasFrozenTrailingColumns && activeCol >= 0)
			{
				shapeEndColumnPositionWeight = sheetView.GetColumnWidth(activeCol);
			}

			foreach (ShapeAnchor p in this.anchorRegistry)
			{
				rowInside = false;
				columnInside = false;
				if (hasFrozenTrailingRows)
				{
					// An anchor is inside when either end lies past the last ordinary row, or on
					// it beyond the threshold.
					if (p.StartRow > activeRow || (p.StartRow == activeRow && p.StartRowOffset > shapeEndRowPositionWeight))
						rowInside = true;
					if (p.EndRow > activeRow || (p.EndRow == activeRow && p.EndRowOffset > shapeEndRowPositionWeight))
						rowInside = true;
				}

				if (hasFrozenTrailingColumns)
				{
					if (p.StartColumn > activeCol || (p.StartColumn == activeCol && p.StartColumnOffset > shapeEndColumnPositionWeight))
						columnInside = true;
					if (p.EndColumn > activeCol || (p.EndColumn == activeCol && p.EndColumnOffset > shapeEndColumnPositionWeight))
						columnInside = true;
				}

				if (rowInside | columnInside)
				{
					// Registry identifiers are converted to int to look up the shape in this
					// container.
					fs = Find(Convert.ToInt32(p.Identifier)) as PSShape;
					if (fs != null)
					{
						if (fs.ChartAnchor == null && fs.DynamicMove)
						{
							fs.ChartAnchor = CreateShapeInfoAt(fs, p, -1, -1, true);
						}
						if (adjustSize)
							UpdateShapeForAxis(fs, rowInside, columnInside);
					}
				}
			}
		}

		/// <summary>
		/// Size of a view column through its model index. A hidden column counts as 0 unless
		/// includeInvisible is set.
		/// </summary>
		private int GetColumnExtent(int col, bool includeInvisible)
		{
			int viewColumn = this.sheetView.GetModelColumnFromViewColumn(col);
			bool visible = this.sheetView.ColumnAxisModel.GetVisible(viewColumn);
			if (!includeInvisible && !visible)
				return 0;
			return this.sheetView.ColumnAxisModel.GetSize(this.sheetView.GetModelColumnFromViewColumn(col));
		}
		private int GetColumnSize(int col)
		{
			return this.sheetView.ColumnAxisModel.GetSize(this.sheetView.GetModelColumnFromViewColumn(col));
		}
		/// <summary>
		/// Row equivalent of GetColumnExtent: hidden rows give 0 unless includeInvisible.
		/// </summary>
		private int GetRowExtent(int row, bool includeInvisible)
		{
			int viewRow = sheetView.GetModelRowFromViewRow(row);
			bool rowloadActiveRowCurrency = sheetView.RowAxisModel.GetVisible(viewRow);

			if (!includeInvisible && !rowloadActiveRowCurrency)
				return 0;
			return sheetView.RowAxisModel.GetSize(viewRow);
		}


		/// <summary>
		/// Row height including the preview row, added unless the row is a group row or has zero
		/// height. Expanded child views are added too, measured in the SpreadView owned by Parent
		/// and divided by the zoom. Example: 300 pixels of child views at zoom 1.5 adds 200.
		/// </summary>
		private int GetRowHeightWithChildren(int row)
		{
			int rowHeight = sheetView.RowAxisModel.GetSize(sheetView.GetModelRowFromViewRow(row));

			bool isGroup = false;
			IGroupSupport groupSupport = this.sheetView.Models.Data as IGroupSupport;
			if (groupSupport != null)
				isGroup = groupSupport.IsGroup(row);

			if (sheetView.PreviewRowInfo.Visible && rowHeight != 0 && !isGroup)
				rowHeight += sheetView.PreviewRowInfo.Height;

			//ChildModel Check(Expanded or collapsed)
			if ((sheetView.ChildRelationCount > 0) && (sheetView.IsRowExpanded(row)))
			{
				SpreadView sv = null;
				foreach (SpreadView svp in sheetView.SpreadViews)
				{
					if ((object)svp.Owner == (object)this.Parent)
					{
						sv = svp;
						break;
					}
				}
				if (sv != null)
				{
					int rowChildHeight = 0;
					for (int relationIndex = 0; relationIndex < sheetView.ChildRelationCount; relationIndex++)
					{
						SheetView sheetViewChild = sheetView.FindChildView(row, relationIndex);
						if (sheetViewChild != null)
							rowChildHeight = rowChildHeight + sv.MeasureViewWidth(sheetViewChild);
					}

					double zoom = sheetView.ScaleDimensionX;
					int rowChildHeight1 = Convert.ToInt32(Math.Round(rowChildHeight / zoom));
					rowHeight = rowHeight + rowChildHeight1;

				}
			}

			return rowHeight;
		}

		/// <summary>
		/// Decides whether a changed row or column range affects a shape. Shapes not set to move
		/// never do. Shapes touching RowCount + 1 or the frozen trailing area always do.
		/// </summary>
		private bool IsBoundsInRange(ShapeAnchor vValue, int recalStartRowCol, int recalEndRowCol, bool isRow, bool dynamicMove, bool dynamicSize)
		{
			if (!dynamicMove)
				return false;

			int startRecalRC = 0;
			int endRecalRC = 0;

			if (isRow)
			{
				int r = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;
				if (vValue.StartRow == this.sheetView.RowCount + 1 || vValue.EndRow == this.sheetView.RowCount + 1 || vValue.StartRow >= r || vValue.EndRow >= r)
				{
					return true;
				}
				else if (dynamicSize)
				{
					// Resizable shapes are affected when their span overlaps the range. Example:
					// rows 4–9 with a range at 6 give 6 <= 9, so true; a range at 12 gives false.
					if (vValue.StartRow <= recalStartRowCol)
					{
						endRecalRC = vValue.EndRow;
						startRecalRC = recalStartRowCol;
					}
					else
					{
						endRecalRC = recalEndRowCol;
						startRecalRC = vValue.StartRow;
					}
				}
				else
				{
					// Move-only shapes are affected only when their start row lies inside the
					// range.
					return recalStartRowCol <= vValue.StartRow && vValue.StartRow <= recalEndRowCol;
				}
			}
			else
			{
				int returnValue = this.sheetView.ColumnCount - this.sheetView.FrozenTrailingColumnCount;
				if (vValue.StartColumn == this.sheetView.ColumnCount + 1 || vValue.EndColumn == this.sheetView.ColumnCount + 1 || vValue.StartColumn >= returnValue || vValue.EndColumn >= returnValue)
				{
					return true;
				}
				else if (dynamicSize)
				{
					if (vValue.StartColumn <= recalStartRowCol)
					{
						endRecalRC = vValue.EndColumn;
						startRecalRC = recalStartRowCol;
					}
					else
					{
						endRecalRC = recalEndRowCol;
						startRecalRC = vValue.StartColumn;
					}
				}
				else
				{
					return recalStartRowCol <= vValue.StartColumn && vValue.StartColumn <= recalEndRowCol;
				}
			}

			if (startRecalRC <= endRecalRC)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when any anchor index reaches or passes the current row or column count.
		/// </summary>
		private bool IsBoundsOutOfView(ShapeAnchor vValue)
		{
			return vValue.StartColumn >= sheetView.ColumnCount || vValue.EndColumn >= sheetView.ColumnCount
				|| vValue.StartRow >= sheetView.RowCount || vValue.EndRow >= sheetView.RowCount;
		}

		/// <summary>
		/// Reacts to one row or column changing size or visibility. For each shape that can change
		/// visibility it either recomputes the rectangle, shifts it by the changed size, or hands
		/// it to UpdateShapesCollection. Both the container and each shape are marked as updating
		/// for the duration.
		/// </summary>
		internal void OnAxisSizeChanged(SheetAxisModelSizeVisibilityEventArgs shti, bool row)
		{
			if (ContainedObjects.Count == 0)
			{
				return;
			}

			bool oldSuspended = isUpdating;
			isUpdating = true;
			bool rowsNeedUpdate = false;

			int startRowCol = row ? sheetView.GetViewRowFromModelRow(shti.Index) : sheetView.GetViewColumnFromModelColumn(shti.Index);
			// The size is read from the axis model; a zero size falls back to the event's
			// CurrentSize.
			int size = row ? sheetView.RowAxisModel.GetSize(shti.Index) : sheetView.ColumnAxisModel.GetSize(shti.Index);

			if (size == 0)
				size = shti.CurrentSize;

			double zoom = sheetView.ScaleDimensionX;
			if (row && size > 0)
			{
				// For rows, child view heights (scaled by zoom) and the preview row height are
				// added, matching GetRowHeightWithChildren.
				if (sheetView.ChildRelationCount > 0)
					size = size + Convert.ToInt32(Math.Round(this.GetChildRowsHeight(shti.Index) / zoom));

				size = size + sheetView.GetPreviewRowHeight(shti.Index);
			}

			foreach (PSShape fs in ContainedObjects)
			{
				if (fs.canChangeVisibleProperty)
				{
					bool dynamicMove = fs.DynamicMove;
					bool dynamicSize = this.IsSizeAdjustable(fs);
					// set updating flag to a shape. now when ever we see visible changing, we delay the recalculation.
					bool oldSuspend = fs.isUpdating;
					fs.isUpdating = true;
					ShapeAnchor vValue = this.anchorRegistry.GetByKey(fs.UniqueIdentifier.ToString());
					bool shapeUpdated = false;
					if (dynamicMove | dynamicSize)
					{
						Rectangle rect = fs.Rectangle;
						// Uses the shape's anchor, or builds one from the registry with the
						// changed size when the entry is currently visible, otherwise with 0.
						vValue = fs.ChartAnchor != null ? fs.ChartAnchor : this.CreateShapeInfoAt(fs, vValue, shti.CurrentVisible ? size : 0, startRowCol, row);

						bool needRecalc = this.IsBoundsInRange(vValue, startRowCol, startRowCol, row, dynamicMove, dynamicSize);
						if (needRecalc)
						{
							bool normal = this.IsShapeInViewport(fs, vValue);
							// The stored anchor is set for a shape with none that is becoming
							// visible, or for an anchor reaching past the sheet's counts (&& binds
							// before ||).
							if (fs.ChartAnchor == null && shti.NewVisible || this.IsBoundsOutOfView(vValue))
								fs.ChartAnchor = vValue;
							if (!shti.NewVisible)
							{
								if (fs.ChartAnchor == null)
									fs.ChartAnchor = vValue;
								rect = this.GetShapeRectangle(fs, row);
								this.ApplyShapeBounds(fs, rect, normal, true, true);
								shapeUpdated = true;
							}
							else if (fs.ChartAnchor != null)
							{
								rect = this.GetShapeRectangle(fs, row);
								this.ApplyShapeBounds(fs, rect, normal, true, true);
								shapeUpdated = true;
							}
							else if (dynamicSize)
							{
								// A resizable shape still without an anchor grows by the changed
								// size along the axis.
								if (row)
									rect.Height += size;
								else
									rect.Width += size;
								this.ApplyShapeBounds(fs, rect, true, false, true);
								shapeUpdated = true;
							}
						}
						else
						{
							if (dynamicMove)
							{
								if (row)
								{
									// Out of range: a movable shape below the change moves down by
									// the size when the row becomes visible and up when it hides.
									// A shape at or above the change is passed to
									// UpdateShapesCollection.
									if (vValue.StartRow > startRowCol)
									{
										rect.Y = rect.Y + (shti.NewVisible ? size : -size);
										this.ApplyShapeBounds(fs, rect, true, false, true);
										shapeUpdated = true;
									}
									else
										UpdateShapesCollection(fs);
								}
								else
								{
									if (vValue.StartColumn > startRowCol)
									{
										rect.X = rect.X + (shti.NewVisible ? size : -size);
										this.ApplyShapeBounds(fs, rect, true, false, true);
										shapeUpdated = true;
									}
									else
										UpdateShapesCollection(fs);
								}
							}
						}
					}
					else
						UpdateShapesCollection(fs);

					// Collects whether any shape moved, so the parent is invalidated only once.
					rowsNeedUpdate |= shapeUpdated;

					//unset the updating flag to the shape
					fs.isUpdating = oldSuspend;
				}
			}

			// The outer updating state is restored first, so only the outermost call invalidates
			// the parent.
			isUpdating = oldSuspended;

			// update imidiately.
			if (rowsNeedUpdate && !isUpdating && Parent != null)
			{
				Parent.Invalidate();
			}
		}

		/// <summary>
		/// Returns false for a null shape or a missing anchor. With isRow false it scans the
		/// anchor's rows for a visible one; with isRow true it scans its columns. Both scans
		/// include the end index.
		/// </summary>
		private bool HasVisibleCells(PSShape fs, bool isRow)
		{
			if (fs == null || ((fs != null) && fs.ChartAnchor == null))
				return false;

			int start = !isRow ? fs.ChartAnchor.StartRow : fs.ChartAnchor.StartColumn;
			int end = !isRow ? fs.ChartAnchor.EndRow : fs.ChartAnchor.EndColumn;

			for (int i = start; i <= end; i++)
			{
				if (!isRow)
				{
					if (sheetView.GetRowVisible(i))
						return true;
				}
				else
				{
					if (sheetView.GetColumnVisible(i))
						return true;
				}
			}
			return false;
		}


	}
}
