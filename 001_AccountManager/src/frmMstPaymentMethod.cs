/*
 * Implements a small dialog for entering or editing one payment method name in a single text box
 * of up to 80 characters. When the form loads, EditMode decides the content: 0 clears the box, and
 * 1 copies the name from the active row of the owning list form's grid. F10 and F12 act as the
 * Apply and Close buttons. Apply closes with DialogResult.Yes only if the required-field check
 * passes, while Close always ends with DialogResult.OK, so the caller can tell the two outcomes
 * apart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using FarPoint.Win.Spread;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;
using ControlLib;
using AppLib;

namespace AccountManager
{
    [DesignerGenerated()]
    public class frmMstPaymentMethod : BaseForm
    {
        private IContainer components;
        internal StatusStrip ssMain;
        internal ToolStripStatusLabel tssMain;
        internal GcButton btnClose;
        internal GcButton btnOk;
        internal Panel pnlHeader;
        internal GcTextBox txtPaymentMethod;
        internal Label lblTitlePaymentMethod;
        internal Label lblTitleInfo01;

        private int _EditMode;

        /// <summary>
        /// EditMode defaults to 0 here, and Load is the only place that reads it, so a caller must
        /// set it after construction but before showing the form.
        /// </summary>
        public frmMstPaymentMethod()
        {
            this.Load += frmMstPaymentMethod_Load;
            this.KeyDown += frmMstPaymentMethod_KeyDown;
            this.EditMode = 0;
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                {
                    this.components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(frmMstPaymentMethod));
            this.btnOk = new GcButton();
            this.btnClose = new GcButton();
            this.ssMain = new StatusStrip();
            this.tssMain = new ToolStripStatusLabel();
            this.pnlHeader = new Panel();
            this.lblTitleInfo01 = new Label();
            this.txtPaymentMethod = new GcTextBox(this.components);
            this.lblTitlePaymentMethod = new Label();
            this.ssMain.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((ISupportInitialize)this.txtPaymentMethod).BeginInit();
            this.SuspendLayout();
            //
            // btnOk
            //
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.BackColor = Color.WhiteSmoke;
            this.btnOk.DisabledForeColor = Color.LightGray;
            this.btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnOk.Font = new Font("Yu Gothic UI", 9F);
            this.btnOk.Location = new Point(246, 123);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(100, 32);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "適用 (F10)";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.BackColor = Color.WhiteSmoke;
            this.btnClose.DisabledForeColor = Color.LightGray;
            this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnClose.Font = new Font("Yu Gothic UI", 9F);
            this.btnClose.Location = new Point(352, 123);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(100, 32);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "終了 (F12)";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // ssMain
            //
            this.ssMain.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.ssMain.Items.AddRange(new ToolStripItem[] { this.tssMain });
            this.ssMain.Location = new Point(0, 161);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new Size(464, 22);
            this.ssMain.TabIndex = 3;
            this.ssMain.Text = "StatusStrip1";
            //
            // tssMain
            //
            this.tssMain.Font = new Font("BIZ UDゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.tssMain.Name = "tssMain";
            this.tssMain.Size = new Size(449, 17);
            this.tssMain.Spring = true;
            this.tssMain.TextAlign = ContentAlignment.MiddleLeft;
            //
            // pnlHeader
            //
            this.pnlHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlHeader.BackColor = Color.Beige;
            this.pnlHeader.BorderStyle = BorderStyle.FixedSingle;
            this.pnlHeader.Controls.Add(this.lblTitleInfo01);
            this.pnlHeader.Controls.Add(this.txtPaymentMethod);
            this.pnlHeader.Controls.Add(this.lblTitlePaymentMethod);
            this.pnlHeader.Location = new Point(12, 12);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(440, 105);
            this.pnlHeader.TabIndex = 0;
            //
            // lblTitleInfo01
            //
            this.lblTitleInfo01.AutoEllipsis = true;
            this.lblTitleInfo01.BackColor = Color.Aquamarine;
            this.lblTitleInfo01.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleInfo01.ForeColor = Color.MidnightBlue;
            this.lblTitleInfo01.Location = new Point(6, 6);
            this.lblTitleInfo01.Name = "lblTitleInfo01";
            this.lblTitleInfo01.Padding = new Padding(4, 0, 0, 0);
            this.lblTitleInfo01.Size = new Size(120, 24);
            this.lblTitleInfo01.TabIndex = 0;
            this.lblTitleInfo01.Text = "支払方法情報";
            this.lblTitleInfo01.TextAlign = ContentAlignment.MiddleCenter;
            //
            // txtPaymentMethod
            //
            this.txtPaymentMethod.BorderStyle = BorderStyle.FixedSingle;
            this.txtPaymentMethod.ContentAlignment = ContentAlignment.MiddleLeft;
            this.txtPaymentMethod.DropDown.AllowDrop = false;
            this.txtPaymentMethod.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.txtPaymentMethod.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtPaymentMethod.HighlightText = true;
            this.txtPaymentMethod.ImeMode = ImeMode.Hiragana;
            this.txtPaymentMethod.Location = new Point(116, 40);
            this.txtPaymentMethod.MaxLength = 80;
            this.txtPaymentMethod.Name = "txtPaymentMethod";
            this.txtPaymentMethod.Size = new Size(300, 24);
            this.txtPaymentMethod.TabIndex = 2;
            this.txtPaymentMethod.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
            //
            // lblTitlePaymentMethod
            //
            this.lblTitlePaymentMethod.AutoEllipsis = true;
            this.lblTitlePaymentMethod.BackColor = Color.LightCyan;
            this.lblTitlePaymentMethod.BorderStyle = BorderStyle.FixedSingle;
            this.lblTitlePaymentMethod.Font = new Font("ＭＳ ゴシック", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblTitlePaymentMethod.ForeColor = SystemColors.ControlText;
            this.lblTitlePaymentMethod.Location = new Point(10, 40);
            this.lblTitlePaymentMethod.Name = "lblTitlePaymentMethod";
            this.lblTitlePaymentMethod.Padding = new Padding(4, 0, 0, 0);
            this.lblTitlePaymentMethod.Size = new Size(100, 24);
            this.lblTitlePaymentMethod.TabIndex = 1;
            this.lblTitlePaymentMethod.Text = "支払方法名";
            this.lblTitlePaymentMethod.TextAlign = ContentAlignment.MiddleLeft;
            //
            // frmMstPaymentMethod
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(464, 183);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.ssMain);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.Name = "frmMstPaymentMethod";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "支払方法";
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.pnlHeader.ResumeLayout(false);
            ((ISupportInitialize)this.txtPaymentMethod).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public int EditMode
        {
            get { return this._EditMode; }
            set
            {
                this._EditMode = value;
            }
        }

        private void ClearControls()
        {
            this.txtPaymentMethod.Clear();
        }

        /// <summary>
        /// Returns true only when ControlUtil.ValidateRequired accepts the text box; the label
        /// caption is passed along with it.
        /// </summary>
        private bool ValidateControls()
        {
            var rtn = default(bool);
            if (!ControlUtil.ValidateRequired(this.txtPaymentMethod, this.lblTitlePaymentMethod.Text))
            {
                rtn = false;
            }
            else
            {
                rtn = true;
            }

            return rtn;
        }

        private void frmMstPaymentMethod_Load(object sender, EventArgs e)
        {
            switch (this.EditMode)
            {
                // Any EditMode other than 0 or 1 leaves the designer's sample text in the box.
                case 0:
                    {
                        // New
                        this.ClearControls();
                        break;
                    }

                case 1:
                    {
                        // Modify
                        var Sheet = ((frmMstListPayment)this.Owner).sprPaymentMethod.ActiveSheet;
                        // Needs Owner to be a frmMstListPayment whose grid has a column keyed
                        // "支払方法名"; otherwise the cast or lookup throws.
                        this.txtPaymentMethod.Text = Conversions.ToString(Sheet.Cells[Sheet.ActiveRowIndex, Sheet.Columns["支払方法名"].Index].Value);
                        Sheet = null;
                        break;
                    }
            }

            this.ActiveControl = this.txtPaymentMethod;
        }

        private void frmMstPaymentMethod_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
                        // Ok
                        this.btnOk.Focus();
                        // Processes the pending focus change before the click runs, so the text
                        // box's leave handling finishes first.
                        Application.DoEvents();
                        this.btnOk.PerformClick();
                        break;
                    }

                case Keys.F12:
                    {
                        // Close
                        this.btnClose.Focus();
                        Application.DoEvents();
                        this.btnClose.PerformClick();
                        break;
                    }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (this.ValidateControls())
            {
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closing without applying still reports OK, which is distinct from the Yes result set
            // by Apply.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
