/*
 * Runs the main search screen: it restores the saved search conditions, lists the search results
 * in the main grid and shows balances as of the base date in a second one-row grid. The balance
 * grid gets one column for each row of the payment-balance master. InitSpreadBalance fills the
 * PaymentMethodCode and PaymentDetailCode arrays, and GetBalance later reads them pair by pair,
 * writing pair i into column BalanceColumnCount + i. Searching is handed to a modal frmProgress
 * form. The entry buttons open input dialogs and, when one returns Yes, search again and reselect
 * the saved record. The up and down buttons swap the header numbers of two adjacent rows with the
 * same date and move their image files to match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    public partial class frmMain : BaseForm
    {
        #region メソッド

        /// <summary>
        /// Pushes values saved under the "indiv." group into the controls. Form_Load calls it after
        /// the combo boxes are filled and ClearControls has run, so the saved selections win over
        /// the defaults. Any exception stops the remaining steps and is only logged, so controls
        /// already set keep their new values and the rest keep their old ones.
        /// </summary>
        public void GetAppSettings()
        {
            try
            {
                // 設定値を取得してフォームに反映させます。
                // データの初期値はアプリケーション起動時なので、
                // フォームのLoadイベント(=InitializeComponent())より後にすること。
                int n;
                // A missing or non-numeric value leaves SearchDateIndex unchanged. A number is
                // cast without a range check, so a stored 9 becomes (Def.日付範囲)9, and the switch in
                // Form_Load then clicks no date button.
                if (int.TryParse(this.GetSettingData("日付範囲", "indiv."), out n))
                {
                    this.SearchDateIndex = (Def.日付範囲)n;
                }

                string s;
                s = this.GetSettingData("日付開始", "indiv.");
                // An empty stored string maps to null, which the control shows as the "指定なし" text
                // set up in Form_Load. A string Conversions.ToDate cannot parse throws, which
                // skips every restore below this point.
                if (!string.IsNullOrEmpty(s))
                {
                    this.dtDateFrom.Value = Conversions.ToDate(s);
                }
                else
                {
                    this.dtDateFrom.Value = null;
                }

                s = this.GetSettingData("日付終了", "indiv.");
                if (!string.IsNullOrEmpty(s))
                {
                    this.dtDateTo.Value = Conversions.ToDate(s);
                }
                else
                {
                    this.dtDateTo.Value = null;
                }

                // Combo values are keyed by the control's Name, so renaming a control in the
                // designer makes its saved value no longer found.
                if (int.TryParse(this.GetSettingData(this.cboShubetsu.Name, "indiv."), out n))
                {
                    this.cboShubetsu.SelectedValue = n;
                }

                if (int.TryParse(this.GetSettingData(this.cboPaymentMethod.Name, "indiv."), out n))
                {
                    this.cboPaymentMethod.SelectedValue = n;
                }

                if (int.TryParse(this.GetSettingData(this.cboPaymentDetail.Name, "indiv."), out n))
                {
                    this.cboPaymentDetail.SelectedValue = n;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("設定値の取得に失敗しました。");
                Logger.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors GetAppSettings key for key, and the keys and the "indiv." group must stay
        /// identical in both for values to round-trip. The date values are written even when they
        /// are null, and any exception is only logged, so a failed save does not block closing.
        /// </summary>
        private void SaveAppSettings()
        {
            try
            {
                // 設定値を保存します
                this.SetSettingData("日付範囲", (int)this.SearchDateIndex, "indiv.");
                this.SetSettingData("日付開始", this.dtDateFrom.Value, "indiv.");
                this.SetSettingData("日付終了", this.dtDateTo.Value, "indiv.");
                this.SetSettingData(this.cboShubetsu.Name, this.cboShubetsu.SelectedValue, "indiv.");
                this.SetSettingData(this.cboPaymentMethod.Name, this.cboPaymentMethod.SelectedValue, "indiv.");
                this.SetSettingData(this.cboPaymentDetail.Name, this.cboPaymentDetail.SelectedValue, "indiv.");
            }
            catch (Exception ex)
            {
                Logger.WriteLog("設定値の保存に失敗しました。");
                Logger.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 検索条件のコントロールの値を破棄します。
        /// </summary>
        public void ClearControls()
        {
            // 日付範囲と日付の値は直接触らない
            this.cboShubetsu.SelectedValue = 0;
            // Text-style combos and text boxes are emptied, while the value combos go back to 0.
            // cboPaymentDetail is not reset here, so it keeps whatever it held before.
            this.cboShop.Clear();
            this.cboShopDetail.Clear();
            this.txtRemarks.Clear();
            this.chkRemarks.Checked = false;
            this.cboPaymentMethod.SelectedValue = 0;
            this.txtAll.Clear();
            this.cboImageCondition.SelectedValue = 0;
        }

        /// <summary>
        /// 検索条件のチェックを行います。
        /// </summary>
        private bool ValidateControls()
        {
            return true;
        }

        /// <summary>
        /// スプレッドを初期化します。
        /// </summary>
        private void InitSpread()
        {
            // Columns are looked up by key, so these names must match the keys defined on the main
            // sheet. A failure is logged and shown to the user, and the form goes on loading.
            try
            {
                var sheet = this.sprMain.ActiveSheet;

                // 消す列
                sheet.Columns["日付"].Visible = false;
                // These columns stay hidden but still hold data: CanMoveUp, CanMoveDown,
                // SetRowSelector and the move buttons read 日付 and ヘッダ番号 to identify a record.
                sheet.Columns["ヘッダ番号"].Visible = false;
                sheet.Columns["種別"].Visible = false;
                sheet.Columns["画像ファイル名"].Visible = false;

                // 文字配置
                sheet.Columns["日付"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                sheet.Columns["日付表示"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
                sheet.Columns["曜日"].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;

                // 背景色
                sheet.Columns["日付表示"].BackColor = Def.COLOR_TITLE_COLUMN;
                sheet.Columns["曜日"].BackColor = Def.COLOR_TITLE_COLUMN;

                // キャレットを止める
                sheet.Columns["日付表示"].CanFocus = false;
                // Both display columns are made non-focusable so the caret skips them while moving
                // through a row.
                sheet.Columns["曜日"].CanFocus = false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("リスト初期化に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

        /// <summary>
        /// スプレッド（支払方法マスタ残高）を初期化します。
        /// </summary>
        private void InitSpreadBalance()
        {
            // Any dynamic columns are dropped first by resetting the column count to
            // BalanceColumnCount. For each master row i, both code arrays grow to length i + 1
            // through Utils.CopyArray, which keeps the entries already there, and a new column is
            // appended at numColCount. For example, with three master rows, columns
            // BalanceColumnCount through BalanceColumnCount + 2 are added and each array ends with
            // three entries, index-aligned with those columns.
            try
            {
                var sheet = this.sprBalance.ActiveSheet;

                var cDb = new DatabaseAccess();
                cDb.GetMstPaymentBalance();

                // 支払方法の明細列を作成
                var numColCount = BalanceColumnCount;
                sheet.Columns.Count = BalanceColumnCount;
                for (var i = 0; i <= (cDb.Data_MstPaymentBalance.Count() - 1); i++)
                {
                    // 支払方法と支払方法詳細を配列に追加
                    PaymentMethodCode = (int[])Utils.CopyArray(PaymentMethodCode, new int[i + 1]);
                    PaymentDetailCode = (int[])Utils.CopyArray(PaymentDetailCode, new int[i + 1]);
                    PaymentMethodCode[i] = cDb.Data_MstPaymentBalance[i].C01_支払方法コード;
                    PaymentDetailCode[i] = cDb.Data_MstPaymentBalance[i].C03_支払方法詳細コード;

                    // 列を追加
                    sheet.Columns.Add(numColCount, 1);
                    // Fills the new column from column 0, so it takes on that column's cell setup
                    // before its header is set.
                    sheet.CopyRange(-1, 0, -1, numColCount, -1, 1, false);

                    // ヘッダのテキスト
                    if (cDb.Data_MstPaymentBalance[i].C03_支払方法詳細コード == 0)
                    {
                        sheet.ColumnHeader.Cells[0, numColCount].Value = cDb.Data_MstPaymentBalance[i].C02_支払方法名;
                    }
                    // ヘッダの画像
                    else
                    {
                        sheet.ColumnHeader.Cells[0, numColCount].Value = cDb.Data_MstPaymentBalance[i].C04_支払方法詳細名;
                        // When logo bytes exist, they are converted to a Bitmap and scaled to the
                        // aggregate column width and header height. The header cell becomes an
                        // image cell, and the image replaces the detail-name text set just above.
                        if (!Equals(cDb.Data_MstPaymentBalance[i].C05_ロゴ画像, null))
                        {
                            var cvt = new ImageConverter();
                            var bmp = (Bitmap)cvt.ConvertFrom(cDb.Data_MstPaymentBalance[i].C05_ロゴ画像);
                            var ict = new FarPoint.Win.Spread.CellType.ImageCellType();
                            ict.Style = FarPoint.Win.RenderStyle.Normal;
                            sheet.ColumnHeader.Cells[0, numColCount].CellType = ict;
                            sheet.ColumnHeader.Cells[0, numColCount].Value = Common.HighQualityImage(bmp, Def.SPR_AGGREGATE_COLUMN_WIDTH, Def.SPR_AGGREGATE_HEADER_HEIGHT);
                        }
                    }

                    sheet.Columns[numColCount].Visible = true;
                    numColCount += 1;
                }

                // データ格納用の列
                sheet.Columns["金額"].Visible = false;

                sheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("リスト初期化に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

        /// <summary>
        /// 指定日までの残高を取得します。
        /// </summary>
        /// <param name="dt">抽出開始日</param>
        private void GetBalance(DateTime dt)
        {
            // Row 0 of the balance sheet receives one balance per code pair. Pair i goes to column
            // BalanceColumnCount + i, matching the order InitSpreadBalance used to add the
            // columns. The date is passed as a "yyyy/MM/dd" string.
            var blnResult = false;
            try
            {
                // 残高を取得して合計残高を表示
                var db = new DatabaseAccess();
                var sheet = this.sprBalance.ActiveSheet;
                for (var i = 0; i <= (PaymentMethodCode.Count() - 1); i++)
                {
                    var intTotalBalance = db.GetBalance(dt.ToString("yyyy/MM/dd"), 0, PaymentMethodCode[i], PaymentDetailCode[i], ref blnResult);
                    sheet.Cells[0, BalanceColumnCount + i].Value = intTotalBalance;
                }

                // 罫線
                var blnFirst = true;
                for (var i = 0; i <= (sheet.Columns.Count - 1); i++)
                {
                    if (sheet.Columns[i].Visible)
                    {
                        if (blnFirst)
                        {
                            sheet.ColumnHeader.Cells[0, i].Border = new FarPoint.Win.LineBorder(Color.Black, 1, true, true, true, false);
                            sheet.Cells[0, i].Border = new FarPoint.Win.LineBorder(Color.Black, 1, true, true, true, true);
                            blnFirst = false;
                        }
                        else
                        {
                            sheet.ColumnHeader.Cells[0, i].Border = new FarPoint.Win.LineBorder(Color.Black, 1, false, true, true, false);
                            sheet.Cells[0, i].Border = new FarPoint.Win.LineBorder(Color.Black, 1, false, true, true, true);
                        }
                    }
                }

                sheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}の取得に失敗しました。", "残高");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}の取得に失敗しました。", "残高");
            }
        }

        /// <summary>
        /// 選択行の上の行が同じ日付かどうか
        /// </summary>
        private object CanMoveUp()
        {
            // Returns a boxed bool that callers convert with Conversions.ToBoolean. On row 0 the
            // && short-circuits, so row -1 is never read. The hidden 日付 values are compared with
            // binary text comparison, which means a row can only be moved among the rows of its
            // own date.
            object functionReturnValue = null;

            var sheet = this.sprMain.ActiveSheet;
            if (sheet.ActiveRowIndex > 0 && Operators.ConditionalCompareObjectEqual(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["日付"].Index].Value, sheet.Cells[sheet.ActiveRowIndex - 1, sheet.Columns["日付"].Index].Value, false))
            {
                functionReturnValue = true;
            }
            else
            {
                functionReturnValue = false;
            }

            sheet = null;
            return functionReturnValue;
        }

        /// <summary>
        /// 選択行の下の行が同じ日付かどうか
        /// </summary>
        private object CanMoveDown()
        {
            object functionReturnValue = null;

            var sheet = this.sprMain.ActiveSheet;
            // The last row returns false without reading past the end, by the same short-circuit
            // as CanMoveUp.
            if (sheet.ActiveRowIndex < sheet.Rows.Count - 1 && Operators.ConditionalCompareObjectEqual(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["日付"].Index].Value, sheet.Cells[sheet.ActiveRowIndex + 1, sheet.Columns["日付"].Index].Value, false))
            {
                functionReturnValue = true;
            }
            else
            {
                functionReturnValue = false;
            }

            sheet = null;
            return functionReturnValue;
        }

        /// <summary>
        /// 指定した行を選択状態にする
        /// </summary>
        private void SetRowSelector(string Hiduke, int HeaderNo)
        {
            // Scans every row for a match on both the hidden date and the header number. Then it
            // makes that row the active cell at column 0, adds a one-row selection there and runs
            // the selection-changed handler directly, because changing the selection in code is
            // not relied on to raise it. The loop does not stop at a match, so if several rows
            // matched, the last one would end up active.
            var sheet = this.sprMain.ActiveSheet;
            for (var i = 0; i <= (sheet.Rows.Count - 1); i++)
            {
                if (Operators.ConditionalCompareObjectEqual(sheet.Cells[i, sheet.Columns["日付"].Index].Value, Hiduke, false) && Operators.ConditionalCompareObjectEqual(sheet.Cells[i, sheet.Columns["ヘッダ番号"].Index].Value, HeaderNo, false))
                {
                    var sprTemp = this.sprMain;
                    SpreadUtil.SetActiveCell(ref sprTemp, i, 0);
                    this.sprMain = sprTemp;
                    sheet.AddSelection(i, -1, 1, -1);
                    this.sprMain_SelectionChanged(this.sprMain, null);
                }
            }

            sheet = null;
        }

        /// <summary>
        /// 検索条件開閉で変わる位置修正
        /// </summary>
        private void SetSpreadPosition()
        {
            // The grid starts 2 pixels below the search panel, and 97 pixels are kept free below
            // it. For example, a form Height of 700 with pnlBase 60 and pnlSearch 150 gives a grid
            // height of 700 - 60 - 150 - 97 = 393. The up button is aligned with the grid's top,
            // and the down button sits 6 pixels below the up button.
            var intBottom = 97;
            this.sprMain.Top = this.pnlSearch.Top + this.pnlSearch.Height + 2;
            this.sprMain.Height = this.Height - this.pnlBase.Height - this.pnlSearch.Height - intBottom;
            this.btnUp.Top = this.sprMain.Top;
            this.btnDown.Top = this.btnUp.Top + this.btnUp.Height + 6;
        }

        #endregion

        #region フォームイベント

        /// <summary>
        /// The order of steps matters: the combos are filled before ClearControls sets them to 0
        /// and before GetAppSettings restores saved selections. The balance columns are built
        /// before the first search, because GetBalance writes into them.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            // Both menu items are hidden as soon as the form loads.
            this.tsMenuItemDeleteSetting.Visible = false;
            this.tsMenuItemOpenPhoto.Visible = false;

            // タイトルの表記
            this.Text = AccountManager.My.MyProject.Application.Info.ProductName;

            // 日付
            this.dtDateFrom.AlternateText.DisplayNull.Text = "指定なし";
            this.dtDateFrom.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;
            this.dtDateTo.AlternateText.DisplayNull.Text = "指定なし";
            this.dtDateTo.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;

            // コンボボックス
            {
                var withBlock = this.cboShubetsu;
                Common.CreateComboBoxShubetsu(ref withBlock);
            }

            {
                var withBlock1 = this.cboShop;
                Common.CreateComboBoxShop(ref withBlock1);
            }

            {
                var withBlock2 = this.cboPaymentMethod;
                Common.CreateComboBoxPaymentMethod(ref withBlock2, "すべて");
            }

            {
                var withBlock3 = this.cboImageCondition;
                Common.CreateComboBoxImageCondition(ref withBlock3);
            }

            // 日付範囲
            this.dtBase.Value = DateAndTime.Today;
            this.dtDateFrom.Value = DateAndTime.Today.AddMonths(-1);
            this.dtDateTo.Value = DateAndTime.Today;
            // This click runs with the default month-back range, before the saved settings are
            // read. The switch below clicks the button for the saved range afterwards.
            this.btnDateAllPeriod.PerformClick();

            // 検索条件コントロールの値を破棄
            this.ClearControls();

            // アプリケーション設定の値を読み込み
            this.GetAppSettings();

            // 合計行を見えないように
            this.sprBalance.ActiveSheet.Rows.Count = 1;
            {
                // The balance sheet keeps exactly one row, row 0, which is the only row GetBalance
                // fills and draws borders around.
                var withBlock4 = this.sprBalance;
                SpreadUtil.SetRowHeight(ref withBlock4, 0);
                this.sprBalance = withBlock4;
            }

            // スプレッド
            this.InitSpread();
            this.InitSpreadBalance();
            {
                var withBlock5 = this.sprMain;
                Common.InitSpreadMain(ref withBlock5);
            }

            {
                var withBlock6 = this.sprBalance;
                Common.InitSpreadBalance(ref withBlock6, FarPoint.Win.Spread.OperationMode.RowMode); // 行選択モードにしないと印刷時に列選択外の列が出力されない
                this.sprBalance = withBlock6;
            }

            // 日付範囲によって検索ボタンをクリック
            switch (this.SearchDateIndex)
            {
                case Def.日付範囲.本日:
                    {
                        this.btnDateToday.PerformClick();
                        break;
                    }

                case Def.日付範囲.当月:
                    {
                        this.btnDateThisMonth.PerformClick();
                        break;
                    }

                case Def.日付範囲.当年:
                    {
                        this.btnDateThisYear.PerformClick();
                        break;
                    }

                case Def.日付範囲.全期間:
                    {
                        this.btnDateAllPeriod.PerformClick();
                        break;
                    }

                case Def.日付範囲.指定期間:
                    {
                        this.btnDatePeriod.PerformClick();
                        break;
                    }

                case Def.日付範囲.最近30日:
                    {
                        this.btnDateLast30.PerformClick();
                        break;
                    }
            }

            // 検索条件開閉で変わる位置修正
            this.SetSpreadPosition();

            // ステータス欄
            this.tsLabelCount.Text = Common.DispKensu(0);
            this.tsLabelImageCount.Text = Common.DispImageKensu(0);
            // Runs the first search once layout and the status labels are ready, so the grid and
            // the balances are filled as soon as the form opens.
            this.btnSearch.PerformClick();

            // フォーカス
            this.ActiveControl = this.txtAll;
        }

        /// <summary>
        /// Settings are saved on every close. The close is never cancelled, even when saving fails.
        /// </summary>
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            // アプリケーション設定の値を保存
            SaveAppSettings();
        }

        /// <summary>
        /// F3 starts a search.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            {
                var withBlock = e;
                switch (withBlock.KeyCode)
                {
                    case Keys.F3:
                        {
                            this.btnSearch.Focus();
                            // Moving focus first and calling DoEvents lets the pending window
                            // messages from the focus change be processed before the search
                            // starts.
                            Application.DoEvents();
                            this.btnSearch.PerformClick();
                            break;
                        }
                }
            }
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skipped while minimized so that the layout isn't recalculated from the minimized
            // window's size.
            if (this.WindowState != FormWindowState.Minimized)
            {
                // 検索条件コントロールの位置調整
                // 日付
                ControlUtil.PositioningSearchControls(this.pnlDate.Left, this.btnSearch, false, this.pnlDate, (Label)null, new Control[] { this.pnlPeriod });

                // 全般
                Control PR = this.pnlPeriod;
                if (!this.pnlPeriod.Visible)
                    PR = this.pnlDate;
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, true, PR, this.lblTitleAll, new Control[] { this.txtAll });

                // 種別
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, false, this.txtAll, this.lblTitleShubetsu, new Control[] { this.cboShubetsu });

                // 支払方法
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, false, this.cboShubetsu, this.lblTitlePaymentMethod, new Control[] { this.cboPaymentMethod, this.cboPaymentDetail });

                // 取引先店舗番号
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, false, this.cboPaymentDetail, this.lblTitleShop, new Control[] { this.cboShop, this.cboShopDetail });

                // 備考
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, false, this.cboShopDetail, this.lblTitleRemarks, new Control[] { this.txtRemarks, this.pnlRemarks });

                // 画像
                ControlUtil.PositioningSearchControls(this.lblTitleDate.Left, this.btnClear, false, this.pnlRemarks, this.lblTitleImage, new Control[] { this.cboImageCondition });

                // 検索条件開閉で変わる位置修正
                var intBottom = this.cboImageCondition.Top + this.cboImageCondition.Height + 12;
                this.pnlSearch.Height = intBottom;
                this.SetSpreadPosition();
            }
        }

        #endregion

        #region コントロールイベント

        private void btnToday_Click(object sender, EventArgs e)
        {
            try
            {
                // 基準日に本日設定
                this.dtBase.Value = DateAndTime.Today;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Does nothing when the base date is empty. An exception, such as stepping below
        /// DateTime.MinValue, is swallowed without any message.
        /// </summary>
        private void btnDayPrev_Click(object sender, EventArgs e)
        {
            try
            {
                var withBlock = this.dtBase;
                if (!Equals(withBlock.Value, null))
                {
                    withBlock.Value = withBlock.Value.Value.AddDays(-1);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves the base date one day forward, using the same empty-date and exception rules as
        /// btnDayPrev_Click.
        /// </summary>
        private void btnDayNext_Click(object sender, EventArgs e)
        {
            try
            {
                var withBlock = this.dtBase;
                if (!Equals(withBlock.Value, null))
                {
                    withBlock.Value = withBlock.Value.Value.AddDays(1);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// ShowDialog blocks until the progress form, given the header-search process number,
        /// closes. Only after that are the balances refreshed.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                var frmChild = new frmProgress();
                frmChild.Owner = this;
                frmChild.ProcNo = frmProgress.処理.出納ヘッダ検索;
                frmChild.ShowDialog();
                DateTime dt;
                // Balances are taken as of the base date, not the search range. If the base date
                // is empty, reading .Value throws, and the catch reports a failed search.
                if (DateTime.TryParse(Conversions.ToString(this.dtBase.Value.Value), out dt))
                {
                    this.GetBalance(dt);
                }

                // スプレッドにフォーカス
                this.sprMain.Focus();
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
            // 検索条件コントロールの値を破棄
            this.ClearControls();
        }

        /// <summary>
        /// The main form is hidden while the entry dialog is open and shown again afterwards. Only
        /// a Yes result triggers a fresh search and the reselection of the row identified by the
        /// dialog's HeaderDate and HeaderNo.
        /// </summary>
        private void btnInOut_Click(object sender, EventArgs e)
        {
            try
            {
                var cfrm = new frmInputInOut();
                cfrm.SetForm(new FarPoint.Win.Spread.RalraNo[] { cfrm.sprAmount });
                cfrm.BaseDate = this.dtBase.Value;
                this.Hide();
                var DrRtn = cfrm.ShowDialog();
                cfrm.Dispose();
                this.Show();
                if (DrRtn == DialogResult.Yes)
                {
                    this.btnSearch.PerformClick();
                    this.SetRowSelector(cfrm.HeaderDate, cfrm.HeaderNo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void btnPurchase_Click(object sender, EventArgs e)
        {
            try
            {
                var cfrm = new frmInputPurchase();
                cfrm.SetForm(new FarPoint.Win.Spread.RalraNo[] { cfrm.sprPayment, cfrm.sprDetail });
                cfrm.BaseDate = this.dtBase.Value;
                this.Hide();
                var DrRtn = cfrm.ShowDialog();
                cfrm.Dispose();
                this.Show();
                if (DrRtn == DialogResult.Yes)
                {
                    this.btnSearch.PerformClick();
                    this.SetRowSelector(cfrm.HeaderDate, cfrm.HeaderNo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Unlike the in/out and purchase entries, this dialog is given no spreads, and the main
        /// form stays visible behind it.
        /// </summary>
        private void btnBalance_Click(object sender, EventArgs e)
        {
            try
            {
                var cfrm = new frmInputBalance();
                cfrm.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
                cfrm.BaseDate = this.dtBase.Value;
                var DrRtn = cfrm.ShowDialog();
                cfrm.Dispose();
                if (DrRtn == DialogResult.Yes)
                {
                    this.btnSearch.PerformClick();
                    this.SetRowSelector(cfrm.HeaderDate, cfrm.HeaderNo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void btnCharge_Click(object sender, EventArgs e)
        {
            try
            {
                var cfrm = new frmInputCharge();
                cfrm.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
                cfrm.BaseDate = this.dtBase.Value;
                var DrRtn = cfrm.ShowDialog();
                cfrm.Dispose();
                if (DrRtn == DialogResult.Yes)
                {
                    this.btnSearch.PerformClick();
                    this.SetRowSelector(cfrm.HeaderDate, cfrm.HeaderNo);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Moves the selected record one place up within its date. The header numbers are swapped
        /// in the database first, and then the image files are renamed in three steps through a
        /// temporary location so the two records' files never share a number at once. For example,
        /// with current number 3 and number 2 above: images of 3 go to temp, images of 2 are
        /// renamed to 3, and the temp images become 2.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                var sheet = this.sprMain.ActiveSheet;
                if (Conversions.ToBoolean(this.CanMoveUp()))
                {
                    var intRow = sheet.ActiveRowIndex;
                    var strHizuke = Conversions.ToString(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["日付"].Index].Value);

                    var intCurrentHeaderNo = Conversions.ToInteger(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["ヘッダ番号"].Index].Value);
                    var intTargetHeaderNo = Conversions.ToInteger(sheet.Cells[sheet.ActiveRowIndex - 1, sheet.Columns["ヘッダ番号"].Index].Value);

                    var cDb = new DatabaseAccess();
                    // 現在と移動先の行を入れ替える
                    cDb.ChangeAccountHeaderNo(strHizuke, intCurrentHeaderNo, intTargetHeaderNo);

                    // 結果、intTargetHeaderNoが移動したので先にintTargetHeaderNoの画像を一時ディレクトリ名を付けて移動する
                    Common.RenameImageFiles(strHizuke, intCurrentHeaderNo, "", 0);

                    // 次に、intCurrentHeaderNoの画像をintTargetHeaderNoの番号に切り替えて決める
                    Common.RenameImageFiles(strHizuke, intTargetHeaderNo, strHizuke, intCurrentHeaderNo);

                    // 一時保存したものを番号変更して画像のあった一時ディレクトリから移動する
                    Common.MoveFromTempDirImageFiles(strHizuke, intCurrentHeaderNo, strHizuke, intTargetHeaderNo);
                    // The grid is reloaded so it reflects the swapped numbers before the row at
                    // intRow - 1, where the moved record now sits, is made active.
                    this.btnSearch.PerformClick();

                    // ひとつ上の行を選択状態にする
                    var sprTemp = this.sprMain;
                    SpreadUtil.SetActiveCell(ref sprTemp, intRow - 1, sheet.ActiveColumnIndex);
                    this.sprMain = sprTemp;
                    sheet.AddSelection(intRow - 1, -1, 1, -1);
                    // The selection colour is painted from the ヘッダ番号 column through the last
                    // column of the row.
                    sheet.Cells[intRow - 1, sheet.Columns["ヘッダ番号"].Index, intRow - 1, sheet.Columns.Count - 1].BackColor = SpreadUtil.SelectionBackColor;
                    this.sprMain_SelectionChanged(this.sprMain, null);
                }

                sheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        /// <summary>
        /// Mirrors btnUp_Click for the row below. For example, with current number 3 and number 4
        /// below: images of 3 go to temp, images of 4 are renamed to 3, and the temp images become
        /// 4.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                var sheet = this.sprMain.ActiveSheet;
                if (Conversions.ToBoolean(this.CanMoveDown()))
                {
                    var intRow = sheet.ActiveRowIndex;
                    var strHizuke = Conversions.ToString(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["日付"].Index].Value);
                    var intCurrentHeaderNo = Conversions.ToInteger(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["ヘッダ番号"].Index].Value);
                    var intTargetHeaderNo = Conversions.ToInteger(sheet.Cells[sheet.ActiveRowIndex + 1, sheet.Columns["ヘッダ番号"].Index].Value);
                    var cDb = new DatabaseAccess();
                    // 現在と移動先の行を入れ替える
                    cDb.ChangeAccountHeaderNo(strHizuke, intCurrentHeaderNo, intTargetHeaderNo);

                    // 結果、intTargetHeaderNoが移動したので先にintTargetHeaderNoの画像を一時ディレクトリ名を付けて移動する
                    Common.RenameImageFiles(strHizuke, intCurrentHeaderNo, "", 0);

                    // 次に、intCurrentHeaderNoの画像をintTargetHeaderNoの番号に切り替えて決める
                    Common.RenameImageFiles(strHizuke, intTargetHeaderNo, strHizuke, intCurrentHeaderNo);

                    // 一時保存したものを番号変更して画像のあった一時ディレクトリから移動する
                    Common.MoveFromTempDirImageFiles(strHizuke, intCurrentHeaderNo, strHizuke, intTargetHeaderNo);
                    // The grid is reloaded before the row at intRow + 1, now holding the moved
                    // record, is activated, selected and painted.
                    this.btnSearch.PerformClick();

                    // ひとつ下の行を選択状態にする
                    var sprTemp = this.sprMain;
                    SpreadUtil.SetActiveCell(ref sprTemp, intRow + 1, sheet.ActiveColumnIndex);
                    this.sprMain = sprTemp;
                    sheet.AddSelection(intRow + 1, -1, 1, -1);
                    sheet.Cells[intRow + 1, sheet.Columns["ヘッダ番号"].Index, intRow + 1, sheet.Columns.Count - 1].BackColor = SpreadUtil.SelectionBackColor;
                    this.sprMain_SelectionChanged(this.sprMain, null);
                }

                sheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        #endregion
    }
}
