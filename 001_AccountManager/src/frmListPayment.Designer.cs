using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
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
    [DesignerGenerated()]
    public partial class frmListPayment : BaseForm
    {

        // Form は、コンポーネント一覧に後処理を実行するために dispose をオーバーライドします。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // 'Windows フォーム デザイナーで必要です。
        private System.ComponentModel.IContainer components;

        // メモ : 以下のプロシージャは 'Windows フォーム デザイナーで必要です。
        // Windows フォーム デザイナーを使用して変更できます。  
        // コード エディターは使って何も変更しないで下さい。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType1 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType2 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType3 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.CheckBoxCellType CheckBoxCellType1 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType1 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType2 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType3 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType4 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType5 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType4 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType6 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType7 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType5 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType8 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType9 = new FarPoint.Win.Spread.CellType.TextCellType();
            GrapeCity.Win.Editors.Fields.DateYearField DateYearField1 = new GrapeCity.Win.Editors.Fields.DateYearField();
            GrapeCity.Win.Editors.Fields.DateLiteralField DateLiteralField1 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateMonthField DateMonthField1 = new GrapeCity.Win.Editors.Fields.DateMonthField();
            GrapeCity.Win.Editors.Fields.DateLiteralField DateLiteralField2 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateDayField DateDayField1 = new GrapeCity.Win.Editors.Fields.DateDayField();
            GrapeCity.Win.Editors.Fields.DateYearField DateYearField2 = new GrapeCity.Win.Editors.Fields.DateYearField();
            GrapeCity.Win.Editors.Fields.DateLiteralField DateLiteralField3 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateMonthField DateMonthField2 = new GrapeCity.Win.Editors.Fields.DateMonthField();
            GrapeCity.Win.Editors.Fields.DateLiteralField DateLiteralField4 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateDayField DateDayField2 = new GrapeCity.Win.Editors.Fields.DateDayField();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmListPayment));
            this.ssMain = new StatusStrip();
            this.tssCount = new ToolStripStatusLabel();
            this.tssSum = new ToolStripStatusLabel();
            this.tssMain = new ToolStripStatusLabel();
            this.sprMain = new FarPoint.Win.Spread.RalraNo();
            this.sprMain_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.pnlSearch = new Panel();
            this.btnClear = new GrapeCity.Win.Buttons.GcButton();
            this.pnlPeriod = new Panel();
            this.dtDateFrom = new GrapeCity.Win.Editors.GcDate(components);
            this.DropDownButton4 = new DropDownButton();
            this.dtDateTo = new GrapeCity.Win.Editors.GcDate(components);
            this.DropDownButton2 = new DropDownButton();
            this.lblTitle01 = new Label();
            this.pnlDate = new Panel();
            this.btnDateLast30 = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateThisYear = new GrapeCity.Win.Buttons.GcButton();
            this.btnDatePeriod = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateAllPeriod = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateThisMonth = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateToday = new GrapeCity.Win.Buttons.GcButton();
            this.lblTitleDate = new Label();
            this.lblTitlePaymentMethod = new Label();
            this.cboPaymentMethod = new GrapeCity.Win.Editors.GcComboBox(components);
            this.DropDownButton5 = new DropDownButton();
            this.cboPaymentDetail = new GrapeCity.Win.Editors.GcComboBox(components);
            this.DropDownButton6 = new DropDownButton();
            this.btnSearch = new GrapeCity.Win.Buttons.GcButton();
            this.msMain = new MenuStrip();
            this.tsMenuFile = new ToolStripMenuItem();
            this.tsMenuItemSave = new ToolStripMenuItem();
            this.tsMenuItemExcel = new ToolStripMenuItem();
            this.ToolStripSeparator1 = new ToolStripSeparator();
            this.tsMenuItemVersion = new ToolStripMenuItem();
            this.tsMenuItemClose = new ToolStripMenuItem();
            this.tsMain = new ToolStrip();
            this.tsButtonSave = new ToolStripButton();
            this.ToolStripSeparator2 = new ToolStripSeparator();
            this.tsButtonEdit = new ToolStripButton();
            this.ToolStripSeparator6 = new ToolStripSeparator();
            this.tsButtonClose = new ToolStripButton();
            this.txtAll = new GcTextBox(components);
            this.lblTitleAll = new Label();
            this.ssMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain_Sheet1)).BeginInit();
            this.pnlSearch.SuspendLayout();
            this.pnlPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateTo)).BeginInit();
            this.pnlDate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).BeginInit();
            this.msMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAll)).BeginInit();
            this.SuspendLayout();
            // 
            // ssMain
            // 
            this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.tssCount, this.tssSum, this.tssMain });
            this.ssMain.Location = new System.Drawing.Point(0, 415);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(1004, 26);
            this.ssMain.TabIndex = 5;
            this.ssMain.Text = "StatusStrip1";
            // 
            // tssCount
            // 
            this.tssCount.BorderSides = ToolStripStatusLabelBorderSides.Right;
            this.tssCount.Font = new System.Drawing.Font("Yu Gothic UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tssCount.ForeColor = Color.Black;
            this.tssCount.Name = "tssCount";
            this.tssCount.Padding = new Padding(4, 0, 4, 0);
            this.tssCount.Size = new System.Drawing.Size(68, 21);
            this.tssCount.Text = "99999件";
            this.tssCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssSum
            // 
            this.tssSum.BorderSides = ToolStripStatusLabelBorderSides.Right;
            this.tssSum.Font = new System.Drawing.Font("Yu Gothic UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tssSum.ForeColor = Color.Black;
            this.tssSum.Name = "tssSum";
            this.tssSum.Padding = new Padding(4, 0, 4, 0);
            this.tssSum.Size = new System.Drawing.Size(102, 21);
            this.tssSum.Text = "999,999,999円";
            this.tssSum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tssMain
            // 
            this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tssMain.Name = "tssMain";
            this.tssMain.Size = new System.Drawing.Size(819, 21);
            this.tssMain.Spring = true;
            this.tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sprMain
            // 
            this.sprMain.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            this.sprMain.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
                        | AnchorStyles.Left) 
                        | AnchorStyles.Right));
            this.sprMain.BorderStyle = BorderStyle.FixedSingle;
            this.sprMain.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 12f);
            this.sprMain.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.sprMain.Location = new System.Drawing.Point(2, 162);
            this.sprMain.Name = "sprMain";
            this.sprMain.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { this.sprMain_Sheet1 });
            this.sprMain.Size = new System.Drawing.Size(1000, 250);
            this.sprMain.TabIndex = 1;
            this.sprMain.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprMain_Sheet1
            // 
            this.sprMain_Sheet1.Reset();
            this.sprMain_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sprMain_Sheet1.ColumnCount = 16;
            this.sprMain_Sheet1.RowCount = 1;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "日付";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "日付";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "曜日";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "確認";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "ヘッダ番号";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "金額番号";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "種別";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "種別";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "購入先";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "支払方法コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "{支払方法}";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 11).Value = "支払方法詳細コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 12).Value = "支払方法詳細";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 13).Value = "金額";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 14).Value = "備考";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 15).Value = "内容";
            this.sprMain_Sheet1.Columns.Get(0).CellType = TextCellType1;
            this.sprMain_Sheet1.Columns.Get(0).Label = "日付";
            this.sprMain_Sheet1.Columns.Get(0).Tag = "日付";
            this.sprMain_Sheet1.Columns.Get(0).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(1).CellType = TextCellType2;
            this.sprMain_Sheet1.Columns.Get(1).Label = "日付";
            this.sprMain_Sheet1.Columns.Get(1).Tag = "日付表示";
            this.sprMain_Sheet1.Columns.Get(1).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(2).CellType = TextCellType3;
            this.sprMain_Sheet1.Columns.Get(2).Label = "曜日";
            this.sprMain_Sheet1.Columns.Get(2).Tag = "曜日";
            this.sprMain_Sheet1.Columns.Get(2).Width = 41F;
            this.sprMain_Sheet1.Columns.Get(3).CellType = CheckBoxCellType1;
            this.sprMain_Sheet1.Columns.Get(3).HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(3).Label = "確認";
            this.sprMain_Sheet1.Columns.Get(3).Tag = "確認フラグ";
            this.sprMain_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            NumberCellType1.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(4).CellType = NumberCellType1;
            this.sprMain_Sheet1.Columns.Get(4).Label = "ヘッダ番号";
            this.sprMain_Sheet1.Columns.Get(4).Tag = "ヘッダ番号";
            this.sprMain_Sheet1.Columns.Get(4).Width = 100F;
            NumberCellType2.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(5).CellType = NumberCellType2;
            this.sprMain_Sheet1.Columns.Get(5).Label = "金額番号";
            this.sprMain_Sheet1.Columns.Get(5).Tag = "金額番号";
            this.sprMain_Sheet1.Columns.Get(5).Width = 100F;
            NumberCellType3.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(6).CellType = NumberCellType3;
            this.sprMain_Sheet1.Columns.Get(6).Label = "種別";
            this.sprMain_Sheet1.Columns.Get(6).Tag = "種別";
            this.sprMain_Sheet1.Columns.Get(6).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(7).CellType = TextCellType4;
            this.sprMain_Sheet1.Columns.Get(7).Label = "種別";
            this.sprMain_Sheet1.Columns.Get(7).Tag = "種別名";
            this.sprMain_Sheet1.Columns.Get(7).Width = 100F;
            TextCellType5.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(8).CellType = TextCellType5;
            this.sprMain_Sheet1.Columns.Get(8).Label = "購入先";
            this.sprMain_Sheet1.Columns.Get(8).Tag = "購入先";
            this.sprMain_Sheet1.Columns.Get(8).Width = 200F;
            NumberCellType4.DecimalPlaces = 0;
            NumberCellType4.MinimumValue = 0D;
            this.sprMain_Sheet1.Columns.Get(9).CellType = NumberCellType4;
            this.sprMain_Sheet1.Columns.Get(9).Label = "支払方法コード";
            this.sprMain_Sheet1.Columns.Get(9).Tag = "支払方法コード";
            this.sprMain_Sheet1.Columns.Get(9).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(9).Width = 160F;
            TextCellType6.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(10).CellType = TextCellType6;
            this.sprMain_Sheet1.Columns.Get(10).Label = "{支払方法}";
            this.sprMain_Sheet1.Columns.Get(10).Tag = "支払方法名";
            this.sprMain_Sheet1.Columns.Get(10).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(10).Width = 160F;
            this.sprMain_Sheet1.Columns.Get(11).Label = "支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(11).Tag = "支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(11).Width = 160F;
            TextCellType7.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(12).CellType = TextCellType7;
            this.sprMain_Sheet1.Columns.Get(12).Label = "支払方法詳細";
            this.sprMain_Sheet1.Columns.Get(12).Tag = "支払方法詳細名";
            this.sprMain_Sheet1.Columns.Get(12).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(12).Width = 160F;
            NumberCellType5.DecimalPlaces = 0;
            NumberCellType5.MinimumValue = 0D;
            NumberCellType5.ShowSeparator = true;
            this.sprMain_Sheet1.Columns.Get(13).CellType = NumberCellType5;
            this.sprMain_Sheet1.Columns.Get(13).Label = "金額";
            this.sprMain_Sheet1.Columns.Get(13).Tag = "金額";
            this.sprMain_Sheet1.Columns.Get(13).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(13).Width = 100F;
            TextCellType8.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(14).CellType = TextCellType8;
            this.sprMain_Sheet1.Columns.Get(14).Label = "備考";
            this.sprMain_Sheet1.Columns.Get(14).Tag = "備考";
            this.sprMain_Sheet1.Columns.Get(14).Width = 200F;
            TextCellType9.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(15).CellType = TextCellType9;
            this.sprMain_Sheet1.Columns.Get(15).Label = "内容";
            this.sprMain_Sheet1.Columns.Get(15).Tag = "内容";
            this.sprMain_Sheet1.Columns.Get(15).Width = 400F;
            this.sprMain_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            this.sprMain_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sprMain_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.GrayAreaBackColor = Color.Ivory;
            this.sprMain_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.sprMain_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.pnlSearch.BackColor = Color.Honeydew;
            this.pnlSearch.BorderStyle = BorderStyle.FixedSingle;
            this.pnlSearch.Controls.Add(this.txtAll);
            this.pnlSearch.Controls.Add(this.lblTitleAll);
            this.pnlSearch.Controls.Add(this.btnClear);
            this.pnlSearch.Controls.Add(this.pnlPeriod);
            this.pnlSearch.Controls.Add(this.pnlDate);
            this.pnlSearch.Controls.Add(this.lblTitleDate);
            this.pnlSearch.Controls.Add(this.lblTitlePaymentMethod);
            this.pnlSearch.Controls.Add(this.cboPaymentMethod);
            this.pnlSearch.Controls.Add(this.cboPaymentDetail);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Location = new System.Drawing.Point(2, 52);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(1000, 108);
            this.pnlSearch.TabIndex = 0;
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnClear.BackColor = Color.WhiteSmoke;
            this.btnClear.DisabledForeColor = Color.LightGray;
            this.btnClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnClear.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClear.Location = new System.Drawing.Point(779, 10);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(100, 52);
            this.btnClear.TabIndex = 9;
            this.btnClear.Text = "条件クリア";
            this.btnClear.UseVisualStyleBackColor = false;
            // 
            // pnlPeriod
            // 
            this.pnlPeriod.BackColor = Color.Transparent;
            this.pnlPeriod.Controls.Add(this.dtDateFrom);
            this.pnlPeriod.Controls.Add(this.dtDateTo);
            this.pnlPeriod.Controls.Add(this.lblTitle01);
            this.pnlPeriod.Location = new System.Drawing.Point(98, 40);
            this.pnlPeriod.Name = "pnlPeriod";
            this.pnlPeriod.Size = new System.Drawing.Size(358, 24);
            this.pnlPeriod.TabIndex = 2;
            // 
            // dtDateFrom
            // 
            this.dtDateFrom.AlternateText.DisplayNull.ForeColor = SystemColors.WindowText;
            this.dtDateFrom.AlternateText.DisplayNull.Text = " ";
            this.dtDateFrom.BorderStyle = BorderStyle.FixedSingle;
            this.dtDateFrom.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.dtDateFrom.DropDownCalendar.ShowToday = true;
            DateLiteralField1.Text = "/";
            DateLiteralField2.Text = "/";
            this.dtDateFrom.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] { DateYearField1, DateLiteralField1, DateMonthField1, DateLiteralField2, DateDayField1 });
            this.dtDateFrom.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.dtDateFrom.ForeColor = SystemColors.ControlText;
            this.dtDateFrom.Location = new System.Drawing.Point(0, 0);
            this.dtDateFrom.MaxDate = new DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateFrom.MaxValue = new DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateFrom.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateFrom.MinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateFrom.Name = "dtDateFrom";
            this.dtDateFrom.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] { this.DropDownButton4 });
            this.dtDateFrom.Size = new System.Drawing.Size(160, 24);
            this.dtDateFrom.TabIndex = 0;
            this.dtDateFrom.Value = new DateTime(2020, 4, 10, 0, 0, 0, 0);
            // 
            // DropDownButton4
            // 
            this.DropDownButton4.Name = "DropDownButton4";
            // 
            // dtDateTo
            // 
            this.dtDateTo.AlternateText.DisplayNull.ForeColor = SystemColors.WindowText;
            this.dtDateTo.AlternateText.DisplayNull.Text = " ";
            this.dtDateTo.BorderStyle = BorderStyle.FixedSingle;
            this.dtDateTo.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.dtDateTo.DropDownCalendar.ShowToday = true;
            DateLiteralField3.Text = "/";
            DateLiteralField4.Text = "/";
            this.dtDateTo.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] { DateYearField2, DateLiteralField3, DateMonthField2, DateLiteralField4, DateDayField2 });
            this.dtDateTo.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.dtDateTo.ForeColor = SystemColors.ControlText;
            this.dtDateTo.Location = new System.Drawing.Point(195, 0);
            this.dtDateTo.MaxDate = new DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateTo.MaxValue = new DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateTo.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateTo.MinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateTo.Name = "dtDateTo";
            this.dtDateTo.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] { this.DropDownButton2 });
            this.dtDateTo.Size = new System.Drawing.Size(160, 24);
            this.dtDateTo.TabIndex = 2;
            this.dtDateTo.Value = new DateTime(2020, 4, 10, 0, 0, 0, 0);
            // 
            // DropDownButton2
            // 
            this.DropDownButton2.Name = "DropDownButton2";
            // 
            // lblTitle01
            // 
            this.lblTitle01.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitle01.ForeColor = SystemColors.ControlText;
            this.lblTitle01.Location = new System.Drawing.Point(166, 0);
            this.lblTitle01.Name = "lblTitle01";
            this.lblTitle01.Size = new System.Drawing.Size(23, 24);
            this.lblTitle01.TabIndex = 1;
            this.lblTitle01.Text = "～";
            this.lblTitle01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlDate
            // 
            this.pnlDate.BackColor = Color.Transparent;
            this.pnlDate.Controls.Add(this.btnDateLast30);
            this.pnlDate.Controls.Add(this.btnDateThisYear);
            this.pnlDate.Controls.Add(this.btnDatePeriod);
            this.pnlDate.Controls.Add(this.btnDateAllPeriod);
            this.pnlDate.Controls.Add(this.btnDateThisMonth);
            this.pnlDate.Controls.Add(this.btnDateToday);
            this.pnlDate.Location = new System.Drawing.Point(98, 10);
            this.pnlDate.Name = "pnlDate";
            this.pnlDate.Size = new System.Drawing.Size(430, 24);
            this.pnlDate.TabIndex = 1;
            // 
            // btnDateLast30
            // 
            this.btnDateLast30.BackColor = Color.Honeydew;
            this.btnDateLast30.DisabledForeColor = Color.LightGray;
            this.btnDateLast30.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDateLast30.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateLast30.Location = new System.Drawing.Point(288, 0);
            this.btnDateLast30.Name = "btnDateLast30";
            this.btnDateLast30.Size = new System.Drawing.Size(70, 24);
            this.btnDateLast30.TabIndex = 4;
            this.btnDateLast30.Text = "最近30日";
            this.btnDateLast30.UseVisualStyleBackColor = false;
            // 
            // btnDateThisYear
            // 
            this.btnDateThisYear.BackColor = Color.Honeydew;
            this.btnDateThisYear.DisabledForeColor = Color.LightGray;
            this.btnDateThisYear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDateThisYear.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateThisYear.Location = new System.Drawing.Point(144, 0);
            this.btnDateThisYear.Name = "btnDateThisYear";
            this.btnDateThisYear.Size = new System.Drawing.Size(70, 24);
            this.btnDateThisYear.TabIndex = 2;
            this.btnDateThisYear.Text = "当年";
            this.btnDateThisYear.UseVisualStyleBackColor = false;
            // 
            // btnDatePeriod
            // 
            this.btnDatePeriod.BackColor = Color.Honeydew;
            this.btnDatePeriod.DisabledForeColor = Color.LightGray;
            this.btnDatePeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDatePeriod.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDatePeriod.Location = new System.Drawing.Point(360, 0);
            this.btnDatePeriod.Name = "btnDatePeriod";
            this.btnDatePeriod.Size = new System.Drawing.Size(70, 24);
            this.btnDatePeriod.TabIndex = 5;
            this.btnDatePeriod.Text = "指定期間";
            this.btnDatePeriod.UseVisualStyleBackColor = false;
            // 
            // btnDateAllPeriod
            // 
            this.btnDateAllPeriod.BackColor = Color.Honeydew;
            this.btnDateAllPeriod.DisabledForeColor = Color.LightGray;
            this.btnDateAllPeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDateAllPeriod.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateAllPeriod.Location = new System.Drawing.Point(216, 0);
            this.btnDateAllPeriod.Name = "btnDateAllPeriod";
            this.btnDateAllPeriod.Size = new System.Drawing.Size(70, 24);
            this.btnDateAllPeriod.TabIndex = 3;
            this.btnDateAllPeriod.Text = "全期間";
            this.btnDateAllPeriod.UseVisualStyleBackColor = false;
            // 
            // btnDateThisMonth
            // 
            this.btnDateThisMonth.BackColor = Color.Honeydew;
            this.btnDateThisMonth.DisabledForeColor = Color.LightGray;
            this.btnDateThisMonth.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDateThisMonth.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateThisMonth.Location = new System.Drawing.Point(72, 0);
            this.btnDateThisMonth.Name = "btnDateThisMonth";
            this.btnDateThisMonth.Size = new System.Drawing.Size(70, 24);
            this.btnDateThisMonth.TabIndex = 1;
            this.btnDateThisMonth.Text = "当月";
            this.btnDateThisMonth.UseVisualStyleBackColor = false;
            // 
            // btnDateToday
            // 
            this.btnDateToday.BackColor = Color.Yellow;
            this.btnDateToday.DisabledForeColor = Color.LightGray;
            this.btnDateToday.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDateToday.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateToday.Location = new System.Drawing.Point(0, 0);
            this.btnDateToday.Name = "btnDateToday";
            this.btnDateToday.Size = new System.Drawing.Size(70, 24);
            this.btnDateToday.TabIndex = 0;
            this.btnDateToday.Text = "本日";
            this.btnDateToday.UseVisualStyleBackColor = false;
            // 
            // lblTitleDate
            // 
            this.lblTitleDate.AutoEllipsis = true;
            this.lblTitleDate.BackColor = Color.LightCyan;
            this.lblTitleDate.BorderStyle = BorderStyle.FixedSingle;
            this.lblTitleDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleDate.ForeColor = SystemColors.ControlText;
            this.lblTitleDate.Location = new System.Drawing.Point(12, 10);
            this.lblTitleDate.Name = "lblTitleDate";
            this.lblTitleDate.Padding = new Padding(4, 0, 0, 0);
            this.lblTitleDate.Size = new System.Drawing.Size(80, 24);
            this.lblTitleDate.TabIndex = 0;
            this.lblTitleDate.Text = "範囲";
            this.lblTitleDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitlePaymentMethod
            // 
            this.lblTitlePaymentMethod.AutoEllipsis = true;
            this.lblTitlePaymentMethod.BackColor = Color.LightCyan;
            this.lblTitlePaymentMethod.BorderStyle = BorderStyle.FixedSingle;
            this.lblTitlePaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitlePaymentMethod.ForeColor = SystemColors.ControlText;
            this.lblTitlePaymentMethod.Location = new System.Drawing.Point(388, 70);
            this.lblTitlePaymentMethod.Name = "lblTitlePaymentMethod";
            this.lblTitlePaymentMethod.Padding = new Padding(4, 0, 0, 0);
            this.lblTitlePaymentMethod.Size = new System.Drawing.Size(80, 24);
            this.lblTitlePaymentMethod.TabIndex = 5;
            this.lblTitlePaymentMethod.Text = "{支払方法}";
            this.lblTitlePaymentMethod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboPaymentMethod
            // 
            this.cboPaymentMethod.BorderStyle = BorderStyle.FixedSingle;
            this.cboPaymentMethod.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboPaymentMethod.DropDown.AllowResize = false;
            this.cboPaymentMethod.DropDown.ShowShadow = true;
            this.cboPaymentMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPaymentMethod.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
            this.cboPaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboPaymentMethod.ImeMode = ImeMode.NoControl;
            this.cboPaymentMethod.ListHeaderPane.Height = 23;
            this.cboPaymentMethod.ListHeaderPane.Visible = false;
            this.cboPaymentMethod.Location = new System.Drawing.Point(474, 70);
            this.cboPaymentMethod.MaxDropDownItems = 10;
            this.cboPaymentMethod.Name = "cboPaymentMethod";
            this.cboPaymentMethod.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] { this.DropDownButton5 });
            this.cboPaymentMethod.Size = new System.Drawing.Size(160, 24);
            this.cboPaymentMethod.TabIndex = 6;
            // 
            // DropDownButton5
            // 
            this.DropDownButton5.BackColor = SystemColors.ActiveCaption;
            this.DropDownButton5.ButtonWidth = 15;
            this.DropDownButton5.FlatAppearance.BorderSize = 0;
            this.DropDownButton5.Name = "DropDownButton5";
            // 
            // cboPaymentDetail
            // 
            this.cboPaymentDetail.BorderStyle = BorderStyle.FixedSingle;
            this.cboPaymentDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboPaymentDetail.DropDown.AllowResize = false;
            this.cboPaymentDetail.DropDown.ShowShadow = true;
            this.cboPaymentDetail.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPaymentDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
            this.cboPaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboPaymentDetail.ImeMode = ImeMode.NoControl;
            this.cboPaymentDetail.ListHeaderPane.Height = 23;
            this.cboPaymentDetail.ListHeaderPane.Visible = false;
            this.cboPaymentDetail.Location = new System.Drawing.Point(640, 70);
            this.cboPaymentDetail.MaxDropDownItems = 10;
            this.cboPaymentDetail.Name = "cboPaymentDetail";
            this.cboPaymentDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] { this.DropDownButton6 });
            this.cboPaymentDetail.Size = new System.Drawing.Size(160, 24);
            this.cboPaymentDetail.TabIndex = 7;
            // 
            // DropDownButton6
            // 
            this.DropDownButton6.BackColor = SystemColors.ActiveCaption;
            this.DropDownButton6.ButtonWidth = 15;
            this.DropDownButton6.FlatAppearance.BorderSize = 0;
            this.DropDownButton6.Name = "DropDownButton6";
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSearch.BackColor = Color.WhiteSmoke;
            this.btnSearch.DisabledForeColor = Color.LightGray;
            this.btnSearch.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnSearch.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSearch.Location = new System.Drawing.Point(885, 10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(100, 52);
            this.btnSearch.TabIndex = 8;
            this.btnSearch.Text = "検索 (F3)";
            this.btnSearch.UseVisualStyleBackColor = false;
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new ToolStripItem[] { this.tsMenuFile });
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.Size = new System.Drawing.Size(1004, 24);
            this.msMain.TabIndex = 7;
            this.msMain.Text = "MenuStrip1";
            // 
            // tsMenuFile
            // 
            this.tsMenuFile.DropDownItems.AddRange(new ToolStripItem[] { this.tsMenuItemSave, this.tsMenuItemExcel, this.ToolStripSeparator1, this.tsMenuItemVersion, this.tsMenuItemClose });
            this.tsMenuFile.Name = "tsMenuFile";
            this.tsMenuFile.Size = new System.Drawing.Size(67, 20);
            this.tsMenuFile.Text = "ファイル(&F)";
            // 
            // tsMenuItemSave
            // 
            this.tsMenuItemSave.Name = "tsMenuItemSave";
            this.tsMenuItemSave.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.tsMenuItemSave.Size = new System.Drawing.Size(157, 22);
            this.tsMenuItemSave.Text = "保存(&S)";
            // 
            // tsMenuItemExcel
            // 
            this.tsMenuItemExcel.Name = "tsMenuItemExcel";
            this.tsMenuItemExcel.Size = new System.Drawing.Size(157, 22);
            this.tsMenuItemExcel.Text = "Excel出力(&E)";
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(154, 6);
            // 
            // tsMenuItemVersion
            // 
            this.tsMenuItemVersion.Name = "tsMenuItemVersion";
            this.tsMenuItemVersion.Size = new System.Drawing.Size(157, 22);
            this.tsMenuItemVersion.Text = "バージョン情報(&V)";
            // 
            // tsMenuItemClose
            // 
            this.tsMenuItemClose.Name = "tsMenuItemClose";
            this.tsMenuItemClose.Size = new System.Drawing.Size(157, 22);
            this.tsMenuItemClose.Text = "終了(&X)";
            // 
            // tsMain
            // 
            this.tsMain.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new ToolStripItem[] { this.tsButtonSave, this.ToolStripSeparator2, this.tsButtonEdit, this.ToolStripSeparator6, this.tsButtonClose });
            this.tsMain.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.Padding = new Padding(10, 0, 1, 0);
            this.tsMain.Size = new System.Drawing.Size(1004, 25);
            this.tsMain.TabIndex = 16;
            // 
            // tsButtonSave
            // 
            this.tsButtonSave.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonSave.Image = My.Resources.Resources.Icon_Save;
            this.tsButtonSave.ImageTransparentColor = Color.Magenta;
            this.tsButtonSave.Name = "tsButtonSave";
            this.tsButtonSave.Size = new System.Drawing.Size(49, 22);
            this.tsButtonSave.Text = "保存";
            this.tsButtonSave.ToolTipText = "保存";
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsButtonEdit
            // 
            this.tsButtonEdit.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonEdit.Image = My.Resources.Resources.Icon_Edit;
            this.tsButtonEdit.ImageTransparentColor = Color.Magenta;
            this.tsButtonEdit.Name = "tsButtonEdit";
            this.tsButtonEdit.Size = new System.Drawing.Size(49, 22);
            this.tsButtonEdit.Text = "編集";
            this.tsButtonEdit.ToolTipText = "編集";
            // 
            // ToolStripSeparator6
            // 
            this.ToolStripSeparator6.Name = "ToolStripSeparator6";
            this.ToolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tsButtonClose
            // 
            this.tsButtonClose.Image = My.Resources.Resources.Icon_Close;
            this.tsButtonClose.ImageTransparentColor = Color.Magenta;
            this.tsButtonClose.Name = "tsButtonClose";
            this.tsButtonClose.Size = new System.Drawing.Size(49, 22);
            this.tsButtonClose.Text = "終了";
            // 
            // txtAll
            // 
            this.txtAll.BorderStyle = BorderStyle.FixedSingle;
            this.txtAll.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAll.DropDown.AllowDrop = false;
            this.txtAll.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
            this.txtAll.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txtAll.HighlightText = true;
            this.txtAll.ImeMode = ImeMode.Hiragana;
            this.txtAll.Location = new System.Drawing.Point(98, 70);
            this.txtAll.MaxLength = 80;
            this.txtAll.Name = "txtAll";
            this.txtAll.Size = new System.Drawing.Size(284, 24);
            this.txtAll.TabIndex = 4;
            // 
            // lblTitleAll
            // 
            this.lblTitleAll.AutoEllipsis = true;
            this.lblTitleAll.BackColor = Color.LightCyan;
            this.lblTitleAll.BorderStyle = BorderStyle.FixedSingle;
            this.lblTitleAll.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleAll.ForeColor = SystemColors.ControlText;
            this.lblTitleAll.Location = new System.Drawing.Point(12, 70);
            this.lblTitleAll.Name = "lblTitleAll";
            this.lblTitleAll.Padding = new Padding(4, 0, 0, 0);
            this.lblTitleAll.Size = new System.Drawing.Size(80, 24);
            this.lblTitleAll.TabIndex = 3;
            this.lblTitleAll.Text = "あいまい検索";
            this.lblTitleAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmListPayment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 12.0F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1004, 441);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.msMain);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.sprMain);
            this.Controls.Add(this.ssMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1020, 480);
            this.Name = "frmListPayment";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "支払一覧";
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain_Sheet1)).EndInit();
            this.pnlSearch.ResumeLayout(false);
            this.pnlPeriod.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtDateFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateTo)).EndInit();
            this.pnlDate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).EndInit();
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtAll)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        internal virtual StatusStrip ssMain
        {
            get
            {
                return _ssMain;
            }

            set
            {
                _ssMain = value;
            }
        }

        private StatusStrip _ssMain;

        internal virtual ToolStripStatusLabel tssMain
        {
            get
            {
                return _tssMain;
            }

            set
            {
                _tssMain = value;
            }
        }

        private ToolStripStatusLabel _tssMain;

        internal virtual FarPoint.Win.Spread.RalraNo sprMain
        {
            get
            {
                return _sprMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                FarPoint.Win.Spread.SelectionChangedEventHandler SelectionChangedEventHandler = new FarPoint.Win.Spread.SelectionChangedEventHandler(sprMain_SelectionChanged);
                FarPoint.Win.Spread.CellClickEventHandler CellDoubleClickEventHandler = new FarPoint.Win.Spread.CellClickEventHandler(sprMain_CellDoubleClick);
                FarPoint.Win.Spread.EditorNotifyEventHandler ButtonClickedEventHandler = new FarPoint.Win.Spread.EditorNotifyEventHandler(sprMain_ButtonClicked);
                FarPoint.Win.Spread.LeaveCellEventHandler LeaveCellEventHandler = new FarPoint.Win.Spread.LeaveCellEventHandler(sprMain_LeaveCell);
                FarPoint.Win.Spread.SelectionChangingEventHandler SelectionChangingEventHandler = new FarPoint.Win.Spread.SelectionChangingEventHandler(sprMain_SelectionChanging);
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged -= SelectionChangedEventHandler;
                    _sprMain.CellDoubleClick -= CellDoubleClickEventHandler;
                    _sprMain.ButtonClicked -= ButtonClickedEventHandler;
                    _sprMain.LeaveCell -= LeaveCellEventHandler;
                    _sprMain.SelectionChanging -= SelectionChangingEventHandler;
                }

                _sprMain = value;
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged += SelectionChangedEventHandler;
                    _sprMain.CellDoubleClick += CellDoubleClickEventHandler;
                    _sprMain.ButtonClicked += ButtonClickedEventHandler;
                    _sprMain.LeaveCell += LeaveCellEventHandler;
                    _sprMain.SelectionChanging += SelectionChangingEventHandler;
                }
            }
        }

        private FarPoint.Win.Spread.RalraNo _sprMain;

        internal virtual FarPoint.Win.Spread.SheetView sprMain_Sheet1
        {
            get
            {
                return _sprMain_Sheet1;
            }

            set
            {
                _sprMain_Sheet1 = value;
            }
        }

        private FarPoint.Win.Spread.SheetView _sprMain_Sheet1;

        internal virtual Panel pnlSearch
        {
            get
            {
                return _pnlSearch;
            }

            set
            {
                _pnlSearch = value;
            }
        }

        private Panel _pnlSearch;

        internal virtual ToolStripStatusLabel tssCount
        {
            get
            {
                return _tssCount;
            }

            set
            {
                _tssCount = value;
            }
        }

        private ToolStripStatusLabel _tssCount;

        internal virtual GrapeCity.Win.Buttons.GcButton btnSearch
        {
            get
            {
                return _btnSearch;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnSearch_Click);
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= Click_EventHandler;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnSearch;

        internal virtual ToolStripStatusLabel tssSum
        {
            get
            {
                return _tssSum;
            }

            set
            {
                _tssSum = value;
            }
        }

        private ToolStripStatusLabel _tssSum;

        internal virtual Label lblTitlePaymentMethod
        {
            get
            {
                return _lblTitlePaymentMethod;
            }

            set
            {
                _lblTitlePaymentMethod = value;
            }
        }

        private Label _lblTitlePaymentMethod;

        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentMethod
        {
            get
            {
                return _cboPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler SelectedIndexChanged_EventHandler = new EventHandler(cboPaymentMethod_SelectedIndexChanged);
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged -= SelectedIndexChanged_EventHandler;
                }

                _cboPaymentMethod = value;
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged += SelectedIndexChanged_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Editors.GcComboBox _cboPaymentMethod;

        internal virtual DropDownButton DropDownButton5
        {
            get
            {
                return _DropDownButton5;
            }

            set
            {
                _DropDownButton5 = value;
            }
        }

        private DropDownButton _DropDownButton5;

        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentDetail
        {
            get
            {
                return _cboPaymentDetail;
            }

            set
            {
                _cboPaymentDetail = value;
            }
        }

        private GrapeCity.Win.Editors.GcComboBox _cboPaymentDetail;

        internal virtual DropDownButton DropDownButton6
        {
            get
            {
                return _DropDownButton6;
            }

            set
            {
                _DropDownButton6 = value;
            }
        }

        private DropDownButton _DropDownButton6;

        internal virtual Panel pnlPeriod
        {
            get
            {
                return _pnlPeriod;
            }

            set
            {
                _pnlPeriod = value;
            }
        }

        private Panel _pnlPeriod;

        internal virtual GrapeCity.Win.Editors.GcDate dtDateFrom
        {
            get
            {
                return _dtDateFrom;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler ValueChanged_EventHandler = new EventHandler(dtDate_ValueChanged);
                if (_dtDateFrom != null)
                {
                    _dtDateFrom.ValueChanged -= ValueChanged_EventHandler;
                }

                _dtDateFrom = value;
                if (_dtDateFrom != null)
                {
                    _dtDateFrom.ValueChanged += ValueChanged_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Editors.GcDate _dtDateFrom;

        internal virtual DropDownButton DropDownButton4
        {
            get
            {
                return _DropDownButton4;
            }

            set
            {
                _DropDownButton4 = value;
            }
        }

        private DropDownButton _DropDownButton4;

        internal virtual GrapeCity.Win.Editors.GcDate dtDateTo
        {
            get
            {
                return _dtDateTo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler ValueChanged_EventHandler = new EventHandler(dtDate_ValueChanged);
                if (_dtDateTo != null)
                {
                    _dtDateTo.ValueChanged -= ValueChanged_EventHandler;
                }

                _dtDateTo = value;
                if (_dtDateTo != null)
                {
                    _dtDateTo.ValueChanged += ValueChanged_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Editors.GcDate _dtDateTo;

        internal virtual DropDownButton DropDownButton2
        {
            get
            {
                return _DropDownButton2;
            }

            set
            {
                _DropDownButton2 = value;
            }
        }

        private DropDownButton _DropDownButton2;

        internal virtual Label lblTitle01
        {
            get
            {
                return _lblTitle01;
            }

            set
            {
                _lblTitle01 = value;
            }
        }

        private Label _lblTitle01;

        internal virtual Panel pnlDate
        {
            get
            {
                return _pnlDate;
            }

            set
            {
                _pnlDate = value;
            }
        }

        private Panel _pnlDate;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateThisYear
        {
            get
            {
                return _btnDateThisYear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDateThisYear != null)
                {
                    _btnDateThisYear.Click -= Click_EventHandler;
                }

                _btnDateThisYear = value;
                if (_btnDateThisYear != null)
                {
                    _btnDateThisYear.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDateThisYear;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDatePeriod
        {
            get
            {
                return _btnDatePeriod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDatePeriod != null)
                {
                    _btnDatePeriod.Click -= Click_EventHandler;
                }

                _btnDatePeriod = value;
                if (_btnDatePeriod != null)
                {
                    _btnDatePeriod.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDatePeriod;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateAllPeriod
        {
            get
            {
                return _btnDateAllPeriod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDateAllPeriod != null)
                {
                    _btnDateAllPeriod.Click -= Click_EventHandler;
                }

                _btnDateAllPeriod = value;
                if (_btnDateAllPeriod != null)
                {
                    _btnDateAllPeriod.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDateAllPeriod;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateThisMonth
        {
            get
            {
                return _btnDateThisMonth;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDateThisMonth != null)
                {
                    _btnDateThisMonth.Click -= Click_EventHandler;
                }

                _btnDateThisMonth = value;
                if (_btnDateThisMonth != null)
                {
                    _btnDateThisMonth.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDateThisMonth;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateToday
        {
            get
            {
                return _btnDateToday;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDateToday != null)
                {
                    _btnDateToday.Click -= Click_EventHandler;
                }

                _btnDateToday = value;
                if (_btnDateToday != null)
                {
                    _btnDateToday.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDateToday;

        internal virtual Label lblTitleDate
        {
            get
            {
                return _lblTitleDate;
            }

            set
            {
                _lblTitleDate = value;
            }
        }

        private Label _lblTitleDate;

        internal virtual GrapeCity.Win.Buttons.GcButton btnClear
        {
            get
            {
                return _btnClear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnClear_Click);
                if (_btnClear != null)
                {
                    _btnClear.Click -= Click_EventHandler;
                }

                _btnClear = value;
                if (_btnClear != null)
                {
                    _btnClear.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnClear;

        internal virtual MenuStrip msMain
        {
            get
            {
                return _msMain;
            }

            set
            {
                _msMain = value;
            }
        }

        private MenuStrip _msMain;

        internal virtual ToolStripMenuItem tsMenuFile
        {
            get
            {
                return _tsMenuFile;
            }

            set
            {
                _tsMenuFile = value;
            }
        }

        private ToolStripMenuItem _tsMenuFile;

        internal virtual ToolStripMenuItem tsMenuItemExcel
        {
            get
            {
                return _tsMenuItemExcel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(tsMenuItemExcel_Click);
                if (_tsMenuItemExcel != null)
                {
                    _tsMenuItemExcel.Click -= Click_EventHandler;
                }

                _tsMenuItemExcel = value;
                if (_tsMenuItemExcel != null)
                {
                    _tsMenuItemExcel.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripMenuItem _tsMenuItemExcel;

        internal virtual ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }

            set
            {
                _ToolStripSeparator1 = value;
            }
        }

        private ToolStripSeparator _ToolStripSeparator1;

        internal virtual ToolStripMenuItem tsMenuItemVersion
        {
            get
            {
                return _tsMenuItemVersion;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(tsMenuItemVersion_Click);
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click -= Click_EventHandler;
                }

                _tsMenuItemVersion = value;
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripMenuItem _tsMenuItemVersion;

        internal virtual ToolStripMenuItem tsMenuItemClose
        {
            get
            {
                return _tsMenuItemClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(MenuClose_Click);
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click -= Click_EventHandler;
                }

                _tsMenuItemClose = value;
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripMenuItem _tsMenuItemClose;

        internal virtual ToolStrip tsMain
        {
            get
            {
                return _tsMain;
            }

            set
            {
                _tsMain = value;
            }
        }

        private ToolStrip _tsMain;

        internal virtual ToolStripButton tsButtonEdit
        {
            get
            {
                return _tsButtonEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(MenuEdit_Click);
                if (_tsButtonEdit != null)
                {
                    _tsButtonEdit.Click -= Click_EventHandler;
                }

                _tsButtonEdit = value;
                if (_tsButtonEdit != null)
                {
                    _tsButtonEdit.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripButton _tsButtonEdit;

        internal virtual ToolStripSeparator ToolStripSeparator6
        {
            get
            {
                return _ToolStripSeparator6;
            }

            set
            {
                _ToolStripSeparator6 = value;
            }
        }

        private ToolStripSeparator _ToolStripSeparator6;

        internal virtual ToolStripButton tsButtonClose
        {
            get
            {
                return _tsButtonClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(MenuClose_Click);
                if (_tsButtonClose != null)
                {
                    _tsButtonClose.Click -= Click_EventHandler;
                }

                _tsButtonClose = value;
                if (_tsButtonClose != null)
                {
                    _tsButtonClose.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripButton _tsButtonClose;

        internal virtual ToolStripButton tsButtonSave
        {
            get
            {
                return _tsButtonSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(MenuSave_Click);
                if (_tsButtonSave != null)
                {
                    _tsButtonSave.Click -= Click_EventHandler;
                }

                _tsButtonSave = value;
                if (_tsButtonSave != null)
                {
                    _tsButtonSave.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripButton _tsButtonSave;

        internal virtual ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return _ToolStripSeparator2;
            }

            set
            {
                _ToolStripSeparator2 = value;
            }
        }

        private ToolStripSeparator _ToolStripSeparator2;

        internal virtual ToolStripMenuItem tsMenuItemSave
        {
            get
            {
                return _tsMenuItemSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(MenuSave_Click);
                if (_tsMenuItemSave != null)
                {
                    _tsMenuItemSave.Click -= Click_EventHandler;
                }

                _tsMenuItemSave = value;
                if (_tsMenuItemSave != null)
                {
                    _tsMenuItemSave.Click += Click_EventHandler;
                }
            }
        }

        private ToolStripMenuItem _tsMenuItemSave;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateLast30
        {
            get
            {
                return _btnDateLast30;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler Click_EventHandler = new EventHandler(btnDate_Click);
                if (_btnDateLast30 != null)
                {
                    _btnDateLast30.Click -= Click_EventHandler;
                }

                _btnDateLast30 = value;
                if (_btnDateLast30 != null)
                {
                    _btnDateLast30.Click += Click_EventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnDateLast30;

        internal virtual GrapeCity.Win.Editors.GcTextBox txtAll
        {
            get
            {
                return _txtAll;
            }

            set
            {
                _txtAll = value;
            }
        }

        private GrapeCity.Win.Editors.GcTextBox _txtAll;

        internal virtual Label lblTitleAll
        {
            get
            {
                return _lblTitleAll;
            }

            set
            {
                _lblTitleAll = value;
            }
        }

        private Label _lblTitleAll;
    }
}
