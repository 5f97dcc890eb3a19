/*
 * Runs the payment list screen. The top panel sets the search conditions: a date range, a
 * free-text term, and a payment method with its detail. The search and the Excel export run inside
 * a modal frmProgress, chosen by ProcNo, and the grid shows rows that each carry an editable check
 * box. The six range buttons share btnDate_Click, which sets SearchDateIndex, DateFrom and DateTo;
 * the pickers also feed DateFrom and DateTo through dtDate_ValueChanged. The range choice and
 * picker values are written to settings on closing and read back on load. Ticking a check box sets
 * ChangeFlag; SaveProc writes every row's check state and sets SaveFlag, which makes the form
 * close with DialogResult.Yes.
 */
using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static AccountManager.Common;
using static ControlLib.ControlUtil;
using static ControlLib.SpreadUtil;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.DateAndTime;
using static Microsoft.VisualBasic.Strings;
using static System.Convert;

namespace AccountManager
{
    public partial class frmListPayment : BaseForm
    {
        /// <summary>
        /// Handlers are attached and defaults set before InitializeComponent. The range defaults to
        /// this month until Form_Load replays the stored choice.
        /// </summary>
        public frmListPayment()
        {
            Load += Form_Load;
            Closing += Form_Closing;
            KeyDown += Form_KeyDown;
            Resize += Form_Resize;

            DateFrom = null;
            DateTo = null;
            SearchDateIndex = Def.日付範囲.当月;

            ChangeFlag = false;
            SaveFlag = false;

            // この呼び出しはデザイナーで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// Start of the current search range. Null means no bound on that side; the all-period
        /// button sets both this and DateTo to null.
        /// </summary>
        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        /// <summary>
        /// The range button chosen last. It is stored as an integer under 日付範囲 and replayed in
        /// Form_Load.
        /// </summary>
        Def.日付範囲 SearchDateIndex;

        /// <summary>
        /// Set when the check-box column is clicked. A save or a new search clears it, and
        /// Form_Closing checks it.
        /// </summary>
        private bool ChangeFlag;

        /// <summary>
        /// Set once anything is saved from this form, either by SaveProc or by an input form
        /// returning Yes.
        /// </summary>
        private bool SaveFlag;

        public void GetAppSettings()
        {
            try
            {
                // A missing or non-numeric stored value leaves SearchDateIndex unchanged.
                if (int.TryParse(GetSettingData("日付範囲", "indiv."), out int parsedValue))
                {
                    SearchDateIndex = (Def.日付範囲)parsedValue;
                }

                string sData = GetSettingData("日付開始", "indiv.");
                // An empty stored date means no bound, shown with the 指定なし text. Setting a picker
                // raises dtDate_ValueChanged, which overwrites DateFrom and DateTo.
                if (Operators.CompareString(sData, "", false) != 0)
                {
                    dtDateFrom.Value = Conversions.ToDate(sData);
                }
                else
                {
                    dtDateFrom.Value = null;
                }

                sData = GetSettingData("日付終了", "indiv.");
                if (Operators.CompareString(sData, "", false) != 0)
                {
                    dtDateTo.Value = Conversions.ToDate(sData);
                }
                else
                {
                    dtDateTo.Value = null;
                }
            }
            catch (Exception ex)
            {
                // A stored date that fails to convert stops the remaining reads; values already
                // set stay.
                Logger.WriteLog("設定値の取得に失敗しました。");
                Logger.WriteLog(ex.Message);
            }
        }

        private void SaveAppSettings()
        {
            try
            {
                // Uses the same keys and section that GetAppSettings reads. The picker values are
                // kept even while another range button is active.
                SetSettingData("日付範囲", (int)SearchDateIndex, "indiv.");
                SetSettingData("日付開始", dtDateFrom.Value, "indiv.");
                SetSettingData("日付終了", dtDateTo.Value, "indiv.");
            }
            catch (Exception ex)
            {
                Logger.WriteLog("設定値の保存に失敗しました。");
                Logger.WriteLog(ex.Message);
            }
        }

        public void ClearControls()
        {
            txtAll.Clear();
            // Setting this code raises SelectedIndexChanged when the index changes, which rebuilds
            // the detail list. The date range is not touched here.
            cboPaymentMethod.SelectedValue = 2;
        }

        private void InitSpread()
        {
            try
            {
                // The keys are the column Tag values from the designer; 日付表示 and 確認フラグ exist only
                // as Tags. Changing a Tag breaks these lookups and those in SaveProc,
                // MenuEdit_Click and the grid handlers.
                FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
                // Hidden columns still hold the keys and codes that SaveProc and MenuEdit_Click
                // read back.
                spr.Columns["日付"].Visible = false;
                spr.Columns["ヘッダ番号"].Visible = false;
                spr.Columns["金額番号"].Visible = false;
                spr.Columns["種別"].Visible = false;
                spr.Columns["支払方法コード"].Visible = false;
                spr.Columns["支払方法詳細コード"].Visible = false;
                spr.Columns["日付"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                spr.Columns["日付表示"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                spr.Columns["曜日"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                // Only the check-box column is unlocked here.
                spr.Columns["確認フラグ"].Locked = false;
                // Non-focusable columns also block a double-click from opening the editor, because
                // sprMain_CellDoubleClick checks CanFocus.
                spr.Columns["日付表示"].CanFocus = false;
                spr.Columns["曜日"].CanFocus = false;
                spr.Columns["日付表示"].BackColor = Def.COLOR_TITLE_COLUMN;
                spr.Columns["曜日"].BackColor = Def.COLOR_TITLE_COLUMN;
                spr.Columns["確認フラグ"].BackColor = Color.WhiteSmoke;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("リスト初期化に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

        private void SaveProc()
        {
            try
            {
                var Acc = new DatabaseAccess();
                // Starts empty and grows by one element per grid row, so a 3-row grid ends with 3
                // records in row order.
                Acc.Data_AccountAmount = new DatabaseAccess.出納金額レイアウト[0];

                FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
                for (int r = 0; r <= spr.Rows.Count - 1; r++)
                {
                    Acc.Data_AccountAmount = (DatabaseAccess.出納金額レイアウト[])Utils.CopyArray(Acc.Data_AccountAmount, new DatabaseAccess.出納金額レイアウト[r + 1]);
                    // Each row is identified by the hidden date, header number and amount number
                    // columns. Only the check flag is written as data: 1 when ticked, 0 otherwise.
                    Acc.Data_AccountAmount[r].C01_日付 = Conversions.ToString(spr.Cells[r, spr.Columns["日付"].Index].Value);
                    Acc.Data_AccountAmount[r].C02_ヘッダ番号 = Conversions.ToInteger(spr.Cells[r, spr.Columns["ヘッダ番号"].Index].Value);
                    Acc.Data_AccountAmount[r].C03_金額番号 = Conversions.ToInteger(spr.Cells[r, spr.Columns["金額番号"].Index].Value);
                    if (Conversions.ToBoolean(spr.Cells[r, spr.Columns["確認フラグ"].Index].Value))
                    {
                        Acc.Data_AccountAmount[r].C11_確認フラグ = 1;
                    }
                    else
                    {
                        Acc.Data_AccountAmount[r].C11_確認フラグ = 0;
                    }
                }
                spr = null;

                // All rows are sent in one call, whether or not their check box changed.
                Acc.SetAmmount();

                // Reached only if SetAmmount did not throw, so a failed save leaves ChangeFlag set
                // and keeps the closing prompt.
                ChangeFlag = false;
                SaveFlag = true;

                MessageBx.ShowInfomation("保存しました。");
            }
            catch (Exception ex)
            {
                Logger.WriteLog("保存に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("保存に失敗しました。");
            }
        }

        private void SetSpreadPosition()
        {
            // With the designer sizes, the grid top is 52 + 108 + 2 = 162. A 480-high form gives a
            // grid height of 480 - 108 - 122 = 250, which is the designer's grid height.
            int btmGap = 122;
            sprMain.Top = pnlSearch.Top + pnlSearch.Height + 2;
            sprMain.Height = this.Height - pnlSearch.Height - btmGap;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Shown when a picker holds null, meaning no bound on that side.
            dtDateFrom.AlternateText.DisplayNull.Text = "指定なし";
            dtDateFrom.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;
            dtDateTo.AlternateText.DisplayNull.Text = "指定なし";
            dtDateTo.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;

            // The combo is passed by reference and assigned back through the property. The setter
            // unsubscribes before subscribing, so the same instance keeps exactly one
            // SelectedIndexChanged handler.
            GcComboBox cbo = cboPaymentMethod;
            CreateComboBoxPaymentMethod(ref cbo, "すべて");
            cboPaymentMethod = cbo;
            // Picker defaults cover the last month up to today; GetAppSettings may replace them.
            dtDateFrom.Value = Today.AddMonths(-1);
            dtDateTo.Value = Today;
            // Gives a known range and a highlighted button even if the stored SearchDateIndex
            // matches no case in the switch below.
            btnDateThisMonth.PerformClick();

            ClearControls();

            // Setting the restored picker values changes DateFrom and DateTo through
            // dtDate_ValueChanged. The stored range button is therefore replayed below to reset
            // them from the chosen range.
            GetAppSettings();

            FarPoint.Win.Spread.RalraNo spr;
            spr = sprMain;
            // Same by-reference pattern as the combo. Reassigning sprMain rewires its five grid
            // handlers to the same instance.
            Common.InitSpreadMain(ref spr);
            sprMain = spr;
            InitSpread();
            // Empties the grid so the search fills it starting from no rows.
            sprMain.ActiveSheet.Rows.Clear();

            switch (SearchDateIndex)
            {
                case Def.日付範囲.本日:
                    btnDateToday.PerformClick();
                    break;

                case Def.日付範囲.当月:
                    btnDateThisMonth.PerformClick();
                    break;

                case Def.日付範囲.当年:
                    btnDateThisYear.PerformClick();
                    break;

                case Def.日付範囲.全期間:
                    btnDateAllPeriod.PerformClick();
                    break;

                case Def.日付範囲.指定期間:
                    btnDatePeriod.PerformClick();
                    break;

                case Def.日付範囲.最近30日:
                    btnDateLast30.PerformClick();
                    break;
            }

            SetSpreadPosition();

            // The first search runs on load, using the restored conditions.
            btnSearch.PerformClick();

            this.ActiveControl = txtAll;
        }

        private void Form_Closing(object sender, CancelEventArgs e)
        {
            // Only unsaved check-box changes prompt; answering No cancels the close.
            if (ChangeFlag)
            {
                if (MessageBx.ShowQuestion("データが変更されています。終了してもよろしいですか？") == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }

            // Runs on every closing attempt, including one just cancelled above.
            SaveAppSettings();

            if (SaveFlag)
            {
                // Tells the caller that something was saved while this form was open.
                DialogResult = DialogResult.Yes;
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F3:
                    btnSearch.Focus();
                    // Moving focus first and handling pending messages lets the control being
                    // edited lose focus before the search runs.
                    Application.DoEvents();
                    btnSearch.PerformClick();
                    break;
            }
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // While minimized, SetSpreadPosition would compute the grid height from the minimized
            // size, so layout waits until the form is restored.
            if (WindowState != FormWindowState.Minimized)
            {
                PositioningSearchControls(pnlDate.Left, btnClear, false, pnlDate, null, new Control[] { pnlPeriod });
                // When the custom-period panel is hidden, the free-text row is positioned relative
                // to the date-button panel instead.
                Control ctrl = pnlPeriod;
                if (!pnlPeriod.Visible)
                {
                    ctrl = pnlDate;
                }

                PositioningSearchControls(lblTitleDate.Left, btnClear, true, ctrl, lblTitleAll, new Control[] { txtAll });
                PositioningSearchControls(lblTitleDate.Left, btnClear, false, txtAll, lblTitlePaymentMethod, new Control[] { cboPaymentMethod, cboPaymentDetail });

                // The search panel ends 12 pixels below the detail combo, and SetSpreadPosition
                // then moves the grid to follow it.
                int iBottom = cboPaymentDetail.Top + cboPaymentDetail.Height + 12;
                pnlSearch.Height = iBottom;

                SetSpreadPosition();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                frmProgress frm = new frmProgress()
                {
                    Owner = this,
                    ProcNo = frmProgress.処理.支払検索
                };
                frm.ShowDialog();
                sprMain.Focus();
                // Called directly with null arguments to refresh the Edit button for the new rows;
                // the handler does not use its arguments.
                sprMain_SelectionChanged(sprMain, null);
                // Check-box edits made before the search no longer trigger the closing prompt.
                ChangeFlag = false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ClearControls();
        }

        private void btnDate_Click(object sender, EventArgs e)
        {
            btnDateToday.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateThisMonth.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateThisYear.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateAllPeriod.BackColor = Def.COLOR_BUTTON_OFF;
            btnDatePeriod.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateLast30.BackColor = Def.COLOR_BUTTON_OFF;
            // The sender is one of the six date buttons. All six are turned off first, so only the
            // clicked one shows the on color.
            NewLateBinding.LateSet(sender, null, "BackColor", new object[] { Def.COLOR_BUTTON_ON }, null, null);
            object senderName = NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null);
            if (Operators.ConditionalCompareObjectEqual(senderName, btnDateToday.Name, false))
            {
                SearchDateIndex = Def.日付範囲.本日;
                DateFrom = Today;
                DateTo = Today;
                pnlPeriod.Visible = false;
            }
            else if (Operators.ConditionalCompareObjectEqual(senderName, btnDateThisMonth.Name, false))
            {
                SearchDateIndex = Def.日付範囲.当月;
                // The last day of the month is the first of next month minus one day. Taking the
                // year from AddMonths(1) makes December roll over into the next year.
                DateFrom = DateSerial(Today.Year, Today.Month, 1);
                DateTo = DateSerial(Today.AddMonths(1).Year, Today.AddMonths(1).Month, 1).AddDays(-1);
                pnlPeriod.Visible = false;
            }
            else if (Operators.ConditionalCompareObjectEqual(senderName, btnDateThisYear.Name, false))
            {
                SearchDateIndex = Def.日付範囲.当年;
                DateFrom = DateSerial(Today.Year, 1, 1);
                // The first day of next year minus one day gives the last day of this year.
                DateTo = DateSerial(Today.AddYears(1).Year, 1, 1).AddDays(-1);
                pnlPeriod.Visible = false;
            }
            else if (Operators.ConditionalCompareObjectEqual(senderName, btnDateAllPeriod.Name, false))
            {
                SearchDateIndex = Def.日付範囲.全期間;
                DateFrom = null;
                DateTo = null;
                pnlPeriod.Visible = false;
            }
            else if (Operators.ConditionalCompareObjectEqual(senderName, btnDatePeriod.Name, false))
            {
                SearchDateIndex = Def.日付範囲.指定期間;
                // Later picker edits keep DateFrom and DateTo in step through dtDate_ValueChanged.
                DateFrom = dtDateFrom.Value;
                DateTo = dtDateTo.Value;
                pnlPeriod.Visible = true;
                dtDateFrom.Focus();
            }
            else if (Operators.ConditionalCompareObjectEqual(senderName, btnDateLast30.Name, false))
            {
                SearchDateIndex = Def.日付範囲.最近30日;
                // Going back 29 days and counting today gives 30 days, inclusive.
                DateFrom = Today.AddDays(-29);
                DateTo = Today;
                pnlPeriod.Visible = false;
            }
            // Layout is re-run because showing or hiding pnlPeriod moves the rows below it.
            Form_Resize(this, new EventArgs());
        }

        private void MenuClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MenuSave_Click(object sender, EventArgs e)
        {
            SaveProc();
        }

        private void MenuEdit_Click(object sender, EventArgs e)
        {
            try
            {
                FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
                // Nothing opens unless a row is active.
                if (spr.ActiveRowIndex >= 0)
                {
                    int row = spr.ActiveRowIndex;
                    // The row count before the edit, used afterwards to decide whether the old row
                    // index is still valid.
                    int rows = spr.Rows.Count;
                    // The hidden 種別 column picks the input form. A kind matching neither value
                    // opens nothing.
                    object kind = spr.Cells[spr.ActiveRowIndex, spr.Columns["種別"].Index].Value;
                    if (Operators.ConditionalCompareObjectEqual(kind, Def.出納ヘッダ種別.入出金, false))
                    {
                        frmInputInOut frm = new frmInputInOut();
                        frm.SetForm(new[] { frm.sprAmount });
                        frm.HeaderDate = spr.Cells[spr.ActiveRowIndex, spr.Columns["日付"].Index].Text;
                        frm.HeaderNo = Conversions.ToInteger(spr.Cells[spr.ActiveRowIndex, spr.Columns["ヘッダ番号"].Index].Value);

                        // This form stays hidden while the input form is open modally, and is
                        // shown again whatever the result.
                        this.Hide();
                        DialogResult result = frm.ShowDialog();
                        this.Show();

                        // Yes means the input form saved. SaveFlag passes that on to this form's
                        // caller, and the list is searched again.
                        if (result == DialogResult.Yes)
                        {
                            SaveFlag = true;
                            btnSearch.PerformClick();
                        }
                        // If the search changed the row count, the old index may point at another
                        // entry. The position is restored only when the count is unchanged, which
                        // includes the case where nothing was saved.
                        if (rows == spr.Rows.Count)
                        {
                            FarPoint.Win.Spread.RalraNo spread = sprMain;

                            ControlLib.SpreadUtil.SetActiveCell(ref spread, row, spr.ActiveColumnIndex);
                            sprMain = spread;
                            spr.AddSelection(row, -1, 1, -1);
                            sprMain_SelectionChanged(sprMain, null);
                        }
                    }
                    else if (Operators.ConditionalCompareObjectEqual(kind, Def.出納ヘッダ種別.購入, false))
                    {
                        frmInputPurchase frm = new frmInputPurchase();
                        frm.SetForm(new[] { frm.sprPayment, frm.sprDetail });
                        frm.HeaderDate = spr.Cells[spr.ActiveRowIndex, spr.Columns["日付"].Index].Text;
                        frm.HeaderNo = Conversions.ToInteger(spr.Cells[spr.ActiveRowIndex, spr.Columns["ヘッダ番号"].Index].Value);

                        this.Hide();
                        DialogResult result = frm.ShowDialog();
                        this.Show();

                        if (result == DialogResult.Yes)
                        {
                            SaveFlag = true;
                            btnSearch.PerformClick();
                        }
                        if (rows == spr.Rows.Count)
                        {
                            FarPoint.Win.Spread.RalraNo spread = sprMain;

                            ControlLib.SpreadUtil.SetActiveCell(ref spread, row, spr.ActiveColumnIndex);
                            sprMain = spread;
                            spr.AddSelection(row, -1, 1, -1);
                            sprMain_SelectionChanged(sprMain, null);
                        }
                    }
                }
                spr = null;
            }
            catch (Exception ex)
            {
                // Failures in either branch are reported as a failed launch.
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemExcel_Click(object sender, EventArgs e)
        {
            try
            {
                // The Excel export also runs inside the progress form, selected by its own ProcNo.
                frmProgress frm = new frmProgress()
                {
                    Owner = this,
                    ProcNo = frmProgress.処理.EXCEL支払一覧
                };
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("EXCEL作成に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("EXCEL作成に失敗しました。");
            }
        }

        private void tsMenuItemVersion_Click(object sender, EventArgs e)
        {
            frmVersion frm = new frmVersion();
            frm.SetForm();
            frm.ShowDialog();
        }

        private void cboPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            GcComboBox cbo = cboPaymentDetail;
            // Rebuilds the detail list for the selected method code. An empty list hides the
            // detail combo; otherwise its first item is selected.
            CreateComboBoxPaymentDetail(ref cbo, Conversions.ToInteger(cboPaymentMethod.SelectedValue), true);
            cboPaymentDetail = cbo;
            if (cboPaymentDetail.Items.Count == 0)
            {
                cboPaymentDetail.Visible = false;
            }
            else
            {
                cboPaymentDetail.SelectedIndex = 0;
                cboPaymentDetail.Visible = true;
            }
        }

        private void dtDate_ValueChanged(object sender, EventArgs e)
        {
            // Fires for either picker and in any range mode, including when GetAppSettings sets
            // the pickers on load.
            DateFrom = dtDateFrom.Value;
            DateTo = dtDateTo.Value;
        }

        private void sprMain_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
            // Edit is enabled only while the grid has a selection.
            tsButtonEdit.Enabled = spr.GetSelections().Count() > 0;
            spr = null;
        }

        private void sprMain_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Header cells and other mouse buttons are ignored, and the non-focusable date and
            // weekday columns do not open the editor.
            if (!e.ColumnHeader && !e.RowHeader)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (sprMain.ActiveSheet.Columns[e.Column].CanFocus)
                    {
                        tsButtonEdit.PerformClick();
                    }
                }
            }
        }

        private void sprMain_ButtonClicked(object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
        {
            FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
            // Only the check-box column marks unsaved changes. A click sets ChangeFlag even if the
            // box ends up unticked again.
            if (e.Column == spr.Columns["確認フラグ"].Index)
            {
                ChangeFlag = true;
            }
            spr = null;
        }

        private void sprMain_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
            // Clears the colors of the row being left, then repaints a ticked row in the confirmed
            // color. The repaint runs from the header-number column to the last column, so the
            // date, weekday and check-box columns are left out.
            spr.Cells[e.Row, 0, e.Row, spr.Columns.Count - 1].ResetBackColor();
            if (Conversions.ToBoolean(spr.Cells[e.Row, spr.Columns["確認フラグ"].Index].Value))
            {
                spr.Cells[e.Row, spr.Columns["ヘッダ番号"].Index, e.Row, spr.Columns.Count - 1].BackColor = Def.COLOR_KAKUNIN;
            }
            // The row being entered gets the selection color over the same columns. When the move
            // stays within one row, this paints over the confirmed color just set.
            spr.Cells[e.NewRow, spr.Columns["ヘッダ番号"].Index, e.NewRow, spr.Columns.Count - 1].BackColor = SelectionBackColor;
            spr = null;
        }

        private void sprMain_SelectionChanging(object sender, FarPoint.Win.Spread.SelectionChangingEventArgs e)
        {
            FarPoint.Win.Spread.SheetView spr = sprMain.ActiveSheet;
            // Same coloring rule as sprMain_LeaveCell, with the active row as the row being left
            // and e.CurrentRow as the row being entered.
            spr.Cells[spr.ActiveRowIndex, 0, spr.ActiveRowIndex, spr.Columns.Count - 1].ResetBackColor();
            if (Conversions.ToBoolean(spr.Cells[spr.ActiveRowIndex, spr.Columns["確認フラグ"].Index].Value))
            {
                spr.Cells[spr.ActiveRowIndex, spr.Columns["ヘッダ番号"].Index, spr.ActiveRowIndex, spr.Columns.Count - 1].BackColor = Def.COLOR_KAKUNIN;
            }
            spr.Cells[e.CurrentRow, spr.Columns["ヘッダ番号"].Index, e.CurrentRow, spr.Columns.Count - 1].BackColor = SelectionBackColor;
            spr = null;

        }

    }
}
