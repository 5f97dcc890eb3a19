/*
 * Builds a Paste Special dialog with three groups of choices (paste type, arithmetic operation,
 * and the skip-blanks and transpose options) and reports the picks through read-only properties
 * after it closes. The constructor inspects the workbook set's copying workbook and ORs bits into
 * _restrictions: one when a copied range has tables, one when it has sparklines, and one when the
 * active sheet's format conditions report availability. LocateButtons combines those bits with the
 * current selections to enable or disable groups and the Paste Link button. It runs once at the
 * end of construction and again on each radio selection or check box toggle. Paste Link closes
 * with OK just like the OK button, so callers must read PasteLinked to tell the two apart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Conditional;

internal class PasteSpecialForm : Form
{
    /// <summary>
    /// Bit flags ORed into _restrictions; each is a distinct power of two (1, 2, 4), so each can be
    /// tested on its own.
    /// </summary>
    private const int FLAG_TABLE_LOCKED = 1 << 0;
    private const int FLAG_SPARKLINE_LOCKED = 1 << 1;

    private const int FLAG_CONDITIONALFORMAT_AVAILABLE = 1 << 2;

    // Note: FLAG_CONDITIONALFORMAT_AVAILABLE does NOT mean isConditionalFormat in the selected range. It means conditional format is available 
    //       to apply to spread.

    private int _restrictions = 0;
    /// <summary>
    /// Set only by the Paste Link button; stays false when the dialog closes through OK or Cancel.
    /// </summary>
    private bool _isPasteLinkClicked = false;

    private IContainer _components;
    private TableLayoutPanel _tblMainLayout;
    private TableLayoutPanel _tblButtonsLayout;
    private TableLayoutPanel _tblPaste;
    private TableLayoutPanel _tblOperation;
    private TableLayoutPanel _tblOptions;
    private Button _btnPasteLink;
    private Button _btnOK;
    private Button _btnCancel;
    private RadioButton _rdoAll;
    private RadioButton _rdoAllUsingSourceTheme;
    private RadioButton _rdoFormulas;
    private RadioButton _rdoAllExceptBorders;
    private RadioButton _rdoValues;
    private RadioButton _rdoColumnWidths;
    private RadioButton _rdoFormats;
    private RadioButton _rdoFormulasAndNumberFormats;
    private RadioButton _rdoCommentsAndNotes;
    private RadioButton _rdoValuesAndNumberFormats;
    private RadioButton _rdoValidations;
    private RadioButton _rdoAllMergingConditionalFormats;
    private RadioButton _rdoNone;
    private RadioButton _rdoMultiply;
    private RadioButton _rdoAdd;
    private RadioButton _rdoDivide;
    private RadioButton _rdoSubtract;
    private CheckBox _chbSkipBlanks;
    private CheckBox _chbTranspose;
    private UnderlinedLabel _lblPaste;
    private UnderlinedLabel _lblOperation;
    private UnderlinedLabel _lblOptions;
    
    /// <summary>
    /// Each property tests one bit; for example _restrictions = 3 makes both lock properties true
    /// and IsConditionalFormatAvailable false.
    /// </summary>
    private bool IsTableLocked { get { return (_restrictions & FLAG_TABLE_LOCKED) != 0; } }
    private bool IsSparklineLocked { get { return (_restrictions & FLAG_SPARKLINE_LOCKED) != 0; } }

    private bool IsConditionalFormatAvailable { get { return (_restrictions & FLAG_CONDITIONALFORMAT_AVAILABLE) != 0; } }

    public PasteSpecialForm(RalraNo ralraNo)
    {
        InitializeComponents();
        InitializeStrings();

        // When CopyingWorkbook is null no bit is set at all, including the conditional-format bit,
        // so the merging option ends up disabled.
        var source = ((Workbook)ralraNo.AsWorkbook()).WorkbookSet.CopyingWorkbook;
        if(source != null)
        {
            var ranges = source.CopyingRanges;
            var count = ranges.Length;
            if (count > 0)
            {
                // The sheet of the first range is used for every range in the loop.
                var sheet = (Worksheet)ranges[0].Worksheet;
                // Stops early once both lock flags are set, since further ranges could not change
                // the result.
                for (var i = 0; i < count; i++)
                {
                    var range = ranges[i].Range;
                    // The range is passed by ref and may be changed by
                    // RefineAccessibleRangeReference before the table and sparkline checks read
                    // it.
                    sheet.RefineAccessibleRangeReference(ref range);

                    // Table
                    if (!IsTableLocked)
                    {
                        // Any table returned by Query for this range sets the table lock; the
                        // query is skipped once the flag is already set.
                        var lockedTables = sheet.Tables.Query(range, false);
                        if (lockedTables.Length > 0)
                        {
                            _restrictions |= FLAG_TABLE_LOCKED;
                            // 1 + 2 = 3 means both lock bits are set; the conditional-format bit
                            // (4) is added only after the loop, so this exact comparison cannot be
                            // thrown off by it.
                            if (_restrictions == FLAG_TABLE_LOCKED + FLAG_SPARKLINE_LOCKED)
                                break;
                        }
                    }

                    // Sparkline
                    if (!IsSparklineLocked && sheet.IsSparklineAvailable() && sheet.Sparklines.IsAvailable(range.Row, range.Column, range.Row2, range.Column2))
                    {
                        // Sparkline lock is set from the range's corner cells (Row, Column, Row2,
                        // Column2), and only if the sheet reports sparklines at all.
                        _restrictions |= FLAG_SPARKLINE_LOCKED;
                        if (_restrictions == FLAG_TABLE_LOCKED + FLAG_SPARKLINE_LOCKED)
                            break;
                    }
                }
            }

            //Conditional Format
            if (!this.IsConditionalFormatAvailable)
            {
                // Checked on the active sheet of ralraNo's workbook, not on the copy source sheet.
                if(((Worksheet)ralraNo.AsWorkbook().ActiveSheet).FormatConditions.IsAvailable(true))
                {
                      _restrictions |= FLAG_CONDITIONALFORMAT_AVAILABLE;
                }
            }
        }

        // Handlers are attached after InitializeComponents has set the default Checked values, so
        // those settings do not call LocateButtons; the explicit call next applies the
        // restrictions once.
        InitializeRadioEvent();
        LocateButtons();
    }

    private void InitializeRadioEvent()
    {
        // Both radio groups share one handler; only RadioButton children of each panel are wired.
        foreach (Control pasteControl in _tblPaste.Controls)
        {
            RadioButton radioButton = pasteControl as RadioButton;
            if (radioButton != null)
            {
                radioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            }
        }
        foreach (Control operationControl in _tblOperation.Controls)
        {
            RadioButton radioButton = operationControl as RadioButton;
            if (radioButton != null)
            {
                radioButton.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
            }
        }
        // Check boxes re-run LocateButtons on every toggle, because Paste Link depends on both
        // being cleared.
        _chbSkipBlanks.CheckedChanged += new EventHandler(BlankOrTranspose_CheckedChanged);
        _chbTranspose.CheckedChanged += new EventHandler(BlankOrTranspose_CheckedChanged);
        _btnPasteLink.Click += new EventHandler(btnPasteLink_Click);
        _btnOK.Click += new EventHandler(btnOK_Clicked);
        _btnCancel.Click += new EventHandler(btnCancel_Clicked);
    }

    private void BlankOrTranspose_CheckedChanged(object sender, EventArgs e)
    {
        LocateButtons();
    }

    private void RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        var radioButton = (RadioButton) sender;
        // CheckedChanged fires for the button being cleared as well as the one being set; reacting
        // only to the checked one runs LocateButtons once per switch.
        if(radioButton.Checked == true)
        {
            LocateButtons();
        }
    }

    private void btnOK_Clicked(object sender, EventArgs e)
    {
        // Setting DialogResult on a modal form closes it, and the caller reads the selection
        // properties afterwards.
        this.DialogResult = DialogResult.OK;
    }

    private void btnCancel_Clicked(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
    }

    private void btnPasteLink_Click(object sender, EventArgs e)
    {
        _isPasteLinkClicked = true;
        // Closes with OK like the OK button; PasteLinked lets the caller tell the two apart.
        this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Scans the operation panel for the checked radio button; falls back to None when none is
    /// checked or the checked one is not among the five mapped buttons.
    /// </summary>
    private PasteSpecialOperation GetSelectedOperation()
    {
        foreach (Control control in _tblOperation.Controls)
        {
            RadioButton radioBtn = control as RadioButton;
            if (radioBtn != null && radioBtn.Checked)
            {
                if (control == _rdoNone)
                    return PasteSpecialOperation.None;
                else if (control == _rdoMultiply)
                    return PasteSpecialOperation.Multiply;
                else if (control == _rdoAdd)
                    return PasteSpecialOperation.Add;
                else if (control == _rdoDivide)
                    return PasteSpecialOperation.Divide;
                else if (control == _rdoSubtract)
                    return PasteSpecialOperation.Subtract;
            }
        }
        return PasteSpecialOperation.None;
    }

    /// <summary>
    /// Same scan over the paste panel; the Comments and Notes button maps to PasteType.Comments,
    /// and the fallback is All.
    /// </summary>
    private PasteType GetSelectedPaste()
    {
        foreach (Control control in _tblPaste.Controls)
        {
            RadioButton radioBtn = control as RadioButton;
            if (radioBtn != null && radioBtn.Checked)
            {
                if (control == _rdoAll)
                    return PasteType.All;
                else if (control == _rdoAllUsingSourceTheme)
                    return PasteType.AllUsingSourceTheme;
                else if (control == _rdoFormulas)
                    return PasteType.Formulas;
                else if (control == _rdoAllExceptBorders)
                    return PasteType.AllExceptBorders;
                else if (control == _rdoValues)
                    return PasteType.Values;
                else if (control == _rdoColumnWidths)
                    return PasteType.ColumnWidths;
                else if (control == _rdoFormats)
                    return PasteType.Formats;
                else if (control == _rdoFormulasAndNumberFormats)
                    return PasteType.FormulasAndNumberFormats;
                else if (control == _rdoCommentsAndNotes)
                    return PasteType.Comments;
                else if (control == _rdoValuesAndNumberFormats)
                    return PasteType.ValuesAndNumberFormats;
                else if (control == _rdoValidations)
                    return PasteType.Validation;
                else if (control == _rdoAllMergingConditionalFormats)
                    return PasteType.AllMergingConditionalFormats;
            }
        }
        return PasteType.All;
    }

    /// <summary>
    /// Example: paste type All with a locked table disables Operation, Options and Paste Link; with
    /// no lock, Paste Link is enabled only while Skip blanks and Transpose are clear and the
    /// operation is None.
    /// </summary>
    private void LocateButtons()
    {
        switch (GetSelectedPaste())
        {
            case PasteType.All:
            case PasteType.AllExceptBorders:
                _tblOperation.Enabled = !IsTableLocked;
                _tblOptions.Enabled = !IsTableLocked;
                _btnPasteLink.Enabled = !IsTableLocked && !_chbSkipBlanks.Checked && !_chbTranspose.Checked && _rdoNone.Checked;
                break;
            // These three types disable the operation group and Paste Link; the options group
            // keeps whatever Enabled state it had.
            case PasteType.Comments:
            case PasteType.Formats:
            case PasteType.Validation:
                _tblOperation.Enabled = false;
                _btnPasteLink.Enabled = false;
                break;
            // Every other type, such as Values or Formulas, enables both groups but never Paste
            // Link.
            default:
                _tblOperation.Enabled = true;
                _tblOptions.Enabled = true;
                _btnPasteLink.Enabled = false;
                break;
        }

        // Applied after the switch for every paste type, so a sparkline lock disables Transpose
        // even while the options group is enabled.
        _chbTranspose.Enabled = !IsSparklineLocked;
        // Driven only by the conditional-format bit; the table and sparkline locks do not affect
        // it.
        _rdoAllMergingConditionalFormats.Enabled = IsConditionalFormatAvailable;

    }

    /// <summary>
    /// Replaces the English text set in InitializeComponents, so it must run after the controls
    /// exist. _lblOptions is not assigned here and keeps its single-space text.
    /// </summary>
    private void InitializeStrings()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(PasteSpecialForm));
        Text = resources.GetString("Title");
        _rdoAll.Text = resources.GetString("rdoAll");
        _rdoAllUsingSourceTheme.Text = resources.GetString("rdoAllUsingSourceTheme");
        _rdoFormulas.Text = resources.GetString("rdoFormulas");
        _rdoAllExceptBorders.Text = resources.GetString("rdoAllExceptBorders");
        _rdoValues.Text = resources.GetString("rdoValues");
        _rdoColumnWidths.Text = resources.GetString("rdoColumnWidths");
        _rdoFormats.Text = resources.GetString("rdoFormats");
        _rdoFormulasAndNumberFormats.Text = resources.GetString("rdoFormulasAndNumberFormats");
        _rdoCommentsAndNotes.Text = resources.GetString("rdoCommentsAndNotes");
        _rdoValuesAndNumberFormats.Text = resources.GetString("rdoValuesAndNumberFormats");
        _rdoValidations.Text = resources.GetString("rdoValidations");
        _rdoAllMergingConditionalFormats.Text = resources.GetString("rdoAllMergingConditionalFormats");
        _rdoNone.Text = resources.GetString("rdoNone");
        _rdoMultiply.Text = resources.GetString("rdoMultiply");
        _rdoAdd.Text = resources.GetString("rdoAdd");
        _rdoDivide.Text = resources.GetString("rdoDivide");
        _rdoSubtract.Text = resources.GetString("rdoSubtract");
        _chbSkipBlanks.Text = resources.GetString("chbSkipBlanks");
        _chbTranspose.Text = resources.GetString("chbTranspose");
        _btnPasteLink.Text = resources.GetString("btnPasteLink");
        _lblPaste.Text = resources.GetString("lblPaste");
        _lblOperation.Text = resources.GetString("lblOperation");
        _btnOK.Text = resources.GetString("btnOK");
        _btnCancel.Text = resources.GetString("btnCancel");
    }

    /// <summary>
    /// Each read rescans the radio panel; nothing is cached when the dialog closes.
    /// </summary>
    public PasteType SelectedPasteType
    {
        get { return GetSelectedPaste(); }
    }

    public PasteSpecialOperation SelectedPasteOperation
    {
        get { return GetSelectedOperation(); }
    }

    public bool SkipBlanks
    {
        get { return _chbSkipBlanks.Checked; }
    }

    public bool Transpose
    {
        get { return _chbTranspose.Checked; }
    }

    /// <summary>
    /// True only if Paste Link closed the dialog; OK alone leaves it false.
    /// </summary>
    public bool PasteLinked
    {
        get { return _isPasteLinkClicked; }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Shared setup for radio buttons and check boxes: AutoSize with zero margin lets each choice
    /// size to its text inside its table cell.
    /// </summary>
    private static void InitializeChoice(ButtonBase choice, string text, int tabIndex)
    {
        choice.AutoSize = true;
        choice.Text = text;
        choice.Margin = new Padding(0);
        choice.TabIndex = tabIndex;
    }

    private static void InitializeHeader(UnderlinedLabel label, string text, int tabIndex)
    {
        // Left and right anchors stretch the header across its column.
        label.Margin = new Padding(3, 0, 3, 0);
        label.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        label.Text = text;
        label.TabIndex = tabIndex;
    }

    /// <summary>
    /// All panels and the form are suspended while controls are created and added, then resumed at
    /// the end, so layout runs once instead of after each change.
    /// </summary>
    private void InitializeComponents()
    {
        this._tblMainLayout = new TableLayoutPanel();
        this._tblOptions = new TableLayoutPanel();
        this._tblPaste = new TableLayoutPanel();
        this._tblOperation = new TableLayoutPanel();
        this._tblButtonsLayout = new TableLayoutPanel();
        this._btnCancel = new Button();
        this._btnOK = new Button();
        this._btnPasteLink = new Button();
        this._rdoAll = new RadioButton();
        this._rdoAllUsingSourceTheme = new RadioButton();
        this._rdoFormulas = new RadioButton();
        this._rdoAllExceptBorders = new RadioButton();
        this._rdoValues = new RadioButton();
        this._rdoColumnWidths = new RadioButton();
        this._rdoFormats = new RadioButton();
        this._rdoFormulasAndNumberFormats = new RadioButton();
        this._rdoCommentsAndNotes = new RadioButton();
        this._rdoValuesAndNumberFormats = new RadioButton();
        this._rdoValidations = new RadioButton();
        this._rdoAllMergingConditionalFormats = new RadioButton();
        this._rdoNone = new RadioButton();
        this._rdoMultiply = new RadioButton();
        this._rdoAdd = new RadioButton();
        this._rdoDivide = new RadioButton();
        this._rdoSubtract = new RadioButton();
        this._chbSkipBlanks = new CheckBox();
        this._chbTranspose = new CheckBox();
        this._lblPaste = new UnderlinedLabel();
        this._lblOperation = new UnderlinedLabel();
        this._lblOptions = new UnderlinedLabel();
        this._tblOptions.SuspendLayout();
        this._tblPaste.SuspendLayout();
        this._tblOperation.SuspendLayout();
        this._tblButtonsLayout.SuspendLayout();
        this._tblMainLayout.SuspendLayout();
        this.SuspendLayout();
        // 
        // paste choices
        // 
        InitializeChoice(this._rdoAll, "&All", 0);
        // All is the default paste type, matching the fallback in GetSelectedPaste.
        this._rdoAll.Checked = true;
        // Tab indexes run 0 to 5 down the left column and 6 to 11 down the right, so Tab moves
        // down one column before crossing to the other.
        InitializeChoice(this._rdoAllUsingSourceTheme, "All using source t&heme", 6);
        InitializeChoice(this._rdoFormulas, "&Formulas", 1);
        InitializeChoice(this._rdoAllExceptBorders, "All e&xcept borders", 7);
        InitializeChoice(this._rdoValues, "V&alues", 2);
        InitializeChoice(this._rdoColumnWidths, "Column &widths", 8);
        InitializeChoice(this._rdoFormats, "Forma&ts", 3);
        InitializeChoice(this._rdoFormulasAndNumberFormats, "Fo&rmulas and number formats", 9);
        InitializeChoice(this._rdoCommentsAndNotes, "&Comments and Notes", 4);
        InitializeChoice(this._rdoValuesAndNumberFormats, "Val&ues and number formats", 10);
        InitializeChoice(this._rdoValidations, "Validatio&n", 5);
        InitializeChoice(this._rdoAllMergingConditionalFormats, "All mer&ging conditional formats", 11);
        // 
        // operation choices
        // 
        InitializeChoice(this._rdoNone, "N&one", 0);
        // None is the default operation. The same column-first order holds here: None 0, Add 1,
        // Subtract 2 on the left, then Multiply 3, Divide 4 on the right.
        this._rdoNone.Checked = true;
        InitializeChoice(this._rdoMultiply, "&Multiply", 3);
        InitializeChoice(this._rdoAdd, "A&dd", 1);
        InitializeChoice(this._rdoDivide, "D&ivide", 4);
        InitializeChoice(this._rdoSubtract, "&Subtract", 2);
        // 
        // options
        // 
        InitializeChoice(this._chbSkipBlanks, "Skip &blanks", 0);
        InitializeChoice(this._chbTranspose, "Transpos&e", 1);
        // 
        // headers
        // 
        InitializeHeader(this._lblPaste, "Paste", 1);
        InitializeHeader(this._lblOperation, "Operation", 3);
        // The options header gets a single space as its title.
        InitializeHeader(this._lblOptions, " ", 5);
        // 
        // buttons
        // 
        this._btnCancel.MinimumSize = new Size(85, 0);
        this._btnCancel.Text = "Cancel";
        this._btnCancel.AutoSize = true;
        // Esc clicks Cancel and Enter clicks OK through CancelButton and AcceptButton, so both
        // still run their Click handlers.
        this.CancelButton = this._btnCancel;
        this._btnCancel.TabIndex = 2;
        this._btnOK.MinimumSize = new Size(85, 0);
        this._btnOK.Text = "OK";
        this._btnOK.AutoSize = true;
        this.AcceptButton = this._btnOK;
        this._btnOK.TabIndex = 1;
        this._btnPasteLink.Text = "Paste &Link";
        this._btnPasteLink.MinimumSize = new Size(85, 0);
        this._btnPasteLink.AutoSize = true;
        this._btnPasteLink.TabIndex = 0;
        // 
        // tblButtonsLayout
        // 
        this._tblButtonsLayout.ColumnCount = 3;
        // The first column takes all spare width, so Paste Link sits at the left and OK and Cancel
        // stay together at the right.
        this._tblButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._tblButtonsLayout.ColumnStyles.Add(new ColumnStyle());
        this._tblButtonsLayout.ColumnStyles.Add(new ColumnStyle());
        this._tblButtonsLayout.Name = "tblButtonsLayout";
        // Buttons sit in columns 0, 1 and 2 of a single row, matching their tab order 0, 1 and 2.
        this._tblButtonsLayout.Controls.Add(this._btnPasteLink, 0, 0);
        this._tblButtonsLayout.Controls.Add(this._btnOK, 1, 0);
        this._tblButtonsLayout.Controls.Add(this._btnCancel, 2, 0);
        this._tblButtonsLayout.RowCount = 1;
        this._tblButtonsLayout.RowStyles.Add(new RowStyle());
        this._tblButtonsLayout.AutoSize = true;
        this._tblButtonsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblButtonsLayout.Dock = DockStyle.Top;
        this._tblButtonsLayout.Margin = new Padding(0);
        this._tblButtonsLayout.TabIndex = 7;
        // 
        // tblOptions
        // 
        this._tblOptions.ColumnCount = 2;
        this._tblOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblOptions.Name = "tblOptions";
        this._tblOptions.Controls.Add(this._chbSkipBlanks, 0, 0);
        this._tblOptions.Controls.Add(this._chbTranspose, 1, 0);
        this._tblOptions.RowCount = 1;
        this._tblOptions.RowStyles.Add(new RowStyle());
        this._tblOptions.AutoSize = true;
        this._tblOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblOptions.Dock = DockStyle.Top;
        this._tblOptions.TabIndex = 6;
        // The options panel uses a bottom margin of 3, where the paste and operation panels use 1.
        this._tblOptions.Margin = new Padding(12, 0, 21, 3);
        // 
        // tblPaste
        // 
        this._tblPaste.ColumnCount = 2;
        this._tblPaste.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblPaste.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblPaste.Name = "tblPaste";
        // Controls are placed as (column, row), filling each row left then right, which differs
        // from the column-first tab order.
        this._tblPaste.Controls.Add(this._rdoAll, 0, 0);
        this._tblPaste.Controls.Add(this._rdoAllUsingSourceTheme, 1, 0);
        this._tblPaste.Controls.Add(this._rdoFormulas, 0, 1);
        this._tblPaste.Controls.Add(this._rdoAllExceptBorders, 1, 1);
        this._tblPaste.Controls.Add(this._rdoValues, 0, 2);
        this._tblPaste.Controls.Add(this._rdoColumnWidths, 1, 2);
        this._tblPaste.Controls.Add(this._rdoFormats, 0, 3);
        this._tblPaste.Controls.Add(this._rdoFormulasAndNumberFormats, 1, 3);
        this._tblPaste.Controls.Add(this._rdoCommentsAndNotes, 0, 4);
        this._tblPaste.Controls.Add(this._rdoValuesAndNumberFormats, 1, 4);
        this._tblPaste.Controls.Add(this._rdoValidations, 0, 5);
        this._tblPaste.Controls.Add(this._rdoAllMergingConditionalFormats, 1, 5);
        // Six rows with auto-sized row styles, one per pair of paste choices.
        this._tblPaste.RowCount = 6;
        for (int row = 0; row < 6; row++)
        {
            this._tblPaste.RowStyles.Add(new RowStyle());
        }
        this._tblPaste.AutoSize = true;
        this._tblPaste.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblPaste.Dock = DockStyle.Top;
        this._tblPaste.TabIndex = 2;
        this._tblPaste.Margin = new Padding(12, 0, 21, 1);
        // 
        // tblOperation
        // 
        this._tblOperation.ColumnCount = 2;
        this._tblOperation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblOperation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this._tblOperation.Name = "tblOperation";
        this._tblOperation.Controls.Add(this._rdoNone, 0, 0);
        this._tblOperation.Controls.Add(this._rdoMultiply, 1, 0);
        this._tblOperation.Controls.Add(this._rdoAdd, 0, 1);
        this._tblOperation.Controls.Add(this._rdoDivide, 1, 1);
        this._tblOperation.Controls.Add(this._rdoSubtract, 0, 2);
        // Three rows; the second column of the last row stays empty because there are only five
        // operations.
        this._tblOperation.RowCount = 3;
        for (int row = 0; row < 3; row++)
        {
            this._tblOperation.RowStyles.Add(new RowStyle());
        }
        this._tblOperation.AutoSize = true;
        this._tblOperation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblOperation.Dock = DockStyle.Top;
        this._tblOperation.TabIndex = 4;
        this._tblOperation.Margin = new Padding(12, 0, 21, 1);
        // 
        // tblMainLayout
        // 
        this._tblMainLayout.ColumnCount = 1;
        this._tblMainLayout.ColumnStyles.Add(new ColumnStyle());
        this._tblMainLayout.Location = new Point(12, 12);
        this._tblMainLayout.Name = "tblMainLayout";
        // Headers and panels alternate in one column: Paste, Operation and Options each followed
        // by their panel, then the buttons row.
        this._tblMainLayout.Controls.Add(this._lblPaste, 0, 0);
        this._tblMainLayout.Controls.Add(this._tblPaste, 0, 1);
        this._tblMainLayout.Controls.Add(this._lblOperation, 0, 2);
        this._tblMainLayout.Controls.Add(this._tblOperation, 0, 3);
        this._tblMainLayout.Controls.Add(this._lblOptions, 0, 4);
        this._tblMainLayout.Controls.Add(this._tblOptions, 0, 5);
        this._tblMainLayout.Controls.Add(this._tblButtonsLayout, 0, 6);
        this._tblMainLayout.RowCount = 7;
        for (int row = 0; row < 14; row++)
        {
            this._tblMainLayout.RowStyles.Add(new RowStyle());
        }
        this._tblMainLayout.AutoSize = true;
        this._tblMainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblMainLayout.Dock = DockStyle.Fill;
        this._tblMainLayout.TabIndex = 0;
        // 
        // PasteSpecialForm
        // 
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        // Fixed border with both maximize and minimize removed keeps the user from resizing the
        // dialog.
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.ShowIcon = false;
        this.ClientSize = new Size(600, 400);
        // AutoSize with GrowAndShrink fits the form to the main layout, so the 600x400 ClientSize
        // above is only a starting value.
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this._tblMainLayout);
        this.Padding = new Padding(6);
        this.Name = "PasteSpecialForm";
        this.Text = "PasteSpecialForm";
        // Panels are resumed without an immediate layout; the single PerformLayout at the end lays
        // out everything at once.
        this._tblPaste.ResumeLayout(false);
        this._tblOperation.ResumeLayout(false);
        this._tblButtonsLayout.ResumeLayout(false);
        this._tblOptions.ResumeLayout(false);
        this._tblMainLayout.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
