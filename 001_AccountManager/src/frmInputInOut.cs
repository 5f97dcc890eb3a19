/*
 * Edits one non-purchase cash entry: a header (date, shop, branch, remarks), a grid of deposit and
 * withdrawal rows, and the images for the eight picture boxes. Form_Load builds PictureMain and
 * the combo boxes, then either seeds the date for a new entry (HeaderNo 0) or calls LoadAccount.
 * The amount input controls feed rows through SetAmountRow, and every change to the grid ends in
 * CalcSum, which keeps SumAmount current for Save. Save writes everything through DatabaseAccess,
 * moves or saves the image files under the final date and number, and sets SaveFlag so that
 * Form_Closing returns DialogResult.Yes to the caller.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    /// <summary>
    /// 入出金の入力画面（購入以外の入金・出金）。摘要（購入先・店舗）と備考、支払方法ごとの金額の一覧、
    /// 最大 8 枚の画像を 1 件の出納として保存します。
    /// </summary>
    public partial class frmInputInOut : BaseForm
    {
        #region プロパティ

        /// <summary>
        /// 出納ヘッダの日付（修正時に呼び出し元が設定、保存後は保存した日付）
        /// </summary>
        public string HeaderDate { get; set; }

        /// <summary>
        /// 出納ヘッダ番号（0 は新規、保存後は保存した番号）
        /// </summary>
        public int HeaderNo { get; set; }

        /// <summary>
        /// 新規時の日付の初期値
        /// </summary>
        public DateTime? BaseDate { get; set; }

        /// <summary>
        /// 金額の合計（入金 - 出金）
        /// </summary>
        private int SumAmount { get; set; }

        /// <summary>
        /// 保存したかどうか（閉じる時に DialogResult.Yes を返す）
        /// </summary>
        private bool SaveFlag { get; set; }

        #endregion

        #region メソッド

        // 金額入力欄のクリア（区分は出金）
        private void ClearAmountControls()
        {
            // Resets to a withdrawal on the first payment method, or to no selection when the
            // method list is empty, so the next row starts from a known state.
            this.rbKubunOut.Checked = true;
            this.cboPaymentMethod.SelectedIndex = this.cboPaymentMethod.Items.Count > 0 ? 0 : -1;
            this.numAmount.Value = 0;
            this.txtAmountRemarks.Clear();
        }

        // 金額入力欄のチェック
        private bool ValidateAmountControls()
        {
            // The payment method must be chosen before SetAmountRow reads SelectedItem.SubItems[2]
            // from it.
            if (!ControlUtil.ValidateRequired(this.cboPaymentMethod, this.lblTitlePaymentMethod.Text))
            {
                return false;
            }
            // Only a null amount is rejected; zero passes and is stored as a 0 row.
            if (this.numAmount.Value == null)
            {
                MessageBx.ShowWarning("{0}を入力して下さい。", this.lblTitleAmount.Text);
                this.numAmount.Focus();
                return false;
            }
            return true;
        }

        // 金額入力欄の内容を一覧の行に書き込む
        private void SetAmountRow(int row)
        {
            // Writes into an existing row only; callers add the row first, or pass the active row.
            // The 金額番号 and 確認フラグ cells are not touched here, so an edited row keeps them.
            var sheet = this.sprAmount.ActiveSheet;
            var kubun = this.rbKubunIn.Checked ? Def.入出金区分.入金 : Def.入出金区分.出金;
            // A null amount becomes 0, although callers have already rejected null through
            // ValidateAmountControls.
            int amount = Convert.ToInt32(this.numAmount.Value ?? 0);
            sheet.Cells[row, sheet.Columns["入出金区分コード"].Index].Value = (int)kubun;
            sheet.Cells[row, sheet.Columns["入出金区分名"].Index].Value = kubun.ToString();
            sheet.Cells[row, sheet.Columns["支払方法コード"].Index].Value = this.cboPaymentMethod.SelectedValue;
            sheet.Cells[row, sheet.Columns["支払方法名"].Index].Value = this.cboPaymentMethod.SelectedItem.SubItems[2].Value;
            // A hidden detail combo means the chosen method has no details, so 0 and an empty name
            // are stored instead of a stale selection.
            if (this.cboPaymentDetail.Visible && this.cboPaymentDetail.SelectedItem != null)
            {
                sheet.Cells[row, sheet.Columns["支払方法詳細コード"].Index].Value = this.cboPaymentDetail.SelectedValue;
                sheet.Cells[row, sheet.Columns["支払方法詳細名"].Index].Value = this.cboPaymentDetail.SelectedItem.SubItems[2].Value;
            }
            else
            {
                sheet.Cells[row, sheet.Columns["支払方法詳細コード"].Index].Value = 0;
                sheet.Cells[row, sheet.Columns["支払方法詳細名"].Index].Value = "";
            }
            sheet.Cells[row, sheet.Columns["金額"].Index].Value = amount;
            // Only one of the two display columns gets a value. For example, a deposit of 500 puts
            // 500 in 金額 and 入金額 and leaves 出金額 null.
            sheet.Cells[row, sheet.Columns["入金額"].Index].Value = kubun == Def.入出金区分.入金 ? (object)amount : null;
            sheet.Cells[row, sheet.Columns["出金額"].Index].Value = kubun == Def.入出金区分.出金 ? (object)amount : null;
            sheet.Cells[row, sheet.Columns["備考"].Index].Value = this.txtAmountRemarks.Text.Trim();
            sheet = null;
        }

        // 合計（入金 - 出金）を計算して表示
        private void CalcSum()
        {
            // Deposits add and every other 入出金区分 code subtracts. For example, a deposit of 1000
            // and a withdrawal of 300 give 700, shown as "700円"; a single withdrawal of 1500 gives
            // "-1,500円".
            var sheet = this.sprAmount.ActiveSheet;
            int sum = 0;
            for (int r = 0; r <= sheet.Rows.Count - 1; r++)
            {
                int amount = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["金額"].Index].Value);
                if (Conversions.ToInteger(sheet.Cells[r, sheet.Columns["入出金区分コード"].Index].Value) == (int)Def.入出金区分.入金)
                {
                    sum += amount;
                }
                else
                {
                    sum -= amount;
                }
            }
            // Save reads SumAmount rather than recounting the grid, so this must run after any
            // change to the rows.
            this.SumAmount = sum;
            this.lblSum.Text = sum.ToString("#,##0") + "円";
            sheet = null;
        }

        // 保存した出納を読み込む
        private void LoadAccount()
        {
            // Reads the header and the amount rows keyed by HeaderDate and HeaderNo; with no
            // matching header, the form keeps the blank state set up by Form_Load.
            var da = new DatabaseAccess();
            da.SetParameter("@日付", this.HeaderDate);
            da.SetParameter("@ヘッダ番号", this.HeaderNo);
            da.GetAccountHeader("WHERE 日付 = @日付 AND ヘッダ番号 = @ヘッダ番号");
            if (da.Data_AccountHeader.Count() == 0)
            {
                return;
            }
            this.dtDate.Value = Conversions.ToDate(da.Data_AccountHeader[0].C01_日付);
            // The shop text is set before the branch text because a shop selection change rebuilds
            // the branch list and clears its text.
            this.cboShop.Text = da.Data_AccountHeader[0].C04_ショップ名;
            this.cboShopDetail.Text = da.Data_AccountHeader[0].C05_店舗名;
            this.txtRemarks.Text = da.Data_AccountHeader[0].C10_備考;

            da.SetParameter("@日付", this.HeaderDate);
            da.SetParameter("@ヘッダ番号", this.HeaderNo);
            // Rows are read in 金額番号 order and renumbered from 1, so any gaps in the stored numbers
            // close up on the next save.
            da.GetAccountAmount("WHERE 日付 = @日付 AND ヘッダ番号 = @ヘッダ番号 ORDER BY 金額番号");
            var sheet = this.sprAmount.ActiveSheet;
            // Sizing the sheet to the result count removes any rows left from before.
            sheet.Rows.Count = da.Data_AccountAmount.Count();
            for (int i = 0; i <= da.Data_AccountAmount.Count() - 1; i++)
            {
                var amount = da.Data_AccountAmount[i];
                var kubun = (Def.入出金区分)amount.C04_入出金区分;
                sheet.Cells[i, sheet.Columns["金額番号"].Index].Value = i + 1;
                sheet.Cells[i, sheet.Columns["入出金区分コード"].Index].Value = amount.C04_入出金区分;
                sheet.Cells[i, sheet.Columns["入出金区分名"].Index].Value = kubun.ToString();
                sheet.Cells[i, sheet.Columns["支払方法コード"].Index].Value = amount.C05_支払方法コード;
                sheet.Cells[i, sheet.Columns["支払方法名"].Index].Value = amount.C06_支払方法名;
                sheet.Cells[i, sheet.Columns["支払方法詳細コード"].Index].Value = amount.C07_支払方法詳細コード;
                sheet.Cells[i, sheet.Columns["支払方法詳細名"].Index].Value = amount.C08_支払方法詳細名;
                sheet.Cells[i, sheet.Columns["金額"].Index].Value = amount.C09_金額;
                sheet.Cells[i, sheet.Columns["入金額"].Index].Value = kubun == Def.入出金区分.入金 ? (object)amount.C09_金額 : null;
                sheet.Cells[i, sheet.Columns["出金額"].Index].Value = kubun == Def.入出金区分.出金 ? (object)amount.C09_金額 : null;
                sheet.Cells[i, sheet.Columns["備考"].Index].Value = amount.C10_備考;
                sheet.Cells[i, sheet.Columns["確認フラグ"].Index].Value = amount.C11_確認フラグ;
                var spr = this.sprAmount;
                SpreadUtil.SetRowHeight(ref spr, i);
            }
            sheet = null;

            // 画像
            var tab = this.tabImage;
            var pics = this.PictureMain;
            // The images are loaded under the same date and number that keyed the database read.
            Common.GetImageFiles(ref tab, ref pics, this.HeaderDate, this.HeaderNo);
        }

        /// <summary>
        /// 保存します。Copy が True の時は新しい出納として保存し、元の出納はそのまま残します。
        /// </summary>
        private void Save(bool Copy)
        {
            // Checks run before the try block, so a failed check leaves the form open with nothing
            // written.
            if (!ControlUtil.ValidateRequired(this.dtDate, this.lblTitleDate.Text))
            {
                return;
            }
            var sheet = this.sprAmount.ActiveSheet;
            if (sheet.Rows.Count == 0)
            {
                MessageBx.ShowWarning("{0}を入力して下さい。", this.lblTitleAmount.Text);
                this.numAmount.Focus();
                return;
            }

            try
            {
                // The date is stored as a yyyy/MM/dd string. That same string is compared with
                // HeaderDate below to detect a moved entry.
                string date = this.dtDate.Value.Value.ToString("yyyy/MM/dd");
                // A copy is always written as a new entry (number 0), while the original entry
                // stays as it was.
                int headerNo = Copy ? 0 : this.HeaderNo;
                var da = new DatabaseAccess();

                // 金額
                da.Data_AccountAmount = new DatabaseAccess.出納金額レイアウト[sheet.Rows.Count];
                for (int r = 0; r <= sheet.Rows.Count - 1; r++)
                {
                    da.Data_AccountAmount[r].C01_日付 = date;
                    da.Data_AccountAmount[r].C02_ヘッダ番号 = headerNo;
                    da.Data_AccountAmount[r].C03_金額番号 = r + 1;
                    da.Data_AccountAmount[r].C04_入出金区分 = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["入出金区分コード"].Index].Value);
                    da.Data_AccountAmount[r].C05_支払方法コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["支払方法コード"].Index].Value);
                    da.Data_AccountAmount[r].C07_支払方法詳細コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["支払方法詳細コード"].Index].Value);
                    da.Data_AccountAmount[r].C09_金額 = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["金額"].Index].Value);
                    da.Data_AccountAmount[r].C10_備考 = Conversions.ToString(sheet.Cells[r, sheet.Columns["備考"].Index].Value);
                    // A copy starts with every 確認フラグ reset to 0; a normal save keeps each row's
                    // flag.
                    da.Data_AccountAmount[r].C11_確認フラグ = Copy ? 0 : Conversions.ToInteger(sheet.Cells[r, sheet.Columns["確認フラグ"].Index].Value);
                }

                // ヘッダ（支払方法は 1 行目）
                da.Data_AccountHeader = new DatabaseAccess.出納ヘッダレイアウト[1];
                da.Data_AccountHeader[0].C01_日付 = date;
                da.Data_AccountHeader[0].C02_ヘッダ番号 = headerNo;
                da.Data_AccountHeader[0].C03_種別 = (int)Def.出納ヘッダ種別.入出金;
                da.Data_AccountHeader[0].C04_ショップ名 = this.cboShop.Text.Trim();
                da.Data_AccountHeader[0].C05_店舗名 = this.cboShopDetail.Text.Trim();
                // The header takes its payment method and detail from the first grid row only, so
                // reordering the rows changes what the header records.
                da.Data_AccountHeader[0].C06_支払方法コード = da.Data_AccountAmount[0].C05_支払方法コード;
                da.Data_AccountHeader[0].C07_支払方法詳細コード = da.Data_AccountAmount[0].C07_支払方法詳細コード;
                // This form saves no detail lines: the detail total is 0 and the detail array is
                // empty.
                da.Data_AccountHeader[0].C08_明細合計 = 0;
                da.Data_AccountHeader[0].C09_金額合計 = this.SumAmount;
                da.Data_AccountHeader[0].C10_備考 = this.txtRemarks.Text.Trim();
                da.Data_AccountDetail = new DatabaseAccess.出納明細レイアウト[0];

                // A copy passes an empty string as the old date, while a normal save passes the
                // date the entry was loaded under.
                da.SetAccount(Copy ? "" : this.HeaderDate);

                // 新規・コピー、または日付を変えた時は、その日の最後の番号で登録されている
                string oldDate = this.HeaderDate;
                int oldNo = this.HeaderNo;
                // When the number was 0 or the date changed, the number assigned in the database
                // is not known here, so it is read back as the highest number for the new date.
                // For example, an entry moved to a day that already has three entries comes back
                // as number 4, if SetAccount appends at the end.
                if (headerNo == 0 || oldDate != date)
                {
                    headerNo = da.GetAccountHeaderMaxNo(date);
                }

                // 画像（移動した時は元の画像を消す）
                if (!Copy && oldNo != 0 && (oldDate != date || oldNo != headerNo))
                {
                    Common.DeleteImageFiles(oldDate, oldNo);
                }
                var pics = this.PictureMain;
                Common.SaveImageFiles(ref pics, date, headerNo);

                // The caller reads these after the dialog closes to locate the saved entry.
                this.HeaderDate = date;
                this.HeaderNo = headerNo;
                this.SaveFlag = true;

                MessageBx.ShowInfomation("保存しました。");
                this.Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open, and HeaderDate, HeaderNo and SaveFlag keep their
                // earlier values.
                Logger.WriteLog("保存に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("保存に失敗しました。");
            }
            sheet = null;
        }

        // 画像タブの文字色（画像があれば赤）
        private void SetImageTab(int Index)
        {
            // A picture counts as present when its Tag is non-null, not when its Image is set; the
            // tab is then shown in the exists colour with bold underline.
            var page = this.tabImage.TabPages[Index];
            if (this.PictureMain[Index].Tag != null)
            {
                page.TabStyle.ForeColor = Def.COLOR_EXISTS_IMAGE;
                page.Font = new Font(page.Font, FontStyle.Underline | FontStyle.Bold);
            }
            else
            {
                page.TabStyle.ForeColor = Color.Empty;
                page.Font = new Font(page.Font, FontStyle.Regular);
            }
        }

        #endregion

        #region フォームイベント

        private void Form_Load(object sender, EventArgs e)
        {
            // PictureMain has to be filled before LoadAccount or any image handler runs, because
            // they all index into it.
            this.PictureMain = new PictureBox[] { this.pbImage01, this.pbImage02, this.pbImage03, this.pbImage04, this.pbImage05, this.pbImage06, this.pbImage07, this.pbImage08 };

            // コンボボックス
            var cbo = this.cboShop;
            Common.CreateComboBoxShop(ref cbo);
            Common.SetSuggestShop(ref cbo);
            cbo = this.cboPaymentMethod;
            Common.CreateComboBoxPaymentMethod(ref cbo);

            // スプレッド
            var spr = this.sprAmount;
            Common.InitSpreadRowSelector(ref spr, FarPoint.Win.Spread.OperationMode.SingleSelect);
            var sheet = this.sprAmount.ActiveSheet;
            // The code and number columns stay in the sheet for the code to read and write, but
            // are hidden from view.
            sheet.Columns["金額番号"].Visible = false;
            sheet.Columns["入出金区分コード"].Visible = false;
            sheet.Columns["支払方法コード"].Visible = false;
            sheet.Columns["支払方法詳細コード"].Visible = false;
            sheet.Columns["金額"].Visible = false;
            sheet.Columns["確認フラグ"].Visible = false;
            // Clears any rows the sheet starts with, so a new entry begins with an empty grid.
            sheet.Rows.Clear();
            sheet = null;

            this.ClearAmountControls();
            this.cboShop.Text = "";
            this.cboShopDetail.Text = "";
            this.txtRemarks.Clear();

            try
            {
                // A HeaderNo of 0 means a new entry, which uses BaseDate, or today when BaseDate
                // is null.
                if (this.HeaderNo == 0)
                {
                    // 新規：基準日（なければ本日）
                    this.dtDate.Value = this.BaseDate ?? DateAndTime.Today;
                }
                else
                {
                    this.LoadAccount();
                }
            }
            catch (Exception ex)
            {
                // A load failure is reported but does not close the form; the following steps
                // still run on whatever was filled in.
                Logger.WriteLog("読込に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("読込に失敗しました。");
            }

            // Runs after loading so that the total label and SumAmount match the loaded rows.
            this.CalcSum();
            // Passing null arguments works because the handler ignores them, and this sets the
            // edit, delete and move buttons for the initial selection.
            this.sprAmount_SelectionChanged(this.sprAmount, null);
            var tab = this.tabImage;
            Common.SetTabColor(ref tab);
            this.ActiveControl = this.dtDate;
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    {
                        // Focus moves to the button before the click, so the control being edited
                        // loses focus and its leave handling, such as cboShop_Leave, runs before
                        // the row is added.
                        this.btnAddAmount.Focus();
                        Application.DoEvents();
                        this.btnAddAmount.PerformClick();
                        break;
                    }
            }
        }

        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 保存していれば呼び出し元で再検索
            if (this.SaveFlag)
            {
                // DialogResult changes only after a save; without one it keeps whatever value
                // closing produced.
                this.DialogResult = DialogResult.Yes;
            }
        }

        #endregion

        #region コントロールイベント

        // 行追加
        private void btnAddAmount_Click(object sender, EventArgs e)
        {
            // Appends at the end with a number of row count + 1 and an unconfirmed flag, then
            // fills it from the inputs. For example, with 2 rows the new one is row index 2,
            // numbered 3.
            if (!this.ValidateAmountControls())
            {
                return;
            }
            var sheet = this.sprAmount.ActiveSheet;
            int row = sheet.Rows.Count;
            sheet.Rows.Add(row, 1);
            sheet.Cells[row, sheet.Columns["金額番号"].Index].Value = row + 1;
            sheet.Cells[row, sheet.Columns["確認フラグ"].Index].Value = 0;
            this.SetAmountRow(row);
            var spr = this.sprAmount;
            SpreadUtil.SetRowHeight(ref spr, row);
            sheet = null;
            this.CalcSum();
            // The inputs are reset for the next row, and focus returns to the payment method.
            this.ClearAmountControls();
            this.cboPaymentMethod.Focus();
        }

        // 選択行を更新
        private void btnEditAmount_Click(object sender, EventArgs e)
        {
            var sheet = this.sprAmount.ActiveSheet;
            // With no selection, or invalid input, nothing changes.
            if (sheet.GetSelections().Count() == 0 || !this.ValidateAmountControls())
            {
                return;
            }
            // Overwrites the active row in place; its 金額番号 and 確認フラグ are kept.
            this.SetAmountRow(sheet.ActiveRowIndex);
            sheet = null;
            this.CalcSum();
        }

        // 選択行を削除
        private void btnDeleteAmount_Click(object sender, EventArgs e)
        {
            var spr = this.sprAmount;
            // The column name tells the helper which column holds the row numbers.
            Common.SpreadDeleteSelectRows(ref spr, "金額番号");
            this.CalcSum();
            // Refreshes the buttons and inputs, since the selection may be empty after the delete.
            this.sprAmount_SelectionChanged(this.sprAmount, null);
        }

        // 金額入力欄のクリア
        private void btnClearAmount_Click(object sender, EventArgs e)
        {
            this.ClearAmountControls();
        }

        // 行を上へ
        private void btnUp_Click(object sender, EventArgs e)
        {
            // Offset -1 moves the active row up one place, and +1 moves it down.
            this.MoveRow(-1);
        }

        // 行を下へ
        private void btnDown_Click(object sender, EventArgs e)
        {
            this.MoveRow(1);
        }

        private void MoveRow(int Offset)
        {
            try
            {
                var spr = this.sprAmount;
                var sheet = spr.ActiveSheet;
                // The move is allowed only when the Common check says there is a row on that side.
                // Otherwise nothing moves, but the buttons are still refreshed.
                bool canMove = Offset < 0 ? Conversions.ToBoolean(Common.CanMoveUp(ref spr)) : Conversions.ToBoolean(Common.CanMoveDown(ref spr));
                if (canMove)
                {
                    // Swaps every column of the active row with its neighbour. For example, with
                    // active row 2 and Offset -1, rows 2 and 1 trade contents.
                    sheet.SwapRange(sheet.ActiveRowIndex, 0, sheet.ActiveRowIndex + Offset, 0, 1, sheet.Columns.Count, false);
                    // The active cell follows the moved row, so the selection added next lands on
                    // its new position.
                    SpreadUtil.SetActiveCell(ref spr, sheet.ActiveRowIndex + Offset, 0);
                    sheet.AddSelection(sheet.ActiveRowIndex, -1, 1, -1);
                    // Renumbers so that 金額番号 matches the new order; Save uses the row position in
                    // any case.
                    Common.ReNumbering(ref spr, "金額番号");
                }
                sheet = null;
                this.sprAmount_SelectionChanged(this.sprAmount, null);
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        // 選択行を金額入力欄に表示し、ボタンの状態を変える
        private void sprAmount_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            var spr = this.sprAmount;
            var sheet = spr.ActiveSheet;
            // Edit, delete and the move buttons need a selected row; up and down also depend on
            // the row's position.
            bool selected = sheet.GetSelections().Count() > 0 && sheet.Rows.Count > 0;
            this.btnEditAmount.Enabled = selected;
            this.btnDeleteAmount.Enabled = selected;
            this.btnUp.Enabled = selected && Conversions.ToBoolean(Common.CanMoveUp(ref spr));
            this.btnDown.Enabled = selected && Conversions.ToBoolean(Common.CanMoveDown(ref spr));
            if (selected)
            {
                int row = sheet.ActiveRowIndex;
                if (Conversions.ToInteger(sheet.Cells[row, sheet.Columns["入出金区分コード"].Index].Value) == (int)Def.入出金区分.入金)
                {
                    this.rbKubunIn.Checked = true;
                }
                else
                {
                    this.rbKubunOut.Checked = true;
                }
                // The method is set before the detail because the method change handler rebuilds
                // the detail list and selects its first item, which would overwrite an earlier
                // detail value.
                this.cboPaymentMethod.SelectedValue = sheet.Cells[row, sheet.Columns["支払方法コード"].Index].Value;
                this.cboPaymentDetail.SelectedValue = sheet.Cells[row, sheet.Columns["支払方法詳細コード"].Index].Value;
                this.numAmount.Value = Conversions.ToInteger(sheet.Cells[row, sheet.Columns["金額"].Index].Value);
                this.txtAmountRemarks.Text = Conversions.ToString(sheet.Cells[row, sheet.Columns["備考"].Index].Value);
            }
            sheet = null;
        }

        private void cboPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 支払方法詳細（なければ隠す）
            var cbo = this.cboPaymentDetail;
            // Rebuilds the detail choices for the chosen method code.
            Common.CreateComboBoxPaymentDetail(ref cbo, Conversions.ToInteger(this.cboPaymentMethod.SelectedValue), false);
            if (this.cboPaymentDetail.Items.Count == 0)
            {
                // Hiding the combo is the signal SetAmountRow uses to store a 0 detail.
                this.cboPaymentDetail.Visible = false;
            }
            else
            {
                this.cboPaymentDetail.SelectedIndex = 0;
                this.cboPaymentDetail.Visible = true;
            }
        }

        private void cboShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 店舗
            var cbo = this.cboShopDetail;
            // The branch list depends on the selected shop, so the old branch text is cleared to
            // avoid mixing it with another shop.
            Common.CreateComboBoxShopDetail(ref cbo, Conversions.ToInteger(this.cboShop.SelectedValue));
            this.cboShopDetail.Text = "";
        }

        private void cboShop_Leave(object sender, EventArgs e)
        {
            // 入力した名前と同じ購入先があれば選択し、店舗の候補を作る
            var shop = (GcComboBox)sender;
            // Text typed by hand is matched against the shop names in SubItems[2], using a binary
            // compare; the first equal name is selected. When nothing matches, the typed text
            // stays free text.
            for (int i = 0; i <= shop.Items.Count - 1; i++)
            {
                if (Operators.ConditionalCompareObjectEqual(shop.Items[i].SubItems[2].Value, shop.Text, false))
                {
                    shop.SelectedIndex = i;
                    break;
                }
            }
            var cbo = this.cboShop;
            var cboDetail = this.cboShopDetail;
            // Branch suggestions are built after the shop is settled, so that they follow the
            // matched shop.
            Common.SetSuggestShopDetail(ref cbo, ref cboDetail);
        }

        private void tabImage_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tab = this.tabImage;
            Common.SetTabColor(ref tab);
        }

        // 画像の選択
        private void btnImageSelect_Click(object sender, EventArgs e)
        {
            // An empty file name means the dialog was cancelled.
            string fileName = ControlUtil.OpenImageFileDialogShow();
            if (fileName == "")
            {
                return;
            }
            int index = this.tabImage.SelectedIndex;
            try
            {
                var pb = this.PictureMain[index];
                // A file that fails to load as an image is reported and leaves the tab marker
                // unchanged.
                Common.SetPictureBoxImageFromFile(ref pb, fileName);
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                MessageBx.ShowWarning("画像ファイルではありません。");
                return;
            }
            this.SetImageTab(index);
        }

        // 画像のクリア
        private void btnImageClear_Click(object sender, EventArgs e)
        {
            int index = this.tabImage.SelectedIndex;
            // Only the picture on the current tab is cleared, and then its tab marker is
            // refreshed.
            var pb = this.PictureMain[index];
            Common.ClearPictureBox(ref pb);
            this.SetImageTab(index);
        }

        // 全画像のクリア
        private void tsMenuItemClearImage_Click(object sender, EventArgs e)
        {
            // Clears all picture boxes in PictureMain and resets each tab marker.
            for (int i = 0; i <= this.PictureMain.Count() - 1; i++)
            {
                var pb = this.PictureMain[i];
                Common.ClearPictureBox(ref pb);
                this.SetImageTab(i);
            }
        }

        // 画像の回転（右に 90 度）
        private void btnImageKaiten_Click(object sender, EventArgs e)
        {
            var pb = this.PictureMain[this.tabImage.SelectedIndex];
            if (pb.Image != null)
            {
                // Rotates the image object in place, so a later save writes the rotated picture;
                // the Tag, and with it the tab marker, stays unchanged.
                pb.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                pb.Refresh();
            }
        }

        // 画像を大きく表示
        private void btnImageDisp_Click(object sender, EventArgs e)
        {
            int index = this.tabImage.SelectedIndex;
            // Nothing opens when the current tab has no image.
            if (this.PictureMain[index].Image == null)
            {
                return;
            }
            var frm = new frmImage();
            frm.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
            // Each image is copied into a new Bitmap, so the viewer works on its own copies and
            // not on the form's pictures. The array is then padded with null entries up to
            // Def.PICTURE_DETAIL_COUNT.
            frm.ImageArray = this.PictureMain.Select(p => p.Image == null ? null : (Image)new Bitmap(p.Image)).Concat(new Image[Def.PICTURE_DETAIL_COUNT - this.PictureMain.Length]).ToArray();
            frm.ImageIndex = index;
            // The viewer opens on the current tab's image, matching ImageIndex.
            frm.pbImage.Image = new Bitmap(this.PictureMain[index].Image);
            frm.ShowDialog();
            frm.Dispose();
        }

        private void MenuSave_Click(object sender, EventArgs e)
        {
            this.Save(false);
        }

        private void MenuCopySave_Click(object sender, EventArgs e)
        {
            this.Save(true);
        }

        private void MenuClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void tsMenuItemVersion_Click(object sender, EventArgs e)
        {
            var frm = new frmVersion();
            frm.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
            frm.ShowDialog();
        }

        private void tsMenuItemMstShop_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new frmMstListShop();
                frm.SetForm(new FarPoint.Win.Spread.RalraNo[] { frm.sprShop, frm.sprShopDetail });
                // 変更があれば購入先を作り直す
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    string text = this.cboShop.Text;
                    var cbo = this.cboShop;
                    Common.CreateComboBoxShop(ref cbo);
                    this.cboShop.Text = text;
                }
                frm.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstBunrui_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new frmMstListBunrui();
                frm.SetForm(new FarPoint.Win.Spread.RalraNo[] { frm.sprDaiBunrui, frm.sprChuBunrui, frm.sprShoBunrui });
                // The category master list is shown without refreshing anything on this form
                // afterwards.
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstPayment_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new frmMstListPayment();
                frm.SetForm(new FarPoint.Win.Spread.RalraNo[] { frm.sprPaymentMethod, frm.sprPaymentDetail });
                // 変更があれば支払方法を作り直す
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    var cbo = this.cboPaymentMethod;
                    Common.CreateComboBoxPaymentMethod(ref cbo);
                    this.ClearAmountControls();
                }
                frm.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstCharge_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new frmMstListCharge();
                frm.SetForm(new FarPoint.Win.Spread.RalraNo[] { frm.sprMain });
                // As with the category list, nothing on this form is refreshed after this dialog
                // closes.
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        #endregion
    }
}
