/*
 * A Windows Forms font page for a cell-format dialog. LoadFont or LoadFontState fills the font,
 * style, size, underline, color and effect controls from a spreadsheet font, and attributes the
 * font leaves unset show as blank or indeterminate. BuildFont turns the controls back into a font
 * and fills any blanks from the workbook's Normal style. Each text box is paired with a list box
 * through Tag, and the shared handlers keep each pair in step while the changing flag stops their
 * events from echoing back and forth. Handlers record which attributes the user touched in the
 * select flags, and GetFont copies only those into an empty font for TryApplyFont or AcceptData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Controls;
using ColorPicker = FarPoint.Win.Spread.Controls.ColorPicker;
using FontFamily = System.Drawing.FontFamily;

internal class FontEditorControl : UserControl, IDataAcceptor
{
	/// <summary>
	/// Size of the full underline list: None, Single, Double and the two accounting styles, in the
	/// order GetUL maps indexes to styles.
	/// </summary>
	private const int UnderlineItemCount = 5;
	/// <summary>
	/// Extra width, in unscaled pixels, added around the measured preview text; the paint handler
	/// multiplies it by the DPI scale factor.
	/// </summary>
	private const int PreviewSpace = 14;

	private string fontStyleRegular;
	private string fontStyleItalic;
	private string fontStyleBold;
	private string fontStyleBoldItalic;
	private string underlineNone;
	private string underlineSingle;
	private string underlineDouble;
	private string underlineSingleAccounting;
	private string underlineDoubleAccounting;
	/// <summary>
	/// Owning dialog; only the FormatCells constructor sets it, so it stays null when the bool
	/// constructor is used directly.
	/// </summary>
	private FormatCells formatCells;
	private RalraNo CellAccessor;
	private bool isComment;
	private bool hideAccountingUnderline;
	private GrapeCity.Spreadsheet.Worksheet _sheet;
	/// <summary>
	/// Touched flags: each is set when the user changes the matching control, and GetFont copies
	/// only touched attributes into its result.
	/// </summary>
	private bool selectFont;
	private bool selectFontStyle;
	private bool selectSize;
	private bool selectUnderline;
	private bool selectColor;
	private bool selectStrikethrough;
	private bool selectNormal;
	private bool selectSuperscript;
	private bool selectSubcript;
	private bool showVerticalEffects;
	/// <summary>
	/// Re-entrancy guard shared by the text box and list box handlers: the handler that starts a
	/// sync sets it, and the echoed event from the partner control clears it and returns.
	/// </summary>
	private bool changing;
	/// <summary>
	/// True while chkNormalFont_CheckedChanged copies the Normal style into the controls, so
	/// CheckNormalFont does not uncheck the box those updates came from.
	/// </summary>
	private bool resetingNormalFont;
	/// <summary>
	/// Created on the first paint and reused by later repaints.
	/// </summary>
	private FarPoint.Win.Spread.CellType.UniversalCellType cellType;
	private IContainer components;
	private TableLayoutPanel tableLayoutPanel1;
	private TableLayoutPanel tblEffects;
	private Label labelFont;
	private Label labelStatus;
	private GroupBox groupBoxPreview;
	private Panel panelPreview;
	private Label labelFontStyle;
	private GroupBox groupBoxEffects;
	private CheckBox checkBoxStrikethrough;
	private CheckBox checkBoxSuperscript;
	private CheckBox checkBoxSubscript;
	private TextBox textBoxFontStyle;
	private TextBox textBoxFont;
	private TextBox textBoxSize;
	private Label labelColor;
	private ColorPicker panelColor;
	private Label labelSize;
	private ListBox listBoxSize;
	private ListBox listBoxFont;
	private ListBox listBoxFontStyle;
	private Label labelUnderline;
	private ComboBox comboBoxUnderline;
	private CheckBox chkNormalFont;
	private ComponentResourceManager resources = new ComponentResourceManager(typeof(FormatCells));
	/// <summary>
	/// Starts at -1 so the first underline selection, including index 0, is never skipped as a
	/// repeat.
	/// </summary>
	private int lastUnderlineIndex = -1;

	/// <summary>
	/// Cross-links each text box with its list box through Tag so textBoxBox_TextChanged and
	/// lstBox_SelectedIndexChanged can find the partner control from the sender alone.
	/// </summary>
	private FontEditorControl()
	{
		InitializeComponent();
		textBoxFont.Tag = listBoxFont;
		listBoxFont.Tag = textBoxFont;
		textBoxFontStyle.Tag = listBoxFontStyle;
		listBoxFontStyle.Tag = textBoxFontStyle;
		textBoxSize.Tag = listBoxSize;
		listBoxSize.Tag = textBoxSize;
		LoadFontFamilies();
	}

	/// <summary>
	/// Takes the vertical-align visibility and comment mode from the dialog; the dialog reference
	/// is stored after the chained constructors finish.
	/// </summary>
	public FontEditorControl(FormatCells formatCells) : this(formatCells.IsRangeFormat, formatCells.IsCommentMode, false)
	{
		this.formatCells = formatCells;
	}

	public FontEditorControl(bool showVerticalAlign, bool isComment, bool hideAccountingUnderline = false) : this()
	{
		// Without vertical alignment the subscript and superscript boxes are hidden; LoadFontState
		// makes them visible again.
		if (!showVerticalAlign)
		{
			checkBoxSubscript.Visible = false;
			checkBoxSuperscript.Visible = false;
		}
		this.isComment = isComment;
		this.hideAccountingUnderline = hideAccountingUnderline;
	}

	/// <summary>
	/// Finds a style list entry by its FontStyle value and returns -1 when the list has no such
	/// entry. Every item must be a FontStyle/string tuple or the cast throws.
	/// </summary>
	private int GetFontStyleIndex(System.Drawing.FontStyle fontStyle)
	{
		for (int i = 0; i < listBoxFontStyle.Items.Count; i++)
		{
			Tuple<System.Drawing.FontStyle, string> tsItem = (Tuple<System.Drawing.FontStyle, string>)listBoxFontStyle.Items[i];

			if (tsItem.Item1 == fontStyle)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Same lookup by display text, used to match what the user typed in the style box; the match
	/// is exact and case-sensitive.
	/// </summary>
	private int GetFontStyleIndex(string text)
	{
		for (int i = 0; i < listBoxFontStyle.Items.Count; i++)
		{
			if (((Tuple<System.Drawing.FontStyle, string>)listBoxFontStyle.Items[i]).Item2 == text)
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Loads like LoadFont, then forces strikethrough into two-state mode, so an unset
	/// strikethrough shows as unchecked rather than indeterminate. The sub/superscript boxes are
	/// checked only when the font carries a vertical alignment.
	/// </summary>
	internal void LoadFontState(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Font font, bool? normalFont)
	{
		LoadFont(sheet, font, normalFont);
		checkBoxStrikethrough.ThreeState = false;
		checkBoxStrikethrough.Checked = font.IsSet(FontAttributes.Strikethrough) && font.Strikethrough;
		checkBoxSubscript.Visible = true;
		checkBoxSuperscript.Visible = true;
		if (font.IsSet(FontAttributes.VerticalAlign))
		{
			checkBoxSubscript.Checked = font.VerticalAlign == VerticalTextAlignment.Subscript;
			checkBoxSuperscript.Checked = font.VerticalAlign == VerticalTextAlignment.Superscript;
		}
	}

	/// <summary>
	/// Maps the spreadsheet font's bold and italic to a System.Drawing style; an attribute that is
	/// not set counts as off, so an empty font gives Regular.
	/// </summary>
	private System.Drawing.FontStyle GetFontStyle(GrapeCity.Spreadsheet.Font font)
	{
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if (font.IsSet(FontAttributes.Bold) && font.Bold)
			fontStyle |= System.Drawing.FontStyle.Bold;
		if (font.IsSet(FontAttributes.Italic) && font.Italic)
			fontStyle |= System.Drawing.FontStyle.Italic;
		return fontStyle;
	}

	public void LoadFont(GrapeCity.Spreadsheet.Worksheet sheet, GrapeCity.Spreadsheet.Font font, bool? normalFont)
	{
		// Must run first: it refills the underline combo and the style list that the lookups below
		// depend on.
		InitializeTexts();
		_sheet = sheet;
		GrapeCity.Spreadsheet.Workbook workbook = sheet.Workbook;
		panelColor.Attach(workbook);
		if (isComment)
			panelColor.GenerateStandardItems(ColorPicker.StandardColorSet.CommentFont);
		else
			panelColor.GenerateStandardItems(ColorPicker.StandardColorSet.Font);

		// InitializeTexts above has just refilled all 5 items, so the accounting underlines are at 3
		// and 4. Index 4 goes before index 3 so that the second removal still hits the intended
		// item.
		if (hideAccountingUnderline && comboBoxUnderline.Items.Count == UnderlineItemCount)
		{
			comboBoxUnderline.Items.RemoveAt(4);
			comboBoxUnderline.Items.RemoveAt(3);
		}

		// null means the selection mixes Normal and non-Normal fonts, shown as an indeterminate
		// third state.
		chkNormalFont.CheckState = normalFont.HasValue
			? (normalFont.Value ? CheckState.Checked : CheckState.Unchecked)
			: CheckState.Indeterminate;
		if (chkNormalFont.CheckState == CheckState.Indeterminate)
			chkNormalFont.ThreeState = true;

		checkBoxStrikethrough.Checked = font.Strikethrough;
		if (!font.IsSet(FontAttributes.Strikethrough))
		{
			checkBoxStrikethrough.CheckState = CheckState.Indeterminate;
			checkBoxStrikethrough.ThreeState = true;
		}

		int index;
		// A name missing from the installed family list still goes into the text box, but no list
		// entry is selected.
		if (font.IsSet(FontAttributes.Name))
		{
			index = string.IsNullOrEmpty(font.Name) ? -1 : listBoxFont.Items.IndexOf(font.Name);
			if (index > -1)
				listBoxFont.SelectedIndex = index;
			textBoxFont.Text = font.Name;
		}

		index = GetFontStyleIndex(GetFontStyle(font));
		if (index > -1)
		{
			listBoxFontStyle.SelectedIndex = index;
			textBoxFontStyle.Text = ((Tuple<System.Drawing.FontStyle, string>)listBoxFontStyle.SelectedItem).Item2;
		}

		if (font.IsSet(FontAttributes.Size))
		{
			string sizeText;
			// A zero size leaves the size box empty. Otherwise the size is matched as text against
			// the fixed list, e.g. 11 gives "11" at index 3, while 10.5 gives "10.5", which is
			// shown but selects nothing.
			if (font.Size == 0d)
			{
				sizeText = null;
			}
			else
			{
				sizeText = font.Size.ToString();
				index = listBoxSize.Items.IndexOf(sizeText);
				if (index > -1)
					listBoxSize.SelectedIndex = index;
			}
			textBoxSize.Text = sizeText;
		}

		// The enum value is used as the combo index, the inverse of GetUL, and is clamped to the
		// last item. For example, a value of 4 with the accounting items removed selects index 2.
		if (font.IsSet(FontAttributes.Underline))
			comboBoxUnderline.SelectedIndex = Math.Min((int)font.Underline, comboBoxUnderline.Items.Count - 1);
		else
			comboBoxUnderline.SelectedIndex = 0;

		if (font.IsSet(FontAttributes.Color))
			panelColor.Color = font.Color;

		panelPreview.Invalidate();
	}

	/// <summary>
	/// When true, RefreshUnderlineItems cuts the underline list down to None and Single.
	/// </summary>
	internal bool ShowVerticalEffects
	{
		get { return showVerticalEffects; }
		set { showVerticalEffects = value; }
	}

	/// <summary>
	/// Trims or extends the underline list to 2, 3 or 5 items for the current cell kind and keeps
	/// the selection in range. A null CurrentCellKind compares as the enum's default value.
	/// </summary>
	internal void RefreshUnderlineItems()
	{
		tableLayoutPanel1.Enabled = true;
		bool enableVertical = isComment || formatCells.CurrentCellKind.GetValueOrDefault() == FormatCells.CellKind.None;
		checkBoxSubscript.Enabled = enableVertical;
		checkBoxSuperscript.Enabled = enableVertical;

		// Example: a plain cell outside number-format mode wants 5 items; number-format mode or
		// another cell kind wants 3; ShowVerticalEffects wants 2.
		int wanted = ShowVerticalEffects ? 2 : (enableVertical && !formatCells.IsNumberFormatMode ? UnderlineItemCount : 3);
		int count = comboBoxUnderline.Items.Count;
		if (count != wanted)
		{
			int selectedIndex = comboBoxUnderline.SelectedIndex;
			// An empty list first gets None, Single and, unless only two are wanted, Double; the
			// branch below then adds the accounting items when five are wanted.
			if (count == 0)
			{
				comboBoxUnderline.Items.Add(underlineNone);
				comboBoxUnderline.Items.Add(underlineSingle);
				if (!ShowVerticalEffects)
					comboBoxUnderline.Items.Add(underlineDouble);
			}
			if (wanted < count)
			{
				// Removes from the end down to the wanted size, e.g. from 5 to 3 it removes index
				// 4 and then index 3.
				while (--count >= wanted)
					comboBoxUnderline.Items.RemoveAt(count);
			}
			else
			{
				// Growing from 2 needs Double before the accounting items; growing from 3 adds
				// only the accounting items.
				if (count == 2)
					comboBoxUnderline.Items.Add(underlineDouble);
				if (wanted == UnderlineItemCount)
				{
					comboBoxUnderline.Items.Add(underlineSingleAccounting);
					comboBoxUnderline.Items.Add(underlineDoubleAccounting);
				}
			}
			// Example: with index 4 selected and the list cut to 3 items, the selection moves to
			// index 2.
			selectedIndex = Math.Min(selectedIndex, comboBoxUnderline.Items.Count - 1);
			if (comboBoxUnderline.SelectedIndex != selectedIndex)
				comboBoxUnderline.SelectedIndex = selectedIndex;
		}
		chkNormalFont.Visible = formatCells.ShowNormalFont;
	}

	/// <summary>
	/// Call after loading: handlers attached earlier would turn LoadFont's own control updates into
	/// touched flags and Normal-font unchecks.
	/// </summary>
	internal void SubscribeEvents()
	{
		checkBoxSuperscript.CheckedChanged += strikethroughOrSuperOrSubscript_CheckedChanged;
		panelPreview.Paint += panelPreview_Paint;
		checkBoxStrikethrough.CheckedChanged += strikethroughOrSuperOrSubscript_CheckedChanged;
		textBoxFontStyle.TextChanged += textBoxBox_TextChanged;
		panelColor.ColorSelected += changeColor_ColorSelected;
		listBoxSize.SelectedIndexChanged += lstBox_SelectedIndexChanged;
		listBoxFont.SelectedIndexChanged += lstBox_SelectedIndexChanged;
		listBoxFontStyle.SelectedIndexChanged += lstBox_SelectedIndexChanged;
		comboBoxUnderline.SelectedIndexChanged += underlineBox_SelectedIndexChanged;
		chkNormalFont.CheckedChanged += chkNormalFont_CheckedChanged;
		checkBoxSubscript.CheckedChanged += strikethroughOrSuperOrSubscript_CheckedChanged;
		textBoxSize.TextChanged += textBoxBox_TextChanged;
		textBoxFont.TextChanged += textBoxBox_TextChanged;
		// Refreshes the dialog's recent colors whenever the color dropdown opens.
		if (formatCells != null)
			panelColor.DropDownShowing += formatCells.SyncRecentColors;
	}

	internal void UnsubscribeEvents()
	{
		checkBoxSuperscript.CheckedChanged -= strikethroughOrSuperOrSubscript_CheckedChanged;
		panelPreview.Paint -= panelPreview_Paint;
		checkBoxStrikethrough.CheckedChanged -= strikethroughOrSuperOrSubscript_CheckedChanged;
		textBoxFontStyle.TextChanged -= textBoxBox_TextChanged;
		panelColor.ColorSelected -= changeColor_ColorSelected;
		listBoxSize.SelectedIndexChanged -= lstBox_SelectedIndexChanged;
		listBoxFont.SelectedIndexChanged -= lstBox_SelectedIndexChanged;
		listBoxFontStyle.SelectedIndexChanged -= lstBox_SelectedIndexChanged;
		comboBoxUnderline.SelectedIndexChanged -= underlineBox_SelectedIndexChanged;
		chkNormalFont.CheckedChanged -= chkNormalFont_CheckedChanged;
		checkBoxSubscript.CheckedChanged -= strikethroughOrSuperOrSubscript_CheckedChanged;
		textBoxSize.TextChanged -= textBoxBox_TextChanged;
	}

	/// <summary>
	/// Fills every caption and item string from the localizer, with the FormatCells resources as
	/// fallbacks, and rebuilds the underline combo with all five items and the style list with four
	/// tuples in Regular, Italic, Bold, Bold Italic order.
	/// </summary>
	private void InitializeTexts()
	{
		Form form = formatCells;
		FarPoint.MultilingualResourcesManager res = new FarPoint.MultilingualResourcesManager(typeof(FormatCells));
		Localizer localizer = Localizer.Instance;
		labelFont.Text = localizer.GetLocalizedText(form, "FontEditor.Font", res.GetString("lblFont.Text"));
		labelStatus.Text = localizer.GetLocalizedText(form, "FontEditor.FontInformations", res.GetString("lblStatus.Text"));
		groupBoxPreview.Text = localizer.GetLocalizedText(form, "FontEditor.Preview", res.GetString("gpbPreview.Text"));
		labelFontStyle.Text = localizer.GetLocalizedText(form, "FontEditor.FontStyle", res.GetString("lblFontStyle.Text"));
		groupBoxEffects.Text = localizer.GetLocalizedText(form, "FontEditor.Effects", res.GetString("gpbEffects.Text"));
		checkBoxSuperscript.Text = localizer.GetLocalizedText(form, "FontEditor.Effects.Superscript", res.GetString("chkSuperscript.Text"));
		checkBoxStrikethrough.Text = localizer.GetLocalizedText(form, "FontEditor.Effects.Strikethrough", res.GetString("chkStrikethrough.Text"));
		checkBoxSubscript.Text = localizer.GetLocalizedText(form, "FontEditor.Effects.Subcript", res.GetString("chkSubcript.Text"));
		labelColor.Text = localizer.GetLocalizedText(form, "FontEditor.Color", res.GetString("lblColor.Text"));
		labelSize.Text = localizer.GetLocalizedText(form, "FontEditor.Size", res.GetString("lblSize.Text"));
		labelUnderline.Text = localizer.GetLocalizedText(form, "FontEditor.Underline", res.GetString("lblUnderline.Text"));
		chkNormalFont.Text = localizer.GetLocalizedText(form, "FontEditor.NormalFont", res.GetString("chkNormalFont.Text"));
		fontStyleRegular = localizer.GetLocalizedText(form, "FontEditor.FontStyle.Regular", res.GetString("lstFontStyle.Items"));
		fontStyleItalic = localizer.GetLocalizedText(form, "FontEditor.FontStyle.Italic", res.GetString("lstFontStyle.Items1"));
		fontStyleBold = localizer.GetLocalizedText(form, "FontEditor.FontStyle.Bold", res.GetString("lstFontStyle.Items2"));
		fontStyleBoldItalic = localizer.GetLocalizedText(form, "FontEditor.FontStyle.BoldItalic", res.GetString("lstFontStyle.Items3"));
		underlineNone = localizer.GetLocalizedText(form, "FontEditor.Underline.None", res.GetString("cmbUnderline.Items"));
		underlineSingle = localizer.GetLocalizedText(form, "FontEditor.Underline.Single", res.GetString("cmbUnderline.Items1"));
		underlineDouble = localizer.GetLocalizedText(form, "FontEditor.Underline.Double", res.GetString("cmbUnderline.Items2"));
		underlineSingleAccounting = localizer.GetLocalizedText(form, "FontEditor.Underline.SingleAccounting", res.GetString("cmbUnderline.Items3"));
		underlineDoubleAccounting = localizer.GetLocalizedText(form, "FontEditor.Underline.DoubleAccounting", res.GetString("cmbUnderline.Items4"));
		comboBoxUnderline.Items.Clear();
		comboBoxUnderline.Items.AddRange(new object[] { underlineNone, underlineSingle, underlineDouble, underlineSingleAccounting, underlineDoubleAccounting });
		// The style list shows Item2, the localized name, while Item1 holds the FontStyle used for
		// lookups.
		listBoxFontStyle.ValueMember = "Item1";
		listBoxFontStyle.DisplayMember = "Item2";
		listBoxFontStyle.Items.Clear();
		listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(System.Drawing.FontStyle.Regular, fontStyleRegular));
		listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(System.Drawing.FontStyle.Italic, fontStyleItalic));
		listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(System.Drawing.FontStyle.Bold, fontStyleBold));
		listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, fontStyleBoldItalic));
	}

	/// <summary>
	/// Fills the font list with every installed family name in enumeration order; LoadFont and the
	/// Normal-font reset search it with IndexOf.
	/// </summary>
	private void LoadFontFamilies()
	{
		foreach (FontFamily family in FontFamily.Families)
		{
			listBoxFont.Items.Add(family.Name);
		}
	}

	/// <summary>
	/// Masking with KeyCode drops modifier keys, so when NeedProcessKey accepts the key for the
	/// active control, C with any modifiers opens the color dropdown and the key is consumed.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		if (GrapeCity.Spreadsheet.DataVisualization.InputFormulaForm.NeedProcessKey(keyData, ActiveControl))
		{
			Keys key = keyData & Keys.KeyCode;
			if (key == Keys.C)
			{
				panelColor.ShowDropDown();
				return true;
			}
		}

		return base.ProcessCmdKey(ref msg, keyData);
	}

	private void textBoxBox_TextChanged(object sender, EventArgs e)
	{
		CheckNormalFont();
		if (changing)
		{
			changing = false;
		}
		else
		{
			changing = true;
			TextBox textBox = (TextBox)sender;
			ListBox listBox = (ListBox)textBox.Tag;
			// Style text is matched against display names, other boxes against the list strings;
			// typing "12" in the size box selects index 4, and unmatched text clears the list
			// selection.
			int idx = listBox == listBoxFontStyle ? GetFontStyleIndex(textBox.Text) : listBox.Items.IndexOf(textBox.Text);
			if (idx >= 0)
				listBox.SelectedIndex = idx;
			else
				listBox.ClearSelected();
			if (textBox == textBoxFont)
				selectFont = true;
			else if (textBox == textBoxFontStyle)
				selectFontStyle = true;
			else if (textBox == textBoxSize)
				selectSize = true;
			changing = false;
			this.panelPreview.Invalidate();
		}
	}

	/// <summary>
	/// Any user edit takes the page out of Normal-font mode unless the edit comes from the
	/// Normal-font reset itself.
	/// </summary>
	private void CheckNormalFont()
	{
		if (resetingNormalFont == false)
		{
			if (chkNormalFont.CheckState == CheckState.Checked)
			{
				chkNormalFont.CheckState = CheckState.Unchecked;
			}
		}
	}

	/// <summary>
	/// Any change of the box, including unchecking, marks Normal as touched; only checking copies
	/// the Normal style into the controls.
	/// </summary>
	private void chkNormalFont_CheckedChanged(object sender, EventArgs e)
	{
		selectNormal = true;

		StyleFormat style = _sheet.Workbook.Styles.NormalStyle;
		
		if (sender == chkNormalFont && this.chkNormalFont.CheckState == CheckState.Checked)
		{
			resetingNormalFont = true;

			// A size or name that is not in its list gives IndexOf -1, which clears the selection;
			// the text boxes are set afterwards so they still hold the exact values.
			this.listBoxSize.SelectedIndex = this.listBoxSize.Items.IndexOf(style.Font.Size.ToString());
			int styleIndex = GetFontStyleIndex(GetFontStyle(style.Font));
			// A style missing from the list (-1) falls back to the first entry.
			this.listBoxFontStyle.SelectedIndex = styleIndex > 0? styleIndex: 0;
			this.listBoxFont.SelectedIndex = this.listBoxFont.Items.IndexOf(style.Font.Name);
			this.comboBoxUnderline.SelectedIndex = (int)style.Font.Underline;
			this.checkBoxSubscript.CheckState = CheckState.Unchecked;
			this.checkBoxSuperscript.CheckState = CheckState.Unchecked;
			this.checkBoxStrikethrough.Checked = style.Font.Strikethrough;
			this.panelColor.Color = style.Font.Color;
			this.textBoxSize.Text = style.Font.Size.ToString();
			this.textBoxFont.Text = style.Font.Name;
			
			resetingNormalFont = false;
			panelPreview.Invalidate();
		}
	}

	/// <summary>
	/// Copies the selected list item into the paired text box; the text box handler it triggers
	/// sees changing set and only clears it.
	/// </summary>
	private void lstBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (changing)
		{
			changing = false;
			return;
		}
		changing = true;

		ListBox listBox = (ListBox)sender;
		TextBox textBox = (TextBox)listBox.Tag;

		if (listBox == listBoxFont)
			selectFont = true;
		else if (listBox == listBoxFontStyle)
			selectFontStyle = true;
		else if (listBox == listBoxSize)
			selectSize = true;

		object selectedItem = listBox.SelectedItem;
		if (selectedItem != null)
		{
			string text;

			if (selectedItem is Tuple<System.Drawing.FontStyle, string> tmp)
			{
				text = tmp.Item2;
			}
			else
			{ 
				text = listBox.SelectedItem.ToString();

			}
			if (text != textBox.Text)
			{
				textBox.Text = text;

				// A new font family rebuilds the style list from the styles that family supports,
				// ignoring strikeout and underline bits, then tries to reselect the style that was
				// selected before.
				if (listBox == listBoxFont)
				{
					try
					{
						int curFontStyleIndex = listBoxFontStyle.SelectedIndex;
						System.Drawing.FontStyle curFontStyle = curFontStyleIndex >= 0 ? ((Tuple<System.Drawing.FontStyle, string>)listBoxFontStyle.SelectedItem).Item1 : System.Drawing.FontStyle.Regular;
						FontFamily fontFamily = new FontFamily(textBox.Text);
						listBoxFontStyle.Items.Clear();
						System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
						foreach (System.Drawing.FontStyle curStyle in Enum.GetValues(typeof(System.Drawing.FontStyle)))
						{
							style = curStyle & ~System.Drawing.FontStyle.Strikeout;
							style &= ~System.Drawing.FontStyle.Underline;
							if (fontFamily.IsStyleAvailable(style))
							{
								if (GetFontStyleIndex(style) == -1)
									listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(style, style.ToString()));
							}
						}
						style = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
						if (fontFamily.IsStyleAvailable(style))
						{
							if (GetFontStyleIndex(style) == -1)
								listBoxFontStyle.Items.Add(new Tuple<System.Drawing.FontStyle, string>(style, fontStyleBoldItalic));
						}
						// Restores the earlier style by its value. This only works if the rebuilt
						// list still contains that style.
						int restoredFontStyleIndex = curFontStyleIndex >= 0 ? GetFontStyleIndex(curFontStyle) : -1;
						if (restoredFontStyleIndex >= 0)
							listBoxFontStyle.SelectedIndex = restoredFontStyleIndex;
					}
					catch { }
				}

				changing = false;
				CheckNormalFont();
				panelPreview.Invalidate();
			}
		}
		changing = false;

	}

	/// <summary>
	/// Repeated events for the same index are ignored. Choosing None (index 0) leaves Normal font
	/// checked, while any other underline unchecks it.
	/// </summary>
	private void underlineBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (lastUnderlineIndex == comboBoxUnderline.SelectedIndex)
		{
			return;
		}

		selectUnderline = true;

		lastUnderlineIndex = comboBoxUnderline.SelectedIndex;
		if (comboBoxUnderline.SelectedIndex != 0)
		{
			CheckNormalFont();
		}

		panelPreview.Invalidate();
	}

	/// <summary>
	/// Draws the current font's name in that font, centered in the panel, with a horizontal line at
	/// the text baseline on each side of it.
	/// </summary>
	private void panelPreview_Paint(object sender, PaintEventArgs e)
	{
		// Outside number-format mode an empty font name draws nothing.
		if (formatCells != null && !formatCells.IsNumberFormatMode && string.IsNullOrEmpty(textBoxFont.Text))
			return;

		if (cellType == null)
		{
			cellType = new FarPoint.Win.Spread.CellType.UniversalCellType();	
		}

		if (CellAccessor == null)
		{
			// Built once from the sheet's view and reused by later repaints for the painter's
			// sheet and scale mode.
			CellAccessor = new PreviewSpread(((SpreadWorksheet2)_sheet).SheetView.RalraNo, false);
		}

		GrapeCity.Spreadsheet.Workbook workbook = _sheet.Workbook;
		SpreadWindowGraphics graphics = new SpreadWindowGraphics(e.Graphics, 0);
		SpreadCellPainter context = new SpreadCellPainter(graphics, e.Graphics, CellAccessor.ActiveSheet, CellAccessor.SpreadScaleMode == FarPoint.Win.Spread.ScaleMode.ZoomDpiSupport, null, false);

		// Example at a 1.5 scale factor: 14 becomes 21 pixels.
		int space = (int)(PreviewSpace * DPIUtils.ScaleFactor);
		int rectX, rectY;


		CfExecutedResult cfResult = CfExecutedResult.Empty;


		ref StyleFormat style = ref cfResult.Format;

		FormatOptions sfmOptions = default(FormatOptions);
		GrapeCity.Native.WindowsGraphics.TextPaintingData paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Empty; // use to get size of text which will display 


		GrapeCity.Native.TextFormatFlags flags = GrapeCity.Native.TextFormatFlags.SingleLine;
		GrapeCity.Spreadsheet.Alignment alignment = default(GrapeCity.Spreadsheet.Alignment);
		alignment.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Center;
		alignment.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Center;
		style.Alignment = alignment;

		var fontResult = BuildFont();
		paintingData.Font = style.Font = fontResult;

		// The preview text is the font name itself, run through the style's formatter only to
		// measure it.
		string strText = paintingData.Font.Name;
		FormatResult formatResult = style.GetFormatter(workbook, workbook.WorkbookSet.Culture).Format(strText, sfmOptions);

		Rectangle r = panelPreview.ClientRectangle;
		Size viewportSize = r.Size;
		GrapeCity.Drawing.SizeInt sizeToMeasureText = new GrapeCity.Drawing.SizeInt(viewportSize.Width, viewportSize.Height);
		sizeToMeasureText = graphics.MeasureText(workbook, ref formatResult, sizeToMeasureText, ref paintingData,
			flags);

		GrapeCity.Native.WindowsFont windowsFont = graphics.GetWindowsFont(paintingData.Font, 0, true);
		GrapeCity.Native.OUTLINETEXTMETRIC outlineTextMetric = windowsFont.GetOutlineTextMetric();
		int emAscent = outlineTextMetric.otmAscent;
		int emDescent = outlineTextMetric.otmDescent;

		// Centers a box of text width plus space: with a 200-pixel panel, 80-pixel text and space
		// 14, rectX is 53 and the box spans 53 to 147.
		rectX = (r.Width - sizeToMeasureText.Width - space) / 2;
		// Vertically centers a height of emAscent minus emDescent, so rectY + emAscent is the
		// baseline the two lines are drawn on.
		rectY = (r.Height - (emAscent - emDescent)) / 2;


		GrapeCity.Spreadsheet.RichText richText = new GrapeCity.Spreadsheet.RichText(strText);
		richText.Format(fontResult);

		cellType.PaintContent(context, new Rectangle(rectX, r.Y, sizeToMeasureText.Width + space, viewportSize.Height), richText, ref cfResult);
		// The left line stops space/2 short of the box and the right line starts at the box's
		// right edge; with the numbers above they cover 0 to 46 and 147 to the panel edge.
		e.Graphics.DrawLine(Pens.Black, 0, rectY + emAscent, rectX - space / 2, rectY + emAscent);
		e.Graphics.DrawLine(Pens.Black, rectX + sizeToMeasureText.Width + space, rectY + emAscent, r.Right, rectY + emAscent);
		graphics.Dispose();
	}


	/// <summary>
	/// Superscript and subscript exclude each other: checking one unchecks the other, and that
	/// change raises this handler again for the other box and sets its touched flag too.
	/// </summary>
	private void strikethroughOrSuperOrSubscript_CheckedChanged(object sender, EventArgs e)
	{
		if (sender == checkBoxSuperscript)
		{
			selectSuperscript = true;

			if (checkBoxSuperscript.CheckState == CheckState.Checked)
				checkBoxSubscript.Checked = false;
		}
		else if (sender == checkBoxSubscript)
		{
			selectSubcript = true;

			if (checkBoxSubscript.CheckState == CheckState.Checked)
				checkBoxSuperscript.Checked = false;
		}
		else if (sender == checkBoxStrikethrough)
			selectStrikethrough = true;

		CheckNormalFont();

		panelPreview.Invalidate();
	}

	/// <summary>
	/// Records the chosen color as recent and pushes the recent list to the dialog's Spread
	/// palette.
	/// </summary>
	private void changeColor_ColorSelected(object sender, QueryValueEventArgs e)
	{
		panelColor.AddRecentSelectedColor((GrapeCity.Spreadsheet.Color)e.Result);

		if (formatCells != null)
			formatCells.Spread.ColorPalette = panelColor.RecentColors;
		selectColor = true;
		CheckNormalFont();

		panelPreview.Invalidate();
	}

	/// <summary>
	/// Maps a combo index to an underline style; any index outside 0 to 4, including -1, gives
	/// None.
	/// </summary>
	private UnderlineStyle GetUL(int index)
	{
		switch (index)
		{
			case 0: return UnderlineStyle.None;
			case 1: return UnderlineStyle.Single;
			case 2: return UnderlineStyle.Double;
			case 3: return UnderlineStyle.SingleAccounting;
			case 4: return UnderlineStyle.DoubleAccounting;
		}
		return UnderlineStyle.None;
	}

	/// <summary>
	/// Rejects style text that matches no style list entry: it focuses the box, shows a warning and
	/// returns false. An empty box passes.
	/// </summary>
	internal bool ValidateFontStyle()
	{
		if (!string.IsNullOrEmpty(textBoxFontStyle.Text)
			&& ((ListBox)textBoxFontStyle.Tag).SelectedIndex == -1)
		{
			textBoxFontStyle.Focus();
			Form form = FindForm();
			MessageBox.Show(
				Localizer.Instance.GetLocalizedText(form, "FontStyleNotExist", resources.GetString("IsFontStyleNotExist")),
				"Spread",
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Builds a complete font from the controls; an empty name or style box, or a size that does
	/// not parse, falls back to the workbook's Normal style.
	/// </summary>
	internal GrapeCity.Spreadsheet.Font BuildFont()
	{
		GrapeCity.Spreadsheet.Font fontData = default(GrapeCity.Spreadsheet.Font);

		StyleFormat style = _sheet.Workbook.Styles.NormalStyle;

		fontData.Name = String.IsNullOrEmpty(textBoxFont.Text) ? style.Font.Name : textBoxFont.Text;

		if (string.IsNullOrEmpty(textBoxFontStyle.Text))
		{
			fontData.Style = style.Font.Style;
		}
		else
		{
			// Text that matches none of the four localized names falls through as Regular.
			GrapeCity.Spreadsheet.FontStyle fs = GrapeCity.Spreadsheet.FontStyle.Regular;
			if (textBoxFontStyle.Text == fontStyleRegular)
				fs = GrapeCity.Spreadsheet.FontStyle.Regular;
			else if (textBoxFontStyle.Text == fontStyleItalic)
				fs = GrapeCity.Spreadsheet.FontStyle.Italic;
			else if (textBoxFontStyle.Text == fontStyleBold)
				fs = GrapeCity.Spreadsheet.FontStyle.Bold;
			else if (textBoxFontStyle.Text == fontStyleBoldItalic)
				fs = GrapeCity.Spreadsheet.FontStyle.Bold | GrapeCity.Spreadsheet.FontStyle.Italic;
			fontData.Style = fs;
		}

		double sizeValue = style.Font.Size;
		// TryParse sets its out value to 0 on failure, overwriting the value set above, so the
		// Normal size is assigned again here.
		if (!double.TryParse(textBoxSize.Text, out sizeValue))
		{
			sizeValue = style.Font.Size;
		}
		fontData.Size = sizeValue;
		// With no underline selected, the underline is left at its default.
		if (this.comboBoxUnderline.SelectedIndex != -1)
			fontData.Underline = GetUL(this.comboBoxUnderline.SelectedIndex);
		fontData.Color = panelColor.Color;
		
		// An indeterminate strikethrough leaves the field at its default.
		if (checkBoxStrikethrough.CheckState == CheckState.Checked || checkBoxStrikethrough.CheckState == CheckState.Unchecked)
		{
			if (checkBoxStrikethrough.CheckState == CheckState.Checked)
			{
				fontData.Strikethrough = true;
			}
			else if (checkBoxStrikethrough.CheckState == CheckState.Unchecked)
			{
				fontData.Strikethrough = false;
			}
		}
		// Superscript wins if both boxes are checked; with neither checked the alignment is
		// Baseline.
		if (this.checkBoxSuperscript.Checked)
			fontData.VerticalAlign = VerticalTextAlignment.Superscript;
		else if (this.checkBoxSubscript.Checked)
			fontData.VerticalAlign = VerticalTextAlignment.Subscript;
		else
			fontData.VerticalAlign = VerticalTextAlignment.Baseline;
		return fontData;
	}

	/// <summary>
	/// True when any touched flag is set.
	/// </summary>
	internal bool HasChanges()
	{
		return selectNormal || selectFont || selectFontStyle || selectSize || selectUnderline || selectColor || selectStrikethrough || selectSubcript || selectSuperscript;
	}

	/// <summary>
	/// Returns true without touching style when the control is not nested two levels deep. A failed
	/// style validation returns false and leaves style unchanged.
	/// </summary>
	internal bool TryApplyFont(ref StyleFormat style)
	{
		if (Parent.Parent == null)
		{
			return true;
		}
		if (!ValidateFontStyle())
			return false;

		style.Font = GetFont();
		return true;
	}

	/// <summary>
	/// With Normal font checked, returns the Normal style font if that box was touched, or an empty
	/// font if not. Otherwise starts from an empty font and copies in only the attributes the user
	/// touched, skipping name, style and size when their boxes are empty.
	/// </summary>
	private GrapeCity.Spreadsheet.Font GetFont()
	{
		GrapeCity.Spreadsheet.Font fontResult = GrapeCity.Spreadsheet.Font.Empty;

		if (chkNormalFont.CheckState == CheckState.Checked)
		{
			if (selectNormal)
			{
				StyleFormat style = _sheet.Workbook.Styles.NormalStyle;
				return style.Font;
			}
			return fontResult;
		}

		GrapeCity.Spreadsheet.Font fontData = BuildFont();

		if (selectFont && !String.IsNullOrEmpty(textBoxFont.Text))
		{
			fontResult.Name = fontData.Name;
		}

		if (selectFontStyle && !String.IsNullOrEmpty(textBoxFontStyle.Text))
		{
			fontResult.Style = fontData.Style;
		}

		if (selectSize && !String.IsNullOrEmpty(textBoxSize.Text))
		{
			fontResult.Size = fontData.Size;
		}

		if (selectUnderline)
		{
			fontResult.Underline = fontData.Underline;
		}

		if (selectColor)
		{
			fontResult.Color = fontData.Color;
		}

		if (selectStrikethrough)
		{
			fontResult.Strikethrough = fontData.Strikethrough;
		}

		if (selectSuperscript || selectSubcript)
		{
			fontResult.VerticalAlign = fontData.VerticalAlign;
		}

		return fontResult;
	}

	/// <summary>
	/// Enables or disables the font name label, list and text box together.
	/// </summary>
	internal void SetFontEnabled(bool enabled)
	{
		labelFont.Enabled = enabled;
		listBoxFont.Enabled = enabled;
		textBoxFont.Enabled = enabled;
	}

	/// <summary>
	/// Enables or disables the size label, list and text box together.
	/// </summary>
	internal void SetSizeEnabled(bool enabled)
	{
		labelSize.Enabled = enabled;
		listBoxSize.Enabled = enabled;
		textBoxSize.Enabled = enabled;
	}

	#region IValidate Members

	public bool ValidateData()
	{
		return ValidateFontStyle();
	}

	#endregion

	/// <summary>
	/// Stores the touched-attributes font from GetFont as the shape's data; the shape must be a
	/// DrawingObject or the cast throws.
	/// </summary>
	public void AcceptData(GrapeCity.Spreadsheet.Drawing.IShape shape)
	{
		((GrapeCity.Spreadsheet.Drawing.DrawingObject)shape).Data = this.GetFont();
	}

	public void AcceptData(GrapeCity.Spreadsheet.Commands.FormatControlCommand command)
	{
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout: a 3-column table split 42/29/29 percent with 7 rows, the last filling
	/// what is left; the size list is fixed at 8 to 72 points, and the underline combo is
	/// drop-down-list only, so only listed items can be picked.
	/// </summary>
	private void InitializeComponent()
	{
		this.tblEffects = new TableLayoutPanel();
		this.tableLayoutPanel1 = new TableLayoutPanel();
		this.labelFont = new Label();
		this.labelStatus = new Label();
		this.textBoxFont = new TextBox();
		this.groupBoxPreview = new GroupBox();
		this.panelPreview = new Panel();
		this.labelFontStyle = new Label();
		this.groupBoxEffects = new GroupBox();
		this.checkBoxSuperscript = new CheckBox();
		this.checkBoxStrikethrough = new CheckBox();
		this.textBoxFontStyle = new TextBox();
		this.labelColor = new Label();
		this.panelColor = new ColorPicker();
		this.labelSize = new Label();
		this.textBoxSize = new TextBox();
		this.listBoxSize = new ListBox();
		this.listBoxFont = new ListBox();
		this.listBoxFontStyle = new ListBox();
		this.labelUnderline = new Label();
		this.comboBoxUnderline = new ComboBox();
		this.chkNormalFont = new CheckBox();
		this.checkBoxSubscript = new CheckBox();
		this.tblEffects.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		this.groupBoxPreview.SuspendLayout();
		this.groupBoxEffects.SuspendLayout();
		this.SuspendLayout();
		// 
		// tableLayoutPanel1
		// 
		this.tableLayoutPanel1.ColumnCount = 3;
		this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42F));
		this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29F));
		this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29F));
		this.tableLayoutPanel1.Controls.Add(this.labelFont, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.labelStatus, 0, 6);
		this.tableLayoutPanel1.Controls.Add(this.textBoxFont, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.groupBoxPreview, 1, 5);
		this.tableLayoutPanel1.Controls.Add(this.labelFontStyle, 1, 0);
		this.tableLayoutPanel1.Controls.Add(this.groupBoxEffects, 0, 5);
		this.tableLayoutPanel1.Controls.Add(this.textBoxFontStyle, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.labelColor, 1, 3);
		this.tableLayoutPanel1.Controls.Add(this.panelColor, 1, 4);
		this.tableLayoutPanel1.Controls.Add(this.labelSize, 2, 0);
		this.tableLayoutPanel1.Controls.Add(this.textBoxSize, 2, 1);
		this.tableLayoutPanel1.Controls.Add(this.listBoxSize, 2, 2);
		this.tableLayoutPanel1.Controls.Add(this.listBoxFont, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.listBoxFontStyle, 1, 2);
		this.tableLayoutPanel1.Controls.Add(this.labelUnderline, 0, 3);
		this.tableLayoutPanel1.Controls.Add(this.comboBoxUnderline, 0, 4);
		this.tableLayoutPanel1.Controls.Add(this.chkNormalFont, 2, 4);
		this.tableLayoutPanel1.Dock = DockStyle.Fill;
		this.tableLayoutPanel1.Location = new Point(0, 0);
		this.tableLayoutPanel1.Margin = new Padding(0);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.tableLayoutPanel1.RowCount = 7;
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
		this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		this.tableLayoutPanel1.Size = new Size(493, 323);
		this.tableLayoutPanel1.TabIndex = 16;
		this.tableLayoutPanel1.Padding = new Padding(0);
		// 
		// labelFont
		// 
		this.labelFont.AutoSize = true;
		this.labelFont.Dock = DockStyle.Left;
		this.labelFont.Location = new Point(3, 0);
		this.labelFont.Name = "labelFont";
		this.labelFont.Size = new Size(31, 13);
		this.labelFont.TabIndex = 0;
		this.labelFont.Text = "&Font:";
		this.labelFont.TextAlign = ContentAlignment.BottomLeft;
		this.labelFont.Margin = new Padding(0, 3, 3, 3);
		// 
		// labelStatus
		// 
		this.labelStatus.AutoSize = true;
		this.tableLayoutPanel1.SetColumnSpan(this.labelStatus, 3);
		this.labelStatus.Dock = DockStyle.Fill;
		this.labelStatus.Location = new Point(3, 257);
		this.labelStatus.Name = "labelStatus";
		this.labelStatus.Size = new Size(487, 66);
		this.labelStatus.TabIndex = 13;
		this.labelStatus.Text = "This is a TrueType font. The same font will be used on both your printer and your screen.";
		this.labelStatus.Margin = new Padding(0, 3, 3, 3);
		// 
		// textBoxFont
		// 
		this.textBoxFont.Dock = DockStyle.Fill;
		this.textBoxFont.Location = new Point(3, 16);
		this.textBoxFont.Name = "textBoxFont";
		this.textBoxFont.Size = new Size(270, 20);
		this.textBoxFont.TabIndex = 1;
		this.textBoxFont.Margin = new Padding(3, 0, 3, 0);
		// 
		// groupBoxPreview
		// 
		this.tableLayoutPanel1.SetColumnSpan(this.groupBoxPreview, 2);
		this.groupBoxPreview.Controls.Add(this.panelPreview);
		this.groupBoxPreview.Dock = DockStyle.Top;
		this.groupBoxPreview.Name = "groupBoxPreview";
		this.groupBoxPreview.TabIndex = 10;
		this.groupBoxPreview.TabStop = false;
		this.groupBoxPreview.Text = "Preview";
		this.groupBoxPreview.Padding = new Padding(8, 6, 8, 6);
		// 
		// panelPreview
		// 
		this.panelPreview.BorderStyle = BorderStyle.FixedSingle;
		this.panelPreview.Location = new Point(6, 19);
		this.panelPreview.Name = "panelPreview";
		this.panelPreview.Size = new Size(199, 50);
		this.panelPreview.Dock = DockStyle.Fill;
		this.panelPreview.TabIndex = 0;
		// 
		// labelFontStyle
		// 
		this.labelFontStyle.AutoSize = true;
		this.labelFontStyle.Dock = DockStyle.Left;
		this.labelFontStyle.Location = new Point(279, 0);
		this.labelFontStyle.Name = "labelFontStyle";
		this.labelFontStyle.Size = new Size(55, 13);
		this.labelFontStyle.TabIndex = 3;
		this.labelFontStyle.Text = "F&ont style:";
		this.labelFontStyle.Margin = new Padding(0, 3, 3, 3);
		this.labelFontStyle.TextAlign = ContentAlignment.BottomLeft;
		// 
		// tblEffects
		// 
		this.tblEffects.AutoSize = true;
		this.tblEffects.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tblEffects.ColumnCount = 1;
		this.tblEffects.ColumnStyles.Add(new ColumnStyle());
		this.tblEffects.Controls.Add(this.checkBoxStrikethrough, 0, 0);
		this.tblEffects.Controls.Add(this.checkBoxSuperscript, 0, 1);
		this.tblEffects.Controls.Add(this.checkBoxSubscript, 0, 2);
		this.tblEffects.Dock = DockStyle.Fill;
		this.tblEffects.Name = "tblEffects";
		this.tblEffects.RowCount = 3;
		this.tblEffects.RowStyles.Add(new RowStyle());
		this.tblEffects.RowStyles.Add(new RowStyle());
		this.tblEffects.RowStyles.Add(new RowStyle());
		this.tblEffects.TabIndex = 16;
		this.tblEffects.Padding = new Padding(0);
		// 
		// groupBoxEffects
		// 
		this.groupBoxEffects.Controls.Add(this.tblEffects);
		this.groupBoxEffects.Dock = DockStyle.Fill;
		this.groupBoxEffects.Name = "groupBoxEffects";
		this.groupBoxEffects.AutoSize = true;
		this.groupBoxEffects.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.groupBoxEffects.TabIndex = 9;
		this.groupBoxEffects.TabStop = false;
		this.groupBoxEffects.Text = "Effects";
		// 
		// checkBoxSuperscript
		// 
		this.checkBoxSuperscript.AutoSize = true;
		this.checkBoxSuperscript.Location = new Point(6, 40);
		this.checkBoxSuperscript.Name = "checkBoxUnderline";
		this.checkBoxSuperscript.Margin = new Padding(3, 1, 3, 1);
		this.checkBoxSuperscript.TabIndex = 1;
		this.checkBoxSuperscript.Text = "Sup&erscript";
		this.checkBoxSuperscript.UseVisualStyleBackColor = true;
		// 
		// checkBoxStrikethrough
		// 
		this.checkBoxStrikethrough.AutoSize = true;
		this.checkBoxStrikethrough.Location = new Point(6, 19);
		this.checkBoxStrikethrough.Name = "checkBoxStrikethrough";
		this.checkBoxStrikethrough.Margin = new Padding(3, 1, 3, 1);
		this.checkBoxStrikethrough.TabIndex = 0;
		this.checkBoxStrikethrough.Text = "Stri&kethrough";
		this.checkBoxStrikethrough.UseVisualStyleBackColor = true;
		// 
		// textBoxFontStyle
		// 
		this.textBoxFontStyle.Dock = DockStyle.Fill;
		this.textBoxFontStyle.Location = new Point(279, 16);
		this.textBoxFontStyle.Name = "textBoxFontStyle";
		this.textBoxFontStyle.Size = new Size(112, 20);
		this.textBoxFontStyle.Margin = new Padding(3, 0, 3, 0);
		this.textBoxFontStyle.TabIndex = 4;
		// 
		// labelColor
		// 
		this.labelColor.AutoSize = true;
		this.labelColor.Dock = DockStyle.Left;
		this.labelColor.Location = new Point(279, 136);
		this.labelColor.Name = "labelColor";
		this.labelColor.Size = new Size(34, 13);
		this.labelColor.TabIndex = 11;
		this.labelColor.Text = "&Color:";
		this.labelColor.TextAlign = ContentAlignment.BottomLeft;
		this.labelColor.Margin = new Padding(0, 0, 0, 0);
		// 
		// panelColor
		// 
		this.panelColor.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		this.panelColor.Location = new Point(279, 152);
		this.panelColor.Name = "cmbBoxColor";
		this.panelColor.Size = new Size(112, 21);
		this.panelColor.TabIndex = 12;
		// 
		// labelSize
		// 
		this.labelSize.AutoSize = true;
		this.labelSize.Dock = DockStyle.Left;
		this.labelSize.Location = new Point(397, 0);
		this.labelSize.Name = "labelSize";
		this.labelSize.Size = new Size(30, 13);
		this.labelSize.TabIndex = 6;
		this.labelSize.Text = "&Size:";
		this.labelSize.TextAlign = ContentAlignment.BottomLeft;
		this.labelSize.Margin = new Padding(0, 3, 3, 3);
		// 
		// textBoxSize
		// 
		this.textBoxSize.Dock = DockStyle.Fill;
		this.textBoxSize.Location = new Point(397, 16);
		this.textBoxSize.Name = "textBoxSize";
		this.textBoxSize.Size = new Size(93, 20);
		this.textBoxSize.TabIndex = 7;
		this.textBoxSize.Margin = new Padding(3, 0, 3, 0);
		// 
		// listBoxSize
		// 
		this.listBoxSize.Dock = DockStyle.Fill;
		this.listBoxSize.FormattingEnabled = true;
		this.listBoxSize.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
		this.listBoxSize.Location = new Point(397, 42);
		this.listBoxSize.Name = "listBoxSize";
		this.listBoxSize.Size = new Size(93, 91);
		this.listBoxSize.Margin = new Padding(3, 0, 3, 0);
		this.listBoxSize.TabIndex = 8;
		// 
		// listBoxFont
		// 
		this.listBoxFont.Dock = DockStyle.Fill;
		this.listBoxFont.FormattingEnabled = true;
		this.listBoxFont.Location = new Point(3, 42);
		this.listBoxFont.Name = "listBoxFont";
		this.listBoxFont.Size = new Size(270, 91);
		this.listBoxFont.TabIndex = 2;
		this.listBoxFont.Margin = new Padding(3, 0, 3, 0);
		// 
		// listBoxFontStyle
		// 
		this.listBoxFontStyle.Dock = DockStyle.Fill;
		this.listBoxFontStyle.FormattingEnabled = true;
		this.listBoxFontStyle.Location = new Point(279, 42);
		this.listBoxFontStyle.Name = "listBoxFontStyle";
		this.listBoxFontStyle.Size = new Size(112, 91);
		this.listBoxFontStyle.TabIndex = 5;
		this.listBoxFontStyle.Margin = new Padding(3, 0, 3, 0);
		// 
		// labelUnderline
		// 
		this.labelUnderline.AutoSize = true;
		this.labelUnderline.Dock = DockStyle.Left;
		this.labelUnderline.Location = new Point(3, 136);
		this.labelUnderline.Name = "label1";
		this.labelUnderline.Size = new Size(52, 13);
		this.labelUnderline.TabIndex = 9;
		this.labelUnderline.Text = "&Underline";
		this.labelUnderline.TextAlign = ContentAlignment.BottomLeft;
		this.labelUnderline.Margin = new Padding(0, 0, 0, 0);
		// 
		// comboBoxUnderline
		// 
		this.comboBoxUnderline.Dock = DockStyle.Fill;
		this.comboBoxUnderline.FormattingEnabled = true;
		this.comboBoxUnderline.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBoxUnderline.Location = new Point(3, 152);
		this.comboBoxUnderline.Name = "comboBox1";
		this.comboBoxUnderline.Size = new Size(270, 21);
		this.comboBoxUnderline.TabIndex = 10;
		// 
		// chkNormalFont
		// 
		this.chkNormalFont.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
		this.chkNormalFont.AutoSize = true;
		this.chkNormalFont.CheckAlign = ContentAlignment.MiddleLeft;
		this.chkNormalFont.TextAlign = ContentAlignment.MiddleLeft;
		this.chkNormalFont.Name = "chkNormalFont";
		this.chkNormalFont.Size = new Size(93, 21);
		this.chkNormalFont.TabIndex = 13;
		this.chkNormalFont.Text = "&Normal font";
		this.chkNormalFont.UseVisualStyleBackColor = true;
		// 
		// checkBoxSubscript
		// 
		this.checkBoxSubscript.AutoSize = true;
		this.checkBoxSubscript.Location = new Point(6, 62);
		this.checkBoxSubscript.Name = "checkBox2";
		this.checkBoxSubscript.Margin = new Padding(3, 1, 3, 1);
		this.checkBoxSubscript.TabIndex = 2;
		this.checkBoxSubscript.Text = "Su&bscript";
		this.checkBoxSubscript.UseVisualStyleBackColor = true;
		// 
		// FontEditorControl
		// 
		this.AutoScaleDimensions = new SizeF(96F, 96F);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.Controls.Add(this.tableLayoutPanel1);
		this.Name = "CustomFontEditorControl";
		this.Size = new Size(493, 323);
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		this.groupBoxPreview.ResumeLayout(false);
		this.groupBoxEffects.ResumeLayout(false);
		this.groupBoxEffects.PerformLayout();
		this.ResumeLayout(false);
		this.tblEffects.ResumeLayout();
	}
}
