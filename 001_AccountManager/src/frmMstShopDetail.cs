/*
 * A small dialog that edits one shop detail name in a single text box and reports the outcome
 * through DialogResult. The constructor wires Load and KeyDown and defaults EditMode to Add. A
 * caller may change EditMode before showing the form. In Add mode, Load clears the box. In Edit
 * mode, Load copies the value from the active row of the owner's shop detail grid. F10 and F12 are
 * routed to the apply and close buttons. Apply closes with Yes only when the required-field check
 * passes, and close returns OK.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ControlLib;

namespace AccountManager
{
    [DesignerGenerated()]
    public class frmMstShopDetail : BaseForm
    {
        #region " Windows フォーム デザイナで生成されたコードです。 "

        // フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Owned components are released only on an explicit Dispose. The base call sits in
                // finally so it still runs if releasing a component throws.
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

        // Windows フォーム デザイナで必要です。
        private System.ComponentModel.IContainer components;

        private GrapeCity.Win.Buttons.GcButton _btnOk;

        internal virtual GrapeCity.Win.Buttons.GcButton btnOk
        {
            get
            {
                return _btnOk;
            }

            set
            {
                // Assigning a button detaches btnOk_Click from the previous instance before
                // attaching it to the new one, so the handler is never attached twice.
                // InitializeComponent assigns through this property, and that assignment is what
                // connects the click handler.
                EventHandler eventHandler = btnOk_Click;
                if (_btnOk != null)
                {
                    _btnOk.Click -= eventHandler;
                }

                _btnOk = value;
                if (_btnOk != null)
                {
                    _btnOk.Click += eventHandler;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnClose;

        internal virtual GrapeCity.Win.Buttons.GcButton btnClose
        {
            get
            {
                return _btnClose;
            }

            set
            {
                EventHandler eventHandler = btnClose_Click;
                if (_btnClose != null)
                {
                    _btnClose.Click -= eventHandler;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += eventHandler;
                }
            }
        }

        private System.Windows.Forms.StatusStrip _ssMain;

        internal virtual System.Windows.Forms.StatusStrip ssMain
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

        private System.Windows.Forms.ToolStripStatusLabel _tssMain;

        internal virtual System.Windows.Forms.ToolStripStatusLabel tssMain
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

        private System.Windows.Forms.Panel _pnlHeader;

        internal virtual System.Windows.Forms.Panel pnlHeader
        {
            get
            {
                return _pnlHeader;
            }

            set
            {
                _pnlHeader = value;
            }
        }

        private GrapeCity.Win.Editors.GcTextBox _txtShopDetail;

        internal virtual GrapeCity.Win.Editors.GcTextBox txtShopDetail
        {
            get
            {
                return _txtShopDetail;
            }

            set
            {
                _txtShopDetail = value;
            }
        }

        private System.Windows.Forms.Label _lblTitleShopDetail;

        internal virtual System.Windows.Forms.Label lblTitleShopDetail
        {
            get
            {
                return _lblTitleShopDetail;
            }

            set
            {
                _lblTitleShopDetail = value;
            }
        }

        private System.Windows.Forms.Label _lblTitleInfo01;

        internal virtual System.Windows.Forms.Label lblTitleInfo01
        {
            get
            {
                return _lblTitleInfo01;
            }

            set
            {
                _lblTitleInfo01 = value;
            }
        }
        // メモ : 以下のプロシージャは、Windows フォーム デザイナで必要です。
        // 修正するには、Windows フォーム デザイナを使用してください。
        // コード エディタは使わないでください。
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstShopDetail));
            this.btnOk = new GrapeCity.Win.Buttons.GcButton();
            this.btnClose = new GrapeCity.Win.Buttons.GcButton();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblTitleInfo01 = new System.Windows.Forms.Label();
            this.txtShopDetail = new GrapeCity.Win.Editors.GcTextBox(this.components);
            this.lblTitleShopDetail = new System.Windows.Forms.Label();
            this.ssMain.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.txtShopDetail).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnOk.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnOk.Font = new System.Drawing.Font("Yu Gothic UI", 9.0F);
            this.btnOk.Location = new Point(246, 123);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(100, 32);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "適用 (F10)";
            this.btnOk.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9.0F);
            this.btnClose.Location = new Point(352, 123);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(100, 32);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "終了 (F12)";
            this.btnClose.UseVisualStyleBackColor = false;
            // 
            // ssMain
            // 
            this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.tssMain });
            this.ssMain.Location = new Point(0, 161);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new Size(464, 22);
            this.ssMain.TabIndex = 3;
            this.ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
            this.tssMain.Name = "tssMain";
            this.tssMain.Size = new Size(449, 17);
            this.tssMain.Spring = true;
            this.tssMain.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlHeader.BackColor = System.Drawing.Color.Beige;
            this.pnlHeader.BorderStyle = BorderStyle.FixedSingle;
            this.pnlHeader.Controls.Add(this.lblTitleInfo01);
            this.pnlHeader.Controls.Add(this.txtShopDetail);
            this.pnlHeader.Controls.Add(this.lblTitleShopDetail);
            this.pnlHeader.Location = new Point(12, 12);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(440, 105);
            this.pnlHeader.TabIndex = 0;
            // 
            // lblTitleInfo01
            // 
            this.lblTitleInfo01.AutoEllipsis = true;
            this.lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
            this.lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
            this.lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblTitleInfo01.Location = new Point(6, 6);
            this.lblTitleInfo01.Name = "lblTitleInfo01";
            this.lblTitleInfo01.Padding = new Padding(4, 0, 0, 0);
            this.lblTitleInfo01.Size = new Size(120, 24);
            this.lblTitleInfo01.TabIndex = 0;
            this.lblTitleInfo01.Text = "購入先詳細情報";
            this.lblTitleInfo01.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtShopDetail
            // 
            this.txtShopDetail.BorderStyle = BorderStyle.FixedSingle;
            this.txtShopDetail.ContentAlignment = ContentAlignment.MiddleLeft;
            this.txtShopDetail.DropDown.AllowDrop = false;
            this.txtShopDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.txtShopDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.txtShopDetail.HighlightText = true;
            this.txtShopDetail.ImeMode = ImeMode.Hiragana;
            this.txtShopDetail.Location = new Point(116, 40);
            this.txtShopDetail.MaxLength = 80;
            this.txtShopDetail.Name = "txtShopDetail";
            this.txtShopDetail.Size = new Size(300, 24);
            this.txtShopDetail.TabIndex = 2;
            this.txtShopDetail.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
            // 
            // lblTitleShopDetail
            // 
            this.lblTitleShopDetail.AutoEllipsis = true;
            this.lblTitleShopDetail.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleShopDetail.BorderStyle = BorderStyle.FixedSingle;
            this.lblTitleShopDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
            this.lblTitleShopDetail.ForeColor = SystemColors.ControlText;
            this.lblTitleShopDetail.Location = new Point(10, 40);
            this.lblTitleShopDetail.Name = "lblTitleShopDetail";
            this.lblTitleShopDetail.Padding = new Padding(4, 0, 0, 0);
            this.lblTitleShopDetail.Size = new Size(100, 24);
            this.lblTitleShopDetail.TabIndex = 1;
            this.lblTitleShopDetail.Text = "購入先詳細名";
            this.lblTitleShopDetail.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmMstShopDetail
            // 
            this.AutoScaleDimensions = new SizeF(6.0F, 12.0F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(464, 183);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.ssMain);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "frmMstShopDetail";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "購入先詳細";
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.txtShopDetail).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        /// <summary>
        /// Holds an EditModes value; the caller sets it after construction and before showing,
        /// because Load reads it. A value that is neither Add nor Edit leaves the designer
        /// sample text in the box.
        /// </summary>
        private int _EditMode;

        /// <summary>
        /// Load reads this value, so changing it after the form is shown has no effect on the text
        /// box.
        /// </summary>
        public int EditMode
        {
            get
            {
                return _EditMode;
            }

            set
            {
                _EditMode = value;
            }
        }

        /// <summary>
        /// Only the Add branch of Load calls this, and it removes the 80-character designer sample
        /// text.
        /// </summary>
        private void ClearControls()
        {
            txtShopDetail.Clear();
        }

        private bool ValidateControls()
        {
            var ret = default(bool);
            // The required check is given the label text, so the check refers to the field by its
            // on-screen caption.
            if (!ControlUtil.ValidateRequired(txtShopDetail, lblTitleShopDetail.Text))
            {
                ret = false;
            }
            else
            {
                ret = true;
            }

            return ret;
        }

        public frmMstShopDetail() : base()
        {
            // Handlers are attached and the Add default is set before InitializeComponent. Load
            // fires only when the form is shown, so a value the caller assigns to EditMode in
            // between still takes effect.
            Load += new EventHandler(Form_Load);
            KeyDown += new KeyEventHandler(Form_KeyDown);
            // 起動モード初期化 - 新規登録
            EditMode = (int)EditModes.Add;
            // この呼び出しは、Windows フォーム デザイナで必要です。
            InitializeComponent();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // フォームの初期化処理
            switch (EditMode)
            {
                case (int)EditModes.Add:
                    {
                        // 新規登録時の初期値セット処理
                        ClearControls();
                        break;
                    }

                case (int)EditModes.Edit:
                    {
                        // 選択行の購入先詳細名をセット
                        var sheet = ((frmMstListShop)Owner).sprShopDetail.ActiveSheet;
                        // Edit mode depends on Owner being a frmMstListShop: a null owner or any
                        // other owner type throws here. The cell is found by the active row index
                        // and by the column whose key is the detail-name header, so reordering the
                        // grid's columns does not change which value is read.
                        txtShopDetail.Text = Conversions.ToString(sheet.Cells[sheet.ActiveRowIndex, sheet.Columns["購入先詳細名"].Index].Value);
                        break;
                    }
            }

            // 初期フォーカス
            ActiveControl = txtShopDetail;
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
                        // [F10]適用
                        btnOk.Focus();
                        // Pending messages are processed so the focus move, and any leave handling
                        // on the previously focused control, completes before the click runs.
                        Application.DoEvents();  // ダミー処理（適用ボタンにフォーカスを移動するための処理）
                        // The click is raised through the button so the F10 key and a mouse click
                        // go through the same validation path.
                        btnOk.PerformClick();
                        break;
                    }

                case Keys.F12:
                    {
                        // [F12]終了
                        btnClose.Focus();
                        Application.DoEvents();  // ダミー処理（終了ボタンにフォーカスを移動するための処理）
                        // F12 follows the same focus-then-click sequence as F10, ending in
                        // btnClose_Click.
                        btnClose.PerformClick();
                        break;
                    }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // 入力チェックエラーがなければ終了
            if (ValidateControls())
            {
                // Yes marks an applied value, so the caller can tell it apart from OK, which comes
                // from the close button. When validation fails, the form stays open with the text
                // unchanged.
                DialogResult = System.Windows.Forms.DialogResult.Yes;
                Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // OK here means closed without applying. Closing with the title-bar button instead
            // leaves the standard Cancel result, so a caller checking only for Yes treats both the
            // same way.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }
    }
}
