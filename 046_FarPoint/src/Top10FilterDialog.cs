/*
 * A modal WinForms dialog that sets a top or bottom filter on one pivot field, ranked by a chosen
 * data field. The constructor first runs InitializeComponent through this(), so every control
 * exists before it is set up. It fills the position and type lists with localized text and
 * preselects them from the field's current filter. It then lists the table's data fields, widens
 * the form to fit the longest name and loads the current count. On OK, the two list indexes map to
 * a PivotFilterType, and a filter command runs through the spread's undo manager.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class Top10FilterDialog : Form
{
    private IPivotTable _pivotTable;
    private IPivotField _pivotField;
    /// <summary>
    /// Supplies the UndoManager through which OkButton_Click runs the filter command.
    /// </summary>
    private RalraNo _spread;
    private IContainer components;
    private NumericUpDown _numValue;
    private Label _lblBy;
    private ComboBox _cboDataField;
    private ComboBox _cboType;
    private ComboBox _cboPosition;
    private TableLayoutPanel _tblSettings;
    private TableLayoutPanel _tblMain;
    private TableLayoutPanel _tblButtons;
    private Button _btnCancel;
    private Button _btnOk;
    private UnderlinedLabel _lblShow;

    private Top10FilterDialog()
    {
        InitializeComponent();
    }

    public Top10FilterDialog(RalraNo spread,IPivotTable pivotTable, IPivotField pivotField)
        : this()
    {
        _pivotTable = pivotTable;
        _pivotField = pivotField;
        _spread = spread;

        // The range 1..int.MaxValue keeps the (int) cast in OkButton_Click in range, and any
        // loaded criterion must fall inside it or the Value setter throws.
        _numValue.Minimum = 1;
        _numValue.Maximum = int.MaxValue;

        // Index 0 means top and index 1 means bottom; GetFilterType reads these indexes, so the
        // order must not change.
        _cboPosition.DataSource = new string[] {ResourceStrings3.GetString("Dialog.Top"), ResourceStrings3.GetString("Dialog.Bottom") };
        // Index 0 means items, 1 means percent and 2 means sum, matching the type half of the keys
        // in GetFilterType.
        _cboType.DataSource = new string[] {ResourceStrings3.GetString("Dialog.Items"), ResourceStrings3.GetString("Dialog.Percent"), ResourceStrings3.GetString("Dialog.Sum")};

        ApplyLocalization();

        //data fields count
        int dCount = pivotTable.DataFields.Count;

        // With no data fields, the preselection, the data field list and the default count are all
        // skipped.
        if (dCount>0)
        {
            //get filter info
            PivotSelectionHelper.GetPivotFilters(pivotField, out _, out IPivotFilter pivotF);
            // A field without a filter falls back to TopCount, which reaches the default branch:
            // top, items.
            PivotFilterType filterType = pivotF?.FilterType ?? PivotFilterType.TopCount;

            // Preselects both lists from the filter type; for example, BottomPercent gives
            // position 1 and type 1.
            switch (filterType)
            {
                case PivotFilterType.BottomCount:
                    _cboType.SelectedIndex = 0;
                    _cboPosition.SelectedIndex = 1;
                    break;
                case PivotFilterType.TopPercent:
                    _cboPosition.SelectedIndex = 0;
                    _cboType.SelectedIndex = 1;
                    break;
                case PivotFilterType.BottomPercent:
                    _cboPosition.SelectedIndex = 1;
                    _cboType.SelectedIndex = 1;
                    break;
                case PivotFilterType.TopSum:
                    _cboType.SelectedIndex = 0;
                    _cboType.SelectedIndex = 2;
                    break;
                case PivotFilterType.BottomSum:
                    _cboType.SelectedIndex = 1;
                    _cboType.SelectedIndex = 2;
                    break;
                default:
                    _cboPosition.SelectedIndex = 0;
                    _cboType.SelectedIndex = 0;
                    break;
            }

            // Each pair holds the field object as its key and its name as display text, so
            // OkButton_Click reads the field back without matching by text.
            var dInfo = new List<KeyValuePair<IPivotField, string>>();

            _cboDataField.DisplayMember = "value";
            _cboDataField.ValueMember = "key";

            for (int i = 0; i < dCount; i++)
            {
                IPivotField f = pivotTable.DataFields[i];
                dInfo.Add(new KeyValuePair<IPivotField, string>(f,f.Name));
            }

            _cboDataField.DataSource = dInfo;

            double maxWidth = PivotValueFilterForm.GetMaxTextWidth(_cboDataField, dInfo);

            // Example: a longest name 180.3 wide plus a 17-pixel scroll bar gives ceil(197.3) + 10
            // = 208; against a 150-wide combo, the form grows by 58.
            int combWidth = (int)Math.Ceiling(maxWidth + SystemInformation.VerticalScrollBarWidth) + 10;
            if (combWidth > this._cboDataField.Width)
            {
                Width += combWidth- _cboDataField.Width;
                _cboDataField.Width = combWidth;
            }

            // Default count, kept when the existing filter has no first criterion.
            _numValue.Value = 10;

            if (pivotF!=null)
            {
                // Reselects the data field the current filter ranks by, matched on its display
                // name.
                _cboDataField.Text = pivotF.DataField.Name;

                GrapeCity.Spreadsheet.IFilter filter1 = ((IFilters)pivotF.AutoFilter)[0];

                // Sets the position from the filter's direction and loads its first criterion as
                // the count.
                switch (pivotF.FilterType)
                {
                    case PivotFilterType.BottomCount:
                    case PivotFilterType.BottomPercent:
                    case PivotFilterType.BottomSum:

                        _cboPosition.SelectedIndex = 1;
                        if (filter1 != null && filter1.Criteria1!=null)
                            _numValue.Value = Convert.ToInt32(filter1.Criteria1);

                        break;

                    case PivotFilterType.TopCount:
                    case PivotFilterType.TopPercent:
                    case PivotFilterType.TopSum:

                        _cboPosition.SelectedIndex = 0;
                        if (filter1 != null && filter1.Criteria1 != null)
                            _numValue.Value = Convert.ToInt32(filter1.Criteria1);

                        break;
                }
            }
            else
            {
                // With no current filter, the first data field is chosen.
                _cboDataField.SelectedIndex = 0;
            }
        }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Focuses OK so that Enter applies the settings at once.
        _btnOk.Focus();
    }

    private void ApplyLocalization()
    {
        // The title resource is a format string that receives the pivot field's name.
        Text = string.Format(ResourceStrings3.GetString("Dialog.TopTitle"), _pivotField.Name);
        _lblShow.Text = ResourceStrings3.GetString("Dialog.Top10Info");
        _lblBy.Text = ResourceStrings3.GetString("Dialog.labelBy");
        _btnCancel.Text = ResourceStrings3.GetString("Button.Cancel");
        _btnOk.Text = ResourceStrings3.GetString("Button.OK");
    }

    private bool TryParsePositiveValue(string text, out int value)
    {
        value = 0;
        if (!string.IsNullOrEmpty(text))
        {           
            if(int.TryParse(text, out int val) && val > 0)            
                return true;
        }
        MessageBox.Show(ResourceStrings3.GetString("Dialog.InvalidValue"), _pivotField.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        PivotFilterType filterType = GetFilterType(_cboPosition.SelectedIndex, _cboType.SelectedIndex);

        //get core dataField by using IPivotField, not text
        IPivotField f = ((KeyValuePair<IPivotField,string>) _cboDataField.SelectedItem).Key;

        // NumericUpDown.Value is a decimal; its 1..int.MaxValue range lets it fit in an int.
        int val = (int)_numValue.Value;

        // The data field is passed by its Position, read from the selected item's key.
        var cmd = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.Filter(_pivotTable,_pivotField.Index, filterType, val, null, ((IPivotField)_cboDataField.SelectedValue).Position);

        // Running the command through the undo manager applies the filter as one undoable step.
        _spread.UndoManager.Execute(cmd);

        // Setting DialogResult closes the modal dialog with OK; Cancel closes through the button's
        // own DialogResult.
        DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Example: (1, 2) gives BottomSum, while (0, 0) and any pair missing from the table, such as
    /// -1 for no selection, give TopCount.
    /// </summary>
    private PivotFilterType GetFilterType(int positionIndex, int typeIndex)
    {
        var dict = new Dictionary<(int position, int type), PivotFilterType>
        {
            {(1,0),PivotFilterType.BottomCount },
            {(0,1),PivotFilterType.TopPercent },
            {(1,1),PivotFilterType.BottomPercent },
            {(0,2),PivotFilterType.TopSum },
            {(1,2),PivotFilterType.BottomSum }
        };

        if (dict.TryGetValue((positionIndex, typeIndex), out var val))
            return val;

        return PivotFilterType.TopCount;
    }

    protected override void Dispose(bool disposing)
    {
        // Frees the designer's component container only on an explicit dispose, not during
        // finalization.
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this._tblSettings = new TableLayoutPanel();
        _tblMain = new TableLayoutPanel();
        _tblButtons = new TableLayoutPanel();
        _cboPosition = new System.Windows.Forms.ComboBox();
        _cboDataField = new System.Windows.Forms.ComboBox();
        _lblBy = new System.Windows.Forms.Label();
        _numValue = new System.Windows.Forms.NumericUpDown();
        _cboType = new System.Windows.Forms.ComboBox();
        _btnCancel = new System.Windows.Forms.Button();
        _btnOk = new System.Windows.Forms.Button();
        _lblShow = new UnderlinedLabel();
        ((System.ComponentModel.ISupportInitialize)(_numValue)).BeginInit();
        _tblButtons.SuspendLayout();
        _tblMain.SuspendLayout();
        this._tblSettings.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblMain
        // 
        _tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        _tblMain.AutoSize = true;
        _tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _tblMain.ColumnCount = 1;
        _tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tblMain.Controls.Add(this._lblShow, 0, 0);
        _tblMain.Controls.Add(this._tblSettings, 0, 1);
        _tblMain.Controls.Add(_tblButtons, 0, 2);
        _tblMain.Name = "tblMain";
        _tblMain.RowCount = 3;
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblMain.TabStop = false;
        // 
        // tblButtons
        // 
        _tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        _tblButtons.AutoSize = true;
        _tblButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _tblButtons.ColumnCount = 3;
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        _tblButtons.Controls.Add(_btnOk, 1, 0);
        _tblButtons.Controls.Add(_btnCancel, 2, 0);
        _tblButtons.Name = "tblButtons";
        _tblButtons.RowCount = 1;
        _tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
        _tblButtons.TabStop = false;
        _tblButtons.Margin = new Padding(0);
        // 
        // tblSettings
        // 
        this._tblSettings.Dock = System.Windows.Forms.DockStyle.Top;
        this._tblSettings.AutoSize = true;
        this._tblSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._tblSettings.ColumnCount = 5;
        this._tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tblSettings.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tblSettings.Controls.Add(this._cboPosition, 0, 0);
        this._tblSettings.Controls.Add(this._numValue, 1, 0);
        this._tblSettings.Controls.Add(this._cboType, 2, 0);
        this._tblSettings.Controls.Add(_lblBy, 3, 0);
        this._tblSettings.Controls.Add(this._cboDataField, 4, 0);
        this._tblSettings.Name = "tblSettings";
        this._tblSettings.RowCount = 1;
        this._tblSettings.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this._tblSettings.TabStop = false;
        this._tblSettings.Margin = new System.Windows.Forms.Padding(9,0,0,0);
        // 
        // ddlPosition
        // 
        _cboPosition.Anchor = System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right;
        _cboPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        _cboPosition.FormattingEnabled = true;
        _cboPosition.Name = "cboPosition";
        _cboPosition.Size = new System.Drawing.Size(120, 21);
        _cboPosition.Margin = new System.Windows.Forms.Padding(3,0,3,3);
        _cboPosition.TabIndex = 0;
        //
        // ddlDataField
        //
        _cboDataField.Anchor = System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        _cboDataField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        _cboDataField.FormattingEnabled = true;
        _cboDataField.Name = "cboDataField";
        _cboDataField.Size = new System.Drawing.Size(150, 21);
        _cboDataField.Margin = new System.Windows.Forms.Padding(3,0,3,3);
        _cboDataField.TabIndex = 3;
        //
        // label1
        //
        _lblBy.AutoSize = true;
        _lblBy.Dock = System.Windows.Forms.DockStyle.Left;
        _lblBy.Name = "lblBy";
        _lblBy.TabIndex = 8;
        _lblBy.Text = "by";
        _lblBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // numericUd
        //
        _numValue.Anchor = System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        _numValue.Name = "numericUd";
        _numValue.Size = new System.Drawing.Size(120, 21);
        _numValue.Margin = new System.Windows.Forms.Padding(3,0,3,3);
        _numValue.TabIndex = 1;
        //
        // ddlType
        //
        _cboType.Anchor = System.Windows.Forms.AnchorStyles.Top
            | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
        _cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        _cboType.FormattingEnabled = true;
        _cboType.Name = "cboType";
        _cboType.Size = new System.Drawing.Size(120, 21);
        _cboType.Margin = new System.Windows.Forms.Padding(3,0,3,3);
        _cboType.TabIndex = 2;
        // 
        // btnCancel
        // 
        _btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Right;
        _btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        _btnCancel.Location = new System.Drawing.Point(334, 0);
        _btnCancel.Margin = new System.Windows.Forms.Padding(6,3,3,3);
        _btnCancel.Name = "btnCancel";
        _btnCancel.Size = new System.Drawing.Size(80, 27);
        _btnCancel.TabIndex = 1;
        _btnCancel.Text = "Cancel";
        _btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnOk
        // 
        _btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Right;
        _btnOk.Location = new System.Drawing.Point(243, 0);
        _btnOk.Margin = new System.Windows.Forms.Padding(5,3,5,3);
        _btnOk.Name = "btnOk";
        _btnOk.Size = new System.Drawing.Size(80, 27);
        _btnOk.TabIndex = 0;
        _btnOk.Text = "OK";
        _btnOk.UseVisualStyleBackColor = true;
        _btnOk.Click += new System.EventHandler(this.OkButton_Click);
        // 
        // lblShow
        // 
        this._lblShow.Dock = DockStyle.Top;
        this._lblShow.Margin = new System.Windows.Forms.Padding(0,3,3,3);
        this._lblShow.Location = new System.Drawing.Point(6, 8);
        this._lblShow.Name = "lblShow";
        this._lblShow.Size = new System.Drawing.Size(34, 13);
        this._lblShow.TabIndex = 1;
        this._lblShow.Text = "Show";

        // 
        // PivotTop10FilterForm
        // 
        this.AcceptButton = this._btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.CancelButton = this._btnCancel;
        this.Padding = new Padding(6);
        this.ClientSize = new System.Drawing.Size(424, 91);
        this.Controls.Add(_tblMain);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
       
        this.Name = "PivotTop10FilterForm";
       
        this.Text = "PivotTop10FilterForm";
        this._tblSettings.ResumeLayout(false);
        this._tblSettings.PerformLayout();
        _tblButtons.ResumeLayout(false);
        _tblButtons.PerformLayout();
        _tblMain.ResumeLayout(false);
        _tblMain.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
