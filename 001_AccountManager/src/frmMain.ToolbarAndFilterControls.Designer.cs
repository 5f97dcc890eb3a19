using System;
namespace AccountManager
{
    public partial class frmMain : BaseForm
    {
        internal virtual System.Windows.Forms.Label lblTitleInfo04
        {
            get
            {
                return _lblTitleInfo04;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo04 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuNew
        {
            get
            {
                return _tsMenuNew;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuNew = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemNewPurchase
        {
            get
            {
                return _tsMenuItemNewPurchase;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemNewPurchase != null)
                {
                    _tsMenuItemNewPurchase.Click -= tsMenuItemNewPurchase_Click;
                }

                _tsMenuItemNewPurchase = value;
                if (_tsMenuItemNewPurchase != null)
                {
                    _tsMenuItemNewPurchase.Click += tsMenuItemNewPurchase_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemNewInOut
        {
            get
            {
                return _tsMenuItemNewInOut;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemNewInOut != null)
                {
                    _tsMenuItemNewInOut.Click -= tsMenuItemNewInOut_Click;
                }

                _tsMenuItemNewInOut = value;
                if (_tsMenuItemNewInOut != null)
                {
                    _tsMenuItemNewInOut.Click += tsMenuItemNewInOut_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemNewBalance
        {
            get
            {
                return _tsMenuItemNewBalance;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemNewBalance != null)
                {
                    _tsMenuItemNewBalance.Click -= tsMenuItemNewBalance_Click;
                }

                _tsMenuItemNewBalance = value;
                if (_tsMenuItemNewBalance != null)
                {
                    _tsMenuItemNewBalance.Click += tsMenuItemNewBalance_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator2
        {
            get
            {
                return _ToolStripSeparator2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator2 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemNewCharge
        {
            get
            {
                return _tsMenuItemNewCharge;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemNewCharge != null)
                {
                    _tsMenuItemNewCharge.Click -= tsMenuItemNewCharge_Click;
                }

                _tsMenuItemNewCharge = value;
                if (_tsMenuItemNewCharge != null)
                {
                    _tsMenuItemNewCharge.Click += tsMenuItemNewCharge_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemBackup
        {
            get
            {
                return _tsMenuItemBackup;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemBackup != null)
                {
                    _tsMenuItemBackup.Click -= tsMenuItemBackup_Click;
                }

                _tsMenuItemBackup = value;
                if (_tsMenuItemBackup != null)
                {
                    _tsMenuItemBackup.Click += tsMenuItemBackup_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemAllDelete
        {
            get
            {
                return _tsMenuItemAllDelete;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemAllDelete != null)
                {
                    _tsMenuItemAllDelete.Click -= tsMenuItemAllDelete_Click;
                }

                _tsMenuItemAllDelete = value;
                if (_tsMenuItemAllDelete != null)
                {
                    _tsMenuItemAllDelete.Click += tsMenuItemAllDelete_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemExcel
        {
            get
            {
                return _tsMenuItemExcel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemExcel != null)
                {
                    _tsMenuItemExcel.Click -= tsMenuItemExcel_Click;
                }

                _tsMenuItemExcel = value;
                if (_tsMenuItemExcel != null)
                {
                    _tsMenuItemExcel.Click += tsMenuItemExcel_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator3
        {
            get
            {
                return _ToolStripSeparator3;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator3 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuList
        {
            get
            {
                return _tsMenuList;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuList = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemListProduct
        {
            get
            {
                return _tsMenuItemListProduct;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemListProduct != null)
                {
                    _tsMenuItemListProduct.Click -= MenuListProduct_Click;
                }

                _tsMenuItemListProduct = value;
                if (_tsMenuItemListProduct != null)
                {
                    _tsMenuItemListProduct.Click += MenuListProduct_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemListPayment
        {
            get
            {
                return _tsMenuItemListPayment;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemListPayment != null)
                {
                    _tsMenuItemListPayment.Click -= MenuListPayment_Click;
                }

                _tsMenuItemListPayment = value;
                if (_tsMenuItemListPayment != null)
                {
                    _tsMenuItemListPayment.Click += MenuListPayment_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator4
        {
            get
            {
                return _ToolStripSeparator4;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator4 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemAggregate
        {
            get
            {
                return _tsMenuItemAggregate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemAggregate != null)
                {
                    _tsMenuItemAggregate.Click -= MenuAggregate_Click;
                }

                _tsMenuItemAggregate = value;
                if (_tsMenuItemAggregate != null)
                {
                    _tsMenuItemAggregate.Click += MenuAggregate_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Panel pnlBalance
        {
            get
            {
                return _pnlBalance;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlBalance = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDayNext
        {
            get
            {
                return _btnDayNext;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDayNext != null)
                {
                    _btnDayNext.Click -= btnDayNext_Click;
                }

                _btnDayNext = value;
                if (_btnDayNext != null)
                {
                    _btnDayNext.Click += btnDayNext_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDayPrev
        {
            get
            {
                return _btnDayPrev;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDayPrev != null)
                {
                    _btnDayPrev.Click -= btnDayPrev_Click;
                }

                _btnDayPrev = value;
                if (_btnDayPrev != null)
                {
                    _btnDayPrev.Click += btnDayPrev_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtRemarks
        {
            get
            {
                return _txtRemarks;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtRemarks = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleRemarks
        {
            get
            {
                return _lblTitleRemarks;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleRemarks = value;
            }
        }

        internal virtual System.Windows.Forms.Panel pnlRemarks
        {
            get
            {
                return _pnlRemarks;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _pnlRemarks = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcCheckBox chkRemarks
        {
            get
            {
                return _chkRemarks;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _chkRemarks = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnClear
        {
            get
            {
                return _btnClear;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClear != null)
                {
                    _btnClear.Click -= btnClear_Click;
                }

                _btnClear = value;
                if (_btnClear != null)
                {
                    _btnClear.Click += btnClear_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitlePaymentMethod
        {
            get
            {
                return _lblTitlePaymentMethod;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitlePaymentMethod = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentMethod
        {
            get
            {
                return _cboPaymentMethod;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged -= cboPaymentMethod_SelectedIndexChanged;
                }

                _cboPaymentMethod = value;
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged += cboPaymentMethod_SelectedIndexChanged;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton5
        {
            get
            {
                return _DropDownButton5;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton5 = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentDetail
        {
            get
            {
                return _cboPaymentDetail;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboPaymentDetail = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton6
        {
            get
            {
                return _DropDownButton6;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton6 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStrip tsMain
        {
            get
            {
                return _tsMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonClose
        {
            get
            {
                return _tsButtonClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonClose != null)
                {
                    _tsButtonClose.Click -= MenuClose_Click;
                }

                _tsButtonClose = value;
                if (_tsButtonClose != null)
                {
                    _tsButtonClose.Click += MenuClose_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonProduct
        {
            get
            {
                return _tsButtonProduct;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonProduct != null)
                {
                    _tsButtonProduct.Click -= MenuListProduct_Click;
                }

                _tsButtonProduct = value;
                if (_tsButtonProduct != null)
                {
                    _tsButtonProduct.Click += MenuListProduct_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonPayment
        {
            get
            {
                return _tsButtonPayment;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonPayment != null)
                {
                    _tsButtonPayment.Click -= MenuListPayment_Click;
                }

                _tsButtonPayment = value;
                if (_tsButtonPayment != null)
                {
                    _tsButtonPayment.Click += MenuListPayment_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator5
        {
            get
            {
                return _ToolStripSeparator5;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator5 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonAggregate
        {
            get
            {
                return _tsButtonAggregate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonAggregate != null)
                {
                    _tsButtonAggregate.Click -= MenuAggregate_Click;
                }

                _tsButtonAggregate = value;
                if (_tsButtonAggregate != null)
                {
                    _tsButtonAggregate.Click += MenuAggregate_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleInfo01
        {
            get
            {
                return _lblTitleInfo01;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo01 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonEdit
        {
            get
            {
                return _tsButtonEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonEdit != null)
                {
                    _tsButtonEdit.Click -= MenuEdit_Click;
                }

                _tsButtonEdit = value;
                if (_tsButtonEdit != null)
                {
                    _tsButtonEdit.Click += MenuEdit_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator6
        {
            get
            {
                return _ToolStripSeparator6;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator6 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonDelete
        {
            get
            {
                return _tsButtonDelete;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonDelete != null)
                {
                    _tsButtonDelete.Click -= MenuDelete_Click;
                }

                _tsButtonDelete = value;
                if (_tsButtonDelete != null)
                {
                    _tsButtonDelete.Click += MenuDelete_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnToday
        {
            get
            {
                return _btnToday;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnToday != null)
                {
                    _btnToday.Click -= btnToday_Click;
                }

                _btnToday = value;
                if (_btnToday != null)
                {
                    _btnToday.Click += btnToday_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDateLast30
        {
            get
            {
                return _btnDateLast30;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDateLast30 != null)
                {
                    _btnDateLast30.Click -= btnDate_Click;
                }

                _btnDateLast30 = value;
                if (_btnDateLast30 != null)
                {
                    _btnDateLast30.Click += btnDate_Click;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtAll
        {
            get
            {
                return _txtAll;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtAll = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleAll
        {
            get
            {
                return _lblTitleAll;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleAll = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboImageCondition
        {
            get
            {
                return _cboImageCondition;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboImageCondition = value;
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton8
        {
            get
            {
                return _DropDownButton8;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _DropDownButton8 = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleImage
        {
            get
            {
                return _lblTitleImage;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleImage = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripLabel tsLabelCount
        {
            get
            {
                return _tsLabelCount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsLabelCount = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator7
        {
            get
            {
                return _ToolStripSeparator7;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator7 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemOutputImage
        {
            get
            {
                return _tsMenuItemOutputImage;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemOutputImage != null)
                {
                    _tsMenuItemOutputImage.Click -= tsMenuItemOutputImage_Click;
                }

                _tsMenuItemOutputImage = value;
                if (_tsMenuItemOutputImage != null)
                {
                    _tsMenuItemOutputImage.Click += tsMenuItemOutputImage_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripLabel tsLabelImageCount
        {
            get
            {
                return _tsLabelImageCount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsLabelImageCount = value;
            }
        }

        private int[] PaymentMethodCode
        {
            get
            {
                return _PaymentMethodCode;
            }

            set
            {
                _PaymentMethodCode = value;
            }
        }

        private int[] PaymentDetailCode
        {
            get
            {
                return _PaymentDetailCode;
            }

            set
            {
                _PaymentDetailCode = value;
            }
        }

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
    }
}
