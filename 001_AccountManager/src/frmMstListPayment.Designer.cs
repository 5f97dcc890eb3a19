using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
    [DesignerGenerated()]
    public partial class frmMstListPayment : BaseForm
    {

        // Form は Dispose をオーバーライドして、コンポーネントの一覧をクリーンアップします。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private IContainer components;

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstListPayment));
            txtOpen = new GcButton();
            btnDeletePaymentDetail = new GcButton();
            btnEditPaymentDetail = new GcButton();
            btnAddPaymentDetail = new GcButton();
            btnDownPaymentDetail = new GcButton();
            btnUpPaymentDetail = new GcButton();
            sprPaymentDetail = new FarPoint.Win.Spread.RalraNo();
            sprPaymentDetail_Sheet1 = new FarPoint.Win.Spread.SheetView();
            btnSave = new GcButton();
            btnClose = new GcButton();
            sprPaymentMethod = new FarPoint.Win.Spread.RalraNo();
            sprPaymentMethod_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ssMain = new StatusStrip();
            tssMain = new ToolStripStatusLabel();
            btnDeletePaymentMethod = new GcButton();
            btnEditPaymentMethod = new GcButton();
            btnAddPaymentMethod = new GcButton();
            btnDownPaymentMethod = new GcButton();
            btnUpPaymentMethod = new GcButton();
            ((System.ComponentModel.ISupportInitialize)sprPaymentDetail).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentDetail_Sheet1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentMethod).BeginInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentMethod_Sheet1).BeginInit();
            ssMain.SuspendLayout();
            SuspendLayout();
            // 
            // txtOpen
            // 
            txtOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            txtOpen.BackColor = Color.WhiteSmoke;
            txtOpen.DisabledForeColor = Color.LightGray;
            txtOpen.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            txtOpen.Font = new Font("Yu Gothic UI", 9f);
            txtOpen.Location = new Point(118, 381);
            txtOpen.Name = "txtOpen";
            txtOpen.Size = new Size(100, 32);
            txtOpen.TabIndex = 8;
            txtOpen.Text = "開く";
            txtOpen.UseVisualStyleBackColor = false;
            // 
            // btnDeletePaymentDetail
            // 
            btnDeletePaymentDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeletePaymentDetail.BackColor = Color.WhiteSmoke;
            btnDeletePaymentDetail.DisabledForeColor = Color.LightGray;
            btnDeletePaymentDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDeletePaymentDetail.Font = new Font("Yu Gothic UI", 9f);
            btnDeletePaymentDetail.Location = new Point(497, 466);
            btnDeletePaymentDetail.Name = "btnDeletePaymentDetail";
            btnDeletePaymentDetail.Size = new Size(80, 26);
            btnDeletePaymentDetail.TabIndex = 11;
            btnDeletePaymentDetail.Text = "削除";
            btnDeletePaymentDetail.UseVisualStyleBackColor = false;
            // 
            // btnEditPaymentDetail
            // 
            btnEditPaymentDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnEditPaymentDetail.BackColor = Color.WhiteSmoke;
            btnEditPaymentDetail.DisabledForeColor = Color.LightGray;
            btnEditPaymentDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnEditPaymentDetail.Font = new Font("Yu Gothic UI", 9f);
            btnEditPaymentDetail.Location = new Point(411, 466);
            btnEditPaymentDetail.Name = "btnEditPaymentDetail";
            btnEditPaymentDetail.Size = new Size(80, 26);
            btnEditPaymentDetail.TabIndex = 10;
            btnEditPaymentDetail.Text = "修正";
            btnEditPaymentDetail.UseVisualStyleBackColor = false;
            // 
            // btnAddPaymentDetail
            // 
            btnAddPaymentDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddPaymentDetail.BackColor = Color.WhiteSmoke;
            btnAddPaymentDetail.DisabledForeColor = Color.LightGray;
            btnAddPaymentDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnAddPaymentDetail.Font = new Font("Yu Gothic UI", 9f);
            btnAddPaymentDetail.Location = new Point(325, 466);
            btnAddPaymentDetail.Name = "btnAddPaymentDetail";
            btnAddPaymentDetail.Size = new Size(80, 26);
            btnAddPaymentDetail.TabIndex = 9;
            btnAddPaymentDetail.Text = "新規追加";
            btnAddPaymentDetail.UseVisualStyleBackColor = false;
            // 
            // btnDownPaymentDetail
            // 
            btnDownPaymentDetail.BackColor = Color.WhiteSmoke;
            btnDownPaymentDetail.DisabledForeColor = Color.LightGray;
            btnDownPaymentDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDownPaymentDetail.Font = new Font("Yu Gothic UI", 8.25f);
            btnDownPaymentDetail.Location = new Point(791, 50);
            btnDownPaymentDetail.Name = "btnDownPaymentDetail";
            btnDownPaymentDetail.Size = new Size(24, 32);
            btnDownPaymentDetail.TabIndex = 8;
            btnDownPaymentDetail.Text = "▼";
            btnDownPaymentDetail.UseVisualStyleBackColor = false;
            // 
            // btnUpPaymentDetail
            // 
            btnUpPaymentDetail.BackColor = Color.WhiteSmoke;
            btnUpPaymentDetail.DisabledForeColor = Color.LightGray;
            btnUpPaymentDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnUpPaymentDetail.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            btnUpPaymentDetail.Location = new Point(791, 12);
            btnUpPaymentDetail.Margin = new Padding(0);
            btnUpPaymentDetail.Name = "btnUpPaymentDetail";
            btnUpPaymentDetail.Size = new Size(24, 32);
            btnUpPaymentDetail.TabIndex = 7;
            btnUpPaymentDetail.Text = "▲";
            btnUpPaymentDetail.UseVisualStyleBackColor = false;
            // 
            // sprPaymentDetail
            // 
            sprPaymentDetail.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprPaymentDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sprPaymentDetail.BorderStyle = BorderStyle.FixedSingle;
            sprPaymentDetail.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprPaymentDetail.Font = new Font("ＭＳ ゴシック", 12f);
            sprPaymentDetail.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            sprPaymentDetail.Location = new Point(325, 12);
            sprPaymentDetail.Name = "sprPaymentDetail";
            sprPaymentDetail.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprPaymentDetail.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { sprPaymentDetail_Sheet1 });
            sprPaymentDetail.Size = new Size(463, 448);
            sprPaymentDetail.TabIndex = 6;
            sprPaymentDetail.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprPaymentDetail_Sheet1
            // 
            sprPaymentDetail_Sheet1.Reset();
            sprPaymentDetail_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprPaymentDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprPaymentDetail_Sheet1.ColumnCount = 8;
            sprPaymentDetail_Sheet1.RowCount = 1;
            sprPaymentDetail_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprPaymentDetail_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprPaymentDetail_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "支払方法コード";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "支払方法詳細コード";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "表示順";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "支払方法詳細名";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "残高管理フラグ";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "残高管理";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "ロゴ画像";
            sprPaymentDetail_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "ロゴ画像";
            sprPaymentDetail_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprPaymentDetail_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            var _with1 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with1.DecimalPlaces = 0;
            _with1.MinimumValue = 0d;
            sprPaymentDetail_Sheet1.Columns.Get(0).CellType = _with1;
            sprPaymentDetail_Sheet1.Columns.Get(0).Label = "支払方法コード";
            sprPaymentDetail_Sheet1.Columns.Get(0).Tag = "支払方法コード";
            sprPaymentDetail_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(0).Width = 100f;
            var _with2 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with2.DecimalPlaces = 0;
            _with2.MinimumValue = 0d;
            sprPaymentDetail_Sheet1.Columns.Get(1).CellType = _with2;
            sprPaymentDetail_Sheet1.Columns.Get(1).Label = "支払方法詳細コード";
            sprPaymentDetail_Sheet1.Columns.Get(1).Tag = "支払方法詳細コード";
            sprPaymentDetail_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(1).Width = 100f;
            var _with3 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with3.DecimalPlaces = 0;
            _with3.MinimumValue = 0d;
            sprPaymentDetail_Sheet1.Columns.Get(2).CellType = _with3;
            sprPaymentDetail_Sheet1.Columns.Get(2).Label = "表示順";
            sprPaymentDetail_Sheet1.Columns.Get(2).Tag = "表示順";
            sprPaymentDetail_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(2).Width = 100f;
            var _with4 = new FarPoint.Win.Spread.CellType.TextCellType();
            _with4.MaxLength = 80;
            sprPaymentDetail_Sheet1.Columns.Get(3).CellType = _with4;
            sprPaymentDetail_Sheet1.Columns.Get(3).Label = "支払方法詳細名";
            sprPaymentDetail_Sheet1.Columns.Get(3).Tag = "支払方法詳細名";
            sprPaymentDetail_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(3).Width = 200f;
            var _with5 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with5.DecimalPlaces = 0;
            _with5.MinimumValue = 0d;
            sprPaymentDetail_Sheet1.Columns.Get(4).CellType = _with5;
            sprPaymentDetail_Sheet1.Columns.Get(4).Label = "残高管理フラグ";
            sprPaymentDetail_Sheet1.Columns.Get(4).Tag = "残高管理フラグ";
            sprPaymentDetail_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(4).Width = 100f;
            var _with6 = new FarPoint.Win.Spread.CellType.TextCellType();
            _with6.MaxLength = 80;
            sprPaymentDetail_Sheet1.Columns.Get(5).CellType = _with6;
            sprPaymentDetail_Sheet1.Columns.Get(5).Label = "残高管理";
            sprPaymentDetail_Sheet1.Columns.Get(5).Tag = "残高管理名";
            sprPaymentDetail_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentDetail_Sheet1.Columns.Get(5).Width = 80f;
            var _with7 = new FarPoint.Win.Spread.CellType.ImageCellType();
            _with7.Style = FarPoint.Win.RenderStyle.Normal;
            _with7.TransparencyColor = Color.Empty;
            _with7.TransparencyTolerance = 0;
            sprPaymentDetail_Sheet1.Columns.Get(6).CellType = _with7;
            sprPaymentDetail_Sheet1.Columns.Get(6).Label = "ロゴ画像";
            sprPaymentDetail_Sheet1.Columns.Get(6).Tag = "ロゴ画像";
            sprPaymentDetail_Sheet1.Columns.Get(6).Width = 80f;
            var _with8 = new FarPoint.Win.Spread.CellType.ImageCellType();
            _with8.Style = FarPoint.Win.RenderStyle.Normal;
            _with8.TransparencyColor = Color.Empty;
            _with8.TransparencyTolerance = 0;
            sprPaymentDetail_Sheet1.Columns.Get(7).CellType = _with8;
            sprPaymentDetail_Sheet1.Columns.Get(7).Label = "ロゴ画像";
            sprPaymentDetail_Sheet1.Columns.Get(7).Tag = "ロゴ画像表示";
            sprPaymentDetail_Sheet1.Columns.Get(7).Width = 80f;
            sprPaymentDetail_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            sprPaymentDetail_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            sprPaymentDetail_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprPaymentDetail_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprPaymentDetail_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprPaymentDetail_Sheet1.RowHeader.Columns.Get(0).Width = 40f;
            sprPaymentDetail_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            sprPaymentDetail_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentDetail_Sheet1.SheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprPaymentDetail_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprPaymentDetail_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.BackColor = Color.WhiteSmoke;
            btnSave.DisabledForeColor = Color.LightGray;
            btnSave.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnSave.Font = new Font("Yu Gothic UI", 9f);
            btnSave.Location = new Point(606, 504);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(100, 32);
            btnSave.TabIndex = 12;
            btnSave.Text = "保存 (F10)";
            btnSave.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.BackColor = Color.WhiteSmoke;
            btnClose.DisabledForeColor = Color.LightGray;
            btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnClose.Font = new Font("Yu Gothic UI", 9f);
            btnClose.Location = new Point(712, 504);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(100, 32);
            btnClose.TabIndex = 13;
            btnClose.Text = "終了 (F12)";
            btnClose.UseVisualStyleBackColor = false;
            // 
            // sprPaymentMethod
            // 
            sprPaymentMethod.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprPaymentMethod.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sprPaymentMethod.BorderStyle = BorderStyle.FixedSingle;
            sprPaymentMethod.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprPaymentMethod.Font = new Font("ＭＳ ゴシック", 12f);
            sprPaymentMethod.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            sprPaymentMethod.Location = new Point(12, 12);
            sprPaymentMethod.Name = "sprPaymentMethod";
            sprPaymentMethod.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprPaymentMethod.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { sprPaymentMethod_Sheet1 });
            sprPaymentMethod.Size = new Size(280, 448);
            sprPaymentMethod.TabIndex = 0;
            sprPaymentMethod.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprPaymentMethod_Sheet1
            // 
            sprPaymentMethod_Sheet1.Reset();
            sprPaymentMethod_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprPaymentMethod_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprPaymentMethod_Sheet1.ColumnCount = 5;
            sprPaymentMethod_Sheet1.RowCount = 1;
            sprPaymentMethod_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprPaymentMethod_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprPaymentMethod_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "支払方法コード";
            sprPaymentMethod_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "表示順";
            sprPaymentMethod_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "支払方法名";
            sprPaymentMethod_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "残高管理";
            sprPaymentMethod_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "残高管理名";
            sprPaymentMethod_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprPaymentMethod_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            var _with9 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with9.DecimalPlaces = 0;
            _with9.MinimumValue = 0d;
            sprPaymentMethod_Sheet1.Columns.Get(0).CellType = _with9;
            sprPaymentMethod_Sheet1.Columns.Get(0).Label = "支払方法コード";
            sprPaymentMethod_Sheet1.Columns.Get(0).Tag = "支払方法コード";
            sprPaymentMethod_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentMethod_Sheet1.Columns.Get(0).Width = 100f;
            var _with10 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with10.DecimalPlaces = 0;
            _with10.MinimumValue = 0d;
            sprPaymentMethod_Sheet1.Columns.Get(1).CellType = _with10;
            sprPaymentMethod_Sheet1.Columns.Get(1).Label = "表示順";
            sprPaymentMethod_Sheet1.Columns.Get(1).Tag = "表示順";
            sprPaymentMethod_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentMethod_Sheet1.Columns.Get(1).Width = 100f;
            var _with11 = new FarPoint.Win.Spread.CellType.TextCellType();
            _with11.MaxLength = 80;
            sprPaymentMethod_Sheet1.Columns.Get(2).CellType = _with11;
            sprPaymentMethod_Sheet1.Columns.Get(2).Label = "支払方法名";
            sprPaymentMethod_Sheet1.Columns.Get(2).Tag = "支払方法名";
            sprPaymentMethod_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentMethod_Sheet1.Columns.Get(2).Width = 200f;
            var _with12 = new FarPoint.Win.Spread.CellType.NumberCellType();
            _with12.DecimalPlaces = 0;
            _with12.MinimumValue = 0d;
            sprPaymentMethod_Sheet1.Columns.Get(3).CellType = _with12;
            sprPaymentMethod_Sheet1.Columns.Get(3).Label = "残高管理";
            sprPaymentMethod_Sheet1.Columns.Get(3).Tag = "残高管理";
            sprPaymentMethod_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentMethod_Sheet1.Columns.Get(3).Width = 100f;
            var _with13 = new FarPoint.Win.Spread.CellType.TextCellType();
            _with13.MaxLength = 80;
            sprPaymentMethod_Sheet1.Columns.Get(4).CellType = _with13;
            sprPaymentMethod_Sheet1.Columns.Get(4).Label = "残高管理名";
            sprPaymentMethod_Sheet1.Columns.Get(4).Tag = "残高管理名";
            sprPaymentMethod_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            sprPaymentMethod_Sheet1.Columns.Get(4).Width = 200f;
            sprPaymentMethod_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            sprPaymentMethod_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            sprPaymentMethod_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprPaymentMethod_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprPaymentMethod_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprPaymentMethod_Sheet1.RowHeader.Columns.Get(0).Width = 40f;
            sprPaymentMethod_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            sprPaymentMethod_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            sprPaymentMethod_Sheet1.SheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprPaymentMethod_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprPaymentMethod_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            sprPaymentMethod_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // ssMain
            // 
            ssMain.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            ssMain.Items.AddRange(new ToolStripItem[] { tssMain });
            ssMain.Location = new Point(0, 539);
            ssMain.Name = "ssMain";
            ssMain.Size = new Size(824, 22);
            ssMain.TabIndex = 14;
            ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            tssMain.Font = new Font("BIZ UDゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            tssMain.Name = "tssMain";
            tssMain.Size = new Size(809, 17);
            tssMain.Spring = true;
            tssMain.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnDeletePaymentMethod
            // 
            btnDeletePaymentMethod.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeletePaymentMethod.BackColor = Color.WhiteSmoke;
            btnDeletePaymentMethod.DisabledForeColor = Color.LightGray;
            btnDeletePaymentMethod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDeletePaymentMethod.Font = new Font("Yu Gothic UI", 9f);
            btnDeletePaymentMethod.Location = new Point(184, 466);
            btnDeletePaymentMethod.Name = "btnDeletePaymentMethod";
            btnDeletePaymentMethod.Size = new Size(80, 26);
            btnDeletePaymentMethod.TabIndex = 5;
            btnDeletePaymentMethod.Text = "削除";
            btnDeletePaymentMethod.UseVisualStyleBackColor = false;
            // 
            // btnEditPaymentMethod
            // 
            btnEditPaymentMethod.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnEditPaymentMethod.BackColor = Color.WhiteSmoke;
            btnEditPaymentMethod.DisabledForeColor = Color.LightGray;
            btnEditPaymentMethod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnEditPaymentMethod.Font = new Font("Yu Gothic UI", 9f);
            btnEditPaymentMethod.Location = new Point(98, 466);
            btnEditPaymentMethod.Name = "btnEditPaymentMethod";
            btnEditPaymentMethod.Size = new Size(80, 26);
            btnEditPaymentMethod.TabIndex = 4;
            btnEditPaymentMethod.Text = "修正";
            btnEditPaymentMethod.UseVisualStyleBackColor = false;
            // 
            // btnAddPaymentMethod
            // 
            btnAddPaymentMethod.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddPaymentMethod.BackColor = Color.WhiteSmoke;
            btnAddPaymentMethod.DisabledForeColor = Color.LightGray;
            btnAddPaymentMethod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnAddPaymentMethod.Font = new Font("Yu Gothic UI", 9f);
            btnAddPaymentMethod.Location = new Point(12, 466);
            btnAddPaymentMethod.Name = "btnAddPaymentMethod";
            btnAddPaymentMethod.Size = new Size(80, 26);
            btnAddPaymentMethod.TabIndex = 3;
            btnAddPaymentMethod.Text = "新規追加";
            btnAddPaymentMethod.UseVisualStyleBackColor = false;
            // 
            // btnDownPaymentMethod
            // 
            btnDownPaymentMethod.BackColor = Color.WhiteSmoke;
            btnDownPaymentMethod.DisabledForeColor = Color.LightGray;
            btnDownPaymentMethod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDownPaymentMethod.Font = new Font("Yu Gothic UI", 8.25f);
            btnDownPaymentMethod.Location = new Point(295, 50);
            btnDownPaymentMethod.Name = "btnDownPaymentMethod";
            btnDownPaymentMethod.Size = new Size(24, 32);
            btnDownPaymentMethod.TabIndex = 2;
            btnDownPaymentMethod.Text = "▼";
            btnDownPaymentMethod.UseVisualStyleBackColor = false;
            // 
            // btnUpPaymentMethod
            // 
            btnUpPaymentMethod.BackColor = Color.WhiteSmoke;
            btnUpPaymentMethod.DisabledForeColor = Color.LightGray;
            btnUpPaymentMethod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnUpPaymentMethod.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
            btnUpPaymentMethod.Location = new Point(295, 12);
            btnUpPaymentMethod.Margin = new Padding(0);
            btnUpPaymentMethod.Name = "btnUpPaymentMethod";
            btnUpPaymentMethod.Size = new Size(24, 32);
            btnUpPaymentMethod.TabIndex = 1;
            btnUpPaymentMethod.Text = "▲";
            btnUpPaymentMethod.UseVisualStyleBackColor = false;
            // 
            // frmMstListPayment
            // 
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(824, 561);
            Controls.Add(btnDownPaymentMethod);
            Controls.Add(btnUpPaymentMethod);
            Controls.Add(btnDeletePaymentMethod);
            Controls.Add(btnEditPaymentMethod);
            Controls.Add(btnAddPaymentMethod);
            Controls.Add(btnDeletePaymentDetail);
            Controls.Add(btnEditPaymentDetail);
            Controls.Add(btnAddPaymentDetail);
            Controls.Add(btnDownPaymentDetail);
            Controls.Add(btnUpPaymentDetail);
            Controls.Add(sprPaymentDetail);
            Controls.Add(btnSave);
            Controls.Add(btnClose);
            Controls.Add(sprPaymentMethod);
            Controls.Add(ssMain);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmMstListPayment";
            StartPosition = FormStartPosition.Manual;
            Text = "支払方法設定";
            ((System.ComponentModel.ISupportInitialize)sprPaymentDetail).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentDetail_Sheet1).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentMethod).EndInit();
            ((System.ComponentModel.ISupportInitialize)sprPaymentMethod_Sheet1).EndInit();
            ssMain.ResumeLayout(false);
            ssMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }


        // 注意: 以下のプロシージャはデザイナで必要です
        // 修正するには、デザイナを使用してください。
        // コードエディタを使用しないでください。

        private StatusStrip _ssMain;

        internal virtual StatusStrip ssMain
        {
            get
            {
                return _ssMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ssMain = value;
            }
        }

        private ToolStripStatusLabel _tssMain;

        internal virtual ToolStripStatusLabel tssMain
        {
            get
            {
                return _tssMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tssMain = value;
            }
        }

        private GcButton _btnClose;

        internal virtual GcButton btnClose
        {
            get
            {
                return _btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnClose_Click;
                if (_btnClose is not null)
                {
                    _btnClose.Click -= ClickEventHandler;
                }

                _btnClose = value;
                if (_btnClose is not null)
                {
                    _btnClose.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _txtOpen;

        internal virtual GcButton txtOpen
        {
            get
            {
                return _txtOpen;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtOpen = value;
            }
        }

        private FarPoint.Win.Spread.SheetView _sprPaymentMethod_Sheet1;

        internal virtual FarPoint.Win.Spread.SheetView sprPaymentMethod_Sheet1
        {
            get
            {
                return _sprPaymentMethod_Sheet1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _sprPaymentMethod_Sheet1 = value;
            }
        }

        private FarPoint.Win.Spread.RalraNo _sprPaymentMethod;

        internal virtual FarPoint.Win.Spread.RalraNo sprPaymentMethod
        {
            get
            {
                return _sprPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var SelectionChangedEventHandler = new FarPoint.Win.Spread.SelectionChangedEventHandler(sprPaymentMethod_SelectionChanged);
                var CellDoubleClickEventHandler = new FarPoint.Win.Spread.CellClickEventHandler(sprPaymentMethod_CellDoubleClick);
                if (_sprPaymentMethod is not null)
                {
                    _sprPaymentMethod.SelectionChanged -= SelectionChangedEventHandler;
                    _sprPaymentMethod.CellDoubleClick -= CellDoubleClickEventHandler;
                }

                _sprPaymentMethod = value;
                if (_sprPaymentMethod is not null)
                {
                    _sprPaymentMethod.SelectionChanged += SelectionChangedEventHandler;
                    _sprPaymentMethod.CellDoubleClick += CellDoubleClickEventHandler;
                }
            }
        }

        private GcButton _btnSave;

        internal virtual GcButton btnSave
        {
            get
            {
                return _btnSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnSave_Click;
                if (_btnSave is not null)
                {
                    _btnSave.Click -= ClickEventHandler;
                }

                _btnSave = value;
                if (_btnSave is not null)
                {
                    _btnSave.Click += ClickEventHandler;
                }
            }
        }

        private FarPoint.Win.Spread.RalraNo _sprPaymentDetail;

        internal virtual FarPoint.Win.Spread.RalraNo sprPaymentDetail
        {
            get
            {
                return _sprPaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var SelectionChangedEventHandler = new FarPoint.Win.Spread.SelectionChangedEventHandler(sprPaymentDetail_SelectionChanged);
                var CellDoubleClickEventHandler = new FarPoint.Win.Spread.CellClickEventHandler(sprPaymentDetail_CellDoubleClick);
                var RowHeightChangedEventHandler = new FarPoint.Win.Spread.RowHeightChangedEventHandler(sprPaymentDetail_RowHeightChanged);
                var RowHeightChangingEventHandler = new FarPoint.Win.Spread.RowHeightChangingEventHandler(sprPaymentDetail_RowHeightChanging);
                var ColumnWidthChangedEventHandler = new FarPoint.Win.Spread.ColumnWidthChangedEventHandler(sprPaymentDetail_ColumnWidthChanged);
                var ColumnWidthChangingEventHandler = new FarPoint.Win.Spread.ColumnWidthChangingEventHandler(sprPaymentDetail_ColumnWidthChanging);
                if (_sprPaymentDetail is not null)
                {
                    _sprPaymentDetail.SelectionChanged -= SelectionChangedEventHandler;
                    _sprPaymentDetail.CellDoubleClick -= CellDoubleClickEventHandler;
                    _sprPaymentDetail.RowHeightChanged -= RowHeightChangedEventHandler;
                    _sprPaymentDetail.RowHeightChanging -= RowHeightChangingEventHandler;
                    _sprPaymentDetail.ColumnWidthChanged -= ColumnWidthChangedEventHandler;
                    _sprPaymentDetail.ColumnWidthChanging -= ColumnWidthChangingEventHandler;
                }

                _sprPaymentDetail = value;
                if (_sprPaymentDetail is not null)
                {
                    _sprPaymentDetail.SelectionChanged += SelectionChangedEventHandler;
                    _sprPaymentDetail.CellDoubleClick += CellDoubleClickEventHandler;
                    _sprPaymentDetail.RowHeightChanged += RowHeightChangedEventHandler;
                    _sprPaymentDetail.RowHeightChanging += RowHeightChangingEventHandler;
                    _sprPaymentDetail.ColumnWidthChanged += ColumnWidthChangedEventHandler;
                    _sprPaymentDetail.ColumnWidthChanging += ColumnWidthChangingEventHandler;
                }
            }
        }

        private FarPoint.Win.Spread.SheetView _sprPaymentDetail_Sheet1;

        internal virtual FarPoint.Win.Spread.SheetView sprPaymentDetail_Sheet1
        {
            get
            {
                return _sprPaymentDetail_Sheet1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _sprPaymentDetail_Sheet1 = value;
            }
        }

        private GcButton _btnDownPaymentDetail;

        internal virtual GcButton btnDownPaymentDetail
        {
            get
            {
                return _btnDownPaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnDown_Click;
                if (_btnDownPaymentDetail is not null)
                {
                    _btnDownPaymentDetail.Click -= ClickEventHandler;
                }

                _btnDownPaymentDetail = value;
                if (_btnDownPaymentDetail is not null)
                {
                    _btnDownPaymentDetail.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnUpPaymentDetail;

        internal virtual GcButton btnUpPaymentDetail
        {
            get
            {
                return _btnUpPaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnUp_Click;
                if (_btnUpPaymentDetail is not null)
                {
                    _btnUpPaymentDetail.Click -= ClickEventHandler;
                }

                _btnUpPaymentDetail = value;
                if (_btnUpPaymentDetail is not null)
                {
                    _btnUpPaymentDetail.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnDeletePaymentDetail;

        internal virtual GcButton btnDeletePaymentDetail
        {
            get
            {
                return _btnDeletePaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnDeletePaymentDetail_Click;
                if (_btnDeletePaymentDetail is not null)
                {
                    _btnDeletePaymentDetail.Click -= ClickEventHandler;
                }

                _btnDeletePaymentDetail = value;
                if (_btnDeletePaymentDetail is not null)
                {
                    _btnDeletePaymentDetail.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnEditPaymentDetail;

        internal virtual GcButton btnEditPaymentDetail
        {
            get
            {
                return _btnEditPaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnEditPaymentDetail_Click;
                if (_btnEditPaymentDetail is not null)
                {
                    _btnEditPaymentDetail.Click -= ClickEventHandler;
                }

                _btnEditPaymentDetail = value;
                if (_btnEditPaymentDetail is not null)
                {
                    _btnEditPaymentDetail.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnAddPaymentDetail;

        internal virtual GcButton btnAddPaymentDetail
        {
            get
            {
                return _btnAddPaymentDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnAddPaymentDetail_Click;
                if (_btnAddPaymentDetail is not null)
                {
                    _btnAddPaymentDetail.Click -= ClickEventHandler;
                }

                _btnAddPaymentDetail = value;
                if (_btnAddPaymentDetail is not null)
                {
                    _btnAddPaymentDetail.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnDeletePaymentMethod;

        internal virtual GcButton btnDeletePaymentMethod
        {
            get
            {
                return _btnDeletePaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnDeletePaymentMethod_Click;
                if (_btnDeletePaymentMethod is not null)
                {
                    _btnDeletePaymentMethod.Click -= ClickEventHandler;
                }

                _btnDeletePaymentMethod = value;
                if (_btnDeletePaymentMethod is not null)
                {
                    _btnDeletePaymentMethod.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnEditPaymentMethod;

        internal virtual GcButton btnEditPaymentMethod
        {
            get
            {
                return _btnEditPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnEditPaymentMethod_Click;
                if (_btnEditPaymentMethod is not null)
                {
                    _btnEditPaymentMethod.Click -= ClickEventHandler;
                }

                _btnEditPaymentMethod = value;
                if (_btnEditPaymentMethod is not null)
                {
                    _btnEditPaymentMethod.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnAddPaymentMethod;

        internal virtual GcButton btnAddPaymentMethod
        {
            get
            {
                return _btnAddPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnAddPaymentMethod_Click;
                if (_btnAddPaymentMethod is not null)
                {
                    _btnAddPaymentMethod.Click -= ClickEventHandler;
                }

                _btnAddPaymentMethod = value;
                if (_btnAddPaymentMethod is not null)
                {
                    _btnAddPaymentMethod.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnDownPaymentMethod;

        internal virtual GcButton btnDownPaymentMethod
        {
            get
            {
                return _btnDownPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnDown_Click;
                if (_btnDownPaymentMethod is not null)
                {
                    _btnDownPaymentMethod.Click -= ClickEventHandler;
                }

                _btnDownPaymentMethod = value;
                if (_btnDownPaymentMethod is not null)
                {
                    _btnDownPaymentMethod.Click += ClickEventHandler;
                }
            }
        }

        private GcButton _btnUpPaymentMethod;

        internal virtual GcButton btnUpPaymentMethod
        {
            get
            {
                return _btnUpPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                System.EventHandler ClickEventHandler = btnUp_Click;
                if (_btnUpPaymentMethod is not null)
                {
                    _btnUpPaymentMethod.Click -= ClickEventHandler;
                }

                _btnUpPaymentMethod = value;
                if (_btnUpPaymentMethod is not null)
                {
                    _btnUpPaymentMethod.Click += ClickEventHandler;
                }
            }
        }
    }
}
