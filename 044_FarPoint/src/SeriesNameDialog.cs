/*
 * Hosts a modeless dialog for editing the formulas of one or more chart series fields, each in a
 * bordered text box with a select button and an example label that previews the values the formula
 * yields. The constructor fills the designer-built row, and AddSeriesRow appends more rows above
 * the OK/Cancel block; each input text box is also kept in _inputControls. Entering a text box
 * highlights its range on the sheet, and selecting cells on the sheet rewrites that box.
 * tbRange_Validating normalizes and checks the text, refreshes the preview and raises
 * SeriesChanged. The select button switches to the base class's compact mode, and
 * RestoreFromCompactMode copies the compact text back and revalidates; SeriesDataFields rebuilds
 * field objects from the boxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;

/// <summary>
/// Builds on ModelessForm, whose compact mode, selection callbacks, IgnoreUpdateSelection flag and
/// ShowSelectedCellRange highlight drive all interaction with the sheet.
/// </summary>
class SeriesNameDialog : ModelessForm
{
    #region fields
    /// <summary>
    /// Shared by all instances. int.MinValue in both coordinates means no position has been
    /// remembered yet. OnClosing stores the last location, so the next dialog opens where the
    /// previous one was closed.
    /// </summary>
    private static Point DefaultLocation = new Point(int.MinValue, int.MinValue);
    private FarPoint.Win.Spread.RalraNo _spread;
    private bool _isDataOrientationHorizontal;
    private bool _isMultiSelection;
    private SeriesDataField _seriesDataField;
    private Type _chartType;
    private SpreadChart _spreadChart;
    /// <summary>
    /// Number of series rows. It is 1 after the constructor and AddSeriesRow increments it. Its
    /// value and _firstTextbox together decide NonCatWithSuffix in validation and on enter.
    /// </summary>
    private int _seriesCounter = 1;
    /// <summary>
    /// Box treated as the first one when computing NonCatWithSuffix. It starts as the designer box
    /// and moves to the first added row when the second row is created.
    /// </summary>
    private ValidatingTextBox _firstTextbox;
    /// <summary>
    /// Set by MarkClosing. When set, OnClosing only cancels the result and clears the highlight,
    /// skipping the compact-mode and DialogResult handling.
    /// </summary>
    private bool _ftbClosed;
    /// <summary>
    /// Every range text box in row order. btnOk_Click validates them in this order and stops at the
    /// first failure.
    /// </summary>
    private List<TextBox> _inputControls = new List<TextBox>();
    /// <summary>
    /// True while btnOk_Click runs its loop. This stops tbRange_Validating from skipping its checks
    /// just because OK is the active control.
    /// </summary>
    private bool _fisok;
    /// <summary>
    /// Box that sheet selections write into and that compact mode copies its text back into. It is
    /// set when a text box or its select button gains focus.
    /// </summary>
    private TextBox _tbPrimary;
    /// <summary>
    /// Set around the compact-mode switch in RefButtonClick, so that focus leaving the text box
    /// does not run validation.
    /// </summary>
    private bool _ignoreControlSwitching;
    /// <summary>
    /// True during TransformToCompactMode, so that tbRange_Enter ignores the focus changes the
    /// switch causes.
    /// </summary>
    private bool _forceCompactMode;
    /// <summary>
    /// Holds AlwaysInCompact during OnSelectionChanged. While it is set, a successful validation
    /// leaves the preview and SeriesChanged alone.
    /// </summary>
    private bool _forceCompact;
    private EventHandler _SelectedCellRangeUpdatedHandler;

    private IContainer components;
    private Label lblRangeExample;
    private ValidatingTextBox tbRange;
    private Label lblGroupTitle;
    private Button btnCancel;
    private Button btnOk;
    private Button btnSeriesName;
    private Panel pnlTbRange;
    private TableLayoutPanel _tblMain;
    private TableLayoutPanel _tblOkCancel;
    private TableLayoutPanel tblSeriesNameTextbox;

    #endregion

    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="SeriesNameDialog"/> class.
    /// </summary>
    public SeriesNameDialog(FarPoint.Win.Spread.RalraNo spread, SpreadChart spreadChart, Type chartType, bool multiSelection, string title, string groupTitle, SeriesDataField sdf, bool dataOrientationHorizontal)
        : base(spread)
    {
        // Controls must exist before LocalizeResources sets the button texts. The localized title
        // it sets is then overwritten by the title argument below.
        InitializeComponent();

        LocalizeResources();

        _spread = spread;
        _spreadChart = spreadChart;
        _isMultiSelection = multiSelection;
        _seriesDataField = sdf;
        _chartType = chartType;
        _isDataOrientationHorizontal = dataOrientationHorizontal;
        Text = title;
        // The designer box counts as first until AddSeriesRow adds the second row.
        _firstTextbox = tbRange;
        // The box shows the stored formula with a leading "=", or empty text when there is no
        // field or formula.
        tbRange.Text = getFormula(sdf);
        tbRange.Tag = sdf;
        lblGroupTitle.Text = groupTitle;
        lblRangeExample.Text = GetRangeExample(sdf, dataOrientationHorizontal);
        SetRangeExampleTooltip(lblRangeExample);
        // Puts the compact panel at tab index 4, after the title label, box, OK and Cancel (0 to
        // 3).
        SetTabIndex(1);
        _inputControls.Add(tbRange);
    }

    private void LocalizeResources()
    {
        // Localized texts. The title set here is replaced by the constructor's title argument.
        ResourceManager res = SpreadResources.Spread;
        Text = res.GetString("CellRangeSelector.Title");
        btnOk.Text = res.GetString("Button.OK");
        btnCancel.Text = res.GetString("Button.Cancel");
    }

    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Builds one series row in _tblMain. The title label spans both columns in row 0. Row 1 holds
    /// the bordered panel with the text box and select button in column 0, and the example label in
    /// column 1. OK/Cancel sits in row 2. In the inner table, the text box sits in the middle row
    /// between two 50% rows, so it stays vertically centred, while the button spans all three rows.
    /// The text box Name "Textbox" is required, because SeriesDataFields and the select-button
    /// handlers look it up by that name.
    /// </summary>
    private void InitializeComponent()
    {
        this._tblMain = new TableLayoutPanel();
        this._tblOkCancel = new TableLayoutPanel();
        this.tblSeriesNameTextbox = new TableLayoutPanel();
        this.pnlTbRange = new Panel();
        this.tbRange = new ValidatingTextBox();
        this.btnSeriesName = new Button();
        this.lblRangeExample = new Label();
        this.lblGroupTitle = new Label();
        this.btnCancel = new Button();
        this.btnOk = new Button();
        this.pnlTbRange.SuspendLayout();
        this.tblSeriesNameTextbox.SuspendLayout();
        this._tblOkCancel.SuspendLayout();
        this._tblMain.SuspendLayout();
        this.tblMainLayoutBase.SuspendLayout();
        this.SuspendLayout();
        //tbRange
        this.tbRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.tbRange.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.tbRange.Margin = new System.Windows.Forms.Padding(0);
        this.tbRange.Name = "Textbox";
        this.tbRange.Size = new Size(160, 17);
        this.tbRange.TabIndex = 1;
        this.tbRange.TextChanged += new EventHandler(tbRange_TextChanged);
        this.tbRange.Leave += new EventHandler(tbRange_Leave);
        this.tbRange.Enter += new EventHandler(tbRange_Enter);
        this.tbRange.Validating += new CancelEventHandler(tbRange_Validating);
        //btnSeriesName
        this.btnSeriesName.Anchor = AnchorStyles.None;
        this.btnSeriesName.BackgroundImageLayout = ImageLayout.Center;
        this.btnSeriesName.Margin = new System.Windows.Forms.Padding(0);
        this.btnSeriesName.Name = "btnSeriesName";
        this.btnSeriesName.Size = new Size(17, 17);
        this.btnSeriesName.TabIndex = 4;
        this.btnSeriesName.TabStop = false;
        this.btnSeriesName.UseVisualStyleBackColor = false;
        this.btnSeriesName.Click += new EventHandler(RefButtonClick);
        this.btnSeriesName.Enter += new EventHandler(RefButtonEnter);
        //tblSeriesNameTextbox
        this.tblSeriesNameTextbox.Name = "tblSeriesNameTextbox";
        this.tblSeriesNameTextbox.AutoSize = true;
        this.tblSeriesNameTextbox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tblSeriesNameTextbox.Dock = DockStyle.Fill;
        this.tblSeriesNameTextbox.BackColor = SystemColors.Window;
        this.tblSeriesNameTextbox.ColumnCount = 2;
        this.tblSeriesNameTextbox.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.tblSeriesNameTextbox.ColumnStyles.Add(new ColumnStyle());
        this.tblSeriesNameTextbox.Controls.Add(this.tbRange, 0, 1);
        this.tblSeriesNameTextbox.Controls.Add(this.btnSeriesName, 1, 0);
        this.tblSeriesNameTextbox.SetRowSpan(this.btnSeriesName, 3);
        this.tblSeriesNameTextbox.RowCount = 3;
        this.tblSeriesNameTextbox.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this.tblSeriesNameTextbox.RowStyles.Add(new RowStyle());
        this.tblSeriesNameTextbox.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        this.tblSeriesNameTextbox.Margin = new System.Windows.Forms.Padding(0);
        //pnlTbRange
        this.pnlTbRange.Dock = DockStyle.Top;
        this.pnlTbRange.AutoSize = true;
        this.pnlTbRange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.pnlTbRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlTbRange.BackColor = SystemColors.Window;
        this.pnlTbRange.Controls.Add(this.tblSeriesNameTextbox);
        this.pnlTbRange.Name = "pnSeriesNameTextbox";
        //btnCancel
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Size = new Size(75, 21);
        this.btnCancel.MinimumSize = new Size(75, 21);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "C&ancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(btnCancel_Click);
        //btnOk
        this.btnOk.Name = "btnOk";
        this.btnOk.DialogResult = DialogResult.OK;
        this.btnOk.Size = new Size(75, 21);
        this.btnOk.MinimumSize = new Size(75, 21);
        this.btnOk.TabIndex = 2;
        this.btnOk.Text = "&OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new EventHandler(btnOk_Click);
        //tblOkCancel
        this._tblOkCancel.Name = "tblOkCancel";
        this._tblOkCancel.AutoSize = true;
        this._tblOkCancel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblOkCancel.Dock = DockStyle.Fill;
        this._tblOkCancel.ColumnCount = 3;
        this._tblOkCancel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this._tblOkCancel.ColumnStyles.Add(new ColumnStyle());
        this._tblOkCancel.ColumnStyles.Add(new ColumnStyle());
        this._tblOkCancel.Controls.Add(this.btnOk, 1, 0);
        this._tblOkCancel.Controls.Add(this.btnCancel, 2, 0);
        this._tblOkCancel.RowCount = 1;
        this._tblOkCancel.RowStyles.Add(new RowStyle());
        this._tblOkCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
        //lblRangeExample
        this.lblRangeExample.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.lblRangeExample.AutoEllipsis = true;
        this.lblRangeExample.Name = "lblSeriesNameExample";
        this.lblRangeExample.Size = new Size(100, 17);
        this.lblRangeExample.MaximumSize = new Size(100, 17);
        this.lblRangeExample.TabIndex = 2;
        this.lblRangeExample.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //lblGroupTitle
        this.lblGroupTitle.Dock = DockStyle.Left;
        this.lblGroupTitle.AutoSize = true;
        this.lblGroupTitle.Size = new Size(100, 17);
        this.lblGroupTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblGroupTitle.Name = "lblSeriesName";
        this.lblGroupTitle.TabIndex = 0;
        //tblMain
        this._tblMain.Name = "tblMain";
        this._tblMain.AutoSize = true;
        this._tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this._tblMain.Dock = DockStyle.Fill;
        this._tblMain.ColumnCount = 2;
        this._tblMain.ColumnStyles.Add(new ColumnStyle());
        this._tblMain.ColumnStyles.Add(new ColumnStyle());
        this._tblMain.Controls.Add(this.lblGroupTitle, 0, 0);
        this._tblMain.Controls.Add(this.pnlTbRange, 0, 1);
        this._tblMain.Controls.Add(this.lblRangeExample, 1, 1);
        this._tblMain.Controls.Add(this._tblOkCancel, 0, 2);
        this._tblMain.SetColumnSpan(this.lblGroupTitle, 2);
        this._tblMain.SetColumnSpan(this._tblOkCancel, 2);
        this._tblMain.RowCount = 3;
        this._tblMain.RowStyles.Add(new RowStyle());
        this._tblMain.RowStyles.Add(new RowStyle());
        this._tblMain.RowStyles.Add(new RowStyle());
        this.tblMainLayoutBase.Controls.Add(this._tblMain, 0, 1);
        //SeriesNameDialog
        this.Name = "CellRangeSelector";
        this.Text = "CellRangeSelector";
        this.HelpButton = false;
        this.CancelButton = this.btnCancel;
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Controls.SetChildIndex(this.tblMainLayoutBase, 0);
        this._tblOkCancel.ResumeLayout(false);
        this._tblOkCancel.PerformLayout();
        this.tblSeriesNameTextbox.ResumeLayout(false);
        this.tblSeriesNameTextbox.PerformLayout();
        this.pnlTbRange.ResumeLayout(false);
        this.pnlTbRange.PerformLayout();
        this._tblMain.ResumeLayout(false);
        this._tblMain.PerformLayout();
        this.tblMainLayoutBase.ResumeLayout(false);
        this.tblMainLayoutBase.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
        this.tblMainLayoutBase.TabStop = false;
        this._tblMain.TabStop = false;
        this.pnlTbRange.TabStop = false;
        this.tblSeriesNameTextbox.TabStop = false;
        this._tblOkCancel.TabStop = false;
        this.lblGroupTitle.TabIndex = 0;
        this.tbRange.TabIndex = 1;
        this.btnSeriesName.TabStop = false;
        this.lblRangeExample.TabStop = false;
        this.btnOk.TabIndex = 2;
        this.btnCancel.TabIndex = 3;
    }
    #endregion

    #region Protected Method

    /// <summary>
    /// Replaces the designer select button's image with one scaled by the current DPI factor. The
    /// old bitmap is disposed first so it is not leaked. Rows from AddSeriesRow instead share
    /// SelectButtonBase.BackgroundImage.
    /// </summary>
    private void UpdateSelfBackgourndImageForDPI()
    {
        if (btnSeriesName != null)
        {
            Assembly asm = typeof(SeriesNameDialog).Assembly;
            //BackgroundImage Dispose
            if (btnSeriesName.BackgroundImage != null)
            {
                btnSeriesName.BackgroundImage.Dispose();
            }
            btnSeriesName.BackgroundImage = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(asm,
                    "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.SelectButtonBase.BackgroundImage.png",
                    FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor);
        }
    }

    /// <summary>
    /// Escape first makes Cancel the active control. tbRange_Validating then sees Cancel and skips
    /// validation, so an invalid box cannot block closing. The base class then handles the key.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.Escape)
            this.ActiveControl = btnCancel;
        return base.ProcessDialogKey(keyData);
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Reuses the position remembered by a previous dialog only once one has been stored.
        if (DefaultLocation.X != int.MinValue && DefaultLocation.Y != int.MinValue)
        {
            this.Location = DefaultLocation;
        }
        UpdateSelfBackgourndImageForDPI();
        // The compact panel stays hidden until a select button switches to compact mode.
        this.CompactPanel.Visible = false;
    }

    /// <summary>
    /// Closing has three cases. After MarkClosing, the result becomes Cancel and the base close
    /// logic is bypassed. In compact mode, a close request only restores the full dialog and is
    /// cancelled. Otherwise the location is remembered; a close with no result, such as the
    /// title-bar button, is cancelled and rerouted through btnCancel_Click, whose Close call
    /// re-enters here with Cancel set.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        if (_ftbClosed)
        {
            DialogResult = DialogResult.Cancel;
            base.ShowSelectedCellRange(null);
            return;
        }
        if (IsInCompactMode)
        {
            RestoreFromCompactMode();
            e.Cancel = true;
            DialogResult = DialogResult.None;
        }
        else
        {
            // Stored in the static field so the next dialog opens at this position.
            DefaultLocation = this.Location;
            if (DialogResult == DialogResult.None)
            {
                e.Cancel = true;
                btnCancel_Click(btnCancel, EventArgs.Empty);
            }
            else
            {
                // Only a close with a result reaches the base handler and clears the sheet
                // highlight.
                base.OnClosing(e);
                base.ShowSelectedCellRange(null);
            }
        }
    }

    internal override void MarkClosing()
    {
        // Read by OnClosing to short-circuit the normal close handling.
        this._ftbClosed = true;
        base.MarkClosing();
    }

    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        // For this message, Cancel becomes the active control before base processing, so a focused
        // invalid box is not validated, as with Escape.
        if (m.Msg == 0x10)
        {
            this.ActiveControl = btnCancel;
        }
        base.WndProc(ref m);
    }
    protected override void OnClosed(EventArgs e)
    {
        // The owner is shown again whenever the dialog closes.
        Owner.Visible = true;
        base.OnClosed(e);
    }
    #endregion

    #region internal methods

    /// <summary>
    /// Adds the "=" prefix the text boxes use. For example, a Formula of Sheet1!A1:A4 gives
    /// "=Sheet1!A1:A4".
    /// </summary>
    private string getFormula(SeriesDataField sdf)
    {
        if (sdf == null || String.IsNullOrEmpty(sdf.Formula))
        {
            return string.Empty;
        }
        return "=" + sdf.Formula;
    }

    public void AddSeriesRow(string title, SeriesDataField sdf)
    {
        // l is the index of the OK/Cancel row, which is always the last row. With the
        // constructor's three rows, l is 2: the title goes to row 2, the box and preview to row 3,
        // and OK/Cancel moves to row 4.
        int l = _tblMain.RowCount - 1;
        //TableLayoutPanel
        TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
        Label lblGroupTitle = new Label();
        Label lblRangeExample = new Label();
        Panel pnlTbRange = new Panel();
        Button btnTbRange = new Button();
        ValidatingTextBox tbRange = new ValidatingTextBox();
        _seriesCounter++;
        // The first added row becomes _firstTextbox. Later rows leave it unchanged.
        if (_seriesCounter == 2)
            _firstTextbox = tbRange;
        lblRangeExample.TabStop = false;
        btnTbRange.TabStop = false;
        tableLayoutPanel1.TabStop = false;
        pnlTbRange.TabStop = false;
        // Tab indices are derived from the row index. For l = 2 this gives title 2, box 3, OK 4
        // and Cancel 5; for l = 4 it gives 6 to 9.
        int RowStart = (l - 1) * 2;
        lblGroupTitle.TabIndex = RowStart;
        tbRange.TabIndex = RowStart + 1;
        btnOk.TabIndex = RowStart + 2;
        btnCancel.TabIndex = RowStart + 3;

        // Layout is suspended on every affected container so that the remove, add and row count
        // changes are laid out once at the end.
        this._tblOkCancel.SuspendLayout();
        pnlTbRange.SuspendLayout();
        tableLayoutPanel1.SuspendLayout();
        this._tblMain.SuspendLayout();
        this.tblMainLayoutBase.SuspendLayout();
        this.SuspendLayout();

        //IniControl
        this._tblMain.Controls.Remove(this._tblOkCancel);

        //TbRange
        tbRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        tbRange.Margin = new System.Windows.Forms.Padding(0);
        // Border and AcceptsTab are copied from the designer box so added rows look and behave the
        // same.
        tbRange.BorderStyle = this.tbRange.BorderStyle;
        tbRange.AcceptsTab = this.tbRange.AcceptsTab;
        tbRange.Tag = sdf;
        // Must stay "Textbox"; SeriesDataFields and the select-button handlers find the box by
        // this name.
        tbRange.Name = "Textbox";
        tbRange.Text = getFormula(sdf);
        tbRange.Size = new Size(160, 17);
        tbRange.Validating += new CancelEventHandler(tbRange_Validating);
        tbRange.Enter += new EventHandler(tbRange_Enter);
        tbRange.Leave += new EventHandler(tbRange_Leave);
        tbRange.TextChanged += new EventHandler(tbRange_TextChanged);

        //btnSeriesName
        btnTbRange.Anchor = AnchorStyles.None;
        btnTbRange.Size = new Size(17, 17);
        btnTbRange.Margin = new System.Windows.Forms.Padding(0);
        // Added rows reuse the base class image rather than the DPI-scaled bitmap made in
        // UpdateSelfBackgourndImageForDPI.
        btnTbRange.BackgroundImage = SelectButtonBase.BackgroundImage;
        btnTbRange.BackgroundImageLayout = this.btnSeriesName.BackgroundImageLayout;
        btnTbRange.UseVisualStyleBackColor = false;
        btnTbRange.Click += new EventHandler(RefButtonClick);
        btnTbRange.Enter += new EventHandler(RefButtonEnter);

        //tableLayoutPanel1
        tableLayoutPanel1.AutoSize = true;
        tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.BackColor = SystemColors.Window;
        tableLayoutPanel1.Dock = DockStyle.Fill;
        tableLayoutPanel1.ColumnCount = 2;
        // Same grid as the designer row: a 100% text column and an auto-sized button column. The
        // 50% rows above and below centre the box.
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        tableLayoutPanel1.Controls.Add(tbRange, 0, 1);
        tableLayoutPanel1.Controls.Add(btnTbRange, 1, 0);
        tableLayoutPanel1.SetRowSpan(btnTbRange, 3);
        tableLayoutPanel1.RowCount = 3;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.RowStyles.Add(new RowStyle());
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);

        //pnlTbRange
        pnlTbRange.AutoSize = true;
        pnlTbRange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        pnlTbRange.Dock = DockStyle.Top;
        pnlTbRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        pnlTbRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        pnlTbRange.BackColor = SystemColors.Window;
        pnlTbRange.Controls.Add(tableLayoutPanel1);

        //lblGroupTitle
        lblGroupTitle.Dock = DockStyle.Left;
        lblGroupTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblGroupTitle.AutoSize = true;
        lblGroupTitle.Text = title;

        //lblRangeExample
        lblRangeExample.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        lblRangeExample.Size = new Size(100, 17);
        lblRangeExample.MaximumSize = new Size(100, 17);
        lblRangeExample.AutoEllipsis = this.lblRangeExample.AutoEllipsis;
        lblRangeExample.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblRangeExample.Name = "ExampleLabel";
        // The preview is filled immediately from the given field. An empty or null field turns
        // into the disabled select-range prompt.
        lblRangeExample.Text = GetRangeExample(sdf, _isDataOrientationHorizontal);
        SetRangeExampleTooltip(lblRangeExample);

        _tblMain.Controls.Add(lblGroupTitle, 0, l);
        _tblMain.Controls.Add(pnlTbRange, 0, l + 1);
        _tblMain.Controls.Add(lblRangeExample, 1, l + 1);
        _tblMain.SetColumnSpan(lblGroupTitle, 2);
        // Two rows are added for the title and the box. RowCount - 1 is then l + 2, where
        // OK/Cancel goes back.
        _tblMain.RowCount += 2;
        _tblMain.RowStyles.Add(new RowStyle());
        _tblMain.RowStyles.Add(new RowStyle());
        _tblMain.Controls.Add(this._tblOkCancel, 0, _tblMain.RowCount - 1);

        // Moves the compact panel to tab index l + 3.
        SetTabIndex(l);

        // Registers the box so btnOk_Click validates it.
        _inputControls.Add(tbRange);
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        pnlTbRange.ResumeLayout(false);
        pnlTbRange.PerformLayout();
        this._tblOkCancel.ResumeLayout(false);
        this._tblOkCancel.PerformLayout();
        _tblMain.ResumeLayout(false);
        _tblMain.PerformLayout();
        tblMainLayoutBase.ResumeLayout(false);
        tblMainLayoutBase.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    protected override void TransformToCompactMode()
    {
        // The flag is raised only for the duration of the base switch, so that tbRange_Enter
        // ignores focus events it causes. The compact box width is captured and reapplied because
        // the base transform may change it.
        bool original = _forceCompactMode;
        _forceCompactMode = true;
        int width = tbCompact.Width;
        _tblMain.Visible = false;
        CompactPanel.Visible = true;
        base.TransformToCompactMode();
        tbCompact.Width = width;
        _forceCompactMode = original;
    }

    /// <summary>
    /// Sets the tab index.
    /// </summary>
    /// <param name="seriesCounter">The series counter (starts with 1).</param>
    private void SetTabIndex(int seriesCounter)
    {
        // The compact panel is not a tab stop. Its index is the argument plus 3; for the
        // constructor's argument of 1 this gives 4.
        CompactPanel.TabStop = false;
        CompactPanel.TabIndex = seriesCounter + 3;
    }
    #endregion

    #region Events
    private void btnOk_Click(object sender, EventArgs e)
    {
        // One CancelEventArgs is shared across the loop, so it only needs checking after each
        // call.
        CancelEventArgs cancel = new CancelEventArgs();
        _fisok = true;
        foreach (TextBox textbox in _inputControls)
        {
            // The first box that fails gets focus with its whole text selected; the dialog then
            // stays open and _fisok is cleared again.
            tbRange_Validating(textbox, cancel);
            if (cancel.Cancel)
            {
                textbox.Focus();
                textbox.SelectionLength = 0;
                textbox.SelectionStart = textbox.Text.Length;
                textbox.SelectAll();
                _fisok = false;
                return;
            }
        }
        // Only when every box passes is the result set and Close called. OnClosing then passes the
        // close to the base class.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Close reaches OnClosing with Cancel set, which closes the dialog unless it is in compact
        // mode.
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    /// <summary>
    /// Gets the range example.
    /// </summary>
    /// <param name="sdf">The SeriesDataField.</param>
    /// <param name="dataOrientationHorizontal">if set to <c>true</c> [data orientation horizontal].</param>
    /// <returns>string used to display data created from <paramref name="sdf"/>.</returns>
    private string GetRangeExample(SeriesDataField sdf, bool dataOrientationHorizontal)
    {
        // Empty text makes SetRangeExampleTooltip show the disabled select-range prompt instead.
        if (sdf == null || sdf.IsEmpty())
        {
            return String.Empty;
        }
        // The field's DataType is switched to Text while values are read, so that they are read as
        // text; AutoIndex is kept. The original type is put back below, because the field may
        // belong to the caller.
        SegmentDataType sdt = sdf.DataType;
        if (sdf.DataType != SegmentDataType.AutoIndex)
        {
            sdf.DataType = SegmentDataType.Text;
        }
        List<string> dataList = new List<string>();
        // AutoIndex fields show at most 4 values. Other fields show every value.
        int l = (sdf.DataType != SegmentDataType.AutoIndex) ? sdf.Count : Math.Min(sdf.Count, 4);
        for (int i = 0; i < l; i++)
        {
            object o = sdf.GetValue(i);
            dataList.Add((o == null) ? string.Empty : o.ToString());
        }
        sdf.DataType = sdt;
        // With a single series, the list is padded to four entries. For example, values a and b
        // give "= a, b, , ".
        if (_seriesCounter == 1)
        {
            while (dataList.Count < 4)
            {
                dataList.Add(String.Empty);
            }
        }
        // Carriage returns and line feeds are stripped so the preview stays on a single line.
        return "= " + String.Join(", ", dataList.ToArray()).Replace("\r", String.Empty).Replace("\n", String.Empty);
    }

    /// <summary>
    /// Gets a list of SeriesDataField
    /// </summary>
    public List<SeriesDataField> SeriesDataFields
    {
        get
        {
            // Each Panel in _tblMain other than the compact panel and the OK/Cancel block is a
            // series row. Fields come out in the order those panels sit in the Controls
            // collection.
            List<SeriesDataField> ret = new List<SeriesDataField>();

            Panel pnlTbRange = null, tempPnlTbRange = null;
            foreach (Control c in _tblMain.Controls)
            {
                if (c is Panel && c != this.CompactPanel && c != _tblOkCancel)
                {
                    pnlTbRange = (Panel)c;
                    if (tempPnlTbRange == null)
                    {
                        tempPnlTbRange = pnlTbRange;
                    }
                    // The panel's first child is the inner table; the box is found in it by the
                    // name "Textbox".
                    TextBox textBox = (TextBox)(pnlTbRange.Controls[0]).Controls["Textbox"];
                    if (textBox != null)
                    {
                        String formula = AutoCorrectFormula(textBox.Text);
                        // Each field gets the DataSetting of the constructor's field, if there was
                        // one, and the dialog's orientation.
                        SeriesDataField sdf = new SeriesDataField(this._spread, "{FieldName}", formula);
                        if (_seriesDataField != null)
                        {
                            sdf.DataSetting = _seriesDataField.DataSetting;
                        }
                        sdf.DataOrientation = _isDataOrientationHorizontal ? DataOrientation.Row : DataOrientation.Column;
                        ret.Add(sdf);
                    }
                }
            }
            // With several rows, the first field holds the series name. If that field has a
            // reference error and its formula does not start with "=", it is replaced by a quoted
            // string literal with inner quotes doubled. For example, a"b becomes "a""b".
            if (ret.Count > 1)
            {
                ret[0].RefreshReferenceError();
                if (ret[0] == null || (ret[0].ReferenceError && !ret[0].Formula.StartsWith("=")))
                {
                    TextBox textBox = (TextBox)(tempPnlTbRange.Controls[0]).Controls["Textbox"];
                    if (textBox != null && !String.IsNullOrEmpty(textBox.Text))
                    {
                        SeriesDataField sdf = new SeriesDataField(this._spread, "DataFieldSeriesName", "\"" + textBox.Text.Replace("\"", "\"\"") + "\"");
                        if (this._seriesDataField != null)
                        {
                            sdf.DataSetting = _seriesDataField.DataSetting;
                        }
                        ret[0] = sdf;
                    }
                }
            }
            return ret;
        }
    }

    private void SetRangeExampleTooltip(Label label)
    {
        // Empty text is replaced by the localized select-range prompt and the label is disabled
        // (grayed). Any other text enables it.
        if (label.Text.Length == 0)
        {
            label.Text = SpreadResources.Strings.GetString("RalraNo.SelectRange");
            label.Enabled = false;
        }
        else
        {
            label.Enabled = true;
        }
    }

    protected override bool ProcessMnemonic(char charCode)
    {
        // In compact mode every mnemonic is swallowed. Outside it, only keys with exactly Alt held
        // are handled.
        if (IsInCompactMode)
        {
            return true;
        }
        Keys mod = ModifierKeys;
        if (mod != Keys.Alt)
        {
            return false;
        }
        // Alt+A is Cancel's designer mnemonic. Cancel is made active first so that validation of
        // the focused box is skipped.
        if (charCode == 'a' || charCode == 'A')
        {
            this.FindForm().ActiveControl = btnCancel;
        }
        return base.ProcessMnemonic(charCode);
    }

    private void SelectedCellRangeUpdated()
    {
        // Raises SeriesChanged with the dialog as sender.
        if (_SelectedCellRangeUpdatedHandler != null)
            _SelectedCellRangeUpdatedHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Validation is skipped in four cases: during a compact switch; when OK or Cancel is active
    /// outside btnOk_Click; when the active control is this box's own select button; and for the
    /// designer box in multi-selection mode. On failure, e.Cancel is set, a message is shown and
    /// the text is selected. On success, the preview is refreshed and SeriesChanged raised, unless
    /// _forceCompact is set.
    /// </summary>
    private void tbRange_Validating(object sender, CancelEventArgs e)
    {
        if (_ignoreControlSwitching)
        {
            return;
        }
        Control control = this.ActiveControl;
        if ((!_fisok && control == this.btnCancel)
            || (!_fisok && control == this.btnOk))
        {
            return;
        }
        TextBox textBox = (TextBox)sender;
        if ((control is Button) && (((Button)control).Parent == textBox.Parent))
        {
            return;
        }
        // The panel is the box's grandparent (box, then inner table, then panel). Its cell in
        // _tblMain locates the preview label one column to the right.
        Panel pnlTbRange = (Panel)textBox.Parent.Parent;
        bool isFirstTextbox = textBox == this.tbRange;
        if (this._isMultiSelection && isFirstTextbox)
        {
            return;
        }
        TableLayoutPanelCellPosition pos = _tblMain.GetCellPosition(pnlTbRange);
        Label exampleLabel = (Label)_tblMain.GetControlFromPosition(pos.Column + 1, pos.Row);
        // NonCatWithSuffix is true when there is one row, or when this is _firstTextbox and there
        // are more than two rows; in that second case it holds only if the chart type lacks
        // category names. For example, with 2 rows it is false for every box, and with 1 row it is
        // always true.
        bool NonCatWithSuffix = (_seriesCounter == 1) || ((_firstTextbox == textBox) && (_seriesCounter > 2));
        if (NonCatWithSuffix && (_seriesCounter > 2))
        {
            NonCatWithSuffix = !SpreadChartExtension.Instance.HasCategoryNames(_chartType);
        }
        if (String.IsNullOrEmpty(textBox.Text.Trim()))
        {
            // Empty text is an error only for a box that is neither the designer box nor
            // NonCatWithSuffix. Otherwise it is accepted and the preview reverts to the prompt.
            if (!isFirstTextbox && !NonCatWithSuffix)
            {
                _errorBeingShown = true;
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.Chart.SeriesMustContainValue"), _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _errorBeingShown = false;
                e.Cancel = true;
            }
            exampleLabel.Text = GetRangeExample(null, _isDataOrientationHorizontal);
            SetRangeExampleTooltip(exampleLabel);
            if (!e.Cancel)
            {
                SelectedCellRangeUpdated();
            }
            return;
        }
        else
        {
            // In the name box, plain text without "=" is wrapped as a string formula. For example,
            // Sales becomes ="Sales".
            if (!NonCatWithSuffix & isFirstTextbox && !textBox.Text.StartsWith("="))
            {
                // IgnoreUpdateSelection stops the programmatic text change from re-highlighting
                // the sheet through tbRange_TextChanged.
                IgnoreUpdateSelection = true;
                textBox.Text = "=\"" + textBox.Text.Replace("\"", "\"\"") + "\"";
                IgnoreUpdateSelection = false;
            }
        }
        // This is null only when the corrected text is empty, which leads to the ErrorFormula
        // message below.
        SeriesDataField sdf = CreateSeriesDataField(textBox.Text);
        if (sdf != null)
        {
            if (sdf.ReferenceError)
            {
                // In a NonCatWithSuffix box, unparseable plain text is turned into a literal text
                // array. Both abc and "abc" become ={"abc"}.
                if (NonCatWithSuffix && !textBox.Text.StartsWith("=") && !textBox.Text.StartsWith("{"))
                {
                    IgnoreUpdateSelection = true;
                    if (textBox.Text.StartsWith("\""))
                    {
                        textBox.Text = "={" + textBox.Text + "}";
                    }
                    else
                    {
                        textBox.Text = "={\"" + textBox.Text.Replace("\"", "\"\"") + "\"}";
                    }
                    IgnoreUpdateSelection = false;
                    sdf = CreateSeriesDataField(textBox.Text);
                }
            }
            SpreadChartExtension scht = SpreadChartExtension.Instance;
            // A field with no segments counts as an error.
            bool isError = sdf.Segments.Count == 0;

            if (!isError)
            {
                if (NonCatWithSuffix)
                {
                    if (sdf.Segments.Count > 0)
                    {
                        // If every segment is a string, the text is rewritten in canonical form.
                        // One string keeps its own formula; several are merged into a text array.
                        // The text is then re-parsed.
                        List<String> inString = new List<string>();
                        foreach (ISegmentData seg in sdf.Segments)
                        {
                            if (seg is StringSegmentData)
                            {
                                inString.Add(((StringSegmentData)seg).Value);
                            }
                            else
                            {
                                inString = null;
                                break;
                            }
                        }
                        if (inString != null && inString.Count > 0)
                        {
                            IgnoreUpdateSelection = true;
                            if ((inString.Count == 1) && (sdf.Segments[0] is StringSegmentData))
                            {
                                textBox.Text = "=" + scht.GetFormula(sdf.Segments[0]);
                            }
                            else
                            {
                                ArraySegmentData asd = new ArraySegmentData(inString);
                                asd.DataType = SegmentDataType.Text;
                                textBox.Text = "=" + scht.GetFormula(asd);
                            }
                            IgnoreUpdateSelection = false;
                            sdf = CreateSeriesDataField(textBox.Text);
                        }
                    }
                }
                else
                {
                    if (isFirstTextbox)
                    {
                        // In the name box, it is an error to have more than one segment, a segment
                        // that is neither string nor cell range, or a range spanning more than one
                        // row and more than one column.
                        isError = ((sdf.Segments.Count > 1) || !((sdf.Segments[0] is StringSegmentData) || (sdf.Segments[0] is CellRangeSegmentData))) || !AreAllConnectedDataDirectionSheetCellRanges(sdf.Segments);
                    }
                    else
                    {
                        if (sdf.Segments.Count > 1)
                        {
                            foreach (ISegmentData seg in sdf.Segments)
                            {
                                if (seg is SheetCellRange)
                                {
                                    SheetCellRange range = (SheetCellRange)seg;
                                    // A count of -1 stands for the whole sheet dimension. Any
                                    // range spanning more than one row and more than one column
                                    // marks an error, and so does any non-range segment.
                                    isError |= ((((range.RowCount == -1) ? range.SheetView.RowCount : range.RowCount) > 1) && (((range.ColumnCount == -1) ? range.SheetView.ColumnCount : range.ColumnCount) > 1));
                                }
                                else
                                {
                                    isError = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (sdf.Segments[0] is StringSegmentData)
                            {
                                IgnoreUpdateSelection = true;
                                // A lone string segment in a data box is replaced by the
                                // one-element array ={0}.
                                textBox.Text = "={0}";
                                IgnoreUpdateSelection = false;
                                sdf = CreateSeriesDataField(textBox.Text);
                            }
                            else if (sdf.Segments[0] is ArraySegmentData)
                            {
                                ArraySegmentData asd = (ArraySegmentData)sdf.Segments[0];
                                // Non-numeric entries of an array are replaced before the array is
                                // written back as a formula.
                                asd.ReplaceNonNumeric();
                                IgnoreUpdateSelection = true;
                                textBox.Text = "=" + scht.GetFormula(asd);
                                IgnoreUpdateSelection = false;
                                sdf = CreateSeriesDataField(textBox.Text);
                            }
                        }
                    }
                }
            }
            if (!isError)
            {
                // A reference error counts as a failure even when the segment checks passed.
                isError = sdf.ReferenceError;
            }
            if (!sdf.ReferenceError)
            {
                if (isError)
                {
                    // This rechecks boxes that failed the checks above without a reference error.
                    // The name box stays failed. A data box with one segment is accepted. A data
                    // box with several segments fails only if a segment is not a sheet range or
                    // spans more than one row and more than one column.
                    isError = isFirstTextbox;
                    if (!isFirstTextbox && sdf.Segments.Count > 1)
                    {
                        foreach (ISegmentData seg in sdf.Segments)
                        {
                            if (seg is SheetCellRange)
                            {
                                SheetCellRange range = (SheetCellRange)seg;
                                if (((range.RowCount == -1) ? range.SheetView.RowCount : range.RowCount) <= 1)
                                {
                                    continue;
                                }
                                if (((range.ColumnCount == -1) ? range.SheetView.ColumnCount : range.ColumnCount) <= 1)
                                {
                                    continue;
                                }
                                isError = true;
                                break;
                            }
                            else
                            {
                                isError = true;
                                break;
                            }
                        }
                    }
                }
                else if (!isFirstTextbox && sdf.Segments.Count == 1 && (sdf.Segments[0] is SheetCellRange))
                {
                    SheetCellRange range = (SheetCellRange)sdf.Segments[0];
                    // A single sheet range in a data box fails when it is two-dimensional, unless
                    // the box is NonCatWithSuffix.
                    isError = ((!NonCatWithSuffix && (((range.RowCount == -1) ? range.SheetView.RowCount : range.RowCount) > 1)) && (((range.ColumnCount == -1) ? range.SheetView.ColumnCount : range.ColumnCount) > 1));
                }
                else if (sdf.Segments != null && sdf.Segments.Count == 1 && !(sdf.Segments[0] is SheetCellRange))
                {
                    SpreadChartExtension spreadchartex = new SpreadChartExtension();
                    // When the chart has extended series, a single non-range segment is rejected
                    // with its own message, and the method returns at once.
                    if (spreadchartex.HasChartExSeries(_spreadChart))
                    {
                        _errorBeingShown = true;
                        String message = SpreadResources.HelpStrings.GetString("RalraNo.ChartEx.InvalidFormulaReference");
                        MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        _errorBeingShown = false;
                        e.Cancel = true;
                        textBox.SelectAll();
                        return;
                    }
                }
            }
            if (isError)
            {
                _errorBeingShown = true;
                // InvalidFormula is used for the name box when there is no reference error and it
                // is not NonCatWithSuffix. Every other failure uses InvalidFormulaReference.
                String message = isFirstTextbox && !sdf.ReferenceError && !NonCatWithSuffix ? SpreadResources.HelpStrings.GetString("RalraNo.InvalidFormula") : SpreadResources.HelpStrings.GetString("RalraNo.InvalidFormulaReference");
                MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                _errorBeingShown = false;
            }
            else
            {
                if (!_forceCompact)
                {
                    if (NonCatWithSuffix && !scht.HasCategoryNames(_chartType))
                    {
                        // This caps the preview at four values through GetRangeExample.
                        sdf.DataType = SegmentDataType.AutoIndex;
                    }
                    exampleLabel.Text = GetRangeExample(sdf, _isDataOrientationHorizontal);
                    SetRangeExampleTooltip(exampleLabel);
                    SelectedCellRangeUpdated();
                }
                return;
            }
        }
        else
        {
            _errorBeingShown = true;
            MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.ErrorFormula"), _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            _errorBeingShown = false;
        }
        // Each failure path that did not return earlier ends here, keeping focus in the box.
        e.Cancel = true;
        textBox.SelectAll();
    }

    /// <summary>
    /// Returns false as soon as one cell range spans more than one row and more than one column,
    /// where a count of -1 counts as more than one. Non-range segments are ignored, and an empty
    /// list gives true. For example, A1:A5 passes and A1:B5 fails.
    /// </summary>
    private bool AreAllConnectedDataDirectionSheetCellRanges(IList<ISegmentData> Segments)
    {
        foreach (ISegmentData seg in Segments)
        {
            if (seg is FarPoint.Win.Spread.Model.CellRange)
            {
                FarPoint.Win.Spread.Model.CellRange range = (FarPoint.Win.Spread.Model.CellRange)seg;
                if (range.RowCount > 1 || range.RowCount == -1)
                {
                    if (range.ColumnCount > 1 || range.ColumnCount == -1)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    private void RefButtonClick(object sender, EventArgs e)
    {
        // The button's parent is the inner table, where the box is found by its name.
        Panel pnlTbRange = (Panel)(((Button)sender).Parent);
        this._tbPrimary = (TextBox)pnlTbRange.Controls["Textbox"];
        // AlwaysInCompact makes RestoreFromCompactMode revalidate the box. _ignoreControlSwitching
        // suppresses the validation that focus leaving the box would otherwise trigger.
        AlwaysInCompact = true;
        _ignoreControlSwitching = true;
        TransformToCompactMode();
        _ignoreControlSwitching = false;
    }

    protected override bool RestoreFromCompactMode()
    {
        _tblMain.Visible = true;
        CompactPanel.Visible = false;
        // AlwaysInCompact is captured before the base restore, which may change it.
        bool IsForceCompactModeBK = AlwaysInCompact;
        base.RestoreFromCompactMode();
        if (_tbPrimary != null)
        {
            int s = _tbCompact.SelectionStart;
            int l = _tbCompact.SelectionLength;
            string stextable = null;
            string tableContent = null;
            bool temp = IgnoreUpdateSelection;
            // Both Undo calls run with IgnoreUpdateSelection set so they do not re-highlight the
            // sheet. The text after the first Undo is kept in stextable, and the text after the
            // second is copied into _tbPrimary.
            IgnoreUpdateSelection = true;
            _tbCompact.Undo();
            stextable = _tbCompact.Text;
            _tbCompact.Undo();
            tableContent = _tbCompact.Text;
            IgnoreUpdateSelection = temp;
            _tbPrimary.Text = _tbCompact.Text;
            if (!IsInCompactMode)
            {
                _tbCompact = _tbPrimary;
                _tbCompact.Focus();
                // When compact mode was opened by a select button and there is a selection,
                // stextable is pasted over the box and undone, and then the saved selection start
                // and length are restored.
                if (l != -1 & IsForceCompactModeBK)
                {
                    IgnoreUpdateSelection = true;
                    _tbCompact.SelectAll();
                    _tbCompact.Paste(stextable);
                    _tbCompact.Undo();
                    _tbCompact.DeselectAll();
                    _tbCompact.SelectionStart = s;
                    _tbCompact.SelectionLength = l;
                    IgnoreUpdateSelection = temp;
                }
            }
            // When AlwaysInCompact is still set, the restored text is revalidated and false is
            // returned; otherwise the result is true.
            if (AlwaysInCompact)
            {
                tbRange_Validating(_tbPrimary, new CancelEventArgs());
                return false;
            }
        }
        return true;
    }

    private void tbRange_Enter(object sender, EventArgs e)
    {
        // Focus changes caused by TransformToCompactMode are ignored.
        if (_forceCompactMode)
        {
            return;
        }
        _tbPrimary = (TextBox)sender;
        // Activates the sheet named in the text, falling back to the chart's sheet. It then
        // highlights the parsed range and mirrors the text into the compact box.
        ActiveSheetView(_tbPrimary.Text, _spreadChart != null ? _spreadChart.SheetView : null);
        SeriesDataField dfld = CreateSeriesDataField(_tbPrimary.Text);
        if (dfld != null)
            dfld.DataOrientation = _isDataOrientationHorizontal ? DataOrientation.Row : DataOrientation.Column;
        ShowSelectedCellRange(dfld);
        tbCompact.Text = _tbPrimary.Text;
        if (!IsInCompactMode)
        {
            _tbCompact = _tbPrimary;
        }
        // With an empty box, the chart's sheet becomes the active sheet.
        if (String.IsNullOrEmpty(_tbPrimary.Text) && _spreadChart.SheetView != null)
            _spread.ActiveSheet = _spreadChart.SheetView;

        // A field with a reference error leaves the preview as it is.
        if (dfld != null && dfld.ReferenceError) return;

        Panel pnlTbRange = (Panel)_tbPrimary.Parent.Parent;
        TableLayoutPanelCellPosition pos = _tblMain.GetCellPosition(pnlTbRange);
        Label exampleLabel = (Label)_tblMain.GetControlFromPosition(pos.Column + 1, pos.Row);
        if (dfld != null)
        {
            // Same NonCatWithSuffix rule as in validation. Without category names the preview is
            // capped via AutoIndex.
            bool NonCatWithSuffix = (_seriesCounter == 1) || ((_firstTextbox == _tbPrimary) && (_seriesCounter > 2));
            if (NonCatWithSuffix && !SpreadChartExtension.Instance.HasCategoryNames(_chartType))
            {
                dfld.DataType = SegmentDataType.AutoIndex;
            }
        }
        exampleLabel.Text = GetRangeExample(dfld, _isDataOrientationHorizontal);
        SetRangeExampleTooltip(exampleLabel);

    }

    protected override void OnSelectionChanged(FarPoint.Win.Spread.Model.CellRange newSelection, FarPoint.Win.Spread.Model.CellRange[] model)
    {
        base.OnSelectionChanged(newSelection, model);
        // A new selection on the sheet rewrites the primary box. It is then validated with
        // _forceCompact set to AlwaysInCompact, so the preview and SeriesChanged are skipped while
        // a select button is driving compact mode.
        UpdateSelectionCellRange(this._spread.ActiveView.GetSheetView(), model);
        _forceCompact = AlwaysInCompact;
        tbRange_Validating(_tbPrimary, new CancelEventArgs());
        _forceCompact = false;
        // The caret is moved to the end of the rewritten text.
        _tbCompact.SelectionStart = _tbCompact.Text.Length;
    }

    public event EventHandler SeriesChanged
    {
        add
        {
            // Compare-exchange loop: the new handler is combined with the current delegate and
            // stored only if the field did not change in between; otherwise the loop retries with
            // the newer value.
            EventHandler handler = _SelectedCellRangeUpdatedHandler;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange(ref _SelectedCellRangeUpdatedHandler, handler3, handler2);
            }
            while (handler != handler2);
        }
        remove
        {
            // Same retry loop as add, removing the handler instead.
            EventHandler handler = _SelectedCellRangeUpdatedHandler;
            EventHandler handler2;
            do
            {
                handler2 = handler;
                EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                handler = System.Threading.Interlocked.CompareExchange(ref _SelectedCellRangeUpdatedHandler, handler3, handler2);
            } while (handler != handler2);
        }
    }

    protected override void UpdateSelectionCellRange(SheetView spv, FarPoint.Win.Spread.Model.CellRange[] model)
    {
        // The selected ranges are formatted into one formula and written to both the primary and
        // compact boxes. IgnoreUpdateSelection keeps the write from re-highlighting the sheet
        // through TextChanged.
        SheetCellRange[] ArrSheetRange = GetSheetCellRangeArray(spv, model);
        bool temp = IgnoreUpdateSelection;
        IgnoreUpdateSelection = true;
        this._tbPrimary.Text = this.tbCompact.Text = GetFormula(ArrSheetRange, true);
        this._tbPrimary.SelectionStart = this._tbPrimary.Text.Length;
        IgnoreUpdateSelection = temp;
    }

    private void tbRange_Leave(object sender, EventArgs e)
    {
        // The highlight is kept while in compact mode, because focus has only moved to the compact
        // box.
        if (!IsInCompactMode)
        {
            base.ShowSelectedCellRange(null);
        }
    }

    private void RefButtonEnter(object sender, EventArgs e)
    {
        Panel pnlTbRange = (Panel)(((Button)sender).Parent);
        this._tbPrimary = (TextBox)pnlTbRange.Controls["Textbox"];
        // _tbCompact still points at the previously tracked box here. It is moved to this row's
        // box only outside compact mode.
        this.tbCompact.Text = _tbCompact.Text;
        if (!IsInCompactMode)
        {
            _tbCompact = _tbPrimary;
        }
    }

    private void tbRange_TextChanged(object sender, EventArgs e)
    {
        // Programmatic rewrites are skipped; each other text change re-parses the text and updates
        // the sheet highlight.
        if (IgnoreUpdateSelection)
        {
            return;
        }
        TextBox tbRange = (TextBox)sender;
        ShowSelectedCellRange(CreateSeriesDataField(tbRange.Text));
    }

    private SeriesDataField CreateSeriesDataField(String formulaText)
    {
        // Central factory. After auto-correction, empty text gives null. Otherwise the field gets
        // the constructor field's DataSetting and the dialog's orientation, and its reference
        // error is refreshed so callers can read ReferenceError directly.
        formulaText = AutoCorrectFormula(formulaText);
        if (String.IsNullOrEmpty(formulaText))
        {
            return null;
        }
        SeriesDataField sdf = new SeriesDataField(this._spread, "{FieldName}", formulaText);
        if (_seriesDataField != null)
        {
            sdf.DataSetting = _seriesDataField.DataSetting;
        }
        sdf.DataOrientation = _isDataOrientationHorizontal ? DataOrientation.Row : DataOrientation.Column;
        sdf.RefreshReferenceError();
        return sdf;
    }
    protected override void Dispose(bool disposing)
    {
        // The designer container is disposed only on an explicit dispose, and the base class then
        // releases its own resources.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion
}
