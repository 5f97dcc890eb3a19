/*
 * A modal tabbed dialog edits a cell's number format, font colour and style, border and fill
 * colour, with one editor control on each tab. The constructor builds the editors and then sets
 * their starting values through the same properties that callers read after the dialog closes.
 * Passing a TableBorder switches the dialog to table-border mode: the number-format panel is never
 * created, its tab is removed, and the border editor works on the table border instead of the cell
 * border. OK commits the border editor before closing, while Cancel only closes.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal class LegacyFormatDialog : System.Windows.Forms.Form
{
	/// <summary>
	/// Stays null in table-border mode, so Formatter checks it before every use.
	/// </summary>
	private NumberFormatPanel numberFormatPanel;
	private FontEditor fontEditor;
	private BorderEditorControl borderEditor;
	private LegacyFillColorEditor fillColorEditor;
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Splitter splitter;
	private System.Windows.Forms.TabControl tabControl;
	private System.Windows.Forms.TabPage tabPageNumberFormat;
	private System.Windows.Forms.TabPage tabPageFont;
	private System.Windows.Forms.TabPage tabPageBorder;
	private System.Windows.Forms.TabPage tabPageFillColor;
	private System.Windows.Forms.Button buttonOK;
	private System.Windows.Forms.Button buttonCancel;

	/// <summary>
	/// Passes nulls and default colours, which gives cell-border mode with borderOption set to
	/// true.
	/// </summary>
	public LegacyFormatDialog() : this((IFormatter)null, (SpreadFontStyle)null, default(System.Drawing.Color), (FarPoint.Win.IBorder)null, default(System.Drawing.Color)) { }
	public LegacyFormatDialog(IFormatter formatter, SpreadFontStyle fontStyle, System.Drawing.Color textColor, FarPoint.Win.IBorder border, System.Drawing.Color fillColor) : this(formatter, fontStyle, textColor, border, fillColor, (TableBorder)null, true) { }
	public LegacyFormatDialog(IFormatter formatter, SpreadFontStyle fontStyle, System.Drawing.Color textColor, FarPoint.Win.IBorder border, System.Drawing.Color fillColor, TableBorder tableBorder, bool borderOption = true)
	{
		InitializeComponent();
		// Must run after InitializeComponent because it writes text onto the tab pages and buttons
		// created there.
		LocalizeText();
		MinimizeBox = false;
		MaximizeBox = false;
		if (tableBorder == null)
		{
			numberFormatPanel = new NumberFormatPanel();
			numberFormatPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		Padding = new System.Windows.Forms.Padding(6);
		RalraNo spread = new RalraNo();
		SheetView sheet = spread.AddNewSheetView(-1, "Sheet1", (tableBorder == null) ? 1 : 2, (tableBorder == null) ? 1 : 2, true, false);
		// The font and border editors share this one workbook object.
		fontEditor = new FontEditor((GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook(), tableBorder != null);
		fontEditor.Dock = System.Windows.Forms.DockStyle.Fill;
		// Font face and size are locked, so only colour and style can be edited on this tab.
		fontEditor.IsFontEnabled = false;
		fontEditor.IsSizeEnabled = false;
		if (tableBorder == null)
		{
			borderEditor = new BorderEditorControl(spread, borderOption);
		}
		else
		{
			borderEditor = new BorderEditorControl(spread, tableBorder, borderOption);
		}

		borderEditor.Dock = System.Windows.Forms.DockStyle.Fill;
		fillColorEditor = new LegacyFillColorEditor();
		fillColorEditor.Dock = System.Windows.Forms.DockStyle.Fill;
		if (tableBorder == null)
		{
			tabPageNumberFormat.Controls.Add(numberFormatPanel);
		}
		else
		{
			tabControl.Controls.Remove(tabPageNumberFormat);
		}
		tabPageFont.Controls.Add(fontEditor);
		tabPageBorder.Controls.Add(borderEditor);
		tabPageFillColor.Controls.Add(fillColorEditor);
		// Starting values are set only after every editor exists, because each property forwards
		// straight to an editor.
		Formatter = formatter;
		if (tableBorder == null)
		{
			CellBorder = border;
		}
		else
		{
			TableBorderSettings = tableBorder;
		}
		TextColor = textColor;
		FontStyle = fontStyle;
		FillColor = fillColor;
	}

	private void LocalizeText()
	{
		tabPageNumberFormat.Text = LocalizedText.Localize("FormatCellsForm.NumberFormatPage");
		tabPageFont.Text = LocalizedText.Localize("FormatCellsForm.FontPage");
		tabPageBorder.Text = LocalizedText.Localize("FormatCellsForm.BorderPage");
		tabPageFillColor.Text = LocalizedText.Localize("FormatCellsForm.FillColorPage");
		buttonOK.Text = LocalizedText.Localize("Button.OK");
		buttonCancel.Text = LocalizedText.Localize("Button.Cancel");
		Text = LocalizedText.Localize("FormatCellsForm.Title");
	}

	public TableBorder TableBorderSettings
	{
		get { return borderEditor.TableBorder; }
		set { borderEditor.TableBorder = value; }
	}

	public FarPoint.Win.IBorder CellBorder
	{
		get { return borderEditor.Border; }
		set { borderEditor.Border = value; }
	}

	public System.Drawing.Color FillColor
	{
		get { return fillColorEditor.SelectedColor; }
		set { fillColorEditor.SelectedColor = value; }
	}

	public System.Drawing.Color TextColor
	{
		get { return fontEditor.ColorValue; }
		set { fontEditor.ColorValue = value; }
	}

	public SpreadFontStyle FontStyle
	{
		get { return fontEditor.FontStyle; }
		set { fontEditor.FontStyle = value; }
	}

	public IFormatter Formatter
	{
		get
		{
			// Returns null when there is no panel or when the panel's value is a string. For
			// example, a plain format string gives null rather than a formatter.
			object obj = ((numberFormatPanel != null) ? numberFormatPanel.FormatValue : null);
			if (obj as string != null)
			{
				return null;
			}
			return obj as IFormatter;
		}
		set
		{
			if (numberFormatPanel != null)
			{
				// A GeneralCellType goes to SetCellType. Any other value is cast to
				// ILabelFormatter, so a value that does not implement it reaches the panel as
				// null.
				if (value as GeneralCellType != null)
				{
					numberFormatPanel.SetCellType((GeneralCellType)value);
				}
				else
				{
					numberFormatPanel.SetLabelFormatter(value as FarPoint.Win.ILabelFormatter);
				}
			}
		}
	}

	private void ButtonOK_Click(object sender, System.EventArgs e)
	{
		// Commits pending border edits before the dialog closes. The Cancel handler never makes
		// this call.
		borderEditor.AcceptBorder();
		base.DialogResult = System.Windows.Forms.DialogResult.OK;
		Close();
	}

	private void ButtonCancel_Click(object sender, System.EventArgs e)
	{
		base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			// Disposes the Font that InitializeComponent creates, together with the components.
			Font.Dispose();
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Creates the tab pages and buttons that LocalizeText and the constructor use. Its hard-coded
	/// texts are then overwritten by LocalizeText.
	/// </summary>
	private void InitializeComponent()
	{
		Font = new System.Drawing.Font("Meiryo UI", 9f);
		splitter = new System.Windows.Forms.Splitter();
		tabControl = new System.Windows.Forms.TabControl();
		tabPageNumberFormat = new System.Windows.Forms.TabPage();
		tabPageFont = new System.Windows.Forms.TabPage();
		tabPageBorder = new System.Windows.Forms.TabPage();
		tabPageFillColor = new System.Windows.Forms.TabPage();
		buttonOK = new System.Windows.Forms.Button();
		buttonCancel = new System.Windows.Forms.Button();
		tabControl.SuspendLayout();
		SuspendLayout();
		splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
		splitter.Location = new System.Drawing.Point(0, 406);
		splitter.Name = "splitter1";
		splitter.Size = new System.Drawing.Size(510, 48);
		splitter.TabIndex = 0;
		splitter.TabStop = false;
		splitter.Enabled = false;
		tabControl.Controls.Add(tabPageNumberFormat);
		tabControl.Controls.Add(tabPageFont);
		tabControl.Controls.Add(tabPageBorder);
		tabControl.Controls.Add(tabPageFillColor);
		tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
		tabControl.Location = new System.Drawing.Point(0, 0);
		tabControl.Name = "tabControl";
		tabControl.SelectedIndex = 0;
		tabControl.Size = new System.Drawing.Size(510, 406);
		tabControl.TabIndex = 1;
		tabPageNumberFormat.Location = new System.Drawing.Point(4, 22);
		tabPageNumberFormat.Name = "tabPageNumberFormat";
		tabPageNumberFormat.Padding = new System.Windows.Forms.Padding(3);
		tabPageNumberFormat.Size = new System.Drawing.Size(502, 380);
		tabPageNumberFormat.TabIndex = 0;
		tabPageNumberFormat.Text = "Number";
		tabPageNumberFormat.UseVisualStyleBackColor = true;
		tabPageNumberFormat.BorderStyle = System.Windows.Forms.BorderStyle.None;
		tabPageFont.Location = new System.Drawing.Point(4, 22);
		tabPageFont.Name = "tabPageFont";
		tabPageFont.Padding = new System.Windows.Forms.Padding(3);
		tabPageFont.Size = new System.Drawing.Size(502, 380);
		tabPageFont.TabIndex = 1;
		tabPageFont.Text = "Font";
		tabPageFont.UseVisualStyleBackColor = true;
		tabPageFont.BorderStyle = System.Windows.Forms.BorderStyle.None;
		tabPageBorder.Location = new System.Drawing.Point(4, 22);
		tabPageBorder.Name = "tabPageBorder";
		tabPageBorder.Padding = new System.Windows.Forms.Padding(3);
		tabPageBorder.Size = new System.Drawing.Size(502, 380);
		tabPageBorder.TabIndex = 2;
		tabPageBorder.Text = "Border";
		tabPageBorder.UseVisualStyleBackColor = true;
		tabPageBorder.BorderStyle = System.Windows.Forms.BorderStyle.None;
		tabPageFillColor.Location = new System.Drawing.Point(4, 22);
		tabPageFillColor.Name = "tabPageFillColor";
		tabPageFillColor.Size = new System.Drawing.Size(502, 380);
		tabPageFillColor.TabIndex = 3;
		tabPageFillColor.Text = "Fill";
		tabPageFillColor.UseVisualStyleBackColor = true;
		tabPageFillColor.BorderStyle = System.Windows.Forms.BorderStyle.None;
		buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		buttonOK.Location = new System.Drawing.Point(350, 419);
		buttonOK.Name = "buttonOK";
		buttonOK.Size = new System.Drawing.Size(75, 23);
		buttonOK.TabIndex = 2;
		buttonOK.Text = "OK";
		buttonOK.UseVisualStyleBackColor = true;
		buttonOK.Click += ButtonOK_Click;
		buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		buttonCancel.Location = new System.Drawing.Point(431, 419);
		buttonCancel.Name = "buttonCancel";
		buttonCancel.Size = new System.Drawing.Size(75, 23);
		buttonCancel.TabIndex = 3;
		buttonCancel.Text = "Cancel";
		buttonCancel.UseVisualStyleBackColor = true;
		buttonCancel.Click += ButtonCancel_Click;
		AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		base.AcceptButton = buttonOK;
		base.CancelButton = buttonCancel;
		ClientSize = new System.Drawing.Size(510, 454);
		Controls.Add(buttonCancel);
		Controls.Add(buttonOK);
		Controls.Add(tabControl);
		Controls.Add(splitter);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		Name = "FormatCellsForm";
		ShowIcon = false;
		ShowInTaskbar = false;
		Text = "Format Cells";
		tabControl.ResumeLayout(false);
		ResumeLayout(false);
	}
}
