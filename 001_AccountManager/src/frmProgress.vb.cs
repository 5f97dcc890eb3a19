/*
 * Runs one long job on the UI thread while showing a small progress window, then closes itself.
 * The caller sets ProcNo and shows the form with an owner. When Shown fires, Form_Shown picks the
 * job from ProcNo, and the jobs (or Form_Shown on their behalf) cast Owner, or the owner's own
 * Owner, to the form type they expect and read that form's controls. The three searches turn the
 * owner's criteria into a SQL condition string, load rows through DatabaseAccess and write them
 * into the owner's spread sheet. The Excel export copies a sheet's visible columns into a new
 * workbook, the backup jobs copy the database file and the image folder, and the image jobs copy
 * the files listed in a sheet's 画像ファイル名 cells. Progress goes to pbMain as a percentage, status
 * text goes to LabelMain, and CreateExcelFlg reports whether an export finished.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AppLib;
using FarPoint.Win.Spread;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    public partial class frmProgress
    {
        /// <summary>
        /// Registers the Shown handler and defaults ProcNo to なし before the designer code builds
        /// the controls; Form_Shown uses pbMain, which exists by the time the form is shown.
        /// </summary>
        public frmProgress()
        {
            // Work starts on Shown so the window is already on screen, but the job then runs
            // synchronously inside the handler, so the label and bar only repaint where the jobs
            // call Refresh.
            Shown += new EventHandler(Form_Shown);
            ProcNo = 処理.なし;
            InitializeComponent();
        }

        /// <summary>処理</summary>
        public enum 処理
        {
            /// <summary>
            /// なし has no case in Form_Shown, so a form shown with this value runs nothing and
            /// closes at once.
            /// </summary>
            なし,
            出納ヘッダ検索,
            商品検索,
            支払検索,
            /// <summary>
            /// The three EXCEL values all run ExcelSpreadList; they differ only in which owner form
            /// type Form_Shown casts to and whose sprMain it passes.
            /// </summary>
            EXCELメイン,
            EXCEL商品一覧,
            EXCEL支払一覧,
            /// <summary>
            /// Both backup values expect a frmBackup owner whose txtFolder holds the backup folder.
            /// </summary>
            バックアップ作成,
            バックアップ復元,
            /// <summary>
            /// Both image values expect a frmOutputImage owner, which must in turn be owned by
            /// frmMain for メイン画像出力 or by frmListProduct for 詳細画像出力.
            /// </summary>
            メイン画像出力,
            詳細画像出力
        }

        private 処理 _ProcNo;

        /// <summary>
        /// Must be assigned before the form is shown; Form_Shown reads it once to choose the job.
        /// </summary>
        public 処理 ProcNo
        {
            get
            {
                return _ProcNo;
            }

            set
            {
                _ProcNo = value;
            }
        }

        private bool _CreateExcelFlg;

        /// <summary>
        /// Reset to false when ExcelSpreadList starts and set to true only after the workbook has
        /// been filled and shown, so it stays false if Excel could not be started or any step
        /// threw; the caller can read it after the form closes.
        /// </summary>
        public bool CreateExcelFlg
        {
            get
            {
                return _CreateExcelFlg;
            }

            set
            {
                _CreateExcelFlg = value;
            }
        }
        // 出納ヘッダ検索処理
        private void SearchAccountHeader()
        {
            // Shared by every 残高 row in the loop and passed by reference to GetBalance; the
            // computed-versus-recorded note is added to a row only when it holds true after that
            // call.
            bool breaking = false;
            try
            {
                // Refresh paints the new label text before the search blocks the UI thread;
                // without it the window could stay blank until the job ends.
                LabelMain.Text = "検索中です...";
                this.Refresh();
                // Owner must be a frmMain; any other type throws InvalidCastException here, which
                // the catch below turns into the search-failed message.
                var frmOwner = (frmMain)Owner;
                // Buttons that act on a selected row are disabled and the count labels zeroed
                // before the old rows are removed.
                frmOwner.tsButtonEdit.Enabled = false;
                frmOwner.tsButtonDelete.Enabled = false;
                frmOwner.btnUp.Enabled = false;
                frmOwner.btnDown.Enabled = false;
                frmOwner.tsLabelCount.Text = Common.DispKensu(0);
                frmOwner.tsLabelImageCount.Text = Common.DispImageKensu(0);
                // Layout is suspended while every row is written and resumed once at the end of
                // the try block.
                frmOwner.sprMain.SuspendLayout();
                FarPoint.Win.Spread.SheetView shMain = frmOwner.sprMain.ActiveSheet;
                shMain.Rows.Clear();
                // Clears the sort arrows on every column header, since the new rows arrive in
                // query order rather than in any order the user had sorted by.
                shMain.ColumnHeader.Columns[0, shMain.Columns.Count - 1].ResetSortIndicator();
                shMain.RowHeader.Columns[0].Width = 100f;
                // A fresh DatabaseAccess per search; GetAccountList, GetAccountAmount and
                // GetBalance all run through this one instance and its Data_ lists.
                var da = new DatabaseAccess();
                string sqlCondition = "";
                // A SelectedValue of 0 means no 種別 filter; "WHERE 1 = 1" gives an always-true base
                // so every later clause can begin with " AND".
                if ((Operators.ConditionalCompareObjectEqual(frmOwner.cboShubetsu.SelectedValue, 0, false)))
                {
                    sqlCondition = "WHERE 1 = 1";
                }
                else
                {
                    // For example a SelectedValue of 2 yields "WHERE HDR.種別 = 2"; the value is
                    // converted to an integer first, so a non-numeric value throws and ends in the
                    // catch.
                    sqlCondition = "WHERE HDR.種別 = " + Conversions.ToInteger(frmOwner.cboShubetsu.SelectedValue).ToString();
                }
                // Each date bound is optional and inclusive; it is formatted as yyyy/MM/dd text
                // before being passed to SQLColumn.
                if ((frmOwner.DateFrom != null))
                {
                    sqlCondition = sqlCondition + " AND HDR.日付 >= " + da.SQLColumn(frmOwner.DateFrom.Value.ToString("yyyy/MM/dd"), false);
                }

                if ((frmOwner.DateTo != null))
                {
                    sqlCondition = sqlCondition + " AND HDR.日付 <= " + da.SQLColumn(frmOwner.DateTo.Value.ToString("yyyy/MM/dd"), false);
                }

                // Single quotes are doubled so the text can sit inside a '...' literal, e.g. it's
                // becomes it''s; an empty or whitespace-only box adds no condition.
                string allCondition = frmOwner.txtAll.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(allCondition, "", false) != 0))
                {
                    // The free-text term may match any of six columns across the HDR, DTL and AMR
                    // aliases; the OR list is wrapped in parentheses so it joins the earlier
                    // clauses by AND, and those aliases must exist in the statement GetAccountList
                    // appends this condition to.
                    sqlCondition += " AND (";
                    sqlCondition = sqlCondition + "DTL.品名 Like '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.ショップ名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.店舗名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR DTL.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR AMR.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition += ")";
                }

                // A payment method narrows headers through an EXISTS subquery on 出納金額 matched by
                // 日付 and ヘッダ番号, so a header is kept when at least one of its amount rows uses that
                // method; the detail code is only applied when a method is chosen.
                if ((Operators.ConditionalCompareObjectNotEqual(frmOwner.cboPaymentMethod.SelectedValue, 0, false)))
                {
                    sqlCondition = sqlCondition + " AND EXISTS (SELECT * FROM 出納金額 WHERE 出納金額.支払方法コード = " + Conversions.ToInteger(frmOwner.cboPaymentMethod.SelectedValue).ToString();
                    sqlCondition += " AND HDR.日付 = 出納金額.日付";
                    sqlCondition += " AND HDR.ヘッダ番号 = 出納金額.ヘッダ番号";
                    if ((Operators.ConditionalCompareObjectNotEqual(frmOwner.cboPaymentDetail.SelectedValue, 0, false)))
                    {
                        sqlCondition = sqlCondition + " AND 出納金額.支払方法詳細コード = " + Conversions.ToInteger(frmOwner.cboPaymentDetail.SelectedValue).ToString();
                    }

                    // Closes the EXISTS parenthesis opened above; the optional detail condition
                    // has to stay inside it.
                    sqlCondition += ")";
                }

                // Shop and branch boxes are partial matches on the header columns; like the free
                // text, each is trimmed, quote-doubled and skipped when empty.
                string shop = frmOwner.cboShop.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(shop, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND HDR.ショップ名 LIKE '%" + shop + "%'";
                }

                string shopDetail = frmOwner.cboShopDetail.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(shopDetail, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND HDR.店舗名 LIKE '%" + shopDetail + "%'";
                }

                // The remarks box searches only HDR.備考, unlike the free-text term, which also
                // looks at the detail and amount remarks.
                string remarks = frmOwner.txtRemarks.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(remarks, "", false) != 0))
                {
                    sqlCondition += " AND (";
                    sqlCondition = sqlCondition + "HDR.備考 LIKE '%" + remarks + "%'";
                    sqlCondition += ")";
                }

                // The checkbox keeps only headers whose 備考 is neither empty nor NULL.
                if ((frmOwner.chkRemarks.Checked))
                {
                    sqlCondition += " AND (";
                    sqlCondition += "(HDR.備考 <> '' AND HDR.備考 IS NOT NULL)";
                    sqlCondition += ")";
                }

                // Sorting by date first matters: the row-span merging below only joins a row to
                // the one directly above it, so equal dates must be adjacent.
                sqlCondition += " ORDER BY HDR.日付, HDR.ヘッダ番号, DTL.明細番号";
                // Fills da.Data_AccountList; the loop below reads that list plus the per-row
                // lookups.
                da.GetAccountList(sqlCondition);
                // topRow is the sheet row that starts the current run of equal dates; its 日付表示 and
                // 曜日 cells carry the growing RowSpan.
                int topRow = 0;
                // Added to before the image filter can skip a row, so the image total covers every
                // fetched row while the row count shown later covers only the rows kept.
                int sumImageCount = 0;
                int i = 0;
                // An empty result gives -1 here and the loop body never runs.
                var loopTo = checked(da.Data_AccountList.Count() - 1);
                for (i = 0; i <= loopTo; i++)
                {
                    string[] imageFileNames = new string[0];
                    // Returns how many images belong to this header and fills imageFileNames by
                    // reference; 0 is passed where SearchProduct passes the detail number.
                    int imageCount = Common.GetDetailImageCount(da.Data_AccountList[i].出納ヘッダ.C01_日付, da.Data_AccountList[i].出納ヘッダ.C02_ヘッダ番号, 0, ref imageFileNames);
                    sumImageCount += imageCount;
                    // 画像あり drops rows with no images and 画像なし drops rows with images; any other
                    // selection keeps every row.
                    if ((Operators.ConditionalCompareObjectEqual(frmOwner.cboImageCondition.SelectedValue, Def.画像検索条件.画像あり, false)))
                    {
                        if ((imageCount == 0))
                        {
                            continue;
                        }
                    }
                    else if ((Operators.ConditionalCompareObjectEqual(frmOwner.cboImageCondition.SelectedValue, Def.画像検索条件.画像なし, false)))
                    {
                        if ((imageCount > 0))
                        {
                            continue;
                        }
                    }

                    // The next sheet row is the current row count, not i, because skipped list
                    // entries leave no row; e.g. after skipping entry 1 of 3, list entry 2 goes to
                    // sheet row 1.
                    int r = shMain.Rows.Count;
                    var rowsVar = shMain.Rows;
                    rowsVar.Count = rowsVar.Count + 1;
                    // 日付 keeps the raw value for the equal-date test; 日付表示 holds the same value in
                    // the cell that gets merged.
                    shMain.Cells[r, shMain.Columns["日付"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C01_日付;
                    shMain.Cells[r, shMain.Columns["日付表示"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C01_日付;
                    // If the date text does not parse, 曜日 stays empty and uncoloured.
                    if (DateTime.TryParse(da.Data_AccountList[i].出納ヘッダ.C01_日付, out var dt))
                    {
                        // "ddd" gives the abbreviated day name in the current culture; Sunday and
                        // Saturday take the ControlUtil colours, and other days reset to
                        // Color.Empty.
                        shMain.Cells[r, shMain.Columns["曜日"].Index].Value = dt.ToString("ddd");
                        switch (dt.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSunday;
                                    break;
                                }

                            case DayOfWeek.Saturday:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSaturday;
                                    break;
                                }

                            default:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = Color.Empty;
                                    break;
                                }
                        }
                    }

                    // A row whose 日付 equals the row above extends the spans at topRow instead of
                    // starting a new group; e.g. with dates A, A, A, B a span starting at 1 at row
                    // 0 grows to 2 and then 3, and row 3 becomes the new topRow.
                    if ((r > 0 && Operators.ConditionalCompareObjectEqual(shMain.Cells[r - 1, shMain.Columns["日付"].Index].Value, shMain.Cells[r, shMain.Columns["日付"].Index].Value, false)))
                    {
                        shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan + 1;
                        shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan + 1;
                    }
                    else
                    {
                        topRow = r;
                    }

                    shMain.Cells[r, shMain.Columns["ヘッダ番号"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C02_ヘッダ番号;
                    shMain.Cells[r, shMain.Columns["種別"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C03_種別;
                    shMain.Cells[r, shMain.Columns["備考"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C10_備考;
                    // Only the three 出納ヘッダ種別 values handled here fill 種別名, 摘要 and 内容; a header
                    // with another 種別 keeps just the common columns.
                    switch (da.Data_AccountList[i].出納ヘッダ.C03_種別)
                    {
                        // 入出金
                        case (int)Def.出納ヘッダ種別.入出金:
                            {
                                // ToString on the enum member gives its name as the display text.
                                shMain.Cells[r, shMain.Columns["種別名"].Index].Value = Def.出納ヘッダ種別.入出金.ToString();
                                shMain.Cells[r, shMain.Columns["摘要"].Index].Value = string.Join(" ", new[] { da.Data_AccountList[i].出納ヘッダ.C04_ショップ名, da.Data_AccountList[i].出納ヘッダ.C05_店舗名 });
                                // A non-negative total goes to 入金額 and a negative one to 出金額 with
                                // its sign flipped, e.g. -1500 shows 1500 under 出金額.
                                if ((da.Data_AccountList[i].出納ヘッダ.C09_金額合計 >= 0))
                                {
                                    shMain.Cells[r, shMain.Columns["入金額"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C09_金額合計;
                                }
                                else
                                {
                                    shMain.Cells[r, shMain.Columns["出金額"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C09_金額合計 * -1;
                                }

                                // The header condition has already been used by GetAccountList, so
                                // sqlCondition is reused to fetch this header's amount rows by 日付
                                // and ヘッダ番号 in 金額番号 order; this is one extra query per 入出金 row.
                                sqlCondition = "WHERE 日付 = " + da.SQLColumn(da.Data_AccountList[i].出納ヘッダ.C01_日付, false);
                                sqlCondition += " AND ヘッダ番号 = " + da.SQLColumn(da.Data_AccountList[i].出納ヘッダ.C02_ヘッダ番号, false);
                                sqlCondition += " ORDER BY 金額番号";
                                da.GetAccountAmount(sqlCondition);
                                // Concatenating an empty string turns an empty cell into "" so the
                                // appends below start from text.
                                shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + "";
                                var loopTo1 = checked(da.Data_AccountAmount.Count() - 1);
                                for (int j = 0; j <= loopTo1; j++)
                                {
                                    // Entries after the first are separated by ／.
                                    if ((j > 0))
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + "／";
                                    }

                                    // The detail name is shown when present, otherwise the payment
                                    // method name.
                                    if ((Operators.CompareString(da.Data_AccountAmount[j].C08_支払方法詳細名, "", false) != 0))
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + da.Data_AccountAmount[j].C08_支払方法詳細名;
                                    }
                                    else
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + da.Data_AccountAmount[j].C06_支払方法名;
                                    }

                                    // 入出金区分 is 1-based: subtracting 1 indexes the Enum.GetValues
                                    // array, so 1 picks its first member and 2 its second; 0 or a
                                    // value past the member count throws and ends the search.
                                    // Traced: detail name X, 区分 2 and 金額 12345 append "X <second
                                    // member> 12,345円".
                                    shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + " " + NewLateBinding.LateIndexGet(Enum.GetValues(typeof(Def.入出金区分)), new object[] { checked(da.Data_AccountAmount[j].C04_入出金区分 - 1) }, null).ToString();
                                    // "#,##0" groups thousands and shows no decimals.
                                    shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + " " + da.Data_AccountAmount[j].C09_金額.ToString("#,##0") + "円";
                                }

                                // 色付け
                                shMain.Cells[r, shMain.Columns["ヘッダ番号"].Index, r, shMain.Columns.Count - 1].BackColor = Def.COLOR_IN_OUT;
                                break;
                            }

                        // 購入
                        case (int)Def.出納ヘッダ種別.購入:
                            {
                                // A purchase shows its whole 金額合計 under 出金額 without the sign test
                                // used for 入出金, and 内容 comes straight from the list row.
                                shMain.Cells[r, shMain.Columns["種別名"].Index].Value = Def.出納ヘッダ種別.購入.ToString();
                                shMain.Cells[r, shMain.Columns["摘要"].Index].Value = string.Join(" ", new[] { da.Data_AccountList[i].出納ヘッダ.C04_ショップ名, da.Data_AccountList[i].出納ヘッダ.C05_店舗名 });
                                shMain.Cells[r, shMain.Columns["出金額"].Index].Value = da.Data_AccountList[i].出納ヘッダ.C09_金額合計;
                                shMain.Cells[r, shMain.Columns["内容"].Index].Value = da.Data_AccountList[i].C01_内容;
                                break;
                            }
                        // 残高
                        case (int)Def.出納ヘッダ種別.残高:
                            {
                                shMain.Cells[r, shMain.Columns["種別名"].Index].Value = Def.出納ヘッダ種別.残高.ToString();
                                shMain.Cells[r, shMain.Columns["摘要"].Index].Value = string.Join(" ", new[] { da.Data_AccountList[i].出納ヘッダ.C04_ショップ名, da.Data_AccountList[i].出納ヘッダ.C05_店舗名 });
                                // 残高 rows show the balance as text in 内容, naming the detail when
                                // present and the method otherwise.
                                if ((Operators.CompareString(da.Data_AccountList[i].C05_支払方法詳細名, "", false) != 0))
                                {
                                    shMain.Cells[r, shMain.Columns["内容"].Index].Value = da.Data_AccountList[i].C05_支払方法詳細名 + " " + da.Data_AccountList[i].出納ヘッダ.C09_金額合計.ToString("#,##0") + "円";
                                }
                                else
                                {
                                    shMain.Cells[r, shMain.Columns["内容"].Index].Value = da.Data_AccountList[i].C03_支払方法名 + " " + da.Data_AccountList[i].出納ヘッダ.C09_金額合計.ToString("#,##0") + "円";
                                }

                                // GetBalance works out a balance for this date, header, payment
                                // method and detail, and sets breaking by reference; both codes go
                                // through ToInteger first.
                                int balance = da.GetBalance(da.Data_AccountList[i].出納ヘッダ.C01_日付, da.Data_AccountList[i].出納ヘッダ.C02_ヘッダ番号, Conversions.ToInteger(da.Data_AccountList[i].C02_支払方法コード), Conversions.ToInteger(da.Data_AccountList[i].C04_支払方法詳細コード), ref breaking);
                                if ((breaking))
                                {
                                    // plus is always true, so each plus == (...) test is just the
                                    // comparison itself.
                                    bool plus = true;
                                    // Matching totals add only the note; a recorded total above
                                    // the computed one puts the difference in 入金額, one below it
                                    // puts it in 出金額. E.g. recorded 10,000 against computed 9,200
                                    // gives "800" under 入金額, and against 10,500 gives "500" under
                                    // 出金額; these differences are stored as formatted text, not
                                    // numbers.
                                    if ((plus == (da.Data_AccountList[i].出納ヘッダ.C09_金額合計 == balance)))
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + " （計算値と一致）";
                                    }
                                    else if ((plus == (da.Data_AccountList[i].出納ヘッダ.C09_金額合計 > balance)))
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + " （計算値よりプラス）";
                                        shMain.Cells[r, shMain.Columns["入金額"].Index].Value = (da.Data_AccountList[i].出納ヘッダ.C09_金額合計 - balance).ToString("#,##0");
                                    }
                                    else
                                    {
                                        shMain.Cells[r, shMain.Columns["内容"].Index].Value = shMain.Cells[r, shMain.Columns["内容"].Index].Value + " （計算値よりマイナス）";
                                        shMain.Cells[r, shMain.Columns["出金額"].Index].Value = (balance - da.Data_AccountList[i].出納ヘッダ.C09_金額合計).ToString("#,##0");
                                    }
                                }

                                // 色付け
                                shMain.Cells[r, shMain.Columns["ヘッダ番号"].Index, r, shMain.Columns.Count - 1].BackColor = Def.COLOR_BALANCE;
                                break;
                            }
                    }

                    // The file-name array itself is stored in the cell; OutputImageMain later
                    // reads it back with a cast to string[].
                    shMain.Cells[r, shMain.Columns["画像数"].Index].Value = imageCount;
                    shMain.Cells[r, shMain.Columns["画像ファイル名"].Index].Value = imageFileNames;
                    {
                        // SetRowHeight takes the spread by reference, so the variable is assigned
                        // back to the owner afterwards.
                        var withBlock = frmOwner;
                        var withBlock1 = withBlock.sprMain;
                        ControlLib.SpreadUtil.SetRowHeight(ref withBlock1, r);
                        withBlock.sprMain = withBlock1;
                    }

                    // Progress is measured over fetched list entries, not sheet rows, so skipped
                    // rows still advance the bar; e.g. entry 3 of 8 sets 37.5. The int multiply is
                    // checked and the division is done in double.
                    pbMain.Value = new decimal(checked(100 * (i + 1)) / (double)da.Data_AccountList.Count());
                    pbMain.Refresh();
                }

                // The count reflects the rows kept after the image filter, while the image total
                // includes skipped rows.
                frmOwner.tsLabelCount.Text = Common.DispKensu(shMain.Rows.Count);
                frmOwner.tsLabelImageCount.Text = Common.DispImageKensu(sumImageCount);
                {
                    var withBlock = frmOwner;
                    var withBlock1 = withBlock.sprMain;
                    ControlLib.SpreadUtil.SetRowHeaderWidth(ref withBlock1);
                    withBlock.sprMain = withBlock1;
                }

                // Selects the first cell and scrolls it into view so the list opens at the top.
                shMain.SetActiveCell(0, 0);
                frmOwner.sprMain.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                shMain = null;
                frmOwner.sprMain.ResumeLayout();
            }
            catch (Exception ex)
            {
                // Any failure is logged with its message and reported in a dialog; the form still
                // closes afterwards in Form_Shown.
                var ProjectData = ex;
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }
        // 商品検索処理
        private void SearchProduct()
        {
            try
            {
                LabelMain.Text = "検索中です...";
                this.Refresh();
                // Owner must be a frmListProduct; this search also reports a tax-included total in
                // tsLabelSum.
                var frmOwner = (frmListProduct)Owner;
                frmOwner.tsLabelCount.Text = Common.DispKensu(0);
                frmOwner.tsLabelSum.Text = Common.DispSum(0);
                frmOwner.tsLabelImageCount.Text = Common.DispImageKensu(0);
                frmOwner.sprMain.SuspendLayout();
                FarPoint.Win.Spread.SheetView shMain = frmOwner.sprMain.ActiveSheet;
                shMain.Rows.Clear();
                shMain.ColumnHeader.Columns[0, shMain.Columns.Count - 1].ResetSortIndicator();
                shMain.RowHeader.Columns[0].Width = 100f;
                var da = new DatabaseAccess();
                string sqlCondition = "";
                // There is no 種別 filter here, so the base is always "WHERE 1 = 1".
                sqlCondition = "WHERE 1 = 1";
                if ((frmOwner.DateFrom != null))
                {
                    // Date bounds apply to DTL.日付 on the detail rows rather than to the header
                    // date.
                    sqlCondition = sqlCondition + " AND DTL.日付 >= " + da.SQLColumn(frmOwner.DateFrom.Value.ToString("yyyy/MM/dd"), false);
                }

                if ((frmOwner.DateTo != null))
                {
                    sqlCondition = sqlCondition + " AND DTL.日付 <= " + da.SQLColumn(frmOwner.DateTo.Value.ToString("yyyy/MM/dd"), false);
                }

                // The free text here spans four columns: DTL.品名, the two shop columns and DTL.備考.
                string allCondition = frmOwner.txtAll.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(allCondition, "", false) != 0))
                {
                    sqlCondition += " AND (";
                    sqlCondition = sqlCondition + "DTL.品名 Like '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.ショップ名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.店舗名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR DTL.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition += ")";
                }

                // txtHinmei adds a separate partial match on DTL.品名 on top of the free text.
                string productName = frmOwner.txtHinmei.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(productName, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND DTL.品名 LIKE '%" + productName + "%'";
                }

                string shop = frmOwner.cboShop.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(shop, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND HDR.ショップ名 LIKE '%" + shop + "%'";
                }

                string shopDetail = frmOwner.cboShopDetail.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(shopDetail, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND HDR.店舗名 LIKE '%" + shopDetail + "%'";
                }

                // Classification codes filter only when the selected value is greater than 0, so 0
                // or a negative value means all; the value goes through SQLColumn rather than
                // being converted to an integer.
                if ((Operators.ConditionalCompareObjectGreater(frmOwner.cboDaiBunrui.SelectedValue, 0, false)))
                {
                    sqlCondition = sqlCondition + " AND DTL.大分類コード = " + da.SQLColumn(frmOwner.cboDaiBunrui.SelectedValue, false);
                }

                if ((Operators.ConditionalCompareObjectGreater(frmOwner.cboChuBunrui.SelectedValue, 0, false)))
                {
                    sqlCondition = sqlCondition + " AND DTL.中分類コード = " + da.SQLColumn(frmOwner.cboChuBunrui.SelectedValue, false);
                }

                if ((Operators.ConditionalCompareObjectGreater(frmOwner.cboShoBunrui.SelectedValue, 0, false)))
                {
                    sqlCondition = sqlCondition + " AND DTL.小分類コード = " + da.SQLColumn(frmOwner.cboShoBunrui.SelectedValue, false);
                }

                // Remarks here search the detail's 備考, and the checkbox below requires it to be
                // non-empty.
                string remarks = frmOwner.txtRemarks.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(remarks, "", false) != 0))
                {
                    sqlCondition = sqlCondition + " AND DTL.備考 LIKE '%" + remarks + "%'";
                }

                if ((frmOwner.chkRemarks.Checked))
                {
                    sqlCondition += " AND DTL.備考 <> '' AND DTL.備考 IS NOT NULL";
                }

                // Date order keeps equal dates adjacent for the span merging.
                sqlCondition += " ORDER BY DTL.日付, DTL.ヘッダ番号, DTL.明細番号";
                da.GetProductList(sqlCondition);
                int topRow = 0;
                // Summed only for rows that pass the image filter, so tsLabelSum matches the rows
                // shown.
                int sumPriceTax = 0;
                int sumImageCount = 0;
                int i = 0;
                var loopTo = checked(da.Data_ProductList.Count() - 1);
                for (i = 0; i <= loopTo; i++)
                {
                    string[] imageFileNames = new string[0];
                    // Unlike the header search, the detail number is passed, so the image count is
                    // per detail row.
                    int imageCount = Common.GetDetailImageCount(da.Data_ProductList[i].出納明細.C01_日付, da.Data_ProductList[i].出納明細.C02_ヘッダ番号, da.Data_ProductList[i].出納明細.C03_明細番号, ref imageFileNames);
                    sumImageCount += imageCount;
                    if ((Operators.ConditionalCompareObjectEqual(frmOwner.cboImageCondition.SelectedValue, Def.画像検索条件.画像あり, false)))
                    {
                        if ((imageCount == 0))
                        {
                            continue;
                        }
                    }
                    else if ((Operators.ConditionalCompareObjectEqual(frmOwner.cboImageCondition.SelectedValue, Def.画像検索条件.画像なし, false)))
                    {
                        if ((imageCount > 0))
                        {
                            continue;
                        }
                    }

                    // As in the header search, sheet row r can lag behind list index i when rows
                    // are skipped.
                    int r = shMain.Rows.Count;
                    var rowsVar = shMain.Rows;
                    rowsVar.Count = rowsVar.Count + 1;
                    shMain.Cells[r, shMain.Columns["日付"].Index].Value = da.Data_ProductList[i].出納明細.C01_日付;
                    shMain.Cells[r, shMain.Columns["日付表示"].Index].Value = da.Data_ProductList[i].出納明細.C01_日付;
                    if (DateTime.TryParse(da.Data_ProductList[i].出納明細.C01_日付, out var dt))
                    {
                        shMain.Cells[r, shMain.Columns["曜日"].Index].Value = dt.ToString("ddd");
                        switch (dt.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSunday;
                                    break;
                                }

                            case DayOfWeek.Saturday:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSaturday;
                                    break;
                                }

                            default:
                                {
                                    shMain.Cells[r, shMain.Columns["曜日"].Index].ForeColor = Color.Empty;
                                    break;
                                }
                        }
                    }

                    // Same equal-date merging as the header search, comparing the raw 日付 cells of
                    // adjacent sheet rows.
                    if ((r > 0 && Operators.ConditionalCompareObjectEqual(shMain.Cells[r - 1, shMain.Columns["日付"].Index].Value, shMain.Cells[r, shMain.Columns["日付"].Index].Value, false)))
                    {
                        shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan + 1;
                        shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan + 1;
                    }
                    else
                    {
                        topRow = r;
                    }

                    shMain.Cells[r, shMain.Columns["ヘッダ番号"].Index].Value = da.Data_ProductList[i].出納明細.C02_ヘッダ番号;
                    shMain.Cells[r, shMain.Columns["明細番号"].Index].Value = da.Data_ProductList[i].出納明細.C03_明細番号;
                    shMain.Cells[r, shMain.Columns["大分類コード"].Index].Value = da.Data_ProductList[i].出納明細.C05_大分類コード;
                    shMain.Cells[r, shMain.Columns["大分類名"].Index].Value = da.Data_ProductList[i].出納明細.C06_大分類名;
                    shMain.Cells[r, shMain.Columns["中分類コード"].Index].Value = da.Data_ProductList[i].出納明細.C07_中分類コード;
                    shMain.Cells[r, shMain.Columns["中分類名"].Index].Value = da.Data_ProductList[i].出納明細.C08_中分類名;
                    shMain.Cells[r, shMain.Columns["小分類コード"].Index].Value = da.Data_ProductList[i].出納明細.C09_小分類コード;
                    shMain.Cells[r, shMain.Columns["小分類名"].Index].Value = da.Data_ProductList[i].出納明細.C10_小分類名;
                    shMain.Cells[r, shMain.Columns["品名"].Index].Value = da.Data_ProductList[i].出納明細.C04_品名;
                    shMain.Cells[r, shMain.Columns["購入先"].Index].Value = string.Join(" ", new[] { da.Data_ProductList[i].出納ヘッダ.C04_ショップ名, da.Data_ProductList[i].出納ヘッダ.C05_店舗名 });
                    shMain.Cells[r, shMain.Columns["単価"].Index].Value = da.Data_ProductList[i].出納明細.C11_単価;
                    shMain.Cells[r, shMain.Columns["数量"].Index].Value = da.Data_ProductList[i].出納明細.C12_数量;
                    shMain.Cells[r, shMain.Columns["金額"].Index].Value = da.Data_ProductList[i].出納明細.C13_金額;
                    shMain.Cells[r, shMain.Columns["消費税コード"].Index].Value = da.Data_ProductList[i].出納明細.C14_消費税コード;
                    shMain.Cells[r, shMain.Columns["消費税名"].Index].Value = da.Data_ProductList[i].出納明細.C15_消費税名;
                    shMain.Cells[r, shMain.Columns["税率"].Index].Value = da.Data_ProductList[i].出納明細.C16_税率;
                    // 税込単価が最大値を超える場合は表示しない
                    if (float.TryParse(Conversions.ToString(da.Data_ProductList[i].出納明細.C11_単価 * (1f + da.Data_ProductList[i].出納明細.C16_税率)), out float cellValue))
                    {
                        // The product 単価 × (1 + 税率) was turned to text and parsed back above; e.g.
                        // 単価 1000 with 税率 0.1 gives 1100. It is written only if it does not exceed
                        // the 税込単価 column's MaximumValue, which requires that column's CellType to
                        // be a NumberCellType, since the cast throws otherwise.
                        if (cellValue <= ((FarPoint.Win.Spread.CellType.NumberCellType)shMain.Columns["税込単価"].CellType).MaximumValue)
                            shMain.Cells[r, shMain.Columns["税込単価"].Index].Value = cellValue;
                    }
                    // 税込金額 comes from the row itself rather than being computed here.
                    shMain.Cells[r, shMain.Columns["税込金額"].Index].Value = da.Data_ProductList[i].出納明細.C17_税込金額;
                    shMain.Cells[r, shMain.Columns["備考"].Index].Value = da.Data_ProductList[i].出納明細.C18_備考;
                    sumPriceTax += da.Data_ProductList[i].出納明細.C17_税込金額;
                    shMain.Cells[r, shMain.Columns["画像数"].Index].Value = imageCount;
                    shMain.Cells[r, shMain.Columns["画像ファイル名"].Index].Value = imageFileNames;
                    {
                        var withBlock = frmOwner;
                        var withBlock1 = withBlock.sprMain;
                        ControlLib.SpreadUtil.SetRowHeight(ref withBlock1, r);
                        withBlock.sprMain = withBlock1;
                    }

                    // Progress again counts list entries, so filtered-out rows still move the bar.
                    pbMain.Value = new decimal(checked(100 * (i + 1)) / (double)da.Data_ProductList.Count());
                    pbMain.Refresh();
                }

                // tsLabelSum shows the sum of 税込金額 over the kept rows.
                frmOwner.tsLabelCount.Text = Common.DispKensu(shMain.Rows.Count);
                frmOwner.tsLabelSum.Text = Common.DispSum(sumPriceTax);
                frmOwner.tsLabelImageCount.Text = Common.DispImageKensu(sumImageCount);
                {
                    var withBlock = frmOwner;
                    var withBlock1 = withBlock.sprMain;
                    ControlLib.SpreadUtil.SetRowHeaderWidth(ref withBlock1);
                    withBlock.sprMain = withBlock1;
                }

                shMain.SetActiveCell(0, 0);
                frmOwner.sprMain.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                shMain = null;
                frmOwner.sprMain.ResumeLayout();
            }
            catch (Exception ex)
            {
                var ProjectData = ex;
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }
        // 支払検索処理
        private void SearchPayment()
        {
            try
            {
                LabelMain.Text = "検索中です...";
                this.Refresh();
                // Owner must be a frmListPayment, whose status labels are tssCount and tssSum.
                var frmOwner = (frmListPayment)Owner;
                frmOwner.tssCount.Text = Common.DispKensu(0);
                frmOwner.tssSum.Text = Common.DispSum(0);
                frmOwner.sprMain.SuspendLayout();
                FarPoint.Win.Spread.SheetView shMain = frmOwner.sprMain.ActiveSheet;
                shMain.Rows.Clear();
                shMain.ColumnHeader.Columns[0, shMain.Columns.Count - 1].ResetSortIndicator();
                shMain.RowHeader.Columns[0].Width = 100f;
                var da = new DatabaseAccess();
                string sqlCondition = "";
                // Only amount rows of 購入 or 入出金 headers with 入出金区分 出金 are listed; the enum values
                // are written as integers.
                sqlCondition = sqlCondition + "WHERE (HDR.種別 = " + (int)Def.出納ヘッダ種別.購入;
                sqlCondition = sqlCondition + " OR HDR.種別 = " + (int)Def.出納ヘッダ種別.入出金 + ")";
                sqlCondition = sqlCondition + " AND AMR.入出金区分 = " + (int)Def.入出金区分.出金;
                if ((frmOwner.DateFrom != null))
                {
                    // Dates here filter AMR.日付 on the amount rows.
                    sqlCondition = sqlCondition + " AND AMR.日付 >= " + da.SQLColumn(frmOwner.DateFrom.Value.ToString("yyyy/MM/dd"), false);
                }

                if ((frmOwner.DateTo != null))
                {
                    sqlCondition = sqlCondition + " AND AMR.日付 <= " + da.SQLColumn(frmOwner.DateTo.Value.ToString("yyyy/MM/dd"), false);
                }

                // The free text spans five columns: DTL.品名, the two shop columns, AMR.備考 and
                // HDR.備考.
                string allCondition = frmOwner.txtAll.Text.Trim().Replace("'", "''");
                if ((Operators.CompareString(allCondition, "", false) != 0))
                {
                    sqlCondition += " AND (";
                    sqlCondition = sqlCondition + "DTL.品名 Like '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.ショップ名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.店舗名 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR AMR.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition = sqlCondition + " OR HDR.備考 LIKE '%" + allCondition + "%'";
                    sqlCondition += ")";
                }

                // Payment method and detail filter AMR directly, without the EXISTS used by the
                // header search, because the rows listed are the amount rows themselves.
                if ((Operators.ConditionalCompareObjectNotEqual(frmOwner.cboPaymentMethod.SelectedValue, 0, false)))
                {
                    sqlCondition = sqlCondition + " AND AMR.支払方法コード = " + Conversions.ToInteger(frmOwner.cboPaymentMethod.SelectedValue).ToString();
                    if ((Operators.ConditionalCompareObjectNotEqual(frmOwner.cboPaymentDetail.SelectedValue, 0, false)))
                    {
                        sqlCondition = sqlCondition + " AND AMR.支払方法詳細コード = " + Conversions.ToInteger(frmOwner.cboPaymentDetail.SelectedValue).ToString();
                    }
                }

                // Date order keeps equal dates adjacent for the span merging.
                sqlCondition += " ORDER BY AMR.日付, AMR.ヘッダ番号, AMR.金額番号";
                da.GetPaymentList(sqlCondition);
                // No rows are skipped here, so the sheet is sized to the list up front and sheet
                // row i always matches list entry i.
                shMain.Rows.Count = da.Data_PaymentList.Count();
                int topRow = 0;
                int sumPriceTax = 0;
                int i = 0;
                var loopTo = checked(da.Data_PaymentList.Count() - 1);
                for (i = 0; i <= loopTo; i++)
                {
                    shMain.Cells[i, shMain.Columns["日付"].Index].Value = da.Data_PaymentList[i].出納金額.C01_日付;
                    shMain.Cells[i, shMain.Columns["日付表示"].Index].Value = da.Data_PaymentList[i].出納金額.C01_日付;
                    if (DateTime.TryParse(da.Data_PaymentList[i].出納金額.C01_日付, out var dt))
                    {
                        shMain.Cells[i, shMain.Columns["曜日"].Index].Value = dt.ToString("ddd");
                        switch (dt.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                {
                                    shMain.Cells[i, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSunday;
                                    break;
                                }

                            case DayOfWeek.Saturday:
                                {
                                    shMain.Cells[i, shMain.Columns["曜日"].Index].ForeColor = ControlLib.ControlUtil.ColorWeekSaturday;
                                    break;
                                }

                            default:
                                {
                                    shMain.Cells[i, shMain.Columns["曜日"].Index].ForeColor = Color.Empty;
                                    break;
                                }
                        }
                    }

                    // The equal-date test reads the list rather than sheet cells, which works
                    // because list and sheet rows line up.
                    if ((i > 0 && Operators.CompareString(da.Data_PaymentList[checked(i - 1)].出納金額.C01_日付, da.Data_PaymentList[i].出納金額.C01_日付, false) == 0))
                    {
                        shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["日付表示"].Index].RowSpan + 1;
                        shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan = shMain.Cells[topRow, shMain.Columns["曜日"].Index].RowSpan + 1;
                    }
                    else
                    {
                        topRow = i;
                    }

                    // A 確認フラグ of 1 becomes a checked checkbox; any other value leaves it
                    // unchecked.
                    shMain.Cells[i, shMain.Columns["確認フラグ"].Index].Value = da.Data_PaymentList[i].出納金額.C11_確認フラグ == 1;
                    shMain.Cells[i, shMain.Columns["ヘッダ番号"].Index].Value = da.Data_PaymentList[i].出納金額.C02_ヘッダ番号;
                    shMain.Cells[i, shMain.Columns["金額番号"].Index].Value = da.Data_PaymentList[i].出納金額.C03_金額番号;
                    shMain.Cells[i, shMain.Columns["種別"].Index].Value = da.Data_PaymentList[i].C03_種別;
                    // 種別 is 1-based into the Enum.GetValues array of 出納ヘッダ種別, as with 入出金区分 in the
                    // header search.
                    shMain.Cells[i, shMain.Columns["種別名"].Index].Value = NewLateBinding.LateIndexGet(Enum.GetValues(typeof(Def.出納ヘッダ種別)), new object[] { checked(da.Data_PaymentList[i].C03_種別 - 1) }, null).ToString();
                    shMain.Cells[i, shMain.Columns["購入先"].Index].Value = string.Join(" ", new[] { da.Data_PaymentList[i].C01_ショップ名, da.Data_PaymentList[i].C02_店舗名 });
                    shMain.Cells[i, shMain.Columns["支払方法コード"].Index].Value = da.Data_PaymentList[i].出納金額.C05_支払方法コード;
                    shMain.Cells[i, shMain.Columns["支払方法名"].Index].Value = da.Data_PaymentList[i].出納金額.C06_支払方法名;
                    shMain.Cells[i, shMain.Columns["支払方法詳細コード"].Index].Value = da.Data_PaymentList[i].出納金額.C07_支払方法詳細コード;
                    shMain.Cells[i, shMain.Columns["支払方法詳細名"].Index].Value = da.Data_PaymentList[i].出納金額.C08_支払方法詳細名;
                    shMain.Cells[i, shMain.Columns["金額"].Index].Value = da.Data_PaymentList[i].出納金額.C09_金額;
                    shMain.Cells[i, shMain.Columns["備考"].Index].Value = da.Data_PaymentList[i].出納金額.C10_備考;
                    // Every listed amount is added, so tssSum covers all rows.
                    sumPriceTax += da.Data_PaymentList[i].出納金額.C09_金額;

                    // 入出金 rows show the list row's C05_備考 as 内容; every other 種別 shows C04_内容.
                    switch (da.Data_PaymentList[i].C03_種別)
                    {
                        case (int)Def.出納ヘッダ種別.入出金:
                            {
                                shMain.Cells[i, shMain.Columns["内容"].Index].Value = da.Data_PaymentList[i].C05_備考;
                                break;
                            }

                        default:
                            {
                                shMain.Cells[i, shMain.Columns["内容"].Index].Value = da.Data_PaymentList[i].C04_内容;
                                break;
                            }
                    }

                    // 確認済であれば色付け
                    if ((da.Data_PaymentList[i].出納金額.C11_確認フラグ == 1))
                    {
                        shMain.Cells[i, shMain.Columns["ヘッダ番号"].Index, i, shMain.Columns.Count - 1].BackColor = Def.COLOR_KAKUNIN;
                    }

                    {
                        var withBlock1 = frmOwner;
                        var withBlock2 = withBlock1.sprMain;
                        ControlLib.SpreadUtil.SetRowHeight(ref withBlock2, i);
                        withBlock1.sprMain = withBlock2;
                    }

                    // Centres the checkbox vertically within the row.
                    shMain.Cells[i, shMain.Columns["確認フラグ"].Index].VerticalAlignment = CellVerticalAlignment.Center;
                    pbMain.Value = new decimal(checked(100 * (i + 1)) / (double)da.Data_PaymentList.Count());
                    pbMain.Refresh();
                }

                // The count is the list size, which equals the sheet row count here.
                frmOwner.tssCount.Text = Common.DispKensu(da.Data_PaymentList.Count());
                frmOwner.tssSum.Text = Common.DispSum(sumPriceTax);
                {
                    var withBlock = frmOwner;
                    var withBlock1 = withBlock.sprMain;
                    ControlLib.SpreadUtil.SetRowHeaderWidth(ref withBlock1);
                    withBlock.sprMain = withBlock1;
                }

                shMain.SetActiveCell(0, 0);
                frmOwner.sprMain.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
                shMain = null;
                frmOwner.sprMain.ResumeLayout();
            }
            catch (Exception ex)
            {
                var ProjectData = ex;
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }
        // EXCEL作成処理(上記3画面共通)
        public void ExcelSpreadList(FarPoint.Win.Spread.RalraNo spr)
        {
            // Starts false so a caller sees false whenever the export returns early or fails.
            CreateExcelFlg = false;
            try
            {
                LabelMain.Text = "ファイル作成中です...";
                this.Refresh();
                // Microsoft.Office.Interop.Excelオブジェクトの初期化
                if (!ExcelLibrary.CreateExcel())
                {
                    // If CreateExcel reports failure, the method returns with no message and the
                    // flag still false.
                    return;
                }

                // Excelを操作中の画面は表示しない
                ExcelLibrary.xlApplication.Visible = false;
                // Alerts, screen updates and events stay off while the sheet is filled and are
                // switched back on only at the end of the success path.
                ExcelLibrary.xlApplication.DisplayAlerts = false;
                ExcelLibrary.xlApplication.ScreenUpdating = false;
                ExcelLibrary.xlApplication.EnableEvents = false;
                // ブックに新しいワークシートを追加する
                ExcelLibrary.xlWorkBook = ExcelLibrary.xlWorkBooks.Add(Missing.Value);
                // A new workbook is added and its first worksheet becomes the output sheet.
                var xlSheet = (Microsoft.Office.Interop.Excel.Worksheet)ExcelLibrary.xlApplication.Worksheets[1];
                xlSheet.Select(Missing.Value);
                // spr is the spread passed in by Form_Shown; only its active sheet is exported.
                FarPoint.Win.Spread.SheetView shMain = spr.ActiveSheet;
                // 非表示列数をカウントし、画面のカラム数取得
                int useColCnt = 0;
                // First pass over the columns: counts the ones to export, sets their format and
                // alignment, and writes the header text into row 1.
                var loopTo = checked(shMain.Columns.Count - 1);
                for (int c = 0; c <= loopTo; c++)
                {
                    // 表示列のみ
                    if (!shMain.Columns[c].Visible || shMain.Columns[c].CellType.GetType() == typeof(FarPoint.Win.Spread.CellType.CheckBoxCellType))
                    {
                        // The same skip rule is repeated in the data loop, so exported columns
                        // line up in both passes.
                        continue;
                    }

                    // useColCnt is incremented before use, so the first exported column is Excel
                    // column 1. Non-number columns get the text format "@" so Excel keeps the text
                    // as written; number columns keep the default format.
                    useColCnt += 1;
                    // 列書式と列配置設定
                    if (shMain.Columns[c].CellType.GetType() != typeof(FarPoint.Win.Spread.CellType.NumberCellType))
                    {
                        // 数値ではない
                        NewLateBinding.LateSetComplex(xlSheet.Columns[useColCnt, Missing.Value], null, "NumberFormatLocal", new object[] { "@" }, null, null, false, true);
                    }

                    // Only centre and right alignment are copied; any other alignment leaves the
                    // Excel default.
                    switch (shMain.Columns[c].HorizontalAlignment)
                    {
                        case FarPoint.Win.Spread.CellHorizontalAlignment.Center:
                            {
                                NewLateBinding.LateSetComplex(xlSheet.Columns[useColCnt, Missing.Value], null, "HorizontalAlignment", new object[] { Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter }, null, null, false, true);
                                break;
                            }

                        case FarPoint.Win.Spread.CellHorizontalAlignment.Right:
                            {
                                NewLateBinding.LateSetComplex(xlSheet.Columns[useColCnt, Missing.Value], null, "HorizontalAlignment", new object[] { Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight }, null, null, false, true);
                                break;
                            }
                    }

                    // Row 1 gets the spread column's header text.
                    xlSheet.Cells[1, useColCnt] = shMain.ColumnHeader.Cells[0, c].Value;
                }

                // The data goes into a rows × exported-columns array so the whole block can be
                // written in one range assignment instead of cell by cell.
                int rc = shMain.Rows.Count;
                var arrOut = new object[checked(rc - 1 + 1), useColCnt - 1 + 1];

                // ヘッダー行を除くデータ行を作成
                for (int r = 0, loopTo1 = checked(rc - 1); r <= loopTo1; r++)
                {
                    // c is the 0-based array column; it advances only for exported columns, so it
                    // matches useColCnt - 1 from the first pass.
                    int c = 0;
                    // 列を繰り返す
                    var loopTo2 = checked(shMain.Columns.Count - 1);
                    for (int d = 0; d <= loopTo2; d++)
                    {
                        // 非表示 AndAlso チェックボックスは出力しない
                        if (!shMain.Columns[d].Visible || shMain.Columns[d].CellType.GetType() == typeof(FarPoint.Win.Spread.CellType.CheckBoxCellType))
                        {
                            continue;
                        }

                        // Text is taken rather than Value, so numbers and dates are written as the
                        // spread displays them.
                        arrOut[r, c] = shMain.Cells[r, d].Text;
                        c = checked(c + 1);
                    }

                    // Progress is set after each row r as 100 / rows × r, e.g. with 4 rows it
                    // shows 0, 25, 50 and 75.
                    pbMain.Value = new decimal(100f / shMain.Rows.Count * r);
                    this.Refresh();
                }

                // UsedRangeに配列の値を入れる
                NewLateBinding.LateSetComplex(
                    ExcelLibrary.xlWorkBook.ActiveSheet, null, "Range", new object[] {
                        NewLateBinding.LateGet(ExcelLibrary.xlWorkBook.ActiveSheet, null, "Cells", new object[] {
                            2,
                            1
                        }, null, null, null), NewLateBinding.LateGet(ExcelLibrary.xlWorkBook.ActiveSheet, null, "Cells", new object[] {
                            shMain.Rows.Count - 1 + 2,
                            useColCnt
                        }, null, null, null),
                        arrOut
                    }, null, null, false, true);
                // 列幅自動調整(ワークシート内 全ての列を対象)
                xlSheet.Columns.AutoFit();
                // After AutoFit, any exported column wider than 50 is capped at 50.
                for (int i = 1, loopTo3 = useColCnt; i <= loopTo3; i++)
                {
                    if (Operators.ConditionalCompareObjectEqual(true, Operators.CompareObjectGreater(NewLateBinding.LateGet(xlSheet.Columns[i, Missing.Value], null, "ColumnWidth", new object[] { }, null, null, null), 50, false), false))
                    {
                        NewLateBinding.LateSetComplex(xlSheet.Columns[i, Missing.Value], null, "ColumnWidth", new object[] { 50 }, null, null, false, true);
                    }
                }

                shMain = null;

                // データの先頭セルを選択状態とする
                xlSheet.Range["A2"].Select();
                // A2 is selected before freezing panes, so the freeze sits above row 2 and the
                // header row stays visible while scrolling.
                ExcelLibrary.xlApplication.ActiveWindow.FreezePanes = true;

                // Excelを最大化
                ExcelLibrary.ExcelMaximized();
                // Excelを表示する
                ExcelLibrary.xlApplication.Visible = true;
                // The application flags are restored only here; the catch path calls ExcelFinalize
                // instead.
                ExcelLibrary.xlApplication.DisplayAlerts = true;
                ExcelLibrary.xlApplication.ScreenUpdating = true;
                ExcelLibrary.xlApplication.EnableEvents = true;
                // Set only after Excel is visible and its flags restored.
                CreateExcelFlg = true;
            }
            catch (Exception ex)
            {
                // On any exception the failure is logged and shown, and ExcelFinalize is called.
                var ProjectData = ex;
                Logger.WriteLog("EXCEL作成に失敗しました。");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("EXCEL作成に失敗しました。");
                ExcelLibrary.ExcelFinalize();
            }
        }
        // バックアップ作成
        public void Backup()
        {
            try
            {
                LabelMain.Text = "バックアップ中です...";
                this.Refresh();
                // Owner must be a frmBackup; txtFolder is the destination folder.
                var frmOwner = (frmBackup)Owner;
                // バックアップDBファイル
                string filePath = Path.Combine(frmOwner.txtFolder.Text, Common.DBFileName);
                // 出力先ディレクトリ作成
                if (!Directory.Exists(frmOwner.txtFolder.Text))
                {
                    // The destination folder is created when missing so the copy has somewhere to
                    // write; the database file is then copied there, overwriting any earlier
                    // backup of the same name.
                    Directory.CreateDirectory(frmOwner.txtFolder.Text);
                }

                // コピー
                File.Copy(Common.DBPathName, filePath, true);
                // 画像フォルダ
                string imageFolder = Path.Combine(frmOwner.txtFolder.Text, "Image");
                // 出力先ディレクトリ作成
                if (!Directory.Exists(imageFolder))
                {
                    // The Image subfolder of the backup is created the same way before images are
                    // copied.
                    Directory.CreateDirectory(imageFolder);
                }

                // 画像フォルダのファイル数取得
                var di = new DirectoryInfo(Env.ImageDirectory);
                // Files are counted with one GetFiles call and copied from another; only the top
                // level of Env.ImageDirectory is copied, and an empty folder skips the loop, so
                // there is no division by zero.
                int imageCount = di.GetFiles().Count();
                int i = 0;
                // Files already in the backup's Image folder are overwritten by name and never
                // deleted, so the backup can hold more images than the source.
                foreach (var fileInfo in di.GetFiles())
                {
                    i += 1;
                    // 画像をコピー
                    fileInfo.CopyTo(Path.Combine(imageFolder, fileInfo.Name), true);
                    // Progress is i out of the file count, e.g. the 3rd of 12 files sets 25.
                    pbMain.Value = new decimal(checked(100 * i) / (double)imageCount);
                    this.Refresh();
                }

                MessageBx.ShowInfomation("バックアップが完了しました。");
            }
            catch (Exception ex)
            {
                var ProjectData = ex;
                // The format argument fills {0} in both the log line and the dialog.
                Logger.WriteLog("{0}に失敗しました。", "バックアップ");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "バックアップ");
            }
        }
        // バックアップ復元
        public void Restore()
        {
            try
            {
                LabelMain.Text = "バックアップの復元中です...";
                this.Refresh();
                // Owner must be a frmBackup; txtFolder names the folder to restore from.
                var frmOwner = (frmBackup)Owner;
                // バックアップDBファイル
                string filePath = Path.Combine(frmOwner.txtFolder.Text, Common.DBFileName);
                // Without a database file in the chosen folder nothing is changed, and the method
                // returns after an information message.
                if (!File.Exists(filePath))
                {
                    MessageBx.ShowInfomation("バックアップが存在しません。");
                    return;
                }

                // コピー
                File.Copy(filePath, Common.DBPathName, true);
                // 画像格納フォルダに復元
                var di = new DirectoryInfo(Env.ImageDirectory);
                // The database file has already been copied over Common.DBPathName; existing
                // images are deleted only after that copy succeeded, so a failed database copy
                // leaves the images as they were.
                if (Directory.Exists(Env.ImageDirectory))
                {
                    // 画像フォルダのファイルをすべて削除
                    foreach (var fileInfo in di.GetFiles())
                    {
                        fileInfo.Delete();
                    }
                }

                // The image directory is recreated if missing so the copies below have a target.
                if (!Directory.Exists(Env.ImageDirectory))
                {
                    Directory.CreateDirectory(Env.ImageDirectory);
                }

                // If the backup has no Image folder, the image directory is left empty after the
                // deletion above.
                string imageFolder = Path.Combine(frmOwner.txtFolder.Text, "Image");
                // フォルダが存在した場合は画像をコピーする
                if (Directory.Exists(imageFolder))
                {
                    var di2 = new DirectoryInfo(imageFolder);
                    int imageCount = di2.GetFiles().Count();
                    int i = 0;
                    foreach (var fileInfo in di2.GetFiles())
                    {
                        i += 1;
                        // 画像をコピー
                        fileInfo.CopyTo(Path.Combine(Env.ImageDirectory, fileInfo.Name), true);
                        // Progress is i out of the number of files in the backup's Image folder.
                        pbMain.Value = new decimal(checked(100 * i) / (double)imageCount);
                        this.Refresh();
                    }
                }

                MessageBx.ShowInfomation("バックアップの復元が完了しました。");
            }
            catch (Exception ex)
            {
                // Failures are logged and shown; a failure after the database copy leaves it
                // replaced while the image directory may be only partly restored.
                var ProjectData = ex;
                Logger.WriteLog("{0}に失敗しました。", "バックアップの復元");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "バックアップの復元");
            }
        }
        // メイン画像出力
        public void OutputImageMain()
        {
            try
            {
                LabelMain.Text = "出力中です...";
                this.Refresh();
                // Owner must be a frmOutputImage, and that form's own Owner must be the frmMain
                // whose sheet SearchAccountHeader filled.
                var frmOwner = (frmOutputImage)Owner;
                var frmMain = (frmMain)frmOwner.Owner;
                // 出力先がなければ作成
                if (!Directory.Exists(frmOwner.txtFolder.Text))
                {
                    // The destination folder is created when missing.
                    Directory.CreateDirectory(frmOwner.txtFolder.Text);
                }

                FarPoint.Win.Spread.SheetView shMain = frmMain.sprMain.ActiveSheet;
                // Walks every row currently in the main sheet, which is whatever the last search
                // left there.
                int rowCnt = shMain.Rows.Count;
                for (int i = 0, loopTo = checked(rowCnt - 1); i <= loopTo; i++)
                {
                    string date = shMain.Cells[i, shMain.Columns["日付"].Index].Text;
                    int headerNo = Conversions.ToInteger(shMain.Cells[i, shMain.Columns["ヘッダ番号"].Index].Value);
                    string abstracts = Conversions.ToString(shMain.Cells[i, shMain.Columns["摘要"].Index].Value);
                    // The cell must hold the string[] stored by the search; a null value fails at
                    // Count and ends the whole output in the outer catch.
                    string[] imageFileNames = (string[])shMain.Cells[i, shMain.Columns["画像ファイル名"].Index].Value;
                    int cnt = imageFileNames.Count();
                    for (int j = 0, loopTo1 = checked(cnt - 1); j <= loopTo1; j++)
                    {
                        // 画像ファイル
                        var sourceFile = new FileInfo(imageFileNames[j]);
                        // Listed files that no longer exist are skipped without a message.
                        if ((sourceFile.Exists))
                        {
                            // The 摘要 text is inserted before ".jpg", e.g. a.jpg with 摘要 S becomes
                            // a_S.jpg; Replace is case-sensitive and replaces every occurrence, so
                            // a name without ".jpg" stays unchanged.
                            string fileName = sourceFile.Name.Replace(".jpg", "_" + abstracts + ".jpg");
                            // The new name goes through Common.ReplaceFileName before copying, and
                            // an existing file of that name is overwritten.
                            try
                            {
                                // 画像をコピー
                                sourceFile.CopyTo(Path.Combine(frmOwner.txtFolder.Text, Common.ReplaceFileName(fileName)), true);
                            }
                            catch (Exception ex)
                            {
                                // If the renamed copy throws, the file is copied under its own
                                // name instead; an error from this second copy is not caught here
                                // and ends the output.
                                var ProjectData = ex;
                                // 出力できない場合は日付をファイル名とする
                                sourceFile.CopyTo(Path.Combine(frmOwner.txtFolder.Text, sourceFile.Name), true);
                                // ClearProjectError resets the Visual Basic error state after the
                                // handled exception.
                                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                            }
                        }
                    }

                    // Progress advances once per sheet row, however many images that row has.
                    pbMain.Value = new decimal(checked(100 * (i + 1)) / (double)rowCnt);
                    pbMain.Refresh();
                }

                shMain = null;
                MessageBx.ShowInfomation("出力が完了しました。");
            }
            catch (Exception ex)
            {
                var ProjectData = ex;
                Logger.WriteLog("{0}に失敗しました。", "画像出力");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像出力");
            }
        }
        // 詳細画像出力
        public void OutputImageDetail()
        {
            try
            {
                LabelMain.Text = "出力中です...";
                this.Refresh();
                var frmOwner = (frmOutputImage)Owner;
                // Same flow as OutputImageMain, but the owner's Owner must be a frmListProduct,
                // and file names gain the 購入先 and 品名 texts.
                var frmOwnerList = (frmListProduct)frmOwner.Owner;
                // 出力先がなければ作成
                if (!Directory.Exists(frmOwner.txtFolder.Text))
                {
                    // The destination folder is created when missing.
                    Directory.CreateDirectory(frmOwner.txtFolder.Text);
                }

                FarPoint.Win.Spread.SheetView shMain = frmOwnerList.sprMain.ActiveSheet;
                int rowCnt = shMain.Rows.Count;
                for (int i = 0, loopTo = checked(rowCnt - 1); i <= loopTo; i++)
                {
                    string date = shMain.Cells[i, shMain.Columns["日付"].Index].Text;
                    int headerNo = Conversions.ToInteger(shMain.Cells[i, shMain.Columns["ヘッダ番号"].Index].Value);
                    string shop = Conversions.ToString(shMain.Cells[i, shMain.Columns["購入先"].Index].Value);
                    string productName = Conversions.ToString(shMain.Cells[i, shMain.Columns["品名"].Index].Value);
                    // As in OutputImageMain, the cell must hold the string[] stored by
                    // SearchProduct.
                    string[] imageFileNames = (string[])shMain.Cells[i, shMain.Columns["画像ファイル名"].Index].Value;
                    int cnt = imageFileNames.Count();
                    for (int j = 0, loopTo1 = checked(cnt - 1); j <= loopTo1; j++)
                    {
                        // 画像ファイル
                        var sourceFile = new FileInfo(imageFileNames[j]);
                        if ((sourceFile.Exists))
                        {
                            // E.g. a.jpg with 購入先 S and 品名 P becomes a_S_P.jpg; a name without
                            // ".jpg" stays unchanged.
                            string fileName = sourceFile.Name.Replace(".jpg", "_" + shop + "_" + productName + ".jpg");
                            try
                            {
                                // 画像をコピー
                                sourceFile.CopyTo(Path.Combine(frmOwner.txtFolder.Text, Common.ReplaceFileName(fileName)), true);
                            }
                            catch (Exception ex)
                            {
                                // Falls back to the original file name when the renamed copy
                                // throws; an error here goes to the outer catch.
                                var ProjectData = ex;
                                // 出力できない場合は日付をファイル名とする
                                sourceFile.CopyTo(Path.Combine(frmOwner.txtFolder.Text, sourceFile.Name), true);
                                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
                            }
                        }
                    }

                    // Progress advances once per sheet row.
                    pbMain.Value = new decimal(checked(100 * (i + 1)) / (double)rowCnt);
                    pbMain.Refresh();
                }

                shMain = null;
                MessageBx.ShowInfomation("出力が完了しました。");
            }
            catch (Exception ex)
            {
                var ProjectData = ex;
                Logger.WriteLog("{0}に失敗しました。", "画像出力");
                Logger.WriteLog(ProjectData.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "画像出力");
            }
        }
        // Formを閉じる
        private void Form_Shown(object sender, EventArgs e)
        {
            // The bar is reset to zero and repainted before the job starts.
            pbMain.Value = decimal.Zero;
            this.Refresh();
            // パラメータが渡されていない場合も何もしない
            if (Owner != null)
            {
                // Each case runs its job synchronously; when the job returns, control falls
                // through to Close.
                switch (ProcNo)
                {
                    // 出納ヘッダ検索
                    case 処理.出納ヘッダ検索:
                        {
                            SearchAccountHeader();
                            break;
                        }
                    // 商品検索
                    case 処理.商品検索:
                        {
                            SearchProduct();
                            break;
                        }
                    // 支払検索
                    case 処理.支払検索:
                        {
                            SearchPayment();
                            break;
                        }
                    // メインEXCEL
                    case 処理.EXCELメイン:
                        {
                            // The EXCEL cases cast Owner to the form whose spread is exported and
                            // pass its sprMain; a mismatched owner type throws here, before the
                            // export's own error handling.
                            var frmOwner = (frmMain)Owner;
                            ExcelSpreadList(frmOwner.sprMain);
                            break;
                        }
                    // 商品EXCEL
                    case 処理.EXCEL商品一覧:
                        {
                            var frmOwnerList = (frmListProduct)Owner;
                            ExcelSpreadList(frmOwnerList.sprMain);
                            break;
                        }
                    // 支払EXCEL
                    case 処理.EXCEL支払一覧:
                        {
                            var frmOwnerList = (frmListPayment)Owner;
                            ExcelSpreadList(frmOwnerList.sprMain);
                            break;
                        }
                    // バックアップ作成
                    case 処理.バックアップ作成:
                        {
                            var frmOwner = (frmBackup)Owner;
                            Backup();
                            break;
                        }
                    // バックアップ復元
                    case 処理.バックアップ復元:
                        {
                            var frmOwner = (frmBackup)Owner;
                            Restore();
                            break;
                        }
                    // メイン画像出力
                    case 処理.メイン画像出力:
                        {
                            var frmOwner = (frmOutputImage)Owner;
                            OutputImageMain();
                            break;
                        }
                    // 詳細画像出力
                    case 処理.詳細画像出力:
                        {
                            var frmOwner = (frmOutputImage)Owner;
                            OutputImageDetail();
                            break;
                        }
                }
            }

            // Closes the progress form once the selected job has returned, whether it succeeded,
            // failed or none ran.
            this.Close();
        }
    }
}
