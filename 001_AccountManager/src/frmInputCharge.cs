/*
 * Form that records one charge as a single cash-in/out entry. On load it fills the charge combo
 * and sets the date to BaseDate or today. On save it validates the input and builds one deposit
 * amount row, plus a withdrawal row when the selected combination has a source. It adds one header
 * row and no detail rows, then passes them to SetAccount. After a successful save it updates
 * HeaderNo and HeaderDate and sets SaveFlag, so closing the form reports DialogResult.Yes to the
 * caller.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
	/// <summary>
	/// チャージの入力画面。チャージマスタの組み合わせで、チャージ元から出金しチャージ先へ入金する
	/// 入出金を 1 件登録します（チャージ元が「なし」なら入金のみ）。
	/// </summary>
	[DesignerGenerated]
	public class frmInputCharge : BaseForm
	{
		/// <summary>
		/// Defaults are set here; a caller editing an existing entry must set HeaderDate and
		/// HeaderNo after construction and before the form loads.
		/// </summary>
		public frmInputCharge()
		{
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(Form_Closing);
			HeaderDate = "";
			HeaderNo = 0;
			BaseDate = null;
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
			GrapeCity.Win.Editors.Fields.DateYearField dtDateYear = new GrapeCity.Win.Editors.Fields.DateYearField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dtDateLiteral1 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateMonthField dtDateMonth = new GrapeCity.Win.Editors.Fields.DateMonthField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dtDateLiteral2 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateDayField dtDateDay = new GrapeCity.Win.Editors.Fields.DateDayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numAmountSign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numAmountInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputCharge));
			this.btnSave = new GrapeCity.Win.Buttons.GcButton();
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.lblTitleDate = new System.Windows.Forms.Label();
			this.dtDate = new GrapeCity.Win.Editors.GcDate(this.components);
			this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleCharge = new System.Windows.Forms.Label();
			this.cboCharge = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton2 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleAmount = new System.Windows.Forms.Label();
			this.numAmount = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitleRemarks = new System.Windows.Forms.Label();
			this.txtRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.ssMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCharge)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).BeginInit();
			this.SuspendLayout();
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnSave.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnSave.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnSave.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnSave.Location = new System.Drawing.Point(306, 191);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(100, 32);
			this.btnSave.TabIndex = 1;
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
			this.btnClose.Location = new System.Drawing.Point(412, 191);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(100, 32);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "終了 (F12)";
			this.btnClose.UseVisualStyleBackColor = false;
			// 
			// ssMain
			// 
			this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssMain});
			this.ssMain.Location = new System.Drawing.Point(0, 229);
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
			this.pnlHeader.Controls.Add(this.lblTitleDate);
			this.pnlHeader.Controls.Add(this.dtDate);
			this.pnlHeader.Controls.Add(this.lblTitleCharge);
			this.pnlHeader.Controls.Add(this.cboCharge);
			this.pnlHeader.Controls.Add(this.lblTitleAmount);
			this.pnlHeader.Controls.Add(this.numAmount);
			this.pnlHeader.Controls.Add(this.lblTitleRemarks);
			this.pnlHeader.Controls.Add(this.txtRemarks);
			this.pnlHeader.Location = new System.Drawing.Point(12, 12);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(500, 173);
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
			this.lblTitleInfo01.Text = "チャージ情報";
			this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleDate
			// 
			this.lblTitleDate.AutoEllipsis = true;
			this.lblTitleDate.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleDate.Location = new System.Drawing.Point(10, 40);
			this.lblTitleDate.Name = "lblTitleDate";
			this.lblTitleDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleDate.Size = new System.Drawing.Size(80, 24);
			this.lblTitleDate.TabIndex = 1;
			this.lblTitleDate.Text = "日付";
			this.lblTitleDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dtDate
			// 
			this.dtDate.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dtDate.AlternateText.DisplayNull.Text = " ";
			this.dtDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dtDate.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.dtDate.DropDownCalendar.ShowToday = true;
			dtDateLiteral1.Text = "/";
			dtDateLiteral2.Text = "/";
			this.dtDate.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] {
            dtDateYear, dtDateLiteral1, dtDateMonth, dtDateLiteral2, dtDateDay});
			this.dtDate.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Popup;
			this.dtDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.dtDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dtDate.Location = new System.Drawing.Point(96, 40);
			this.dtDate.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.Name = "dtDate";
			this.dtDate.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton1});
			this.dtDate.Size = new System.Drawing.Size(160, 24);
			this.dtDate.TabIndex = 2;
			// 
			// DropDownButton1
			// 
			this.DropDownButton1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton1.ButtonWidth = 15;
			this.DropDownButton1.FlatAppearance.BorderSize = 0;
			this.DropDownButton1.Name = "DropDownButton1";
			// 
			// lblTitleCharge
			// 
			this.lblTitleCharge.AutoEllipsis = true;
			this.lblTitleCharge.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleCharge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleCharge.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleCharge.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleCharge.Location = new System.Drawing.Point(10, 70);
			this.lblTitleCharge.Name = "lblTitleCharge";
			this.lblTitleCharge.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleCharge.Size = new System.Drawing.Size(80, 24);
			this.lblTitleCharge.TabIndex = 3;
			this.lblTitleCharge.Text = "チャージ";
			this.lblTitleCharge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboCharge
			// 
			this.cboCharge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboCharge.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboCharge.DropDown.AllowResize = false;
			this.cboCharge.DropDown.ShowShadow = true;
			this.cboCharge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCharge.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboCharge.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboCharge.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboCharge.ListHeaderPane.Height = 23;
			this.cboCharge.ListHeaderPane.Visible = false;
			this.cboCharge.Location = new System.Drawing.Point(96, 70);
			this.cboCharge.MaxDropDownItems = 10;
			this.cboCharge.Name = "cboCharge";
			this.cboCharge.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton2});
			this.cboCharge.Size = new System.Drawing.Size(300, 24);
			this.cboCharge.TabIndex = 4;
			// 
			// DropDownButton2
			// 
			this.DropDownButton2.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton2.ButtonWidth = 15;
			this.DropDownButton2.FlatAppearance.BorderSize = 0;
			this.DropDownButton2.Name = "DropDownButton2";
			// 
			// lblTitleAmount
			// 
			this.lblTitleAmount.AutoEllipsis = true;
			this.lblTitleAmount.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleAmount.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleAmount.Location = new System.Drawing.Point(10, 100);
			this.lblTitleAmount.Name = "lblTitleAmount";
			this.lblTitleAmount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleAmount.Size = new System.Drawing.Size(80, 24);
			this.lblTitleAmount.TabIndex = 6;
			this.lblTitleAmount.Text = "金額";
			this.lblTitleAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numAmount
			// 
			this.numAmount.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmount.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numAmount.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numAmountInteger.GroupSizes = new int[] {3, 3, 0};
			this.numAmount.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {
            numAmountSign, numAmountInteger});
			this.numAmount.DropDown.AllowDrop = false;
			this.numAmount.Fields.DecimalPart.MaxDigits = 0;
			this.numAmount.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numAmount.Fields.IntegerPart.MaxDigits = 9;
			this.numAmount.Fields.IntegerPart.MinDigits = 1;
			this.numAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.numAmount.HighlightText = true;
			this.numAmount.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numAmount.Location = new System.Drawing.Point(96, 100);
			this.numAmount.MaxValue = (decimal)9999999;
			this.numAmount.MinValue = (decimal)0;
			this.numAmount.Name = "numAmount";
			this.numAmount.Size = new System.Drawing.Size(120, 24);
			this.numAmount.TabIndex = 7;
			this.numAmount.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitleRemarks
			// 
			this.lblTitleRemarks.AutoEllipsis = true;
			this.lblTitleRemarks.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleRemarks.Location = new System.Drawing.Point(10, 130);
			this.lblTitleRemarks.Name = "lblTitleRemarks";
			this.lblTitleRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleRemarks.Size = new System.Drawing.Size(80, 24);
			this.lblTitleRemarks.TabIndex = 8;
			this.lblTitleRemarks.Text = "備考";
			this.lblTitleRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtRemarks
			// 
			this.txtRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtRemarks.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtRemarks.DropDown.AllowDrop = false;
			this.txtRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtRemarks.HighlightText = true;
			this.txtRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtRemarks.Location = new System.Drawing.Point(96, 130);
			this.txtRemarks.MaxLength = 80;
			this.txtRemarks.Name = "txtRemarks";
			this.txtRemarks.Size = new System.Drawing.Size(380, 24);
			this.txtRemarks.TabIndex = 9;
			// 
			// frmInputCharge
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(524, 251);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmInputCharge";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "チャージ入力";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboCharge)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
		}

		internal GrapeCity.Win.Buttons.GcButton btnSave;
		internal GrapeCity.Win.Buttons.GcButton btnClose;
		internal System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel tssMain;
		internal System.Windows.Forms.Panel pnlHeader;
		internal System.Windows.Forms.Label lblTitleInfo01;
		internal System.Windows.Forms.Label lblTitleDate;
		internal GrapeCity.Win.Editors.GcDate dtDate;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton1;
		internal System.Windows.Forms.Label lblTitleCharge;
		internal GrapeCity.Win.Editors.GcComboBox cboCharge;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton2;
		internal System.Windows.Forms.Label lblTitleAmount;
		internal GrapeCity.Win.Editors.GcNumber numAmount;
		internal System.Windows.Forms.Label lblTitleRemarks;
		internal GrapeCity.Win.Editors.GcTextBox txtRemarks;

		/// <summary>
		/// 出納ヘッダの日付（修正時に呼び出し元が設定、保存後は保存した日付）
		/// </summary>
		public string HeaderDate { get; set; }

		/// <summary>
		/// 出納ヘッダ番号（0 は新規、保存後は保存した番号）
		/// </summary>
		public int HeaderNo { get; set; }

		/// <summary>
		/// 新規時の日付の初期値
		/// </summary>
		public DateTime? BaseDate { get; set; }

		/// <summary>
		/// 保存したかどうか（閉じる時に DialogResult.Yes を返す）
		/// </summary>
		private bool SaveFlag { get; set; }

		// 画面クリア
		private void ClearControls()
		{
			// Index -1 leaves nothing selected when the combo is empty, so the required check on
			// cboCharge then blocks saving.
			cboCharge.SelectedIndex = cboCharge.Items.Count > 0 ? 0 : -1;
			numAmount.Value = 0;
			txtRemarks.Clear();
		}

		// 入力チェック
		private bool ValidateControls()
		{
			if (!ControlUtil.ValidateRequired(dtDate, lblTitleDate.Text))
			{
				return false;
			}
			if (!ControlUtil.ValidateRequired(cboCharge, lblTitleCharge.Text))
			{
				return false;
			}
			// numAmount only accepts 0 to 9999999, so this leaves strictly positive amounts for
			// the save.
			if (numAmount.Value == null || numAmount.Value.Value == 0)
			{
				MessageBx.ShowWarning("{0}を入力して下さい。", lblTitleAmount.Text);
				numAmount.Focus();
				return false;
			}
			return true;
		}

		private void Form_Load(object sender, EventArgs e)
		{
			// コンボボックス
			GcComboBox argcbo = cboCharge;
			// The combo goes through a local passed by ref and is assigned back, so the field
			// follows any replacement instance the helper creates.
			Common.CreateComboBoxCharge(ref argcbo);
			cboCharge = argcbo;

			// 新規：基準日（なければ本日）
			ClearControls();
			dtDate.Value = BaseDate ?? DateAndTime.Today;

			ActiveControl = cboCharge;
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F10:
					{
						btnSave.Focus();
						// Pending messages from the focus change are processed before the click
						// handler runs, so the editor that lost focus finishes its input first.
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
			// 保存していれば呼び出し元で再検索
			if (SaveFlag)
			{
				// Setting DialogResult here makes ShowDialog return Yes, which tells the caller to
				// search again.
				DialogResult = DialogResult.Yes;
			}
		}

		// 保存
		private void btnSave_Click(object sender, EventArgs e)
		{
			if (!ValidateControls())
			{
				return;
			}
			try
			{
				// The same yyyy/MM/dd form is compared with HeaderDate after saving to detect a
				// date change.
				string date = dtDate.Value.Value.ToString("yyyy/MM/dd");
				// チャージの組み合わせ（3,4: 入金支払方法・詳細 5,6: 出金支払方法・詳細）
				var item = cboCharge.SelectedItem;
				// An outMethod of 0 means the combination has no source, and the entry becomes a
				// deposit only.
				int inMethod = Conversions.ToInteger(item.SubItems[3].Value);
				int inDetail = Conversions.ToInteger(item.SubItems[4].Value);
				int outMethod = Conversions.ToInteger(item.SubItems[5].Value);
				int outDetail = Conversions.ToInteger(item.SubItems[6].Value);
				int amount = Convert.ToInt32(numAmount.Value ?? 0);

				var da = new DatabaseAccess();
				// For example, outMethod 3 gives two rows with amount numbers 1 (deposit) and 2
				// (withdrawal), while outMethod 0 gives only the deposit row.
				da.Data_AccountAmount = new DatabaseAccess.出納金額レイアウト[outMethod > 0 ? 2 : 1];
				// 入金（チャージ先）
				da.Data_AccountAmount[0].C01_日付 = date;
				da.Data_AccountAmount[0].C02_ヘッダ番号 = HeaderNo;
				da.Data_AccountAmount[0].C03_金額番号 = 1;
				da.Data_AccountAmount[0].C04_入出金区分 = (int)Def.入出金区分.入金;
				da.Data_AccountAmount[0].C05_支払方法コード = inMethod;
				da.Data_AccountAmount[0].C07_支払方法詳細コード = inDetail;
				da.Data_AccountAmount[0].C09_金額 = amount;
				da.Data_AccountAmount[0].C10_備考 = "";
				// 出金（チャージ元）
				if (outMethod > 0)
				{
					da.Data_AccountAmount[1].C01_日付 = date;
					da.Data_AccountAmount[1].C02_ヘッダ番号 = HeaderNo;
					da.Data_AccountAmount[1].C03_金額番号 = 2;
					da.Data_AccountAmount[1].C04_入出金区分 = (int)Def.入出金区分.出金;
					da.Data_AccountAmount[1].C05_支払方法コード = outMethod;
					da.Data_AccountAmount[1].C07_支払方法詳細コード = outDetail;
					da.Data_AccountAmount[1].C09_金額 = amount;
					da.Data_AccountAmount[1].C10_備考 = "";
				}

				// 入出金として登録（金額合計は入金 - 出金）
				da.Data_AccountHeader = new DatabaseAccess.出納ヘッダレイアウト[1];
				da.Data_AccountHeader[0].C01_日付 = date;
				da.Data_AccountHeader[0].C02_ヘッダ番号 = HeaderNo;
				da.Data_AccountHeader[0].C03_種別 = (int)Def.出納ヘッダ種別.入出金;
				da.Data_AccountHeader[0].C04_ショップ名 = cboCharge.Text;
				da.Data_AccountHeader[0].C05_店舗名 = "";
				da.Data_AccountHeader[0].C06_支払方法コード = inMethod;
				da.Data_AccountHeader[0].C07_支払方法詳細コード = inDetail;
				da.Data_AccountHeader[0].C08_明細合計 = 0;
				// With a source, a charge of 5000 is +5000 in and -5000 out, so the total is 0.
				// Without a source, the total is the 5000 deposit.
				da.Data_AccountHeader[0].C09_金額合計 = outMethod > 0 ? 0 : amount;
				da.Data_AccountHeader[0].C10_備考 = txtRemarks.Text.Trim();
				da.Data_AccountDetail = new DatabaseAccess.出納明細レイアウト[0];

				// The previous HeaderDate ("" for a new entry) is passed while every row carries
				// the new date.
				da.SetAccount(HeaderDate);

				// 新規、または日付を変えた時は、その日の最後の番号で登録されている
				if (HeaderNo == 0 || HeaderDate != date)
				{
					HeaderNo = da.GetAccountHeaderMaxNo(date);
				}
				HeaderDate = date;
				SaveFlag = true;

				MessageBx.ShowInfomation("保存しました。");
				Close();
			}
			catch (Exception ex)
			{
				// SaveFlag is not set on failure, so the form stays open and closing it later does
				// not report a save.
				Logger.WriteLog("保存に失敗しました。");
				Logger.WriteLog(ex.Message);
				MessageBx.ShowExclamation("保存に失敗しました。");
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing runs Form_Closing, which returns Yes only if a save succeeded.
			Close();
		}
	}
}
