/*
 * Lets the user pick a folder, then runs a backup to it or a restore from it through frmProgress,
 * which does the copying. Both buttons require a folder. A restore also requires that the folder
 * exists and that the user confirms overwriting, and afterwards sets SaveFlag so that closing
 * returns DialogResult.Yes. The chosen folder is remembered for this form under the "indiv."
 * prefix and reloaded on Load.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
	/// <summary>
	/// バックアップと復元。指定フォルダにデータベースと画像をコピーし（バックアップ）、
	/// 指定フォルダからデータベースと画像を戻します（復元）。処理は進捗画面で行います。
	/// </summary>
	[DesignerGenerated]
	public class frmBackup : BaseForm
	{
		public frmBackup()
		{
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
			SaveFlag = false;

			// この呼び出しはデザイナーで必要です。
			InitializeComponent();
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBackup));
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.btnBackup = new GrapeCity.Win.Buttons.GcButton();
			this.btnRestore = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.lblTitleFolder = new System.Windows.Forms.Label();
			this.txtFolder = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.btnFolder = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtFolder)).BeginInit();
			this.SuspendLayout();
			// 
			// btnBackup
			// 
			this.btnBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBackup.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnBackup.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnBackup.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnBackup.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnBackup.Location = new System.Drawing.Point(200, 111);
			this.btnBackup.Name = "btnBackup";
			this.btnBackup.Size = new System.Drawing.Size(100, 32);
			this.btnBackup.TabIndex = 1;
			this.btnBackup.Text = "バックアップ";
			this.btnBackup.UseVisualStyleBackColor = false;
			// 
			// btnRestore
			// 
			this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRestore.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnRestore.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnRestore.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnRestore.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnRestore.Location = new System.Drawing.Point(306, 111);
			this.btnRestore.Name = "btnRestore";
			this.btnRestore.Size = new System.Drawing.Size(100, 32);
			this.btnRestore.TabIndex = 2;
			this.btnRestore.Text = "復元";
			this.btnRestore.UseVisualStyleBackColor = false;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnClose.Location = new System.Drawing.Point(412, 111);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(100, 32);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "終了 (F12)";
			this.btnClose.UseVisualStyleBackColor = false;
			// 
			// ssMain
			// 
			this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMain});
			this.ssMain.Location = new System.Drawing.Point(0, 149);
			this.ssMain.Name = "ssMain";
			this.ssMain.Size = new System.Drawing.Size(524, 22);
			this.ssMain.TabIndex = 99;
			this.ssMain.Text = "StatusStrip1";
			// 
			// tssMain
			// 
			this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tssMain.Name = "tssMain";
			this.tssMain.Size = new System.Drawing.Size(509, 17);
			this.tssMain.Spring = true;
			this.tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlHeader
			// 
			this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHeader.BackColor = System.Drawing.Color.Beige;
			this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHeader.Controls.Add(this.lblTitleInfo01);
			this.pnlHeader.Controls.Add(this.lblTitleFolder);
			this.pnlHeader.Controls.Add(this.txtFolder);
			this.pnlHeader.Controls.Add(this.btnFolder);
			this.pnlHeader.Location = new System.Drawing.Point(12, 12);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(500, 93);
			this.pnlHeader.TabIndex = 0;
			// 
			// lblTitleInfo01
			// 
			this.lblTitleInfo01.AutoEllipsis = true;
			this.lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo01.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo01.Name = "lblTitleInfo01";
			this.lblTitleInfo01.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo01.Size = new System.Drawing.Size(120, 24);
			this.lblTitleInfo01.TabIndex = 0;
			this.lblTitleInfo01.Text = "バックアップ先";
			this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleFolder
			// 
			this.lblTitleFolder.AutoEllipsis = true;
			this.lblTitleFolder.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleFolder.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleFolder.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleFolder.Location = new System.Drawing.Point(10, 40);
			this.lblTitleFolder.Name = "lblTitleFolder";
			this.lblTitleFolder.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleFolder.Size = new System.Drawing.Size(80, 24);
			this.lblTitleFolder.TabIndex = 1;
			this.lblTitleFolder.Text = "フォルダ";
			this.lblTitleFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtFolder
			// 
			this.txtFolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtFolder.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtFolder.DropDown.AllowDrop = false;
			this.txtFolder.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtFolder.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtFolder.HighlightText = true;
			this.txtFolder.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txtFolder.Location = new System.Drawing.Point(96, 40);
			this.txtFolder.MaxLength = 260;
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new System.Drawing.Size(320, 24);
			this.txtFolder.TabIndex = 2;
			// 
			// btnFolder
			// 
			this.btnFolder.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnFolder.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnFolder.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnFolder.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnFolder.Location = new System.Drawing.Point(422, 40);
			this.btnFolder.Name = "btnFolder";
			this.btnFolder.Size = new System.Drawing.Size(60, 24);
			this.btnFolder.TabIndex = 3;
			this.btnFolder.Text = "参照";
			this.btnFolder.UseVisualStyleBackColor = false;
			// 
			// frmBackup
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(524, 171);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnBackup);
			this.Controls.Add(this.btnRestore);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmBackup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "バックアップ";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtFolder)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
			this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
		}

		internal GrapeCity.Win.Buttons.GcButton btnClose;
		internal GrapeCity.Win.Buttons.GcButton btnBackup;
		internal GrapeCity.Win.Buttons.GcButton btnRestore;
		internal System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel tssMain;
		internal System.Windows.Forms.Panel pnlHeader;
		internal System.Windows.Forms.Label lblTitleInfo01;
		internal System.Windows.Forms.Label lblTitleFolder;
		internal GrapeCity.Win.Editors.GcTextBox txtFolder;
		internal GrapeCity.Win.Buttons.GcButton btnFolder;

		/// <summary>
		/// 復元したかどうか（閉じる時に DialogResult.Yes を返す）
		/// </summary>
		private bool SaveFlag { get; set; }

		private void Form_Load(object sender, EventArgs e)
		{
			// 前回のフォルダ
			txtFolder.Text = GetSettingData(txtFolder.Name, "indiv.");
			ActiveControl = txtFolder;
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F12:
					{
						// Focusing the button first lets the current control finish its leave and
						// validation, and DoEvents processes those events before the click runs.
						btnClose.Focus();
						Application.DoEvents();
						btnClose.PerformClick();
						break;
					}
			}
		}

		// フォルダの選択
		private void btnFolder_Click(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog())
			{
				dlg.Description = "フォルダを選択してください。";
				// An existing folder becomes the dialog's starting point; otherwise the dialog
				// opens at its default location.
				if (Directory.Exists(txtFolder.Text))
				{
					dlg.SelectedPath = txtFolder.Text;
				}
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					txtFolder.Text = dlg.SelectedPath;
				}
			}
		}

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 復元していれば呼び出し元で再表示
			if (SaveFlag)
			{
				// Tells the caller, through ShowDialog's result, that a restore was run.
				DialogResult = DialogResult.Yes;
			}
		}

		// バックアップ
		private void btnBackup_Click(object sender, EventArgs e)
		{
			if (!ControlUtil.ValidateRequired(txtFolder, lblTitleFolder.Text))
			{
				return;
			}
			RunProgress(frmProgress.処理.バックアップ作成);
		}

		// 復元
		private void btnRestore_Click(object sender, EventArgs e)
		{
			if (!ControlUtil.ValidateRequired(txtFolder, lblTitleFolder.Text))
			{
				return;
			}
			// Only a restore checks that the folder exists; a backup target is passed on as
			// entered.
			if (!Directory.Exists(txtFolder.Text))
			{
				MessageBx.ShowWarning("フォルダが存在しません。");
				txtFolder.Focus();
				return;
			}
			if (MessageBx.ShowQuestion("バックアップを復元すると、現在のデータは上書きされます。\r\n復元しますか？") != DialogResult.Yes)
			{
				return;
			}
			RunProgress(frmProgress.処理.バックアップ復元);
			// RunProgress catches its own exceptions, so this line runs after any confirmed
			// restore attempt.
			SaveFlag = true;
		}

		// 進捗画面で処理を行い、フォルダを次回のために保存
		private void RunProgress(frmProgress.処理 proc)
		{
			try
			{
				var frm = new frmProgress();
				frm.Owner = this;
				frm.ProcNo = proc;
				// Modal and owned by this form; ProcNo selects the operation.
				frm.ShowDialog();
				frm.Dispose();
				// Reached only if the dialog ran without an exception, so a failed start leaves
				// the stored folder unchanged.
				SetSettingData(txtFolder.Name, txtFolder.Text, "indiv.");
			}
			catch (Exception ex)
			{
				Logger.WriteLog("{0}に失敗しました。", "起動");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("{0}に失敗しました。", "起動");
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
