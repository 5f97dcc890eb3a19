namespace AccountManager
{
    public partial class frmInputInOut : BaseForm
    {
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

        internal virtual GrapeCity.Win.Buttons.GcButton btnAddAmount
        {
            get
            {
                return _btnAddAmount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnAddAmount != null)
                {
                    _btnAddAmount.Click -= btnAddAmount_Click;
                }

                _btnAddAmount = value;
                if (_btnAddAmount != null)
                {
                    _btnAddAmount.Click += btnAddAmount_Click;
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

        internal virtual System.Windows.Forms.Label lblTitleInfo02
        {
            get
            {
                return _lblTitleInfo02;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo02 = value;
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

        internal virtual System.Windows.Forms.ToolStripButton tsButtonCopySave
        {
            get
            {
                return _tsButtonCopySave;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonCopySave != null)
                {
                    _tsButtonCopySave.Click -= MenuCopySave_Click;
                }

                _tsButtonCopySave = value;
                if (_tsButtonCopySave != null)
                {
                    _tsButtonCopySave.Click += MenuCopySave_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripButton tsButtonSave
        {
            get
            {
                return _tsButtonSave;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsButtonSave != null)
                {
                    _tsButtonSave.Click -= MenuSave_Click;
                }

                _tsButtonSave = value;
                if (_tsButtonSave != null)
                {
                    _tsButtonSave.Click += MenuSave_Click;
                }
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

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuEdit
        {
            get
            {
                return _tsMenuEdit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuEdit = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemClearImage
        {
            get
            {
                return _tsMenuItemClearImage;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemClearImage != null)
                {
                    _tsMenuItemClearImage.Click -= tsMenuItemClearImage_Click;
                }

                _tsMenuItemClearImage = value;
                if (_tsMenuItemClearImage != null)
                {
                    _tsMenuItemClearImage.Click += tsMenuItemClearImage_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripMenuItem tsMenuItemCopySave
        {
            get
            {
                return _tsMenuItemCopySave;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_tsMenuItemCopySave != null)
                {
                    _tsMenuItemCopySave.Click -= MenuCopySave_Click;
                }

                _tsMenuItemCopySave = value;
                if (_tsMenuItemCopySave != null)
                {
                    _tsMenuItemCopySave.Click += MenuCopySave_Click;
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
    }
}
