/*
 * Shows a dialog for entering a purchase-destination name and picking a tax code from a combo box.
 * The form's Load handler reads EditMode: mode 0 clears the inputs, and mode 1 copies the owner
 * grid's active row into them. EditMode therefore has to be set after construction and before the
 * form is shown. The apply button (also F10) checks that the name is filled in and closes with
 * DialogResult.Yes. The close button (also F12) closes with DialogResult.OK, so a caller must test
 * for Yes to tell an applied edit from a plain close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic.CompilerServices;
using GrapeCity.Win.Editors;
using AppLib;

namespace AccountManager
{
	/*-------------------------------------------------------------------------------/
	''' <summary>購入先のフォーム</summary>
	''' <remarks>
	''' <para>コメント：購入先入力画面</para>
	''' </remarks>
	'''-------------------------------------------------------------------------------*/
	[DesignerGenerated]
	public class frmMstShop : BaseForm
	{
		//=========================================================
		// コンストラクタ
		//=========================================================
		public frmMstShop()
		{
			// These handlers are attached before InitializeComponent, but Load only fires when the
			// form is first shown, so an EditMode set by the caller after this constructor is the
			// value Form_Load sees.
			this.Load += new EventHandler(Form_Load);
			this.KeyDown += new KeyEventHandler(Form_KeyDown);

			//'モード
			EditMode = 0;

			// この呼び出しはデザイナーで必要です。
			InitializeComponent();
		}

		//Form はコンポーネント一覧に後処理を実行するために dispose をオーバーライドします。
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// base.Dispose sits in the finally block so the form's own cleanup still runs if
			// disposing the component container throws. The container is only disposed on the
			// explicit path, where disposing is true.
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

		//メモ : 以下のプロシージャは Windows フォーム デザイナーで必要です。
		//Windows フォーム デザイナーを使用して変更できます。  
		//コード エディターを使って変更しないでください。
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstShop));
			this.btnOk = new GrapeCity.Win.Buttons.GcButton();
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.cboTax = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.txtShop = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitleShop = new System.Windows.Forms.Label();
			this.lblTitleTax = new System.Windows.Forms.Label();
			this.ssMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cboTax)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtShop)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnOk.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.System;
			this.btnOk.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnOk.Location = new System.Drawing.Point(246, 161);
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
			this.btnClose.Location = new System.Drawing.Point(352, 161);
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
			this.ssMain.Location = new System.Drawing.Point(0, 199);
			this.ssMain.Name = "ssMain";
			this.ssMain.Size = new System.Drawing.Size(464, 22);
			this.ssMain.TabIndex = 3;
			this.ssMain.Text = "StatusStrip1";
			// 
			// tssMain
			// 
			this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tssMain.Name = "tssMain";
			this.tssMain.Size = new System.Drawing.Size(449, 17);
			this.tssMain.Spring = true;
			this.tssMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlHeader
			// 
			this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHeader.BackColor = System.Drawing.Color.Beige;
			this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHeader.Controls.Add(this.cboTax);
			this.pnlHeader.Controls.Add(this.lblTitleInfo01);
			this.pnlHeader.Controls.Add(this.txtShop);
			this.pnlHeader.Controls.Add(this.lblTitleShop);
			this.pnlHeader.Controls.Add(this.lblTitleTax);
			this.pnlHeader.Location = new System.Drawing.Point(12, 12);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(440, 143);
			this.pnlHeader.TabIndex = 0;
			// 
			// cboTax
			// 
			this.cboTax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboTax.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboTax.DropDown.AllowResize = false;
			this.cboTax.DropDown.ShowShadow = true;
			this.cboTax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboTax.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboTax.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboTax.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboTax.ListHeaderPane.Height = 23;
			this.cboTax.ListHeaderPane.Visible = false;
			this.cboTax.Location = new System.Drawing.Point(96, 70);
			this.cboTax.MaxDropDownItems = 10;
			this.cboTax.Name = "cboTax";
			this.cboTax.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton1});
			this.cboTax.Size = new System.Drawing.Size(88, 24);
			this.cboTax.TabIndex = 4;
			// 
			// DropDownButton1
			// 
			this.DropDownButton1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton1.ButtonWidth = 15;
			this.DropDownButton1.FlatAppearance.BorderSize = 0;
			this.DropDownButton1.Name = "DropDownButton1";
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
			this.lblTitleInfo01.Text = "購入先情報";
			this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtShop
			// 
			this.txtShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtShop.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtShop.DropDown.AllowDrop = false;
			this.txtShop.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtShop.HighlightText = true;
			this.txtShop.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtShop.Location = new System.Drawing.Point(96, 40);
			this.txtShop.MaxLength = 80;
			this.txtShop.Name = "txtShop";
			this.txtShop.Size = new System.Drawing.Size(300, 24);
			this.txtShop.TabIndex = 2;
			this.txtShop.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０" +
    "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
			// 
			// lblTitleShop
			// 
			this.lblTitleShop.AutoEllipsis = true;
			this.lblTitleShop.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleShop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleShop.Location = new System.Drawing.Point(10, 40);
			this.lblTitleShop.Name = "lblTitleShop";
			this.lblTitleShop.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleShop.Size = new System.Drawing.Size(80, 24);
			this.lblTitleShop.TabIndex = 1;
			this.lblTitleShop.Text = "購入先名";
			this.lblTitleShop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleTax
			// 
			this.lblTitleTax.AutoEllipsis = true;
			this.lblTitleTax.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleTax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleTax.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleTax.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleTax.Location = new System.Drawing.Point(10, 70);
			this.lblTitleTax.Name = "lblTitleTax";
			this.lblTitleTax.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleTax.Size = new System.Drawing.Size(80, 24);
			this.lblTitleTax.TabIndex = 3;
			this.lblTitleTax.Text = "{消費税}";
			this.lblTitleTax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmMstShop
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(464, 221);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "frmMstShop";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "購入先";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cboTax)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtShop)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		/// <summary>
		/// Each control is held in a private field behind a property whose setter is synchronized.
		/// Only the btnClose and btnOk setters do anything beyond storing the value.
		/// </summary>
		internal virtual StatusStrip ssMain
		{
			get { return _ssMain; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _ssMain = value; }
		}
		[AccessedThroughProperty("ssMain")]
		private StatusStrip _ssMain;
		internal virtual ToolStripStatusLabel tssMain
		{
			get { return _tssMain; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _tssMain = value; }
		}
		[AccessedThroughProperty("tssMain")]
		private ToolStripStatusLabel _tssMain;
		internal virtual GrapeCity.Win.Buttons.GcButton btnClose
		{
			get { return _btnClose; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The setter detaches the click handler from the button it replaces and attaches
				// it to the new one. The assignment in InitializeComponent is what connects
				// btnClose_Click, and a null value leaves no button wired.
				EventHandler handler = btnClose_Click;
				GrapeCity.Win.Buttons.GcButton oldbtnClose = _btnClose;
				if (oldbtnClose != null)
					oldbtnClose.Click -= handler;

				_btnClose = value;
				if (_btnClose != null)
					_btnClose.Click += handler;
			}
		}
		[AccessedThroughProperty("btnClose")]
		private GrapeCity.Win.Buttons.GcButton _btnClose;
		internal virtual GrapeCity.Win.Buttons.GcButton btnOk
		{
			get { return _btnOk; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same rewiring as btnClose: the click handler follows whichever button is
				// assigned, so btnOk_Click is connected by the assignment in InitializeComponent.
				EventHandler handler = btnOk_Click;
				GrapeCity.Win.Buttons.GcButton oldbtnOk = _btnOk;
				if (oldbtnOk != null)
					oldbtnOk.Click -= handler;

				_btnOk = value;
				if (_btnOk != null)
					_btnOk.Click += handler;
			}
		}
		[AccessedThroughProperty("btnOk")]
		private GrapeCity.Win.Buttons.GcButton _btnOk;
		internal virtual Panel pnlHeader
		{
			get { return _pnlHeader; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _pnlHeader = value; }
		}
		[AccessedThroughProperty("pnlHeader")]
		private Panel _pnlHeader;
		internal virtual Label lblTitleTax
		{
			get { return _lblTitleTax; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _lblTitleTax = value; }
		}
		[AccessedThroughProperty("lblTitleTax")]
		private Label _lblTitleTax;
		internal virtual GrapeCity.Win.Editors.GcTextBox txtShop
		{
			get { return _txtShop; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _txtShop = value; }
		}
		[AccessedThroughProperty("txtShop")]
		private GrapeCity.Win.Editors.GcTextBox _txtShop;
		internal virtual Label lblTitleShop
		{
			get { return _lblTitleShop; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _lblTitleShop = value; }
		}
		[AccessedThroughProperty("lblTitleShop")]
		private Label _lblTitleShop;
		internal virtual Label lblTitleInfo01
		{
			get { return _lblTitleInfo01; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _lblTitleInfo01 = value; }
		}
		[AccessedThroughProperty("lblTitleInfo01")]
		private Label _lblTitleInfo01;
		internal virtual GrapeCity.Win.Editors.GcComboBox cboTax
		{
			get { return _cboTax; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _cboTax = value; }
		}
		[AccessedThroughProperty("cboTax")]
		private GrapeCity.Win.Editors.GcComboBox _cboTax;
		internal virtual DropDownButton DropDownButton1
		{
			get { return _DropDownButton1; }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _DropDownButton1 = value; }
		}
		[AccessedThroughProperty("DropDownButton1")]
		private DropDownButton _DropDownButton1;
		//-------------------
		// モード
		//-------------------
		private int _EditMode;
		/// <summary>
		/// Form_Load handles 0 (clear) and 1 (load the owner's selected row). Any other value skips
		/// both branches, so the controls keep the values set in InitializeComponent, including the
		/// designer text in txtShop.
		/// </summary>
		public int EditMode
		{
			get { return _EditMode; }
			set { _EditMode = value; }
		}

		//=========================================================
		// フォーム内の定義エリア
		//=========================================================
		//=======================================================
		//'  メソッド名     ：画面クリア
		//'  メソッド説明   ：画面のコントロールの値をクリアする
		//'-------------------------------------------------------
		//' 参 照 元       ：Form_Load
		//' 返      却      ：なし
		//'=======================================================
		private void ClearControls()
		{
			//'テキストボックスのクリア
			txtShop.Clear();

			//'コンボボックスクリア
			cboTax.SelectedValue = 2;
		}

		//=======================================================
		//'  メソッド名     ：入力チェック
		//'  メソッド説明   ：入力されているかのチェック
		//'-------------------------------------------------------
		//' 参 照 元       ：適用ボタンのクリック処理
		//' 返      却      ：(True  :OK)
		//'                   (False : NG)
		//'=======================================================
		private bool ValidateControls()
		{
			// rtn starts as false and is set to true only when every check passes.
			var rtn = default(bool);

			//'入力チェック
			//'購入先名
			if (!ControlLib.ControlUtil.ValidateRequired(txtShop, lblTitleShop.Text))
			{
				{
					// Only txtShop is checked here; the label text is passed along with it to the
					// required-field check. cboTax is not validated in this method.
					rtn = false;
					return rtn;
				}
			}

			rtn = true;
			return rtn;
		}


		//=========================================================
		// 画面表示時の処理制御(Form_Load)
		//=========================================================
		//=======================================================
		//'  メソッド名     ：Form_Load
		//'  メソッド説明   ：画面表示時の制御
		//'-------------------------------------------------------
		//' 参 照 元       ：frmMstShop.cs
		//' 返      却      ：なし
		//'=======================================================
		private void Form_Load(object sender, EventArgs e)
		{
			// フォームの初期化
			//'コンボボックスの設定
			//'消費税
			GcComboBox argcboTax = cboTax;
			// The combo is passed by ref, so the helper may hand back a different instance;
			// writing it back through the property keeps the field in step. This fill must come
			// before the switch, because both branches set SelectedValue, which relies on the
			// items already being loaded.
			Common.CreateComboBoxTax(ref argcboTax);
			cboTax = argcboTax;
			switch (EditMode)
			{
				// New-entry mode: the name is emptied and the tax combo is set to value 2 by
				// ClearControls.
				case 0:
					{
						//'クリア処理を呼び出す
						ClearControls();
						break;
					}
				// Edit mode requires Owner to be a frmMstListShop. A null Owner or a different
				// form type throws here. The row read is the sheet's ActiveRowIndex, and columns
				// are found by their labels "購入先名" and "デフォルト消費税コード", so renaming those columns
				// breaks this lookup.
				case 1:
					{
						//'選択行のデータを表示する
						FarPoint.Win.Spread.SheetView sws = ((frmMstListShop)Owner).sprShop.ActiveSheet;
						txtShop.Text = Conversions.ToString(sws.Cells[sws.ActiveRowIndex, sws.Columns["購入先名"].Index].Value);
						// The cell value is assigned directly as the combo's SelectedValue, so it
						// must match a value that CreateComboBoxTax loaded.
						cboTax.SelectedValue = sws.Cells[sws.ActiveRowIndex, sws.Columns["デフォルト消費税コード"].Index].Value;
						break;
					}
			}

			//'フォーカスとカーソル位置の移動
			ActiveControl = txtShop;
		}

		//=========================================================
		// Form内でのキー押下
		//=========================================================
		//=======================================================
		//'  メソッド名     ：Form_KeyDown
		//'  メソッド説明   ：キー押下時の制御
		//'-------------------------------------------------------
		//' 参 照 元       ：OSから呼出し
		//' 返      却      ：なし
		//'=======================================================
		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			// ファンクションキーの割当

			switch (e.KeyCode)
			{
				// F10 moves focus to btnOk first, so the button is drawn as pressed. DoEvents lets
				// that repaint happen before PerformClick runs the click logic.
				case Keys.F10:
					{
						//'登録
						//'押下状態を表現したいのでフォーカスを移動
						btnOk.Focus();
						Application.DoEvents();
						btnOk.PerformClick();
						break;
					}
				// F12 mirrors F10 for the close button: focus, repaint, then click.
				case Keys.F12:
					{
						//'終了
						//'押下状態を表現したいのでフォーカスを移動
						btnClose.Focus();
						Application.DoEvents();
						btnClose.PerformClick();
						break;
					}
			}
		}

		//=========================================================
		// ボタンクリック
		//=========================================================

		//=======================================================
		//'  メソッド名     ：btnOk_Click
		//'  メソッド説明   ：適用ボタンのクリック処理
		//'-------------------------------------------------------
		//' 参 照 元       ：OSから呼出し
		//' 返      却      ：なし
		//'=======================================================
		private void btnOk_Click(object sender, EventArgs e)
		{
			//'入力チェック
			if (ValidateControls())
			{
				// Yes marks a successful apply, unlike the OK returned by btnClose_Click. If
				// validation fails, the form stays open with its current input.
				DialogResult = DialogResult.Yes;
				Close();
			}
		}

		//=======================================================
		//'  メソッド名     ：btnClose_Click
		//'  メソッド説明   ：閉じるボタンのクリック処理
		//'-------------------------------------------------------
		//' 参 照 元       ：OSから呼出し
		//' 返      却      ：なし
		//'=======================================================
		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closing returns OK rather than Cancel, so callers cannot treat OK as confirmation of
			// an edit.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
