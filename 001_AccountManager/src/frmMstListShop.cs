/*
 * Keeps a two-level master list in one form: a shop grid (sprShop) and a detail grid
 * (sprShopDetail) that shows only the detail records whose shop code matches the selected shop
 * row. CreateSpread fills the shop grid from DatabaseAccess and copies the returned detail records
 * into the in-memory list Data_ShopDetail. DispShopDetail filters that list into the detail grid
 * each time the shop selection changes, and SetDataShopDetail writes the detail grid back into the
 * list after every detail edit or move. SaveProc sends the shop rows plus the whole list to
 * DatabaseAccess.SetMstShop. ChangeFlag drives a discard prompt on close, and SaveFlag turns a
 * successful save into DialogResult.Yes.
 */
using AppLib;
using ControlLib;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Win.Buttons;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AccountManager
{
    /// <summary>
    /// Modal editor form built on BaseForm. The grids are the working copy of the shop data, and
    /// nothing is written to the database until SaveProc runs.
    /// </summary>
    [DesignerGenerated]
    public class frmMstListShop : BaseForm
    {
        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                // base.Dispose sits in the finally block, so the base form is still disposed if
                // disposing the component container throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Container for designer-created components; Dispose releases it only when it is non-null
        /// and disposing is true.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The Load, KeyDown and Closing handlers are attached before InitializeComponent. Control
        /// handlers, in contrast, are attached by the property setters below as InitializeComponent
        /// assigns each control.
        /// </summary>
        public frmMstListShop() : base()
        {
            Load += Form_Load;
            KeyDown += Form_KeyDown;
            Closing += Form_Closing;
            // Both flags start false, so closing a freshly opened form without edits neither
            // prompts nor reports a save.
            ChangeFlag = false;
            SaveFlag = false;
            // Creating the controls here runs every control property setter, and those setters
            // subscribe the click, selection and double-click handlers.
            InitializeComponent();
        }

        // Required by the Windows Form Designer
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMstListShop));
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType21 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType22 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType19 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType7 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType20 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType23 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType8 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType24 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType9 = new FarPoint.Win.Spread.CellType.TextCellType();
            txtOpen = new GcButton();
            btnDeleteShopDetail = new GcButton();
            btnEditShopDetail = new GcButton();
            btnAddShopDetail = new GcButton();
            btnDownShopDetail = new GcButton();
            btnUpShopDetail = new GcButton();
            sprShopDetail = new FarPoint.Win.Spread.RalraNo();
            sprShopDetail_Sheet1 = new FarPoint.Win.Spread.SheetView();
            btnDeleteShop = new GcButton();
            btnEditShop = new GcButton();
            btnAddShop = new GcButton();
            btnSave = new GcButton();
            btnDownShop = new GcButton();
            btnUpShop = new GcButton();
            btnClose = new GcButton();
            sprShop = new FarPoint.Win.Spread.RalraNo();
            sprShop_Sheet1 = new FarPoint.Win.Spread.SheetView();
            ssMain = new StatusStrip();
            tssMain = new ToolStripStatusLabel();
            ((ISupportInitialize)sprShopDetail).BeginInit();
            ((ISupportInitialize)sprShopDetail_Sheet1).BeginInit();
            ((ISupportInitialize)sprShop).BeginInit();
            ((ISupportInitialize)sprShop_Sheet1).BeginInit();
            ssMain.SuspendLayout();
            SuspendLayout();
            // 
            // txtOpen
            // 
            txtOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            txtOpen.BackColor = Color.WhiteSmoke;
            txtOpen.DisabledForeColor = Color.LightGray;
            txtOpen.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            txtOpen.Font = new Font("Yu Gothic UI", 9.0f);
            txtOpen.Location = new Point(118, 381);
            txtOpen.Name = "txtOpen";
            txtOpen.Size = new Size(100, 32);
            txtOpen.TabIndex = 8;
            txtOpen.Text = "開く";
            txtOpen.UseVisualStyleBackColor = false;
            // 
            // btnDeleteShopDetail
            // 
            btnDeleteShopDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeleteShopDetail.BackColor = Color.WhiteSmoke;
            btnDeleteShopDetail.DisabledForeColor = Color.LightGray;
            btnDeleteShopDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDeleteShopDetail.Font = new Font("Yu Gothic UI", 9.0f);
            btnDeleteShopDetail.Location = new Point(636, 466);
            btnDeleteShopDetail.Name = "btnDeleteShopDetail";
            btnDeleteShopDetail.Size = new Size(80, 26);
            btnDeleteShopDetail.TabIndex = 11;
            btnDeleteShopDetail.Text = "削除";
            btnDeleteShopDetail.UseVisualStyleBackColor = false;
            // 
            // btnEditShopDetail
            // 
            btnEditShopDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnEditShopDetail.BackColor = Color.WhiteSmoke;
            btnEditShopDetail.DisabledForeColor = Color.LightGray;
            btnEditShopDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnEditShopDetail.Font = new Font("Yu Gothic UI", 9.0f);
            btnEditShopDetail.Location = new Point(550, 466);
            btnEditShopDetail.Name = "btnEditShopDetail";
            btnEditShopDetail.Size = new Size(80, 26);
            btnEditShopDetail.TabIndex = 10;
            btnEditShopDetail.Text = "修正";
            btnEditShopDetail.UseVisualStyleBackColor = false;
            // 
            // btnAddShopDetail
            // 
            btnAddShopDetail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddShopDetail.BackColor = Color.WhiteSmoke;
            btnAddShopDetail.DisabledForeColor = Color.LightGray;
            btnAddShopDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnAddShopDetail.Font = new Font("Yu Gothic UI", 9.0f);
            btnAddShopDetail.Location = new Point(464, 466);
            btnAddShopDetail.Name = "btnAddShopDetail";
            btnAddShopDetail.Size = new Size(80, 26);
            btnAddShopDetail.TabIndex = 9;
            btnAddShopDetail.Text = "新規追加";
            btnAddShopDetail.UseVisualStyleBackColor = false;
            // 
            // btnDownShopDetail
            // 
            btnDownShopDetail.BackColor = Color.WhiteSmoke;
            btnDownShopDetail.DisabledForeColor = Color.LightGray;
            btnDownShopDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDownShopDetail.Font = new Font("Yu Gothic UI", 8.25f);
            btnDownShopDetail.Location = new Point(747, 50);
            btnDownShopDetail.Name = "btnDownShopDetail";
            btnDownShopDetail.Size = new Size(24, 32);
            btnDownShopDetail.TabIndex = 8;
            btnDownShopDetail.Text = "▼";
            btnDownShopDetail.UseVisualStyleBackColor = false;
            // 
            // btnUpShopDetail
            // 
            btnUpShopDetail.BackColor = Color.WhiteSmoke;
            btnUpShopDetail.DisabledForeColor = Color.LightGray;
            btnUpShopDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnUpShopDetail.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
            btnUpShopDetail.Location = new Point(747, 12);
            btnUpShopDetail.Margin = new Padding(0);
            btnUpShopDetail.Name = "btnUpShopDetail";
            btnUpShopDetail.Size = new Size(24, 32);
            btnUpShopDetail.TabIndex = 7;
            btnUpShopDetail.Text = "▲";
            btnUpShopDetail.UseVisualStyleBackColor = false;
            // 
            // sprShopDetail
            // 
            sprShopDetail.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprShopDetail.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sprShopDetail.BorderStyle = BorderStyle.FixedSingle;
            sprShopDetail.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprShopDetail.Font = new Font("ＭＳ ゴシック", 12.0f);
            sprShopDetail.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            sprShopDetail.Location = new Point(464, 12);
            sprShopDetail.Name = "sprShopDetail";
            sprShopDetail.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprShopDetail.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { sprShopDetail_Sheet1 });
            sprShopDetail.Size = new Size(280, 448);
            sprShopDetail.TabIndex = 6;
            sprShopDetail.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprShopDetail_Sheet1
            // 
            sprShopDetail_Sheet1.Reset();
            sprShopDetail_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprShopDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprShopDetail_Sheet1.ColumnCount = 4;
            sprShopDetail_Sheet1.RowCount = 1;
            sprShopDetail_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprShopDetail_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprShopDetail_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "購入先コード";
            sprShopDetail_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "購入先詳細コード";
            sprShopDetail_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "表示順";
            sprShopDetail_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "購入先詳細名";
            sprShopDetail_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprShopDetail_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            NumberCellType21.DecimalPlaces = 0;
            NumberCellType21.MinimumValue = 0d;
            sprShopDetail_Sheet1.Columns.Get(0).CellType = NumberCellType21;
            sprShopDetail_Sheet1.Columns.Get(0).Label = "購入先コード";
            sprShopDetail_Sheet1.Columns.Get(0).Tag = "購入先コード";
            sprShopDetail_Sheet1.Columns.Get(0).VerticalAlignment = CellVerticalAlignment.Center;
            sprShopDetail_Sheet1.Columns.Get(0).Width = 100.0f;
            NumberCellType22.DecimalPlaces = 0;
            NumberCellType22.MinimumValue = 0d;
            sprShopDetail_Sheet1.Columns.Get(1).CellType = NumberCellType22;
            sprShopDetail_Sheet1.Columns.Get(1).Label = "購入先詳細コード";
            sprShopDetail_Sheet1.Columns.Get(1).Tag = "購入先詳細コード";
            sprShopDetail_Sheet1.Columns.Get(1).VerticalAlignment = CellVerticalAlignment.Center;
            sprShopDetail_Sheet1.Columns.Get(1).Width = 100.0f;
            NumberCellType19.DecimalPlaces = 0;
            NumberCellType19.MinimumValue = 0d;
            sprShopDetail_Sheet1.Columns.Get(2).CellType = NumberCellType19;
            sprShopDetail_Sheet1.Columns.Get(2).Label = "表示順";
            sprShopDetail_Sheet1.Columns.Get(2).Tag = "表示順";
            sprShopDetail_Sheet1.Columns.Get(2).VerticalAlignment = CellVerticalAlignment.Center;
            sprShopDetail_Sheet1.Columns.Get(2).Width = 100.0f;
            TextCellType7.MaxLength = 80;
            sprShopDetail_Sheet1.Columns.Get(3).CellType = TextCellType7;
            sprShopDetail_Sheet1.Columns.Get(3).Label = "購入先詳細名";
            sprShopDetail_Sheet1.Columns.Get(3).Tag = "購入先詳細名";
            sprShopDetail_Sheet1.Columns.Get(3).VerticalAlignment = CellVerticalAlignment.Center;
            sprShopDetail_Sheet1.Columns.Get(3).Width = 200.0f;
            sprShopDetail_Sheet1.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            sprShopDetail_Sheet1.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            sprShopDetail_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprShopDetail_Sheet1.FilterBarHeaderStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprShopDetail_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprShopDetail_Sheet1.RowHeader.Columns.Get(0).Width = 40.0f;
            sprShopDetail_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            sprShopDetail_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShopDetail_Sheet1.SheetCornerStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShopDetail_Sheet1.SheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprShopDetail_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprShopDetail_Sheet1.SheetCornerStyle.VerticalAlignment = CellVerticalAlignment.General;
            // Formulas and custom names will be calculated with A1 reference style
            sprShopDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // btnDeleteShop
            // 
            btnDeleteShop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDeleteShop.BackColor = Color.WhiteSmoke;
            btnDeleteShop.DisabledForeColor = Color.LightGray;
            btnDeleteShop.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDeleteShop.Font = new Font("Yu Gothic UI", 9.0f);
            btnDeleteShop.Location = new Point(184, 466);
            btnDeleteShop.Name = "btnDeleteShop";
            btnDeleteShop.Size = new Size(80, 26);
            btnDeleteShop.TabIndex = 5;
            btnDeleteShop.Text = "削除";
            btnDeleteShop.UseVisualStyleBackColor = false;
            // 
            // btnEditShop
            // 
            btnEditShop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnEditShop.BackColor = Color.WhiteSmoke;
            btnEditShop.DisabledForeColor = Color.LightGray;
            btnEditShop.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnEditShop.Font = new Font("Yu Gothic UI", 9.0f);
            btnEditShop.Location = new Point(98, 466);
            btnEditShop.Name = "btnEditShop";
            btnEditShop.Size = new Size(80, 26);
            btnEditShop.TabIndex = 4;
            btnEditShop.Text = "修正";
            btnEditShop.UseVisualStyleBackColor = false;
            // 
            // btnAddShop
            // 
            btnAddShop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddShop.BackColor = Color.WhiteSmoke;
            btnAddShop.DisabledForeColor = Color.LightGray;
            btnAddShop.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnAddShop.Font = new Font("Yu Gothic UI", 9.0f);
            btnAddShop.Location = new Point(12, 466);
            btnAddShop.Name = "btnAddShop";
            btnAddShop.Size = new Size(80, 26);
            btnAddShop.TabIndex = 3;
            btnAddShop.Text = "新規追加";
            btnAddShop.UseVisualStyleBackColor = false;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.BackColor = Color.WhiteSmoke;
            btnSave.DisabledForeColor = Color.LightGray;
            btnSave.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnSave.Font = new Font("Yu Gothic UI", 9.0f);
            btnSave.Location = new Point(566, 501);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(100, 32);
            btnSave.TabIndex = 12;
            btnSave.Text = "保存 (F10)";
            btnSave.UseVisualStyleBackColor = false;
            // 
            // btnDownShop
            // 
            btnDownShop.BackColor = Color.WhiteSmoke;
            btnDownShop.DisabledForeColor = Color.LightGray;
            btnDownShop.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnDownShop.Font = new Font("Yu Gothic UI", 8.25f);
            btnDownShop.Location = new Point(434, 50);
            btnDownShop.Name = "btnDownShop";
            btnDownShop.Size = new Size(24, 32);
            btnDownShop.TabIndex = 2;
            btnDownShop.Text = "▼";
            btnDownShop.UseVisualStyleBackColor = false;
            // 
            // btnUpShop
            // 
            btnUpShop.BackColor = Color.WhiteSmoke;
            btnUpShop.DisabledForeColor = Color.LightGray;
            btnUpShop.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnUpShop.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
            btnUpShop.Location = new Point(434, 12);
            btnUpShop.Margin = new Padding(0);
            btnUpShop.Name = "btnUpShop";
            btnUpShop.Size = new Size(24, 32);
            btnUpShop.TabIndex = 1;
            btnUpShop.Text = "▲";
            btnUpShop.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.BackColor = Color.WhiteSmoke;
            btnClose.DisabledForeColor = Color.LightGray;
            btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnClose.Font = new Font("Yu Gothic UI", 9.0f);
            btnClose.Location = new Point(672, 501);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(100, 32);
            btnClose.TabIndex = 13;
            btnClose.Text = "終了 (F12)";
            btnClose.UseVisualStyleBackColor = false;
            // 
            // sprShop
            // 
            sprShop.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            sprShop.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sprShop.BorderStyle = BorderStyle.FixedSingle;
            sprShop.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprShop.Font = new Font("ＭＳ ゴシック", 12.0f);
            sprShop.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            sprShop.Location = new Point(12, 12);
            sprShop.Name = "sprShop";
            sprShop.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            sprShop.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] { sprShop_Sheet1 });
            sprShop.Size = new Size(419, 448);
            sprShop.TabIndex = 0;
            sprShop.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprShop_Sheet1
            // 
            sprShop_Sheet1.Reset();
            sprShop_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            sprShop_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            sprShop_Sheet1.ColumnCount = 5;
            sprShop_Sheet1.RowCount = 1;
            sprShop_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprShop_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprShop_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "購入先コード";
            sprShop_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "表示順";
            sprShop_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "購入先名";
            sprShop_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "デフォルト消費税コード";
            sprShop_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "デフォルト消費税";
            sprShop_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            sprShop_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            NumberCellType20.DecimalPlaces = 0;
            NumberCellType20.MinimumValue = 0d;
            sprShop_Sheet1.Columns.Get(0).CellType = NumberCellType20;
            sprShop_Sheet1.Columns.Get(0).Label = "購入先コード";
            sprShop_Sheet1.Columns.Get(0).Tag = "購入先コード";
            sprShop_Sheet1.Columns.Get(0).VerticalAlignment = CellVerticalAlignment.Center;
            sprShop_Sheet1.Columns.Get(0).Width = 100.0f;
            NumberCellType23.DecimalPlaces = 0;
            NumberCellType23.MinimumValue = 0d;
            sprShop_Sheet1.Columns.Get(1).CellType = NumberCellType23;
            sprShop_Sheet1.Columns.Get(1).Label = "表示順";
            sprShop_Sheet1.Columns.Get(1).Tag = "表示順";
            sprShop_Sheet1.Columns.Get(1).VerticalAlignment = CellVerticalAlignment.Center;
            sprShop_Sheet1.Columns.Get(1).Width = 100.0f;
            TextCellType8.MaxLength = 80;
            sprShop_Sheet1.Columns.Get(2).CellType = TextCellType8;
            sprShop_Sheet1.Columns.Get(2).Label = "購入先名";
            sprShop_Sheet1.Columns.Get(2).Tag = "購入先名";
            sprShop_Sheet1.Columns.Get(2).VerticalAlignment = CellVerticalAlignment.Center;
            sprShop_Sheet1.Columns.Get(2).Width = 200.0f;
            NumberCellType24.DecimalPlaces = 0;
            NumberCellType24.MinimumValue = 0d;
            sprShop_Sheet1.Columns.Get(3).CellType = NumberCellType24;
            sprShop_Sheet1.Columns.Get(3).Label = "デフォルト消費税コード";
            sprShop_Sheet1.Columns.Get(3).Tag = "デフォルト消費税コード";
            sprShop_Sheet1.Columns.Get(3).VerticalAlignment = CellVerticalAlignment.Center;
            sprShop_Sheet1.Columns.Get(3).Width = 100.0f;
            TextCellType9.MaxLength = 80;
            sprShop_Sheet1.Columns.Get(4).CellType = TextCellType9;
            sprShop_Sheet1.Columns.Get(4).Label = "デフォルト消費税";
            sprShop_Sheet1.Columns.Get(4).Tag = "デフォルト消費税名";
            sprShop_Sheet1.Columns.Get(4).VerticalAlignment = CellVerticalAlignment.Center;
            sprShop_Sheet1.Columns.Get(4).Width = 200.0f;
            sprShop_Sheet1.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            sprShop_Sheet1.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            sprShop_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            sprShop_Sheet1.FilterBarHeaderStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.GrayAreaBackColor = Color.Ivory;
            sprShop_Sheet1.RowHeader.Columns.Default.Resizable = false;
            sprShop_Sheet1.RowHeader.Columns.Get(0).Width = 40.0f;
            sprShop_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            sprShop_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = CellVerticalAlignment.General;
            sprShop_Sheet1.SheetCornerStyle.HorizontalAlignment = CellHorizontalAlignment.General;
            sprShop_Sheet1.SheetCornerStyle.NoteIndicatorColor = Color.Red;
            sprShop_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            sprShop_Sheet1.SheetCornerStyle.VerticalAlignment = CellVerticalAlignment.General;
            // Formulas and custom names will be calculated with A1 reference style
            sprShop_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // ssMain
            // 
            ssMain.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            ssMain.Items.AddRange(new ToolStripItem[] { tssMain });
            ssMain.Location = new Point(0, 539);
            ssMain.Name = "ssMain";
            ssMain.Size = new Size(784, 22);
            ssMain.TabIndex = 14;
            ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            tssMain.Font = new Font("BIZ UDゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 128);
            tssMain.Name = "tssMain";
            tssMain.Size = new Size(769, 17);
            tssMain.Spring = true;
            tssMain.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmMstListShop
            // 
            AutoScaleDimensions = new SizeF(6.0f, 12.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(784, 561);
            Controls.Add(btnDeleteShopDetail);
            Controls.Add(btnEditShopDetail);
            Controls.Add(btnAddShopDetail);
            Controls.Add(btnDownShopDetail);
            Controls.Add(btnUpShopDetail);
            Controls.Add(sprShopDetail);
            Controls.Add(btnDeleteShop);
            Controls.Add(btnEditShop);
            Controls.Add(btnAddShop);
            Controls.Add(btnSave);
            Controls.Add(btnDownShop);
            Controls.Add(btnUpShop);
            Controls.Add(btnClose);
            Controls.Add(sprShop);
            Controls.Add(ssMain);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmMstListShop";
            StartPosition = FormStartPosition.Manual;
            Text = "購入先設定";
            ((ISupportInitialize)sprShopDetail).EndInit();
            ((ISupportInitialize)sprShopDetail_Sheet1).EndInit();
            ((ISupportInitialize)sprShop).EndInit();
            ((ISupportInitialize)sprShop_Sheet1).EndInit();
            ssMain.ResumeLayout(false);
            ssMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private StatusStrip _ssMain;

        internal virtual StatusStrip ssMain
        {
            get
            {
                return _ssMain;
            }

            // Synchronized makes each setter lock on the form instance, so two assignments to the
            // same control property cannot interleave. The same attribute appears on every control
            // setter in this form.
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
                // The setter first detaches btnClose_Click from the control being replaced, then
                // attaches it to the new one. Delegates for the same method and target compare
                // equal, so assigning the property, even back to the same button, leaves exactly
                // one subscription.
                EventHandler handler = btnClose_Click;
                var withEventsField__btnClose = _btnClose;
                if (withEventsField__btnClose != null)
                {
                    withEventsField__btnClose.Click -= handler;
                }

                _btnClose = value;
                withEventsField__btnClose = _btnClose;
                if (withEventsField__btnClose != null)
                {
                    withEventsField__btnClose.Click += handler;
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

        private SheetView _sprShop_Sheet1;

        internal virtual SheetView sprShop_Sheet1
        {
            get
            {
                return _sprShop_Sheet1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _sprShop_Sheet1 = value;
            }
        }

        private FarPoint.Win.Spread.RalraNo _sprShop;

        internal virtual FarPoint.Win.Spread.RalraNo sprShop
        {
            get
            {
                return _sprShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Code in this form often passes sprShop by ref to a helper and then assigns it
                // back. Each such assignment runs this setter, which detaches and re-attaches both
                // handlers. Because the new delegates equal the old ones, the grid never ends up
                // with duplicate SelectionChanged or CellDoubleClick subscriptions.
                var selectionChangedEventHandler = new FarPoint.Win.Spread.SelectionChangedEventHandler(sprShop_SelectionChanged);
                var cellClickEventHandler = new FarPoint.Win.Spread.CellClickEventHandler(sprShop_CellDoubleClick);
                if (_sprShop != null)
                {
                    _sprShop.SelectionChanged -= selectionChangedEventHandler;
                    _sprShop.CellDoubleClick -= cellClickEventHandler;
                }

                _sprShop = value;
                if (_sprShop != null)
                {
                    _sprShop.SelectionChanged += selectionChangedEventHandler;
                    _sprShop.CellDoubleClick += cellClickEventHandler;
                }
            }
        }

        private GcButton _btnDownShop;

        internal virtual GcButton btnDownShop
        {
            get
            {
                return _btnDownShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // btnDownShop and btnDownShopDetail both subscribe btnDown_Click. That handler
                // tells them apart by the sender's Name.
                EventHandler handler = btnDown_Click;
                var withEventsField__btnDownShop = _btnDownShop;
                if (withEventsField__btnDownShop != null)
                {
                    withEventsField__btnDownShop.Click -= handler;
                }

                _btnDownShop = value;
                withEventsField__btnDownShop = _btnDownShop;
                if (withEventsField__btnDownShop != null)
                {
                    withEventsField__btnDownShop.Click += handler;
                }
            }
        }

        private GcButton _btnUpShop;

        internal virtual GcButton btnUpShop
        {
            get
            {
                return _btnUpShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // btnUpShop shares btnUp_Click with btnUpShopDetail, and the handler picks the
                // grid by comparing the sender's Name.
                EventHandler handler = btnUp_Click;
                var withEventsField__btnUpShop = _btnUpShop;
                if (withEventsField__btnUpShop != null)
                {
                    withEventsField__btnUpShop.Click -= handler;
                }

                _btnUpShop = value;
                withEventsField__btnUpShop = _btnUpShop;
                if (withEventsField__btnUpShop != null)
                {
                    withEventsField__btnUpShop.Click += handler;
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
                EventHandler handler = btnSave_Click;
                var withEventsField__btnSave = _btnSave;
                if (withEventsField__btnSave != null)
                {
                    withEventsField__btnSave.Click -= handler;
                }

                _btnSave = value;
                withEventsField__btnSave = _btnSave;
                if (withEventsField__btnSave != null)
                {
                    withEventsField__btnSave.Click += handler;
                }
            }
        }

        private GcButton _btnAddShop;

        internal virtual GcButton btnAddShop
        {
            get
            {
                return _btnAddShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnAddShop_Click;
                var withEventsField__btnAddShop = _btnAddShop;
                if (withEventsField__btnAddShop != null)
                {
                    withEventsField__btnAddShop.Click -= handler;
                }

                _btnAddShop = value;
                withEventsField__btnAddShop = _btnAddShop;
                if (withEventsField__btnAddShop != null)
                {
                    withEventsField__btnAddShop.Click += handler;
                }
            }
        }

        private GcButton _btnEditShop;

        internal virtual GcButton btnEditShop
        {
            get
            {
                return _btnEditShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnEditShop_Click;
                // Besides the click, the edit button's EnabledChanged is hooked.
                // btnEditShop_EnabledChanged copies its Enabled state to btnAddShopDetail, so a
                // detail can only be added while a shop row is selected.
                EventHandler handler1 = btnEditShop_EnabledChanged;
                var withEventsField__btnEditShop = _btnEditShop;
                if (withEventsField__btnEditShop != null)
                {
                    withEventsField__btnEditShop.Click -= handler;
                    withEventsField__btnEditShop.EnabledChanged -= handler1;
                }

                _btnEditShop = value;
                withEventsField__btnEditShop = _btnEditShop;
                if (withEventsField__btnEditShop != null)
                {
                    withEventsField__btnEditShop.Click += handler;
                    withEventsField__btnEditShop.EnabledChanged += handler1;
                }
            }
        }

        private GcButton _btnDeleteShop;

        internal virtual GcButton btnDeleteShop
        {
            get
            {
                return _btnDeleteShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnDeleteShop_Click;
                var withEventsField__btnDeleteShop = _btnDeleteShop;
                if (withEventsField__btnDeleteShop != null)
                {
                    withEventsField__btnDeleteShop.Click -= handler;
                }

                _btnDeleteShop = value;
                withEventsField__btnDeleteShop = _btnDeleteShop;
                if (withEventsField__btnDeleteShop != null)
                {
                    withEventsField__btnDeleteShop.Click += handler;
                }
            }
        }

        private FarPoint.Win.Spread.RalraNo _sprShopDetail;

        internal virtual FarPoint.Win.Spread.RalraNo sprShopDetail
        {
            get
            {
                return _sprShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same detach-then-attach pattern as sprShop. It keeps a single subscription when
                // the grid is reassigned after ref calls such as SpreadUtil.SetRowHeight.
                var selectionChangedEventHandler = new FarPoint.Win.Spread.SelectionChangedEventHandler(sprShopDetail_SelectionChanged);
                var cellClickEventHandler = new FarPoint.Win.Spread.CellClickEventHandler(sprShopDetail_CellDoubleClick);
                if (_sprShopDetail != null)
                {
                    _sprShopDetail.SelectionChanged -= selectionChangedEventHandler;
                    _sprShopDetail.CellDoubleClick -= cellClickEventHandler;
                }

                _sprShopDetail = value;
                if (_sprShopDetail != null)
                {
                    _sprShopDetail.SelectionChanged += selectionChangedEventHandler;
                    _sprShopDetail.CellDoubleClick += cellClickEventHandler;
                }
            }
        }

        private SheetView _sprShopDetail_Sheet1;

        internal virtual SheetView sprShopDetail_Sheet1
        {
            get
            {
                return _sprShopDetail_Sheet1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _sprShopDetail_Sheet1 = value;
            }
        }

        /// <summary>
        /// Its setter subscribes the shared btnDown_Click, just as btnDownShop's does.
        /// </summary>
        private GcButton _btnDownShopDetail;

        internal virtual GcButton btnDownShopDetail
        {
            get
            {
                return _btnDownShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnDown_Click;
                var withEventsField__btnDownShopDetail = _btnDownShopDetail;
                if (withEventsField__btnDownShopDetail != null)
                {
                    withEventsField__btnDownShopDetail.Click -= handler;
                }

                _btnDownShopDetail = value;
                withEventsField__btnDownShopDetail = _btnDownShopDetail;
                if (withEventsField__btnDownShopDetail != null)
                {
                    withEventsField__btnDownShopDetail.Click += handler;
                }
            }
        }

        /// <summary>
        /// Its setter subscribes the shared btnUp_Click, just as btnUpShop's does.
        /// </summary>
        private GcButton _btnUpShopDetail;

        internal virtual GcButton btnUpShopDetail
        {
            get
            {
                return _btnUpShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnUp_Click;
                var withEventsField__btnUpShopDetail = _btnUpShopDetail;
                if (withEventsField__btnUpShopDetail != null)
                {
                    withEventsField__btnUpShopDetail.Click -= handler;
                }

                _btnUpShopDetail = value;
                withEventsField__btnUpShopDetail = _btnUpShopDetail;
                if (withEventsField__btnUpShopDetail != null)
                {
                    withEventsField__btnUpShopDetail.Click += handler;
                }
            }
        }

        private GcButton _btnDeleteShopDetail;

        internal virtual GcButton btnDeleteShopDetail
        {
            get
            {
                return _btnDeleteShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnDeleteShopDetail_Click;
                var withEventsField__btnDeleteShopDetail = _btnDeleteShopDetail;
                if (withEventsField__btnDeleteShopDetail != null)
                {
                    withEventsField__btnDeleteShopDetail.Click -= handler;
                }

                _btnDeleteShopDetail = value;
                withEventsField__btnDeleteShopDetail = _btnDeleteShopDetail;
                if (withEventsField__btnDeleteShopDetail != null)
                {
                    withEventsField__btnDeleteShopDetail.Click += handler;
                }
            }
        }

        private GcButton _btnEditShopDetail;

        internal virtual GcButton btnEditShopDetail
        {
            get
            {
                return _btnEditShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnEditShopDetail_Click;
                var withEventsField__btnEditShopDetail = _btnEditShopDetail;
                if (withEventsField__btnEditShopDetail != null)
                {
                    withEventsField__btnEditShopDetail.Click -= handler;
                }

                _btnEditShopDetail = value;
                withEventsField__btnEditShopDetail = _btnEditShopDetail;
                if (withEventsField__btnEditShopDetail != null)
                {
                    withEventsField__btnEditShopDetail.Click += handler;
                }
            }
        }

        private GcButton _btnAddShopDetail;

        internal virtual GcButton btnAddShopDetail
        {
            get
            {
                return _btnAddShopDetail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = btnAddShopDetail_Click;
                var withEventsField__btnAddShopDetail = _btnAddShopDetail;
                if (withEventsField__btnAddShopDetail != null)
                {
                    withEventsField__btnAddShopDetail.Click -= handler;
                }

                _btnAddShopDetail = value;
                withEventsField__btnAddShopDetail = _btnAddShopDetail;
                if (withEventsField__btnAddShopDetail != null)
                {
                    withEventsField__btnAddShopDetail.Click += handler;
                }
            }
        }

        /// <summary>
        /// Detail records for every shop, not just the selected one. The detail grid is a filtered
        /// view of this list, and SaveProc saves the list, not the grid. It is null until
        /// CreateSpread has filled it.
        /// </summary>
        private List<DatabaseAccess.購入先詳細マスタレイアウト> Data_ShopDetail;
        /// <summary>
        /// Backing field for ChangeFlag, which records unsaved edits.
        /// </summary>
        private bool _ChangeFlag;

        /// <summary>
        /// Every add, edit, delete and move handler sets it to true after changing a grid.
        /// CreateSpread and a successful SaveProc reset it to false. Form_Closing reads it to
        /// decide whether to ask before discarding edits.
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
        /// Backing field for SaveFlag.
        /// </summary>
        private bool _SaveFlag;

        /// <summary>
        /// Set to true only by a successful SaveProc and never set back to false in this form. Once
        /// any save succeeds, Form_Closing reports DialogResult.Yes even if later edits were
        /// discarded.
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

        public void ClearControls()
        {
        }

        /// <summary>
        /// Hides the key and ordering columns of both grids. The rows still hold these values
        /// because later handlers read them back by column name to match details to shops and to
        /// build the save data.
        /// </summary>
        private void InitSpread()
        {
            try
            {
                // Columns are looked up by string. In the shop grid the tax-name column is later
                // addressed as "デフォルト消費税名", which matches its Tag rather than its Label, so
                // renaming a column's Tag breaks these lookups.
                FarPoint.Win.Spread.SheetView sv = sprShop.ActiveSheet;

                // 非表示
                sv.Columns["購入先コード"].Visible = false;
                sv.Columns["表示順"].Visible = false;
                sv.Columns["デフォルト消費税コード"].Visible = false;

                sv = null;

                sv = sprShopDetail.ActiveSheet;

                // 非表示
                sv.Columns["購入先コード"].Visible = false;
                sv.Columns["購入先詳細コード"].Visible = false;
                sv.Columns["表示順"].Visible = false;

                sv = null;
            }
            catch (Exception ex)
            {
                // On failure the form stays open with the columns possibly still visible; the
                // error is only logged and shown.
                Logger.WriteLog("リスト初期化に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

        /// <summary>
        /// Reloads both grids' data from the database. The shop grid is filled row by row. The
        /// detail records only go into Data_ShopDetail, and the detail grid stays empty until a
        /// shop row is selected and DispShopDetail runs. All row-dependent buttons are disabled,
        /// because no row is selected after a reload.
        /// </summary>
        private void CreateSpread()
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                // One DatabaseAccess instance serves both queries; its Data_MstShop and
                // Data_MstShopDetail hold each query's result.
                var DBAcc = new DatabaseAccess();

                // 購入先一覧
                sprShop.SuspendLayout();

                // Rows are cleared and the header sort indicators are reset across column 0 to the
                // last column, so a reload never shows a stale sort arrow over unsorted data.
                sv = sprShop.ActiveSheet;

                // 行クリア
                sv.Rows.Clear();
                // ソート表示解除
                sv.ColumnHeader.Columns[0, sv.Columns.Count - 1].ResetSortIndicator();

                // 検索
                DBAcc.GetMstShop("");

                // スプレッドに表示
                sv.Rows.Count = DBAcc.Data_MstShop.Count();
                // The grid row count is set to the record count beforehand, so row i of the grid
                // holds record i. For example, 3 returned shops give rows 0, 1 and 2 in the order
                // the query returned them.
                for (int i = 0, loopTo = DBAcc.Data_MstShop.Count() - 1; i <= loopTo; i++)
                {
                    sv.Cells[i, sv.Columns["購入先コード"].Index].Value = DBAcc.Data_MstShop[i].C01_購入先コード;
                    sv.Cells[i, sv.Columns["表示順"].Index].Value = DBAcc.Data_MstShop[i].C02_表示順;
                    sv.Cells[i, sv.Columns["購入先名"].Index].Value = DBAcc.Data_MstShop[i].C03_購入先名;
                    sv.Cells[i, sv.Columns["デフォルト消費税コード"].Index].Value = DBAcc.Data_MstShop[i].C04_デフォルト消費税コード;
                    // The source field for this column is C05, but SaveProc does not read this
                    // column back; only the tax code in C04 is saved.
                    sv.Cells[i, sv.Columns["デフォルト消費税名"].Index].Value = DBAcc.Data_MstShop[i].C05_デフォルト消費税名;
                    // Reassigning sprShop after the ref call goes through its property setter,
                    // which re-attaches the same handlers without duplicating them.
                    var argsv = sprShop;
                    SpreadUtil.SetRowHeight(ref argsv, i);// 行の高さ
                    sprShop = argsv;
                }

                sv = null;

                // Layout was suspended before the loop so the row-by-row cell and height changes
                // do not redraw the grid after each row.
                sprShop.ResumeLayout();

                // 購入先一覧
                btnEditShop.Enabled = false;
                // With no row selected, edit, delete and move have nothing to act on. Disabling
                // btnEditShop also disables btnAddShopDetail through its EnabledChanged handler.
                btnDeleteShop.Enabled = false;
                btnUpShop.Enabled = false;
                btnDownShop.Enabled = false;

                // 購入先詳細
                sv = sprShopDetail.ActiveSheet;

                // 行クリア
                sv.Rows.Clear();
                // ソート表示解除
                sv.ColumnHeader.Columns[0, sv.Columns.Count - 1].ResetSortIndicator();

                // 検索
                DBAcc.GetMstShopDetail("");

                // A separate List copy is kept so that add, remove and reorder edits can change
                // the set of records before saving.
                Data_ShopDetail = new List<DatabaseAccess.購入先詳細マスタレイアウト>(DBAcc.Data_MstShopDetail);

                sv = null;

                // The detail buttons start disabled because the detail grid is empty until a shop
                // row is selected.
                btnEditShopDetail.Enabled = false;
                btnDeleteShopDetail.Enabled = false;
                btnUpShopDetail.Enabled = false;
                btnDownShopDetail.Enabled = false;
                // A fresh load matches the database, so there is nothing to lose on close.
                ChangeFlag = false;
            }
            catch (Exception ex)
            {
                // If either query fails, the grids may be partly filled and ChangeFlag keeps its
                // previous value.
                Logger.WriteLog("検索に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

        /// <summary>
        /// Builds the save set from the current grid order and the in-memory detail list, then
        /// hands both to DatabaseAccess.SetMstShop in one call. Flags change only after SetMstShop
        /// returns. On an exception they stay as they were, so the discard prompt still appears on
        /// close.
        /// </summary>
        private void SaveProc()
        {
            try
            {
                var DBAcc = new DatabaseAccess();
                // Starting from an empty array means a grid with zero rows sends an empty shop
                // array to SetMstShop.
                DBAcc.Data_MstShop = Array.Empty<DatabaseAccess.購入先マスタレイアウト>();

                FarPoint.Win.Spread.SheetView sv = sprShop.ActiveSheet;

                // スプレッドから購入先データ取得
                for (int i = 0, loopTo = sv.Rows.Count - 1; i <= loopTo; i++)
                {
                    var argobj = DBAcc.Data_MstShop;
                    // The array grows by one element per row; for 3 rows its length goes 1, 2, 3.
                    // Element i is then filled from grid row i, so the saved order follows the
                    // on-screen order after any up or down moves.
                    Array.Resize(ref argobj, i + 1);
                    DBAcc.Data_MstShop = argobj;
                    // Conversions.ToInteger turns an empty cell (null) into 0. The code and order
                    // columns are hidden and filled by the add and move handlers, not typed by the
                    // user.
                    DBAcc.Data_MstShop[i].C01_購入先コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["購入先コード"].Index].Value);
                    DBAcc.Data_MstShop[i].C02_表示順 = Conversions.ToInteger(sv.Cells[i, sv.Columns["表示順"].Index].Value);
                    DBAcc.Data_MstShop[i].C03_購入先名 = Conversions.ToString(sv.Cells[i, sv.Columns["購入先名"].Index].Value);
                    // Only the tax code is stored. The tax name shown in the next column is not
                    // copied into the save data.
                    DBAcc.Data_MstShop[i].C04_デフォルト消費税コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["デフォルト消費税コード"].Index].Value);
                }

                sv = null;

                // 購入先詳細データ設定
                DBAcc.Data_MstShopDetail = Data_ShopDetail.ToArray();

                // 保存
                DBAcc.SetMstShop();

                // Clearing ChangeFlag lets the form close without the discard prompt. SaveFlag
                // makes Form_Closing report DialogResult.Yes to the caller.
                ChangeFlag = false;
                SaveFlag = true;

                // 保存完了メッセージ
                MessageBx.ShowInfomation("保存しました。");
            }
            catch (Exception ex)
            {
                // The grids and Data_ShopDetail are left as edited, so the user can try saving
                // again.
                Logger.WriteLog("保存に失敗しました。");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("保存に失敗しました。");
            }
        }

        /// <summary>
        /// Rebuilds the detail grid from Data_ShopDetail for the shop in the shop grid's active
        /// row. Detail buttons are disabled first, because the rebuilt grid has no selection until
        /// the user picks a row. With no shop selection the grid is just left empty.
        /// </summary>
        private void DispShopDetail()
        {
            int w_iShop = 0;

            btnEditShopDetail.Enabled = false;
            btnDeleteShopDetail.Enabled = false;
            btnUpShopDetail.Enabled = false;
            btnDownShopDetail.Enabled = false;

            // 購入先詳細スプレッドクリア
            FarPoint.Win.Spread.SheetView I_sv = sprShopDetail.ActiveSheet;
            // Rows are cleared on every call, so the grid never mixes two shops' details.
            I_sv.Rows.Clear();

            FarPoint.Win.Spread.SheetView M_sv = sprShop.ActiveSheet; // 購入先スプレッドのデータ・リストが選択されているか
            // The active row is read only when the shop grid has a selection. After a shop
            // deletion that empties the grid, this branch is skipped.
            if (M_sv.GetSelections().Count() != 0)
            {
                // The hidden shop code of the active row is the filter key; for an empty cell
                // ToInteger yields 0.
                w_iShop = Conversions.ToInteger(M_sv.Cells[M_sv.ActiveRowIndex, M_sv.Columns["購入先コード"].Index].Value);

                M_sv = null;

                // Matching records are appended in list order. For example, if the list holds
                // records for shops 1, 2, 1 and shop 1 is active, the grid gets the first and
                // third records as rows 0 and 1. SetDataShopDetail keeps that list order equal to
                // the grid order.
                for (int i = 0, loopTo = Data_ShopDetail.Count - 1; i <= loopTo; i++) // 購入先詳細スプレッドに表示
                {
                    if (Data_ShopDetail[i].C01_購入先コード == w_iShop)
                    {
                        // Each match is inserted at the current end of the grid, so j is both the
                        // new row's index and the count of matches so far.
                        int j = I_sv.Rows.Count;
                        I_sv.Rows.Add(j, 1);
                        // The row height is set right after the row is inserted, before its cells
                        // are filled.
                        var argsv = sprShopDetail;
                        SpreadUtil.SetRowHeight(ref argsv, j);// 行の高さ
                        sprShopDetail = argsv;

                        I_sv.Cells[j, I_sv.Columns["購入先コード"].Index].Value = Data_ShopDetail[i].C01_購入先コード;
                        I_sv.Cells[j, I_sv.Columns["購入先詳細コード"].Index].Value = Data_ShopDetail[i].C02_購入先詳細コード;
                        I_sv.Cells[j, I_sv.Columns["表示順"].Index].Value = Data_ShopDetail[i].C03_表示順;
                        I_sv.Cells[j, I_sv.Columns["購入先詳細名"].Index].Value = Data_ShopDetail[i].C04_購入先詳細名;
                    }
                }

                I_sv = null;
            }
        }

        /// <summary>
        /// Writes the detail grid back into Data_ShopDetail for the selected shop. All of that
        /// shop's records are dropped, then one record per grid row is appended in grid order. This
        /// is how detail edits, deletions and up/down moves reach the data that SaveProc saves;
        /// records of other shops are untouched.
        /// </summary>
        private void SetDataShopDetail()
        {
            int w_iShop = 0;

            FarPoint.Win.Spread.SheetView M_sv = sprShop.ActiveSheet; // 購入先スプレッドのデータ・リストが選択されているか
            // Nothing is synchronised without a shop selection; the detail handlers only run while
            // a shop row is selected.
            if (M_sv.GetSelections().Count() != 0)
            {
                // The active shop row's code decides which records are replaced, so this must run
                // before the shop selection changes.
                w_iShop = Conversions.ToInteger(M_sv.Cells[M_sv.ActiveRowIndex, M_sv.Columns["購入先コード"].Index].Value);

                M_sv = null;

                // 同購入先を削除
                for (int i = Data_ShopDetail.Count - 1; i >= 0; i -= 1)
                {
                    // Walking the list from the end means RemoveAt never shifts an unvisited
                    // index. For example, with matches at 0 and 2, index 2 goes first and index 0
                    // is still correct.
                    if (Data_ShopDetail[i].C01_購入先コード == w_iShop)
                        Data_ShopDetail.RemoveAt(i);
                }

                // スプレッドの内容を追加
                FarPoint.Win.Spread.SheetView I_sv = sprShopDetail.ActiveSheet;
                // Appended records land at the end of the list. DispShopDetail filters only by
                // shop code, so their position relative to other shops' records does not matter.
                for (int i = 0, loopTo = I_sv.Rows.Count - 1; i <= loopTo; i++)
                {
                    var dShopDetail = default(DatabaseAccess.購入先詳細マスタレイアウト);
                    // Each record's shop code comes from the row's hidden cell. DispShopDetail and
                    // btnAddShopDetail_Click fill that cell with the selected shop's code.
                    dShopDetail.C01_購入先コード = Conversions.ToInteger(I_sv.Cells[i, I_sv.Columns["購入先コード"].Index].Value);
                    dShopDetail.C02_購入先詳細コード = Conversions.ToInteger(I_sv.Cells[i, I_sv.Columns["購入先詳細コード"].Index].Value);
                    dShopDetail.C03_表示順 = Conversions.ToInteger(I_sv.Cells[i, I_sv.Columns["表示順"].Index].Value);
                    dShopDetail.C04_購入先詳細名 = Conversions.ToString(I_sv.Cells[i, I_sv.Columns["購入先詳細名"].Index].Value);
                    // The record is built from a default value, so any field not set above keeps
                    // its default.
                    Data_ShopDetail.Add(dShopDetail);
                }

                I_sv = null;
            }
        }

        // ---------------------------------------- イベント処理 ----------------------------------------

        // Handles MyBase.Load

        private void Form_Load(object sender, EventArgs e)
        {
            // フォーム初期化
            ClearControls();

            // スプレッド設定
            var argsv = sprShop;
            // Both grids get row selectors in single-select mode, so at most one row is selected.
            // DispShopDetail and the handlers rely on the active row being the selected one. The
            // reassignment afterwards goes through the property setter.
            Common.InitSpreadRowSelector(ref argsv, FarPoint.Win.Spread.OperationMode.SingleSelect); // 行セレクター
            sprShop = argsv;
            var argsv1 = sprShopDetail;
            Common.InitSpreadRowSelector(ref argsv1, FarPoint.Win.Spread.OperationMode.SingleSelect); // 行セレクター
            sprShopDetail = argsv1;
            // Columns are hidden before the data is loaded, and CreateSpread then fills both the
            // hidden and the visible columns.
            InitSpread();

            // 明細リスト
            CreateSpread();
            // Focus starts on the shop grid.
            ActiveControl = sprShop;
        }

        // Handles MyBase.KeyDown

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Only F10 and F12 are handled; other keys fall through unchanged.
            switch (e.KeyCode)
            {
                case var @case when @case == Keys.F10:
                    {
                        // Focus moves to the button first, and DoEvents processes the queued
                        // messages so that focus-change handling (such as leaving a grid cell)
                        // finishes before the click handler reads the grids.
                        btnSave.Focus();
                        // Same focus-then-click sequence as F10, used for the close button.
                        Application.DoEvents();
                        btnSave.PerformClick();
                        break;
                    }
                case var case1 when case1 == Keys.F12:
                    {
                        btnClose.Focus();
                        Application.DoEvents();
                        btnClose.PerformClick();
                        break;
                    }
            }
        }

        // formClosing

        // Handles MyBase.Closing

        private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // スプレッド変更フラグ
            if ((ChangeFlag))
            {
                // The prompt appears only when ChangeFlag shows unsaved edits. Answering anything
                // other than No lets the form close and drops the edits.
                if (MessageBx.ShowQuestion("データが変更されています。終了してもよろしいですか？") == System.Windows.Forms.DialogResult.No)
                {
                    // Cancelling keeps the form open with its grids and Data_ShopDetail intact.
                    e.Cancel = true;
                }
            }

            // 保存フラグ（終了時保存したらダイアログの戻り値変える）
            if ((SaveFlag))
            {
                // The caller sees DialogResult.Yes when at least one save succeeded during this
                // session.
                DialogResult = System.Windows.Forms.DialogResult.Yes;
            }
        }

        // ---------------------------------------- ボタンクリック ----------------------------------------

        // Handles btnUpShop.Click, btnUpShopDetail.Click
        private void btnUp_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                // Shared by btnUpShop and btnUpShopDetail. The sender's Name is read through late
                // binding and compared to both button names to choose the grid to act on.
                FarPoint.Win.Spread.RalraNo argsprSubject = null;

                switch (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null))
                {
                    case var @case when Operators.ConditionalCompareObjectEqual(@case, (btnUpShop.Name), false):
                        {
                            argsprSubject = sprShop;
                            break;
                        }
                    case var case1 when Operators.ConditionalCompareObjectEqual(case1, (btnUpShopDetail.Name), false):
                        {
                            argsprSubject = sprShopDetail;
                            break;
                        }
                }

                // From here on, every step works on whichever grid was chosen above.
                sv = argsprSubject.ActiveSheet;

                // 選択行が1行目でなければ行入替
                {
                    var argspr = argsprSubject;
                    // The swap is guarded by Common.CanMoveUp, which is given the same grid.
                    if (Conversions.ToBoolean(Common.CanMoveUp(ref argspr)))
                    {
                        // SwapRange exchanges the active row with the row above across all
                        // columns, without copying styles. For example, active row 2 swaps
                        // contents with row 1.
                        sv.SwapRange(sv.ActiveRowIndex, 0, sv.ActiveRowIndex - 1, 0, 1, sv.Columns.Count, false);
                        var argspr1 = argsprSubject;
                        // The active cell follows the moved data to the row above; in the example
                        // it moves from row 2 to row 1.
                        SpreadUtil.SetActiveCell(ref argspr1, sv.ActiveRowIndex - 1, 0);
                        // The whole new active row is selected (column -1 with count -1 spans all
                        // columns), so GetSelections is non-empty for the button-state checks
                        // below.
                        sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
                        argsprSubject = argspr1;

                        // 行入替後の行番号設定
                        var argspr2 = argsprSubject;
                        // The order column is handed to Common.ReNumbering only after a swap
                        // happened, keeping 表示順 in step with the new row order.
                        Common.ReNumbering(ref argspr2, "表示順");
                        argsprSubject = argspr2;
                    }
                }

                // 行移動可
                switch (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null))
                {
                    case var case2 when Operators.ConditionalCompareObjectEqual(case2, (btnUpShop.Name), false):
                        {
                            // For the shop grid, the selection handler re-runs DispShopDetail for
                            // the moved shop and recomputes the button states. Shop order lives
                            // only in the grid and is read by SaveProc.
                            sprShop_SelectionChanged(argsprSubject, null); // スプレッドのデータ・リストが選択されているか
                            break;
                        }
                    case var case3 when Operators.ConditionalCompareObjectEqual(case3, (btnUpShopDetail.Name), false):
                        {
                            // For the detail grid, the button states are refreshed, and
                            // SetDataShopDetail copies the new row order into Data_ShopDetail.
                            // Without it, the move would be lost the next time the detail grid is
                            // rebuilt.
                            sprShopDetail_SelectionChanged(argsprSubject, null);
                            SetDataShopDetail(); // スプレッドのデータ・リストが選択されているか
                            break;
                        }
                }

                // ChangeFlag is set below even when CanMoveUp did not allow a swap.
                sv = null;

                // スプレッド変更フラグ
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                // If the sender matched neither button, the grid is null and the error is reported
                // here as a failed row move.
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        // Handles btnDownShop.Click, btnDownShopDetail.Click
        private void btnDown_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                FarPoint.Win.Spread.RalraNo argsprSubject = null;

                // Mirror of btnUp_Click for the two down buttons, chosen by the sender's Name in
                // the same way.
                switch (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null))
                {
                    case var @case when Operators.ConditionalCompareObjectEqual(@case, (btnDownShop.Name), false):
                        {
                            argsprSubject = sprShop;
                            break;
                        }
                    case var case1 when Operators.ConditionalCompareObjectEqual(case1, (btnDownShopDetail.Name), false):
                        {
                            argsprSubject = sprShopDetail;
                            break;
                        }
                }

                sv = argsprSubject.ActiveSheet;

                // 選択行が最終行でなければ行入替
                {
                    var argspr = argsprSubject;
                    // The swap is guarded by Common.CanMoveDown.
                    if (Conversions.ToBoolean(Common.CanMoveDown(ref argspr)))
                    {
                        // Swaps the active row with the row below across all columns; for example,
                        // active row 2 swaps with row 3.
                        sv.SwapRange(sv.ActiveRowIndex, 0, sv.ActiveRowIndex + 1, 0, 1, sv.Columns.Count, false);
                        var argspr1 = argsprSubject;
                        // The active cell moves down with the data; then the whole row is selected
                        // and the order column is renumbered, as in the up case.
                        SpreadUtil.SetActiveCell(ref argspr1, sv.ActiveRowIndex + 1, 0);
                        sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
                        argsprSubject = argspr1;

                        // 行入替後の行番号設定
                        var argspr2 = argsprSubject;
                        Common.ReNumbering(ref argspr2, "表示順");
                        argsprSubject = argspr2;
                    }
                }

                // スプレッドのデータ・リストが選択されているか
                switch (NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null))
                {
                    case var case2 when Operators.ConditionalCompareObjectEqual(case2, (btnDownShop.Name), false):
                        {
                            sprShop_SelectionChanged(argsprSubject, null);
                            break;
                        }
                    case var case3 when Operators.ConditionalCompareObjectEqual(case3, (btnDownShopDetail.Name), false):
                        {
                            // Detail moves must be synchronised into Data_ShopDetail by
                            // SetDataShopDetail, just as in btnUp_Click.
                            sprShopDetail_SelectionChanged(argsprSubject, null);
                            SetDataShopDetail();
                            break;
                        }
                }

                sv = null;

                // スプレッド変更フラグ
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "行移動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        // Handles btnAddShop.Click
        private void btnAddShop_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                sv = sprShop.ActiveSheet;
                // The shop entry dialog is created, set up by SetForm, owned by this form and
                // opened modally. Only DialogResult.Yes applies its input.
                frmMstShop f = new frmMstShop();
                var argfrmProject = (BaseForm)f;
                f.SetForm();
                argfrmProject.Owner = this;
                // EditMode 0 opens the shared dialog for a new shop; btnEditShop_Click uses 1.
                f.EditMode = 0;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // The new row is appended at the end, so its index equals the old row count.
                    int new_row = sv.Rows.Count;
                    sv.Rows.Add(new_row, 1);
                    var argsv = sprShop;
                    SpreadUtil.SetRowHeight(ref argsv, new_row);// 行の高さ
                    sprShop = argsv;
                    var argsv1 = sprShop;
                    // The new code is one more than Common.GetMaxValue returns for the code
                    // column; for example, if it returns 7, the new shop gets 8.
                    sv.Cells[new_row, sv.Columns["購入先コード"].Index].Value = Common.GetMaxValue(ref argsv1, "購入先コード") + 1; // 購入先コード
                    sprShop = argsv1;
                    // The display order is the new row's 1-based position; with 3 existing rows,
                    // new_row is 3 and 表示順 is 4.
                    sv.Cells[new_row, sv.Columns["表示順"].Index].Value = new_row + 1;
                    sv.Cells[new_row, sv.Columns["購入先名"].Index].Value = f.txtShop.Text;
                    // The tax code and tax name come from sub-items 1 and 2 of the dialog's
                    // selected combo item.
                    sv.Cells[new_row, sv.Columns["デフォルト消費税コード"].Index].Value = RuntimeHelpers.GetObjectValue(f.cboTax.SelectedItem.SubItems[1].Value);
                    sv.Cells[new_row, sv.Columns["デフォルト消費税名"].Index].Value = RuntimeHelpers.GetObjectValue(f.cboTax.SelectedItem.SubItems[2].Value);

                    // スプレッド変更フラグ
                    ChangeFlag = true;
                }

                sv = null;
            }
            catch (Exception ex)
            {
                // Failures while opening the dialog or filling the row are logged and shown as a
                // launch failure.
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        // Handles btnEditShop.Click
        private void btnEditShop_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                // 購入先情報取得
                sv = sprShop.ActiveSheet;
                frmMstShop f = new frmMstShop();
                var argfrmProject = (BaseForm)f;
                f.SetForm();
                argfrmProject.Owner = this;
                // EditMode 1 opens the dialog as an edit. On Yes, only the name and tax columns of
                // the active row are overwritten; the code and display order stay as they are.
                f.EditMode = 1;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // The target is the shop grid's active row. The edit button is only enabled
                    // while a row is selected, and the grid allows a single selection.
                    sv.Cells[sv.ActiveRowIndex, sv.Columns["購入先名"].Index].Value = f.txtShop.Text;
                    sv.Cells[sv.ActiveRowIndex, sv.Columns["デフォルト消費税コード"].Index].Value = RuntimeHelpers.GetObjectValue(f.cboTax.SelectedItem.SubItems[1].Value);
                    sv.Cells[sv.ActiveRowIndex, sv.Columns["デフォルト消費税名"].Index].Value = RuntimeHelpers.GetObjectValue(f.cboTax.SelectedItem.SubItems[2].Value);

                    // スプレッド変更フラグ
                    ChangeFlag = true;
                }

                sv = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        // Handles btnDeleteShop.Click
        private void btnDeleteShop_Click(object sender, EventArgs e)
        {
            int iShop = 0;
            FarPoint.Win.Spread.SheetView sv;
            // 購入先IDを取ってくる
            try
            {
                sv = sprShop.ActiveSheet;
                // The shop code is read before the delete, because afterwards the active row
                // belongs to another shop or no longer exists.
                iShop = Conversions.ToInteger(sv.Cells[sv.ActiveRowIndex, sv.Columns["購入先コード"].Index].Value);

                // 選択行を削除
                var argspr = sprShop;
                // Common.SpreadDeleteSelectRows is handed the order column together with the grid
                // for the delete.
                Common.SpreadDeleteSelectRows(ref argspr, "表示順");
                sprShop = argspr;

                // 行削除後選択
                if (sv.Rows.Count > 0)
                {
                    var argspr1 = sprShop;
                    // When rows remain, the active row is selected again, so the button states and
                    // DispShopDetail have a selected shop to work with.
                    SpreadUtil.SetActiveCell(ref argspr1, sv.ActiveRowIndex, 0);
                    sprShop = argspr1;
                    // Selecting the whole active row makes GetSelections non-empty for
                    // sprShop_SelectionChanged.
                    sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
                }


                // ボタン状態設定
                sprShop_SelectionChanged(sprShop, null);

                // 購入先詳細削除
                for (int i = Data_ShopDetail.Count - 1; i >= 0; i -= 1)
                {
                    // All of the deleted shop's detail records are removed from the list, so
                    // SaveProc no longer includes them. This runs after DispShopDetail has shown
                    // the new active shop, whose code differs.
                    if (Data_ShopDetail[i].C01_購入先コード == iShop)
                        Data_ShopDetail.RemoveAt(i);
                }

                // スプレッド変更フラグ
                ChangeFlag = true;

                sv = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "削除");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "削除");
            }
        }

        // Handles btnAddShopDetail.Click
        private void btnAddShopDetail_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                sv = sprShopDetail.ActiveSheet;

                frmMstShopDetail f = new frmMstShopDetail();
                var argfrmProject = (BaseForm)f;
                f.SetForm();
                argfrmProject.Owner = this;

                // EditMode 0 opens the detail dialog for a new entry. This button is enabled only
                // while a shop is selected, because it follows btnEditShop's Enabled state.
                f.EditMode = 0;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    int new_row = sv.Rows.Count;
                    sv.Rows.Add(new_row, 1);
                    var argsv = sprShopDetail;
                    SpreadUtil.SetRowHeight(ref argsv, new_row);// 行の高さ
                    sprShopDetail = argsv;
                    // The new detail takes the code of the active shop row, which is what
                    // DispShopDetail and SetDataShopDetail filter on.
                    sv.Cells[new_row, sv.Columns["購入先コード"].Index].Value = sprShop.ActiveSheet.Cells[sprShop.ActiveSheet.ActiveRowIndex, sprShop.ActiveSheet.Columns["購入先コード"].Index].Value; // 購入先コード
                    var argsv1 = sprShopDetail;
                    // The detail code is one more than Common.GetMaxValue returns for the detail
                    // grid, which holds only the selected shop's rows. For example, if it returns
                    // 2, the new detail code is 3.
                    sv.Cells[new_row, sv.Columns["購入先詳細コード"].Index].Value = Common.GetMaxValue(ref argsv1, "購入先詳細コード") + 1; // 購入先詳細コード
                    sprShopDetail = argsv1;
                    // The display order is the 1-based position of the new row in the detail grid.
                    sv.Cells[new_row, sv.Columns["表示順"].Index].Value = new_row + 1;
                    sv.Cells[new_row, sv.Columns["購入先詳細名"].Index].Value = f.txtShopDetail.Text;

                    // The new row exists only in the grid until SetDataShopDetail copies the grid
                    // into Data_ShopDetail.
                    SetDataShopDetail();

                    // スプレッド変更フラグ
                    ChangeFlag = true;
                }

                sv = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        // Handles btnEditShopDetail.Click
        private void btnEditShopDetail_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;

            try
            {
                sv = sprShopDetail.ActiveSheet;

                frmMstShopDetail f = new frmMstShopDetail();
                var argfrmProject = (BaseForm)f;
                f.SetForm();
                argfrmProject.Owner = this;
                f.EditMode = 1;

                if (f.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // Only the detail name of the active row is changed; the codes and order stay
                    // the same.
                    sv.Cells[sv.ActiveRowIndex, sv.Columns["購入先詳細名"].Index].Value = f.txtShopDetail.Text;

                    // The list is resynchronised so that the edited name is saved and survives a
                    // detail grid rebuild.
                    SetDataShopDetail();

                    // スプレッド変更フラグ
                    ChangeFlag = true;
                }

                sv = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "起動");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        // Handles btnDeleteShopDetail.Click
        private void btnDeleteShopDetail_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sv;
            FarPoint.Win.Spread.RalraNo argspr1 = null;
            try
            {
                sv = sprShopDetail.ActiveSheet;

                // 選択行を削除
                var argspr = sprShopDetail;
                // Deletes the selected detail row, passing the order column as in the shop delete.
                Common.SpreadDeleteSelectRows(ref argspr, "表示順");
                sprShopDetail = argspr;

                // 行削除後選択
                if (sv.Rows.Count > 0)
                {
                    argspr1 = sprShopDetail;
                    // When rows remain, the active row is selected again, so the button states
                    // reflect a real selection.
                    SpreadUtil.SetActiveCell(ref argspr1, sv.ActiveRowIndex, 0);
                    sprShopDetail = argspr1;
                    sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
                }


                // ボタン状態設定
                sprShopDetail_SelectionChanged(sprShopDetail, null);

                // Rewriting the list from the grid drops the deleted row's record for this shop.
                SetDataShopDetail();

                // スプレッド変更フラグ
                ChangeFlag = true;

                sv = null;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("{0}に失敗しました。", "削除");
                Logger.WriteLog(ex.Message);
                MessageBx.ShowExclamation("{0}に失敗しました。", "削除");
            }
        }

        // Handles btnSave.Click
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Saving does not close the form; SaveProc reports success or failure in a message
            // box.
            SaveProc();
        }

        // Handles btnClose.Click
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Close raises Form_Closing, which prompts when ChangeFlag is set.
            Close();
        }

        // ---------------------------------------- ボタンイベント ----------------------------------------

        // 購入先-修正
        // Handles btnEditShop.EnabledChanged
        private void btnEditShop_EnabledChanged(object sender, EventArgs e)
        {
            // The sender's Enabled value is read through late binding and copied to
            // btnAddShopDetail. Every change to btnEditShop.Enabled, including from CreateSpread
            // and sprShop_SelectionChanged, updates the add-detail button.
            btnAddShopDetail.Enabled = Conversions.ToBoolean(NewLateBinding.LateGet(sender, null, "Enabled", new object[] { }, null, null, null));
        }

        // Handles sprShop.SelectionChanged
        private void sprShop_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            // The detail grid is rebuilt first, so it always belongs to the shop row that is now
            // selected. The button states are computed afterwards.
            DispShopDetail();

            FarPoint.Win.Spread.SheetView sv = sprShop.ActiveSheet;
            // With single-select mode, a non-empty selection means exactly one shop row is
            // selected.
            btnEditShop.Enabled = sv.GetSelections().Count() > 0;
            btnDeleteShop.Enabled = sv.GetSelections().Count() > 0;
            {
                var argspr = sprShop;
                // Up needs both a selection and Common.CanMoveUp's result; the two are combined by
                // Operators.AndObject and converted to bool. The grid is assigned back through the
                // setter after the ref call.
                btnUpShop.Enabled = Conversions.ToBoolean(Operators.AndObject(sv.GetSelections().Count() > 0, Common.CanMoveUp(ref argspr)));
                sprShop = argspr;
            }

            {
                var argspr1 = sprShop;
                btnDownShop.Enabled = Conversions.ToBoolean(Operators.AndObject(sv.GetSelections().Count() > 0, Common.CanMoveDown(ref argspr1)));
                sprShop = argspr1;
            }
            sv = null;
        }

        // Handles sprShopDetail.SelectionChanged
        private void sprShopDetail_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            // ボタン状態設定
            FarPoint.Win.Spread.SheetView sv = sprShopDetail.ActiveSheet;

            // Only the button states are updated; the detail data is not touched here. Up and down
            // use the same selection-plus-helper checks as the shop grid.
            btnEditShopDetail.Enabled = sv.GetSelections().Count() > 0;
            btnDeleteShopDetail.Enabled = sv.GetSelections().Count() > 0;
            {
                var argspr = sprShopDetail;
                btnUpShopDetail.Enabled = Conversions.ToBoolean(Operators.AndObject(sv.GetSelections().Count() > 0, Common.CanMoveUp(ref argspr)));
                sprShopDetail = argspr;
            }

            {
                var argspr1 = sprShopDetail;
                btnDownShopDetail.Enabled = Conversions.ToBoolean(Operators.AndObject(sv.GetSelections().Count() > 0, Common.CanMoveDown(ref argspr1)));
                sprShopDetail = argspr1;
            }
            sv = null;
        }

        // ---------------------------------------- スプレッドイベント ----------------------------------------

        // Handles sprShop.CellDoubleClick
        private void sprShop_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Double-clicks on headers or with other mouse buttons are ignored. A left
            // double-click on a data cell runs the edit button's click.
            if (e.ColumnHeader == false & e.RowHeader == false & e.Button == System.Windows.Forms.MouseButtons.Left) // 修正ボタン実行
            {
                btnEditShop.PerformClick();
            }
        }

        // Handles sprShopDetail.CellDoubleClick
        private void sprShopDetail_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
            // Same filter as the shop grid; a left double-click on a data cell runs the detail
            // edit.
            if (e.ColumnHeader == false & e.RowHeader == false & e.Button == System.Windows.Forms.MouseButtons.Left) // 修正ボタン実行
            {
                btnEditShopDetail.PerformClick();
            }
        }
    }
}
