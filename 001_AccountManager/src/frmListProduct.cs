/*
 * Shows a searchable list of purchased items in a spreadsheet grid. The rows can be filtered by a
 * date range, shop and shop detail, a three-level category chain, item name, remarks, a free-text
 * box and an image condition. Form_Load builds the combo boxes, restores the saved date-range
 * choice and picker values, prepares the grid, and then replays the saved date button;
 * btnDate_Click sets SearchDateIndex, DateFrom and DateTo, then relays out the search panel
 * through Form_Resize. The search and the Excel export run inside a modal frmProgress owned by
 * this form, selected by a process number. Editing a row hides this form while frmInputPurchase is
 * open; a Yes result sets SaveFlag and reruns the search, and on close SaveFlag becomes
 * DialogResult.Yes for whoever showed this form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AppLib;
using ControlLib;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Buttons;
using GrapeCity.Win.Editors;
using GrapeCity.Win.Editors.Fields;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AccountManager
{
	/// <summary>
	/// Every control below is kept in a private field behind an internal virtual property; setters
	/// that take a handler detach it from the old control and attach it to the new one, so the
	/// wiring follows whichever instance is currently assigned.
	/// </summary>
	[DesignerGenerated()]
	public class frmListProduct : BaseForm
	{
		/// <summary>
		/// Owns the components created with it (the GcComboBox, GcTextBox and GcDate editors),
		/// which Dispose releases together.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private RalraNo _sprMain;

		/// <summary>
		/// Results grid; Form_Load replaces it through Common.InitSpreadMain, and every assignment
		/// moves the four grid handlers onto the new instance.
		/// </summary>
		internal virtual RalraNo sprMain
		{
			get
			{
				return _sprMain;
			}

			// Synchronized locks on the form instance for the whole set, so two assignments cannot
			// interleave their detach and attach steps.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Delegates built from the same method and target compare equal, so these fresh
				// delegates still remove the ones attached by an earlier set.
				SelectionChangedEventHandler eventHandler = sprMain_SelectionChanged;
				CellClickEventHandler eventHandler1 = sprMain_CellDoubleClick;
				LeaveCellEventHandler eventHandler2 = sprMain_LeaveCell;
				SelectionChangingEventHandler eventHandler3 = sprMain_SelectionChanging;
				RalraNo ralraNo = _sprMain;
				// The field is null on the first assignment from InitializeComponent, so there is
				// nothing to detach then.
				if (ralraNo is object)
				{
					ralraNo.SelectionChanged -= eventHandler;
					ralraNo.CellDoubleClick -= eventHandler1;
					ralraNo.LeaveCell -= eventHandler2;
					ralraNo.SelectionChanging -= eventHandler3;
				}

				// Store first, then attach to the new grid; assigning null leaves the events
				// detached from the old grid.
				_sprMain = value;
				ralraNo = _sprMain;
				if (ralraNo is object)
				{
					ralraNo.SelectionChanged += eventHandler;
					ralraNo.CellDoubleClick += eventHandler1;
					ralraNo.LeaveCell += eventHandler2;
					ralraNo.SelectionChanging += eventHandler3;
				}
			}
		}

		/// <summary>
		/// The sheet needs no handlers; sheet-level events are reached through sprMain.
		/// </summary>
		private SheetView _sprMain_Sheet1;

		internal virtual SheetView sprMain_Sheet1
		{
			get
			{
				return _sprMain_Sheet1;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_sprMain_Sheet1 = value;
			}
		}

		private Panel _pnlSearch;

		internal virtual Panel pnlSearch
		{
			get
			{
				return _pnlSearch;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_pnlSearch = value;
			}
		}

		private GcButton _btnSearch;

		internal virtual GcButton btnSearch
		{
			get
			{
				return _btnSearch;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// btnSearch raises the search; F3 in Form_KeyDown also clicks it.
				EventHandler eventHandler = btnSearch_Click;
				GcButton gcButton = _btnSearch;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnSearch = value;
				gcButton = _btnSearch;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private GcComboBox _cboShoBunrui;

		internal virtual GcComboBox cboShoBunrui
		{
			get
			{
				return _cboShoBunrui;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_cboShoBunrui = value;
			}
		}

		private DropDownButton _DropDownButton11;

		internal virtual DropDownButton DropDownButton11
		{
			get
			{
				return _DropDownButton11;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton11 = value;
			}
		}

		private GcComboBox _cboChuBunrui;

		internal virtual GcComboBox cboChuBunrui
		{
			get
			{
				return _cboChuBunrui;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Changing the middle category rebuilds the small-category combo in
				// cboChuBunrui_SelectedIndexChanged.
				EventHandler eventHandler = cboChuBunrui_SelectedIndexChanged;
				GcComboBox gcComboBox = _cboChuBunrui;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged -= eventHandler;
				}

				_cboChuBunrui = value;
				gcComboBox = _cboChuBunrui;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged += eventHandler;
				}
			}
		}

		private DropDownButton _DropDownButton8;

		internal virtual DropDownButton DropDownButton8
		{
			get
			{
				return _DropDownButton8;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton8 = value;
			}
		}

		private Label _lblTitleBunrui;

		internal virtual Label lblTitleBunrui
		{
			get
			{
				return _lblTitleBunrui;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleBunrui = value;
			}
		}

		private GcComboBox _cboDaiBunrui;

		internal virtual GcComboBox cboDaiBunrui
		{
			get
			{
				return _cboDaiBunrui;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Changing the large category starts the cascade: the middle list is rebuilt, its
				// index is set to 0, and that in turn rebuilds the small list.
				EventHandler eventHandler = cboDaiBunrui_SelectedIndexChanged;
				GcComboBox gcComboBox = _cboDaiBunrui;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged -= eventHandler;
				}

				_cboDaiBunrui = value;
				gcComboBox = _cboDaiBunrui;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged += eventHandler;
				}
			}
		}

		private DropDownButton _DropDownButton7;

		internal virtual DropDownButton DropDownButton7
		{
			get
			{
				return _DropDownButton7;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton7 = value;
			}
		}

		private Label _lblTitleHinmei;

		internal virtual Label lblTitleHinmei
		{
			get
			{
				return _lblTitleHinmei;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleHinmei = value;
			}
		}

		private GcButton _btnClear;

		internal virtual GcButton btnClear
		{
			get
			{
				return _btnClear;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// btnClear only resets the search conditions through ClearControls; the date range
				// and grid contents stay as they are.
				EventHandler eventHandler = btnClear_Click;
				GcButton gcButton = _btnClear;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnClear = value;
				gcButton = _btnClear;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private Panel _pnlPeriod;

		internal virtual Panel pnlPeriod
		{
			get
			{
				return _pnlPeriod;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_pnlPeriod = value;
			}
		}

		private GcDate _dtDateFrom;

		internal virtual GcDate dtDateFrom
		{
			get
			{
				return _dtDateFrom;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Both pickers share dtDate_ValueChanged, so a change to either one copies both
				// values into DateFrom and DateTo.
				EventHandler eventHandler = dtDate_ValueChanged;
				GcDate gcDate = _dtDateFrom;
				if (gcDate is object)
				{
					gcDate.ValueChanged -= eventHandler;
				}

				_dtDateFrom = value;
				gcDate = _dtDateFrom;
				if (gcDate is object)
				{
					gcDate.ValueChanged += eventHandler;
				}
			}
		}

		private DropDownButton _DropDownButton4;

		internal virtual DropDownButton DropDownButton4
		{
			get
			{
				return _DropDownButton4;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton4 = value;
			}
		}

		private GcDate _dtDateTo;

		internal virtual GcDate dtDateTo
		{
			get
			{
				return _dtDateTo;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = dtDate_ValueChanged;
				GcDate gcDate = _dtDateTo;
				if (gcDate is object)
				{
					gcDate.ValueChanged -= eventHandler;
				}

				_dtDateTo = value;
				gcDate = _dtDateTo;
				if (gcDate is object)
				{
					gcDate.ValueChanged += eventHandler;
				}
			}
		}

		private DropDownButton _DropDownButton2;

		internal virtual DropDownButton DropDownButton2
		{
			get
			{
				return _DropDownButton2;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton2 = value;
			}
		}

		private Label _lblTitle01;

		internal virtual Label lblTitle01
		{
			get
			{
				return _lblTitle01;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitle01 = value;
			}
		}

		private Panel _pnlDate;

		internal virtual Panel pnlDate
		{
			get
			{
				return _pnlDate;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_pnlDate = value;
			}
		}

		private GcButton _btnDateThisYear;

		internal virtual GcButton btnDateThisYear
		{
			get
			{
				return _btnDateThisYear;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// All six date buttons share btnDate_Click, which tells them apart by comparing
				// the sender's Name.
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDateThisYear;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDateThisYear = value;
				gcButton = _btnDateThisYear;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private GcButton _btnDatePeriod;

		internal virtual GcButton btnDatePeriod
		{
			get
			{
				return _btnDatePeriod;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDatePeriod;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDatePeriod = value;
				gcButton = _btnDatePeriod;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private GcButton _btnDateAllPeriod;

		internal virtual GcButton btnDateAllPeriod
		{
			get
			{
				return _btnDateAllPeriod;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDateAllPeriod;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDateAllPeriod = value;
				gcButton = _btnDateAllPeriod;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private GcButton _btnDateThisMonth;

		internal virtual GcButton btnDateThisMonth
		{
			get
			{
				return _btnDateThisMonth;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDateThisMonth;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDateThisMonth = value;
				gcButton = _btnDateThisMonth;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private GcButton _btnDateToday;

		internal virtual GcButton btnDateToday
		{
			get
			{
				return _btnDateToday;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDateToday;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDateToday = value;
				gcButton = _btnDateToday;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private Label _lblTitleDate;

		internal virtual Label lblTitleDate
		{
			get
			{
				return _lblTitleDate;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleDate = value;
			}
		}

		private GcTextBox _txtHinmei;

		internal virtual GcTextBox txtHinmei
		{
			get
			{
				return _txtHinmei;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_txtHinmei = value;
			}
		}

		private GcComboBox _cboShopDetail;

		internal virtual GcComboBox cboShopDetail
		{
			get
			{
				return _cboShopDetail;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_cboShopDetail = value;
			}
		}

		private DropDownButton _DropDownButton9;

		internal virtual DropDownButton DropDownButton9
		{
			get
			{
				return _DropDownButton9;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton9 = value;
			}
		}

		private GcComboBox _cboShop;

		internal virtual GcComboBox cboShop
		{
			get
			{
				return _cboShop;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// cboShop has two handlers: selection change rebuilds the shop-detail list, and
				// Leave matches typed text to an item.
				EventHandler eventHandler = cboShop_SelectedIndexChanged;
				EventHandler eventHandler1 = cboShop_Leave;
				GcComboBox gcComboBox = _cboShop;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged -= eventHandler;
					gcComboBox.Leave -= eventHandler1;
				}

				_cboShop = value;
				gcComboBox = _cboShop;
				if (gcComboBox is object)
				{
					gcComboBox.SelectedIndexChanged += eventHandler;
					gcComboBox.Leave += eventHandler1;
				}
			}
		}

		private DropDownButton _DropDownButton1;

		internal virtual DropDownButton DropDownButton1
		{
			get
			{
				return _DropDownButton1;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton1 = value;
			}
		}

		private Label _lblTitleShop;

		internal virtual Label lblTitleShop
		{
			get
			{
				return _lblTitleShop;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleShop = value;
			}
		}

		private Label _lblTitleRemarks;

		internal virtual Label lblTitleRemarks
		{
			get
			{
				return _lblTitleRemarks;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleRemarks = value;
			}
		}

		private GcTextBox _txtRemarks;

		internal virtual GcTextBox txtRemarks
		{
			get
			{
				return _txtRemarks;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_txtRemarks = value;
			}
		}

		private MenuStrip _msMain;

		internal virtual MenuStrip msMain
		{
			get
			{
				return _msMain;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_msMain = value;
			}
		}

		private ToolStripMenuItem _tsMenuFile;

		internal virtual ToolStripMenuItem tsMenuFile
		{
			get
			{
				return _tsMenuFile;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsMenuFile = value;
			}
		}

		private ToolStripMenuItem _tsMenuItemExcel;

		internal virtual ToolStripMenuItem tsMenuItemExcel
		{
			get
			{
				return _tsMenuItemExcel;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Excel output runs through frmProgress in tsMenuItemExcel_Click.
				EventHandler eventHandler = tsMenuItemExcel_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemExcel;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemExcel = value;
				toolStripMenuItem = _tsMenuItemExcel;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private ToolStripSeparator _ToolStripSeparator1;

		internal virtual ToolStripSeparator ToolStripSeparator1
		{
			get
			{
				return _ToolStripSeparator1;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator1 = value;
			}
		}

		private ToolStripMenuItem _tsMenuItemVersion;

		internal virtual ToolStripMenuItem tsMenuItemVersion
		{
			get
			{
				return _tsMenuItemVersion;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = tsMenuItemVersion_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemVersion;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemVersion = value;
				toolStripMenuItem = _tsMenuItemVersion;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private ToolStripMenuItem _tsMenuItemClose;

		internal virtual ToolStripMenuItem tsMenuItemClose
		{
			get
			{
				return _tsMenuItemClose;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// The menu Close item and the toolbar Close button share MenuClose_Click, so both
				// paths save settings in Form_Closing.
				EventHandler eventHandler = MenuClose_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemClose;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemClose = value;
				toolStripMenuItem = _tsMenuItemClose;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private GcCheckBox _chkRemarks;

		internal virtual GcCheckBox chkRemarks
		{
			get
			{
				return _chkRemarks;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_chkRemarks = value;
			}
		}

		private Panel _pnlRemarks;

		internal virtual Panel pnlRemarks
		{
			get
			{
				return _pnlRemarks;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_pnlRemarks = value;
			}
		}

		private GcTextBox _txtAll;

		internal virtual GcTextBox txtAll
		{
			get
			{
				return _txtAll;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_txtAll = value;
			}
		}

		private Label _lblTitleAll;

		internal virtual Label lblTitleAll
		{
			get
			{
				return _lblTitleAll;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleAll = value;
			}
		}

		private ToolStrip _tsMain;

		internal virtual ToolStrip tsMain
		{
			get
			{
				return _tsMain;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsMain = value;
			}
		}

		private ToolStripButton _tsButtonEdit;

		internal virtual ToolStripButton tsButtonEdit
		{
			get
			{
				return _tsButtonEdit;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// tsButtonEdit is enabled only while the grid has a selection
				// (sprMain_SelectionChanged), and a grid double-click clicks it.
				EventHandler eventHandler = MenuEdit_Click;
				ToolStripButton toolStripButton = _tsButtonEdit;
				if (toolStripButton is object)
				{
					toolStripButton.Click -= eventHandler;
				}

				_tsButtonEdit = value;
				toolStripButton = _tsButtonEdit;
				if (toolStripButton is object)
				{
					toolStripButton.Click += eventHandler;
				}
			}
		}

		private ToolStripSeparator _ToolStripSeparator6;

		internal virtual ToolStripSeparator ToolStripSeparator6
		{
			get
			{
				return _ToolStripSeparator6;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator6 = value;
			}
		}

		private ToolStripButton _tsButtonClose;

		internal virtual ToolStripButton tsButtonClose
		{
			get
			{
				return _tsButtonClose;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = MenuClose_Click;
				ToolStripButton toolStripButton = _tsButtonClose;
				if (toolStripButton is object)
				{
					toolStripButton.Click -= eventHandler;
				}

				_tsButtonClose = value;
				toolStripButton = _tsButtonClose;
				if (toolStripButton is object)
				{
					toolStripButton.Click += eventHandler;
				}
			}
		}

		private ToolStripMenuItem _tsMenuSetting;

		internal virtual ToolStripMenuItem tsMenuSetting
		{
			get
			{
				return _tsMenuSetting;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsMenuSetting = value;
			}
		}

		private ToolStripMenuItem _tsMenuItemMstShop;

		internal virtual ToolStripMenuItem tsMenuItemMstShop
		{
			get
			{
				return _tsMenuItemMstShop;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Each settings menu item opens a master-list dialog; the shop and category
				// handlers reload their combos when the dialog returns Yes.
				EventHandler eventHandler = tsMenuItemMstShop_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemMstShop;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemMstShop = value;
				toolStripMenuItem = _tsMenuItemMstShop;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private ToolStripMenuItem _tsMenuItemMstBunrui;

		internal virtual ToolStripMenuItem tsMenuItemMstBunrui
		{
			get
			{
				return _tsMenuItemMstBunrui;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = tsMenuItemMstBunrui_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemMstBunrui;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemMstBunrui = value;
				toolStripMenuItem = _tsMenuItemMstBunrui;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private ToolStripMenuItem _tsMenuItemMstPayment;

		internal virtual ToolStripMenuItem tsMenuItemMstPayment
		{
			get
			{
				return _tsMenuItemMstPayment;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = tsMenuItemMstPayment_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemMstPayment;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemMstPayment = value;
				toolStripMenuItem = _tsMenuItemMstPayment;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private ToolStripMenuItem _tsMenuItemMstCharge;

		internal virtual ToolStripMenuItem tsMenuItemMstCharge
		{
			get
			{
				return _tsMenuItemMstCharge;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = tsMenuItemMstCharge_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemMstCharge;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemMstCharge = value;
				toolStripMenuItem = _tsMenuItemMstCharge;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		private GcButton _btnDateLast30;

		internal virtual GcButton btnDateLast30
		{
			get
			{
				return _btnDateLast30;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// btnDateLast30 joins the other date buttons on the shared btnDate_Click.
				EventHandler eventHandler = btnDate_Click;
				GcButton gcButton = _btnDateLast30;
				if (gcButton is object)
				{
					gcButton.Click -= eventHandler;
				}

				_btnDateLast30 = value;
				gcButton = _btnDateLast30;
				if (gcButton is object)
				{
					gcButton.Click += eventHandler;
				}
			}
		}

		private Label _lblTitleImage;

		internal virtual Label lblTitleImage
		{
			get
			{
				return _lblTitleImage;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_lblTitleImage = value;
			}
		}

		private GcComboBox _cboImageCondition;

		internal virtual GcComboBox cboImageCondition
		{
			get
			{
				return _cboImageCondition;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_cboImageCondition = value;
			}
		}

		private DropDownButton _DropDownButton3;

		internal virtual DropDownButton DropDownButton3
		{
			get
			{
				return _DropDownButton3;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_DropDownButton3 = value;
			}
		}

		private ToolStripLabel _tsLabelImageCount;

		internal virtual ToolStripLabel tsLabelImageCount
		{
			get
			{
				return _tsLabelImageCount;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsLabelImageCount = value;
			}
		}

		private ToolStripSeparator _ToolStripSeparator7;

		internal virtual ToolStripSeparator ToolStripSeparator7
		{
			get
			{
				return _ToolStripSeparator7;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator7 = value;
			}
		}

		private ToolStripLabel _tsLabelCount;

		internal virtual ToolStripLabel tsLabelCount
		{
			get
			{
				return _tsLabelCount;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsLabelCount = value;
			}
		}

		private ToolStripLabel _tsLabelSum;

		internal virtual ToolStripLabel tsLabelSum
		{
			get
			{
				return _tsLabelSum;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_tsLabelSum = value;
			}
		}

		private ToolStripSeparator _ToolStripSeparator2;

		internal virtual ToolStripSeparator ToolStripSeparator2
		{
			get
			{
				return _ToolStripSeparator2;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator2 = value;
			}
		}

		private ToolStripMenuItem _tsMenuItemOutputImage;

		internal virtual ToolStripMenuItem tsMenuItemOutputImage
		{
			get
			{
				return _tsMenuItemOutputImage;
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				// Opens frmOutputImage with the detail-image process number.
				EventHandler eventHandler = tsMenuItemOutputImage_Click;
				ToolStripMenuItem toolStripMenuItem = _tsMenuItemOutputImage;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click -= eventHandler;
				}

				_tsMenuItemOutputImage = value;
				toolStripMenuItem = _tsMenuItemOutputImage;
				if (toolStripMenuItem is object)
				{
					toolStripMenuItem.Click += eventHandler;
				}
			}
		}

		/// <summary>
		/// Subscribes the form-level events and sets the state defaults before InitializeComponent
		/// builds the controls, so every control property setter runs with these fields already
		/// set.
		/// </summary>
		public frmListProduct()
		{
			Load += Form_Load;
			Closing += Form_Closing;
			KeyDown += Form_KeyDown;
			Resize += Form_Resize;
			// The default for DateTime? is null, which btnDate_Click also uses for 全期間 to mean no
			// bound on that side.
			DateFrom = default;
			DateTo = default;
			// Starting preset; GetAppSettings may replace it with the stored value during
			// Form_Load.
			SearchDateIndex = Def.日付範囲.当月;
			SaveFlag = false;
			// Assigning each control property here runs its setter, which is where the event
			// handlers get attached.
			InitializeComponent();
		}

		// Form は dispose をオーバーライドして、コンポーネントの一覧を消去します。
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure base.Dispose runs even if disposing the component
			// container throws.
			try
			{
				if (disposing && components is object)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		// 以下の設定はデザイナで必要です
		// 修正するには、デザイナを使用してください。
		// コード エディタを使って修正しないでください。
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var TextCellType1 = new TextCellType();
			var TextCellType2 = new TextCellType();
			var TextCellType3 = new TextCellType();
			var NumberCellType13 = new NumberCellType();
			var NumberCellType14 = new NumberCellType();
			var NumberCellType15 = new NumberCellType();
			var TextCellType16 = new TextCellType();
			var NumberCellType17 = new NumberCellType();
			var TextCellType18 = new TextCellType();
			var NumberCellType19 = new NumberCellType();
			var TextCellType20 = new TextCellType();
			var TextCellType21 = new TextCellType();
			var TextCellType22 = new TextCellType();
			var NumberCellType23 = new NumberCellType();
			var NumberCellType24 = new NumberCellType();
			var NumberCellType25 = new NumberCellType();
			var NumberCellType26 = new NumberCellType();
			var TextCellType27 = new TextCellType();
			var NumberCellType28 = new NumberCellType();
			var NumberCellType29 = new NumberCellType();
			var NumberCellType30 = new NumberCellType();
			var TextCellType31 = new TextCellType();
			var NumberCellType32 = new NumberCellType();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmListProduct));
			sprMain = new RalraNo();
			sprMain_Sheet1 = new SheetView();
			pnlSearch = new Panel();
			cboImageCondition = new GcComboBox(components);
			DropDownButton3 = new DropDownButton();
			lblTitleImage = new Label();
			txtAll = new GcTextBox(components);
			lblTitleAll = new Label();
			pnlRemarks = new Panel();
			chkRemarks = new GcCheckBox();
			txtRemarks = new GcTextBox(components);
			lblTitleRemarks = new Label();
			cboShopDetail = new GcComboBox(components);
			DropDownButton9 = new DropDownButton();
			cboShop = new GcComboBox(components);
			DropDownButton1 = new DropDownButton();
			lblTitleShop = new Label();
			txtHinmei = new GcTextBox(components);
			pnlPeriod = new Panel();
			dtDateFrom = new GcDate(components);
			DropDownButton4 = new DropDownButton();
			dtDateTo = new GcDate(components);
			DropDownButton2 = new DropDownButton();
			lblTitle01 = new Label();
			pnlDate = new Panel();
			btnDateLast30 = new GcButton();
			btnDateThisYear = new GcButton();
			btnDatePeriod = new GcButton();
			btnDateAllPeriod = new GcButton();
			btnDateThisMonth = new GcButton();
			btnDateToday = new GcButton();
			lblTitleDate = new Label();
			btnClear = new GcButton();
			lblTitleHinmei = new Label();
			cboShoBunrui = new GcComboBox(components);
			DropDownButton11 = new DropDownButton();
			cboChuBunrui = new GcComboBox(components);
			DropDownButton8 = new DropDownButton();
			lblTitleBunrui = new Label();
			cboDaiBunrui = new GcComboBox(components);
			DropDownButton7 = new DropDownButton();
			btnSearch = new GcButton();
			msMain = new MenuStrip();
			tsMenuFile = new ToolStripMenuItem();
			tsMenuItemExcel = new ToolStripMenuItem();
			ToolStripSeparator1 = new ToolStripSeparator();
			tsMenuItemVersion = new ToolStripMenuItem();
			tsMenuItemClose = new ToolStripMenuItem();
			tsMenuSetting = new ToolStripMenuItem();
			tsMenuItemMstShop = new ToolStripMenuItem();
			tsMenuItemMstBunrui = new ToolStripMenuItem();
			tsMenuItemMstPayment = new ToolStripMenuItem();
			tsMenuItemMstCharge = new ToolStripMenuItem();
			tsMain = new ToolStrip();
			tsButtonEdit = new ToolStripButton();
			ToolStripSeparator6 = new ToolStripSeparator();
			tsButtonClose = new ToolStripButton();
			tsLabelImageCount = new ToolStripLabel();
			ToolStripSeparator7 = new ToolStripSeparator();
			tsLabelSum = new ToolStripLabel();
			ToolStripSeparator2 = new ToolStripSeparator();
			tsLabelCount = new ToolStripLabel();
			tsMenuItemOutputImage = new ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)sprMain).BeginInit();
			((System.ComponentModel.ISupportInitialize)sprMain_Sheet1).BeginInit();
			pnlSearch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)cboImageCondition).BeginInit();
			((System.ComponentModel.ISupportInitialize)txtAll).BeginInit();
			pnlRemarks.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)txtRemarks).BeginInit();
			((System.ComponentModel.ISupportInitialize)cboShopDetail).BeginInit();
			((System.ComponentModel.ISupportInitialize)cboShop).BeginInit();
			((System.ComponentModel.ISupportInitialize)txtHinmei).BeginInit();
			pnlPeriod.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)dtDateFrom).BeginInit();
			((System.ComponentModel.ISupportInitialize)dtDateTo).BeginInit();
			pnlDate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)cboShoBunrui).BeginInit();
			((System.ComponentModel.ISupportInitialize)cboChuBunrui).BeginInit();
			((System.ComponentModel.ISupportInitialize)cboDaiBunrui).BeginInit();
			msMain.SuspendLayout();
			tsMain.SuspendLayout();
			SuspendLayout();
			// 
			// sprMain
			// 
			sprMain.AccessibleDescription = "sprMain, Sheet1, Row 0, Column 0, ";
			sprMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			sprMain.BorderStyle = BorderStyle.FixedSingle;
			sprMain.ColumnSplitBoxPolicy = SplitBoxPolicy.Always;
			sprMain.Font = new Font("ＭＳ ゴシック", 12.0f);
			sprMain.HorizontalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			sprMain.Location = new Point(2, 222);
			sprMain.Name = "sprMain";
			sprMain.RowSplitBoxPolicy = SplitBoxPolicy.Always;
			sprMain.Sheets.AddRange(new SheetView[] { sprMain_Sheet1 });
			sprMain.Size = new Size(1000, 217);
			sprMain.TabIndex = 1;
			sprMain.VerticalScrollBarPolicy = ScrollBarPolicy.AsNeeded;
			// 
			// sprMain_Sheet1
			// 
			sprMain_Sheet1.Reset();
			sprMain_Sheet1.SheetName = "Sheet1";
			// Formulas and custom names must be loaded with R1C1 reference style
			sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			sprMain_Sheet1.ColumnCount = 24;
			sprMain_Sheet1.RowCount = 1;
			sprMain_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = CellHorizontalAlignment.General;
			sprMain_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = Color.Red;
			sprMain_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerDefaultEnhanced";
			sprMain_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = CellVerticalAlignment.General;
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 0).Value = "日付";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 1).Value = "日付";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 2).Value = "曜日";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 3).Value = "ヘッダ番号";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 4).Value = "明細番号";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 5).Value = "大分類コード";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 6).Value = "大分類名";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 7).Value = "中分類コード";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 8).Value = "中分類名";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 9).Value = "小分類コード";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 10).Value = "小分類名";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 11).Value = "{品名}";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 12).Value = "購入先";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 13).Value = "{単価}";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 14).Value = "{数量}";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 15).Value = "{金額}";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 16).Value = "消費税コード";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 17).Value = "{消費税}";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 18).Value = "税率";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 19).Value = "税込単価";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 20).Value = "税込金額";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 21).Value = "備考";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 22).Value = "画像数";
			sprMain_Sheet1.ColumnHeader.Cells.Get(0, 23).Value = "画像ファイル名";
			sprMain_Sheet1.Columns.Get(0).CellType = TextCellType1;
			sprMain_Sheet1.Columns.Get(0).Label = "日付";
			sprMain_Sheet1.Columns.Get(0).Tag = "日付";
			sprMain_Sheet1.Columns.Get(0).Width = 100.0f;
			sprMain_Sheet1.Columns.Get(1).CellType = TextCellType2;
			sprMain_Sheet1.Columns.Get(1).Label = "日付";
			sprMain_Sheet1.Columns.Get(1).Tag = "日付表示";
			sprMain_Sheet1.Columns.Get(1).Width = 100.0f;
			sprMain_Sheet1.Columns.Get(2).CellType = TextCellType3;
			sprMain_Sheet1.Columns.Get(2).Label = "曜日";
			sprMain_Sheet1.Columns.Get(2).Tag = "曜日";
			sprMain_Sheet1.Columns.Get(2).Width = 41.0f;
			NumberCellType13.DecimalPlaces = 0;
			sprMain_Sheet1.Columns.Get(3).CellType = NumberCellType13;
			sprMain_Sheet1.Columns.Get(3).Label = "ヘッダ番号";
			sprMain_Sheet1.Columns.Get(3).Tag = "ヘッダ番号";
			sprMain_Sheet1.Columns.Get(3).Width = 100.0f;
			NumberCellType14.DecimalPlaces = 0;
			sprMain_Sheet1.Columns.Get(4).CellType = NumberCellType14;
			sprMain_Sheet1.Columns.Get(4).Label = "明細番号";
			sprMain_Sheet1.Columns.Get(4).Tag = "明細番号";
			sprMain_Sheet1.Columns.Get(4).Width = 100.0f;
			NumberCellType15.DecimalPlaces = 0;
			NumberCellType15.MinimumValue = 0.0d;
			sprMain_Sheet1.Columns.Get(5).CellType = NumberCellType15;
			sprMain_Sheet1.Columns.Get(5).Label = "大分類コード";
			sprMain_Sheet1.Columns.Get(5).Tag = "大分類コード";
			sprMain_Sheet1.Columns.Get(5).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(5).Width = 100.0f;
			TextCellType16.MaxLength = 80;
			sprMain_Sheet1.Columns.Get(6).CellType = TextCellType16;
			sprMain_Sheet1.Columns.Get(6).Label = "大分類名";
			sprMain_Sheet1.Columns.Get(6).Tag = "大分類名";
			sprMain_Sheet1.Columns.Get(6).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(6).Width = 200.0f;
			NumberCellType17.DecimalPlaces = 0;
			NumberCellType17.MinimumValue = 0.0d;
			sprMain_Sheet1.Columns.Get(7).CellType = NumberCellType17;
			sprMain_Sheet1.Columns.Get(7).Label = "中分類コード";
			sprMain_Sheet1.Columns.Get(7).Tag = "中分類コード";
			sprMain_Sheet1.Columns.Get(7).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(7).Width = 100.0f;
			TextCellType18.MaxLength = 80;
			sprMain_Sheet1.Columns.Get(8).CellType = TextCellType18;
			sprMain_Sheet1.Columns.Get(8).Label = "中分類名";
			sprMain_Sheet1.Columns.Get(8).Tag = "中分類名";
			sprMain_Sheet1.Columns.Get(8).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(8).Width = 200.0f;
			NumberCellType19.DecimalPlaces = 0;
			NumberCellType19.MinimumValue = 0.0d;
			sprMain_Sheet1.Columns.Get(9).CellType = NumberCellType19;
			sprMain_Sheet1.Columns.Get(9).Label = "小分類コード";
			sprMain_Sheet1.Columns.Get(9).Tag = "小分類コード";
			sprMain_Sheet1.Columns.Get(9).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(9).Width = 100.0f;
			TextCellType20.MaxLength = 80;
			sprMain_Sheet1.Columns.Get(10).CellType = TextCellType20;
			sprMain_Sheet1.Columns.Get(10).Label = "小分類名";
			sprMain_Sheet1.Columns.Get(10).Tag = "小分類名";
			sprMain_Sheet1.Columns.Get(10).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(10).Width = 200.0f;
			TextCellType21.WordWrap = true;
			sprMain_Sheet1.Columns.Get(11).CellType = TextCellType21;
			sprMain_Sheet1.Columns.Get(11).Label = "{品名}";
			sprMain_Sheet1.Columns.Get(11).Tag = "品名";
			sprMain_Sheet1.Columns.Get(11).Width = 200.0f;
			TextCellType22.WordWrap = true;
			sprMain_Sheet1.Columns.Get(12).CellType = TextCellType22;
			sprMain_Sheet1.Columns.Get(12).Label = "購入先";
			sprMain_Sheet1.Columns.Get(12).Tag = "購入先";
			sprMain_Sheet1.Columns.Get(12).Width = 200.0f;
			NumberCellType23.DecimalPlaces = 0;
			NumberCellType23.MinimumValue = 0.0d;
			NumberCellType23.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(13).CellType = NumberCellType23;
			sprMain_Sheet1.Columns.Get(13).Label = "{単価}";
			sprMain_Sheet1.Columns.Get(13).Tag = "単価";
			sprMain_Sheet1.Columns.Get(13).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(13).Width = 100.0f;
			NumberCellType24.DecimalPlaces = 2;
			NumberCellType24.MinimumValue = 0.0d;
			NumberCellType24.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(14).CellType = NumberCellType24;
			sprMain_Sheet1.Columns.Get(14).Label = "{数量}";
			sprMain_Sheet1.Columns.Get(14).Tag = "数量";
			sprMain_Sheet1.Columns.Get(14).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(14).Width = 100.0f;
			NumberCellType25.DecimalPlaces = 0;
			NumberCellType25.MinimumValue = 0.0d;
			NumberCellType25.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(15).CellType = NumberCellType25;
			sprMain_Sheet1.Columns.Get(15).Label = "{金額}";
			sprMain_Sheet1.Columns.Get(15).Tag = "金額";
			sprMain_Sheet1.Columns.Get(15).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(15).Width = 100.0f;
			NumberCellType26.DecimalPlaces = 0;
			NumberCellType26.MinimumValue = 0.0d;
			sprMain_Sheet1.Columns.Get(16).CellType = NumberCellType26;
			sprMain_Sheet1.Columns.Get(16).Label = "消費税コード";
			sprMain_Sheet1.Columns.Get(16).Tag = "消費税コード";
			sprMain_Sheet1.Columns.Get(16).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(16).Width = 100.0f;
			TextCellType27.MaxLength = 80;
			sprMain_Sheet1.Columns.Get(17).CellType = TextCellType27;
			sprMain_Sheet1.Columns.Get(17).Label = "{消費税}";
			sprMain_Sheet1.Columns.Get(17).Tag = "消費税名";
			sprMain_Sheet1.Columns.Get(17).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(17).Width = 100.0f;
			NumberCellType28.DecimalPlaces = 2;
			NumberCellType28.MinimumValue = 0.0d;
			NumberCellType28.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(18).CellType = NumberCellType28;
			sprMain_Sheet1.Columns.Get(18).Label = "税率";
			sprMain_Sheet1.Columns.Get(18).Tag = "税率";
			sprMain_Sheet1.Columns.Get(18).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(18).Width = 100.0f;
			NumberCellType29.DecimalPlaces = 0;
			NumberCellType29.MinimumValue = 0.0d;
			NumberCellType29.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(19).CellType = NumberCellType29;
			sprMain_Sheet1.Columns.Get(19).Label = "税込単価";
			sprMain_Sheet1.Columns.Get(19).Tag = "税込単価";
			sprMain_Sheet1.Columns.Get(19).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(19).Width = 100.0f;
			NumberCellType30.DecimalPlaces = 0;
			NumberCellType30.MinimumValue = 0.0d;
			NumberCellType30.ShowSeparator = true;
			sprMain_Sheet1.Columns.Get(20).CellType = NumberCellType30;
			sprMain_Sheet1.Columns.Get(20).Label = "税込金額";
			sprMain_Sheet1.Columns.Get(20).Tag = "税込金額";
			sprMain_Sheet1.Columns.Get(20).VerticalAlignment = CellVerticalAlignment.Center;
			sprMain_Sheet1.Columns.Get(20).Width = 100.0f;
			TextCellType31.WordWrap = true;
			sprMain_Sheet1.Columns.Get(21).CellType = TextCellType31;
			sprMain_Sheet1.Columns.Get(21).Label = "備考";
			sprMain_Sheet1.Columns.Get(21).Tag = "備考";
			sprMain_Sheet1.Columns.Get(21).Width = 200.0f;
			NumberCellType32.DecimalPlaces = 0;
			sprMain_Sheet1.Columns.Get(22).CellType = NumberCellType32;
			sprMain_Sheet1.Columns.Get(22).Label = "画像数";
			sprMain_Sheet1.Columns.Get(22).Tag = "画像数";
			sprMain_Sheet1.Columns.Get(22).Width = 80.0f;
			sprMain_Sheet1.Columns.Get(23).Label = "画像ファイル名";
			sprMain_Sheet1.Columns.Get(23).Tag = "画像ファイル名";
			sprMain_Sheet1.Columns.Get(23).VerticalAlignment = CellVerticalAlignment.General;
			sprMain_Sheet1.Columns.Get(23).Width = 140.0f;
			sprMain_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = CellHorizontalAlignment.General;
			sprMain_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = Color.Red;
			sprMain_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
			sprMain_Sheet1.FilterBarHeaderStyle.VerticalAlignment = CellVerticalAlignment.General;
			sprMain_Sheet1.GrayAreaBackColor = Color.Ivory;
			sprMain_Sheet1.RowHeader.Columns.Default.Resizable = false;
			sprMain_Sheet1.RowHeader.Columns.Get(0).Width = 40.0f;
			sprMain_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			// 
			// pnlSearch
			// 
			pnlSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			pnlSearch.BackColor = Color.Honeydew;
			pnlSearch.BorderStyle = BorderStyle.FixedSingle;
			pnlSearch.Controls.Add(cboImageCondition);
			pnlSearch.Controls.Add(lblTitleImage);
			pnlSearch.Controls.Add(txtAll);
			pnlSearch.Controls.Add(lblTitleAll);
			pnlSearch.Controls.Add(pnlRemarks);
			pnlSearch.Controls.Add(txtRemarks);
			pnlSearch.Controls.Add(lblTitleRemarks);
			pnlSearch.Controls.Add(cboShopDetail);
			pnlSearch.Controls.Add(cboShop);
			pnlSearch.Controls.Add(lblTitleShop);
			pnlSearch.Controls.Add(txtHinmei);
			pnlSearch.Controls.Add(pnlPeriod);
			pnlSearch.Controls.Add(pnlDate);
			pnlSearch.Controls.Add(lblTitleDate);
			pnlSearch.Controls.Add(btnClear);
			pnlSearch.Controls.Add(lblTitleHinmei);
			pnlSearch.Controls.Add(cboShoBunrui);
			pnlSearch.Controls.Add(cboChuBunrui);
			pnlSearch.Controls.Add(lblTitleBunrui);
			pnlSearch.Controls.Add(cboDaiBunrui);
			pnlSearch.Controls.Add(btnSearch);
			pnlSearch.Location = new Point(2, 52);
			pnlSearch.Name = "pnlSearch";
			pnlSearch.Size = new Size(1000, 168);
			pnlSearch.TabIndex = 0;
			// 
			// cboImageCondition
			// 
			cboImageCondition.BorderStyle = BorderStyle.FixedSingle;
			cboImageCondition.ContentAlignment = ContentAlignment.MiddleLeft;
			cboImageCondition.DropDown.AllowResize = false;
			cboImageCondition.DropDown.ShowShadow = true;
			cboImageCondition.DropDownStyle = ComboBoxStyle.DropDownList;
			cboImageCondition.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboImageCondition.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboImageCondition.ImeMode = ImeMode.NoControl;
			cboImageCondition.ListHeaderPane.Height = 23;
			cboImageCondition.ListHeaderPane.Visible = false;
			cboImageCondition.Location = new Point(98, 130);
			cboImageCondition.MaxDropDownItems = 10;
			cboImageCondition.Name = "cboImageCondition";
			cboImageCondition.SideButtons.AddRange(new SideButtonBase[] { DropDownButton3 });
			cboImageCondition.Size = new Size(100, 24);
			cboImageCondition.TabIndex = 18;
			// 
			// DropDownButton3
			// 
			DropDownButton3.BackColor = SystemColors.ActiveCaption;
			DropDownButton3.ButtonWidth = 15;
			DropDownButton3.FlatAppearance.BorderSize = 0;
			DropDownButton3.Name = "DropDownButton3";
			// 
			// lblTitleImage
			// 
			lblTitleImage.AutoEllipsis = true;
			lblTitleImage.BackColor = Color.LightCyan;
			lblTitleImage.BorderStyle = BorderStyle.FixedSingle;
			lblTitleImage.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleImage.ForeColor = SystemColors.ControlText;
			lblTitleImage.Location = new Point(12, 130);
			lblTitleImage.Name = "lblTitleImage";
			lblTitleImage.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleImage.Size = new Size(80, 24);
			lblTitleImage.TabIndex = 17;
			lblTitleImage.Text = "画像";
			lblTitleImage.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtAll
			// 
			txtAll.BorderStyle = BorderStyle.FixedSingle;
			txtAll.ContentAlignment = ContentAlignment.MiddleLeft;
			txtAll.DropDown.AllowDrop = false;
			txtAll.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			txtAll.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
			txtAll.HighlightText = true;
			txtAll.ImeMode = ImeMode.Hiragana;
			txtAll.Location = new Point(98, 40);
			txtAll.MaxLength = 80;
			txtAll.Name = "txtAll";
			txtAll.Size = new Size(284, 24);
			txtAll.TabIndex = 4;
			// 
			// lblTitleAll
			// 
			lblTitleAll.AutoEllipsis = true;
			lblTitleAll.BackColor = Color.LightCyan;
			lblTitleAll.BorderStyle = BorderStyle.FixedSingle;
			lblTitleAll.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleAll.ForeColor = SystemColors.ControlText;
			lblTitleAll.Location = new Point(12, 40);
			lblTitleAll.Name = "lblTitleAll";
			lblTitleAll.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleAll.Size = new Size(80, 24);
			lblTitleAll.TabIndex = 3;
			lblTitleAll.Text = "あいまい検索";
			lblTitleAll.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// pnlRemarks
			// 
			pnlRemarks.BackColor = Color.Transparent;
			pnlRemarks.Controls.Add(chkRemarks);
			pnlRemarks.Location = new Point(765, 100);
			pnlRemarks.Name = "pnlRemarks";
			pnlRemarks.Size = new Size(77, 24);
			pnlRemarks.TabIndex = 16;
			// 
			// chkRemarks
			// 
			chkRemarks.AutoSize = true;
			chkRemarks.Location = new Point(2, 2);
			chkRemarks.Name = "chkRemarks";
			chkRemarks.Size = new Size(69, 16);
			chkRemarks.TabIndex = 0;
			chkRemarks.Text = "備考あり";
			chkRemarks.UseVisualStyleBackColor = true;
			// 
			// txtRemarks
			// 
			txtRemarks.BorderStyle = BorderStyle.FixedSingle;
			txtRemarks.ContentAlignment = ContentAlignment.MiddleLeft;
			txtRemarks.DropDown.AllowDrop = false;
			txtRemarks.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			txtRemarks.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
			txtRemarks.HighlightText = true;
			txtRemarks.ImeMode = ImeMode.Hiragana;
			txtRemarks.Location = new Point(474, 100);
			txtRemarks.MaxLength = 80;
			txtRemarks.Name = "txtRemarks";
			txtRemarks.Size = new Size(284, 24);
			txtRemarks.TabIndex = 15;
			// 
			// lblTitleRemarks
			// 
			lblTitleRemarks.AutoEllipsis = true;
			lblTitleRemarks.BackColor = Color.LightCyan;
			lblTitleRemarks.BorderStyle = BorderStyle.FixedSingle;
			lblTitleRemarks.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleRemarks.ForeColor = SystemColors.ControlText;
			lblTitleRemarks.Location = new Point(388, 100);
			lblTitleRemarks.Name = "lblTitleRemarks";
			lblTitleRemarks.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleRemarks.Size = new Size(80, 24);
			lblTitleRemarks.TabIndex = 14;
			lblTitleRemarks.Text = "備考";
			lblTitleRemarks.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cboShopDetail
			// 
			cboShopDetail.BorderStyle = BorderStyle.FixedSingle;
			cboShopDetail.ContentAlignment = ContentAlignment.MiddleLeft;
			cboShopDetail.DropDown.AllowResize = false;
			cboShopDetail.DropDown.ShowShadow = true;
			cboShopDetail.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboShopDetail.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboShopDetail.HighlightText = true;
			cboShopDetail.ImeMode = ImeMode.Hiragana;
			cboShopDetail.ListHeaderPane.Height = 23;
			cboShopDetail.ListHeaderPane.Visible = false;
			cboShopDetail.Location = new Point(264, 70);
			cboShopDetail.MaxDropDownItems = 10;
			cboShopDetail.MaxLength = 80;
			cboShopDetail.Name = "cboShopDetail";
			cboShopDetail.SideButtons.AddRange(new SideButtonBase[] { DropDownButton9 });
			cboShopDetail.Size = new Size(160, 24);
			cboShopDetail.TabIndex = 7;
			// 
			// DropDownButton9
			// 
			DropDownButton9.BackColor = SystemColors.ActiveCaption;
			DropDownButton9.ButtonWidth = 15;
			DropDownButton9.FlatAppearance.BorderSize = 0;
			DropDownButton9.Name = "DropDownButton9";
			// 
			// cboShop
			// 
			cboShop.BorderStyle = BorderStyle.FixedSingle;
			cboShop.ContentAlignment = ContentAlignment.MiddleLeft;
			cboShop.DropDown.AllowResize = false;
			cboShop.DropDown.ShowShadow = true;
			cboShop.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboShop.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboShop.HighlightText = true;
			cboShop.ImeMode = ImeMode.Hiragana;
			cboShop.ListHeaderPane.Height = 23;
			cboShop.ListHeaderPane.Visible = false;
			cboShop.Location = new Point(98, 70);
			cboShop.MaxDropDownItems = 10;
			cboShop.MaxLength = 80;
			cboShop.Name = "cboShop";
			cboShop.SideButtons.AddRange(new SideButtonBase[] { DropDownButton1 });
			cboShop.Size = new Size(160, 24);
			cboShop.TabIndex = 6;
			// 
			// DropDownButton1
			// 
			DropDownButton1.BackColor = SystemColors.ActiveCaption;
			DropDownButton1.ButtonWidth = 15;
			DropDownButton1.FlatAppearance.BorderSize = 0;
			DropDownButton1.Name = "DropDownButton1";
			// 
			// lblTitleShop
			// 
			lblTitleShop.AutoEllipsis = true;
			lblTitleShop.BackColor = Color.LightCyan;
			lblTitleShop.BorderStyle = BorderStyle.FixedSingle;
			lblTitleShop.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleShop.ForeColor = SystemColors.ControlText;
			lblTitleShop.Location = new Point(12, 70);
			lblTitleShop.Name = "lblTitleShop";
			lblTitleShop.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleShop.Size = new Size(80, 24);
			lblTitleShop.TabIndex = 5;
			lblTitleShop.Text = "購入先";
			lblTitleShop.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// txtHinmei
			// 
			txtHinmei.BorderStyle = BorderStyle.FixedSingle;
			txtHinmei.ContentAlignment = ContentAlignment.MiddleLeft;
			txtHinmei.DropDown.AllowDrop = false;
			txtHinmei.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			txtHinmei.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(0));
			txtHinmei.HighlightText = true;
			txtHinmei.ImeMode = ImeMode.Hiragana;
			txtHinmei.Location = new Point(98, 100);
			txtHinmei.MaxLength = 80;
			txtHinmei.Name = "txtHinmei";
			txtHinmei.Size = new Size(284, 24);
			txtHinmei.TabIndex = 13;
			// 
			// pnlPeriod
			// 
			pnlPeriod.BackColor = Color.Transparent;
			pnlPeriod.Controls.Add(dtDateFrom);
			pnlPeriod.Controls.Add(dtDateTo);
			pnlPeriod.Controls.Add(lblTitle01);
			pnlPeriod.Location = new Point(539, 10);
			pnlPeriod.Name = "pnlPeriod";
			pnlPeriod.Size = new Size(358, 24);
			pnlPeriod.TabIndex = 2;
			// 
			// dtDateFrom
			// 
			dtDateFrom.AlternateText.DisplayNull.ForeColor = SystemColors.WindowText;
			dtDateFrom.AlternateText.DisplayNull.Text = " ";
			dtDateFrom.BorderStyle = BorderStyle.FixedSingle;
			dtDateFrom.ContentAlignment = ContentAlignment.MiddleLeft;
			dtDateFrom.DropDownCalendar.ShowToday = true;
			var DateLiteralField1 = new DateLiteralField();
			DateLiteralField1.Text = "/";
			var DateLiteralField2 = new DateLiteralField();
			DateLiteralField2.Text = "/";
			dtDateFrom.Fields.AddRange(new DateField[] { new DateYearField(), DateLiteralField1, new DateMonthField(), DateLiteralField2, new DateDayField() });
			dtDateFrom.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			dtDateFrom.ForeColor = SystemColors.ControlText;
			dtDateFrom.Location = new Point(0, 0);
			dtDateFrom.MaxDate = new DateTime(2099, 12, 31, 23, 59, 59, 0);
			dtDateFrom.MaxValue = new DateTime(2099, 12, 31, 23, 59, 59, 0);
			dtDateFrom.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
			dtDateFrom.MinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
			dtDateFrom.Name = "dtDateFrom";
			dtDateFrom.SideButtons.AddRange(new SideButtonBase[] { DropDownButton4 });
			dtDateFrom.Size = new Size(160, 24);
			dtDateFrom.TabIndex = 0;
			dtDateFrom.Value = new DateTime(2020, 4, 10, 0, 0, 0, 0);
			// 
			// DropDownButton4
			// 
			DropDownButton4.Name = "DropDownButton4";
			// 
			// dtDateTo
			// 
			dtDateTo.AlternateText.DisplayNull.ForeColor = SystemColors.WindowText;
			dtDateTo.AlternateText.DisplayNull.Text = " ";
			dtDateTo.BorderStyle = BorderStyle.FixedSingle;
			dtDateTo.ContentAlignment = ContentAlignment.MiddleLeft;
			dtDateTo.DropDownCalendar.ShowToday = true;
			var DateLiteralField3 = new DateLiteralField();
			DateLiteralField3.Text = "/";
			var DateLiteralField4 = new DateLiteralField();
			DateLiteralField4.Text = "/";
			dtDateTo.Fields.AddRange(new DateField[] { new DateYearField(), DateLiteralField3, new DateMonthField(), DateLiteralField4, new DateDayField() });
			dtDateTo.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			dtDateTo.ForeColor = SystemColors.ControlText;
			dtDateTo.Location = new Point(195, 0);
			dtDateTo.MaxDate = new DateTime(2099, 12, 31, 23, 59, 59, 0);
			dtDateTo.MaxValue = new DateTime(2099, 12, 31, 23, 59, 59, 0);
			dtDateTo.MinDate = new DateTime(1900, 1, 1, 0, 0, 0, 0);
			dtDateTo.MinValue = new DateTime(1900, 1, 1, 0, 0, 0, 0);
			dtDateTo.Name = "dtDateTo";
			dtDateTo.SideButtons.AddRange(new SideButtonBase[] { DropDownButton2 });
			dtDateTo.Size = new Size(160, 24);
			dtDateTo.TabIndex = 2;
			dtDateTo.Value = new DateTime(2020, 4, 10, 0, 0, 0, 0);
			// 
			// DropDownButton2
			// 
			DropDownButton2.Name = "DropDownButton2";
			// 
			// lblTitle01
			// 
			lblTitle01.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitle01.ForeColor = SystemColors.ControlText;
			lblTitle01.Location = new Point(166, 0);
			lblTitle01.Name = "lblTitle01";
			lblTitle01.Size = new Size(23, 24);
			lblTitle01.TabIndex = 1;
			lblTitle01.Text = "～";
			lblTitle01.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// pnlDate
			// 
			pnlDate.BackColor = Color.Transparent;
			pnlDate.Controls.Add(btnDateLast30);
			pnlDate.Controls.Add(btnDateThisYear);
			pnlDate.Controls.Add(btnDatePeriod);
			pnlDate.Controls.Add(btnDateAllPeriod);
			pnlDate.Controls.Add(btnDateThisMonth);
			pnlDate.Controls.Add(btnDateToday);
			pnlDate.Location = new Point(98, 10);
			pnlDate.Name = "pnlDate";
			pnlDate.Size = new Size(430, 24);
			pnlDate.TabIndex = 1;
			// 
			// btnDateLast30
			// 
			btnDateLast30.BackColor = Color.Honeydew;
			btnDateLast30.DisabledForeColor = Color.LightGray;
			btnDateLast30.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDateLast30.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDateLast30.Location = new Point(288, 0);
			btnDateLast30.Name = "btnDateLast30";
			btnDateLast30.Size = new Size(70, 24);
			btnDateLast30.TabIndex = 4;
			btnDateLast30.Text = "最近30日";
			btnDateLast30.UseVisualStyleBackColor = false;
			// 
			// btnDateThisYear
			// 
			btnDateThisYear.BackColor = Color.Honeydew;
			btnDateThisYear.DisabledForeColor = Color.LightGray;
			btnDateThisYear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDateThisYear.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDateThisYear.Location = new Point(144, 0);
			btnDateThisYear.Name = "btnDateThisYear";
			btnDateThisYear.Size = new Size(70, 24);
			btnDateThisYear.TabIndex = 2;
			btnDateThisYear.Text = "当年";
			btnDateThisYear.UseVisualStyleBackColor = false;
			// 
			// btnDatePeriod
			// 
			btnDatePeriod.BackColor = Color.Honeydew;
			btnDatePeriod.DisabledForeColor = Color.LightGray;
			btnDatePeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDatePeriod.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDatePeriod.Location = new Point(360, 0);
			btnDatePeriod.Name = "btnDatePeriod";
			btnDatePeriod.Size = new Size(70, 24);
			btnDatePeriod.TabIndex = 5;
			btnDatePeriod.Text = "指定期間";
			btnDatePeriod.UseVisualStyleBackColor = false;
			// 
			// btnDateAllPeriod
			// 
			btnDateAllPeriod.BackColor = Color.Honeydew;
			btnDateAllPeriod.DisabledForeColor = Color.LightGray;
			btnDateAllPeriod.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDateAllPeriod.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDateAllPeriod.Location = new Point(216, 0);
			btnDateAllPeriod.Name = "btnDateAllPeriod";
			btnDateAllPeriod.Size = new Size(70, 24);
			btnDateAllPeriod.TabIndex = 3;
			btnDateAllPeriod.Text = "全期間";
			btnDateAllPeriod.UseVisualStyleBackColor = false;
			// 
			// btnDateThisMonth
			// 
			btnDateThisMonth.BackColor = Color.Honeydew;
			btnDateThisMonth.DisabledForeColor = Color.LightGray;
			btnDateThisMonth.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDateThisMonth.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDateThisMonth.Location = new Point(72, 0);
			btnDateThisMonth.Name = "btnDateThisMonth";
			btnDateThisMonth.Size = new Size(70, 24);
			btnDateThisMonth.TabIndex = 1;
			btnDateThisMonth.Text = "当月";
			btnDateThisMonth.UseVisualStyleBackColor = false;
			// 
			// btnDateToday
			// 
			btnDateToday.BackColor = Color.Yellow;
			btnDateToday.DisabledForeColor = Color.LightGray;
			btnDateToday.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnDateToday.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnDateToday.Location = new Point(0, 0);
			btnDateToday.Name = "btnDateToday";
			btnDateToday.Size = new Size(70, 24);
			btnDateToday.TabIndex = 0;
			btnDateToday.Text = "本日";
			btnDateToday.UseVisualStyleBackColor = false;
			// 
			// lblTitleDate
			// 
			lblTitleDate.AutoEllipsis = true;
			lblTitleDate.BackColor = Color.LightCyan;
			lblTitleDate.BorderStyle = BorderStyle.FixedSingle;
			lblTitleDate.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleDate.ForeColor = SystemColors.ControlText;
			lblTitleDate.Location = new Point(12, 10);
			lblTitleDate.Name = "lblTitleDate";
			lblTitleDate.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleDate.Size = new Size(80, 24);
			lblTitleDate.TabIndex = 0;
			lblTitleDate.Text = "範囲";
			lblTitleDate.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// btnClear
			// 
			btnClear.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnClear.BackColor = Color.WhiteSmoke;
			btnClear.DisabledForeColor = Color.LightGray;
			btnClear.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnClear.Font = new Font("Yu Gothic UI", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnClear.Location = new Point(779, 10);
			btnClear.Name = "btnClear";
			btnClear.Size = new Size(100, 52);
			btnClear.TabIndex = 20;
			btnClear.Text = "条件クリア";
			btnClear.UseVisualStyleBackColor = false;
			// 
			// lblTitleHinmei
			// 
			lblTitleHinmei.AutoEllipsis = true;
			lblTitleHinmei.BackColor = Color.LightCyan;
			lblTitleHinmei.BorderStyle = BorderStyle.FixedSingle;
			lblTitleHinmei.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleHinmei.ForeColor = SystemColors.ControlText;
			lblTitleHinmei.Location = new Point(12, 100);
			lblTitleHinmei.Name = "lblTitleHinmei";
			lblTitleHinmei.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleHinmei.Size = new Size(80, 24);
			lblTitleHinmei.TabIndex = 12;
			lblTitleHinmei.Text = "{品名}";
			lblTitleHinmei.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cboShoBunrui
			// 
			cboShoBunrui.BorderStyle = BorderStyle.FixedSingle;
			cboShoBunrui.ContentAlignment = ContentAlignment.MiddleLeft;
			cboShoBunrui.DropDown.AllowResize = false;
			cboShoBunrui.DropDown.ShowShadow = true;
			cboShoBunrui.DropDownStyle = ComboBoxStyle.DropDownList;
			cboShoBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboShoBunrui.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboShoBunrui.ImeMode = ImeMode.NoControl;
			cboShoBunrui.ListHeaderPane.Height = 23;
			cboShoBunrui.ListHeaderPane.Visible = false;
			cboShoBunrui.Location = new Point(848, 70);
			cboShoBunrui.MaxDropDownItems = 10;
			cboShoBunrui.Name = "cboShoBunrui";
			cboShoBunrui.SideButtons.AddRange(new SideButtonBase[] { DropDownButton11 });
			cboShoBunrui.Size = new Size(160, 24);
			cboShoBunrui.TabIndex = 11;
			// 
			// DropDownButton11
			// 
			DropDownButton11.BackColor = SystemColors.ActiveCaption;
			DropDownButton11.ButtonWidth = 15;
			DropDownButton11.FlatAppearance.BorderSize = 0;
			DropDownButton11.Name = "DropDownButton11";
			// 
			// cboChuBunrui
			// 
			cboChuBunrui.BorderStyle = BorderStyle.FixedSingle;
			cboChuBunrui.ContentAlignment = ContentAlignment.MiddleLeft;
			cboChuBunrui.DropDown.AllowResize = false;
			cboChuBunrui.DropDown.ShowShadow = true;
			cboChuBunrui.DropDownStyle = ComboBoxStyle.DropDownList;
			cboChuBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboChuBunrui.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboChuBunrui.ImeMode = ImeMode.NoControl;
			cboChuBunrui.ListHeaderPane.Height = 23;
			cboChuBunrui.ListHeaderPane.Visible = false;
			cboChuBunrui.Location = new Point(682, 70);
			cboChuBunrui.MaxDropDownItems = 10;
			cboChuBunrui.Name = "cboChuBunrui";
			cboChuBunrui.SideButtons.AddRange(new SideButtonBase[] { DropDownButton8 });
			cboChuBunrui.Size = new Size(160, 24);
			cboChuBunrui.TabIndex = 10;
			// 
			// DropDownButton8
			// 
			DropDownButton8.BackColor = SystemColors.ActiveCaption;
			DropDownButton8.ButtonWidth = 15;
			DropDownButton8.FlatAppearance.BorderSize = 0;
			DropDownButton8.Name = "DropDownButton8";
			// 
			// lblTitleBunrui
			// 
			lblTitleBunrui.AutoEllipsis = true;
			lblTitleBunrui.BackColor = Color.LightCyan;
			lblTitleBunrui.BorderStyle = BorderStyle.FixedSingle;
			lblTitleBunrui.Font = new Font("ＭＳ ゴシック", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			lblTitleBunrui.ForeColor = SystemColors.ControlText;
			lblTitleBunrui.Location = new Point(430, 70);
			lblTitleBunrui.Name = "lblTitleBunrui";
			lblTitleBunrui.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
			lblTitleBunrui.Size = new Size(80, 24);
			lblTitleBunrui.TabIndex = 8;
			lblTitleBunrui.Text = "分類";
			lblTitleBunrui.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// cboDaiBunrui
			// 
			cboDaiBunrui.BorderStyle = BorderStyle.FixedSingle;
			cboDaiBunrui.ContentAlignment = ContentAlignment.MiddleLeft;
			cboDaiBunrui.DropDown.AllowResize = false;
			cboDaiBunrui.DropDown.ShowShadow = true;
			cboDaiBunrui.DropDownStyle = ComboBoxStyle.DropDownList;
			cboDaiBunrui.FlatStyle = GrapeCity.Win.Editors.FlatStyleEx.Flat;
			cboDaiBunrui.Font = new Font("ＭＳ ゴシック", 12.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			cboDaiBunrui.ImeMode = ImeMode.NoControl;
			cboDaiBunrui.ListHeaderPane.Height = 23;
			cboDaiBunrui.ListHeaderPane.Visible = false;
			cboDaiBunrui.Location = new Point(516, 70);
			cboDaiBunrui.MaxDropDownItems = 10;
			cboDaiBunrui.Name = "cboDaiBunrui";
			cboDaiBunrui.SideButtons.AddRange(new SideButtonBase[] { DropDownButton7 });
			cboDaiBunrui.Size = new Size(160, 24);
			cboDaiBunrui.TabIndex = 9;
			// 
			// DropDownButton7
			// 
			DropDownButton7.BackColor = SystemColors.ActiveCaption;
			DropDownButton7.ButtonWidth = 15;
			DropDownButton7.FlatAppearance.BorderSize = 0;
			DropDownButton7.Name = "DropDownButton7";
			// 
			// btnSearch
			// 
			btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnSearch.BackColor = Color.WhiteSmoke;
			btnSearch.DisabledForeColor = Color.LightGray;
			btnSearch.FlatStyle = GrapeCity.Win.Common.FlatStyleEx.Flat;
			btnSearch.Font = new Font("Yu Gothic UI", 9.0f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			btnSearch.Location = new Point(885, 10);
			btnSearch.Name = "btnSearch";
			btnSearch.Size = new Size(100, 52);
			btnSearch.TabIndex = 19;
			btnSearch.Text = "検索 (F3)";
			btnSearch.UseVisualStyleBackColor = false;
			// 
			// msMain
			// 
			msMain.Items.AddRange(new ToolStripItem[] { tsMenuFile, tsMenuSetting });
			msMain.Location = new Point(0, 0);
			msMain.Name = "msMain";
			msMain.Size = new Size(1004, 24);
			msMain.TabIndex = 6;
			msMain.Text = "MenuStrip1";
			// 
			// tsMenuFile
			// 
			tsMenuFile.DropDownItems.AddRange(new ToolStripItem[] { tsMenuItemExcel, tsMenuItemOutputImage, ToolStripSeparator1, tsMenuItemVersion, tsMenuItemClose });
			tsMenuFile.Name = "tsMenuFile";
			tsMenuFile.Size = new Size(67, 20);
			tsMenuFile.Text = "ファイル(&F)";
			// 
			// tsMenuItemExcel
			// 
			tsMenuItemExcel.Name = "tsMenuItemExcel";
			tsMenuItemExcel.Size = new Size(180, 22);
			tsMenuItemExcel.Text = "Excel出力(&E)";
			// 
			// ToolStripSeparator1
			// 
			ToolStripSeparator1.Name = "ToolStripSeparator1";
			ToolStripSeparator1.Size = new Size(177, 6);
			// 
			// tsMenuItemVersion
			// 
			tsMenuItemVersion.Name = "tsMenuItemVersion";
			tsMenuItemVersion.Size = new Size(180, 22);
			tsMenuItemVersion.Text = "バージョン情報(&V)";
			// 
			// tsMenuItemClose
			// 
			tsMenuItemClose.Name = "tsMenuItemClose";
			tsMenuItemClose.Size = new Size(180, 22);
			tsMenuItemClose.Text = "終了(&X)";
			// 
			// tsMenuSetting
			// 
			tsMenuSetting.DropDownItems.AddRange(new ToolStripItem[] { tsMenuItemMstShop, tsMenuItemMstBunrui, tsMenuItemMstPayment, tsMenuItemMstCharge });
			tsMenuSetting.Name = "tsMenuSetting";
			tsMenuSetting.Size = new Size(57, 20);
			tsMenuSetting.Text = "設定(&S)";
			// 
			// tsMenuItemMstShop
			// 
			tsMenuItemMstShop.Name = "tsMenuItemMstShop";
			tsMenuItemMstShop.Size = new Size(146, 22);
			tsMenuItemMstShop.Text = "購入先設定";
			// 
			// tsMenuItemMstBunrui
			// 
			tsMenuItemMstBunrui.Name = "tsMenuItemMstBunrui";
			tsMenuItemMstBunrui.Size = new Size(146, 22);
			tsMenuItemMstBunrui.Text = "分類設定";
			// 
			// tsMenuItemMstPayment
			// 
			tsMenuItemMstPayment.Name = "tsMenuItemMstPayment";
			tsMenuItemMstPayment.Size = new Size(146, 22);
			tsMenuItemMstPayment.Text = "支払方法設定";
			// 
			// tsMenuItemMstCharge
			// 
			tsMenuItemMstCharge.Name = "tsMenuItemMstCharge";
			tsMenuItemMstCharge.Size = new Size(146, 22);
			tsMenuItemMstCharge.Text = "チャージ設定";
			// 
			// tsMain
			// 
			tsMain.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			tsMain.GripStyle = ToolStripGripStyle.Hidden;
			tsMain.Items.AddRange(new ToolStripItem[] { tsButtonEdit, ToolStripSeparator6, tsButtonClose, tsLabelImageCount, ToolStripSeparator7, tsLabelSum, ToolStripSeparator2, tsLabelCount });
			tsMain.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			tsMain.Location = new Point(0, 24);
			tsMain.Name = "tsMain";
			tsMain.Padding = new System.Windows.Forms.Padding(10, 0, 1, 0);
			tsMain.Size = new Size(1004, 25);
			tsMain.TabIndex = 15;
			// 
			// tsButtonEdit
			// 
			tsButtonEdit.Font = new Font("Yu Gothic UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			tsButtonEdit.Image = My.Resources.Resources.Icon_Edit;
			tsButtonEdit.ImageTransparentColor = Color.Magenta;
			tsButtonEdit.Name = "tsButtonEdit";
			tsButtonEdit.Size = new Size(49, 22);
			tsButtonEdit.Text = "編集";
			tsButtonEdit.ToolTipText = "編集";
			// 
			// ToolStripSeparator6
			// 
			ToolStripSeparator6.Name = "ToolStripSeparator6";
			ToolStripSeparator6.Size = new Size(6, 25);
			// 
			// tsButtonClose
			// 
			tsButtonClose.Image = My.Resources.Resources.Icon_Close;
			tsButtonClose.ImageTransparentColor = Color.Magenta;
			tsButtonClose.Name = "tsButtonClose";
			tsButtonClose.Size = new Size(49, 22);
			tsButtonClose.Text = "終了";
			// 
			// tsLabelImageCount
			// 
			tsLabelImageCount.Alignment = ToolStripItemAlignment.Right;
			tsLabelImageCount.Font = new Font("Yu Gothic UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			tsLabelImageCount.Name = "tsLabelImageCount";
			tsLabelImageCount.Size = new Size(56, 22);
			tsLabelImageCount.Text = "99999件";
			// 
			// ToolStripSeparator7
			// 
			ToolStripSeparator7.Alignment = ToolStripItemAlignment.Right;
			ToolStripSeparator7.Name = "ToolStripSeparator7";
			ToolStripSeparator7.Size = new Size(6, 25);
			// 
			// tsLabelSum
			// 
			tsLabelSum.Alignment = ToolStripItemAlignment.Right;
			tsLabelSum.Font = new Font("Yu Gothic UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			tsLabelSum.Name = "tsLabelSum";
			tsLabelSum.Size = new Size(90, 22);
			tsLabelSum.Text = "999,999,999円";
			// 
			// ToolStripSeparator2
			// 
			ToolStripSeparator2.Alignment = ToolStripItemAlignment.Right;
			ToolStripSeparator2.Name = "ToolStripSeparator2";
			ToolStripSeparator2.Size = new Size(6, 25);
			// 
			// tsLabelCount
			// 
			tsLabelCount.Alignment = ToolStripItemAlignment.Right;
			tsLabelCount.Font = new Font("Yu Gothic UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, Conversions.ToByte(128));
			tsLabelCount.Name = "tsLabelCount";
			tsLabelCount.Size = new Size(56, 22);
			tsLabelCount.Text = "99999件";
			// 
			// tsMenuItemOutputImage
			// 
			tsMenuItemOutputImage.Name = "tsMenuItemOutputImage";
			tsMenuItemOutputImage.Size = new Size(180, 22);
			tsMenuItemOutputImage.Text = "画像出力";
			// 
			// frmListProduct
			// 
			AutoScaleDimensions = new SizeF(6.0f, 12.0f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1004, 441);
			Controls.Add(tsMain);
			Controls.Add(msMain);
			Controls.Add(pnlSearch);
			Controls.Add(sprMain);
			ForeColor = SystemColors.ControlText;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MinimumSize = new Size(1020, 480);
			Name = "frmListProduct";
			StartPosition = FormStartPosition.Manual;
			Text = "商品一覧";
			((System.ComponentModel.ISupportInitialize)sprMain).EndInit();
			((System.ComponentModel.ISupportInitialize)sprMain_Sheet1).EndInit();
			pnlSearch.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)cboImageCondition).EndInit();
			((System.ComponentModel.ISupportInitialize)txtAll).EndInit();
			pnlRemarks.ResumeLayout(false);
			pnlRemarks.PerformLayout();
			((System.ComponentModel.ISupportInitialize)txtRemarks).EndInit();
			((System.ComponentModel.ISupportInitialize)cboShopDetail).EndInit();
			((System.ComponentModel.ISupportInitialize)cboShop).EndInit();
			((System.ComponentModel.ISupportInitialize)txtHinmei).EndInit();
			pnlPeriod.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)dtDateFrom).EndInit();
			((System.ComponentModel.ISupportInitialize)dtDateTo).EndInit();
			pnlDate.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)cboShoBunrui).EndInit();
			((System.ComponentModel.ISupportInitialize)cboChuBunrui).EndInit();
			((System.ComponentModel.ISupportInitialize)cboDaiBunrui).EndInit();
			msMain.ResumeLayout(false);
			msMain.PerformLayout();
			tsMain.ResumeLayout(false);
			tsMain.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Lower date bound for the search; null means open-ended. It is written by btnDate_Click
		/// and dtDate_ValueChanged.
		/// </summary>
		private DateTime? _DateFrom;

		public DateTime? DateFrom
		{
			get
			{
				return _DateFrom;
			}

			set
			{
				_DateFrom = value;
			}
		}

		/// <summary>
		/// Upper date bound, with the same null rule as DateFrom.
		/// </summary>
		private DateTime? _DateTo;

		public DateTime? DateTo
		{
			get
			{
				return _DateTo;
			}

			set
			{
				_DateTo = value;
			}
		}

		/// <summary>
		/// Which date preset is active; stored as an int under "日付範囲" and replayed as a button
		/// click in Form_Load.
		/// </summary>
		private Def.日付範囲 SearchDateIndex;
		/// <summary>
		/// Set once an edit dialog reports Yes; Form_Closing turns it into DialogResult.Yes.
		/// </summary>
		private bool _SaveFlag;

		private bool SaveFlag
		{
			get
			{
				return _SaveFlag;
			}

			set
			{
				_SaveFlag = value;
			}
		}

		/// <summary>
		/// ユーザ設定情報を取得する
		/// </summary>
		public void GetAppSettings()
		{
			// Reads three values from the "indiv." section. Any exception is logged and swallowed,
			// and whatever was read before the failure stays applied.
			try
			{
				int tmp;
				// A missing or non-numeric value leaves SearchDateIndex unchanged. The cast does
				// not check range, so an int with no matching preset is kept and matches no case
				// of the switch in Form_Load.
				if (int.TryParse(base.GetSettingData("日付範囲", "indiv."), out tmp))
				{
					SearchDateIndex = (Def.日付範囲)tmp;
				}

				string sValue;
				sValue = base.GetSettingData("日付開始", "indiv.");
				// An empty stored value sets the picker to its default; Form_Load's DisplayNull
				// text "指定なし" is what shows for an empty picker.
				if (!string.IsNullOrEmpty(sValue))
				{
					// Conversions.ToDate throws on text that is not a date; the catch then skips
					// the "日付終了" read entirely.
					dtDateFrom.Value = Conversions.ToDate(sValue);
				}
				else
				{
					dtDateFrom.Value = default;
				}

				// Each picker assignment fires dtDate_ValueChanged, which overwrites DateFrom and
				// DateTo; this is why Form_Load replays the preset afterwards.
				sValue = base.GetSettingData("日付終了", "indiv.");
				if (!string.IsNullOrEmpty(sValue))
				{
					dtDateTo.Value = Conversions.ToDate(sValue);
				}
				else
				{
					dtDateTo.Value = default;
				}
			}
			catch (Exception ex)
			{
				// Sets and clears the Visual Basic error state around the log; unlike the search
				// handlers, no message box is shown here.
				ProjectData.SetProjectError(ex);
				var e = ex;
				Logger.WriteLog("設定値の取得に失敗しました。", new object[0]);
				Logger.WriteLog(e.Message, new object[0]);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// ユーザ設定情報を保存する
		/// </summary>
		private void SaveAppSettings()
		{
			// Writes the preset and both picker values on every close, including when a preset
			// other than 指定期間 is active, so the pickers are restored next time.
			try
			{
				// Stored as an int so GetAppSettings can read it back with int.TryParse.
				base.SetSettingData("日付範囲", (int)SearchDateIndex, "indiv.");
				base.SetSettingData("日付開始", dtDateFrom.Value, "indiv.");
				base.SetSettingData("日付終了", dtDateTo.Value, "indiv.");
			}
			catch (Exception ex)
			{
				// A failed save is only logged, so closing the form continues.
				ProjectData.SetProjectError(ex);
				var e = ex;
				Logger.WriteLog("設定値の保存に失敗しました。", new object[0]);
				Logger.WriteLog(e.Message, new object[0]);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// 検索条件をクリアする
		/// </summary>
		public void ClearControls()
		{
			// Resets the text and combo conditions only; the date preset, pickers and grid rows
			// are left untouched.
			txtAll.Clear();
			txtHinmei.Clear();
			cboShop.Clear();
			cboShopDetail.Clear();
			// The middle and small category combos are rebuilt only through the
			// SelectedIndexChanged cascade, so they reset when this assignment actually changes
			// the selection.
			cboDaiBunrui.SelectedValue = 0;
			txtRemarks.Clear();
			chkRemarks.Checked = false;
			// Sets the image condition back to the value 0 entry built by
			// Common.CreateComboBoxImageCondition.
			cboImageCondition.SelectedValue = 0;
		}

		/// <summary>
		/// 入力チェック
		/// </summary>
		/// <returns>true=OK</returns>
		private bool ValidateControls()
		{
			return true;
		}

		#region "共通"
		/// <summary>
		/// スプレッドを初期化する
		/// </summary>
		private void InitSpread()
		{
			// Column lookups use the strings set as Tags in InitializeComponent; "日付表示" exists
			// only as the Tag of column 1, whose Label is also "日付".
			try
			{

				// シート初期化
				var sh = sprMain.ActiveSheet;

				// 非表示列
				sh.Columns["日付"].Visible = false;
				// The hidden columns still carry data: MenuEdit_Click reads the raw 日付 and ヘッダ番号
				// values, and the row highlight starts at the ヘッダ番号 column.
				sh.Columns["ヘッダ番号"].Visible = false;
				sh.Columns["明細番号"].Visible = false;
				sh.Columns["大分類コード"].Visible = false;
				sh.Columns["中分類コード"].Visible = false;
				sh.Columns["小分類コード"].Visible = false;
				sh.Columns["消費税コード"].Visible = false;
				sh.Columns["税率"].Visible = false;
				sh.Columns["画像ファイル名"].Visible = false;

				// 文字配置
				sh.Columns["日付"].HorizontalAlignment = CellHorizontalAlignment.Center;
				// Only these two date columns are visible, shown centered.
				sh.Columns["日付表示"].HorizontalAlignment = CellHorizontalAlignment.Center;
				sh.Columns["曜日"].HorizontalAlignment = CellHorizontalAlignment.Center;

				// 背景色
				sh.Columns["日付表示"].BackColor = Def.COLOR_TITLE_COLUMN;
				sh.Columns["曜日"].BackColor = Def.COLOR_TITLE_COLUMN;
				// With CanFocus false, sprMain_CellDoubleClick ignores double-clicks on the date
				// and weekday columns, so they do not open the editor.
				sh.Columns["日付表示"].CanFocus = false;
				sh.Columns["曜日"].CanFocus = false;
			}
			catch (Exception ex)
			{
				// A grid setup failure is logged and also shown to the user, and Form_Load then
				// continues.
				ProjectData.SetProjectError(ex);
				var e = ex;
				Logger.WriteLog("リスト初期化に失敗しました。", new object[0]);
				Logger.WriteLog(e.Message, new object[0]);
				MessageBx.ShowExclamation("リスト初期化に失敗しました。", new object[0]);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// スプレッド位置を調整する
		/// </summary>
		private void SetSpreadPosition()
		{
			// Places the grid 2 px under the search panel and fills the remaining height. With the
			// designer sizes (panel at 52 with height 168, form height 480): Top = 52 + 168 + 2 =
			// 222 and Height = 480 − 168 − 95 = 217, the designer's own grid bounds.
			int bottomMargin = 95;
			// checked arithmetic throws OverflowException instead of wrapping.
			sprMain.Top = checked(pnlSearch.Top + pnlSearch.Height + 2);
			sprMain.Height = checked(base.Height - pnlSearch.Height - bottomMargin);
		}
		#endregion

		#region "イベント"
		/// <summary>
		/// The order matters: combos, then the pickers and a this-month click, then ClearControls,
		/// then saved settings, then grid setup, and last the replay of the saved date button,
		/// which has to come after GetAppSettings because setting the pickers overwrites DateFrom
		/// and DateTo.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			// 日付ラベル設定
			dtDateFrom.AlternateText.DisplayNull.Text = "指定なし";
			// Empty pickers show "指定なし" in the COLOR_NON_DATA color instead of the designer's
			// blank text.
			dtDateFrom.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;
			dtDateTo.AlternateText.DisplayNull.Text = "指定なし";
			dtDateTo.AlternateText.DisplayNull.ForeColor = Def.COLOR_NON_DATA;

			// コンボ
			GcComboBox loc_cboDaiBunrui = cboDaiBunrui;
			// A property cannot be passed by ref, so a local is used; writing it back runs the
			// setter, which moves the SelectedIndexChanged handler onto whatever instance the
			// helper left in the local.
			Common.CreateComboBoxDaiBunrui(ref loc_cboDaiBunrui, true);
			cboDaiBunrui = loc_cboDaiBunrui;
			GcComboBox loc_cboShop = cboShop;
			Common.CreateComboBoxShop(ref loc_cboShop);
			cboShop = loc_cboShop;
			GcComboBox loc_cboImageCondition = cboImageCondition;
			Common.CreateComboBoxImageCondition(ref loc_cboImageCondition);
			cboImageCondition = loc_cboImageCondition;

			// 日付
			dtDateFrom.Value = DateAndTime.Today.AddMonths(-1);
			// Initial picker values; GetAppSettings replaces them with the stored dates or with
			// empty values.
			dtDateTo.Value = DateAndTime.Today;
			// Runs btnDate_Click for the this-month preset, so DateFrom, DateTo and the button
			// colors are set even if the saved preset later matches no case.
			btnDateThisMonth.PerformClick();

			// 検索条件クリア
			ClearControls();

			// ユーザ設定情報を取得する
			GetAppSettings();

			// スプレッド初期設定
			RalraNo loc_sprMain = sprMain;
			// Common.InitSpreadMain configures the grid through a ref local; writing it back
			// through the property keeps the four grid handlers attached.
			Common.InitSpreadMain(ref loc_sprMain);
			sprMain = loc_sprMain;
			InitSpread();
			// Removes the one designer row (RowCount = 1), so the grid starts empty until the
			// first search.
			sprMain.ActiveSheet.Rows.Clear();

			// 日付ボタン
			switch (SearchDateIndex)
			{
				// Replays the saved preset by clicking its button. Presets recompute their bounds
				// from today, while 指定期間 takes the picker values that GetAppSettings has just
				// restored.
				case Def.日付範囲.本日:
					{
						btnDateToday.PerformClick();
						break;
					}

				case Def.日付範囲.当月:
					{
						btnDateThisMonth.PerformClick();
						break;
					}

				case Def.日付範囲.当年:
					{
						btnDateThisYear.PerformClick();
						break;
					}

				case Def.日付範囲.全期間:
					{
						btnDateAllPeriod.PerformClick();
						break;
					}

				case Def.日付範囲.指定期間:
					{
						btnDatePeriod.PerformClick();
						break;
					}

				case Def.日付範囲.最近30日:
					{
						btnDateLast30.PerformClick();
						break;
					}
			}

			// Repositions the grid once more after the relayout done through the clicked date
			// button.
			SetSpreadPosition();

			// ステータスバー
			tsLabelCount.Text = Common.DispKensu(0);
			// Replaces the designer's sample texts in the status labels with zero count, sum and
			// image count, formatted by Common.
			tsLabelSum.Text = Common.DispSum(0);
			tsLabelImageCount.Text = Common.DispImageKensu(0);

			// ボタン設定
			tsButtonEdit.Enabled = false;

			// 初期フォーカス
			base.ActiveControl = txtAll;
		}

		/// <summary>
		/// Runs for every close path (menu, toolbar, window). The settings are saved first, then a
		/// Yes result is reported when any edit during this session was saved.
		/// </summary>
		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// ユーザ設定情報を保存する
			SaveAppSettings();
			if (SaveFlag)
			{
				base.DialogResult = DialogResult.Yes;
			}
		}
		/// <summary>
		/// F3 starts a search from any control that passes the key to the form.
		/// </summary>
		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F3:
					{
						// Focusing the button first makes the current editor lose focus, so its
						// Leave handlers (for example cboShop_Leave resolving typed text) run
						// before the search; DoEvents processes pending messages before the click.
						btnSearch.Focus();
						Application.DoEvents();
						btnSearch.PerformClick();
						break;
					}
			}
		}


		/// <summary>
		/// Lays out the search controls again whenever the form is resized or a date button changes
		/// which date panel shows; the work is skipped while the form is minimized.
		/// </summary>
		private void Form_Resize(object sender, EventArgs e)
		{
			if (base.WindowState != FormWindowState.Minimized)
			{
				// 日付ボタンパネルの右に期間指定パネルを配置する
				ControlUtil.PositioningSearchControls(pnlDate.Left, btnClear, false, pnlDate, null, pnlPeriod);

				// 表示中の日付パネルに続けて後続のコントロールを配置する
				Control label1 = pnlPeriod;
				// When no custom period is shown, the next group continues after the preset
				// buttons instead of after the hidden pickers.
				if (!pnlPeriod.Visible)
				{
					label1 = pnlDate;
				}

				// Each call anchors on the previous group's last control, so the chain order fixes
				// the flow: date row → あいまい検索 → shop → categories → 品名 → remarks → image;
				// lblTitleDate.Left and btnClear are passed to every call, and only this first
				// call passes true.
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, true, label1, lblTitleAll, txtAll);
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, false, txtAll, lblTitleShop, cboShop, cboShopDetail);
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, false, cboShopDetail, lblTitleBunrui, cboDaiBunrui, cboChuBunrui, cboShoBunrui);
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, false, cboShoBunrui, lblTitleHinmei, txtHinmei);
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, false, txtHinmei, lblTitleRemarks, txtRemarks, pnlRemarks);
				ControlUtil.PositioningSearchControls(lblTitleDate.Left, btnClear, false, pnlRemarks, lblTitleImage, cboImageCondition);

				// 検索パネルの高さをリサイズする
				var height = checked(cboImageCondition.Top + cboImageCondition.Height + 12);
				// The panel ends 12 px under the last row, the image combo. With the designer
				// position 130 and height 24 this gives 166.
				pnlSearch.Height = height;
				// The grid has to follow the new panel height, otherwise it would overlap or leave
				// a gap under the panel.
				SetSpreadPosition();
			}
		}

		/// <summary>
		/// 検索
		/// </summary>
		private void btnSearch_Click(object sender, EventArgs e)
		{
			// Any exception during the search is logged and reported in a message box, and the
			// form stays usable.
			try
			{

				// 入力チェック
				if (!ValidateControls())
				{
					return;
				}

				// 検索を実行する
				{
					// The search runs inside a modal progress dialog identified by 処理.商品検索;
					// ShowDialog blocks until that dialog closes, so the grid is refreshed by the
					// time the next line runs.
					var withBlock = new frmProgress();
					withBlock.Owner = this;
					withBlock.ProcNo = frmProgress.処理.商品検索;
					withBlock.ShowDialog();
				}
				sprMain.Focus();
				// sprMain_SelectionChanged ignores its event args, so passing null is enough to
				// recompute whether Edit is enabled for the new rows.
				sprMain_SelectionChanged(sprMain, null);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("検索に失敗しました。", new object[0]);
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("検索に失敗しました。", new object[0]);
				ProjectData.ClearProjectError();
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			ClearControls();
		}

		#region "日付ボタン"
		/// <summary>
		/// The sender is typed as object, so BackColor and Name are reached through Visual Basic
		/// late binding; every button is first reset to COLOR_BUTTON_OFF so only the clicked one
		/// shows COLOR_BUTTON_ON.
		/// </summary>
		private void btnDate_Click(object sender, EventArgs e)
		{
			// ボタン切り替え
			btnDateToday.BackColor = Def.COLOR_BUTTON_OFF;
			btnDateThisMonth.BackColor = Def.COLOR_BUTTON_OFF;
			btnDateThisYear.BackColor = Def.COLOR_BUTTON_OFF;
			btnDateAllPeriod.BackColor = Def.COLOR_BUTTON_OFF;
			btnDatePeriod.BackColor = Def.COLOR_BUTTON_OFF;
			btnDateLast30.BackColor = Def.COLOR_BUTTON_OFF;
			NewLateBinding.LateSet(sender, null, "BackColor", new object[] { Def.COLOR_BUTTON_ON }, null, null);

			// ボタンからの取得
			var btnName = NewLateBinding.LateGet(sender, null, "Name", new object[] {}, null, null, null);
			// Name comparison with textCompare false is case-sensitive and exact; a sender
			// matching no branch keeps the previous bounds but still changes its color and
			// triggers a relayout.
			if (Operators.ConditionalCompareObjectEqual(btnName, btnDateToday.Name, false))
			{
				SearchDateIndex = Def.日付範囲.本日;
				DateFrom = DateAndTime.Today;
				DateTo = DateAndTime.Today;
				pnlPeriod.Visible = false;
			}
			else if (Operators.ConditionalCompareObjectEqual(btnName, btnDateThisMonth.Name, false))
			{
				SearchDateIndex = Def.日付範囲.当月;
				// From is day 1 of the current month and To is day 1 of the next month minus one
				// day, which is always that month's last day (28–31); AddMonths(1) also rolls
				// December into January of the next year.
				DateFrom = DateAndTime.DateSerial(DateAndTime.Today.Year, DateAndTime.Today.Month, 1);
				DateTo = DateAndTime.DateSerial(DateAndTime.Today.AddMonths(1).Year, DateAndTime.Today.AddMonths(1).Month, 1).AddDays(-1);
				pnlPeriod.Visible = false;
			}
			else if (Operators.ConditionalCompareObjectEqual(btnName, btnDateThisYear.Name, false))
			{
				SearchDateIndex = Def.日付範囲.当年;
				DateFrom = DateAndTime.DateSerial(DateAndTime.Today.Year, 1, 1);
				// Runs from January 1 to the day before January 1 of the next year, which is
				// December 31 of the current year.
				DateTo = DateAndTime.DateSerial(DateAndTime.Today.AddYears(1).Year, 1, 1).AddDays(-1);
				pnlPeriod.Visible = false;
			}
			else if (Operators.ConditionalCompareObjectEqual(btnName, btnDateAllPeriod.Name, false))
			{
				SearchDateIndex = Def.日付範囲.全期間;
				// Both bounds are null, so no date limit applies to the search.
				DateFrom = default;
				DateTo = default;
				pnlPeriod.Visible = false;
			}
			else if (Operators.ConditionalCompareObjectEqual(btnName, btnDatePeriod.Name, false))
			{
				SearchDateIndex = Def.日付範囲.指定期間;
				// Only this preset reads the pickers; afterwards dtDate_ValueChanged keeps
				// DateFrom and DateTo in step with any edits.
				DateFrom = dtDateFrom.Value;
				DateTo = dtDateTo.Value;
				// The Form_Resize call below uses pnlPeriod.Visible to choose which panel the next
				// row of controls follows.
				pnlPeriod.Visible = true;
				dtDateFrom.Focus();
			}
			else if (Operators.ConditionalCompareObjectEqual(btnName, btnDateLast30.Name, false))
			{
				SearchDateIndex = Def.日付範囲.最近30日;
				// Going back 29 days means today plus the 29 days before it, so 30 days including
				// both ends.
				DateFrom = DateAndTime.Today.AddDays(-29d);
				DateTo = DateAndTime.Today;
				pnlPeriod.Visible = false;
			}

			// The visibility of the period panel may have changed, so the search controls and grid
			// are laid out again.
			Form_Resize(this, new EventArgs());
		}
		#endregion

		/// <summary>
		/// Close raises Form_Closing, which saves settings and sets the dialog result.
		/// </summary>
		private void MenuClose_Click(object sender, EventArgs e)
		{
			//画面を閉じる
			this.Close();
		}

		/// <summary>
		/// Edits the purchase behind the active row. The form is hidden while frmInputPurchase is
		/// open, and the selection is restored afterwards when the row count did not change.
		/// </summary>
		private void MenuEdit_Click(object sender, EventArgs e)
		{
			try
			{
				var sh = sprMain.ActiveSheet;
				if (sh.GetSelections().Count() > 0)
				{
					// The active row and row count are captured before the edit so a re-search can
					// be detected and the old selection put back.
					var current = sh.ActiveRowIndex;
					var rowCount = sh.Rows.Count;

					// フォーム作成
					var form = new frmInputPurchase();
					// SetForm receives the dialog's own grid controls, here its payment and detail
					// grids.
					form.SetForm(new RalraNo[] { form.sprPayment, form.sprDetail });
					// The raw value comes from the hidden 日付 column and the key from the hidden
					// ヘッダ番号 column, not from the visible display columns.
					form.HeaderDate = sh.Cells[sh.ActiveRowIndex, sh.Columns["日付"].Index].Text;
					form.HeaderNo = Conversions.ToInteger(sh.Cells[sh.ActiveRowIndex, sh.Columns["ヘッダ番号"].Index].Value);

					// フォーム切り替え
					base.Hide();
					// Hiding this form before ShowDialog and showing it again after leaves only
					// the edit dialog on screen.
					var dlgFlag = form.ShowDialog();
					base.Show();

					// フラグ
					if (dlgFlag == DialogResult.Yes)
					{
						// Remembered for Form_Closing; the re-search shows the saved change.
						SaveFlag = true;
						btnSearch.PerformClick();
					}
					
					// 行変更でなければ行選択を戻す
					if (rowCount == sh.Rows.Count)
					{
						RalraNo loc_sprMain = sprMain;
						// SetActiveCell takes the grid by ref, and writing it back through the
						// property keeps its handlers attached.
						SpreadUtil.SetActiveCell(ref loc_sprMain, current, sh.ActiveColumnIndex);
						sprMain = loc_sprMain;
						// Column −1 with column count −1 selects the whole row at index current.
						sh.AddSelection(current, -1, 1, -1);
						sprMain_SelectionChanged(sprMain, null);
					}
				}

				sh = null;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				// The message is a format string whose {0} is filled with "起動".
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}


		/// <summary>
		/// The Excel output runs through the same progress dialog as the search, selected by
		/// 処理.EXCEL商品一覧.
		/// </summary>
		private void tsMenuItemExcel_Click(object sender, EventArgs e)
		{
			try
			{
				//EXCEL作成
				{
					var withBlock = new frmProgress();
					withBlock.Owner = this;
					withBlock.ProcNo = frmProgress.処理.EXCEL商品一覧;
					withBlock.ShowDialog();
				}
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("EXCEL作成に失敗しました。", new object[0]);
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("EXCEL作成に失敗しました。", new object[0]);
				ProjectData.ClearProjectError();
			}
		}

		private void tsMenuItemOutputImage_Click(object sender, EventArgs e)
		{
			try
			{
				// frmOutputImage receives this form as owner, the detail-image process number and
				// an empty grid list for SetForm.
				var form = new frmOutputImage();
				form.Owner = this;
				form.ProcNo = frmProgress.処理.詳細画像出力;
				form.SetForm(new RalraNo[0]);
				form.ShowDialog();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Shows version information modally; this handler has no try/catch of its own.
		/// </summary>
		private void tsMenuItemVersion_Click(object sender, EventArgs e)
		{
			var form = new frmVersion();
			form.SetForm(new RalraNo[0]);
			form.ShowDialog();
		}

		/// <summary>
		/// When the shop master dialog returns Yes, the shop combo is rebuilt so new or renamed
		/// shops appear.
		/// </summary>
		private void tsMenuItemMstShop_Click(object sender, EventArgs e)
		{
			try
			{
				var form = new frmMstListShop();
				form.SetForm(new RalraNo[] { form.sprShop, form.sprShopDetail });
				if (form.ShowDialog() == DialogResult.Yes)
				{
					GcComboBox loc_cboShop = cboShop;
					Common.CreateComboBoxShop(ref loc_cboShop);
					cboShop = loc_cboShop;
				}

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}

		private void tsMenuItemMstBunrui_Click(object sender, EventArgs e)
		{
			try
			{
				// The category master dialog receives its three grids. On Yes the large-category
				// list is rebuilt and set to 0, and the selection-change cascade then refreshes
				// the middle and small lists.
				var form = new frmMstListBunrui();
				form.SetForm(new RalraNo[] { form.sprDaiBunrui, form.sprChuBunrui, form.sprShoBunrui });
				if (form.ShowDialog() == DialogResult.Yes)
				{
					GcComboBox loc_cboDaiBunrui = cboDaiBunrui;
					Common.CreateComboBoxDaiBunrui(ref loc_cboDaiBunrui, true);
					cboDaiBunrui = loc_cboDaiBunrui;
					cboDaiBunrui.SelectedValue = 0;
				}

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}

		private void tsMenuItemMstPayment_Click(object sender, EventArgs e)
		{
			try
			{
				// No combo depends on the payment master here, so nothing is reloaded after this
				// dialog closes.
				var form = new frmMstListPayment();
				form.SetForm(new RalraNo[] { form.sprPaymentMethod, form.sprPaymentDetail });
				form.ShowDialog();

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}

		private void tsMenuItemMstCharge_Click(object sender, EventArgs e)
		{
			try
			{
				// The charge master dialog receives its single grid; its result is not checked.
				var form = new frmMstListCharge();
				form.SetForm(new RalraNo[] { form.sprMain });
				form.ShowDialog();

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var e1 = ex;
				Logger.WriteLog("{0}に失敗しました。", new string[] { "起動" });
				Logger.WriteLog(e1.Message, new object[0]);
				MessageBx.ShowExclamation("{0}に失敗しました。", new string[] { "起動" });
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// 購入先のSelectedIndexChanged
		/// </summary>
		private void cboShop_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Rebuilds the shop-detail list for the selected shop's id, then clears its text so no
			// detail from the previous shop remains.
			GcComboBox loc_cboShopDetail = cboShopDetail;
			Common.CreateComboBoxShopDetail(ref loc_cboShopDetail, Conversions.ToInteger(cboShop.SelectedValue));
			cboShopDetail = loc_cboShopDetail;
			cboShopDetail.Text = "";
		}

		/// <summary>
		/// 購入先のLeave
		/// </summary>
		private void cboShop_Leave(object sender, EventArgs e)
		{
			// Matches the typed text against each item's SubItems[2] value, exactly and
			// case-sensitively. The first match is selected, which fires SelectedIndexChanged and
			// rebuilds the detail list; with no match or an empty list, the typed text stays and
			// the selection does not change.
			GcComboBox target = (GcComboBox)sender;
			var index = target.Items.Count - 1;
			for (var i = 0; i <= index; i++)
			{
				if (Operators.ConditionalCompareObjectEqual(target.Items[i].SubItems[2].Value, target.Text, false))
				{
					target.SelectedIndex = i;
					break;
				}
			}
		}

		/// <summary>
		/// 大分類のSelectedIndexChanged
		/// </summary>
		private void cboDaiBunrui_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Builds the middle list for the selected large-category id with the same true flag as
			// Form_Load. Selecting index 0 fires cboChuBunrui_SelectedIndexChanged, which
			// refreshes the small list.
			GcComboBox loc_cboChuBunrui = cboChuBunrui;
			Common.CreateComboBoxChuBunrui(ref loc_cboChuBunrui, Conversions.ToInteger(cboDaiBunrui.SelectedValue), true);
			cboChuBunrui = loc_cboChuBunrui;
			cboChuBunrui.SelectedIndex = 0;
		}

		/// <summary>
		/// 中分類のSelectedIndexChanged
		/// </summary>
		private void cboChuBunrui_SelectedIndexChanged(object sender, EventArgs e)
		{
			GcComboBox loc_cboShoBunrui = cboShoBunrui;
			// The small list depends on both parent ids, so both are read here, and index 0 is
			// selected after the rebuild.
			Common.CreateComboBoxShoBunrui(ref loc_cboShoBunrui, Conversions.ToInteger(cboDaiBunrui.SelectedValue), Conversions.ToInteger(cboChuBunrui.SelectedValue), true);
			cboShoBunrui = loc_cboShoBunrui;
			cboShoBunrui.SelectedIndex = 0;
		}
		/// <summary>
		/// Copies both pickers on every change, whichever preset is active; this is why Form_Load
		/// replays the preset after restoring the picker values.
		/// </summary>
		private void dtDate_ValueChanged(object sender, EventArgs e)
		{
			DateFrom = dtDateFrom.Value;
			DateTo = dtDateTo.Value;
		}

		/// <summary>
		/// Edit is enabled only while at least one selection range exists; the event args are not
		/// read, so callers pass null.
		/// </summary>
		private void sprMain_SelectionChanged(object sender, FarPoint.Win.Spread.SelectionChangedEventArgs e)
		{
			// ボタン状態
			var sh = sprMain.ActiveSheet;
			tsButtonEdit.Enabled = (sh.GetSelections().Count() > 0);
			sh = null;
		}
		/// <summary>
		/// Non-short-circuit | over the three tests: only a left-button double-click on a data cell
		/// passes, and a column with CanFocus false (日付表示, 曜日) does not open the editor.
		/// </summary>
		private void sprMain_CellDoubleClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
		{
			// リストをダブルクリック？
			if (!(e.ColumnHeader | e.RowHeader | (e.Button != MouseButtons.Left)))
			{
				// フォーカス編集可能？
				if (sprMain.ActiveSheet.Columns[e.Column].CanFocus)
				{
					// 編集する
					tsButtonEdit.PerformClick();
				}
			}
		}

		/// <summary>
		/// Clears the old row's color across all columns, then colors the new row from the ヘッダ番号
		/// column to the last column; columns 0–2 are left alone, so the date and weekday columns
		/// keep their title color.
		/// </summary>
		private void sprMain_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
		{
			var sh = sprMain.ActiveSheet;
			// With 24 columns the range ends at index 23; checked turns an overflow into an
			// exception.
			sh.Cells[e.Row, 0, e.Row, checked(sh.Columns.Count - 1)].ResetBackColor();
			sh.Cells[e.NewRow, sh.Columns["ヘッダ番号"].Index, e.NewRow, checked(sh.Columns.Count - 1)].BackColor = SpreadUtil.SelectionBackColor;
			sh = null;
		}

		/// <summary>
		/// Uses the same row highlight as LeaveCell, but for selection changes: the active row is
		/// reset and e.CurrentRow is colored from ヘッダ番号 onward.
		/// </summary>
		private void sprMain_SelectionChanging(object sender, FarPoint.Win.Spread.SelectionChangingEventArgs e)
		{
			var sh = sprMain.ActiveSheet;
			sh.Cells[sh.ActiveRowIndex, 0, sh.ActiveRowIndex, checked(sh.Columns.Count - 1)].ResetBackColor();
			sh.Cells[e.CurrentRow, sh.Columns["ヘッダ番号"].Index, e.CurrentRow, checked(sh.Columns.Count - 1)].BackColor = SpreadUtil.SelectionBackColor;
			sh = null;
		}

		#endregion
	}
}
