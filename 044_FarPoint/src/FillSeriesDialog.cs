/*
 * Shows a Series dialog that turns the active worksheet's first selection into an auto-fill
 * command run through the spread's undo manager, so the fill can be undone. The Trend and type
 * handlers keep the controls' enabled state consistent while options are picked. OK reads the
 * radio buttons, builds the source range and fill type, runs the command and closes the dialog.
 */
using GrapeCity.Spreadsheet;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using Image = System.Drawing.Image;

internal class FillSeriesDialog : Form
{
    private FarPoint.Win.Spread.RalraNo _spread;
    private System.ComponentModel.IContainer _components;
    private GroupBox gbSeries;
    private RadioButton rbColumns;
    private RadioButton rbRows;
    private GroupBox gbType;
    private RadioButton rbAutoFill;
    private RadioButton rbDate;
    private RadioButton rbGrowth;
    private RadioButton rbLinear;
    private GroupBox gbDateUnit;
    private RadioButton rbYear;
    private RadioButton rbMonth;
    private RadioButton rbWeekday;
    private RadioButton rbDay;
    private CheckBox cbTrend;
    private Label lbStepValue;
    private TextBox tbStepValue;
    private Label lbStopValue;
    private TextBox tbStopValue;
    private Button btnCancel;
    private Button btnOK;

    public FillSeriesDialog(RalraNo spread)
    {
        _spread = spread;
        InitializeComponent();
        Init();
        // This runs after Init, so Type_CheckedChanged fires once and the date-unit group starts
        // disabled.
        rbLinear.Checked = true;
    }

    private void Init()
    {
        rbLinear.CheckedChanged += Type_CheckedChanged;
        rbGrowth.CheckedChanged += Type_CheckedChanged;
        rbAutoFill.CheckedChanged += Type_CheckedChanged;
        rbDate.CheckedChanged += Type_CheckedChanged;
        cbTrend.CheckedChanged += Trend_CheckedChanged;
        btnOK.Click += Ok_Click;
    }

    void Ok_Click(object sender, System.EventArgs e)
    {
        Worksheet worksheet = (Worksheet)this._spread.ActiveSheet.AsWorksheet();
        WorksheetView view = worksheet.View;
        Reference reference = view.GetSelection(0);
        // An empty first selection does nothing and leaves the dialog open.
        if (!reference.IsEmpty())
        {
            bool bColumn = rbRows.Checked;
            Reference fromReference;
            // With Rows checked, the source is the selection's first column over all its rows;
            // otherwise it is the selection's first row over all its columns. For example, rows
            // 2–5 and columns 1–3 with Rows checked give rows 2–5 of column 1 as the source, and
            // the whole selection is passed as the target.
            if (bColumn) fromReference = new Reference(reference.Row, reference.Column, reference.Row2, reference.Column);
            else fromReference = new Reference(reference.Row, reference.Column, reference.Row, reference.Column2);

           AutoFillType type;
            if (rbLinear.Checked)
                type = AutoFillType.AutoFillSeriesInLinear;
            else if (rbGrowth.Checked)
                type = AutoFillType.AutoFillSeriesInGrowth;
            else if (rbDate.Checked)
            {
                // Year is used whenever Day, Weekday and Month are all unchecked, even if no unit
                // is selected.
                if (rbDay.Checked) type = AutoFillType.AutoFillSeriesInDateDay;
                else if (rbWeekday.Checked) type = AutoFillType.AutoFillSeriesInDateWeekday;
                else if (rbMonth.Checked) type = AutoFillType.AutoFillSeriesInDateMonth;
                else type = AutoFillType.AutoFillSeriesInDateYear;
            }
			else
				type = AutoFillType.AutoFillSeriesInDefault;

			AutoFillCommand command = new AutoFillCommand(worksheet, fromReference, reference.Row, reference.Column, reference.Row2, reference.Column2, type);
            this._spread.UndoManager.Execute(command);
            this.Close();
        }
    }

    private void Trend_CheckedChanged(object sender, System.EventArgs e)
    {
        CheckBox cb = (CheckBox)sender;
        // Trend leaves only Linear and Growth selectable and turns off step and stop values. If a
        // now-disabled type was selected, Linear is checked, which also triggers
        // Type_CheckedChanged.
        if (cb.Checked)
        {
            lbStepValue.Enabled = false;
            tbStepValue.Enabled = false;
            lbStopValue.Enabled = false;
            tbStopValue.Enabled = false;
            rbDate.Enabled = false;
            rbAutoFill.Enabled = false;

            if (rbDate.Checked || rbAutoFill.Checked)
            {
                this.rbLinear.Checked = true;
            }
        }
        else
        {
            lbStepValue.Enabled = true;
            tbStepValue.Enabled = true;
            lbStopValue.Enabled = true;
            tbStopValue.Enabled = true;
            rbDate.Enabled = true;
            // Unchecking re-enables all six controls but does not restore the type that was
            // selected before.
            rbAutoFill.Enabled = true;
        }
    }

    private void Type_CheckedChanged(object sender, System.EventArgs e)
    {
        // The four type buttons share this handler. It reacts only to the sender's Tag, set in
        // InitializeComponent, so it runs when a button is unchecked as well as when it is
        // checked.
        RadioButton rb = (RadioButton)sender;
        string text = (string)rb.Tag;
        if (text == "Linear" || text == "Growth" || text == "AutoFill")
        {
            this.gbDateUnit.Enabled = false;
            return;
        }
        // Only the Date tag enables the date-unit group; an unknown tag leaves it unchanged.
        if (text != "Date")
        {
            return;
        }
        this.gbDateUnit.Enabled = true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this._components != null))
        {
            this._components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Each ApplyResources call comes after the hard-coded values, so any resource entries for that
    /// control override them.
    /// </summary>
    private void InitializeComponent()
    {
        this.gbSeries = new System.Windows.Forms.GroupBox();
        this.gbType = new System.Windows.Forms.GroupBox();
        this.rbRows = new System.Windows.Forms.RadioButton();
        this.rbColumns = new System.Windows.Forms.RadioButton();
        this.rbLinear = new System.Windows.Forms.RadioButton();
        this.rbGrowth = new System.Windows.Forms.RadioButton();
        this.rbDate = new System.Windows.Forms.RadioButton();
        this.rbAutoFill = new System.Windows.Forms.RadioButton();
        this.gbDateUnit = new System.Windows.Forms.GroupBox();
        this.rbYear = new System.Windows.Forms.RadioButton();
        this.rbMonth = new System.Windows.Forms.RadioButton();
        this.rbWeekday = new System.Windows.Forms.RadioButton();
        this.rbDay = new System.Windows.Forms.RadioButton();
        this.cbTrend = new System.Windows.Forms.CheckBox();
        this.lbStepValue = new System.Windows.Forms.Label();
        this.tbStepValue = new System.Windows.Forms.TextBox();
        this.lbStopValue = new System.Windows.Forms.Label();
        this.tbStopValue = new System.Windows.Forms.TextBox();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOK = new System.Windows.Forms.Button();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FillSeriesDialog));
        this.gbSeries.SuspendLayout();
        this.gbType.SuspendLayout();
        this.gbDateUnit.SuspendLayout();
        this.SuspendLayout();
        // 
        // gbSeries
        // 
        this.gbSeries.Controls.Add(this.rbColumns);
        this.gbSeries.Controls.Add(this.rbRows);
        this.gbSeries.Location = new System.Drawing.Point(12, 12);
        this.gbSeries.Name = "gbSeries";
        this.gbSeries.Size = new System.Drawing.Size(80, 98);
        this.gbSeries.TabIndex = 0;
        this.gbSeries.TabStop = false;
        this.gbSeries.Text = "Series in ";
        resources.ApplyResources(this.gbSeries, "gbSeries");
        // 
        // gbType
        // 
        this.gbType.Controls.Add(this.rbAutoFill);
        this.gbType.Controls.Add(this.rbDate);
        this.gbType.Controls.Add(this.rbGrowth);
        this.gbType.Controls.Add(this.rbLinear);
        this.gbType.Location = new System.Drawing.Point(105, 12);
        this.gbType.Name = "gbType";
        this.gbType.Size = new System.Drawing.Size(73, 98);
        this.gbType.TabIndex = 1;
        this.gbType.TabStop = false;
        this.gbType.Text = "Type";
        resources.ApplyResources(this.gbType, "gbType");
        // 
        // rbRows
        // 
        this.rbRows.AutoSize = true;
        this.rbRows.Location = new System.Drawing.Point(7, 20);
        this.rbRows.Name = "rbRows";
        this.rbRows.Size = new System.Drawing.Size(52, 17);
        this.rbRows.TabIndex = 0;
        this.rbRows.TabStop = true;
        this.rbRows.Text = "&Rows";
        this.rbRows.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbRows, "rbRows");
        // 
        // rbColumns
        // 
        this.rbColumns.AutoSize = true;
        this.rbColumns.Location = new System.Drawing.Point(7, 38);
        this.rbColumns.Name = "rbColumns";
        this.rbColumns.Size = new System.Drawing.Size(65, 17);
        this.rbColumns.TabIndex = 1;
        this.rbColumns.TabStop = true;
        this.rbColumns.Text = "&Columns";
        this.rbColumns.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbColumns, "rbColumns");
        // 
        // rbLinear
        // 
        this.rbLinear.AutoSize = true;
        this.rbLinear.Location = new System.Drawing.Point(7, 20);
        this.rbLinear.Name = "rbLinear";
        this.rbLinear.Size = new System.Drawing.Size(54, 17);
        this.rbLinear.TabIndex = 0;
        this.rbLinear.TabStop = true;
        this.rbLinear.Text = "&Linear";
        this.rbLinear.UseVisualStyleBackColor = true;
        this.rbLinear.Tag = "Linear";
        resources.ApplyResources(this.rbLinear, "rbLinear");
        // 
        // rbGrowth
        // 
        this.rbGrowth.AutoSize = true;
        this.rbGrowth.Location = new System.Drawing.Point(7, 38);
        this.rbGrowth.Name = "rbGrowth";
        this.rbGrowth.Size = new System.Drawing.Size(59, 17);
        this.rbGrowth.TabIndex = 1;
        this.rbGrowth.TabStop = true;
        this.rbGrowth.Text = "&Growth";
        this.rbGrowth.UseVisualStyleBackColor = true;
        this.rbGrowth.Tag = "Growth";
        resources.ApplyResources(this.rbGrowth, "rbGrowth");
        // 
        // rbDate
        // 
        this.rbDate.AutoSize = true;
        this.rbDate.Location = new System.Drawing.Point(7, 56);
        this.rbDate.Name = "rbDate";
        this.rbDate.Size = new System.Drawing.Size(48, 17);
        this.rbDate.TabIndex = 2;
        this.rbDate.TabStop = true;
        this.rbDate.Text = "&Date";
        this.rbDate.UseVisualStyleBackColor = true;
        this.rbDate.Tag = "Date";
        resources.ApplyResources(this.rbDate, "rbDate");
        // 
        // rbAutoFill
        // 
        this.rbAutoFill.AutoSize = true;
        this.rbAutoFill.Location = new System.Drawing.Point(7, 74);
        this.rbAutoFill.Name = "rbAutoFill";
        this.rbAutoFill.Size = new System.Drawing.Size(59, 17);
        this.rbAutoFill.TabIndex = 3;
        this.rbAutoFill.TabStop = true;
        this.rbAutoFill.Text = "Auto&Fill";
        this.rbAutoFill.UseVisualStyleBackColor = true;
        this.rbAutoFill.Tag = "AutoFill";
        resources.ApplyResources(this.rbAutoFill, "rbAutoFill");
        // 
        // gbDateUnit
        // 
        this.gbDateUnit.Controls.Add(this.rbYear);
        this.gbDateUnit.Controls.Add(this.rbMonth);
        this.gbDateUnit.Controls.Add(this.rbWeekday);
        this.gbDateUnit.Controls.Add(this.rbDay);
        this.gbDateUnit.Location = new System.Drawing.Point(191, 12);
        this.gbDateUnit.Name = "gbDateUnit";
        this.gbDateUnit.Size = new System.Drawing.Size(82, 98);
        this.gbDateUnit.TabIndex = 2;
        this.gbDateUnit.TabStop = false;
        this.gbDateUnit.Text = "Date unit";
        resources.ApplyResources(this.gbDateUnit, "gbDateUnit");
        // 
        // rbDay
        // 
        this.rbDay.AutoSize = true;
        this.rbDay.Location = new System.Drawing.Point(7, 20);
        this.rbDay.Name = "rbDay";
        this.rbDay.Size = new System.Drawing.Size(44, 17);
        this.rbDay.TabIndex = 0;
        this.rbDay.TabStop = true;
        this.rbDay.Text = "Da&y";
        this.rbDay.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbDay, "rbDay");
        // 
        // rbWeekday
        // 
        this.rbWeekday.AutoSize = true;
        this.rbWeekday.Location = new System.Drawing.Point(7, 38);
        this.rbWeekday.Name = "rbWeekday";
        this.rbWeekday.Size = new System.Drawing.Size(71, 17);
        this.rbWeekday.TabIndex = 1;
        this.rbWeekday.TabStop = true;
        this.rbWeekday.Text = "&Weekday";
        this.rbWeekday.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbWeekday, "rbWeekday");
        // 
        // rbMonth
        // 
        this.rbMonth.AutoSize = true;
        this.rbMonth.Location = new System.Drawing.Point(7, 56);
        this.rbMonth.Name = "rbMonth";
        this.rbMonth.Size = new System.Drawing.Size(55, 17);
        this.rbMonth.TabIndex = 2;
        this.rbMonth.TabStop = true;
        this.rbMonth.Text = "&Month";
        this.rbMonth.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbMonth, "rbMonth");
        // 
        // rbYear
        // 
        this.rbYear.AutoSize = true;
        this.rbYear.Location = new System.Drawing.Point(7, 74);
        this.rbYear.Name = "rbYear";
        this.rbYear.Size = new System.Drawing.Size(47, 17);
        this.rbYear.TabIndex = 3;
        this.rbYear.TabStop = true;
        this.rbYear.Text = "&Year";
        this.rbYear.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.rbYear, "rbYear");
        // 
        // cbTrend
        // 
        this.cbTrend.AutoSize = true;
        this.cbTrend.Location = new System.Drawing.Point(12, 119);
        this.cbTrend.Name = "cbTrend";
        this.cbTrend.Size = new System.Drawing.Size(54, 17);
        this.cbTrend.TabIndex = 3;
        this.cbTrend.Text = "&Trend";
        this.cbTrend.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.cbTrend, "cbTrend");
        // 
        // lbStepValue
        // 
        this.lbStepValue.AutoSize = true;
        this.lbStepValue.Location = new System.Drawing.Point(9, 147);
        this.lbStepValue.Name = "lbStepValue";
        this.lbStepValue.Size = new System.Drawing.Size(61, 13);
        this.lbStepValue.TabIndex = 4;
        this.lbStepValue.Text = "&Step value:";
        resources.ApplyResources(this.lbStepValue, "lbStepValue");
        // 
        // tbStepValue
        // 
        this.tbStepValue.Location = new System.Drawing.Point(78, 144);
        this.tbStepValue.Name = "tbStepValue";
        this.tbStepValue.Size = new System.Drawing.Size(59, 20);
        this.tbStepValue.TabIndex = 5;
        resources.ApplyResources(this.tbStepValue, "tbStepValue");
        // 
        // lbStopValue
        // 
        this.lbStopValue.AutoSize = true;
        this.lbStopValue.Location = new System.Drawing.Point(148, 147);
        this.lbStopValue.Name = "lbStopValue";
        this.lbStopValue.Size = new System.Drawing.Size(61, 13);
        this.lbStopValue.TabIndex = 6;
        this.lbStopValue.Text = "St&op value:";
        resources.ApplyResources(this.lbStopValue, "lbStopValue");
        // 
        // tbStopValue
        // 
        this.tbStopValue.Location = new System.Drawing.Point(212, 144);
        this.tbStopValue.Name = "tbStopValue";
        this.tbStopValue.Size = new System.Drawing.Size(61, 20);
        this.tbStopValue.TabIndex = 7;
        resources.ApplyResources(this.tbStopValue, "tbStopValue");
        // 
        // btnCancel
        // 
        this.btnCancel.Location = new System.Drawing.Point(199, 172);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 8;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.btnCancel, "btnCancel");
        // 
        // btnOK
        // 
        this.btnOK.Location = new System.Drawing.Point(112, 172);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 9;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.btnOK, "btnOK");
        // 
        // FillSeriesDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.ClientSize = new System.Drawing.Size(285, 204);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.tbStopValue);
        this.Controls.Add(this.lbStopValue);
        this.Controls.Add(this.tbStepValue);
        this.Controls.Add(this.lbStepValue);
        this.Controls.Add(this.cbTrend);
        this.Controls.Add(this.gbDateUnit);
        this.Controls.Add(this.gbType);
        this.Controls.Add(this.gbSeries);
        this.Name = "FillSeriesDialog";
        this.Text = "Series";
        this.CancelButton = this.btnCancel;
        this.gbSeries.ResumeLayout(false);
        this.gbSeries.PerformLayout();
        this.gbType.ResumeLayout(false);
        this.gbType.PerformLayout();
        this.gbDateUnit.ResumeLayout(false);
        this.gbDateUnit.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
