namespace AccountManager {

    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmImage : BaseForm {

        // フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components is object) {
                    components.Dispose();
                }
            }
            finally {
                base.Dispose(disposing);
            }
        }

        // Windows フォーム デザイナーで必要です。
        private System.ComponentModel.IContainer components;

        // メモ: 以下のプロシージャは Windows フォーム デザイナーで必要です。
        // Windows フォーム デザイナーを使用して変更できます。  
        // コード エディターを使って変更しないでください。
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImage));
            _ssMain = new System.Windows.Forms.StatusStrip();
            _tssMain = new System.Windows.Forms.ToolStripStatusLabel();
            _btnClose = new GrapeCity.Win.Buttons.GcButton();
            _btnClose.Click += new System.EventHandler(btnClose_Click);
            _msMain = new System.Windows.Forms.MenuStrip();
            _tsMenuFile = new System.Windows.Forms.ToolStripMenuItem();
            _tsMenuItemVersion = new System.Windows.Forms.ToolStripMenuItem();
            _tsMenuItemVersion.Click += new System.EventHandler(tsMenuItemVersion_Click);
            _tsMenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            _tsMenuItemClose.Click += new System.EventHandler(tsMenuItemClose_Click);
            _pbImage = new System.Windows.Forms.PictureBox();
            _btnNext = new GrapeCity.Win.Buttons.GcButton();
            _btnNext.Click += new System.EventHandler(btnNext_Click);
            _btnPrev = new GrapeCity.Win.Buttons.GcButton();
            _btnPrev.Click += new System.EventHandler(btnPrev_Click);
            _ssMain.SuspendLayout();
            _msMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_pbImage).BeginInit();
            SuspendLayout();
            // 
            // ssMain
            // 
            _ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            _ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._tssMain });
            _ssMain.Location = new System.Drawing.Point(0, 259);
            _ssMain.Name = "ssMain";
            _ssMain.Size = new System.Drawing.Size(464, 22);
            _ssMain.TabIndex = 4;
            _ssMain.Text = "StatusStrip1";
            // 
            // tssMain
            // 
            _tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            _tssMain.Name = "tssMain";
            _tssMain.Size = new System.Drawing.Size(449, 17);
            _tssMain.Spring = true;
            _tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnClose
            // 
            _btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
            _btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
            _btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Default;
            _btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9.0F);
            _btnClose.Location = new System.Drawing.Point(352, 221);
            _btnClose.Name = "btnClose";
            _btnClose.Size = new System.Drawing.Size(100, 32);
            _btnClose.TabIndex = 3;
            _btnClose.Text = "終了 (F12)";
            _btnClose.UseVisualStyleBackColor = false;
            // 
            // msMain
            // 
            _msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._tsMenuFile });
            _msMain.Location = new System.Drawing.Point(0, 0);
            _msMain.Name = "msMain";
            _msMain.Size = new System.Drawing.Size(464, 24);
            _msMain.TabIndex = 0;
            _msMain.Text = "MenuStrip1";
            // 
            // tsMenuFile
            // 
            _tsMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this._tsMenuItemVersion, this._tsMenuItemClose });
            _tsMenuFile.Name = "tsMenuFile";
            _tsMenuFile.Size = new System.Drawing.Size(67, 20);
            _tsMenuFile.Text = "ファイル(&F)";
            // 
            // tsMenuItemVersion
            // 
            _tsMenuItemVersion.Name = "tsMenuItemVersion";
            _tsMenuItemVersion.Size = new System.Drawing.Size(157, 22);
            _tsMenuItemVersion.Text = "バージョン情報(&V)";
            // 
            // tsMenuItemClose
            // 
            _tsMenuItemClose.Name = "tsMenuItemClose";
            _tsMenuItemClose.Size = new System.Drawing.Size(157, 22);
            _tsMenuItemClose.Text = "終了(&X)";
            // 
            // pbImage
            // 
            _pbImage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _pbImage.BackColor = System.Drawing.Color.White;
            _pbImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            _pbImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _pbImage.Location = new System.Drawing.Point(6, 27);
            _pbImage.Name = "pbImage";
            _pbImage.Size = new System.Drawing.Size(452, 188);
            _pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            _pbImage.TabIndex = 44;
            _pbImage.TabStop = false;
            // 
            // btnNext
            // 
            _btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _btnNext.BackColor = System.Drawing.Color.WhiteSmoke;
            _btnNext.DisabledForeColor = System.Drawing.Color.LightGray;
            _btnNext.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Default;
            _btnNext.Font = new System.Drawing.Font("Yu Gothic UI", 9.0F);
            _btnNext.Location = new System.Drawing.Point(246, 221);
            _btnNext.Name = "btnNext";
            _btnNext.Size = new System.Drawing.Size(100, 32);
            _btnNext.TabIndex = 2;
            _btnNext.Text = "次へ";
            _btnNext.UseVisualStyleBackColor = false;
            // 
            // btnPrev
            // 
            _btnPrev.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _btnPrev.BackColor = System.Drawing.Color.WhiteSmoke;
            _btnPrev.DisabledForeColor = System.Drawing.Color.LightGray;
            _btnPrev.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Default;
            _btnPrev.Font = new System.Drawing.Font("Yu Gothic UI", 9.0F);
            _btnPrev.Location = new System.Drawing.Point(140, 221);
            _btnPrev.Name = "btnPrev";
            _btnPrev.Size = new System.Drawing.Size(100, 32);
            _btnPrev.TabIndex = 1;
            _btnPrev.Text = "前へ";
            _btnPrev.UseVisualStyleBackColor = false;
            // 
            // frmImage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 12.0F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(464, 281);
            Controls.Add(this._btnPrev);
            Controls.Add(this._btnNext);
            Controls.Add(this._pbImage);
            Controls.Add(this._msMain);
            Controls.Add(this._btnClose);
            Controls.Add(this._ssMain);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MinimumSize = new System.Drawing.Size(480, 320);
            Name = "frmImage";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "画像";
            _ssMain.ResumeLayout(false);
            _ssMain.PerformLayout();
            _msMain.ResumeLayout(false);
            _msMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_pbImage).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.Windows.Forms.StatusStrip _ssMain;

        internal virtual System.Windows.Forms.StatusStrip ssMain {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _ssMain;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                _ssMain = value;
            }
        }

        private System.Windows.Forms.ToolStripStatusLabel _tssMain;

        internal virtual System.Windows.Forms.ToolStripStatusLabel tssMain {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tssMain;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                _tssMain = value;
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnClose;

        internal virtual GrapeCity.Win.Buttons.GcButton btnClose {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _btnClose;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnClose != null) {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose != null) {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        private System.Windows.Forms.MenuStrip _msMain;

        internal virtual System.Windows.Forms.MenuStrip msMain {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _msMain;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                _msMain = value;
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _tsMenuFile;

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuFile {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tsMenuFile;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                _tsMenuFile = value;
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _tsMenuItemVersion;

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemVersion {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tsMenuItemVersion;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_tsMenuItemVersion != null) {
                    _tsMenuItemVersion.Click -= tsMenuItemVersion_Click;
                }

                _tsMenuItemVersion = value;
                if (_tsMenuItemVersion != null) {
                    _tsMenuItemVersion.Click += tsMenuItemVersion_Click;
                }
            }
        }

        private System.Windows.Forms.ToolStripMenuItem _tsMenuItemClose;

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemClose {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _tsMenuItemClose;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_tsMenuItemClose != null) {
                    _tsMenuItemClose.Click -= tsMenuItemClose_Click;
                }

                _tsMenuItemClose = value;
                if (_tsMenuItemClose != null) {
                    _tsMenuItemClose.Click += tsMenuItemClose_Click;
                }
            }
        }

        private System.Windows.Forms.PictureBox _pbImage;

        internal virtual System.Windows.Forms.PictureBox pbImage {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _pbImage;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                _pbImage = value;
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnNext;

        internal virtual GrapeCity.Win.Buttons.GcButton btnNext {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _btnNext;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnNext != null) {
                    _btnNext.Click -= btnNext_Click;
                }

                _btnNext = value;
                if (_btnNext != null) {
                    _btnNext.Click += btnNext_Click;
                }
            }
        }

        private GrapeCity.Win.Buttons.GcButton _btnPrev;

        internal virtual GrapeCity.Win.Buttons.GcButton btnPrev {
            [System.Diagnostics.DebuggerNonUserCode()]
            get {
                return _btnPrev;
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (_btnPrev != null) {
                    _btnPrev.Click -= btnPrev_Click;
                }

                _btnPrev = value;
                if (_btnPrev != null) {
                    _btnPrev.Click += btnPrev_Click;
                }
            }
        }
    }
}
