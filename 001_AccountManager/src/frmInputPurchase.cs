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

		private System.Windows.Forms.Label lblTitleDate;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Label lblTitleShop;
		private GrapeCity.Win.Editors.GcComboBox cboShop;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton1;
		private GrapeCity.Win.Editors.GcDate dtDate;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton2;
		private FarPoint.Win.Spread.RalraNo sprDetail;
		private FarPoint.Win.Spread.SheetView sprDetail_Sheet1;
		private GrapeCity.Win.Buttons.GcButton btnAddDetail;
		private System.Windows.Forms.Label lblTitleHinmei;
		private GrapeCity.Win.Buttons.GcButton btnClearDetail;
		private GrapeCity.Win.Editors.GcNumber numUnitPrice;
		private System.Windows.Forms.Label lblTitleUnitPrice;
		private GrapeCity.Win.Editors.GcNumber numAmount;
		private System.Windows.Forms.Label lblTitleAmount;
		private GrapeCity.Win.Editors.GcNumber numQuantity;
		private System.Windows.Forms.Label lblTitleQuantity;
		private System.Windows.Forms.Panel pnlDetail;
		private GrapeCity.Win.Editors.GcNumber numAmountPayment;
		private System.Windows.Forms.Label lblTitleAmountPayment;
		private System.Windows.Forms.Label lblTitleTax;
		private GrapeCity.Win.Editors.GcComboBox cboTax;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton4;
		private GrapeCity.Win.Editors.GcComboBox cboPaymentMethod;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton5;
		private GrapeCity.Win.Editors.GcComboBox cboPaymentDetail;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton6;
		private System.Windows.Forms.Label lblTitlePaymentMethod;
		private System.Windows.Forms.Label lblTitle01;
		private GrapeCity.Win.Editors.GcComboBox cboShopDetail;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton9;
		private System.Windows.Forms.Label lblTitlePointRemarks;
		private GrapeCity.Win.Editors.GcNumber numTaxIn;
		private System.Windows.Forms.Label lblTitleTaxIn;
		private GrapeCity.Win.Buttons.GcButton btnAddPayment;
		private FarPoint.Win.Spread.RalraNo sprPayment;
		private FarPoint.Win.Spread.SheetView sprPayment_Sheet1;
		private GrapeCity.Win.Buttons.GcButton btnClearPayment;
		private System.Windows.Forms.Label lblTitleSumDetail;
		private System.Windows.Forms.Label lblSumDetail;
		private System.Windows.Forms.Label lblSumPayment;
		private System.Windows.Forms.Label lblTitleSumPayment;
		private System.Windows.Forms.Label lblTitleDetailRemarks;
		private GrapeCity.Win.Editors.GcTextBox txtDetailRemarks;
		private GrapeCity.Win.Editors.GcTextBox txtPaymentRemarks;
		private System.Windows.Forms.Label lblTitlePaymentRemarks;
		private System.Windows.Forms.Label lblTitle02;
		private System.Windows.Forms.Label lblTitle03;
		private System.Windows.Forms.Panel pnlPayment;
		private GrapeCity.Win.Editors.GcComboBox cboDaiBunrui;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton7;
		private GrapeCity.Win.Editors.GcComboBox cboChuBunrui;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton8;
		private System.Windows.Forms.Label lblTitleBunrui;
		private GrapeCity.Win.Buttons.GcButton btnDeleteDetail;
		private System.Windows.Forms.Label lblTitle04;
		private GrapeCity.Win.Editors.GcComboBox cboShoBunrui;
		private GrapeCity.Win.Editors.DropDownButton DropDownButton11;
		private GrapeCity.Win.Buttons.GcButton btnEditDetail;
		private System.Windows.Forms.Panel pnlSum;
		private System.Windows.Forms.PictureBox pbImage01;
		private GrapeCity.Win.Buttons.GcButton btnImageSelect;
		private GrapeCity.Win.Buttons.GcButton btnImageClear;
		/// <summary>
		/// The eight tab pages 画像01 to 画像08 each hold one of the eight main picture boxes.
		/// </summary>
		private GrapeCity.Win.Containers.GcTabControl tabImage;
		private GrapeCity.Win.Containers.GcTabPage 画像01;
		private GrapeCity.Win.Containers.GcTabPage 画像02;
		private GrapeCity.Win.Containers.GcTabPage 画像03;
		private GrapeCity.Win.Containers.GcTabPage 画像04;
		private GrapeCity.Win.Containers.GcTabPage 画像05;
		private GrapeCity.Win.Containers.GcTabPage 画像06;
		private GrapeCity.Win.Containers.GcTabPage 画像07;
		private GrapeCity.Win.Containers.GcTabPage 画像08;
		private System.Windows.Forms.PictureBox pbImage02;
		private System.Windows.Forms.PictureBox pbImage03;
		private System.Windows.Forms.PictureBox pbImage04;
		private System.Windows.Forms.PictureBox pbImage05;
		private System.Windows.Forms.PictureBox pbImage06;
		private System.Windows.Forms.PictureBox pbImage07;
		private System.Windows.Forms.PictureBox pbImage08;
		private System.Windows.Forms.MenuStrip msMain;
		private System.Windows.Forms.ToolStripMenuItem tsMenuFile;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemClose;
		private System.Windows.Forms.ToolStripMenuItem tsMenuEdit;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemClearImage;
		private System.Windows.Forms.SplitContainer SplitContainer1;
		private GrapeCity.Win.Buttons.GcButton btnEditPayment;
		private GrapeCity.Win.Buttons.GcButton btnDeletePayment;
		private GrapeCity.Win.Editors.GcTextBox txtHinmei;
		private GrapeCity.Win.Buttons.GcButton btnImageKaiten;
		private System.Windows.Forms.Label lblTitleInfo04;
		private GrapeCity.Win.Buttons.GcButton btnDownDetail;
		private GrapeCity.Win.Buttons.GcButton btnUpDetail;
		private GrapeCity.Win.Buttons.GcButton btnDownPayment;
		private GrapeCity.Win.Buttons.GcButton btnUpPayment;
		private System.Windows.Forms.ToolStripMenuItem tsMenuSetting;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemMstShop;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemMstBunrui;
		private GrapeCity.Win.Editors.GcTextBox txtRemarks;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemMstPayment;
		private System.Windows.Forms.Label lblTitleInfo05;
		private System.Windows.Forms.Label lblTitleInfo06;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemVersion;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemMstCharge;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemSave;
		private System.Windows.Forms.ToolStripMenuItem tsMenuItemCopySave;
		private System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
		private GrapeCity.Win.Buttons.GcButton btnImageDisp;
		private System.Windows.Forms.Panel pnlDetailImage;
		private System.Windows.Forms.PictureBox pbImageDetail03;
		private System.Windows.Forms.PictureBox pbImageDetail02;
		private System.Windows.Forms.PictureBox pbImageDetail01;
		private System.Windows.Forms.PictureBox pbImageDetail09;
		private System.Windows.Forms.PictureBox pbImageDetail08;
		private System.Windows.Forms.PictureBox pbImageDetail07;
		private System.Windows.Forms.PictureBox pbImageDetail06;
		private System.Windows.Forms.PictureBox pbImageDetail05;
		private System.Windows.Forms.PictureBox pbImageDetail04;
		private System.Windows.Forms.PictureBox pbImageDetail10;
		/// <summary>
		/// The shared image context menu offers select, clear, rotate and display, the same actions
		/// as the image buttons.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip cmImage;
		private System.Windows.Forms.ToolStripMenuItem tsSelect;
		private System.Windows.Forms.ToolStripMenuItem tsClear;
		private System.Windows.Forms.ToolStripMenuItem tsKaiten;
		private System.Windows.Forms.Label lblTitleInfo08;
		private System.Windows.Forms.ToolStripSeparator ToolStripSeparator2;
		private System.Windows.Forms.Label lblTitleInfo09;
		private System.Windows.Forms.ToolStripMenuItem tsDisp;
		private System.Windows.Forms.ToolStrip tsMain;
		private System.Windows.Forms.ToolStripButton tsButtonSave;
		private System.Windows.Forms.ToolStripButton tsButtonCopySave;
		private System.Windows.Forms.ToolStripButton tsButtonClose;
		private System.Windows.Forms.Label lblTitleInfo01;
		private System.Windows.Forms.Label lblTitleInfo02;
		private System.Windows.Forms.Label lblTitleInfo03;
		private System.Windows.Forms.ToolStripSeparator ToolStripSeparator3;

		/// <summary>
		/// The main image strip has eight picture boxes (pbImage01 to pbImage08), one on each of
		/// the eight image tab pages. Code that indexes this array must stay within that count.
		/// </summary>
		private System.Windows.Forms.PictureBox[] PictureMain;
		/// <summary>
		/// The detail image panel has ten picture boxes (pbImageDetail01 to pbImageDetail10). This
		/// count differs from the eight main boxes, so the two arrays cannot share an index range.
		/// </summary>
		private System.Windows.Forms.PictureBox[] PictureDetail;
		/// <summary>
		/// Holds the picture box the image actions apply to. It is null until one is chosen, so
		/// callers must check it before use.
		/// </summary>
		private System.Windows.Forms.PictureBox TargetPicture;
		/// <summary>
		/// Item name suggestions for the item name box.
		/// </summary>
		private string[] SuggestHinmei;
		/// <summary>
		/// Kept beside SuggestHinmei so each suggestion can be tied to its code.
		/// </summary>
		private frmInputPurchase.StrucSuggestHinmeiCode[] SuggestHinmeiCode;

		public frmInputPurchase()
		{
			// The Load, KeyDown and Closing handlers are attached before the designer builds the
			// controls, so they are wired exactly once for each form instance.
			this.Load += Form_Load;
			this.KeyDown += Form_KeyDown;
			this.Closing += Form_Closing;
			// These values are set before InitializeComponent runs, so anything the designer code
			// triggers already sees an empty header date, header number 0, no base date, both
			// totals at 0 and the save flag false.
			HeaderDate = "";
			HeaderNo = 0;
			BaseDate = null;
			SumDetail = 0;
			SumPayment = 0;
			// The flag starts false on every new form, so a new form begins as not saved.
			SaveFlag = false;
			TargetPicture = null;
			// InitializeComponent comes last. The handler hookups and default values above it must
			// stay in front of this call.
			InitializeComponent();
		}

		//フォームがコンポーネントの一覧をクリーンアップするために dispose をオーバーライドします。
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The components container can be null when the designer added no components that
				// need it, so it is only disposed when present and only on an explicit Dispose
				// call.
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				// Base disposal sits in finally so it still runs if disposing the component
				// container throws. Removing the try would leave base resources held after such a
				// failure.
				base.Dispose(disposing);
			}
		}
	}
}
