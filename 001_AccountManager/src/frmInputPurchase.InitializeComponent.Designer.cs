namespace AccountManager
{
	public partial class frmInputPurchase : BaseForm
	{
		//メモ: 以下のプロシージャは Windows フォーム デザイナで必要です。
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			GrapeCity.Win.Editors.Fields.DateYearField dtDateYear = new GrapeCity.Win.Editors.Fields.DateYearField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dtDateLiteral1 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateMonthField dtDateMonth = new GrapeCity.Win.Editors.Fields.DateMonthField();
			GrapeCity.Win.Editors.Fields.DateLiteralField dtDateLiteral2 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
			GrapeCity.Win.Editors.Fields.DateDayField dtDateDay = new GrapeCity.Win.Editors.Fields.DateDayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numUnitPriceSign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numUnitPriceInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numQuantitySign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numQuantityInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numAmountSign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numAmountInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numTaxInSign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numTaxInInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			GrapeCity.Win.Editors.Fields.NumberSignDisplayField numAmountPaymentSign = new GrapeCity.Win.Editors.Fields.NumberSignDisplayField();
			GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField numAmountPaymentInteger = new GrapeCity.Win.Editors.Fields.NumberIntegerPartDisplayField();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet10CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet11CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet12CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet13CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet14CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet15CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet16CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet17CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet18CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet19CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet110CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet111CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet112CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet113CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprDetail_Sheet114CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet115CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprDetail_Sheet116CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprPayment_Sheet10CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprPayment_Sheet11CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprPayment_Sheet12CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprPayment_Sheet13CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprPayment_Sheet14CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprPayment_Sheet15CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			FarPoint.Win.Spread.CellType.TextCellType sprPayment_Sheet16CellType = new FarPoint.Win.Spread.CellType.TextCellType();
			FarPoint.Win.Spread.CellType.NumberCellType sprPayment_Sheet17CellType = new FarPoint.Win.Spread.CellType.NumberCellType();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInputPurchase));
			this.msMain = new System.Windows.Forms.MenuStrip();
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
			this.tsMain = new System.Windows.Forms.ToolStrip();
			this.tsButtonSave = new System.Windows.Forms.ToolStripButton();
			this.tsButtonCopySave = new System.Windows.Forms.ToolStripButton();
			this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsButtonClose = new System.Windows.Forms.ToolStripButton();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.lblTitleInfo01 = new System.Windows.Forms.Label();
			this.lblTitleInfo04 = new System.Windows.Forms.Label();
			this.lblTitleDate = new System.Windows.Forms.Label();
			this.dtDate = new GrapeCity.Win.Editors.GcDate(this.components);
			this.DropDownButton2 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleShop = new System.Windows.Forms.Label();
			this.cboShop = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboShopDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton9 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitlePointRemarks = new System.Windows.Forms.Label();
			this.txtRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.SplitContainer1 = new System.Windows.Forms.SplitContainer();
			this.pnlDetail = new System.Windows.Forms.Panel();
			this.lblTitleInfo02 = new System.Windows.Forms.Label();
			this.lblTitleHinmei = new System.Windows.Forms.Label();
			this.txtHinmei = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.lblTitleBunrui = new System.Windows.Forms.Label();
			this.cboDaiBunrui = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton7 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboChuBunrui = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton8 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboShoBunrui = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton11 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleUnitPrice = new System.Windows.Forms.Label();
			this.numUnitPrice = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitle01 = new System.Windows.Forms.Label();
			this.lblTitleQuantity = new System.Windows.Forms.Label();
			this.numQuantity = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitleAmount = new System.Windows.Forms.Label();
			this.numAmount = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitle02 = new System.Windows.Forms.Label();
			this.lblTitleTax = new System.Windows.Forms.Label();
			this.cboTax = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton4 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleTaxIn = new System.Windows.Forms.Label();
			this.numTaxIn = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitle04 = new System.Windows.Forms.Label();
			this.lblTitleDetailRemarks = new System.Windows.Forms.Label();
			this.txtDetailRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.btnAddDetail = new GrapeCity.Win.Buttons.GcButton();
			this.btnEditDetail = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeleteDetail = new GrapeCity.Win.Buttons.GcButton();
			this.btnClearDetail = new GrapeCity.Win.Buttons.GcButton();
			this.btnUpDetail = new GrapeCity.Win.Buttons.GcButton();
			this.btnDownDetail = new GrapeCity.Win.Buttons.GcButton();
			this.sprDetail = new FarPoint.Win.Spread.RalraNo();
			this.sprDetail_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.pnlDetailImage = new System.Windows.Forms.Panel();
			this.lblTitleInfo06 = new System.Windows.Forms.Label();
			this.lblTitleInfo08 = new System.Windows.Forms.Label();
			this.pbImageDetail01 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail02 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail03 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail04 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail05 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail06 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail07 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail08 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail09 = new System.Windows.Forms.PictureBox();
			this.pbImageDetail10 = new System.Windows.Forms.PictureBox();
			this.cmImage = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsSelect = new System.Windows.Forms.ToolStripMenuItem();
			this.tsClear = new System.Windows.Forms.ToolStripMenuItem();
			this.tsKaiten = new System.Windows.Forms.ToolStripMenuItem();
			this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsDisp = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlPayment = new System.Windows.Forms.Panel();
			this.lblTitleInfo03 = new System.Windows.Forms.Label();
			this.lblTitlePaymentMethod = new System.Windows.Forms.Label();
			this.cboPaymentMethod = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton5 = new GrapeCity.Win.Editors.DropDownButton();
			this.cboPaymentDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
			this.DropDownButton6 = new GrapeCity.Win.Editors.DropDownButton();
			this.lblTitleAmountPayment = new System.Windows.Forms.Label();
			this.numAmountPayment = new GrapeCity.Win.Editors.GcNumber(this.components);
			this.lblTitle03 = new System.Windows.Forms.Label();
			this.lblTitlePaymentRemarks = new System.Windows.Forms.Label();
			this.txtPaymentRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
			this.btnAddPayment = new GrapeCity.Win.Buttons.GcButton();
			this.btnEditPayment = new GrapeCity.Win.Buttons.GcButton();
			this.btnDeletePayment = new GrapeCity.Win.Buttons.GcButton();
			this.btnClearPayment = new GrapeCity.Win.Buttons.GcButton();
			this.btnUpPayment = new GrapeCity.Win.Buttons.GcButton();
			this.btnDownPayment = new GrapeCity.Win.Buttons.GcButton();
			this.sprPayment = new FarPoint.Win.Spread.RalraNo();
			this.sprPayment_Sheet1 = new FarPoint.Win.Spread.SheetView();
			this.lblTitleInfo05 = new System.Windows.Forms.Label();
			this.lblTitleInfo09 = new System.Windows.Forms.Label();
			this.tabImage = new GrapeCity.Win.Containers.GcTabControl();
			this.画像01 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像02 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像03 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像04 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像05 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像06 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像07 = new GrapeCity.Win.Containers.GcTabPage();
			this.画像08 = new GrapeCity.Win.Containers.GcTabPage();
			this.pbImage01 = new System.Windows.Forms.PictureBox();
			this.pbImage02 = new System.Windows.Forms.PictureBox();
			this.pbImage03 = new System.Windows.Forms.PictureBox();
			this.pbImage04 = new System.Windows.Forms.PictureBox();
			this.pbImage05 = new System.Windows.Forms.PictureBox();
			this.pbImage06 = new System.Windows.Forms.PictureBox();
			this.pbImage07 = new System.Windows.Forms.PictureBox();
			this.pbImage08 = new System.Windows.Forms.PictureBox();
			this.btnImageSelect = new GrapeCity.Win.Buttons.GcButton();
			this.btnImageClear = new GrapeCity.Win.Buttons.GcButton();
			this.btnImageKaiten = new GrapeCity.Win.Buttons.GcButton();
			this.btnImageDisp = new GrapeCity.Win.Buttons.GcButton();
			this.pnlSum = new System.Windows.Forms.Panel();
			this.lblTitleSumDetail = new System.Windows.Forms.Label();
			this.lblSumDetail = new System.Windows.Forms.Label();
			this.lblTitleSumPayment = new System.Windows.Forms.Label();
			this.lblSumPayment = new System.Windows.Forms.Label();
			this.msMain.SuspendLayout();
			this.tsMain.SuspendLayout();
			this.pnlHeader.SuspendLayout();
			this.SplitContainer1.Panel1.SuspendLayout();
			this.SplitContainer1.Panel2.SuspendLayout();
			this.SplitContainer1.SuspendLayout();
			this.pnlDetail.SuspendLayout();
			this.pnlDetailImage.SuspendLayout();
			this.cmImage.SuspendLayout();
			this.pnlPayment.SuspendLayout();
			this.tabImage.SuspendLayout();
			this.pnlSum.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShop)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShopDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHinmei)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDaiBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboChuBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShoBunrui)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numUnitPrice)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numQuantity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTax)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numTaxIn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDetailRemarks)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDetail_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmountPayment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPaymentRemarks)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprPayment)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sprPayment_Sheet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail01)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail02)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail03)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail04)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail05)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail06)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail07)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail08)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail09)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage01)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage02)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage03)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage04)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage05)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage06)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage07)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage08)).BeginInit();
			this.SuspendLayout();
			// 
			// msMain
			// 
			this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuFile, this.tsMenuEdit, this.tsMenuSetting});
			this.msMain.Location = new System.Drawing.Point(0, 0);
			this.msMain.Name = "msMain";
			this.msMain.Size = new System.Drawing.Size(1000, 24);
			this.msMain.TabIndex = 0;
			// 
			// tsMenuFile
			// 
			this.tsMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemSave, this.tsMenuItemCopySave, this.ToolStripSeparator1, this.tsMenuItemVersion, this.tsMenuItemClose});
			this.tsMenuFile.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuFile.Name = "tsMenuFile";
			this.tsMenuFile.Text = "ファイル(&F)";
			// 
			// tsMenuItemSave
			// 
			this.tsMenuItemSave.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemSave.Name = "tsMenuItemSave";
			this.tsMenuItemSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
			this.tsMenuItemSave.Text = "保存(&S)";
			// 
			// tsMenuItemCopySave
			// 
			this.tsMenuItemCopySave.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemCopySave.Name = "tsMenuItemCopySave";
			this.tsMenuItemCopySave.Text = "コピーして保存(&C)";
			// 
			// tsMenuItemVersion
			// 
			this.tsMenuItemVersion.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemVersion.Name = "tsMenuItemVersion";
			this.tsMenuItemVersion.Text = "バージョン情報(&V)";
			// 
			// tsMenuItemClose
			// 
			this.tsMenuItemClose.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemClose.Name = "tsMenuItemClose";
			this.tsMenuItemClose.Text = "終了(&X)";
			// 
			// tsMenuEdit
			// 
			this.tsMenuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemClearImage});
			this.tsMenuEdit.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuEdit.Name = "tsMenuEdit";
			this.tsMenuEdit.Text = "編集(&E)";
			// 
			// tsMenuItemClearImage
			// 
			this.tsMenuItemClearImage.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemClearImage.Name = "tsMenuItemClearImage";
			this.tsMenuItemClearImage.Text = "全画像クリア";
			// 
			// tsMenuSetting
			// 
			this.tsMenuSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemMstShop, this.tsMenuItemMstBunrui, this.tsMenuItemMstPayment, this.tsMenuItemMstCharge});
			this.tsMenuSetting.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuSetting.Name = "tsMenuSetting";
			this.tsMenuSetting.Text = "設定(&S)";
			// 
			// tsMenuItemMstShop
			// 
			this.tsMenuItemMstShop.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemMstShop.Name = "tsMenuItemMstShop";
			this.tsMenuItemMstShop.Text = "購入先設定";
			// 
			// tsMenuItemMstBunrui
			// 
			this.tsMenuItemMstBunrui.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemMstBunrui.Name = "tsMenuItemMstBunrui";
			this.tsMenuItemMstBunrui.Text = "分類設定";
			// 
			// tsMenuItemMstPayment
			// 
			this.tsMenuItemMstPayment.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemMstPayment.Name = "tsMenuItemMstPayment";
			this.tsMenuItemMstPayment.Text = "支払方法設定";
			// 
			// tsMenuItemMstCharge
			// 
			this.tsMenuItemMstCharge.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsMenuItemMstCharge.Name = "tsMenuItemMstCharge";
			this.tsMenuItemMstCharge.Text = "チャージ設定";
			// 
			// tsMain
			// 
			this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButtonSave, this.tsButtonCopySave, this.ToolStripSeparator3, this.tsButtonClose});
			this.tsMain.Location = new System.Drawing.Point(0, 24);
			this.tsMain.Name = "tsMain";
			this.tsMain.Size = new System.Drawing.Size(1000, 25);
			this.tsMain.TabIndex = 1;
			// 
			// tsButtonSave
			// 
			this.tsButtonSave.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.tsButtonSave.Image = My.Resources.Resources.Icon_Save;
			this.tsButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonSave.Name = "tsButtonSave";
			this.tsButtonSave.Text = "保存";
			this.tsButtonSave.ToolTipText = "保存";
			// 
			// tsButtonCopySave
			// 
			this.tsButtonCopySave.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.tsButtonCopySave.Image = My.Resources.Resources.Icon_CopySave;
			this.tsButtonCopySave.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonCopySave.Name = "tsButtonCopySave";
			this.tsButtonCopySave.Text = "コピーして保存";
			this.tsButtonCopySave.ToolTipText = "コピーして保存";
			// 
			// tsButtonClose
			// 
			this.tsButtonClose.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.tsButtonClose.Image = My.Resources.Resources.Icon_Close;
			this.tsButtonClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsButtonClose.Name = "tsButtonClose";
			this.tsButtonClose.Text = "終了";
			this.tsButtonClose.ToolTipText = "終了";
			// 
			// pnlHeader
			// 
			this.pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHeader.BackColor = System.Drawing.Color.Beige;
			this.pnlHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHeader.Controls.Add(this.lblTitleInfo01);
			this.pnlHeader.Controls.Add(this.lblTitleInfo04);
			this.pnlHeader.Controls.Add(this.lblTitleDate);
			this.pnlHeader.Controls.Add(this.dtDate);
			this.pnlHeader.Controls.Add(this.lblTitleShop);
			this.pnlHeader.Controls.Add(this.cboShop);
			this.pnlHeader.Controls.Add(this.cboShopDetail);
			this.pnlHeader.Controls.Add(this.lblTitlePointRemarks);
			this.pnlHeader.Controls.Add(this.txtRemarks);
			this.pnlHeader.Location = new System.Drawing.Point(12, 52);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Size = new System.Drawing.Size(976, 100);
			this.pnlHeader.TabIndex = 1;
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
			this.lblTitleInfo01.Text = "共通情報";
			this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleInfo04
			// 
			this.lblTitleInfo04.AutoEllipsis = true;
			this.lblTitleInfo04.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo04.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleInfo04.Location = new System.Drawing.Point(132, 6);
			this.lblTitleInfo04.Name = "lblTitleInfo04";
			this.lblTitleInfo04.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo04.Size = new System.Drawing.Size(400, 24);
			this.lblTitleInfo04.TabIndex = 0;
			this.lblTitleInfo04.Text = "購入データを登録します。";
			this.lblTitleInfo04.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleDate
			// 
			this.lblTitleDate.AutoEllipsis = true;
			this.lblTitleDate.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleDate.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleDate.Location = new System.Drawing.Point(10, 36);
			this.lblTitleDate.Name = "lblTitleDate";
			this.lblTitleDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleDate.Size = new System.Drawing.Size(80, 24);
			this.lblTitleDate.TabIndex = 2;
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
			this.dtDate.Location = new System.Drawing.Point(96, 36);
			this.dtDate.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
			this.dtDate.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
			this.dtDate.Name = "dtDate";
			this.dtDate.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton2});
			this.dtDate.Size = new System.Drawing.Size(160, 24);
			this.dtDate.TabIndex = 3;
			// 
			// DropDownButton2
			// 
			this.DropDownButton2.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton2.ButtonWidth = 15;
			this.DropDownButton2.FlatAppearance.BorderSize = 0;
			this.DropDownButton2.Name = "DropDownButton2";
			// 
			// lblTitleShop
			// 
			this.lblTitleShop.AutoEllipsis = true;
			this.lblTitleShop.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleShop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleShop.Location = new System.Drawing.Point(270, 36);
			this.lblTitleShop.Name = "lblTitleShop";
			this.lblTitleShop.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleShop.Size = new System.Drawing.Size(80, 24);
			this.lblTitleShop.TabIndex = 4;
			this.lblTitleShop.Text = "購入先";
			this.lblTitleShop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboShop
			// 
			this.cboShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboShop.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboShop.DropDown.AllowResize = false;
			this.cboShop.DropDown.ShowShadow = true;
			this.cboShop.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboShop.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.cboShop.ListHeaderPane.Height = 23;
			this.cboShop.ListHeaderPane.Visible = false;
			this.cboShop.Location = new System.Drawing.Point(356, 36);
			this.cboShop.MaxDropDownItems = 10;
			this.cboShop.Name = "cboShop";
			this.cboShop.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton1});
			this.cboShop.Size = new System.Drawing.Size(240, 24);
			this.cboShop.TabIndex = 5;
			// 
			// DropDownButton1
			// 
			this.DropDownButton1.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton1.ButtonWidth = 15;
			this.DropDownButton1.FlatAppearance.BorderSize = 0;
			this.DropDownButton1.Name = "DropDownButton1";
			// 
			// cboShopDetail
			// 
			this.cboShopDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboShopDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboShopDetail.DropDown.AllowResize = false;
			this.cboShopDetail.DropDown.ShowShadow = true;
			this.cboShopDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboShopDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboShopDetail.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.cboShopDetail.ListHeaderPane.Height = 23;
			this.cboShopDetail.ListHeaderPane.Visible = false;
			this.cboShopDetail.Location = new System.Drawing.Point(602, 36);
			this.cboShopDetail.MaxDropDownItems = 10;
			this.cboShopDetail.Name = "cboShopDetail";
			this.cboShopDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton9});
			this.cboShopDetail.Size = new System.Drawing.Size(200, 24);
			this.cboShopDetail.TabIndex = 6;
			// 
			// DropDownButton9
			// 
			this.DropDownButton9.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton9.ButtonWidth = 15;
			this.DropDownButton9.FlatAppearance.BorderSize = 0;
			this.DropDownButton9.Name = "DropDownButton9";
			// 
			// lblTitlePointRemarks
			// 
			this.lblTitlePointRemarks.AutoEllipsis = true;
			this.lblTitlePointRemarks.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitlePointRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitlePointRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitlePointRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitlePointRemarks.Location = new System.Drawing.Point(10, 66);
			this.lblTitlePointRemarks.Name = "lblTitlePointRemarks";
			this.lblTitlePointRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitlePointRemarks.Size = new System.Drawing.Size(80, 24);
			this.lblTitlePointRemarks.TabIndex = 7;
			this.lblTitlePointRemarks.Text = "備考";
			this.lblTitlePointRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.txtRemarks.Location = new System.Drawing.Point(96, 66);
			this.txtRemarks.MaxLength = 200;
			this.txtRemarks.Name = "txtRemarks";
			this.txtRemarks.Size = new System.Drawing.Size(706, 24);
			this.txtRemarks.TabIndex = 8;
			// 
			// SplitContainer1
			// 
			this.SplitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.SplitContainer1.Location = new System.Drawing.Point(12, 158);
			this.SplitContainer1.Name = "SplitContainer1";
			this.SplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.SplitContainer1.Panel1.Controls.Add(this.pnlDetail);
			this.SplitContainer1.Panel1.Controls.Add(this.sprDetail);
			this.SplitContainer1.Panel1.Controls.Add(this.btnUpDetail);
			this.SplitContainer1.Panel1.Controls.Add(this.btnDownDetail);
			this.SplitContainer1.Panel1.Controls.Add(this.pnlDetailImage);
			this.SplitContainer1.Panel2.Controls.Add(this.pnlPayment);
			this.SplitContainer1.Panel2.Controls.Add(this.sprPayment);
			this.SplitContainer1.Panel2.Controls.Add(this.btnUpPayment);
			this.SplitContainer1.Panel2.Controls.Add(this.btnDownPayment);
			this.SplitContainer1.Panel2.Controls.Add(this.lblTitleInfo05);
			this.SplitContainer1.Panel2.Controls.Add(this.lblTitleInfo09);
			this.SplitContainer1.Panel2.Controls.Add(this.tabImage);
			this.SplitContainer1.Panel2.Controls.Add(this.btnImageSelect);
			this.SplitContainer1.Panel2.Controls.Add(this.btnImageClear);
			this.SplitContainer1.Panel2.Controls.Add(this.btnImageKaiten);
			this.SplitContainer1.Panel2.Controls.Add(this.btnImageDisp);
			this.SplitContainer1.Size = new System.Drawing.Size(976, 540);
			this.SplitContainer1.SplitterDistance = 300;
			this.SplitContainer1.TabIndex = 9;
			// 
			// pnlDetail
			// 
			this.pnlDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDetail.BackColor = System.Drawing.Color.Honeydew;
			this.pnlDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDetail.Controls.Add(this.lblTitleInfo02);
			this.pnlDetail.Controls.Add(this.lblTitleHinmei);
			this.pnlDetail.Controls.Add(this.txtHinmei);
			this.pnlDetail.Controls.Add(this.lblTitleBunrui);
			this.pnlDetail.Controls.Add(this.cboDaiBunrui);
			this.pnlDetail.Controls.Add(this.cboChuBunrui);
			this.pnlDetail.Controls.Add(this.cboShoBunrui);
			this.pnlDetail.Controls.Add(this.lblTitleUnitPrice);
			this.pnlDetail.Controls.Add(this.numUnitPrice);
			this.pnlDetail.Controls.Add(this.lblTitle01);
			this.pnlDetail.Controls.Add(this.lblTitleQuantity);
			this.pnlDetail.Controls.Add(this.numQuantity);
			this.pnlDetail.Controls.Add(this.lblTitleAmount);
			this.pnlDetail.Controls.Add(this.numAmount);
			this.pnlDetail.Controls.Add(this.lblTitle02);
			this.pnlDetail.Controls.Add(this.lblTitleTax);
			this.pnlDetail.Controls.Add(this.cboTax);
			this.pnlDetail.Controls.Add(this.lblTitleTaxIn);
			this.pnlDetail.Controls.Add(this.numTaxIn);
			this.pnlDetail.Controls.Add(this.lblTitle04);
			this.pnlDetail.Controls.Add(this.lblTitleDetailRemarks);
			this.pnlDetail.Controls.Add(this.txtDetailRemarks);
			this.pnlDetail.Controls.Add(this.btnAddDetail);
			this.pnlDetail.Controls.Add(this.btnEditDetail);
			this.pnlDetail.Controls.Add(this.btnDeleteDetail);
			this.pnlDetail.Controls.Add(this.btnClearDetail);
			this.pnlDetail.Location = new System.Drawing.Point(0, 0);
			this.pnlDetail.Name = "pnlDetail";
			this.pnlDetail.Size = new System.Drawing.Size(690, 130);
			this.pnlDetail.TabIndex = 10;
			// 
			// lblTitleInfo02
			// 
			this.lblTitleInfo02.AutoEllipsis = true;
			this.lblTitleInfo02.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo02.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo02.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo02.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo02.Name = "lblTitleInfo02";
			this.lblTitleInfo02.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo02.Size = new System.Drawing.Size(120, 24);
			this.lblTitleInfo02.TabIndex = 0;
			this.lblTitleInfo02.Text = "明細情報";
			this.lblTitleInfo02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleHinmei
			// 
			this.lblTitleHinmei.AutoEllipsis = true;
			this.lblTitleHinmei.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleHinmei.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleHinmei.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleHinmei.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleHinmei.Location = new System.Drawing.Point(10, 36);
			this.lblTitleHinmei.Name = "lblTitleHinmei";
			this.lblTitleHinmei.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleHinmei.Size = new System.Drawing.Size(80, 24);
			this.lblTitleHinmei.TabIndex = 11;
			this.lblTitleHinmei.Text = "品名";
			this.lblTitleHinmei.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtHinmei
			// 
			this.txtHinmei.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtHinmei.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtHinmei.DropDown.AllowDrop = false;
			this.txtHinmei.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtHinmei.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtHinmei.HighlightText = true;
			this.txtHinmei.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtHinmei.Location = new System.Drawing.Point(96, 36);
			this.txtHinmei.MaxLength = 80;
			this.txtHinmei.Name = "txtHinmei";
			this.txtHinmei.Size = new System.Drawing.Size(240, 24);
			this.txtHinmei.TabIndex = 12;
			// 
			// lblTitleBunrui
			// 
			this.lblTitleBunrui.AutoEllipsis = true;
			this.lblTitleBunrui.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleBunrui.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleBunrui.Location = new System.Drawing.Point(342, 36);
			this.lblTitleBunrui.Name = "lblTitleBunrui";
			this.lblTitleBunrui.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleBunrui.Size = new System.Drawing.Size(60, 24);
			this.lblTitleBunrui.TabIndex = 13;
			this.lblTitleBunrui.Text = "分類";
			this.lblTitleBunrui.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboDaiBunrui
			// 
			this.cboDaiBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboDaiBunrui.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboDaiBunrui.DropDown.AllowResize = false;
			this.cboDaiBunrui.DropDown.ShowShadow = true;
			this.cboDaiBunrui.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDaiBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboDaiBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboDaiBunrui.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboDaiBunrui.ListHeaderPane.Height = 23;
			this.cboDaiBunrui.ListHeaderPane.Visible = false;
			this.cboDaiBunrui.Location = new System.Drawing.Point(408, 36);
			this.cboDaiBunrui.MaxDropDownItems = 10;
			this.cboDaiBunrui.Name = "cboDaiBunrui";
			this.cboDaiBunrui.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton7});
			this.cboDaiBunrui.Size = new System.Drawing.Size(90, 24);
			this.cboDaiBunrui.TabIndex = 14;
			// 
			// DropDownButton7
			// 
			this.DropDownButton7.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton7.ButtonWidth = 15;
			this.DropDownButton7.FlatAppearance.BorderSize = 0;
			this.DropDownButton7.Name = "DropDownButton7";
			// 
			// cboChuBunrui
			// 
			this.cboChuBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboChuBunrui.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboChuBunrui.DropDown.AllowResize = false;
			this.cboChuBunrui.DropDown.ShowShadow = true;
			this.cboChuBunrui.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboChuBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboChuBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboChuBunrui.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboChuBunrui.ListHeaderPane.Height = 23;
			this.cboChuBunrui.ListHeaderPane.Visible = false;
			this.cboChuBunrui.Location = new System.Drawing.Point(502, 36);
			this.cboChuBunrui.MaxDropDownItems = 10;
			this.cboChuBunrui.Name = "cboChuBunrui";
			this.cboChuBunrui.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton8});
			this.cboChuBunrui.Size = new System.Drawing.Size(90, 24);
			this.cboChuBunrui.TabIndex = 15;
			// 
			// DropDownButton8
			// 
			this.DropDownButton8.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton8.ButtonWidth = 15;
			this.DropDownButton8.FlatAppearance.BorderSize = 0;
			this.DropDownButton8.Name = "DropDownButton8";
			// 
			// cboShoBunrui
			// 
			this.cboShoBunrui.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboShoBunrui.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboShoBunrui.DropDown.AllowResize = false;
			this.cboShoBunrui.DropDown.ShowShadow = true;
			this.cboShoBunrui.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboShoBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboShoBunrui.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboShoBunrui.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboShoBunrui.ListHeaderPane.Height = 23;
			this.cboShoBunrui.ListHeaderPane.Visible = false;
			this.cboShoBunrui.Location = new System.Drawing.Point(596, 36);
			this.cboShoBunrui.MaxDropDownItems = 10;
			this.cboShoBunrui.Name = "cboShoBunrui";
			this.cboShoBunrui.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton11});
			this.cboShoBunrui.Size = new System.Drawing.Size(88, 24);
			this.cboShoBunrui.TabIndex = 16;
			// 
			// DropDownButton11
			// 
			this.DropDownButton11.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton11.ButtonWidth = 15;
			this.DropDownButton11.FlatAppearance.BorderSize = 0;
			this.DropDownButton11.Name = "DropDownButton11";
			// 
			// lblTitleUnitPrice
			// 
			this.lblTitleUnitPrice.AutoEllipsis = true;
			this.lblTitleUnitPrice.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleUnitPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleUnitPrice.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleUnitPrice.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleUnitPrice.Location = new System.Drawing.Point(10, 66);
			this.lblTitleUnitPrice.Name = "lblTitleUnitPrice";
			this.lblTitleUnitPrice.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleUnitPrice.Size = new System.Drawing.Size(60, 24);
			this.lblTitleUnitPrice.TabIndex = 17;
			this.lblTitleUnitPrice.Text = "単価";
			this.lblTitleUnitPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numUnitPrice
			// 
			this.numUnitPrice.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numUnitPrice.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numUnitPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numUnitPrice.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numUnitPriceInteger.GroupSizes = new int[] {3, 3, 0};
			this.numUnitPrice.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {
            numUnitPriceSign, numUnitPriceInteger});
			this.numUnitPrice.DropDown.AllowDrop = false;
			this.numUnitPrice.Fields.DecimalPart.MaxDigits = 0;
			this.numUnitPrice.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numUnitPrice.Fields.IntegerPart.MaxDigits = 9;
			this.numUnitPrice.Fields.IntegerPart.MinDigits = 1;
			this.numUnitPrice.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.numUnitPrice.HighlightText = true;
			this.numUnitPrice.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numUnitPrice.Location = new System.Drawing.Point(72, 66);
			this.numUnitPrice.MaxValue = (decimal)9999999;
			this.numUnitPrice.MinValue = (decimal)0;
			this.numUnitPrice.Name = "numUnitPrice";
			this.numUnitPrice.Size = new System.Drawing.Size(80, 24);
			this.numUnitPrice.TabIndex = 18;
			this.numUnitPrice.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitle01
			// 
			this.lblTitle01.AutoEllipsis = true;
			this.lblTitle01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitle01.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle01.Location = new System.Drawing.Point(154, 66);
			this.lblTitle01.Name = "lblTitle01";
			this.lblTitle01.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitle01.Size = new System.Drawing.Size(20, 24);
			this.lblTitle01.TabIndex = 19;
			this.lblTitle01.Text = "円";
			this.lblTitle01.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleQuantity
			// 
			this.lblTitleQuantity.AutoEllipsis = true;
			this.lblTitleQuantity.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleQuantity.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleQuantity.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleQuantity.Location = new System.Drawing.Point(180, 66);
			this.lblTitleQuantity.Name = "lblTitleQuantity";
			this.lblTitleQuantity.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleQuantity.Size = new System.Drawing.Size(60, 24);
			this.lblTitleQuantity.TabIndex = 20;
			this.lblTitleQuantity.Text = "数量";
			this.lblTitleQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numQuantity
			// 
			this.numQuantity.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numQuantity.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numQuantity.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numQuantityInteger.GroupSizes = new int[] {3, 3, 0};
			this.numQuantity.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {
            numQuantitySign, numQuantityInteger});
			this.numQuantity.DropDown.AllowDrop = false;
			this.numQuantity.Fields.DecimalPart.MaxDigits = 2;
			this.numQuantity.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numQuantity.Fields.IntegerPart.MaxDigits = 4;
			this.numQuantity.Fields.IntegerPart.MinDigits = 1;
			this.numQuantity.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.numQuantity.HighlightText = true;
			this.numQuantity.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numQuantity.Location = new System.Drawing.Point(242, 66);
			this.numQuantity.MaxValue = (decimal)9999;
			this.numQuantity.MinValue = (decimal)0;
			this.numQuantity.Name = "numQuantity";
			this.numQuantity.Size = new System.Drawing.Size(50, 24);
			this.numQuantity.TabIndex = 21;
			this.numQuantity.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitleAmount
			// 
			this.lblTitleAmount.AutoEllipsis = true;
			this.lblTitleAmount.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleAmount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleAmount.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleAmount.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleAmount.Location = new System.Drawing.Point(298, 66);
			this.lblTitleAmount.Name = "lblTitleAmount";
			this.lblTitleAmount.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleAmount.Size = new System.Drawing.Size(60, 24);
			this.lblTitleAmount.TabIndex = 22;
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
			this.numAmount.Location = new System.Drawing.Point(360, 66);
			this.numAmount.MaxValue = (decimal)9999999;
			this.numAmount.MinValue = (decimal)0;
			this.numAmount.Name = "numAmount";
			this.numAmount.Size = new System.Drawing.Size(80, 24);
			this.numAmount.TabIndex = 23;
			this.numAmount.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitle02
			// 
			this.lblTitle02.AutoEllipsis = true;
			this.lblTitle02.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitle02.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle02.Location = new System.Drawing.Point(442, 66);
			this.lblTitle02.Name = "lblTitle02";
			this.lblTitle02.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitle02.Size = new System.Drawing.Size(20, 24);
			this.lblTitle02.TabIndex = 24;
			this.lblTitle02.Text = "円";
			this.lblTitle02.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleTax
			// 
			this.lblTitleTax.AutoEllipsis = true;
			this.lblTitleTax.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleTax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleTax.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleTax.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleTax.Location = new System.Drawing.Point(10, 96);
			this.lblTitleTax.Name = "lblTitleTax";
			this.lblTitleTax.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleTax.Size = new System.Drawing.Size(60, 24);
			this.lblTitleTax.TabIndex = 25;
			this.lblTitleTax.Text = "消費税";
			this.lblTitleTax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
			this.cboTax.Location = new System.Drawing.Point(72, 96);
			this.cboTax.MaxDropDownItems = 10;
			this.cboTax.Name = "cboTax";
			this.cboTax.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton4});
			this.cboTax.Size = new System.Drawing.Size(120, 24);
			this.cboTax.TabIndex = 26;
			// 
			// DropDownButton4
			// 
			this.DropDownButton4.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton4.ButtonWidth = 15;
			this.DropDownButton4.FlatAppearance.BorderSize = 0;
			this.DropDownButton4.Name = "DropDownButton4";
			// 
			// lblTitleTaxIn
			// 
			this.lblTitleTaxIn.AutoEllipsis = true;
			this.lblTitleTaxIn.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleTaxIn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleTaxIn.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleTaxIn.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleTaxIn.Location = new System.Drawing.Point(198, 96);
			this.lblTitleTaxIn.Name = "lblTitleTaxIn";
			this.lblTitleTaxIn.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleTaxIn.Size = new System.Drawing.Size(60, 24);
			this.lblTitleTaxIn.TabIndex = 27;
			this.lblTitleTaxIn.Text = "税込金額";
			this.lblTitleTaxIn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numTaxIn
			// 
			this.numTaxIn.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numTaxIn.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numTaxIn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numTaxIn.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numTaxInInteger.GroupSizes = new int[] {3, 3, 0};
			this.numTaxIn.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {
            numTaxInSign, numTaxInInteger});
			this.numTaxIn.DropDown.AllowDrop = false;
			this.numTaxIn.Fields.DecimalPart.MaxDigits = 0;
			this.numTaxIn.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numTaxIn.Fields.IntegerPart.MaxDigits = 9;
			this.numTaxIn.Fields.IntegerPart.MinDigits = 1;
			this.numTaxIn.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.numTaxIn.HighlightText = true;
			this.numTaxIn.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numTaxIn.Location = new System.Drawing.Point(260, 96);
			this.numTaxIn.MaxValue = (decimal)9999999;
			this.numTaxIn.MinValue = (decimal)0;
			this.numTaxIn.Name = "numTaxIn";
			this.numTaxIn.Size = new System.Drawing.Size(80, 24);
			this.numTaxIn.TabIndex = 28;
			this.numTaxIn.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitle04
			// 
			this.lblTitle04.AutoEllipsis = true;
			this.lblTitle04.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitle04.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle04.Location = new System.Drawing.Point(342, 96);
			this.lblTitle04.Name = "lblTitle04";
			this.lblTitle04.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitle04.Size = new System.Drawing.Size(20, 24);
			this.lblTitle04.TabIndex = 29;
			this.lblTitle04.Text = "円";
			this.lblTitle04.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleDetailRemarks
			// 
			this.lblTitleDetailRemarks.AutoEllipsis = true;
			this.lblTitleDetailRemarks.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleDetailRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleDetailRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleDetailRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleDetailRemarks.Location = new System.Drawing.Point(368, 96);
			this.lblTitleDetailRemarks.Name = "lblTitleDetailRemarks";
			this.lblTitleDetailRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleDetailRemarks.Size = new System.Drawing.Size(60, 24);
			this.lblTitleDetailRemarks.TabIndex = 30;
			this.lblTitleDetailRemarks.Text = "備考";
			this.lblTitleDetailRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtDetailRemarks
			// 
			this.txtDetailRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDetailRemarks.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtDetailRemarks.DropDown.AllowDrop = false;
			this.txtDetailRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtDetailRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDetailRemarks.HighlightText = true;
			this.txtDetailRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtDetailRemarks.Location = new System.Drawing.Point(430, 96);
			this.txtDetailRemarks.MaxLength = 200;
			this.txtDetailRemarks.Name = "txtDetailRemarks";
			this.txtDetailRemarks.Size = new System.Drawing.Size(254, 24);
			this.txtDetailRemarks.TabIndex = 31;
			// 
			// btnAddDetail
			// 
			this.btnAddDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddDetail.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnAddDetail.Location = new System.Drawing.Point(468, 62);
			this.btnAddDetail.Name = "btnAddDetail";
			this.btnAddDetail.Size = new System.Drawing.Size(80, 26);
			this.btnAddDetail.TabIndex = 32;
			this.btnAddDetail.Text = "行追加 (F1)";
			this.btnAddDetail.UseVisualStyleBackColor = false;
			// 
			// btnEditDetail
			// 
			this.btnEditDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditDetail.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnEditDetail.Location = new System.Drawing.Point(552, 62);
			this.btnEditDetail.Name = "btnEditDetail";
			this.btnEditDetail.Size = new System.Drawing.Size(64, 26);
			this.btnEditDetail.TabIndex = 33;
			this.btnEditDetail.Text = "更新";
			this.btnEditDetail.UseVisualStyleBackColor = false;
			// 
			// btnDeleteDetail
			// 
			this.btnDeleteDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeleteDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeleteDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeleteDetail.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnDeleteDetail.Location = new System.Drawing.Point(620, 62);
			this.btnDeleteDetail.Name = "btnDeleteDetail";
			this.btnDeleteDetail.Size = new System.Drawing.Size(64, 26);
			this.btnDeleteDetail.TabIndex = 34;
			this.btnDeleteDetail.Text = "行削除";
			this.btnDeleteDetail.UseVisualStyleBackColor = false;
			// 
			// btnClearDetail
			// 
			this.btnClearDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClearDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClearDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnClearDetail.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnClearDetail.Location = new System.Drawing.Point(382, 6);
			this.btnClearDetail.Name = "btnClearDetail";
			this.btnClearDetail.Size = new System.Drawing.Size(80, 26);
			this.btnClearDetail.TabIndex = 35;
			this.btnClearDetail.Text = "クリア";
			this.btnClearDetail.UseVisualStyleBackColor = false;
			// 
			// sprDetail
			// 
			this.sprDetail.AccessibleDescription = "sprDetail, Sheet1, Row 0, Column 0, ";
			this.sprDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sprDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprDetail.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.sprDetail.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sprDetail.Location = new System.Drawing.Point(0, 134);
			this.sprDetail.Name = "sprDetail";
			this.sprDetail.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprDetail.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprDetail_Sheet1});
			this.sprDetail.Size = new System.Drawing.Size(660, 160);
			this.sprDetail.TabIndex = 36;
			this.sprDetail.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			// 
			// sprDetail_Sheet1
			// 
			this.sprDetail_Sheet1.Reset();
			this.sprDetail_Sheet1.SheetName = "Sheet1";
			this.sprDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprDetail_Sheet1.ColumnCount = 17;
			this.sprDetail_Sheet1.RowCount = 1;
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "明細番号";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "品名";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "大分類コード";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "大分類";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "中分類コード";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "中分類";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "小分類コード";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "小分類";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "単価";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "数量";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "金額";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 11).Value = "消費税コード";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 12).Value = "消費税";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 13).Value = "税率";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 14).Value = "税込金額";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 15).Value = "備考";
			this.sprDetail_Sheet1.ColumnHeader.Cells.Get(0, 16).Value = "画像";
			sprDetail_Sheet10CellType.DecimalPlaces = 0;
			sprDetail_Sheet10CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(0).CellType = sprDetail_Sheet10CellType;
			this.sprDetail_Sheet1.Columns.Get(0).Label = "明細番号";
			this.sprDetail_Sheet1.Columns.Get(0).Tag = "明細番号";
			this.sprDetail_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(0).Width = 60F;
			this.sprDetail_Sheet1.Columns.Get(1).CellType = sprDetail_Sheet11CellType;
			this.sprDetail_Sheet1.Columns.Get(1).Label = "品名";
			this.sprDetail_Sheet1.Columns.Get(1).Tag = "品名";
			this.sprDetail_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(1).Width = 200F;
			sprDetail_Sheet12CellType.DecimalPlaces = 0;
			sprDetail_Sheet12CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(2).CellType = sprDetail_Sheet12CellType;
			this.sprDetail_Sheet1.Columns.Get(2).Label = "大分類コード";
			this.sprDetail_Sheet1.Columns.Get(2).Tag = "大分類コード";
			this.sprDetail_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(2).Width = 60F;
			this.sprDetail_Sheet1.Columns.Get(3).CellType = sprDetail_Sheet13CellType;
			this.sprDetail_Sheet1.Columns.Get(3).Label = "大分類";
			this.sprDetail_Sheet1.Columns.Get(3).Tag = "大分類名";
			this.sprDetail_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(3).Width = 90F;
			sprDetail_Sheet14CellType.DecimalPlaces = 0;
			sprDetail_Sheet14CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(4).CellType = sprDetail_Sheet14CellType;
			this.sprDetail_Sheet1.Columns.Get(4).Label = "中分類コード";
			this.sprDetail_Sheet1.Columns.Get(4).Tag = "中分類コード";
			this.sprDetail_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(4).Width = 60F;
			this.sprDetail_Sheet1.Columns.Get(5).CellType = sprDetail_Sheet15CellType;
			this.sprDetail_Sheet1.Columns.Get(5).Label = "中分類";
			this.sprDetail_Sheet1.Columns.Get(5).Tag = "中分類名";
			this.sprDetail_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(5).Width = 90F;
			sprDetail_Sheet16CellType.DecimalPlaces = 0;
			sprDetail_Sheet16CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(6).CellType = sprDetail_Sheet16CellType;
			this.sprDetail_Sheet1.Columns.Get(6).Label = "小分類コード";
			this.sprDetail_Sheet1.Columns.Get(6).Tag = "小分類コード";
			this.sprDetail_Sheet1.Columns.Get(6).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(6).Width = 60F;
			this.sprDetail_Sheet1.Columns.Get(7).CellType = sprDetail_Sheet17CellType;
			this.sprDetail_Sheet1.Columns.Get(7).Label = "小分類";
			this.sprDetail_Sheet1.Columns.Get(7).Tag = "小分類名";
			this.sprDetail_Sheet1.Columns.Get(7).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(7).Width = 90F;
			sprDetail_Sheet18CellType.DecimalPlaces = 0;
			sprDetail_Sheet18CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(8).CellType = sprDetail_Sheet18CellType;
			this.sprDetail_Sheet1.Columns.Get(8).Label = "単価";
			this.sprDetail_Sheet1.Columns.Get(8).Tag = "単価";
			this.sprDetail_Sheet1.Columns.Get(8).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(8).Width = 70F;
			sprDetail_Sheet19CellType.DecimalPlaces = 2;
			this.sprDetail_Sheet1.Columns.Get(9).CellType = sprDetail_Sheet19CellType;
			this.sprDetail_Sheet1.Columns.Get(9).Label = "数量";
			this.sprDetail_Sheet1.Columns.Get(9).Tag = "数量";
			this.sprDetail_Sheet1.Columns.Get(9).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(9).Width = 50F;
			sprDetail_Sheet110CellType.DecimalPlaces = 0;
			sprDetail_Sheet110CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(10).CellType = sprDetail_Sheet110CellType;
			this.sprDetail_Sheet1.Columns.Get(10).Label = "金額";
			this.sprDetail_Sheet1.Columns.Get(10).Tag = "金額";
			this.sprDetail_Sheet1.Columns.Get(10).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(10).Width = 70F;
			sprDetail_Sheet111CellType.DecimalPlaces = 0;
			sprDetail_Sheet111CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(11).CellType = sprDetail_Sheet111CellType;
			this.sprDetail_Sheet1.Columns.Get(11).Label = "消費税コード";
			this.sprDetail_Sheet1.Columns.Get(11).Tag = "消費税コード";
			this.sprDetail_Sheet1.Columns.Get(11).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(11).Width = 60F;
			this.sprDetail_Sheet1.Columns.Get(12).CellType = sprDetail_Sheet112CellType;
			this.sprDetail_Sheet1.Columns.Get(12).Label = "消費税";
			this.sprDetail_Sheet1.Columns.Get(12).Tag = "消費税名";
			this.sprDetail_Sheet1.Columns.Get(12).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(12).Width = 70F;
			sprDetail_Sheet113CellType.DecimalPlaces = 2;
			this.sprDetail_Sheet1.Columns.Get(13).CellType = sprDetail_Sheet113CellType;
			this.sprDetail_Sheet1.Columns.Get(13).Label = "税率";
			this.sprDetail_Sheet1.Columns.Get(13).Tag = "税率";
			this.sprDetail_Sheet1.Columns.Get(13).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(13).Width = 50F;
			sprDetail_Sheet114CellType.DecimalPlaces = 0;
			sprDetail_Sheet114CellType.MinimumValue = 0;
			this.sprDetail_Sheet1.Columns.Get(14).CellType = sprDetail_Sheet114CellType;
			this.sprDetail_Sheet1.Columns.Get(14).Label = "税込金額";
			this.sprDetail_Sheet1.Columns.Get(14).Tag = "税込金額";
			this.sprDetail_Sheet1.Columns.Get(14).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(14).Width = 80F;
			this.sprDetail_Sheet1.Columns.Get(15).CellType = sprDetail_Sheet115CellType;
			this.sprDetail_Sheet1.Columns.Get(15).Label = "備考";
			this.sprDetail_Sheet1.Columns.Get(15).Tag = "備考";
			this.sprDetail_Sheet1.Columns.Get(15).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(15).Width = 150F;
			this.sprDetail_Sheet1.Columns.Get(16).CellType = sprDetail_Sheet116CellType;
			this.sprDetail_Sheet1.Columns.Get(16).Label = "画像";
			this.sprDetail_Sheet1.Columns.Get(16).Tag = "画像";
			this.sprDetail_Sheet1.Columns.Get(16).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprDetail_Sheet1.Columns.Get(16).Width = 60F;
			this.sprDetail_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprDetail_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprDetail_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprDetail_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// btnUpDetail
			// 
			this.btnUpDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUpDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUpDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUpDetail.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnUpDetail.Location = new System.Drawing.Point(664, 134);
			this.btnUpDetail.Name = "btnUpDetail";
			this.btnUpDetail.Size = new System.Drawing.Size(24, 32);
			this.btnUpDetail.TabIndex = 37;
			this.btnUpDetail.Text = "▲";
			this.btnUpDetail.UseVisualStyleBackColor = false;
			// 
			// btnDownDetail
			// 
			this.btnDownDetail.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDownDetail.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDownDetail.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDownDetail.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnDownDetail.Location = new System.Drawing.Point(664, 172);
			this.btnDownDetail.Name = "btnDownDetail";
			this.btnDownDetail.Size = new System.Drawing.Size(24, 32);
			this.btnDownDetail.TabIndex = 38;
			this.btnDownDetail.Text = "▼";
			this.btnDownDetail.UseVisualStyleBackColor = false;
			// 
			// pnlDetailImage
			// 
			this.pnlDetailImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDetailImage.BackColor = System.Drawing.Color.Beige;
			this.pnlDetailImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlDetailImage.Controls.Add(this.lblTitleInfo06);
			this.pnlDetailImage.Controls.Add(this.lblTitleInfo08);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail01);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail02);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail03);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail04);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail05);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail06);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail07);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail08);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail09);
			this.pnlDetailImage.Controls.Add(this.pbImageDetail10);
			this.pnlDetailImage.Location = new System.Drawing.Point(694, 0);
			this.pnlDetailImage.Name = "pnlDetailImage";
			this.pnlDetailImage.Size = new System.Drawing.Size(280, 294);
			this.pnlDetailImage.TabIndex = 39;
			// 
			// lblTitleInfo06
			// 
			this.lblTitleInfo06.AutoEllipsis = true;
			this.lblTitleInfo06.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo06.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo06.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo06.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo06.Name = "lblTitleInfo06";
			this.lblTitleInfo06.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo06.Size = new System.Drawing.Size(120, 24);
			this.lblTitleInfo06.TabIndex = 0;
			this.lblTitleInfo06.Text = "明細画像";
			this.lblTitleInfo06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleInfo08
			// 
			this.lblTitleInfo08.AutoEllipsis = true;
			this.lblTitleInfo08.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo08.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleInfo08.Location = new System.Drawing.Point(132, 6);
			this.lblTitleInfo08.Name = "lblTitleInfo08";
			this.lblTitleInfo08.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo08.Size = new System.Drawing.Size(140, 24);
			this.lblTitleInfo08.TabIndex = 0;
			this.lblTitleInfo08.Text = "右クリックで選択";
			this.lblTitleInfo08.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pbImageDetail01
			// 
			this.pbImageDetail01.BackColor = System.Drawing.Color.White;
			this.pbImageDetail01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail01.ContextMenuStrip = this.cmImage;
			this.pbImageDetail01.Location = new System.Drawing.Point(6, 36);
			this.pbImageDetail01.Name = "pbImageDetail01";
			this.pbImageDetail01.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail01.TabStop = false;
			// 
			// pbImageDetail02
			// 
			this.pbImageDetail02.BackColor = System.Drawing.Color.White;
			this.pbImageDetail02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail02.ContextMenuStrip = this.cmImage;
			this.pbImageDetail02.Location = new System.Drawing.Point(142, 36);
			this.pbImageDetail02.Name = "pbImageDetail02";
			this.pbImageDetail02.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail02.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail02.TabStop = false;
			// 
			// pbImageDetail03
			// 
			this.pbImageDetail03.BackColor = System.Drawing.Color.White;
			this.pbImageDetail03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail03.ContextMenuStrip = this.cmImage;
			this.pbImageDetail03.Location = new System.Drawing.Point(6, 87);
			this.pbImageDetail03.Name = "pbImageDetail03";
			this.pbImageDetail03.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail03.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail03.TabStop = false;
			// 
			// pbImageDetail04
			// 
			this.pbImageDetail04.BackColor = System.Drawing.Color.White;
			this.pbImageDetail04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail04.ContextMenuStrip = this.cmImage;
			this.pbImageDetail04.Location = new System.Drawing.Point(142, 87);
			this.pbImageDetail04.Name = "pbImageDetail04";
			this.pbImageDetail04.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail04.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail04.TabStop = false;
			// 
			// pbImageDetail05
			// 
			this.pbImageDetail05.BackColor = System.Drawing.Color.White;
			this.pbImageDetail05.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail05.ContextMenuStrip = this.cmImage;
			this.pbImageDetail05.Location = new System.Drawing.Point(6, 138);
			this.pbImageDetail05.Name = "pbImageDetail05";
			this.pbImageDetail05.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail05.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail05.TabStop = false;
			// 
			// pbImageDetail06
			// 
			this.pbImageDetail06.BackColor = System.Drawing.Color.White;
			this.pbImageDetail06.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail06.ContextMenuStrip = this.cmImage;
			this.pbImageDetail06.Location = new System.Drawing.Point(142, 138);
			this.pbImageDetail06.Name = "pbImageDetail06";
			this.pbImageDetail06.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail06.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail06.TabStop = false;
			// 
			// pbImageDetail07
			// 
			this.pbImageDetail07.BackColor = System.Drawing.Color.White;
			this.pbImageDetail07.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail07.ContextMenuStrip = this.cmImage;
			this.pbImageDetail07.Location = new System.Drawing.Point(6, 189);
			this.pbImageDetail07.Name = "pbImageDetail07";
			this.pbImageDetail07.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail07.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail07.TabStop = false;
			// 
			// pbImageDetail08
			// 
			this.pbImageDetail08.BackColor = System.Drawing.Color.White;
			this.pbImageDetail08.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail08.ContextMenuStrip = this.cmImage;
			this.pbImageDetail08.Location = new System.Drawing.Point(142, 189);
			this.pbImageDetail08.Name = "pbImageDetail08";
			this.pbImageDetail08.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail08.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail08.TabStop = false;
			// 
			// pbImageDetail09
			// 
			this.pbImageDetail09.BackColor = System.Drawing.Color.White;
			this.pbImageDetail09.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail09.ContextMenuStrip = this.cmImage;
			this.pbImageDetail09.Location = new System.Drawing.Point(6, 240);
			this.pbImageDetail09.Name = "pbImageDetail09";
			this.pbImageDetail09.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail09.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail09.TabStop = false;
			// 
			// pbImageDetail10
			// 
			this.pbImageDetail10.BackColor = System.Drawing.Color.White;
			this.pbImageDetail10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImageDetail10.ContextMenuStrip = this.cmImage;
			this.pbImageDetail10.Location = new System.Drawing.Point(142, 240);
			this.pbImageDetail10.Name = "pbImageDetail10";
			this.pbImageDetail10.Size = new System.Drawing.Size(130, 48);
			this.pbImageDetail10.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImageDetail10.TabStop = false;
			// 
			// cmImage
			// 
			this.cmImage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSelect, this.tsClear, this.tsKaiten, this.ToolStripSeparator2, this.tsDisp});
			this.cmImage.Name = "cmImage";
			// 
			// tsSelect
			// 
			this.tsSelect.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsSelect.Name = "tsSelect";
			this.tsSelect.Text = "選択";
			// 
			// tsClear
			// 
			this.tsClear.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsClear.Name = "tsClear";
			this.tsClear.Text = "クリア";
			// 
			// tsKaiten
			// 
			this.tsKaiten.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsKaiten.Name = "tsKaiten";
			this.tsKaiten.Text = "回転";
			// 
			// tsDisp
			// 
			this.tsDisp.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.tsDisp.Name = "tsDisp";
			this.tsDisp.Text = "表示";
			// 
			// pnlPayment
			// 
			this.pnlPayment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlPayment.BackColor = System.Drawing.Color.LavenderBlush;
			this.pnlPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlPayment.Controls.Add(this.lblTitleInfo03);
			this.pnlPayment.Controls.Add(this.lblTitlePaymentMethod);
			this.pnlPayment.Controls.Add(this.cboPaymentMethod);
			this.pnlPayment.Controls.Add(this.cboPaymentDetail);
			this.pnlPayment.Controls.Add(this.lblTitleAmountPayment);
			this.pnlPayment.Controls.Add(this.numAmountPayment);
			this.pnlPayment.Controls.Add(this.lblTitle03);
			this.pnlPayment.Controls.Add(this.lblTitlePaymentRemarks);
			this.pnlPayment.Controls.Add(this.txtPaymentRemarks);
			this.pnlPayment.Controls.Add(this.btnAddPayment);
			this.pnlPayment.Controls.Add(this.btnEditPayment);
			this.pnlPayment.Controls.Add(this.btnDeletePayment);
			this.pnlPayment.Controls.Add(this.btnClearPayment);
			this.pnlPayment.Location = new System.Drawing.Point(0, 0);
			this.pnlPayment.Name = "pnlPayment";
			this.pnlPayment.Size = new System.Drawing.Size(690, 100);
			this.pnlPayment.TabIndex = 40;
			// 
			// lblTitleInfo03
			// 
			this.lblTitleInfo03.AutoEllipsis = true;
			this.lblTitleInfo03.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo03.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo03.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo03.Location = new System.Drawing.Point(6, 6);
			this.lblTitleInfo03.Name = "lblTitleInfo03";
			this.lblTitleInfo03.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo03.Size = new System.Drawing.Size(120, 24);
			this.lblTitleInfo03.TabIndex = 0;
			this.lblTitleInfo03.Text = "支払情報";
			this.lblTitleInfo03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitlePaymentMethod
			// 
			this.lblTitlePaymentMethod.AutoEllipsis = true;
			this.lblTitlePaymentMethod.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitlePaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitlePaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitlePaymentMethod.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitlePaymentMethod.Location = new System.Drawing.Point(10, 36);
			this.lblTitlePaymentMethod.Name = "lblTitlePaymentMethod";
			this.lblTitlePaymentMethod.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitlePaymentMethod.Size = new System.Drawing.Size(80, 24);
			this.lblTitlePaymentMethod.TabIndex = 41;
			this.lblTitlePaymentMethod.Text = "支払方法";
			this.lblTitlePaymentMethod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cboPaymentMethod
			// 
			this.cboPaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentMethod.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentMethod.DropDown.AllowResize = false;
			this.cboPaymentMethod.DropDown.ShowShadow = true;
			this.cboPaymentMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentMethod.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentMethod.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentMethod.ListHeaderPane.Height = 23;
			this.cboPaymentMethod.ListHeaderPane.Visible = false;
			this.cboPaymentMethod.Location = new System.Drawing.Point(96, 36);
			this.cboPaymentMethod.MaxDropDownItems = 10;
			this.cboPaymentMethod.Name = "cboPaymentMethod";
			this.cboPaymentMethod.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton5});
			this.cboPaymentMethod.Size = new System.Drawing.Size(150, 24);
			this.cboPaymentMethod.TabIndex = 42;
			// 
			// DropDownButton5
			// 
			this.DropDownButton5.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton5.ButtonWidth = 15;
			this.DropDownButton5.FlatAppearance.BorderSize = 0;
			this.DropDownButton5.Name = "DropDownButton5";
			// 
			// cboPaymentDetail
			// 
			this.cboPaymentDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cboPaymentDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.cboPaymentDetail.DropDown.AllowResize = false;
			this.cboPaymentDetail.DropDown.ShowShadow = true;
			this.cboPaymentDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPaymentDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.cboPaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboPaymentDetail.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cboPaymentDetail.ListHeaderPane.Height = 23;
			this.cboPaymentDetail.ListHeaderPane.Visible = false;
			this.cboPaymentDetail.Location = new System.Drawing.Point(250, 36);
			this.cboPaymentDetail.MaxDropDownItems = 10;
			this.cboPaymentDetail.Name = "cboPaymentDetail";
			this.cboPaymentDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
            this.DropDownButton6});
			this.cboPaymentDetail.Size = new System.Drawing.Size(150, 24);
			this.cboPaymentDetail.TabIndex = 43;
			// 
			// DropDownButton6
			// 
			this.DropDownButton6.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.DropDownButton6.ButtonWidth = 15;
			this.DropDownButton6.FlatAppearance.BorderSize = 0;
			this.DropDownButton6.Name = "DropDownButton6";
			// 
			// lblTitleAmountPayment
			// 
			this.lblTitleAmountPayment.AutoEllipsis = true;
			this.lblTitleAmountPayment.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleAmountPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleAmountPayment.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleAmountPayment.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleAmountPayment.Location = new System.Drawing.Point(406, 36);
			this.lblTitleAmountPayment.Name = "lblTitleAmountPayment";
			this.lblTitleAmountPayment.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleAmountPayment.Size = new System.Drawing.Size(60, 24);
			this.lblTitleAmountPayment.TabIndex = 44;
			this.lblTitleAmountPayment.Text = "金額";
			this.lblTitleAmountPayment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numAmountPayment
			// 
			this.numAmountPayment.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmountPayment.AlternateText.Null.ForeColor = System.Drawing.SystemColors.WindowText;
			this.numAmountPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numAmountPayment.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
			numAmountPaymentInteger.GroupSizes = new int[] {3, 3, 0};
			this.numAmountPayment.DisplayFields.AddRange(new GrapeCity.Win.Editors.Fields.NumberDisplayField[] {
            numAmountPaymentSign, numAmountPaymentInteger});
			this.numAmountPayment.DropDown.AllowDrop = false;
			this.numAmountPayment.Fields.DecimalPart.MaxDigits = 0;
			this.numAmountPayment.Fields.IntegerPart.GroupSizes = new int[] {3, 3, 0};
			this.numAmountPayment.Fields.IntegerPart.MaxDigits = 9;
			this.numAmountPayment.Fields.IntegerPart.MinDigits = 1;
			this.numAmountPayment.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.numAmountPayment.HighlightText = true;
			this.numAmountPayment.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.numAmountPayment.Location = new System.Drawing.Point(468, 36);
			this.numAmountPayment.MaxValue = (decimal)9999999;
			this.numAmountPayment.MinValue = (decimal)0;
			this.numAmountPayment.Name = "numAmountPayment";
			this.numAmountPayment.Size = new System.Drawing.Size(90, 24);
			this.numAmountPayment.TabIndex = 45;
			this.numAmountPayment.ValueSign = GrapeCity.Win.Editors.ValueSignControl.Positive;
			// 
			// lblTitle03
			// 
			this.lblTitle03.AutoEllipsis = true;
			this.lblTitle03.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitle03.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitle03.Location = new System.Drawing.Point(560, 36);
			this.lblTitle03.Name = "lblTitle03";
			this.lblTitle03.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitle03.Size = new System.Drawing.Size(20, 24);
			this.lblTitle03.TabIndex = 46;
			this.lblTitle03.Text = "円";
			this.lblTitle03.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitlePaymentRemarks
			// 
			this.lblTitlePaymentRemarks.AutoEllipsis = true;
			this.lblTitlePaymentRemarks.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitlePaymentRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitlePaymentRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitlePaymentRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitlePaymentRemarks.Location = new System.Drawing.Point(10, 66);
			this.lblTitlePaymentRemarks.Name = "lblTitlePaymentRemarks";
			this.lblTitlePaymentRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitlePaymentRemarks.Size = new System.Drawing.Size(80, 24);
			this.lblTitlePaymentRemarks.TabIndex = 47;
			this.lblTitlePaymentRemarks.Text = "備考";
			this.lblTitlePaymentRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPaymentRemarks
			// 
			this.txtPaymentRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtPaymentRemarks.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtPaymentRemarks.DropDown.AllowDrop = false;
			this.txtPaymentRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
			this.txtPaymentRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPaymentRemarks.HighlightText = true;
			this.txtPaymentRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
			this.txtPaymentRemarks.Location = new System.Drawing.Point(96, 66);
			this.txtPaymentRemarks.MaxLength = 200;
			this.txtPaymentRemarks.Name = "txtPaymentRemarks";
			this.txtPaymentRemarks.Size = new System.Drawing.Size(304, 24);
			this.txtPaymentRemarks.TabIndex = 48;
			// 
			// btnAddPayment
			// 
			this.btnAddPayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnAddPayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnAddPayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnAddPayment.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnAddPayment.Location = new System.Drawing.Point(406, 66);
			this.btnAddPayment.Name = "btnAddPayment";
			this.btnAddPayment.Size = new System.Drawing.Size(80, 26);
			this.btnAddPayment.TabIndex = 49;
			this.btnAddPayment.Text = "行追加";
			this.btnAddPayment.UseVisualStyleBackColor = false;
			// 
			// btnEditPayment
			// 
			this.btnEditPayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnEditPayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnEditPayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnEditPayment.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnEditPayment.Location = new System.Drawing.Point(490, 66);
			this.btnEditPayment.Name = "btnEditPayment";
			this.btnEditPayment.Size = new System.Drawing.Size(64, 26);
			this.btnEditPayment.TabIndex = 50;
			this.btnEditPayment.Text = "更新";
			this.btnEditPayment.UseVisualStyleBackColor = false;
			// 
			// btnDeletePayment
			// 
			this.btnDeletePayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDeletePayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDeletePayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDeletePayment.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnDeletePayment.Location = new System.Drawing.Point(558, 66);
			this.btnDeletePayment.Name = "btnDeletePayment";
			this.btnDeletePayment.Size = new System.Drawing.Size(64, 26);
			this.btnDeletePayment.TabIndex = 51;
			this.btnDeletePayment.Text = "行削除";
			this.btnDeletePayment.UseVisualStyleBackColor = false;
			// 
			// btnClearPayment
			// 
			this.btnClearPayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnClearPayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnClearPayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnClearPayment.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnClearPayment.Location = new System.Drawing.Point(382, 6);
			this.btnClearPayment.Name = "btnClearPayment";
			this.btnClearPayment.Size = new System.Drawing.Size(80, 26);
			this.btnClearPayment.TabIndex = 52;
			this.btnClearPayment.Text = "クリア";
			this.btnClearPayment.UseVisualStyleBackColor = false;
			// 
			// sprPayment
			// 
			this.sprPayment.AccessibleDescription = "sprPayment, Sheet1, Row 0, Column 0, ";
			this.sprPayment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sprPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sprPayment.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprPayment.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
			this.sprPayment.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.sprPayment.Location = new System.Drawing.Point(0, 104);
			this.sprPayment.Name = "sprPayment";
			this.sprPayment.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
			this.sprPayment.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.sprPayment_Sheet1});
			this.sprPayment.Size = new System.Drawing.Size(660, 130);
			this.sprPayment.TabIndex = 53;
			this.sprPayment.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			// 
			// sprPayment_Sheet1
			// 
			this.sprPayment_Sheet1.Reset();
			this.sprPayment_Sheet1.SheetName = "Sheet1";
			this.sprPayment_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			this.sprPayment_Sheet1.ColumnCount = 8;
			this.sprPayment_Sheet1.RowCount = 1;
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "金額番号";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "支払方法コード";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "支払方法";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "支払方法詳細コード";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "支払方法詳細";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "金額";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "備考";
			this.sprPayment_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "確認フラグ";
			sprPayment_Sheet10CellType.DecimalPlaces = 0;
			sprPayment_Sheet10CellType.MinimumValue = 0;
			this.sprPayment_Sheet1.Columns.Get(0).CellType = sprPayment_Sheet10CellType;
			this.sprPayment_Sheet1.Columns.Get(0).Label = "金額番号";
			this.sprPayment_Sheet1.Columns.Get(0).Tag = "金額番号";
			this.sprPayment_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(0).Width = 60F;
			sprPayment_Sheet11CellType.DecimalPlaces = 0;
			sprPayment_Sheet11CellType.MinimumValue = 0;
			this.sprPayment_Sheet1.Columns.Get(1).CellType = sprPayment_Sheet11CellType;
			this.sprPayment_Sheet1.Columns.Get(1).Label = "支払方法コード";
			this.sprPayment_Sheet1.Columns.Get(1).Tag = "支払方法コード";
			this.sprPayment_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(1).Width = 60F;
			this.sprPayment_Sheet1.Columns.Get(2).CellType = sprPayment_Sheet12CellType;
			this.sprPayment_Sheet1.Columns.Get(2).Label = "支払方法";
			this.sprPayment_Sheet1.Columns.Get(2).Tag = "支払方法名";
			this.sprPayment_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(2).Width = 120F;
			sprPayment_Sheet13CellType.DecimalPlaces = 0;
			sprPayment_Sheet13CellType.MinimumValue = 0;
			this.sprPayment_Sheet1.Columns.Get(3).CellType = sprPayment_Sheet13CellType;
			this.sprPayment_Sheet1.Columns.Get(3).Label = "支払方法詳細コード";
			this.sprPayment_Sheet1.Columns.Get(3).Tag = "支払方法詳細コード";
			this.sprPayment_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(3).Width = 60F;
			this.sprPayment_Sheet1.Columns.Get(4).CellType = sprPayment_Sheet14CellType;
			this.sprPayment_Sheet1.Columns.Get(4).Label = "支払方法詳細";
			this.sprPayment_Sheet1.Columns.Get(4).Tag = "支払方法詳細名";
			this.sprPayment_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(4).Width = 120F;
			sprPayment_Sheet15CellType.DecimalPlaces = 0;
			sprPayment_Sheet15CellType.MinimumValue = 0;
			this.sprPayment_Sheet1.Columns.Get(5).CellType = sprPayment_Sheet15CellType;
			this.sprPayment_Sheet1.Columns.Get(5).Label = "金額";
			this.sprPayment_Sheet1.Columns.Get(5).Tag = "金額";
			this.sprPayment_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(5).Width = 90F;
			this.sprPayment_Sheet1.Columns.Get(6).CellType = sprPayment_Sheet16CellType;
			this.sprPayment_Sheet1.Columns.Get(6).Label = "備考";
			this.sprPayment_Sheet1.Columns.Get(6).Tag = "備考";
			this.sprPayment_Sheet1.Columns.Get(6).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(6).Width = 200F;
			sprPayment_Sheet17CellType.DecimalPlaces = 0;
			sprPayment_Sheet17CellType.MinimumValue = 0;
			this.sprPayment_Sheet1.Columns.Get(7).CellType = sprPayment_Sheet17CellType;
			this.sprPayment_Sheet1.Columns.Get(7).Label = "確認フラグ";
			this.sprPayment_Sheet1.Columns.Get(7).Tag = "確認フラグ";
			this.sprPayment_Sheet1.Columns.Get(7).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
			this.sprPayment_Sheet1.Columns.Get(7).Width = 60F;
			this.sprPayment_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
			this.sprPayment_Sheet1.RowHeader.Columns.Default.Resizable = false;
			this.sprPayment_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
			this.sprPayment_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// btnUpPayment
			// 
			this.btnUpPayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnUpPayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnUpPayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnUpPayment.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnUpPayment.Location = new System.Drawing.Point(664, 104);
			this.btnUpPayment.Name = "btnUpPayment";
			this.btnUpPayment.Size = new System.Drawing.Size(24, 32);
			this.btnUpPayment.TabIndex = 54;
			this.btnUpPayment.Text = "▲";
			this.btnUpPayment.UseVisualStyleBackColor = false;
			// 
			// btnDownPayment
			// 
			this.btnDownPayment.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnDownPayment.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnDownPayment.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnDownPayment.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
			this.btnDownPayment.Location = new System.Drawing.Point(664, 142);
			this.btnDownPayment.Name = "btnDownPayment";
			this.btnDownPayment.Size = new System.Drawing.Size(24, 32);
			this.btnDownPayment.TabIndex = 55;
			this.btnDownPayment.Text = "▼";
			this.btnDownPayment.UseVisualStyleBackColor = false;
			// 
			// lblTitleInfo05
			// 
			this.lblTitleInfo05.AutoEllipsis = true;
			this.lblTitleInfo05.BackColor = System.Drawing.Color.Aquamarine;
			this.lblTitleInfo05.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo05.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblTitleInfo05.Location = new System.Drawing.Point(694, 0);
			this.lblTitleInfo05.Name = "lblTitleInfo05";
			this.lblTitleInfo05.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo05.Size = new System.Drawing.Size(120, 24);
			this.lblTitleInfo05.TabIndex = 0;
			this.lblTitleInfo05.Text = "画像";
			this.lblTitleInfo05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblTitleInfo09
			// 
			this.lblTitleInfo09.AutoEllipsis = true;
			this.lblTitleInfo09.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleInfo09.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleInfo09.Location = new System.Drawing.Point(820, 0);
			this.lblTitleInfo09.Name = "lblTitleInfo09";
			this.lblTitleInfo09.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleInfo09.Size = new System.Drawing.Size(150, 24);
			this.lblTitleInfo09.TabIndex = 0;
			this.lblTitleInfo09.Text = "レシートなど";
			this.lblTitleInfo09.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabImage
			// 
			this.tabImage.Appearance = GrapeCity.Win.Containers.TabAppearance.Tabs;
			this.tabImage.BackColor = System.Drawing.SystemColors.Control;
			this.tabImage.Flat = true;
			this.tabImage.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F);
			this.tabImage.ForeColor = System.Drawing.Color.Black;
			this.tabImage.Location = new System.Drawing.Point(694, 28);
			this.tabImage.Name = "tabImage";
			this.tabImage.Size = new System.Drawing.Size(280, 170);
			this.tabImage.SizeMode = GrapeCity.Win.Containers.TabSizeMode.Normal;
			this.tabImage.TabIndex = 56;
			this.tabImage.TabPages.Add(this.画像01);
			this.tabImage.TabPages.Add(this.画像02);
			this.tabImage.TabPages.Add(this.画像03);
			this.tabImage.TabPages.Add(this.画像04);
			this.tabImage.TabPages.Add(this.画像05);
			this.tabImage.TabPages.Add(this.画像06);
			this.tabImage.TabPages.Add(this.画像07);
			this.tabImage.TabPages.Add(this.画像08);
			// 
			// 画像01
			// 
			this.画像01.BackColor = System.Drawing.SystemColors.Control;
			this.画像01.Controls.Add(this.pbImage01);
			this.画像01.Name = "画像01";
			this.画像01.Text = "1";
			// 
			// pbImage01
			// 
			this.pbImage01.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage01.BackColor = System.Drawing.Color.White;
			this.pbImage01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage01.Name = "pbImage01";
			this.pbImage01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage01.TabStop = false;
			// 
			// 画像02
			// 
			this.画像02.BackColor = System.Drawing.SystemColors.Control;
			this.画像02.Controls.Add(this.pbImage02);
			this.画像02.Name = "画像02";
			this.画像02.Text = "2";
			// 
			// pbImage02
			// 
			this.pbImage02.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage02.BackColor = System.Drawing.Color.White;
			this.pbImage02.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage02.Name = "pbImage02";
			this.pbImage02.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage02.TabStop = false;
			// 
			// 画像03
			// 
			this.画像03.BackColor = System.Drawing.SystemColors.Control;
			this.画像03.Controls.Add(this.pbImage03);
			this.画像03.Name = "画像03";
			this.画像03.Text = "3";
			// 
			// pbImage03
			// 
			this.pbImage03.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage03.BackColor = System.Drawing.Color.White;
			this.pbImage03.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage03.Name = "pbImage03";
			this.pbImage03.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage03.TabStop = false;
			// 
			// 画像04
			// 
			this.画像04.BackColor = System.Drawing.SystemColors.Control;
			this.画像04.Controls.Add(this.pbImage04);
			this.画像04.Name = "画像04";
			this.画像04.Text = "4";
			// 
			// pbImage04
			// 
			this.pbImage04.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage04.BackColor = System.Drawing.Color.White;
			this.pbImage04.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage04.Name = "pbImage04";
			this.pbImage04.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage04.TabStop = false;
			// 
			// 画像05
			// 
			this.画像05.BackColor = System.Drawing.SystemColors.Control;
			this.画像05.Controls.Add(this.pbImage05);
			this.画像05.Name = "画像05";
			this.画像05.Text = "5";
			// 
			// pbImage05
			// 
			this.pbImage05.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage05.BackColor = System.Drawing.Color.White;
			this.pbImage05.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage05.Name = "pbImage05";
			this.pbImage05.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage05.TabStop = false;
			// 
			// 画像06
			// 
			this.画像06.BackColor = System.Drawing.SystemColors.Control;
			this.画像06.Controls.Add(this.pbImage06);
			this.画像06.Name = "画像06";
			this.画像06.Text = "6";
			// 
			// pbImage06
			// 
			this.pbImage06.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage06.BackColor = System.Drawing.Color.White;
			this.pbImage06.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage06.Name = "pbImage06";
			this.pbImage06.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage06.TabStop = false;
			// 
			// 画像07
			// 
			this.画像07.BackColor = System.Drawing.SystemColors.Control;
			this.画像07.Controls.Add(this.pbImage07);
			this.画像07.Name = "画像07";
			this.画像07.Text = "7";
			// 
			// pbImage07
			// 
			this.pbImage07.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage07.BackColor = System.Drawing.Color.White;
			this.pbImage07.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage07.Name = "pbImage07";
			this.pbImage07.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage07.TabStop = false;
			// 
			// 画像08
			// 
			this.画像08.BackColor = System.Drawing.SystemColors.Control;
			this.画像08.Controls.Add(this.pbImage08);
			this.画像08.Name = "画像08";
			this.画像08.Text = "8";
			// 
			// pbImage08
			// 
			this.pbImage08.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbImage08.BackColor = System.Drawing.Color.White;
			this.pbImage08.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbImage08.Name = "pbImage08";
			this.pbImage08.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbImage08.TabStop = false;
			// 
			// btnImageSelect
			// 
			this.btnImageSelect.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageSelect.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageSelect.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageSelect.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnImageSelect.Location = new System.Drawing.Point(694, 204);
			this.btnImageSelect.Name = "btnImageSelect";
			this.btnImageSelect.Size = new System.Drawing.Size(66, 26);
			this.btnImageSelect.TabIndex = 57;
			this.btnImageSelect.Text = "選択";
			this.btnImageSelect.UseVisualStyleBackColor = false;
			// 
			// btnImageClear
			// 
			this.btnImageClear.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageClear.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageClear.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnImageClear.Location = new System.Drawing.Point(764, 204);
			this.btnImageClear.Name = "btnImageClear";
			this.btnImageClear.Size = new System.Drawing.Size(66, 26);
			this.btnImageClear.TabIndex = 58;
			this.btnImageClear.Text = "クリア";
			this.btnImageClear.UseVisualStyleBackColor = false;
			// 
			// btnImageKaiten
			// 
			this.btnImageKaiten.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageKaiten.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageKaiten.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageKaiten.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnImageKaiten.Location = new System.Drawing.Point(834, 204);
			this.btnImageKaiten.Name = "btnImageKaiten";
			this.btnImageKaiten.Size = new System.Drawing.Size(66, 26);
			this.btnImageKaiten.TabIndex = 59;
			this.btnImageKaiten.Text = "回転";
			this.btnImageKaiten.UseVisualStyleBackColor = false;
			// 
			// btnImageDisp
			// 
			this.btnImageDisp.BackColor = System.Drawing.Color.WhiteSmoke;
			this.btnImageDisp.DisabledForeColor = System.Drawing.Color.LightGray;
			this.btnImageDisp.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Standard;
			this.btnImageDisp.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
			this.btnImageDisp.Location = new System.Drawing.Point(904, 204);
			this.btnImageDisp.Name = "btnImageDisp";
			this.btnImageDisp.Size = new System.Drawing.Size(66, 26);
			this.btnImageDisp.TabIndex = 60;
			this.btnImageDisp.Text = "表示";
			this.btnImageDisp.UseVisualStyleBackColor = false;
			// 
			// pnlSum
			// 
			this.pnlSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlSum.BackColor = System.Drawing.Color.Ivory;
			this.pnlSum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSum.Controls.Add(this.lblTitleSumDetail);
			this.pnlSum.Controls.Add(this.lblSumDetail);
			this.pnlSum.Controls.Add(this.lblTitleSumPayment);
			this.pnlSum.Controls.Add(this.lblSumPayment);
			this.pnlSum.Location = new System.Drawing.Point(12, 704);
			this.pnlSum.Name = "pnlSum";
			this.pnlSum.Size = new System.Drawing.Size(976, 32);
			this.pnlSum.TabIndex = 61;
			// 
			// lblTitleSumDetail
			// 
			this.lblTitleSumDetail.AutoEllipsis = true;
			this.lblTitleSumDetail.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleSumDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleSumDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleSumDetail.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleSumDetail.Location = new System.Drawing.Point(4, 3);
			this.lblTitleSumDetail.Name = "lblTitleSumDetail";
			this.lblTitleSumDetail.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleSumDetail.Size = new System.Drawing.Size(80, 24);
			this.lblTitleSumDetail.TabIndex = 62;
			this.lblTitleSumDetail.Text = "明細合計";
			this.lblTitleSumDetail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSumDetail
			// 
			this.lblSumDetail.AutoEllipsis = true;
			this.lblSumDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblSumDetail.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSumDetail.Location = new System.Drawing.Point(90, 3);
			this.lblSumDetail.Name = "lblSumDetail";
			this.lblSumDetail.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblSumDetail.Size = new System.Drawing.Size(120, 24);
			this.lblSumDetail.TabIndex = 63;
			this.lblSumDetail.Text = "0円";
			this.lblSumDetail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTitleSumPayment
			// 
			this.lblTitleSumPayment.AutoEllipsis = true;
			this.lblTitleSumPayment.BackColor = System.Drawing.Color.LightCyan;
			this.lblTitleSumPayment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTitleSumPayment.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblTitleSumPayment.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblTitleSumPayment.Location = new System.Drawing.Point(220, 3);
			this.lblTitleSumPayment.Name = "lblTitleSumPayment";
			this.lblTitleSumPayment.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblTitleSumPayment.Size = new System.Drawing.Size(80, 24);
			this.lblTitleSumPayment.TabIndex = 64;
			this.lblTitleSumPayment.Text = "支払合計";
			this.lblTitleSumPayment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSumPayment
			// 
			this.lblSumPayment.AutoEllipsis = true;
			this.lblSumPayment.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblSumPayment.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSumPayment.Location = new System.Drawing.Point(306, 3);
			this.lblSumPayment.Name = "lblSumPayment";
			this.lblSumPayment.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.lblSumPayment.Size = new System.Drawing.Size(120, 24);
			this.lblSumPayment.TabIndex = 65;
			this.lblSumPayment.Text = "0円";
			this.lblSumPayment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// frmInputPurchase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1000, 742);
			this.Controls.Add(this.SplitContainer1);
			this.Controls.Add(this.pnlSum);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.tsMain);
			this.Controls.Add(this.msMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.msMain;
			this.Name = "frmInputPurchase";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "購入入力";
			this.msMain.ResumeLayout(false);
			this.tsMain.ResumeLayout(false);
			this.pnlHeader.ResumeLayout(false);
			this.SplitContainer1.Panel1.ResumeLayout(false);
			this.SplitContainer1.Panel2.ResumeLayout(false);
			this.SplitContainer1.ResumeLayout(false);
			this.pnlDetail.ResumeLayout(false);
			this.pnlDetailImage.ResumeLayout(false);
			this.cmImage.ResumeLayout(false);
			this.pnlPayment.ResumeLayout(false);
			this.tabImage.ResumeLayout(false);
			this.pnlSum.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dtDate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShop)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShopDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHinmei)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboDaiBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboChuBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboShoBunrui)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numUnitPrice)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numQuantity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboTax)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numTaxIn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDetailRemarks)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprDetail_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numAmountPayment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPaymentRemarks)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprPayment)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sprPayment_Sheet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail01)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail02)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail03)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail04)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail05)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail06)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail07)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail08)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail09)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImageDetail10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage01)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage02)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage03)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage04)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage05)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage06)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage07)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbImage08)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

			this.tsButtonSave.Click += new System.EventHandler(this.MenuSave_Click);
			this.tsButtonCopySave.Click += new System.EventHandler(this.MenuCopySave_Click);
			this.tsButtonClose.Click += new System.EventHandler(this.MenuClose_Click);
			this.tsSelect.Click += new System.EventHandler(this.tsSelect_Click);
			this.tsClear.Click += new System.EventHandler(this.tsClear_Click);
			this.tsKaiten.Click += new System.EventHandler(this.tsKaiten_Click);
			this.tsDisp.Click += new System.EventHandler(this.tsDisp_Click);
			this.cmImage.Opening += new System.ComponentModel.CancelEventHandler(this.cmImage_Opening);
			this.numAmountPayment.Leave += new System.EventHandler(this.num_Leave);
			this.numTaxIn.Leave += new System.EventHandler(this.num_Leave);
			this.pbImageDetail01.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail02.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail03.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail04.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail05.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail06.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail07.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail08.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail09.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
			this.pbImageDetail10.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImageDetail_MouseDown);
		}
	}
}
