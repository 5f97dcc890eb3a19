using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    
    public partial class frmMain : AccountManager.BaseForm
    {
        private void btnDate_Click(object sender, EventArgs e)
        {
            btnDateToday.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateThisMonth.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateThisYear.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateAllPeriod.BackColor = Def.COLOR_BUTTON_OFF;
            btnDatePeriod.BackColor = Def.COLOR_BUTTON_OFF;
            btnDateLast30.BackColor = Def.COLOR_BUTTON_OFF;
            NewLateBinding.LateSet(sender, null, "BackColor", new object[] {Def.COLOR_BUTTON_ON}, null, null);

            // 本日
            if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDateToday.Name, false))
            {
                SearchDateIndex = Def.日付範囲.本日;
                DateFrom = DateAndTime.Today;
                DateTo = DateAndTime.Today;
                pnlPeriod.Visible = false;
            }

            // 当月
            else if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDateThisMonth.Name, false))
            {
                SearchDateIndex = Def.日付範囲.当月;
                DateFrom = DateAndTime.DateSerial(DateAndTime.Today.Year, DateAndTime.Today.Month, 1);
                DateTo = DateAndTime.DateSerial(DateAndTime.Today.AddMonths(1).Year, DateAndTime.Today.AddMonths(1).Month, 1).AddDays(-1);
                pnlPeriod.Visible = false;
            }

            // 当年
            else if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDateThisYear.Name, false))
            {
                SearchDateIndex = Def.日付範囲.当年;
                DateFrom = DateAndTime.DateSerial(DateAndTime.Today.Year, 1, 1);
                DateTo = DateAndTime.DateSerial(DateAndTime.Today.AddYears(1).Year, 1, 1).AddDays(-1);
                pnlPeriod.Visible = false;
            }

            // 全期間
            else if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDateAllPeriod.Name, false))
            {
                SearchDateIndex = Def.日付範囲.全期間;
                DateFrom = null;
                DateTo = null;
                pnlPeriod.Visible = false;
            }

            // 指定期間
            else if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDatePeriod.Name, false))
            {
                SearchDateIndex = Def.日付範囲.指定期間;
                DateFrom = dtDateFrom.Value;
                DateTo = dtDateTo.Value;
                pnlPeriod.Visible = true;
                dtDateFrom.Focus();
            }

            // 最近30日
            else if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null), btnDateLast30.Name, false))
            {
                SearchDateIndex = Def.日付範囲.最近30日;
                DateFrom = DateAndTime.Today.AddDays(-29);
                DateTo = DateAndTime.Today;
                pnlPeriod.Visible = false;
            }

            // ラベルの文言、サイズを再設定
            Form_Resize(this, new EventArgs());
        }

        private void MenuClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MenuEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // 編集
                FarPoint.Win.Spread.SheetView objsheet = sprMain.ActiveSheet;
                if (objsheet.GetSelections().Count() > 0)
                {
                    int intRow = objsheet.ActiveRowIndex;
                    int intMaxRow = objsheet.Rows.Count;

                    var objHeadType = objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["種別"].Index].Value;

                    // 入出金
                    if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.入出金, false))
                    {
                        frmInputInOut dlgInOut = new frmInputInOut();
                        dlgInOut.SetForm(new[] { dlgInOut.sprAmount });
                        dlgInOut.HeaderDate = Convert.ToString(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["日付"].Index].Text);                      
                        dlgInOut.HeaderNo = Conversions.ToInteger(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index].Value);
                        DialogResult dlgret = dlgInOut.ShowDialog();
                        dlgInOut.Dispose();                        

                        // 表示
                        Show();

                        // 更新されていれば再表示
                        if (dlgret == DialogResult.Yes)
                        {
                            btnSearch.PerformClick();
                        }

                        // データが存在しない日を指定した場合は直前の状態を保持
                        if (intMaxRow == objsheet.Rows.Count)
                        {
                            var objSpread = sprMain;
                            ControlLib.SpreadUtil.SetActiveCell(ref objSpread, intRow, objsheet.ActiveColumnIndex);
                            sprMain = objSpread;

                            objsheet.AddSelection(intRow, -1, 1, -1);
                            sprMain_SelectionChanged(sprMain, null);
                        }
                    }

                    // 購入
                    else if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.購入, false))
                    {
                        frmInputPurchase dlgPurchase = new frmInputPurchase();
                        dlgPurchase.SetForm(new[] { dlgPurchase.sprPayment, dlgPurchase.sprDetail });
                        dlgPurchase.HeaderDate = Convert.ToString(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["日付"].Index].Text);
                        dlgPurchase.HeaderNo = Conversions.ToInteger(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index].Value);
                        Hide();
                        DialogResult dlgret = dlgPurchase.ShowDialog();
                        dlgPurchase.Dispose();
                        Show();

                        // 更新されていれば再表示
                        if (dlgret == DialogResult.Yes)
                        {
                            btnSearch.PerformClick();
                        }

                        // データが存在しない日を指定した場合は直前の状態を保持
                        if (intMaxRow == objsheet.Rows.Count)
                        {
                            var objSpread = sprMain;
                            ControlLib.SpreadUtil.SetActiveCell(ref objSpread, intRow, objsheet.ActiveColumnIndex);
                            sprMain = objSpread;

                            objsheet.AddSelection(intRow, -1, 1, -1);
                            sprMain_SelectionChanged(sprMain, null);
                        }
                    }

                    // 残高
                    else if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.残高, false))
                    {
                        frmInputBalance dlgBalance = new frmInputBalance();
                        dlgBalance.SetForm(new FarPoint.Win.Spread.RalraNo[] { });
                        dlgBalance.HeaderDate = Convert.ToString(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["日付"].Index].Text);
                        dlgBalance.HeaderNo = Conversions.ToInteger(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index].Value);
                        DialogResult dlgret = dlgBalance.ShowDialog();
                        dlgBalance.Dispose();                        

                        // 更新されていれば再表示
                        if (dlgret == DialogResult.Yes)
                        {
                            btnSearch.PerformClick();
                        }                        

                        // データが存在しない日を指定した場合は直前の状態を保持
                        if (intMaxRow == objsheet.Rows.Count)
                        {
                            var objSpread = sprMain;
                            ControlLib.SpreadUtil.SetActiveCell(ref objSpread, intRow, objsheet.ActiveColumnIndex);
                            sprMain = objSpread;

                            objsheet.AddSelection(intRow, -1, 1, -1);
                            sprMain_SelectionChanged(sprMain, null);
                        }
                    }
                }

                objsheet = null;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void MenuDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (AppLib.MessageBx.ShowQuestion("選択されているデータを削除しますか？") == DialogResult.Yes)
                {
                    FarPoint.Win.Spread.SheetView objsheet = sprMain.ActiveSheet;

                    var dbDate = Conversions.ToString(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["日付"].Index].Value);
                    var dbHeadNo = Conversions.ToInteger(objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index].Value);
                    DatabaseAccess objDb = new DatabaseAccess();
                    objDb.DeleteAccount(dbDate, dbHeadNo);
                    Common.DeleteImageFiles(dbDate, dbHeadNo);
                    objsheet = null;
                    btnSearch.PerformClick();
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("削除に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("削除に失敗しました。");
            }
        }

        private void MenuListProduct_Click(object sender, EventArgs e)
        {
            try
            {
                // 読込
                frmListProduct dlg = new frmListProduct();
                dlg.SetForm(new[] { dlg.sprMain });

                // 非表示
                Hide();

                // 表示
                DialogResult dlgret = dlg.ShowDialog();
                dlg.Dispose();
                Show();

                // 更新されていれば再表示
                if (dlgret == DialogResult.Yes)
                {
                    btnSearch.PerformClick();
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void MenuListPayment_Click(object sender, EventArgs e)
        {
            try
            {
                // 読込
                frmListPayment dlg = new frmListPayment();
                dlg.SetForm(new[] { dlg.sprMain });

                // 非表示
                Hide();

                // 表示
                DialogResult dlgret = dlg.ShowDialog();
                dlg.Dispose();
                Show();

                // 更新されていれば再表示
                if (dlgret == DialogResult.Yes)
                {
                    btnSearch.PerformClick();
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void MenuAggregate_Click(object sender, EventArgs e)
        {
            try
            {
                // 読込
                frmAggregate dlg = new frmAggregate();
                dlg.SetForm(new FarPoint.Win.Spread.RalraNo[] { });

                // 非表示
                Hide();

                // 表示
                dlg.ShowDialog();
                dlg.Dispose();
                Show();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemExcel_Click(object sender, EventArgs e)
        {
            try
            {
                frmProgress dlg = new frmProgress();
                dlg.Owner = this;
                dlg.ProcNo = frmProgress.処理.EXCELメイン;
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("EXCEL作成に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("EXCEL作成に失敗しました。");
            }
        }

        private void tsMenuItemOutputImage_Click(object sender, EventArgs e)
        {
            try
            {
                frmOutputImage dlg = new frmOutputImage();
                dlg.Owner = this;
                dlg.ProcNo = frmProgress.処理.メイン画像出力;
                dlg.SetForm(new FarPoint.Win.Spread.RalraNo[] { });
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemBackup_Click(object sender, EventArgs e)
        {
            try
            {
                frmBackup dlg = new frmBackup();
                dlg.SetForm(new FarPoint.Win.Spread.RalraNo[] { });
                if (dlg.ShowDialog() == DialogResult.Yes)
                {
                    InitSpreadBalance();
                    btnSearch.PerformClick();
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemAllDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (AppLib.MessageBx.ShowQuestion("全データが削除されます。データリセットしますか？") == DialogResult.Yes)
                {
                    DatabaseAccess objDb = new DatabaseAccess();
                    objDb.DeleteAllAccount();
                    Common.DeleteImageAllFiles();
                    btnSearch.PerformClick();
                    AppLib.MessageBx.ShowInfomation("データをリセットしました。");
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "データリセット");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "データリセット");
            }
        }

        private void tsMenuItemOpenPhoto_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Env.ImageDirectory);
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("フォルダを開けませんでした。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("フォルダを開けませんでした。");
            }
        }

        private void tsMenuItemDeleteSetting_Click(object sender, EventArgs e)
        {
            try
            {
                if (AppLib.MessageBx.ShowQuestion("設定を削除しますか？") == DialogResult.Yes)
                {                    
                    System.IO.File.Delete(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);                  
                    AppLib.MessageBx.ShowInfomation("削除しました。");
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "設定削除");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "設定削除");
            }
        }

        private void tsMenuItemVersion_Click(object sender, EventArgs e)
        {
            // ダイアログ
            frmVersion dlg = new frmVersion();
            dlg.SetForm(new FarPoint.Win.Spread.RalraNo[] { });
            dlg.ShowDialog();
        }

        private void tsMenuItemNewPurchase_Click(object sender, EventArgs e)
        {
            btnPurchase.PerformClick();
        }

        private void tsMenuItemNewInOut_Click(object sender, EventArgs e)
        {
            btnInOut.PerformClick();
        }

        private void tsMenuItemNewBalance_Click(object sender, EventArgs e)
        {
            btnBalance.PerformClick();
        }

        private void tsMenuItemNewCharge_Click(object sender, EventArgs e)
        {
            btnCharge.PerformClick();
        }

        private void tsMenuItemMstShop_Click(object sender, EventArgs e)
        {
            try
            {
                frmMstListShop dlg = new frmMstListShop();
                dlg.SetForm(new[] { dlg.sprShop, dlg.sprShopDetail });                
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstBunrui_Click(object sender, EventArgs e)
        {
            try
            {
                frmMstListBunrui dlg = new frmMstListBunrui();
                dlg.SetForm(new[] { dlg.sprDaiBunrui, dlg.sprChuBunrui, dlg.sprShoBunrui });               
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstPayment_Click(object sender, EventArgs e)
        {
            try
            {
                frmMstListPayment dlg = new frmMstListPayment();
                dlg.SetForm(new[] { dlg.sprPaymentMethod, dlg.sprPaymentDetail });
                DialogResult dlgret = dlg.ShowDialog();
                dlg.Dispose();

                // 更新されていれば再表示
                if (dlgret == DialogResult.Yes)
                {
                    // 残高の支払方法を初期化
                    InitSpreadBalance();
                    btnSearch.PerformClick();
                }
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void tsMenuItemMstCharge_Click(object sender, EventArgs e)
        {
            try
            {
                frmMstListCharge dlg = new frmMstListCharge();
                dlg.SetForm(new[] { dlg.sprMain });
                dlg.ShowDialog();
                dlg.Dispose();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void dtDate_ValueChanged(object sender, EventArgs e)
        {
            DateFrom = dtDateFrom.Value;
            DateTo = dtDateTo.Value;
        }

        private void dtBase_ValueChanged(object sender, EventArgs e)
        {
            if (dtBase.InputStatus == GrapeCity.Win.Editors.InputStatus.Full)
            {
                DateTime bufSt;
                if (DateTime.TryParse(Conversions.ToString(dtBase.Value), out bufSt))
                {
                    GetBalance(bufSt);
                }
            }
        }

        private void cboShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 詳細
            GrapeCity.Win.Editors.GcComboBox cboDetail = cboShopDetail;
            Common.CreateComboBoxShopDetail(ref cboDetail, Conversions.ToInteger(cboShop.SelectedValue));
            cboShopDetail = cboDetail;
            cboShopDetail.Text = "";
        }

        private void cboShop_Leave(object sender, EventArgs e)
        {
            for (int i = 0, loopTo = ((GrapeCity.Win.Editors.GcComboBox)sender).Items.Count - 1; i <= loopTo; i++)
            {
                if (Operators.ConditionalCompareObjectEqual(((GrapeCity.Win.Editors.GcComboBox)sender).Items[i].SubItems[2].Value, ((GrapeCity.Win.Editors.GcComboBox)sender).Text, false))
                {
                    ((GrapeCity.Win.Editors.GcComboBox)sender).SelectedIndex = i;
                    return;
                }
            }
        }

        private void cboPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            GrapeCity.Win.Editors.GcComboBox objcombobox = cboPaymentDetail;
            Common.CreateComboBoxPaymentDetail(ref objcombobox, Conversions.ToInteger(cboPaymentMethod.SelectedValue), true);
            cboPaymentDetail = objcombobox;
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

        private void sprMain_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            FarPoint.Win.Spread.SheetView objsheet = sprMain.ActiveSheet;

            tsButtonEdit.Enabled = objsheet.GetSelections().Count() > 0;
            tsButtonDelete.Enabled = objsheet.GetSelections().Count() > 0;
            btnUp.Enabled = (objsheet.GetSelections().Count() > 0 && Conversions.ToBoolean(CanMoveUp()));
            btnDown.Enabled = (objsheet.GetSelections().Count() > 0 && Conversions.ToBoolean(CanMoveDown()));

            objsheet = null;
        }

        private void sprMain_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            if (!e.ColumnHeader && !e.RowHeader && e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (sprMain.ActiveSheet.Columns[e.Column].CanFocus)
                {
                    tsButtonEdit.PerformClick();
                }
            }
        }

        private void sprMain_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            FarPoint.Win.Spread.SheetView objsheet = sprMain.ActiveSheet;
            objsheet.Cells[e.Row, 0, e.Row, objsheet.Columns.Count - 1].ResetBackColor();

            var objHeadType = objsheet.Cells[e.Row, objsheet.Columns["種別"].Index].Value;
            if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.入出金, false))
            {
                objsheet.Cells[e.Row, objsheet.Columns["ヘッダ番号"].Index, e.Row, objsheet.Columns.Count - 1].BackColor = Def.COLOR_IN_OUT;
            }
            else if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.残高, false))
            {
                objsheet.Cells[e.Row, objsheet.Columns["ヘッダ番号"].Index, e.Row, objsheet.Columns.Count - 1].BackColor = Def.COLOR_BALANCE;
            }

            objsheet.Cells[e.NewRow, objsheet.Columns["ヘッダ番号"].Index, e.NewRow, objsheet.Columns.Count - 1].BackColor = ControlLib.SpreadUtil.SelectionBackColor;
            objsheet = null;
        }

        private void sprMain_SelectionChanging(object sender, FarPoint.Win.Spread.SelectionChangingEventArgs e)
        {
            FarPoint.Win.Spread.SheetView objsheet = sprMain.ActiveSheet;
            objsheet.Cells[objsheet.ActiveRowIndex, 0, objsheet.ActiveRowIndex, objsheet.Columns.Count - 1].ResetBackColor();

            var objHeadType = objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["種別"].Index].Value;
            if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.入出金, false))
            {
                objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index, objsheet.ActiveRowIndex, objsheet.Columns.Count - 1].BackColor = Def.COLOR_IN_OUT;
            }
            else if (Operators.ConditionalCompareObjectEqual(objHeadType, Def.出納ヘッダ種別.残高, false))
            {
                objsheet.Cells[objsheet.ActiveRowIndex, objsheet.Columns["ヘッダ番号"].Index, objsheet.ActiveRowIndex, objsheet.Columns.Count - 1].BackColor = Def.COLOR_BALANCE;
            }

            objsheet.Cells[e.CurrentRow, objsheet.Columns["ヘッダ番号"].Index, e.CurrentRow, objsheet.Columns.Count - 1].BackColor = ControlLib.SpreadUtil.SelectionBackColor;
            objsheet = null;
        }
    }
}
