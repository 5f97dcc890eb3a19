/*
 * Lets the user edit the four internal text margins of a shape's text frame, or switch them to
 * automatic. Bind stores the spread and calls LoadFromShape, which sets up the four number boxes,
 * hooks their events and copies the frame's margins into both Value and Tag, so Tag keeps the
 * loaded value. Ticking Automatic blanks the boxes and unticking restores the Tag values; changing
 * a box while Automatic is ticked unticks it. The _isLoading flag keeps these handlers from
 * reacting to values set from code. AcceptData checks each margin against 0 to 2112, then writes
 * either the automatic flag alone or the flag and all four margins back to the frame.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using System.Drawing;
using FarPoint;
using FarPoint.Win.Spread;

internal class MarginsTab : UserControl, IDataAcceptor
{
    /// <summary>
    /// Inclusive bounds used by ValidateData for every margin, so 2112 passes while 2112.01 or
    /// -0.01 fails.
    /// </summary>
    private static readonly decimal MinimumMargin = 0M;
    private static readonly decimal MaximumMargin = 2112M;
    /// <summary>
    /// True while code is changing values, so OnMarginValueChanged does not untick Automatic in
    /// response.
    /// </summary>
    private bool _isLoading = false;

    public bool AutoMargins
    {
        // True only when Automatic is ticked and all four boxes show empty text, which
        // OnAutomaticCheckedChanged produces through ResetText; a ticked box with a number typed
        // in counts as manual.
        get { return chkAutomatic.Checked && string.IsNullOrEmpty(nmuTop.Text) && string.IsNullOrEmpty(nmuRight.Text) && string.IsNullOrEmpty(nmuBottom.Text) && string.IsNullOrEmpty(nmuLeft.Text); }
    }

    private void AttachEventHandlers()
    {
        this.chkAutomatic.CheckedChanged += OnAutomaticCheckedChanged;
        this.nmuLeft.ValueChanged += OnMarginValueChanged;
        this.nmuRight.ValueChanged += OnMarginValueChanged;
        this.nmuTop.ValueChanged += OnMarginValueChanged;
        this.nmuBottom.ValueChanged += OnMarginValueChanged;
    }

    private RalraNo _spread;

    /// <summary>
    /// Must run before ValidateData reports a bad value, because that message reads
    /// _spread.MessageBoxCaption.
    /// </summary>
    public void Bind(RalraNo spread, GrapeCity.Spreadsheet.FormControls.Control ctrl)
    {
        _spread = spread;
        LoadFromShape(ctrl.Shape);
    }

    #region private void InitializeCustomComponents()
    private void InitializeCustomComponents()
    {
        MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(MarginsTab));
        this.chkAutomatic.Text = resources.GetString("lblAutomatic");
        this.lblBottom.Text = resources.GetString("lblBottom");
        this.lblLeft.Text = resources.GetString("lblLeft");
        this.lblRight.Text = resources.GetString("lblRight");
        this.lblTop.Text = resources.GetString("lblTop");
        this.lblHeader.Text = resources.GetString("lblHeader");
        this.Text = resources.GetString("Title");
    }

    #endregion private void InitializeCustomComponents()

    internal void LoadFromShape(IShape shape)
    {
        _isLoading = true;

        nmuLeft.DecimalPlaces = 2;
        nmuRight.DecimalPlaces = 2;
        nmuTop.DecimalPlaces = 2;
        nmuBottom.DecimalPlaces = 2;

        // The limits are opened to the whole decimal range so any stored margin can be assigned
        // here; the real range is checked later by ValidateData.
        nmuLeft.Maximum = decimal.MaxValue;
        nmuRight.Maximum = decimal.MaxValue;
        nmuTop.Maximum = decimal.MaxValue;
        nmuBottom.Maximum = decimal.MaxValue;

        nmuLeft.Minimum = decimal.MinValue;
        nmuRight.Minimum = decimal.MinValue;
        nmuTop.Minimum = decimal.MinValue;
        nmuBottom.Minimum = decimal.MinValue;

        nmuLeft.Increment = 0.1M;
        nmuRight.Increment = 0.1M;
        nmuTop.Increment = 0.1M;
        nmuBottom.Increment = 0.1M;

        AttachEventHandlers();

        ITextFrame iFrame = shape.TextFrame;
        // Tag keeps the loaded margin, which survives ResetText, is put back when Automatic is
        // unticked, and is what GetMargins returns while AutoMargins is true.
        nmuTop.Tag = nmuTop.Value = Convert.ToDecimal(iFrame.MarginTop);
        nmuBottom.Tag = nmuBottom.Value = Convert.ToDecimal(iFrame.MarginBottom);
        nmuLeft.Tag = nmuLeft.Value = Convert.ToDecimal(iFrame.MarginLeft);
        nmuRight.Tag = nmuRight.Value = Convert.ToDecimal(iFrame.MarginRight);

        // If this changes Checked, OnAutomaticCheckedChanged runs and, when ticking, zeroes and
        // blanks the boxes while leaving their Tag values alone.
        chkAutomatic.Checked = iFrame.AutoMargins;

        _isLoading = false;
    }

    private void OnMarginValueChanged(object sender, EventArgs e)
    {
        if (_isLoading)
        {
            return;
        }
        // A user edit while automatic is on switches the tab to manual margins.
        if (chkAutomatic.Checked)
        {
            NumericUpDown nm = (NumericUpDown)sender;
            chkAutomatic.Checked = false;            
        }
    }

    private void OnAutomaticCheckedChanged(object sender, EventArgs e)
    {
        // Set here because the Value assignments below would otherwise re-enter
        // OnMarginValueChanged and untick the box again.
        _isLoading = true;
        if (chkAutomatic.Checked)
        {
            // Values go to 0 first, then ResetText clears the shown text, which is the empty state
            // AutoMargins tests.
            nmuLeft.Value = 0;
            nmuRight.Value = 0;
            nmuTop.Value = 0;
            nmuBottom.Value = 0;
            nmuLeft.ResetText();
            nmuRight.ResetText();
            nmuTop.ResetText();
            nmuBottom.ResetText();
        }
        else
        {
            // Restores the margins captured at load, or 0 where Tag is null.
            nmuLeft.Value = nmuLeft.Tag != null ? (decimal)nmuLeft.Tag : 0;
            nmuRight.Value = nmuRight.Tag != null ? (decimal)nmuRight.Tag : 0;
            nmuTop.Value = nmuTop.Tag != null ? (decimal)nmuTop.Tag : 0;
            nmuBottom.Value = nmuBottom.Tag != null ? (decimal)nmuBottom.Tag : 0;
            nmuLeft.ResetUserEdit();
            nmuRight.ResetUserEdit();
            nmuTop.ResetUserEdit();
            nmuBottom.ResetUserEdit();
        }
        _isLoading = false;
    }

    public bool ValidateData()
    {
        // If any margin is out of range, for example top = 2200, the message is formatted with
        // both bounds and the method returns false.
        if (nmuBottom.Value > MaximumMargin || nmuBottom.Value < MinimumMargin || nmuTop.Value > MaximumMargin || nmuTop.Value < MinimumMargin || nmuLeft.Value > MaximumMargin || nmuLeft.Value < MinimumMargin || nmuRight.Value > MaximumMargin || nmuRight.Value < MinimumMargin)
        {
            string sMsg = new MultilingualResourcesManager(typeof(FormatCells)).GetString("txtWarningMeasurementMessage");
            MessageBox.Show(string.Format(sMsg, MinimumMargin, MaximumMargin), _spread.MessageBoxCaption);
            return false;
        }
        return true;
    }

    /// <summary>
    /// In automatic mode the boxes hold blanked zeros, so the loaded Tag values are returned
    /// instead of them.
    /// </summary>
    public void GetMargins(out double left, out double top, out double right, out double bottom)
    {
        if (AutoMargins)
        {
            left = nmuLeft.Tag != null ? (double)(decimal)nmuLeft.Tag : 0;
            top = nmuTop.Tag != null ? (double)(decimal)nmuTop.Tag : 0;
            right = nmuRight.Tag != null ? (double)(decimal)nmuRight.Tag : 0;
            bottom = nmuBottom.Tag != null ? (double)(decimal)nmuBottom.Tag : 0;
            return;
        }
        left = (double)nmuLeft.Value;
        top = (double)nmuTop.Value;
        right = (double)nmuRight.Value;
        bottom = (double)nmuBottom.Value;
    }

    /// <summary>
    /// Nothing is written if validation fails; in automatic mode only AutoMargins is set and the
    /// frame's margin values are left unchanged.
    /// </summary>
    public void AcceptData(IShape shape)
    {
        if (ValidateData())
        {
            ITextFrame iFrame = shape.TextFrame;
            bool autosize = AutoMargins;
            iFrame.AutoMargins = autosize;
            if (!autosize)
            {
                double lf, tp, rt, bt;
                GetMargins(out lf, out tp, out rt, out bt);
                iFrame.MarginTop = tp;
                iFrame.MarginLeft = lf;
                iFrame.MarginBottom = bt;
                iFrame.MarginRight = rt;
            }
        }
    }

    public void AcceptData(FormatControlCommand cmd)
    {
        //Nothing to accept
    }

    #region Constructor

    #region IDisposable Support.

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    /// <summary>
    /// InitializeComponent must come first, since InitializeCustomComponents sets text on the
    /// controls it creates.
    /// </summary>
    public MarginsTab()
    {
        InitializeComponent();

        InitializeCustomComponents();
    }
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.TableLayoutPanel tblMain1;
    private System.Windows.Forms.CheckBox chkAutomatic;
    private System.Windows.Forms.Label lblLeft;
    private System.Windows.Forms.Label lblRight;
    private System.Windows.Forms.Label lblTop;
    private System.Windows.Forms.Label lblBottom;
    private UnitNumericUpDown nmuLeft;
    private UnitNumericUpDown nmuRight;
    private UnitNumericUpDown nmuTop;
    private UnitNumericUpDown nmuBottom;
    private System.Windows.Forms.TableLayoutPanel tblHeader;
    private System.Windows.Forms.Panel pnHeader;
    private System.Windows.Forms.Label lblHeader;

    /// <summary>
    /// tblMain1 stacks the header row above a five-column grid, where the 30-pixel third column
    /// separates the Left/Right pair from the Top/Bottom pair; the tab order block near the end
    /// overrides the TabIndex values set earlier.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tblMain1 = new System.Windows.Forms.TableLayoutPanel();
        this.chkAutomatic = new System.Windows.Forms.CheckBox();
        this.lblLeft = new System.Windows.Forms.Label();
        this.lblRight = new System.Windows.Forms.Label();
        this.lblTop = new System.Windows.Forms.Label();
        this.lblBottom = new System.Windows.Forms.Label();
        this.nmuLeft = new UnitNumericUpDown();
        this.nmuRight = new UnitNumericUpDown();
        this.nmuTop = new UnitNumericUpDown();
        this.nmuBottom = new UnitNumericUpDown();
        this.tblHeader = new System.Windows.Forms.TableLayoutPanel();
        this.pnHeader = new System.Windows.Forms.Panel();
        this.lblHeader = new System.Windows.Forms.Label();
        this.tblMain.SuspendLayout();
        this.tblMain1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nmuLeft)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuRight)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuTop)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuBottom)).BeginInit();
        this.tblHeader.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblMain1
        // 
        this.tblMain1.ColumnCount = 1;
        this.tblMain1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain1.Controls.Add(this.tblHeader, 0, 1);
        this.tblMain1.Controls.Add(this.tblMain, 0, 2);
        this.tblMain1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain1.Name = "tblMain1";
        this.tblMain1.RowCount = 2;
        this.tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain1.AutoSize = true;
        this.tblMain1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain1.TabIndex = 0;
        // 
        // tblMain
        // 
        this.tblMain.ColumnCount = 5;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.Controls.Add(this.chkAutomatic, 0, 0);
        this.tblMain.Controls.Add(this.lblLeft, 0, 1);
        this.tblMain.Controls.Add(this.lblRight, 0, 2);
        this.tblMain.Controls.Add(this.lblTop, 3, 1);
        this.tblMain.Controls.Add(this.lblBottom, 3, 2);
        this.tblMain.Controls.Add(this.nmuLeft, 1, 1);
        this.tblMain.Controls.Add(this.nmuRight, 1, 2);
        this.tblMain.Controls.Add(this.nmuTop, 4, 1);
        this.tblMain.Controls.Add(this.nmuBottom, 4, 2);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(0, 0);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 5;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.AutoSize = true;
        this.tblMain.TabIndex = 0;
        this.tblMain.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        // 
        // chkAutomatic
        // 
        this.tblMain.SetColumnSpan(this.chkAutomatic, 5);
        this.chkAutomatic.AutoSize = true;
        this.chkAutomatic.Name = "chkAutomatic";
        this.chkAutomatic.TabIndex = 0;
        this.chkAutomatic.Text = "&Automatic";
        this.chkAutomatic.UseVisualStyleBackColor = true;
        this.chkAutomatic.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
        // 
        // lblLeft
        // 
        this.lblLeft.AutoSize = true;
        this.lblLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblLeft.Name = "lblLeft";
        this.lblLeft.TabIndex = 1;
        this.lblLeft.Text = "&Left:";
        // 
        // lblRight
        // 
        this.lblRight.AutoSize = true;
        this.lblRight.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblRight.Name = "lblRight";
        this.lblRight.TabIndex = 1;
        this.lblRight.Text = "&Right:";
        // 
        // lblTop
        // 
        this.lblTop.AutoSize = true;
        this.lblTop.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblTop.Name = "lblTop";
        this.lblTop.TabIndex = 1;
        this.lblTop.Text = "&Top:";
        // 
        // lblBottom
        // 
        this.lblBottom.AutoSize = true;
        this.lblBottom.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblBottom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblBottom.Name = "lblBottom";
        this.lblBottom.TabIndex = 1;
        this.lblBottom.Text = "&Bottom:";
        // 
        // nmuLeft
        // 
        this.nmuLeft.Name = "nmuLeft";
        this.nmuLeft.Width = 75;
        this.nmuLeft.TabIndex = 2;
        // 
        // nmuRight
        // 
        this.nmuRight.Name = "nmuRight";
        this.nmuRight.Width = 75;
        this.nmuRight.TabIndex = 2;
        // 
        // nmuTop
        // 
        this.nmuTop.Name = "nmuTop";
        this.nmuTop.Width = 75;
        this.nmuTop.TabIndex = 3;
        // 
        // nmuBottom
        // 
        this.nmuBottom.Name = "nmuBottom";
        this.nmuBottom.Width = 75;
        this.nmuBottom.TabIndex = 3;
        // 
        // tblHeader
        // 
        this.tblHeader.ColumnCount = 2;
        this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblHeader.Controls.Add(this.pnHeader, 1, 0);
        this.tblHeader.Controls.Add(this.lblHeader, 0, 0);
        this.tblHeader.Name = "tblHeader";
        this.tblHeader.RowCount = 1;
        this.tblHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblHeader.AutoSize = true;
        this.tblHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblHeader.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblHeader.TabIndex = 4;
        this.tblHeader.Margin = default(System.Windows.Forms.Padding);
        // 
        // pnHeader
        // 
        this.pnHeader.Name = "pnHeader";
        this.pnHeader.Height = 1;
        this.pnHeader.Width = 100;
        this.pnHeader.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnHeader.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.pnHeader.TabIndex = 0;
        this.pnHeader.TabStop = false;
        // 
        // lblHeader
        // 
        this.lblHeader.AutoSize = true;
        this.lblHeader.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblHeader.Name = "lblHeader";
        this.lblHeader.TabIndex = 1;
        this.lblHeader.Text = "Internal margin";
        // 
        // tab order
        // 
        this.tblMain1.TabIndex = 0;
        this.tblMain.TabIndex = 1;
        this.tblHeader.TabIndex = 2;
        this.lblHeader.TabIndex = 3;
        this.chkAutomatic.TabIndex = 4;
        this.lblLeft.TabIndex = 5;
        this.nmuLeft.TabIndex = 6;
        this.lblTop.TabIndex = 7;
        this.nmuTop.TabIndex = 8;
        this.lblRight.TabIndex = 9;
        this.nmuRight.TabIndex = 10;
        this.lblBottom.TabIndex = 11;
        this.nmuBottom.TabIndex = 12;
        // 
        // MarginsTab
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.tblMain1);
        this.Name = "FormControlMarginsTab";
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tblMain1.ResumeLayout(false);
        this.tblMain1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nmuLeft)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuRight)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuTop)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nmuBottom)).EndInit();
        this.tblHeader.ResumeLayout(false);
        this.tblHeader.PerformLayout();
        this.ResumeLayout(false);
    }
}
