using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;

namespace AccountManager
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]

    public partial class frmMstPaymentDetail : AccountManager.BaseForm
    {
        // Form overrides dispose to clean up the component list.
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

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstPaymentDetail));
            btnOk = new GrapeCity.Win.Buttons.GcButton();
            btnClose = new GrapeCity.Win.Buttons.GcButton();
            ssMain = new System.Windows.Forms.StatusStrip();
            tssMain = new System.Windows.Forms.ToolStripStatusLabel();
            pnlHeader = new System.Windows.Forms.Panel();
            pnlBalance = new System.Windows.Forms.Panel();
            rbBalance2 = new GrapeCity.Win.Buttons.GcRadioButton();
            rbBalance1 = new GrapeCity.Win.Buttons.GcRadioButton();
            lblTitleBalance = new System.Windows.Forms.Label();
            btnImageKaiten = new GrapeCity.Win.Buttons.GcButton();
            btnImageSelect = new GrapeCity.Win.Buttons.GcButton();
            btnImageClear = new GrapeCity.Win.Buttons.GcButton();
            lblTitleLogoImage = new System.Windows.Forms.Label();
            pbLogoImage = new System.Windows.Forms.PictureBox();
            lblTitleInfo01 = new System.Windows.Forms.Label();
            txtPaymentDetail = new GrapeCity.Win.Editors.GcTextBox(components);
            lblTitlePaymentDetail = new System.Windows.Forms.Label();
            ssMain.SuspendLayout();
            pnlHeader.SuspendLayout();
            pnlBalance.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbLogoImage).BeginInit();
            ((System.ComponentModel.ISupportInitialize)txtPaymentDetail).BeginInit();
            SuspendLayout();
            // 
            // btnOk
            // 
            btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOk.BackColor = System.Drawing.Color.WhiteSmoke;
            btnOk.DisabledForeColor = System.Drawing.Color.LightGray;
            btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnOk.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            btnOk.Location = new System.Drawing.Point(286, 241);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(100, 32);
            btnOk.TabIndex = 1;
            btnOk.Text = "適用 (F10)";
            btnOk.UseVisualStyleBackColor = false;
            // 
            // btnClose
            // 
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
            btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
            btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            btnClose.Location = new System.Drawing.Point(392, 241);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(100, 32);
            btnClose.TabIndex = 2;
            btnClose.Text = "終了 (F12)";
            btnClose.UseVisualStyleBackColor = false;
            // 
            // ssMain
            // 
            ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tssMain });
            ssMain.Location = new System.Drawing.Point(0, 279);
            ssMain.Name = "ssMain";
            ssMain.Size = new System.Drawing.Size(504, 22);
            ssMain.TabIndex = 3;
            ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            tssMain.Name = "tssMain";
            tssMain.Size = new System.Drawing.Size(489, 17);
            tssMain.Spring = true;
            tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHeader
            // 
            pnlHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pnlHeader.BackColor = System.Drawing.Color.Beige;
            pnlHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pnlHeader.Controls.Add(pnlBalance);
            pnlHeader.Controls.Add(lblTitleBalance);
            pnlHeader.Controls.Add(btnImageKaiten);
            pnlHeader.Controls.Add(btnImageSelect);
            pnlHeader.Controls.Add(btnImageClear);
            pnlHeader.Controls.Add(lblTitleLogoImage);
            pnlHeader.Controls.Add(pbLogoImage);
            pnlHeader.Controls.Add(lblTitleInfo01);
            pnlHeader.Controls.Add(txtPaymentDetail);
            pnlHeader.Controls.Add(lblTitlePaymentDetail);
            pnlHeader.Location = new System.Drawing.Point(12, 12);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new System.Drawing.Size(480, 223);
            pnlHeader.TabIndex = 0;
            // 
            // pnlBalance
            // 
            pnlBalance.Controls.Add(rbBalance2);
            pnlBalance.Controls.Add(rbBalance1);
            pnlBalance.Location = new System.Drawing.Point(116, 70);
            pnlBalance.Name = "pnlBalance";
            pnlBalance.Size = new System.Drawing.Size(188, 26);
            pnlBalance.TabIndex = 4;
            // 
            // rbBalance2
            // 
            rbBalance2.Location = new System.Drawing.Point(70, 1);
            rbBalance2.Name = "rbBalance2";
            rbBalance2.Size = new System.Drawing.Size(80, 24);
            rbBalance2.TabIndex = 1;
            rbBalance2.Text = "する";
            rbBalance2.UseVisualStyleBackColor = true;
            // 
            // rbBalance1
            // 
            rbBalance1.Location = new System.Drawing.Point(10, 1);
            rbBalance1.Name = "rbBalance1";
            rbBalance1.Size = new System.Drawing.Size(80, 24);
            rbBalance1.TabIndex = 0;
            rbBalance1.Text = "しない";
            rbBalance1.UseVisualStyleBackColor = true;
            // 
            // lblTitleBalance
            // 
            lblTitleBalance.AutoEllipsis = true;
            lblTitleBalance.BackColor = System.Drawing.Color.LightCyan;
            lblTitleBalance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblTitleBalance.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lblTitleBalance.ForeColor = System.Drawing.SystemColors.ControlText;
            lblTitleBalance.Location = new System.Drawing.Point(10, 70);
            lblTitleBalance.Name = "lblTitleBalance";
            lblTitleBalance.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            lblTitleBalance.Size = new System.Drawing.Size(100, 24);
            lblTitleBalance.TabIndex = 3;
            lblTitleBalance.Text = "残高管理";
            lblTitleBalance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnImageKaiten
            // 
            btnImageKaiten.BackColor = System.Drawing.Color.WhiteSmoke;
            btnImageKaiten.DisabledForeColor = System.Drawing.Color.LightGray;
            btnImageKaiten.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnImageKaiten.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnImageKaiten.Location = new System.Drawing.Point(248, 181);
            btnImageKaiten.Name = "btnImageKaiten";
            btnImageKaiten.Size = new System.Drawing.Size(60, 26);
            btnImageKaiten.TabIndex = 8;
            btnImageKaiten.Text = "回転";
            btnImageKaiten.UseVisualStyleBackColor = false;
            // 
            // btnImageSelect
            // 
            btnImageSelect.BackColor = System.Drawing.Color.WhiteSmoke;
            btnImageSelect.DisabledForeColor = System.Drawing.Color.LightGray;
            btnImageSelect.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnImageSelect.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnImageSelect.Location = new System.Drawing.Point(116, 181);
            btnImageSelect.Name = "btnImageSelect";
            btnImageSelect.Size = new System.Drawing.Size(60, 26);
            btnImageSelect.TabIndex = 6;
            btnImageSelect.Text = "選択";
            btnImageSelect.UseVisualStyleBackColor = false;
            // 
            // btnImageClear
            // 
            btnImageClear.BackColor = System.Drawing.Color.WhiteSmoke;
            btnImageClear.DisabledForeColor = System.Drawing.Color.LightGray;
            btnImageClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
            btnImageClear.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnImageClear.Location = new System.Drawing.Point(182, 181);
            btnImageClear.Name = "btnImageClear";
            btnImageClear.Size = new System.Drawing.Size(60, 26);
            btnImageClear.TabIndex = 7;
            btnImageClear.Text = "クリア";
            btnImageClear.UseVisualStyleBackColor = false;
            // 
            // lblTitleLogoImage
            // 
            lblTitleLogoImage.AutoEllipsis = true;
            lblTitleLogoImage.BackColor = System.Drawing.Color.LightCyan;
            lblTitleLogoImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblTitleLogoImage.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lblTitleLogoImage.ForeColor = System.Drawing.SystemColors.ControlText;
            lblTitleLogoImage.Location = new System.Drawing.Point(10, 100);
            lblTitleLogoImage.Name = "lblTitleLogoImage";
            lblTitleLogoImage.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            lblTitleLogoImage.Size = new System.Drawing.Size(100, 24);
            lblTitleLogoImage.TabIndex = 5;
            lblTitleLogoImage.Text = "ロゴ画像";
            lblTitleLogoImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbLogoImage
            // 
            pbLogoImage.BackColor = System.Drawing.Color.White;
            pbLogoImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            pbLogoImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pbLogoImage.Location = new System.Drawing.Point(116, 100);
            pbLogoImage.Name = "pbLogoImage";
            pbLogoImage.Size = new System.Drawing.Size(225, 75);
            pbLogoImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbLogoImage.TabIndex = 43;
            pbLogoImage.TabStop = false;
            // 
            // lblTitleInfo01
            // 
            lblTitleInfo01.AutoEllipsis = true;
            lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
            lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
            lblTitleInfo01.Location = new System.Drawing.Point(6, 6);
            lblTitleInfo01.Name = "lblTitleInfo01";
            lblTitleInfo01.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            lblTitleInfo01.Size = new System.Drawing.Size(120, 24);
            lblTitleInfo01.TabIndex = 0;
            lblTitleInfo01.Text = "支払方法詳細情報";
            lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtPaymentDetail
            // 
            txtPaymentDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtPaymentDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            txtPaymentDetail.DropDown.AllowDrop = false;
            txtPaymentDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
            txtPaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txtPaymentDetail.HighlightText = true;
            txtPaymentDetail.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            txtPaymentDetail.Location = new System.Drawing.Point(116, 40);
            txtPaymentDetail.MaxLength = 80;
            txtPaymentDetail.Name = "txtPaymentDetail";
            txtPaymentDetail.Size = new System.Drawing.Size(300, 24);
            txtPaymentDetail.TabIndex = 2;
            txtPaymentDetail.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
            // 
            // lblTitlePaymentDetail
            // 
            lblTitlePaymentDetail.AutoEllipsis = true;
            lblTitlePaymentDetail.BackColor = System.Drawing.Color.LightCyan;
            lblTitlePaymentDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lblTitlePaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lblTitlePaymentDetail.ForeColor = System.Drawing.SystemColors.ControlText;
            lblTitlePaymentDetail.Location = new System.Drawing.Point(10, 40);
            lblTitlePaymentDetail.Name = "lblTitlePaymentDetail";
            lblTitlePaymentDetail.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            lblTitlePaymentDetail.Size = new System.Drawing.Size(100, 24);
            lblTitlePaymentDetail.TabIndex = 1;
            lblTitlePaymentDetail.Text = "支払方法詳細名";
            lblTitlePaymentDetail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmMstPaymentDetail
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(504, 301);
            Controls.Add(pnlHeader);
            Controls.Add(btnOk);
            Controls.Add(btnClose);
            Controls.Add(ssMain);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "frmMstPaymentDetail";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "支払方法詳細";
            ssMain.ResumeLayout(false);
            ssMain.PerformLayout();
            pnlHeader.ResumeLayout(false);
            pnlBalance.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pbLogoImage).EndInit();
            ((System.ComponentModel.ISupportInitialize)txtPaymentDetail).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual System.Windows.Forms.StatusStrip ssMain { get; set; }
        internal virtual System.Windows.Forms.ToolStripStatusLabel tssMain { get; set; }
        internal virtual GcButton btnClose
        {
            get
            {
                return _btnClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _btnClose;
                if (withEventsField != null)
                {
                    withEventsField.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        private GcButton _btnClose;

        internal virtual GcButton btnOk
        {
            get
            {
                return _btnOk;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _btnOk;
                if (withEventsField != null)
                {
                    withEventsField.Click -= btnOk_Click;
                }

                _btnOk = value;
                if (_btnOk != null)
                {
                    _btnOk.Click += btnOk_Click;
                }
            }
        }

        private GcButton _btnOk;
        internal virtual System.Windows.Forms.Panel pnlHeader { get; set; }
        internal virtual GcTextBox txtPaymentDetail { get; set; }
        internal virtual System.Windows.Forms.Label lblTitlePaymentDetail { get; set; }
        internal virtual System.Windows.Forms.Label lblTitleInfo01 { get; set; }
        internal virtual System.Windows.Forms.Label lblTitleLogoImage { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbLogoImage
        {
            get
            {
                return _pbLogoImage;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _pbLogoImage;
                if (withEventsField != null)
                {
                    withEventsField.DragEnter -= pbImage_DragEnter;
                    withEventsField.DragDrop -= pbImage_DragDrop;
                }

                _pbLogoImage = value;
                if (_pbLogoImage != null)
                {
                    _pbLogoImage.DragEnter += pbImage_DragEnter;
                    _pbLogoImage.DragDrop += pbImage_DragDrop;
                }
            }
        }

        private System.Windows.Forms.PictureBox _pbLogoImage;
        internal virtual GcButton btnImageSelect
        {
            get
            {
                return _btnImageSelect;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _btnImageSelect;
                if (withEventsField != null)
                {
                    withEventsField.Click -= btnImageSelect_Click;
                }

                _btnImageSelect = value;
                if (_btnImageSelect != null)
                {
                    _btnImageSelect.Click += btnImageSelect_Click;
                }
            }
        }

        private GcButton _btnImageSelect;
        internal virtual GcButton btnImageClear
        {
            get
            {
                return _btnImageClear;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _btnImageClear;
                if (withEventsField != null)
                {
                    withEventsField.Click -= btnImageClear_Click;
                }

                _btnImageClear = value;
                if (_btnImageClear != null)
                {
                    _btnImageClear.Click += btnImageClear_Click;
                }
            }
        }

        private GcButton _btnImageClear;
        internal virtual GcButton btnImageKaiten
        {
            get
            {
                return _btnImageKaiten;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField = _btnImageKaiten;
                if (withEventsField != null)
                {
                    withEventsField.Click -= btnImageKaiten_Click;
                }

                _btnImageKaiten = value;
                if (_btnImageKaiten != null)
                {
                    _btnImageKaiten.Click += btnImageKaiten_Click;
                }
            }
        }

        private GcButton _btnImageKaiten;
        internal virtual System.Windows.Forms.Label lblTitleBalance { get; set; }
        internal virtual System.Windows.Forms.Panel pnlBalance { get; set; }
        internal virtual GcRadioButton rbBalance2 { get; set; }
        internal virtual GcRadioButton rbBalance1 { get; set; }
    }
}
