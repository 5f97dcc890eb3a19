using GrapeCity.Win.Editors.Fields;
namespace AccountManager
{
    public partial class frmMain  :  BaseForm
    {
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType1 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType2 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType3 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType6 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType7 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType4 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType5 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType8 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType9 = new FarPoint.Win.Spread.CellType.NumberCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType6 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.TextCellType TextCellType7 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType10 = new FarPoint.Win.Spread.CellType.NumberCellType();
            GrapeCity.Win.Editors.Fields.DateYearField DateYearField1 = new GrapeCity.Win.Editors.Fields.DateYearField();
            DateLiteralField field = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateMonthField DateMonthField1 = new GrapeCity.Win.Editors.Fields.DateMonthField();
            DateLiteralField field2 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateDayField DateDayField1 = new GrapeCity.Win.Editors.Fields.DateDayField();
            GrapeCity.Win.Editors.Fields.DateYearField DateYearField2 = new GrapeCity.Win.Editors.Fields.DateYearField();
            DateLiteralField field3 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateMonthField DateMonthField2 = new GrapeCity.Win.Editors.Fields.DateMonthField();
            DateLiteralField field4 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateDayField DateDayField2 = new GrapeCity.Win.Editors.Fields.DateDayField();
            GrapeCity.Win.Editors.Fields.DateYearField DateYearField3 = new GrapeCity.Win.Editors.Fields.DateYearField();
            DateLiteralField field5 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateMonthField DateMonthField3 = new GrapeCity.Win.Editors.Fields.DateMonthField();
            DateLiteralField field6 = new GrapeCity.Win.Editors.Fields.DateLiteralField();
            GrapeCity.Win.Editors.Fields.DateDayField DateDayField3 = new GrapeCity.Win.Editors.Fields.DateDayField();
            FarPoint.Win.LineBorder LineBorder1 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 1, true, false, false, true);
            FarPoint.Win.LineBorder LineBorder2 = new FarPoint.Win.LineBorder(System.Drawing.SystemColors.WindowFrame, 1, true, true, false, false);
            FarPoint.Win.Spread.CellType.TextCellType TextCellType8 = new FarPoint.Win.Spread.CellType.TextCellType();
            FarPoint.Win.Spread.CellType.NumberCellType NumberCellType11 = new FarPoint.Win.Spread.CellType.NumberCellType();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.sprMain = new FarPoint.Win.Spread.RalraNo();
            this.sprMain_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.lblTitleDate = new System.Windows.Forms.Label();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.cboImageCondition = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton8 = new GrapeCity.Win.Editors.DropDownButton();
            this.lblTitleImage = new System.Windows.Forms.Label();
            this.txtAll = new GrapeCity.Win.Editors.GcTextBox(this.components);
            this.lblTitleAll = new System.Windows.Forms.Label();
            this.lblTitleInfo01 = new System.Windows.Forms.Label();
            this.lblTitlePaymentMethod = new System.Windows.Forms.Label();
            this.cboPaymentMethod = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton5 = new GrapeCity.Win.Editors.DropDownButton();
            this.cboPaymentDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton6 = new GrapeCity.Win.Editors.DropDownButton();
            this.btnClear = new GrapeCity.Win.Buttons.GcButton();
            this.pnlRemarks = new System.Windows.Forms.Panel();
            this.chkRemarks = new GrapeCity.Win.Buttons.GcCheckBox();
            this.txtRemarks = new GrapeCity.Win.Editors.GcTextBox(this.components);
            this.lblTitleRemarks = new System.Windows.Forms.Label();
            this.cboShopDetail = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton9 = new GrapeCity.Win.Editors.DropDownButton();
            this.cboShop = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton2 = new GrapeCity.Win.Editors.DropDownButton();
            this.lblTitleShop = new System.Windows.Forms.Label();
            this.pnlPeriod = new System.Windows.Forms.Panel();
            this.dtDateFrom = new GrapeCity.Win.Editors.GcDate(this.components);
            this.DropDownButton4 = new GrapeCity.Win.Editors.DropDownButton();
            this.dtDateTo = new GrapeCity.Win.Editors.GcDate(this.components);
            this.DropDownButton7 = new GrapeCity.Win.Editors.DropDownButton();
            this.lblTitle01 = new System.Windows.Forms.Label();
            this.cboShubetsu = new GrapeCity.Win.Editors.GcComboBox(this.components);
            this.DropDownButton3 = new GrapeCity.Win.Editors.DropDownButton();
            this.lblTitleShubetsu = new System.Windows.Forms.Label();
            this.pnlDate = new System.Windows.Forms.Panel();
            this.btnDateLast30 = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateThisYear = new GrapeCity.Win.Buttons.GcButton();
            this.btnDatePeriod = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateAllPeriod = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateThisMonth = new GrapeCity.Win.Buttons.GcButton();
            this.btnDateToday = new GrapeCity.Win.Buttons.GcButton();
            this.btnSearch = new GrapeCity.Win.Buttons.GcButton();
            this.pnlBase = new System.Windows.Forms.Panel();
            this.btnToday = new GrapeCity.Win.Buttons.GcButton();
            this.btnDayNext = new GrapeCity.Win.Buttons.GcButton();
            this.btnDayPrev = new GrapeCity.Win.Buttons.GcButton();
            this.btnCharge = new GrapeCity.Win.Buttons.GcButton();
            this.lblTitleBaseDate = new System.Windows.Forms.Label();
            this.dtBase = new GrapeCity.Win.Editors.GcDate(this.components);
            this.DropDownButton1 = new GrapeCity.Win.Editors.DropDownButton();
            this.btnPurchase = new GrapeCity.Win.Buttons.GcButton();
            this.btnInOut = new GrapeCity.Win.Buttons.GcButton();
            this.btnBalance = new GrapeCity.Win.Buttons.GcButton();
            this.sprBalance = new FarPoint.Win.Spread.RalraNo();
            this.sprBalance_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.lblTitleInfo04 = new System.Windows.Forms.Label();
            this.btnUp = new GrapeCity.Win.Buttons.GcButton();
            this.btnDown = new GrapeCity.Win.Buttons.GcButton();
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.tsMenuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemOutputImage = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemOpenPhoto = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemDeleteSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemAllDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemClose = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuNew = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemNewPurchase = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemNewInOut = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemNewBalance = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemNewCharge = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuList = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemListProduct = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemListPayment = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuItemAggregate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemMstShop = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemMstBunrui = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemMstPayment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMenuItemMstCharge = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlBalance = new System.Windows.Forms.Panel();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsButtonProduct = new System.Windows.Forms.ToolStripButton();
            this.tsButtonPayment = new System.Windows.Forms.ToolStripButton();
            this.tsButtonAggregate = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonEdit = new System.Windows.Forms.ToolStripButton();
            this.tsButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsButtonClose = new System.Windows.Forms.ToolStripButton();
            this.tsLabelImageCount = new System.Windows.Forms.ToolStripLabel();
            this.ToolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsLabelCount = new System.Windows.Forms.ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain_Sheet1)).BeginInit();
            this.pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboImageCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).BeginInit();
            this.pnlRemarks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShopDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShop)).BeginInit();
            this.pnlPeriod.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShubetsu)).BeginInit();
            this.pnlDate.SuspendLayout();
            this.pnlBase.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtBase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprBalance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprBalance_Sheet1)).BeginInit();
            this.msMain.SuspendLayout();
            this.pnlBalance.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.SuspendLayout();
            // sprMain
            // 
            this.sprMain.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            this.sprMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sprMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.sprMain.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
            this.sprMain.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.sprMain.Location = new System.Drawing.Point(2, 316);
            this.sprMain.Name = "sprMain";
            this.sprMain.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprMain.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
        this.sprMain_Sheet1});
            this.sprMain.Size = new System.Drawing.Size(973, 243);
            this.sprMain.TabIndex = 5;
            this.sprMain.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // 
            // sprMain_Sheet1
            // 
            this.sprMain_Sheet1.Reset();
            this.sprMain_Sheet1.SheetName = "Sheet1";
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sprMain_Sheet1.ColumnCount = 13;
            this.sprMain_Sheet1.RowCount = 1;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sprMain_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "日付";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "日付";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "曜日";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "ヘッダ番号";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "種別";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "種別";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "摘要 / 購入先";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "入金額";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "出金額";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "備考";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "内容";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 11).Value = "画像数";
            this.sprMain_Sheet1.ColumnHeader.Cells.Get(0, 12).Value = "画像ファイル名";
            this.sprMain_Sheet1.Columns.Get(0).CellType = TextCellType1;
            this.sprMain_Sheet1.Columns.Get(0).Label = "日付";
            this.sprMain_Sheet1.Columns.Get(0).Tag = "日付";
            this.sprMain_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(0).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(1).CellType = TextCellType2;
            this.sprMain_Sheet1.Columns.Get(1).Label = "日付";
            this.sprMain_Sheet1.Columns.Get(1).Tag = "日付表示";
            this.sprMain_Sheet1.Columns.Get(1).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(1).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(2).CellType = TextCellType3;
            this.sprMain_Sheet1.Columns.Get(2).Label = "曜日";
            this.sprMain_Sheet1.Columns.Get(2).Tag = "曜日";
            this.sprMain_Sheet1.Columns.Get(2).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(2).Width = 41F;
            NumberCellType6.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(3).CellType = NumberCellType6;
            this.sprMain_Sheet1.Columns.Get(3).Label = "ヘッダ番号";
            this.sprMain_Sheet1.Columns.Get(3).Tag = "ヘッダ番号";
            this.sprMain_Sheet1.Columns.Get(3).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(3).Width = 100F;
            NumberCellType7.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(4).CellType = NumberCellType7;
            this.sprMain_Sheet1.Columns.Get(4).Label = "種別";
            this.sprMain_Sheet1.Columns.Get(4).Tag = "種別";
            this.sprMain_Sheet1.Columns.Get(4).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(4).Width = 100F;
            this.sprMain_Sheet1.Columns.Get(5).CellType = TextCellType4;
            this.sprMain_Sheet1.Columns.Get(5).Label = "種別";
            this.sprMain_Sheet1.Columns.Get(5).Tag = "種別名";
            this.sprMain_Sheet1.Columns.Get(5).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(5).Width = 100F;
            TextCellType5.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(6).CellType = TextCellType5;
            this.sprMain_Sheet1.Columns.Get(6).Label = "摘要 / 購入先";
            this.sprMain_Sheet1.Columns.Get(6).Tag = "摘要";
            this.sprMain_Sheet1.Columns.Get(6).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(6).Width = 200F;
            NumberCellType8.DecimalPlaces = 0;
            NumberCellType8.MinimumValue = 0;
            NumberCellType8.ShowSeparator = true;
            this.sprMain_Sheet1.Columns.Get(7).CellType = NumberCellType8;
            this.sprMain_Sheet1.Columns.Get(7).Label = "入金額";
            this.sprMain_Sheet1.Columns.Get(7).Tag = "入金額";
            this.sprMain_Sheet1.Columns.Get(7).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(7).Width = 100F;
            NumberCellType9.DecimalPlaces = 0;
            NumberCellType9.MinimumValue = 0;
            NumberCellType9.ShowSeparator = true;
            this.sprMain_Sheet1.Columns.Get(8).CellType = NumberCellType9;
            this.sprMain_Sheet1.Columns.Get(8).Label = "出金額";
            this.sprMain_Sheet1.Columns.Get(8).Tag = "出金額";
            this.sprMain_Sheet1.Columns.Get(8).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(8).Width = 100F;
            TextCellType6.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(9).CellType = TextCellType6;
            this.sprMain_Sheet1.Columns.Get(9).Label = "備考";
            this.sprMain_Sheet1.Columns.Get(9).Tag = "備考";
            this.sprMain_Sheet1.Columns.Get(9).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(9).Width = 200F;
            TextCellType7.WordWrap = true;
            this.sprMain_Sheet1.Columns.Get(10).CellType = TextCellType7;
            this.sprMain_Sheet1.Columns.Get(10).Label = "内容";
            this.sprMain_Sheet1.Columns.Get(10).Tag = "内容";
            this.sprMain_Sheet1.Columns.Get(10).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(10).Width = 400F;
            NumberCellType10.DecimalPlaces = 0;
            this.sprMain_Sheet1.Columns.Get(11).CellType = NumberCellType10;
            this.sprMain_Sheet1.Columns.Get(11).Label = "画像数";
            this.sprMain_Sheet1.Columns.Get(11).Tag = "画像数";
            this.sprMain_Sheet1.Columns.Get(11).Width = 80F;
            this.sprMain_Sheet1.Columns.Get(12).Label = "画像ファイル名";
            this.sprMain_Sheet1.Columns.Get(12).Tag = "画像ファイル名";
            this.sprMain_Sheet1.Columns.Get(12).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.Columns.Get(12).Width = 140F;
            this.sprMain_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sprMain_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprMain_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sprMain_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprMain_Sheet1.GrayAreaBackColor = System.Drawing.Color.Ivory;
            this.sprMain_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.sprMain_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
            this.sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // lblTitleDate
            // 
            this.lblTitleDate.AutoEllipsis = true;
            this.lblTitleDate.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleDate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleDate.Location = new System.Drawing.Point(6, 35);
            this.lblTitleDate.Name = "lblTitleDate";
            this.lblTitleDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleDate.Size = new System.Drawing.Size(80, 24);
            this.lblTitleDate.TabIndex = 1;
            this.lblTitleDate.Text = "範囲";
            this.lblTitleDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSearch
            // 
            this.pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSearch.BackColor = System.Drawing.Color.Honeydew;
            this.pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSearch.Controls.Add(this.cboImageCondition);
            this.pnlSearch.Controls.Add(this.lblTitleImage);
            this.pnlSearch.Controls.Add(this.txtAll);
            this.pnlSearch.Controls.Add(this.lblTitleAll);
            this.pnlSearch.Controls.Add(this.lblTitleInfo01);
            this.pnlSearch.Controls.Add(this.lblTitlePaymentMethod);
            this.pnlSearch.Controls.Add(this.cboPaymentMethod);
            this.pnlSearch.Controls.Add(this.cboPaymentDetail);
            this.pnlSearch.Controls.Add(this.btnClear);
            this.pnlSearch.Controls.Add(this.pnlRemarks);
            this.pnlSearch.Controls.Add(this.txtRemarks);
            this.pnlSearch.Controls.Add(this.lblTitleRemarks);
            this.pnlSearch.Controls.Add(this.cboShopDetail);
            this.pnlSearch.Controls.Add(this.cboShop);
            this.pnlSearch.Controls.Add(this.lblTitleShop);
            this.pnlSearch.Controls.Add(this.pnlPeriod);
            this.pnlSearch.Controls.Add(this.cboShubetsu);
            this.pnlSearch.Controls.Add(this.lblTitleShubetsu);
            this.pnlSearch.Controls.Add(this.pnlDate);
            this.pnlSearch.Controls.Add(this.btnSearch);
            this.pnlSearch.Controls.Add(this.lblTitleDate);
            this.pnlSearch.Location = new System.Drawing.Point(2, 156);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(1000, 158);
            this.pnlSearch.TabIndex = 4;
            // 
            // cboImageCondition
            // 
            this.cboImageCondition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboImageCondition.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboImageCondition.DropDown.AllowResize = false;
            this.cboImageCondition.DropDown.ShowShadow = true;
            this.cboImageCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboImageCondition.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboImageCondition.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboImageCondition.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cboImageCondition.ListHeaderPane.Height = 23;
            this.cboImageCondition.ListHeaderPane.Visible = false;
            this.cboImageCondition.Location = new System.Drawing.Point(559, 125);
            this.cboImageCondition.MaxDropDownItems = 10;
            this.cboImageCondition.Name = "cboImageCondition";
            this.cboImageCondition.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton8});
            this.cboImageCondition.Size = new System.Drawing.Size(100, 24);
            this.cboImageCondition.TabIndex = 18;
            // 
            // DropDownButton8
            // 
            this.DropDownButton8.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.DropDownButton8.ButtonWidth = 15;
            this.DropDownButton8.FlatAppearance.BorderSize = 0;
            this.DropDownButton8.Name = "DropDownButton8";
            // 
            // lblTitleImage
            // 
            this.lblTitleImage.AutoEllipsis = true;
            this.lblTitleImage.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleImage.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleImage.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleImage.Location = new System.Drawing.Point(473, 125);
            this.lblTitleImage.Name = "lblTitleImage";
            this.lblTitleImage.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleImage.Size = new System.Drawing.Size(80, 24);
            this.lblTitleImage.TabIndex = 17;
            this.lblTitleImage.Text = "画像";
            this.lblTitleImage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAll
            // 
            this.txtAll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAll.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAll.DropDown.AllowDrop = false;
            this.txtAll.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.txtAll.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAll.HighlightText = true;
            this.txtAll.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.txtAll.Location = new System.Drawing.Point(542, 65);
            this.txtAll.MaxLength = 80;
            this.txtAll.Name = "txtAll";
            this.txtAll.Size = new System.Drawing.Size(284, 24);
            this.txtAll.TabIndex = 5;
            // 
            // lblTitleAll
            // 
            this.lblTitleAll.AutoEllipsis = true;
            this.lblTitleAll.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleAll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleAll.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleAll.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleAll.Location = new System.Drawing.Point(456, 65);
            this.lblTitleAll.Name = "lblTitleAll";
            this.lblTitleAll.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleAll.Size = new System.Drawing.Size(80, 24);
            this.lblTitleAll.TabIndex = 4;
            this.lblTitleAll.Text = "あいまい検索";
            this.lblTitleAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitleInfo01
            // 
            this.lblTitleInfo01.AutoEllipsis = true;
            this.lblTitleInfo01.BackColor = System.Drawing.Color.Aquamarine;
            this.lblTitleInfo01.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleInfo01.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleInfo01.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblTitleInfo01.Location = new System.Drawing.Point(6, 6);
            this.lblTitleInfo01.Name = "lblTitleInfo01";
            this.lblTitleInfo01.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleInfo01.Size = new System.Drawing.Size(80, 20);
            this.lblTitleInfo01.TabIndex = 0;
            this.lblTitleInfo01.Text = "検索条件";
            this.lblTitleInfo01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTitlePaymentMethod
            // 
            this.lblTitlePaymentMethod.AutoEllipsis = true;
            this.lblTitlePaymentMethod.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitlePaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitlePaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitlePaymentMethod.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitlePaymentMethod.Location = new System.Drawing.Point(198, 95);
            this.lblTitlePaymentMethod.Name = "lblTitlePaymentMethod";
            this.lblTitlePaymentMethod.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitlePaymentMethod.Size = new System.Drawing.Size(80, 24);
            this.lblTitlePaymentMethod.TabIndex = 8;
            this.lblTitlePaymentMethod.Text = "{支払方法}";
            this.lblTitlePaymentMethod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboPaymentMethod
            // 
            this.cboPaymentMethod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboPaymentMethod.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboPaymentMethod.DropDown.AllowResize = false;
            this.cboPaymentMethod.DropDown.ShowShadow = true;
            this.cboPaymentMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPaymentMethod.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboPaymentMethod.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboPaymentMethod.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cboPaymentMethod.ListHeaderPane.Height = 23;
            this.cboPaymentMethod.ListHeaderPane.Visible = false;
            this.cboPaymentMethod.Location = new System.Drawing.Point(284, 95);
            this.cboPaymentMethod.MaxDropDownItems = 10;
            this.cboPaymentMethod.Name = "cboPaymentMethod";
            this.cboPaymentMethod.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton5});
            this.cboPaymentMethod.Size = new System.Drawing.Size(160, 24);
            this.cboPaymentMethod.TabIndex = 9;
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
            this.cboPaymentDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboPaymentDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboPaymentDetail.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cboPaymentDetail.ListHeaderPane.Height = 23;
            this.cboPaymentDetail.ListHeaderPane.Visible = false;
            this.cboPaymentDetail.Location = new System.Drawing.Point(450, 95);
            this.cboPaymentDetail.MaxDropDownItems = 10;
            this.cboPaymentDetail.Name = "cboPaymentDetail";
            this.cboPaymentDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton6});
            this.cboPaymentDetail.Size = new System.Drawing.Size(160, 24);
            this.cboPaymentDetail.TabIndex = 10;
            // 
            // DropDownButton6
            // 
            this.DropDownButton6.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.DropDownButton6.ButtonWidth = 15;
            this.DropDownButton6.FlatAppearance.BorderSize = 0;
            this.DropDownButton6.Name = "DropDownButton6";
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnClear.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnClear.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnClear.Location = new System.Drawing.Point(780, 27);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(100, 52);
            this.btnClear.TabIndex = 20;
            this.btnClear.Text = "条件クリア";
            this.btnClear.UseVisualStyleBackColor = false;
            // 
            // pnlRemarks
            // 
            this.pnlRemarks.BackColor = System.Drawing.Color.Transparent;
            this.pnlRemarks.Controls.Add(this.chkRemarks);
            this.pnlRemarks.Location = new System.Drawing.Point(382, 125);
            this.pnlRemarks.Name = "pnlRemarks";
            this.pnlRemarks.Size = new System.Drawing.Size(77, 24);
            this.pnlRemarks.TabIndex = 16;
            // 
            // chkRemarks
            // 
            this.chkRemarks.AutoSize = true;
            this.chkRemarks.Location = new System.Drawing.Point(2, 2);
            this.chkRemarks.Name = "chkRemarks";
            this.chkRemarks.Size = new System.Drawing.Size(69, 16);
            this.chkRemarks.TabIndex = 0;
            this.chkRemarks.Text = "備考あり";
            this.chkRemarks.UseVisualStyleBackColor = true;
            // 
            // txtRemarks
            // 
            this.txtRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRemarks.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtRemarks.DropDown.AllowDrop = false;
            this.txtRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.txtRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtRemarks.HighlightText = true;
            this.txtRemarks.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.txtRemarks.Location = new System.Drawing.Point(92, 125);
            this.txtRemarks.MaxLength = 80;
            this.txtRemarks.Name = "txtRemarks";
            this.txtRemarks.Size = new System.Drawing.Size(284, 24);
            this.txtRemarks.TabIndex = 15;
            // 
            // lblTitleRemarks
            // 
            this.lblTitleRemarks.AutoEllipsis = true;
            this.lblTitleRemarks.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleRemarks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleRemarks.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleRemarks.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleRemarks.Location = new System.Drawing.Point(6, 125);
            this.lblTitleRemarks.Name = "lblTitleRemarks";
            this.lblTitleRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleRemarks.Size = new System.Drawing.Size(80, 24);
            this.lblTitleRemarks.TabIndex = 14;
            this.lblTitleRemarks.Text = "備考";
            this.lblTitleRemarks.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cboShopDetail
            // 
            this.cboShopDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboShopDetail.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboShopDetail.DropDown.AllowResize = false;
            this.cboShopDetail.DropDown.ShowShadow = true;
            this.cboShopDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboShopDetail.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboShopDetail.HighlightText = true;
            this.cboShopDetail.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.cboShopDetail.ListHeaderPane.Height = 23;
            this.cboShopDetail.ListHeaderPane.Visible = false;
            this.cboShopDetail.Location = new System.Drawing.Point(868, 95);
            this.cboShopDetail.MaxDropDownItems = 10;
            this.cboShopDetail.MaxLength = 80;
            this.cboShopDetail.Name = "cboShopDetail";
            this.cboShopDetail.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton9});
            this.cboShopDetail.Size = new System.Drawing.Size(160, 24);
            this.cboShopDetail.TabIndex = 13;
            // 
            // DropDownButton9
            // 
            this.DropDownButton9.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.DropDownButton9.ButtonWidth = 15;
            this.DropDownButton9.FlatAppearance.BorderSize = 0;
            this.DropDownButton9.Name = "DropDownButton9";
            // 
            // cboShop
            // 
            this.cboShop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboShop.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboShop.DropDown.AllowResize = false;
            this.cboShop.DropDown.ShowShadow = true;
            this.cboShop.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboShop.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboShop.HighlightText = true;
            this.cboShop.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.cboShop.ListHeaderPane.Height = 23;
            this.cboShop.ListHeaderPane.Visible = false;
            this.cboShop.Location = new System.Drawing.Point(702, 95);
            this.cboShop.MaxDropDownItems = 10;
            this.cboShop.MaxLength = 80;
            this.cboShop.Name = "cboShop";
            this.cboShop.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton2});
            this.cboShop.Size = new System.Drawing.Size(160, 24);
            this.cboShop.TabIndex = 12;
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
            this.lblTitleShop.Location = new System.Drawing.Point(616, 95);
            this.lblTitleShop.Name = "lblTitleShop";
            this.lblTitleShop.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleShop.Size = new System.Drawing.Size(80, 24);
            this.lblTitleShop.TabIndex = 11;
            this.lblTitleShop.Text = "購入先";
            this.lblTitleShop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlPeriod
            // 
            this.pnlPeriod.BackColor = System.Drawing.Color.Transparent;
            this.pnlPeriod.Controls.Add(this.dtDateFrom);
            this.pnlPeriod.Controls.Add(this.dtDateTo);
            this.pnlPeriod.Controls.Add(this.lblTitle01);
            this.pnlPeriod.Location = new System.Drawing.Point(92, 65);
            this.pnlPeriod.Name = "pnlPeriod";
            this.pnlPeriod.Size = new System.Drawing.Size(358, 24);
            this.pnlPeriod.TabIndex = 3;
            // 
            // dtDateFrom
            // 
            field.Text = "/";
            field2.Text = "/";
            this.dtDateFrom.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] {
        DateYearField1,
        field,
        DateMonthField1,
        field2,
        DateDayField1});
            this.dtDateFrom.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dtDateFrom.AlternateText.DisplayNull.Text = " ";
            this.dtDateFrom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dtDateFrom.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.dtDateFrom.DropDownCalendar.ShowToday = true;
            this.dtDateFrom.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.dtDateFrom.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dtDateFrom.Location = new System.Drawing.Point(0, 0);
            this.dtDateFrom.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateFrom.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateFrom.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateFrom.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateFrom.Name = "dtDateFrom";
            this.dtDateFrom.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton4});
            this.dtDateFrom.Size = new System.Drawing.Size(160, 24);
            this.dtDateFrom.TabIndex = 0;
            this.dtDateFrom.Value = new System.DateTime(2020, 4, 10, 0, 0, 0, 0);
            // 
            // DropDownButton4
            // 
            this.DropDownButton4.Name = "DropDownButton4";
            // 
            // dtDateTo
            // 
            field3.Text = "/";
            field4.Text = "/";
            this.dtDateTo.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] {
        DateYearField2,
        field3,
        DateMonthField2,
        field4,
        DateDayField2});
            this.dtDateTo.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dtDateTo.AlternateText.DisplayNull.Text = " ";
            this.dtDateTo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dtDateTo.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.dtDateTo.DropDownCalendar.ShowToday = true;
            this.dtDateTo.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.dtDateTo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dtDateTo.Location = new System.Drawing.Point(195, 0);
            this.dtDateTo.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateTo.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtDateTo.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateTo.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtDateTo.Name = "dtDateTo";
            this.dtDateTo.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton7});
            this.dtDateTo.Size = new System.Drawing.Size(160, 24);
            this.dtDateTo.TabIndex = 2;
            this.dtDateTo.Value = new System.DateTime(2020, 4, 10, 0, 0, 0, 0);
            // 
            // DropDownButton7
            // 
            this.DropDownButton7.Name = "DropDownButton7";
            // 
            // lblTitle01
            // 
            this.lblTitle01.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitle01.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitle01.Location = new System.Drawing.Point(166, 0);
            this.lblTitle01.Name = "lblTitle01";
            this.lblTitle01.Size = new System.Drawing.Size(23, 24);
            this.lblTitle01.TabIndex = 1;
            this.lblTitle01.Text = "～";
            this.lblTitle01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cboShubetsu
            // 
            this.cboShubetsu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cboShubetsu.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboShubetsu.DropDown.AllowResize = false;
            this.cboShubetsu.DropDown.ShowShadow = true;
            this.cboShubetsu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboShubetsu.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
            this.cboShubetsu.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.cboShubetsu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cboShubetsu.ListHeaderPane.Height = 23;
            this.cboShubetsu.ListHeaderPane.Visible = false;
            this.cboShubetsu.Location = new System.Drawing.Point(92, 95);
            this.cboShubetsu.MaxDropDownItems = 10;
            this.cboShubetsu.Name = "cboShubetsu";
            this.cboShubetsu.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton3});
            this.cboShubetsu.Size = new System.Drawing.Size(100, 24);
            this.cboShubetsu.TabIndex = 7;
            // 
            // DropDownButton3
            // 
            this.DropDownButton3.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.DropDownButton3.ButtonWidth = 15;
            this.DropDownButton3.FlatAppearance.BorderSize = 0;
            this.DropDownButton3.Name = "DropDownButton3";
            // 
            // lblTitleShubetsu
            // 
            this.lblTitleShubetsu.AutoEllipsis = true;
            this.lblTitleShubetsu.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleShubetsu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleShubetsu.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleShubetsu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleShubetsu.Location = new System.Drawing.Point(6, 95);
            this.lblTitleShubetsu.Name = "lblTitleShubetsu";
            this.lblTitleShubetsu.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleShubetsu.Size = new System.Drawing.Size(80, 24);
            this.lblTitleShubetsu.TabIndex = 6;
            this.lblTitleShubetsu.Text = "種別";
            this.lblTitleShubetsu.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlDate
            // 
            this.pnlDate.BackColor = System.Drawing.Color.Transparent;
            this.pnlDate.Controls.Add(this.btnDateLast30);
            this.pnlDate.Controls.Add(this.btnDateThisYear);
            this.pnlDate.Controls.Add(this.btnDatePeriod);
            this.pnlDate.Controls.Add(this.btnDateAllPeriod);
            this.pnlDate.Controls.Add(this.btnDateThisMonth);
            this.pnlDate.Controls.Add(this.btnDateToday);
            this.pnlDate.Location = new System.Drawing.Point(92, 35);
            this.pnlDate.Name = "pnlDate";
            this.pnlDate.Size = new System.Drawing.Size(430, 24);
            this.pnlDate.TabIndex = 2;
            // 
            // btnDateLast30
            // 
            this.btnDateLast30.BackColor = System.Drawing.Color.Honeydew;
            this.btnDateLast30.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDateLast30.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDateLast30.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateLast30.Location = new System.Drawing.Point(288, 0);
            this.btnDateLast30.Name = "btnDateLast30";
            this.btnDateLast30.Size = new System.Drawing.Size(70, 24);
            this.btnDateLast30.TabIndex = 4;
            this.btnDateLast30.Text = "最近30日";
            this.btnDateLast30.UseVisualStyleBackColor = false;
            // 
            // btnDateThisYear
            // 
            this.btnDateThisYear.BackColor = System.Drawing.Color.Honeydew;
            this.btnDateThisYear.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDateThisYear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDateThisYear.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateThisYear.Location = new System.Drawing.Point(144, 0);
            this.btnDateThisYear.Name = "btnDateThisYear";
            this.btnDateThisYear.Size = new System.Drawing.Size(70, 24);
            this.btnDateThisYear.TabIndex = 2;
            this.btnDateThisYear.Text = "当年";
            this.btnDateThisYear.UseVisualStyleBackColor = false;
            // 
            // btnDatePeriod
            // 
            this.btnDatePeriod.BackColor = System.Drawing.Color.Honeydew;
            this.btnDatePeriod.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDatePeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDatePeriod.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDatePeriod.Location = new System.Drawing.Point(360, 0);
            this.btnDatePeriod.Name = "btnDatePeriod";
            this.btnDatePeriod.Size = new System.Drawing.Size(70, 24);
            this.btnDatePeriod.TabIndex = 5;
            this.btnDatePeriod.Text = "指定期間";
            this.btnDatePeriod.UseVisualStyleBackColor = false;
            // 
            // btnDateAllPeriod
            // 
            this.btnDateAllPeriod.BackColor = System.Drawing.Color.Honeydew;
            this.btnDateAllPeriod.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDateAllPeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDateAllPeriod.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateAllPeriod.Location = new System.Drawing.Point(216, 0);
            this.btnDateAllPeriod.Name = "btnDateAllPeriod";
            this.btnDateAllPeriod.Size = new System.Drawing.Size(70, 24);
            this.btnDateAllPeriod.TabIndex = 3;
            this.btnDateAllPeriod.Text = "全期間";
            this.btnDateAllPeriod.UseVisualStyleBackColor = false;
            // 
            // btnDateThisMonth
            // 
            this.btnDateThisMonth.BackColor = System.Drawing.Color.Honeydew;
            this.btnDateThisMonth.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDateThisMonth.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDateThisMonth.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateThisMonth.Location = new System.Drawing.Point(72, 0);
            this.btnDateThisMonth.Name = "btnDateThisMonth";
            this.btnDateThisMonth.Size = new System.Drawing.Size(70, 24);
            this.btnDateThisMonth.TabIndex = 1;
            this.btnDateThisMonth.Text = "当月";
            this.btnDateThisMonth.UseVisualStyleBackColor = false;
            // 
            // btnDateToday
            // 
            this.btnDateToday.BackColor = System.Drawing.Color.Yellow;
            this.btnDateToday.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDateToday.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDateToday.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnDateToday.Location = new System.Drawing.Point(0, 0);
            this.btnDateToday.Name = "btnDateToday";
            this.btnDateToday.Size = new System.Drawing.Size(70, 24);
            this.btnDateToday.TabIndex = 0;
            this.btnDateToday.Text = "本日";
            this.btnDateToday.UseVisualStyleBackColor = false;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnSearch.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnSearch.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnSearch.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnSearch.Location = new System.Drawing.Point(886, 27);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(100, 52);
            this.btnSearch.TabIndex = 19;
            this.btnSearch.Text = "検索 (F3)";
            this.btnSearch.UseVisualStyleBackColor = false;
            // 
            // pnlBase
            // 
            this.pnlBase.BackColor = System.Drawing.Color.Honeydew;
            this.pnlBase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBase.Controls.Add(this.btnToday);
            this.pnlBase.Controls.Add(this.btnDayNext);
            this.pnlBase.Controls.Add(this.btnDayPrev);
            this.pnlBase.Controls.Add(this.btnCharge);
            this.pnlBase.Controls.Add(this.lblTitleBaseDate);
            this.pnlBase.Controls.Add(this.dtBase);
            this.pnlBase.Controls.Add(this.btnPurchase);
            this.pnlBase.Controls.Add(this.btnInOut);
            this.pnlBase.Controls.Add(this.btnBalance);
            this.pnlBase.Location = new System.Drawing.Point(2, 52);
            this.pnlBase.Name = "pnlBase";
            this.pnlBase.Size = new System.Drawing.Size(358, 102);
            this.pnlBase.TabIndex = 2;
            // 
            // btnToday
            // 
            this.btnToday.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnToday.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnToday.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnToday.Font = new System.Drawing.Font("メイリオ", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnToday.Location = new System.Drawing.Point(267, 10);
            this.btnToday.Margin = new System.Windows.Forms.Padding(0);
            this.btnToday.Name = "btnToday";
            this.btnToday.Size = new System.Drawing.Size(40, 24);
            this.btnToday.TabIndex = 3;
            this.btnToday.TabStop = false;
            this.btnToday.Text = "本日";
            this.btnToday.UseVisualStyleBackColor = false;
            // 
            // btnDayNext
            // 
            this.btnDayNext.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnDayNext.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDayNext.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDayNext.Font = new System.Drawing.Font("メイリオ", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDayNext.Location = new System.Drawing.Point(309, 10);
            this.btnDayNext.Margin = new System.Windows.Forms.Padding(0);
            this.btnDayNext.Name = "btnDayNext";
            this.btnDayNext.Size = new System.Drawing.Size(30, 24);
            this.btnDayNext.TabIndex = 4;
            this.btnDayNext.TabStop = false;
            this.btnDayNext.Text = ">";
            this.btnDayNext.UseVisualStyleBackColor = false;
            // 
            // btnDayPrev
            // 
            this.btnDayPrev.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnDayPrev.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDayPrev.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDayPrev.Font = new System.Drawing.Font("メイリオ", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDayPrev.Location = new System.Drawing.Point(235, 10);
            this.btnDayPrev.Margin = new System.Windows.Forms.Padding(0);
            this.btnDayPrev.Name = "btnDayPrev";
            this.btnDayPrev.Size = new System.Drawing.Size(30, 24);
            this.btnDayPrev.TabIndex = 2;
            this.btnDayPrev.TabStop = false;
            this.btnDayPrev.Text = "<";
            this.btnDayPrev.UseVisualStyleBackColor = false;
            // 
            // btnCharge
            // 
            this.btnCharge.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnCharge.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnCharge.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnCharge.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnCharge.Location = new System.Drawing.Point(268, 46);
            this.btnCharge.Name = "btnCharge";
            this.btnCharge.Size = new System.Drawing.Size(80, 40);
            this.btnCharge.TabIndex = 8;
            this.btnCharge.Text = "チャージ";
            this.btnCharge.UseVisualStyleBackColor = false;
            // 
            // lblTitleBaseDate
            // 
            this.lblTitleBaseDate.AutoEllipsis = true;
            this.lblTitleBaseDate.BackColor = System.Drawing.Color.LightCyan;
            this.lblTitleBaseDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblTitleBaseDate.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleBaseDate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleBaseDate.Location = new System.Drawing.Point(6, 10);
            this.lblTitleBaseDate.Name = "lblTitleBaseDate";
            this.lblTitleBaseDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleBaseDate.Size = new System.Drawing.Size(60, 24);
            this.lblTitleBaseDate.TabIndex = 0;
            this.lblTitleBaseDate.Text = "基準日";
            this.lblTitleBaseDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtBase
            // 
            field5.Text = "/";
            field6.Text = "/";
            this.dtBase.Fields.AddRange(new GrapeCity.Win.Editors.Fields.DateField[] {
        DateYearField3,
        field5,
        DateMonthField3,
        field6,
        DateDayField3});
            this.dtBase.AlternateText.DisplayNull.ForeColor = System.Drawing.SystemColors.WindowText;
            this.dtBase.AlternateText.DisplayNull.Text = " ";
            this.dtBase.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.dtBase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dtBase.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.dtBase.DropDownCalendar.ShowToday = true;
            this.dtBase.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.System;
            this.dtBase.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.dtBase.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dtBase.Location = new System.Drawing.Point(72, 10);
            this.dtBase.MaxDate = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtBase.MaxValue = new System.DateTime(2099, 12, 31, 23, 59, 59, 0);
            this.dtBase.MinDate = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtBase.MinValue = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.dtBase.Name = "dtBase";
            this.dtBase.SideButtons.AddRange(new GrapeCity.Win.Editors.SideButtonBase[] {
        this.DropDownButton1});
            this.dtBase.Size = new System.Drawing.Size(160, 24);
            this.dtBase.TabIndex = 1;
            this.dtBase.Value = new System.DateTime(2020, 4, 10, 0, 0, 0, 0);
            // 
            // DropDownButton1
            // 
            this.DropDownButton1.ButtonWidth = 15;
            this.DropDownButton1.Name = "DropDownButton1";
            // 
            // btnPurchase
            // 
            this.btnPurchase.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnPurchase.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnPurchase.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnPurchase.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnPurchase.Location = new System.Drawing.Point(10, 46);
            this.btnPurchase.Name = "btnPurchase";
            this.btnPurchase.Size = new System.Drawing.Size(80, 40);
            this.btnPurchase.TabIndex = 5;
            this.btnPurchase.Text = "購入";
            this.btnPurchase.UseVisualStyleBackColor = false;
            // 
            // btnInOut
            // 
            this.btnInOut.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnInOut.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnInOut.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnInOut.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnInOut.Location = new System.Drawing.Point(96, 46);
            this.btnInOut.Name = "btnInOut";
            this.btnInOut.Size = new System.Drawing.Size(80, 40);
            this.btnInOut.TabIndex = 6;
            this.btnInOut.Text = "入出金";
            this.btnInOut.UseVisualStyleBackColor = false;
            // 
            // btnBalance
            // 
            this.btnBalance.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnBalance.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnBalance.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnBalance.Font = new System.Drawing.Font("Yu Gothic UI", 9F);
            this.btnBalance.Location = new System.Drawing.Point(182, 46);
            this.btnBalance.Name = "btnBalance";
            this.btnBalance.Size = new System.Drawing.Size(80, 40);
            this.btnBalance.TabIndex = 7;
            this.btnBalance.Text = "残高";
            this.btnBalance.UseVisualStyleBackColor = false;
            // 
            // sprBalance
            // 
            this.sprBalance.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
            this.sprBalance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sprBalance.BackColor = System.Drawing.Color.Transparent;
            this.sprBalance.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.sprBalance.ColumnSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprBalance.Font = new System.Drawing.Font("ＭＳ ゴシック", 12F);
            this.sprBalance.HorizontalScrollBarHeight = 15;
            this.sprBalance.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            this.sprBalance.Location = new System.Drawing.Point(8, 24);
            this.sprBalance.Name = "sprBalance";
            this.sprBalance.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;
            this.sprBalance.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
        this.sprBalance_Sheet1});
            this.sprBalance.Size = new System.Drawing.Size(625, 72);
            this.sprBalance.TabIndex = 1;
            this.sprBalance.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Never;
            // 
            // sprBalance_Sheet1
            // 
            this.sprBalance_Sheet1.Reset();
            this.sprBalance_Sheet1.SheetName = "Sheet1";
            this.sprBalance_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.sprBalance_Sheet1.ColumnCount = 1;
            this.sprBalance_Sheet1.RowCount = 1;
            this.sprBalance_Sheet1.Cells.Get(0, 0).Border = LineBorder1;
            this.sprBalance_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sprBalance_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprBalance_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.sprBalance_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprBalance_Sheet1.ColumnHeader.Cells.Get(0, 0).Border = LineBorder2;
            TextCellType8.StringTrim = System.Drawing.StringTrimming.EllipsisCharacter;
            this.sprBalance_Sheet1.ColumnHeader.Cells.Get(0, 0).CellType = TextCellType8;
            this.sprBalance_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "金額";
            this.sprBalance_Sheet1.ColumnHeader.Cells.Get(0, 0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Bottom;
            this.sprBalance_Sheet1.ColumnHeader.Cells.Get(0, 0).VisualStyles = FarPoint.Win.VisualStyles.On;
            this.sprBalance_Sheet1.Columns.Get(0).CanFocus = false;
            NumberCellType11.DecimalPlaces = 0;
            NumberCellType11.MinimumValue = 0;
            NumberCellType11.ShowSeparator = true;
            this.sprBalance_Sheet1.Columns.Get(0).CellType = NumberCellType11;
            this.sprBalance_Sheet1.Columns.Get(0).Label = "金額";
            this.sprBalance_Sheet1.Columns.Get(0).Locked = true;
            this.sprBalance_Sheet1.Columns.Get(0).Tag = "金額";
            this.sprBalance_Sheet1.Columns.Get(0).VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Bottom;
            this.sprBalance_Sheet1.Columns.Get(0).Width = 80F;
            this.sprBalance_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sprBalance_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprBalance_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.sprBalance_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprBalance_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
            this.sprBalance_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.sprBalance_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.sprBalance_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Top;
            this.sprBalance_Sheet1.GrayAreaBackColor = System.Drawing.Color.Transparent;
            this.sprBalance_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.sprBalance_Sheet1.RowHeader.Columns.Get(0).Width = 40F;
            this.sprBalance_Sheet1.RowHeader.Visible = false;
            this.sprBalance_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // lblTitleInfo04
            // 
            this.lblTitleInfo04.AutoEllipsis = true;
            this.lblTitleInfo04.BackColor = System.Drawing.Color.Transparent;
            this.lblTitleInfo04.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitleInfo04.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitleInfo04.Location = new System.Drawing.Point(4, 4);
            this.lblTitleInfo04.Name = "lblTitleInfo04";
            this.lblTitleInfo04.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lblTitleInfo04.Size = new System.Drawing.Size(535, 24);
            this.lblTitleInfo04.TabIndex = 0;
            this.lblTitleInfo04.Text = "基準日時点の残高です。支払方法設定の「残高管理」で、表示項目を設定できます。";
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnUp.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnUp.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnUp.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnUp.Location = new System.Drawing.Point(978, 316);
            this.btnUp.Margin = new System.Windows.Forms.Padding(0);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(24, 32);
            this.btnUp.TabIndex = 6;
            this.btnUp.TabStop = false;
            this.btnUp.Text = "▲";
            this.btnUp.UseVisualStyleBackColor = false;
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.BackColor = System.Drawing.Color.WhiteSmoke;
            this.btnDown.DisabledForeColor = System.Drawing.Color.LightGray;
            this.btnDown.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
            this.btnDown.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F);
            this.btnDown.Location = new System.Drawing.Point(978, 354);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(24, 32);
            this.btnDown.TabIndex = 7;
            this.btnDown.TabStop = false;
            this.btnDown.Text = "▼";
            this.btnDown.UseVisualStyleBackColor = false;
            // 
            // msMain
            // 
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuFile,
            this.tsMenuNew,
            this.tsMenuList,
            this.tsMenuSetting});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.msMain.Size = new System.Drawing.Size(1004, 24);
            this.msMain.TabIndex = 0;
            this.msMain.Text = "MenuStrip1";
            // 
            // tsMenuFile
            // 
            this.tsMenuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemExcel,
            this.tsMenuItemOutputImage,
            this.ToolStripSeparator3,
            this.tsMenuItemOpenPhoto,
            this.tsMenuItemDeleteSetting,
            this.tsMenuItemBackup,
            this.tsMenuItemAllDelete,
            this.ToolStripSeparator1,
            this.tsMenuItemVersion,
            this.tsMenuItemClose});
            this.tsMenuFile.Name = "tsMenuFile";
            this.tsMenuFile.Size = new System.Drawing.Size(67, 20);
            this.tsMenuFile.Text = "ファイル(&F)";
            // 
            // tsMenuItemExcel
            // 
            this.tsMenuItemExcel.Name = "tsMenuItemExcel";
            this.tsMenuItemExcel.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemExcel.Text = "Excel出力(&E)";
            // 
            // tsMenuItemOutputImage
            // 
            this.tsMenuItemOutputImage.Name = "tsMenuItemOutputImage";
            this.tsMenuItemOutputImage.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemOutputImage.Text = "画像出力";
            // 
            // ToolStripSeparator3
            // 
            this.ToolStripSeparator3.Name = "ToolStripSeparator3";
            this.ToolStripSeparator3.Size = new System.Drawing.Size(204, 6);
            // 
            // tsMenuItemOpenPhoto
            // 
            this.tsMenuItemOpenPhoto.Name = "tsMenuItemOpenPhoto";
            this.tsMenuItemOpenPhoto.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemOpenPhoto.Text = "画像フォルダを開く(&O)";
            // 
            // tsMenuItemDeleteSetting
            // 
            this.tsMenuItemDeleteSetting.Name = "tsMenuItemDeleteSetting";
            this.tsMenuItemDeleteSetting.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemDeleteSetting.Text = "設定削除";
            // 
            // tsMenuItemBackup
            // 
            this.tsMenuItemBackup.Name = "tsMenuItemBackup";
            this.tsMenuItemBackup.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemBackup.Text = "データのバックアップ/復元(&B)";
            // 
            // tsMenuItemAllDelete
            // 
            this.tsMenuItemAllDelete.Name = "tsMenuItemAllDelete";
            this.tsMenuItemAllDelete.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemAllDelete.Text = "データのリセット";
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(204, 6);
            // 
            // tsMenuItemVersion
            // 
            this.tsMenuItemVersion.Name = "tsMenuItemVersion";
            this.tsMenuItemVersion.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemVersion.Text = "バージョン情報(&V)";
            // 
            // tsMenuItemClose
            // 
            this.tsMenuItemClose.Name = "tsMenuItemClose";
            this.tsMenuItemClose.Size = new System.Drawing.Size(207, 22);
            this.tsMenuItemClose.Text = "終了(&X)";
            // 
            // tsMenuNew
            // 
            this.tsMenuNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemNewPurchase,
            this.tsMenuItemNewInOut,
            this.tsMenuItemNewBalance,
            this.ToolStripSeparator2,
            this.tsMenuItemNewCharge});
            this.tsMenuNew.Name = "tsMenuNew";
            this.tsMenuNew.Size = new System.Drawing.Size(60, 20);
            this.tsMenuNew.Text = "新規(&N)";
            // 
            // tsMenuItemNewPurchase
            // 
            this.tsMenuItemNewPurchase.Name = "tsMenuItemNewPurchase";
            this.tsMenuItemNewPurchase.Size = new System.Drawing.Size(124, 22);
            this.tsMenuItemNewPurchase.Text = "購入(&P)";
            // 
            // tsMenuItemNewInOut
            // 
            this.tsMenuItemNewInOut.Name = "tsMenuItemNewInOut";
            this.tsMenuItemNewInOut.Size = new System.Drawing.Size(124, 22);
            this.tsMenuItemNewInOut.Text = "入出金(&I)";
            // 
            // tsMenuItemNewBalance
            // 
            this.tsMenuItemNewBalance.Name = "tsMenuItemNewBalance";
            this.tsMenuItemNewBalance.Size = new System.Drawing.Size(124, 22);
            this.tsMenuItemNewBalance.Text = "残高(&B)";
            // 
            // ToolStripSeparator2
            // 
            this.ToolStripSeparator2.Name = "ToolStripSeparator2";
            this.ToolStripSeparator2.Size = new System.Drawing.Size(121, 6);
            // 
            // tsMenuItemNewCharge
            // 
            this.tsMenuItemNewCharge.Name = "tsMenuItemNewCharge";
            this.tsMenuItemNewCharge.Size = new System.Drawing.Size(124, 22);
            this.tsMenuItemNewCharge.Text = "チャージ(&C)";
            // 
            // tsMenuList
            // 
            this.tsMenuList.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemListProduct,
            this.tsMenuItemListPayment,
            this.ToolStripSeparator4,
            this.tsMenuItemAggregate});
            this.tsMenuList.Name = "tsMenuList";
            this.tsMenuList.Size = new System.Drawing.Size(57, 20);
            this.tsMenuList.Text = "一覧(&L)";
            // 
            // tsMenuItemListProduct
            // 
            this.tsMenuItemListProduct.Name = "tsMenuItemListProduct";
            this.tsMenuItemListProduct.Size = new System.Drawing.Size(139, 22);
            this.tsMenuItemListProduct.Text = "商品一覧(&P)";
            // 
            // tsMenuItemListPayment
            // 
            this.tsMenuItemListPayment.Name = "tsMenuItemListPayment";
            this.tsMenuItemListPayment.Size = new System.Drawing.Size(139, 22);
            this.tsMenuItemListPayment.Text = "支払一覧(&O)";
            // 
            // ToolStripSeparator4
            // 
            this.ToolStripSeparator4.Name = "ToolStripSeparator4";
            this.ToolStripSeparator4.Size = new System.Drawing.Size(136, 6);
            // 
            // tsMenuItemAggregate
            // 
            this.tsMenuItemAggregate.Name = "tsMenuItemAggregate";
            this.tsMenuItemAggregate.Size = new System.Drawing.Size(139, 22);
            this.tsMenuItemAggregate.Text = "集計(&S)";
            // 
            // tsMenuSetting
            // 
            this.tsMenuSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMenuItemMstShop,
            this.tsMenuItemMstBunrui,
            this.tsMenuItemMstPayment,
            this.tsMenuItemMstCharge});
            this.tsMenuSetting.Name = "tsMenuSetting";
            this.tsMenuSetting.Size = new System.Drawing.Size(57, 20);
            this.tsMenuSetting.Text = "設定(&S)";
            // 
            // tsMenuItemMstShop
            // 
            this.tsMenuItemMstShop.Name = "tsMenuItemMstShop";
            this.tsMenuItemMstShop.Size = new System.Drawing.Size(146, 22);
            this.tsMenuItemMstShop.Text = "購入先設定";
            // 
            // tsMenuItemMstBunrui
            // 
            this.tsMenuItemMstBunrui.Name = "tsMenuItemMstBunrui";
            this.tsMenuItemMstBunrui.Size = new System.Drawing.Size(146, 22);
            this.tsMenuItemMstBunrui.Text = "分類設定";
            // 
            // tsMenuItemMstPayment
            // 
            this.tsMenuItemMstPayment.Name = "tsMenuItemMstPayment";
            this.tsMenuItemMstPayment.Size = new System.Drawing.Size(146, 22);
            this.tsMenuItemMstPayment.Text = "支払方法設定";
            // 
            // tsMenuItemMstCharge
            // 
            this.tsMenuItemMstCharge.Name = "tsMenuItemMstCharge";
            this.tsMenuItemMstCharge.Size = new System.Drawing.Size(146, 22);
            this.tsMenuItemMstCharge.Text = "チャージ設定";
            // 
            // pnlBalance
            // 
            this.pnlBalance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBalance.BackColor = System.Drawing.Color.Honeydew;
            this.pnlBalance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBalance.Controls.Add(this.sprBalance);
            this.pnlBalance.Controls.Add(this.lblTitleInfo04);
            this.pnlBalance.Location = new System.Drawing.Point(362, 52);
            this.pnlBalance.Name = "pnlBalance";
            this.pnlBalance.Size = new System.Drawing.Size(640, 102);
            this.pnlBalance.TabIndex = 3;
            // 
            // tsMain
            // 
            this.tsMain.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButtonProduct,
            this.tsButtonPayment,
            this.tsButtonAggregate,
            this.ToolStripSeparator5,
            this.tsButtonEdit,
            this.tsButtonDelete,
            this.ToolStripSeparator6,
            this.tsButtonClose,
            this.tsLabelImageCount,
            this.ToolStripSeparator7,
            this.tsLabelCount});
            this.tsMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.Padding = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.tsMain.Size = new System.Drawing.Size(1004, 25);
            this.tsMain.TabIndex = 1;
            // 
            // tsButtonProduct
            // 
            this.tsButtonProduct.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonProduct.Image = global::AccountManager.My.Resources.Resources.Icon_Product;
            this.tsButtonProduct.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonProduct.Name = "tsButtonProduct";
            this.tsButtonProduct.Size = new System.Drawing.Size(71, 22);
            this.tsButtonProduct.Text = "商品一覧";
            this.tsButtonProduct.ToolTipText = "商品一覧";
            // 
            // tsButtonPayment
            // 
            this.tsButtonPayment.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonPayment.Image = global::AccountManager.My.Resources.Resources.Icon_Payment;
            this.tsButtonPayment.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonPayment.Name = "tsButtonPayment";
            this.tsButtonPayment.Size = new System.Drawing.Size(71, 22);
            this.tsButtonPayment.Text = "支払一覧";
            this.tsButtonPayment.ToolTipText = "支払一覧";
            // 
            // tsButtonAggregate
            // 
            this.tsButtonAggregate.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonAggregate.Image = global::AccountManager.My.Resources.Resources.Icon_Aggregate;
            this.tsButtonAggregate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonAggregate.Name = "tsButtonAggregate";
            this.tsButtonAggregate.Size = new System.Drawing.Size(49, 22);
            this.tsButtonAggregate.Text = "集計";
            this.tsButtonAggregate.ToolTipText = "集計";
            // 
            // ToolStripSeparator5
            // 
            this.ToolStripSeparator5.Name = "ToolStripSeparator5";
            this.ToolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // tsButtonEdit
            // 
            this.tsButtonEdit.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonEdit.Image = global::AccountManager.My.Resources.Resources.Icon_Edit;
            this.tsButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonEdit.Name = "tsButtonEdit";
            this.tsButtonEdit.Size = new System.Drawing.Size(49, 22);
            this.tsButtonEdit.Text = "編集";
            this.tsButtonEdit.ToolTipText = "編集";
            // 
            // tsButtonDelete
            // 
            this.tsButtonDelete.Font = new System.Drawing.Font("Yu Gothic UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsButtonDelete.Image = global::AccountManager.My.Resources.Resources.Icon_Delete;
            this.tsButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonDelete.Name = "tsButtonDelete";
            this.tsButtonDelete.Size = new System.Drawing.Size(49, 22);
            this.tsButtonDelete.Text = "削除";
            this.tsButtonDelete.ToolTipText = "削除";
            // 
            // ToolStripSeparator6
            // 
            this.ToolStripSeparator6.Name = "ToolStripSeparator6";
            this.ToolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // tsButtonClose
            // 
            this.tsButtonClose.Image = global::AccountManager.My.Resources.Resources.Icon_Close;
            this.tsButtonClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonClose.Name = "tsButtonClose";
            this.tsButtonClose.Size = new System.Drawing.Size(49, 22);
            this.tsButtonClose.Text = "終了";
            // 
            // tsLabelImageCount
            // 
            this.tsLabelImageCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsLabelImageCount.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsLabelImageCount.Name = "tsLabelImageCount";
            this.tsLabelImageCount.Size = new System.Drawing.Size(56, 22);
            this.tsLabelImageCount.Text = "99999件";
            // 
            // ToolStripSeparator7
            // 
            this.ToolStripSeparator7.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ToolStripSeparator7.Name = "ToolStripSeparator7";
            this.ToolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsLabelCount
            // 
            this.tsLabelCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsLabelCount.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.tsLabelCount.Name = "tsLabelCount";
            this.tsLabelCount.Size = new System.Drawing.Size(56, 22);
            this.tsLabelCount.Text = "99999件";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1004, 561);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.pnlBalance);
            this.Controls.Add(this.msMain);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.pnlBase);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.sprMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1020, 600);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "マメに家計簿";
            ((System.ComponentModel.ISupportInitialize)(this.sprMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprMain_Sheet1)).EndInit();
            this.pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboImageCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtAll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentMethod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboPaymentDetail)).EndInit();
            this.pnlRemarks.ResumeLayout(false);
            this.pnlRemarks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemarks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShopDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShop)).EndInit();
            this.pnlPeriod.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtDateFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtDateTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboShubetsu)).EndInit();
            this.pnlDate.ResumeLayout(false);
            this.pnlBase.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtBase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprBalance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sprBalance_Sheet1)).EndInit();
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.pnlBalance.ResumeLayout(false);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
	
}
