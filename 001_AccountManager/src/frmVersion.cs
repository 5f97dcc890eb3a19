namespace AccountManager
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public sealed class frmVersion : AccountManager.BaseForm
	{
		public frmVersion()
		{
			// Load is hooked before InitializeComponent, and the labels are filled only when the
			// form loads, after all controls exist.
			Load += Form_Load;
			InitializeComponent();
		}

		//Form は、dispose をオーバーライドしてコンポーネント一覧をクリーンアップします。
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// base.Dispose sits in finally so that it runs even if disposing the components
				// throws.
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

		//Windows フォーム デザイナーで必要です
		private System.ComponentModel.IContainer components;
		[global::System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmVersion));
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.LogoPictureBox = new System.Windows.Forms.PictureBox();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.LabelProductName = new System.Windows.Forms.Label();
			this.LabelCopyright = new System.Windows.Forms.Label();
			this.lblMailTo = new System.Windows.Forms.LinkLabel();
			this.LabelDBVersion = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.LogoPictureBox).BeginInit();
			this.SuspendLayout();

			// 
			// btnClose
			// 
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f);
			this.btnClose.Location = new System.Drawing.Point(302, 212);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(100, 32);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "OK";
			this.btnClose.UseVisualStyleBackColor = false;
			// 
			// LogoPictureBox
			// 
			this.LogoPictureBox.Image = (System.Drawing.Image)resources.GetObject("LogoPictureBox.Image");
			this.LogoPictureBox.Location = new System.Drawing.Point(12, 11);
			this.LogoPictureBox.Name = "LogoPictureBox";
			this.LogoPictureBox.Size = new System.Drawing.Size(159, 233);
			this.LogoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.LogoPictureBox.TabIndex = 13;
			this.LogoPictureBox.TabStop = false;
			// 
			// LabelVersion
			// 
			this.LabelVersion.AutoSize = true;
			this.LabelVersion.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.LabelVersion.Location = new System.Drawing.Point(197, 76);
			this.LabelVersion.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
			this.LabelVersion.MaximumSize = new System.Drawing.Size(0, 16);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(51, 15);
			this.LabelVersion.TabIndex = 1;
			this.LabelVersion.Text = "バージョン";
			this.LabelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelProductName
			// 
			this.LabelProductName.AutoSize = true;
			this.LabelProductName.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.LabelProductName.Location = new System.Drawing.Point(197, 42);
			this.LabelProductName.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
			this.LabelProductName.MaximumSize = new System.Drawing.Size(0, 16);
			this.LabelProductName.Name = "LabelProductName";
			this.LabelProductName.Size = new System.Drawing.Size(43, 15);
			this.LabelProductName.TabIndex = 0;
			this.LabelProductName.Text = "製品名";
			this.LabelProductName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// LabelCopyright
			// 
			this.LabelCopyright.AutoSize = true;
			this.LabelCopyright.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.LabelCopyright.Location = new System.Drawing.Point(197, 144);
			this.LabelCopyright.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
			this.LabelCopyright.MaximumSize = new System.Drawing.Size(0, 16);
			this.LabelCopyright.Name = "LabelCopyright";
			this.LabelCopyright.Size = new System.Drawing.Size(43, 15);
			this.LabelCopyright.TabIndex = 3;
			this.LabelCopyright.Text = "著作権";
			this.LabelCopyright.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMailTo
			// 
			this.lblMailTo.AutoSize = true;
			this.lblMailTo.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f);
			this.lblMailTo.Location = new System.Drawing.Point(197, 178);
			this.lblMailTo.Name = "lblMailTo";
			this.lblMailTo.Size = new System.Drawing.Size(69, 15);
			this.lblMailTo.TabIndex = 4;
			this.lblMailTo.TabStop = true;
			this.lblMailTo.Text = "メールはこちら";
			// 
			// LabelDBVersion
			// 
			this.LabelDBVersion.AutoSize = true;
			this.LabelDBVersion.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)128);
			this.LabelDBVersion.Location = new System.Drawing.Point(197, 110);
			this.LabelDBVersion.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
			this.LabelDBVersion.MaximumSize = new System.Drawing.Size(0, 16);
			this.LabelDBVersion.Name = "LabelDBVersion";
			this.LabelDBVersion.Size = new System.Drawing.Size(66, 15);
			this.LabelDBVersion.TabIndex = 2;
			this.LabelDBVersion.Text = "DBバージョン";
			this.LabelDBVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmVersion
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 12.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Beige;
			this.ClientSize = new System.Drawing.Size(414, 255);
			this.Controls.Add(this.LabelDBVersion);
			this.Controls.Add(this.lblMailTo);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.LogoPictureBox);
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.LabelProductName);
			this.Controls.Add(this.LabelCopyright);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmVersion";
			this.Padding = new System.Windows.Forms.Padding(9, 8, 9, 8);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "バージョン情報";
			((System.ComponentModel.ISupportInitialize)this.LogoPictureBox).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal System.Windows.Forms.Label LabelVersion
		{
			get
			{
				return _LabelVersion;
			}

			// Synchronized makes the setter lock on the form instance while it swaps the field.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LabelVersion = value;
			}
		}
		private System.Windows.Forms.Label _LabelVersion;
		internal System.Windows.Forms.Label LabelProductName
		{
			get
			{
				return _LabelProductName;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LabelProductName = value;
			}
		}
		private System.Windows.Forms.Label _LabelProductName;
		internal System.Windows.Forms.Label LabelCopyright
		{
			get
			{
				return _LabelCopyright;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LabelCopyright = value;
			}
		}
		private System.Windows.Forms.Label _LabelCopyright;
		internal System.Windows.Forms.PictureBox LogoPictureBox
		{
			get
			{
				return _LogoPictureBox;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LogoPictureBox = value;
			}
		}
		private System.Windows.Forms.PictureBox _LogoPictureBox;
		internal GrapeCity.Win.Buttons.GcButton btnClose
		{
			get
			{
				return _btnClose;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// The old button is unhooked before the new one is hooked, so replacing btnClose
				// neither leaves the old button closing the form nor wires the handler twice;
				// assigning null just unhooks.
				var withBlock = _btnClose;
				if (withBlock is not null)
					withBlock.Click -= btnClose_Click;
				_btnClose = value;
				withBlock = _btnClose;
				if (withBlock is not null)
					withBlock.Click += btnClose_Click;
			}
		}
		private GrapeCity.Win.Buttons.GcButton _btnClose;
		internal System.Windows.Forms.LinkLabel lblMailTo
		{
			get
			{
				return _lblMailTo;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				// Same swap pattern as btnClose, applied to the link's LinkClicked handler.
				System.Windows.Forms.LinkLabelLinkClickedEventHandler withEventArgs = lblMailTo_LinkClicked;
				if (_lblMailTo is not null)
				{
					_lblMailTo.LinkClicked -= withEventArgs;
				}

				_lblMailTo = value;
				if (_lblMailTo is not null)
				{
					_lblMailTo.LinkClicked += withEventArgs;
				}
			}
		}
		private System.Windows.Forms.LinkLabel _lblMailTo;
		internal System.Windows.Forms.Label LabelDBVersion
		{
			get
			{
				return _LabelDBVersion;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			set
			{
				_LabelDBVersion = value;
			}
		}
		private System.Windows.Forms.Label _LabelDBVersion;

		/// <summary>
		/// フォーム読込時にバージョン情報を表示する
		/// </summary>
		private void Form_Load(object sender, System.EventArgs e)
		{
			// 製品名
			LabelProductName.Text = My.MyProject.Application.Info.ProductName;

			// バージョン
			LabelVersion.Text = string.Format("バージョン {0}", My.MyProject.Application.Info.Version.ToString());

			// DBバージョン
			LabelDBVersion.Text = string.Format("DBバージョン {0}", Common.DBVersion);

			// 著作権
			LabelCopyright.Text = My.MyProject.Application.Info.Copyright;
		}

		/// <summary>
		/// OKボタン押下時にフォームを閉じる
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// メールリンク押下時にメーラーを起動する
		/// </summary>
		private void lblMailTo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Starting a mailto URI hands it to the registered mail handler; if that fails, the
			// error is logged and reported as Fatal002 with the subject メール送信.
			try
			{
				// メーラー起動
				System.Diagnostics.Process.Start("mailto:" + Env.MailAddress);
			}
			catch (System.Exception ex)
			{
				AppLib.Logger.WriteLog(ex.Message);
				AppLib.MessageBx.ShowExclamation(Message.Fatal002, "メール送信");
			}
		}
	}
}
