/*
 * Shows a spreadsheet cell in an in-place multiline text editor that takes on the cell's
 * formatting. BeginEditWithOptions gets the cell's render style and passes it to
 * ResolveEditorStyle. ResolveEditorStyle uses FormatValue and its alignment helpers to turn the
 * value, fill and font into display text, colors, a GDI font and a WinForms alignment. The
 * worksheet and formatter saved during that call are reused later by SetValue, ApplyStyle and the
 * lazily cached CurrentValue, CurrentNumberFormat and IsEditing. Those cached values are
 * recomputed after every text change. BeginEditWithOptions must therefore run before the members
 * that read the worksheet.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using CellAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;

internal sealed class FormattedCellEditor : SuperEditBase, IVerticalAlignmentSupport, ICellEditor
{
	/// <summary>
	/// Returns the inner text box's font once it exists, so callers see the font ApplyStyle or
	/// BeginEditWithOptions assigned rather than the base control's.
	/// </summary>
	public override System.Drawing.Font GetFont()
	{
		if (textbox != null)
		{
			return textbox.Font;
		}
		else
		{
			return base.GetFont();
		}
	}

	public FormattedCellEditor(float zoomFactor) : base()
	{
		// The zoom is stored before anything else, because GetInputTextBox passes it to the
		// MultilineCellEditor it creates.
		this.zoomFactor = zoomFactor;
		AutoHeight = false;
		Border = new EmptyBorder();
		// The editor sizes itself to the cell rather than to its text, draws no border of its own,
		// and cannot become the selected control.
		this.SetStyle(ControlStyles.Selectable, false);
	}

	public override bool AllowNull
	{
		get { return true; }
	}

	public override System.Drawing.Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			// NullColor is kept equal to the background, so the editor looks the same whether or
			// not it holds a value.
			base.BackColor = NullColor = value;
		}
	}

	private float zoomFactor = 1f;

	protected override InputTextBox GetInputTextBox()
	{
		// Creates the concrete MultilineCellEditor that the Editor property later casts back to.
		// The TextChanged subscription clears the cached value on every edit, and the caret starts
		// after any existing text.
		InputTextBox textBox = new MultilineCellEditor(zoomFactor);
		textBox.TextChanged += textbox_TextChanged;
		textBox.EditModeCursorPosition = EditModeCursorPosition.AfterText;
		return textBox;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (textbox != null)
			{
				// Removes the TextChanged handler added in GetInputTextBox before the base class
				// disposes the text box.
				textbox.TextChanged -= textbox_TextChanged;
			}
		}
		base.Dispose(disposing);
	}

	private void textbox_TextChanged(object sender, EventArgs e)
	{
		// Marks the cached cell value as stale, so the next EnsureValue call computes it again
		// from the current text.
		valueComputed = false;
	}

	private int EditRow
	{
		get
		{
			// The active row comes from the sheet's active view, not from the row passed when
			// editing began. This cast requires the worksheet set in BeginEditWithOptions to be a
			// SpreadWorksheetAdapter.
			SpreadWorksheetAdapter adapter = (SpreadWorksheetAdapter)worksheet;
			return adapter.SpreadBook.SpreadControl.ActiveSpreadView.ActiveRowIndex;
		}
	}

	private int EditColumn
	{
		get
		{
			SpreadWorksheetAdapter adapter = (SpreadWorksheetAdapter)worksheet;
			return adapter.SpreadBook.SpreadControl.ActiveSpreadView.ActiveColumnIndex;
		}
	}

	bool ICellEditor.IsMultiline => true;

	void ICellEditor.SetCaretPlacement(CaretPlacement placement)
	{
	}

	void ICellEditor.CancelEdit()
	{
	}

	void ICellEditor.SetMaxLength(int length)
	{
		Select(length, 0);
	}

	bool ICellEditor.HasFocus
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Formats the value with the formatter saved by the last ApplyStyle or BeginEditWithOptions,
	/// honoring the workbook's 1904 date system. If there is no formatter, or formatting fails, the
	/// value's ToString is used instead. A null value gives empty text.
	/// </summary>
	void ICellEditor.SetValue(object value)
	{
		string text = "";
		MultilineCellEditor editor = this.Editor;
		if (value != null)
		{
			if (formatter != null)
			{
				GrapeCity.Spreadsheet.FormatResult result = formatter.Format(value, date1904 ? GrapeCity.Spreadsheet.FormatOptions.DateTimeMode1904 : GrapeCity.Spreadsheet.FormatOptions.Text);
				if (result.Success)
				{
					text = result.Text;
				}
				else
				{
					text = value.ToString();
				}
			}
			else
			{
				text = value.ToString();
			}
		}
		editor.Text = text;
	}

	private MultilineCellEditor Editor
	{
		get
		{
			// Valid only because GetInputTextBox always creates a MultilineCellEditor.
			return (MultilineCellEditor)TextboxPriv;
		}
	}

	bool FarPoint.Win.IVerticalAlignmentSupport.AllowEditorVerticalAlignment
	{
		get
		{
			return true;
		}
		set
		{
		}
	}

	protected override int GetBottomMarging(int defaultBottomMargin)
	{
		// The bottom margin is one sixth of the default, rounded away from zero. For example, 9
		// becomes 1.5 and rounds to 2, and 3 becomes 0.5 and rounds to 1.
		return (int)Math.Round(defaultBottomMargin * 1.0f / 6.0f, MidpointRounding.AwayFromZero);
	}

	private static GrapeCity.Spreadsheet.FormatOptions GetFormatOptions(GrapeCity.Spreadsheet.Workbook workbook)
	{
		// Uses 1904 date mode when the workbook does, and plain text mode otherwise.
		// FreezeObjectText is added only when the CalculationEngine legacy behavior bit is clear.
		GrapeCity.Spreadsheet.FormatOptions options = workbook.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.DateTimeMode1904 : GrapeCity.Spreadsheet.FormatOptions.Text;
		if ((((RalraNoWorkbook)workbook).EffectiveLegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.CalculationEngine) == 0)
		{
			options |= GrapeCity.Spreadsheet.FormatOptions.FreezeObjectText;
		}
		return options;
	}

	/// <summary>
	/// Builds the display text and the cell alignment for one value. The style's horizontal
	/// alignment is the starting point, and each case can change it. The formatter that produced
	/// the text is also returned, so callers can keep it.
	/// </summary>
	private static CellAlignment FormatValue(GrapeCity.Spreadsheet.Workbook workbook, object value, bool asText, bool keepGeneral, ref GrapeCity.Spreadsheet.StyleFormat style, out string text, out GrapeCity.Spreadsheet.IFormatter formatter)
	{
		text = "";
		formatter = null;
		CellAlignment alignment = style.Alignment.HAlignment;
		// With no value the text stays empty. The alignment changes to Left only in text mode.
		if (value == null)
		{
			if (asText)
			{
				alignment = CellAlignment.Left;
			}
		}
		else if (asText)
		{
			// Text mode skips number formatting entirely, so the value is shown as its raw string
			// and aligned left.
			text = value.ToString();
			alignment = CellAlignment.Left;
		}
		else
		{
			Type valueType = value.GetType();
			switch (Type.GetTypeCode(valueType))
			{
				case TypeCode.Boolean:
					// Booleans are always shown as TRUE or FALSE. AlignSpecialValue centers them
					// only when the alignment is General and keepGeneral is false.
					text = (bool)value ? "TRUE" : "FALSE";
					alignment = AlignSpecialValue(alignment, keepGeneral);
					break;
				case TypeCode.Char:
				case TypeCode.String:
					string stringValue = value.ToString();
					// When the style has a quote prefix, a leading apostrophe is put back in front
					// of the string, so the editor shows the text as it was typed.
					text = style.QuotePrefix ? ("'" + stringValue) : stringValue;
					break;
				case TypeCode.Byte:
					// CalcError is checked in the Byte case. It is turned into its error text and
					// aligned like a boolean. Any other enum in this case shows its name, and
					// General alignment becomes Left.
					if (valueType.IsEnum)
					{
						if (valueType == typeof(GrapeCity.CalcEngine.CalcError))
						{
							text = GrapeCity.CalcEngine.FormulaEngine.UnparseError((GrapeCity.CalcEngine.CalcError)value);
							alignment = AlignSpecialValue(alignment, keepGeneral);
						}
						else
						{
							if (alignment == CellAlignment.General)
							{
								alignment = CellAlignment.Left;
							}
							text = value.ToString();
						}
					}
					else
					{
						alignment = FormatNumber(workbook, Convert.ToDouble(value), alignment, ref style, out text, out formatter);
					}
					break;
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
					if (valueType.IsEnum)
					{
						if (alignment == CellAlignment.General)
						{
							alignment = CellAlignment.Left;
						}
						text = value.ToString();
					}
					else
					{
						alignment = FormatNumber(workbook, Convert.ToDouble(value), alignment, ref style, out text, out formatter);
					}
					break;
				case TypeCode.DateTime:
					System.DateTime date = (System.DateTime)value;
					// Dates use the style's formatter with only the 1904 option, without the
					// FreezeObjectText flag that GetFormatOptions can add.
					formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
					GrapeCity.Spreadsheet.FormatResult dateResult = formatter.Format(date, workbook.Date1904 ? GrapeCity.Spreadsheet.FormatOptions.DateTimeMode1904 : GrapeCity.Spreadsheet.FormatOptions.Text);
					if (dateResult.Success)
					{
						alignment = AlignFormattedText(alignment, dateResult.DisplayStyle);
						text = dateResult.Text;
					}
					else
					{
						text = date.ToString();
					}
					break;
				case TypeCode.Single:
				case TypeCode.Decimal:
					alignment = FormatNumber(workbook, Convert.ToDouble(value), alignment, ref style, out text, out formatter);
					break;
				case TypeCode.Double:
					alignment = FormatNumber(workbook, (double)value, alignment, ref style, out text, out formatter);
					break;
				default:
					// A FormattedCellValue carries its own format string. The formatter is
					// therefore built from that string rather than from the cell style, and it
					// formats the inner basic value.
					GrapeCity.CalcEngine.FormattedCellValue formattedValue = value as GrapeCity.CalcEngine.FormattedCellValue;
					if (formattedValue != null)
					{
						GrapeCity.Spreadsheet.NumberFormat numberFormat = new GrapeCity.Spreadsheet.NumberFormat(formattedValue.Format);
						formatter = numberFormat.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
						GrapeCity.CalcEngine.IReadonlyPrimitiveValue basicValue = formattedValue.BasicValue;
						GrapeCity.Spreadsheet.FormatResult result = formatter.Format((object)basicValue, GetFormatOptions(workbook));
						switch (basicValue.ValueType)
						{
							case GrapeCity.CalcEngine.PrimitiveValueType.Boolean:
							case GrapeCity.CalcEngine.PrimitiveValueType.Error:
								alignment = AlignSpecialValue(alignment, keepGeneral);
								break;
							case GrapeCity.CalcEngine.PrimitiveValueType.Double:
								alignment = AlignFormattedNumber(alignment, result.DisplayStyle);
								text = result.Text;
								break;
							case GrapeCity.CalcEngine.PrimitiveValueType.Text:
							case GrapeCity.CalcEngine.PrimitiveValueType.RichText:
								alignment = AlignFormattedText(alignment, result.DisplayStyle);
								text = result.Text;
								break;
						}
					}
					else if (value is TimeSpan)
					{
						TimeSpan time = (TimeSpan)value;
						formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
						// Time spans use the style's formatter and the full option set from
						// GetFormatOptions. If formatting fails, TimeSpan.ToString is used and the
						// alignment is left as it is.
						GrapeCity.Spreadsheet.FormatResult timeResult = formatter.Format(time, GetFormatOptions(workbook));
						if (timeResult.Success)
						{
							alignment = AlignFormattedText(alignment, timeResult.DisplayStyle);
							text = timeResult.Text;
						}
						else
						{
							text = time.ToString();
						}
					}
					else if (value is GrapeCity.CalcEngine.IRichValue richValue)
					{
						// Rich values provide their own text. A null result becomes an empty
						// string.
						text = richValue.GetText(null, true) ?? "";
					}
					else
					{
						// Any other object shows its ToString text, and General alignment becomes
						// Left.
						if (alignment == CellAlignment.General)
						{
							alignment = CellAlignment.Left;
						}
						text = value.ToString();
					}
					break;
			}
		}
		return alignment;
	}

	private static CellAlignment FormatNumber(GrapeCity.Spreadsheet.Workbook workbook, double number, CellAlignment alignment, ref GrapeCity.Spreadsheet.StyleFormat style, out string text, out GrapeCity.Spreadsheet.IFormatter formatter)
	{
		// The formatter is returned even when formatting fails. In that case the raw double's
		// ToString is used and the alignment stays unchanged.
		formatter = style.GetFormatter(workbook, System.Globalization.CultureInfo.CurrentCulture);
		GrapeCity.Spreadsheet.FormatOptions options = GetFormatOptions(workbook);
		GrapeCity.Spreadsheet.FormatResult result = formatter.Format(number, options);
		if (!result.Success)
		{
			text = number.ToString();
			return alignment;
		}
		text = result.Text;
		return AlignFormattedNumber(alignment, result.DisplayStyle);
	}

	private static CellAlignment AlignSpecialValue(CellAlignment alignment, bool keepGeneral)
	{
		// Only General is overridden, and only when keepGeneral is false. Every call in this class
		// passes true, so General stays General here.
		if (alignment == CellAlignment.General && !keepGeneral)
		{
			return CellAlignment.Center;
		}
		return alignment;
	}

	private static CellAlignment AlignFormattedText(CellAlignment alignment, GrapeCity.Spreadsheet.DisplayValueStyle displayStyle)
	{
		// Explicit Left, Right and Center alignments are kept. For the other alignments listed,
		// the formatter's display style decides: RightAligned gives Right and QuotedText gives
		// Center.
		switch (alignment)
		{
			case CellAlignment.General:
			case CellAlignment.Fill:
			case CellAlignment.Justify:
			case CellAlignment.CenterContinuous:
			case CellAlignment.Distributed:
				switch (displayStyle)
				{
					case GrapeCity.Spreadsheet.DisplayValueStyle.RightAligned:
						return CellAlignment.Right;
					case GrapeCity.Spreadsheet.DisplayValueStyle.QuotedText:
						return CellAlignment.Center;
				}
				break;
		}
		return alignment;
	}

	private static CellAlignment AlignFormattedNumber(CellAlignment alignment, GrapeCity.Spreadsheet.DisplayValueStyle displayStyle)
	{
		// Works like AlignFormattedText, except Fill turns right-aligned output into Left. Justify
		// and Distributed center both RightAligned and QuotedText output. For example, a General
		// cell holding 42 whose formatter reports RightAligned becomes Right.
		switch (alignment)
		{
			case CellAlignment.General:
			case CellAlignment.CenterContinuous:
				switch (displayStyle)
				{
					case GrapeCity.Spreadsheet.DisplayValueStyle.RightAligned:
						return CellAlignment.Right;
					case GrapeCity.Spreadsheet.DisplayValueStyle.QuotedText:
						return CellAlignment.Center;
				}
				break;
			case CellAlignment.Fill:
				switch (displayStyle)
				{
					case GrapeCity.Spreadsheet.DisplayValueStyle.RightAligned:
						return CellAlignment.Left;
					case GrapeCity.Spreadsheet.DisplayValueStyle.QuotedText:
						return CellAlignment.Center;
				}
				break;
			case CellAlignment.Justify:
			case CellAlignment.Distributed:
				switch (displayStyle)
				{
					case GrapeCity.Spreadsheet.DisplayValueStyle.RightAligned:
					case GrapeCity.Spreadsheet.DisplayValueStyle.QuotedText:
						return CellAlignment.Center;
				}
				break;
		}
		return alignment;
	}

	internal static void ResolveEditorStyle(GrapeCity.Spreadsheet.Workbook workbook, object value, object alignmentValue, bool asText, ref GrapeCity.Spreadsheet.StyleFormat style, float zoom, out string text, out System.Drawing.Font font, out System.Drawing.Color backColor, out System.Drawing.Color foreColor, out System.Windows.Forms.HorizontalAlignment alignment, out GrapeCity.Spreadsheet.IFormatter formatter, bool createFont = true)
	{
		// Text and formatter always come from the first value. When alignmentValue is a different
		// object reference, it is formatted again only to get the alignment, and its text and
		// formatter are discarded. Because != on object compares references, two boxed values that
		// are equal still count as different.
		CellAlignment cellAlignment = FormatValue(workbook, value, asText, true, ref style, out text, out formatter);
		if (alignmentValue != value)
		{
			string alignmentText;
			GrapeCity.Spreadsheet.IFormatter alignmentFormatter;
			cellAlignment = FormatValue(workbook, alignmentValue, asText, true, ref style, out alignmentText, out alignmentFormatter);
		}
		GrapeCity.Spreadsheet.Fill fill = style.Fill;
		if (fill.HasGradientEffect)
		{
			// A gradient fill uses the color of its first stop. If the gradient has no stops, the
			// window color is used.
			GrapeCity.Spreadsheet.GradientFillEffect gradient = workbook.Styles.GetGradientEffect(fill);
			if (gradient.Count != 0)
			{
				backColor = gradient[0].Color.ToDrawingColor(System.Drawing.SystemColors.Window, workbook);
			}
			else
			{
				backColor = System.Drawing.SystemColors.Window;
			}
		}
		else if (fill.PatternType == GrapeCity.Spreadsheet.PatternType.None)
		{
			// A cell with no pattern falls back to the workbook's Normal style fill. That fill is
			// resolved by the same gradient, pattern and window-color rules.
			fill = workbook.Styles.NormalStyle.Fill;
			if (fill.HasGradientEffect)
			{
				GrapeCity.Spreadsheet.GradientFillEffect gradient = workbook.Styles.GetGradientEffect(fill);
				if (gradient.Count != 0)
				{
					backColor = gradient[0].Color.ToDrawingColor(System.Drawing.SystemColors.Window, workbook);
				}
				else
				{
					backColor = System.Drawing.SystemColors.Window;
				}
			}
			else
			{
				if (fill.PatternType == GrapeCity.Spreadsheet.PatternType.None)
				{
					backColor = System.Drawing.SystemColors.Window;
				}
				else
				{
					backColor = fill.PatternColor.ToDrawingColor(System.Drawing.SystemColors.Window, workbook);
				}
			}
		}
		else
		{
			switch (fill.PatternType)
			{
				case GrapeCity.Spreadsheet.PatternType.None:
					backColor = System.Drawing.SystemColors.Window;
					break;
				case GrapeCity.Spreadsheet.PatternType.Solid:
					// A solid fill uses the pattern color. Other patterns use the background
					// color. In both cases an empty color falls back to the window color.
					if (fill.PatternColor.IsEmpty())
					{
						backColor = System.Drawing.SystemColors.Window;
					}
					else
					{
						backColor = fill.PatternColor.ToDrawingColor(System.Drawing.SystemColors.Window, workbook);
					}
					break;
				default:
					if (fill.BackgroundColor.IsEmpty())
					{
						backColor = System.Drawing.SystemColors.Window;
					}
					else
					{
						backColor = fill.BackgroundColor.ToDrawingColor(System.Drawing.SystemColors.Window, workbook);
					}
					break;
			}
		}
		if (backColor.A < 255)
		{
			// The editor background cannot be translucent, so any alpha below 255 is raised to
			// fully opaque and the RGB is kept. For example, ARGB (128, 200, 0, 0) becomes (255,
			// 200, 0, 0).
			backColor = System.Drawing.Color.FromArgb(255, backColor);
		}
		GrapeCity.Spreadsheet.Color fontColor = style.Font.Color;
		// Automatic font color maps to the system window text color.
		if (fontColor.IsAutoColor())
		{
			foreColor = System.Drawing.SystemColors.WindowText;
		}
		else
		{
			foreColor = fontColor.ToGdiColor(workbook);
		}
		GrapeCity.Spreadsheet.Font cellFont = style.Font;
		if (cellFont.ThemeFont != GrapeCity.Spreadsheet.ThemeFont.None)
		{
			// A theme font is first resolved into a concrete render font, so the GDI font gets a
			// real typeface.
			workbook.Theme.GetRenderFont(workbook, ref cellFont);
		}
		if (createFont)
		{
			if (zoom != 1.0f)
			{
				// Zoom is applied only once. It is either applied to the point size, with a factor
				// of 1 passed to ToGdiFont, or, when the zoom is exactly 1, passed straight
				// through.
				cellFont.Size = GrapeCity.Native.WindowsGraphics.ZoomFontSize(cellFont.Size, zoom);
				font = cellFont.ToGdiFont(workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator,
				                              1f) as
					System.Drawing.Font;
			}
			else
			{
				font = cellFont.ToGdiFont(workbook, GrapeCity.Spreadsheet.Win.FontExtension.FontCreator, zoom) as
					System.Drawing.Font;
			}
		}
		else
		{
			font = null;
		}

		// Converts the cell alignment to the WinForms alignment. Center and Distributed become
		// Center, Right stays Right, and everything else becomes Left, including General, Fill and
		// Justify.
		switch (cellAlignment)
		{
			case CellAlignment.Center:
			case CellAlignment.Distributed:
				alignment = System.Windows.Forms.HorizontalAlignment.Center;
				break;
			case CellAlignment.Right:
				alignment = System.Windows.Forms.HorizontalAlignment.Right;
				break;
			default:
				alignment = System.Windows.Forms.HorizontalAlignment.Left;
				break;
		}
	}

	public event EventHandler Cancelled;

	public event EventHandler ValueChanged;

	public override void Reset()
	{
		// TextboxPriv is cleared while base.Reset runs and restored afterwards. This keeps the
		// same InputTextBox instance, with its TextChanged handler, attached after a reset.
		InputTextBox textboxPriv = TextboxPriv;
		TextboxPriv = null;
		base.Reset();
		TextboxPriv = textboxPriv;
	}

	private void EnsureValue()
	{
		if (!valueComputed)
		{
			// Computes the current value, number format and editing flag for the active cell in a
			// single call. The results are cached until the next text change clears valueComputed.
			UniversalCellType.UpdateCellValue(worksheet, EditRow, EditColumn, this, out currentValue, out numberFormat, out isEditing);
			valueComputed = true;
		}
	}

	bool ICellEditor.ShouldCommit(bool force)
	{
		// Whether the typed text should be committed is decided by FormulaTextBox from the sheet,
		// this editor, the current text and the force flag.
		return FormulaTextBox.IsFormulaInputFor(worksheet, this, Text, force);
	}

	private GrapeCity.Spreadsheet.Worksheet worksheet;

	private bool valueComputed;

	/// <summary>
	/// Set to CellValue.Invalid at the start of each BeginEditWithOptions call. EnsureValue
	/// overwrites it once it recomputes.
	/// </summary>
	private GrapeCity.CalcEngine.CellValue currentValue;

	private GrapeCity.Spreadsheet.NumberFormat numberFormat;

	/// <summary>
	/// The formatter saved from the last style resolution. SetValue uses it to format values pushed
	/// into the editor.
	/// </summary>
	private GrapeCity.Spreadsheet.IFormatter formatter;

	public GrapeCity.CalcEngine.CellValue CurrentValue
	{
		get
		{
			EnsureValue();
			return currentValue;
		}
	}

	public GrapeCity.Spreadsheet.NumberFormat CurrentNumberFormat
	{
		get
		{
			EnsureValue();
			return numberFormat;
		}
	}

	private bool isEditing;

	public bool IsEditing
	{
		get
		{
			EnsureValue();
			return isEditing;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			string text = Text;
			return !string.IsNullOrEmpty(text) && !(text.IndexOf('\n') < 0);
		}
	}

	public void BeginEditWithHandler(GrapeCity.Spreadsheet.IWorksheet sheet, int row, int column, DirectionHolder direction)
	{
		Editor.Detach();
		// Detaches the editor, then raises ValueChanged. Subscribers get a ReturnEventArgs
		// wrapping the direction, or null event args when no direction is given.
		ValueChanged?.Invoke(this, (direction == null) ? (EventArgs)null : new ReturnEventArgs<DirectionHolder>(direction));
	}

	public void BeginEdit(GrapeCity.Spreadsheet.IWorksheet sheet, int row, int column)
	{
		Editor.Detach();
		Cancelled?.Invoke(this, EventArgs.Empty);
	}

	public void ApplyStyle(ref GrapeCity.Spreadsheet.StyleFormat style)
	{
		GrapeCity.Spreadsheet.IFormatter cellFormatter;
		System.Drawing.Font font;
		System.Drawing.Color backColor, foreColor;
		string text;
		System.Windows.Forms.HorizontalAlignment alignment;
		// A null value with a null alignment value means only the style matters. The text is
		// ignored, and the colors, font and formatter are applied to the editor.
		ResolveEditorStyle(worksheet.Workbook, null, null, false, ref style, zoomFactor, out text, out font, out backColor, out foreColor, out alignment, out cellFormatter);
		formatter = cellFormatter;
		BackColor = backColor;
		ForeColor = foreColor;
		Font = font;
	}

	public void BeginEditWithOptions(GrapeCity.Spreadsheet.IWorksheet sheet, int row, int column, EditorState state)
	{
		MultilineCellEditor editor = Editor;
		GrapeCity.Spreadsheet.Worksheet activeSheet = (GrapeCity.Spreadsheet.Worksheet)sheet;
		// Saves the sheet for later calls such as EditRow, EditColumn, ApplyStyle and CommitEdit.
		GrapeCity.Spreadsheet.Workbook workbook = (worksheet = activeSheet).Workbook;
		currentValue = GrapeCity.CalcEngine.CellValue.Invalid;
		GrapeCity.Spreadsheet.IFormatter cellFormatter = null;
		date1904 = workbook.Date1904;
		string text = "";
		System.Drawing.Font font;
		System.Drawing.Color backColor, foreColor;
		System.Windows.Forms.HorizontalAlignment alignment;
		object tag = state.Tag;
		GrapeCity.Spreadsheet.CfExecutedResult renderResult;
		// The render style includes conditional formatting. It is normalized only when
		// GetRenderStyle reports success.
		if (activeSheet.Workbook.Styles.GetRenderStyle(activeSheet, row, column, 0, out renderResult))
		{
			activeSheet.Workbook.Styles.Normalize(ref renderResult);
		}
		ref GrapeCity.Spreadsheet.StyleFormat style = ref renderResult.Format;
		object value = state.Value;
		// The state's tag supplies the display text and formatter. The state's value supplies only
		// the alignment, and in committing mode both are treated as plain text.
		ResolveEditorStyle(workbook, tag, value, state.IsCommitting, ref style, zoomFactor, out text, out font, out backColor, out foreColor, out alignment, out cellFormatter);
		formatter = cellFormatter;
		BackColor = backColor;
		ForeColor = foreColor;
		Font = font;
		editor.ScaleFactor = zoomFactor;
		if (state.EventData is System.Windows.Forms.KeyPressEventArgs)
		{
			// Editing started by a key press, so the initial text is dropped
			text = "";
		}
		// When a control action is present, the editor is first loaded with the value's own
		// formatted text so the action runs against it. Afterwards the text resolved from the tag,
		// or the empty text after a key press, is restored.
		if (value != null && !state.IsCommitting && state.ControlAction != null)
		{
			string valueText;
			System.Drawing.Font valueFont;
			System.Drawing.Color valueBackColor, valueForeColor;
			System.Windows.Forms.HorizontalAlignment valueAlignment;
			GrapeCity.Spreadsheet.IFormatter valueFormatter;
			ResolveEditorStyle(workbook, value, value, false, ref style, zoomFactor, out valueText, out valueFont, out valueBackColor, out valueForeColor, out valueAlignment, out valueFormatter);
			editor.Initialize(activeSheet, valueText, foreColor, backColor, alignment, font, state);
			state.ControlAction.Invoke(this);
			editor.Text = text;
		}
		else
		{
			editor.Initialize(activeSheet, text, foreColor, backColor, alignment, font, state);
		}
		((IVerticalAlignmentSupport)this).UpdateEditorBounds();
		if (state.IsReadOnly)
		{
			if (state.IsEditing)
			{
				// In read-only mode, a cell already being edited gets its whole text selected.
				editor.SelectAll();
				return;
			}
			// When the selection gripper can be shown, the caret is simply placed at the end of
			// the text.
			if (CanShowSelectionGripper)
			{
				editor.Select(editor.TextLength, 0);
				return;
			}
			System.Windows.Forms.MouseEventArgs mouseArgs = state.EventData as System.Windows.Forms.MouseEventArgs;
			if (mouseArgs != null)
			{
				System.Drawing.Point point = editor.PointToClient(System.Windows.Forms.Control.MousePosition);

				// A click above the text area is clamped to the top edge, so it maps to a
				// character on the first line.
				if (point.Y < 0)
				{
					point.Y = 0;
				}
				int charIndex = editor.GetCharIndexFromPosition(point);
				System.Drawing.Point charPosition = editor.GetPositionFromCharIndex(charIndex);
				// A click to the right of the nearest character's left edge places the caret after
				// that character rather than before it.
				if (point.X > charPosition.X)
				{
					charIndex += 1;
				}
				editor.Select(charIndex, 0);
				return;
			}
		}
		// In all other cases the caret goes to the end of any non-empty text.
		if (!string.IsNullOrEmpty(editor.Text))
		{
			editor.Select(editor.Text.Length, 0);
		}
	}

	private bool date1904;

	void ICellEditor.CommitEdit()
	{
		SpreadWorksheetAdapter adapter = (SpreadWorksheetAdapter)worksheet;
		BuiltInDialogs.ToggleInsertFunction(adapter.ActiveView.RalraNo, null);
	}

	public event System.EventHandler EditStarted;

	string ICellEditor.SelectedText
	{
		get
		{
			MultilineCellEditor editor = Editor;
			return editor.SelectedText;
		}
		set
		{
			MultilineCellEditor editor = Editor;
			editor.SelectedText = value;
			// Replacing the selection is marked as a modification, so the editor counts it as a
			// user edit.
			Modified = true;
		}
	}

	event System.EventHandler ICellEditor.Committed
	{
		add
		{
			TextChanged += value;
		}
		remove
		{
			TextChanged -= value;
		}
	}
}
