/*
 * Shows a Paste Special dialog for a spreadsheet control and reports the user's choices back to
 * the caller. The constructor inspects the ranges currently being copied and records in a bit mask
 * whether they touch tables or sparklines, and whether the active sheet has conditional formats.
 * UpdateControlStates reads that mask together with the current selections to enable or disable
 * the operation group, the options, Transpose, the merging-conditional-formats choice and Paste
 * Link, and it runs again whenever a selection changes. After the dialog closes, the caller reads
 * the public properties to learn the chosen paste type, operation, options and whether Paste Link
 * ended the dialog.
 */
using FarPoint;
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class PasteSpecialForm : Form
{
	private const int HasTablesFlag = 1;

	private const int HasSparklinesFlag = 2;

	private const int HasConditionalFormatsFlag = 4;

	private const int TablesAndSparklinesFlags = 3;

	/// <summary>
	/// Bit mask of what the copied content contains: 1 means tables, 2 means sparklines, 4 means
	/// conditional formats. It is filled once in the constructor and only read afterwards.
	/// </summary>
	private int contentFlags;

	/// <summary>
	/// Set only by the Paste Link button. That button also returns DialogResult.OK, so this flag is
	/// the caller's only way to tell Paste Link apart from OK.
	/// </summary>
	private bool pasteLinkClicked;

	private IContainer components;

	private TableLayoutPanel tblMainLayout;

	private TableLayoutPanel tblButtonsLayout;

	private UnderlinedLabel lblPaste;

	private TableLayoutPanel tblPaste;

	private UnderlinedLabel lblOperation;

	private TableLayoutPanel tblOperation;

	private UnderlinedLabel lblSpacer;

	private TableLayoutPanel tblOptions;

	private Button btnPasteLink;

	private Button btnOK;

	private Button btnCancel;

	private RadioButton rdoAll;

	private RadioButton rdoAllUsingSourceTheme;

	private RadioButton rdoFormulas;

	private RadioButton rdoAllExceptBorders;

	private RadioButton rdoValues;

	private RadioButton rdoColumnWidths;

	private RadioButton rdoFormats;

	private RadioButton rdoFormulasAndNumberFormats;

	private RadioButton rdoCommentsAndNotes;

	private RadioButton rdoValuesAndNumberFormats;

	private RadioButton rdoValidations;

	private RadioButton rdoAllMergingConditionalFormats;

	private RadioButton rdoNone;

	private RadioButton rdoMultiply;

	private RadioButton rdoAdd;

	private RadioButton rdoDivide;

	private RadioButton rdoSubtract;

	private CheckBox chbSkipBlanks;

	private CheckBox chbTranspose;

	private bool HasTables => (contentFlags & 1) != 0;

	private bool HasSparklines => (contentFlags & 2) != 0;

	private bool HasConditionalFormats => (contentFlags & 4) != 0;

	/// <summary>
	/// Steps run in a fixed order: the controls must exist before strings and states are applied,
	/// and handlers are attached last so that setting the initial states does not re-enter
	/// UpdateControlStates. When nothing is being copied, the mask stays 0 and every
	/// feature-dependent control uses its default state.
	/// </summary>
	public PasteSpecialForm(FarPoint.Win.Spread.RalraNo spread)
	{
		InitializeComponent();
		LoadLocalizedStrings();
		Workbook copyingWorkbook = spread.AsWorkbook().WorkbookSet.CopyingWorkbook;
		if (copyingWorkbook != null)
		{
			WorksheetReference[] copyingRanges = copyingWorkbook.CopyingRanges;
			int i = copyingRanges.Length;
			if (i > 0)
			{
				// All ranges are queried against the sheet of the first one.
				Worksheet worksheet = (Worksheet)copyingRanges[0].Worksheet;
				// The scan stops early once the mask equals 3, because both bits it can set are
				// then known. Bit 4 is only added after the loop, so it cannot disturb that test.
				for (int j = 0; j < i; j++)
				{
					Reference range = copyingRanges[j].Range;
					// Each range is passed by ref, so it may be narrowed before the table and
					// sparkline queries use it.
					worksheet.RefineAccessibleRangeReference(ref range);
					if (!HasTables)
					{
						GrapeCity.Spreadsheet.Table[] source = worksheet.Tables.Query(range, isContained: false);
						if (source.Length != 0)
						{
							contentFlags |= 1;
							if (contentFlags == 3)
							{
								break;
							}
						}
					}
					if (!HasSparklines && worksheet.IsSparklineAvailable() && worksheet.Sparklines.IsAvailable(range.Row, range.Column, range.Row2, range.Column2))
					{
						contentFlags |= 2;
						if (contentFlags == 3)
						{
							break;
						}
					}
				}
			}
			// Unlike the table and sparkline checks, this tests the active sheet rather than the
			// copied ranges.
			if (((Worksheet)spread.AsWorkbook().ActiveSheet).FormatConditions.IsAvailable(all: true))
			{
				contentFlags |= 4;
			}
		}
		UpdateControlStates();
		AttachEventHandlers();
	}

	/// <summary>
	/// Only radio buttons and check boxes that affect enabled states are hooked; OK, Cancel and
	/// Paste Link set the dialog result.
	/// </summary>
	private void AttachEventHandlers()
	{
		foreach (Control control in tblPaste.Controls)
		{
			if (control is RadioButton radioButton)
			{
				radioButton.CheckedChanged += OnRadioButtonCheckedChanged;
			}
		}
		foreach (Control control2 in tblOperation.Controls)
		{
			if (control2 is RadioButton radioButton2)
			{
				radioButton2.CheckedChanged += OnRadioButtonCheckedChanged;
			}
		}
		chbSkipBlanks.CheckedChanged += OnOptionCheckedChanged;
		chbTranspose.CheckedChanged += OnOptionCheckedChanged;
		btnPasteLink.Click += OnPasteLinkClick;
		btnOK.Click += OnOkClick;
		btnCancel.Click += OnCancelClick;
	}

	private void OnOptionCheckedChanged(object sender, EventArgs e)
	{
		UpdateControlStates();
	}

	/// <summary>
	/// CheckedChanged fires for both the button being cleared and the one being set. Reacting only
	/// to the newly checked one updates states once per change instead of twice.
	/// </summary>
	private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
	{
		RadioButton radioButton = (RadioButton)sender;
		if (radioButton.Checked)
		{
			UpdateControlStates();
		}
	}

	private void OnOkClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.OK;
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		base.DialogResult = DialogResult.Cancel;
	}

	private void OnPasteLinkClick(object sender, EventArgs e)
	{
		pasteLinkClicked = true;
		base.DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Radio buttons are grouped per parent panel, so at most one button in tblOperation is
	/// checked. If none is checked, the method returns None.
	/// </summary>
	private PasteSpecialOperation GetSelectedOperation()
	{
		foreach (Control control in tblOperation.Controls)
		{
			if (control is RadioButton radioButton && radioButton.Checked)
			{
				if (radioButton == rdoNone)
				{
					return PasteSpecialOperation.None;
				}
				if (radioButton == rdoMultiply)
				{
					return PasteSpecialOperation.Multiply;
				}
				if (radioButton == rdoAdd)
				{
					return PasteSpecialOperation.Add;
				}
				if (radioButton == rdoDivide)
				{
					return PasteSpecialOperation.Divide;
				}
				if (radioButton == rdoSubtract)
				{
					return PasteSpecialOperation.Subtract;
				}
			}
		}
		return PasteSpecialOperation.None;
	}

	/// <summary>
	/// Falls back to All when no paste-type button is checked, which matches the designer default.
	/// </summary>
	private PasteType GetSelectedPasteType()
	{
		foreach (Control control in tblPaste.Controls)
		{
			if (!(control is RadioButton radioButton) || !radioButton.Checked)
			{
				continue;
			}
			if (radioButton == rdoAll)
			{
				return PasteType.All;
			}
			if (radioButton == rdoAllUsingSourceTheme)
			{
				return PasteType.AllUsingSourceTheme;
			}
			if (radioButton == rdoFormulas)
			{
				return PasteType.Formulas;
			}
			if (radioButton == rdoAllExceptBorders)
			{
				return PasteType.AllExceptBorders;
			}
			if (radioButton == rdoValues)
			{
				return PasteType.Values;
			}
			if (radioButton == rdoColumnWidths)
			{
				return PasteType.ColumnWidths;
			}
			if (radioButton == rdoFormats)
			{
				return PasteType.Formats;
			}
			if (radioButton == rdoFormulasAndNumberFormats)
			{
				return PasteType.FormulasAndNumberFormats;
			}
			if (radioButton == rdoCommentsAndNotes)
			{
				return PasteType.CommentsAndNotes;
			}
			if (radioButton == rdoValuesAndNumberFormats)
			{
				return PasteType.ValuesAndNumberFormats;
			}
			if (radioButton == rdoValidations)
			{
				return PasteType.Validations;
			}
			if (radioButton == rdoAllMergingConditionalFormats)
			{
				return PasteType.AllMergingConditionalFormats;
			}
		}
		return PasteType.All;
	}

	/// <summary>
	/// Example: with All selected, no tables, no options ticked and operation None, Paste Link is
	/// enabled; ticking Skip blanks reruns this method and disables it. With tables present, All
	/// and All except borders disable the operation and option groups entirely. The comments,
	/// formats and validations cases do not touch tblOptions, so it keeps whatever state it had
	/// before. Transpose and the merging-conditional-formats choice depend only on the mask, never
	/// on the selection.
	/// </summary>
	private void UpdateControlStates()
	{
		switch (GetSelectedPasteType())
		{
		case PasteType.All:
		case PasteType.AllExceptBorders:
			tblOperation.Enabled = !HasTables;
			tblOptions.Enabled = !HasTables;
			btnPasteLink.Enabled = !HasTables && !chbSkipBlanks.Checked && !chbTranspose.Checked && rdoNone.Checked;
			break;
		case PasteType.CommentsAndNotes:
		case PasteType.Formats:
		case PasteType.Validations:
			tblOperation.Enabled = false;
			btnPasteLink.Enabled = false;
			break;
		default:
			tblOperation.Enabled = true;
			tblOptions.Enabled = true;
			btnPasteLink.Enabled = false;
			break;
		}
		chbTranspose.Enabled = !HasSparklines;
		rdoAllMergingConditionalFormats.Enabled = HasConditionalFormats;
	}

	/// <summary>
	/// Replaces the designer's default texts, so it must run after InitializeComponent. Each
	/// control text comes from a resource key.
	/// </summary>
	private void LoadLocalizedStrings()
	{
		MultilingualResourcesManager multilingualResourcesManager = new MultilingualResourcesManager(typeof(PasteSpecialForm));
		base.Text = multilingualResourcesManager.GetString("Title");
		rdoAll.Text = multilingualResourcesManager.GetString("rdoAll");
		rdoAllUsingSourceTheme.Text = multilingualResourcesManager.GetString("rdoAllUsingSourceTheme");
		rdoFormulas.Text = multilingualResourcesManager.GetString("rdoFormulas");
		rdoAllExceptBorders.Text = multilingualResourcesManager.GetString("rdoAllExceptBorders");
		rdoValues.Text = multilingualResourcesManager.GetString("rdoValues");
		rdoColumnWidths.Text = multilingualResourcesManager.GetString("rdoColumnWidths");
		rdoFormats.Text = multilingualResourcesManager.GetString("rdoFormats");
		rdoFormulasAndNumberFormats.Text = multilingualResourcesManager.GetString("rdoFormulasAndNumberFormats");
		rdoCommentsAndNotes.Text = multilingualResourcesManager.GetString("rdoCommentsAndNotes");
		rdoValuesAndNumberFormats.Text = multilingualResourcesManager.GetString("rdoValuesAndNumberFormats");
		rdoValidations.Text = multilingualResourcesManager.GetString("rdoValidations");
		rdoAllMergingConditionalFormats.Text = multilingualResourcesManager.GetString("rdoAllMergingConditionalFormats");
		rdoNone.Text = multilingualResourcesManager.GetString("rdoNone");
		rdoMultiply.Text = multilingualResourcesManager.GetString("rdoMultiply");
		rdoAdd.Text = multilingualResourcesManager.GetString("rdoAdd");
		rdoDivide.Text = multilingualResourcesManager.GetString("rdoDivide");
		rdoSubtract.Text = multilingualResourcesManager.GetString("rdoSubtract");
		chbSkipBlanks.Text = multilingualResourcesManager.GetString("chbSkipBlanks");
		chbTranspose.Text = multilingualResourcesManager.GetString("chbTranspose");
		btnPasteLink.Text = multilingualResourcesManager.GetString("btnPasteLink");
		lblPaste.Text = multilingualResourcesManager.GetString("lblPaste");
		lblOperation.Text = multilingualResourcesManager.GetString("lblOperation");
		btnOK.Text = multilingualResourcesManager.GetString("btnOK");
		btnCancel.Text = multilingualResourcesManager.GetString("btnCancel");
	}

	/// <summary>
	/// These properties read the live controls, so they are meant to be queried after ShowDialog
	/// returns and before the form is disposed.
	/// </summary>
	public PasteType SelectedPasteType => GetSelectedPasteType();

	public PasteSpecialOperation SelectedOperation => GetSelectedOperation();

	public bool SkipBlanks => chbSkipBlanks.Checked;

	public bool Transpose => chbTranspose.Checked;

	public bool PasteLinkClicked => pasteLinkClicked;

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds three independent radio groups by putting each set in its own TableLayoutPanel: paste
	/// types, operations, and the two check boxes. All and None start checked. The tab indexes
	/// interleave so the tab order runs down the left column and then the right. The form sizes
	/// itself to its contents, and DPI scaling is applied from a 96 dpi baseline.
	/// </summary>
	private void InitializeComponent()
	{
		tblMainLayout = new TableLayoutPanel();
		tblOptions = new TableLayoutPanel();
		tblPaste = new TableLayoutPanel();
		tblOperation = new TableLayoutPanel();
		tblButtonsLayout = new TableLayoutPanel();
		btnCancel = new Button();
		btnOK = new Button();
		btnPasteLink = new Button();
		rdoAll = new RadioButton();
		rdoAllUsingSourceTheme = new RadioButton();
		rdoFormulas = new RadioButton();
		rdoAllExceptBorders = new RadioButton();
		rdoValues = new RadioButton();
		rdoColumnWidths = new RadioButton();
		rdoFormats = new RadioButton();
		rdoFormulasAndNumberFormats = new RadioButton();
		rdoCommentsAndNotes = new RadioButton();
		rdoValuesAndNumberFormats = new RadioButton();
		rdoValidations = new RadioButton();
		rdoAllMergingConditionalFormats = new RadioButton();
		rdoNone = new RadioButton();
		rdoMultiply = new RadioButton();
		rdoAdd = new RadioButton();
		rdoDivide = new RadioButton();
		rdoSubtract = new RadioButton();
		chbSkipBlanks = new CheckBox();
		chbTranspose = new CheckBox();
		lblPaste = new UnderlinedLabel();
		lblOperation = new UnderlinedLabel();
		lblSpacer = new UnderlinedLabel();
		tblOptions.SuspendLayout();
		tblPaste.SuspendLayout();
		tblOperation.SuspendLayout();
		tblButtonsLayout.SuspendLayout();
		tblMainLayout.SuspendLayout();
		base.SuspendLayout();
		rdoAll.AutoSize = true;
		rdoAll.Checked = true;
		rdoAll.Text = "&All";
		rdoAll.Margin = new Padding(0);
		rdoAll.TabIndex = 0;
		rdoAllUsingSourceTheme.AutoSize = true;
		rdoAllUsingSourceTheme.Text = "All using source t&heme";
		rdoAllUsingSourceTheme.Margin = new Padding(0);
		rdoAllUsingSourceTheme.TabIndex = 6;
		rdoFormulas.AutoSize = true;
		rdoFormulas.Text = "&Formulas";
		rdoFormulas.Margin = new Padding(0);
		rdoFormulas.TabIndex = 1;
		rdoAllExceptBorders.AutoSize = true;
		rdoAllExceptBorders.Text = "All e&xcept borders";
		rdoAllExceptBorders.Margin = new Padding(0);
		rdoAllExceptBorders.TabIndex = 7;
		rdoValues.AutoSize = true;
		rdoValues.Text = "V&alues";
		rdoValues.Margin = new Padding(0);
		rdoValues.TabIndex = 2;
		rdoColumnWidths.AutoSize = true;
		rdoColumnWidths.Text = "Column &widths";
		rdoColumnWidths.Margin = new Padding(0);
		rdoColumnWidths.TabIndex = 8;
		rdoFormats.AutoSize = true;
		rdoFormats.Text = "Forma&ts";
		rdoFormats.Margin = new Padding(0);
		rdoFormats.TabIndex = 3;
		rdoFormulasAndNumberFormats.AutoSize = true;
		rdoFormulasAndNumberFormats.Text = "Fo&rmulas and number formats";
		rdoFormulasAndNumberFormats.Margin = new Padding(0);
		rdoFormulasAndNumberFormats.TabIndex = 9;
		rdoCommentsAndNotes.AutoSize = true;
		rdoCommentsAndNotes.Text = "&Comments and Notes";
		rdoCommentsAndNotes.Margin = new Padding(0);
		rdoCommentsAndNotes.TabIndex = 4;
		rdoValuesAndNumberFormats.AutoSize = true;
		rdoValuesAndNumberFormats.Text = "Val&ues and number formats";
		rdoValuesAndNumberFormats.Margin = new Padding(0);
		rdoValuesAndNumberFormats.TabIndex = 10;
		rdoValidations.AutoSize = true;
		rdoValidations.Text = "Validatio&n";
		rdoValidations.Margin = new Padding(0);
		rdoValidations.TabIndex = 5;
		rdoAllMergingConditionalFormats.AutoSize = true;
		rdoAllMergingConditionalFormats.Text = "All mer&ging conditional formats";
		rdoAllMergingConditionalFormats.Margin = new Padding(0);
		rdoAllMergingConditionalFormats.TabIndex = 11;
		rdoNone.AutoSize = true;
		rdoNone.Checked = true;
		rdoNone.Text = "N&one";
		rdoNone.Margin = new Padding(0);
		rdoNone.TabIndex = 0;
		rdoMultiply.AutoSize = true;
		rdoMultiply.Text = "&Multiply";
		rdoMultiply.Margin = new Padding(0);
		rdoMultiply.TabIndex = 3;
		rdoAdd.AutoSize = true;
		rdoAdd.Text = "A&dd";
		rdoAdd.Margin = new Padding(0);
		rdoAdd.TabIndex = 1;
		rdoDivide.AutoSize = true;
		rdoDivide.Text = "D&ivide";
		rdoDivide.Margin = new Padding(0);
		rdoDivide.TabIndex = 4;
		rdoSubtract.AutoSize = true;
		rdoSubtract.Text = "&Subtract";
		rdoSubtract.Margin = new Padding(0);
		rdoSubtract.TabIndex = 2;
		chbSkipBlanks.AutoSize = true;
		chbSkipBlanks.Text = "Skip &blanks";
		chbSkipBlanks.Margin = new Padding(0);
		chbSkipBlanks.TabIndex = 0;
		chbTranspose.AutoSize = true;
		chbTranspose.Text = "Transpos&e";
		chbTranspose.Margin = new Padding(0);
		chbTranspose.TabIndex = 1;
		lblPaste.Margin = new Padding(3, 0, 3, 0);
		lblPaste.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		lblPaste.Text = "Paste";
		lblPaste.TabIndex = 1;
		lblOperation.Margin = new Padding(3, 0, 3, 0);
		lblOperation.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		lblOperation.Text = "Operation";
		lblOperation.TabIndex = 3;
		lblSpacer.Margin = new Padding(3, 0, 3, 0);
		lblSpacer.Anchor = AnchorStyles.Left | AnchorStyles.Right;
		lblSpacer.Text = " ";
		lblSpacer.TabIndex = 5;
		btnCancel.MinimumSize = new Size(85, 0);
		btnCancel.Text = "Cancel";
		btnCancel.AutoSize = true;
		base.CancelButton = btnCancel;
		btnCancel.TabIndex = 2;
		btnOK.MinimumSize = new Size(85, 0);
		btnOK.Text = "OK";
		btnOK.AutoSize = true;
		base.AcceptButton = btnOK;
		btnOK.TabIndex = 1;
		btnPasteLink.Text = "Paste &Link";
		btnPasteLink.MinimumSize = new Size(85, 0);
		btnPasteLink.AutoSize = true;
		btnPasteLink.TabIndex = 0;
		tblButtonsLayout.ColumnCount = 3;
		tblButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		tblButtonsLayout.ColumnStyles.Add(new ColumnStyle());
		tblButtonsLayout.ColumnStyles.Add(new ColumnStyle());
		tblButtonsLayout.Name = "tblButtonsLayout";
		tblButtonsLayout.Controls.Add(btnPasteLink, 0, 0);
		tblButtonsLayout.Controls.Add(btnOK, 1, 0);
		tblButtonsLayout.Controls.Add(btnCancel, 2, 0);
		tblButtonsLayout.RowCount = 1;
		tblButtonsLayout.RowStyles.Add(new RowStyle());
		tblButtonsLayout.AutoSize = true;
		tblButtonsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tblButtonsLayout.Dock = DockStyle.Top;
		tblButtonsLayout.Margin = new Padding(0);
		tblButtonsLayout.TabIndex = 7;
		tblOptions.ColumnCount = 2;
		tblOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblOptions.Name = "tblOptions";
		tblOptions.Controls.Add(chbSkipBlanks, 0, 0);
		tblOptions.Controls.Add(chbTranspose, 1, 0);
		tblOptions.RowCount = 1;
		tblOptions.RowStyles.Add(new RowStyle());
		tblOptions.AutoSize = true;
		tblOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tblOptions.Dock = DockStyle.Top;
		tblOptions.TabIndex = 6;
		tblOptions.Margin = new Padding(12, 0, 21, 3);
		tblPaste.ColumnCount = 2;
		tblPaste.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblPaste.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblPaste.Name = "tblPaste";
		tblPaste.Controls.Add(rdoAll, 0, 0);
		tblPaste.Controls.Add(rdoAllUsingSourceTheme, 1, 0);
		tblPaste.Controls.Add(rdoFormulas, 0, 1);
		tblPaste.Controls.Add(rdoAllExceptBorders, 1, 1);
		tblPaste.Controls.Add(rdoValues, 0, 2);
		tblPaste.Controls.Add(rdoColumnWidths, 1, 2);
		tblPaste.Controls.Add(rdoFormats, 0, 3);
		tblPaste.Controls.Add(rdoFormulasAndNumberFormats, 1, 3);
		tblPaste.Controls.Add(rdoCommentsAndNotes, 0, 4);
		tblPaste.Controls.Add(rdoValuesAndNumberFormats, 1, 4);
		tblPaste.Controls.Add(rdoValidations, 0, 5);
		tblPaste.Controls.Add(rdoAllMergingConditionalFormats, 1, 5);
		tblPaste.RowCount = 6;
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.RowStyles.Add(new RowStyle());
		tblPaste.AutoSize = true;
		tblPaste.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tblPaste.Dock = DockStyle.Top;
		tblPaste.TabIndex = 2;
		tblPaste.Margin = new Padding(12, 0, 21, 1);
		tblOperation.ColumnCount = 2;
		tblOperation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblOperation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		tblOperation.Name = "tblOperation";
		tblOperation.Controls.Add(rdoNone, 0, 0);
		tblOperation.Controls.Add(rdoMultiply, 1, 0);
		tblOperation.Controls.Add(rdoAdd, 0, 1);
		tblOperation.Controls.Add(rdoDivide, 1, 1);
		tblOperation.Controls.Add(rdoSubtract, 0, 2);
		tblOperation.RowCount = 3;
		tblOperation.RowStyles.Add(new RowStyle());
		tblOperation.RowStyles.Add(new RowStyle());
		tblOperation.RowStyles.Add(new RowStyle());
		tblOperation.AutoSize = true;
		tblOperation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tblOperation.Dock = DockStyle.Top;
		tblOperation.TabIndex = 4;
		tblOperation.Margin = new Padding(12, 0, 21, 1);
		tblMainLayout.ColumnCount = 1;
		tblMainLayout.ColumnStyles.Add(new ColumnStyle());
		tblMainLayout.Location = new System.Drawing.Point(12, 12);
		tblMainLayout.Name = "tblMainLayout";
		tblMainLayout.Controls.Add(lblPaste, 0, 0);
		tblMainLayout.Controls.Add(tblPaste, 0, 1);
		tblMainLayout.Controls.Add(lblOperation, 0, 2);
		tblMainLayout.Controls.Add(tblOperation, 0, 3);
		tblMainLayout.Controls.Add(lblSpacer, 0, 4);
		tblMainLayout.Controls.Add(tblOptions, 0, 5);
		tblMainLayout.Controls.Add(tblButtonsLayout, 0, 6);
		tblMainLayout.RowCount = 7;
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.RowStyles.Add(new RowStyle());
		tblMainLayout.AutoSize = true;
		tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		tblMainLayout.Dock = DockStyle.Fill;
		tblMainLayout.TabIndex = 0;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.FormBorderStyle = FormBorderStyle.FixedSingle;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.ShowIcon = false;
		base.ClientSize = new System.Drawing.Size(600, 400);
		AutoSize = true;
		base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		base.Controls.Add(tblMainLayout);
		base.Padding = new Padding(6);
		base.Name = "PasteSpecialForm";
		Text = "PasteSpecialForm";
		tblPaste.ResumeLayout(false);
		tblOperation.ResumeLayout(false);
		tblButtonsLayout.ResumeLayout(false);
		tblOptions.ResumeLayout(false);
		tblMainLayout.ResumeLayout(false);
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
