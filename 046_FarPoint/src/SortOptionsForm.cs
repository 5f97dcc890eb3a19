/*
 * Dialog for choosing how one pivot field is sorted: manually, ascending or descending, by the
 * field itself or by one of the pivot table's data fields. The constructor fills both combo boxes
 * from one shared list and preselects from the field's current AutoSortField and AutoSortOrder. It
 * then localizes the text, wires the events, and checks the matching radio button, in that order.
 * Each radio change enables at most the matching combo box and rebuilds the summary text through
 * ShowSummary. OK turns the selection into a SortField command and runs it through the workbook's
 * command manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;

internal class SortOptionsForm : Form
{
    private MultilingualResourcesManager resources;
    private RalraNo spread;
    private GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField;
    private GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable;
    private System.ComponentModel.IContainer components;
    private UnderlinedLabel sortOptionsHeader;
    private UnderlinedLabel summaryHeader;
    private UnderlinedLabel separatorHeader;
    private ComboBox descendingComboBox;
    private ComboBox ascendingComboBox;
    private RadioButton descendingRadioButton;
    private RadioButton ascendingRadioButton;
    private RadioButton manualRadioButton;
    private Label summaryLabel;
    private Button moreOptionsButton;
    private Button cancelButton;
    private Button okButton;
    private TableLayoutPanel mainLayoutPanel;
    private TableLayoutPanel buttonLayoutPanel;

    public SortOptionsForm() : base()
    {

        //This call is required by the Windows Form Designer.
        InitializeComponent();

    }

    public SortOptionsForm(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.PivotTables.IPivotField field) : this()
    {
        this.spread = spread;
        pivotField = field;
        this.pivotTable = pivotTable;

        // Entry 0 has key -1 and stands for the field itself; okButton_Click passes this key as
        // the sort-by id. The other keys are data-field positions.
        List<KeyValuePair<int, string>> fields = new List<KeyValuePair<int, string>>();

        fields.Add(new KeyValuePair<int, string>(-1, field.Name));

        int i;
        var with_1 = pivotTable;
        var loopTo = with_1.DataFields.Count;
        var with_2 = ascendingComboBox;
        // These are set before DataSource so the items display the pair's Value, and SelectedValue
        // yields the int Key that okButton_Click casts to int.
        with_2.DisplayMember = descendingComboBox.DisplayMember = "Value";
        with_2.ValueMember = descendingComboBox.ValueMember = "Key";
        for (i = 0; i < loopTo; i++)
        {
            var f = pivotTable.DataFields[i];
            fields.Add(new KeyValuePair<int, string>(f.Position, f.Name));
        }

        // Both boxes bind to the same list instance, so through the form's BindingContext they
        // share one current position.
        var with_3 = ascendingComboBox;
        var with_4 = descendingComboBox;
        var ds = fields;
        with_4.DataSource = ds;
        with_3.DataSource = ds;

        // Preselection applies only to a non-manual sort. An empty AutoSortField, or one equal to
        // the field's own name, selects entry 0. Otherwise the named data field is selected by its
        // Position.
        if (field.AutoSortOrder != GrapeCity.Spreadsheet.PivotTables.FieldSortType.Manual)
        {
            string fieldName = pivotField.AutoSortField;
            if (!string.IsNullOrEmpty(fieldName) && fieldName != pivotField.Name)
            {
                ascendingComboBox.SelectedValue = descendingComboBox.SelectedValue = this.pivotTable.DataFields[fieldName].Position;
            }
            else
            {
                ascendingComboBox.SelectedIndex = descendingComboBox.SelectedIndex = 0;
            }
        }

        // localize must run before any radio is checked, because the CheckedChanged handlers call
        // ShowSummary, which reads the resources that localize creates.
        localize();

        // Handlers are attached before the switch so that setting Checked fires CheckedChanged,
        // which enables the right combo box and fills in the summary.
        resolveEvent();

        // Any sort order other than Ascending or Descending falls back to the manual radio.
        switch (pivotField.AutoSortOrder)
        {
            case GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending:
                ascendingRadioButton.Checked = true;
                ascendingRadioButton.Focus();
                break;
            case GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending:
                descendingRadioButton.Checked = true;
                descendingRadioButton.Focus();
                break;
            default:
                manualRadioButton.Checked = true;
                manualRadioButton.Focus();
                break;
        }
        // This overrides the FixedDialog border set in InitializeComponent.
        moreOptionsButton.Visible = false;
        FormBorderStyle = FormBorderStyle.FixedSingle;
    }

    private void SortForm_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Both combo boxes share ascending_changed, which only refreshes the summary.
    /// </summary>
    private void resolveEvent()
    {
        manualRadioButton.CheckedChanged += manualRadioButton_CheckedChanged;
        ascendingRadioButton.CheckedChanged += ascendingRadioButton_CheckedChanged;
        descendingRadioButton.CheckedChanged += descendingRadioButton_CheckedChanged;
        moreOptionsButton.Click += moreOptionsButton_Click;
        okButton.Click += okButton_Click;
        ascendingComboBox.SelectedIndexChanged += ascending_changed;
        descendingComboBox.SelectedIndexChanged += ascending_changed;
    }

    /// <summary>
    /// The text comes from the checked radio. Index 0 uses a format with one placeholder (the field
    /// name); any other index also passes the combo text. For example, ascending with a data field
    /// named "Total" formats labelSummarySortByAscending.Text with the field name and "Total".
    /// Manual hides the header and clears the label.
    /// </summary>
    private void ShowSummary()
    {
        if (ascendingRadioButton.Checked)
        {
            if (ascendingComboBox.SelectedIndex == 0)
            {
                summaryLabel.Text = string.Format(resources.GetString("labelSummaryAscending.Text"), pivotField.Name);
            }
            else
            {
                summaryLabel.Text = string.Format(resources.GetString("labelSummarySortByAscending.Text"), pivotField.Name, ascendingComboBox.Text);
            }
            summaryHeader.Visible = true;
        }
        else if (descendingRadioButton.Checked)
        {
            if (descendingComboBox.SelectedIndex == 0)
            {
                summaryLabel.Text = string.Format(resources.GetString("labelSummaryDescending.Text"), pivotField.Name);
            }
            else
            {
                summaryLabel.Text = string.Format(resources.GetString("labelSummarySortByDescending.Text"), pivotField.Name, descendingComboBox.Text);
            }
            summaryHeader.Visible = true;
        }
        else
        {
            summaryHeader.Visible = false;
            summaryLabel.Text = null;
        }
    }

    private void ascending_changed(object sender, EventArgs e)
    {
        ShowSummary();
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    /// <summary>
    /// While a radio button has focus, arrow keys move focus among the three radios through
    /// moveNext. Returning true consumes the key; other keys and controls go to the base handler.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        var btn = ActiveControl as RadioButton;
        if (btn != null)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    if (moveNext(btn, keyData == Keys.Down || keyData == Keys.Right))
                        return true;
                    break;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Down and Right cycle manual, then ascending, then descending, then back to manual; Up and
    /// Left reverse that order. Returns false only when current is none of the three radios.
    /// </summary>
    private bool moveNext(RadioButton current, bool down)
    {
        RadioButton move = null;

        if (down)
        {
            if (current == manualRadioButton)
            {
                move = ascendingRadioButton;
            }
            else if (current == ascendingRadioButton)
            {
                move = descendingRadioButton;
            }
            else if (current == descendingRadioButton)
            {
                move = manualRadioButton;
            }
        }
        else
        {
            if (current == manualRadioButton)
            {
                move = descendingRadioButton;
            }
            else if (current == ascendingRadioButton)
            {
                move = manualRadioButton;
            }
            else if (current == descendingRadioButton)
            {
                move = ascendingRadioButton;
            }
        }


        if (move != null)
        {
            move.Focus();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The sort type and sort-by id come from the checked radio and its combo box; manual always
    /// sends -1. The last SortField argument is the SortType enum default.
    /// </summary>
    private void okButton_Click(object sender, EventArgs e)
    {
        var sortByFieldId = -1;
        GrapeCity.Spreadsheet.PivotTables.FieldSortType sortType;

        if (ascendingRadioButton.Checked)
        {
            sortType = GrapeCity.Spreadsheet.PivotTables.FieldSortType.Ascending;
            sortByFieldId = (int)ascendingComboBox.SelectedValue;
        }
        else if (descendingRadioButton.Checked)
        {
            sortType = GrapeCity.Spreadsheet.PivotTables.FieldSortType.Descending;
            sortByFieldId = (int)descendingComboBox.SelectedValue;
        }
        else
        {
            sortType = GrapeCity.Spreadsheet.PivotTables.FieldSortType.Manual;
            sortByFieldId = -1;
        }

        var command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.SortField(this.pivotTable, pivotField.Index, sortType, sortByFieldId, default(GrapeCity.Spreadsheet.SortType));
        // The command runs through the workbook set's CommandManager against this spread's
        // workbook.
        this.spread.Workbook.WorkbookSet.CommandManager.Execute(command, this.spread.Workbook, true);
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Hides this form while MoreSortOptionsDialog is open modelessly and shows this form again
    /// when that dialog closes. The constructor hides this button.
    /// </summary>
    private void moreOptionsButton_Click(object sender, EventArgs e)
    {
        this.Hide();
        var form = new MoreSortOptionsDialog();
        form.FormClosed += (_, __) => this.Show();
        form.Show();
    }

    /// <summary>
    /// Manual sorting uses no sort-by field, so both combo boxes are disabled.
    /// </summary>
    private void manualRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ShowSummary();
        ascendingComboBox.Enabled = false;
        descendingComboBox.Enabled = false;
    }

    /// <summary>
    /// Only the ascending combo box is read on OK when ascending is checked, so only it is enabled.
    /// </summary>
    private void ascendingRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ShowSummary();
        ascendingComboBox.Enabled = true;
        descendingComboBox.Enabled = false;
    }

    /// <summary>
    /// The mirror of the ascending handler: only the descending combo box is enabled.
    /// </summary>
    private void descendingRadioButton_CheckedChanged(object sender, EventArgs e)
    {
        ShowSummary();
        ascendingComboBox.Enabled = false;
        descendingComboBox.Enabled = true;
    }

    /// <summary>
    /// Creates the resources that ShowSummary needs and sets the title with the field name as its
    /// placeholder. OK and Cancel take their text from ResourceStrings3.
    /// </summary>
    private void localize()
    {
        resources = new MultilingualResourcesManager(typeof(SortOptionsForm));
        Text = string.Format(resources.GetString("Title.Text"), pivotField.Name);
        cancelButton.Text = ResourceStrings3.GetString("Button.Cancel");
        okButton.Text = ResourceStrings3.GetString("Button.OK");
        descendingRadioButton.Text = resources.GetString("radioDescending.Text");
        ascendingRadioButton.Text = resources.GetString("radioAscending.Text");
        manualRadioButton.Text = resources.GetString("radioManual.Text");
        moreOptionsButton.Text = resources.GetString("buttonMoreOptions.Text");
        summaryLabel.Text = resources.GetString("labelSummary.Text");
        sortOptionsHeader.Text = resources.GetString("groupSortOption.Text");
        summaryHeader.Text = resources.GetString("groupSummary.Text");
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The main panel has one column and eleven rows. Row 8 holds no control and its 100 percent
    /// style absorbs spare height; row 9 is a fixed 6-pixel separator. In the four-column button
    /// panel, the percent column pushes OK and Cancel to the right. Both combo boxes start
    /// disabled, and localize replaces the designer text.
    /// </summary>
    private void InitializeComponent()
    {
        mainLayoutPanel = new TableLayoutPanel();
        buttonLayoutPanel = new TableLayoutPanel();
        sortOptionsHeader = new UnderlinedLabel();
        summaryHeader = new UnderlinedLabel();
        separatorHeader = new UnderlinedLabel();
        descendingComboBox = new ComboBox();
        ascendingComboBox = new ComboBox();
        descendingRadioButton = new RadioButton();
        ascendingRadioButton = new RadioButton();
        manualRadioButton = new RadioButton();
        summaryLabel = new Label();
        moreOptionsButton = new Button();
        cancelButton = new Button();
        okButton = new Button();
        mainLayoutPanel.SuspendLayout();
        buttonLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // sortOptionsHeader
        // 
        sortOptionsHeader.Width = 200;
        sortOptionsHeader.Text = "Sort options";
        sortOptionsHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        sortOptionsHeader.Margin = new Padding(1, 3, 3, 1);
        // 
        // summaryHeader
        // 
        summaryHeader.Width = 200;
        summaryHeader.Text = "Summary";
        summaryHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        summaryHeader.Margin = new Padding(1, 9, 0, 1);
        // 
        // separatorHeader
        // 
        separatorHeader.Width = 200;
        separatorHeader.Text = "";
        separatorHeader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        separatorHeader.Margin = new Padding(1, 3, 3, 1);
        // 
        // cboDescending
        // 
        descendingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        descendingComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        descendingComboBox.Enabled = false;
        descendingComboBox.Margin = new Padding(27, 3, 3, 3);
        descendingComboBox.FormattingEnabled = true;
        descendingComboBox.Location = new System.Drawing.Point(33, 115);
        descendingComboBox.Name = "cboDescending";
        descendingComboBox.Size = new System.Drawing.Size(259, 21);
        descendingComboBox.TabIndex = 4;
        // 
        // cboAscending
        // 
        ascendingComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        ascendingComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        ascendingComboBox.Enabled = false;
        ascendingComboBox.Margin = new Padding(27, 3, 3, 3);
        ascendingComboBox.FormattingEnabled = true;
        ascendingComboBox.Location = new System.Drawing.Point(33, 65);
        ascendingComboBox.Name = "cboAscending";
        ascendingComboBox.Size = new System.Drawing.Size(259, 21);
        ascendingComboBox.TabIndex = 2;
        // 
        // rdDescending
        // 
        descendingRadioButton.AutoSize = true;
        descendingRadioButton.Location = new System.Drawing.Point(17, 92);
        descendingRadioButton.Margin = new Padding(12, 3, 3, 3);
        descendingRadioButton.Name = "rdDescending";
        descendingRadioButton.Size = new System.Drawing.Size(137, 17);
        descendingRadioButton.TabIndex = 3;
        descendingRadioButton.TabStop = true;
        descendingRadioButton.Text = "Descending (Z to A) by:";
        descendingRadioButton.UseVisualStyleBackColor = true;
        // 
        // rdAscending
        // 
        ascendingRadioButton.AutoSize = true;
        ascendingRadioButton.Location = new System.Drawing.Point(17, 42);
        ascendingRadioButton.Margin = new Padding(12, 3, 3, 3);
        ascendingRadioButton.Name = "rdAscending";
        ascendingRadioButton.Size = new System.Drawing.Size(130, 17);
        ascendingRadioButton.TabIndex = 1;
        ascendingRadioButton.TabStop = true;
        ascendingRadioButton.Text = "Ascending (A to Z) by:";
        ascendingRadioButton.UseVisualStyleBackColor = true;
        // 
        // rdManual
        // 
        manualRadioButton.AutoSize = true;
        manualRadioButton.Location = new System.Drawing.Point(17, 19);
        manualRadioButton.Margin = new Padding(12, 0, 3, 3);
        manualRadioButton.Name = "rdManual";
        manualRadioButton.Size = new System.Drawing.Size(244, 17);
        manualRadioButton.TabIndex = 0;
        manualRadioButton.TabStop = true;
        manualRadioButton.Text = "Manual (you can drag items to rearrange them)";
        manualRadioButton.UseVisualStyleBackColor = true;
        // 
        // lblSummary
        // 
        summaryLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        summaryLabel.Location = new System.Drawing.Point(14, 16);
        summaryLabel.Name = "lblSummary";
        summaryLabel.Size = new System.Drawing.Size(290, 51);
        summaryLabel.Margin = new Padding(12, 0, 3, 3);
        summaryLabel.TabIndex = 0;
        summaryLabel.Text = "Drag items of the Units Sold field to display them in any order";
        // 
        // btnMoreOptions
        // 
        moreOptionsButton.AutoSize = true;
        moreOptionsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        moreOptionsButton.Location = new System.Drawing.Point(12, 258);
        moreOptionsButton.Name = "btnMoreOptions";
        moreOptionsButton.MinimumSize = new System.Drawing.Size(100, 25);
        moreOptionsButton.Size = new System.Drawing.Size(100, 25);
        moreOptionsButton.TabIndex = 5;
        moreOptionsButton.Text = "More Options...";
        moreOptionsButton.Margin = new Padding(0, 3, 3, 3);
        moreOptionsButton.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        cancelButton.AutoSize = true;
        cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(211, 258);
        cancelButton.Name = "btnCancel";
        cancelButton.Margin = new Padding(3, 3, 0, 3);
        cancelButton.MinimumSize = new System.Drawing.Size(75, 25);
        cancelButton.Size = new System.Drawing.Size(75, 25);
        cancelButton.TabIndex = 7;
        cancelButton.Text = "Cancel";
        cancelButton.UseVisualStyleBackColor = true;
        // 
        // btnOk
        // 
        okButton.AutoSize = true;
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new System.Drawing.Point(121, 258);
        okButton.Name = "btnOk";
        okButton.MinimumSize = new System.Drawing.Size(75, 25);
        okButton.Size = new System.Drawing.Size(75, 23);
        okButton.TabIndex = 6;
        okButton.Text = "OK";
        okButton.UseVisualStyleBackColor = true;
        // 
        // mainLayoutPanel
        // 
        mainLayoutPanel.Margin = new Padding(9);
        mainLayoutPanel.AutoSize = true;
        mainLayoutPanel.Dock = DockStyle.Fill;
        mainLayoutPanel.ColumnCount = 1;
        mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        mainLayoutPanel.Controls.Add(sortOptionsHeader, 0, 0);
        mainLayoutPanel.Controls.Add(manualRadioButton, 0, 1);
        mainLayoutPanel.Controls.Add(ascendingRadioButton, 0, 2);
        mainLayoutPanel.Controls.Add(ascendingComboBox, 0, 3);
        mainLayoutPanel.Controls.Add(descendingRadioButton, 0, 4);
        mainLayoutPanel.Controls.Add(descendingComboBox, 0, 5);
        mainLayoutPanel.Controls.Add(summaryHeader, 0, 6);
        mainLayoutPanel.Controls.Add(summaryLabel, 0, 7);
        mainLayoutPanel.Controls.Add(separatorHeader, 0, 9);
        mainLayoutPanel.Controls.Add(buttonLayoutPanel, 0, 10);
        mainLayoutPanel.RowCount = 11;
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 6f));
        mainLayoutPanel.RowStyles.Add(new RowStyle());
        // 
        // buttonLayoutPanel
        // 
        buttonLayoutPanel.AutoSize = true;
        buttonLayoutPanel.Dock = DockStyle.Fill;
        buttonLayoutPanel.ColumnCount = 4;
        buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        buttonLayoutPanel.Controls.Add(moreOptionsButton, 0, 0);
        buttonLayoutPanel.Controls.Add(okButton, 2, 0);
        buttonLayoutPanel.Controls.Add(cancelButton, 3, 0);
        buttonLayoutPanel.RowCount = 1;
        buttonLayoutPanel.RowStyles.Add(new RowStyle());
        // 
        // SortForm
        // 
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = cancelButton;
        AutoSize = true;
        ClientSize = new System.Drawing.Size(307, 297);
        Controls.Add(mainLayoutPanel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Padding = new Padding(6, 6, 6, 3);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "SortForm";
        Text = "SortOptions";
        Load += SortForm_Load;
        buttonLayoutPanel.ResumeLayout(false);
        mainLayoutPanel.ResumeLayout(false);
        ResumeLayout(false);
    }
}
