/*
 * A dialog for one charge entry: a name, a deposit payment method with an optional detail, and a
 * withdrawal method that may be "なし". On load it fills both method combos, then either clears the
 * inputs (Add) or copies them from the owner list's active row (Edit). Each method change rebuilds
 * its detail combo through SetPaymentDetail. Apply validates and closes with Yes, Close closes
 * with OK, and F10 and F12 press these buttons.
 */
using System;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
	/// <summary>
	/// チャージの入力画面（チャージマスタ一覧から新規登録・修正で開く）。
	/// チャージ先（入金する支払方法）とチャージ元（出金する支払方法。なしも可）を選びます。
	/// </summary>
	[DesignerGenerated]
	public class frmMstCharge : BaseForm
	{
		/// <summary>
		/// EditMode starts as Add. Form_Load reads it only when the form loads, so a caller must
		/// set Edit before showing the form.
		/// </summary>
		public frmMstCharge()
		{
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);

			// モード
			EditMode = EditModes.Add;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstCharge));
			this.btnOk = new GrapeCity.Win.Buttons.GcButton();
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.lblTitleCharge = new System.Windows.Forms.Label();
			this.txtCharge = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitleSaki = new System.Windows.Forms.Label();
			this.cboPaymentMethodSaki = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboPaymentDetailSaki = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton2 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleMoto = new System.Windows.Forms.Label();
			this.cboPaymentMethodMoto = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton3 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboPaymentDetailMoto = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton4 = new GrapeCity.Win.Editors.DropDownButton();
			this.ssMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtCharge)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethodSaki)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetailSaki)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethodMoto)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetailMoto)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnOk.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnOk.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnOk.Location = new System.Drawing.Point(306, 191);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(100, 32);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "適用 (F10)";
			this.btnOk.UseVisualStyleBackColor = false;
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
			this.pnlHeader.Controls.Add(this.lblTitleCharge);
			this.pnlHeader.Controls.Add(this.txtCharge);
			this.pnlHeader.Controls.Add(this.lblTitleSaki);
			this.pnlHeader.Controls.Add(this.cboPaymentMethodSaki);
			this.pnlHeader.Controls.Add(this.cboPaymentDetailSaki);
			this.pnlHeader.Controls.Add(this.lblTitleMoto);
			this.pnlHeader.Controls.Add(this.cboPaymentMethodMoto);
			this.pnlHeader.Controls.Add(this.cboPaymentDetailMoto);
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
			// lblTitleCharge
			// 
			this.lblTitleCharge.AutoEllipsis = true;
			this.lblTitleCharge.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleCharge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleCharge.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleCharge.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleCharge.Location = new System.Drawing.Point(10, 40);
			this.lblTitleCharge.Name = "lblTitleCharge";
			this.lblTitleCharge.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleCharge.Size = new System.Drawing.Size(80, 24);
			this.lblTitleCharge.TabIndex = 1;
			this.lblTitleCharge.Text = "チャージ名";
			this.lblTitleCharge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCharge
			// 
			this.txtCharge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCharge.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtCharge.DropDown.AllowDrop = false;
			this.txtCharge.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtCharge.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCharge.HighlightText = true;
			this.txtCharge.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtCharge.Location = new System.Drawing.Point(96, 40);
			this.txtCharge.MaxLength = 80;
			this.txtCharge.Name = "txtCharge";
			this.txtCharge.Size = new System.Drawing.Size(300, 24);
			this.txtCharge.TabIndex = 2;
			// 
			// lblTitleSaki
			// 
			this.lblTitleSaki.AutoEllipsis = true;
			this.lblTitleSaki.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleSaki.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleSaki.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleSaki.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleSaki.Location = new System.Drawing.Point(10, 70);
			this.lblTitleSaki.Name = "lblTitleSaki";
			this.lblTitleSaki.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleSaki.Size = new System.Drawing.Size(80, 24);
			this.lblTitleSaki.TabIndex = 3;
			this.lblTitleSaki.Text = "チャージ先";
			this.lblTitleSaki.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboPaymentMethodSaki
			// 
			this.cboPaymentMethodSaki.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentMethodSaki.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentMethodSaki.DropDown.AllowResize = false;
			this.cboPaymentMethodSaki.DropDown.ShowShadow = true;
			this.cboPaymentMethodSaki.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentMethodSaki.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentMethodSaki.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentMethodSaki.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentMethodSaki.ListHeaderPane.Height = 23;
			this.cboPaymentMethodSaki.ListHeaderPane.Visible = false;
			this.cboPaymentMethodSaki.Location = new System.Drawing.Point(96, 70);
			this.cboPaymentMethodSaki.MaxDropDownItems = 10;
			this.cboPaymentMethodSaki.Name = "cboPaymentMethodSaki";
			this.cboPaymentMethodSaki.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton1});
			this.cboPaymentMethodSaki.Size = new System.Drawing.Size(180, 24);
			this.cboPaymentMethodSaki.TabIndex = 4;
			// 
			// DropDownButton1
			// 
			this.DropDownButton1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton1.ButtonWidth = 15;
			this.DropDownButton1.FlatAppearance.BorderSize = 0;
			this.DropDownButton1.Name = "DropDownButton1";
			// 
			// cboPaymentDetailSaki
			// 
			this.cboPaymentDetailSaki.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentDetailSaki.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentDetailSaki.DropDown.AllowResize = false;
			this.cboPaymentDetailSaki.DropDown.ShowShadow = true;
			this.cboPaymentDetailSaki.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentDetailSaki.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentDetailSaki.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentDetailSaki.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentDetailSaki.ListHeaderPane.Height = 23;
			this.cboPaymentDetailSaki.ListHeaderPane.Visible = false;
			this.cboPaymentDetailSaki.Location = new System.Drawing.Point(282, 70);
			this.cboPaymentDetailSaki.MaxDropDownItems = 10;
			this.cboPaymentDetailSaki.Name = "cboPaymentDetailSaki";
			this.cboPaymentDetailSaki.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton2});
			this.cboPaymentDetailSaki.Size = new System.Drawing.Size(180, 24);
			this.cboPaymentDetailSaki.TabIndex = 5;
			// 
			// DropDownButton2
			// 
			this.DropDownButton2.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton2.ButtonWidth = 15;
			this.DropDownButton2.FlatAppearance.BorderSize = 0;
			this.DropDownButton2.Name = "DropDownButton2";
			// 
			// lblTitleMoto
			// 
			this.lblTitleMoto.AutoEllipsis = true;
			this.lblTitleMoto.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleMoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleMoto.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleMoto.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleMoto.Location = new System.Drawing.Point(10, 100);
			this.lblTitleMoto.Name = "lblTitleMoto";
			this.lblTitleMoto.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleMoto.Size = new System.Drawing.Size(80, 24);
			this.lblTitleMoto.TabIndex = 6;
			this.lblTitleMoto.Text = "チャージ元";
			this.lblTitleMoto.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboPaymentMethodMoto
			// 
			this.cboPaymentMethodMoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentMethodMoto.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentMethodMoto.DropDown.AllowResize = false;
			this.cboPaymentMethodMoto.DropDown.ShowShadow = true;
			this.cboPaymentMethodMoto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentMethodMoto.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentMethodMoto.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentMethodMoto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentMethodMoto.ListHeaderPane.Height = 23;
			this.cboPaymentMethodMoto.ListHeaderPane.Visible = false;
			this.cboPaymentMethodMoto.Location = new System.Drawing.Point(96, 100);
			this.cboPaymentMethodMoto.MaxDropDownItems = 10;
			this.cboPaymentMethodMoto.Name = "cboPaymentMethodMoto";
			this.cboPaymentMethodMoto.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton3});
			this.cboPaymentMethodMoto.Size = new System.Drawing.Size(180, 24);
			this.cboPaymentMethodMoto.TabIndex = 7;
			// 
			// DropDownButton3
			// 
			this.DropDownButton3.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton3.ButtonWidth = 15;
			this.DropDownButton3.FlatAppearance.BorderSize = 0;
			this.DropDownButton3.Name = "DropDownButton3";
			// 
			// cboPaymentDetailMoto
			// 
			this.cboPaymentDetailMoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentDetailMoto.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentDetailMoto.DropDown.AllowResize = false;
			this.cboPaymentDetailMoto.DropDown.ShowShadow = true;
			this.cboPaymentDetailMoto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentDetailMoto.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentDetailMoto.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentDetailMoto.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentDetailMoto.ListHeaderPane.Height = 23;
			this.cboPaymentDetailMoto.ListHeaderPane.Visible = false;
			this.cboPaymentDetailMoto.Location = new System.Drawing.Point(282, 100);
			this.cboPaymentDetailMoto.MaxDropDownItems = 10;
			this.cboPaymentDetailMoto.Name = "cboPaymentDetailMoto";
			this.cboPaymentDetailMoto.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton4});
			this.cboPaymentDetailMoto.Size = new System.Drawing.Size(180, 24);
			this.cboPaymentDetailMoto.TabIndex = 8;
			// 
			// DropDownButton4
			// 
			this.DropDownButton4.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton4.ButtonWidth = 15;
			this.DropDownButton4.FlatAppearance.BorderSize = 0;
			this.DropDownButton4.Name = "DropDownButton4";
			// 
			// frmMstCharge
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(524, 251);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMstCharge";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "チャージ";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtCharge)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethodSaki)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetailSaki)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethodMoto)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetailMoto)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.cboPaymentMethodSaki.SelectedIndexChanged += new System.EventHandler(this.cboPaymentMethodSaki_SelectedIndexChanged);
			this.cboPaymentMethodMoto.SelectedIndexChanged += new System.EventHandler(this.cboPaymentMethodMoto_SelectedIndexChanged);
		}

		internal GrapeCity.Win.Buttons.GcButton btnOk;
		internal GrapeCity.Win.Buttons.GcButton btnClose;
		internal System.Windows.Forms.StatusStrip ssMain;
		internal System.Windows.Forms.ToolStripStatusLabel tssMain;
		internal System.Windows.Forms.Panel pnlHeader;
		internal System.Windows.Forms.Label lblTitleInfo01;
		internal System.Windows.Forms.Label lblTitleCharge;
		internal GrapeCity.Win.Editors.GcTextBox txtCharge;
		internal System.Windows.Forms.Label lblTitleSaki;
		internal GrapeCity.Win.Editors.GcComboBox cboPaymentMethodSaki;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton1;
		internal GrapeCity.Win.Editors.GcComboBox cboPaymentDetailSaki;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton2;
		internal System.Windows.Forms.Label lblTitleMoto;
		internal GrapeCity.Win.Editors.GcComboBox cboPaymentMethodMoto;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton3;
		internal GrapeCity.Win.Editors.GcComboBox cboPaymentDetailMoto;
		internal GrapeCity.Win.Editors.DropDownButton DropDownButton4;

		/// <summary>
		/// Chooses in Form_Load whether the inputs are cleared (Add) or filled from the owner's
		/// active row (Edit).
		/// </summary>
		public EditModes EditMode { get; set; }

		// 画面クリア
		private void ClearControls()
		{
			txtCharge.Clear();
			// With an empty list the index is -1, so nothing is selected and ValidateControls then
			// stops at the destination check.
			cboPaymentMethodSaki.SelectedIndex = cboPaymentMethodSaki.Items.Count > 0 ? 0 : -1;
			// チャージ元は「なし」
			cboPaymentMethodMoto.SelectedValue = 0;
		}

		// 入力チェック
		private bool ValidateControls()
		{
			// Checks run in order, name then destination, and the first failure returns false. The
			// withdrawal combos are never checked, so they may stay at "なし".
			if (!ControlUtil.ValidateRequired(txtCharge, lblTitleCharge.Text))
			{
				return false;
			}
			if (!ControlUtil.ValidateRequired(cboPaymentMethodSaki, lblTitleSaki.Text))
			{
				return false;
			}
			return true;
		}

		// 支払方法に合わせて支払方法詳細を作り直す（詳細がなければ隠す）
		private static void SetPaymentDetail(GcComboBox cboMethod, ref GcComboBox cboDetail)
		{
			// Rebuilds the detail list from the selected method's value.
			Common.CreateComboBoxPaymentDetail(ref cboDetail, Conversions.ToInteger(cboMethod.SelectedValue), false);
			// An empty detail list hides the combo, and a non-empty one selects its first entry.
			if (cboDetail.Items.Count == 0)
			{
				cboDetail.Visible = false;
			}
			else
			{
				cboDetail.SelectedIndex = 0;
				cboDetail.Visible = true;
			}
		}

		private void Form_Load(object sender, EventArgs e)
		{
			// コンボボックスの設定
			GcComboBox argcbo = cboPaymentMethodSaki;
			Common.CreateComboBoxPaymentMethod(ref argcbo);
			cboPaymentMethodSaki = argcbo;
			argcbo = cboPaymentMethodMoto;
			Common.CreateComboBoxPaymentMethod(ref argcbo, "なし");
			cboPaymentMethodMoto = argcbo;

			switch (EditMode)
			{
				case EditModes.Add:
					{
						ClearControls();
						break;
					}
				// Edit mode needs an Owner that is a frmMstListCharge; the row read is its active row.
				case EditModes.Edit:
					{
						FarPoint.Win.Spread.SheetView sws = ((frmMstListCharge)Owner).sprMain.ActiveSheet;
						int row = sws.ActiveRowIndex;
						txtCharge.Text = Conversions.ToString(sws.Cells[row, sws.Columns["チャージ名"].Index].Value);
						// Setting a method can raise SelectedIndexChanged, which rebuilds that
						// detail combo and selects its first entry. The method must therefore be
						// set before its detail, or the detail value would be overwritten.
						cboPaymentMethodSaki.SelectedValue = sws.Cells[row, sws.Columns["入金支払方法コード"].Index].Value;
						cboPaymentDetailSaki.SelectedValue = sws.Cells[row, sws.Columns["入金支払方法詳細コード"].Index].Value;
						cboPaymentMethodMoto.SelectedValue = sws.Cells[row, sws.Columns["出金支払方法コード"].Index].Value;
						cboPaymentDetailMoto.SelectedValue = sws.Cells[row, sws.Columns["出金支払方法詳細コード"].Index].Value;
						break;
					}
			}

			ActiveControl = txtCharge;
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F10:
					{
						// Focus moves to the button first and DoEvents handles pending messages,
						// so the click runs after the active editor has left.
						btnOk.Focus();
						Application.DoEvents();
						btnOk.PerformClick();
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

		private void cboPaymentMethodSaki_SelectedIndexChanged(object sender, EventArgs e)
		{
			GcComboBox argcbo = cboPaymentDetailSaki;
			SetPaymentDetail(cboPaymentMethodSaki, ref argcbo);
			cboPaymentDetailSaki = argcbo;
		}

		private void cboPaymentMethodMoto_SelectedIndexChanged(object sender, EventArgs e)
		{
			GcComboBox argcbo = cboPaymentDetailMoto;
			SetPaymentDetail(cboPaymentMethodMoto, ref argcbo);
			cboPaymentDetailMoto = argcbo;
		}

		// 適用：Yes を返す
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (ValidateControls())
			{
				// The form closes only when validation passes; otherwise it stays open with the
				// input kept.
				DialogResult = DialogResult.Yes;
				Close();
			}
		}

		// 終了：OK を返す
		private void btnClose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
