using GrapeCity.Win.Editors.Fields;
using ControlLib;
using FarPoint.Win.Spread.CellType;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace AccountManager
{
	public partial class frmInputInOut : BaseForm
	{
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			GrapeCity.Win.Editors.Fields.DateYearField dateYearField1 = new GrapeCity.Win.Editors.Fields.DateYearField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dateLiteralField1 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateMonthField dateMonthField1 = new GrapeCity.Win.Editors.Fields.DateMonthField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dateLiteralField1_1 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateDayField dateDayField1 = new GrapeCity.Win.Editors.Fields.DateDayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numberSignDisplayField1 = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numberIntegerPartDisplayField1 = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			NumberCellType numberCellType1 = new NumberCellType();
			NumberCellType numberCellType2 = new NumberCellType();
			TextCellType textCellType1 = new TextCellType();
			NumberCellType numberCellType3 = new NumberCellType();
			TextCellType textCellType2 = new TextCellType();
			TextCellType textCellType3 = new TextCellType();
			NumberCellType numberCellType4 = new NumberCellType();
			NumberCellType numberCellType5 = new NumberCellType();
			NumberCellType numberCellType6 = new NumberCellType();
			TextCellType textCellType4 = new TextCellType();
			NumberCellType numberCellType7 = new NumberCellType();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputInOut));
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.cboShopDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton9 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboShop = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleDescription = new System.Windows.Forms.Label();
			this.txtRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitleRemarks = new System.Windows.Forms.Label();
			this.dtDate = new GrapeCity.Win.Editors.GcDate(this.components);
			this.DropDownButton2 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleDate = new System.Windows.Forms.Label();
			this.lblSum = new System.Windows.Forms.Label();
			this.lblTitleSum = new System.Windows.Forms.Label();
			this.cboPaymentDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton4 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboPaymentMethod = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton3 = new GrapeCity.Win.Editors.DropDownButton();
			this.pnlPayment = new System.Windows.Forms.Panel();
			this.btnDown = new GrapeCity.Win.Buttons.GcButton();
			this.btnUp = new GrapeCity.Win.Buttons.GcButton();
			this.lblTitleInfo02 = new System.Windows.Forms.Label();
			this.lblTitleInfo04 = new System.Windows.Forms.Label();
			this.btnEditAmount = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeleteAmount = new GrapeCity.Win.Buttons.GcButton();
			this.lblTitleKubun = new System.Windows.Forms.Label();
			this.pnlKubun = new System.Windows.Forms.Panel();
			this.rbKubunOut = new GrapeCity.Win.Buttons.GcRadioButton();
			this.rbKubunIn = new GrapeCity.Win.Buttons.GcRadioButton();
			this.txtAmountRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitlePaymentMethod = new System.Windows.Forms.Label();
			this.lblTitleAmountRemarks = new System.Windows.Forms.Label();
			this.lblTitleAmount = new System.Windows.Forms.Label();
			this.lblTitle02 = new System.Windows.Forms.Label();
			this.btnClearAmount = new GrapeCity.Win.Buttons.GcButton();
			this.numAmount = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.sprAmount = new FarPoint.Win.Spread.RalraNo();
			this.sprAmount_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.btnAddAmount = new GrapeCity.Win.Buttons.GcButton();
			this.tabImage = new GrapeCity.Win.Containers.GcTabControl();
			this.画像01 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage01 = new System.Windows.Forms.PictureBox();
			this.画像02 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage02 = new System.Windows.Forms.PictureBox();
			this.画像03 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage03 = new System.Windows.Forms.PictureBox();
			this.画像04 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage04 = new System.Windows.Forms.PictureBox();
			this.画像05 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage05 = new System.Windows.Forms.PictureBox();
			this.画像06 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage06 = new System.Windows.Forms.PictureBox();
			this.画像07 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage07 = new System.Windows.Forms.PictureBox();
			this.画像08 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage08 = new System.Windows.Forms.PictureBox();
			this.btnImageClear = new GrapeCity.Win.Buttons.GcButton();
			this.btnImageSelect = new GrapeCity.Win.Buttons.GcButton();
			this.SplitContainer1 = new System.Windows.Forms.SplitContainer();
			this.btnImageDisp = new GrapeCity.Win.Buttons.GcButton();
			this.btnImageKaiten = new GrapeCity.Win.Buttons.GcButton();
			this.tsMenuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemSave = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemCopySave = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsMenuItemVersion = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemClearImage = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuSetting = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemMstShop = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemMstBunrui = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemMstPayment = new System.Windows.Forms.ToolStripMenuItem();
			this.tsMenuItemMstCharge = new System.Windows.Forms.ToolStripMenuItem();
			this.msMain = new System.Windows.Forms.MenuStrip();
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.tsButtonSave = new System.Windows.Forms.ToolStripButton();
			this.tsButtonCopySave = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButtonClose = new System.Windows.Forms.ToolStripButton();
			this.pnlHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.cboShopDetail).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.cboShop).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.txtRemarks).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.dtDate).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.cboPaymentDetail).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.cboPaymentMethod).BeginInit();
			this.pnlPayment.SuspendLayout();
			this.pnlKubun.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.txtAmountRemarks).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.numAmount).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.sprAmount).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.sprAmount_Sheet1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.tabImage).BeginInit();
			this.tabImage.SuspendLayout();
			this.画像01.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage01).BeginInit();
			this.画像02.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage02).BeginInit();
			this.画像03.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage03).BeginInit();
			this.画像04.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage04).BeginInit();
			this.画像05.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage05).BeginInit();
			this.画像06.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage06).BeginInit();
			this.画像07.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage07).BeginInit();
			this.画像08.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pbImage08).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.SplitContainer1).BeginInit();
			this.SplitContainer1.Panel1.SuspendLayout();
			this.SplitContainer1.Panel2.SuspendLayout();
			this.SplitContainer1.SuspendLayout();
			this.msMain.SuspendLayout();
			this.tsMain.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlHeader
			//
			this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHeader.BackColor = System.Drawing.Color.Beige;
			this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHeader.Controls.Add(this.lblTitleInfo01);
			this.pnlHeader.Controls.Add(this.cboShopDetail);
			this.pnlHeader.Controls.Add(this.cboShop);
			this.pnlHeader.Controls.Add(this.lblTitleDescription);
			this.pnlHeader.Controls.Add(this.txtRemarks);
			this.pnlHeader.Controls.Add(this.lblTitleRemarks);
			this.pnlHeader.Controls.Add(this.dtDate);
			this.pnlHeader.Controls.Add(this.lblTitleDate);
			this.pnlHeader.Location = new System.Drawing.Point(2, 52);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(1260, 100);
			this.pnlHeader.TabIndex = 2;
			//
			//lblTitleInfo01
			//
			this.lblTitleInfo01.AutoEllipsis = true;
			this.lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo01.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo01.Name = "lblTitleInfo01";
			this.lblTitleInfo01.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo01.Size = new System.Drawing.Size(80, 20);
			this.lblTitleInfo01.TabIndex = 0;
			this.lblTitleInfo01.Text = "共通情報";
			this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//cboShopDetail
			//
			this.cboShopDetail.AcceptsCrLf = GrapeCity.Win.Editors.CrLfMode.InsertWhenCtrlDown;
			this.cboShopDetail.AcceptsTabChar = GrapeCity.Win.Editors.TabCharMode.Move;
			this.cboShopDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboShopDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboShopDetail.DropDown.AllowResize = false;
			this.cboShopDetail.DropDown.ShowShadow = true;
			this.cboShopDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.cboShopDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.cboShopDetail.HighlightText = true;
			this.cboShopDetail.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.cboShopDetail.ListHeaderPane.Height = 23;
			this.cboShopDetail.ListHeaderPane.Visible = false;
			this.cboShopDetail.Location = new System.Drawing.Point(258, 65);
			this.cboShopDetail.MaxDropDownItems = 10;
			this.cboShopDetail.MaxLength = 80;
			this.cboShopDetail.Name = "cboShopDetail";
			this.cboShopDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {this.DropDownButton9});
			this.cboShopDetail.Size = new System.Drawing.Size(160, 24);
			this.cboShopDetail.TabIndex = 5;
			//
			//DropDownButton9
			//
			this.DropDownButton9.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton9.ButtonWidth = 15;
			this.DropDownButton9.FlatAppearance.BorderSize = 0;
			this.DropDownButton9.Name = "DropDownButton9";
			//
			//cboShop
			//
			this.cboShop.AcceptsCrLf = GrapeCity.Win.Editors.CrLfMode.InsertWhenCtrlDown;
			this.cboShop.AcceptsTabChar = GrapeCity.Win.Editors.TabCharMode.Move;
			this.cboShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboShop.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboShop.DropDown.AllowResize = false;
			this.cboShop.DropDown.ShowShadow = true;
			this.cboShop.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.cboShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.cboShop.HighlightText = true;
			this.cboShop.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.cboShop.ListHeaderPane.Height = 23;
			this.cboShop.ListHeaderPane.Visible = false;
			this.cboShop.Location = new System.Drawing.Point(92, 65);
			this.cboShop.MaxDropDownItems = 10;
			this.cboShop.MaxLength = 80;
			this.cboShop.Name = "cboShop";
			this.cboShop.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {this.DropDownButton1});
			this.cboShop.Size = new System.Drawing.Size(160, 24);
			this.cboShop.TabIndex = 4;
			//
			//DropDownButton1
			//
			this.DropDownButton1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton1.ButtonWidth = 15;
			this.DropDownButton1.FlatAppearance.BorderSize = 0;
			this.DropDownButton1.Name = "DropDownButton1";
			//
			//lblTitleDescription
			//
			this.lblTitleDescription.AutoEllipsis = true;
			this.lblTitleDescription.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleDescription.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleDescription.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleDescription.Location = new System.Drawing.Point(6, 65);
			this.lblTitleDescription.Name = "lblTitleDescription";
			this.lblTitleDescription.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleDescription.Size = new System.Drawing.Size(80, 24);
			this.lblTitleDescription.TabIndex = 3;
			this.lblTitleDescription.Text = "摘要";
			this.lblTitleDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//txtRemarks
			//
			this.txtRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtRemarks.DropDown.AllowDrop = false;
			this.txtRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.txtRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(0));
			this.txtRemarks.HighlightText = true;
			this.txtRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtRemarks.Location = new System.Drawing.Point(539, 35);
			this.txtRemarks.MaxLength = 80;
			this.txtRemarks.Multiline = true;
			this.txtRemarks.Name = "txtRemarks";
			this.txtRemarks.ScrollBarMode = GrapeCity.Win.Editors.ScrollBarMode.Dynamic;
			this.txtRemarks.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtRemarks.Size = new System.Drawing.Size(400, 54);
			this.txtRemarks.TabIndex = 7;
			this.txtRemarks.Text = "１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０１２３４５６７８９０";
			//
			//lblTitleRemarks
			//
			this.lblTitleRemarks.AutoEllipsis = true;
			this.lblTitleRemarks.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleRemarks.Location = new System.Drawing.Point(453, 35);
			this.lblTitleRemarks.Name = "lblTitleRemarks";
			this.lblTitleRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleRemarks.Size = new System.Drawing.Size(80, 24);
			this.lblTitleRemarks.TabIndex = 6;
			this.lblTitleRemarks.Text = "備考";
			this.lblTitleRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//dtDate
			//
			this.dtDate.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dtDate.AlternateText.DisplayNull.Text = " ";
			this.dtDate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.dtDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dtDate.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.dtDate.DropDownCalendar.ShowToday = true;
			dateLiteralField1.Text = "/";
			dateLiteralField1_1.Text = "/";
			this.dtDate.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] {dateYearField1, dateLiteralField1, dateMonthField1, dateLiteralField1_1, dateDayField1});
			this.dtDate.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Popup;
			this.dtDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.dtDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dtDate.Location = new System.Drawing.Point(92, 35);
			this.dtDate.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.Name = "dtDate";
			this.dtDate.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {this.DropDownButton2});
			this.dtDate.Size = new System.Drawing.Size(160, 24);
			this.dtDate.TabIndex = 2;
			this.dtDate.Value = new System.DateTime(2020, 4, 10, 0, 0, 0, 0);
			//
			//DropDownButton2
			//
			this.DropDownButton2.ButtonWidth = 15;
			this.DropDownButton2.Name = "DropDownButton2";
			//
			//lblTitleDate
			//
			this.lblTitleDate.AutoEllipsis = true;
			this.lblTitleDate.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleDate.Location = new System.Drawing.Point(6, 35);
			this.lblTitleDate.Name = "lblTitleDate";
			this.lblTitleDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleDate.Size = new System.Drawing.Size(80, 24);
			this.lblTitleDate.TabIndex = 1;
			this.lblTitleDate.Text = "日付";
			this.lblTitleDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblSum
			//
			this.lblSum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSum.AutoEllipsis = true;
			this.lblSum.BackColor = System.Drawing.Color.Transparent;
			this.lblSum.Font = new System.Drawing.Font("Yu Gothic UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblSum.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSum.Location = new System.Drawing.Point(875, 5);
			this.lblSum.Name = "lblSum";
			this.lblSum.Size = new System.Drawing.Size(76, 24);
			this.lblSum.TabIndex = 0;
			this.lblSum.Text = "99,999,999円";
			this.lblSum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			//
			//lblTitleSum
			//
			this.lblTitleSum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTitleSum.AutoEllipsis = true;
			this.lblTitleSum.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleSum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleSum.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleSum.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleSum.Location = new System.Drawing.Point(789, 5);
			this.lblTitleSum.Name = "lblTitleSum";
			this.lblTitleSum.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleSum.Size = new System.Drawing.Size(80, 24);
			this.lblTitleSum.TabIndex = 2;
			this.lblTitleSum.Text = "合計";
			this.lblTitleSum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//cboPaymentDetail
			//
			this.cboPaymentDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentDetail.DropDown.AllowResize = false;
			this.cboPaymentDetail.DropDown.ShowShadow = true;
			this.cboPaymentDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.cboPaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.cboPaymentDetail.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentDetail.ListHeaderPane.Height = 23;
			this.cboPaymentDetail.ListHeaderPane.Visible = false;
			this.cboPaymentDetail.Location = new System.Drawing.Point(503, 35);
			this.cboPaymentDetail.MaxDropDownItems = 10;
			this.cboPaymentDetail.Name = "cboPaymentDetail";
			this.cboPaymentDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {this.DropDownButton4});
			this.cboPaymentDetail.Size = new System.Drawing.Size(160, 24);
			this.cboPaymentDetail.TabIndex = 6;
			//
			//DropDownButton4
			//
			this.DropDownButton4.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton4.ButtonWidth = 15;
			this.DropDownButton4.FlatAppearance.BorderSize = 0;
			this.DropDownButton4.Name = "DropDownButton4";
			//
			//cboPaymentMethod
			//
			this.cboPaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentMethod.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentMethod.DropDown.AllowResize = false;
			this.cboPaymentMethod.DropDown.ShowShadow = true;
			this.cboPaymentMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentMethod.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.cboPaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.cboPaymentMethod.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentMethod.ListHeaderPane.Height = 23;
			this.cboPaymentMethod.ListHeaderPane.Visible = false;
			this.cboPaymentMethod.Location = new System.Drawing.Point(337, 35);
			this.cboPaymentMethod.MaxDropDownItems = 10;
			this.cboPaymentMethod.Name = "cboPaymentMethod";
			this.cboPaymentMethod.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {this.DropDownButton3});
			this.cboPaymentMethod.Size = new System.Drawing.Size(160, 24);
			this.cboPaymentMethod.TabIndex = 5;
			//
			//DropDownButton3
			//
			this.DropDownButton3.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton3.ButtonWidth = 15;
			this.DropDownButton3.FlatAppearance.BorderSize = 0;
			this.DropDownButton3.Name = "DropDownButton3";
			//
			//pnlPayment
			//
			this.pnlPayment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this.pnlPayment.BackColor = System.Drawing.Color.Honeydew;
			this.pnlPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlPayment.Controls.Add(this.btnDown);
			this.pnlPayment.Controls.Add(this.btnUp);
			this.pnlPayment.Controls.Add(this.lblTitleInfo02);
			this.pnlPayment.Controls.Add(this.lblTitleSum);
			this.pnlPayment.Controls.Add(this.lblSum);
			this.pnlPayment.Controls.Add(this.lblTitleInfo04);
			this.pnlPayment.Controls.Add(this.btnEditAmount);
			this.pnlPayment.Controls.Add(this.btnDeleteAmount);
			this.pnlPayment.Controls.Add(this.lblTitleKubun);
			this.pnlPayment.Controls.Add(this.pnlKubun);
			this.pnlPayment.Controls.Add(this.cboPaymentDetail);
			this.pnlPayment.Controls.Add(this.txtAmountRemarks);
			this.pnlPayment.Controls.Add(this.cboPaymentMethod);
			this.pnlPayment.Controls.Add(this.lblTitlePaymentMethod);
			this.pnlPayment.Controls.Add(this.lblTitleAmountRemarks);
			this.pnlPayment.Controls.Add(this.lblTitleAmount);
			this.pnlPayment.Controls.Add(this.lblTitle02);
			this.pnlPayment.Controls.Add(this.btnClearAmount);
			this.pnlPayment.Controls.Add(this.numAmount);
			this.pnlPayment.Controls.Add(this.sprAmount);
			this.pnlPayment.Controls.Add(this.btnAddAmount);
			this.pnlPayment.Location = new System.Drawing.Point(3, 3);
			this.pnlPayment.Name = "pnlPayment";
			this.pnlPayment.Size = new System.Drawing.Size(960, 279);
			this.pnlPayment.TabIndex = 1;
			//
			//btnDown
			//
			this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDown.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDown.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDown.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDown.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f);
			this.btnDown.Location = new System.Drawing.Point(931, 135);
			this.btnDown.Name = "btnDown";
			this.btnDown.Size = new System.Drawing.Size(24, 32);
			this.btnDown.TabIndex = 18;
			this.btnDown.TabStop = false;
			this.btnDown.Text = "▼";
			this.btnDown.UseVisualStyleBackColor = false;
			//
			//btnUp
			//
			this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUp.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUp.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUp.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUp.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnUp.Location = new System.Drawing.Point(931, 97);
			this.btnUp.Margin = new System.Windows.Forms.Padding(0);
			this.btnUp.Name = "btnUp";
			this.btnUp.Size = new System.Drawing.Size(24, 32);
			this.btnUp.TabIndex = 17;
			this.btnUp.TabStop = false;
			this.btnUp.Text = "▲";
			this.btnUp.UseVisualStyleBackColor = false;
			//
			//lblTitleInfo02
			//
			this.lblTitleInfo02.AutoEllipsis = true;
			this.lblTitleInfo02.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleInfo02.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleInfo02.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo02.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo02.Name = "lblTitleInfo02";
			this.lblTitleInfo02.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo02.Size = new System.Drawing.Size(80, 20);
			this.lblTitleInfo02.TabIndex = 0;
			this.lblTitleInfo02.Text = "金額情報";
			this.lblTitleInfo02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			//lblTitleInfo04
			//
			this.lblTitleInfo04.AutoEllipsis = true;
			this.lblTitleInfo04.BackColor = System.Drawing.Color.Transparent;
			this.lblTitleInfo04.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleInfo04.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleInfo04.Location = new System.Drawing.Point(92, 8);
			this.lblTitleInfo04.Name = "lblTitleInfo04";
			this.lblTitleInfo04.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo04.Size = new System.Drawing.Size(408, 24);
			this.lblTitleInfo04.TabIndex = 1;
			this.lblTitleInfo04.Text = "購入以外の入出金データを登録します。";
			//
			//btnEditAmount
			//
			this.btnEditAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditAmount.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditAmount.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditAmount.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditAmount.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnEditAmount.Location = new System.Drawing.Point(676, 65);
			this.btnEditAmount.Name = "btnEditAmount";
			this.btnEditAmount.Size = new System.Drawing.Size(80, 26);
			this.btnEditAmount.TabIndex = 13;
			this.btnEditAmount.Text = "更新";
			this.btnEditAmount.UseVisualStyleBackColor = false;
			//
			//btnDeleteAmount
			//
			this.btnDeleteAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteAmount.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeleteAmount.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeleteAmount.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeleteAmount.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnDeleteAmount.Location = new System.Drawing.Point(762, 65);
			this.btnDeleteAmount.Name = "btnDeleteAmount";
			this.btnDeleteAmount.Size = new System.Drawing.Size(80, 26);
			this.btnDeleteAmount.TabIndex = 14;
			this.btnDeleteAmount.Text = "行削除";
			this.btnDeleteAmount.UseVisualStyleBackColor = false;
			//
			//lblTitleKubun
			//
			this.lblTitleKubun.AutoEllipsis = true;
			this.lblTitleKubun.BackColor = System.Drawing.Color.Lavender;
			this.lblTitleKubun.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleKubun.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleKubun.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleKubun.Location = new System.Drawing.Point(6, 35);
			this.lblTitleKubun.Name = "lblTitleKubun";
			this.lblTitleKubun.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleKubun.Size = new System.Drawing.Size(80, 24);
			this.lblTitleKubun.TabIndex = 2;
			this.lblTitleKubun.Text = "区分";
			this.lblTitleKubun.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//pnlKubun
			//
			this.pnlKubun.Controls.Add(this.rbKubunOut);
			this.pnlKubun.Controls.Add(this.rbKubunIn);
			this.pnlKubun.Location = new System.Drawing.Point(92, 35);
			this.pnlKubun.Name = "pnlKubun";
			this.pnlKubun.Size = new System.Drawing.Size(140, 26);
			this.pnlKubun.TabIndex = 3;
			//
			//rbKubunOut
			//
			this.rbKubunOut.Location = new System.Drawing.Point(70, 1);
			this.rbKubunOut.Name = "rbKubunOut";
			this.rbKubunOut.Size = new System.Drawing.Size(54, 24);
			this.rbKubunOut.TabIndex = 1;
			this.rbKubunOut.Text = "出金";
			this.rbKubunOut.UseVisualStyleBackColor = true;
			//
			//rbKubunIn
			//
			this.rbKubunIn.Location = new System.Drawing.Point(10, 1);
			this.rbKubunIn.Name = "rbKubunIn";
			this.rbKubunIn.Size = new System.Drawing.Size(54, 24);
			this.rbKubunIn.TabIndex = 0;
			this.rbKubunIn.Text = "入金";
			this.rbKubunIn.UseVisualStyleBackColor = true;
			//
			//txtAmountRemarks
			//
			this.txtAmountRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtAmountRemarks.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtAmountRemarks.DropDown.AllowDrop = false;
			this.txtAmountRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Standard;
			this.txtAmountRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(0));
			this.txtAmountRemarks.HighlightText = true;
			this.txtAmountRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtAmountRemarks.Location = new System.Drawing.Point(92, 65);
			this.txtAmountRemarks.MaxLength = 80;
			this.txtAmountRemarks.Name = "txtAmountRemarks";
			this.txtAmountRemarks.Size = new System.Drawing.Size(326, 24);
			this.txtAmountRemarks.TabIndex = 11;
			//
			//lblTitlePaymentMethod
			//
			this.lblTitlePaymentMethod.AutoEllipsis = true;
			this.lblTitlePaymentMethod.BackColor = System.Drawing.Color.Lavender;
			this.lblTitlePaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitlePaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitlePaymentMethod.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitlePaymentMethod.Location = new System.Drawing.Point(251, 35);
			this.lblTitlePaymentMethod.Name = "lblTitlePaymentMethod";
			this.lblTitlePaymentMethod.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitlePaymentMethod.Size = new System.Drawing.Size(80, 24);
			this.lblTitlePaymentMethod.TabIndex = 4;
			this.lblTitlePaymentMethod.Text = "種別";
			this.lblTitlePaymentMethod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblTitleAmountRemarks
			//
			this.lblTitleAmountRemarks.AutoEllipsis = true;
			this.lblTitleAmountRemarks.BackColor = System.Drawing.Color.Lavender;
			this.lblTitleAmountRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleAmountRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleAmountRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleAmountRemarks.Location = new System.Drawing.Point(6, 65);
			this.lblTitleAmountRemarks.Name = "lblTitleAmountRemarks";
			this.lblTitleAmountRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleAmountRemarks.Size = new System.Drawing.Size(80, 24);
			this.lblTitleAmountRemarks.TabIndex = 10;
			this.lblTitleAmountRemarks.Text = "備考";
			this.lblTitleAmountRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblTitleAmount
			//
			this.lblTitleAmount.AutoEllipsis = true;
			this.lblTitleAmount.BackColor = System.Drawing.Color.Lavender;
			this.lblTitleAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitleAmount.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleAmount.Location = new System.Drawing.Point(675, 35);
			this.lblTitleAmount.Name = "lblTitleAmount";
			this.lblTitleAmount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleAmount.Size = new System.Drawing.Size(80, 24);
			this.lblTitleAmount.TabIndex = 7;
			this.lblTitleAmount.Text = "{金額}";
			this.lblTitleAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//lblTitle02
			//
			this.lblTitle02.AutoEllipsis = true;
			this.lblTitle02.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle02.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.lblTitle02.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle02.Location = new System.Drawing.Point(847, 36);
			this.lblTitle02.Name = "lblTitle02";
			this.lblTitle02.Size = new System.Drawing.Size(26, 24);
			this.lblTitle02.TabIndex = 9;
			this.lblTitle02.Text = "円";
			this.lblTitle02.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			//btnClearAmount
			//
			this.btnClearAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClearAmount.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClearAmount.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClearAmount.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnClearAmount.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnClearAmount.Location = new System.Drawing.Point(848, 65);
			this.btnClearAmount.Name = "btnClearAmount";
			this.btnClearAmount.Size = new System.Drawing.Size(80, 26);
			this.btnClearAmount.TabIndex = 15;
			this.btnClearAmount.Text = "クリア";
			this.btnClearAmount.UseVisualStyleBackColor = false;
			//
			//numAmount
			//
			this.numAmount.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmount.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmount.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.numAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numAmount.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numberIntegerPartDisplayField1.GroupSizes = new int[] {3, 3, 0};
			this.numAmount.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {numberSignDisplayField1, numberIntegerPartDisplayField1});
			this.numAmount.DropDown.AllowDrop = false;
			this.numAmount.Fields.DecimalPart.MaxDigits = 0;
			this.numAmount.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numAmount.Fields.IntegerPart.MaxDigits = 9;
			this.numAmount.Fields.IntegerPart.MinDigits = 1;
			this.numAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f);
			this.numAmount.HighlightText = true;
			this.numAmount.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numAmount.Location = new System.Drawing.Point(761, 35);
			this.numAmount.MaxValue = (decimal)9999999;
			this.numAmount.MinValue = (decimal)0;
			this.numAmount.Name = "numAmount";
			this.numAmount.Padding = new System.Windows.Forms.Padding(1, 1, 2, 1);
			this.numAmount.Size = new System.Drawing.Size(80, 24);
			this.numAmount.TabIndex = 8;
			this.numAmount.Value = (decimal)9999999;
			this.numAmount.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			//
			//sprAmount
			//
			this.sprAmount.AccessibleDescription = "sprPayment, Sheet1, Row 0, Column 0, ";
			this.sprAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.sprAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprAmount.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 12.0f);
			this.sprAmount.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			this.sprAmount.Location = new System.Drawing.Point(3, 97);
			this.sprAmount.Name = "sprAmount";
			this.sprAmount.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprAmount.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {this.sprAmount_Sheet1});
			this.sprAmount.Size = new System.Drawing.Size(925, 177);
			this.sprAmount.TabIndex = 16;
			this.sprAmount.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
			//
			//sprAmount_Sheet1
			//
			this.sprAmount_Sheet1.Reset();
			this.sprAmount_Sheet1.SheetName = "Sheet1";
			this.sprAmount_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprAmount_Sheet1.ColumnCount = 12;
			this.sprAmount_Sheet1.RowCount = 1;
			this.sprAmount_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sprAmount_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sprAmount_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "金額番号";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "入出金区分コード";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "入出金区分名";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "支払方法コード";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "種別";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "支払方法詳細コード";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "種別詳細";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "金額";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "入金額";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "出金額";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "備考";
			this.sprAmount_Sheet1.ColumnHeader.Cells.Get(0, 11).Value = "確認フラグ";
			this.sprAmount_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
			this.sprAmount_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			numberCellType1.DecimalPlaces = 0;
			numberCellType1.MinimumValue = 0D;
			this.sprAmount_Sheet1.Columns.Get(0).CellType = numberCellType1;
			this.sprAmount_Sheet1.Columns.Get(0).Label = "金額番号";
			this.sprAmount_Sheet1.Columns.Get(0).Tag = "金額番号";
			this.sprAmount_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(0).Width = 100F;
			numberCellType2.DecimalPlaces = 0;
			numberCellType2.MinimumValue = 0D;
			this.sprAmount_Sheet1.Columns.Get(1).CellType = numberCellType2;
			this.sprAmount_Sheet1.Columns.Get(1).Label = "入出金区分コード";
			this.sprAmount_Sheet1.Columns.Get(1).Tag = "入出金区分コード";
			this.sprAmount_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(1).Width = 100F;
			textCellType1.MaxLength = 80;
			this.sprAmount_Sheet1.Columns.Get(2).CellType = textCellType1;
			this.sprAmount_Sheet1.Columns.Get(2).Label = "入出金区分名";
			this.sprAmount_Sheet1.Columns.Get(2).Tag = "入出金区分名";
			this.sprAmount_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(2).Width = 80F;
			numberCellType3.DecimalPlaces = 0;
			numberCellType3.MinimumValue = 0D;
			this.sprAmount_Sheet1.Columns.Get(3).CellType = numberCellType3;
			this.sprAmount_Sheet1.Columns.Get(3).Label = "支払方法コード";
			this.sprAmount_Sheet1.Columns.Get(3).Tag = "支払方法コード";
			this.sprAmount_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(3).Width = 160F;
			textCellType2.MaxLength = 80;
			this.sprAmount_Sheet1.Columns.Get(4).CellType = textCellType2;
			this.sprAmount_Sheet1.Columns.Get(4).Label = "種別";
			this.sprAmount_Sheet1.Columns.Get(4).Tag = "支払方法名";
			this.sprAmount_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(4).Width = 160F;
			this.sprAmount_Sheet1.Columns.Get(5).Label = "支払方法詳細コード";
			this.sprAmount_Sheet1.Columns.Get(5).Tag = "支払方法詳細コード";
			this.sprAmount_Sheet1.Columns.Get(5).Width = 160F;
			textCellType3.MaxLength = 80;
			this.sprAmount_Sheet1.Columns.Get(6).CellType = textCellType3;
			this.sprAmount_Sheet1.Columns.Get(6).Label = "種別詳細";
			this.sprAmount_Sheet1.Columns.Get(6).Tag = "支払方法詳細名";
			this.sprAmount_Sheet1.Columns.Get(6).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(6).Width = 160F;
			numberCellType4.DecimalPlaces = 0;
			numberCellType4.MinimumValue = 0D;
			numberCellType4.ShowSeparator = true;
			this.sprAmount_Sheet1.Columns.Get(7).CellType = numberCellType4;
			this.sprAmount_Sheet1.Columns.Get(7).Label = "金額";
			this.sprAmount_Sheet1.Columns.Get(7).Tag = "金額";
			this.sprAmount_Sheet1.Columns.Get(7).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(7).Width = 100F;
			numberCellType5.DecimalPlaces = 0;
			numberCellType5.MinimumValue = 0D;
			numberCellType5.ShowSeparator = true;
			this.sprAmount_Sheet1.Columns.Get(8).CellType = numberCellType5;
			this.sprAmount_Sheet1.Columns.Get(8).Label = "入金額";
			this.sprAmount_Sheet1.Columns.Get(8).Tag = "入金額";
			this.sprAmount_Sheet1.Columns.Get(8).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(8).Width = 100F;
			numberCellType6.DecimalPlaces = 0;
			numberCellType6.MinimumValue = 0D;
			numberCellType6.ShowSeparator = true;
			this.sprAmount_Sheet1.Columns.Get(9).CellType = numberCellType6;
			this.sprAmount_Sheet1.Columns.Get(9).Label = "出金額";
			this.sprAmount_Sheet1.Columns.Get(9).Tag = "出金額";
			this.sprAmount_Sheet1.Columns.Get(9).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(9).Width = 100F;
			textCellType4.MaxLength = 80;
			textCellType4.WordWrap = true;
			this.sprAmount_Sheet1.Columns.Get(10).CellType = textCellType4;
			this.sprAmount_Sheet1.Columns.Get(10).Label = "備考";
			this.sprAmount_Sheet1.Columns.Get(10).Tag = "備考";
			this.sprAmount_Sheet1.Columns.Get(10).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(10).Width = 160F;
			numberCellType7.DecimalPlaces = 0;
			numberCellType7.MinimumValue = 0D;
			this.sprAmount_Sheet1.Columns.Get(11).CellType = numberCellType7;
			this.sprAmount_Sheet1.Columns.Get(11).Label = "確認フラグ";
			this.sprAmount_Sheet1.Columns.Get(11).Tag = "確認フラグ";
			this.sprAmount_Sheet1.Columns.Get(11).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprAmount_Sheet1.Columns.Get(11).Width = 100F;
			this.sprAmount_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
			this.sprAmount_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
			this.sprAmount_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sprAmount_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprAmount_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprAmount_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprAmount_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
			this.sprAmount_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
			this.sprAmount_Sheet1.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
			this.sprAmount_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
			this.sprAmount_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
			this.sprAmount_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			//
			//btnAddAmount
			//
			this.btnAddAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddAmount.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddAmount.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddAmount.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddAmount.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnAddAmount.Location = new System.Drawing.Point(590, 65);
			this.btnAddAmount.Name = "btnAddAmount";
			this.btnAddAmount.Size = new System.Drawing.Size(80, 26);
			this.btnAddAmount.TabIndex = 12;
			this.btnAddAmount.Text = "行追加 (F1)";
			this.btnAddAmount.UseVisualStyleBackColor = false;
			//
			//tabImage
			//
			this.tabImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.tabImage.Appearance = GrapeCity.Win.Containers.TabAppearance.Tabs;
			this.tabImage.BackColor = System.Drawing.SystemColors.Control;
			this.tabImage.Flat = true;
			this.tabImage.Font = new System.Drawing.Font("Yu Gothic UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.tabImage.ForeColor = System.Drawing.Color.Black;
			this.tabImage.Location = new System.Drawing.Point(3, 3);
			this.tabImage.Name = "tabImage";
			this.tabImage.NavigatorStyle = new GrapeCity.Win.Containers.NavigatorStyle(System.Drawing.Color.Empty, System.Drawing.Color.Empty, GrapeCity.Win.Containers.VisualStyle.System, GrapeCity.Win.Containers.TabNavigatorType.StartEndButton, new System.Drawing.Size(0, 0), "", "", "", "");
			this.tabImage.Size = new System.Drawing.Size(284, 247);
			this.tabImage.SizeMode = GrapeCity.Win.Containers.TabSizeMode.Normal;
			this.tabImage.TabIndex = 1;
			this.tabImage.TabPages.Add(this.画像01);
			this.tabImage.TabPages.Add(this.画像02);
			this.tabImage.TabPages.Add(this.画像03);
			this.tabImage.TabPages.Add(this.画像04);
			this.tabImage.TabPages.Add(this.画像05);
			this.tabImage.TabPages.Add(this.画像06);
			this.tabImage.TabPages.Add(this.画像07);
			this.tabImage.TabPages.Add(this.画像08);
			this.tabImage.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Empty, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.EndEllipsis, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(27, 25), new System.Drawing.Size(0, 0));
			//
			//画像01
			//
			this.画像01.BackColor = System.Drawing.Color.Beige;
			this.画像01.Controls.Add(this.pbImage01);
			this.画像01.Font = new System.Drawing.Font("Yu Gothic UI", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.画像01.ForeColor = System.Drawing.Color.Black;
			this.画像01.Location = new System.Drawing.Point(4, 28);
			this.画像01.Name = "画像01";
			this.画像01.Size = new System.Drawing.Size(276, 215);
			this.画像01.TabIndex = 0;
			this.画像01.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像01.Text = "1";
			this.画像01.UseVisualStyleBackColor = true;
			//
			//pbImage01
			//
			this.pbImage01.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage01.BackColor = System.Drawing.Color.White;
			this.pbImage01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage01.Location = new System.Drawing.Point(6, 6);
			this.pbImage01.Name = "pbImage01";
			this.pbImage01.Size = new System.Drawing.Size(264, 203);
			this.pbImage01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage01.TabIndex = 42;
			this.pbImage01.TabStop = false;
			//
			//画像02
			//
			this.画像02.BackColor = System.Drawing.Color.Beige;
			this.画像02.Controls.Add(this.pbImage02);
			this.画像02.Location = new System.Drawing.Point(4, 28);
			this.画像02.Name = "画像02";
			this.画像02.Size = new System.Drawing.Size(276, 215);
			this.画像02.TabIndex = 1;
			this.画像02.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像02.Text = "2";
			this.画像02.UseVisualStyleBackColor = true;
			//
			//pbImage02
			//
			this.pbImage02.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage02.BackColor = System.Drawing.Color.White;
			this.pbImage02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage02.Location = new System.Drawing.Point(6, 6);
			this.pbImage02.Name = "pbImage02";
			this.pbImage02.Size = new System.Drawing.Size(264, 203);
			this.pbImage02.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage02.TabIndex = 43;
			this.pbImage02.TabStop = false;
			//
			//画像03
			//
			this.画像03.BackColor = System.Drawing.Color.Beige;
			this.画像03.Controls.Add(this.pbImage03);
			this.画像03.Location = new System.Drawing.Point(4, 28);
			this.画像03.Name = "画像03";
			this.画像03.Size = new System.Drawing.Size(276, 215);
			this.画像03.TabIndex = 2;
			this.画像03.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像03.Text = "3";
			this.画像03.UseVisualStyleBackColor = true;
			//
			//pbImage03
			//
			this.pbImage03.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage03.BackColor = System.Drawing.Color.White;
			this.pbImage03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage03.Location = new System.Drawing.Point(6, 6);
			this.pbImage03.Name = "pbImage03";
			this.pbImage03.Size = new System.Drawing.Size(264, 203);
			this.pbImage03.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage03.TabIndex = 44;
			this.pbImage03.TabStop = false;
			//
			//画像04
			//
			this.画像04.BackColor = System.Drawing.Color.Beige;
			this.画像04.Controls.Add(this.pbImage04);
			this.画像04.Location = new System.Drawing.Point(4, 28);
			this.画像04.Name = "画像04";
			this.画像04.Size = new System.Drawing.Size(276, 215);
			this.画像04.TabIndex = 3;
			this.画像04.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像04.Text = "4";
			this.画像04.UseVisualStyleBackColor = true;
			//
			//pbImage04
			//
			this.pbImage04.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage04.BackColor = System.Drawing.Color.White;
			this.pbImage04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage04.Location = new System.Drawing.Point(6, 6);
			this.pbImage04.Name = "pbImage04";
			this.pbImage04.Size = new System.Drawing.Size(264, 203);
			this.pbImage04.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage04.TabIndex = 44;
			this.pbImage04.TabStop = false;
			//
			//画像05
			//
			this.画像05.BackColor = System.Drawing.Color.Beige;
			this.画像05.Controls.Add(this.pbImage05);
			this.画像05.Location = new System.Drawing.Point(4, 28);
			this.画像05.Name = "画像05";
			this.画像05.Size = new System.Drawing.Size(276, 215);
			this.画像05.TabIndex = 4;
			this.画像05.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像05.Text = "5";
			this.画像05.UseVisualStyleBackColor = true;
			//
			//pbImage05
			//
			this.pbImage05.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage05.BackColor = System.Drawing.Color.White;
			this.pbImage05.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage05.Location = new System.Drawing.Point(6, 6);
			this.pbImage05.Name = "pbImage05";
			this.pbImage05.Size = new System.Drawing.Size(264, 203);
			this.pbImage05.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage05.TabIndex = 44;
			this.pbImage05.TabStop = false;
			//
			//画像06
			//
			this.画像06.BackColor = System.Drawing.Color.Beige;
			this.画像06.Controls.Add(this.pbImage06);
			this.画像06.Location = new System.Drawing.Point(4, 28);
			this.画像06.Name = "画像06";
			this.画像06.Size = new System.Drawing.Size(276, 215);
			this.画像06.TabIndex = 5;
			this.画像06.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像06.Text = "6";
			this.画像06.UseVisualStyleBackColor = true;
			//
			//pbImage06
			//
			this.pbImage06.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage06.BackColor = System.Drawing.Color.White;
			this.pbImage06.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage06.Location = new System.Drawing.Point(6, 6);
			this.pbImage06.Name = "pbImage06";
			this.pbImage06.Size = new System.Drawing.Size(264, 203);
			this.pbImage06.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage06.TabIndex = 44;
			this.pbImage06.TabStop = false;
			//
			//画像07
			//
			this.画像07.BackColor = System.Drawing.Color.Beige;
			this.画像07.Controls.Add(this.pbImage07);
			this.画像07.Location = new System.Drawing.Point(4, 28);
			this.画像07.Name = "画像07";
			this.画像07.Size = new System.Drawing.Size(276, 215);
			this.画像07.TabIndex = 6;
			this.画像07.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像07.Text = "7";
			this.画像07.UseVisualStyleBackColor = true;
			//
			//pbImage07
			//
			this.pbImage07.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage07.BackColor = System.Drawing.Color.White;
			this.pbImage07.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage07.Location = new System.Drawing.Point(6, 6);
			this.pbImage07.Name = "pbImage07";
			this.pbImage07.Size = new System.Drawing.Size(264, 203);
			this.pbImage07.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage07.TabIndex = 44;
			this.pbImage07.TabStop = false;
			//
			//画像08
			//
			this.画像08.BackColor = System.Drawing.Color.Beige;
			this.画像08.Controls.Add(this.pbImage08);
			this.画像08.Location = new System.Drawing.Point(4, 28);
			this.画像08.Name = "画像08";
			this.画像08.Size = new System.Drawing.Size(276, 215);
			this.画像08.TabIndex = 7;
			this.画像08.TabStyle = new GrapeCity.Win.Containers.TabStyle(System.Drawing.Color.Beige, System.Drawing.Color.Empty, System.Drawing.Color.Empty, null, GrapeCity.Win.Common.TextEffect.None, GrapeCity.Win.Common.TextHAlign.Left, GrapeCity.Win.Common.TextVAlign.Center, GrapeCity.Win.Common.ImageAlign.Left, GrapeCity.Win.Common.TextWrapMode.NoWrap, GrapeCity.Win.Common.EllipsisMode.None, null, null, new GrapeCity.Win.Common.Margins(0, 0, 0, 0), new System.Drawing.Size(0, 0), new System.Drawing.Size(0, 0));
			this.画像08.Text = "8";
			this.画像08.UseVisualStyleBackColor = true;
			//
			//pbImage08
			//
			this.pbImage08.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pbImage08.BackColor = System.Drawing.Color.White;
			this.pbImage08.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage08.Location = new System.Drawing.Point(6, 6);
			this.pbImage08.Name = "pbImage08";
			this.pbImage08.Size = new System.Drawing.Size(264, 203);
			this.pbImage08.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage08.TabIndex = 44;
			this.pbImage08.TabStop = false;
			//
			//btnImageClear
			//
			this.btnImageClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnImageClear.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageClear.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageClear.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnImageClear.Location = new System.Drawing.Point(61, 256);
			this.btnImageClear.Name = "btnImageClear";
			this.btnImageClear.Size = new System.Drawing.Size(48, 26);
			this.btnImageClear.TabIndex = 3;
			this.btnImageClear.Text = "クリア";
			this.btnImageClear.UseVisualStyleBackColor = false;
			//
			//btnImageSelect
			//
			this.btnImageSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnImageSelect.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageSelect.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageSelect.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageSelect.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnImageSelect.Location = new System.Drawing.Point(7, 256);
			this.btnImageSelect.Name = "btnImageSelect";
			this.btnImageSelect.Size = new System.Drawing.Size(48, 26);
			this.btnImageSelect.TabIndex = 2;
			this.btnImageSelect.Text = "選択";
			this.btnImageSelect.UseVisualStyleBackColor = false;
			//
			//SplitContainer1
			//
			this.SplitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.SplitContainer1.Location = new System.Drawing.Point(2, 154);
			this.SplitContainer1.Name = "SplitContainer1";
			//
			//SplitContainer1.Panel1
			//
			this.SplitContainer1.Panel1.Controls.Add(this.btnImageDisp);
			this.SplitContainer1.Panel1.Controls.Add(this.btnImageKaiten);
			this.SplitContainer1.Panel1.Controls.Add(this.tabImage);
			this.SplitContainer1.Panel1.Controls.Add(this.btnImageSelect);
			this.SplitContainer1.Panel1.Controls.Add(this.btnImageClear);
			this.SplitContainer1.Panel1MinSize = 230;
			//
			//SplitContainer1.Panel2
			//
			this.SplitContainer1.Panel2.Controls.Add(this.pnlPayment);
			this.SplitContainer1.Panel2MinSize = 950;
			this.SplitContainer1.Size = new System.Drawing.Size(1260, 285);
			this.SplitContainer1.SplitterDistance = 290;
			this.SplitContainer1.TabIndex = 3;
			//
			//btnImageDisp
			//
			this.btnImageDisp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnImageDisp.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageDisp.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageDisp.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageDisp.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnImageDisp.Location = new System.Drawing.Point(115, 256);
			this.btnImageDisp.Name = "btnImageDisp";
			this.btnImageDisp.Size = new System.Drawing.Size(48, 26);
			this.btnImageDisp.TabIndex = 4;
			this.btnImageDisp.Text = "表示";
			this.btnImageDisp.UseVisualStyleBackColor = false;
			//
			//btnImageKaiten
			//
			this.btnImageKaiten.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnImageKaiten.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageKaiten.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageKaiten.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageKaiten.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.btnImageKaiten.Location = new System.Drawing.Point(169, 256);
			this.btnImageKaiten.Name = "btnImageKaiten";
			this.btnImageKaiten.Size = new System.Drawing.Size(48, 26);
			this.btnImageKaiten.TabIndex = 5;
			this.btnImageKaiten.Text = "回転";
			this.btnImageKaiten.UseVisualStyleBackColor = false;
			//
			//tsMenuFile
			//
			this.tsMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.tsMenuItemSave, this.tsMenuItemCopySave, this.ToolStripSeparator1, this.tsMenuItemVersion, this.tsMenuItemClose});
			this.tsMenuFile.Name = "tsMenuFile";
			this.tsMenuFile.Size = new System.Drawing.Size(67, 20);
			this.tsMenuFile.Text = "ファイル(&F)";
			//
			//tsMenuItemSave
			//
			this.tsMenuItemSave.Name = "tsMenuItemSave";
			this.tsMenuItemSave.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control));
			this.tsMenuItemSave.Size = new System.Drawing.Size(157, 22);
			this.tsMenuItemSave.Text = "保存(&S)";
			//
			//tsMenuItemCopySave
			//
			this.tsMenuItemCopySave.Name = "tsMenuItemCopySave";
			this.tsMenuItemCopySave.Size = new System.Drawing.Size(157, 22);
			this.tsMenuItemCopySave.Text = "コピーして保存(&C)";
			//
			//ToolStripSeparator1
			//
			this.ToolStripSeparator1.Name = "ToolStripSeparator1";
			this.ToolStripSeparator1.Size = new System.Drawing.Size(154, 6);
			//
			//tsMenuItemVersion
			//
			this.tsMenuItemVersion.Name = "tsMenuItemVersion";
			this.tsMenuItemVersion.Size = new System.Drawing.Size(157, 22);
			this.tsMenuItemVersion.Text = "バージョン情報(&V)";
			//
			//tsMenuItemClose
			//
			this.tsMenuItemClose.Name = "tsMenuItemClose";
			this.tsMenuItemClose.Size = new System.Drawing.Size(157, 22);
			this.tsMenuItemClose.Text = "終了(&X)";
			//
			//tsMenuEdit
			//
			this.tsMenuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.tsMenuItemClearImage});
			this.tsMenuEdit.Name = "tsMenuEdit";
			this.tsMenuEdit.Size = new System.Drawing.Size(57, 20);
			this.tsMenuEdit.Text = "編集(&E)";
			//
			//tsMenuItemClearImage
			//
			this.tsMenuItemClearImage.Name = "tsMenuItemClearImage";
			this.tsMenuItemClearImage.Size = new System.Drawing.Size(136, 22);
			this.tsMenuItemClearImage.Text = "全画像クリア";
			//
			//tsMenuSetting
			//
			this.tsMenuSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {this.tsMenuItemMstShop, this.tsMenuItemMstBunrui, this.tsMenuItemMstPayment, this.tsMenuItemMstCharge});
			this.tsMenuSetting.Name = "tsMenuSetting";
			this.tsMenuSetting.Size = new System.Drawing.Size(57, 20);
			this.tsMenuSetting.Text = "設定(&S)";
			//
			//tsMenuItemMstShop
			//
			this.tsMenuItemMstShop.Name = "tsMenuItemMstShop";
			this.tsMenuItemMstShop.Size = new System.Drawing.Size(146, 22);
			this.tsMenuItemMstShop.Text = "購入先設定";
			//
			//tsMenuItemMstBunrui
			//
			this.tsMenuItemMstBunrui.Name = "tsMenuItemMstBunrui";
			this.tsMenuItemMstBunrui.Size = new System.Drawing.Size(146, 22);
			this.tsMenuItemMstBunrui.Text = "分類設定";
			//
			//tsMenuItemMstPayment
			//
			this.tsMenuItemMstPayment.Name = "tsMenuItemMstPayment";
			this.tsMenuItemMstPayment.Size = new System.Drawing.Size(146, 22);
			this.tsMenuItemMstPayment.Text = "支払方法設定";
			//
			//tsMenuItemMstCharge
			//
			this.tsMenuItemMstCharge.Name = "tsMenuItemMstCharge";
			this.tsMenuItemMstCharge.Size = new System.Drawing.Size(146, 22);
			this.tsMenuItemMstCharge.Text = "チャージ設定";
			//
			//msMain
			//
			this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.tsMenuFile, this.tsMenuEdit, this.tsMenuSetting});
			this.msMain.Location = new System.Drawing.Point(0, 0);
			this.msMain.Name = "msMain";
			this.msMain.Size = new System.Drawing.Size(1264, 24);
			this.msMain.TabIndex = 0;
			this.msMain.Text = "MenuStrip1";
			//
			//tsMain
			//
			this.tsMain.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.tsButtonSave, this.tsButtonCopySave, this.ToolStripSeparator2, this.tsButtonClose});
			this.tsMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.tsMain.Location = new System.Drawing.Point(0, 24);
			this.tsMain.Name = "tsMain";
			this.tsMain.Padding = new System.Windows.Forms.Padding(10, 0, 1, 0);
			this.tsMain.Size = new System.Drawing.Size(1264, 25);
			this.tsMain.TabIndex = 1;
			//
			//tsButtonSave
			//
			this.tsButtonSave.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.tsButtonSave.Image = My.Resources.Resources.Icon_Save;
			this.tsButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonSave.Name = "tsButtonSave";
			this.tsButtonSave.Size = new System.Drawing.Size(49, 22);
			this.tsButtonSave.Text = "保存";
			this.tsButtonSave.ToolTipText = "保存";
			//
			//tsButtonCopySave
			//
			this.tsButtonCopySave.Font = new System.Drawing.Font("Yu Gothic UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
			this.tsButtonCopySave.Image = My.Resources.Resources.Icon_CopySave;
			this.tsButtonCopySave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonCopySave.Name = "tsButtonCopySave";
			this.tsButtonCopySave.Size = new System.Drawing.Size(88, 22);
			this.tsButtonCopySave.Text = "コピーして保存";
			this.tsButtonCopySave.ToolTipText = "コピーして保存";
			//
			//ToolStripSeparator2
			//
			this.ToolStripSeparator2.Name = "ToolStripSeparator2";
			this.ToolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			//
			//tsButtonClose
			//
			this.tsButtonClose.Image = My.Resources.Resources.Icon_Close;
			this.tsButtonClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonClose.Name = "tsButtonClose";
			this.tsButtonClose.Size = new System.Drawing.Size(49, 22);
			this.tsButtonClose.Text = "終了";
			//
			//frmInputInOut
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 12.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1264, 441);
			this.Controls.Add(this.tsMain);
			this.Controls.Add(this.msMain);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.SplitContainer1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(1280, 480);
			this.Name = "frmInputInOut";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "入出金";
			this.pnlHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.cboShopDetail).EndInit();
			((System.ComponentModel.ISupportInitialize)this.cboShop).EndInit();
			((System.ComponentModel.ISupportInitialize)this.txtRemarks).EndInit();
			((System.ComponentModel.ISupportInitialize)this.dtDate).EndInit();
			((System.ComponentModel.ISupportInitialize)this.cboPaymentDetail).EndInit();
			((System.ComponentModel.ISupportInitialize)this.cboPaymentMethod).EndInit();
			this.pnlPayment.ResumeLayout(false);
			this.pnlKubun.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.txtAmountRemarks).EndInit();
			((System.ComponentModel.ISupportInitialize)this.numAmount).EndInit();
			((System.ComponentModel.ISupportInitialize)this.sprAmount).EndInit();
			((System.ComponentModel.ISupportInitialize)this.sprAmount_Sheet1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.tabImage).EndInit();
			this.tabImage.ResumeLayout(false);
			this.画像01.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage01).EndInit();
			this.画像02.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage02).EndInit();
			this.画像03.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage03).EndInit();
			this.画像04.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage04).EndInit();
			this.画像05.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage05).EndInit();
			this.画像06.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage06).EndInit();
			this.画像07.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage07).EndInit();
			this.画像08.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pbImage08).EndInit();
			this.SplitContainer1.Panel1.ResumeLayout(false);
			this.SplitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.SplitContainer1).EndInit();
			this.SplitContainer1.ResumeLayout(false);
			this.msMain.ResumeLayout(false);
			this.msMain.PerformLayout();
			this.tsMain.ResumeLayout(false);
			this.tsMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

	}
	
}
