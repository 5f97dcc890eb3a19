/*
 * Windows Forms screen that totals amounts by category over a chosen year range and lets the user
 * drill from the top category level down to the middle and lowest levels. CreateSpread fills the
 * top sheet with category master rows plus a trailing 合計 row, then reads aggregate records
 * filtered by year and adds each amount into the cell whose row codes and date column match.
 * btnDetail_Click reads the active row's codes and builds the next sheet down, copying the date
 * columns from the top sheet; btnDetailClose_Click steps back up one level. BunruiMode records the
 * level on show, and SetSpreadPosition hides, places and sizes the three sheets from it. Form_Load
 * must fill the combos, reset the conditions and record the title column count before the first
 * build, because later builds trim back to that count and the lower sheets copy every column
 * beyond it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using ControlLib;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    [DesignerGenerated()]
    public class frmAggregate : BaseForm
	{
        /// <summary>
        /// Level numbers kept in BunruiMode: btnDetail_Click moves one level deeper,
        /// btnDetailClose_Click one level back, and SetSpreadPosition lays out the sheets for each
        /// value.
        /// </summary>
        private const int BUNRUI_1 = 1;
        private const int BUNRUI_2 = 2;
        private const int BUNRUI_3 = 3;

        private System.ComponentModel.IContainer components;
        private StatusStrip _ssMain;
        private ToolStripStatusLabel _tssMain;
        /// <summary>
        /// Top-level sheet; it is the one place where date columns are created, and both lower
        /// sheets copy their date columns from it.
        /// </summary>
        private RalraNo _sprDaiBunrui;
        private SheetView _sprDaiBunrui_Sheet1;
        private Label _lblTitleDate;
        private Panel _pnlSearch;
        private GcButton _btnClose;
        private GcButton _btnSearch;
        private Label _lblTitleBunruiLevel;
        /// <summary>
        /// Starts hidden together with its label; ClearControls sets it to 1, and CreateSpread
        /// reads it to pick the visible name columns and the level passed to the queries.
        /// </summary>
        private GcComboBox _cboBunruiLevel;
        private DropDownButton _DropDownButton7;
        private GcButton _btnClear;
        /// <summary>
        /// Its selected value is passed unchanged as the first argument of GetAggregateByBunrui at
        /// all three levels.
        /// </summary>
        private GcComboBox _cboAggregateUnit;
        private DropDownButton _DropDownButton1;
        private Label _lblTitleAggregateUnit;
        /// <summary>
        /// Year bounds, each limited to 1900–2999 by the designer settings, so formatting them with
        /// "0000" always yields four digits for the SQL year filter.
        /// </summary>
        private GcNumber _numYearFrom;
        private GcNumber _numYearTo;
        private Label _lblTitle03;
        private Label _lblTitle02;
        private Label _lblTitle01;
        private MenuStrip _msMain;
        private ToolStripMenuItem _tsMenuFile;
        private ToolStripMenuItem _tsMenuItemVersion;
        private ToolStripMenuItem _tsMenuItemClose;
        /// <summary>
        /// Middle-level sheet, shown only at levels 2 and 3 and filled by CreateSpreadChuBunrui for
        /// the selected top-level row.
        /// </summary>
        private RalraNo _sprChuBunrui;
        private SheetView _sprChuBunrui_Sheet1;
        /// <summary>
        /// Lowest-level sheet, shown only at level 3 and filled by CreateSpreadShoBunrui for the
        /// selected top and middle rows.
        /// </summary>
        private RalraNo _sprShoBunrui;
        private SheetView _sprShoBunrui_Sheet1;
        /// <summary>
        /// Enabled by the selection handlers of the top and middle sheets and disabled after each
        /// build, so a drill-down always starts from a fresh row selection.
        /// </summary>
        private GcButton _btnDetail;
        private GcButton _btnDetailClose;

        // タイトル部の列数
        private int ColumnTitleCount;
        // 表示中の分類モード
        private int BunruiMode;

        /// <summary>
        /// The handlers are attached before InitializeComponent runs, and BunruiMode starts at
        /// level 1, the layout SetSpreadPosition applies after the first build in Form_Load.
        /// </summary>
        public frmAggregate()
        {
            Load += new EventHandler(Form_Load);
            KeyDown += new KeyEventHandler(Form_KeyDown);
            Resize += new EventHandler(Form_Resize);
            BunruiMode = BUNRUI_1;
            InitializeComponent();
        }

        // Form は dispose をオーバーライドしてコンポーネント一覧を後処理します。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // components owns the GcNumber and GcComboBox editors created with it; the finally
            // block makes base disposal run even if disposing them throws.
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

        // 'メモ: 以下のプロシージャは Windows フォーム デザイナーで必要です。
        // 変更するには、Windows フォーム デザイナーを使用して行ってください。
        // コードエディターを使った変更はしないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType1 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType1 = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType1 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType1 = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType1 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType1 = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType2 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType2 = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType2 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType2 = new TextCellType();
            var RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType2 = new NumberCellType();
            var RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType2 = new TextCellType();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAggregate));
            ssMain = new StatusStrip();
            tssMain = new ToolStripStatusLabel();
            sprDaiBunrui = new RalraNo();
            sprDaiBunrui_Sheet1 = new SheetView();
            lblTitleDate = new Label();
            pnlSearch = new Panel();
            lblTitle03 = new Label();
            lblTitle02 = new Label();
            lblTitle01 = new Label();
            numYearTo = new GcNumber(components);
            numYearFrom = new GcNumber(components);
            lblTitleAggregateUnit = new Label();
            cboAggregateUnit = new GcComboBox(components);
            DropDownButton1 = new DropDownButton();
            btnClear = new GcButton();
            lblTitleBunruiLevel = new Label();
            cboBunruiLevel = new GcComboBox(components);
            DropDownButton7 = new DropDownButton();
            btnSearch = new GcButton();
            btnClose = new GcButton();
            msMain = new MenuStrip();
            tsMenuFile = new ToolStripMenuItem();
            tsMenuItemVersion = new ToolStripMenuItem();
            tsMenuItemClose = new ToolStripMenuItem();
            sprChuBunrui = new RalraNo();
            sprChuBunrui_Sheet1 = new SheetView();
            sprShoBunrui = new RalraNo();
            sprShoBunrui_Sheet1 = new SheetView();
            btnDetail = new GcButton();
            btnDetailClose = new GcButton();
            ssMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sprDaiBunrui).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprDaiBunrui_Sheet1).BeginInit();
            pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numYearTo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numYearFrom).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cboAggregateUnit).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cboBunruiLevel).BeginInit();
            msMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)sprChuBunrui).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprChuBunrui_Sheet1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprShoBunrui).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprShoBunrui_Sheet1).BeginInit();
            SuspendLayout();
            // 
            // ssMain
            // 
            ssMain.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            ssMain.Items.AddRange(new ToolStripItem[] { tssMain });
            ssMain.Location = new Point(0, 419);
            ssMain.Name = "ssMain";
            ssMain.Size = new Size(1004, 22);
            ssMain.TabIndex = 8;
            ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            tssMain.Name = "tssMain";
            tssMain.Size = new System.Drawing.Size(989, 17);
            tssMain.Spring = true;
            tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sprDaiBunrui
            // 
            sprDaiBunrui.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprDaiBunrui.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            sprDaiBunrui.BorderStyle = BorderStyle.FixedSingle;
            sprDaiBunrui.ColumnSplitBoxPolicy = SplitBoxPolicy.Always;
            sprDaiBunrui.Font = new Font("ＭＳ ゴシック", 12f);
            sprDaiBunrui.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprDaiBunrui.Location = new Point(12, 113);
            sprDaiBunrui.Name = "sprDaiBunrui";
            sprDaiBunrui.RowSplitBoxPolicy = SplitBoxPolicy.Always;
            sprDaiBunrui.Sheets.AddRange(new SheetView[] { sprDaiBunrui_Sheet1 });
            sprDaiBunrui.Size = new Size(980, 107);
            sprDaiBunrui.TabIndex = 2;
            sprDaiBunrui.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprDaiBunrui_Sheet1.Reset();
            sprDaiBunrui_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprDaiBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprDaiBunrui_Sheet1.ColumnCount = 6;
            sprDaiBunrui_Sheet1.RowCount = 1;
            sprDaiBunrui_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprDaiBunrui_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprDaiBunrui_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprDaiBunrui_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "大分類名";
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "中分類コード";
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "中分類名";
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "小分類コード";
            sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "小分類名";
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType.MinimumValue = 0d;
            sprDaiBunrui_Sheet1.Columns.Get(0).CellType = RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType;
            sprDaiBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(0).Width = 100f;
            RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType.MaxLength = 80;
            sprDaiBunrui_Sheet1.Columns.Get(1).CellType = RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType;
            sprDaiBunrui_Sheet1.Columns.Get(1).Label = "大分類名";
            sprDaiBunrui_Sheet1.Columns.Get(1).Tag = "大分類名";
            sprDaiBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(1).Width = 200f;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType.MinimumValue = 0d;
            sprDaiBunrui_Sheet1.Columns.Get(2).CellType = RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType;
            sprDaiBunrui_Sheet1.Columns.Get(2).Label = "中分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(2).Tag = "中分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(2).Width = 100f;
            RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType.MaxLength = 80;
            sprDaiBunrui_Sheet1.Columns.Get(3).CellType = RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType;
            sprDaiBunrui_Sheet1.Columns.Get(3).Label = "中分類名";
            sprDaiBunrui_Sheet1.Columns.Get(3).Tag = "中分類名";
            sprDaiBunrui_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(3).Width = 200f;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType.MinimumValue = 0d;
            sprDaiBunrui_Sheet1.Columns.Get(4).CellType = RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType;
            sprDaiBunrui_Sheet1.Columns.Get(4).Label = "小分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(4).Tag = "小分類コード";
            sprDaiBunrui_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(4).Width = 100f;
            RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType.MaxLength = 80;
            sprDaiBunrui_Sheet1.Columns.Get(5).CellType = RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType;
            sprDaiBunrui_Sheet1.Columns.Get(5).Label = "小分類名";
            sprDaiBunrui_Sheet1.Columns.Get(5).Tag = "小分類名";
            sprDaiBunrui_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprDaiBunrui_Sheet1.Columns.Get(5).Width = 200f;
            sprDaiBunrui_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprDaiBunrui_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprDaiBunrui_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprDaiBunrui_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprDaiBunrui_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprDaiBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprDaiBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40f;
            // フォーミュラテキストを a1 参照スタイルに変更
            sprDaiBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // lblTitleDate
            // 
            lblTitleDate.AutoEllipsis = true;
            lblTitleDate.BackColor = Color.LightCyan;
            lblTitleDate.BorderStyle = BorderStyle.FixedSingle;
            lblTitleDate.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitleDate.ForeColor = SystemColors.ControlText;
            lblTitleDate.Location = new Point(12, 10);
            lblTitleDate.Name = "lblTitleDate";
            lblTitleDate.Padding = new Padding(4, 0, 0, 0);
            lblTitleDate.Size = new Size(80, 24);
            lblTitleDate.TabIndex = 0;
            lblTitleDate.Text = "範囲";
            lblTitleDate.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlSearch
            // 
            pnlSearch.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            pnlSearch.BackColor = Color.Honeydew;
            pnlSearch.BorderStyle = BorderStyle.FixedSingle;
            pnlSearch.Controls.Add(lblTitle03);
            pnlSearch.Controls.Add(lblTitle02);
            pnlSearch.Controls.Add(lblTitle01);
            pnlSearch.Controls.Add(numYearTo);
            pnlSearch.Controls.Add(numYearFrom);
            pnlSearch.Controls.Add(lblTitleAggregateUnit);
            pnlSearch.Controls.Add(cboAggregateUnit);
            pnlSearch.Controls.Add(btnClear);
            pnlSearch.Controls.Add(lblTitleBunruiLevel);
            pnlSearch.Controls.Add(cboBunruiLevel);
            pnlSearch.Controls.Add(btnSearch);
            pnlSearch.Controls.Add(lblTitleDate);
            pnlSearch.Location = new Point(12, 27);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Size = new Size(980, 80);
            pnlSearch.TabIndex = 1;
            // 
            // lblTitle03
            // 
            lblTitle03.AutoEllipsis = true;
            lblTitle03.BackColor = Color.Transparent;
            lblTitle03.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitle03.ForeColor = SystemColors.ControlText;
            lblTitle03.Location = new Point(184, 9);
            lblTitle03.Name = "lblTitle03";
            lblTitle03.Size = new Size(26, 24);
            lblTitle03.TabIndex = 3;
            lblTitle03.Text = "～";
            lblTitle03.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTitle02
            // 
            lblTitle02.AutoEllipsis = true;
            lblTitle02.BackColor = Color.Transparent;
            lblTitle02.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitle02.ForeColor = SystemColors.ControlText;
            lblTitle02.Location = new Point(275, 11);
            lblTitle02.Name = "lblTitle02";
            lblTitle02.Size = new Size(26, 24);
            lblTitle02.TabIndex = 5;
            lblTitle02.Text = "年";
            lblTitle02.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblTitle01
            // 
            lblTitle01.AutoEllipsis = true;
            lblTitle01.BackColor = Color.Transparent;
            lblTitle01.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitle01.ForeColor = SystemColors.ControlText;
            lblTitle01.Location = new Point(152, 11);
            lblTitle01.Name = "lblTitle01";
            lblTitle01.Size = new Size(26, 24);
            lblTitle01.TabIndex = 2;
            lblTitle01.Text = "年";
            lblTitle01.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // numYearTo
            // 
            numYearTo.ContentAlignment = ContentAlignment.MiddleRight;
            numYearTo.Fields.DecimalPart.MaxDigits = 0;
            numYearTo.Fields.IntegerPart.GroupSizes = new int[] { 0 };
            numYearTo.Fields.IntegerPart.MaxDigits = 9;
            numYearTo.Fields.IntegerPart.MinDigits = 1;
            numYearTo.Font = new Font("ＭＳ ゴシック", 9.75f);
            numYearTo.HighlightText = true;
            numYearTo.ImeMode = ImeMode.Off;
            numYearTo.Location = new Point(221, 10);
            numYearTo.MaxValue = new decimal(new int[] { 2999, 0, 0, 0 });
            numYearTo.MinValue = new decimal(new int[] { 1900, 0, 0, 0 });
            numYearTo.Name = "numYearTo";
            numYearTo.Size = new Size(48, 24);
            numYearTo.TabIndex = 4;
            numYearTo.Value = new decimal(new int[] { 2999, 0, 0, 0 });
            numYearTo.ValueSign = ValueSignControl.Positive;
            // 
            // numYearFrom
            // 
            numYearFrom.ContentAlignment = ContentAlignment.MiddleRight;
            numYearFrom.Fields.DecimalPart.MaxDigits = 0;
            numYearFrom.Fields.IntegerPart.GroupSizes = new int[] { 0 };
            numYearFrom.Fields.IntegerPart.MaxDigits = 9;
            numYearFrom.Fields.IntegerPart.MinDigits = 1;
            numYearFrom.Font = new Font("ＭＳ ゴシック", 9.75f);
            numYearFrom.HighlightText = true;
            numYearFrom.ImeMode = ImeMode.Off;
            numYearFrom.Location = new Point(98, 10);
            numYearFrom.MaxValue = new decimal(new int[] { 2999, 0, 0, 0 });
            numYearFrom.MinValue = new decimal(new int[] { 1900, 0, 0, 0 });
            numYearFrom.Name = "numYearFrom";
            numYearFrom.Size = new Size(48, 24);
            numYearFrom.TabIndex = 1;
            numYearFrom.Value = new decimal(new int[] { 2999, 0, 0, 0 });
            numYearFrom.ValueSign = ValueSignControl.Positive;
            // 
            // lblTitleAggregateUnit
            // 
            lblTitleAggregateUnit.AutoEllipsis = true;
            lblTitleAggregateUnit.BackColor = Color.LightCyan;
            lblTitleAggregateUnit.BorderStyle = BorderStyle.FixedSingle;
            lblTitleAggregateUnit.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitleAggregateUnit.ForeColor = SystemColors.ControlText;
            lblTitleAggregateUnit.Location = new Point(12, 40);
            lblTitleAggregateUnit.Name = "lblTitleAggregateUnit";
            lblTitleAggregateUnit.Padding = new Padding(4, 0, 0, 0);
            lblTitleAggregateUnit.Size = new Size(80, 24);
            lblTitleAggregateUnit.TabIndex = 6;
            lblTitleAggregateUnit.Text = "集計単位";
            lblTitleAggregateUnit.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cboAggregateUnit
            // 
            cboAggregateUnit.BorderStyle = BorderStyle.FixedSingle;
            cboAggregateUnit.ContentAlignment = ContentAlignment.MiddleLeft;
            cboAggregateUnit.DropDown.AllowResize = false;
            cboAggregateUnit.DropDown.ShowShadow = true;
            cboAggregateUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            cboAggregateUnit.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            cboAggregateUnit.Font = new Font("ＭＳ ゴシック", 12f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            cboAggregateUnit.ImeMode = ImeMode.NoControl;
            cboAggregateUnit.ListHeaderPane.Height = 23;
            cboAggregateUnit.ListHeaderPane.Visible = false;
            cboAggregateUnit.Location = new Point(98, 40);
            cboAggregateUnit.MaxDropDownItems = 10;
            cboAggregateUnit.Name = "cboAggregateUnit";
            cboAggregateUnit.SideButtons.AddRange(new SideButtonBase[] { DropDownButton1 });
            cboAggregateUnit.Size = new Size(100, 24);
            cboAggregateUnit.TabIndex = 7;
            // 
            // DropDownButton1
            // 
            DropDownButton1.BackColor = SystemColors.ActiveCaption;
            DropDownButton1.ButtonWidth = 15;
            DropDownButton1.FlatAppearance.BorderSize = 0;
            DropDownButton1.Name = "DropDownButton1";
            // 
            // btnClear
            // 
            btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClear.BackColor = Color.WhiteSmoke;
            btnClear.DisabledForeColor = Color.LightGray;
            btnClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            btnClear.Font = new Font("Yu Gothic UI", 9f);
            btnClear.Location = new Point(759, 10);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(100, 52);
            btnClear.TabIndex = 10;
            btnClear.Text = "条件クリア";
            btnClear.UseVisualStyleBackColor = false;
            // 
            // lblTitleBunruiLevel
            // 
            lblTitleBunruiLevel.AutoEllipsis = true;
            lblTitleBunruiLevel.BackColor = Color.LightCyan;
            lblTitleBunruiLevel.BorderStyle = BorderStyle.FixedSingle;
            lblTitleBunruiLevel.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            lblTitleBunruiLevel.ForeColor = SystemColors.ControlText;
            lblTitleBunruiLevel.Location = new Point(557, 10);
            lblTitleBunruiLevel.Name = "lblTitleBunruiLevel";
            lblTitleBunruiLevel.Padding = new Padding(4, 0, 0, 0);
            lblTitleBunruiLevel.Size = new Size(80, 24);
            lblTitleBunruiLevel.TabIndex = 8;
            lblTitleBunruiLevel.Text = "分類";
            lblTitleBunruiLevel.TextAlign = ContentAlignment.MiddleLeft;
            lblTitleBunruiLevel.Visible = false;
            // 
            // cboBunruiLevel
            // 
            cboBunruiLevel.BorderStyle = BorderStyle.FixedSingle;
            cboBunruiLevel.ContentAlignment = ContentAlignment.MiddleLeft;
            cboBunruiLevel.DropDown.AllowResize = false;
            cboBunruiLevel.DropDown.ShowShadow = true;
            cboBunruiLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBunruiLevel.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            cboBunruiLevel.Font = new Font("ＭＳ ゴシック", 12f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            cboBunruiLevel.ImeMode = ImeMode.NoControl;
            cboBunruiLevel.ListHeaderPane.Height = 23;
            cboBunruiLevel.ListHeaderPane.Visible = false;
            cboBunruiLevel.Location = new Point(643, 10);
            cboBunruiLevel.MaxDropDownItems = 10;
            cboBunruiLevel.Name = "cboBunruiLevel";
            cboBunruiLevel.SideButtons.AddRange(new SideButtonBase[] { DropDownButton7 });
            cboBunruiLevel.Size = new Size(100, 24);
            cboBunruiLevel.TabIndex = 9;
            cboBunruiLevel.Visible = false;
            // 
            // DropDownButton7
            // 
            DropDownButton7.BackColor = SystemColors.ActiveCaption;
            DropDownButton7.ButtonWidth = 15;
            DropDownButton7.FlatAppearance.BorderSize = 0;
            DropDownButton7.Name = "DropDownButton7";
            // 
            // btnSearch
            // 
            btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSearch.BackColor = Color.WhiteSmoke;
            btnSearch.DisabledForeColor = Color.LightGray;
            btnSearch.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            btnSearch.Font = new Font("Yu Gothic UI", 9f);
            btnSearch.Location = new Point(865, 10);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(100, 52);
            btnSearch.TabIndex = 11;
            btnSearch.Text = "検索 (F3)";
            btnSearch.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.BackColor = Color.WhiteSmoke;
            btnClose.DisabledForeColor = Color.LightGray;
            btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            btnClose.Font = new Font("Yu Gothic UI", 9f);
            btnClose.Location = new Point(892, 381);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(100, 32);
            btnClose.TabIndex = 7;
            btnClose.Text = "終了 (F12)";
            btnClose.UseVisualStyleBackColor = false;
            // 
            // msMain
            // 
            msMain.Items.AddRange(new ToolStripItem[] { tsMenuFile });
            msMain.Location = new Point(0, 0);
            msMain.Name = "msMain";
            msMain.Size = new Size(1004, 24);
            msMain.TabIndex = 0;
            msMain.Text = "MenuStrip1";
            // 
            // tsMenuFile
            // 
            tsMenuFile.DropDownItems.AddRange(new ToolStripItem[] { tsMenuItemVersion, tsMenuItemClose });
            tsMenuFile.Name = "tsMenuFile";
            tsMenuFile.Size = new Size(67, 20);
            tsMenuFile.Text = "ファイル(&F)";
            // 
            // tsMenuItemVersion
            // 
            tsMenuItemVersion.Name = "tsMenuItemVersion";
            tsMenuItemVersion.Size = new Size(157, 22);
            tsMenuItemVersion.Text = "バージョン情報(&V)";
            // 
            // tsMenuItemClose
            // 
            tsMenuItemClose.Name = "tsMenuItemClose";
            tsMenuItemClose.Size = new Size(157, 22);
            tsMenuItemClose.Text = "終了(&X)";
            // 
            // sprChuBunrui
            // 
            sprChuBunrui.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprChuBunrui.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            sprChuBunrui.BorderStyle = BorderStyle.FixedSingle;
            sprChuBunrui.ColumnSplitBoxPolicy = SplitBoxPolicy.Always;
            sprChuBunrui.Font = new Font("ＭＳ ゴシック", 12f);
            sprChuBunrui.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprChuBunrui.Location = new Point(12, 226);
            sprChuBunrui.Name = "sprChuBunrui";
            sprChuBunrui.RowSplitBoxPolicy = SplitBoxPolicy.Always;
            sprChuBunrui.Sheets.AddRange(new SheetView[] { sprChuBunrui_Sheet1 });
            sprChuBunrui.Size = new Size(980, 86);
            sprChuBunrui.TabIndex = 3;
            sprChuBunrui.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprChuBunrui_Sheet1.Reset();
            sprChuBunrui_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprChuBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprChuBunrui_Sheet1.ColumnCount = 6;
            sprChuBunrui_Sheet1.RowCount = 1;
            sprChuBunrui_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprChuBunrui_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprChuBunrui_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprChuBunrui_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "大分類名";
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "中分類コード";
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "中分類名";
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "小分類コード";
            sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "小分類名";
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType1.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType1.MinimumValue = 0d;
            sprChuBunrui_Sheet1.Columns.Get(0).CellType = RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType1;
            sprChuBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
            sprChuBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
            sprChuBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(0).Width = 100f;
            RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType1.MaxLength = 80;
            sprChuBunrui_Sheet1.Columns.Get(1).CellType = RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType1;
            sprChuBunrui_Sheet1.Columns.Get(1).Label = "大分類名";
            sprChuBunrui_Sheet1.Columns.Get(1).Tag = "大分類名";
            sprChuBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(1).Width = 200f;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType1.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType1.MinimumValue = 0d;
            sprChuBunrui_Sheet1.Columns.Get(2).CellType = RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType1;
            sprChuBunrui_Sheet1.Columns.Get(2).Label = "中分類コード";
            sprChuBunrui_Sheet1.Columns.Get(2).Tag = "中分類コード";
            sprChuBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(2).Width = 100f;
            RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType1.MaxLength = 80;
            sprChuBunrui_Sheet1.Columns.Get(3).CellType = RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType1;
            sprChuBunrui_Sheet1.Columns.Get(3).Label = "中分類名";
            sprChuBunrui_Sheet1.Columns.Get(3).Tag = "中分類名";
            sprChuBunrui_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(3).Width = 200f;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType1.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType1.MinimumValue = 0d;
            sprChuBunrui_Sheet1.Columns.Get(4).CellType = RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType1;
            sprChuBunrui_Sheet1.Columns.Get(4).Label = "小分類コード";
            sprChuBunrui_Sheet1.Columns.Get(4).Tag = "小分類コード";
            sprChuBunrui_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(4).Width = 100f;
            RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType1.MaxLength = 80;
            sprChuBunrui_Sheet1.Columns.Get(5).CellType = RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType1;
            sprChuBunrui_Sheet1.Columns.Get(5).Label = "小分類名";
            sprChuBunrui_Sheet1.Columns.Get(5).Tag = "小分類名";
            sprChuBunrui_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprChuBunrui_Sheet1.Columns.Get(5).Width = 200f;
            sprChuBunrui_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprChuBunrui_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprChuBunrui_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprChuBunrui_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprChuBunrui_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprChuBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprChuBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40f;
            // フォーミュラテキストを a1 参照スタイルに変更
            sprChuBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // sprShoBunrui
            // 
            sprShoBunrui.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprShoBunrui.Anchor = (AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            sprShoBunrui.BorderStyle = BorderStyle.FixedSingle;
            sprShoBunrui.ColumnSplitBoxPolicy = SplitBoxPolicy.Always;
            sprShoBunrui.Font = new Font("ＭＳ ゴシック", 12f);
            sprShoBunrui.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprShoBunrui.Location = new Point(12, 318);
            sprShoBunrui.Name = "sprShoBunrui";
            sprShoBunrui.RowSplitBoxPolicy = SplitBoxPolicy.Always;
            sprShoBunrui.Sheets.AddRange(new SheetView[] { sprShoBunrui_Sheet1 });
            sprShoBunrui.Size = new Size(980, 57);
            sprShoBunrui.TabIndex = 4;
            sprShoBunrui.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
            sprShoBunrui_Sheet1.Reset();
            sprShoBunrui_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprShoBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprShoBunrui_Sheet1.ColumnCount = 6;
            sprShoBunrui_Sheet1.RowCount = 1;
            sprShoBunrui_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprShoBunrui_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprShoBunrui_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprShoBunrui_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "大分類名";
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "中分類コード";
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "中分類名";
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "小分類コード";
            sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "小分類名";
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType2.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType2.MinimumValue = 0d;
            sprShoBunrui_Sheet1.Columns.Get(0).CellType = RalraNo_Sheet1_Idx0_Col0_Cell_Idx0_Col0_NumberCellType2;
            sprShoBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
            sprShoBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
            sprShoBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(0).Width = 100f;
            RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType2.MaxLength = 80;
            sprShoBunrui_Sheet1.Columns.Get(1).CellType = RalraNo_Sheet1_Idx0_Col1_Cell_Idx0_Col1_TextCellType2;
            sprShoBunrui_Sheet1.Columns.Get(1).Label = "大分類名";
            sprShoBunrui_Sheet1.Columns.Get(1).Tag = "大分類名";
            sprShoBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(1).Width = 200f;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType2.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType2.MinimumValue = 0d;
            sprShoBunrui_Sheet1.Columns.Get(2).CellType = RalraNo_Sheet1_Idx0_Col2_Cell_Idx0_Col2_NumberCellType2;
            sprShoBunrui_Sheet1.Columns.Get(2).Label = "中分類コード";
            sprShoBunrui_Sheet1.Columns.Get(2).Tag = "中分類コード";
            sprShoBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(2).Width = 100f;
            RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType2.MaxLength = 80;
            sprShoBunrui_Sheet1.Columns.Get(3).CellType = RalraNo_Sheet1_Idx0_Col3_Cell_Idx0_Col3_TextCellType2;
            sprShoBunrui_Sheet1.Columns.Get(3).Label = "中分類名";
            sprShoBunrui_Sheet1.Columns.Get(3).Tag = "中分類名";
            sprShoBunrui_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(3).Width = 200f;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType2.DecimalPlaces = 0;
            RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType2.MinimumValue = 0d;
            sprShoBunrui_Sheet1.Columns.Get(4).CellType = RalraNo_Sheet1_Idx0_Col4_Cell_Idx0_Col4_NumberCellType2;
            sprShoBunrui_Sheet1.Columns.Get(4).Label = "小分類コード";
            sprShoBunrui_Sheet1.Columns.Get(4).Tag = "小分類コード";
            sprShoBunrui_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(4).Width = 100f;
            RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType2.MaxLength = 80;
            sprShoBunrui_Sheet1.Columns.Get(5).CellType = RalraNo_Sheet1_Idx0_Col5_Cell_Idx0_Col5_TextCellType2;
            sprShoBunrui_Sheet1.Columns.Get(5).Label = "小分類名";
            sprShoBunrui_Sheet1.Columns.Get(5).Tag = "小分類名";
            sprShoBunrui_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprShoBunrui_Sheet1.Columns.Get(5).Width = 200f;
            sprShoBunrui_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprShoBunrui_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprShoBunrui_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprShoBunrui_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprShoBunrui_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprShoBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprShoBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40f;
            // フォーミュラテキストを a1 参照スタイルに変更
            sprShoBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // btnDetail
            // 
            btnDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnDetail.BackColor = Color.WhiteSmoke;
            btnDetail.DisabledForeColor = Color.LightGray;
            btnDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            btnDetail.Font = new Font("Yu Gothic UI", 9f);
            btnDetail.Location = new Point(786, 381);
            btnDetail.Name = "btnDetail";
            btnDetail.Size = new Size(100, 32);
            btnDetail.TabIndex = 6;
            btnDetail.Text = "詳細表示";
            btnDetail.UseVisualStyleBackColor = false;
            // 
            // btnDetailClose
            // 
            btnDetailClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnDetailClose.BackColor = Color.WhiteSmoke;
            btnDetailClose.DisabledForeColor = Color.LightGray;
            btnDetailClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            btnDetailClose.Font = new Font("Yu Gothic UI", 9f);
            btnDetailClose.Location = new Point(680, 381);
            btnDetailClose.Name = "btnDetailClose";
            btnDetailClose.Size = new Size(100, 32);
            btnDetailClose.TabIndex = 5;
            btnDetailClose.Text = "詳細を閉じる";
            btnDetailClose.UseVisualStyleBackColor = false;
            // 
            // frmAggregate
            // 
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1004, 441);
            Controls.Add(btnDetailClose);
            Controls.Add(btnDetail);
            Controls.Add(sprShoBunrui);
            Controls.Add(sprChuBunrui);
            Controls.Add(msMain);
            Controls.Add(btnClose);
            Controls.Add(pnlSearch);
            Controls.Add(sprDaiBunrui);
            Controls.Add(ssMain);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(1020, 480);
            Name = "frmAggregate";
            StartPosition = FormStartPosition.Manual;
            Text = "集計";
            ssMain.ResumeLayout(false);
            ssMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)sprDaiBunrui).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprDaiBunrui_Sheet1).EndInit();
            pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)numYearTo).EndInit();
            ((System.ComponentModel.ISupportInitialize)numYearFrom).EndInit();
            ((System.ComponentModel.ISupportInitialize)cboAggregateUnit).EndInit();
            ((System.ComponentModel.ISupportInitialize)cboBunruiLevel).EndInit();
            msMain.ResumeLayout(false);
            msMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)sprChuBunrui).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprChuBunrui_Sheet1).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprShoBunrui).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprShoBunrui_Sheet1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

		/// <summary>
		/// Plain pass-through property; only the properties whose setters wire handlers below do
		/// more than store the control.
		/// </summary>
		internal virtual StatusStrip ssMain
		{
            get => _ssMain;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _ssMain = value;
		}

		internal virtual ToolStripStatusLabel tssMain
		{
            get => _tssMain;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _tssMain = value;
		}

		/// <summary>
		/// Setter detaches the selection handlers from the old sheet before attaching them to the
		/// new one, so assigning the same control back leaves exactly one subscription of each
		/// handler.
		/// </summary>
		internal virtual RalraNo sprDaiBunrui
		{
            get => _sprDaiBunrui;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				SelectionChangedEventHandler __SelectionChangedEventHandler = sprDaiBunrui_SelectionChanged;
				SelectionChangingEventHandler __SelectionChangingEventHandler = spr_SelectionChanging;
				RalraNo temp = _sprDaiBunrui;
				if (temp != null)
				{
					temp.SelectionChanged -= __SelectionChangedEventHandler;
					temp.SelectionChanging -= __SelectionChangingEventHandler;
				}

				_sprDaiBunrui = value;
				temp = _sprDaiBunrui;
				if (temp != null)
				{
					temp.SelectionChanged += __SelectionChangedEventHandler;
					temp.SelectionChanging += __SelectionChangingEventHandler;
				}
            }
		}

		internal virtual SheetView sprDaiBunrui_Sheet1
		{
            get => _sprDaiBunrui_Sheet1;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _sprDaiBunrui_Sheet1 = value;
		}

		internal virtual Label lblTitleDate
		{
            get => _lblTitleDate;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitleDate = value;
		}

		internal virtual Panel pnlSearch
		{
            get => _pnlSearch;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _pnlSearch = value;
		}

		/// <summary>
		/// Same detach-then-attach pattern for Click; the other buttons and menu items below use it
		/// too.
		/// </summary>
		internal virtual GcButton btnClose
		{
            get => _btnClose;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __btnClose_Click = btnClose_Click;
				GcButton temp = _btnClose;
				if (temp != null)
				{
					temp.Click -= __btnClose_Click;
				}

				_btnClose = value;
				temp = _btnClose;
				if (temp != null)
				{
					temp.Click += __btnClose_Click;
				}
            }
		}

		internal virtual GcButton btnSearch
		{
            get => _btnSearch;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __btnSearch_Click = btnSearch_Click;
				GcButton temp = _btnSearch;
				if (temp != null)
				{
					temp.Click -= __btnSearch_Click;
				}

				_btnSearch = value;
				temp = _btnSearch;
				if (temp != null)
				{
					temp.Click += __btnSearch_Click;
				}
            }
		}

		internal virtual Label lblTitleBunruiLevel
		{
            get => _lblTitleBunruiLevel;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitleBunruiLevel = value;
		}

		internal virtual GcComboBox cboBunruiLevel
		{
            get => _cboBunruiLevel;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboBunruiLevel = value;
		}

		internal virtual DropDownButton DropDownButton7
		{
            get => _DropDownButton7;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _DropDownButton7 = value;
		}

		internal virtual GcButton btnClear
		{
            get => _btnClear;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __btnClear_Click = btnClear_Click;
				GcButton temp = _btnClear;
				if (temp != null)
				{
					temp.Click -= __btnClear_Click;
				}

				_btnClear = value;
				temp = _btnClear;
				if (temp != null)
				{
					temp.Click += __btnClear_Click;
				}
            }
		}

		internal virtual GcComboBox cboAggregateUnit
		{
            get => _cboAggregateUnit;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboAggregateUnit = value;
		}

		internal virtual DropDownButton DropDownButton1
		{
            get => _DropDownButton1;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _DropDownButton1 = value;
		}

		internal virtual Label lblTitleAggregateUnit
		{
            get => _lblTitleAggregateUnit;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitleAggregateUnit = value;
		}

		internal virtual GcNumber numYearFrom
		{
            get => _numYearFrom;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _numYearFrom = value;
		}

		internal virtual GcNumber numYearTo
		{
            get => _numYearTo;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _numYearTo = value;
		}

		internal virtual Label lblTitle03
		{
            get => _lblTitle03;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitle03 = value;
		}

		internal virtual Label lblTitle02
		{
            get => _lblTitle02;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitle02 = value;
		}

		internal virtual Label lblTitle01
		{
            get => _lblTitle01;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblTitle01 = value;
		}

		internal virtual MenuStrip msMain
		{
            get => _msMain;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _msMain = value;
		}

		internal virtual ToolStripMenuItem tsMenuFile
		{
            get => _tsMenuFile;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMenuFile = value;
		}

		internal virtual ToolStripMenuItem tsMenuItemVersion
		{
            get => _tsMenuItemVersion;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __tsMenuItemVersion_Click = tsMenuItemVersion_Click;
				ToolStripMenuItem temp = _tsMenuItemVersion;
				if (temp != null)
				{
					temp.Click -= __tsMenuItemVersion_Click;
				}

				_tsMenuItemVersion = value;
				temp = _tsMenuItemVersion;
				if (temp != null)
				{
					temp.Click += __tsMenuItemVersion_Click;
				}
            }
		}

		internal virtual ToolStripMenuItem tsMenuItemClose
		{
            get => _tsMenuItemClose;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __tsMenuItemClose_Click = tsMenuItemClose_Click;
				ToolStripMenuItem temp = _tsMenuItemClose;
				if (temp != null)
				{
					temp.Click -= __tsMenuItemClose_Click;
				}

				_tsMenuItemClose = value;
				temp = _tsMenuItemClose;
				if (temp != null)
				{
					temp.Click += __tsMenuItemClose_Click;
				}
            }
		}

		internal virtual RalraNo sprChuBunrui
		{
            get => _sprChuBunrui;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				SelectionChangedEventHandler __SelectionChangedEventHandler = sprChuBunrui_SelectionChanged;
				SelectionChangingEventHandler __SelectionChangingEventHandler = spr_SelectionChanging;
				RalraNo temp = _sprChuBunrui;
				if (temp != null)
				{
					temp.SelectionChanged -= __SelectionChangedEventHandler;
					temp.SelectionChanging -= __SelectionChangingEventHandler;
				}

				_sprChuBunrui = value;
				temp = _sprChuBunrui;
				if (temp != null)
				{
					temp.SelectionChanged += __SelectionChangedEventHandler;
					temp.SelectionChanging += __SelectionChangingEventHandler;
				}
            }
		}

		internal virtual SheetView sprChuBunrui_Sheet1
		{
            get => _sprChuBunrui_Sheet1;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _sprChuBunrui_Sheet1 = value;
		}

		/// <summary>
		/// Only SelectionChanging is wired here, so selecting a row in the lowest sheet never
		/// enables btnDetail; level 3 is the deepest.
		/// </summary>
		internal virtual RalraNo sprShoBunrui
		{
            get => _sprShoBunrui;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				SelectionChangingEventHandler __SelectionChangingEventHandler = spr_SelectionChanging;
				RalraNo temp = _sprShoBunrui;
				if (temp != null)
				{
					temp.SelectionChanging -= __SelectionChangingEventHandler;
				}

				_sprShoBunrui = value;
				temp = _sprShoBunrui;
				if (temp != null)
				{
					temp.SelectionChanging += __SelectionChangingEventHandler;
				}
            }
		}

		internal virtual SheetView sprShoBunrui_Sheet1
		{
            get => _sprShoBunrui_Sheet1;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set => _sprShoBunrui_Sheet1 = value;
		}

		internal virtual GcButton btnDetail
		{
            get => _btnDetail;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __btnDetail_Click = btnDetail_Click;
				GcButton temp = _btnDetail;
				if (temp != null)
				{
					temp.Click -= __btnDetail_Click;
				}

				_btnDetail = value;
				temp = _btnDetail;
				if (temp != null)
				{
					temp.Click += __btnDetail_Click;
				}
            }
		}

		internal virtual GcButton btnDetailClose
		{
            get => _btnDetailClose;
			[MethodImpl(MethodImplOptions.Synchronized)]
            set
			{
				EventHandler __btnDetailClose_Click = btnDetailClose_Click;
				GcButton temp = _btnDetailClose;
				if (temp != null)
				{
					temp.Click -= __btnDetailClose_Click;
				}

				_btnDetailClose = value;
				temp = _btnDetailClose;
				if (temp != null)
				{
					temp.Click += __btnDetailClose_Click;
				}
            }
		}

		/// <summary>
		/// Resets the search conditions to the current year for both bounds and value 1 for both
		/// combos; it does not rebuild the sheets, so the shown figures stay until the next search.
		/// The combos must already be populated, which Form_Load ensures.
		/// </summary>
		public void ClearControls()
		{
			numYearFrom.Value = DateTime.Today.Year;
			numYearTo.Value = DateTime.Today.Year;
			cboAggregateUnit.SelectedValue = 1;
			cboBunruiLevel.SelectedValue = 1;
		}

		private bool ValidateControls()
		{
			return true;
        }

		/// <summary>
		/// Hides every code column and the row headers on the three sheets; the codes stay in the
		/// cells because the builds match aggregate records against them and the drill-down reads
		/// them from the active row. Each lower sheet leaves only its own level's name visible. Any
		/// failure is logged and shown instead of being thrown.
		/// </summary>
		private void InitSpread()
		{
			try
			{
				// sprDaiBunrui
				SheetView sprDaiBunrui_Sheet1 = sprDaiBunrui.ActiveSheet;
                sprDaiBunrui_Sheet1.Columns["大分類コード"].Visible = false;
                sprDaiBunrui_Sheet1.Columns["中分類コード"].Visible = false;
                sprDaiBunrui_Sheet1.Columns["小分類コード"].Visible = false;
				sprDaiBunrui_Sheet1.RowHeader.Visible = false;

				// sprChuBunrui
				SheetView sprChuBunrui_Sheet1 = sprChuBunrui.ActiveSheet;
                sprChuBunrui_Sheet1.Columns["大分類コード"].Visible = false;
				sprChuBunrui_Sheet1.Columns["大分類名"].Visible = false;
				sprChuBunrui_Sheet1.Columns["中分類コード"].Visible = false;
                sprChuBunrui_Sheet1.Columns["小分類コード"].Visible = false;
                sprChuBunrui_Sheet1.Columns["小分類名"].Visible = false;
				sprChuBunrui_Sheet1.RowHeader.Visible = false;

				// sprShoBunrui
				SheetView sprShoBunrui_Sheet1 = sprShoBunrui.ActiveSheet;
                sprShoBunrui_Sheet1.Columns["大分類コード"].Visible = false;
				sprShoBunrui_Sheet1.Columns["大分類名"].Visible = false;
				sprShoBunrui_Sheet1.Columns["中分類コード"].Visible = false;
                sprShoBunrui_Sheet1.Columns["中分類名"].Visible = false;
                sprShoBunrui_Sheet1.Columns["小分類コード"].Visible = false;
				sprShoBunrui_Sheet1.RowHeader.Visible = false;
            }
			catch (Exception ex)
			{
                AppLib.Logger.WriteLog("リスト初期化に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

		/// <summary>
		/// Rebuilds the top sheet for the current conditions and returns the screen to level 1;
		/// failures anywhere inside are logged and shown as a search failure.
		/// </summary>
		private void CreateSpread()
		{
			try
			{
				// sprDaiBunrui
				sprDaiBunrui.SuspendLayout();
				SheetView sprDaiBunrui_Sheet1 = sprDaiBunrui.ActiveSheet;
				// Removes the rows of the previous search before the new row count is set.
				sprDaiBunrui_Sheet1.Rows.Clear();
				// Clears sort arrows across all columns, from 0 to the current column count minus
				// 1.
				sprDaiBunrui_Sheet1.ColumnHeader.Columns[0, sprDaiBunrui_Sheet1.Columns.Count - 1].ResetSortIndicator();

				var db = new DatabaseAccess();
				// Level 1 shows only 大分類名, level 2 adds 中分類名, level 3 shows all three names; any
				// other value leaves visibility as it was.
				switch (Conversions.ToInteger(cboBunruiLevel.SelectedValue))
				{
					case 1:
						{
							sprDaiBunrui_Sheet1.Columns["大分類名"].Visible = true;
							sprDaiBunrui_Sheet1.Columns["中分類名"].Visible = false;
							sprDaiBunrui_Sheet1.Columns["小分類名"].Visible = false;
							break;
						}

					case 2:
						{
							sprDaiBunrui_Sheet1.Columns["大分類名"].Visible = true;
							sprDaiBunrui_Sheet1.Columns["中分類名"].Visible = true;
							sprDaiBunrui_Sheet1.Columns["小分類名"].Visible = false;
							break;
						}

					case 3:
						{
							sprDaiBunrui_Sheet1.Columns["大分類名"].Visible = true;
							sprDaiBunrui_Sheet1.Columns["中分類名"].Visible = true;
							sprDaiBunrui_Sheet1.Columns["小分類名"].Visible = true;
							break;
						}
				}

				// Loads the category rows for the chosen level into Data_MstShoBunrui; the two
				// trailing arguments are zero here, whereas the drill-down builds pass the
				// selected codes.
				db.GetAggregateBunrui(Conversions.ToInteger(cboBunruiLevel.SelectedValue), 0, 0);
				// One extra row for the 合計 row: with 4 category rows the sheet gets 5, indices 0–3
				// for data and 4 for the total.
				sprDaiBunrui_Sheet1.Rows.Count = db.Data_MstShoBunrui.Count() + 1;
				for (int i = 0, loopTo = db.Data_MstShoBunrui.Count() - 1; i <= loopTo; i++)
				{
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["大分類コード"].Index].Value = db.Data_MstShoBunrui[i].C01_大分類コード;
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["大分類名"].Index].Value = db.Data_MstShoBunrui[i].C05_大分類名;
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["中分類コード"].Index].Value = db.Data_MstShoBunrui[i].C02_中分類コード;
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["中分類名"].Index].Value = db.Data_MstShoBunrui[i].C06_中分類名;
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["小分類コード"].Index].Value = db.Data_MstShoBunrui[i].C03_小分類コード;
                    sprDaiBunrui_Sheet1.Cells[i, sprDaiBunrui_Sheet1.Columns["小分類名"].Index].Value = db.Data_MstShoBunrui[i].C07_小分類名;
                    // Passing through a local and assigning back re-runs the property setter,
                    // which detaches and reattaches the same handlers, so no duplicate
                    // subscription results.
                    RalraNo sprDaiBunrui2 = sprDaiBunrui;
					SpreadUtil.SetRowHeight(ref sprDaiBunrui2, i);
					sprDaiBunrui = sprDaiBunrui2;
				}

				// The 合計 row sits right after the last category row, at the index equal to the
				// category count.
				int idxSum = db.Data_MstShoBunrui.Count();
				// 99999 is written into each code column of the 合計 row, and it is labelled 合計 in
				// 大分類名.
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["大分類コード"].Index].Value = 99999;
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["大分類名"].Index].Value = "合計";
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["中分類コード"].Index].Value = 99999;
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["中分類名"].Index].Value = "";
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["小分類コード"].Index].Value = 99999;
				sprDaiBunrui_Sheet1.Cells[idxSum, sprDaiBunrui_Sheet1.Columns["小分類名"].Index].Value = "";
				RalraNo sprDaiBunruiSum = sprDaiBunrui;
				SpreadUtil.SetRowHeight(ref sprDaiBunruiSum, idxSum);
				sprDaiBunrui = sprDaiBunruiSum;
                // CanFocus false is the flag spr_SelectionChanging checks to keep this row from
                // being selected.
                sprDaiBunrui_Sheet1.Rows[idxSum].CanFocus = false;
				sprDaiBunrui_Sheet1.Rows[idxSum].BackColor = Def.COLOR_SUM_ROW_BACK;

				// Filters detail rows by the first four characters of 日付 between the two years;
				// reading Value.Value on an empty year box throws, and the catch below reports it
				// as a search failure.
				string strWhereCaluse = "WHERE SUBSTR(DTL.日付, 1, 4) BETWEEN " + db.SQLColumn(numYearFrom.Value.Value.ToString("0000"));
                strWhereCaluse += " AND " + db.SQLColumn(numYearTo.Value.Value.ToString("0000"));
                db.GetAggregateByBunrui(Conversions.ToInteger(cboAggregateUnit.SelectedValue), Conversions.ToInteger(cboBunruiLevel.SelectedValue), strWhereCaluse);

                // Drops the date columns of the previous search so they do not pile up;
                // ColumnTitleCount is the 6 designer columns recorded in Form_Load.
                sprDaiBunrui_Sheet1.Columns.Count = ColumnTitleCount;
				string nDate = "";
				int idx = sprDaiBunrui_Sheet1.Columns.Count;
				for (int i = 0, loopTo1 = db.Data_Aggregate.Count() - 1; i <= loopTo1; i++)
				{
					// A new column starts each time the date differs from the previous record's,
					// so records must arrive grouped by date to get one column per date. For
					// example, dates A, A, B create columns 6 for A and 7 for B, and both A
					// records go to column 6.
					if (Operators.CompareString(nDate, db.Data_Aggregate[i].C04_日付, false) != 0)
					{
						nDate = db.Data_Aggregate[i].C04_日付;
						idx = sprDaiBunrui_Sheet1.Columns.Count;
						sprDaiBunrui_Sheet1.Columns.Add(idx, 1);
						sprDaiBunrui_Sheet1.Columns[idx].Label = nDate;
						sprDaiBunrui_Sheet1.Columns[idx].Tag = nDate;
						// Date columns get the second header colour, whole numbers with
						// separators, the shared number indent and a width of 80; the lower sheets
						// copy labels, tags and widths from here.
						sprDaiBunrui_Sheet1.ColumnHeader.Cells[0, idx].BackColor = Def.COLOR_HEADER_BACK2;
                        var RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType = new NumberCellType();
						RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType.DecimalPlaces = 0;
						RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType.ShowSeparator = true;
						sprDaiBunrui_Sheet1.Columns[idx].CellType = RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType;
						sprDaiBunrui_Sheet1.Columns[idx].TextIndent = ControlUtil.SpreadNumberIndent;
                        sprDaiBunrui_Sheet1.Columns[idx].Width = 80f;
					}

					// Finds the first row whose three codes equal the record's; a record that
					// matches no row adds nothing to the sheet.
					for (int j = 0, loopTo2 = sprDaiBunrui_Sheet1.Rows.Count - 1; j <= loopTo2; j++)
					{
						if (Operators.ConditionalCompareObjectEqual(sprDaiBunrui_Sheet1.Cells[j, sprDaiBunrui_Sheet1.Columns["大分類コード"].Index].Value, db.Data_Aggregate[i].C01_大分類コード, false)
							 && Operators.ConditionalCompareObjectEqual(sprDaiBunrui_Sheet1.Cells[j, sprDaiBunrui_Sheet1.Columns["中分類コード"].Index].Value, db.Data_Aggregate[i].C02_中分類コード, false)
							 && Operators.ConditionalCompareObjectEqual(sprDaiBunrui_Sheet1.Cells[j, sprDaiBunrui_Sheet1.Columns["小分類コード"].Index].Value, db.Data_Aggregate[i].C03_小分類コード, false))
						{
							// Adds onto whatever the cell already holds, so several records for
							// the same row and date accumulate in one cell.
							sprDaiBunrui_Sheet1.Cells[j, idx].Value = Operators.AddObject(sprDaiBunrui_Sheet1.Cells[j, idx].Value, db.Data_Aggregate[i].C05_金額);
							break;
						}
					}
				}

				// The local only shadows the field; clearing it leaves the sheet untouched.
				// ResumeLayout pairs with the SuspendLayout at the start of the try.
				sprDaiBunrui_Sheet1 = null;
				sprDaiBunrui.ResumeLayout();

				// 集計おおもとのモード
				BunruiMode = BUNRUI_1;

				// スプレッドレイアウトの設定
				SetSpreadPosition();

				// Disabled until the top sheet's SelectionChanged handler sees a selected row at
				// level 1.
				btnDetail.Enabled = false;
            }
			catch (Exception ex)
			{
				AppLib.Logger.WriteLog("検索に失敗しました。");
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

		// 中分類モードのスプレッド作成
		private void CreateSpreadChuBunrui()
		{
			try
			{
                sprChuBunrui.SuspendLayout();
				SheetView sprChuBunrui_Sheet1 = sprChuBunrui.ActiveSheet;
                sprChuBunrui_Sheet1.Rows.Clear();
                sprChuBunrui_Sheet1.ColumnHeader.Columns[0, sprChuBunrui_Sheet1.Columns.Count - 1].ResetSortIndicator();

                var db = new DatabaseAccess();
                // Takes the top-level code from the active row of the top sheet; the 合計 row cannot
                // become active because spr_SelectionChanging blocks it.
                int idxDaiBunrui = Conversions.ToInteger(sprDaiBunrui.ActiveSheet.Cells[sprDaiBunrui.ActiveSheet.ActiveRowIndex, sprDaiBunrui.ActiveSheet.Columns["大分類コード"].Index].Value);
                // Loads middle-level category rows under the selected top-level code, using the
                // two-argument form of the query.
                db.GetAggregateBunrui(2, idxDaiBunrui);
                sprChuBunrui_Sheet1.Rows.Count = db.Data_MstShoBunrui.Count() + 1;
                for (int i = 0, loopTo = db.Data_MstShoBunrui.Count() - 1; i <= loopTo; i++)
                {
                    sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["大分類コード"].Index].Value = db.Data_MstShoBunrui[i].C01_大分類コード;
                    sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["大分類名"].Index].Value = db.Data_MstShoBunrui[i].C05_大分類名;
                    sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["中分類コード"].Index].Value = db.Data_MstShoBunrui[i].C02_中分類コード;

                    // A middle code of 0 is shown as （分類なし） in the no-category colour instead of a
                    // master name.
                    if ((db.Data_MstShoBunrui[i].C02_中分類コード == 0))
                    {
                        sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["中分類名"].Index].Value = "（分類なし）";
                        sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["中分類名"].Index].ForeColor = Def.COLOR_NO_BUNRUI;

                    }
                    else
                    {
                        sprChuBunrui_Sheet1.Cells[i, sprChuBunrui_Sheet1.Columns["中分類名"].Index].Value = db.Data_MstShoBunrui[i].C06_中分類名;
                    }

                    RalraNo sprChuBunrui2 = sprChuBunrui;
                    SpreadUtil.SetRowHeight(ref sprChuBunrui2, i);
                    sprChuBunrui = sprChuBunrui2;
                }

                int idxSum = db.Data_MstShoBunrui.Count();
                sprChuBunrui_Sheet1.Cells[idxSum, sprChuBunrui_Sheet1.Columns["大分類コード"].Index].Value = 99999;
                sprChuBunrui_Sheet1.Cells[idxSum, sprChuBunrui_Sheet1.Columns["大分類名"].Index].Value = "合計";
                sprChuBunrui_Sheet1.Cells[idxSum, sprChuBunrui_Sheet1.Columns["中分類コード"].Index].Value = 99999;
                sprChuBunrui_Sheet1.Cells[idxSum, sprChuBunrui_Sheet1.Columns["中分類名"].Index].Value = "";
                RalraNo sprChuBunruiSum = sprChuBunrui;
                SpreadUtil.SetRowHeight(ref sprChuBunruiSum, idxSum);
                sprChuBunrui = sprChuBunruiSum;
                sprChuBunrui_Sheet1.Rows[idxSum].CanFocus = false;
                sprChuBunrui_Sheet1.Rows[idxSum].BackColor = Def.COLOR_SUM_ROW_BACK;

                string strWhereCaluse = "WHERE SUBSTR(DTL.日付, 1, 4) BETWEEN " + db.SQLColumn(numYearFrom.Value.Value.ToString("0000"));
                strWhereCaluse += " AND " + db.SQLColumn(numYearTo.Value.Value.ToString("0000"));
                // Restricts detail rows to the selected top-level code; the value is an int, so
                // only digits are appended to the SQL.
                strWhereCaluse += " AND DTL.大分類コード = " + idxDaiBunrui.ToString();
                db.GetAggregateByBunrui(Conversions.ToInteger(cboAggregateUnit.SelectedValue), 2, strWhereCaluse);

                // Makes the column count equal to the top sheet's, so this sheet has exactly the
                // same date columns after the six title columns.
                sprChuBunrui_Sheet1.Columns.Count = sprDaiBunrui.ActiveSheet.Columns.Count;
                // Copies label, tag and width of each date column from the top sheet so the two
                // sheets line up when shown together.
                for (int i = ColumnTitleCount, loopTo1 = sprChuBunrui_Sheet1.Columns.Count - 1; i <= loopTo1; i++)
                {
                    sprChuBunrui_Sheet1.Columns[i].Label = sprDaiBunrui.ActiveSheet.Columns[i].Label;
                    sprChuBunrui_Sheet1.Columns[i].Tag = sprDaiBunrui.ActiveSheet.Columns[i].Tag;
                    sprChuBunrui_Sheet1.ColumnHeader.Cells[0, i].BackColor = Def.COLOR_HEADER_BACK2;
                    var RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType = new NumberCellType();
                    RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType.DecimalPlaces = 0;
                    RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType.ShowSeparator = true;
                    sprChuBunrui_Sheet1.Columns[i].CellType = RalraNo_Sheet1_Idx0_Col6_Cell_New_0_NumberCellType;
                    sprChuBunrui_Sheet1.Columns[i].TextIndent = ControlUtil.SpreadNumberIndent;
                    sprChuBunrui_Sheet1.Columns[i].Width = sprDaiBunrui.ActiveSheet.Columns[i].Width;
                }

                // Looks up the date column by tag rather than creating columns, so records whose
                // date has no column on the top sheet are dropped.
                for (int i = 0, loopTo2 = db.Data_Aggregate.Count() - 1; i <= loopTo2; i++)
                {
                    int idx = 0;
                    for (int j = ColumnTitleCount, loopTo3 = sprChuBunrui_Sheet1.Columns.Count - 1; j <= loopTo3; j++)
                    {
                        if (Operators.ConditionalCompareObjectEqual(sprChuBunrui_Sheet1.Columns[j].Tag, db.Data_Aggregate[i].C04_日付, false))
                        {
                            idx = j;
                            break;
                        }
                    }

                    // idx stays 0 when no tag matched; real date columns start at
                    // ColumnTitleCount, so 0 can never be one of them.
                    if (idx > 0)
                    {
                        // Matches rows on the top and middle codes only; the first match receives
                        // the amount and the search stops.
                        for (int j = 0, loopTo4 = sprChuBunrui_Sheet1.Rows.Count - 1; j <= loopTo4; j++)
                        {
                            if (Operators.ConditionalCompareObjectEqual(sprChuBunrui_Sheet1.Cells[j, sprChuBunrui_Sheet1.Columns["大分類コード"].Index].Value, db.Data_Aggregate[i].C01_大分類コード, false)
                             && Operators.ConditionalCompareObjectEqual(sprChuBunrui_Sheet1.Cells[j, sprChuBunrui_Sheet1.Columns["中分類コード"].Index].Value, db.Data_Aggregate[i].C02_中分類コード, false))
                            {
                                sprChuBunrui_Sheet1.Cells[j, idx].Value = Operators.AddObject(sprChuBunrui_Sheet1.Cells[j, idx].Value, db.Data_Aggregate[i].C05_金額);
                                break;
                            }
                        }
                    }
                }

                // Clears the local reference and resumes the layout suspended at the start of the
                // try.
                sprChuBunrui_Sheet1 = null;
                sprChuBunrui.ResumeLayout();

                // 集計中分類のモード
                BunruiMode = BUNRUI_2;

                // スプレッドレイアウトの設定
                SetSpreadPosition();

                // Disabled until the middle sheet's SelectionChanged handler sees a selected row
                // while the level is below 3.
                btnDetail.Enabled = false;
            }
			catch (Exception ex)
			{
				AppLib.Logger.WriteLog("検索に失敗しました。");
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation("検索に失敗しました。");
			}
        }

		// 小分類モードのスプレッド作成
		private void CreateSpreadShoBunrui()
        {
            try
            {
				sprShoBunrui.SuspendLayout();
				SheetView sprShoBunrui_Sheet1 = sprShoBunrui.ActiveSheet;

                sprShoBunrui_Sheet1.Rows.Clear();
                sprShoBunrui_Sheet1.ColumnHeader.Columns[0, sprShoBunrui_Sheet1.Columns.Count - 1].ResetSortIndicator();

                var db = new DatabaseAccess();
				// Reads both parent codes from the active rows of the upper sheets, not from their
				// selections, which btnDetail_Click clears after each drill-down.
				int idxDaiBunrui = Conversions.ToInteger(sprDaiBunrui.ActiveSheet.Cells[sprDaiBunrui.ActiveSheet.ActiveRowIndex, sprDaiBunrui.ActiveSheet.Columns["大分類コード"].Index].Value);
				int idxChuBunrui = Conversions.ToInteger(sprChuBunrui.ActiveSheet.Cells[sprChuBunrui.ActiveSheet.ActiveRowIndex, sprChuBunrui.ActiveSheet.Columns["中分類コード"].Index].Value);
				// Loads lowest-level category rows under the selected top and middle codes.
				db.GetAggregateBunrui(3, idxDaiBunrui, idxChuBunrui);
				sprShoBunrui_Sheet1.Rows.Count = db.Data_MstShoBunrui.Count() + 1;

				for (int i = 0, loopTo = db.Data_MstShoBunrui.Count() - 1; i <= loopTo; i++)
				{
					sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["大分類コード"].Index].Value = db.Data_MstShoBunrui[i].C01_大分類コード;
					sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["大分類名"].Index].Value = db.Data_MstShoBunrui[i].C05_大分類名;
					sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["中分類コード"].Index].Value = db.Data_MstShoBunrui[i].C02_中分類コード;
					sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["中分類名"].Index].Value = db.Data_MstShoBunrui[i].C06_中分類名;
					sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["小分類コード"].Index].Value = db.Data_MstShoBunrui[i].C03_小分類コード;
					// A lowest code of 0 is shown as （分類なし） in the no-category colour.
					if ((db.Data_MstShoBunrui[i].C03_小分類コード == 0))
					{
						sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["小分類名"].Index].Value = "（分類なし）";
						sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["小分類名"].Index].ForeColor = Def.COLOR_NO_BUNRUI;

					}
					else
					{
						sprShoBunrui_Sheet1.Cells[i, sprShoBunrui_Sheet1.Columns["小分類名"].Index].Value = db.Data_MstShoBunrui[i].C07_小分類名;
					}
					
					RalraNo sprShoBunrui2 = sprShoBunrui;
					SpreadUtil.SetRowHeight(ref sprShoBunrui2, i);
					sprShoBunrui = sprShoBunrui2;
				}

                int idxSum = db.Data_MstShoBunrui.Count();
				sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["大分類コード"].Index].Value = 99999;
				sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["大分類名"].Index].Value = "合計";
				sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["中分類コード"].Index].Value = 99999;
				sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["中分類名"].Index].Value = "";
				sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["小分類コード"].Index].Value = 99999;
                sprShoBunrui_Sheet1.Cells[idxSum, sprShoBunrui_Sheet1.Columns["小分類名"].Index].Value = "";
                RalraNo sprShoBunruiSum = sprShoBunrui;
                SpreadUtil.SetRowHeight(ref sprShoBunruiSum, idxSum);
                sprShoBunrui = sprShoBunruiSum;
                sprShoBunrui_Sheet1.Rows[idxSum].CanFocus = false;
                sprShoBunrui_Sheet1.Rows[idxSum].BackColor = Def.COLOR_SUM_ROW_BACK;

                string strWhereCaluse = "WHERE SUBSTR(DTL.日付, 1, 4) BETWEEN " + db.SQLColumn(numYearFrom.Value.Value.ToString("0000"));
                strWhereCaluse += " AND " + db.SQLColumn(numYearTo.Value.Value.ToString("0000"));
                strWhereCaluse += " AND DTL.大分類コード = " + idxDaiBunrui.ToString();
                // Adds the middle-level code, so only detail rows under both selected parents are
                // totalled.
                strWhereCaluse += " AND DTL.中分類コード = " + idxChuBunrui.ToString();
                db.GetAggregateByBunrui(Conversions.ToInteger(cboAggregateUnit.SelectedValue), 3, strWhereCaluse);

                // Mirrors the top sheet's date columns, as the middle-level build does.
                sprShoBunrui_Sheet1.Columns.Count = sprDaiBunrui.ActiveSheet.Columns.Count;
                for (int i = ColumnTitleCount, loopTo1 = sprShoBunrui_Sheet1.Columns.Count - 1; i <= loopTo1; i++)
                {
                    sprShoBunrui_Sheet1.Columns[i].Label = sprDaiBunrui.ActiveSheet.Columns[i].Label;
                    sprShoBunrui_Sheet1.Columns[i].Tag = sprDaiBunrui.ActiveSheet.Columns[i].Tag;
                    sprShoBunrui_Sheet1.ColumnHeader.Cells[0, i].BackColor = Def.COLOR_HEADER_BACK2;
                    var RalraNo_Sheet1_Idx0_Col7_Cell_New_0_NumberCellType = new NumberCellType();
                    RalraNo_Sheet1_Idx0_Col7_Cell_New_0_NumberCellType.DecimalPlaces = 0;
                    RalraNo_Sheet1_Idx0_Col7_Cell_New_0_NumberCellType.ShowSeparator = true;
                    sprShoBunrui_Sheet1.Columns[i].CellType = RalraNo_Sheet1_Idx0_Col7_Cell_New_0_NumberCellType;
                    sprShoBunrui_Sheet1.Columns[i].TextIndent = ControlUtil.SpreadNumberIndent;
                    sprShoBunrui_Sheet1.Columns[i].Width = sprDaiBunrui.ActiveSheet.Columns[i].Width;
                }

                // Same tag lookup as the middle level, but rows must match all three codes before
                // the amount is added.
                for (int i = 0, loopTo2 = db.Data_Aggregate.Count() - 1; i <= loopTo2; i++)
                {
                    int idx = 0;
                    for (int j = ColumnTitleCount, loopTo3 = sprShoBunrui_Sheet1.Columns.Count - 1; j <= loopTo3; j++)
                    {
                        if (Operators.ConditionalCompareObjectEqual(sprShoBunrui_Sheet1.Columns[j].Tag, db.Data_Aggregate[i].C04_日付, false))
                        {
                            idx = j;
                            break;
                        }
                    }

                    if (idx > 0)
                    {
                        for (int j = 0, loopTo4 = sprShoBunrui_Sheet1.Rows.Count - 1; j <= loopTo4; j++)
                        {
                            if (Operators.ConditionalCompareObjectEqual(sprShoBunrui_Sheet1.Cells[j, sprShoBunrui_Sheet1.Columns["大分類コード"].Index].Value, db.Data_Aggregate[i].C01_大分類コード, false)
                             && Operators.ConditionalCompareObjectEqual(sprShoBunrui_Sheet1.Cells[j, sprShoBunrui_Sheet1.Columns["中分類コード"].Index].Value, db.Data_Aggregate[i].C02_中分類コード, false)
                             && Operators.ConditionalCompareObjectEqual(sprShoBunrui_Sheet1.Cells[j, sprShoBunrui_Sheet1.Columns["小分類コード"].Index].Value, db.Data_Aggregate[i].C03_小分類コード, false))
                            {
                                sprShoBunrui_Sheet1.Cells[j, idx].Value = Operators.AddObject(sprShoBunrui_Sheet1.Cells[j, idx].Value, db.Data_Aggregate[i].C05_金額);
                                break;
                            }
                        }
                    }
                }

                // Clears the local reference and resumes the layout suspended at the start of the
                // try.
                sprShoBunrui_Sheet1 = null;
				sprShoBunrui.ResumeLayout();

				// 集計小分類のモード
				BunruiMode = BUNRUI_3;

				// スプレッドレイアウトの設定
				SetSpreadPosition();
            }
			catch (Exception ex)
			{
				AppLib.Logger.WriteLog("検索に失敗しました。");
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

		// スプレッドレイアウトの設定
		private void SetSpreadPosition()
		{
            // Lays out the sheets below the search panel from the form's outer Height; a lower
            // sheet is only hidden when leaving its level, so its rows stay until it is rebuilt.
            switch (BunruiMode)
            {
                case BUNRUI_1:
                    {
						sprChuBunrui.Visible = false;
						sprShoBunrui.Visible = false;

                        btnDetailClose.Enabled = false;

                        // Level 1 gives the top sheet all the space: with a Height of 480 and the
                        // panel's 80, that is 480 − 80 − 36 − 102 = 262.
                        sprDaiBunrui.Height = Height - pnlSearch.Height - 36 - 102;
                        break;
                    }
                case BUNRUI_2:
                    {
						sprShoBunrui.Visible = false;

						btnDetailClose.Enabled = true;

                        // Level 2 shrinks the top sheet to 50; the middle sheet's Top is 27 + 80 +
                        // 6 + 50 + 6 = 169, and with a Height of 480 its height is 480 − 80 − 50 −
                        // 36 − 108 = 206.
                        sprDaiBunrui.Height = 50;
						sprChuBunrui.Top = pnlSearch.Top + pnlSearch.Height + 6 + sprDaiBunrui.Height + 6;
						sprChuBunrui.Height = Height - pnlSearch.Height - sprDaiBunrui.Height - 36 - 108;
						sprChuBunrui.Visible = true;
						break;
                    }
                case BUNRUI_3:
                    {
						// No level exists below 3, so drilling further is disabled here.
						btnDetail.Enabled = false;
                        btnDetailClose.Enabled = true;

                        sprDaiBunrui.Height = 50;
                        sprChuBunrui.Height = 50;
						// The lowest sheet's Top is 27 + 80 + 6 + 50 + 6 + 50 + 6 = 225, and with
						// a Height of 480 its height is 480 − 80 − 50 − 50 − 36 − 114 = 150,
						// ending at 375 just above the buttons at 381.
						sprShoBunrui.Top = pnlSearch.Top + pnlSearch.Height + 6 + sprDaiBunrui.Height + 6 + sprChuBunrui.Height + 6;
						sprShoBunrui.Height = Height - pnlSearch.Height - sprDaiBunrui.Height - sprChuBunrui.Height - 36 - 114;
						sprChuBunrui.Visible = true;
						sprShoBunrui.Visible = true;
                        break;
                    }
            }
        }

		/// <summary>
		/// The order matters: the combos must hold items before ClearControls selects value 1, and
		/// CreateSpread reads both the combos and the years set there.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
        {
			// --- コンボ作成する ---
			GcComboBox tempComboBox = cboAggregateUnit;
            // The combo is passed by ref through a local and assigned back through the property.
            Common.CreateComboBoxAggregateUnit(ref tempComboBox);
			cboAggregateUnit = tempComboBox;
            tempComboBox = cboBunruiLevel;
            Common.CreateComboBoxBunruiLevel(ref tempComboBox);
			cboBunruiLevel = tempComboBox;

            // ColumnTitleCount is taken right after this, before any date column exists, so it
            // counts only the 6 designer columns.
            ClearControls();

            // タイトル部の列数を保持する
            ColumnTitleCount = sprDaiBunrui.ActiveSheet.Columns.Count;

            // 各スプレッドを行単位で選択可能にする
            RalraNo sprDaiBunrui2 = sprDaiBunrui;
            // Sets each sheet to single row selection; the returned instance is assigned back
            // through the property setter.
            SpreadUtil.InitSpreadRowSelector(ref sprDaiBunrui2, OperationMode.SingleSelect);
            sprDaiBunrui = sprDaiBunrui2;
            RalraNo sprChuBunrui2 = sprChuBunrui;
            SpreadUtil.InitSpreadRowSelector(ref sprChuBunrui2, OperationMode.SingleSelect);
            sprChuBunrui = sprChuBunrui2;
            RalraNo sprShoBunrui2 = sprShoBunrui;
            SpreadUtil.InitSpreadRowSelector(ref sprShoBunrui2, OperationMode.SingleSelect);
            sprShoBunrui = sprShoBunrui2;

            // リストを初期化する
            InitSpread();
            // 指定条件により一覧を作成する
            CreateSpread();

            // 次入力コントロールへ移動
            ActiveControl = numYearFrom;
        }

        /// <summary>
        /// F3 and F12 act like clicking the search and close buttons.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F3:
                    {
                        // 検索
                        btnSearch.Focus();
                        // Processes pending messages after the focus change, so events of the
                        // control being left run before the click.
                        Application.DoEvents();
                        btnSearch.PerformClick();
                        break;
                    }
                case Keys.F12:
                    {
                        // 終了ボタン
                        btnClose.Focus();
                        Application.DoEvents();
                        btnClose.PerformClick();
                        break;
                    }
            }
        }

        /// <summary>
        /// Skips minimized windows, whose small Height would give the height formulas in
        /// SetSpreadPosition unusable values.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            // 新しいサイズに合わせてスプレッドサイズ変更
            if ((WindowState != FormWindowState.Minimized))
                SetSpreadPosition();
        }

        /// <summary>
        /// A new search always returns to level 1, because CreateSpread resets BunruiMode and
        /// SetSpreadPosition hides the lower sheets.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // 検索
            try
            {
                CreateSpread();
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("検索に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

        /// <summary>
        /// Only the conditions are reset; the sheets keep their figures until the next search.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            // 条件クリア
            ClearControls();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // 終了
            Close();
        }

        /// <summary>
        /// Sets the next level before building it; the build also sets the same level once it
        /// succeeds, then scrolls the parent sheet so its active row stays visible in the shrunken
        /// area, and clears the parent's selection highlight.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            switch (BunruiMode)
            {
                case BUNRUI_1:
                    {
                        BunruiMode = BUNRUI_2;
                        CreateSpreadChuBunrui();
                        sprDaiBunrui.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
						sprDaiBunrui.ActiveSheet.ClearSelection();
                        break;
                    }
                case BUNRUI_2:
                    {
                        BunruiMode = BUNRUI_3;
                        CreateSpreadShoBunrui();
                        sprChuBunrui.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest, FarPoint.Win.Spread.HorizontalPosition.Nearest);
						sprChuBunrui.ActiveSheet.ClearSelection();
                        break;
                    }
            }
        }

        /// <summary>
        /// Steps back one level by relayout only: the deeper sheet is hidden, not cleared, and no
        /// query runs.
        /// </summary>
        private void btnDetailClose_Click(object sender, EventArgs e)
        {
            switch (BunruiMode)
            {
                case BUNRUI_2:
                    {
                        BunruiMode = BUNRUI_1;
                        SetSpreadPosition();
                        break;
                    }
                case BUNRUI_3:
                    {
                        BunruiMode = BUNRUI_2;
                        SetSpreadPosition();
                        break;
                    }
            }

        }

        /// <summary>
        /// Shows the version dialog modally after SetForm prepares it.
        /// </summary>
        private void tsMenuItemVersion_Click(object sender, EventArgs e)
        {
            var frm = new frmVersion();
            frm.SetForm();
            frm.ShowDialog();
        }

        /// <summary>
        /// Routed through the close button so the menu and the button share btnClose_Click.
        /// </summary>
        private void tsMenuItemClose_Click(object sender, EventArgs e)
        {
            btnClose.PerformClick();
        }
        private void sprDaiBunrui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SheetView sprDaiBunrui_Sheet1 = sprDaiBunrui.ActiveSheet;
            // Drill-down from this sheet is offered only while a row is selected and no lower
            // level is open.
            btnDetail.Enabled = ((sprDaiBunrui_Sheet1.GetSelections().Count() > 0) & (BunruiMode == BUNRUI_1));

            sprDaiBunrui_Sheet1 = null;
        }

        private void sprChuBunrui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SheetView sprChuBunrui_Sheet1 = sprChuBunrui.ActiveSheet;
            // Enabled at levels 1 and 2 whenever a middle row is selected; at level 2 this lets
            // the user drill into level 3, and at level 3 it stays off.
            btnDetail.Enabled = ((sprChuBunrui_Sheet1.GetSelections().Count() > 0) & (BunruiMode < BUNRUI_3));

            sprChuBunrui_Sheet1 = null;
        }

        /// <summary>
        /// Shared by all three sheets, so the sheet is taken from sender rather than from a field.
        /// </summary>
        private void spr_SelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            // 選択可能な行以外では、選択不可とする

            // クリックしたスプレッドを取得
            var spr = (RalraNo)sender;
            SheetView sheetView = spr.ActiveSheet;
            // The first selection range of the sheet in the event's view, taken as the place the
            // click leads to.
            CellRange nextCell = e.View.Sheets[0].GetSelection(0);

            // Rows with CanFocus false are the 合計 rows set up by the three builds.
            if ((sheetView.Rows[e.CurrentRow].CanFocus == false))
            {
                // クリックした位置にフォーカスを移動
                SpreadUtil.SetActiveCell(ref spr, nextCell.Row, nextCell.Column);
                // Moves the active cell, selects that whole row (the -1 column arguments span
                // every column), and then cancels the default change, leaving the selection on a
                // focusable row.
                sheetView.AddSelection(nextCell.Row, -1, 1, -1);
                e.Cancel = true;
            }

            sheetView = null;
        }
    }
}
