/*
 * Exposes a Cell's IME settings, border, font, alignment, note style and editor, where the Cell
 * may be one cell or the rectangle from viewrow/viewcolumn to viewrow2/viewcolumn2. Each public
 * property forwards to an internal virtual twin, which picks one of two stores. When useExtendData
 * is set (and, for border, font and alignment, the row is not outside its group), values live in
 * the worksheet engine, either as a record per style id in ExtendDataStore or on the engine cell
 * range. Otherwise they go through styleInfo, which LoadDirectStyle fills and SaveDirectStyle
 * writes back for each cell. Engine writes end by moving a cell to a new style id with
 * ApplyStyleId, or by raising a change event through FireStyleChanged, tagged with a flag that
 * identifies the property. Note-style changes also drive note visibility and the
 * sticky-note-created event through UpdateNoteVisibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using FarPoint.Win;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.PluginCalendar.WinForms;
using GrapeCity.Spreadsheet.Win;
using engWS = GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a cell at a specified row and column within a <see cref="SheetView">SheetView</see>.
	/// </summary>
	public partial class Cell
	{
		#region -- Property defines

		#region -- Input Method Editor(IME)

		/// <summary>
		/// Reads and writes the cell's input scope. ImeSentenceModeInternal and ImeModeInternal
		/// below follow the same pattern and differ only in the field and the flag; this one uses
		/// 4194304.
		/// </summary>
		internal virtual InputScopeNameValue InputScopeInternal
		{
			get
			{
				// A read is resolved for the top-left cell only. When that position is not valid,
				// styleInfo is returned as it stands, without a LoadDirectStyle call.
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData d;
						// GetStyleId picks the style record of the current cell. A missing record,
						// or one without an input scope, falls back to
						// StyleExtendData.DefaultInputScope, not to styleInfo.
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out d))
						{
							if (d is StyleExtendData extend && extend.HasInputScope())
							{
								return extend.InputScope;
							}
						}

						return StyleExtendData.DefaultInputScope;
					}

					// Fills styleInfo from the current cell's direct style so the return below
					// reflects that cell.
					LoadDirectStyle();
				}

				return styleInfo.InputScope;
			}
			set
			{
				if (useExtendData)
				{
					// Fetched once, so every ApplyStyleId call and event in the loops below
					// reports against the same model.
					ISheetStyleModel optimizeModel = GetStyleModel();
					// The multi-cell path works out a style id for each cell, because cells in the
					// range may start from different style records.
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								// The body uses rowField, columnField and GetStyleId() rather than
								// i and j. It therefore depends on IsValid(i, j) having pointed
								// those at the cell being visited; invalid positions are skipped.
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									int styleId = id;
									SpreadWinExtendData extendData;
									if (ExtendDataStore.TryGetExtendData(id, out extendData))
									{
										var extend = extendData as StyleExtendData;
										// The stored record is cloned rather than edited in place,
										// so the entry kept for id stays as it was, and
										// SetExtendData returns the style id holding the changed
										// copy. When the value already matches, styleId stays
										// equal to id.
										if (!extend.HasInputScope() || extend.InputScope != value)
										{
											extend = extend.CloneInternal() as StyleExtendData;
											extend.InputScope = value;
											styleId = ExtendDataStore.SetExtendData(id, extend, false);
										}
									}
									else
									{
										// A cell with no record gets a new one that holds only
										// this setting.
										StyleExtendData extend = new StyleExtendData() { InputScope = value };
										styleId = ExtendDataStore.SetExtendData(id, extend, false);
									}

									//set style for selection range
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, styleId, optimizeModel, isGroupStyle, 4194304, true, false, true);
									// ApplyStyleId just above moves this cell from id to styleId
									// under the property flag. RefreshCell then redraws only this
									// cell.
									RefreshCell(rowField, columnField);
								}
							}
						}
					}
					else
					{
						// When the Cell is not multi-cell, one modifier carrying only the input
						// scope and its flag is applied through the worksheet engine.
						StyleExtendData extend = new StyleExtendData
						{
							InputScope = value,
						};
						StyleExtendModifier modifier = new StyleExtendModifier(extend, 4194304);
						// When the sheet has view indexes, each valid cell is applied and
						// announced on its own, at the rowField and columnField that IsValid
						// leaves, with spans of 1. No single call covers the whole view rectangle.
						if (sheetView.HasViewIndexes)
						{
							engWS.Worksheet sc = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										sc.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 4194304, rowField, columnField, 1, 1, true);
									}
								}
							}
						}
						else
						{
							// Without view indexes, the view rectangle is used as is: one engine
							// call and one event whose counts are viewrow2 - viewrow + 1 and
							// viewcolumn2 - viewcolumn + 1. For example, rows 2..4 in column 5
							// give 3 and 1.
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 4194304, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
						}
					}

					// Engine writes end here, so the direct-style loop below never runs in the
					// same call.
					return;
				}
				// Direct-style path: each valid cell is loaded, changed and saved in turn, so only
				// this field of its style changes.
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.InputScope = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets setting for "Sentence Convert Mode" in IME at editing.
		/// "Sentence Convert Mode" is like conversion mode in Japanese.
		/// </summary>
		/// <remarks>Available only for UI Apps</remarks>
		[FpDescriptionAttribute("Cell.ImeSentenceMode")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public ImeSentenceMode ImeSentenceMode
		{
			get
			{
				return ImeSentenceModeInternal;
			}
			set
			{
				ImeSentenceModeInternal = value;
			}
		}
		/// <summary>
		/// Same pattern as InputScopeInternal, storing the IME sentence mode under flag 2097152. A
		/// cell with no stored value reads StyleExtendData.DefaultImeSentenceMode.
		/// </summary>
		internal virtual ImeSentenceMode ImeSentenceModeInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData d;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out d))
						{
							if (d is StyleExtendData extend && extend.HasImeSentenceMode())
							{
								return extend.ImeSentenceMode;
							}
						}

						return StyleExtendData.DefaultImeSentenceMode;
					}

					LoadDirectStyle();
				}

				return styleInfo.ImeSentenceMode;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									int styleId = id;
									SpreadWinExtendData extendData;
									if (ExtendDataStore.TryGetExtendData(id, out extendData))
									{
										var extend = extendData as StyleExtendData;
										// Skips the clone when the record already holds this mode,
										// which leaves the cell's style id unchanged.
										if (!extend.HasImeSentenceMode() || extend.ImeSentenceMode != value)
										{
											extend = extend.CloneInternal() as StyleExtendData;
											extend.ImeSentenceMode = value;
											styleId = ExtendDataStore.SetExtendData(id, extend, false);
										}
									}
									else
									{
										StyleExtendData extend = new StyleExtendData() { ImeSentenceMode = value };
										styleId = ExtendDataStore.SetExtendData(id, extend, false);
									}

									//set style for selection range
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, styleId, optimizeModel, isGroupStyle, 2097152, true, false, true);
									RefreshCell(rowField, columnField);
								}
							}
						}
					}
					else
					{
						StyleExtendData extend = new StyleExtendData()
						{
							ImeSentenceMode = value,
						};
						StyleExtendModifier modifier = new StyleExtendModifier(extend, 2097152);
						if (sheetView.HasViewIndexes)
						{
							engWS.Worksheet sc = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										sc.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 2097152, rowField, columnField, 1, 1, true);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 2097152, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
						}
					}

					return;
				}
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.ImeSentenceMode = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets state of IME.
		/// </summary>
		/// <remarks>Available only for UI Apps</remarks>
		[FpDescriptionAttribute("Cell.ImeMode")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public ImeMode ImeMode
		{
			get
			{
				return ImeModeInternal;
			}
			set
			{
				ImeModeInternal = value;
			}
		}
		/// <summary>
		/// Same pattern again for ImeMode under flag 1048576, with StyleExtendData.DefaultImeMode
		/// as the fallback on reads.
		/// </summary>
		internal virtual ImeMode ImeModeInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData d;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out d))
						{
							if (d is StyleExtendData extend && extend.HasImeMode())
							{
								return extend.ImeMode;
							}
						}

						return StyleExtendData.DefaultImeMode;
					}

					LoadDirectStyle();
				}

				return styleInfo.ImeMode;
			}
			set
			{
				if (useExtendData)
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									int styleId = id;
									SpreadWinExtendData extendData;
									if (ExtendDataStore.TryGetExtendData(id, out extendData))
									{
										var extend = extendData as StyleExtendData;
										// As in the other IME setters, a matching value means no
										// new record and an ApplyStyleId call from id to the same
										// id.
										if (!extend.HasImeMode() || extend.ImeMode != value)
										{
											extend = extend.CloneInternal() as StyleExtendData;
											extend.ImeMode = value;
											styleId = ExtendDataStore.SetExtendData(id, extend, false);
										}
									}
									else
									{
										StyleExtendData extend = new StyleExtendData() { ImeMode = value };
										styleId = ExtendDataStore.SetExtendData(id, extend, false);
									}

									//set style for selection range
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, styleId, GetStyleModel(), isGroupStyle, 1048576, true, false, true);
									RefreshCell(rowField, columnField);
								}
							}
						}
					}
					else
					{
						StyleExtendData extend = new StyleExtendData();
						extend.ImeMode = value;
						StyleExtendModifier modifier = new StyleExtendModifier(extend, 1048576);
						if (sheetView.HasViewIndexes)
						{
							engWS.Worksheet sc = GetTargetWorksheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								for (int j = viewcolumn; j <= viewcolumn2; j++)
								{
									if (IsValid(i, j))
									{
										sc.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 1048576, rowField, columnField, 1, 1, true);
									}
								}
							}
						}
						else
						{
							GetTargetWorksheet().ApplyStyleExtend(viewrow, viewcolumn, viewrow2, viewcolumn2, modifier);
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 1048576, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1, true);
						}
					}
					return;
				}
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.ImeMode = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		#endregion

		#region -- Layout

		/// <summary>
		/// Gets or sets the border around cells.
		/// </summary>
		/// <remarks><see cref="FarPoint.Win.Spread.CellType.ButtonCellType">ButtonCellType</see> 
		/// will not honor the padding portion issued from the <see cref="FarPoint.Win.DoubleLineBorder">DoubleLineBorder</see>.</remarks>
		/// <example>
		/// This code sets the border around cell (1,1) to a single black line.
		/// <code>
		///
		///	RalraNo1.Sheets(0).Cells(0, 0).Border = New LineBorder(Color.Black, 1, false, false, false, false)
		///	</code>
		///</example>
		[FpDescriptionAttribute("Cell.Border")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(BorderConverter))]
		public IBorder Border
		{
			get
			{
				return BorderInternal;
			}
			set
			{
				BorderInternal = value;
			}
		}
		/// <summary>
		/// Border reads and writes use the engine only when extend data is on and the row is not
		/// outside its group. Every other case goes through styleInfo.
		/// </summary>
		internal virtual IBorder BorderInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						// A multi-cell range reads the border stored for the top-left cell's style
						// id and, if none is stored, returns styleInfo.Border as it stands. A
						// single cell reads the engine range's borders and converts them to a GDI
						// border.
						if (IsMultiCell)
						{
							if (ExtendDataStore.TryGetBorder(GetStyleId(), out IBorder border))
							{
								return border;
							}
						}
						else
						{
							return ExtendDataStore.ToGdiBorder(GetCellRange(rowField, columnField, rowField, columnField).Borders);
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}

				return styleInfo.Border;
			}
			set
			{
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					// The border is converted to the engine form once, before any loop.
					var v = DifferentialFormatExtensions.ToBorder(value);
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									// SetBorder returns the style id that carries the new border,
									// and ApplyStyleId moves the cell onto it under flag 32.
									// Unlike the IME setters, no compare and no RefreshCell happen
									// here.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, ExtendDataStore.SetBorder(id, v, false), optimizeModel, isGroupStyle, 32, false, false, true);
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
										// With view indexes, each valid cell gets the border on
										// its own one-cell range and raises its own event.
										GetCellRange(rowField, columnField, rowField, columnField).Borders.ApplyBorder(v);
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 32, rowField, columnField, 1, 1);
									}
								}
							}
						}
						else
						{
							// Without view indexes, one ApplyBorder covers the whole rectangle and
							// one event reports its row and column counts.
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Borders.ApplyBorder(v);
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 32, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1);
						}
					}
					return;
				}

				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.Border = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the font that is used to display text in the cell.
		/// </summary>
		/// <value>The Font object that represents the font; the default is (Arial, 8).</value>
		/// <remarks>The font's <c>GraphicsUnit</c> should be <c>GraphicsUnit.Point</c>.
		/// Any other font's <c>GraphicsUnit</c> causes <c>System.ArgumentException</c>.</remarks>
		[FpDescriptionAttribute("Cell.Font")]
		[RefreshProperties(RefreshProperties.All)]
		public System.Drawing.Font Font
		{
			get
			{
				return FontInternal;
			}
			set
			{
				FontInternal = value;
			}
		}
		/// <summary>
		/// Font follows the same two-store rule as BorderInternal.
		/// </summary>
		internal virtual System.Drawing.Font FontInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (IsMultiCell)
						{
							if (ExtendDataStore.TryGetFont(GetStyleId(), out System.Drawing.Font font))
							{
								return font;
							}
						}
						else
						{
							// A single cell reads the engine range font and converts it into a
							// System.Drawing.Font through ExtendDataStore.ToGdiFont.
							return ExtendDataStore.ToGdiFont(GetCellRange(rowField, columnField, rowField, columnField).Font);
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}

				return styleInfo.Font;
			}
			set
			{
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					// The engine font is built with the cell's current ForeColor, so the converted
					// font carries that color. A null font becomes engWS.Font.Empty instead of
					// being converted.
					var f = (value != null) ? value.ToSCFont(ForeColor.ToColorData()) : engWS.Font.Empty;
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									// SetFont stores the font for this style id and returns the id
									// to apply. Flag 16 marks a font change.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, ExtendDataStore.SetFont(id, f, false), optimizeModel, isGroupStyle, 16, false, false, true);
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
										GetCellRange(rowField, columnField, rowField, columnField).Font.ApplyFont(f);
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 16, rowField, columnField, 1, 1);
									}
								}
							}
						}
						else
						{
							// One ApplyFont over the whole view rectangle, followed by one event
							// for its row and column counts.
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).Font.ApplyFont(f);
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 16, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1);
						}
					}
					return;
				}

				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.Font = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the changed event of the style model.
		/// </summary>
		/// <param name="model">Instance of ISheetStyleModel.</param>
		/// <param name="isGroup">whether the model is GroupStyleModel instance or not</param>
		/// <param name="column">column</param>
		/// <param name="row">row</param>
		/// <param name="columnSpan">columnSpan</param>
		/// <param name="rowSpan">rowSpan</param>
		/// <param name="reFireModifiedEvent">whether the modified event is raised again</param>
		/// <param name="stateFlag">flag of the changed style property</param>
		internal static void FireStyleChanged(ISheetStyleModel model, bool isGroup, int stateFlag, int column, int row, int columnSpan = 1, int rowSpan = 1, bool reFireModifiedEvent = false)
		{
			// For a group model, the event is raised on the WorksheetStyleModel that the group
			// targets. The cast throws if isGroup is true but the model is not a GroupStyleModel.
			if (isGroup)
			{
				GroupStyleModel modelGroup = (GroupStyleModel)model;
				var wsm = modelGroup.Target as WorksheetStyleModel;
				if (modelGroup.IsMapped() == true)
				{
					// When the group is mapped, the first coordinate argument is translated
					// through the group's mapper before the event is raised.
					column = ((IMapperSupport)modelGroup).Mapper.GetIndex(column);
				}
				// A translated index below -1 suppresses the event; -1 itself still passes.
				if (column >= -1)
				{
					wsm.FireChangedEvent(column, row, true, reFireModifiedEvent, stateFlag, columnSpan, rowSpan);
				}
				return;
			}
			// A plain worksheet model raises its changed event directly with the same arguments.
			if (model is WorksheetStyleModel wsm1)
			{
				wsm1.FireChangedEvent(column, row, true, reFireModifiedEvent, stateFlag, columnSpan, rowSpan);
				return;
			}
			// A SubDefaultSheetStyleModel reports a CellsUpdated change. Any other model type
			// raises nothing.
			if (model is SubDefaultSheetStyleModel ssdm)
			{
				ssdm.FireChanged(column, row, columnSpan, rowSpan, SheetStyleModelEventType.CellsUpdated, stateFlag);
			}
		}

		#region -- Cell Contents

		/// <summary>
		/// Gets or sets the horizontal alignment of cell contents.
		/// </summary>
		/// <value>One of the CellHorizontalAlignment values; the default is General.</value>
		[FpDescriptionAttribute("Cell.HorizontalAlignment")]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get
			{
				return HorizontalAlignmentInternal;
			}
			set
			{
				HorizontalAlignmentInternal = value;
			}
		}
		/// <summary>
		/// Horizontal alignment uses the same two-store rule. Values convert between the control
		/// and engine forms through ToCellHorizontalAlignment and ToSCHorizontalAlignment.
		/// </summary>
		internal virtual CellHorizontalAlignment HorizontalAlignmentInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (IsMultiCell)
						{
							if (ExtendDataStore.TryGetHorizontalAlignment(GetStyleId(), out engWS.HorizontalAlignment align))
							{
								return align.ToCellHorizontalAlignment();
							}
						}
						else
						{
							return GetCellRange(rowField, columnField, rowField, columnField).HorizontalAlignment.ToCellHorizontalAlignment();
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}

				return styleInfo.HorizontalAlignment;
			}
			set
			{
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									// SetHAlignment returns the style id that holds the alignment.
									// Flag 4 marks a horizontal alignment change.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, ExtendDataStore.SetHAlignment(id, value.ToSCHorizontalAlignment(), false), GetStyleModel(), isGroupStyle, 4, false, false, true);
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
										GetCellRange(rowField, columnField, rowField, columnField).HorizontalAlignment = value.ToSCHorizontalAlignment();
										// Spans default to 1, so the event covers only this cell.
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 4, rowField, columnField);
									}
								}
							}
						}
						else
						{
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).HorizontalAlignment = value.ToSCHorizontalAlignment();
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 4, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1);
						}
					}
					return;
				}

				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.HorizontalAlignment = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of cell contents. 
		/// </summary>
		/// <value>
		/// One of the <see cref="CellVerticalAlignment">CellVerticalAlignment</see> values; the default is General.
		/// </value>
		[FpDescriptionAttribute("Cell.VerticalAlignment")]
		public CellVerticalAlignment VerticalAlignment
		{
			get
			{
				return VerticalAlignmentInternal;
			}
			set
			{
				VerticalAlignmentInternal = value;
			}
		}
		/// <summary>
		/// Vertical alignment mirrors HorizontalAlignmentInternal, with flag 8 and the vertical
		/// conversions.
		/// </summary>
		internal virtual CellVerticalAlignment VerticalAlignmentInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData && !IsRowOutsideGroup(viewrow))
					{
						if (IsMultiCell)
						{
							if (ExtendDataStore.TryGetVerticalAlignment(GetStyleId(), out engWS.VerticalAlignment align))
							{
								return align.ToCellVerticalAlignment();
							}
						}
						else
						{
							return GetCellRange(rowField, columnField, rowField, columnField).VerticalAlignment.ToCellVerticalAlignment();
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}
				// Reached when the position is invalid, when extend data is off or the row is
				// outside its group, or when a multi-cell lookup finds no stored alignment.
				return styleInfo.VerticalAlignment;
			}
			set
			{
				if (useExtendData && IsValid(viewrow, viewcolumn) && !IsRowOutsideGroup(viewrow))
				{
					ISheetStyleModel optimizeModel = GetStyleModel();
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, ExtendDataStore.SetVAlignment(id, value.ToSCVerticalAlignment(), false), optimizeModel, isGroupStyle, 8, false, false, true);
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
										GetCellRange(rowField, columnField, rowField, columnField).VerticalAlignment = value.ToSCVerticalAlignment();
										Cell.FireStyleChanged(optimizeModel, isGroupStyle, 8, rowField, columnField);
									}
								}
							}
						}
						else
						{
							GetCellRange(viewrow, viewcolumn, viewrow2, viewcolumn2).VerticalAlignment = value.ToSCVerticalAlignment();
							Cell.FireStyleChanged(optimizeModel, isGroupStyle, 8, viewrow, viewcolumn, viewrow2 - viewrow + 1, viewcolumn2 - viewcolumn + 1);
						}
					}
					return;
				}

				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.VerticalAlignment = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		/// <summary>
		/// When the sheet updates notes automatically, refreshes the note view of every cell in the
		/// view rectangle, then invalidates the notes container's parent so it repaints. With
		/// AutoUpdateNotes off, nothing happens.
		/// </summary>
		internal void UpdateNoteViews()
		{
			if (sheetView.AutoUpdateNotes)
			{
				for (int r = viewrow; r <= viewrow2; r++)
				{
					for (int c = viewcolumn; c <= viewcolumn2; c++)
					{
						sheetView.UpdateNotes(r, c);
					}
				}
				if (sheetView.NotesContainer.Parent != null)
				{
					sheetView.NotesContainer.Parent.Invalidate();
				}
			}
		}

		/// <summary>
		/// Adds up the widths of all row-header columns of this sheet and of each parent sheet in
		/// turn, truncating each width to an int before adding it. For example, widths 40.7 and
		/// 20.2 on one sheet give 40 + 20 = 60.
		/// </summary>
		private int GetHeaderWidth(SheetView sheetView1)
		{
			SheetView view = sheetView1;
			int x = 0;
			while (view != null)
			{
				for (int c = 0; c < view.RowHeader.ColumnCount; c++)
				{
					x += (int)view.RowHeader.Columns[c].Width;
				}
				view = view.Parent;
			}
			return x;
		}
		[FpDescriptionAttribute("Cell.NoteStyle")]
		public NoteStyle NoteStyle
		{
			get
			{
				return NoteStyleInternal;
			}
			set
			{
				NoteStyleInternal = value;
			}
		}
		/// <summary>
		/// Note-style reads follow the IME pattern, with StyleExtendData.DefaultNoteStyle as the
		/// fallback. Writes also update note visibility for data cells.
		/// </summary>
		internal virtual NoteStyle NoteStyleInternal
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData d;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out d))
						{
							if (d is StyleExtendData extend && extend.HasNoteStyle())
							{
								return extend.NoteStyle;
							}
						}

						return StyleExtendData.DefaultNoteStyle;
					}

					LoadDirectStyle();
				}

				return styleInfo.NoteStyle;
			}
			set
			{
				// True only for data cells, that is, cells not in a row header, column header or
				// column footer.
				bool no_info_area = !rowheader && !columnheader && !columnFooter;
				ISheetStyleModel optimizeModel = GetStyleModel();
				if (useExtendData)
				{
					if (IsMultiCell)
					{
						for (int r = viewrow; r <= viewrow2; r++)
						{
							for (int c = viewcolumn; c <= viewcolumn2; c++)
							{
								if (IsValid(r, c))
								{
									// Outside the data area, a sticky note is stored as a popup
									// note; other styles are stored unchanged.
									NoteStyle ns = !no_info_area && value == NoteStyle.StickyNote ? NoteStyle.PopupNote : value;
									// On the engine paths the previous style is not read, so
									// oldValue is always Hidden here. The sticky-note-created
									// check in UpdateNoteVisibility therefore fires whenever the
									// new style is StickyNote and the cell has note text.
									NoteStyle oldValue = NoteStyle.Hidden;
									int id = GetStyleId();
									int styleId = id;
									SpreadWinExtendData extendData;
									if (ExtendDataStore.TryGetExtendData(id, out extendData))
									{
										var extend = extendData as StyleExtendData;
										if (!extend.HasNoteStyle() || extend.NoteStyle != ns)
										{
											extend = extend.CloneInternal() as StyleExtendData;
											extend.NoteStyle = ns;
											styleId = ExtendDataStore.SetExtendData(id, extend, false);
										}
									}
									else
									{
										StyleExtendData extend = new StyleExtendData() { NoteStyle = ns };
										styleId = ExtendDataStore.SetExtendData(id, extend, false);
									}

									// Flag 2048 marks a note-style change.
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, styleId, optimizeModel, isGroupStyle, 2048, false, false, true);

									if (no_info_area)
									{
										// Visibility is updated with the requested value rather
										// than ns, but only data cells get here, and for them the
										// two are equal.
										UpdateNoteVisibility(value, r, c, oldValue);
									}
								}
							}
						}
					}
					else
					{
						// Unlike the IME setters, this path always goes cell by cell, whether or
						// not the sheet has view indexes.
						var sc = GetTargetWorksheet();
						for (int r = viewrow; r <= viewrow2; r++)
						{
							for (int c = viewcolumn; c <= viewcolumn2; c++)
							{
								if (IsValid(r, c))
								{
									NoteStyle ns = !no_info_area && value == NoteStyle.StickyNote ? NoteStyle.PopupNote : value;
									NoteStyle oldValue = NoteStyle.Hidden;
									StyleExtendData extend = new StyleExtendData() { NoteStyle = ns };
									StyleExtendModifier modifier = new StyleExtendModifier(extend, 2048);
									sc.ApplyStyleExtend(rowField, columnField, rowField, columnField, modifier);
									Cell.FireStyleChanged(optimizeModel, isGroupStyle, 2048, rowField, columnField);

									if (no_info_area)
									{
										UpdateNoteVisibility(value, r, c, oldValue);
									}
								}
							}
						}
					}

					return;
				}

				for (int r = viewrow; r <= viewrow2; r++)
				{
					for (int c = viewcolumn; c <= viewcolumn2; c++)
					{
						if (IsValid(r, c))
						{
							// For data cells, the previous style is read from styleInfo before the
							// change, so UpdateNoteVisibility can tell whether the cell has just
							// become sticky.
							if (no_info_area)
							{
								NoteStyle oldValue = NoteStyle.Hidden;
								LoadDirectStyle();
								oldValue = styleInfo.NoteStyle;
								styleInfo.NoteStyle = value;
								SaveDirectStyle();
								UpdateNoteVisibility(value, r, c, oldValue);
							}
							else
							{
								LoadDirectStyle();
								// Header and footer cells store PopupNote in place of StickyNote
								// and skip the visibility update.
								styleInfo.NoteStyle = value == NoteStyle.StickyNote ? NoteStyle.PopupNote : value;
								SaveDirectStyle();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Brings note display in line with a cell's new note style. It deactivates an active
		/// popup, rebuilds or toggles the note view, and raises the sticky-note-created event when
		/// the cell turns sticky. r and c are the view position, while rowField and columnField
		/// identify the note to match.
		/// </summary>
		private void UpdateNoteVisibility(NoteStyle newVal, int r, int c, NoteStyle oldValue)
		{
			// The active windowless object is only looked up when the sheet has a RalraNo owner;
			// otherwise activeNote stays null.
			CellNote activeNote = null;
			if (sheetView.RalraNo != null)
			{
				activeNote = sheetView.RalraNo.ActiveWindowlessObject as CellNote;
			}

			// Switching to a popup deactivates this cell's note if it is the active windowless
			// object, so it does not stay shown.
			if (newVal == NoteStyle.PopupNote &&
				activeNote != null && activeNote.Row == rowField && activeNote.Column == columnField)
			{
				sheetView.RalraNo.ActiveWindowlessObject = null;
			}

			if (this.sheetView.AutoUpdateNotes && !sheetCorner)
			{
				// With no spread views attached, the note is rebuilt through UpdateNotes.
				if (sheetView.SpreadViews.Count == 0)
				{
					sheetView.UpdateNotes(r, c, true);
				}
				else
				{
					bool needUpdateNoteAll = true;
					// When this sheet is the active sheet and at least one view's layout is not
					// suspended, only the existing note's Visible flag is set. Otherwise the note
					// is rebuilt through UpdateNotes.
					if (this.sheetView == this.sheetView.RalraNo.ActiveSheet)
					{
						foreach (SpreadView sv in this.sheetView.SpreadViews)
						{
							if (!sv.LayoutSuspended)
							{
								needUpdateNoteAll = false;
								break;
							}
						}
					}

					if (needUpdateNoteAll)
					{
						this.sheetView.UpdateNotes(r, c, true);
					}
					else
					{
						CellNote note = null;
						if (this.sheetView.NotesContainer != null)
						{
							note = this.sheetView.NotesContainer.FindNoteAt(rowField, columnField);
						}

						if (note != null)
						{
							// Visible only for StickyNote, so popup and hidden styles hide the
							// note. A cell with no note is left alone.
							note.Visible = (newVal == NoteStyle.StickyNote);
						}
					}
				}
			}
			// Raised only on a change into StickyNote, never for the sheet corner, and only when
			// the cell has note text.
			if (!this.sheetCorner && oldValue != NoteStyle.StickyNote && newVal == NoteStyle.StickyNote && this.sheetView != null && !string.IsNullOrEmpty(this.sheetView.GetNote(r, c)))
			{
				RalraNo sp = this.sheetView.GetFirstOwnerSpread();
				// The event goes out only when the sheet has no owning spread or is that spread's
				// active sheet.
				if (sp == null || this.sheetView == sp.ActiveSheet)
				{
					this.sheetView.RaiseStickyNoteCreated(this.sheetView.NotesContainer.FindNoteAt(rowField, columnField));
				}
			}
		}

		/// <summary>
		/// このプロパティでセルエディタ(IEditor)を取得できます。
		/// </summary>
		/// <returns>スタイルに設定されているエディタ</returns>
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[FpDescriptionAttribute("Cell.Editor")]
		public FarPoint.Win.Spread.CellType.IEditor Editor
		{
			get
			{
				if (IsValid(viewrow, viewcolumn))
				{
					if (useExtendData)
					{
						SpreadWinExtendData d;
						if (ExtendDataStore.TryGetExtendData(GetStyleId(), out d))
						{
							// The editor comes from the style record when that record has one.
							// Otherwise, including when no record exists, styleInfo.Editor is
							// returned, so there is no separate default as with the IME
							// properties.
							if (d is StyleExtendData extend && extend.HasEditor())
							{
								return extend.Editor;
							}
						}
					}
					else
					{
						LoadDirectStyle();
					}
				}

				return styleInfo.Editor;
			}
			set
			{
				ISheetStyleModel optimizeModel = GetStyleModel();
				if (useExtendData)
				{
					if (IsMultiCell)
					{
						for (int i = viewrow; i <= viewrow2; i++)
						{
							for (int j = viewcolumn; j <= viewcolumn2; j++)
							{
								if (IsValid(i, j))
								{
									int id = GetStyleId();
									int styleId = id;
									SpreadWinExtendData extendData;
									if (ExtendDataStore.TryGetExtendData(id, out extendData))
									{
										var extend = extendData as StyleExtendData;
										// Editors are compared by reference, so a distinct editor
										// instance always produces a new record and style id, even
										// if it is configured the same way.
										if (!extend.HasEditor() || !ReferenceEquals(extend.Editor, value))
										{
											extend = extendData.CloneInternal() as StyleExtendData;
											extend.Editor = value;
											styleId = ExtendDataStore.SetExtendData(id, extend, false);
										}
									}
									else
									{
										StyleExtendData extend = new StyleExtendData() { Editor = value };
										styleId = ExtendDataStore.SetExtendData(id, extend, false);
									}

									//set style for selection range
									sheetView.Worksheet.ApplyStyleId(rowField, columnField, id, styleId, GetStyleModel(), isGroupStyle, 64, false, false, true);
								}
							}
						}
					}
					return;
				}

				// Direct-style path: each valid cell's style is loaded, given the editor and
				// saved.
				for (int i = viewrow; i <= viewrow2; i++)
				{
					for (int j = viewcolumn; j <= viewcolumn2; j++)
					{
						if (IsValid(i, j))
						{
							LoadDirectStyle();
							styleInfo.Editor = value;
							SaveDirectStyle();
						}
					}
				}
			}
		}

		#endregion
		#endregion
		#endregion
	}
}
