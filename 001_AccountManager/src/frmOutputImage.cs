/*
 * Copies images to a folder the user picks, running the copy in a modal progress dialog. On load
 * the folder box is refilled from the setting saved under the control's name with the "indiv."
 * key. The Output button or F10 checks that a folder was entered, then passes ProcNo to the
 * progress dialog. The folder is saved again only after that dialog closes.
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
	/// 画像出力。一覧（出納一覧または商品一覧）に表示中の行の画像を、摘要などを付けた名前で
	/// 指定フォルダにコピーします。呼び出し元は Owner に一覧の画面を、ProcNo に出力処理を設定します。
	/// </summary>
	[DesignerGenerated]
	public class frmOutputImage : BaseForm
	{
		public frmOutputImage()
		{
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);
			// Stays なし until the caller assigns a process before showing the form.
			ProcNo = frmProgress.処理.なし;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOutputImage));
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.btnOutput = new GrapeCity.Win.Buttons.GcButton();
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
			// btnOutput
			// 
			this.btnOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOutput.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnOutput.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnOutput.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnOutput.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnOutput.Location = new System.Drawing.Point(306, 111);
			this.btnOutput.Name = "btnOutput";
			this.btnOutput.Size = new System.Drawing.Size(100, 32);
			this.btnOutput.TabIndex = 1;
			this.btnOutput.Text = "出力 (F10)";
			this.btnOutput.UseVisualStyleBackColor = false;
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
			this.lblTitleInfo01.Text = "出力先";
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
			// frmOutputImage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(524, 171);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnOutput);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmOutputImage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "画像出力";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtFolder)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
			this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
		}

		internal GrapeCity.Win.Buttons.GcButton btnClose;
		internal GrapeCity.Win.Buttons.GcButton btnOutput;
		internal System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel tssMain;
		internal System.Windows.Forms.Panel pnlHeader;
		internal System.Windows.Forms.Label lblTitleInfo01;
		internal System.Windows.Forms.Label lblTitleFolder;
		internal GrapeCity.Win.Editors.GcTextBox txtFolder;
		internal GrapeCity.Win.Buttons.GcButton btnFolder;

		/// <summary>
		/// 進捗画面で行う出力処理（メイン画像出力／詳細画像出力）
		/// </summary>
		public frmProgress.処理 ProcNo { get; set; }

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
				case Keys.F10:
					{
						// Focus moves to the button and queued messages are processed first, so
						// the text box finishes its editing before the click runs.
						btnOutput.Focus();
						Application.DoEvents();
						btnOutput.PerformClick();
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

		// フォルダの選択
		private void btnFolder_Click(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog())
			{
				dlg.Description = "フォルダを選択してください。";
				// Only an existing directory becomes the dialog's start point. If the user
				// cancels, the text box keeps its old value.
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

		// 出力
		private void btnOutput_Click(object sender, EventArgs e)
		{
			// Only checks that the box is not empty, using the label text as the field name.
			// Whether the folder exists is not checked here.
			if (!ControlUtil.ValidateRequired(txtFolder, lblTitleFolder.Text))
			{
				return;
			}
			RunProgress(ProcNo);
		}

		// 進捗画面で処理を行い、フォルダを次回のために保存
		private void RunProgress(frmProgress.処理 proc)
		{
			try
			{
				var frm = new frmProgress();
				frm.Owner = this;
				frm.ProcNo = proc;
				frm.ShowDialog();
				frm.Dispose();
				// Skipped if creating or showing the progress dialog throws, so a failed run keeps
				// the previous saved folder.
				SetSettingData(txtFolder.Name, txtFolder.Text, "indiv.");
			}
			catch (Exception ex)
			{
				// The log and the message both report the failure as a launch failure, whatever
				// step threw.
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
