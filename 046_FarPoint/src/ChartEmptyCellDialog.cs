/*
 * Lets the user pick how a chart shows empty cells and whether it plots hidden data, and applies
 * each choice to the chart at once. Each radio or checkbox change writes into the owner chart's
 * DataSetting and refreshes the chart. The owner constructor first copies the current setting.
 * Cancelling, or closing by any route other than OK, puts that copy back and redraws if anything
 * changed. While the dialog is shown its Owner form is hidden, and its last position is kept in a
 * static field for the next instance.
 */
using System;
using FarPoint.Win.Spread.Chart;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Dialog for choosing how a chart shows empty cells and data in hidden cells.
/// </summary>
internal class ChartEmptyCellDialog : Form
{
    /// <summary>
    /// Chart being edited; every control handler writes straight into its DataSetting, so it must
    /// be set before any control's check state changes.
    /// </summary>
    private SpreadChart m_Owner;
    /// <summary>
    /// Restore point for cancel, built as a separate object from the owner's values before the
    /// dialog touches them.
    /// </summary>
    private ChartDataSetting m_Original;
    /// <summary>
    /// Marks that Cancel_Click already ran, so OnClosing does not run the restore a second time.
    /// </summary>
    private bool Cancelled;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private Label GapsLabel;
    private RadioButton GapsRadio;
    private CheckBox ShowHiddenDataCheckBox;
    private RadioButton ZeroRadio;
    private RadioButton ConnectRadio;
    private new Button CancelButton;
    private Button OKButton;

    /// <summary>
    /// Last closed position, shared by all instances; int.MinValue in both coordinates means none
    /// is stored yet, so the form keeps its CenterScreen start.
    /// </summary>
    private static Point _startPoint = new Point(int.MinValue, int.MinValue);


    public ChartEmptyCellDialog()
    {
        InitializeComponent();
        InitializeResources();
    }
	/// <summary>
	/// Replaces the designer texts with resource strings, so it must run after InitializeComponent
	/// has created the controls.
	/// </summary>
	void InitializeResources() 
	    {
			System.Resources.ResourceManager rm = null;
			rm = SpreadResources.ResourceStrings2;
			this.Text = rm.GetString("ChartEmptyCellSetting.Title");
			this.GapsLabel.Text = rm.GetString("Label.ShowEmptyCellAs");
			this.GapsRadio.Text = rm.GetString("RadioButton.Gap");
			this.ZeroRadio.Text = rm.GetString("RadioButton.Zero");
			this.ConnectRadio.Text = rm.GetString("RadioButton.Connect");
			this.ShowHiddenDataCheckBox.Text = rm.GetString("CheckBox.ShowHiddenData");

			this.OKButton.Text = rm.GetString("Button.OK");
			this.CancelButton.Text = rm.GetString("Button.Cancel");				
		} 

    /// <summary>
    /// The order matters: setting Checked in InitialShow raises the CheckedChanged handlers, which
    /// use m_Owner, and the snapshot must be taken before they write anything.
    /// </summary>
    public ChartEmptyCellDialog(SpreadChart owner, bool emptyEnabled)
        : this()
    {
        m_Owner = owner;
        // NotANumberAsZero has no control here but is copied so that the cancel comparison and
        // restore cover it too.
        m_Original = new ChartDataSetting(m_Owner.DataSetting.EmptyValueStyle, m_Owner.DataSetting.ShowHiddenData, m_Owner.DataSetting.NotANumberAsZero);
        InitialShow(owner.DataSetting.EmptyValueStyle, owner.DataSetting.ShowHiddenData, emptyEnabled);
    }
    
    private void InitialShow(EmptyValueStyle emptyValueStyle, bool showHiddenData, bool emptyEnabled)
    {
        // Only the Gaps option is disabled; it can still appear checked if Gaps is the current
        // style.
        this.GapsRadio.Enabled = emptyEnabled;

        // A style outside these three leaves every radio unchecked, and SelectedEmptyValueStyle
        // then reports Connect.
        switch (emptyValueStyle)
        {
            case EmptyValueStyle.Gaps:
                this.GapsRadio.Checked = true;
                break;
            case EmptyValueStyle.Zero:
                this.ZeroRadio.Checked = true;
                break;
            case EmptyValueStyle.Connect:
                this.ConnectRadio.Checked = true;
                break;
            default:
                break;
        }
        // This raises CheckedChanged only when the value is true, because the box starts
        // unchecked; the handler then writes the same value back and refreshes the chart.
        this.ShowHiddenDataCheckBox.Checked = showHiddenData;
    }

    /// <summary>
    /// Gets a value indicating whether the chart should show data in hidden cells.
    /// </summary>
    public bool ShowHiddenData
    {
        get
        {
            return this.ShowHiddenDataCheckBox.Checked;
        }
    }

    /// <summary>
    /// Gets an EmptyValueStyle value indicating how the chart should represent empty values.
    /// </summary>
    public EmptyValueStyle SelectedEmptyValueStyle
    {
        get
        {
            // Connect is the fallback whenever neither Gaps nor Zero is checked, including when no
            // radio is checked.
            if (this.GapsRadio.Checked)
                return EmptyValueStyle.Gaps;
            else if (this.ZeroRadio.Checked)
                return EmptyValueStyle.Zero;
            else
                return EmptyValueStyle.Connect;
        }
    }

    /// <summary>
    /// Raises the <see cref="Form.Shown" /> event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // A saved position is reused only after some earlier instance has closed and stored one.
        if (_startPoint.X != int.MinValue && _startPoint.Y != int.MinValue)
            this.Location = _startPoint;

        // Hide underlying form.
        this.Owner.Visible = false;
    }

    /// <summary>
    /// Raises the <see cref="Form.Closed" /> event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnClosed(EventArgs e)
    {
        // Reverses the hide done in OnShown; like OnShown, it relies on Owner having been set when
        // the dialog was shown.
        this.Owner.Visible = true;
        base.OnClosed(e);
    }

    /// <summary>
    /// Raises the <see cref="Form.Closing" /> event.
    /// </summary>
    /// <param name="e">Event arguments.</param>
    protected override void OnClosing(CancelEventArgs e)
    {
        // The position is saved on every close, whether the user chose OK or cancelled.
        _startPoint = this.Location;
        // Closing with no result, or with Cancel that did not come through Cancel_Click (such as
        // the window close box), still restores the original setting.
        if (this.DialogResult == DialogResult.None ||
            (this.DialogResult == DialogResult.Cancel && !Cancelled))
            this.Cancel_Click(CancelButton, EventArgs.Empty);
        base.OnClosing(e);
    }


    /// <summary>
    /// OKButton_Click event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void OKButton_Click(object sender, System.EventArgs e)
    {
        // Only sets the result; the changes were already applied live, so there is nothing left to
        // commit.
        this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// CancelButton_Click event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void Cancel_Click(object sender, System.EventArgs e)
    {
        Cancelled = true;
        this.DialogResult = DialogResult.Cancel;
        // The chart is restored and redrawn only when one of the three values differs from the
        // snapshot, so cancelling without edits leaves the chart untouched.
        if (m_Owner.DataSetting.ShowHiddenData != m_Original.ShowHiddenData ||
            m_Owner.DataSetting.EmptyValueStyle != m_Original.EmptyValueStyle ||
            m_Owner.DataSetting.NotANumberAsZero != m_Original.NotANumberAsZero)
        {
            // Show the original setting.
            m_Owner.DataSetting = m_Original;

            // Update the chart layout
            m_Owner.UpdateChartLayout(-1,-1,-1,-1,true);

            // Update the chart
            m_Owner.UpdateChartData();
        }
    }

    /// <summary>
    /// ShowHiddenDataCheckBox_CheckedChanged event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowHiddenDataCheckBox_CheckedChanged(object sender, System.EventArgs e)
    {
        // Unlike the radio handlers, this refreshes the layout before the data.
        m_Owner.DataSetting.ShowHiddenData = this.ShowHiddenDataCheckBox.Checked;

        // Update the chart layout
        m_Owner.UpdateChartLayout(-1,-1,-1,-1,true);

        // Update the chart
        m_Owner.UpdateChartData();
    }

    /// <summary>
    /// GapsRadio_CheckedChanged event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void GapsRadio_CheckedChanged(object sender, System.EventArgs e)
    {
        // Runs whenever this radio's check state changes, including when it is unchecked, and sets
        // Gaps without reading Checked.
        m_Owner.DataSetting.EmptyValueStyle = EmptyValueStyle.Gaps;
        m_Owner.UpdateChartData();
    }

    /// <summary>
    /// ZeroRadio_CheckedChanged event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void ZeroRadio_CheckedChanged(object sender, System.EventArgs e)
    {
        m_Owner.DataSetting.EmptyValueStyle = EmptyValueStyle.Zero;
        m_Owner.UpdateChartData();
    }

    /// <summary>
    /// ConnectRadio_CheckedChanged event handler.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">Event arguments.</param>
    private void ConnectRadio_CheckedChanged(object sender, System.EventArgs e)
    {
        m_Owner.DataSetting.EmptyValueStyle = EmptyValueStyle.Connect;
        m_Owner.UpdateChartData();
    }



    #region Windows Form Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The components container may be null, and only a disposing call releases it.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.GapsLabel = new System.Windows.Forms.Label();
        this.GapsRadio = new System.Windows.Forms.RadioButton();
        this.ShowHiddenDataCheckBox = new System.Windows.Forms.CheckBox();
        this.ZeroRadio = new System.Windows.Forms.RadioButton();
        this.ConnectRadio = new System.Windows.Forms.RadioButton();
        this.CancelButton = new System.Windows.Forms.Button();
        this.OKButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // GapsLabel
        // 
        this.GapsLabel.AutoSize = true;
        this.GapsLabel.Location = new System.Drawing.Point(4, 7);
        this.GapsLabel.Name = "label1";
        this.GapsLabel.Size = new System.Drawing.Size(106, 13);
        this.GapsLabel.TabIndex = 0;
        this.GapsLabel.Text = "Show empty cells as:";
        // 
        // GapsRadio
        // 
        this.GapsRadio.AutoSize = true;
        this.GapsRadio.Location = new System.Drawing.Point(116, 5);
        this.GapsRadio.Name = "GapsRadio";
        this.GapsRadio.Size = new System.Drawing.Size(50, 17);
        this.GapsRadio.TabIndex = 1;
        this.GapsRadio.TabStop = true;
        this.GapsRadio.Text = "&Gaps";
        this.GapsRadio.UseVisualStyleBackColor = true;
        this.GapsRadio.CheckedChanged += new System.EventHandler(this.GapsRadio_CheckedChanged);
        // 
        // ShowHiddenDataCheckBox
        // 
        this.ShowHiddenDataCheckBox.AutoSize = true;
        this.ShowHiddenDataCheckBox.Location = new System.Drawing.Point(7, 74);
        this.ShowHiddenDataCheckBox.Name = "ShowHiddenDataCheckBox";
        this.ShowHiddenDataCheckBox.Size = new System.Drawing.Size(211, 17);
        this.ShowHiddenDataCheckBox.TabIndex = 4;
        this.ShowHiddenDataCheckBox.Text = "Show data in &hidden rows and columns";
        this.ShowHiddenDataCheckBox.UseVisualStyleBackColor = true;
        this.ShowHiddenDataCheckBox.CheckedChanged += new System.EventHandler(this.ShowHiddenDataCheckBox_CheckedChanged);
        // 
        // ZeroRadio
        // 
        this.ZeroRadio.AutoSize = true;
        this.ZeroRadio.Location = new System.Drawing.Point(116, 28);
        this.ZeroRadio.Name = "ZeroRadio";
        this.ZeroRadio.Size = new System.Drawing.Size(47, 17);
        this.ZeroRadio.TabIndex = 2;
        this.ZeroRadio.TabStop = true;
        this.ZeroRadio.Text = "&Zero";
        this.ZeroRadio.UseVisualStyleBackColor = true;
        this.ZeroRadio.CheckedChanged += new System.EventHandler(this.ZeroRadio_CheckedChanged);
        // 
        // ConnectRadio
        // 
        this.ConnectRadio.AutoSize = true;
        this.ConnectRadio.Location = new System.Drawing.Point(116, 51);
        this.ConnectRadio.Name = "ConnectRadio";
        this.ConnectRadio.Size = new System.Drawing.Size(120, 17);
        this.ConnectRadio.TabIndex = 3;
        this.ConnectRadio.TabStop = true;
        this.ConnectRadio.Text = "Conn&ect data points";
        this.ConnectRadio.UseVisualStyleBackColor = true;
        this.ConnectRadio.CheckedChanged += new System.EventHandler(this.ConnectRadio_CheckedChanged);
        // 
        // CancelButton
        // 
        this.CancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.CancelButton.Location = new System.Drawing.Point(158, 101);
        this.CancelButton.Name = "Cancel";
        this.CancelButton.Size = new System.Drawing.Size(75, 23);
        this.CancelButton.TabIndex = 6;
        this.CancelButton.Text = "&Cancel";
        this.CancelButton.UseVisualStyleBackColor = true;
        this.CancelButton.Click += new System.EventHandler(this.Cancel_Click);
        // 
        // OKButton
        // 
        this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.OKButton.Location = new System.Drawing.Point(77, 101);
        this.OKButton.Name = "OK";
        this.OKButton.Size = new System.Drawing.Size(75, 23);
        this.OKButton.TabIndex = 5;
        this.OKButton.Text = "&OK";
        this.OKButton.UseVisualStyleBackColor = true;
        this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
        // 
        // ChartEmptyCellDialog
        // 
        this.AcceptButton = this.OKButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.CancelButton = this.CancelButton;
        this.ClientSize = new System.Drawing.Size(240, 131);
        this.Controls.Add(this.OKButton);
        this.Controls.Add(this.CancelButton);
        this.Controls.Add(this.ConnectRadio);
        this.Controls.Add(this.ZeroRadio);
        this.Controls.Add(this.ShowHiddenDataCheckBox);
        this.Controls.Add(this.GapsRadio);
        this.Controls.Add(this.GapsLabel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ChartEmptyCellSetting";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Hidden and Empty Cell Settings";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
