/*
 * Edits the payment method master and its detail master in two linked grids: methods on the left,
 * details of the selected method on the right. Method rows live only in their grid until saved.
 * Details for every method are kept in Data_PaymentDetail, and the right grid is rebuilt from that
 * list whenever the method selection changes. After each detail edit, SetDataPaymentDetail writes
 * the grid's rows back into the list. SaveProc then builds the method array from the grid and
 * hands it, with the list, to DatabaseAccess. ChangeFlag guards closing with unsaved edits, and
 * SaveFlag makes a closed form report DialogResult.Yes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    public partial class frmMstListPayment : BaseForm
    {
        /// <summary>
        /// Handlers are attached and both flags cleared before InitializeComponent runs. The grid
        /// and button events themselves are wired by the designer property setters, not here.
        /// </summary>
        public frmMstListPayment() : base()
        {
            Load += frmMstListPayment_Load;
            KeyDown += Form_KeyDown;
            Closing += Form_Closing;
            ChangeFlag = false;
            SaveFlag = false;

            // この呼び出しはデザイナーで必要です。
            InitializeComponent();
        }

        /// <summary>
        /// 支払方法明細
        /// </summary>
        /// <remarks></remarks>
        private List<DatabaseAccess.支払方法詳細マスタレイアウト> Data_PaymentDetail;

        /// <summary>
        /// 変更フラグ
        /// </summary>
        /// <remarks></remarks>
        private bool _ChangeFlag;

        /// <summary>
        /// Set true by every add, edit, delete or move and false after loading or saving.
        /// Form_Closing reads it to ask before discarding edits.
        /// </summary>
        private bool ChangeFlag
        {
            get
            {
                return _ChangeFlag;
            }

            set
            {
                _ChangeFlag = value;
            }
        }

        /// <summary>
        /// 保存フラグ
        /// </summary>
        /// <remarks></remarks>
        private bool _SaveFlag;

        /// <summary>
        /// Becomes true only after SaveProc succeeds and is never cleared again, so one save in the
        /// session is enough for Form_Closing to report DialogResult.Yes.
        /// </summary>
        private bool SaveFlag
        {
            get
            {
                return _SaveFlag;
            }

            set
            {
                _SaveFlag = value;
            }
        }

        /// <summary>
        /// Spreadシート初期化
        /// </summary>
        /// <remarks></remarks>
        private void InitSpread()
        {
            try
            {
                FarPoint.Win.Spread.SheetView sSetSheet;
                FarPoint.Win.Spread.CellType.ImageCellType ImageType = new FarPoint.Win.Spread.CellType.ImageCellType() { Style = FarPoint.Win.RenderStyle.Normal };
                // Column lookups by string here and below match the Tag values set in the
                // designer, not the header labels. Both logo columns share the label "ロゴ画像", so
                // only the Tag tells them apart.
                sSetSheet = sprPaymentMethod.ActiveSheet;

                // The code, order and balance columns stay in the sheet as hidden data the
                // handlers read and write; only the name column is shown.
                sSetSheet.Columns["支払方法コード"].Visible = false;
                sSetSheet.Columns["表示順"].Visible = false;
                sSetSheet.Columns["残高管理"].Visible = false;
                sSetSheet.Columns["残高管理名"].Visible = false;

                sSetSheet = sprPaymentDetail.ActiveSheet;

                sSetSheet.Columns["支払方法コード"].Visible =  false;
                sSetSheet.Columns["支払方法詳細コード"].Visible = false;
                sSetSheet.Columns["表示順"].Visible =  false;
                sSetSheet.Columns["ロゴ画像"].Visible =  false;
                sSetSheet.Columns["残高管理フラグ"].Visible = false;
                // The visible logo column is given a fresh image cell type. DispImage fills it
                // with a scaled copy of the bytes kept in the hidden "ロゴ画像" column.
                sSetSheet.Columns["ロゴ画像表示"].CellType = ImageType;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("リスト初期化に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }

        }

        /// <summary>
        /// Spread作成
        /// </summary>
        /// <remarks></remarks>
        private void CreateSpread()
        {
            try
            {
                var db = new DatabaseAccess();
                sprPaymentMethod.SuspendLayout();
                var sSheet = sprPaymentMethod.ActiveSheet;
                sSheet.Rows.Clear();
                // Sort indicators are reset across all columns, from 0 to Count-1, so a reload
                // does not show arrows from an earlier sort.
                sSheet.ColumnHeader.Columns[0, sSheet.Columns.Count - 1].ResetSortIndicator();
                db.GetMstPaymentMethod("");
                // The row count is set once up front, and the loop then fills row i from element
                // i. Grid order therefore follows the order DatabaseAccess returned.
                sSheet.Rows.Count = db.Data_MstPaymentMethod.Count();
                for (int i = 0, loopTo = db.Data_MstPaymentMethod.Count() - 1; i <= loopTo; i++)
                {
                    sSheet.Cells[i, sSheet.Columns["支払方法コード"].Index].Value = db.Data_MstPaymentMethod[i].C01_支払方法コード;
                    sSheet.Cells[i, sSheet.Columns["表示順"].Index].Value = db.Data_MstPaymentMethod[i].C02_表示順;
                    sSheet.Cells[i, sSheet.Columns["支払方法名"].Index].Value = db.Data_MstPaymentMethod[i].C03_支払方法名;
                    // SetRowHeight takes the control by ref, so it goes through a local and is
                    // assigned back. Assigning to the property runs the designer setter, which
                    // removes and then re-adds its event handlers, so no handler is attached
                    // twice.
                    var spread = sprPaymentMethod;
                    ControlLib.SpreadUtil.SetRowHeight(ref spread, i);
                    sprPaymentMethod = spread;
                }

                sSheet = null;
                sprPaymentMethod.ResumeLayout();
                // Nothing is selected right after a reload, so every button that acts on a
                // selected method starts disabled until sprPaymentMethod_SelectionChanged
                // re-enables it.
                btnEditPaymentMethod.Enabled = false;
                btnDeletePaymentMethod.Enabled = false;
                btnUpPaymentMethod.Enabled = false;
                btnDownPaymentMethod.Enabled = false;
                sSheet = sprPaymentDetail.ActiveSheet;
                sSheet.Rows.Clear();
                sSheet.ColumnHeader.Columns[0, sSheet.Columns.Count - 1].ResetSortIndicator();
                db.GetMstPaymentDetail("");
                // Every detail record, for all methods, is copied into the working list. The
                // detail grid is left empty and filled only when a method is selected.
                Data_PaymentDetail = new List<DatabaseAccess.支払方法詳細マスタレイアウト>(db.Data_MstPaymentDetail);
                sSheet = null;
                // Adding a detail needs a selected method to take its code from, so this stays off
                // until a selection is made.
                btnAddPaymentDetail.Enabled = false;
                btnEditPaymentDetail.Enabled = false;
                btnDeletePaymentDetail.Enabled = false;
                btnUpPaymentDetail.Enabled = false;
                btnDownPaymentDetail.Enabled = false;
                ChangeFlag = false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }

        }


        /// <summary>
        /// 保存処理
        /// </summary>
        /// <remarks></remarks>
        private void SaveProc()
        {
            try
            {
                var db = new DatabaseAccess();
                // A new DatabaseAccess is used for saving, so the arrays written below come from
                // this form's grids and list, not from the instance used for loading.
                db.Data_MstShop = Array.Empty<DatabaseAccess.購入先マスタレイアウト>();
                var sSheet = sprPaymentMethod.ActiveSheet;
                for (int i = 0, loopTo = sSheet.Rows.Count - 1; i <= loopTo; i++)
                {
                    // The array grows by one element per row, keeping the earlier elements, so
                    // after the loop it holds exactly one entry per grid row, in grid order.
                    db.Data_MstPaymentMethod = (DatabaseAccess.支払方法マスタレイアウト[])Utils.CopyArray(db.Data_MstPaymentMethod, new DatabaseAccess.支払方法マスタレイアウト[i + 1]);
                    db.Data_MstPaymentMethod[i].C01_支払方法コード = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["支払方法コード"].Index].Value);
                    db.Data_MstPaymentMethod[i].C02_表示順 = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["表示順"].Index].Value);
                    db.Data_MstPaymentMethod[i].C03_支払方法名 = Conversions.ToString(sSheet.Cells[i, sSheet.Columns["支払方法名"].Index].Value);
                }

                sSheet = null;
                // The detail list already holds the write-backs from each detail edit. Its current
                // content, including entries for methods never opened in this session, is saved as
                // is.
                db.Data_MstPaymentDetail = Data_PaymentDetail.ToArray();
                db.SetMstPaymentMethod();
                // The flags change only after SetMstPaymentMethod returns. If it throws, the catch
                // leaves ChangeFlag set, so closing still asks before discarding.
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

        /// <summary>
        /// 支払ロゴ画像表示
        /// </summary>
        /// <param name="RowIndex"></param>
        /// <remarks></remarks>
        private void DispImage(int RowIndex)
        {
            var sSheet = sprPaymentDetail.ActiveSheet;
            // If the hidden byte cell is empty, the visible cell is cleared, so a removed logo
            // does not leave its old picture on screen.
            if (Information.IsNothing(sSheet.Cells[RowIndex, sSheet.Columns["ロゴ画像"].Index].Value))
            {
                sSheet.Cells[RowIndex, sSheet.Columns["ロゴ画像表示"].Index].Value = null;
            }
            else
            {
                var ic = new ImageConverter();
                // ImageConverter turns the stored byte array back into a Bitmap. The hidden column
                // therefore has to hold encoded image bytes, as the add and edit handlers put
                // there.
                var img = (Bitmap)ic.ConvertFrom(sSheet.Cells[RowIndex, sSheet.Columns["ロゴ画像"].Index].Value);
                // The target size is the display column's width and the row's height, each rounded
                // to whole pixels. For example, width 80 and height 39.6 give an 80 by 40 image.
                int w = System.Convert.ToInt32(System.Math.Round(sSheet.Columns["ロゴ画像表示"].Width));
                int h = System.Convert.ToInt32(System.Math.Round(sSheet.Rows[RowIndex].Height));
                sSheet.Cells[RowIndex, sSheet.Columns["ロゴ画像表示"].Index].Value = Common.HighQualityImage(img, w, h);
            }

            sSheet = null;
        }


        /// <summary>
        /// 支払方法明細表示
        /// </summary>
        /// <remarks></remarks>

        private void DispPaymentDetail()
        {
            // The detail buttons that need a selected detail row are turned off first, because the
            // grid is about to be cleared and no detail will be selected.
            int iPaymentMethodCode = 0;
            btnEditPaymentDetail.Enabled = false;
            btnDeletePaymentDetail.Enabled = false;
            btnUpPaymentDetail.Enabled = false;
            btnDownPaymentDetail.Enabled = false;
            var sSheetPM = sprPaymentDetail.ActiveSheet;
            sSheetPM.Rows.Clear();
            var sSheet = sprPaymentMethod.ActiveSheet;
            // With no method selected, the detail grid stays empty after the clear.
            if (sSheet.GetSelections().Count() != 0)
            {
                iPaymentMethodCode = Conversions.ToInteger(sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法コード"].Index].Value);
                sSheet = null;
                // Matching records are appended in list order. The list's order for a method, kept
                // up to date by SetDataPaymentDetail, is therefore the order shown.
                for (int i = 0, loopTo = Data_PaymentDetail.Count() - 1; i <= loopTo; i++)
                {
                    if (Data_PaymentDetail[i].C01_支払方法コード == iPaymentMethodCode)
                    {
                        int iRowCount = sSheetPM.Rows.Count;
                        // Each match adds a row at the end. The row height is set for images
                        // before the logo is drawn, so DispImage scales to the final height.
                        sSheetPM.Rows.Add(iRowCount, 1);
                        var spread = sprPaymentDetail;
                        ControlLib.SpreadUtil.SetRowHeightImage(ref spread, iRowCount);
                        sprPaymentDetail = spread;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["支払方法コード"].Index].Value = Data_PaymentDetail[i].C01_支払方法コード;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["支払方法詳細コード"].Index].Value = Data_PaymentDetail[i].C02_支払方法詳細コード;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["表示順"].Index].Value = Data_PaymentDetail[i].C03_表示順;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["支払方法詳細名"].Index].Value = Data_PaymentDetail[i].C04_支払方法詳細名;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["ロゴ画像"].Index].Value = Data_PaymentDetail[i].C05_ロゴ画像;
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["残高管理フラグ"].Index].Value = Data_PaymentDetail[i].C06_残高管理フラグ;
                        // The flag is used as a position in the array of Def.残高管理 values, and that
                        // value's name is shown. For a flag of 0 the first enum value's name
                        // appears.
                        sSheetPM.Cells[iRowCount, sSheetPM.Columns["残高管理名"].Index].Value = NewLateBinding.LateIndexGet(Enum.GetValues(typeof(Def.残高管理)), new object[] { Data_PaymentDetail[i].C06_残高管理フラグ }, null).ToString();
                        // DispImage must run after the byte cell above is filled, because it reads
                        // that cell to build the picture.
                        DispImage(iRowCount);
                    }
                }

                sSheetPM = null;
            }
        }

        /// <summary>
        /// 支払方法明細配列格納
        /// </summary>
        /// <remarks></remarks>

        private void SetDataPaymentDetail()
        {
            // Writes the detail grid back into Data_PaymentDetail for the method selected on the
            // left. It does nothing when no method is selected.
            int iPaymentMethodCode = 0;
            var sSheetPM = sprPaymentMethod.ActiveSheet;
            if (sSheetPM.GetSelections().Count() != 0)
            {
                iPaymentMethodCode = Conversions.ToInteger(sSheetPM.Cells[sSheetPM.ActiveRowIndex, sSheetPM.Columns["支払方法コード"].Index].Value);
                sSheetPM = null;
                var sSheet = sprPaymentDetail.ActiveSheet;
                // Entries are removed walking backwards from the end, so RemoveAt never shifts an
                // element the loop has not visited yet. The rounding step simply lowers idx by one
                // each pass.
                for (int idx = Data_PaymentDetail.Count - 1; idx >= 0; idx = (int)Math.Round(idx + -1d))
                {
                    if (Data_PaymentDetail[idx].C01_支払方法コード == iPaymentMethodCode)
                        Data_PaymentDetail.RemoveAt(idx);
                }

                // Grid rows are then appended in grid order. For example, list [A1, B1, A2] with
                // grid rows [A2, A1] for method A becomes [B1, A2, A1], which is how moves and
                // deletes change the stored order.
                for (int i = 0, loopTo = sSheet.Rows.Count - 1; i <= loopTo; i++)
                {
                    // A record starts from the struct default, and every field is then set from
                    // the row's hidden and visible cells.
                    var paymentData = default(DatabaseAccess.支払方法詳細マスタレイアウト);
                    paymentData.C01_支払方法コード = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["支払方法コード"].Index].Value);
                    paymentData.C02_支払方法詳細コード = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["支払方法詳細コード"].Index].Value);
                    paymentData.C03_表示順 = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["表示順"].Index].Value);
                    paymentData.C04_支払方法詳細名 = Conversions.ToString(sSheet.Cells[i, sSheet.Columns["支払方法詳細名"].Index].Value);
                    // The logo cell is cast straight to a byte array. Empty cells give a null
                    // array, as the add and edit handlers store null when there is no logo.
                    paymentData.C05_ロゴ画像 = (byte[])sSheet.Cells[i, sSheet.Columns["ロゴ画像"].Index].Value;
                    paymentData.C06_残高管理フラグ = Conversions.ToInteger(sSheet.Cells[i, sSheet.Columns["残高管理フラグ"].Index].Value);

                    // 配列格納
                    Data_PaymentDetail.Add(paymentData);
                }

                sSheet = null;
            }
        }

        /// <summary>
        /// Row selectors are set up on both grids before columns are hidden and data loaded. The
        /// method grid gets focus last, so keys go to it first.
        /// </summary>
        private void frmMstListPayment_Load(object sender, EventArgs e)
        {
            // グリッドの行ヘッダー列を表示
            var spread = sprPaymentMethod;
            // Both grids are put in single-select mode, so GetSelections, ActiveRowIndex and the
            // move and delete code each deal with one row at a time.
            Common.InitSpreadRowSelector(ref spread, FarPoint.Win.Spread.OperationMode.SingleSelect);
            sprPaymentMethod = spread;
            spread = sprPaymentDetail;
            Common.InitSpreadRowSelector(ref spread, FarPoint.Win.Spread.OperationMode.SingleSelect);
            sprPaymentDetail = spread;
            InitSpread();
            CreateSpread();
            ActiveControl = sprPaymentMethod;
        }
        /// <summary>
        /// F10 and F12 act like clicks on Save and Close.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
                        // Focus moves to the button, and pending messages are processed before the
                        // click. This lets the focus change and its events finish before SaveProc
                        // or Close runs.
                        btnSave.Focus();
                        Application.DoEvents();
                        btnSave.PerformClick();
                        break;
                    }

                case Keys.F12:
                    {
                        btnClose.Focus();
                        Application.DoEvents();
                        btnClose.PerformClick();
                        break;
                    }
            }
        }

        /// <summary>
        /// Answering No cancels the close, but the SaveFlag check below still runs in that case.
        /// </summary>
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            if (ChangeFlag && MessageBx.ShowQuestion("データが変更されています。終了してもよろしいですか？") == DialogResult.No)
            {
                e.Cancel = true;
            }

            if (SaveFlag)
            {
                // A caller can use the Yes result to tell that data was saved while this form was
                // open.
                DialogResult = DialogResult.Yes;
            }
        }

        /// <summary>
        /// Shared by both up buttons. The sender's Name decides which grid moves, and the same test
        /// picks which selection handler refreshes the buttons afterwards.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                FarPoint.Win.Spread.RalraNo ActiveSpread = null;
                if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnUpPaymentMethod.Name))
                {
                    ActiveSpread = sprPaymentMethod;
                }
                else if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnUpPaymentDetail.Name))
                {
                    ActiveSpread = sprPaymentDetail;
                }

                var sSheet = ActiveSpread.ActiveSheet;
                if (Conversions.ToBoolean(Common.CanMoveUp(ref ActiveSpread)))
                {
                    // Swaps the whole active row, from column 0 across all columns, with the row
                    // above. The false argument swaps values only, without formulas.
                    sSheet.SwapRange(sSheet.ActiveRowIndex, 0, sSheet.ActiveRowIndex - 1, 0, 1, sSheet.Columns.Count, false);
                    // The active cell follows the moved row one position up, and the row is then
                    // selected again, so repeated clicks keep moving the same record.
                    ControlLib.SpreadUtil.SetActiveCell(ref ActiveSpread, sSheet.ActiveRowIndex - 1, 0);
                    sSheet.AddSelection(sSheet.ActiveRowIndex, -1, 1, -1);
                    // Common.ReNumbering is given the "表示順" column after the swap, so the hidden
                    // order values follow the new row positions that SaveProc and
                    // SetDataPaymentDetail read.
                    Common.ReNumbering(ref ActiveSpread, "表示順");
                }

                if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnUpPaymentMethod.Name))
                {
                    // Refreshes the method buttons. This handler also rebuilds the detail grid
                    // from the list for the moved method.
                    sprPaymentMethod_SelectionChanged(ActiveSpread, null);
                }
                else if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnUpPaymentDetail.Name))
                {
                    sprPaymentDetail_SelectionChanged(ActiveSpread, null);
                    // A detail move changes only the grid, so it is written back to the list.
                    // Without this, the next method switch would redraw the old order.
                    SetDataPaymentDetail();
                }

                sSheet = null;
                // This is set even when CanMoveUp was false and nothing moved.
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        /// <summary>
        /// Mirrors btnUp_Click, swapping with the row below and moving the active cell down.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                FarPoint.Win.Spread.RalraNo ActiveSpread = null;
                if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnDownPaymentMethod.Name))
                {
                    ActiveSpread = sprPaymentMethod;
                }
                else if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnDownPaymentDetail.Name))
                {
                    ActiveSpread = sprPaymentDetail;
                }

                var sSheet = ActiveSpread.ActiveSheet;
                if (Conversions.ToBoolean(Common.CanMoveDown(ref ActiveSpread)))
                {
                    // The active row swaps with ActiveRowIndex + 1. CanMoveDown above decides
                    // whether such a row may be used.
                    sSheet.SwapRange(sSheet.ActiveRowIndex, 0, sSheet.ActiveRowIndex + 1, 0, 1, sSheet.Columns.Count, false);
                    ControlLib.SpreadUtil.SetActiveCell(ref ActiveSpread, sSheet.ActiveRowIndex + 1, 0);
                    sSheet.AddSelection(sSheet.ActiveRowIndex, -1, 1, -1);
                    Common.ReNumbering(ref ActiveSpread, "表示順");
                }

                if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnDownPaymentMethod.Name))
                {
                    sprPaymentMethod_SelectionChanged(ActiveSpread, null);
                }
                else if (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null).Equals(btnDownPaymentDetail.Name))
                {
                    sprPaymentDetail_SelectionChanged(ActiveSpread, null);
                    SetDataPaymentDetail();
                }

                sSheet = null;
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        /// <summary>
        /// The dialog is given an empty grid array and Add mode. The new row is created only if it
        /// closes with DialogResult.Yes.
        /// </summary>
        private void btnAddPaymentMethod_Click(object sender, EventArgs e)
        {
            try
            {
                var sSheet = sprPaymentMethod.ActiveSheet;
                var f = new frmMstPaymentMethod();
                f.SetForm(Array.Empty<FarPoint.Win.Spread.RalraNo>());
                f.Owner = this;
                f.EditMode = (int)EditModes.Add;
                if (f.ShowDialog() == DialogResult.Yes)
                {
                    int iRowCount = sSheet.Rows.Count;
                    // The row is appended at index iRowCount, which is the row count before the
                    // add.
                    sSheet.Rows.Add(iRowCount, 1);
                    var spread = sprPaymentMethod;
                    ControlLib.SpreadUtil.SetRowHeight(ref spread, iRowCount);
                    sprPaymentMethod = spread;
                    var codeCell = sSheet.Cells[iRowCount, sSheet.Columns["支払方法コード"].Index];
                    spread = sprPaymentMethod;
                    // The highest code is read after the empty row exists. The new code is that
                    // value plus one, so codes 1, 2 and 5 give 6.
                    int maxCode = Common.GetMaxValue(ref spread, "支払方法コード");
                    sprPaymentMethod = spread;
                    codeCell.Value = maxCode + 1;
                    // The order value is the new row's position counting from 1. For three
                    // existing rows the new row is index 3 and gets order 4.
                    sSheet.Cells[iRowCount, sSheet.Columns["表示順"].Index].Value = iRowCount + 1;
                    sSheet.Cells[iRowCount, sSheet.Columns["支払方法名"].Index].Value = f.txtPaymentMethod.Text;
                    ChangeFlag = true;
                }

                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Only the name of the active method row changes. Its code and order stay as they were.
        /// </summary>
        private void btnEditPaymentMethod_Click(object sender, EventArgs e)
        {
            try
            {
                var sSheet = sprPaymentMethod.ActiveSheet;
                var f = new frmMstPaymentMethod();
                f.SetForm(Array.Empty<FarPoint.Win.Spread.RalraNo>());
                f.Owner = this;
                f.EditMode = (int)EditModes.Edit;
                if (f.ShowDialog() == DialogResult.Yes)
                {
                    sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法名"].Index].Value = f.txtPaymentMethod.Text;
                    ChangeFlag = true;
                }

                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void btnDeletePaymentMethod_Click(object sender, EventArgs e)
        {
            try
            {
                // The code is read before the row is deleted, because the detail records with this
                // code are purged afterwards, when the row is gone.
                int iPaymentMethodCode = 0;
                var sSheet = sprPaymentMethod.ActiveSheet;
                iPaymentMethodCode = Conversions.ToInteger(sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法コード"].Index].Value);
                var spread = sprPaymentMethod;
                // Common.SpreadDeleteSelectRows gets the "表示順" column along with the grid.
                Common.SpreadDeleteSelectRows(ref spread, "表示順");
                sprPaymentMethod = spread;
                // If rows remain, the now-active row is selected again so the buttons and detail
                // grid refer to a real row.
                if (sSheet.Rows.Count > 0)
                {
                    spread = sprPaymentMethod;
                    ControlLib.SpreadUtil.SetActiveCell(ref spread, sSheet.ActiveRowIndex, 0);
                    sprPaymentMethod = spread;
                    sSheet.AddSelection(sSheet.ActiveRowIndex, -1, 1, -1);
                }

                // Refreshes the buttons and redraws the detail grid for whatever method is now
                // active. This runs before the purge, and the purged code no longer has a row to
                // show.
                sprPaymentMethod_SelectionChanged(sprPaymentMethod, null);
                // Walks backwards for the same reason as in SetDataPaymentDetail, removing every
                // detail of the deleted method from the list.
                for (int idx = Data_PaymentDetail.Count - 1; idx >= 0; idx = (int)Math.Round(idx + -1d))
                {
                    if (Data_PaymentDetail[idx].C01_支払方法コード == iPaymentMethodCode)
                        Data_PaymentDetail.RemoveAt(idx);
                }

                ChangeFlag = true;
                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "削除");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "削除");
            }
        }

        /// <summary>
        /// The new detail takes its method code from the active row of the method grid. This button
        /// is enabled only while a method is selected.
        /// </summary>
        private void btnAddPaymentDetail_Click(object sender, EventArgs e)
        {
            try
            {
                var sSheet = sprPaymentDetail.ActiveSheet;
                var f = new frmMstPaymentDetail();
                f.SetForm(Array.Empty<FarPoint.Win.Spread.RalraNo>());
                f.Owner = this;
                f.EditMode = (int)EditModes.Add;
                if (f.ShowDialog() == DialogResult.Yes)
                {
                    int iRowCount = sSheet.Rows.Count;
                    sSheet.Rows.Add(iRowCount, 1);
                    var spread = sprPaymentDetail;
                    ControlLib.SpreadUtil.SetRowHeightImage(ref spread, iRowCount);
                    sprPaymentDetail = spread;
                    sSheet.Cells[iRowCount, sSheet.Columns["支払方法コード"].Index].Value = sprPaymentMethod.ActiveSheet.Cells[sprPaymentMethod.ActiveSheet.ActiveRowIndex, sprPaymentMethod.ActiveSheet.Columns["支払方法コード"].Index].Value;
                    var detailCodeCell = sSheet.Cells[iRowCount, sSheet.Columns["支払方法詳細コード"].Index];
                    spread = sprPaymentDetail;
                    // The highest detail code is taken only from the detail grid, which holds the
                    // selected method's rows. Codes are therefore numbered within one method:
                    // existing 1 and 3 give 4.
                    int maxDetailCode = Common.GetMaxValue(ref spread, "支払方法詳細コード");
                    sprPaymentDetail = spread;
                    detailCodeCell.Value = maxDetailCode + 1;
                    sSheet.Cells[iRowCount, sSheet.Columns["表示順"].Index].Value = iRowCount + 1;
                    sSheet.Cells[iRowCount, sSheet.Columns["支払方法詳細名"].Index].Value = f.txtPaymentDetail.Text;
                    // The first radio button stores しない and any other choice stores する. The enum
                    // value goes in the hidden flag column and its name in the visible one.
                    if (f.rbBalance1.Checked)
                    {
                        sSheet.Cells[iRowCount, sSheet.Columns["残高管理フラグ"].Index].Value = Def.残高管理.しない;
                        sSheet.Cells[iRowCount, sSheet.Columns["残高管理名"].Index].Value = Def.残高管理.しない.ToString();
                    }
                    else
                    {
                        sSheet.Cells[iRowCount, sSheet.Columns["残高管理フラグ"].Index].Value = Def.残高管理.する;
                        sSheet.Cells[iRowCount, sSheet.Columns["残高管理名"].Index].Value = Def.残高管理.する.ToString();
                    }

                    {
                        var withBlock = new ImageConverter();
                        // The dialog's picture box Tag holds the chosen logo. If it is null, no
                        // bytes are stored; otherwise ImageConverter encodes it to bytes for the
                        // hidden column.
                        if (Information.IsNothing(f.pbLogoImage.Tag))
                        {
                            sSheet.Cells[iRowCount, sSheet.Columns["ロゴ画像"].Index].Value = null;
                        }
                        else
                        {
                            sSheet.Cells[iRowCount, sSheet.Columns["ロゴ画像"].Index].Value = (byte[])withBlock.ConvertTo(f.pbLogoImage.Tag, typeof(byte[]));
                        }
                    }

                    // The picture is drawn from the new bytes, and the row is then written back to
                    // the list so it survives a method switch and is saved.
                    DispImage(iRowCount);
                    SetDataPaymentDetail();
                    ChangeFlag = true;
                }

                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Unlike the add handler, this leaves the codes and order alone and replaces only the
        /// name, balance and logo of the active detail row.
        /// </summary>
        private void btnEditPaymentDetail_Click(object sender, EventArgs e)
        {
            try
            {
                var sSheet = sprPaymentDetail.ActiveSheet;
                var f = new frmMstPaymentDetail();
                f.SetForm(Array.Empty<FarPoint.Win.Spread.RalraNo>());
                f.Owner = this;
                f.EditMode = (int)EditModes.Edit;
                if (f.ShowDialog() == DialogResult.Yes)
                {
                    sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法詳細名"].Index].Value = f.txtPaymentDetail.Text;
                    if (f.rbBalance1.Checked)
                    {
                        sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["残高管理フラグ"].Index].Value = Def.残高管理.しない;
                        sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["残高管理名"].Index].Value = Def.残高管理.しない.ToString();
                    }
                    else
                    {
                        sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["残高管理フラグ"].Index].Value = Def.残高管理.する;
                        sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["残高管理名"].Index].Value = Def.残高管理.する.ToString();
                    }

                    {
                        var withBlock = new ImageConverter();
                        if (Information.IsNothing(f.pbLogoImage.Tag))
                        {
                            sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["ロゴ画像"].Index].Value = null;
                        }
                        else
                        {
                            sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["ロゴ画像"].Index].Value = (byte[])withBlock.ConvertTo(f.pbLogoImage.Tag, typeof(byte[]));
                        }
                    }

                    // The same redraw and write-back as the add handler, applied to the active
                    // row.
                    DispImage(sSheet.ActiveRowIndex);
                    SetDataPaymentDetail();
                    ChangeFlag = true;
                }

                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        private void btnDeletePaymentDetail_Click(object sender, EventArgs e)
        {
            try
            {
                var sSheet = sprPaymentDetail.ActiveSheet;
                var spread = sprPaymentDetail;
                Common.SpreadDeleteSelectRows(ref spread, "表示順");
                sprPaymentDetail = spread;
                // Rows that remain are re-selected, the buttons are refreshed, and the shortened
                // grid is written back so the removed detail leaves the list too.
                if (sSheet.Rows.Count > 0)
                {
                    spread = sprPaymentDetail;
                    ControlLib.SpreadUtil.SetActiveCell(ref spread, sSheet.ActiveRowIndex, 0);
                    sprPaymentDetail = spread;
                    sSheet.AddSelection(sSheet.ActiveRowIndex, -1, 1, -1);
                }

                sprPaymentDetail_SelectionChanged(sprPaymentDetail, null);
                SetDataPaymentDetail();
                ChangeFlag = true;
                sSheet = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "削除");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "削除");
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveProc();
        }

        /// <summary>
        /// Closing goes through Form_Closing, so unsaved edits still prompt for confirmation.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void sprPaymentMethod_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            // The detail grid is rebuilt first, so the method buttons below are set against the
            // new selection.
            DispPaymentDetail();
            var sSheet = sprPaymentMethod.ActiveSheet;
            // Adding details and deleting the method both require a selection whose code is not 1.
            // The method with code 1 can be edited and moved but never deleted or given details
            // here.
            btnAddPaymentDetail.Enabled = (int)Math.Round(sSheet.GetSelections().Count() - 0d) > 0 && Operators.ConditionalCompareObjectNotEqual(sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法コード"].Index].Value, 1, false);
            btnDeletePaymentMethod.Enabled = (int)Math.Round(sSheet.GetSelections().Count() - 0d) > 0 && Operators.ConditionalCompareObjectNotEqual(sSheet.Cells[sSheet.ActiveRowIndex, sSheet.Columns["支払方法コード"].Index].Value, 1, false);
            btnEditPaymentMethod.Enabled = sSheet.GetSelections().Count() > 0;
            var spread = sprPaymentMethod;
            // The plain & evaluates both sides, so CanMoveUp runs even when nothing is selected.
            btnUpPaymentMethod.Enabled = (int)Math.Round(sSheet.GetSelections().Count() - 0d) > 0 & Conversions.ToBoolean(Common.CanMoveUp(ref spread));
            sprPaymentMethod = spread;
            spread = sprPaymentMethod;
            btnDownPaymentMethod.Enabled = (int)Math.Round(sSheet.GetSelections().Count() - 0d) > 0 & Conversions.ToBoolean(Common.CanMoveDown(ref spread));
            sprPaymentMethod = spread;
            sSheet = null;
        }

        private void sprPaymentDetail_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            var sSheet = sprPaymentDetail.ActiveSheet;
            // Editing and deleting need a selected detail. Moves also need CanMoveUp or
            // CanMoveDown to agree, and are skipped without a selection.
            btnEditPaymentDetail.Enabled = sSheet.GetSelections().Count() > 0;
            btnDeletePaymentDetail.Enabled = sSheet.GetSelections().Count() > 0;
            var spread = sprPaymentDetail;
            btnUpPaymentDetail.Enabled = sSheet.GetSelections().Count() > 0 ? Conversions.ToBoolean(Common.CanMoveUp(ref spread)) : false;
            sprPaymentDetail = spread;
            spread = sprPaymentDetail;
            btnDownPaymentDetail.Enabled = sSheet.GetSelections().Count() > 0 ? Conversions.ToBoolean(Common.CanMoveDown(ref spread)) : false;
            sprPaymentDetail = spread;
            sSheet = null;
        }

        private void sprPaymentMethod_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Only a left double-click on a data cell opens the edit dialog. Clicks on column or
            // row headers are ignored.
            if (!e.ColumnHeader & !e.RowHeader & e.Button == MouseButtons.Left)
            {
                btnEditPaymentMethod.PerformClick();
            }
        }

        private void sprPaymentDetail_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            if (!e.ColumnHeader & !e.RowHeader & e.Button == MouseButtons.Left)
            {
                btnEditPaymentDetail.PerformClick();
            }
        }

        /// <summary>
        /// After a row is resized, the logo of the first row in the changed range is redrawn to fit
        /// the new height.
        /// </summary>
        private void sprPaymentDetail_RowHeightChanged(object sender, FarPoint.Win.Spread.RowHeightChangedEventArgs e)
        {
            if (!e.Header)
            {
                DispImage(Conversions.ToInteger(NewLateBinding.LateGet(e.RowList[0], null, "FirstRow", new object[] { }, null, null, null)));
            }
        }

        /// <summary>
        /// Rejects any drag that would make a row shorter than 10.
        /// </summary>
        private void sprPaymentDetail_RowHeightChanging(object sender, FarPoint.Win.Spread.RowHeightChangingEventArgs e)
        {
            if (e.Height < 10)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Only a width change of the visible logo column matters. Every row's picture is then
        /// redrawn at the new width.
        /// </summary>
        private void sprPaymentDetail_ColumnWidthChanged(object sender, FarPoint.Win.Spread.ColumnWidthChangedEventArgs e)
        {
            if (!e.Header)
            {
                var sSheet = sprPaymentDetail.ActiveSheet;
                if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(e.ColumnList[0], null, "FirstColumn", new object[] { }, null, null, null), sSheet.Columns["ロゴ画像表示"].Index, false))
                {
                    for (int i = 0, loopTo = sSheet.Rows.Count - 1; i <= loopTo; i++)
                        DispImage(i);
                }

                sSheet = null;
            }
        }

        /// <summary>
        /// As with rows, a width under 10 is refused.
        /// </summary>
        private void sprPaymentDetail_ColumnWidthChanging(object sender, FarPoint.Win.Spread.ColumnWidthChangingEventArgs e)
        {
            if (e.Width < 10)
            {
                e.Cancel = true;
            }
        }
    }
}
