using System;
using System.Runtime.CompilerServices;

namespace AccountManager
{
    public partial class frmInputInOut : BaseForm
    {

        internal virtual System.Windows.Forms.Panel pnlHeader { get; set; }



        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentDetail { get; set; }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton4 { get; set; }


        internal virtual GrapeCity.Win.Editors.GcComboBox cboPaymentMethod
        {
            get
            {
                return _cboPaymentMethod;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = cboPaymentMethod_SelectedIndexChanged;
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged -= value1;
                }

                _cboPaymentMethod = value;
                if (_cboPaymentMethod != null)
                {
                    _cboPaymentMethod.SelectedIndexChanged += value1;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton3 { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleRemarks { get; set; }

        internal virtual GrapeCity.Win.Editors.GcDate dtDate { get; set; }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton2 { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleDate { get; set; }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtRemarks { get; set; }
        internal virtual System.Windows.Forms.Panel pnlPayment { get; set; }

        internal virtual System.Windows.Forms.Label lblSum { get; set; }
        internal virtual GrapeCity.Win.Editors.GcTextBox txtAmountRemarks { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleSum { get; set; }

        internal virtual System.Windows.Forms.Label lblTitlePaymentMethod { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleAmountRemarks { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleAmount { get; set; }

        internal virtual System.Windows.Forms.Label lblTitle02 { get; set; }



        internal virtual GrapeCity.Win.Buttons.GcButton btnClearAmount
        {
            get
            {
                return _btnClearAmount;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnClearAmount_Click;
                if (_btnClearAmount != null)
                {
                    _btnClearAmount.Click -= value1;
                }

                _btnClearAmount = value;
                if (_btnClearAmount != null)
                {
                    _btnClearAmount.Click += value1;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcNumber numAmount { get; set; }
        internal virtual System.Windows.Forms.Panel pnlKubun { get; set; }


        internal virtual GrapeCity.Win.Buttons.GcRadioButton rbKubunOut { get; set; }

        internal virtual GrapeCity.Win.Buttons.GcRadioButton rbKubunIn { get; set; }


        internal virtual FarPoint.Win.Spread.RalraNo sprAmount
        {
            get
            {
                return _sprAmount;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                FarPoint.Win.Spread.SelectionChangedEventHandler value1 = sprAmount_SelectionChanged;
                if (_sprAmount != null)
                {
                    _sprAmount.SelectionChanged -= value1;
                }

                _sprAmount = value;
                if (_sprAmount != null)
                {
                    _sprAmount.SelectionChanged += value1;
                }
            }
        }

        internal virtual FarPoint.Win.Spread.SheetView sprAmount_Sheet1 { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleKubun { get; set; }

        internal virtual System.Windows.Forms.Label lblTitleDescription { get; set; }



        internal virtual GrapeCity.Win.Buttons.GcButton btnDeleteAmount
        {
            get
            {
                return _btnDeleteAmount;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnDeleteAmount_Click;
                if (_btnDeleteAmount != null)
                {
                    _btnDeleteAmount.Click -= value1;
                }

                _btnDeleteAmount = value;
                if (_btnDeleteAmount != null)
                {
                    _btnDeleteAmount.Click += value1;
                }
            }
        }



        internal virtual GrapeCity.Win.Containers.GcTabControl tabImage
        {
            get
            {
                return _tabImage;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = tabImage_SelectedIndexChanged;
                if (_tabImage != null)
                {
                    _tabImage.SelectedIndexChanged -= value1;
                }

                _tabImage = value;
                if (_tabImage != null)
                {
                    _tabImage.SelectedIndexChanged += value1;
                }
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像01 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage01 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像02 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage02 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像03 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage03 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像04 { get; set; }


        internal virtual System.Windows.Forms.PictureBox pbImage04 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像05 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage05 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像06 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage06 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像07 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage07 { get; set; }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像08 { get; set; }

        internal virtual System.Windows.Forms.PictureBox pbImage08 { get; set; }



        internal virtual GrapeCity.Win.Buttons.GcButton btnImageClear
        {
            get
            {
                return _btnImageClear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnImageClear_Click;
                if (_btnImageClear != null)
                {
                    _btnImageClear.Click -= value1;
                }

                _btnImageClear = value;
                if (_btnImageClear != null)
                {
                    _btnImageClear.Click += value1;
                }
            }
        }



        internal virtual GrapeCity.Win.Buttons.GcButton btnImageSelect
        {
            get
            {
                return _btnImageSelect;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnImageSelect_Click;
                if (_btnImageSelect != null)
                {
                    _btnImageSelect.Click -= value1;
                }

                _btnImageSelect = value;
                if (_btnImageSelect != null)
                {
                    _btnImageSelect.Click += value1;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcComboBox cboShopDetail { get; set; }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton9 { get; set; }


        internal virtual GrapeCity.Win.Editors.GcComboBox cboShop
        {
            get
            {
                return _cboShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = cboShop_SelectedIndexChanged;
                EventHandler value2 = cboShop_Leave;
                if (_cboShop != null)
                {
                    _cboShop.SelectedIndexChanged -= value1;
                    _cboShop.Leave -= value2;
                }

                _cboShop = value;
                if (_cboShop != null)
                {
                    _cboShop.SelectedIndexChanged += value1;
                    _cboShop.Leave += value2;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.DropDownButton DropDownButton1 { get; set; }

        internal virtual System.Windows.Forms.SplitContainer SplitContainer1 { get; set; }



        internal virtual GrapeCity.Win.Buttons.GcButton btnEditAmount
        {
            get
            {
                return _btnEditAmount;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnEditAmount_Click;
                if (_btnEditAmount != null)
                {
                    _btnEditAmount.Click -= value1;
                }

                _btnEditAmount = value;
                if (_btnEditAmount != null)
                {
                    _btnEditAmount.Click += value1;
                }
            }
        }



        internal virtual GrapeCity.Win.Buttons.GcButton btnImageKaiten
        {
            get
            {
                return _btnImageKaiten;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnImageKaiten_Click;
                if (_btnImageKaiten != null)
                {
                    _btnImageKaiten.Click -= value1;
                }

                _btnImageKaiten = value;
                if (_btnImageKaiten != null)
                {
                    _btnImageKaiten.Click += value1;
                }
            }
        }

        internal virtual System.Windows.Forms.Label lblTitleInfo04 { get; set; }



        internal virtual GrapeCity.Win.Buttons.GcButton btnImageDisp
        {
            get
            {
                return _btnImageDisp;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = btnImageDisp_Click;
                if (_btnImageDisp != null)
                {
                    _btnImageDisp.Click -= value1;
                }

                _btnImageDisp = value;
                if (_btnImageDisp != null)
                {
                    _btnImageDisp.Click += value1;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuFile { get; set; }



        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemSave
        {
            get
            {
                return _tsMenuItemSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = MenuSave_Click;
                if (_tsMenuItemSave != null)
                {
                    _tsMenuItemSave.Click -= value1;
                }

                _tsMenuItemSave = value;
                if (_tsMenuItemSave != null)
                {
                    _tsMenuItemSave.Click += value1;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator1 { get; set; }



        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemVersion
        {
            get
            {
                return _tsMenuItemVersion;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = tsMenuItemVersion_Click;
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click -= value1;
                }

                _tsMenuItemVersion = value;
                if (_tsMenuItemVersion != null)
                {
                    _tsMenuItemVersion.Click += value1;
                }
            }
        }


        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemClose
        {
            get
            {
                return _tsMenuItemClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = MenuClose_Click;
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click -= value1;
                }

                _tsMenuItemClose = value;
                if (_tsMenuItemClose != null)
                {
                    _tsMenuItemClose.Click += value1;
                }
            }
        }
    }
}
