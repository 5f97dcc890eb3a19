/*
 * Shows a modal grouping dialog for one pivot field and turns the user's choices into an undoable
 * group command. The constructor records the pivot table and the field index. On Load, SetResouce
 * fills the captions and the period list, and SetValue reads the field's current group settings
 * and picks either a period mode (period list plus day count) or a numeric-interval mode. SetEvent
 * attaches the handlers only after that, so the setup code does not fire them. OK runs IsError
 * first, then builds the command from the active sheet's selection and runs it through the undo
 * manager.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

/// <summary>
/// Fixed-size dialog whose Load handler is wired in InitializeComponent. Enter presses btnOk and
/// Escape presses btnCancel.
/// </summary>
internal class PivotGroupForm : Form
{
    #region メンバ変数
    RalraNo spread;

    /// <summary>
    /// ピボットテーブルオブジェクトを取得します。
    /// </summary>
    private IPivotTable mpivotTable;

    /// <summary>
    /// Only the index is kept; SetValue looks the field up again through mpivotTable.PivotFields.
    /// </summary>
    private int mfieldIndex;
    /// <summary>
    /// fStart and _fEnd hold the group's computed bounds, used only in interval mode to refill a
    /// text box when its auto check box is ticked again.
    /// </summary>
    private double fStart;
    private double _fEnd;
    /// <summary>
    /// Set by SetValue: true when the field is already grouped with a periods array, or when it is
    /// ungrouped and has the Date data type. True selects the period-list layout and false selects
    /// the interval layout.
    /// </summary>
    private bool _isNumber;

    /// <summary>
    /// Re-entrancy guard shared by the four text/check handlers. Setting Text raises TextChanged,
    /// which would clear the check box that just caused the change.
    /// </summary>
    private bool flag;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private UnderlinedLabel lblAuto;
    private System.Windows.Forms.CheckBox chkStart;
    private System.Windows.Forms.TextBox txtStart;
    private System.Windows.Forms.CheckBox chkEnd;
    private System.Windows.Forms.TextBox txtEnd;
    private System.Windows.Forms.Label lblBy;
    private System.Windows.Forms.TextBox txtBy;
    private UnderlinedLabel lblByDate;
    private System.Windows.Forms.ListBox lstPeriods;
    private System.Windows.Forms.TableLayoutPanel tblDays;
    private System.Windows.Forms.Label lblDays;
    private System.Windows.Forms.NumericUpDown nudDays;
    private System.Windows.Forms.TableLayoutPanel tblButtons;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;

    #endregion

    /// <summary>
    /// PivotGroupForm インスタンスを生成します。
    /// </summary>
    /// <param name="spread">Spreadオブジェクト。</param>
    /// <param name="pivotField">ピボットフィールドオブジェクト。</param>
    public PivotGroupForm(RalraNo spread, IPivotField pivotField)
    {
        // Must run first so the controls exist before the fields below are used.
        InitializeComponent();

        this.spread = spread;
        mfieldIndex = pivotField.Index;
        mpivotTable = pivotField.PivotTable;
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Focuses the start box and selects its whole text, so typing replaces the value instead
        // of appending to it.
        txtStart.Focus();
        txtStart.SelectAll();
    }

    private void PivotGroupField_Load(object sender, System.EventArgs e)
    {
        // Order matters: the list items must exist before SetValue selects them, and the handlers
        // come last so that SetValue's own Checked/Text writes do not uncheck the auto boxes.
        SetResouce();
        SetValue();
        SetEvent();
    }

    #region 初期化
    /// <summary>
    /// イベント設定
    /// </summary>
    private void SetEvent()
    {
        btnOk.Click += new EventHandler(btnOk_Click);
        btnCancel.Click += new EventHandler(btnCancel_Click);

        txtStart.TextChanged += txtStart_TextChanged;
        txtEnd.TextChanged += txtEnd_TextChanged;

        chkStart.CheckedChanged += chkStart_CheckedChanged;
        chkEnd.CheckedChanged += chkEnd_CheckedChanged;
        
        lstPeriods.SelectedIndexChanged += lstPeriods_SelectedIndexChanged;
    }

    private void lstPeriods_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The list is hidden in interval mode, so selection changes there are ignored.
        if (!_isNumber) return;

        if (lstPeriods.SelectedItems is null ||
            lstPeriods.SelectedItems.Count == 0)
        {
            // An empty selection would give the command no periods, so OK stays disabled until at
            // least one period is picked.
            btnOk.Enabled = false;
            nudDays.Enabled = false;
            lblDays.Enabled = false;
            return;
        }

        btnOk.Enabled = true;

        if (IsDaysPeriod())
        {
            nudDays.Enabled = true;
            lblDays.Enabled = true;
        }
        else
        {
            nudDays.Enabled = false;
            lblDays.Enabled = false;
        }
    }

    private void txtStart_TextChanged(object sender, EventArgs e)
    {
        if (flag) return;
        flag = true;
        // Typing a start value means it is no longer automatic.
        chkStart.Checked = false;
        flag = false;
    }

    private void txtEnd_TextChanged(object sender, EventArgs e)
    {
        if (flag) return;
        flag = true;
        chkEnd.Checked = false;
        flag = false;
    }

    private void chkStart_CheckedChanged(object sender, EventArgs e)
    {
        if (flag) return;

        // Only interval mode restores the computed bound. In period mode, ticking the box leaves
        // the typed text alone.
        if (!_isNumber && chkStart.Checked)
        {
            flag = true;
            txtStart.Text = fStart.ToString();
            flag = false;
        }
    }

    private void chkEnd_CheckedChanged(object sender, EventArgs e)
    {
        if (flag) return;

        if (!_isNumber && chkEnd.Checked)
        {
            flag = true;
            txtEnd.Text = _fEnd.ToString();
            flag = false;
        }
    }

    /// <summary>
    /// Returns true after showing a warning for the first bad input, checked in this order: start,
    /// end, end greater than start, then the mode-specific field. Each failure focuses the
    /// offending control. Example: start "10" with end "10" fails on dEnd &lt;= dStart. The text
    /// boxes are validated even when their auto box is ticked, because they still hold the computed
    /// bounds.
    /// </summary>
    private bool IsError()
    {
        string errorkey = null;

        //開始日時
        string strStart = txtStart.Text;
        double dStart;

        if (string.IsNullOrEmpty(strStart))
        {
            errorkey = "Error.Number.Invalid";
            txtStart.Focus();
        }
        else if (!PivotValueFilterForm.TryParseValue(strStart, out dStart))
        {
            errorkey = "Error.Number.EntryNotAllowed";
            txtStart.Focus();
        }
        else
        {
            //終了日時
            string strEnd = txtEnd.Text;
            double dEnd;

            if (string.IsNullOrEmpty(strEnd))
            {
                errorkey = "Error.Number.Invalid";
                txtEnd.Focus();
            }
            else if (!PivotValueFilterForm.TryParseValue(strEnd, out dEnd))
            {
                errorkey = "Error.Number.EntryNotAllowed";
                txtEnd.Focus();
            }
            else if(dEnd <= dStart)
            {
                errorkey = "Error.Number.EndMustBeGreaterThanStart";
                txtEnd.Focus();
            }
            else
            {
                if (_isNumber)
                {
                    // The text is read instead of Value, so an unparsed or out-of-range entry
                    // still in the box is caught. The bounds 1 to 32767 match nudDays.Minimum and
                    // Maximum.
                    string textPeriodsDays = nudDays.Text;
                    bool enabled = nudDays.Enabled;

                    if (string.IsNullOrEmpty(textPeriodsDays))
                    {
                        errorkey = "Error.Number.Invalid";
                        // Focus is skipped when nudDays is disabled, which happens when Days is
                        // not the only selected period.
                        if (enabled) nudDays.Focus();
                    }
                    else if (!int.TryParse(textPeriodsDays, out int intPeriodsDays))
                    {
                        errorkey = "Error.Number.IntegerInvalid";
                        if (enabled) nudDays.Focus();
                    }
                    else if (intPeriodsDays < 1 || intPeriodsDays > 32767)
                    {
                        errorkey = "Error.Number.OutOfRange";
                        if (enabled) nudDays.Focus();
                    }
                    else return false;
                }
                else
                {
                    string textInterval = txtBy.Text;

                    if (string.IsNullOrEmpty(textInterval))
                    {
                        errorkey = "Error.Number.Invalid";
                        txtBy.Focus();
                    }
                    else if (PivotValueFilterForm.TryParseValue(textInterval, out double dInterval))
                    {
                        if (dInterval <= 0)
                        {
                            errorkey = "Error.Number.MustBeGreaterThanZero";
                            txtBy.Focus();
                        }
                        else return false;
                    }
                    else
                    {
                        errorkey = "Error.Number.EntryNotAllowed";
                        txtBy.Focus();
                    }
                }
            }
        }
        // errorkey is always set on this path, because every branch that leaves it null returns
        // false earlier.
        System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(PivotGroupForm));
        MessageBox.Show(resourceManager.GetString(errorkey), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return true;
    }

    private void btnOk_Click(object sender, System.EventArgs e)
    {
        if (IsError()) return;

        //開始日時
        double? start;

        // A ticked auto box sends null, so the command computes that bound itself. Otherwise the
        // text parsed by IsError is parsed again here.
        if (chkStart.Checked)
            start = null;
        else
        {
            PivotValueFilterForm.TryParseValue(txtStart.Text, out double dStart);
            start = dStart;
        }

        //終了日時
        double? end;

        if (chkEnd.Checked)
            end = null;
        else
        {
            PivotValueFilterForm.TryParseValue(txtEnd.Text, out double dEnd);
            end = dEnd;
        }

        double interval;
        PivotGroupPeriods[] periods;
        if (_isNumber)
        {
            interval = (double)nudDays.Value;

            // Period mode sends the day count plus the enum value of every selected item, taken
            // from each item's Item1.
            periods = lstPeriods.SelectedItems
                .Cast<Tuple<PivotGroupPeriods, string>>()
                .Select(x => x.Item1)
                .ToArray();
        }
        else
        {
            PivotValueFilterForm.TryParseValue(txtBy.Text, out interval);
            periods = null;
        }

        // Builds the command from the worksheet's current selection, not from mfieldIndex. It is
        // executed after the dialog closes so that it goes through the undo manager.
        var command = PivotTableCommand.Group(spread.ActiveSheet.AsWorksheet().Selection, start, end, interval, periods);
        Close();
        DialogResult = DialogResult.OK;
        spread.UndoManager.Execute(command);
    }

    private void btnCancel_Click(object sender, System.EventArgs e)
    {
        Close();
        DialogResult = DialogResult.Cancel;
    }
    #endregion

    #region Data
    
    
    /// <summary>
    /// Picks a built-in format by value. Values below 1 use format 21, whole numbers use 14, and
    /// anything else uses 22. Example: 0.5 uses 21, 45000 uses 14, 45000.25 uses 22.
    /// </summary>
    private string GetNumberFormat(double number)
    {
        if (number < 1)
        {
            var f = BuiltInNumberFormats.GetBuiltInFormatter(spread.Workbook, 21, null);

            return f.Format(number, FormatOptions.IgnoreFill).Text;
        }
        if (number == (int)number)
        {
            var f = BuiltInNumberFormats.GetBuiltInFormatter(spread.Workbook, 14, null);

            return f.Format(number, FormatOptions.IgnoreFill).Text;
        }
        else
        {
            var f = BuiltInNumberFormats.GetBuiltInFormatter(spread.Workbook, 22, null);

            return f.Format(number, FormatOptions.IgnoreFill).Text;
        }
    }

    private void SetValue()
    {
        IPivotField pivotField = mpivotTable.PivotFields[mfieldIndex];
        PivotTableHelper.GetGroupFieldSettings(pivotField, 
            out bool groupBy, 
            out double? start, 
            out double? end, 
            out double interval,
            out double groupStart,
            out double groupEnd,
            out bool[] periods);
        
        // Grouped fields decide by whether periods came back. Ungrouped fields decide by their
        // data type.
        _isNumber = groupBy ? periods != null : pivotField.DataType == PivotFieldDataType.Date;

        // A zero interval is shown as 1, the smallest value nudDays and the interval check accept.
        if (interval == 0) interval = 1;

        // start datetime
        if (_isNumber)
        {
            // Period mode starts with both auto boxes ticked and shows the group bounds as
            // formatted text.
            chkStart.Checked = chkEnd.Checked = true;
            txtStart.Text = GetNumberFormat(groupStart);
            txtEnd.Text = GetNumberFormat(groupEnd);

            // Clamps into the control's 1 to 32767 range, because assigning an out-of-range Value
            // would throw. Example: an interval of 40000 becomes 32767.
            nudDays.Value = Math.Min(nudDays.Maximum, Math.Max(nudDays.Minimum, (decimal)interval));

            if (periods != null)
            {
                var items = lstPeriods.Items;
                var count = items.Count;

                for (int i = 0; i < count; i++)
                {
                    var item = (Tuple<PivotGroupPeriods, string>)items[i];
                    var p = item.Item1;
                    // Indexes the flags array by enum value. This relies on periods having an
                    // entry for every value listed by SetResouce.
                    lstPeriods.SetSelected(i, periods[(int)p]);
                }
            }

            if (lstPeriods.SelectedItems is null ||
                lstPeriods.SelectedItems.Count == 0)
            {
                // Uses the Days enum value as a list index. That matches the list only while the
                // enum values run 0, 1, 2 and so on, in the order SetResouce added them.
                lstPeriods.SelectedIndex = (int)PivotGroupPeriods.Days;

                nudDays.Enabled = false;
                lblDays.Enabled = false;
            }
            else
            {
                if (IsDaysPeriod())
                {
                    nudDays.Enabled = true;
                    lblDays.Enabled = true;
                }
                else
                {
                    nudDays.Enabled = false;
                    lblDays.Enabled = false;
                }
            }

            lblBy.Visible = false;
            txtBy.Visible = false;
            return;
        }
        else
        {
            fStart = groupStart;
            _fEnd = groupEnd;


            // A stored bound means the user fixed it, so the box is unticked and shows that value.
            // A missing bound shows the computed one with the box ticked.
            if (start.HasValue)
            {
                chkStart.Checked = false;
                txtStart.Text = start.ToString();
            }
            else
            {
                chkStart.Checked = true;
                txtStart.Text = fStart.ToString();
            }

            if (end.HasValue)
            {
                chkEnd.Checked = false;
                txtEnd.Text = end.ToString();
            }
            else
            {
                chkEnd.Checked = true;
                txtEnd.Text = _fEnd.ToString();
            }

            txtBy.Text = interval.ToString();

            lstPeriods.Visible = false;
            lblByDate.Visible = false;
            lblDays.Visible = false;
            nudDays.Visible = false;
        }
    }

    /// <summary>
    /// True only when exactly one period is selected and it is Days; only then does the day count
    /// apply.
    /// </summary>
    private bool IsDaysPeriod() => lstPeriods.SelectedItems.Count == 1 &&
        ((Tuple<PivotGroupPeriods, string>)lstPeriods.SelectedItem).Item1 == PivotGroupPeriods.Days;

    #endregion

    #region リソースの取得
    /// <summary>
    /// 各コントロールのリソースをセットする
    /// </summary>
    private void SetResouce()
    {
        var rm = new System.Resources.ResourceManager(typeof(PivotGroupForm));

        this.Text = rm.GetString("Grouping");

        lblAuto.Text = rm.GetString("lblAuto.Text");
        chkStart.Text = rm.GetString("chkStart.Text");
        chkEnd.Text = rm.GetString("chkEnd.Text");
        lblBy.Text = rm.GetString("lblBy.Text");
        lblByDate.Text = rm.GetString("lblByDate.Text");
        lstPeriods.Items.Clear();

        // Adds one item per enum value, labelled from the resource key built from its name, for
        // example "PivotGroupPeriods.Days.Text".
        foreach (PivotGroupPeriods label in Enum.GetValues(typeof(PivotGroupPeriods)))
            lstPeriods.Items.Add(new Tuple<PivotGroupPeriods, string>(label, rm.GetString($"PivotGroupPeriods.{label}.Text")));

        // The list holds tuples, so Item2 is the text shown and Item1 is what btnOk_Click and
        // SetValue read back.
        lstPeriods.ValueMember = "Item1";
        lstPeriods.DisplayMember = "Item2";

        lblDays.Text = rm.GetString("lblDays.Text");

        btnOk.Text = rm.GetString("btnOk.Text");
        btnCancel.Text = rm.GetString("btnCancel.Text");
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Layout: tblMain has ten rows. Rows 0 to 6 hold the fields, row 7 stretches to absorb extra
    /// height, row 8 is a 5-pixel gap and row 9 holds the buttons.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.chkStart = new System.Windows.Forms.CheckBox();
        this.txtStart = new System.Windows.Forms.TextBox();
        this.chkEnd = new System.Windows.Forms.CheckBox();
        this.txtEnd = new System.Windows.Forms.TextBox();
        this.lblBy = new System.Windows.Forms.Label();
        this.txtBy = new System.Windows.Forms.TextBox();
        this.lstPeriods = new System.Windows.Forms.ListBox();
        this.tblDays = new System.Windows.Forms.TableLayoutPanel();
        this.lblDays = new System.Windows.Forms.Label();
        this.nudDays = new System.Windows.Forms.NumericUpDown();
        this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.lblAuto = new UnderlinedLabel();
        this.lblByDate = new UnderlinedLabel();
        this.tblMain.SuspendLayout();
        this.tblDays.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudDays)).BeginInit();
        this.tblButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblMain
        // 
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 2;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.Controls.Add(this.lblAuto, 0, 0);
        this.tblMain.Controls.Add(this.chkStart, 0, 1);
        this.tblMain.Controls.Add(this.txtStart, 1, 1);
        this.tblMain.Controls.Add(this.chkEnd, 0, 2);
        this.tblMain.Controls.Add(this.txtEnd, 1, 2);
        this.tblMain.Controls.Add(this.lblBy, 0, 3);
        this.tblMain.Controls.Add(this.txtBy, 1, 3);
        this.tblMain.Controls.Add(this.lblByDate, 0, 4);
        this.tblMain.Controls.Add(this.lstPeriods, 0, 5);
        this.tblMain.Controls.Add(this.tblDays, 0, 6);
        this.tblMain.Controls.Add(this.tblButtons, 0, 9);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(0, 0);
        this.tblMain.Name = "tblMain";
        this.tblMain.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.tblMain.RowCount = 10;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.Size = new System.Drawing.Size(219, 305);
        this.tblMain.TabIndex = 0;
        // 
        // chkStart
        // 
        this.chkStart.AutoSize = true;
        this.chkStart.Dock = System.Windows.Forms.DockStyle.Fill;
        this.chkStart.Location = new System.Drawing.Point(12, 24);
        this.chkStart.Margin = new System.Windows.Forms.Padding(12, 3, 0, 3);
        this.chkStart.Name = "chkStart";
        this.chkStart.Size = new System.Drawing.Size(77, 20);
        this.chkStart.TabIndex = 1;
        this.chkStart.Text = "&Starting at:";
        this.chkStart.UseVisualStyleBackColor = true;
        // 
        // txtStart
        // 
        this.txtStart.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtStart.Location = new System.Drawing.Point(92, 24);
        this.txtStart.Name = "txtStart";
        this.txtStart.Size = new System.Drawing.Size(121, 20);
        this.txtStart.TabIndex = 2;
        // 
        // chkEnd
        // 
        this.chkEnd.AutoSize = true;
        this.chkEnd.Dock = System.Windows.Forms.DockStyle.Fill;
        this.chkEnd.Location = new System.Drawing.Point(12, 50);
        this.chkEnd.Margin = new System.Windows.Forms.Padding(12, 3, 0, 3);
        this.chkEnd.Name = "chkEnd";
        this.chkEnd.Size = new System.Drawing.Size(77, 20);
        this.chkEnd.TabIndex = 3;
        this.chkEnd.Text = "&Ending at:";
        this.chkEnd.UseVisualStyleBackColor = true;
        // 
        // txtEnd
        // 
        this.txtEnd.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtEnd.Location = new System.Drawing.Point(92, 50);
        this.txtEnd.Name = "txtEnd";
        this.txtEnd.Size = new System.Drawing.Size(121, 20);
        this.txtEnd.TabIndex = 4;
        // 
        // lblBy
        // 
        this.lblBy.AutoSize = true;
        this.lblBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblBy.Location = new System.Drawing.Point(29, 76);
        this.lblBy.Margin = new System.Windows.Forms.Padding(29, 3, 0, 3);
        this.lblBy.Name = "lblBy";
        this.lblBy.Size = new System.Drawing.Size(60, 20);
        this.lblBy.TabIndex = 5;
        this.lblBy.Text = "&By:";
        this.lblBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // txtBy
        // 
        this.txtBy.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtBy.Location = new System.Drawing.Point(92, 76);
        this.txtBy.Name = "txtBy";
        this.txtBy.Size = new System.Drawing.Size(121, 20);
        this.txtBy.TabIndex = 6;
        // 
        // lstPeriods
        // 
        this.tblMain.SetColumnSpan(this.lstPeriods, 2);
        this.lstPeriods.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lstPeriods.FormattingEnabled = true;
        this.lstPeriods.Location = new System.Drawing.Point(12, 123);
        this.lstPeriods.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this.lstPeriods.MinimumSize = new System.Drawing.Size(4, 108);
        this.lstPeriods.Name = "lstPeriods";
        this.lstPeriods.ScrollAlwaysVisible = true;
        this.lstPeriods.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
        this.lstPeriods.Size = new System.Drawing.Size(201, 108);
        this.lstPeriods.TabIndex = 8;
        // 
        // tblDays
        // 
        this.tblDays.AutoSize = true;
        this.tblDays.ColumnCount = 2;
        this.tblMain.SetColumnSpan(this.tblDays, 2);
        this.tblDays.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblDays.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblDays.Controls.Add(this.lblDays, 0, 0);
        this.tblDays.Controls.Add(this.nudDays, 1, 0);
        this.tblDays.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblDays.Location = new System.Drawing.Point(0, 234);
        this.tblDays.Margin = new System.Windows.Forms.Padding(0);
        this.tblDays.Name = "tblDays";
        this.tblDays.RowCount = 1;
        this.tblDays.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblDays.Size = new System.Drawing.Size(216, 26);
        this.tblDays.TabIndex = 9;
        // 
        // lblDays
        // 
        this.lblDays.AutoSize = true;
        this.lblDays.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblDays.Location = new System.Drawing.Point(3, 0);
        this.lblDays.Name = "lblDays";
        this.lblDays.Size = new System.Drawing.Size(150, 26);
        this.lblDays.TabIndex = 0;
        this.lblDays.Text = "&Number of days:";
        this.lblDays.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // nudDays
        // 
        this.nudDays.Dock = System.Windows.Forms.DockStyle.Fill;
        this.nudDays.Location = new System.Drawing.Point(159, 3);
        this.nudDays.Maximum = new decimal(new int[] { 32767, 0, 0, 0 });
        this.nudDays.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.nudDays.Name = "nudDays";
        this.nudDays.Size = new System.Drawing.Size(54, 20);
        this.nudDays.TabIndex = 1;
        this.nudDays.Value = new decimal(new int[] { 1, 0, 0, 0 });
        // 
        // tblButtons
        // 
        this.tblButtons.AutoSize = true;
        this.tblButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblButtons.ColumnCount = 2;
        this.tblMain.SetColumnSpan(this.tblButtons, 2);
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtons.Controls.Add(this.btnOk, 0, 0);
        this.tblButtons.Controls.Add(this.btnCancel, 1, 0);
        this.tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblButtons.Location = new System.Drawing.Point(0, 272);
        this.tblButtons.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
        this.tblButtons.Name = "tblButtons";
        this.tblButtons.RowCount = 1;
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.Size = new System.Drawing.Size(216, 30);
        this.tblButtons.TabIndex = 10;
        // 
        // btnOk
        // 
        this.btnOk.AutoSize = true;
        this.btnOk.Dock = System.Windows.Forms.DockStyle.Right;
        this.btnOk.Location = new System.Drawing.Point(57, 3);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(75, 24);
        this.btnOk.TabIndex = 0;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        this.btnCancel.AutoSize = true;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.btnCancel.Location = new System.Drawing.Point(138, 3);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 24);
        this.btnCancel.TabIndex = 1;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // lblAuto
        // 
        this.lblAuto.AutoSize = true;
        this.tblMain.SetColumnSpan(this.lblAuto, 2);
        this.lblAuto.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblAuto.Location = new System.Drawing.Point(3, 3);
        this.lblAuto.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
        this.lblAuto.Name = "lblAuto";
        this.lblAuto.Size = new System.Drawing.Size(210, 13);
        this.lblAuto.TabIndex = 0;
        this.lblAuto.Text = "Auto";
        // 
        // lblByDate
        // 
        this.lblByDate.AutoSize = true;
        this.tblMain.SetColumnSpan(this.lblByDate, 2);
        this.lblByDate.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblByDate.Location = new System.Drawing.Point(3, 102);
        this.lblByDate.Margin = new System.Windows.Forms.Padding(3, 3, 3, 5);
        this.lblByDate.Name = "lblByDate";
        this.lblByDate.Size = new System.Drawing.Size(210, 13);
        this.lblByDate.TabIndex = 7;
        this.lblByDate.Text = "&By";
        // 
        // PivotGroupForm
        // 
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(219, 305);
        this.Controls.Add(this.tblMain);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PivotGroupFieldForm";
        this.ShowIcon = false;
        this.Text = "Grouping";
        this.Load += new System.EventHandler(this.PivotGroupField_Load);
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tblDays.ResumeLayout(false);
        this.tblDays.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudDays)).EndInit();
        this.tblButtons.ResumeLayout(false);
        this.tblButtons.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
