using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AccountManager
{
	[DesignerGenerated()]
	public partial class frmMstBunrui : BaseForm
	{

		// Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components is object)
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

		/// <summary>
		/// メモ: 以下のプロシージャは Windows Form デザイナーで必要です。
		/// Windows フォーム デザイナーを使用して変更できます。
		/// コード エディターを使って変更しないでください。
		/// </summary>
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMstBunrui));
			this.btnOk = new GrapeCity.Win.Buttons.GcButton();
			this.btnClose = new GrapeCity.Win.Buttons.GcButton();
			this.ssMain = new System.Windows.Forms.StatusStrip();
			this.tssMain = new System.Windows.Forms.ToolStripStatusLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.txtBunrui = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitleBunrui = new System.Windows.Forms.Label();
			this.ssMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.txtBunrui).BeginInit();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnOk.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnOk.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnOk.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnOk.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f);
			this.btnOk.Location = new Point(246, 123);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(100, 32);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "適用 (F10)";
			this.btnOk.UseVisualStyleBackColor = false;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnClose.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClose.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClose.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnClose.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f);
			this.btnClose.Location = new Point(352, 123);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(100, 32);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "終了 (F12)";
			this.btnClose.UseVisualStyleBackColor = false;
			// 
			// ssMain
			// 
			this.ssMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte((object)(128)));
			this.ssMain.Items.AddRange(new ToolStripItem[] { this.tssMain });
			this.ssMain.Location = new Point(0, 161);
			this.ssMain.Name = "ssMain";
			this.ssMain.Size = new Size(464, 22);
			this.ssMain.TabIndex = 3;
			this.ssMain.Text = "StatusStrip1";
			// 
			// tssMain
			// 
			this.tssMain.Font = new System.Drawing.Font("BIZ UDゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte((object)(128)));
			this.tssMain.Name = "tssMain";
			this.tssMain.Size = new Size(449, 17);
			this.tssMain.Spring = true;
			this.tssMain.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pnlHeader
			// 
			this.pnlHeader.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.pnlHeader.BackColor = System.Drawing.Color.Beige;
			this.pnlHeader.BorderStyle = BorderStyle.FixedSingle;
			this.pnlHeader.Controls.Add(this.lblTitleInfo01);
			this.pnlHeader.Controls.Add(this.txtBunrui);
			this.pnlHeader.Controls.Add(this.lblTitleBunrui);
			this.pnlHeader.Location = new Point(12, 12);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new Size(440, 105);
			this.pnlHeader.TabIndex = 0;
			// 
			// lblTitleInfo01
			// 
			this.lblTitleInfo01.AutoEllipsis = true;
			this.lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte((object)(128)));
			this.lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo01.Location = new Point(6, 6);
			this.lblTitleInfo01.Name = "lblTitleInfo01";
			this.lblTitleInfo01.Padding = new Padding(4, 0, 0, 0);
			this.lblTitleInfo01.Size = new Size(120, 24);
			this.lblTitleInfo01.TabIndex = 0;
			this.lblTitleInfo01.Text = "分類情報";
			this.lblTitleInfo01.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// txtBunrui
			// 
			this.txtBunrui.BorderStyle = BorderStyle.FixedSingle;
			this.txtBunrui.ContentAlignment = ContentAlignment.MiddleLeft;
			this.txtBunrui.DropDown.AllowDrop = false;
			this.txtBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.txtBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte((object)(0)));
			this.txtBunrui.HighlightText = true;
			this.txtBunrui.ImeMode = ImeMode.Hiragana;
			this.txtBunrui.Location = new Point(116, 40);
			this.txtBunrui.MaxLength = 80;
			this.txtBunrui.Name = "txtBunrui";
			this.txtBunrui.Size = new Size(300, 24);
			this.txtBunrui.TabIndex = 2;
			this.txtBunrui.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
			// 
			// lblTitleBunrui
			// 
			this.lblTitleBunrui.AutoEllipsis = true;
			this.lblTitleBunrui.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleBunrui.BorderStyle = BorderStyle.FixedSingle;
			this.lblTitleBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte((object)(128)));
			this.lblTitleBunrui.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleBunrui.Location = new Point(10, 40);
			this.lblTitleBunrui.Name = "lblTitleBunrui";
			this.lblTitleBunrui.Padding = new Padding(4, 0, 0, 0);
			this.lblTitleBunrui.Size = new Size(100, 24);
			this.lblTitleBunrui.TabIndex = 1;
			this.lblTitleBunrui.Text = "分類名";
			this.lblTitleBunrui.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// frmMstBunrui
			// 
			this.AutoScaleDimensions = new SizeF(6.0f, 12.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new Size(464, 183);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.ssMain);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.Name = "frmMstBunrui";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "分類";
			this.ssMain.ResumeLayout(false);
			this.ssMain.PerformLayout();
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.txtBunrui).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal virtual StatusStrip ssMain
		{
			get
			{
				return _ssMain;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ssMain = value;
			}
		}
		private StatusStrip _ssMain;

		internal virtual ToolStripStatusLabel tssMain
		{
			get
			{
				return _tssMain;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_tssMain = value;
			}
		}
		private ToolStripStatusLabel _tssMain;

		internal virtual GrapeCity.Win.Buttons.GcButton btnClose
		{
			get
			{
				return _btnClose;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = new EventHandler(this.btnClose_Click);
				GrapeCity.Win.Buttons.GcButton temp = _btnClose;
				if (temp is object)
					temp.Click -= val;
				_btnClose = value;
				temp = _btnClose;
				if (temp is object)
					temp.Click += val;
			}
		}
		private GrapeCity.Win.Buttons.GcButton _btnClose;

		internal virtual GrapeCity.Win.Buttons.GcButton btnOk
		{
			get
			{
				return _btnOk;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler val = new EventHandler(this.btnOk_Click);
				GrapeCity.Win.Buttons.GcButton temp = _btnOk;
				if (temp is object)
					temp.Click -= val;
				_btnOk = value;
				temp = _btnOk;
				if (temp is object)
					temp.Click += val;
			}
		}
		private GrapeCity.Win.Buttons.GcButton _btnOk;

		internal virtual Panel pnlHeader
		{
			get
			{
				return _pnlHeader;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pnlHeader = value;
			}
		}
		private Panel _pnlHeader;

		internal virtual GrapeCity.Win.Editors.GcTextBox txtBunrui
		{
			get
			{
				return _txtBunrui;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtBunrui = value;
			}
		}
		private GrapeCity.Win.Editors.GcTextBox _txtBunrui;

		internal virtual Label lblTitleBunrui
		{
			get
			{
				return _lblTitleBunrui;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleBunrui = value;
			}
		}
		private Label _lblTitleBunrui;

		internal virtual Label lblTitleInfo01
		{
			get
			{
				return _lblTitleInfo01;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleInfo01 = value;
			}
		}
		private Label _lblTitleInfo01;
	}
}
