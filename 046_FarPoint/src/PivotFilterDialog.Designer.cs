using System.ComponentModel;
using System.Windows.Forms;

partial class PivotFilterDialog
{
    private void InitializeComponent()
    {
        _chkWholeDays = new CheckBox();
        _btnCancel = new Button();
        _btnOk = new Button();
        _lbl2 = new Label();
        _lbl1 = new Label();
        _info = new UnderlinedLabel();
        _tlTable = new TableLayoutPanel();
        _tblSettings = new TableLayoutPanel();
        _tlBottomButtons = new TableLayoutPanel();
        _cboType = new ComboBox();
        _txtValue1 = new TextBox();
        _btnFirstCalendar = new Button();
        _lblAnd = new Label();
        _txtValue2 = new TextBox();
        _btnSecondCalendar = new Button();
        _tlBottomButtons.SuspendLayout();
        _tlTable.SuspendLayout();
        _tblSettings.SuspendLayout();
        SuspendLayout();
        // 
        // info
        // 
        _info.Dock = DockStyle.Top;
        _info.Margin = new Padding(0, 3, 3, 3);
        // 
        // _chkWholeDays
        // 
        _chkWholeDays.AutoSize = true;
        _chkWholeDays.Location = new System.Drawing.Point(9, 46);
        _chkWholeDays.Margin = new Padding(3);
        _chkWholeDays.Name = "chkWholeDays";
        _chkWholeDays.Size = new System.Drawing.Size(84, 17);
        _chkWholeDays.TabIndex = 5;
        _chkWholeDays.Text = "Whole Days";
        _chkWholeDays.UseVisualStyleBackColor = true;
        // 
        // ButtonCancel
        // 
        _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _btnCancel.DialogResult = DialogResult.Cancel;
        _btnCancel.Location = new System.Drawing.Point(405, 81);
        _btnCancel.Margin = new Padding(6, 3, 0, 3);
        _btnCancel.Name = "btnCancel";
        _btnCancel.Size = new System.Drawing.Size(80, 27);
        _btnCancel.TabIndex = 7;
        _btnCancel.Text = "Cancel";
        _btnCancel.UseVisualStyleBackColor = true;
        _btnCancel.Click += OnCancelClick;
        // 
        // _btnOk
        // 
        _btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _btnOk.Location = new System.Drawing.Point(315, 81);
        _btnOk.Margin = new Padding(3, 3, 3, 3);
        _btnOk.Name = "btnOk";
        _btnOk.Size = new System.Drawing.Size(80, 27);
        _btnOk.TabIndex = 6;
        _btnOk.Text = "OK";
        _btnOk.UseVisualStyleBackColor = true;
        _btnOk.Click += OnOkClick;
        // 
        // _lbl2
        // 
        _lbl2.AutoSize = true;
        _lbl2.Location = new System.Drawing.Point(6, 62);
        _lbl2.Margin = new Padding(0, 3, 3, 3);
        _lbl2.Name = "lbl2";
        _lbl2.Size = new System.Drawing.Size(207, 13);
        _lbl2.TabIndex = 2;
        _lbl2.Text = "Use * to represent any series of characters";
        // 
        // _lbl1
        // 
        _lbl1.AutoSize = true;
        _lbl1.Location = new System.Drawing.Point(6, 48);
        _lbl1.Margin = new Padding(0, 3, 3, 3);
        _lbl1.Name = "lbl1";
        _lbl1.Size = new System.Drawing.Size(192, 13);
        _lbl1.TabIndex = 1;
        _lbl1.Text = "Use ? to represent any single character";
        // 
        // _tlBottomButtons
        // 
        _tlBottomButtons.Dock = DockStyle.Bottom;
        _tlBottomButtons.ColumnCount = 3;
        _tlBottomButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        _tlBottomButtons.ColumnStyles.Add(new ColumnStyle());
        _tlBottomButtons.ColumnStyles.Add(new ColumnStyle());
        _tlBottomButtons.Controls.Add(_btnOk, 1, 0);
        _tlBottomButtons.Controls.Add(_btnCancel, 2, 0);
        _tlBottomButtons.Margin = new Padding(0, 6, 0, 0);
        _tlBottomButtons.RowCount = 1;
        _tlBottomButtons.RowStyles.Add(new RowStyle());
        _tlBottomButtons.AutoSize = true;
        _tlBottomButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _tlBottomButtons.TabStop = false;
        // 
        // _tblSettings
        // 
        _tblSettings.Dock = DockStyle.Fill;
        _tblSettings.ColumnCount = 1;
        _tblSettings.ColumnStyles.Add(new ColumnStyle());
        _tblSettings.Controls.Add(_info, 0, 0);
        _tblSettings.Controls.Add(_tlTable, 0, 1);
        _tblSettings.Controls.Add(_chkWholeDays, 0, 2);
        _tblSettings.Controls.Add(_lbl1, 0, 3);
        _tblSettings.Controls.Add(_lbl2, 0, 4);
        _tblSettings.Controls.Add(_tlBottomButtons, 0, 5);
        _tblSettings.RowCount = 6;
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.RowStyles.Add(new RowStyle());
        _tblSettings.AutoSize = true;
        _tblSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        _tblSettings.TabStop = false;
        // 
        // _tlTable
        // 
        _tlTable.Dock = DockStyle.Bottom;
        _tlTable.ColumnCount = 6;
        _tlTable.TabStop = false;
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.ColumnStyles.Add(new ColumnStyle());
        _tlTable.Controls.Add(_cboType, 0, 0);
        _tlTable.Controls.Add(_txtValue1, 1, 0);
        _tlTable.Controls.Add(_btnFirstCalendar, 2, 0);
        _tlTable.Controls.Add(_lblAnd, 3, 0);
        _tlTable.Controls.Add(_txtValue2, 4, 0);
        _tlTable.Controls.Add(_btnSecondCalendar, 5, 0);
        _tlTable.Location = new System.Drawing.Point(10, 14);
        _tlTable.Margin = new Padding(12, 0, 0, 0);
        _tlTable.Name = "tblSettings";
        _tlTable.RowCount = 1;
        _tlTable.RowStyles.Add(new RowStyle());
        _tlTable.Size = new System.Drawing.Size(300, 30);
        _tlTable.AutoSize=true;
        _tlTable.AutoSizeMode=AutoSizeMode.GrowAndShrink;
        _tlTable.TabIndex = 0;
        // 
        // _cboType
        // 
        _cboType.DropDownStyle = ComboBoxStyle.DropDownList;
        _cboType.FormattingEnabled = true;
        _cboType.Name = "cboType";
        _cboType.Size = new System.Drawing.Size(158, 21);
        _cboType.TabIndex = 0;
        // 
        // _txtValue1
        // 
        _txtValue1.Dock = DockStyle.Top;
        _txtValue1.Name = "txtValue1";
        _txtValue1.Size = new System.Drawing.Size(80, 20);
        _txtValue1.TabIndex = 1;
        // 
        // _btnFirstCalendar
        // 
        _btnFirstCalendar.Location = new System.Drawing.Point(286, 5);
        _btnFirstCalendar.Name = "btnFirstCalendar";
        _btnFirstCalendar.Size = new System.Drawing.Size(21, 21);
        _btnFirstCalendar.TabIndex = 2;
        _btnFirstCalendar.UseVisualStyleBackColor = false;
        _btnFirstCalendar.Click += OnFirstCalendarButtonClick;
        // 
        // _lblAnd
        // 
        _lblAnd.AutoSize = true;
        _lblAnd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        _lblAnd.Location = new System.Drawing.Point(315, 8);
        _lblAnd.Dock = DockStyle.Left;
        _lblAnd.Margin = new Padding(6, 3, 6, 3);
        _lblAnd.Name = "lblAnd";
        _lblAnd.Size = new System.Drawing.Size(25, 13);
        _lblAnd.TabIndex = 2;
        _lblAnd.Text = "and";
        // 
        // _txtValue2
        // 
        _txtValue2.Dock = DockStyle.Top;
        _txtValue2.Name = "txtValue2";
        _txtValue2.Size = new System.Drawing.Size(80, 20);
        _txtValue2.TabIndex = 3;
        // 
        // _btnSecondCalendar
        // 
        _btnSecondCalendar.Location = new System.Drawing.Point(454, 5);
        _btnSecondCalendar.Name = "btnSecondCalendar";
        _btnSecondCalendar.Size = new System.Drawing.Size(21, 21);
        _btnSecondCalendar.TabIndex = 4;
        _btnSecondCalendar.UseVisualStyleBackColor = false;
        _btnSecondCalendar.Click += OnSecondCalendarButtonClick;
        // 
        // PivotTableLabelFilterForm
        // 
        AcceptButton = _btnOk;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = _btnCancel;
        Controls.Add(_tblSettings);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Size = new System.Drawing.Size(489, 150);
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        MaximumSize = new System.Drawing.Size(489, 220);
        MinimumSize = new System.Drawing.Size(489, 150);
        Padding = new Padding(6);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "PivotTableLabelFilterForm";
        Text = "CustomPivotTableFilterForm";
        Load += OnFormLoad;
        _tlTable.ResumeLayout(false);
        _tlTable.PerformLayout();
        _tlBottomButtons.ResumeLayout(false);
        _tlBottomButtons.PerformLayout();
        _tblSettings.ResumeLayout(false);
        _tblSettings.PerformLayout();
        ResumeLayout(false);
    }

    private IContainer _components;
    private CheckBox _chkWholeDays;
    private Button _btnCancel;
    private Button _btnOk;
    private Label _lbl2;
    private Label _lbl1;
    private UnderlinedLabel _info;
    private TableLayoutPanel _tblSettings;
    private TableLayoutPanel _tlTable;
    private TableLayoutPanel _tlBottomButtons;
    private ComboBox _cboType;
    private TextBox _txtValue1;
    private TextBox _txtValue2;
    private Label _lblAnd;
    private Button _btnFirstCalendar;
    private Button _btnSecondCalendar;
}
