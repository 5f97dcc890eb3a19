/*
 * Modal dialog that sets how one pivot field is auto-sorted: manual, ascending or descending, and
 * when sorting, whether by the field's own items or by one of the table's data fields. The
 * constructor fills both combo boxes from one list whose first entry, key -1, stands for the field
 * itself and whose later entries are keyed by each data field's Position, then preselects the
 * current settings. Radio buttons decide which combo is enabled and what the summary says, and
 * arrow keys move focus round the three radios in a ring. OK turns the choice into a
 * PivotTableCommand.SortField command run through the workbook's command manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Resources;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

internal class PivotSortDialog : System.Windows.Forms.Form
{
    #region fields 

    private System.ComponentModel.IContainer components;
    private FarPoint.MultilingualResourcesManager _msgManager;
    /// <summary>
    /// Supplies the workbook whose command manager executes the sort on OK.
    /// </summary>
    private RalraNo _ralraNo;
    /// <summary>
    /// The field being sorted; its name appears in the title, the first list entry and every
    /// summary.
    /// </summary>
    IPivotField iPivotField;
    /// <summary>
    /// The table owning the field; its DataFields fill the sort-by lists.
    /// </summary>
    private IPivotTable iPivotTable = null;
    /// <summary>
    /// Headings above the radio group, the summary and the button row.
    /// </summary>
    private UnderlinedLabel groupSortOption;
    private UnderlinedLabel traceSummary;
    private UnderlinedLabel traceOKCancel;
    private System.Windows.Forms.ComboBox cboDescending;
    private System.Windows.Forms.ComboBox cboAscending;
    private System.Windows.Forms.RadioButton rdDescending;
    private System.Windows.Forms.RadioButton rdAscending;
    private System.Windows.Forms.RadioButton rdManual;
    private System.Windows.Forms.Label labelSummary;
    private System.Windows.Forms.Button buttonMoreOptions;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Button buttonOk;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    #endregion

    public PivotSortDialog()
    {
        // This call is required by the Windows Form Designer.
        InitializeComponent();

    }

    public PivotSortDialog(FarPoint.Win.Spread.RalraNo spread, IPivotTable pivotTable, IPivotField iPivotField)
        : this()
    {
        this._ralraNo = spread;
        this.iPivotField = iPivotField;
        this.iPivotTable = pivotTable;

        //Fill the values and bind the data
        List<KeyValuePair<int, string>> _sortValues = new List<KeyValuePair<int, string>>();
        // Entry 0 with key -1 means sorting by the field's own items; SetSummaryText tests for
        // index 0 and buttonOk_Click passes the -1 on unchanged.
        _sortValues.Add(new KeyValuePair<int, string>(-1, iPivotField.Name));
        int dataFieldsCount = pivotTable.DataFields.Count;
        cboDescending.DisplayMember = cboAscending.DisplayMember = "Value";
        cboDescending.ValueMember = cboAscending.ValueMember = "Key";
        for (int i = 0; i < dataFieldsCount; i++)
        {
            IPivotField pivotField = pivotTable.DataFields[i];
            // Data fields are keyed by Position rather than loop index, e.g. a data field at
            // Position 2 gets key 2 wherever it sits in the list, and that key is what OK sends.
            _sortValues.Add(new KeyValuePair<int, string>(pivotField.Position, pivotField.Name));
        }
        // The same list instance feeds both combo boxes, so they offer identical choices.
        cboAscending.DataSource = cboDescending.DataSource = _sortValues;

        if (iPivotField.AutoSortOrder != FieldSortType.Manual)
        {
            string autosortFieldName = this.iPivotField.AutoSortField;
            // When AutoSortField names another field, e.g. a data field at Position 2, both combos
            // select key 2; an empty name or the field's own name selects entry 0. For Manual no
            // selection is made here.
            if (!String.IsNullOrEmpty(autosortFieldName) && autosortFieldName != this.iPivotField.Name)
            {
                cboAscending.SelectedValue = cboDescending.SelectedValue = this.iPivotTable.DataFields[autosortFieldName].Position;
            }
            else
            {
                cboAscending.SelectedIndex = cboDescending.SelectedIndex = 0;
            }
        }

        // Must run before any handler can call SetSummaryText, which reads the _msgManager created
        // there; the preselection above happens before handlers are attached, so it raises no
        // summary update.
        SetMultilingualResource();
        AttachEventHandlers();

        // Checking a radio here fires its now-attached CheckedChanged handler, which writes the
        // first summary and enables the matching combo. Any order other than Ascending or
        // Descending is shown as Manual.
        switch (this.iPivotField.AutoSortOrder)
        {
            case FieldSortType.Ascending:
                this.rdAscending.Checked = true;
                this.rdAscending.Focus();
                break;
            case FieldSortType.Descending:
                this.rdDescending.Checked = true;
                this.rdDescending.Focus();
                break;
            default:
                this.rdManual.Checked = true;
                this.rdManual.Focus();
                break;
        }
        this.buttonMoreOptions.Visible = false;
        // Replaces the FixedDialog border set by the designer code.
        this.FormBorderStyle = FormBorderStyle.FixedSingle;
    }

    #region Event Handlers
    private void SortForm_Load(object sender, EventArgs e)
    {
    }

    private void AttachEventHandlers()
    {
        rdManual.CheckedChanged += new EventHandler(rdManual_CheckedChanged);
        rdAscending.CheckedChanged += new EventHandler(rdAscending_CheckedChanged);
        rdDescending.CheckedChanged += new EventHandler(rdDescending_CheckedChanged);
        this.buttonMoreOptions.Click += new EventHandler(buttonMoreOptions_Click);
        this.buttonOk.Click += new EventHandler(buttonOk_Click);
        cboAscending.SelectedIndexChanged += new EventHandler(cbo_SelectedIndexChanged);
        cboDescending.SelectedIndexChanged += new EventHandler(cbo_SelectedIndexChanged);
    }

    /// <summary>
    /// Builds the summary from the checked radio: entry 0 uses a one-argument format with the field
    /// name, any other entry adds the combo's display text as a second argument. With Manual
    /// checked the summary heading is hidden and the text cleared.
    /// </summary>
    private void SetSummaryText()
    {
        if (this.rdAscending.Checked)
        {
            if (cboAscending.SelectedIndex == 0)
            {
                this.labelSummary.Text = String.Format(this._msgManager.GetString("labelSummaryAscending.Text"), this.iPivotField.Name);
            }
            else
            {
                this.labelSummary.Text = String.Format(this._msgManager.GetString("labelSummarySortByAscending.Text"), this.iPivotField.Name, this.cboAscending.Text);
            }
            this.traceSummary.Visible = true;
        }
        else if (this.rdDescending.Checked)
        {
            if (cboDescending.SelectedIndex == 0)
            {
                this.labelSummary.Text = String.Format(this._msgManager.GetString("labelSummaryDescending.Text"), this.iPivotField.Name);
            }
            else
            {
                this.labelSummary.Text = String.Format(this._msgManager.GetString("labelSummarySortByDescending.Text"), this.iPivotField.Name, this.cboDescending.Text);
            }
			this.traceSummary.Visible = true;
        }
        else
        {
            this.traceSummary.Visible = false;
            this.labelSummary.Text = null;
        }

    }

    private void cbo_SelectedIndexChanged(object sender, EventArgs e)
    {
        SetSummaryText();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    /// <summary>
    /// Arrow keys are taken over only while a radio button has focus; Down and Right move forward,
    /// Up and Left back, and returning true stops the default arrow handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        RadioButton rdButton = this.ActiveControl as RadioButton;
        if (rdButton != null)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    if (ProcessTraceRadio(rdButton, (keyData == Keys.Down || keyData == Keys.Right)))
                    {
                        return true;
                    }
                    break;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Focus cycles Manual, Ascending, Descending and wraps, e.g. Down on Descending goes to Manual
    /// and Up on Manual goes to Descending. Any other radio gives false, so the key falls through
    /// to the base handler.
    /// </summary>
    private bool ProcessTraceRadio(RadioButton rdButton, bool incr)
    {
        RadioButton toActive = null;
        if (incr)
        {
            if (rdButton == this.rdManual)
            {
                toActive = this.rdAscending;
            }
            else if (rdButton == this.rdAscending)
            {
                toActive = this.rdDescending;
            }
            else if (rdButton == this.rdDescending)
            {
                toActive = this.rdManual;
            }
        }
        else
        {
            if (rdButton == this.rdManual)
            {
                toActive = this.rdDescending;
            }
            else if (rdButton == this.rdAscending)
            {
                toActive = this.rdManual;
            }
            else if (rdButton == this.rdDescending)
            {
                toActive = this.rdAscending;
            }
        }
        if (toActive != null)
        {
            toActive.Focus();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the order and the sort-by key: the enabled combo's value is a data field's Position or
    /// -1 for the field itself, and Manual always sends -1.
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
        FieldSortType fieldSortType;
        int autoSortField = -1;
        if (this.rdAscending.Checked)
        {
            fieldSortType = FieldSortType.Ascending;
            autoSortField = (int)this.cboAscending.SelectedValue;
        }
        else if (this.rdDescending.Checked)
        {
            fieldSortType = FieldSortType.Descending;
            autoSortField = (int)this.cboDescending.SelectedValue;
        }
        else
        {
            fieldSortType = FieldSortType.Manual;
            autoSortField = -1;
        }
        // The field is identified by its Index and the sort is by value; running the command is
        // what changes the pivot table, since the dialog stores nothing itself.
        var cmd = PivotTableCommand.SortField(this.iPivotTable, this.iPivotField.Index, fieldSortType, autoSortField, SortType.Value);
        _ralraNo.Workbook.WorkbookSet.CommandManager.Execute(cmd, _ralraNo.Workbook, true);
        // Setting DialogResult closes the modal dialog with OK.
        DialogResult = DialogResult.OK;
    }

    private void buttonMoreOptions_Click(object sender, EventArgs e)
    {
        this.Hide();
        MoreOptionsForm pivotFieldOptionsSub = new MoreOptionsForm();
        pivotFieldOptionsSub.FormClosed += new FormClosedEventHandler(pivotFieldOptionsSub_FormClosed);
        pivotFieldOptionsSub.Show();
    }

    void pivotFieldOptionsSub_FormClosed(object sender, FormClosedEventArgs e)
    {
        base.Show();
    }

    /// <summary>
    /// Each radio handler refreshes the summary and enables only the combo that belongs to its own
    /// choice; Manual disables both.
    /// </summary>
    private void rdManual_CheckedChanged(object sender, EventArgs e)
    {
        this.SetSummaryText();

        this.cboAscending.Enabled = false;
        this.cboDescending.Enabled = false;
    }

    private void rdAscending_CheckedChanged(object sender, EventArgs e)
    {
        this.SetSummaryText();

        this.cboAscending.Enabled = true;
        this.cboDescending.Enabled = false;
    }

    private void rdDescending_CheckedChanged(object sender, EventArgs e)
    {
        this.SetSummaryText();

        this.cboAscending.Enabled = false;
        this.cboDescending.Enabled = true;
    }

    #endregion

    private void SetMultilingualResource()
    {
        // Strings are looked up against this type; the title is formatted with the field's name,
        // and the summary text set here is replaced as soon as a radio is checked.
        this._msgManager = new FarPoint.MultilingualResourcesManager(typeof(PivotSortDialog));

        this.Text = String.Format(this._msgManager.GetString("Title.Text"), this.iPivotField.Name);
        this.buttonCancel.Text = SpreadResources.ResourceStrings2.GetString("Button.Cancel");
        this.buttonOk.Text = SpreadResources.ResourceStrings2.GetString("Button.OK");
        this.rdDescending.Text = this._msgManager.GetString("radioDescending.Text");
        this.rdAscending.Text = this._msgManager.GetString("radioAscending.Text");
        this.rdManual.Text = this._msgManager.GetString("radioManual.Text");
        this.buttonMoreOptions.Text = this._msgManager.GetString("buttonMoreOptions.Text");
        this.labelSummary.Text = this._msgManager.GetString("labelSummary.Text");
        this.groupSortOption.Text = this._msgManager.GetString("groupSortOption.Text");
        this.traceSummary.Text = this._msgManager.GetString("groupSummary.Text");


    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Designer components are disposed only on an explicit dispose, before the base form
        // releases the rest.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        this.groupSortOption = new UnderlinedLabel();
        this.traceSummary = new UnderlinedLabel();
        this.traceOKCancel = new UnderlinedLabel();
        this.cboDescending = new System.Windows.Forms.ComboBox();
        this.cboAscending = new System.Windows.Forms.ComboBox();
        this.rdDescending = new System.Windows.Forms.RadioButton();
        this.rdAscending = new System.Windows.Forms.RadioButton();
        this.rdManual = new System.Windows.Forms.RadioButton();
        this.labelSummary = new System.Windows.Forms.Label();
        this.buttonMoreOptions = new System.Windows.Forms.Button();
        this.buttonCancel = new System.Windows.Forms.Button();
        this.buttonOk = new System.Windows.Forms.Button();
        this.tableLayoutPanel1.SuspendLayout();
        this.tableLayoutPanel2.SuspendLayout();
        this.SuspendLayout();
		this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(9);
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.ColumnCount = 1;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.groupSortOption, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.rdManual, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.rdAscending, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.cboAscending, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.rdDescending, 0, 4);
        this.tableLayoutPanel1.Controls.Add(this.cboDescending, 0, 5);
        this.tableLayoutPanel1.Controls.Add(this.traceSummary, 0, 6);
        this.tableLayoutPanel1.Controls.Add(this.labelSummary, 0, 7);
        this.tableLayoutPanel1.Controls.Add(this.traceOKCancel, 0, 9);
        this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 10);
        this.tableLayoutPanel1.RowCount = 11;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6f));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());

        this.groupSortOption.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.groupSortOption.Width = 200;
        this.groupSortOption.Text = "Sort options";
        this.groupSortOption.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);

        this.traceSummary.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.traceSummary.Width = 200;
        this.traceSummary.Text = "Summary";
        this.traceSummary.Margin = new System.Windows.Forms.Padding(1, 9, 0, 1);

        this.traceOKCancel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.traceOKCancel.Width = 200;
        this.traceOKCancel.Text = "";
        this.traceOKCancel.Margin = new System.Windows.Forms.Padding(1, 3, 3, 1);

        this.cboDescending.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.cboDescending.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboDescending.Enabled = false;
        this.cboDescending.FormattingEnabled = true;
        this.cboDescending.Location = new System.Drawing.Point(33, 115);
        this.cboDescending.Name = "cboDescending";
        this.cboDescending.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
        this.cboDescending.Size = new System.Drawing.Size(259, 21);
        this.cboDescending.TabIndex = 4;

        this.cboAscending.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.cboAscending.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboAscending.Enabled = false;
        this.cboAscending.Margin = new System.Windows.Forms.Padding(27, 3, 3, 3);
        this.cboAscending.FormattingEnabled = true;
        this.cboAscending.Location = new System.Drawing.Point(33, 65);
        this.cboAscending.Name = "cboAscending";
        this.cboAscending.Size = new System.Drawing.Size(259, 21);
        this.cboAscending.TabIndex = 2;

        this.rdDescending.AutoSize = true;
        this.rdDescending.Location = new System.Drawing.Point(17, 92);
        this.rdDescending.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this.rdDescending.Name = "rdDescending";
        this.rdDescending.Size = new System.Drawing.Size(137, 17);
        this.rdDescending.TabIndex = 3;
        this.rdDescending.TabStop = true;
        this.rdDescending.Text = "Descending (Z to A) by:";
        this.rdDescending.UseVisualStyleBackColor = true;

        this.rdAscending.AutoSize = true;
        this.rdAscending.Location = new System.Drawing.Point(17, 42);
        this.rdAscending.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this.rdAscending.Name = "rdAscending";
        this.rdAscending.Size = new System.Drawing.Size(130, 17);
        this.rdAscending.TabIndex = 1;
        this.rdAscending.TabStop = true;
        this.rdAscending.Text = "Ascending (A to Z) by:";
        this.rdAscending.UseVisualStyleBackColor = true;

        this.rdManual.AutoSize = true;
        this.rdManual.Location = new System.Drawing.Point(17, 19);
        this.rdManual.Margin = new System.Windows.Forms.Padding(12, 0, 3, 3);
        this.rdManual.Name = "rdManual";
        this.rdManual.Size = new System.Drawing.Size(244, 17);
        this.rdManual.TabIndex = 0;
        this.rdManual.TabStop = true;
        this.rdManual.Text = "Manual (you can drag items to rearrange them)";
        this.rdManual.UseVisualStyleBackColor = true;

        this.labelSummary.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.labelSummary.Location = new System.Drawing.Point(14, 16);
        this.labelSummary.Name = "lblSummary";
        this.labelSummary.Size = new System.Drawing.Size(290, 51);
        this.labelSummary.Margin = new System.Windows.Forms.Padding(12, 0, 3, 3);
        this.labelSummary.TabIndex = 0;
        this.labelSummary.Text = "Drag items of the Units Sold field to display them in any order";

        // 
        // buttonMoreOptions
        // 
		this.buttonMoreOptions.AutoSize = true;
        this.buttonMoreOptions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        this.buttonMoreOptions.Location = new System.Drawing.Point(12, 258);
        this.buttonMoreOptions.Name = "btnMoreOptions";
		this.buttonMoreOptions.MinimumSize = new System.Drawing.Size(100, 25);
        this.buttonMoreOptions.Size = new System.Drawing.Size(100, 25);
        this.buttonMoreOptions.TabIndex = 5;
        this.buttonMoreOptions.Text = "More Options...";
		this.buttonMoreOptions.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.buttonMoreOptions.UseVisualStyleBackColor = true;
        // 
        // buttonCancel
        // 
        this.buttonCancel.AutoSize = true;
        this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.buttonCancel.Location = new System.Drawing.Point(211, 258);
        this.buttonCancel.Name = "btnCancel";
        this.buttonCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        this.buttonCancel.MinimumSize = new System.Drawing.Size(75, 25);
        this.buttonCancel.Size = new System.Drawing.Size(75, 25);
        this.buttonCancel.TabIndex = 7;
        this.buttonCancel.Text = "Cancel";
        this.buttonCancel.UseVisualStyleBackColor = true; 
        // 
        // buttonOk
        // 
        this.buttonOk.AutoSize = true;
        this.buttonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.buttonOk.Location = new System.Drawing.Point(121, 258);
        this.buttonOk.Name = "btnOk";
        this.buttonOk.MinimumSize = new System.Drawing.Size(75, 25);
        this.buttonOk.Size = new System.Drawing.Size(75, 23);
        this.buttonOk.TabIndex = 6;
        this.buttonOk.Text = "OK";
        this.buttonOk.UseVisualStyleBackColor = true;

        
        this.tableLayoutPanel2.AutoSize = true;
        this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel2.ColumnCount = 4;
        this.tableLayoutPanel2.RowCount = 1;
        this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());

        this.tableLayoutPanel2.Controls.Add(this.buttonMoreOptions, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this.buttonOk, 2, 0);
        this.tableLayoutPanel2.Controls.Add(this.buttonCancel, 3, 0);

        // 
        // SortForm
        // 
        this.AcceptButton = this.buttonOk;

        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.CancelButton = this.buttonCancel;
        this.ClientSize = new System.Drawing.Size(307, 297);
        this.AutoSize = true;
        this.Controls.Add(this.tableLayoutPanel1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 3);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SortForm";
        this.Text = "SortOptions";
        this.Load += new System.EventHandler(this.SortForm_Load);
        this.tableLayoutPanel2.ResumeLayout(false);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
    }
    #endregion
}
