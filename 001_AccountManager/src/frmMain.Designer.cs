namespace AccountManager
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmMain : BaseForm
	{
		//フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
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

		private FarPoint.Win.Spread.RalraNo _sprMain;
		private FarPoint.Win.Spread.SheetView _sprMain_Sheet1;
		private System.Windows.Forms.Label _lblTitleDate;
		private System.Windows.Forms.Panel _pnlSearch;
		private GrapeCity.Win.Buttons.GcButton _btnSearch;
		private System.Windows.Forms.Panel _pnlDate;
		private GrapeCity.Win.Buttons.GcButton _btnDateToday;
		private GrapeCity.Win.Buttons.GcButton _btnDatePeriod;
		private GrapeCity.Win.Buttons.GcButton _btnDateAllPeriod;
		private GrapeCity.Win.Buttons.GcButton _btnDateThisMonth;
		private System.Windows.Forms.Panel _pnlBase;
		private GrapeCity.Win.Buttons.GcButton _btnPurchase;
		private GrapeCity.Win.Buttons.GcButton _btnInOut;
		private GrapeCity.Win.Editors.GcComboBox _cboShubetsu;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton3;
		private System.Windows.Forms.Label _lblTitleShubetsu;
		private GrapeCity.Win.Buttons.GcButton _btnBalance;
		private GrapeCity.Win.Editors.GcDate _dtBase;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton1;
		private System.Windows.Forms.Label _lblTitleBaseDate;
		private GrapeCity.Win.Buttons.GcButton _btnUp;
		private GrapeCity.Win.Buttons.GcButton _btnDown;
		private FarPoint.Win.Spread.RalraNo _sprBalance;
		private FarPoint.Win.Spread.SheetView _sprBalance_Sheet1;
		private System.Windows.Forms.MenuStrip _msMain;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuFile;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemClose;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemDeleteSetting;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemOpenPhoto;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuSetting;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstShop;
		private GrapeCity.Win.Buttons.GcButton _btnDateThisYear;
		private System.Windows.Forms.Panel _pnlPeriod;
		private GrapeCity.Win.Editors.GcDate _dtDateFrom;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton4;
		private GrapeCity.Win.Editors.GcDate _dtDateTo;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton7;
		private System.Windows.Forms.Label _lblTitle01;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstBunrui;
        private GrapeCity.Win.Buttons.GcButton _btnCharge;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstCharge;
        private GrapeCity.Win.Editors.GcComboBox _cboShopDetail;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton9;
		private GrapeCity.Win.Editors.GcComboBox _cboShop;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton2;
		private System.Windows.Forms.Label _lblTitleShop;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemVersion;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstPayment;
		private System.Windows.Forms.Label _lblTitleInfo04;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuNew;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemNewPurchase;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemNewInOut;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemNewBalance;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemNewCharge;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemBackup;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemAllDelete;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemExcel;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuList;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemListProduct;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemListPayment;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemAggregate;
		private System.Windows.Forms.Panel _pnlBalance;
		private GrapeCity.Win.Buttons.GcButton _btnDayNext;
		private GrapeCity.Win.Buttons.GcButton _btnDayPrev;
		private GrapeCity.Win.Editors.GcTextBox _txtRemarks;
		private System.Windows.Forms.Label _lblTitleRemarks;
		private System.Windows.Forms.Panel _pnlRemarks;
		private GrapeCity.Win.Buttons.GcCheckBox _chkRemarks;
		private GrapeCity.Win.Buttons.GcButton _btnClear;
		private System.Windows.Forms.Label _lblTitlePaymentMethod;
		private GrapeCity.Win.Editors.GcComboBox _cboPaymentMethod;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton5;
		private GrapeCity.Win.Editors.GcComboBox _cboPaymentDetail;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton6;
		private System.Windows.Forms.ToolStrip _tsMain;
		private System.Windows.Forms.ToolStripButton _tsButtonClose;
		private System.Windows.Forms.ToolStripButton _tsButtonProduct;
		private System.Windows.Forms.ToolStripButton _tsButtonPayment;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator5;
		private System.Windows.Forms.ToolStripButton _tsButtonAggregate;
		private System.Windows.Forms.Label _lblTitleInfo01;
		private System.Windows.Forms.ToolStripButton _tsButtonEdit;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator6;
		private System.Windows.Forms.ToolStripButton _tsButtonDelete;
		private GrapeCity.Win.Buttons.GcButton _btnToday;
		private GrapeCity.Win.Buttons.GcButton _btnDateLast30;
		private GrapeCity.Win.Editors.GcTextBox _txtAll;
		private System.Windows.Forms.Label _lblTitleAll;
		private GrapeCity.Win.Editors.GcComboBox _cboImageCondition;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton8;
		private System.Windows.Forms.Label _lblTitleImage;
		private System.Windows.Forms.ToolStripLabel _tsLabelCount;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemOutputImage;
		private System.Windows.Forms.ToolStripLabel _tsLabelImageCount;

        private Def.日付範囲 SearchDateIndex;

        private int BalanceColumnCount;

        public frmMain()
		{
			Load += Form_Load;
			Closing += Form_Closing;
			KeyDown += Form_KeyDown;
			Resize += Form_Resize;
			this.PaymentMethodCode = new int[0];
			this.PaymentDetailCode = new int[0];
			this.DateFrom = null;
			this.DateTo = null;
			this.SearchDateIndex = Def.日付範囲.当月;
			this.BalanceColumnCount = 1;
			//This 呼び出しは、Windows フォーム デザイナーで必要です。
			InitializeComponent();
		}
	}
}
