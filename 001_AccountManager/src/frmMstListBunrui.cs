/*
 * Shows a three-level category master (大分類, 中分類, 小分類) in three grids and lets the user add,
 * rename, delete and reorder rows before writing everything back in one save. The top-level rows
 * live only in their grid, while all middle and small rows are held in two in-memory lists, and
 * each lower grid shows just the slice that matches the current selection above it. Every edit to
 * a lower grid is copied back into its list by SetData so the slice survives when the selection
 * changes. Selection changes cascade downward through DispChuBunrui and DispShoBunrui and
 * re-evaluate the button states. SaveProc builds the arrays from the top grid and the two lists
 * and hands them to DatabaseAccess in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
	/// <summary>
	/// 分類（大分類・中分類・小分類）の一覧と設定。上位分類を選ぶと下位分類を表示し、
	/// 追加・修正は分類の入力画面（frmMstBunrui）で行います。保存までの変更はメモリに持ちます。
	/// </summary>
	[DesignerGenerated]
	public class frmMstListBunrui : BaseForm
	{
		/// <summary>
		/// Handlers and flags are set before InitializeComponent; Form_Load later fills the grids,
		/// so nothing here touches data.
		/// </summary>
		public frmMstListBunrui()
		{
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
			ChangeFlag = false;
			SaveFlag = false;

			// この呼び出しはデザイナーで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// Releases the designer container, then always lets the base form dispose even if that
		/// throws.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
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

		//Windows フォーム デザイナーで必要です。
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			FarPoint.Win.Spread.CellType.NumberCellType sprDaiBunrui_Sheet10CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDaiBunrui_Sheet11CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDaiBunrui_Sheet12CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprChuBunrui_Sheet10CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprChuBunrui_Sheet11CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprChuBunrui_Sheet12CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprChuBunrui_Sheet13CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprShoBunrui_Sheet10CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprShoBunrui_Sheet11CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprShoBunrui_Sheet12CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprShoBunrui_Sheet13CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprShoBunrui_Sheet14CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstListBunrui));
			this.sprDaiBunrui = new FarPoint.Win.Spread.RalraNo();
			this.sprDaiBunrui_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.btnUpDaiBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDownDaiBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnAddDaiBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnEditDaiBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeleteDaiBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.sprChuBunrui = new FarPoint.Win.Spread.RalraNo();
			this.sprChuBunrui_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.btnUpChuBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDownChuBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnAddChuBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnEditChuBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeleteChuBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.sprShoBunrui = new FarPoint.Win.Spread.RalraNo();
			this.sprShoBunrui_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.btnUpShoBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDownShoBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnAddShoBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnEditShoBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeleteShoBunrui = new GrapeCity.Win.Buttons.GcButton();
			this.btnSave = new GrapeCity.Win.Buttons.GcButton();
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.ssMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sprDaiBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDaiBunrui_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprChuBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprChuBunrui_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprShoBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprShoBunrui_Sheet1)).BeginInit();
			this.SuspendLayout();
			// 
			// sprDaiBunrui
			// 
			this.sprDaiBunrui.AccessibleDescription = "sprDaiBunrui, Sheet1, Row 0, Column 0, ";
			this.sprDaiBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sprDaiBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprDaiBunrui.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprDaiBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.sprDaiBunrui.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sprDaiBunrui.Location = new System.Drawing.Point(12, 12);
			this.sprDaiBunrui.Name = "sprDaiBunrui";
			this.sprDaiBunrui.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprDaiBunrui.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprDaiBunrui_Sheet1});
			this.sprDaiBunrui.Size = new System.Drawing.Size(250, 448);
			this.sprDaiBunrui.TabIndex = 0;
			this.sprDaiBunrui.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			// 
			// sprDaiBunrui_Sheet1
			// 
			this.sprDaiBunrui_Sheet1.Reset();
			this.sprDaiBunrui_Sheet1.SheetName = "Sheet1";
			this.sprDaiBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprDaiBunrui_Sheet1.ColumnCount = 3;
			this.sprDaiBunrui_Sheet1.RowCount = 1;
			this.sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
			this.sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "表示順";
			this.sprDaiBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "大分類名";
			sprDaiBunrui_Sheet10CellType.DecimalPlaces = 0;
			sprDaiBunrui_Sheet10CellType.MinimumValue = 0;
			this.sprDaiBunrui_Sheet1.Columns.Get(0).CellType = sprDaiBunrui_Sheet10CellType;
			this.sprDaiBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
			this.sprDaiBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
			this.sprDaiBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDaiBunrui_Sheet1.Columns.Get(0).Width = 100F;
			sprDaiBunrui_Sheet11CellType.DecimalPlaces = 0;
			sprDaiBunrui_Sheet11CellType.MinimumValue = 0;
			this.sprDaiBunrui_Sheet1.Columns.Get(1).CellType = sprDaiBunrui_Sheet11CellType;
			this.sprDaiBunrui_Sheet1.Columns.Get(1).Label = "表示順";
			this.sprDaiBunrui_Sheet1.Columns.Get(1).Tag = "表示順";
			this.sprDaiBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDaiBunrui_Sheet1.Columns.Get(1).Width = 100F;
			this.sprDaiBunrui_Sheet1.Columns.Get(2).CellType = sprDaiBunrui_Sheet12CellType;
			this.sprDaiBunrui_Sheet1.Columns.Get(2).Label = "大分類名";
			this.sprDaiBunrui_Sheet1.Columns.Get(2).Tag = "大分類名";
			this.sprDaiBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDaiBunrui_Sheet1.Columns.Get(2).Width = 200F;
			this.sprDaiBunrui_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprDaiBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprDaiBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprDaiBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// btnUpDaiBunrui
			// 
			this.btnUpDaiBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUpDaiBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUpDaiBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUpDaiBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnUpDaiBunrui.Location = new System.Drawing.Point(265, 12);
			this.btnUpDaiBunrui.Name = "btnUpDaiBunrui";
			this.btnUpDaiBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnUpDaiBunrui.TabIndex = 1;
			this.btnUpDaiBunrui.Text = "▲";
			this.btnUpDaiBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDownDaiBunrui
			// 
			this.btnDownDaiBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDownDaiBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDownDaiBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDownDaiBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnDownDaiBunrui.Location = new System.Drawing.Point(265, 50);
			this.btnDownDaiBunrui.Name = "btnDownDaiBunrui";
			this.btnDownDaiBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnDownDaiBunrui.TabIndex = 2;
			this.btnDownDaiBunrui.Text = "▼";
			this.btnDownDaiBunrui.UseVisualStyleBackColor = false;
			// 
			// btnAddDaiBunrui
			// 
			this.btnAddDaiBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAddDaiBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddDaiBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddDaiBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddDaiBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnAddDaiBunrui.Location = new System.Drawing.Point(12, 466);
			this.btnAddDaiBunrui.Name = "btnAddDaiBunrui";
			this.btnAddDaiBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnAddDaiBunrui.TabIndex = 3;
			this.btnAddDaiBunrui.Text = "新規追加";
			this.btnAddDaiBunrui.UseVisualStyleBackColor = false;
			// 
			// btnEditDaiBunrui
			// 
			this.btnEditDaiBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnEditDaiBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditDaiBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditDaiBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditDaiBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnEditDaiBunrui.Location = new System.Drawing.Point(98, 466);
			this.btnEditDaiBunrui.Name = "btnEditDaiBunrui";
			this.btnEditDaiBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnEditDaiBunrui.TabIndex = 4;
			this.btnEditDaiBunrui.Text = "修正";
			this.btnEditDaiBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDeleteDaiBunrui
			// 
			this.btnDeleteDaiBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteDaiBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeleteDaiBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeleteDaiBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeleteDaiBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnDeleteDaiBunrui.Location = new System.Drawing.Point(184, 466);
			this.btnDeleteDaiBunrui.Name = "btnDeleteDaiBunrui";
			this.btnDeleteDaiBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnDeleteDaiBunrui.TabIndex = 5;
			this.btnDeleteDaiBunrui.Text = "削除";
			this.btnDeleteDaiBunrui.UseVisualStyleBackColor = false;
			// 
			// sprChuBunrui
			// 
			this.sprChuBunrui.AccessibleDescription = "sprChuBunrui, Sheet1, Row 0, Column 0, ";
			this.sprChuBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sprChuBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprChuBunrui.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprChuBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.sprChuBunrui.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sprChuBunrui.Location = new System.Drawing.Point(312, 12);
			this.sprChuBunrui.Name = "sprChuBunrui";
			this.sprChuBunrui.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprChuBunrui.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprChuBunrui_Sheet1});
			this.sprChuBunrui.Size = new System.Drawing.Size(250, 448);
			this.sprChuBunrui.TabIndex = 6;
			this.sprChuBunrui.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			// 
			// sprChuBunrui_Sheet1
			// 
			this.sprChuBunrui_Sheet1.Reset();
			this.sprChuBunrui_Sheet1.SheetName = "Sheet1";
			this.sprChuBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprChuBunrui_Sheet1.ColumnCount = 4;
			this.sprChuBunrui_Sheet1.RowCount = 1;
			this.sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
			this.sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "中分類コード";
			this.sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "表示順";
			this.sprChuBunrui_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "中分類名";
			sprChuBunrui_Sheet10CellType.DecimalPlaces = 0;
			sprChuBunrui_Sheet10CellType.MinimumValue = 0;
			this.sprChuBunrui_Sheet1.Columns.Get(0).CellType = sprChuBunrui_Sheet10CellType;
			this.sprChuBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
			this.sprChuBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
			this.sprChuBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprChuBunrui_Sheet1.Columns.Get(0).Width = 100F;
			sprChuBunrui_Sheet11CellType.DecimalPlaces = 0;
			sprChuBunrui_Sheet11CellType.MinimumValue = 0;
			this.sprChuBunrui_Sheet1.Columns.Get(1).CellType = sprChuBunrui_Sheet11CellType;
			this.sprChuBunrui_Sheet1.Columns.Get(1).Label = "中分類コード";
			this.sprChuBunrui_Sheet1.Columns.Get(1).Tag = "中分類コード";
			this.sprChuBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprChuBunrui_Sheet1.Columns.Get(1).Width = 100F;
			sprChuBunrui_Sheet12CellType.DecimalPlaces = 0;
			sprChuBunrui_Sheet12CellType.MinimumValue = 0;
			this.sprChuBunrui_Sheet1.Columns.Get(2).CellType = sprChuBunrui_Sheet12CellType;
			this.sprChuBunrui_Sheet1.Columns.Get(2).Label = "表示順";
			this.sprChuBunrui_Sheet1.Columns.Get(2).Tag = "表示順";
			this.sprChuBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprChuBunrui_Sheet1.Columns.Get(2).Width = 100F;
			this.sprChuBunrui_Sheet1.Columns.Get(3).CellType = sprChuBunrui_Sheet13CellType;
			this.sprChuBunrui_Sheet1.Columns.Get(3).Label = "中分類名";
			this.sprChuBunrui_Sheet1.Columns.Get(3).Tag = "中分類名";
			this.sprChuBunrui_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprChuBunrui_Sheet1.Columns.Get(3).Width = 200F;
			this.sprChuBunrui_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprChuBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprChuBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprChuBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// btnUpChuBunrui
			// 
			this.btnUpChuBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUpChuBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUpChuBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUpChuBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnUpChuBunrui.Location = new System.Drawing.Point(565, 12);
			this.btnUpChuBunrui.Name = "btnUpChuBunrui";
			this.btnUpChuBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnUpChuBunrui.TabIndex = 7;
			this.btnUpChuBunrui.Text = "▲";
			this.btnUpChuBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDownChuBunrui
			// 
			this.btnDownChuBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDownChuBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDownChuBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDownChuBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnDownChuBunrui.Location = new System.Drawing.Point(565, 50);
			this.btnDownChuBunrui.Name = "btnDownChuBunrui";
			this.btnDownChuBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnDownChuBunrui.TabIndex = 8;
			this.btnDownChuBunrui.Text = "▼";
			this.btnDownChuBunrui.UseVisualStyleBackColor = false;
			// 
			// btnAddChuBunrui
			// 
			this.btnAddChuBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAddChuBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddChuBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddChuBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddChuBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnAddChuBunrui.Location = new System.Drawing.Point(312, 466);
			this.btnAddChuBunrui.Name = "btnAddChuBunrui";
			this.btnAddChuBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnAddChuBunrui.TabIndex = 9;
			this.btnAddChuBunrui.Text = "新規追加";
			this.btnAddChuBunrui.UseVisualStyleBackColor = false;
			// 
			// btnEditChuBunrui
			// 
			this.btnEditChuBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnEditChuBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditChuBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditChuBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditChuBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnEditChuBunrui.Location = new System.Drawing.Point(398, 466);
			this.btnEditChuBunrui.Name = "btnEditChuBunrui";
			this.btnEditChuBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnEditChuBunrui.TabIndex = 10;
			this.btnEditChuBunrui.Text = "修正";
			this.btnEditChuBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDeleteChuBunrui
			// 
			this.btnDeleteChuBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteChuBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeleteChuBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeleteChuBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeleteChuBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnDeleteChuBunrui.Location = new System.Drawing.Point(484, 466);
			this.btnDeleteChuBunrui.Name = "btnDeleteChuBunrui";
			this.btnDeleteChuBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnDeleteChuBunrui.TabIndex = 11;
			this.btnDeleteChuBunrui.Text = "削除";
			this.btnDeleteChuBunrui.UseVisualStyleBackColor = false;
			// 
			// sprShoBunrui
			// 
			this.sprShoBunrui.AccessibleDescription = "sprShoBunrui, Sheet1, Row 0, Column 0, ";
			this.sprShoBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sprShoBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprShoBunrui.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprShoBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.sprShoBunrui.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sprShoBunrui.Location = new System.Drawing.Point(612, 12);
			this.sprShoBunrui.Name = "sprShoBunrui";
			this.sprShoBunrui.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprShoBunrui.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprShoBunrui_Sheet1});
			this.sprShoBunrui.Size = new System.Drawing.Size(250, 448);
			this.sprShoBunrui.TabIndex = 12;
			this.sprShoBunrui.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			// 
			// sprShoBunrui_Sheet1
			// 
			this.sprShoBunrui_Sheet1.Reset();
			this.sprShoBunrui_Sheet1.SheetName = "Sheet1";
			this.sprShoBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprShoBunrui_Sheet1.ColumnCount = 5;
			this.sprShoBunrui_Sheet1.RowCount = 1;
			this.sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "大分類コード";
			this.sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "中分類コード";
			this.sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "小分類コード";
			this.sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "表示順";
			this.sprShoBunrui_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "小分類名";
			sprShoBunrui_Sheet10CellType.DecimalPlaces = 0;
			sprShoBunrui_Sheet10CellType.MinimumValue = 0;
			this.sprShoBunrui_Sheet1.Columns.Get(0).CellType = sprShoBunrui_Sheet10CellType;
			this.sprShoBunrui_Sheet1.Columns.Get(0).Label = "大分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(0).Tag = "大分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprShoBunrui_Sheet1.Columns.Get(0).Width = 100F;
			sprShoBunrui_Sheet11CellType.DecimalPlaces = 0;
			sprShoBunrui_Sheet11CellType.MinimumValue = 0;
			this.sprShoBunrui_Sheet1.Columns.Get(1).CellType = sprShoBunrui_Sheet11CellType;
			this.sprShoBunrui_Sheet1.Columns.Get(1).Label = "中分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(1).Tag = "中分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprShoBunrui_Sheet1.Columns.Get(1).Width = 100F;
			sprShoBunrui_Sheet12CellType.DecimalPlaces = 0;
			sprShoBunrui_Sheet12CellType.MinimumValue = 0;
			this.sprShoBunrui_Sheet1.Columns.Get(2).CellType = sprShoBunrui_Sheet12CellType;
			this.sprShoBunrui_Sheet1.Columns.Get(2).Label = "小分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(2).Tag = "小分類コード";
			this.sprShoBunrui_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprShoBunrui_Sheet1.Columns.Get(2).Width = 100F;
			sprShoBunrui_Sheet13CellType.DecimalPlaces = 0;
			sprShoBunrui_Sheet13CellType.MinimumValue = 0;
			this.sprShoBunrui_Sheet1.Columns.Get(3).CellType = sprShoBunrui_Sheet13CellType;
			this.sprShoBunrui_Sheet1.Columns.Get(3).Label = "表示順";
			this.sprShoBunrui_Sheet1.Columns.Get(3).Tag = "表示順";
			this.sprShoBunrui_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprShoBunrui_Sheet1.Columns.Get(3).Width = 100F;
			this.sprShoBunrui_Sheet1.Columns.Get(4).CellType = sprShoBunrui_Sheet14CellType;
			this.sprShoBunrui_Sheet1.Columns.Get(4).Label = "小分類名";
			this.sprShoBunrui_Sheet1.Columns.Get(4).Tag = "小分類名";
			this.sprShoBunrui_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprShoBunrui_Sheet1.Columns.Get(4).Width = 200F;
			this.sprShoBunrui_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprShoBunrui_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprShoBunrui_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprShoBunrui_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// btnUpShoBunrui
			// 
			this.btnUpShoBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUpShoBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUpShoBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUpShoBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnUpShoBunrui.Location = new System.Drawing.Point(865, 12);
			this.btnUpShoBunrui.Name = "btnUpShoBunrui";
			this.btnUpShoBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnUpShoBunrui.TabIndex = 13;
			this.btnUpShoBunrui.Text = "▲";
			this.btnUpShoBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDownShoBunrui
			// 
			this.btnDownShoBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDownShoBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDownShoBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDownShoBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnDownShoBunrui.Location = new System.Drawing.Point(865, 50);
			this.btnDownShoBunrui.Name = "btnDownShoBunrui";
			this.btnDownShoBunrui.Size = new System.Drawing.Size(24, 32);
			this.btnDownShoBunrui.TabIndex = 14;
			this.btnDownShoBunrui.Text = "▼";
			this.btnDownShoBunrui.UseVisualStyleBackColor = false;
			// 
			// btnAddShoBunrui
			// 
			this.btnAddShoBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAddShoBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddShoBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddShoBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddShoBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnAddShoBunrui.Location = new System.Drawing.Point(612, 466);
			this.btnAddShoBunrui.Name = "btnAddShoBunrui";
			this.btnAddShoBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnAddShoBunrui.TabIndex = 15;
			this.btnAddShoBunrui.Text = "新規追加";
			this.btnAddShoBunrui.UseVisualStyleBackColor = false;
			// 
			// btnEditShoBunrui
			// 
			this.btnEditShoBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnEditShoBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditShoBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditShoBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditShoBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnEditShoBunrui.Location = new System.Drawing.Point(698, 466);
			this.btnEditShoBunrui.Name = "btnEditShoBunrui";
			this.btnEditShoBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnEditShoBunrui.TabIndex = 16;
			this.btnEditShoBunrui.Text = "修正";
			this.btnEditShoBunrui.UseVisualStyleBackColor = false;
			// 
			// btnDeleteShoBunrui
			// 
			this.btnDeleteShoBunrui.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteShoBunrui.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeleteShoBunrui.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeleteShoBunrui.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeleteShoBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnDeleteShoBunrui.Location = new System.Drawing.Point(784, 466);
			this.btnDeleteShoBunrui.Name = "btnDeleteShoBunrui";
			this.btnDeleteShoBunrui.Size = new System.Drawing.Size(80, 26);
			this.btnDeleteShoBunrui.TabIndex = 17;
			this.btnDeleteShoBunrui.Text = "削除";
			this.btnDeleteShoBunrui.UseVisualStyleBackColor = false;
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnSave.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnSave.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnSave.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnSave.Location = new System.Drawing.Point(682, 506);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(100, 32);
			this.btnSave.TabIndex = 18;
			this.btnSave.Text = "保存 (F10)";
			this.btnSave.UseVisualStyleBackColor = false;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnClose.Location = new System.Drawing.Point(788, 506);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(100, 32);
			this.btnClose.TabIndex = 19;
			this.btnClose.Text = "終了 (F12)";
			this.btnClose.UseVisualStyleBackColor = false;
			// 
			// ssMain
			// 
			this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMain});
			this.ssMain.Location = new System.Drawing.Point(0, 544);
			this.ssMain.Name = "ssMain";
			this.ssMain.Size = new System.Drawing.Size(900, 22);
			this.ssMain.TabIndex = 99;
			this.ssMain.Text = "StatusStrip1";
			// 
			// tssMain
			// 
			this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tssMain.Name = "tssMain";
			this.tssMain.Size = new System.Drawing.Size(885, 17);
			this.tssMain.Spring = true;
			this.tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmMstListBunrui
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(900, 566);
			this.Controls.Add(this.sprDaiBunrui);
			this.Controls.Add(this.btnUpDaiBunrui);
			this.Controls.Add(this.btnDownDaiBunrui);
			this.Controls.Add(this.btnAddDaiBunrui);
			this.Controls.Add(this.btnEditDaiBunrui);
			this.Controls.Add(this.btnDeleteDaiBunrui);
			this.Controls.Add(this.sprChuBunrui);
			this.Controls.Add(this.btnUpChuBunrui);
			this.Controls.Add(this.btnDownChuBunrui);
			this.Controls.Add(this.btnAddChuBunrui);
			this.Controls.Add(this.btnEditChuBunrui);
			this.Controls.Add(this.btnDeleteChuBunrui);
			this.Controls.Add(this.sprShoBunrui);
			this.Controls.Add(this.btnUpShoBunrui);
			this.Controls.Add(this.btnDownShoBunrui);
			this.Controls.Add(this.btnAddShoBunrui);
			this.Controls.Add(this.btnEditShoBunrui);
			this.Controls.Add(this.btnDeleteShoBunrui);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmMstListBunrui";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "分類設定";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sprDaiBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDaiBunrui_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprChuBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprChuBunrui_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprShoBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprShoBunrui_Sheet1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.btnUpDaiBunrui.Click += new System.EventHandler(this.btnUp_Click);
			this.btnDownDaiBunrui.Click += new System.EventHandler(this.btnDown_Click);
			this.btnAddDaiBunrui.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnEditDaiBunrui.Click += new System.EventHandler(this.btnEdit_Click);
			this.btnDeleteDaiBunrui.Click += new System.EventHandler(this.btnDelete_Click);
			this.sprDaiBunrui.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.spr_SelectionChanged);
			this.sprDaiBunrui.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spr_CellDoubleClick);
			this.btnUpChuBunrui.Click += new System.EventHandler(this.btnUp_Click);
			this.btnDownChuBunrui.Click += new System.EventHandler(this.btnDown_Click);
			this.btnAddChuBunrui.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnEditChuBunrui.Click += new System.EventHandler(this.btnEdit_Click);
			this.btnDeleteChuBunrui.Click += new System.EventHandler(this.btnDelete_Click);
			this.sprChuBunrui.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.spr_SelectionChanged);
			this.sprChuBunrui.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spr_CellDoubleClick);
			this.btnUpShoBunrui.Click += new System.EventHandler(this.btnUp_Click);
			this.btnDownShoBunrui.Click += new System.EventHandler(this.btnDown_Click);
			this.btnAddShoBunrui.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnEditShoBunrui.Click += new System.EventHandler(this.btnEdit_Click);
			this.btnDeleteShoBunrui.Click += new System.EventHandler(this.btnDelete_Click);
			this.sprShoBunrui.SelectionChanged += new FarPoint.Win.Spread.SelectionChangedEventHandler(this.spr_SelectionChanged);
			this.sprShoBunrui.CellDoubleClick += new FarPoint.Win.Spread.CellClickEventHandler(this.spr_CellDoubleClick);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
		}

		internal FarPoint.Win.Spread.RalraNo sprDaiBunrui;
		internal FarPoint.Win.Spread.SheetView sprDaiBunrui_Sheet1;
		internal GrapeCity.Win.Buttons.GcButton btnUpDaiBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDownDaiBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnAddDaiBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnEditDaiBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDeleteDaiBunrui;
		internal FarPoint.Win.Spread.RalraNo sprChuBunrui;
		internal FarPoint.Win.Spread.SheetView sprChuBunrui_Sheet1;
		internal GrapeCity.Win.Buttons.GcButton btnUpChuBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDownChuBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnAddChuBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnEditChuBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDeleteChuBunrui;
		internal FarPoint.Win.Spread.RalraNo sprShoBunrui;
		internal FarPoint.Win.Spread.SheetView sprShoBunrui_Sheet1;
		internal GrapeCity.Win.Buttons.GcButton btnUpShoBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDownShoBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnAddShoBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnEditShoBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnDeleteShoBunrui;
		internal GrapeCity.Win.Buttons.GcButton btnSave;
		internal GrapeCity.Win.Buttons.GcButton btnClose;
		internal System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel tssMain;

		/// <summary>
		/// Full lists of every middle and small category across all parents, loaded in
		/// CreateSpread; the lower grids only show filtered copies, so these lists are what
		/// SaveProc writes.
		/// </summary>
		private List<DatabaseAccess.中分類マスタレイアウト> Data_ChuBunrui;
		private List<DatabaseAccess.小分類マスタレイアウト> Data_ShoBunrui;

		/// <summary>
		/// 一覧を変更したかどうか（閉じる時に確認する）
		/// </summary>
		private bool ChangeFlag { get; set; }

		/// <summary>
		/// 保存したかどうか（閉じる時に DialogResult.Yes を返す）
		/// </summary>
		private bool SaveFlag { get; set; }

		/// <summary>
		/// コードと表示順の列は保存と行移動で使うので、隠すだけにします。
		/// </summary>
		private void InitSpread()
		{
			// The column names used here and in every lookup below match the Label and Tag values
			// set in InitializeComponent, so renaming one side breaks all of them.
			try
			{
				FarPoint.Win.Spread.SheetView sv = sprDaiBunrui.ActiveSheet;
				sv.Columns["大分類コード"].Visible = false;
				sv.Columns["表示順"].Visible = false;

				sv = sprChuBunrui.ActiveSheet;
				sv.Columns["大分類コード"].Visible = false;
				sv.Columns["中分類コード"].Visible = false;
				sv.Columns["表示順"].Visible = false;

				sv = sprShoBunrui.ActiveSheet;
				sv.Columns["大分類コード"].Visible = false;
				sv.Columns["中分類コード"].Visible = false;
				sv.Columns["小分類コード"].Visible = false;
				sv.Columns["表示順"].Visible = false;
				sv = null;
			}
			catch (Exception ex)
			{
				Logger.WriteLog("リスト初期化に失敗しました。");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("リスト初期化に失敗しました。");
			}
		}

		/// <summary>
		/// 大分類を一覧に、中分類・小分類をメモリに読み込みます（未保存の変更は破棄）。
		/// 中分類・小分類の一覧には、選択中の上位分類のものだけを表示します。
		/// </summary>
		private void CreateSpread()
		{
			// Any unsaved grid or list edits are thrown away, because the lists are replaced with
			// fresh copies and ChangeFlag is reset.
			try
			{
				var DBAcc = new DatabaseAccess();

				FarPoint.Win.Spread.SheetView sv = sprDaiBunrui.ActiveSheet;
				sv.Rows.Clear();
				DBAcc.GetMstDaiBunrui("");
				sv.Rows.Count = DBAcc.Data_MstDaiBunrui.Count();
				for (int i = 0; i <= DBAcc.Data_MstDaiBunrui.Count() - 1; i++)
				{
					sv.Cells[i, sv.Columns["大分類コード"].Index].Value = DBAcc.Data_MstDaiBunrui[i].C01_大分類コード;
					sv.Cells[i, sv.Columns["表示順"].Index].Value = DBAcc.Data_MstDaiBunrui[i].C02_表示順;
					sv.Cells[i, sv.Columns["大分類名"].Index].Value = DBAcc.Data_MstDaiBunrui[i].C03_大分類名;
					// SetRowHeight takes the control by ref, so a local copy is passed and
					// assigned back; the same pattern recurs throughout.
					var argsv = sprDaiBunrui;
					SpreadUtil.SetRowHeight(ref argsv, i);
					sprDaiBunrui = argsv;
				}
				sv = null;

				DBAcc.GetMstChuBunrui("");
				// Copying into a new List lets rows be removed and appended without touching the
				// arrays held by DatabaseAccess.
				Data_ChuBunrui = new List<DatabaseAccess.中分類マスタレイアウト>(DBAcc.Data_MstChuBunrui);
				DBAcc.GetMstShoBunrui("");
				Data_ShoBunrui = new List<DatabaseAccess.小分類マスタレイアウト>(DBAcc.Data_MstShoBunrui);

				// Both lower grids start empty because no top row is selected yet; they fill once
				// a selection change reaches DispChuBunrui.
				sprChuBunrui.ActiveSheet.Rows.Clear();
				sprShoBunrui.ActiveSheet.Rows.Clear();
				SetButtons(sprDaiBunrui);
				SetButtons(sprChuBunrui);
				SetButtons(sprShoBunrui);
				ChangeFlag = false;
			}
			catch (Exception ex)
			{
				Logger.WriteLog("検索に失敗しました。");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("検索に失敗しました。");
			}
		}

		// 選択行のコード（選択がなければ 0）
		private static int SelectedCode(FarPoint.Win.Spread.RalraNo spr, string ColumnName)
		{
			// A code of 0 is the "nothing selected" signal used by every caller, so it also covers
			// an active row index that has fallen outside the grid after rows were cleared or
			// deleted.
			FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
			if (sv.GetSelections().Count() == 0 || sv.ActiveRowIndex < 0 || sv.ActiveRowIndex >= sv.Rows.Count)
			{
				return 0;
			}
			return Conversions.ToInteger(sv.Cells[sv.ActiveRowIndex, sv.Columns[ColumnName].Index].Value);
		}

		// 選択中の大分類の中分類を表示
		private void DispChuBunrui()
		{
			// Rows are appended in list order, so after SetDataChuBunrui has moved a parent's
			// entries to the end of the list, the grid still shows them in the order they were
			// written back.
			FarPoint.Win.Spread.SheetView sv = sprChuBunrui.ActiveSheet;
			sv.Rows.Clear();
			int dai = SelectedCode(sprDaiBunrui, "大分類コード");
			if (dai != 0)
			{
				foreach (var item in Data_ChuBunrui.Where(x => x.C01_大分類コード == dai))
				{
					int j = sv.Rows.Count;
					sv.Rows.Add(j, 1);
					sv.Cells[j, sv.Columns["大分類コード"].Index].Value = item.C01_大分類コード;
					sv.Cells[j, sv.Columns["中分類コード"].Index].Value = item.C02_中分類コード;
					sv.Cells[j, sv.Columns["表示順"].Index].Value = item.C03_表示順;
					sv.Cells[j, sv.Columns["中分類名"].Index].Value = item.C05_中分類名;
					var argsv = sprChuBunrui;
					SpreadUtil.SetRowHeight(ref argsv, j);
					sprChuBunrui = argsv;
				}
			}
			sv = null;
			SetButtons(sprChuBunrui);
			// Called last so the small grid is rebuilt against whatever middle row is selected
			// after the refill, or cleared when none is.
			DispShoBunrui();
		}

		// 選択中の中分類の小分類を表示
		private void DispShoBunrui()
		{
			FarPoint.Win.Spread.SheetView sv = sprShoBunrui.ActiveSheet;
			sv.Rows.Clear();
			int dai = SelectedCode(sprDaiBunrui, "大分類コード");
			int chu = SelectedCode(sprChuBunrui, "中分類コード");
			if (dai != 0 && chu != 0)
			{
				// Both parent codes are matched because middle codes come from a per-parent
				// maximum and can repeat under different top categories.
				foreach (var item in Data_ShoBunrui.Where(x => x.C01_大分類コード == dai && x.C02_中分類コード == chu))
				{
					int j = sv.Rows.Count;
					sv.Rows.Add(j, 1);
					sv.Cells[j, sv.Columns["大分類コード"].Index].Value = item.C01_大分類コード;
					sv.Cells[j, sv.Columns["中分類コード"].Index].Value = item.C02_中分類コード;
					sv.Cells[j, sv.Columns["小分類コード"].Index].Value = item.C03_小分類コード;
					sv.Cells[j, sv.Columns["表示順"].Index].Value = item.C04_表示順;
					sv.Cells[j, sv.Columns["小分類名"].Index].Value = item.C07_小分類名;
					var argsv = sprShoBunrui;
					SpreadUtil.SetRowHeight(ref argsv, j);
					sprShoBunrui = argsv;
				}
			}
			sv = null;
			SetButtons(sprShoBunrui);
		}

		// 中分類の一覧をメモリに戻す（選択中の大分類の分を入れ替え）
		private void SetDataChuBunrui()
		{
			int dai = SelectedCode(sprDaiBunrui, "大分類コード");
			if (dai == 0)
			{
				return;
			}
			// Replaces this parent's slice with the grid rows in grid order. Example: list
			// [dai1:A, dai1:B, dai2:C]; after B is moved up the grid reads B, A, and the list
			// becomes [dai2:C, dai1:B, dai1:A].
			Data_ChuBunrui.RemoveAll(x => x.C01_大分類コード == dai);
			FarPoint.Win.Spread.SheetView sv = sprChuBunrui.ActiveSheet;
			for (int i = 0; i <= sv.Rows.Count - 1; i++)
			{
				var item = default(DatabaseAccess.中分類マスタレイアウト);
				item.C01_大分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["大分類コード"].Index].Value);
				item.C02_中分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["中分類コード"].Index].Value);
				item.C03_表示順 = Conversions.ToInteger(sv.Cells[i, sv.Columns["表示順"].Index].Value);
				item.C05_中分類名 = Conversions.ToString(sv.Cells[i, sv.Columns["中分類名"].Index].Value);
				Data_ChuBunrui.Add(item);
			}
			sv = null;
		}

		// 小分類の一覧をメモリに戻す（選択中の大分類・中分類の分を入れ替え）
		private void SetDataShoBunrui()
		{
			int dai = SelectedCode(sprDaiBunrui, "大分類コード");
			int chu = SelectedCode(sprChuBunrui, "中分類コード");
			// Without both selections there is no slice to replace, so the list is left untouched.
			if (dai == 0 || chu == 0)
			{
				return;
			}
			Data_ShoBunrui.RemoveAll(x => x.C01_大分類コード == dai && x.C02_中分類コード == chu);
			FarPoint.Win.Spread.SheetView sv = sprShoBunrui.ActiveSheet;
			for (int i = 0; i <= sv.Rows.Count - 1; i++)
			{
				var item = default(DatabaseAccess.小分類マスタレイアウト);
				item.C01_大分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["大分類コード"].Index].Value);
				item.C02_中分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["中分類コード"].Index].Value);
				item.C03_小分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["小分類コード"].Index].Value);
				item.C04_表示順 = Conversions.ToInteger(sv.Cells[i, sv.Columns["表示順"].Index].Value);
				item.C07_小分類名 = Conversions.ToString(sv.Cells[i, sv.Columns["小分類名"].Index].Value);
				Data_ShoBunrui.Add(item);
			}
			sv = null;
		}

		// 一覧の内容をメモリに戻す
		private void SetData(FarPoint.Win.Spread.RalraNo spr)
		{
			// The top grid has no backing list, so it falls through; its rows are read directly
			// from the grid at save time.
			if (spr == sprChuBunrui)
			{
				SetDataChuBunrui();
			}
			else if (spr == sprShoBunrui)
			{
				SetDataShoBunrui();
			}
		}

		// 保存
		private void SaveProc()
		{
			try
			{
				var DBAcc = new DatabaseAccess();
				FarPoint.Win.Spread.SheetView sv = sprDaiBunrui.ActiveSheet;
				// The top-level array is rebuilt in current grid order, so a reorder is saved
				// through the 表示順 values written into the cells.
				DBAcc.Data_MstDaiBunrui = new DatabaseAccess.大分類マスタレイアウト[sv.Rows.Count];
				for (int i = 0; i <= sv.Rows.Count - 1; i++)
				{
					DBAcc.Data_MstDaiBunrui[i].C01_大分類コード = Conversions.ToInteger(sv.Cells[i, sv.Columns["大分類コード"].Index].Value);
					DBAcc.Data_MstDaiBunrui[i].C02_表示順 = Conversions.ToInteger(sv.Cells[i, sv.Columns["表示順"].Index].Value);
					DBAcc.Data_MstDaiBunrui[i].C03_大分類名 = Conversions.ToString(sv.Cells[i, sv.Columns["大分類名"].Index].Value);
				}
				sv = null;
				DBAcc.Data_MstChuBunrui = Data_ChuBunrui.ToArray();
				DBAcc.Data_MstShoBunrui = Data_ShoBunrui.ToArray();

				DBAcc.SetMstBunrui();

				// The flags change only after SetMstBunrui returns; on an exception both keep
				// their values and the close prompt still appears.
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

		// ボタンの状態（選択行があれば修正・削除・移動、上位分類が選ばれていれば追加）
		private void SetButtons(FarPoint.Win.Spread.RalraNo spr)
		{
			FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
			// Both a selection and at least one row are required, because GetSelections can still
			// report a range after the rows are cleared.
			bool selected = sv.GetSelections().Count() > 0 && sv.Rows.Count > 0;
			var argspr = spr;
			bool up = selected && Conversions.ToBoolean(Common.CanMoveUp(ref argspr));
			bool down = selected && Conversions.ToBoolean(Common.CanMoveDown(ref argspr));
			// The top-level add button is never disabled here, since a top category needs no
			// parent.
			if (spr == sprDaiBunrui)
			{
				btnEditDaiBunrui.Enabled = selected;
				btnDeleteDaiBunrui.Enabled = selected;
				btnUpDaiBunrui.Enabled = up;
				btnDownDaiBunrui.Enabled = down;
			}
			else if (spr == sprChuBunrui)
			{
				btnAddChuBunrui.Enabled = SelectedCode(sprDaiBunrui, "大分類コード") != 0;
				btnEditChuBunrui.Enabled = selected;
				btnDeleteChuBunrui.Enabled = selected;
				btnUpChuBunrui.Enabled = up;
				btnDownChuBunrui.Enabled = down;
			}
			else
			{
				// Checking only the middle code is enough, since the middle grid contains rows
				// only while a top row is selected.
				btnAddShoBunrui.Enabled = SelectedCode(sprChuBunrui, "中分類コード") != 0;
				btnEditShoBunrui.Enabled = selected;
				btnDeleteShoBunrui.Enabled = selected;
				btnUpShoBunrui.Enabled = up;
				btnDownShoBunrui.Enabled = down;
			}
			sv = null;
		}

		// ボタンに対応する一覧
		private FarPoint.Win.Spread.RalraNo SpreadOf(object sender)
		{
			// The button's Name is read by late binding, and the suffix picks the grid; any name
			// that ends in neither DaiBunrui nor ChuBunrui maps to the small grid.
			string name = Conversions.ToString(NewLateBinding.LateGet(sender, null, "Name", new object[] { }, null, null, null));
			if (name.EndsWith("DaiBunrui"))
			{
				return sprDaiBunrui;
			}
			if (name.EndsWith("ChuBunrui"))
			{
				return sprChuBunrui;
			}
			return sprShoBunrui;
		}

		// 分類名の列
		private string NameColumn(FarPoint.Win.Spread.RalraNo spr)
		{
			return spr == sprDaiBunrui ? "大分類名" : spr == sprChuBunrui ? "中分類名" : "小分類名";
		}

		// ---------------------------------------- イベント処理 ----------------------------------------

		private void Form_Load(object sender, EventArgs e)
		{
			// Row selectors are set before InitSpread hides columns and before CreateSpread loads
			// data, so the grids are configured before the first selection event fires.
			var argsv = sprDaiBunrui;
			Common.InitSpreadRowSelector(ref argsv, FarPoint.Win.Spread.OperationMode.SingleSelect);
			sprDaiBunrui = argsv;
			argsv = sprChuBunrui;
			Common.InitSpreadRowSelector(ref argsv, FarPoint.Win.Spread.OperationMode.SingleSelect);
			sprChuBunrui = argsv;
			argsv = sprShoBunrui;
			Common.InitSpreadRowSelector(ref argsv, FarPoint.Win.Spread.OperationMode.SingleSelect);
			sprShoBunrui = argsv;
			InitSpread();

			CreateSpread();
			ActiveControl = sprDaiBunrui;
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F10:
					{
						// Focus is moved and pending messages are pumped so the focus change takes
						// effect before the button's click handler runs.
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

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 未保存の変更
			if (ChangeFlag)
			{
				// Only an explicit No cancels closing; any other answer lets the form close and
				// discards the edits.
				if (MessageBx.ShowQuestion("データが変更されています。終了してもよろしいですか？") == DialogResult.No)
				{
					e.Cancel = true;
				}
			}

			// 保存していれば呼び出し元で分類を作り直す
			if (SaveFlag)
			{
				// Set whenever a save happened during this session, even if the user made further
				// unsaved edits afterwards.
				DialogResult = DialogResult.Yes;
			}
		}

		// 行を上へ
		private void btnUp_Click(object sender, EventArgs e)
		{
			MoveRow(SpreadOf(sender), -1);
		}

		// 行を下へ
		private void btnDown_Click(object sender, EventArgs e)
		{
			MoveRow(SpreadOf(sender), 1);
		}

		private void MoveRow(FarPoint.Win.Spread.RalraNo spr, int offset)
		{
			try
			{
				FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
				var argspr = spr;
				// CanMoveUp and CanMoveDown are checked again here because the buttons can be
				// triggered while their enabled state is out of date.
				bool canMove = offset < 0 ? Conversions.ToBoolean(Common.CanMoveUp(ref argspr)) : Conversions.ToBoolean(Common.CanMoveDown(ref argspr));
				if (canMove)
				{
					// Swaps the whole row, including hidden code columns, with its neighbour, so
					// each code stays with its name.
					sv.SwapRange(sv.ActiveRowIndex, 0, sv.ActiveRowIndex + offset, 0, 1, sv.Columns.Count, false);
					// ActiveRowIndex still holds the old row here, so adding offset lands on the
					// swapped row. Example: active row 2 with offset -1 swaps rows 2 and 1, and
					// the cursor moves to row 1.
					SpreadUtil.SetActiveCell(ref argspr, sv.ActiveRowIndex + offset, 0);
					// A column of -1 selects the entire row, which keeps SetButtons and
					// SelectedCode seeing a selection.
					sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
					// Renumbering rewrites 表示順 from the new row order before SetData copies the
					// rows into memory, so the list receives the updated numbers.
					Common.ReNumbering(ref argspr, "表示順");
					SetData(spr);
					ChangeFlag = true;
				}
				sv = null;
				// Runs even when nothing moved, so the lower grids and the button states always
				// reflect the current selection.
				spr_SelectionChanged(spr, null);
			}
			catch (Exception ex)
			{
				Logger.WriteLog("{0}に失敗しました。", "行移動");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
			}
		}

		// 新規追加
		private void btnAdd_Click(object sender, EventArgs e)
		{
			try
			{
				FarPoint.Win.Spread.RalraNo spr = SpreadOf(sender);
				FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
				var f = new frmMstBunrui();
				f.SetForm();
				f.Owner = this;
				f.EditMode = (int)EditModes.Add;
				// The row is only created after the dialog returns Yes, so cancelling leaves the
				// grid and lists unchanged.
				if (f.ShowDialog() == DialogResult.Yes)
				{
					int new_row = sv.Rows.Count;
					sv.Rows.Add(new_row, 1);
					var argspr = spr;
					SpreadUtil.SetRowHeight(ref argspr, new_row);
					// 新しいコードは一覧の最大値 + 1（中分類・小分類は上位分類ごと）
					if (spr == sprDaiBunrui)
					{
						// The maximum comes from the visible grid. Example: top codes 1, 2 and 5
						// give a new code of 6.
						sv.Cells[new_row, sv.Columns["大分類コード"].Index].Value = Common.GetMaxValue(ref argspr, "大分類コード") + 1;
					}
					else if (spr == sprChuBunrui)
					{
						sv.Cells[new_row, sv.Columns["大分類コード"].Index].Value = SelectedCode(sprDaiBunrui, "大分類コード");
						sv.Cells[new_row, sv.Columns["中分類コード"].Index].Value = Common.GetMaxValue(ref argspr, "中分類コード") + 1;
					}
					else
					{
						sv.Cells[new_row, sv.Columns["大分類コード"].Index].Value = SelectedCode(sprDaiBunrui, "大分類コード");
						sv.Cells[new_row, sv.Columns["中分類コード"].Index].Value = SelectedCode(sprChuBunrui, "中分類コード");
						sv.Cells[new_row, sv.Columns["小分類コード"].Index].Value = Common.GetMaxValue(ref argspr, "小分類コード") + 1;
					}
					// The new row is last, so its order is the row count. Example: three existing
					// rows give new_row 3 and 表示順 4.
					sv.Cells[new_row, sv.Columns["表示順"].Index].Value = new_row + 1;
					sv.Cells[new_row, sv.Columns[NameColumn(spr)].Index].Value = f.txtBunrui.Text;
					SetData(spr);
					ChangeFlag = true;
				}
				f.Dispose();
				sv = null;
			}
			catch (Exception ex)
			{
				Logger.WriteLog("{0}に失敗しました。", "起動");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
			}
		}

		// 修正
		private void btnEdit_Click(object sender, EventArgs e)
		{
			try
			{
				FarPoint.Win.Spread.RalraNo spr = SpreadOf(sender);
				FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
				var f = new frmMstBunrui();
				f.SetForm();
				f.Owner = this;
				f.EditMode = (int)EditModes.Edit;
				// 修正では今の分類名を表示しておく
				f.txtBunrui.Text = Conversions.ToString(sv.Cells[sv.ActiveRowIndex, sv.Columns[NameColumn(spr)].Index].Value);
				if (f.ShowDialog() == DialogResult.Yes)
				{
					sv.Cells[sv.ActiveRowIndex, sv.Columns[NameColumn(spr)].Index].Value = f.txtBunrui.Text;
					SetData(spr);
					ChangeFlag = true;
				}
				f.Dispose();
				sv = null;
			}
			catch (Exception ex)
			{
				Logger.WriteLog("{0}に失敗しました。", "起動");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
			}
		}

		// 削除（下位の分類も消す）
		private void btnDelete_Click(object sender, EventArgs e)
		{
			try
			{
				FarPoint.Win.Spread.RalraNo spr = SpreadOf(sender);
				FarPoint.Win.Spread.SheetView sv = spr.ActiveSheet;
				// Both codes are captured before the delete, because removing a row changes the
				// selection and SelectedCode would then return a different code or 0.
				int dai = SelectedCode(sprDaiBunrui, "大分類コード");
				int chu = SelectedCode(sprChuBunrui, "中分類コード");

				var argspr = spr;
				Common.SpreadDeleteSelectRows(ref argspr, "表示順");
				if (sv.Rows.Count > 0)
				{
					// After a delete, the cursor is clamped to the last remaining row. Example:
					// deleting the last of four rows moves the cursor to row 3 and selects that
					// row.
					SpreadUtil.SetActiveCell(ref argspr, Math.Min(sv.ActiveRowIndex, sv.Rows.Count - 1), 0);
					sv.AddSelection(sv.ActiveRowIndex, -1, 1, -1);
				}

				if (spr == sprDaiBunrui)
				{
					// Deleting a top category drops all its middle and small entries from memory;
					// the top row itself exists only in the grid.
					Data_ChuBunrui.RemoveAll(x => x.C01_大分類コード == dai);
					Data_ShoBunrui.RemoveAll(x => x.C01_大分類コード == dai);
				}
				else if (spr == sprChuBunrui)
				{
					Data_ShoBunrui.RemoveAll(x => x.C01_大分類コード == dai && x.C02_中分類コード == chu);
					// 残りの中分類を戻してから、選択行が変わった分を表示し直す
					Data_ChuBunrui.RemoveAll(x => x.C01_大分類コード == dai);
					FarPoint.Win.Spread.SheetView cv = sprChuBunrui.ActiveSheet;
					for (int i = 0; i <= cv.Rows.Count - 1; i++)
					{
						var item = default(DatabaseAccess.中分類マスタレイアウト);
						// The captured parent code is used rather than the cell value, so the
						// rebuilt slice always belongs to the parent whose child was deleted.
						item.C01_大分類コード = dai;
						item.C02_中分類コード = Conversions.ToInteger(cv.Cells[i, cv.Columns["中分類コード"].Index].Value);
						item.C03_表示順 = Conversions.ToInteger(cv.Cells[i, cv.Columns["表示順"].Index].Value);
						item.C05_中分類名 = Conversions.ToString(cv.Cells[i, cv.Columns["中分類名"].Index].Value);
						Data_ChuBunrui.Add(item);
					}
				}
				else
				{
					// Deleting a small row leaves the upper selections unchanged, so the regular
					// write-back rebuilds the correct slice.
					SetDataShoBunrui();
				}

				// Refreshes the lower grids against the row that is now selected, and updates the
				// buttons.
				spr_SelectionChanged(spr, null);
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

		private void btnSave_Click(object sender, EventArgs e)
		{
			SaveProc();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		// 選択が変わったら下位の分類を表示し直す
		private void spr_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
		{
			// e is not used, which lets MoveRow and btnDelete_Click call this handler directly
			// with null.
			var spr = (FarPoint.Win.Spread.RalraNo)sender;
			if (spr == sprDaiBunrui)
			{
				DispChuBunrui();
			}
			else if (spr == sprChuBunrui)
			{
				DispShoBunrui();
			}
			SetButtons(spr);
		}

		// ダブルクリックで修正
		private void spr_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			// Only a left double-click on a data cell counts; clicks on headers are ignored.
			if (e.ColumnHeader == false & e.RowHeader == false & e.Button == MouseButtons.Left)
			{
				var spr = (FarPoint.Win.Spread.RalraNo)sender;
				if (spr == sprDaiBunrui)
				{
					// Goes through the edit button so the same dialog, write-back and change flag
					// apply as for a normal click.
					btnEditDaiBunrui.PerformClick();
				}
				else if (spr == sprChuBunrui)
				{
					btnEditChuBunrui.PerformClick();
				}
				else
				{
					btnEditShoBunrui.PerformClick();
				}
			}
		}
	}
}
