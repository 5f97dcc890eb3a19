using System;

namespace AccountManager
{
    public partial class frmMain : BaseForm
    {
        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton1
        {
            get
            {
                return _DropDownButton1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton1 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton2
        {
            get
            {
                return _DropDownButton2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton2 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton3
        {
            get
            {
                return _DropDownButton3;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton3 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton4
        {
            get
            {
                return _DropDownButton4;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton4 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton7
        {
            get
            {
                return _DropDownButton7;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton7 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton9
        {
            get
            {
                return _DropDownButton9;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton9 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator1 = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnBalance
        {
            get
            {
                return _btnBalance;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnBalance != null)
                {
                    _btnBalance.Click -= btnBalance_Click;
                }

                _btnBalance = value;
                if (_btnBalance != null)
                {
                    _btnBalance.Click += btnBalance_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnCharge
        {
            get
            {
                return _btnCharge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCharge != null)
                {
                    _btnCharge.Click -= btnCharge_Click;
                }

                _btnCharge = value;
                if (_btnCharge != null)
                {
                    _btnCharge.Click += btnCharge_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateAllPeriod
        {
            get
            {
                return _btnDateAllPeriod;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDateAllPeriod != null)
                {
                    _btnDateAllPeriod.Click -= btnDate_Click;
                }

                _btnDateAllPeriod = value;
                if (_btnDateAllPeriod != null)
                {
                    _btnDateAllPeriod.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDatePeriod
        {
            get
            {
                return _btnDatePeriod;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDatePeriod != null)
                {
                    _btnDatePeriod.Click -= btnDate_Click;
                }

                _btnDatePeriod = value;
                if (_btnDatePeriod != null)
                {
                    _btnDatePeriod.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateThisMonth
        {
            get
            {
                return _btnDateThisMonth;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDateThisMonth != null)
                {
                    _btnDateThisMonth.Click -= btnDate_Click;
                }

                _btnDateThisMonth = value;
                if (_btnDateThisMonth != null)
                {
                    _btnDateThisMonth.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateThisYear
        {
            get
            {
                return _btnDateThisYear;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDateThisYear != null)
                {
                    _btnDateThisYear.Click -= btnDate_Click;
                }

                _btnDateThisYear = value;
                if (_btnDateThisYear != null)
                {
                    _btnDateThisYear.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateToday
        {
            get
            {
                return _btnDateToday;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDateToday != null)
                {
                    _btnDateToday.Click -= btnDate_Click;
                }

                _btnDateToday = value;
                if (_btnDateToday != null)
                {
                    _btnDateToday.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDown
        {
            get
            {
                return _btnDown;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDown != null)
                {
                    _btnDown.Click -= btnDown_Click;
                }

                _btnDown = value;
                if (_btnDown != null)
                {
                    _btnDown.Click += btnDown_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnInOut
        {
            get
            {
                return _btnInOut;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnInOut != null)
                {
                    _btnInOut.Click -= btnInOut_Click;
                }

                _btnInOut = value;
                if (_btnInOut != null)
                {
                    _btnInOut.Click += btnInOut_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnPurchase
        {
            get
            {
                return _btnPurchase;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPurchase != null)
                {
                    _btnPurchase.Click -= btnPurchase_Click;
                }

                _btnPurchase = value;
                if (_btnPurchase != null)
                {
                    _btnPurchase.Click += btnPurchase_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnSearch
        {
            get
            {
                return _btnSearch;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnUp
        {
            get
            {
                return _btnUp;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnUp != null)
                {
                    _btnUp.Click -= btnUp_Click;
                }

                _btnUp = value;
                if (_btnUp != null)
                {
                    _btnUp.Click += btnUp_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboShop
        {
            get
            {
                return _cboShop;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboShop != null)
                {
                    _cboShop.SelectedIndexChanged -= cboShop_SelectedIndexChanged;
                    _cboShop.Leave -= cboShop_Leave;
                }

                _cboShop = value;
                if (_cboShop != null)
                {
                    _cboShop.SelectedIndexChanged += cboShop_SelectedIndexChanged;
                    _cboShop.Leave += cboShop_Leave;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboShopDetail
        {
            get
            {
                return _cboShopDetail;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboShopDetail = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboShubetsu
        {
            get
            {
                return _cboShubetsu;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboShubetsu = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcDate dtBase
        {
            get
            {
                return _dtBase;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dtBase != null)
                {
                    _dtBase.ValueChanged -= dtBase_ValueChanged;
                }

                _dtBase = value;
                if (_dtBase != null)
                {
                    _dtBase.ValueChanged += dtBase_ValueChanged;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcDate dtDateFrom
        {
            get
            {
                return _dtDateFrom;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dtDateFrom != null)
                {
                    _dtDateFrom.ValueChanged -= dtDate_ValueChanged;
                }

                _dtDateFrom = value;
                if (_dtDateFrom != null)
                {
                    _dtDateFrom.ValueChanged += dtDate_ValueChanged;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcDate dtDateTo
        {
            get
            {
                return _dtDateTo;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dtDateTo != null)
                {
                    _dtDateTo.ValueChanged -= dtDate_ValueChanged;
                }

                _dtDateTo = value;
                if (_dtDateTo != null)
                {
                    _dtDateTo.ValueChanged += dtDate_ValueChanged;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitle01
        {
            get
            {
                return _lblTitle01;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitle01 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleBaseDate
        {
            get
            {
                return _lblTitleBaseDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleBaseDate = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleDate
        {
            get
            {
                return _lblTitleDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleDate = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleShop
        {
            get
            {
                return _lblTitleShop;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleShop = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleShubetsu
        {
            get
            {
                return _lblTitleShubetsu;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleShubetsu = value;
            }
        }

        internal virtual System.Windows.Forms.MenuStrip msMain
        {
            get
            {
                return _msMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _msMain = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlBase
        {
            get
            {
                return _pnlBase;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlBase = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlDate
        {
            get
            {
                return _pnlDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlDate = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlPeriod
        {
            get
            {
                return _pnlPeriod;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlPeriod = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlSearch
        {
            get
            {
                return _pnlSearch;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlSearch = value;
            }
        }

        internal virtual FarPoint.Win.Spread.RalraNo sprBalance
        {
            get
            {
                return _sprBalance;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sprBalance = value;
            }
        }

        internal virtual FarPoint.Win.Spread.SheetView sprBalance_Sheet1
        {
            get
            {
                return _sprBalance_Sheet1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sprBalance_Sheet1 = value;
            }
        }

        internal virtual FarPoint.Win.Spread.RalraNo sprMain
        {
            get
            {
                return _sprMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged -= sprMain_SelectionChanged;
                    _sprMain.CellDoubleClick -= sprMain_CellDoubleClick;
                    _sprMain.LeaveCell -= sprMain_LeaveCell;
                    _sprMain.SelectionChanging -= sprMain_SelectionChanging;
                }

                _sprMain = value;
                if (_sprMain != null)
                {
                    _sprMain.SelectionChanged += sprMain_SelectionChanged;
                    _sprMain.CellDoubleClick += sprMain_CellDoubleClick;
                    _sprMain.LeaveCell += sprMain_LeaveCell;
                    _sprMain.SelectionChanging += sprMain_SelectionChanging;
                }
            }
        }

        internal virtual FarPoint.Win.Spread.SheetView sprMain_Sheet1
        {
            get
            {
                return _sprMain_Sheet1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _sprMain_Sheet1 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuFile
        {
            get
            {
                return _tsMenuFile;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuFile = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemClose
        {
            get
            {
                return _tsMenuItemClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click -= MenuClose_Click;
                }

                _tsMenuItemClose = value;
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click += MenuClose_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemDeleteSetting
        {
            get
            {
                return _tsMenuItemDeleteSetting;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemDeleteSetting != null)
                {
                    _tsMenuItemDeleteSetting.Click -= tsMenuItemDeleteSetting_Click;
                }

                _tsMenuItemDeleteSetting = value;
                if (_tsMenuItemDeleteSetting != null)
                {
                    _tsMenuItemDeleteSetting.Click += tsMenuItemDeleteSetting_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemMstBunrui
        {
            get
            {
                return _tsMenuItemMstBunrui;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemMstBunrui != null)
                {
                    _tsMenuItemMstBunrui.Click -= tsMenuItemMstBunrui_Click;
                }

                _tsMenuItemMstBunrui = value;
                if (_tsMenuItemMstBunrui != null)
                {
                    _tsMenuItemMstBunrui.Click += tsMenuItemMstBunrui_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemMstCharge
        {
            get
            {
                return _tsMenuItemMstCharge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemMstCharge != null)
                {
                    _tsMenuItemMstCharge.Click -= tsMenuItemMstCharge_Click;
                }

                _tsMenuItemMstCharge = value;
                if (_tsMenuItemMstCharge != null)
                {
                    _tsMenuItemMstCharge.Click += tsMenuItemMstCharge_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemMstPayment
        {
            get
            {
                return _tsMenuItemMstPayment;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemMstPayment != null)
                {
                    _tsMenuItemMstPayment.Click -= tsMenuItemMstPayment_Click;
                }

                _tsMenuItemMstPayment = value;
                if (_tsMenuItemMstPayment != null)
                {
                    _tsMenuItemMstPayment.Click += tsMenuItemMstPayment_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemMstShop
        {
            get
            {
                return _tsMenuItemMstShop;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemMstShop != null)
                {
                    _tsMenuItemMstShop.Click -= tsMenuItemMstShop_Click;
                }

                _tsMenuItemMstShop = value;
                if (_tsMenuItemMstShop != null)
                {
                    _tsMenuItemMstShop.Click += tsMenuItemMstShop_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemOpenPhoto
        {
            get
            {
                return _tsMenuItemOpenPhoto;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemOpenPhoto != null)
                {
                    _tsMenuItemOpenPhoto.Click -= tsMenuItemOpenPhoto_Click;
                }

                _tsMenuItemOpenPhoto = value;
                if (_tsMenuItemOpenPhoto != null)
                {
                    _tsMenuItemOpenPhoto.Click += tsMenuItemOpenPhoto_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemVersion
        {
            get
            {
                return _tsMenuItemVersion;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click -= tsMenuItemVersion_Click;
                }

                _tsMenuItemVersion = value;
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click += tsMenuItemVersion_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuSetting
        {
            get
            {
                return _tsMenuSetting;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuSetting = value;
            }
        }

        private int[] _PaymentMethodCode;

        private int[] _PaymentDetailCode;

        private DateTime? _DateFrom;

        private DateTime? _DateTo;
    }
}
