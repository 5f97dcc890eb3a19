/*
 * Declares the controls of a purchase entry form and the state that goes with it. There is a shop
 * and date header, two spreadsheet grids with their entry fields and buttons, a tabbed set of
 * picture boxes, menus, a context menu and a toolbar. The constructor hooks the form's Load,
 * KeyDown and Closing events, resets the header, sum and save-flag state, and then builds every
 * control through InitializeComponent. Dispose releases the designer's component container before
 * handing off to the base form.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using ControlLib;
using GrapeCity.Win.Editors;
using FarPoint.Win.Spread;
using AppLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using GrapeCity.Win.Containers;

namespace AccountManager
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmInputPurchase : BaseForm
	{
		//Windows フォーム デザイナで必要です。
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Each underscore-prefixed field is a control created and placed by InitializeComponent,
		/// so each one stays null until that call has run in the constructor.
		/// </summary>
		private System.Windows.Forms.Label _lblTitleDate;
		private System.Windows.Forms.Panel _pnlHeader;
		private System.Windows.Forms.Label _lblTitleShop;
		private GrapeCity.Win.Editors.GcComboBox _cboShop;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton1;
		private GrapeCity.Win.Editors.GcDate _dtDate;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton2;
		/// <summary>
		/// The grid control is declared as the type RalraNo, and its SheetView is held in a
		/// separate field so that code can reach the sheet directly.
		/// </summary>
		private FarPoint.Win.Spread.RalraNo _sprDetail;
		private FarPoint.Win.Spread.SheetView _sprDetail_Sheet1;
		private GrapeCity.Win.Buttons.GcButton _btnAddDetail;
		private System.Windows.Forms.Label _lblTitleHinmei;
		private GrapeCity.Win.Buttons.GcButton _btnClearDetail;
		/// <summary>
		/// GcNumber editors take only numeric input, which keeps unit price, amount and quantity
		/// from holding free text.
		/// </summary>
		private GrapeCity.Win.Editors.GcNumber _numUnitPrice;
		private System.Windows.Forms.Label _lblTitleUnitPrice;
		private GrapeCity.Win.Editors.GcNumber _numAmount;
		private System.Windows.Forms.Label _lblTitleAmount;
		private GrapeCity.Win.Editors.GcNumber _numQuantity;
		private System.Windows.Forms.Label _lblTitleQuantity;
		private System.Windows.Forms.Panel _pnlDetail;
		/// <summary>
		/// These fields make up the payment entry group: an amount, tax choices, a method and
		/// detail combo pair, a shop detail combo, a tax-in number, and add, clear, edit, delete
		/// and move buttons for the second grid.
		/// </summary>
		private GrapeCity.Win.Editors.GcNumber _numAmountPayment;
		private System.Windows.Forms.Label _lblTitleAmountPayment;
		private System.Windows.Forms.Label _lblTitleTax;
		private GrapeCity.Win.Editors.GcComboBox _cboTax;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton4;
		private GrapeCity.Win.Editors.GcComboBox _cboPaymentMethod;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton5;
		private GrapeCity.Win.Editors.GcComboBox _cboPaymentDetail;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton6;
		private System.Windows.Forms.Label _lblTitlePaymentMethod;
		private System.Windows.Forms.Label _lblTitle01;
		private GrapeCity.Win.Editors.GcComboBox _cboShopDetail;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton9;
		private System.Windows.Forms.Label _lblTitlePointRemarks;
		private GrapeCity.Win.Editors.GcNumber _numTaxIn;
		private System.Windows.Forms.Label _lblTitleTaxIn;
		private GrapeCity.Win.Buttons.GcButton _btnAddPayment;
		private FarPoint.Win.Spread.RalraNo _sprPayment;
		private FarPoint.Win.Spread.SheetView _sprPayment_Sheet1;
		private GrapeCity.Win.Buttons.GcButton _btnClearPayment;
		/// <summary>
		/// These labels show the totals for the two grids; they are separate from the SumDetail and
		/// SumPayment values that the constructor zeroes.
		/// </summary>
		private System.Windows.Forms.Label _lblTitleSumDetail;
		private System.Windows.Forms.Label _lblSumDetail;
		private System.Windows.Forms.Label _lblSumPayment;
		private System.Windows.Forms.Label _lblTitleSumPayment;
		private System.Windows.Forms.Label _lblTitleDetailRemarks;
		private GrapeCity.Win.Editors.GcTextBox _txtDetailRemarks;
		private GrapeCity.Win.Editors.GcTextBox _txtPaymentRemarks;
		private System.Windows.Forms.Label _lblTitlePaymentRemarks;
		private System.Windows.Forms.Label _lblTitle02;
		private System.Windows.Forms.Label _lblTitle03;
		private System.Windows.Forms.Panel _pnlPayment;
		private GrapeCity.Win.Editors.GcComboBox _cboDaiBunrui;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton7;
		private GrapeCity.Win.Editors.GcComboBox _cboChuBunrui;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton8;
		private System.Windows.Forms.Label _lblTitleBunrui;
		private GrapeCity.Win.Buttons.GcButton _btnDeleteDetail;
		private System.Windows.Forms.Label _lblTitle04;
		private GrapeCity.Win.Editors.GcComboBox _cboShoBunrui;
		private GrapeCity.Win.Editors.DropDownButton _DropDownButton11;
		private GrapeCity.Win.Buttons.GcButton _btnEditDetail;
		private System.Windows.Forms.Panel _pnlSum;
		/// <summary>
		/// There are eight main picture boxes, _pbImage01 through _pbImage08, and eight tab pages
		/// _画像01 through _画像08, so each tab can carry one picture.
		/// </summary>
		private System.Windows.Forms.PictureBox _pbImage01;
		private GrapeCity.Win.Buttons.GcButton _btnImageSelect;
		private GrapeCity.Win.Buttons.GcButton _btnImageClear;
		private GrapeCity.Win.Containers.GcTabControl _tabImage;
		private GrapeCity.Win.Containers.GcTabPage _画像01;
		private GrapeCity.Win.Containers.GcTabPage _画像02;
		private GrapeCity.Win.Containers.GcTabPage _画像03;
		private GrapeCity.Win.Containers.GcTabPage _画像04;
		private GrapeCity.Win.Containers.GcTabPage _画像05;
		private GrapeCity.Win.Containers.GcTabPage _画像06;
		private GrapeCity.Win.Containers.GcTabPage _画像07;
		private GrapeCity.Win.Containers.GcTabPage _画像08;
		private System.Windows.Forms.PictureBox _pbImage02;
		private System.Windows.Forms.PictureBox _pbImage03;
		private System.Windows.Forms.PictureBox _pbImage04;
		private System.Windows.Forms.PictureBox _pbImage05;
		private System.Windows.Forms.PictureBox _pbImage06;
		private System.Windows.Forms.PictureBox _pbImage07;
		private System.Windows.Forms.PictureBox _pbImage08;
		/// <summary>
		/// The menu strip groups file, edit and setting items; the setting items open the shop,
		/// bunrui, payment and charge entries.
		/// </summary>
		private System.Windows.Forms.MenuStrip _msMain;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuFile;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemClose;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuEdit;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemClearImage;
		private System.Windows.Forms.SplitContainer _SplitContainer1;
		private GrapeCity.Win.Buttons.GcButton _btnEditPayment;
		private GrapeCity.Win.Buttons.GcButton _btnDeletePayment;
		private GrapeCity.Win.Editors.GcTextBox _txtHinmei;
		private GrapeCity.Win.Buttons.GcButton _btnImageKaiten;
		private System.Windows.Forms.Label _lblTitleInfo04;
		private GrapeCity.Win.Buttons.GcButton _btnDownDetail;
		private GrapeCity.Win.Buttons.GcButton _btnUpDetail;
		private GrapeCity.Win.Buttons.GcButton _btnDownPayment;
		private GrapeCity.Win.Buttons.GcButton _btnUpPayment;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuSetting;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstShop;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstBunrui;
		private GrapeCity.Win.Editors.GcTextBox _txtRemarks;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstPayment;
		private System.Windows.Forms.Label _lblTitleInfo05;
		private System.Windows.Forms.Label _lblTitleInfo06;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemVersion;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemMstCharge;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemSave;
		private System.Windows.Forms.ToolStripMenuItem _tsMenuItemCopySave;
		private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;
		private GrapeCity.Win.Buttons.GcButton _btnImageDisp;
		private System.Windows.Forms.Panel _pnlDetailImage;
		/// <summary>
		/// The ten detail picture boxes are named inconsistently: 01, 02, 03 and 09 carry an
		/// underscore prefix, while 04 to 08 and 10 do not.
		/// </summary>
		private System.Windows.Forms.PictureBox _pbImageDetail03;
		private System.Windows.Forms.PictureBox _pbImageDetail02;
		private System.Windows.Forms.PictureBox _pbImageDetail01;
		private System.Windows.Forms.PictureBox _pbImageDetail09;
		private System.Windows.Forms.PictureBox pbImageDetail08;
		private System.Windows.Forms.PictureBox pbImageDetail07;
		private System.Windows.Forms.PictureBox pbImageDetail06;
		private System.Windows.Forms.PictureBox pbImageDetail05;
		private System.Windows.Forms.PictureBox pbImageDetail04;
		private System.Windows.Forms.PictureBox pbImageDetail10;
		/// <summary>
		/// This context menu carries the select, clear, kaiten and disp items for a picture.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip cmImage;
		private System.Windows.Forms.ToolStripMenuItem tsSelect;
		private System.Windows.Forms.ToolStripMenuItem tsClear;
		private System.Windows.Forms.ToolStripMenuItem tsKaiten;
		private System.Windows.Forms.Label lblTitleInfo08;
		private System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		private System.Windows.Forms.Label lblTitleInfo09;
		private System.Windows.Forms.ToolStripMenuItem tsDisp;
		/// <summary>
		/// The toolbar repeats the save, copy-save and close actions found in the File menu.
		/// </summary>
		private System.Windows.Forms.ToolStrip tsMain;
		private System.Windows.Forms.ToolStripButton tsButtonSave;
		private System.Windows.Forms.ToolStripButton tsButtonCopySave;
		private System.Windows.Forms.ToolStripButton tsButtonClose;
		private System.Windows.Forms.Label lblTitleInfo01;
		private System.Windows.Forms.Label lblTitleInfo02;
		private System.Windows.Forms.Label lblTitleInfo03;
		private System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;

		/// <summary>
		/// These two arrays are not filled in the constructor, so they stay null until some code
		/// assigns them; indexing them before that throws.
		/// </summary>
		private System.Windows.Forms.PictureBox[] PictureMain;
		private System.Windows.Forms.PictureBox[] PictureDetail;
		/// <summary>
		/// Holds the picture box that an image action applies to; the constructor sets it to null
		/// so that no picture is selected at start.
		/// </summary>
		private System.Windows.Forms.PictureBox TargetPicture;
		/// <summary>
		/// SuggestHinmei holds strings and SuggestHinmeiCode holds the nested
		/// StrucSuggestHinmeiCode values; both stay null until assigned.
		/// </summary>
		private string[] SuggestHinmei;
		private frmInputPurchase.StrucSuggestHinmeiCode[] SuggestHinmeiCode;

		public frmInputPurchase()
		{
			// Attaching the handlers before InitializeComponent is harmless, because Load fires
			// only when the form is first shown, which is after construction has finished.
			this.Load += Form_Load;
			this.KeyDown += Form_KeyDown;
			this.Closing += Form_Closing;
			// Resets the header key, base date, both running sums and the save flag, so a new form
			// starts with no record loaded and nothing saved.
			HeaderDate = "";
			HeaderNo = 0;
			BaseDate = null;
			SumDetail = 0;
			SumPayment = 0;
			SaveFlag = false;
			TargetPicture = null;
			// Creates every control field and sets its properties; any code that touches a control
			// must run after this call.
			InitializeComponent();
		}

		//フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure base.Dispose still runs even if disposing the container
			// throws.
			try
			{
				// When disposing is false the call comes from the finalizer, where managed objects
				// must not be touched. The container can also be null if the designer never
				// created one.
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
	}
}
