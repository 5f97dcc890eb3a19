/*
 * Shows a dialog that builds a top or bottom filter on one pivot field, ranked by a chosen data
 * field. The constructor fills the position, type and data field lists, prefills them and the
 * count from any existing filter on the field, and widens the form to fit the longest data field
 * name. On OK, btnOk_Click turns the two list indexes into a PivotFilterType through GetFilterType
 * and runs a pivot filter command through the spread's undo manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using System.Linq;
using FarPoint.Win.Spread;

internal class PivotTop10FilterForm : Form
{
    /// <summary>
    /// The table and the field that the filter is applied to; pivotField.Name also feeds the window
    /// title.
    /// </summary>
    private IPivotTable pivotTable;
    private IPivotField pivotField;

    /// <summary>
    /// Gives access to the undo manager that runs the filter command.
    /// </summary>
    RalraNo spread;
    private IContainer components = null;

    #region Controls
    private NumericUpDown numericUd;
    private Label lblBy;
    private ComboBox cboDataField;
    private ComboBox cboType;
    private ComboBox cboPosition;
    private TableLayoutPanel tblSettings;
    private TableLayoutPanel tblMain;
    private TableLayoutPanel tblButtons;
    private Button btnCancel;
    private Button btnOk;
    private UnderlinedLabel lblShow;
    #endregion

    private PivotTop10FilterForm()
    {
        InitializeComponent();
    }

    public PivotTop10FilterForm(RalraNo spread, IPivotTable table, IPivotField field) : this()
    {
        pivotTable = table;
        pivotField = field;
        this.spread = spread;

        // The count must lie between 1 and int.MaxValue, and assigning a Value outside that range
        // throws. The upper bound also keeps the later cast to int in range.
        numericUd.Minimum = 1;
        numericUd.Maximum = int.MaxValue;
        // The list order matters, because GetFilterType reads the position index (0 for top, 1 for
        // bottom) and the type index (0 for items, 1 for percent, 2 for sum).
        cboPosition.DataSource =  new[] { LocalizedStrings.GetString("Dialog.Top"), LocalizedStrings.GetString("Dialog.Bottom") };
        cboType.DataSource = new[] {LocalizedStrings.GetString("Dialog.Items"), LocalizedStrings.GetString("Dialog.Percent"), LocalizedStrings.GetString("Dialog.Sum")};
        ApplyResources();

        // With no data fields, nothing is selected or bound and the count keeps its designer
        // default.
        int dataFieldTotal = table.DataFields.Count;
        if (dataFieldTotal > 0)
        {
            PivotTableHelper2.GetPivotFilters(field, out _, out var existingFilter);
            // When the field has no filter, this falls to CountOfTopItems and the default branch
            // selects top and items.
            var filterType = existingFilter?.FilterType ?? PivotFilterType.CountOfTopItems;

            switch (filterType)
            {
                case PivotFilterType.CountOfBottomItems:
                    cboType.SelectedIndex = 0;
                    cboPosition.SelectedIndex = 1;
                    break;
                case PivotFilterType.PercentOfTopItems:
                    cboPosition.SelectedIndex = 0;
                    cboType.SelectedIndex = 1;
                    break;
                case PivotFilterType.PercentOfBottomItems:
                    cboPosition.SelectedIndex = 1;
                    cboType.SelectedIndex = 1;
                    break;
                case PivotFilterType.SumOfTopItems:
                    cboType.SelectedIndex = 0;
                    cboType.SelectedIndex = 2;
                    break;
                case PivotFilterType.SumOfBottomItems:
                    cboType.SelectedIndex = 1;
                    cboType.SelectedIndex = 2;
                    break;
                default:
                    cboPosition.SelectedIndex = 0;
                    cboType.SelectedIndex = 0;
                    break;
            }

            var dataFieldList = new List<KeyValuePair<IPivotField, string>>();
            cboDataField.DisplayMember = "value";
            cboDataField.ValueMember = "key";
            for (var i = 0; i < dataFieldTotal; i++)
            {
                var item = table.DataFields[i];
                dataFieldList.Add(new KeyValuePair<IPivotField, string>(item, item.Name));
            }
            cboDataField.DataSource = dataFieldList;
            // Worked example: a widest name of 180.4 pixels plus a 17-pixel scroll bar gives
            // 197.4, which rounds up to 198, plus 10 makes 208. Against the 150-pixel combo, the
            // form grows by 58.
            var maxWidth = PivotValueFilterDialog.MeasureMaxTextWidth(cboDataField, dataFieldList);
            var totalWidth = (int)Math.Ceiling(maxWidth + SystemInformation.VerticalScrollBarWidth) + 10;
            if (totalWidth > cboDataField.Width)
            {
                Width += totalWidth - cboDataField.Width;
                cboDataField.Width = totalWidth;
            }

            // This is the fallback count, used when no existing criterion replaces it.
            numericUd.Value =10;
            if (existingFilter != null)
            {
                // Selects the ranking data field by matching its display name. The first criterion
                // of the filter's autofilter holds the stored count.
                cboDataField.Text = existingFilter.DataField.Name;
                var filter = ((IFilters)((IAutoFilterOwner)existingFilter).AutoFilter)[0];
                switch (existingFilter.FilterType)
                {
                    case PivotFilterType.CountOfBottomItems:
                    case PivotFilterType.PercentOfBottomItems:
                    case PivotFilterType.SumOfBottomItems:
                        cboPosition.SelectedIndex = 1;
                        if (filter != null && filter.Criteria1 != null)
                            numericUd.Value = Convert.ToInt32(filter.Criteria1);
                        break;
                    case PivotFilterType.CountOfTopItems:
                    case PivotFilterType.PercentOfTopItems:
                    case PivotFilterType.SumOfTopItems:
                        cboPosition.SelectedIndex = 0;
                        if (filter != null && filter.Criteria1 != null)
                            numericUd.Value = Convert.ToInt32(filter.Criteria1);
                        break;
                }
            }
            else
            {
                cboDataField.SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Moves focus to OK once the dialog is visible, so Enter applies the prefilled settings.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        btnOk.Focus();
    }

    private void ApplyResources()
    {
        Text = string.Format(LocalizedStrings.GetString("Dialog.TopTitle"), pivotField.Name);
        lblShow.Text = LocalizedStrings.GetString("Dialog.Top10Info");
        lblBy.Text = LocalizedStrings.GetString("Dialog.labelBy");
        btnCancel.Text = LocalizedStrings.GetString("Button.Cancel");
        btnOk.Text = LocalizedStrings.GetString("Button.OK");
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        var type = GetFilterType(cboPosition.SelectedIndex, cboType.SelectedIndex);
        var filter =  cboDataField.SelectedItem as KeyValuePair<IPivotField, string>?;
        var value = (int)numericUd.Value;
        // The data field is passed by its Position in the table, not by its index in the list.
        var command = PivotTableCommand.Filter(pivotTable, pivotField.Index, type, value, null, filter.Value.Key.Position, false);
        spread.UndoManager.Execute(command);
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Worked example: bottom and sum give (1, 2) and map to SumOfBottomItems. The pair (0, 0), or
    /// any pair missing from the map, such as -1 when nothing is selected, falls back to
    /// CountOfTopItems.
    /// </summary>
    private PivotFilterType GetFilterType(int index1, int index2)
    {

        var typeMap = new Dictionary<(int first, int second), PivotFilterType>
        {
            { (1, 0), PivotFilterType.CountOfBottomItems },
            { (0, 1), PivotFilterType.PercentOfTopItems },
            { (1, 1), PivotFilterType.PercentOfBottomItems },
            { (0, 2), PivotFilterType.SumOfTopItems },
            { (1, 2), PivotFilterType.SumOfBottomItems }
        };

        var key = (index1, index2);

        return typeMap.TryGetValue(key, out var result)
            ? result
            : PivotFilterType.CountOfTopItems;
    }

    /// <summary>
    /// Releases designer components before the base form disposes its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds one column with three rows: the info label, then the settings row (data field, "by",
    /// position, count, type), then the right-aligned OK and Cancel buttons. Layout stays suspended
    /// until every control is placed, and the count box's initialization is closed at the end.
    /// </summary>
    private void InitializeComponent()
    {
        tblSettings = new TableLayoutPanel();
        tblMain = new TableLayoutPanel();
        tblButtons = new TableLayoutPanel();
        cboPosition = new ComboBox();
        cboDataField = new ComboBox();
        lblBy = new Label();
        numericUd = new NumericUpDown();
        cboType = new ComboBox();
        btnCancel = new Button();
        btnOk = new Button();
        lblShow = new UnderlinedLabel();
        ((ISupportInitialize)(this.numericUd)).BeginInit();
        tblButtons.SuspendLayout();
        tblMain.SuspendLayout();
        tblSettings.SuspendLayout();
        SuspendLayout();
        // 
        // tblMain
        // 
        tblMain.Dock = DockStyle.Fill;
        tblMain.AutoSize = true;
        tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tblMain.ColumnCount = 1;
        tblMain.ColumnStyles.Add(new ColumnStyle());
        tblMain.Controls.Add(lblShow, 0, 0);
        tblMain.Controls.Add(tblSettings, 0, 1);
        tblMain.Controls.Add(tblButtons, 0, 2);
        tblMain.Name = "tblMain";
        tblMain.RowCount = 3;
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.RowStyles.Add(new RowStyle());
        tblMain.TabStop = false;
        // 
        // tblButtons
        // 
        tblButtons.Dock = DockStyle.Fill;
        tblButtons.AutoSize = true;
        tblButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tblButtons.ColumnCount = 3;
        tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tblButtons.ColumnStyles.Add(new ColumnStyle());
        tblButtons.ColumnStyles.Add(new ColumnStyle());
        tblButtons.Controls.Add(btnOk, 1, 0);
        tblButtons.Controls.Add(btnCancel, 2, 0);
        tblButtons.Name = "tblButtons";
        tblButtons.RowCount = 1;
        tblButtons.RowStyles.Add(new RowStyle());
        tblButtons.TabStop = false;
        tblButtons.Margin = new Padding(0);
        // 
        // tblSettings
        // 
        tblSettings.Dock = DockStyle.Top;
        tblSettings.AutoSize = true;
        tblSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        tblSettings.ColumnCount = 5;
        tblSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tblSettings.ColumnStyles.Add(new ColumnStyle());
        tblSettings.ColumnStyles.Add(new ColumnStyle());
        tblSettings.ColumnStyles.Add(new ColumnStyle());
        tblSettings.ColumnStyles.Add(new ColumnStyle());
        tblSettings.Controls.Add(cboDataField, 0, 0);
        tblSettings.Controls.Add(lblBy, 1, 0);
        tblSettings.Controls.Add(cboPosition, 2, 0);
        tblSettings.Controls.Add(numericUd, 3, 0);
        tblSettings.Controls.Add(cboType, 4, 0);
        tblSettings.Name = "tblSettings";
        tblSettings.RowCount = 1;
        tblSettings.RowStyles.Add(new RowStyle());
        tblSettings.TabStop = false;
        tblSettings.Margin = new Padding(9, 0, 0, 0);
        // 
        // cboPosition
        // 
        cboPosition.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
        cboPosition.DropDownStyle = ComboBoxStyle.DropDownList;
        cboPosition.FormattingEnabled = true;
        cboPosition.Name = "cboPosition";
        cboPosition.Size = new Size(120, 21);
        cboPosition.Margin = new Padding(3, 0, 3, 3);
        cboPosition.TabIndex = 0;
        // 
        // cboDataField
        // 
        cboDataField.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
        cboDataField.DropDownStyle = ComboBoxStyle.DropDownList;
        cboDataField.FormattingEnabled = true;
        cboDataField.Name = "cboDataField";
        cboDataField.Size = new Size(150, 21);
        cboDataField.Margin = new Padding(3, 0, 3, 3);
        cboDataField.TabIndex = 3;
        // 
        // lblBy
        // 
        lblBy.AutoSize = true;
        lblBy.Dock = DockStyle.Left;
        lblBy.Name = "lblBy";
        lblBy.TabIndex = 8;
        lblBy.Text = "by";
        lblBy.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // Number Updown
        // 
        numericUd.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
        numericUd.Name = "numericUd";
        numericUd.Size = new Size(120, 21);
        numericUd.Margin = new Padding(3, 0, 3, 3);
        numericUd.TabIndex = 1;
        // 
        // cboType
        // 
        cboType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
        cboType.DropDownStyle = ComboBoxStyle.DropDownList;
        cboType.FormattingEnabled = true;
        cboType.Name = "cboType";
        cboType.Size = new Size(120, 21);
        cboType.Margin = new Padding(3, 0, 3, 3);
        cboType.TabIndex = 2;
        // 
        // btnCancel
        btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new Point(334, 0);
        btnCancel.Margin = new Padding(6, 3, 3, 3);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(80, 27);
        btnCancel.TabIndex = 1;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnOk
        // 
        btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        btnOk.Location = new Point(243, 0);
        btnOk.Margin = new Padding(5, 3, 5, 3);
        btnOk.Name = "btnOk";
        btnOk.Size = new Size(80, 27);
        btnOk.TabIndex = 0;
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += btnOk_Click;
        // 
        // lblShow

        lblShow.Dock = DockStyle.Top;
        lblShow.Margin = new Padding(0, 3, 3, 3);
        lblShow.Location = new Point(6, 8);
        lblShow.Name = "lblShow";
        lblShow.Size = new Size(34, 13);
        lblShow.TabIndex = 1;
        lblShow.Text = "Show";

        // Form
        AcceptButton = btnOk;
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        CancelButton = btnCancel;
        Padding = new Padding(6);
        ClientSize = new Size(424, 91);
        Controls.Add(tblMain);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "PivotTop10FilterForm";
        Text = "PivotTop10FilterForm";
        tblSettings.ResumeLayout(false);
        tblSettings.PerformLayout();
        tblButtons.ResumeLayout(false);
        tblButtons.PerformLayout();
        tblMain.ResumeLayout(false);
        tblMain.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUd)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
