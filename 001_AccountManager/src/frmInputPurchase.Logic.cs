/*
 * Edits one purchase record: a header with shop, store and remarks, a grid of item rows (category
 * codes, unit price, quantity, tax and their own set of images), a grid of payment rows and eight
 * header images. Input fields feed the grids through the add and edit buttons, and selecting a
 * grid row copies that row back into the fields. CalcSum keeps the item and payment totals, which
 * set the default payment amount and are written into the header. Form_Load builds the lists and
 * then either starts a new record or calls LoadAccount. Save turns the grids into header, item and
 * payment arrays, writes them, rewrites the image files under the saved date and number, and
 * closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
    /// 購入の入力画面。購入先と備考、品名ごとの明細（分類・単価・数量・消費税）と明細ごとの画像、
    /// 支払方法ごとの支払、最大 8 枚の画像を 1 件の出納として保存します。
    /// </summary>
    public partial class frmInputPurchase : BaseForm
    {
        /// <summary>
        /// 品名サジェストの分類コード（SuggestHinmei と同じ並び）
        /// </summary>
        private struct StrucSuggestHinmeiCode
        {
            /// <summary>
            /// The three codes come from the last row returned for one item name, so a name bought
            /// under different categories suggests its most recent one; 0 means no category was
            /// chosen.
            /// </summary>
            public int DaiBunrui;
            public int ChuBunrui;
            public int ShoBunrui;
        }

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
        /// 明細の税込金額の合計
        /// </summary>
        private int SumDetail { get; set; }

        /// <summary>
        /// 支払の金額の合計
        /// </summary>
        private int SumPayment { get; set; }

        /// <summary>
        /// 保存したかどうか（閉じる時に DialogResult.Yes を返す）
        /// </summary>
        private bool SaveFlag { get; set; }

        #endregion

        #region メソッド

        // 明細入力欄のクリア（消費税は購入先の既定）
        private void ClearDetailControls()
        {
            // Setting the top category to 0 also lets its change handler rebuild the middle list
            // and reset it to 0. The quantity starts at 1, so a typed unit price alone gives an
            // amount. The tax-included amount is zeroed after the tax is chosen, which overwrites
            // anything the tax change recalculated.
            this.txtHinmei.Clear();
            this.cboDaiBunrui.SelectedValue = 0;
            this.numUnitPrice.Value = 0;
            this.numQuantity.Value = 1;
            this.numAmount.Value = 0;
            this.SetDefaultTax();
            this.numTaxIn.Value = 0;
            this.txtDetailRemarks.Clear();
        }

        // 支払入力欄のクリア（金額は明細合計の残り）
        private void ClearPaymentControls()
        {
            // The first payment method is the default; an empty list gets -1 instead of an
            // out-of-range index.
            this.cboPaymentMethod.SelectedIndex = this.cboPaymentMethod.Items.Count > 0 ? 0 : -1;
            // The suggested amount is whatever is still unpaid, for example items 1,500 and
            // payments 1,000 give 500; overpaying gives 0 rather than a negative amount.
            this.numAmountPayment.Value = Math.Max(0, this.SumDetail - this.SumPayment);
            this.txtPaymentRemarks.Clear();
        }

        // 購入先の既定の消費税を選ぶ（購入先が選ばれていなければ先頭）
        private void SetDefaultTax()
        {
            // SubItems[3] of a shop item is used as a tax code, so a shop whose row has no fourth
            // column leaves the tax choice as it is.
            var shop = this.cboShop.SelectedItem;
            if (shop != null && shop.SubItems.Count > 3)
            {
                this.cboTax.SelectedValue = shop.SubItems[3].Value;
            }
            // This covers no shop, a shop without a tax column, and a shop whose tax code is not
            // in the tax list; in each case the first tax is taken.
            if (this.cboTax.SelectedIndex < 0 && this.cboTax.Items.Count > 0)
            {
                this.cboTax.SelectedIndex = 0;
            }
        }

        // 金額 = 単価 × 数量、税込金額 = 金額 × (1 + 税率)（1 円未満切り捨て）
        private void CalcAmount(bool FromUnitPrice)
        {
            // True when the unit price or quantity changed, so the amount is rebuilt from them.
            // False when the amount or the tax was edited directly, so the typed amount is kept
            // and only the tax-included amount changes.
            if (FromUnitPrice)
            {
                // An empty unit price or quantity counts as 0, which makes the amount 0 rather
                // than failing.
                decimal amount = (this.numUnitPrice.Value ?? 0) * (this.numQuantity.Value ?? 0);
                this.numAmount.Value = Math.Floor(amount);
            }
            // With no tax selected the rate stays 0 and the tax-included amount equals the amount.
            decimal rate = 0;
            var tax = this.cboTax.SelectedItem;
            if (tax != null)
            {
                // SubItems[3] of a tax item is the rate as a fraction, since it is added to 1
                // below.
                rate = Conversions.ToDecimal(tax.SubItems[3].Value);
            }
            // For example, unit price 198 × quantity 3 = 594, and at rate 0.08 gives 594 × 1.08 =
            // 641.52, floored to 641.
            this.numTaxIn.Value = Math.Floor((this.numAmount.Value ?? 0) * (1 + rate));
        }

        // 明細入力欄のチェック
        private bool ValidateDetailControls()
        {
            // Only the item name and the tax are required. The other fields always hold a value
            // from ClearDetailControls, and SetDetailRow reads the selected tax item, so it must
            // not run without a tax.
            if (!ControlUtil.ValidateRequired(this.txtHinmei, this.lblTitleHinmei.Text))
            {
                return false;
            }
            if (!ControlUtil.ValidateRequired(this.cboTax, this.lblTitleTax.Text))
            {
                return false;
            }
            return true;
        }

        // 支払入力欄のチェック
        private bool ValidatePaymentControls()
        {
            if (!ControlUtil.ValidateRequired(this.cboPaymentMethod, this.lblTitlePaymentMethod.Text))
            {
                return false;
            }
            // A payment of 0 is accepted; only an empty amount is refused.
            if (this.numAmountPayment.Value == null)
            {
                MessageBx.ShowWarning("{0}を入力して下さい。", this.lblTitleAmountPayment.Text);
                this.numAmountPayment.Focus();
                return false;
            }
            return true;
        }

        // 明細入力欄の内容を一覧の行に書き込む
        private void SetDetailRow(int Row)
        {
            // Cells are found by column label, so renaming a grid column breaks every lookup in
            // this form. Callers run ValidateDetailControls first because the tax item's sub-items
            // are read unguarded.
            var sheet = this.sprDetail.ActiveSheet;
            sheet.Cells[Row, sheet.Columns["品名"].Index].Value = this.txtHinmei.Text.Trim();
            SetBunrui(sheet, Row, "大分類", this.cboDaiBunrui);
            SetBunrui(sheet, Row, "中分類", this.cboChuBunrui);
            SetBunrui(sheet, Row, "小分類", this.cboShoBunrui);
            // The quantity is stored as a float so fractional quantities such as 1.5 survive,
            // while prices and amounts become whole yen.
            sheet.Cells[Row, sheet.Columns["単価"].Index].Value = Convert.ToInt32(this.numUnitPrice.Value ?? 0);
            sheet.Cells[Row, sheet.Columns["数量"].Index].Value = Convert.ToSingle(this.numQuantity.Value ?? 0);
            sheet.Cells[Row, sheet.Columns["金額"].Index].Value = Convert.ToInt32(this.numAmount.Value ?? 0);
            sheet.Cells[Row, sheet.Columns["消費税コード"].Index].Value = this.cboTax.SelectedValue;
            sheet.Cells[Row, sheet.Columns["消費税名"].Index].Value = this.cboTax.SelectedItem.SubItems[2].Value;
            // The tax name and rate are copied into the row, so a later change to the tax list
            // doesn't alter rows already entered and Save needs no lookup.
            sheet.Cells[Row, sheet.Columns["税率"].Index].Value = this.cboTax.SelectedItem.SubItems[3].Value;
            sheet.Cells[Row, sheet.Columns["税込金額"].Index].Value = Convert.ToInt32(this.numTaxIn.Value ?? 0);
            sheet.Cells[Row, sheet.Columns["備考"].Index].Value = this.txtDetailRemarks.Text.Trim();
            sheet = null;
        }

        // 分類のコードと名称（「すべて」＝ 0 は分類なし）
        private static void SetBunrui(FarPoint.Win.Spread.SheetView Sheet, int Row, string Name, GcComboBox Cbo)
        {
            // An empty selection converts to 0 and is written as "no category".
            int code = Conversions.ToInteger(Cbo.SelectedValue);
            Sheet.Cells[Row, Sheet.Columns[Name + "コード"].Index].Value = code;
            // For example, code 0 (the "all" entry) stores an empty name, while code 12 stores the
            // display name from SubItems[2] of the selected item.
            Sheet.Cells[Row, Sheet.Columns[Name + "名"].Index].Value = code > 0 ? Cbo.SelectedItem.SubItems[2].Value : "";
        }

        // 支払入力欄の内容を一覧の行に書き込む
        private void SetPaymentRow(int Row)
        {
            var sheet = this.sprPayment.ActiveSheet;
            sheet.Cells[Row, sheet.Columns["支払方法コード"].Index].Value = this.cboPaymentMethod.SelectedValue;
            sheet.Cells[Row, sheet.Columns["支払方法名"].Index].Value = this.cboPaymentMethod.SelectedItem.SubItems[2].Value;
            // The detail combo is hidden when a payment method has no details, so a hidden or
            // empty detail is stored as code 0 with no name.
            if (this.cboPaymentDetail.Visible && this.cboPaymentDetail.SelectedItem != null)
            {
                sheet.Cells[Row, sheet.Columns["支払方法詳細コード"].Index].Value = this.cboPaymentDetail.SelectedValue;
                sheet.Cells[Row, sheet.Columns["支払方法詳細名"].Index].Value = this.cboPaymentDetail.SelectedItem.SubItems[2].Value;
            }
            else
            {
                sheet.Cells[Row, sheet.Columns["支払方法詳細コード"].Index].Value = 0;
                sheet.Cells[Row, sheet.Columns["支払方法詳細名"].Index].Value = "";
            }
            sheet.Cells[Row, sheet.Columns["金額"].Index].Value = Convert.ToInt32(this.numAmountPayment.Value ?? 0);
            sheet.Cells[Row, sheet.Columns["備考"].Index].Value = this.txtPaymentRemarks.Text.Trim();
            sheet = null;
        }

        // 明細合計と支払合計を計算して表示
        private void CalcSum()
        {
            // Empty cells convert to 0, so a row without an amount adds nothing instead of
            // failing.
            var sheet = this.sprDetail.ActiveSheet;
            int sum = 0;
            for (int r = 0; r <= sheet.Rows.Count - 1; r++)
            {
                sum += Conversions.ToInteger(sheet.Cells[r, sheet.Columns["税込金額"].Index].Value);
            }
            this.SumDetail = sum;
            sheet = this.sprPayment.ActiveSheet;
            sum = 0;
            for (int r = 0; r <= sheet.Rows.Count - 1; r++)
            {
                sum += Conversions.ToInteger(sheet.Cells[r, sheet.Columns["金額"].Index].Value);
            }
            this.SumPayment = sum;
            sheet = null;
            // For example, 12345 is shown as "12,345円".
            this.lblSumDetail.Text = this.SumDetail.ToString("#,##0") + "円";
            this.lblSumPayment.Text = this.SumPayment.ToString("#,##0") + "円";
            // 合わない時は支払合計を色付け
            this.lblSumPayment.BackColor = this.SumDetail == this.SumPayment ? Color.Transparent : Def.COLOR_NOT_MATCH;
        }

        // 品名のサジェストを作る（同じ品名は最後の分類）
        private void CreateSuggestHinmei()
        {
            // If loading fails the previous suggestion arrays are kept; txtHinmei_Leave checks for
            // null in case they were never built.
            try
            {
                var da = new DatabaseAccess();
                da.GetSuggestHinmei();
                var names = new List<string>();
                var codes = new List<StrucSuggestHinmeiCode>();
                foreach (var detail in da.Data_AccountDetail)
                {
                    var code = new StrucSuggestHinmeiCode { DaiBunrui = detail.C05_大分類コード, ChuBunrui = detail.C07_中分類コード, ShoBunrui = detail.C09_小分類コード };
                    // Linear search over the names gathered so far. A repeated name keeps its
                    // first position but takes the codes of the later row, so the last row
                    // returned decides the categories.
                    int index = names.IndexOf(detail.C04_品名);
                    if (index < 0)
                    {
                        names.Add(detail.C04_品名);
                        codes.Add(code);
                    }
                    else
                    {
                        codes[index] = code;
                    }
                }
                // The two arrays are parallel: SuggestHinmeiCode[i] holds the categories of
                // SuggestHinmei[i], which txtHinmei_Leave relies on.
                this.SuggestHinmei = names.ToArray();
                this.SuggestHinmeiCode = codes.ToArray();
                this.txtHinmei.AutoCompleteCustomSource.Clear();
                this.txtHinmei.AutoCompleteCustomSource.AddRange(this.SuggestHinmei);
                this.txtHinmei.AutoCompleteSource = AutoCompleteSource.CustomSource;
                this.txtHinmei.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("サジェストリストの作成に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("サジェストリストの作成に失敗しました。");
            }
        }

        // 保存した出納を読み込む
        private void LoadAccount()
        {
            // Fills the form from the stored record keyed by HeaderDate and HeaderNo, which the
            // caller sets before the form loads.
            var da = new DatabaseAccess();
            da.SetParameter("@日付", this.HeaderDate);
            da.SetParameter("@ヘッダ番号", this.HeaderNo);
            da.GetAccountHeader("WHERE 日付 = @日付 AND ヘッダ番号 = @ヘッダ番号");
            // With no header found the fields stay as Form_Load cleared them, and the item and
            // payment grids stay empty.
            if (da.Data_AccountHeader.Count() == 0)
            {
                return;
            }
            this.dtDate.Value = Conversions.ToDate(da.Data_AccountHeader[0].C01_日付);
            // The shop is restored by its text, and the Leave handler is called directly to select
            // the matching shop and build the store suggestions.
            this.cboShop.Text = da.Data_AccountHeader[0].C04_ショップ名;
            this.cboShop_Leave(this.cboShop, EventArgs.Empty);
            // The store is set after the shop because selecting a shop clears the store text in
            // cboShop_SelectedIndexChanged.
            this.cboShopDetail.Text = da.Data_AccountHeader[0].C05_店舗名;
            this.txtRemarks.Text = da.Data_AccountHeader[0].C10_備考;

            // 明細
            da.SetParameter("@日付", this.HeaderDate);
            da.SetParameter("@ヘッダ番号", this.HeaderNo);
            da.GetAccountDetail("WHERE 出納明細.日付 = @日付 AND 出納明細.ヘッダ番号 = @ヘッダ番号 ORDER BY 出納明細.明細番号");
            var sheet = this.sprDetail.ActiveSheet;
            // The row count is set first so that every index written below exists.
            sheet.Rows.Count = da.Data_AccountDetail.Count();
            for (int i = 0; i <= da.Data_AccountDetail.Count() - 1; i++)
            {
                var detail = da.Data_AccountDetail[i];
                // The stored item number is shown as loaded; Save numbers the rows again by their
                // order.
                sheet.Cells[i, sheet.Columns["明細番号"].Index].Value = detail.C03_明細番号;
                sheet.Cells[i, sheet.Columns["品名"].Index].Value = detail.C04_品名;
                sheet.Cells[i, sheet.Columns["大分類コード"].Index].Value = detail.C05_大分類コード;
                sheet.Cells[i, sheet.Columns["大分類名"].Index].Value = detail.C06_大分類名;
                sheet.Cells[i, sheet.Columns["中分類コード"].Index].Value = detail.C07_中分類コード;
                sheet.Cells[i, sheet.Columns["中分類名"].Index].Value = detail.C08_中分類名;
                sheet.Cells[i, sheet.Columns["小分類コード"].Index].Value = detail.C09_小分類コード;
                sheet.Cells[i, sheet.Columns["小分類名"].Index].Value = detail.C10_小分類名;
                sheet.Cells[i, sheet.Columns["単価"].Index].Value = detail.C11_単価;
                sheet.Cells[i, sheet.Columns["数量"].Index].Value = detail.C12_数量;
                sheet.Cells[i, sheet.Columns["金額"].Index].Value = detail.C13_金額;
                sheet.Cells[i, sheet.Columns["消費税コード"].Index].Value = detail.C14_消費税コード;
                sheet.Cells[i, sheet.Columns["消費税名"].Index].Value = detail.C15_消費税名;
                sheet.Cells[i, sheet.Columns["税率"].Index].Value = detail.C16_税率;
                sheet.Cells[i, sheet.Columns["税込金額"].Index].Value = detail.C17_税込金額;
                sheet.Cells[i, sheet.Columns["備考"].Index].Value = detail.C18_備考;
                var spr = this.sprDetail;
                // Row heights are adjusted after each row's cells are filled, since the text
                // decides the height.
                SpreadUtil.SetRowHeight(ref spr, i);
            }

            // 支払
            da.SetParameter("@日付", this.HeaderDate);
            da.SetParameter("@ヘッダ番号", this.HeaderNo);
            da.GetAccountAmount("WHERE 日付 = @日付 AND ヘッダ番号 = @ヘッダ番号 ORDER BY 金額番号");
            sheet = this.sprPayment.ActiveSheet;
            sheet.Rows.Count = da.Data_AccountAmount.Count();
            for (int i = 0; i <= da.Data_AccountAmount.Count() - 1; i++)
            {
                var amount = da.Data_AccountAmount[i];
                // Payment numbers are rebuilt as 1, 2, 3… in stored order instead of taking the
                // stored values.
                sheet.Cells[i, sheet.Columns["金額番号"].Index].Value = i + 1;
                sheet.Cells[i, sheet.Columns["支払方法コード"].Index].Value = amount.C05_支払方法コード;
                sheet.Cells[i, sheet.Columns["支払方法名"].Index].Value = amount.C06_支払方法名;
                sheet.Cells[i, sheet.Columns["支払方法詳細コード"].Index].Value = amount.C07_支払方法詳細コード;
                sheet.Cells[i, sheet.Columns["支払方法詳細名"].Index].Value = amount.C08_支払方法詳細名;
                sheet.Cells[i, sheet.Columns["金額"].Index].Value = amount.C09_金額;
                sheet.Cells[i, sheet.Columns["備考"].Index].Value = amount.C10_備考;
                // The confirmation flag is kept in a hidden column so that a normal save writes it
                // back unchanged.
                sheet.Cells[i, sheet.Columns["確認フラグ"].Index].Value = amount.C11_確認フラグ;
                var spr = this.sprPayment;
                SpreadUtil.SetRowHeight(ref spr, i);
            }
            sheet = null;

            // 画像（全体と明細ごと）
            var tab = this.tabImage;
            // Header images go into the tabs and picture boxes. Detail images go into the image
            // cells of the item rows filled above, so this must run after those rows exist.
            var pics = this.PictureMain;
            Common.GetImageFiles(ref tab, ref pics, this.HeaderDate, this.HeaderNo);
            var sprDetailTemp = this.sprDetail;
            Common.GetDetailImageFiles(ref sprDetailTemp, this.HeaderDate, this.HeaderNo);
        }

        /// <summary>
        /// 保存します。Copy が True の時は新しい出納として保存し、元の出納はそのまま残します。
        /// </summary>
        private void Save(bool Copy)
        {
            // The date check comes first because the date is part of the record key and is read
            // below without a null check.
            if (!ControlUtil.ValidateRequired(this.dtDate, this.lblTitleDate.Text))
            {
                return;
            }
            var sheet = this.sprDetail.ActiveSheet;
            // At least one item row is required; the payment grid may be empty.
            if (sheet.Rows.Count == 0)
            {
                MessageBx.ShowWarning("{0}を入力して下さい。", this.lblTitleHinmei.Text);
                this.txtHinmei.Focus();
                return;
            }

            try
            {
                // The date is saved as a "yyyy/MM/dd" string, for example 5 March becomes
                // ".../03/05", and together with the header number it keys header, item, payment
                // and image data.
                string date = this.dtDate.Value.Value.ToString("yyyy/MM/dd");
                // Header number 0 marks a new record, for a new entry as well as for a copy of an
                // existing one.
                int headerNo = Copy ? 0 : this.HeaderNo;
                var da = new DatabaseAccess();

                // 明細
                da.Data_AccountDetail = new DatabaseAccess.出納明細レイアウト[sheet.Rows.Count];
                for (int r = 0; r <= sheet.Rows.Count - 1; r++)
                {
                    da.Data_AccountDetail[r].C01_日付 = date;
                    da.Data_AccountDetail[r].C02_ヘッダ番号 = headerNo;
                    // Item numbers are rebuilt from the current row order, so rows moved or
                    // deleted in the grid are saved as 1, 2, 3… without gaps.
                    da.Data_AccountDetail[r].C03_明細番号 = r + 1;
                    da.Data_AccountDetail[r].C04_品名 = Conversions.ToString(sheet.Cells[r, sheet.Columns["品名"].Index].Value);
                    da.Data_AccountDetail[r].C05_大分類コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["大分類コード"].Index].Value);
                    da.Data_AccountDetail[r].C07_中分類コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["中分類コード"].Index].Value);
                    da.Data_AccountDetail[r].C09_小分類コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["小分類コード"].Index].Value);
                    da.Data_AccountDetail[r].C11_単価 = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["単価"].Index].Value);
                    da.Data_AccountDetail[r].C12_数量 = Conversions.ToSingle(sheet.Cells[r, sheet.Columns["数量"].Index].Value);
                    da.Data_AccountDetail[r].C13_金額 = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["金額"].Index].Value);
                    da.Data_AccountDetail[r].C14_消費税コード = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["消費税コード"].Index].Value);
                    da.Data_AccountDetail[r].C15_消費税名 = Conversions.ToString(sheet.Cells[r, sheet.Columns["消費税名"].Index].Value);
                    da.Data_AccountDetail[r].C16_税率 = Conversions.ToSingle(sheet.Cells[r, sheet.Columns["税率"].Index].Value);
                    da.Data_AccountDetail[r].C17_税込金額 = Conversions.ToInteger(sheet.Cells[r, sheet.Columns["税込金額"].Index].Value);
                    da.Data_AccountDetail[r].C18_備考 = Conversions.ToString(sheet.Cells[r, sheet.Columns["備考"].Index].Value);
                }

                // 支払（出金）
                var paySheet = this.sprPayment.ActiveSheet;
                da.Data_AccountAmount = new DatabaseAccess.出納金額レイアウト[paySheet.Rows.Count];
                for (int r = 0; r <= paySheet.Rows.Count - 1; r++)
                {
                    da.Data_AccountAmount[r].C01_日付 = date;
                    da.Data_AccountAmount[r].C02_ヘッダ番号 = headerNo;
                    da.Data_AccountAmount[r].C03_金額番号 = r + 1;
                    // Every payment row of a purchase is written as money paid out.
                    da.Data_AccountAmount[r].C04_入出金区分 = (int)Def.入出金区分.出金;
                    da.Data_AccountAmount[r].C05_支払方法コード = Conversions.ToInteger(paySheet.Cells[r, paySheet.Columns["支払方法コード"].Index].Value);
                    da.Data_AccountAmount[r].C07_支払方法詳細コード = Conversions.ToInteger(paySheet.Cells[r, paySheet.Columns["支払方法詳細コード"].Index].Value);
                    da.Data_AccountAmount[r].C09_金額 = Conversions.ToInteger(paySheet.Cells[r, paySheet.Columns["金額"].Index].Value);
                    da.Data_AccountAmount[r].C10_備考 = Conversions.ToString(paySheet.Cells[r, paySheet.Columns["備考"].Index].Value);
                    // A copy starts unconfirmed; a normal save keeps each row's existing flag.
                    da.Data_AccountAmount[r].C11_確認フラグ = Copy ? 0 : Conversions.ToInteger(paySheet.Cells[r, paySheet.Columns["確認フラグ"].Index].Value);
                }
                paySheet = null;

                // ヘッダ（支払方法は 1 行目）
                da.Data_AccountHeader = new DatabaseAccess.出納ヘッダレイアウト[1];
                da.Data_AccountHeader[0].C01_日付 = date;
                da.Data_AccountHeader[0].C02_ヘッダ番号 = headerNo;
                da.Data_AccountHeader[0].C03_種別 = (int)Def.出納ヘッダ種別.購入;
                da.Data_AccountHeader[0].C04_ショップ名 = this.cboShop.Text.Trim();
                da.Data_AccountHeader[0].C05_店舗名 = this.cboShopDetail.Text.Trim();
                // The header carries the first payment row's method and detail; with no payment
                // rows these header fields keep their defaults.
                if (da.Data_AccountAmount.Count() > 0)
                {
                    da.Data_AccountHeader[0].C06_支払方法コード = da.Data_AccountAmount[0].C05_支払方法コード;
                    da.Data_AccountHeader[0].C07_支払方法詳細コード = da.Data_AccountAmount[0].C07_支払方法詳細コード;
                }
                // The totals come from the last CalcSum and are saved even when they differ; only
                // the colour of the payment total warns about it.
                da.Data_AccountHeader[0].C08_明細合計 = this.SumDetail;
                da.Data_AccountHeader[0].C09_金額合計 = this.SumPayment;
                da.Data_AccountHeader[0].C10_備考 = this.txtRemarks.Text.Trim();

                // SetAccount is given the date the record was loaded under, or an empty string for
                // a copy.
                da.SetAccount(Copy ? "" : this.HeaderDate);

                // 新規・コピー、または日付を変えた時は、その日の最後の番号で登録されている
                string oldDate = this.HeaderDate;
                int oldNo = this.HeaderNo;
                // A new record, a copy or a moved date is written under a number found by
                // SetAccount, so it is read back as the highest number on the saved date. For
                // example, an edit of number 3 moved to a day that already holds numbers 1 and 2
                // is found as 3 on that day.
                if (headerNo == 0 || oldDate != date)
                {
                    headerNo = da.GetAccountHeaderMaxNo(date);
                }

                // 画像は画面の内容で作り直す（明細の並びが変わっても番号が合うように）
                if (!Copy && oldNo != 0)
                {
                    // Old image files are deleted only when an existing record is overwritten; a
                    // copy leaves the source record's files in place.
                    Common.DeleteImageFiles(oldDate, oldNo);
                }
                var pics = this.PictureMain;
                // Header images are written under the key just found, which may differ from the
                // old one when the date changed.
                Common.SaveImageFiles(ref pics, date, headerNo);
                for (int r = 0; r <= sheet.Rows.Count - 1; r++)
                {
                    // Each row's images are saved with r + 1 as the item number, matching the
                    // numbers written above, so images follow their rows after a reorder.
                    var images = sheet.Cells[r, sheet.Columns["画像"].Index].Value as Image[];
                    Common.SaveDetailImageFiles(ref images, date, headerNo, r + 1);
                }

                // The saved key is kept so that the caller can find the record after the form
                // closes.
                this.HeaderDate = date;
                this.HeaderNo = headerNo;
                this.SaveFlag = true;

                MessageBx.ShowInfomation("保存しました。");
                // Closing runs Form_Closing, which turns SaveFlag into DialogResult.Yes.
                this.Close();
            }
            catch (Exception ex)
            {
                // On failure the form stays open with its input, and HeaderDate, HeaderNo and
                // SaveFlag keep their previous values.
                Logger.WriteLog("保存に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("保存に失敗しました。");
            }
            sheet = null;
        }

        // 画像タブの文字色（画像があれば赤）
        private void SetImageTab(int Index)
        {
            // Whether a tab has an image is judged by the picture box's Tag, not its Image, so
            // code that fills or clears a box must keep Tag in step.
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

        // 選択中の明細の画像を明細画像に表示
        private void DispDetailImages()
        {
            // With no selected row, images stays null and every detail box is cleared.
            var sheet = this.sprDetail.ActiveSheet;
            Image[] images = null;
            if (sheet.GetSelections().Count() > 0 && sheet.Rows.Count > 0)
            {
                images = sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["画像"].Index].Value as Image[];
            }
            for (int i = 0; i <= this.PictureDetail.Count() - 1; i++)
            {
                var pb = this.PictureDetail[i];
                Common.SetPictureBoxImage(ref pb, images == null ? null : images[i]);
                // The background shows whether the detail image panel can be edited, which
                // btnEditDetail_EnabledChanged ties to having a selected row.
                pb.BackColor = this.pnlDetailImage.Enabled ? Def.COLOR_DETAIL_IMAGE_BACK1 : Def.COLOR_DETAIL_IMAGE_BACK_DISABLED;
            }
            sheet = null;
        }

        // 明細画像を選択中の明細に戻す
        private void SetDetailImages()
        {
            // Without a selected row there is no cell to write to, so the boxes' contents are not
            // stored anywhere.
            var sheet = this.sprDetail.ActiveSheet;
            if (sheet.GetSelections().Count() == 0 || sheet.Rows.Count == 0)
            {
                return;
            }
            var images = new Image[Def.PICTURE_DETAIL_COUNT];
            for (int i = 0; i <= this.PictureDetail.Count() - 1; i++)
            {
                // Each image is copied into a new Bitmap, so the row keeps its own images when the
                // boxes are cleared or refilled for another row.
                images[i] = this.PictureDetail[i].Image == null ? null : new Bitmap(this.PictureDetail[i].Image);
            }
            sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["画像"].Index].Value = images;
            sheet = null;
        }

        // 画像を大きく表示
        private void DispImage(PictureBox[] Pictures, int Index)
        {
            // Nothing happens for an empty box, since the viewer starts on the box that was
            // chosen.
            if (Pictures[Index].Image == null)
            {
                return;
            }
            var frm = new frmImage();
            frm.SetForm(new FarPoint.Win.Spread.RalraNo[0]);
            // The viewer gets copies of all images, padded with nulls up to the detail image
            // count, so the eight header images and the detail images give it arrays of the same
            // length.
            frm.ImageArray = Pictures.Select(p => p.Image == null ? null : (Image)new Bitmap(p.Image)).Concat(new Image[Def.PICTURE_DETAIL_COUNT - Pictures.Length]).ToArray();
            frm.ImageIndex = Index;
            frm.pbImage.Image = new Bitmap(Pictures[Index].Image);
            frm.ShowDialog();
            frm.Dispose();
        }

        // 行の移動（明細番号・金額番号を振り直す）
        private void MoveRow(FarPoint.Win.Spread.RalraNo Spr, string NumberingName, int Offset)
        {
            try
            {
                // Offset -1 moves the active row up and +1 moves it down; CanMoveUp and
                // CanMoveDown keep the top or bottom row from moving past the edge.
                var spr = Spr;
                var sheet = spr.ActiveSheet;
                bool canMove = Offset < 0 ? Conversions.ToBoolean(Common.CanMoveUp(ref spr)) : Conversions.ToBoolean(Common.CanMoveDown(ref spr));
                if (canMove)
                {
                    // Swaps every column, hidden ones included, so codes, numbers and the image
                    // cell travel with the row; for example, the row at index 1 moving up trades
                    // places with index 0.
                    sheet.SwapRange(sheet.ActiveRowIndex, 0, sheet.ActiveRowIndex + Offset, 0, 1, sheet.Columns.Count, false);
                    // The active cell follows the row to its new index so the same item stays
                    // selected.
                    SpreadUtil.SetActiveCell(ref spr, sheet.ActiveRowIndex + Offset, 0);
                    sheet.AddSelection(sheet.ActiveRowIndex, -1, 1, -1);
                    // After the swap the number column is rewritten to match the new order.
                    Common.ReNumbering(ref spr, NumberingName);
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

        #region フォームイベント

        private void Form_Load(object sender, EventArgs e)
        {
            // The position in these arrays is the index used everywhere else: PictureMain[i]
            // belongs to tab i, and PictureDetail[i] to element i of a row's image array.
            this.PictureMain = new PictureBox[] { this.pbImage01, this.pbImage02, this.pbImage03, this.pbImage04, this.pbImage05, this.pbImage06, this.pbImage07, this.pbImage08 };
            this.PictureDetail = new PictureBox[] { this.pbImageDetail01, this.pbImageDetail02, this.pbImageDetail03, this.pbImageDetail04, this.pbImageDetail05, this.pbImageDetail06, this.pbImageDetail07, this.pbImageDetail08, this.pbImageDetail09, this.pbImageDetail10 };

            // コンボボックス
            var cbo = this.cboShop;
            // The lists are built before LoadAccount runs, because loading selects items in them
            // by text and by code.
            Common.CreateComboBoxShop(ref cbo);
            Common.SetSuggestShop(ref cbo);
            cbo = this.cboTax;
            Common.CreateComboBoxTax(ref cbo);
            cbo = this.cboDaiBunrui;
            Common.CreateComboBoxDaiBunrui(ref cbo, true);
            cbo = this.cboPaymentMethod;
            Common.CreateComboBoxPaymentMethod(ref cbo);
            // Built once per form; later saves don't refresh the suggestions.
            this.CreateSuggestHinmei();

            // スプレッド
            var spr = this.sprDetail;
            Common.InitSpreadRowSelector(ref spr, FarPoint.Win.Spread.OperationMode.SingleSelect);
            var sheet = this.sprDetail.ActiveSheet;
            // Code, rate, number and image columns hold data for saving and selecting only, so
            // they are hidden but still read by name.
            foreach (var name in new[] { "明細番号", "大分類コード", "中分類コード", "小分類コード", "消費税コード", "税率", "画像" })
            {
                sheet.Columns[name].Visible = false;
            }
            // The grids start empty; rows are added only by the add buttons or by LoadAccount.
            sheet.Rows.Clear();
            spr = this.sprPayment;
            Common.InitSpreadRowSelector(ref spr, FarPoint.Win.Spread.OperationMode.SingleSelect);
            sheet = this.sprPayment.ActiveSheet;
            foreach (var name in new[] { "金額番号", "支払方法コード", "支払方法詳細コード", "確認フラグ" })
            {
                sheet.Columns[name].Visible = false;
            }
            sheet.Rows.Clear();
            sheet = null;

            this.cboShop.Text = "";
            this.cboShopDetail.Text = "";
            this.txtRemarks.Clear();
            this.ClearDetailControls();

            try
            {
                // A header number of 0 opens a new record dated BaseDate, or today when no
                // BaseDate is given; any other number loads the stored record.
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
                Logger.WriteLog("読込に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("読込に失敗しました。");
            }

            // Runs after the load, whether it succeeded or not, so totals, the default payment
            // amount and the button states reflect the grids.
            this.CalcSum();
            this.ClearPaymentControls();
            this.sprDetail_SelectionChanged(this.sprDetail, null);
            this.sprPayment_SelectionChanged(this.sprPayment, null);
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
                        // Moving the focus to the add button first makes the current field's Leave
                        // handler run, for example the amount recalculation in num_Leave. DoEvents
                        // lets that happen before the click adds the row.
                        this.btnAddDetail.Focus();
                        Application.DoEvents();
                        this.btnAddDetail.PerformClick();
                        break;
                    }
            }
        }

        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 保存していれば呼び出し元で再検索
            if (this.SaveFlag)
            {
                // The caller treats Yes as "a record was saved" and reloads its list.
                this.DialogResult = DialogResult.Yes;
            }
        }

        #endregion

        #region コントロールイベント（明細）

        // 明細の行追加
        private void btnAddDetail_Click(object sender, EventArgs e)
        {
            if (!this.ValidateDetailControls())
            {
                return;
            }
            var sheet = this.sprDetail.ActiveSheet;
            // New rows are always appended at the end, and their number is one past the current
            // count.
            int row = sheet.Rows.Count;
            sheet.Rows.Add(row, 1);
            sheet.Cells[row, sheet.Columns["明細番号"].Index].Value = row + 1;
            // Each new row gets an empty image array sized for the detail image boxes, which
            // DispDetailImages indexes by box position.
            sheet.Cells[row, sheet.Columns["画像"].Index].Value = new Image[Def.PICTURE_DETAIL_COUNT];
            this.SetDetailRow(row);
            var spr = this.sprDetail;
            SpreadUtil.SetRowHeight(ref spr, row);
            sheet = null;
            this.CalcSum();
            this.ClearDetailControls();
            // The payment field is reset so that its default amount becomes the new unpaid
            // remainder.
            this.ClearPaymentControls();
            this.txtHinmei.Focus();
        }

        // 選択中の明細を更新
        private void btnEditDetail_Click(object sender, EventArgs e)
        {
            var sheet = this.sprDetail.ActiveSheet;
            if (sheet.GetSelections().Count() == 0 || !this.ValidateDetailControls())
            {
                return;
            }
            // Only the input-field columns are rewritten; the row's number and its images stay as
            // they were.
            this.SetDetailRow(sheet.ActiveRowIndex);
            sheet = null;
            this.CalcSum();
        }

        // 明細画像は明細を選んでいる時だけ編集できる
        private void btnEditDetail_EnabledChanged(object sender, EventArgs e)
        {
            // Detail images can be edited only while a row is selected, because SetDetailImages
            // stores them in the selected row.
            this.pnlDetailImage.Enabled = this.btnEditDetail.Enabled;
            // The array is null if this fires before Form_Load builds it, which the ?? guard
            // covers.
            foreach (var pb in this.PictureDetail ?? new PictureBox[0])
            {
                pb.BackColor = this.pnlDetailImage.Enabled ? Def.COLOR_DETAIL_IMAGE_BACK1 : Def.COLOR_DETAIL_IMAGE_BACK_DISABLED;
            }
        }

        // 選択中の明細を削除
        private void btnDeleteDetail_Click(object sender, EventArgs e)
        {
            var spr = this.sprDetail;
            // The selected row is removed, the item numbers are renumbered, and the buttons and
            // image boxes are refreshed from the new selection.
            Common.SpreadDeleteSelectRows(ref spr, "明細番号");
            this.CalcSum();
            this.sprDetail_SelectionChanged(this.sprDetail, null);
        }

        // 明細入力欄のクリア
        private void btnClearDetail_Click(object sender, EventArgs e)
        {
            this.ClearDetailControls();
        }

        private void btnUpDetail_Click(object sender, EventArgs e)
        {
            this.MoveRow(this.sprDetail, "明細番号", -1);
            this.sprDetail_SelectionChanged(this.sprDetail, null);
        }

        private void btnDownDetail_Click(object sender, EventArgs e)
        {
            this.MoveRow(this.sprDetail, "明細番号", 1);
            this.sprDetail_SelectionChanged(this.sprDetail, null);
        }

        // 選択中の明細を入力欄と明細画像に表示し、ボタンの状態を変える
        private void sprDetail_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            var spr = this.sprDetail;
            var sheet = spr.ActiveSheet;
            // A selection can remain after the last row is deleted, so the row count is checked
            // too.
            bool selected = sheet.GetSelections().Count() > 0 && sheet.Rows.Count > 0;
            this.btnEditDetail.Enabled = selected;
            this.btnDeleteDetail.Enabled = selected;
            this.btnUpDetail.Enabled = selected && Conversions.ToBoolean(Common.CanMoveUp(ref spr));
            this.btnDownDetail.Enabled = selected && Conversions.ToBoolean(Common.CanMoveDown(ref spr));
            if (selected)
            {
                int row = sheet.ActiveRowIndex;
                this.txtHinmei.Text = Conversions.ToString(sheet.Cells[row, sheet.Columns["品名"].Index].Value);
                // Categories are set top-down because changing an upper category rebuilds and
                // resets the list below it.
                this.cboDaiBunrui.SelectedValue = sheet.Cells[row, sheet.Columns["大分類コード"].Index].Value;
                this.cboChuBunrui.SelectedValue = sheet.Cells[row, sheet.Columns["中分類コード"].Index].Value;
                this.cboShoBunrui.SelectedValue = sheet.Cells[row, sheet.Columns["小分類コード"].Index].Value;
                this.numUnitPrice.Value = Conversions.ToDecimal(sheet.Cells[row, sheet.Columns["単価"].Index].Value);
                this.numQuantity.Value = Conversions.ToDecimal(sheet.Cells[row, sheet.Columns["数量"].Index].Value);
                this.numAmount.Value = Conversions.ToDecimal(sheet.Cells[row, sheet.Columns["金額"].Index].Value);
                // The tax is set after the amount, so the recalculation its change triggers uses
                // this row's amount; the stored tax-included amount on the next line then replaces
                // the recalculated one.
                this.cboTax.SelectedValue = sheet.Cells[row, sheet.Columns["消費税コード"].Index].Value;
                this.numTaxIn.Value = Conversions.ToDecimal(sheet.Cells[row, sheet.Columns["税込金額"].Index].Value);
                this.txtDetailRemarks.Text = Conversions.ToString(sheet.Cells[row, sheet.Columns["備考"].Index].Value);
            }
            sheet = null;
            this.DispDetailImages();
        }

        // 単価・数量・金額を入力したら計算し直す
        private void num_Leave(object sender, EventArgs e)
        {
            // Called for the price, quantity and amount fields; any other field sends nothing to
            // CalcAmount.
            if (sender == this.numUnitPrice || sender == this.numQuantity)
            {
                this.CalcAmount(true);
            }
            else if (sender == this.numAmount)
            {
                this.CalcAmount(false);
            }
        }

        private void cboTax_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CalcAmount(false);
        }

        // 品名を入力したら、以前の同じ品名の分類を選ぶ
        private void txtHinmei_Leave(object sender, EventArgs e)
        {
            if (this.SuggestHinmei == null)
            {
                return;
            }
            // Exact, case-sensitive match on the trimmed name.
            int index = Array.IndexOf(this.SuggestHinmei, this.txtHinmei.Text.Trim());
            // Categories are only filled in when none is chosen yet, so a category the user picked
            // is never overwritten.
            if (index >= 0 && Conversions.ToInteger(this.cboDaiBunrui.SelectedValue) == 0)
            {
                this.cboDaiBunrui.SelectedValue = this.SuggestHinmeiCode[index].DaiBunrui;
                this.cboChuBunrui.SelectedValue = this.SuggestHinmeiCode[index].ChuBunrui;
                this.cboShoBunrui.SelectedValue = this.SuggestHinmeiCode[index].ShoBunrui;
            }
        }

        private void cboDaiBunrui_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cbo = this.cboChuBunrui;
            // The middle list depends on the top code, so it is rebuilt and reset to 0, which in
            // turn rebuilds the lower list.
            Common.CreateComboBoxChuBunrui(ref cbo, Conversions.ToInteger(this.cboDaiBunrui.SelectedValue), true);
            this.cboChuBunrui.SelectedValue = 0;
        }

        private void cboChuBunrui_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cbo = this.cboShoBunrui;
            // The lower list depends on both upper codes.
            Common.CreateComboBoxShoBunrui(ref cbo, Conversions.ToInteger(this.cboDaiBunrui.SelectedValue), Conversions.ToInteger(this.cboChuBunrui.SelectedValue), true);
            this.cboShoBunrui.SelectedValue = 0;
        }

        private void cboShop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 店舗と消費税
            var cbo = this.cboShopDetail;
            // A new shop gets its own store list, an empty store and its default tax.
            Common.CreateComboBoxShopDetail(ref cbo, Conversions.ToInteger(this.cboShop.SelectedValue));
            this.cboShopDetail.Text = "";
            this.SetDefaultTax();
        }

        private void cboShop_Leave(object sender, EventArgs e)
        {
            // 入力した名前と同じ購入先があれば選択し、店舗の候補を作る
            var shop = (GcComboBox)sender;
            for (int i = 0; i <= shop.Items.Count - 1; i++)
            {
                // Typed text is compared with each shop's name in SubItems[2], case-sensitive, and
                // the first match is selected; with no match the current selection is left
                // unchanged.
                if (Operators.ConditionalCompareObjectEqual(shop.Items[i].SubItems[2].Value, shop.Text, false))
                {
                    shop.SelectedIndex = i;
                    break;
                }
            }
            var cbo = this.cboShop;
            var cboDetail = this.cboShopDetail;
            // Store suggestions are rebuilt for whichever shop is now selected.
            Common.SetSuggestShopDetail(ref cbo, ref cboDetail);
        }

        #endregion

        #region コントロールイベント（支払）

        private void btnAddPayment_Click(object sender, EventArgs e)
        {
            if (!this.ValidatePaymentControls())
            {
                return;
            }
            var sheet = this.sprPayment.ActiveSheet;
            int row = sheet.Rows.Count;
            sheet.Rows.Add(row, 1);
            sheet.Cells[row, sheet.Columns["金額番号"].Index].Value = row + 1;
            // A new payment row starts unconfirmed.
            sheet.Cells[row, sheet.Columns["確認フラグ"].Index].Value = 0;
            this.SetPaymentRow(row);
            var spr = this.sprPayment;
            SpreadUtil.SetRowHeight(ref spr, row);
            sheet = null;
            this.CalcSum();
            // The remaining unpaid amount becomes the next default, for example 0 once the
            // payments cover the items.
            this.ClearPaymentControls();
        }

        private void btnEditPayment_Click(object sender, EventArgs e)
        {
            var sheet = this.sprPayment.ActiveSheet;
            if (sheet.GetSelections().Count() == 0 || !this.ValidatePaymentControls())
            {
                return;
            }
            // Only the selected row changes; its number and confirmation flag are kept.
            this.SetPaymentRow(sheet.ActiveRowIndex);
            sheet = null;
            this.CalcSum();
        }

        private void btnDeletePayment_Click(object sender, EventArgs e)
        {
            var spr = this.sprPayment;
            Common.SpreadDeleteSelectRows(ref spr, "金額番号");
            this.CalcSum();
            this.sprPayment_SelectionChanged(this.sprPayment, null);
        }

        private void btnClearPayment_Click(object sender, EventArgs e)
        {
            this.ClearPaymentControls();
        }

        private void btnUpPayment_Click(object sender, EventArgs e)
        {
            this.MoveRow(this.sprPayment, "金額番号", -1);
            this.sprPayment_SelectionChanged(this.sprPayment, null);
        }

        private void btnDownPayment_Click(object sender, EventArgs e)
        {
            this.MoveRow(this.sprPayment, "金額番号", 1);
            this.sprPayment_SelectionChanged(this.sprPayment, null);
        }

        private void sprPayment_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            var spr = this.sprPayment;
            var sheet = spr.ActiveSheet;
            bool selected = sheet.GetSelections().Count() > 0 && sheet.Rows.Count > 0;
            this.btnEditPayment.Enabled = selected;
            this.btnDeletePayment.Enabled = selected;
            this.btnUpPayment.Enabled = selected && Conversions.ToBoolean(Common.CanMoveUp(ref spr));
            this.btnDownPayment.Enabled = selected && Conversions.ToBoolean(Common.CanMoveDown(ref spr));
            if (selected)
            {
                int row = sheet.ActiveRowIndex;
                this.cboPaymentMethod.SelectedValue = sheet.Cells[row, sheet.Columns["支払方法コード"].Index].Value;
                this.cboPaymentDetail.SelectedValue = sheet.Cells[row, sheet.Columns["支払方法詳細コード"].Index].Value;
                this.numAmountPayment.Value = Conversions.ToDecimal(sheet.Cells[row, sheet.Columns["金額"].Index].Value);
                this.txtPaymentRemarks.Text = Conversions.ToString(sheet.Cells[row, sheet.Columns["備考"].Index].Value);
            }
            sheet = null;
        }

        private void cboPaymentMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 支払方法詳細（なければ隠す）
            var cbo = this.cboPaymentDetail;
            Common.CreateComboBoxPaymentDetail(ref cbo, Conversions.ToInteger(this.cboPaymentMethod.SelectedValue), false);
            // A method without details hides the combo, and SetPaymentRow then stores detail code
            // 0.
            if (this.cboPaymentDetail.Items.Count == 0)
            {
                this.cboPaymentDetail.Visible = false;
            }
            else
            {
                this.cboPaymentDetail.SelectedIndex = 0;
                this.cboPaymentDetail.Visible = true;
            }
        }

        #endregion

        #region コントロールイベント（画像）

        private void tabImage_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tab = this.tabImage;
            Common.SetTabColor(ref tab);
        }

        // 画像を選んで表示（選べなかった時は False）
        private bool SelectImage(PictureBox Pb)
        {
            // An empty file name means the dialog was cancelled, and nothing changes.
            string fileName = ControlUtil.OpenImageFileDialogShow();
            if (fileName == "")
            {
                return false;
            }
            try
            {
                var pb = Pb;
                // A file that can't be loaded as an image raises an exception, reported here as
                // "not an image file" while the box keeps its previous content.
                Common.SetPictureBoxImageFromFile(ref pb, fileName);
                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex.Message);
                MessageBx.ShowWarning("画像ファイルではありません。");
                return false;
            }
        }

        private void btnImageSelect_Click(object sender, EventArgs e)
        {
            int index = this.tabImage.SelectedIndex;
            // The selected tab index is also the index into PictureMain, set in the same order in
            // Form_Load.
            if (this.SelectImage(this.PictureMain[index]))
            {
                this.SetImageTab(index);
            }
        }

        private void btnImageClear_Click(object sender, EventArgs e)
        {
            int index = this.tabImage.SelectedIndex;
            var pb = this.PictureMain[index];
            // Clearing a box also restores its tab's plain style.
            Common.ClearPictureBox(ref pb);
            this.SetImageTab(index);
        }

        // 全画像のクリア（明細画像は選択中の明細の分）
        private void tsMenuItemClearImage_Click(object sender, EventArgs e)
        {
            // Every header image is cleared and every tab restyled.
            for (int i = 0; i <= this.PictureMain.Count() - 1; i++)
            {
                var pb = this.PictureMain[i];
                Common.ClearPictureBox(ref pb);
                this.SetImageTab(i);
            }
            // Detail images are cleared only while a row is selected, and only for that row.
            if (this.pnlDetailImage.Enabled)
            {
                for (int i = 0; i <= this.PictureDetail.Count() - 1; i++)
                {
                    var pb = this.PictureDetail[i];
                    Common.ClearPictureBox(ref pb);
                }
                this.SetDetailImages();
            }
        }

        private void btnImageKaiten_Click(object sender, EventArgs e)
        {
            var pb = this.PictureMain[this.tabImage.SelectedIndex];
            if (pb.Image != null)
            {
                // Rotates the shown image itself 90° clockwise; Refresh is needed because changing
                // the Image object does not repaint the box.
                pb.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                pb.Refresh();
            }
        }

        private void btnImageDisp_Click(object sender, EventArgs e)
        {
            this.DispImage(this.PictureMain, this.tabImage.SelectedIndex);
        }

        // 右クリックした明細画像を操作の対象にする
        private void pbImageDetail_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse button sets the target, so the context menu acts on the box that was last
            // pressed.
            this.TargetPicture = (PictureBox)sender;
        }

        private void cmImage_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 明細を選んでいない時は開かない
            e.Cancel = !this.pnlDetailImage.Enabled || this.TargetPicture == null;
        }

        private void tsSelect_Click(object sender, EventArgs e)
        {
            if (this.SelectImage(this.TargetPicture))
            {
                this.SetDetailImages();
            }
        }

        private void tsClear_Click(object sender, EventArgs e)
        {
            var pb = this.TargetPicture;
            Common.ClearPictureBox(ref pb);
            this.SetDetailImages();
        }

        private void tsKaiten_Click(object sender, EventArgs e)
        {
            // The rotated image is copied back into the selected row, or the rotation would be
            // lost when another row is shown.
            if (this.TargetPicture.Image != null)
            {
                this.TargetPicture.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                this.TargetPicture.Refresh();
                this.SetDetailImages();
            }
        }

        private void tsDisp_Click(object sender, EventArgs e)
        {
            // The pressed box's position picks the starting image in the viewer.
            this.DispImage(this.PictureDetail, Array.IndexOf(this.PictureDetail, this.TargetPicture));
        }

        #endregion

        #region メニュー

        private void MenuSave_Click(object sender, EventArgs e)
        {
            // Overwrites the loaded record, or creates one when the header number is 0.
            this.Save(false);
        }

        private void MenuCopySave_Click(object sender, EventArgs e)
        {
            // Always saves as a new record with unconfirmed payments, keeping the source record
            // and its images.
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
                    // The typed shop text is kept across the rebuild, since rebuilding the list
                    // would otherwise lose it.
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
                // 変更があれば分類を作り直す
                if (frm.ShowDialog() == DialogResult.Yes)
                {
                    var cbo = this.cboDaiBunrui;
                    Common.CreateComboBoxDaiBunrui(ref cbo, true);
                    // The top category is reset to 0, which also clears the lists below it.
                    this.cboDaiBunrui.SelectedValue = 0;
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
                    // The payment fields are reset so that they select from the rebuilt list.
                    this.ClearPaymentControls();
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
                // The result is not checked, so nothing on this form is rebuilt afterwards.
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
