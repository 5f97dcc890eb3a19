/*
 * Shows the charge master as a grid, lets the user add, edit, delete and reorder rows, and writes
 * the whole grid back on save. Form_Load configures the grid, InitSpread hides the code columns,
 * and CreateSpread fills rows from DatabaseAccess.GetMstCharge. Add and edit go through the modal
 * frmMstCharge dialog, which writes into grid cells. SaveProc reads every row back into
 * DatabaseAccess.Data_MstCharge and calls SetMstCharge. ChangeFlag is set by every grid change,
 * cleared by load and save, and checked when closing. SaveFlag makes the form return
 * DialogResult.Yes, and sprMain_SelectionChanged recomputes which buttons are enabled.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ControlLib;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace AccountManager
{
    [DesignerGenerated()]
    public partial class frmMstListCharge : BaseForm
    {

        private IContainer components;

        /// <summary>
        /// Each control is kept in a private field behind an internal virtual property, and the
        /// property setter is where its event handlers are attached. Assigning the property, not
        /// the field, is what wires the control.
        /// </summary>
        [AccessedThroughProperty("ssMain")]
        private StatusStrip _ssMain;

        internal virtual StatusStrip ssMain
        {
            get
            {
                return _ssMain;
            }
            // Synchronized makes the setter lock on the form instance while it runs, so two
            // assignments to the same property cannot interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ssMain = value;
            }
        }

        [AccessedThroughProperty("tssMain")]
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

        [AccessedThroughProperty("btnClose")]
        private GrapeCity.Win.Buttons.GcButton _btnClose;

        internal virtual GrapeCity.Win.Buttons.GcButton btnClose
        {
            get
            {
                return _btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The Click handler is moved from the old button to the new one. It is detached
                // from the previous instance first and then attached to the new one, so
                // reassigning the same instance still leaves one subscription, and assigning null
                // removes it.
                EventHandler handler = this.btnClose_Click;
                if (_btnClose != null)
                {
                    _btnClose.Click -= handler;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("txtOpen")]
        private GrapeCity.Win.Buttons.GcButton _txtOpen;

        internal virtual GrapeCity.Win.Buttons.GcButton txtOpen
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

        [AccessedThroughProperty("sprMain_Sheet1")]
        private SheetView _sprMain_Sheet1;

        internal virtual SheetView sprMain_Sheet1
        {
            get
            {
                return _sprMain_Sheet1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _sprMain_Sheet1 = value;
            }
        }

        [AccessedThroughProperty("sprMain")]
        private RalraNo _sprMain;

        internal virtual RalraNo sprMain
        {
            get
            {
                return _sprMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The rest of the form copies sprMain into a local, passes it by ref to helpers
                // and assigns it back. Each assignment runs this setter, which detaches both
                // handlers and reattaches them to whatever instance comes back, so they are not
                // doubled.
                SelectionChangedEventHandler handler = this.sprMain_SelectionChanged;
                CellClickEventHandler handler2 = this.sprMain_CellDoubleClick;
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged -= handler;
                    _sprMain.CellDoubleClick -= handler2;
                }

                _sprMain = value;
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged += handler;
                    _sprMain.CellDoubleClick += handler2;
                }
            }
        }

        [AccessedThroughProperty("btnDown")]
        private GrapeCity.Win.Buttons.GcButton _btnDown;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDown
        {
            get
            {
                return _btnDown;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnDown_Click;
                if (_btnDown != null)
                {
                    _btnDown.Click -= handler;
                }

                _btnDown = value;
                if (_btnDown != null)
                {
                    _btnDown.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("btnUp")]
        private GrapeCity.Win.Buttons.GcButton _btnUp;

        internal virtual GrapeCity.Win.Buttons.GcButton btnUp
        {
            get
            {
                return _btnUp;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnUp_Click;
                if (_btnUp != null)
                {
                    _btnUp.Click -= handler;
                }

                _btnUp = value;
                if (_btnUp != null)
                {
                    _btnUp.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("btnSave")]
        private GrapeCity.Win.Buttons.GcButton _btnSave;

        internal virtual GrapeCity.Win.Buttons.GcButton btnSave
        {
            get
            {
                return _btnSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnSave_Click;
                if (_btnSave != null)
                {
                    _btnSave.Click -= handler;
                }

                _btnSave = value;
                if (_btnSave != null)
                {
                    _btnSave.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("btnAdd")]
        private GrapeCity.Win.Buttons.GcButton _btnAdd;

        internal virtual GrapeCity.Win.Buttons.GcButton btnAdd
        {
            get
            {
                return _btnAdd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnAdd_Click;
                if (_btnAdd != null)
                {
                    _btnAdd.Click -= handler;
                }

                _btnAdd = value;
                if (_btnAdd != null)
                {
                    _btnAdd.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("btnEdit")]
        private GrapeCity.Win.Buttons.GcButton _btnEdit;

        internal virtual GrapeCity.Win.Buttons.GcButton btnEdit
        {
            get
            {
                return _btnEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnEdit_Click;
                if (_btnEdit != null)
                {
                    _btnEdit.Click -= handler;
                }

                _btnEdit = value;
                if (_btnEdit != null)
                {
                    _btnEdit.Click += handler;
                }
            }
        }

        [AccessedThroughProperty("btnDelete")]
        private GrapeCity.Win.Buttons.GcButton _btnDelete;

        internal virtual GrapeCity.Win.Buttons.GcButton btnDelete
        {
            get
            {
                return _btnDelete;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = this.btnDelete_Click;
                if (_btnDelete != null)
                {
                    _btnDelete.Click -= handler;
                }

                _btnDelete = value;
                if (_btnDelete != null)
                {
                    _btnDelete.Click += handler;
                }
            }
        }

        /// <summary>
        /// Form-level Load, KeyDown and Closing are subscribed here. Control events are attached
        /// later, by the property setters as InitializeComponent assigns each control.
        /// </summary>
        public frmMstListCharge()
        {
            Load += Form_Load;
            KeyDown += Form_KeyDown;
            Closing += Form_Closing;

            // True：変更あり／False：変更なし
            this.ChangeFlag = false;

            // True：保存あり／False：保存なし
            this.SaveFlag = false;
            InitializeComponent();
        }

        /// <summary>
        /// Releases the components container when disposing. The finally block makes base.Dispose
        /// run even if that release throws.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the buttons, status strip and an 11-column sheet that starts with one row, which
        /// CreateSpread replaces. The string keys used elsewhere, as in Columns["入金支払方法名"], match
        /// the Tag values set here. For columns 4, 6, 8 and 10 the Tag differs from the header
        /// label (header チャージ先, key 入金支払方法名), so a Tag and the code strings must be renamed
        /// together. R1C1 style is used while loading and switched to A1 at the end.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstListCharge));
            this.txtOpen = new GrapeCity.Win.Buttons.GcButton();
            this.btnDelete = new GrapeCity.Win.Buttons.GcButton();
            this.btnEdit = new GrapeCity.Win.Buttons.GcButton();
            this.btnAdd = new GrapeCity.Win.Buttons.GcButton();
            this.btnSave = new GrapeCity.Win.Buttons.GcButton();
            this.btnDown = new GrapeCity.Win.Buttons.GcButton();
            this.btnUp = new GrapeCity.Win.Buttons.GcButton();
            this.btnClose = new GrapeCity.Win.Buttons.GcButton();
            this.sprMain = new FarPoint.Win.Spread.RalraNo();
            this.sprMain_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
            ((System.ComponentModel.ISupportInitialize)this.sprMain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.sprMain_Sheet1).BeginInit();
            this.ssMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtOpen
            // 
            this.txtOpen.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.txtOpen.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtOpen.DisabledForeColor = System.Drawing.Color.LightGray;
            this.txtOpen.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.txtOpen.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.txtOpen.Location = new System.Drawing.Point(118, 381);
            this.txtOpen.Name = "txtOpen";
            this.txtOpen.Size = new System.Drawing.Size(100, 32);
            this.txtOpen.TabIndex = 8;
            this.txtOpen.Text = "開く";
            this.txtOpen.UseVisualStyleBackColor = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnDelete.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnDelete.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDelete.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDelete.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnDelete.Location = new System.Drawing.Point(184, 346);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(80, 26);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "削除";
            this.btnDelete.UseVisualStyleBackColor = false;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnEdit.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnEdit.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnEdit.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnEdit.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnEdit.Location = new System.Drawing.Point(98, 346);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(80, 26);
            this.btnEdit.TabIndex = 4;
            this.btnEdit.Text = "修正";
            this.btnEdit.UseVisualStyleBackColor = false;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btnAdd.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnAdd.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnAdd.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnAdd.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnAdd.Location = new System.Drawing.Point(12, 346);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(80, 26);
            this.btnAdd.TabIndex = 3;
            this.btnAdd.Text = "新規追加";
            this.btnAdd.UseVisualStyleBackColor = false;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnSave.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnSave.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnSave.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnSave.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnSave.Location = new System.Drawing.Point(406, 381);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 32);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "保存 (F10)";
            this.btnSave.UseVisualStyleBackColor = false;
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnDown.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnDown.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDown.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnDown.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
            this.btnDown.Location = new System.Drawing.Point(591, 50);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(24, 32);
            this.btnDown.TabIndex = 2;
            this.btnDown.Text = "▼";
            this.btnDown.UseVisualStyleBackColor = false;
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnUp.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnUp.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnUp.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnUp.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnUp.Location = new System.Drawing.Point(591, 12);
            this.btnUp.Margin = new System.Windows.Forms.Padding(0);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(24, 32);
            this.btnUp.TabIndex = 1;
            this.btnUp.Text = "▲";
            this.btnUp.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnClose.Location = new System.Drawing.Point(512, 381);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 32);
            this.btnClose.TabIndex = 7;
            this.btnClose.Text = "終了 (F12)";
            this.btnClose.UseVisualStyleBackColor = false;
            // 
            // sprMain
            // 
            this.sprMain.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            this.sprMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sprMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sprMain.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
            this.sprMain.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.sprMain.Location = new System.Drawing.Point(12, 12);
            this.sprMain.Name = "sprMain";
            this.sprMain.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprMain_Sheet1});
            this.sprMain.Size = new System.Drawing.Size(576, 328);
            this.sprMain.TabIndex = 0;
            this.sprMain.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprMain_Sheet1
            // 
            this.sprMain_Sheet1.Reset();
            this.sprMain_Sheet1.SheetName = "Sheet1";
            // Formulas and custom names must be loaded with R1C1 reference style
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sprMain_Sheet1.ColumnCount = 11;
            this.sprMain_Sheet1.RowCount = 1;
            this.sprMain_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sprMain_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "チャージ番号";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "表示順";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "チャージ名";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "入金支払方法コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "チャージ先";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "入金支払方法詳細コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "チャージ先詳細";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "出金支払方法コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "チャージ元";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "出金支払方法詳細コード";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "チャージ元詳細";
            this.sprMain_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.sprMain_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            FarPoint.Win.Spread.CellType.NumberCellType numberCellType9 = new FarPoint.Win.Spread.CellType.NumberCellType();
            numberCellType9.DecimalPlaces = 0;
            numberCellType9.MinimumValue = 0D;
            this.sprMain_Sheet1.Columns.Get(0).CellType = numberCellType9;
            this.sprMain_Sheet1.Columns.Get(0).Label = "チャージ番号";
            this.sprMain_Sheet1.Columns.Get(0).Tag = "チャージ番号";
            this.sprMain_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(0).Width = 100F;
            FarPoint.Win.Spread.CellType.NumberCellType numberCellType10 = new FarPoint.Win.Spread.CellType.NumberCellType();
            numberCellType10.DecimalPlaces = 0;
            numberCellType10.MinimumValue = 0D;
            this.sprMain_Sheet1.Columns.Get(1).CellType = numberCellType10;
            this.sprMain_Sheet1.Columns.Get(1).Label = "表示順";
            this.sprMain_Sheet1.Columns.Get(1).Tag = "表示順";
            this.sprMain_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(1).Width = 100F;
            FarPoint.Win.Spread.CellType.TextCellType textCellType18 = new FarPoint.Win.Spread.CellType.TextCellType();
            textCellType18.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(2).CellType = textCellType18;
            this.sprMain_Sheet1.Columns.Get(2).Label = "チャージ名";
            this.sprMain_Sheet1.Columns.Get(2).Tag = "チャージ名";
            this.sprMain_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(2).Width = 200F;
            FarPoint.Win.Spread.CellType.NumberCellType numberCellType11 = new FarPoint.Win.Spread.CellType.NumberCellType();
            numberCellType11.DecimalPlaces = 0;
            numberCellType11.MinimumValue = 0D;
            this.sprMain_Sheet1.Columns.Get(3).CellType = numberCellType11;
            this.sprMain_Sheet1.Columns.Get(3).Label = "入金支払方法コード";
            this.sprMain_Sheet1.Columns.Get(3).Tag = "入金支払方法コード";
            this.sprMain_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(3).Width = 160F;
            FarPoint.Win.Spread.CellType.TextCellType textCellType19 = new FarPoint.Win.Spread.CellType.TextCellType();
            textCellType19.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(4).CellType = textCellType19;
            this.sprMain_Sheet1.Columns.Get(4).Label = "チャージ先";
            this.sprMain_Sheet1.Columns.Get(4).Tag = "入金支払方法名";
            this.sprMain_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(4).Width = 160F;
            this.sprMain_Sheet1.Columns.Get(5).Label = "入金支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(5).Tag = "入金支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(5).Width = 160F;
            FarPoint.Win.Spread.CellType.TextCellType textCellType20 = new FarPoint.Win.Spread.CellType.TextCellType();
            textCellType20.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(6).CellType = textCellType20;
            this.sprMain_Sheet1.Columns.Get(6).Label = "チャージ先詳細";
            this.sprMain_Sheet1.Columns.Get(6).Tag = "入金支払方法詳細名";
            this.sprMain_Sheet1.Columns.Get(6).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(6).Width = 160F;
            FarPoint.Win.Spread.CellType.NumberCellType numberCellType12 = new FarPoint.Win.Spread.CellType.NumberCellType();
            numberCellType12.DecimalPlaces = 0;
            numberCellType12.MinimumValue = 0D;
            this.sprMain_Sheet1.Columns.Get(7).CellType = numberCellType12;
            this.sprMain_Sheet1.Columns.Get(7).Label = "出金支払方法コード";
            this.sprMain_Sheet1.Columns.Get(7).Tag = "出金支払方法コード";
            this.sprMain_Sheet1.Columns.Get(7).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(7).Width = 160F;
            FarPoint.Win.Spread.CellType.TextCellType textCellType21 = new FarPoint.Win.Spread.CellType.TextCellType();
            textCellType21.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(8).CellType = textCellType21;
            this.sprMain_Sheet1.Columns.Get(8).Label = "チャージ元";
            this.sprMain_Sheet1.Columns.Get(8).Tag = "出金支払方法名";
            this.sprMain_Sheet1.Columns.Get(8).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(8).Width = 160F;
            this.sprMain_Sheet1.Columns.Get(9).Label = "出金支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(9).Tag = "出金支払方法詳細コード";
            this.sprMain_Sheet1.Columns.Get(9).Width = 160F;
            FarPoint.Win.Spread.CellType.TextCellType textCellType22 = new FarPoint.Win.Spread.CellType.TextCellType();
            textCellType22.MaxLength = 80;
            this.sprMain_Sheet1.Columns.Get(10).CellType = textCellType22;
            this.sprMain_Sheet1.Columns.Get(10).Label = "チャージ元詳細";
            this.sprMain_Sheet1.Columns.Get(10).Tag = "出金支払方法詳細名";
            this.sprMain_Sheet1.Columns.Get(10).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
            this.sprMain_Sheet1.Columns.Get(10).Width = 160F;
            this.sprMain_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.sprMain_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.sprMain_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sprMain_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
            this.sprMain_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.sprMain_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
            this.sprMain_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sprMain_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.sprMain_Sheet1.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sprMain_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // ssMain
            // 
            this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMain});
            this.ssMain.Location = new System.Drawing.Point(0, 419);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(624, 22);
            this.ssMain.TabIndex = 8;
            this.ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tssMain.Name = "tssMain";
            this.tssMain.Size = new System.Drawing.Size(609, 17);
            this.tssMain.Spring = true;
            this.tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmMstListCharge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 441);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.sprMain);
            this.Controls.Add(this.ssMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "frmMstListCharge";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "チャージ設定";
            ((System.ComponentModel.ISupportInitialize)this.sprMain).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.sprMain_Sheet1).EndInit();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        // True：変更あり／False：変更なし
        private bool ChangeFlag { get; set; } = false;

        // True：保存成功／False：なし
        private bool SaveFlag { get; set; } = false;

        /// <summary>
        /// リスト初期化
        /// </summary>
        private void InitSpread()
        {
            // Hides the ID, display-order and four code columns, leaving the charge name and the
            // four name columns visible. The hidden cells still hold the values SaveProc reads. On
            // failure the error is logged and shown, and Form_Load still goes on to CreateSpread.
            try
            {
                // スプレッド変更
                var sheetView = sprMain.ActiveSheet;

                // 非表示カラム
                sheetView.Columns["チャージ番号"].Visible = false;
                sheetView.Columns["表示順"].Visible = false;
                sheetView.Columns["入金支払方法コード"].Visible = false;
                sheetView.Columns["入金支払方法詳細コード"].Visible = false;
                sheetView.Columns["出金支払方法コード"].Visible = false;
                sheetView.Columns["出金支払方法詳細コード"].Visible = false;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("リスト初期化に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("リスト初期化に失敗しました。");
            }
        }

        /// <summary>
        /// リスト一覧化
        /// </summary>
        private void CreateSpread()
        {
            try
            {
                // A fresh DatabaseAccess is used per load. GetMstCharge("") fills its
                // Data_MstCharge array, which is then read back by index.
                DatabaseAccess databaseAccess = new DatabaseAccess();

                this.sprMain.SuspendLayout();

                // スプレッド変更
                var sheetView = sprMain.ActiveSheet;
                // Clearing rows and resetting sort indicators on every column means a reload
                // starts from an empty, unsorted grid rather than appending to or re-sorting old
                // rows.
                sheetView.Rows.Clear();
                sheetView.ColumnHeader.Columns[0, sheetView.Columns.Count - 1].ResetSortIndicator();

                // ここでデータベース検索
                databaseAccess.GetMstCharge("");

                // 追加
                sheetView.Rows.Count = databaseAccess.Data_MstCharge.Count();
                // Rows.Count is set before the loop so each Cells[row, ...] target exists. With
                // zero records the body never runs and the grid stays empty. Each record's fields
                // C01 to C11 go to the column whose key matches.
                for (int row = 0, loopTo = databaseAccess.Data_MstCharge.Count() - 1; row <= loopTo; row++)
                {
                    sheetView.Cells[row, sheetView.Columns["チャージ番号"].Index].Value = databaseAccess.Data_MstCharge[row].C01_チャージ番号;
                    sheetView.Cells[row, sheetView.Columns["表示順"].Index].Value = databaseAccess.Data_MstCharge[row].C02_表示順;
                    sheetView.Cells[row, sheetView.Columns["チャージ名"].Index].Value = databaseAccess.Data_MstCharge[row].C03_チャージ名;
                    sheetView.Cells[row, sheetView.Columns["入金支払方法コード"].Index].Value = databaseAccess.Data_MstCharge[row].C04_入金支払方法コード;
                    sheetView.Cells[row, sheetView.Columns["入金支払方法名"].Index].Value = databaseAccess.Data_MstCharge[row].C05_入金支払方法名;
                    sheetView.Cells[row, sheetView.Columns["入金支払方法詳細コード"].Index].Value = databaseAccess.Data_MstCharge[row].C06_入金支払方法詳細コード;
                    sheetView.Cells[row, sheetView.Columns["入金支払方法詳細名"].Index].Value = databaseAccess.Data_MstCharge[row].C07_入金支払方法詳細名;
                    sheetView.Cells[row, sheetView.Columns["出金支払方法コード"].Index].Value = databaseAccess.Data_MstCharge[row].C08_出金支払方法コード;
                    sheetView.Cells[row, sheetView.Columns["出金支払方法名"].Index].Value = databaseAccess.Data_MstCharge[row].C09_出金支払方法名;
                    sheetView.Cells[row, sheetView.Columns["出金支払方法詳細コード"].Index].Value = databaseAccess.Data_MstCharge[row].C10_出金支払方法詳細コード;
                    sheetView.Cells[row, sheetView.Columns["出金支払方法詳細名"].Index].Value = databaseAccess.Data_MstCharge[row].C11_出金支払方法詳細名;
                    // SetRowHeight takes the control by ref. Assigning it back goes through the
                    // sprMain setter.
                    var spread = sprMain;
                    SpreadUtil.SetRowHeight(ref spread, row);
                    sprMain = spread;
                }

                sheetView = null;

                // Layout is resumed only on the success path. The reload keeps no selection, so
                // the selection-dependent buttons are switched off until a SelectionChanged
                // enables them again, and the grid is marked unchanged.
                this.sprMain.ResumeLayout();

                // ボタン無効化
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                btnUp.Enabled = false;
                btnDown.Enabled = false;

                // 変更の無しの状態にする
                ChangeFlag = false;
            }
            catch (Exception ex)
            {
                // A failure mid-loop can leave a partly filled grid, and ChangeFlag keeps its
                // earlier value.
                AppLib.Logger.WriteLog("検索に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("検索に失敗しました。");
            }
        }

        /// <summary>
        /// Rebuilds the whole master from the grid in visible row order and hands it to
        /// SetMstCharge, so the grid is the source of what is stored. Only the ID, display order,
        /// charge name and four code columns are copied. The four name columns are not read.
        /// </summary>
        private void SaveProc()
        {
            try
            {
                DatabaseAccess databaseAccess = new DatabaseAccess();
                // Starting from a zero-length array means an empty grid passes an empty array to
                // SetMstCharge.
                databaseAccess.Data_MstCharge = new DatabaseAccess.チャージマスタレイアウト[0];

                var sheetView = this.sprMain.ActiveSheet;

                for (int row = 0, loopTo = sheetView.Rows.Count - 1; row <= loopTo; row++)
                {
                    // CopyArray grows the array by one element per row and keeps earlier entries,
                    // like ReDim Preserve. Three rows give lengths 1, 2 and 3, with a reallocation
                    // each time.
                    databaseAccess.Data_MstCharge = (DatabaseAccess.チャージマスタレイアウト[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(databaseAccess.Data_MstCharge, new DatabaseAccess.チャージマスタレイアウト[row + 1]);
                    // Conversions.ToInteger turns an empty (null) cell into 0, so a blank code is
                    // stored as 0. Text that cannot convert throws and lands in the catch, before
                    // anything is saved.
                    databaseAccess.Data_MstCharge[row].C01_チャージ番号 = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["チャージ番号"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C02_表示順 = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["表示順"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C03_チャージ名 = Conversions.ToString(sheetView.Cells[row, sheetView.Columns["チャージ名"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C04_入金支払方法コード = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["入金支払方法コード"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C06_入金支払方法詳細コード = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["入金支払方法詳細コード"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C08_出金支払方法コード = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["出金支払方法コード"].Index].Value);
                    databaseAccess.Data_MstCharge[row].C10_出金支払方法詳細コード = Conversions.ToInteger(sheetView.Cells[row, sheetView.Columns["出金支払方法詳細コード"].Index].Value);
                }

                sheetView = null;

                // The flags change only after SetMstCharge returns. If it throws, ChangeFlag stays
                // true and SaveFlag keeps its previous value.
                databaseAccess.SetMstCharge();

                // 変更の無しの状態にする
                ChangeFlag = false;

                // 保存が成功した状態にする
                SaveFlag = true;

                // メッセージ表示
                AppLib.MessageBx.ShowInfomation("保存しました。");
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("保存に失敗しました。");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("保存に失敗しました。");
            }
        }

        /// <summary>
        /// The row selector is set up in single-select mode first, then columns are hidden, then
        /// data is loaded. This order means the rows are filled into an already configured grid.
        /// Focus starts on the grid.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            var spread = sprMain;
            Common.InitSpreadRowSelector(ref spread, OperationMode.SingleSelect);
            sprMain = spread;

            // リスト初期化
            InitSpread();

            // 一覧化
            CreateSpread();

            // フォーカス移動
            ActiveControl = sprMain;
        }

        /// <summary>
        /// F10 and F12 are routed to the Save and Close buttons. Focus moves to the button first,
        /// and DoEvents processes the resulting focus messages before PerformClick, so the key
        /// takes the same path as a mouse click. All other keys are ignored.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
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
        /// Unsaved grid changes trigger a prompt, and answering No cancels the close. Whenever any
        /// save succeeded during this session, the form reports DialogResult.Yes to its caller,
        /// even if later changes were discarded.
        /// </summary>
        private void Form_Closing(object sender, CancelEventArgs e)
        {
            if (this.ChangeFlag == true)
            {
                if (AppLib.MessageBx.ShowQuestion("データが変更されています。終了してもよろしいですか？") == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }

            if (this.SaveFlag == true)
            {
                DialogResult = DialogResult.Yes;
            }
        }

        /// <summary>
        /// The object returned by Common.CanMoveUp is converted with ToBoolean to gate the move.
        /// SwapRange exchanges the active row with the one above across all columns; with active
        /// row 3, rows 3 and 2 swap and row 2 becomes active. AddSelection with column -1 and
        /// column count -1 selects that whole row. ChangeFlag is set even when no move happened.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                var sheetView = this.sprMain.ActiveSheet;
                var spread = sprMain;
                var canMove = Common.CanMoveUp(ref spread);
                sprMain = spread;

                if (Conversions.ToBoolean(canMove))
                {
                    sheetView.SwapRange(sheetView.ActiveRowIndex, 0, sheetView.ActiveRowIndex - 1, 0, 1, sheetView.Columns.Count, false);
                    spread = sprMain;
                    SpreadUtil.SetActiveCell(ref spread, sheetView.ActiveRowIndex - 1, 0);
                    sprMain = spread;
                    sheetView.AddSelection(sheetView.ActiveRowIndex, -1, 1, -1);

                    // 並び順変更
                    spread = sprMain;
                    // The swap carries each row's 表示順 value along with it, so the column is passed
                    // to Common.ReNumbering after the rows change places.
                    Common.ReNumbering(ref spread, "表示順");
                    sprMain = spread;
                }

                // The handler reads only the grid, so null arguments are enough. Calling it
                // refreshes the buttons for the new position.
                sprMain_SelectionChanged(sprMain, null);

                sheetView = null;

                // 変更を有る状態にする
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "行移動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click. It is gated by Common.CanMoveDown, swaps the active row with the
        /// one below, makes that lower row active and selected, then renumbers 表示順. With active row
        /// 3, rows 3 and 4 swap and row 4 becomes active.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                var sheetView = sprMain.ActiveSheet;
                var spread = sprMain;
                var canMove = Common.CanMoveDown(ref spread);
                sprMain = spread;

                if (Conversions.ToBoolean(canMove))
                {
                    sheetView.SwapRange(sheetView.ActiveRowIndex, 0, sheetView.ActiveRowIndex + 1, 0, 1, sheetView.Columns.Count, false);
                    spread = sprMain;
                    SpreadUtil.SetActiveCell(ref spread, sheetView.ActiveRowIndex + 1, 0);
                    sprMain = spread;
                    sheetView.AddSelection(sheetView.ActiveRowIndex, -1, 1, -1);

                    // 並び順変更
                    spread = sprMain;
                    Common.ReNumbering(ref spread, "表示順");
                    sprMain = spread;
                }

                sprMain_SelectionChanged(sprMain, null);

                sheetView = null;

                // 変更を有る状態にする
                ChangeFlag = true;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "行移動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "行移動");
            }
        }

        /// <summary>
        /// Opens frmMstCharge modally in Add mode, and only a Yes result appends a row. The new row
        /// goes at the end, so with three existing rows, row is 3 and 表示順 becomes 4. ChangeFlag is
        /// set only in that case.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                var sheetView = sprMain.ActiveSheet;

                frmMstCharge frm = new frmMstCharge();
                {
                    frm.SetForm();
                    frm.Owner = this;
                    frm.EditMode = BaseForm.EditModes.Add;
                    if (frm.ShowDialog() == DialogResult.Yes)
                    {
                        // 行追加
                        int row = sheetView.Rows.Count;
                        sheetView.Rows.Add(row, 1);
                        var spread = sprMain;
                        SpreadUtil.SetRowHeight(ref spread, row);
                        sprMain = spread;

                        // 一行書き込む
                        spread = sprMain;
                        // The new チャージ番号 is one above what Common.GetMaxValue returns for that
                        // column (7 gives 8), so it does not depend on the row count.
                        int maxValue = Common.GetMaxValue(ref spread, "チャージ番号");
                        sprMain = spread;
                        sheetView.Cells[row, sheetView.Columns["チャージ番号"].Index].Value = maxValue + 1;
                        sheetView.Cells[row, sheetView.Columns["表示順"].Index].Value = row + 1;
                        sheetView.Cells[row, sheetView.Columns["チャージ名"].Index].Value = frm.txtCharge.Text;
                        sheetView.Cells[row, sheetView.Columns["入金支払方法コード"].Index].Value = frm.cboPaymentMethodSaki.SelectedValue;
                        if (frm.cboPaymentMethodSaki.SelectedItem == null)
                        {
                            sheetView.Cells[row, sheetView.Columns["出金支払方法名"].Index].Value = "";
                        }
                        else
                        {
                            // Display names are taken from sub-item 2 of the selected combo entry,
                            // next to the code taken from SelectedValue.
                            sheetView.Cells[row, sheetView.Columns["入金支払方法名"].Index].Value = frm.cboPaymentMethodSaki.SelectedItem.SubItems[2].Value;
                        }
                        sheetView.Cells[row, sheetView.Columns["入金支払方法詳細コード"].Index].Value = frm.cboPaymentDetailSaki.SelectedValue;
                        if (frm.cboPaymentDetailSaki.SelectedItem == null)
                        {
                            sheetView.Cells[row, sheetView.Columns["入金支払方法詳細名"].Index].Value = "";
                        }
                        else
                        {
                            sheetView.Cells[row, sheetView.Columns["入金支払方法詳細名"].Index].Value = frm.cboPaymentDetailSaki.SelectedItem.SubItems[2].Value;
                        }
                        sheetView.Cells[row, sheetView.Columns["出金支払方法コード"].Index].Value = frm.cboPaymentMethodMoto.SelectedValue;
                        // The withdrawal method name is written only when an entry is selected and
                        // its value compares greater than 0 using VB late-bound comparison. A
                        // value of 0 or no selection leaves the name empty.
                        if (frm.cboPaymentMethodMoto.SelectedItem != null && Operators.ConditionalCompareObjectGreater(frm.cboPaymentMethodMoto.SelectedValue, 0, false))
                        {
                            sheetView.Cells[row, sheetView.Columns["出金支払方法名"].Index].Value = frm.cboPaymentMethodMoto.SelectedItem.SubItems[2].Value;
                        }
                        else
                        {
                            sheetView.Cells[row, sheetView.Columns["出金支払方法名"].Index].Value = "";
                        }
                        sheetView.Cells[row, sheetView.Columns["出金支払方法詳細コード"].Index].Value = frm.cboPaymentDetailMoto.SelectedValue;
                        if (frm.cboPaymentDetailMoto.SelectedItem == null)
                        {
                            sheetView.Cells[row, sheetView.Columns["出金支払方法詳細名"].Index].Value = "";
                        }
                        else
                        {
                            sheetView.Cells[row, sheetView.Columns["出金支払方法詳細名"].Index].Value = frm.cboPaymentDetailMoto.SelectedItem.SubItems[2].Value;
                        }

                        // 変更を有る状態にする
                        ChangeFlag = true;
                    }
                }

                sheetView = null;
            }
            catch (Exception ex)
            {
                // Errors while opening the dialog or writing the new row are logged and shown
                // under the same "起動" label.
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Opens the dialog in Edit mode, and on Yes overwrites the active row's charge name plus
        /// the code and name cells. チャージ番号 and 表示順 are not touched, so the row keeps its ID and
        /// position. This method passes no row values into the dialog.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                var sheetView = sprMain.ActiveSheet;

                frmMstCharge frm = new frmMstCharge();
                {
                    frm.SetForm();
                    frm.Owner = this;
                    frm.EditMode = BaseForm.EditModes.Edit;
                    if (frm.ShowDialog() == DialogResult.Yes)
                    {
                        // 一行書き込む
                        sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["チャージ名"].Index].Value = frm.txtCharge.Text;
                        sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法コード"].Index].Value = frm.cboPaymentMethodSaki.SelectedValue;
                        if (frm.cboPaymentMethodSaki.SelectedItem == null)
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法名"].Index].Value = "";
                        }
                        else
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法名"].Index].Value = frm.cboPaymentMethodSaki.SelectedItem.SubItems[2].Value;
                        }
                        sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法詳細コード"].Index].Value = frm.cboPaymentDetailSaki.SelectedValue;
                        if (frm.cboPaymentDetailSaki.SelectedItem == null)
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法詳細名"].Index].Value = "";
                        }
                        else
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["入金支払方法詳細名"].Index].Value = frm.cboPaymentDetailSaki.SelectedItem.SubItems[2].Value;
                        }
                        sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法コード"].Index].Value = frm.cboPaymentMethodMoto.SelectedValue;
                        // Same rule as in btnAdd_Click: the name is filled only for a selected
                        // entry whose value is above 0.
                        if (frm.cboPaymentMethodMoto.SelectedItem != null && Operators.ConditionalCompareObjectGreater(frm.cboPaymentMethodMoto.SelectedValue, 0, false))
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法名"].Index].Value = frm.cboPaymentMethodMoto.SelectedItem.SubItems[2].Value;
                        }
                        else
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法名"].Index].Value = "";
                        }
                        sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法詳細コード"].Index].Value = frm.cboPaymentDetailMoto.SelectedValue;
                        if (frm.cboPaymentDetailMoto.SelectedItem == null)
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法詳細名"].Index].Value = "";
                        }
                        else
                        {
                            sheetView.Cells[sheetView.ActiveRowIndex, sheetView.Columns["出金支払方法詳細名"].Index].Value = frm.cboPaymentDetailMoto.SelectedItem.SubItems[2].Value;
                        }

                        // 変更を有る状態にする
                        ChangeFlag = true;
                    }
                }

                sheetView = null;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "起動");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
            }
        }

        /// <summary>
        /// Removes the selected rows through Common.SpreadDeleteSelectRows, passing the 表示順 key,
        /// with no confirmation prompt here. ChangeFlag is set whether or not any row was removed.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                var sheetView = sprMain.ActiveSheet;

                {
                    // 削除処理（行削除して表示順振り直し）
                    var spread = sprMain;
                    Common.SpreadDeleteSelectRows(ref spread, "表示順");
                    sprMain = spread;

                    // When rows remain, the active row is made active again and fully selected so
                    // editing can continue. When the grid is emptied, this is skipped and the
                    // refresh below disables the four buttons.
                    if (sheetView.Rows.Count > 0)
                    {
                        spread = sprMain;
                        SpreadUtil.SetActiveCell(ref spread, sheetView.ActiveRowIndex, 0);
                        sprMain = spread;
                        sheetView.AddSelection(sheetView.ActiveRowIndex, -1, 1, -1);
                    }
                }

                sprMain_SelectionChanged(sprMain, null);

                // 変更を有る状態にする
                ChangeFlag = true;

                sheetView = null;
            }
            catch (Exception ex)
            {
                AppLib.Logger.WriteLog("{0}に失敗しました。", "削除");
                AppLib.Logger.WriteLog(ex.Message);
                AppLib.MessageBx.ShowExclamation("{0}に失敗しました。", "削除");
            }
        }

        /// <summary>
        /// Reached by clicking the button or by F10 through Form_KeyDown.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // 保存
            SaveProc();
        }

        /// <summary>
        /// Close raises Form_Closing, where unsaved changes prompt the user.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // 終了
            Close();
        }

        /// <summary>
        /// Edit and Delete need any selection. Up and Down also need Common.CanMoveUp or
        /// CanMoveDown to return true, and &amp;&amp; skips those calls when nothing is selected.
        /// It runs both from the grid event and from direct calls with null arguments after
        /// programmatic changes.
        /// </summary>
        private void sprMain_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
        {
            var sheetView = sprMain.ActiveSheet;

            btnEdit.Enabled = sheetView.GetSelections().Count() > 0;
            btnDelete.Enabled = sheetView.GetSelections().Count() > 0;
            var spread = sprMain;
            btnUp.Enabled = sheetView.GetSelections().Count() > 0 && Conversions.ToBoolean(Common.CanMoveUp(ref spread));
            sprMain = spread;
            btnDown.Enabled = sheetView.GetSelections().Count() > 0 && Conversions.ToBoolean(Common.CanMoveDown(ref spread));
            sprMain = spread;

            sheetView = null;
        }

        private void sprMain_CellDoubleClick(object sender, CellClickEventArgs e)
        {
            // Header cells and non-left buttons are ignored. A data-cell double-click goes through
            // btnEdit.PerformClick, so it follows the same path as pressing the Edit button.
            if (e.ColumnHeader == false & e.RowHeader == false && e.Button == MouseButtons.Left)
            {
                btnEdit.PerformClick();
            }
        }
    }
}
