/*
 * Reads and writes a cell's appearance settings: note indicator position, focusability, tab stop,
 * visual styles, back and fore colour, text indent, padding and input scope. Each public property
 * forwards to an internal virtual property that does the work. When useExtendData is set, values
 * are resolved through ExtendDataStore by the cell's style id or through worksheet ranges;
 * otherwise LoadDirectStyle fills styleInfo, which is edited and then written back with
 * SaveDirectStyle. Setters walk the rectangle viewrow..viewrow2 by viewcolumn..viewcolumn2 and act
 * only on positions that pass IsValid. Extend-data setters report each change through
 * FireStyleChanged or ApplyStyleId.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
	public partial class Cell
	{
		#region Properties

		/// <summary>
		/// Where the indicator of a cell note is drawn. Extend-data reads fall back to
		/// StyleExtendData.DefaultNoteIndicatorPosition when the style id has no entry or the entry
		/// has no value set.
		/// </summary>
		internal virtual NoteIndicatorPosition NoteIndicatorPositionCore
		{
			get
			{
				// An invalid anchor skips LoadDirectStyle, so the value comes from whatever
				// styleInfo already holds.
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData ed;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out ed))
						{
							var d = ed as StyleExtendData;
							if (d != null && d.HasNoteIndicatorPosition())
							{
								return d.NoteIndicatorPosition;
							}
						}
						return StyleExtendData.DefaultNoteIndicatorPosition;
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.NoteIndicatorPosition;
			}
			set
			{
				// Three write paths: multi-cell swaps each cell's style id, single-cell applies a
				// modifier to the worksheet, and the direct-style path edits styleInfo per cell.
				if (useExtendData)
				{
					ISheetStyleModel ssm = GetStyleModel();
					// Only ordinary data cells get an explicit sheet repaint; row headers, column
					// headers and column footers do not.
					bool isStyleDirty = !rowheader && !columnheader && !columnFooter;
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									SpreadWinExtendData ed;
									StyleExtendData d;
									int key = GetStyleId();
									int newkey = key;
									// The stored entry is cloned before it changes, so the
									// instance under the old key is left as it was. If the value
									// already matches, newkey stays equal to key.
									if (ExtendDataStore.TryGetExtendData(key, out ed))
									{
										d = ed as StyleExtendData;
										if (!d.HasNoteIndicatorPosition() || d.NoteIndicatorPosition != value)
										{
											d = d.CloneInternal() as StyleExtendData;
											d.NoteIndicatorPosition = value;
											newkey = ExtendDataStore.SetExtendData(key, d, false);
										}
									}
									else
									{
										d = new StyleExtendData();
										d.NoteIndicatorPosition = value;
										newkey = ExtendDataStore.SetExtendData(key, d, false);
									}
									// Moves the cell from its old style id to the one returned by
									// SetExtendData. The same numeric argument is passed to the
									// modifier and to FireStyleChanged in this setter.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, newkey, ssm, isGroupStyle, 524288, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData d = new StyleExtendData();
						d.NoteIndicatorPosition = value;
						var m = new StyleExtendModifier(d, 524288);
						// With view indexes, each position is applied and reported as a 1 by 1
						// range instead of as one block.
						if (sheetView.HasViewIndexes)
						{
							var ws = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m);
										if (isStyleDirty)
										{
											InvalidateSheetRange(rowField, columnField, 1, 1, sheetView);
										}
										FireStyleChanged(ssm, isGroupStyle, 524288, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// Without view indexes the whole rectangle is one call. Counts are
							// inclusive: viewrow 2 to viewrow2 4 gives 4 - 2 + 1 = 3 rows.
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m);
							// In this branch both the repaint and the style-changed event depend
							// on isStyleDirty.
							if (isStyleDirty)
							{
								InvalidateSheetRange(viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, sheetView);
								FireStyleChanged(ssm, isGroupStyle, 524288, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
							}
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.NoteIndicatorPosition = value;
								SaveDirectStyle();
							}
						}
					}
				}
				// Runs after every write path so that a visible sticky note picks up the new
				// indicator position.
				InvalidateStickyNote();
			}
		}

		/// <summary>
		/// Repaints a block of cells. Nothing happens unless the sheet view's RalraNo is set and
		/// its ActiveSheet is this very sheet view; the counts are passed to InvalidateCells
		/// unchanged.
		/// </summary>
		internal static void InvalidateSheetRange(int row, int col, int rowCount, int colCount, SheetView sheetView)
		{
			if (sheetView.RalraNo != null && sheetView.RalraNo.ActiveSheet == sheetView)
			{
				sheetView.RalraNo.GetRootWorkbook().InvalidateCells(row, col, rowCount, colCount);
			}
		}

		/// <summary>
		/// Repaints the notes container's parent only when the cell has a non-empty note, a sheet
		/// view, and NoteStyle.StickyNote; other note styles are left alone.
		/// </summary>
		private void InvalidateStickyNote()
		{
			if (!String.IsNullOrEmpty(Note) && this.sheetView != null && this.NoteStyle == NoteStyle.StickyNote)
			{
				if (sheetView.NotesContainer != null && sheetView.NotesContainer.Parent != null)
					sheetView.NotesContainer.Parent.Invalidate();
			}
		}

		/// <summary>
		/// Public entry; all logic lives in CanFocusValue so that subclasses can override it.
		/// </summary>
		[Browsable(true),  FpDescription("Cell.CanFocus")]
		public bool CanFocus
		{
			get { return CanFocusValue; }
			set { CanFocusValue = value; }
		}

		/// <summary>
		/// Whether the cell can take focus. Extend-data reads return
		/// StyleExtendData.DefaultCanFocus when nothing is stored for the style id.
		/// </summary>
		internal virtual bool CanFocusValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData ed;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out ed))
						{
							var d = ed as StyleExtendData;
							if (d != null && d.HasCanFocus())
							{
								return d.CanFocus;
							}
						}
						return StyleExtendData.DefaultCanFocus;
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.CanFocus;
			}
			set
			{
				// The style model is fetched before the branch, so the direct-style path also
				// calls GetStyleModel.
				ISheetStyleModel ssm = GetStyleModel();
				if (useExtendData)
				{
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									SpreadWinExtendData ed;
									StyleExtendData d;
									int key = GetStyleId();
									int newkey = key;
									// Copy-on-write as in the note indicator setter: clone,
									// change, store under a new key, then ApplyStyleId moves the
									// cell over.
									if (ExtendDataStore.TryGetExtendData(key, out ed))
									{
										d = ed as StyleExtendData;
										if (!d.HasCanFocus() || d.CanFocus != value)
										{
											d = d.CloneInternal() as StyleExtendData;
											d.CanFocus = value;
											newkey = ExtendDataStore.SetExtendData(key, d, false);
										}
									}
									else
									{
										d = new StyleExtendData();
										d.CanFocus = value;
										newkey = ExtendDataStore.SetExtendData(key, d, false);
									}
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, newkey, ssm, isGroupStyle, 16384, false, false, true);
								}
							}
						}
					}
					else
					{
						// One modifier instance is built once and reused for every position or for
						// the whole range.
						StyleExtendData d = new StyleExtendData();
						d.CanFocus = value;
						var m = new StyleExtendModifier(d, 16384);
						if (sheetView.HasViewIndexes)
						{
							var ws = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m);
										FireStyleChanged(ssm, isGroupStyle, 16384, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// The event covers the whole rectangle, for example 3 rows by 2
							// columns for rows 5..7 and columns 1..2.
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m);
							FireStyleChanged(ssm, isGroupStyle, 16384, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					// Direct-style path: each valid position is loaded, changed and saved on its
					// own.
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.CanFocus = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Public entry that forwards to TabStopValue.
		/// </summary>
		[FpDescription("Cell.TabStop")]
		public bool TabStop
		{
			get { return TabStopValue; }
			set { TabStopValue = value; }
		}

		/// <summary>
		/// Whether the cell is a tab stop. Unset extend data yields StyleExtendData.DefaultTabStop.
		/// </summary>
		internal virtual bool TabStopValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData ed;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out ed))
						{
							var d = ed as StyleExtendData;
							if (d != null && d.HasTabStop())
							{
								return d.TabStop;
							}
						}
						return StyleExtendData.DefaultTabStop;
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.TabStop;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel ssm = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									SpreadWinExtendData ed;
									StyleExtendData d;
									int key = GetStyleId();
									int newkey = key;
									// A missing entry for the key gets a new StyleExtendData
									// holding only TabStop, stored with SetExtendData.
									if (ExtendDataStore.TryGetExtendData(key, out ed))
									{
										d = ed as StyleExtendData;
										if (!d.HasTabStop() || d.TabStop != value)
										{
											d = d.CloneInternal() as StyleExtendData;
											d.TabStop = value;
											newkey = ExtendDataStore.SetExtendData(key, d, false);
										}
									}
									else
									{
										d = new StyleExtendData();
										d.TabStop = value;
										newkey = ExtendDataStore.SetExtendData(key, d, false);
									}
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, newkey, ssm, isGroupStyle, 4096, false, false, true);
								}
							}
						}
					}
					else
					{
						// Single-cell path: a modifier carrying only TabStop is applied through
						// GetTargetWorksheet.
						StyleExtendData d = new StyleExtendData();
						d.TabStop = value;
						var m = new StyleExtendModifier(d, 4096);
						if (sheetView.HasViewIndexes)
						{
							var ws = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m);
										FireStyleChanged(ssm, isGroupStyle, 4096, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m);
							FireStyleChanged(ssm, isGroupStyle, 4096, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					// Without extend data, each valid position goes through LoadDirectStyle, the
					// edit and SaveDirectStyle.
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.TabStop = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

        #endregion Properties


        #region Methods

        /// <summary>
        /// Clears an explicit tab stop on every valid cell in the range so that it falls back to
        /// the default.
        /// </summary>
        public void ResetTabStop()
		{
			ResetTabStopInternal();
		}

		/// <summary>
		/// Extend-data cells change only when their entry exists and has TabStop set. The entry is
		/// cloned and reset, and ResetExtendData supplies the key that ApplyStyleId moves the cell
		/// to. Cells with no entry keep their style id.
		/// </summary>
		internal virtual void ResetTabStopInternal()
		{
			if (useExtendData)
			{
				for (int i = viewrow; i <= viewrow2; ++i)
				{
					for (int j = viewcolumn; j <= viewcolumn2; ++j)
					{
						if (IsValid(i, j))
						{
							SpreadWinExtendData ed;
							int key = GetStyleId();
							if (ExtendDataStore.TryGetExtendData(key, out ed))
							{
								var d = ed as StyleExtendData;
								if (d != null && d.HasTabStop())
								{
									d = d.CloneInternal() as StyleExtendData;
									d.ResetTabStop();
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, ExtendDataStore.ResetExtendData(key, d, false), GetStyleModel(), isGroupStyle, 4096, false, false, true);
								}
							}
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; ++i)
				{
					for (int j = viewcolumn; j <= viewcolumn2; ++j)
					{
						if (IsValid(i, j))
						{
							// Direct-style path: the reset is applied to styleInfo and saved per
							// cell.
							LoadDirectStyle();
							styleInfo.ResetTabStop();
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Public entry that forwards to VisualStylesValue.
		/// </summary>
		[FpDescription("Cell.VisualStyles")]
		public VisualStyles VisualStyles
		{
			get { return VisualStylesValue; }
			set { VisualStylesValue = value; }
		}

		/// <summary>
		/// Visual style setting of the cell. Extend-data reads fall back to
		/// StyleExtendData.DefaultVisualStyles.
		/// </summary>
		internal virtual VisualStyles VisualStylesValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData ed;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out ed))
						{
							var d = ed as StyleExtendData;
							if (d != null && d.HasVisualStyles())
							{
								return d.VisualStyles;
							}
						}
						return StyleExtendData.DefaultVisualStyles;
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.VisualStyles;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel ssm = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									SpreadWinExtendData ed;
									StyleExtendData d;
									int key = GetStyleId();
									int newkey = key;
									if (ExtendDataStore.TryGetExtendData(key, out ed))
									{
										d = ed as StyleExtendData;
										// The entry is rewritten only when VisualStyles is unset
										// or differs; otherwise the cell keeps its key.
										if (!d.HasVisualStyles() || d.VisualStyles != value)
										{
											d = d.CloneInternal() as StyleExtendData;
											d.VisualStyles = value;
											newkey = ExtendDataStore.SetExtendData(key, d, false);
										}
									}
									else
									{
										d = new StyleExtendData();
										d.VisualStyles = value;
										newkey = ExtendDataStore.SetExtendData(key, d, false);
									}
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, newkey, ssm, isGroupStyle, 32768, false, false, true);
								}
							}
						}
					}
					else
					{
						// Single-cell path: a modifier carrying only VisualStyles is applied
						// either per position or to the whole rectangle.
						StyleExtendData d = new StyleExtendData();
						d.VisualStyles = value;
						var m = new StyleExtendModifier(d, 32768);
						if (sheetView.HasViewIndexes)
						{
							var ws = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m);
										FireStyleChanged(ssm, isGroupStyle, 32768, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m);
							FireStyleChanged(ssm, isGroupStyle, 32768, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.VisualStyles = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps cell coordinates to a worksheet range of the area the cell belongs to. Flags are
		/// checked in this order: row header, column header, sheet corner (returns null), column
		/// footer, then the data area.
		/// </summary>
		private GrapeCity.Spreadsheet.IRange GetCellRange(int row, int column, int row2, int column2)
		{
			if (rowheader)
			{
				return ((GrapeCity.Spreadsheet.IWorksheet)sheetView.Worksheet.RowHeader).Cells[row, column, row2, column2];
			}
			else if (columnheader)
			{
				return ((GrapeCity.Spreadsheet.IWorksheet)sheetView.Worksheet.ColumnHeader).Cells[row, column, row2, column2];
			}
			else if (sheetCorner)
			{
				return null;
			}
			else if (columnFooter)
			{
				return ((GrapeCity.Spreadsheet.IWorksheet)sheetView.Worksheet.ColumnFooter).Cells[row, column, row2, column2];
			}
			else
			{
				ISheetDataModel dm = GetDataModel();
				// With a GroupDataModel, rows are converted with GetIndex before indexing the
				// worksheet.
				var gdm = dm as GroupDataModel;
				if (gdm != null)
				{
					int r = gdm.GetIndex(row); int r2 = gdm.GetIndex(row2);
					// Raw row numbers are used unless both ends convert. For example, if
					// GetIndex(row) gives -1, the range is taken from row and row2 as passed.
					if (r >= 0 && r2 >= 0)
					{
						return sheetView.Worksheet.Cells[r, column, r2, column2];
					}
					else
					{
						return sheetView.Worksheet.Cells[row, column, row2, column2];
					}
				}
				else
				{
					return sheetView.Worksheet.Cells[row, column, row2, column2];
				}
			}
		}

		/// <summary>
		/// Public entry that forwards to BackColorValue.
		/// </summary>
		[FpDescription("Cell.BackColor")]
		public Color BackColor
		{
			get { return BackColorValue; }
			set { BackColorValue = value; }
		}

		/// <summary>
		/// Background colour. Extend data is used only when the anchor row is not outside a group;
		/// otherwise the direct style is read.
		/// </summary>
		internal virtual Color BackColorValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						// Multi-cell reads the colour stored for the style id. If none is found,
						// control falls to styleInfo.BackColor without LoadDirectStyle.
						if (IsMultiCell)
						{
							Color cl;
							if (ExtendDataStore.TryGetBackColor(GetStyleId(), out cl))
							{
								return cl;
							}
						}
						else
						{
							// Single cell: the colour comes from the range interior, converted to
							// a drawing colour with the help of ExtendDataStore.
							return SCStyleExtensions.ToDrawingColor(GetCellRange(rowField, columnField, rowField, columnField).Interior.Color, ExtendDataStore);
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.BackColor;
			}
			set
			{
				ISheetStyleModel ssm = GetStyleModel();
				// Extend-data writes also require a valid anchor and a row inside the group; every
				// other case takes the direct-style loop.
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									int key = GetStyleId();
									// SetBackColor returns the key that carries the new colour,
									// and ApplyStyleId moves the cell from key to it.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, ExtendDataStore.SetBackColor(key, value, false), ssm, isGroupStyle, 1, false, false, true);
								}
							}
						}
					}
					else
					{
						// Color.Empty clears the fill. Any other colour becomes a solid pattern
						// fill that carries value.
						GrapeCity.Spreadsheet.Fill fill = value.IsEmpty
							? GrapeCity.Spreadsheet.Fill.NoFill
							: new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), value.ToColorData());
						if (sheetView.HasViewIndexes)
						{
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										GetCellRange(rowField, columnField, rowField, columnField).Interior.ApplyInterior(fill);
										FireStyleChanged(ssm, isGroupStyle, 1, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// Without view indexes, the fill is applied to the whole rectangle's
							// range in one call.
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Interior.ApplyInterior(fill);
							FireStyleChanged(ssm, isGroupStyle, 1, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.BackColor = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Public entry that forwards to TextIndentValue; the default attribute value is 0.
		/// </summary>
		[FpDescription("Cell.TextIndent"), DefaultValue(0)]
		public virtual int TextIndent
		{
			get { return TextIndentValue; }
			set { TextIndentValue = value; }
		}

		/// <summary>
		/// Text indent. Multi-cell reads the Indent of the alignment stored for the style id; a
		/// single cell reads IndentLevel from its range.
		/// </summary>
		internal virtual int TextIndentValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (IsMultiCell)
						{
							GrapeCity.Spreadsheet.Alignment ali;
							if (ExtendDataStore.TryGetAlignment(GetStyleId(), out ali))
							{
								return ali.Indent;
							}
						}
						else
						{
							return GetCellRange(rowField, columnField, rowField, columnField).IndentLevel;
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.TextIndent;
			}
			set
			{
				// The check runs before any state changes: -1 throws, while 0 and positive values
				// pass.
				if (value < 0) throw new ArgumentOutOfRangeException();
				ISheetStyleModel ssm = GetStyleModel();
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									int key = GetStyleId();
									// SetIndent returns the key that holds the new indent, which
									// ApplyStyleId then assigns.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, ExtendDataStore.SetIndent(key, value, false), ssm, isGroupStyle, 65536, false, false, true);
								}
							}
						}
					}
					else
					{
						if (sheetView.HasViewIndexes)
						{
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										GetCellRange(rowField, columnField, rowField, columnField).IndentLevel = value;
										FireStyleChanged(ssm, isGroupStyle, 65536, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// A single assignment of IndentLevel covers the whole rectangle.
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).IndentLevel = value;
							FireStyleChanged(ssm, isGroupStyle, 65536, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.TextIndent = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Expandable in the designer, which serializes the padding object's contents rather than
		/// replacing it.
		/// </summary>
		[FpDescription("Cell.CellPadding"),  NotifyParentProperty(true), RefreshProperties(RefreshProperties.All),
		 TypeConverter(typeof(ExpandableObjectConverter)), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CellPadding CellPadding
		{
			get { return CellPaddingValue; }
			set { CellPaddingValue = value; }
		}

		/// <summary>
		/// Returns the cell's own CellPadding instance. It is created and subscribed on first read,
		/// then refreshed from extend data or from the direct style. If nothing is stored, the
		/// instance keeps its current values.
		/// </summary>
		internal virtual CellPadding CellPaddingValue
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					// Lazy creation also subscribes OnCellPaddingChanged, so later edits made
					// through the returned object are written back to the cell.
					if (this.cellPadding == null)
					{
						this.cellPadding = new CellPadding();
						this.cellPadding.PropertyChanged += this.OnCellPaddingChanged;
					}
					if (useExtendData)
					{
						SpreadWinExtendData ed;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out ed))
						{
							var d = ed as StyleExtendData;
							if (d != null && d.HasCellPadding())
							{
								this.cellPadding.CopyFrom(d.CellPadding, false);
							}
						}
					}
					else
					{
						LoadDirectStyle();
						this.cellPadding.CopyFrom(styleInfo.CellPadding, false);
					}
				}
				return this.cellPadding;
			}
			set
			{
				// Compares references, so assigning the instance already held does nothing.
				if (this.cellPadding != value)
				{
					this.AttachCellPadding(value);
					this.UpdateCellPadding();
				}
			}
		}

		/// <summary>
		/// Unhooks the old padding before taking the new one, so the old object no longer drives
		/// updates to this cell. Null is replaced by a new CellPadding, which keeps cellPadding
		/// non-null after this call.
		/// </summary>
		private void AttachCellPadding(CellPadding cp)
		{
			if (this.cellPadding != null)
			{
				this.cellPadding.PropertyChanged -= this.OnCellPaddingChanged;
			}
			this.cellPadding = cp ?? new CellPadding();
			this.cellPadding.PropertyChanged += this.OnCellPaddingChanged;
		}

		/// <summary>
		/// Handler for edits made on the attached padding; it writes the whole padding back.
		/// </summary>
		internal void OnCellPaddingChanged(Object sender, PropertyChangedEventArgs e)
		{
			this.UpdateCellPadding();
		}

		private void UpdateCellPadding()
		{
			ApplyCellPadding();
		}

		/// <summary>
		/// Writes cellPadding to every valid cell in the range through the same three paths as the
		/// other setters.
		/// </summary>
		internal virtual void ApplyCellPadding()
		{
			if (useExtendData)
			{
				ISheetStyleModel ssm = GetStyleModel();
				if (IsMultiCell)
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								SpreadWinExtendData ed;
								StyleExtendData d;
								int key = GetStyleId();
								int newkey = key;
								if (ExtendDataStore.TryGetExtendData(key, out ed))
								{
									d = ed as StyleExtendData;
									// The stored entry is rewritten only when its padding differs
									// from the cell's. The clone gets a CellPadding if it lacked
									// one before copying.
									if (d.CellPadding != this.cellPadding)
									{
										d = d.CloneInternal() as StyleExtendData;
										if (d.CellPadding == null)
										{
											d.CellPadding = new CellPadding();
										}
										d.CellPadding.CopyFrom(this.cellPadding, true);
										newkey = ExtendDataStore.SetExtendData(key, d, false);
									}
								}
								else
								{
									d = new StyleExtendData();
									d.CellPadding = new CellPadding();
									d.CellPadding.CopyFrom(this.cellPadding, false);
									newkey = ExtendDataStore.SetExtendData(key, d, false);
								}
								sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, newkey, ssm, isGroupStyle, 262144, false, false, true);
							}
						}
					}
				}
				else
				{
					// The modifier carries a copy of the padding, not the cell's instance itself.
					var d = new StyleExtendData();
					d.CellPadding = new CellPadding();
					d.CellPadding.CopyFrom(this.cellPadding, false);
					var m = new StyleExtendModifier(d, 262144);
					if (sheetView.HasViewIndexes)
					{
						var ws = GetTargetWorksheet();
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									ws.ApplyStyleExtend(rowField, columnField, rowField, columnField, m);
									FireStyleChanged(ssm, isGroupStyle, 262144, rowField, columnField, 1, 1, false);
								}
							}
						}
					}
					else
					{
						GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, m);
						FireStyleChanged(ssm, isGroupStyle, 262144, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; ++i)
				{
					for (int j = viewcolumn; j <= viewcolumn2; ++j)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							// Direct-style path: the padding is copied into styleInfo.CellPadding
							// and saved per cell.
							styleInfo.CellPadding.CopyFrom(this.cellPadding, true);
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Public entry that forwards to ForeColorValue.
		/// </summary>
		[FpDescription("Cell.ForeColor")]
		public Color ForeColor
		{
			get { return ForeColorValue; }
			set { ForeColorValue = value; }
		}

		/// <summary>
		/// Fore colour. As with BackColorValue, a row outside a group reads the direct style.
		/// </summary>
		internal virtual Color ForeColorValue
		{
			// Multi-cell reads the stored fore colour for the style id; a single cell converts its
			// range's Font through ExtendDataStore.ToDrawingColor.
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (IsMultiCell)
						{
							Color cl;
							if (ExtendDataStore.TryGetForeColor(GetStyleId(), out cl))
							{
								return cl;
							}
						}
						else
						{
							return ExtendDataStore.ToDrawingColor(GetCellRange(rowField, columnField, rowField, columnField).Font);
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}
				return styleInfo.ForeColor;
			}
			set
			{
				// Same gate as BackColorValue: extend data, a valid anchor and a row inside the
				// group, otherwise the direct-style loop.
				if (useExtendData && (IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow)))
				{
					ISheetStyleModel ssm = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; ++i)
						{
							for (int j = viewcolumn; j <= viewcolumn2; ++j)
							{
								if (IsValid(i, j))
								{
									int key = GetStyleId();
									// SetForeColor returns the key that carries the colour, which
									// ApplyStyleId assigns to the cell.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, key, ExtendDataStore.SetForeColor(key, value, false), ssm, isGroupStyle, 2, false, false, true);
								}
							}
						}
					}
					else
					{
						if (sheetView.HasViewIndexes)
						{
							for (int i = viewrow; i <= viewrow2; ++i)
							{
								for (int j = viewcolumn; j <= viewcolumn2; ++j)
								{
									if (IsValid(i, j))
									{
										GetCellRange(rowField, columnField, rowField, columnField).Font.Color = value.ToColorData();
										FireStyleChanged(ssm, isGroupStyle, 2, rowField, columnField, 1, 1, false);
									}
								}
							}
						}
						else
						{
							// Without view indexes, one Font.Color assignment covers the whole
							// rectangle, followed by one style-changed event for the block.
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Font.Color = value.ToColorData();
							FireStyleChanged(ssm, isGroupStyle, 2, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; ++i)
					{
						for (int j = viewcolumn; j <= viewcolumn2; ++j)
						{
							if (IsValid(i, j))
							{
								LoadDirectStyle();
								styleInfo.ForeColor = value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards to InputScopeInternal; designer default is InputScopeNameValue.Inherit.
		/// </summary>
		[DefaultValue(typeof(InputScopeNameValue), "Inherit"), FpDescription("Cell.InputScope"),
		 NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public InputScopeNameValue InputScope
		{
			get { return InputScopeInternal; }
			set { InputScopeInternal = value; }
		}

		#endregion Methods
	}
}
