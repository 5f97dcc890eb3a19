/*
 * Reads and writes one cell's or a cell range's renderer, formatter, locked state, locked colors
 * and font, cell type and sparkline. Each style property has two storage paths: when useExtendData
 * is set, values live in ExtendDataStore under the style id from GetStyleId() and are pushed to
 * the worksheet through core_SetExtendData or ApplyStyleExtend; otherwise styleInfo is loaded with
 * LoadDirectStyle, changed and written back with SaveDirectStyle. Setters walk the rectangle
 * viewrow..viewrow2 by viewcolumn..viewcolumn2 and touch only cells that pass IsValid. Sparklines
 * bypass the style store and go through the sheet's SparklineContainer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Core = GrapeCity.Spreadsheet;
using SpreadWin = GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The <see cref="Cell"/> object represents a cell contained in a <see cref="Row"/> and <see cref="Column"/> object of Spread.
	/// </summary>
	public partial class Cell
	{
		/// <summary>
		/// Each constant is a distinct power of two, passed as the changed-property flag to
		/// core_SetExtendData, NotifyStyleChanged and FlagExtendDataModifier so that only the
		/// property being set is reported.
		/// </summary>
		private const int RendererPropertyFlag = 128;
		private const int FormatterPropertyFlag = 256;
		private const int LockedPropertyFlag = 512;
		private const int LockBackColorPropertyFlag = 8388608;
		private const int LockForeColorPropertyFlag = 16777216;
		private const int LockFontPropertyFlag = 33554432;
		private const int CellTypePropertyFlag = 67108864;

		#region CellType_function
		/// <summary>
		/// Gets or sets the renderer of the cell.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[FpDescription("Cell.Renderer")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IRenderer Renderer
		{
			// With extend data, the renderer comes from the CellStyleInfo stored under the cell's
			// style id, but only if that entry has a renderer of its own; otherwise it falls
			// through to styleInfo.Renderer.
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out var iCompositeExtendData) && iCompositeExtendData is CellStyleInfo spreadWinExtendData && spreadWinExtendData.HasRenderer())
						{
							return spreadWinExtendData.Renderer;
						}
					}
					else
					{
						// Refreshes styleInfo from the direct style store so the return below
						// reflects this cell rather than a previously loaded one.
						LoadDirectStyle();
					}
				}
				// Also reached for an invalid cell, in which case styleInfo is returned as it was
				// last loaded.
				return styleInfo.Renderer;
			}
			set
			{
				if (useExtendData)
				{
					// The per-cell branch writes each cell's style id; the header and footer
					// branch applies a modifier to a worksheet range instead.
					ISheetStyleModel sheetstyleModel = GetStyleModel();
					if (HasPerCellStyle)
					{
						// The body uses rowField, columnField and GetStyleId() rather than i and
						// j, so those must refer to the cell just checked by IsValid(i, j); keep
						// that call first.
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int styleIndex = GetStyleId();
									int num;
									if (ExtendDataStore.TryGetExtendData(styleIndex, out var iCompositeExtendData))
									{
										CellStyleInfo spreadWinExtendData = iCompositeExtendData as CellStyleInfo;
										// If the stored entry already holds this exact renderer,
										// nothing new is stored and the cell keeps its style id.
										if (!(spreadWinExtendData.HasRenderer() && spreadWinExtendData.Renderer == value))
										{
											// The stored object is cloned, not changed in place,
											// so the entry under the old style id stays as it was;
											// SetExtendData returns the id for the new data.
											spreadWinExtendData = iCompositeExtendData.CloneInternal() as CellStyleInfo;
											spreadWinExtendData.Renderer = value;
											num = ExtendDataStore.SetExtendData(styleIndex, spreadWinExtendData, false);
										}
										else
										{
											// No change, so the old and new ids passed to
											// core_SetExtendData are equal.
											num = styleIndex;
										}
									}
									else
									{
										// A cell with no extend data gets a fresh CellStyleInfo
										// holding only the renderer.
										CellStyleInfo spreadWinExtendData = new CellStyleInfo();
										spreadWinExtendData.Renderer = value;
										num = ExtendDataStore.SetExtendData(styleIndex, spreadWinExtendData, false);
									}
									// Moves the cell from styleIndex to num and reports only
									// RendererPropertyFlag.
									sheetView.Worksheet.core_SetExtendData(rowField, columnField, styleIndex, num, sheetstyleModel,
										forceRefresh, RendererPropertyFlag, false, false, true);
								}
							}
						}
					}
					else if (columnFooter || columnheader || rowheader)
					{
						// One modifier carries the new renderer and is reused for every cell, so
						// each cell receives the same renderer instance.
						Core.Worksheet workSheet = GetTargetWorksheet();
						CellStyleInfo spreadWinExtendData = new CellStyleInfo();
						spreadWinExtendData.Renderer = value;
						Core.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(spreadWinExtendData, RendererPropertyFlag);
						// With view indexes, each cell is applied separately at its model position
						// rowField, columnField; without them, the view rectangle is passed to the
						// worksheet in a single call.
						if (sheetView.HasViewIndexes)
						{
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										workSheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										NotifyStyleChanged(sheetstyleModel, forceRefresh,
											RendererPropertyFlag, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// The notified size is the rectangle's extent: for viewrow 2 and
							// viewrow2 4 that gives 4 - 2 + 1 = 3 rows.
							workSheet.ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							NotifyStyleChanged(sheetstyleModel, forceRefresh,
								RendererPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					// Direct path: each valid cell is loaded, changed and saved in that order;
					// skipping LoadDirectStyle would write another cell's settings back.
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.Renderer = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the formatter of the cell.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[FpDescription("Cell.Formatter")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IFormatter Formatter
		{
			// The formatter lives in the separate number-format data of ExtendDataStore, not in
			// the CellStyleInfo entry used by the renderer.
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						// If the entry is missing or is not a WinNumberFormatExtendData, the
						// getter falls back to styleInfo.Formatter.
						if (ExtendDataStore.TryGetNumberFormatExtendData(GetStyleId(), out var iSpreadWinNumberFormatExtendData))
						{
							WinNumberFormatExtendData numberFormatExtendData = iSpreadWinNumberFormatExtendData as WinNumberFormatExtendData;
							if (numberFormatExtendData != null)
							{
								return numberFormatExtendData.Formatter;
							}
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.Formatter;
			}
			set
			{
				if (useExtendData)
				{
					// Only the per-cell style path writes the formatter when extend data is in
					// use.
					if (HasPerCellStyle)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									// SetFormatterAt compares, clones and stores the number-format
									// data and updates the cell's style id.
									SetFormatterAt(GetStyleId(), value);
								}
							}
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.Formatter = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// True only when the data model is a GroupDataModel and GetIndex gives a negative index
		/// for the row; for any other model it is false.
		/// </summary>
		private bool IsRowOutsideGroup(int row)
		{
			var model = GetDataModel();
			FarPoint.Win.Spread.Model.GroupDataModel group = model as FarPoint.Win.Spread.Model.GroupDataModel;
			return group != null && group.GetIndex(row) < 0;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cell is locked.
		/// </summary>
		[FpDescription("Cell.Locked")]
		public bool Locked
		{
			get { return LockedState; }
			set { LockedState = value; }
		}

		/// <summary>
		/// Rows reported by IsRowOutsideGroup skip the extend-data path and read and write the
		/// direct style instead.
		/// </summary>
		internal virtual bool LockedState
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (HasPerCellStyle)
						{
							// TryGetLocked reads the locked flag stored directly in
							// ExtendDataStore for this style id.
							if (ExtendDataStore.TryGetLocked(GetStyleId(), out var v))
							{
								return v;
							}
							// A style id with no stored locked flag reports the base default
							// rather than styleInfo.
							return SpreadWin.BaseStyleInfo.LOCKED_INITVALUE;
						}
						// Without per-cell styles, the lock comes from a one-cell style range at
						// the model position rowField, columnField.
						return GetStyleRange(rowField, columnField, rowField, columnField).Locked;
					}
					LoadDirectStyle();
				}
				return styleInfo.Locked;
			}
			set
			{
				// The same three conditions as the getter, so a value written here is read back by
				// the same path.
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					ISheetStyleModel sheetstyleModel = GetStyleModel();
					if (HasPerCellStyle)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int styleIndex = GetStyleId();
									// SetLocked returns the style id now holding the new flag;
									// core_SetExtendData moves the cell from styleIndex to it.
									sheetView.Worksheet.core_SetExtendData(
										rowField, columnField,
										styleIndex,
										ExtendDataStore.SetLocked(styleIndex, value, false),
										GetStyleModel(), this.forceRefresh,
										LockedPropertyFlag, false, false, true);
								}
							}
						}
					}
					else
					{
						if (sheetView.HasViewIndexes)
						{
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										// Each assignment goes to a one-cell range at the cell's
										// model coordinates and is followed by its own one-cell
										// notification.
										GetStyleRange(rowField, columnField, rowField, columnField).Locked = value;
										NotifyStyleChanged(sheetstyleModel, forceRefresh,
											LockedPropertyFlag, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// The whole view rectangle is set through one style range, and one
							// notification covers it.
							GetStyleRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Locked = value;
							NotifyStyleChanged(sheetstyleModel, forceRefresh,
								LockedPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					// Also taken for an invalid anchor cell or a row outside the group, where each
					// valid cell uses the direct style.
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.Locked = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the color displayed in the background of the cell when the cell is locked.
		/// </summary>
		[FpDescription("Cell.LockBackColor")]
		[ReadOnly(false)]
		public System.Drawing.Color LockBackColor
		{
			// The locked back color is stored and read through ForeColorCore, whose getter and
			// setter both work on the LockBackColor value.
			get { return ForeColorCore; }
			set { ForeColorCore = value; }
		}

		/// <summary>
		/// Unlike Renderer, the extend-data path never falls back to styleInfo: a missing entry or
		/// unset color yields CellStyleInfo.DefaultLockBackColor.
		/// </summary>
		internal virtual Color ForeColorCore
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out var iCompositeExtendData) && iCompositeExtendData is CellStyleInfo spreadWinExtendData && spreadWinExtendData.HasLockBackColor())
						{
							return spreadWinExtendData.LockBackColor;
						}
						return CellStyleInfo.DefaultLockBackColor;
					}
					LoadDirectStyle();
				}
				return styleInfo.LockBackColor;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel sheetstyleModel = GetStyleModel();
					if (HasPerCellStyle)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int styleIndex = GetStyleId();
									int num;
									if (ExtendDataStore.TryGetExtendData(styleIndex, out var iCompositeExtendData))
									{
										CellStyleInfo spreadWinExtendData = iCompositeExtendData as CellStyleInfo;
										// Color equality compares values, so assigning the color
										// already stored leaves the style id unchanged.
										if (!(spreadWinExtendData.HasLockBackColor() && spreadWinExtendData.LockBackColor == value))
										{
											spreadWinExtendData = spreadWinExtendData.CloneInternal() as CellStyleInfo;
											spreadWinExtendData.LockBackColor = value;
											num = ExtendDataStore.SetExtendData(styleIndex, spreadWinExtendData, false);
										}
										else
										{
											num = styleIndex;
										}
									}
									else
									{
										CellStyleInfo SpreadWinExtendData = new CellStyleInfo();
										SpreadWinExtendData.LockBackColor = value;
										num = ExtendDataStore.SetExtendData(styleIndex, SpreadWinExtendData, false);
									}
									sheetView.Worksheet.core_SetExtendData(rowField, columnField, styleIndex, num, sheetstyleModel,
										forceRefresh, LockBackColorPropertyFlag, false, false, true);
								}
							}
						}
					}
					else
					{
						// One CellStyleInfo with only the locked back color is wrapped in a
						// modifier flagged LockBackColorPropertyFlag and shared by every target
						// cell.
						CellStyleInfo spreadWinExtendData = new CellStyleInfo();
						spreadWinExtendData.LockBackColor = value;
						Core.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(spreadWinExtendData, LockBackColorPropertyFlag);
						if (sheetView.HasViewIndexes)
						{
							Core.Worksheet workSheet = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										workSheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										NotifyStyleChanged(sheetstyleModel, forceRefresh,
											LockBackColorPropertyFlag, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							NotifyStyleChanged(sheetstyleModel, forceRefresh,
								LockBackColorPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.LockBackColor = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the foreground color when the cell is locked.
		/// </summary>
		[FpDescription("Cell.LockForeColor")]
		[ReadOnly(false)]
		public System.Drawing.Color LockForeColor
		{
			get { return LockForeColorCore; }
			set { LockForeColorCore = value; }
		}

		/// <summary>
		/// Follows the same read and write paths as ForeColorCore, for the locked foreground color.
		/// </summary>
		internal virtual Color LockForeColorCore
		{
				get
				{
					if (IsValid(viewrow, viewcolumn))
					{
						if (useExtendData)
						{
							if (ExtendDataStore.TryGetExtendData(GetStyleId(), out var iCompositeExtendData) && iCompositeExtendData is CellStyleInfo spreadWinExtendData && spreadWinExtendData.HasLockForeColor())
							{
								return spreadWinExtendData.LockForeColor;
							}
							// A missing entry or unset color returns
							// CellStyleInfo.DefaultLockForeColor, never styleInfo.
							return CellStyleInfo.DefaultLockForeColor;
						}
						LoadDirectStyle();
					}
					return styleInfo.LockForeColor;
				}
				set
				{
					if (useExtendData)
					{
					ISheetStyleModel sheetstyleModel = GetStyleModel();
						if (HasPerCellStyle)
						{
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										int styleIndex = GetStyleId();
										int num;
										if (ExtendDataStore.TryGetExtendData(styleIndex, out var iCompositeExtendData))
										{
											CellStyleInfo spreadWinExtendData = iCompositeExtendData as CellStyleInfo;
											// Cloning happens only when the stored color is unset
											// or differs; a cell with no extend data gets a new
											// entry instead.
											if (!(spreadWinExtendData.HasLockForeColor() && spreadWinExtendData.LockForeColor == value))
											{
												spreadWinExtendData = spreadWinExtendData.CloneInternal() as CellStyleInfo;
												spreadWinExtendData.LockForeColor = value;
												num = ExtendDataStore.SetExtendData(styleIndex, spreadWinExtendData, false);
											}
											else
											{
												num = styleIndex;
											}
										}
										else
										{
											CellStyleInfo SpreadWinExtendData = new CellStyleInfo();
											SpreadWinExtendData.LockForeColor = value;
											num = ExtendDataStore.SetExtendData(styleIndex, SpreadWinExtendData, false);
										}
                                        sheetView.Worksheet.core_SetExtendData(rowField, columnField, styleIndex, num, sheetstyleModel,
                                                                               forceRefresh, LockForeColorPropertyFlag, false, false, true);
									}
								}
							}
						}
						else
						{
							// This modifier carries only LockForeColor, so the flag tells the
							// worksheet which single property to merge.
							CellStyleInfo spreadWinExtendData = new CellStyleInfo();
							spreadWinExtendData.LockForeColor = value;
							Core.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(spreadWinExtendData, LockForeColorPropertyFlag);
							if (sheetView.HasViewIndexes)
							{
								Core.Worksheet workSheet = GetTargetWorksheet();
								for (int i = viewrow; i <= viewrow2; i++)
								{
									for (int j = viewcolumn; j <= viewcolumn2; j++)
									{
										if (IsValid(i, j))
										{
											workSheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
											NotifyStyleChanged(sheetstyleModel,forceRefresh,
												LockForeColorPropertyFlag, rowField, columnField, 1, 1, false);
										}
									}
								}
							}
							else
							{
								GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
								NotifyStyleChanged(sheetstyleModel,forceRefresh,
									LockForeColorPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
							}
						}
					}
					else
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									LoadDirectStyle();
									styleInfo.LockForeColor = value;
									SaveDirectStyle();
								}
							}
						}
					}
				}
			}
		/// <summary>
		/// Gets or sets the font when the cell is locked.
		/// </summary>
		[FpDescription("Cell.LockFont")]
		[ReadOnly(false)]
		public System.Drawing.Font LockFont
		{
			get {return LockFontCore; }
			set { LockFontCore = value; }
		}

		/// <summary>
		/// Same structure as ForeColorCore, applied to the locked font; a missing entry or unset
		/// font gives CellStyleInfo.DefaultLockFont.
		/// </summary>
		internal virtual System.Drawing.Font LockFontCore
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out var iCompositeExtendData) && iCompositeExtendData is CellStyleInfo spreadWinExtendData && spreadWinExtendData.HasLockFont())
						{
							return spreadWinExtendData.LockFont;
						}
						return CellStyleInfo.DefaultLockFont;
					}
					LoadDirectStyle();
				}
				return styleInfo.LockFont;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel sheetstyleModel = GetStyleModel();
					if (HasPerCellStyle)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int styleIndex = GetStyleId();
									int num;
									if (ExtendDataStore.TryGetExtendData(styleIndex, out var iCompositeExtendData))
									{
										CellStyleInfo spreadWinExtendData = iCompositeExtendData as CellStyleInfo;
										// Font does not overload ==, so this compares references:
										// an equal but separate Font object still counts as a
										// change and triggers a clone.
										if (!(spreadWinExtendData.HasLockFont() && spreadWinExtendData.LockFont == value))
										{
											spreadWinExtendData = spreadWinExtendData.CloneInternal() as CellStyleInfo;
											spreadWinExtendData.LockFont = value;
											num = ExtendDataStore.SetExtendData(styleIndex, spreadWinExtendData, false);
										}
										else
										{
											num = styleIndex;
										}
									}
									else
									{
										CellStyleInfo SpreadWinExtendData = new CellStyleInfo();
										SpreadWinExtendData.LockFont = value;
										num = ExtendDataStore.SetExtendData(styleIndex, SpreadWinExtendData, false);
									}
                                    sheetView.Worksheet.core_SetExtendData(rowField, columnField, styleIndex, num, sheetstyleModel,
                                                                           forceRefresh, LockFontPropertyFlag, false, false, true);
								}
							}
						}
					}
					else
					{
						// Every cell in the range receives the same Font instance through the
						// shared modifier.
						CellStyleInfo spreadWinExtendData = new CellStyleInfo();
						spreadWinExtendData.LockFont = value;
						Core.API.StyleExtendDataModifier modifier = new FlagExtendDataModifier(spreadWinExtendData, LockFontPropertyFlag);
						if (sheetView.HasViewIndexes)
						{
							Core.Worksheet workSheet = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										workSheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										NotifyStyleChanged(sheetstyleModel, forceRefresh,
											LockFontPropertyFlag, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							NotifyStyleChanged(
								sheetstyleModel, forceRefresh,
								LockFontPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						for (int j = viewcolumn; j <= viewcolumn2; j++)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.LockFont = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A cell type is reported only when the same object is the editor, the renderer and the
		/// number-format formatter of this style id; in every other case the result is null.
		/// </summary>
		ICellType GetCellTypeAt(int styleIndex)
		{
			if (ExtendDataStore.TryGetExtendData(styleIndex, out var iCompositeExtendData))
			{
				var spreadWinExtendData = iCompositeExtendData as CellStyleInfo;
				// This matches how the CellType setter writes a value, as editor, renderer and
				// formatter together.
				if (spreadWinExtendData != null && spreadWinExtendData.Editor is ICellType && spreadWinExtendData.Editor == spreadWinExtendData.Renderer
					&& ExtendDataStore.TryGetNumberFormatExtendData(styleIndex, out var iSpreadWinNumberFormatExtendData) && ((WinNumberFormatExtendData)iSpreadWinNumberFormatExtendData).Formatter == spreadWinExtendData.Editor)
				{
					return spreadWinExtendData.Editor as ICellType;
				}
			}
			return null;
		}
		/// <summary>
		/// Writes a formatter into the number-format data of one style id without changing the
		/// entry held under the old id.
		/// </summary>
		void SetFormatterAt(int styleIndex, IFormatter iformatter)
		{
			SpreadWin.ISpreadWinNumberFormatExtendData iSpreadWinNumberFormatExtendData;
			WinNumberFormatExtendData iSpreadWinNumberFormatExtendData2;
			IFormatter currentFormatter = null;
			if (ExtendDataStore.TryGetNumberFormatExtendData(styleIndex, out iSpreadWinNumberFormatExtendData))
			{
				iSpreadWinNumberFormatExtendData2 = iSpreadWinNumberFormatExtendData as WinNumberFormatExtendData;
				if (iSpreadWinNumberFormatExtendData2 != null)
				{
					currentFormatter = iSpreadWinNumberFormatExtendData2.Formatter;
				}
			}
			// Reference comparison: assigning the formatter already stored does nothing, and with
			// no existing entry, setting null matches the null default and also does nothing.
			if (currentFormatter != iformatter)
			{
				// An existing entry is cloned so the rest of its number-format settings carry
				// over; otherwise a new empty one is started.
				if (iSpreadWinNumberFormatExtendData != null)
				{
					iSpreadWinNumberFormatExtendData2 = iSpreadWinNumberFormatExtendData.Clone() as WinNumberFormatExtendData;
				}
				else
				{
					iSpreadWinNumberFormatExtendData2 = new WinNumberFormatExtendData();
				}
				iSpreadWinNumberFormatExtendData2.Formatter = iformatter;
                // SetFormatter returns the id holding the new data, and core_SetExtendData moves
                // the cell to it and reports FormatterPropertyFlag.
                sheetView.Worksheet.core_SetExtendData(
                    rowField, columnField, styleIndex,
                    ExtendDataStore.SetFormatter(styleIndex, iSpreadWinNumberFormatExtendData2, false),
                    GetStyleModel(), forceRefresh, FormatterPropertyFlag, false, false, true);
			}
		}
		/// <summary>
		/// Gets or sets the current cell type.
		/// </summary>
		[FpDescription("Cell.CellType")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DesignTimeCellTypeConverter))]
		public ICellType CellType
		{
			get { return CellTypeCore; }
			set { CellTypeCore = value; }
		}

		/// <summary>
		/// Reading delegates to GetCellTypeAt, so in extend-data mode a cell whose editor, renderer
		/// and formatter differ reports no cell type.
		/// </summary>
		internal virtual ICellType CellTypeCore
		{
				get
				{
					if (IsValid(viewrow, viewcolumn))
					{
						if (useExtendData)
						{
							return GetCellTypeAt(GetStyleId());
						}
						LoadDirectStyle();
					}
					return styleInfo.CellType;
				}
				set
				{
					if (useExtendData)
					{
						ISheetStyleModel sheetstyleModel = GetStyleModel();
						if (HasPerCellStyle)
						{
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										int num = GetStyleId();
										CellStyleInfo spreadWinExtendData;
										ICellType iCellType;
										// PrepareCellTypeExtend decides whether the cell's style
										// entry needs new editor and renderer data and hands back
										// that data and a cell type used later for invalidation.
										if (PrepareCellTypeExtend(value, num, ExtendDataStore, out spreadWinExtendData, out iCellType))
										{
										WinNumberFormatExtendData spreadWinNumberFormatExtendData;
										IFormatter iFormatter;
										// When the formatter also needs changing, it is written
										// first, under FormatterPropertyFlag.
										if (PrepareNumberFormatExtend(num, value, ExtendDataStore, out spreadWinNumberFormatExtendData, out iFormatter))
											{
												sheetView.Worksheet.core_SetExtendData(rowField, columnField, num, ExtendDataStore.SetFormatter(num, spreadWinNumberFormatExtendData, false), sheetstyleModel, forceRefresh, FormatterPropertyFlag, false, false, false);
												// The style id is read again because the formatter
												// write may have moved the cell to a new id, and the
												// following write must start from it.
												num = GetStyleId();
												// If the prepared cell type and formatter are not
												// the same object, null is passed on to
												// InvalidateRangeIfStyleChanged.
												if (iCellType != iFormatter)
												{
													iCellType = (null);
												}
											}
											// Writes the editor and renderer data under
											// CellTypePropertyFlag, starting from the id left by
											// any formatter write.
											sheetView.Worksheet.core_SetExtendData(rowField, columnField, num, ExtendDataStore.SetExtendData(num, spreadWinExtendData, false), sheetstyleModel, forceRefresh, CellTypePropertyFlag, false, false, true);
											// Compares the prepared cell type with the new value
											// to decide whether the cell's area must be redrawn.
											InvalidateRangeIfStyleChanged(rowField, columnField, iCellType, value);
										}
										else
										{
										WinNumberFormatExtendData spreadWinNumberFormatExtendData2;
										IFormatter iFormatter2;
										// When editor and renderer need no change, only the
										// formatter is updated, if that is needed.
										if (PrepareNumberFormatExtend(num, value, ExtendDataStore, out spreadWinNumberFormatExtendData2, out iFormatter2))
											{
												sheetView.Worksheet.core_SetExtendData(rowField, columnField, num, ExtendDataStore.SetFormatter(num, spreadWinNumberFormatExtendData2, false), sheetstyleModel, forceRefresh, FormatterPropertyFlag, false, false, true);
											}
										}
									}
								}
							}
						}
						else
						{
							Core.Worksheet workSheet = GetTargetWorksheet();
						// Editor and renderer are set to the same object, matching the check
						// GetCellTypeAt makes on read.
						CellStyleInfo localExtendData = new CellStyleInfo();
						localExtendData.Editor = value;
							localExtendData.Renderer = value;
						FlagExtendDataModifier modifier = new FlagExtendDataModifier(localExtendData, CellTypePropertyFlag);
						// A second modifier applies the value as the formatter, so all three roles
						// stay in step.
						FormatterNumberFormatModifier modifier2 = new FormatterNumberFormatModifier(value);
							if (sheetView.HasViewIndexes)
							{
								for (int i = viewrow; i <= viewrow2; i++)
								{
									for (int j = viewcolumn; j <= viewcolumn2; j++)
									{
										if (IsValid(i, j))
										{
											workSheet.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
											workSheet.ApplyStyleFormatter(rowField, columnField, rowField, columnField, modifier2);
											// A cell-type change over a range is reported under
											// FormatterPropertyFlag, not CellTypePropertyFlag.
											NotifyStyleChanged(sheetstyleModel, forceRefresh, FormatterPropertyFlag, rowField, columnField, 1, 1, false);
										}
									}
								}
							}
							else
							{
								workSheet.ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
								workSheet.ApplyStyleFormatter(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier2);
								NotifyStyleChanged(sheetstyleModel, forceRefresh, FormatterPropertyFlag, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
							}
						}
					}
					else
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									LoadDirectStyle();
									styleInfo.CellType = value;
									SaveDirectStyle();
								}
							}
						}
					}
				}
		}
		#endregion

		#region Sparkline

		/// <summary>
		/// Gets or sets the <see cref="Sparkline"/> displayed in the selected cell.
		/// </summary>
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(SparklineTypeConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
		[FpDescription("Cell.Sparkline")]
		public Sparkline Sparkline
		{
			get { return SparklineCore; }
			set { SparklineCore = value; }
		}

		/// <summary>
		/// Reads the sparkline from the container at the model position of the anchor cell;
		/// headers, footers, the corner and grouped data models always give null.
		/// </summary>
		internal virtual Sparkline SparklineCore
		{
				get
				{
					if (CanHaveSparkline() && IsValid(viewrow, viewcolumn))
					{
						ISparkline sparkline = null;
						ISparklineGroup group = null;
						if (sheetView.SparklineContainer.GetSparkline(sheetView.GetModelRowFromViewRow(viewrow),
							sheetView.GetModelColumnFromViewColumn(viewcolumn), out group, out sparkline))
						{
							// A new Sparkline wrapper is built on every read, so two reads of the
							// same cell return different objects around the same group and data.
							Sparkline result = new Sparkline(group, sparkline);
                            return result;
						}
					}
					return null;
				}
				set
				{
					// Cells that cannot hold sparklines ignore the assignment silently.
					if (CanHaveSparkline())
					{
						Sparkline sparkline = value;
					DefaultSparklineContainer defaultSparklineContainer = OwningSheetView.SparklineContainer as DefaultSparklineContainer;
						if (defaultSparklineContainer != null)
						{
							// Formula parsing is suspended for the whole loop and resumed after
							// it, around all adds and removes.
							defaultSparklineContainer.SuspendFormulaParsing();
						}
						for (int j = viewrow; j <= viewrow2; j++)
						{
							for (int k = viewcolumn; k <= viewcolumn2; k++)
							{
								if (IsValid(j, k))
								{
									Sparkline sparklineInfo = sheetView.GetSparkline(j, k);
									if (sparklineInfo != null)
									{
										// Assigning null removes the existing sparkline from its
										// group.
										if (sparkline == null)
										{
											sparklineInfo.Group.Remove(sparklineInfo.Data);
                                       }
										else if (sparkline is EmptySparkline)
										{
											// An EmptySparkline only copies its renderer onto an
											// existing sparkline; group and data stay as they are.
											sparklineInfo.Renderer = sparkline.Renderer;
										}
										else if (sparklineInfo.Group == sparkline.Group && sparklineInfo.Data != sparkline.Data)
										{
											// Same group, different data: the old data is replaced
											// by a clone of the new data placed at this cell, or
											// simply removed if the new data is null.
											if (sparkline.Data == null)
											{
												sparklineInfo.Group.Remove(sparklineInfo.Data);
											}
											else
											{
												// Cloning keeps one ISparkline per cell, since Row
												// and Column are then set to this cell.
												ISparkline sparklineClone = (ISparkline)((ICloneable)sparkline.Data).Clone();
												sparklineClone.Row = j;
												sparklineClone.Column = k;
												sparklineInfo.Group.Remove(sparklineInfo.Data);
												sparklineInfo.Group.Add(sparklineClone);
											}
                                        }
                                        else if (sparklineInfo.Group != sparkline.Group && sparklineInfo.Data == sparkline.Data)
                                        {
                                            // Different group, same data: the sparkline moves to
                                            // the new group as a clone, and the group is added to
                                            // the container; a null group or data only removes it.
                                            // If both group and data match, or both differ, the
                                            // existing sparkline is left as it is.
                                            if (sparkline.Group == null || sparkline.Data == null)
                                            {
                                                sparklineInfo.Group.Remove(sparklineInfo.Data);
                                            }
                                            else
                                            {
                                                ISparkline sparklineClone = (ISparkline)((ICloneable)sparkline.Data).Clone();
                                                sparklineClone.Row = j;
                                                sparklineClone.Column = k;
                                                sparklineInfo.Group.Remove(sparklineInfo.Data);
                                                sparkline.Group.Add(sparklineClone);
                                                sheetView.SparklineContainer.Add(sparkline.Group);
                                            }
                                        }
                                    }
									else if (sparkline != null)
									{
										// With no existing sparkline, an EmptySparkline adds a new
										// ExcelSparkline at this cell to the given group and
										// registers the group.
										if (sparkline is EmptySparkline)
										{
											sparkline.Group.Add(new ExcelSparkline(j, k, sheetView, new CellRange(viewrow, viewcolumn, 1, 1), true, true, true));
											sheetView.SparklineContainer.Add(sparkline.Group);
										}
										else if (sparkline.Data != null && sparkline.Group != null)
									{
											ISparkline sparklineToSet;

											// An ExcelSparkline is copied with CloneAt(j, k);
											// other data types need ICloneable, and the cast
											// throws if they do not implement it.
											var excelSparkline = sparkline.Data as ExcelSparkline;
											if (excelSparkline != null)
												sparklineToSet = excelSparkline.CloneAt(j, k);
											else
												sparklineToSet = (ISparkline)((ICloneable)sparkline.Data).Clone();

											// Row and Column are set after cloning in both cases,
											// so the stored sparkline always sits at the cell
											// being visited.
											sparklineToSet.Row = j;
											sparklineToSet.Column = k;
											sparkline.Group.Add(sparklineToSet);
											sheetView.SparklineContainer.Add(sparkline.Group);
										}
									}
								}
							}
						}
						// Matches the suspend call above; only a DefaultSparklineContainer is
						// suspended and resumed.
						if (defaultSparklineContainer != null)
						{
							defaultSparklineContainer.ResumeFormulaParsing();
						}
					}
				}
		}

		/// <summary>
		/// False for header, footer and corner cells, when the sheet has no sparkline container or
		/// data model, and when the data model implements IGroupSupport.
		/// </summary>
		private bool CanHaveSparkline()
		{
			return !rowheader && !columnheader && !columnFooter && !sheetCorner && OwningSheetView.SparklineContainer != null
				&& (OwningSheetView != null && OwningSheetView.DataModel != null && !(OwningSheetView.DataModel is IGroupSupport));
		}
		#endregion
		/// <summary>
		/// Groups the specified sparklines in this cell into a new group. 
		/// </summary>
		/// <param name="row">The row of the sparkline to group.</param>
		/// <param name="column">The column of the sparkline to group.</param>
		public void GroupSparkline(int row, int column)
		{
			// Only a cell that currently shows a sparkline can group; ValidateRowColumn throws
			// rather than returning false for bad indexes.
			Sparkline sparkline = this.Sparkline;
			// The group is built from the one-cell range at row, column and anchored at this
			// cell's viewrow, viewcolumn; the returned group is not used here.
			if (sparkline != null && ValidateRowColumn(row, column))
				OwningSheetView.GetSparklineGroupForRange(new CellRange[] { new CellRange(row, column, 1, 1) }, viewrow, viewcolumn);
		}

		private bool ValidateRowColumn(int row, int column)
		{
			// Checks are made against the area this cell belongs to; a failed check throws
			// IndexOutOfRangeException, and true is the only value returned.
			if (row < 0 || (!columnheader && row >= sheetView.RowCount && !sheetCorner && !columnFooter))
			{
				// The message gives the row and the highest valid index: with RowCount 10 and row
				// 12 it receives 12 and 9.
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (sheetView.RowCount - 1).ToString()));
			}
			if (column < 0 || (!rowheader && column >= sheetView.ColumnCount && !sheetCorner))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (sheetView.ColumnCount - 1).ToString()));
			}
			// Column header cells are checked against the column header's own row count rather
			// than the sheet's.
			if (row < 0 || (columnheader && row >= sheetView.ColumnHeader.RowCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (sheetView.ColumnHeader.RowCount - 1).ToString()));
			}
			if (column < 0 || (rowheader && column >= sheetView.RowHeader.ColumnCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (sheetView.RowHeader.ColumnCount - 1).ToString()));
			}
			// Column footer cells are limited by the footer's row count.
			if (row < 0 || (columnFooter && row >= sheetView.ColumnFooter.RowCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (sheetView.ColumnFooter.RowCount - 1).ToString()));
			}
			// Corner cells are limited by the corner's row and column counts.
			if (row < 0 || (sheetCorner && row >= sheetView.SheetCorner.RowCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex"), row.ToString(), (sheetView.SheetCorner.RowCount - 1).ToString()));
			}
			if (column < 0 || (sheetCorner && column >= sheetView.SheetCorner.ColumnCount))
			{
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex"), column.ToString(), (sheetView.SheetCorner.ColumnCount - 1).ToString()));
			}
			return true;
		}

		/// <summary>
		/// Groups the specified sparklines in the specified cell range into a new group 
		/// </summary>
		/// <param name="cellRange">The cell range that contains the sparklines to group.</param>
		public void GroupSparkline(CellRange cellRange)
		{
			// Unlike the single-cell overload, the range is used as given, with no index check and
			// no check that this cell has a sparkline.
			OwningSheetView.GetSparklineGroupForRange(new CellRange[] { cellRange }, viewrow, viewcolumn);
		}
	}
}
