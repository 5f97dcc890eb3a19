/*
 * Presents a rectangular block of sheet cells as a single cell whose properties are the values
 * that all cells in the block share. The constructor stores the block bounds and calls
 * GetSpanModel. That method reads the first cell, walks the rest, and clears any text, note, tag,
 * style name, span or style member that differs. The shared style is cached either in a worksheet
 * StyleFormat with CellStyleInfo extend data or in a StyleInfo, depending on which model
 * GetWorksheetStyleModel finds. Getters read that cache and fall back to the base cell when
 * nothing is cached; setters write through the base cell first and then copy the base's stored
 * value into the cache. Setters and resets wrap their work in BeginIgnoreChange and
 * EndIgnoreChange so the IgnoreBaseSheetChange flag is raised during the write and restored
 * afterwards.
 */
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// Keeps two style caches side by side. usesWorksheetStyle picks which one every getter, setter and
/// reset uses; the other is left untouched.
/// </summary>
internal sealed class StyledCell : Cell
{
	/// <summary>
	/// Cache used when the style model is not a worksheet model. It is null when the anchor cell
	/// has no direct style info, and getters then fall back to the base cell.
	/// </summary>
	private StyleInfo styleInfo;

	/// <summary>
	/// Set once styleFormat has been read from the worksheet model. While it is false,
	/// worksheet-mode getters return the base cell's value rather than reading the
	/// default-initialised format.
	/// </summary>
	private bool hasStyleFormat;

	/// <summary>
	/// Worksheet-mode style cache. It is passed by ref to the StyleBridge and StyleUtils helpers so
	/// their changes are written into this field.
	/// </summary>
	private GrapeCity.Spreadsheet.StyleFormat styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;

	/// <summary>
	/// Tag shared by all cells in the block. GetSpanModel sets it to null as soon as one cell's tag
	/// differs.
	/// </summary>
	private object tag;

	/// <summary>
	/// Text shared by all cells in the block. It becomes empty when any cell differs, and once
	/// empty it is not compared again.
	/// </summary>
	private string text = "";

	/// <summary>
	/// Style name shared by all cells. It is cleared to empty on the first mismatch, like text and
	/// note.
	/// </summary>
	private string styleName = "";

	private string note = "";

	/// <summary>
	/// Column span shared by every cell in the block. It drops to 1 when any cell's span differs,
	/// and it stays 1 until GetSpanModel reads the first cell.
	/// </summary>
	private int columnSpan = 1;

	private int rowSpan = 1;

	/// <summary>
	/// Block bounds, inclusive; the constructor replaces these defaults. GetSpanModel collapses
	/// lastRow and lastColumn onto the first cell when the block is exactly one merged span.
	/// </summary>
	private int firstRow = 1;

	private int lastRow = 1;

	private int firstColumn = 1;

	private int lastColumn = 1;

	/// <summary>
	/// Owner of the IgnoreBaseSheetChange flag. It may be null, and then BeginIgnoreChange and
	/// EndIgnoreChange have no effect.
	/// </summary>
	private IIgnoreSupport ignoreSupport;

	/// <summary>
	/// Set only by GetWorksheetStyleModel, when the style model is a worksheet model or a group
	/// model targeting one. Nothing in this class sets it back to false.
	/// </summary>
	private bool usesWorksheetStyle;

	/// <summary>
	/// True when the worksheet model was reached through a GroupStyleModel target. Row and column
	/// are then passed through Worksheet.m_p before worksheet style lookups.
	/// </summary>
	private bool isGroupTarget;

	[DefaultValue(1)]
	[Browsable(true)]
	internal override int ColumnSpanCore
	{
		get
		{
			return columnSpan;
		}
		set
		{
			// Holds the flag's earlier value so the finally block can restore it even if a span
			// operation throws.
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Layout is suspended while spans are removed and added one by one, and resumed in
				// finally.
				OwningSheetView.RalraNo.SuspendLayout();
				// A value of zero or less changes no spans but is still stored in columnSpan
				// below.
				if (value > 0)
				{
					// Columns advance by the new span width, so each visited column starts a new
					// span. For example, value 3 with columns 0 to 5 visits columns 0 and 3.
					for (int i = firstColumn; i <= lastColumn; i += value)
					{
						for (int j = firstRow; j <= lastRow; j++)
						{
							// Cells that IsValid rejects are skipped; only valid cells get their
							// span changed.
							if (IsValid(j, i))
							{
								ISheetSpanModel spanModel = base.GetSpanModel();
								// A span found at the anchor is kept only if it starts there; a
								// span that merely covers the anchor is treated as absent.
								CellRange span = spanModel.Find(rowField, columnField);
								if (span != null)
								{
									if (span.Row != rowField || span.Column != columnField)
									{
										span = null;
									}
								}
								// Setting width 1 on a one-row span removes the span entirely
								// instead of storing a 1 by 1 span.
								if (value == 1 && span != null && span.RowCount == 1)
								{
									spanModel.Remove(rowField, columnField);
								}
								else if (span != null && span.ColumnCount != value)
								{
									// An existing multi-row span keeps its row count and takes the
									// new width. Overlapping spans in that area are removed first
									// so the new span can be added.
									RemoveSpanRange(spanModel, rowField, columnField, rowField + span.RowCount - 1, columnField + value - 1);
									spanModel.Add(rowField, columnField, span.RowCount, value);
									// Skips the rows the span already covers so they are not
									// spanned again. For example, a span of 3 rows advances j by
									// 2, and the loop's own increment adds the third.
									j += (span.RowCount - 1);
								}
								else if (value != 1)
								{
									// No span starts here yet, so a one-row span of the new width
									// is created after clearing anything it would overlap.
									RemoveSpanRange(spanModel, rowField, columnField, rowField, columnField + value - 1);
									spanModel.Add(rowField, columnField, 1, value);
								}
							}
						}
					}
				}
				// The stored width is updated even when value is not positive and no spans were
				// touched.
				columnSpan = value;
			}
			finally
			{
				// Resumes layout and restores the ignore flag whether the span work succeeded or
				// threw.
				OwningSheetView.RalraNo.ResumeLayout();
				EndIgnoreChange(_circSafe);
			}
		}
	}

	[Browsable(true)]
	[DefaultValue(1)]
	internal override int RowSpanCore
	{
		get
		{
			return rowSpan;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				// Mirrors ColumnSpanCore with rows and columns swapped. The outer loop steps rows
				// by the new height, and the inner loop walks every column.
				_circSafe = BeginIgnoreChange();
				OwningSheetView.RalraNo.SuspendLayout();
				if (0 < value)
				{
					for (int i = firstRow; i <= lastRow; i += value)
					{
						for (int j = firstColumn; j <= lastColumn; j++)
						{
							if (IsValid(i, j))
							{
								ISheetSpanModel spanModel = base.GetSpanModel();
								CellRange span = spanModel.Find(rowField, columnField);
								if (span != null)
								{
									if (span.Row != rowField || span.Column != columnField)
									{
										span = null;
									}
								}
								// Height 1 on a one-column span removes the span instead of
								// leaving a 1 by 1 span.
								if (value == 1 && span != null && span.ColumnCount == 1)
								{
									spanModel.Remove(rowField, columnField);
								}
								else if (span != null && span.RowCount != value)
								{
									// An existing span keeps its column count and takes the new
									// height. Overlapping spans in the new rectangle are removed
									// before it is added.
									RemoveSpanRange(spanModel, rowField, columnField, rowField + value - 1, columnField + span.ColumnCount - 1);
									spanModel.Add(rowField, columnField, value, span.ColumnCount);
									// Skips the columns the span already covers, as ColumnSpanCore
									// does for rows.
									j += (span.ColumnCount - 1);
								}
								else if (value != 1)
								{
									// No span is anchored here, so a one-column span of the new
									// height is created.
									RemoveSpanRange(spanModel, rowField, columnField, rowField + value - 1, columnField);
									spanModel.Add(rowField, columnField, value, 1);
								}
							}
						}
					}
				}
				// Stored even when value is not positive, in which case the span model is left
				// unchanged.
				rowSpan = value;
			}
			finally
			{
				OwningSheetView.RalraNo.ResumeLayout();
				EndIgnoreChange(_circSafe);
			}
		}
	}

	[DefaultValue("")]
	internal override string StyleNameCore
	{
		get
		{
			return styleName;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				// Writes the name through the base cell, then caches the value the base reports
				// back, so styleName matches what was actually stored.
				_circSafe = BeginIgnoreChange();
				base.StyleNameCore = value;
				styleName = base.StyleNameCore;
				// This call also sets usesWorksheetStyle and isGroupTarget as a side effect.
				WorksheetStyleModel worksheetModel = GetWorksheetStyleModel();
				if (worksheetModel != null)
				{
					// A new style name can change the effective format, so the worksheet format is
					// re-read at the anchor, with coordinates mapped when the cell is a group
					// target.
					int modelRow = rowField;
					int modelColumn = columnField;
					if (isGroupTarget)
					{
						OwningSheetView.Worksheet.m_p(ref modelRow, ref modelColumn, OwningSheetView.StyleModel as GroupStyleModel);
					}
					styleFormat = worksheetModel.GetStyleFormat(modelRow, modelColumn);
					hasStyleFormat = true;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	[DefaultValue(null)]
	internal override object TagCore
	{
		get
		{
			return tag;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				// Same write-through pattern: base first, then cache the base's value so later
				// reads of tag match it.
				_circSafe = BeginIgnoreChange();
				base.TagCore = value;
				tag = base.TagCore;
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	[DefaultValue(typeof(string), "")]
	internal override string DisplayText
	{
		get
		{
			return text;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// The cached text is taken from base.DisplayText after the write, not from value,
				// so any change the base makes is kept.
				base.DisplayText = value;
				text = base.DisplayText;
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override string NoteCore
	{
		get
		{
			return note;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Caches the note as the base stored it.
				base.NoteCore = value;
				note = base.NoteCore;
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override System.Drawing.Color BackColorValue
	{
		get
		{
			// In worksheet mode the cached format wins once it is loaded, and before that the base
			// value is used. Otherwise styleInfo is used if present, and the base value if not.
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.BackColorValue;
				}
				return StyleBridge.GetBackColor(ref styleFormat, OwningSheetView.Worksheet.p_f, true);
			}
			if (styleInfo != null)
			{
				return styleInfo.BackColor;
			}
			return base.BackColorValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Setters write the base property first and copy base.BackColorValue into
				// whichever cache is active, so both hold the same value.
				base.BackColorValue = value;
				if (usesWorksheetStyle)
				{
					StyleBridge.SetBackColor(ref styleFormat, base.BackColorValue);
				}
				else if (styleInfo != null)
				{
					styleInfo.BackColor = base.BackColorValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override System.Drawing.Color ForeColorCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// This property reads and writes the LockBackColor member of the extend data
					// or styleInfo. A format without extend data yields the class default.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultLockBackColor;
					}
					return extendData.LockBackColor;
				}
				return base.ForeColorCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.LockBackColor;
			}
			return base.ForeColorCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.ForeColorCore = value;
				if (usesWorksheetStyle)
				{
					// Extend data is created on demand, so setting this on a format that had none
					// attaches a new CellStyleInfo to styleFormat.
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.LockBackColor = base.ForeColorCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.LockBackColor = base.ForeColorCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override System.Drawing.Color LockForeColorCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Reads LockForeColor from the extend data, using the CellStyleInfo default
					// when the format carries none.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultLockForeColor;
					}
					return extendData.LockForeColor;
				}
				return base.LockForeColorCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.LockForeColor;
			}
			return base.LockForeColorCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Base first, then the active cache takes the base's stored value.
				base.LockForeColorCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.LockForeColor = base.LockForeColorCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.LockForeColor = base.LockForeColorCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override System.Drawing.Font LockFontCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Falls back to CellStyleInfo.DefaultLockFont when the loaded format has no
					// extend data.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultLockFont;
					}
					return extendData.LockFont;
				}
				return base.LockFontCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.LockFont;
			}
			return base.LockFontCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.LockFontCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.LockFont = base.LockFontCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.LockFont = base.LockFontCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetLockBackColorInternal()
	{
		// Resets call the base reset and then clear the same member in the active cache. When
		// there is no extend data, the cached part of the reset is skipped.
		bool _circSafe = BeginIgnoreChange();
		base.ResetLockBackColorInternal();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetLockBackColor();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetLockBackColor();
		}
		EndIgnoreChange(_circSafe);
	}

	/// <summary>
	/// Forwards to the base class without change; the ShouldSerialize methods below follow the same
	/// pattern.
	/// </summary>
	private bool ShouldSerializeLockBackColor()
	{
		return base.ShouldSerializeLockBackColor();
	}

	internal override void ResetLockForeColorInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetLockForeColorInternal();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetLockForeColor();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetLockForeColor();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeLockForeColor()
	{
		return base.ShouldSerializeLockForeColor();
	}

	internal override void ResetLockFontInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetLockFontInternal();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetLockFont();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetLockFont();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeLockFont()
	{
		return base.ShouldSerializeLockFont();
	}

	internal override void ResetBackColorInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetBackColorInternal();
		if (usesWorksheetStyle)
		{
			// In worksheet mode the back color reset clears the whole fill of the cached format.
			StyleBridge.ClearFill(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetBackColor();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeBackColor()
	{
		return base.ShouldSerializeBackColor();
	}

	internal override FarPoint.Win.IBorder BorderCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.BorderCore;
				}
				// In worksheet mode the border is built from the cached format against the
				// workbook returned by Worksheet.p_f.
				return StyleBridge.GetBorderFromStyle(ref styleFormat, OwningSheetView.Worksheet.p_f, false);
			}
			if (styleInfo != null)
			{
				return styleInfo.Border;
			}
			return base.BorderCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// For a spanned cell the border is applied to the whole spanned rectangle. For
				// example, viewrow 2, viewcolumn 1 with rowSpan 2 and columnSpan 3 covers rows 2
				// to 3 and columns 1 to 3.
				if (rowSpan > 1 || columnSpan > 1)
				{
					OwningSheetView.Cells[viewrow, viewcolumn, viewrow + rowSpan - 1, viewcolumn + columnSpan - 1].Border = value;
				}
				else
				{
					base.BorderCore = value;
				}
				// Either branch leaves base.BorderCore as the value copied into the cache.
				if (usesWorksheetStyle)
				{
					StyleBridge.SetBorder(ref styleFormat, base.BorderCore);
				}
				else if (styleInfo != null)
				{
					styleInfo.Border = base.BorderCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetBorderInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetBorderInternal();
		if (usesWorksheetStyle)
		{
			StyleBridge.ClearBorder(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetBorder();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeBorder()
	{
		return base.ShouldSerializeBorder();
	}

	internal override CellPadding CellPaddingValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				// Extend data is read only when a format is loaded; otherwise extendData stays
				// null and the base value is returned.
				CellStyleInfo extendData = ((!hasStyleFormat) ? null : (StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo));
				if (hasStyleFormat && extendData != null)
				{
					// A missing padding is created on first read, so callers always receive an
					// object they can change in place.
					if (extendData.CellPadding == null)
					{
						extendData.CellPadding = new CellPadding();
					}
					// Removing the handler before adding it keeps exactly one subscription,
					// however many times the getter runs.
					extendData.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
					extendData.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
					return extendData.CellPadding;
				}
				return base.CellPaddingValue;
			}
			if (styleInfo != null)
			{
				if (styleInfo.CellPadding == null)
				{
					styleInfo.CellPadding = new CellPadding();
				}
				styleInfo.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
				styleInfo.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
				return styleInfo.CellPadding;
			}
			return base.CellPaddingValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// The old padding loses its handler before being replaced, so edits to a discarded
				// padding no longer reach this cell.
				base.CellPaddingValue = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					if (extendData.CellPadding != null)
					{
						extendData.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
					}
					extendData.CellPadding = base.CellPaddingValue;
					// The handler is attached only when base returned a padding; a null padding is
					// stored without a subscription.
					if (extendData.CellPadding != null)
					{
						extendData.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
					}
				}
				else if (styleInfo != null)
				{
					if (styleInfo.CellPadding != null)
					{
						styleInfo.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
					}
					// The new padding is subscribed so later in-place edits are pushed back to the
					// base cell.
					styleInfo.CellPadding = base.CellPaddingValue;
					styleInfo.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetCellPadding2()
	{
		bool _circSafe = BeginIgnoreChange();
		// Base reset first, then the cached padding is reset in whichever mode is active.
		base.ResetCellPadding2();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetCellPadding();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetCellPadding();
		}
		EndIgnoreChange(_circSafe);
	}

	/// <summary>
	/// Runs when a subscribed padding changes in place. It copies the cached padding back into the
	/// base cell and raises the cell's padding-changed notification.
	/// </summary>
	private void OnPaddingPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				base.CellPaddingValue = extendData.CellPadding;
			}
			else
			{
				// With no extend data, the base padding is cleared to null.
				base.CellPaddingValue = null;
			}
		}
		else
		{
			base.CellPaddingValue = styleInfo.CellPadding;
		}
		// Raised after the base value is updated, so listeners read the new padding.
		OnCellPaddingChanged(sender, e);
	}

	/// <summary>
	/// Pulls the base cell's current padding into the active cache and moves the change
	/// subscription from the old padding object to the new one.
	/// </summary>
	internal override void UpdateCellPadding()
	{
		bool _circSafe = false;
		try
		{
			_circSafe = BeginIgnoreChange();
			base.UpdateCellPadding();
			if (usesWorksheetStyle)
			{
				CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
				if (extendData != null)
				{
					if (extendData.CellPadding != null)
					{
						extendData.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
					}
					extendData.CellPadding = base.CellPaddingValue;
					if (extendData.CellPadding != null)
					{
						extendData.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
					}
				}
			}
			else if (styleInfo != null)
			{
				styleInfo.CellPadding.PropertyChanged -= OnPaddingPropertyChanged;
				styleInfo.CellPadding = base.CellPaddingValue;
				styleInfo.CellPadding.PropertyChanged += OnPaddingPropertyChanged;
			}
		}
		finally
		{
			EndIgnoreChange(_circSafe);
		}
	}

	private bool ShouldSerializeCellPadding()
	{
		return base.ShouldSerializeCellPadding();
	}

	internal override ICellType CellTypeCore
	{
		get
		{
			// The cell type comes from the cached format once loaded, otherwise from styleInfo or
			// the base cell.
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.CellTypeCore;
				}
				return StyleBridge.GetCellType(ref styleFormat);
			}
			if (styleInfo != null)
			{
				return styleInfo.CellType;
			}
			return base.CellTypeCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// The cache takes base.CellTypeCore, not value, so it holds what the base stored.
				base.CellTypeCore = value;
				if (usesWorksheetStyle)
				{
					StyleBridge.SetCellType(ref styleFormat, base.CellTypeCore);
				}
				else if (styleInfo != null)
				{
					styleInfo.CellType = base.CellTypeCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetCellTypeInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetCellTypeInternal();
		if (usesWorksheetStyle)
		{
			// Worksheet mode clears the cell type from the cached format.
			StyleBridge.ClearCellType(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetCellType();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeCellType()
	{
		return base.ShouldSerializeCellType();
	}

	internal override System.Drawing.Font FontCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Theme fonts are first resolved through the workbook theme into a concrete
					// font, and then converted to a GDI font at scale 1.
					GrapeCity.Spreadsheet.Workbook workbook = OwningSheetView.Worksheet.p_f;
					GrapeCity.Spreadsheet.Font font = styleFormat.Font;
					if (font.ThemeFont != default(GrapeCity.Spreadsheet.ThemeFont))
					{
						workbook.Theme.GetRenderFont((GrapeCity.Spreadsheet.IWorkbook)workbook, ref font);
					}
					return font.ToGdiFont(workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, 1f) as System.Drawing.Font;
				}
				return base.FontCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.Font;
			}
			return base.FontCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.FontCore = value;
				// The worksheet cache and styleInfo are checked separately here, so both are
				// updated when both exist.
				if (usesWorksheetStyle)
				{
					StyleBridge.SetFont(ref styleFormat, base.FontCore);
				}
				if (styleInfo != null)
				{
					styleInfo.Font = base.FontCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetFontInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetFontInternal();
		if (usesWorksheetStyle)
		{
			// Worksheet mode resets the font inside the cached format through StyleBridge.
			StyleBridge.ResetFont(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetFont();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeFont()
	{
		return base.ShouldSerializeFont();
	}

	internal override System.Drawing.Color ForeColorValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.ForeColorValue;
				}
				// Reads the font color from the cached format using the workbook from
				// Worksheet.p_f.
				return StyleBridge.GetFontColor(ref styleFormat, OwningSheetView.Worksheet.p_f);
			}
			if (styleInfo != null)
			{
				return styleInfo.ForeColor;
			}
			return base.ForeColorValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.ForeColorValue = value;
				if (usesWorksheetStyle)
				{
					StyleBridge.SetFontColor(ref styleFormat, base.ForeColorValue);
				}
				else if (styleInfo != null)
				{
					styleInfo.ForeColor = base.ForeColorValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetForeColorInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetForeColorInternal();
		if (usesWorksheetStyle)
		{
			// Clearing the font color needs the workbook as well as the format.
			StyleBridge.ClearFontColor(OwningSheetView.Worksheet.p_f, ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetForeColor();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeForeColor()
	{
		return base.ShouldSerializeForeColor();
	}

	internal override CellHorizontalAlignment HorizontalAlignmentCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.HorizontalAlignmentCore;
				}
				// The alignment is translated from the cached format by StyleBridge.
				return StyleBridge.GetHorizontalAlignment(ref styleFormat);
			}
			if (styleInfo != null)
			{
				return styleInfo.HorizontalAlignment;
			}
			return base.HorizontalAlignmentCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.HorizontalAlignmentCore = value;
				if (usesWorksheetStyle)
				{
					StyleBridge.SetHorizontalAlignment(ref styleFormat, base.HorizontalAlignmentCore);
				}
				else if (styleInfo != null)
				{
					styleInfo.HorizontalAlignment = base.HorizontalAlignmentCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetHorizontalAlignmentInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetHorizontalAlignmentInternal();
		if (usesWorksheetStyle)
		{
			StyleBridge.ResetHorizontalAlignment(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetHorizontalAlignment();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeHorizontalAlignment()
	{
		return base.ShouldSerializeHorizontalAlignment();
	}

	internal override bool LockedState
	{
		get
		{
			if (usesWorksheetStyle)
			{
				// An empty format carries no protection setting, so the base cell's locked state
				// is used.
				if (!hasStyleFormat || styleFormat.IsEmpty())
				{
					return base.LockedState;
				}
				return styleFormat.Protection.Locked;
			}
			if (styleInfo != null)
			{
				return styleInfo.Locked;
			}
			return base.LockedState;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.LockedState = value;
				if (usesWorksheetStyle)
				{
					// Protection is read, modified and assigned back so the change is stored in
					// styleFormat.
					GrapeCity.Spreadsheet.CellProtection protection = styleFormat.Protection;
					// Here value is written directly rather than base.LockedState.
					protection.Locked = value;
					styleFormat.Protection = protection;
				}
				else if (styleInfo != null)
				{
					styleInfo.Locked = base.LockedState;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetLockedInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetLockedInternal();
		if (usesWorksheetStyle)
		{
			// Worksheet mode resets the protection block of the cached format.
			StyleBridge.ResetProtection(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetLocked();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeLocked()
	{
		return base.ShouldSerializeLocked();
	}

	internal override System.Drawing.Color BackColor2
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// This property is stored as the note indicator color of the extend data or
					// styleInfo.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultNoteIndicatorColor;
					}
					return extendData.NoteIndicatorColor;
				}
				return base.BackColor2;
			}
			if (styleInfo != null)
			{
				return styleInfo.NoteIndicatorColor;
			}
			return base.BackColor2;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.BackColor2 = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					// Stores base.BackColor2 as the note indicator color in the extend data,
					// creating the extend data if needed.
					extendData.NoteIndicatorColor = base.BackColor2;
				}
				else if (styleInfo != null)
				{
					styleInfo.NoteIndicatorColor = base.BackColor2;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	/// <summary>
	/// Returns the CellStyleInfo attached to styleFormat, creating and attaching an empty one first
	/// when none exists or the attached object is not a CellStyleInfo.
	/// </summary>
	private CellStyleInfo GetOrCreateExtendData()
	{
		CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
		if (extendData == null)
		{
			extendData = new CellStyleInfo();
			StyleUtils.SetExtendData(ref styleFormat, extendData);
		}
		return extendData;
	}

	internal override void ResetNoteIndicatorColorCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetNoteIndicatorColorCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetNoteIndicatorColor();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetNoteIndicatorColor();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeNoteIndicatorColor()
	{
		return base.ShouldSerializeNoteIndicatorColor();
	}

	internal override NoteIndicatorPosition NoteIndicatorPositionCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Missing extend data yields CellStyleInfo.DefaultNoteIndicatorPosition rather
					// than the base cell's value.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultNoteIndicatorPosition;
					}
					return extendData.NoteIndicatorPosition;
				}
				return base.NoteIndicatorPositionCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.NoteIndicatorPosition;
			}
			return base.NoteIndicatorPositionCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.NoteIndicatorPositionCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					// The position is stored in extend data created on demand.
					extendData.NoteIndicatorPosition = base.NoteIndicatorPositionCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.NoteIndicatorPosition = base.NoteIndicatorPositionCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetNoteIndicatorPositionCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetNoteIndicatorPositionCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetNoteIndicatorPosition();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetNoteIndicatorPosition();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeNoteIndicatorPosition()
	{
		return base.ShouldSerializeNoteIndicatorPosition();
	}

	internal override System.Drawing.Size NoteIndicatorSizeCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Without extend data the class default size is returned.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultNoteIndicatorSize;
					}
					return extendData.NoteIndicatorSize;
				}
				return base.NoteIndicatorSizeCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.NoteIndicatorSize;
			}
			return base.NoteIndicatorSizeCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.NoteIndicatorSizeCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.NoteIndicatorSize = base.NoteIndicatorSizeCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.NoteIndicatorSize = base.NoteIndicatorSizeCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetNoteIndicatorSizeCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetNoteIndicatorSizeCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetNoteIndicatorSize();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetNoteIndicatorSize();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeNoteIndicatorSize()
	{
		return base.ShouldSerializeNoteIndicatorSize();
	}

	internal override NoteStyle NoteStyleCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// The note style falls back to CellStyleInfo.DefaultNoteStyle when no extend
					// data is attached.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultNoteStyle;
					}
					return extendData.NoteStyle;
				}
				return base.NoteStyleCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.NoteStyle;
			}
			return base.NoteStyleCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.NoteStyleCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.NoteStyle = base.NoteStyleCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.NoteStyle = base.NoteStyleCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetNoteStyleCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetNoteStyleCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetNoteStyle();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetNoteStyle();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeNoteStyle()
	{
		return base.ShouldSerializeNoteStyle();
	}

	internal override bool TabStopValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Tab stop is read from extend data and defaults to
					// CellStyleInfo.DefaultTabStop.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultTabStop;
					}
					return extendData.TabStop;
				}
				return base.TabStopValue;
			}
			if (styleInfo != null)
			{
				return styleInfo.TabStop;
			}
			return base.TabStopValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.TabStopValue = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.TabStop = base.TabStopValue;
				}
				else if (styleInfo != null)
				{
					styleInfo.TabStop = base.TabStopValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ApplyResetTabStop()
	{
		bool _circSafe = BeginIgnoreChange();
		// Base reset first, then the cached tab stop, if extend data exists.
		base.ApplyResetTabStop();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetTabStop();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetTabStop();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeTabStop()
	{
		return base.ShouldSerializeTabStop();
	}

	internal override bool CanFocusValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// CanFocus follows the same order: cached format, then styleInfo, then the
					// base cell.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultCanFocus;
					}
					return extendData.CanFocus;
				}
				return base.CanFocusValue;
			}
			if (styleInfo != null)
			{
				return styleInfo.CanFocus;
			}
			return base.CanFocusValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.CanFocusValue = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.CanFocus = base.CanFocusValue;
				}
				else if (styleInfo != null)
				{
					styleInfo.CanFocus = base.CanFocusValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetCanFocusCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetCanFocusCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetCanFocus();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetCanFocus();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeCanFocus()
	{
		return base.ShouldSerializeCanFocus();
	}

	internal override int TextIndentValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.TextIndentValue;
				}
				// The indent is read from the cached format by StyleBridge.
				return StyleBridge.GetIndent(ref styleFormat);
			}
			if (styleInfo != null)
			{
				return styleInfo.TextIndent;
			}
			return base.TextIndentValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.TextIndentValue = value;
				if (usesWorksheetStyle)
				{
					// The indent stored in the format is the value the base kept.
					StyleBridge.SetIndent(ref styleFormat, base.TextIndentValue);
				}
				else if (styleInfo != null)
				{
					styleInfo.TextIndent = base.TextIndentValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetTextIndentCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetTextIndentCore();
		if (usesWorksheetStyle)
		{
			StyleBridge.ResetIndent(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetTextIndent();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeTextIndent()
	{
		return base.ShouldSerializeTextIndent();
	}

	internal override CellVerticalAlignment VerticalAlignmentCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (!hasStyleFormat)
				{
					return base.VerticalAlignmentCore;
				}
				// The vertical alignment is translated from the cached format.
				return StyleBridge.GetVerticalAlignment(ref styleFormat);
			}
			if (styleInfo != null)
			{
				return styleInfo.VerticalAlignment;
			}
			return base.VerticalAlignmentCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.VerticalAlignmentCore = value;
				if (usesWorksheetStyle)
				{
					StyleBridge.SetVerticalAlignment(ref styleFormat, base.VerticalAlignmentCore);
				}
				else if (styleInfo != null)
				{
					styleInfo.VerticalAlignment = base.VerticalAlignmentCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetVerticalAlignmentInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetVerticalAlignmentInternal();
		if (usesWorksheetStyle)
		{
			StyleBridge.ResetVerticalAlignment(ref styleFormat);
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetVerticalAlignment();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeVerticalAlignment()
	{
		return base.ShouldSerializeVerticalAlignment();
	}

	internal override FarPoint.Win.VisualStyles VisualStylesValue
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					// Visual styles live only in the extend data; if there is none, the class
					// default applies.
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultVisualStyles;
					}
					return extendData.VisualStyles;
				}
				return base.VisualStylesValue;
			}
			if (styleInfo != null)
			{
				return styleInfo.VisualStyles;
			}
			return base.VisualStylesValue;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.VisualStylesValue = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.VisualStyles = base.VisualStylesValue;
				}
				else if (styleInfo != null)
				{
					styleInfo.VisualStyles = base.VisualStylesValue;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetVisualStylesCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetVisualStylesCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetVisualStyles();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetVisualStyles();
		}
		EndIgnoreChange(_circSafe);
	}

	private bool ShouldSerializeVisualStyles()
	{
		return base.ShouldSerializeVisualStyles();
	}

	internal override System.Windows.Forms.ImeMode ImeModeCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						// Without extend data the IME mode is CellStyleInfo.DefaultImeMode.
						return CellStyleInfo.DefaultImeMode;
					}
					return extendData.ImeMode;
				}
				return base.ImeModeCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.ImeMode;
			}
			return base.ImeModeCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.ImeModeCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.ImeMode = base.ImeModeCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.ImeMode = base.ImeModeCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	/// <summary>
	/// Base reset first, then the cached IME mode in whichever cache is active.
	/// </summary>
	internal override void ResetImeModeInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetImeModeInternal();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetImeMode();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetImeMode();
		}
		EndIgnoreChange(_circSafe);
	}

	internal override FarPoint.Win.ImeSentenceMode ImeSentenceModeCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						// Without extend data the sentence mode falls back to the class default.
						return CellStyleInfo.DefaultImeSentenceMode;
					}
					return extendData.ImeSentenceMode;
				}
				return base.ImeSentenceModeCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.ImeSentenceMode;
			}
			return base.ImeSentenceModeCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.ImeSentenceModeCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.ImeSentenceMode = base.ImeSentenceModeCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.ImeSentenceMode = base.ImeSentenceModeCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetImeSentenceModeInternal()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetImeSentenceModeInternal();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				extendData.ResetImeSentenceMode();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetImeSentenceMode();
		}
		EndIgnoreChange(_circSafe);
	}

	/// <summary>
	/// This property has no reset override in this class, unlike its neighbours.
	/// </summary>
	internal override FarPoint.Win.InputScopeNameValue InputScopeCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						return CellStyleInfo.DefaultInputScope;
					}
					return extendData.InputScope;
				}
				return base.InputScopeCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.InputScope;
			}
			return base.InputScopeCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.InputScopeCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					extendData.InputScope = base.InputScopeCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.InputScope = base.InputScopeCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override string ParentStyleNameCore
	{
		get
		{
			if (usesWorksheetStyle)
			{
				if (hasStyleFormat)
				{
					CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
					if (extendData == null)
					{
						// A loaded format with no extend data has no parent name, so an empty
						// string is returned.
						return string.Empty;
					}
					return extendData.Parent;
				}
				return base.ParentStyleNameCore;
			}
			if (styleInfo != null)
			{
				return styleInfo.Parent;
			}
			return base.ParentStyleNameCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				base.ParentStyleNameCore = value;
				if (usesWorksheetStyle)
				{
					CellStyleInfo extendData = GetOrCreateExtendData();
					// The parent style name is kept in the extend data, created if absent.
					extendData.Parent = base.ParentStyleNameCore;
				}
				else if (styleInfo != null)
				{
					styleInfo.Parent = base.ParentStyleNameCore;
				}
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override void ResetParentStyleNameCore()
	{
		bool _circSafe = BeginIgnoreChange();
		base.ResetParentStyleNameCore();
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				// Clears the parent name only when extend data exists.
				extendData.ResetParent();
			}
		}
		else if (styleInfo != null)
		{
			styleInfo.ResetParent();
		}
		EndIgnoreChange(_circSafe);
	}

	[Browsable(true)]
	internal override FarPoint.Win.Spread.Sparkline SparklineCore
	{
		// Sparklines are not cached; the getter always asks the base cell.
		get
		{
			return base.SparklineCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Layout is suspended around the base assignment.
				OwningSheetView.RalraNo.SuspendLayout();
				DefaultSparklineContainer container = OwningSheetView.SparklineContainer as DefaultSparklineContainer;
				base.SparklineCore = value;
				OwningSheetView.RalraNo.ResumeLayout();
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	internal override string ErrorTextCore
	{
		get
		{
			return base.ErrorTextCore;
		}
		set
		{
			bool _circSafe = false;
			try
			{
				_circSafe = BeginIgnoreChange();
				// Error text is not cached; only the ignore flag bracket is added around the base
				// setter.
				base.ErrorTextCore = value;
			}
			finally
			{
				EndIgnoreChange(_circSafe);
			}
		}
	}

	/// <summary>
	/// The flags select the sheet area, and ignore may be null. Storing the bounds before
	/// GetSpanModel runs matters, because GetSpanModel reads them to build the shared values.
	/// </summary>
	public StyledCell(SheetView view, int row, int column, int row2, int column2, bool isRowHeader, bool isColumnHeader, bool isSheetCorner, bool isColumnFooter, IIgnoreSupport ignore)
		: base(view, row, column, row2, column2, isRowHeader, isColumnHeader, isSheetCorner, isColumnFooter)
	{
		ignoreSupport = ignore;
		firstRow = row;
		firstColumn = column;
		lastRow = row2;
		lastColumn = column2;
		// Loads the shared text, note, tag, style name, spans and style for the block.
		GetSpanModel();
	}

	/// <summary>
	/// Returns the cell at row and column from the area the flags select, checked in order: row
	/// header, column header, corner, footer, then the sheet itself.
	/// </summary>
	private FarPoint.Win.Spread.Cell GetCell(int row, int column)
	{
		if (rowheader)
		{
			return sheetView.RowHeader.Cells[row, column];
		}
		if (columnheader)
		{
			return sheetView.ColumnHeader.Cells[row, column];
		}
		if (sheetCorner)
		{
			return sheetView.SheetCorner.Cells[row, column];
		}
		if (columnFooter)
		{
			return sheetView.ColumnFooter.Cells[row, column];
		}
		return sheetView.Cells[row, column];
	}

	/// <summary>
	/// Builds the shared values for the block. It first loads everything from the first cell, then
	/// narrows them by comparing against each valid cell in the block.
	/// </summary>
	public new void GetSpanModel()
	{
		// The style model is chosen by area in the same order GetCell uses.
		ISheetStyleModel styleModel;
		if (rowheader)
		{
			styleModel = sheetView.RowHeaderStyleModel;
		}
		else if (columnheader)
		{
			styleModel = sheetView.ColumnHeaderStyleModel;
		}
		else if (sheetCorner)
		{
			styleModel = sheetView.SheetCornerStyleModel;
		}
		else if (columnFooter)
		{
			styleModel = sheetView.ColumnFooterStyleModel;
		}
		else
		{
			styleModel = sheetView.StyleModel;
		}
		// Must run before the usesWorksheetStyle test below, because this call is what sets that
		// flag and isGroupTarget.
		WorksheetStyleModel worksheetModel = GetWorksheetStyleModel();
		bool flattenStyles = sheetView.Worksheet.p_f.Styles.IsFlattenStyles;
		// Cleared up front so getters fall back to the base cell if the first cell is not valid.
		hasStyleFormat = false;
		if (IsValid(firstRow, firstColumn))
		{
			if (usesWorksheetStyle)
			{
				int modelRow = rowField;
				int modelColumn = columnField;
				if (isGroupTarget)
				{
					sheetView.Worksheet.m_p(ref modelRow, ref modelColumn, styleModel as GroupStyleModel);
				}
				styleFormat = worksheetModel.GetStyleFormat(modelRow, modelColumn);
				hasStyleFormat = true;
			}
			else
			{
				// Legacy mode takes the anchor's direct style info and wraps it in a new
				// StyleInfo, so the resets below change that new instance.
				styleInfo = styleModel.GetDirectInfo(rowField, columnField, styleInfo);
				if (styleInfo != null)
				{
					styleInfo = new StyleInfo(styleInfo);
				}
			}
			// The first cell seeds the shared values that the loop below narrows.
			FarPoint.Win.Spread.Cell firstCell = GetCell(firstRow, firstColumn);
			text = firstCell.Text;
			note = firstCell.Note;
			tag = firstCell.Tag;
			styleName = firstCell.StyleName;
			columnSpan = firstCell.ColumnSpan;
			rowSpan = firstCell.RowSpan;
			if (rowSpan > 1 || columnSpan > 1)
			{
				// When the block is exactly the first cell's merged span, it is reduced to that
				// one cell and no comparison is needed. For example, a block of rows 2 to 3 and
				// columns 4 to 6 with rowSpan 2 and columnSpan 3 returns here. A bound of -1 skips
				// this shortcut.
				if (firstRow != -1 && lastRow != -1 && firstColumn != -1 && lastColumn != -1 && columnSpan == lastColumn - firstColumn + 1 && rowSpan == lastRow - firstRow + 1)
				{
					lastRow = firstRow;
					lastColumn = firstColumn;
					return;
				}
			}
		}
		if (usesWorksheetStyle)
		{
			CellStyleInfo extendData = StyleUtils.GetExtendData(ref styleFormat) as CellStyleInfo;
			if (extendData != null)
			{
				// Extend data is replaced by its CloneInternal result and stored back, so the
				// member resets below act on the clone rather than the object first read from the
				// format.
				extendData = (CellStyleInfo)extendData.CloneInternal();
				StyleUtils.SetExtendData(ref styleFormat, extendData);
			}
			for (int row = firstRow; row <= lastRow; row++)
			{
				for (int column = firstColumn; column <= lastColumn; column++)
				{
					if (IsValid(row, column))
					{
						FarPoint.Win.Spread.Cell cell = GetCell(row, column);
						// Any cell whose span differs from the shared span drops the shared value
						// to 1. Once it is 1 it is no longer compared.
						if (columnSpan != 1 && columnSpan != cell.ColumnSpan)
						{
							columnSpan = 1;
						}
						if (rowSpan != 1 && rowSpan != cell.RowSpan)
						{
							rowSpan = 1;
						}
						// Text, note and style name are compared only while still non-empty. For
						// example, "A" against "B" becomes empty, and later cells are then ignored
						// for that field.
						if (!text.Equals(string.Empty) && !text.Equals(cell.Text))
						{
							text = string.Empty;
						}
						if (!styleName.Equals(string.Empty))
						{
							if (styleName == null && cell.StyleName != null)
							{
								styleName = string.Empty;
							}
							else if (styleName != null && !styleName.Equals(cell.StyleName))
							{
								styleName = string.Empty;
							}
						}
						if (!note.Equals(string.Empty) && !note.Equals(cell.Note))
						{
							note = string.Empty;
						}
						// The tag is compared with Equals against each cell and becomes null on
						// the first mismatch.
						if (tag != null && !tag.Equals(cell.Tag))
						{
							tag = null;
						}
						// While the shared format is non-empty, each cell's direct format is
						// compared member by member, and any member that differs is reset in the
						// shared format.
						if (!styleFormat.IsEmpty())
						{
							int cellRow = row;
							int cellColumn = column;
							if (isGroupTarget)
							{
								sheetView.Worksheet.m_p(ref cellRow, ref cellColumn, styleModel as GroupStyleModel);
							}
							// Reads the cell's own direct format rather than its effective one, at
							// coordinates mapped for group targets.
							GrapeCity.Spreadsheet.StyleFormat cellFormat = ((GrapeCity.Spreadsheet.Worksheet)worksheetModel.worksheet).GetDirectStyleFormat(cellRow, cellColumn);
							if (!cellFormat.IsEmpty())
							{
								// Back colors are compared as resolved colors against the
								// workbook, and a mismatch clears the shared fill.
								if (!StyleBridge.GetBackColor(ref cellFormat, sheetView.Worksheet.p_f, true).Equals(StyleBridge.GetBackColor(ref styleFormat, sheetView.Worksheet.p_f, true)))
								{
									StyleBridge.SetBackColor(ref styleFormat, System.Drawing.Color.Empty);
								}
								if (!cellFormat.Border.Equals(styleFormat.Border))
								{
									StyleBridge.ClearBorder(ref styleFormat);
								}
								GrapeCity.Spreadsheet.Font font = styleFormat.Font;
								GrapeCity.Spreadsheet.Font cellFont = cellFormat.Font;
								// The font is reset when the shared font is set but the cell has
								// none, or when the cell's font differs from it.
								if (!font.IsEmpty() && cellFont.IsEmpty() || !cellFont.IsEmpty() && !cellFont.Equals(ref font))
								{
									StyleBridge.ResetFont(ref styleFormat);
								}
								GrapeCity.Spreadsheet.Font cellColorFont = cellFormat.Font;
								// Font color is compared separately from the rest of the font, so
								// a cell that only changes color clears just the color.
								if (!cellColorFont.Color.Equals(styleFormat.Font.Color))
								{
									StyleBridge.ClearFontColor(sheetView.Worksheet.p_f, ref styleFormat);
								}
								if (!StyleBridge.GetHorizontalAlignment(ref cellFormat).Equals(StyleBridge.GetHorizontalAlignment(ref styleFormat)))
								{
									StyleBridge.ResetHorizontalAlignment(ref styleFormat);
								}
								if (!StyleBridge.GetVerticalAlignment(ref cellFormat).Equals(StyleBridge.GetVerticalAlignment(ref styleFormat)))
								{
									StyleBridge.ResetVerticalAlignment(ref styleFormat);
								}
								// Locked states are compared the way StyleBridge.IsLocked resolves
								// them, given whether the workbook styles are flattened.
								if (!StyleBridge.IsLocked(ref cellFormat, flattenStyles).Equals(StyleBridge.IsLocked(ref styleFormat, flattenStyles)))
								{
									StyleBridge.ResetProtection(ref styleFormat);
								}
								// Extend data is compared only while the shared copy still holds
								// settings.
								if (extendData != null && !extendData.IsEmpty)
								{
									CellStyleInfo cellExtendData = StyleUtils.GetExtendData(ref cellFormat) as CellStyleInfo;
									// A cell without extend data resets the shared extend data to
									// defaults and is compared against a fresh default instance.
									if (cellExtendData == null)
									{
										extendData.ResetToDefaults();
										cellExtendData = new CellStyleInfo();
									}
									if (!cellExtendData.LockBackColor.Equals(extendData.LockBackColor))
									{
										extendData.ResetLockBackColor();
									}
									// Lock font and padding use null-aware comparisons: a shared
									// value against a missing one counts as a mismatch.
									if ((extendData.LockFont != null && cellExtendData.LockFont == null) || (cellExtendData.LockFont != null && !cellExtendData.LockFont.Equals(extendData.LockFont)))
									{
										extendData.ResetLockFont();
									}
									if (!cellExtendData.LockForeColor.Equals(extendData.LockForeColor))
									{
										extendData.ResetLockForeColor();
									}
									if ((extendData.CellPadding != null && cellExtendData.CellPadding == null) || (cellExtendData.CellPadding != null && !cellExtendData.CellPadding.Equals(extendData.CellPadding)))
									{
										extendData.ResetCellPadding();
									}
									ICellType cellType = StyleBridge.GetCellType(ref styleFormat);
									ICellType otherCellType = StyleBridge.GetCellType(ref cellFormat);
									if ((cellType == null && otherCellType == null) || (cellType != null && otherCellType == null) || (otherCellType != null && cellType != null && !otherCellType.GetType().Equals(cellType.GetType())))
									{
										StyleBridge.ClearCellType(ref styleFormat);
									}
									// The remaining extend members are plain value comparisons;
									// each mismatch resets only that member.
									if (!cellExtendData.CanFocus.Equals(extendData.CanFocus))
									{
										extendData.ResetCanFocus();
									}
									if (!cellExtendData.NoteIndicatorColor.Equals(extendData.NoteIndicatorColor))
									{
										extendData.ResetNoteIndicatorColor();
									}
									if (!cellExtendData.NoteIndicatorPosition.Equals(extendData.NoteIndicatorPosition))
									{
										extendData.ResetNoteIndicatorPosition();
									}
									if (!cellExtendData.NoteIndicatorSize.Equals(extendData.NoteIndicatorSize))
									{
										extendData.ResetNoteIndicatorSize();
									}
									if (!cellExtendData.NoteStyle.Equals(extendData.NoteStyle))
									{
										extendData.ResetNoteStyle();
									}
									if (!cellExtendData.TabStop.Equals(extendData.TabStop))
									{
										extendData.ResetTabStop();
									}
									if (!cellExtendData.VisualStyles.Equals(extendData.VisualStyles))
									{
										extendData.ResetVisualStyles();
									}
								}
							}
							else
							{
								// A cell with an empty direct format leaves nothing in common, so
								// the whole shared format becomes empty.
								styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
							}
						}
						// Stops early once every shared value is back to its empty default, since
						// no later cell can bring one back.
						if (columnSpan == 1 && rowSpan == 1 && string.IsNullOrEmpty(text) && string.IsNullOrEmpty(styleName) && string.IsNullOrEmpty(note) && tag == null && styleFormat.IsEmpty())
						{
							return;
						}
					}
				}
			}
			// Worksheet mode ends here; the loop below serves the StyleInfo mode only.
			return;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				if (!IsValid(row, column))
				{
					continue;
				}
				FarPoint.Win.Spread.Cell cell = GetCell(row, column);
				// Spans, text, style name, note and tag are narrowed exactly as in the worksheet
				// branch above.
				if (columnSpan != 1 && columnSpan != cell.ColumnSpan)
				{
					columnSpan = 1;
				}
				if (rowSpan != 1 && rowSpan != cell.RowSpan)
				{
					rowSpan = 1;
				}
				if (!text.Equals(string.Empty) && !text.Equals(cell.Text))
				{
					text = string.Empty;
				}
				if (!styleName.Equals(string.Empty))
				{
					if (styleName == null && cell.StyleName != null)
					{
						styleName = string.Empty;
					}
					else if (styleName != null && !styleName.Equals(cell.StyleName))
					{
						styleName = string.Empty;
					}
				}
				if (!note.Equals(string.Empty) && !note.Equals(cell.Note))
				{
					note = string.Empty;
				}
				if (tag != null && !tag.Equals(cell.Tag))
				{
					tag = null;
				}
				// With no shared StyleInfo there is no style to narrow, so only the plain values
				// are compared for this cell.
				if (styleInfo == null)
				{
					continue;
				}
				StyleInfo directInfo = styleModel.GetDirectInfo(rowField, columnField, null);
				// Each StyleInfo member that differs from the looked-up direct info is reset;
				// members that agree keep the shared value.
				if (directInfo != null)
				{
					if (!directInfo.LockBackColor.Equals(styleInfo.LockBackColor))
					{
						styleInfo.ResetLockBackColor();
					}
					if ((styleInfo.LockFont != null && directInfo.LockFont == null) || (directInfo.LockFont != null && !directInfo.LockFont.Equals(styleInfo.LockFont)))
					{
						styleInfo.ResetLockFont();
					}
					if (!directInfo.LockForeColor.Equals(styleInfo.LockForeColor))
					{
						styleInfo.ResetLockForeColor();
					}
					if (!directInfo.BackColor.Equals(styleInfo.BackColor))
					{
						styleInfo.ResetBackColor();
					}
					// Borders and fonts use null-aware comparisons, so a value on one side only
					// counts as a difference.
					if ((directInfo.Border == null && styleInfo.Border != null) || (directInfo.Border != null && !directInfo.Border.Equals(styleInfo.Border)))
					{
						styleInfo.ResetBorder();
					}
					if ((styleInfo.CellPadding != null && directInfo.CellPadding == null) || (directInfo.CellPadding != null && !directInfo.CellPadding.Equals(styleInfo.CellPadding)))
					{
						styleInfo.ResetCellPadding();
					}
					if (styleInfo.CellType == null || directInfo.CellType == null || (directInfo.CellType != null && !directInfo.CellType.GetType().Equals(styleInfo.CellType.GetType())))
					{
						styleInfo.ResetCellType();
					}
					// Value-type members such as colors, alignment and flags compare with Equals
					// and reset on any difference.
					if (!directInfo.CanFocus.Equals(styleInfo.CanFocus))
					{
						styleInfo.ResetCanFocus();
					}
					if ((styleInfo.Font != null && directInfo.Font == null) || (directInfo.Font != null && !directInfo.Font.Equals(styleInfo.Font)))
					{
						styleInfo.ResetFont();
					}
					if (!directInfo.ForeColor.Equals(styleInfo.ForeColor))
					{
						styleInfo.ResetForeColor();
					}
					if (!directInfo.HorizontalAlignment.Equals(styleInfo.HorizontalAlignment))
					{
						styleInfo.ResetHorizontalAlignment();
					}
					if (!directInfo.Locked.Equals(styleInfo.Locked))
					{
						styleInfo.ResetLocked();
					}
					if (!directInfo.NoteIndicatorColor.Equals(styleInfo.NoteIndicatorColor))
					{
						styleInfo.ResetNoteIndicatorColor();
					}
					if (!directInfo.NoteIndicatorPosition.Equals(styleInfo.NoteIndicatorPosition))
					{
						styleInfo.ResetNoteIndicatorPosition();
					}
					if (!directInfo.NoteIndicatorSize.Equals(styleInfo.NoteIndicatorSize))
					{
						styleInfo.ResetNoteIndicatorSize();
					}
					if (!directInfo.NoteStyle.Equals(styleInfo.NoteStyle))
					{
						styleInfo.ResetNoteStyle();
					}
					if (!directInfo.TabStop.Equals(styleInfo.TabStop))
					{
						styleInfo.ResetTabStop();
					}
					if (!directInfo.TextIndent.Equals(styleInfo.TextIndent))
					{
						styleInfo.ResetTextIndent();
					}
					if (!directInfo.VerticalAlignment.Equals(styleInfo.VerticalAlignment))
					{
						styleInfo.ResetVerticalAlignment();
					}
					if (!directInfo.VisualStyles.Equals(styleInfo.VisualStyles))
					{
						styleInfo.ResetVisualStyles();
					}
				}
				else
				{
					// When no direct info is found, the shared StyleInfo is reset entirely and the
					// walk stops, leaving the plain values as far as they were narrowed.
					styleInfo.Reset();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Text is serialized only when it is not the empty string.
	/// </summary>
	internal override bool ShouldSerializeTextInternal()
	{
		return Text != "";
	}

	/// <summary>
	/// Returns the worksheet style model behind this cell's style model: directly when it is one,
	/// or as the target of a targeted GroupStyleModel. Otherwise it returns null. Setting
	/// usesWorksheetStyle and isGroupTarget is a side effect.
	/// </summary>
	private WorksheetStyleModel GetWorksheetStyleModel()
	{
		ISheetStyleModel model = GetStyleModel();
		WorksheetStyleModel worksheetModel = model as WorksheetStyleModel;
		if (worksheetModel != null)
		{
			usesWorksheetStyle = true;
		}
		else if (model is GroupStyleModel)
		{
			GroupStyleModel groupModel = model as GroupStyleModel;
			// Only a group model whose target is a worksheet model counts; any other group model
			// leaves the flags unchanged and returns null.
			if (groupModel.IsTargetted() && groupModel.Target is WorksheetStyleModel)
			{
				usesWorksheetStyle = (isGroupTarget = true);
				worksheetModel = groupModel.Target as WorksheetStyleModel;
			}
		}
		return worksheetModel;
	}

	/// <summary>
	/// Raises IgnoreBaseSheetChange and returns its earlier value for EndIgnoreChange. In nested
	/// calls the outer call returns false and sets the flag, and the inner call returns true and
	/// changes nothing.
	/// </summary>
	private bool BeginIgnoreChange()
	{
		if (ignoreSupport != null)
		{
			bool previous = ignoreSupport.IgnoreBaseSheetChange;
			if (!previous)
			{
				ignoreSupport.IgnoreBaseSheetChange = true;
			}
			return previous;
		}
		return false;
	}

	/// <summary>
	/// Restores the flag to the value BeginIgnoreChange returned. An inner call passes true while
	/// the flag is already true, so only the outermost call lowers it again.
	/// </summary>
	private void EndIgnoreChange(bool previous)
	{
		if (ignoreSupport != null && previous != ignoreSupport.IgnoreBaseSheetChange)
		{
			ignoreSupport.IgnoreBaseSheetChange = previous;
		}
	}
}
