namespace AccountManager
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmInputInOut : global::AccountManager.BaseForm
	{
		private global::System.ComponentModel.IContainer components;
		private global::System.Windows.Forms.Panel _pnlHeader;
		private global::GrapeCity.Win.Editors.GcComboBox _cboPaymentDetail;
		private global::GrapeCity.Win.Editors.DropDownButton _DropDownButton4;
		private global::GrapeCity.Win.Editors.GcComboBox _cboPaymentMethod;
		private global::GrapeCity.Win.Editors.DropDownButton _DropDownButton3;
		private global::System.Windows.Forms.Label _lblTitleRemarks;
		private global::GrapeCity.Win.Editors.GcDate _dtDate;
		private global::GrapeCity.Win.Editors.DropDownButton _DropDownButton2;
		private global::System.Windows.Forms.Label _lblTitleDate;
		private global::GrapeCity.Win.Editors.GcTextBox _txtRemarks;
		private global::System.Windows.Forms.Panel _pnlPayment;
		private global::System.Windows.Forms.Label _lblSum;
		private global::GrapeCity.Win.Editors.GcTextBox _txtAmountRemarks;
		private global::System.Windows.Forms.Label _lblTitleSum;
		private global::System.Windows.Forms.Label _lblTitlePaymentMethod;
		private global::System.Windows.Forms.Label _lblTitleAmountRemarks;
		private global::System.Windows.Forms.Label _lblTitleAmount;
		private global::System.Windows.Forms.Label _lblTitle02;
		private global::GrapeCity.Win.Buttons.GcButton _btnClearAmount;
		private global::GrapeCity.Win.Editors.GcNumber _numAmount;
		private global::System.Windows.Forms.Panel _pnlKubun;
		private global::GrapeCity.Win.Buttons.GcRadioButton _rbKubunOut;
		private global::GrapeCity.Win.Buttons.GcRadioButton _rbKubunIn;
		private global::FarPoint.Win.Spread.RalraNo _sprAmount;
		private global::FarPoint.Win.Spread.SheetView _sprAmount_Sheet1;
		private global::System.Windows.Forms.Label _lblTitleKubun;
		private global::System.Windows.Forms.Label _lblTitleDescription;
		private global::GrapeCity.Win.Buttons.GcButton _btnDeleteAmount;
		private global::GrapeCity.Win.Containers.GcTabControl _tabImage;
		private global::GrapeCity.Win.Containers.GcTabPage _画像01;
		private global::System.Windows.Forms.PictureBox _pbImage01;
		private global::GrapeCity.Win.Containers.GcTabPage _画像02;
		private global::System.Windows.Forms.PictureBox _pbImage02;
		private global::GrapeCity.Win.Containers.GcTabPage _画像03;
		private global::System.Windows.Forms.PictureBox _pbImage03;
		private global::GrapeCity.Win.Containers.GcTabPage _画像04;
		private global::System.Windows.Forms.PictureBox _pbImage04;
		private global::GrapeCity.Win.Containers.GcTabPage _画像05;
		private global::System.Windows.Forms.PictureBox _pbImage05;
		private global::GrapeCity.Win.Containers.GcTabPage _画像06;
		private global::System.Windows.Forms.PictureBox _pbImage06;
		private global::GrapeCity.Win.Containers.GcTabPage _画像07;
		private global::System.Windows.Forms.PictureBox _pbImage07;
		private global::GrapeCity.Win.Containers.GcTabPage _画像08;
		private global::System.Windows.Forms.PictureBox _pbImage08;
		private global::GrapeCity.Win.Buttons.GcButton _btnImageClear;
		private global::GrapeCity.Win.Buttons.GcButton _btnImageSelect;
		private global::GrapeCity.Win.Editors.GcComboBox _cboShopDetail;
		private global::GrapeCity.Win.Editors.DropDownButton _DropDownButton9;
		private global::GrapeCity.Win.Editors.GcComboBox _cboShop;
		private global::GrapeCity.Win.Editors.DropDownButton _DropDownButton1;
		private global::System.Windows.Forms.SplitContainer _SplitContainer1;
		private global::GrapeCity.Win.Buttons.GcButton _btnEditAmount;
		private global::GrapeCity.Win.Buttons.GcButton _btnImageKaiten;
		private global::System.Windows.Forms.Label _lblTitleInfo04;
		private global::GrapeCity.Win.Buttons.GcButton _btnImageDisp;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuFile;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemSave;
		private global::System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemVersion;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemClose;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuEdit;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemClearImage;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuSetting;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstShop;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstBunrui;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstPayment;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstCharge;
		private global::System.Windows.Forms.MenuStrip _msMain;
		private global::System.Windows.Forms.ToolStripMenuItem _tsMenuItemCopySave;
		private global::System.Windows.Forms.ToolStrip _tsMain;
		private global::System.Windows.Forms.ToolStripButton _tsButtonSave;
		private global::System.Windows.Forms.ToolStripButton _tsButtonCopySave;
		private global::System.Windows.Forms.ToolStripButton _tsButtonClose;
		private global::System.Windows.Forms.Label _lblTitleInfo01;
		private global::System.Windows.Forms.Label _lblTitleInfo02;
		private global::GrapeCity.Win.Buttons.GcButton _btnAddAmount;
		private global::System.Windows.Forms.ToolStripSeparator _ToolStripSeparator2;
		private global::GrapeCity.Win.Buttons.GcButton _btnDown;
		private global::GrapeCity.Win.Buttons.GcButton _btnUp;

		private global::System.Windows.Forms.PictureBox[] PictureMain;

		public frmInputInOut()
		{
			this.Load += new global::System.EventHandler(Form_Load);
			this.KeyDown += new global::System.Windows.Forms.KeyEventHandler(Form_KeyDown);
			this.Closing += new global::System.ComponentModel.CancelEventHandler(Form_Closing);
			HeaderDate = "";
			HeaderNo = 0;
			BaseDate = default(global::System.DateTime?);
			SumAmount = 0;
			SaveFlag = false;
			InitializeComponent();
		}

		//Form は Dispose をオーバーライドしてコンポーネント一覧を消去します。
		[global::System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && this.components != null)
				{
					this.components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

	}
}
