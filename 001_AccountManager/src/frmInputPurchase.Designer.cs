using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AccountManager
{
    public partial class frmInputPurchase : BaseForm
    {
        internal virtual GrapeCity.Win.Buttons.GcButton btnEditDetail
        {
            get { return _btnEditDetail; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnEditDetail_Click;
                EventHandler eventHandler2 = btnEditDetail_EnabledChanged;
                var componentArtDMSButton = _btnEditDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                    componentArtDMSButton.EnabledChanged -= eventHandler2;
                }

                _btnEditDetail = value;
                componentArtDMSButton = _btnEditDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                    componentArtDMSButton.EnabledChanged += eventHandler2;
                }
            }
        }

        internal virtual Panel pnlSum
        {
            get
            {
                return _pnlSum;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlSum = value;
            }
        }

        internal virtual PictureBox pbImage01
        {
            get
            {
                return _pbImage01;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage01 = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnImageSelect
        {
            get { return _btnImageSelect; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnImageSelect_Click;
                var componentArtDMSButton = _btnImageSelect;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnImageSelect = value;
                componentArtDMSButton = _btnImageSelect;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnImageClear
        {
            get { return _btnImageClear; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnImageClear_Click;
                var componentArtDMSButton = _btnImageClear;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnImageClear = value;
                componentArtDMSButton = _btnImageClear;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabControl tabImage
        {
            get { return _tabImage; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tabImage_SelectedIndexChanged;
                var comparisonBoard = _tabImage;
                if (comparisonBoard != null)
                {
                    comparisonBoard.SelectedIndexChanged -= eventHandler;
                }

                _tabImage = value;
                comparisonBoard = _tabImage;
                if (comparisonBoard != null)
                {
                    comparisonBoard.SelectedIndexChanged += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像01
        {
            get
            {
                return _画像01;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像01 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像02
        {
            get
            {
                return _画像02;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像02 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像03
        {
            get
            {
                return _画像03;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像03 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像04
        {
            get
            {
                return _画像04;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像04 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像05
        {
            get
            {
                return _画像05;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像05 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像06
        {
            get
            {
                return _画像06;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像06 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像07
        {
            get
            {
                return _画像07;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像07 = value;
            }
        }

        internal virtual GrapeCity.Win.Containers.GcTabPage 画像08
        {
            get
            {
                return _画像08;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _画像08 = value;
            }
        }

        internal virtual PictureBox pbImage02
        {
            get
            {
                return _pbImage02;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage02 = value;
            }
        }

        internal virtual PictureBox pbImage03
        {
            get
            {
                return _pbImage03;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage03 = value;
            }
        }

        internal virtual PictureBox pbImage04
        {
            get
            {
                return _pbImage04;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage04 = value;
            }
        }

        internal virtual PictureBox pbImage05
        {
            get
            {
                return _pbImage05;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage05 = value;
            }
        }

        internal virtual PictureBox pbImage06
        {
            get
            {
                return _pbImage06;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage06 = value;
            }
        }

        internal virtual PictureBox pbImage07
        {
            get
            {
                return _pbImage07;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage07 = value;
            }
        }

        internal virtual PictureBox pbImage08
        {
            get
            {
                return _pbImage08;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImage08 = value;
            }
        }

        internal virtual MenuStrip msMain
        {
            get
            {
                return _msMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _msMain = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuFile
        {
            get
            {
                return _tsMenuFile;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuFile = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemClose
        {
            get
            {
                return _tsMenuItemClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuClose_Click;
                var toolStripMenuItem = _tsMenuItemClose;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemClose = value;
                toolStripMenuItem = _tsMenuItemClose;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuEdit
        {
            get
            {
                return _tsMenuEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuEdit = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemClearImage
        {
            get
            {
                return _tsMenuItemClearImage;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemClearImage_Click;
                var toolStripMenuItem = _tsMenuItemClearImage;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemClearImage = value;
                toolStripMenuItem = _tsMenuItemClearImage;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual SplitContainer SplitContainer1
        {
            get
            {
                return _SplitContainer1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _SplitContainer1 = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnEditPayment
        {
            get { return _btnEditPayment; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnEditPayment_Click;
                var componentArtDMSButton = _btnEditPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnEditPayment = value;
                componentArtDMSButton = _btnEditPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDeletePayment
        {
            get { return _btnDeletePayment; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnDeletePayment_Click;
                var componentArtDMSButton = _btnDeletePayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnDeletePayment = value;
                componentArtDMSButton = _btnDeletePayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtHinmei
        {
            get { return _txtHinmei; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = txtHinmei_Leave;
                var companyArtTextBox = _txtHinmei;
                if (companyArtTextBox != null)
                {
                    companyArtTextBox.Leave -= eventHandler;
                }

                _txtHinmei = value;
                companyArtTextBox = _txtHinmei;
                if (companyArtTextBox != null)
                {
                    companyArtTextBox.Leave += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnImageKaiten
        {
            get { return _btnImageKaiten; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnImageKaiten_Click;
                var componentArtDMSButton = _btnImageKaiten;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnImageKaiten = value;
                componentArtDMSButton = _btnImageKaiten;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual Label lblTitleInfo04
        {
            get
            {
                return _lblTitleInfo04;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo04 = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDownDetail
        {
            get { return _btnDownDetail; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnDownDetail_Click;
                var componentArtDMSButton = _btnDownDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnDownDetail = value;
                componentArtDMSButton = _btnDownDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnUpDetail
        {
            get { return _btnUpDetail; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnUpDetail_Click;
                var componentArtDMSButton = _btnUpDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnUpDetail = value;
                componentArtDMSButton = _btnUpDetail;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnDownPayment
        {
            get { return _btnDownPayment; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnDownPayment_Click;
                var componentArtDMSButton = _btnDownPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnDownPayment = value;
                componentArtDMSButton = _btnDownPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnUpPayment
        {
            get { return _btnUpPayment; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnUpPayment_Click;
                var componentArtDMSButton = _btnUpPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnUpPayment = value;
                componentArtDMSButton = _btnUpPayment;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuSetting
        {
            get
            {
                return _tsMenuSetting;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMenuSetting = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemMstShop
        {
            get
            {
                return _tsMenuItemMstShop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemMstShop_Click;
                var toolStripMenuItem = _tsMenuItemMstShop;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemMstShop = value;
                toolStripMenuItem = _tsMenuItemMstShop;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemMstBunrui
        {
            get
            {
                return _tsMenuItemMstBunrui;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemMstBunrui_Click;
                var toolStripMenuItem = _tsMenuItemMstBunrui;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemMstBunrui = value;
                toolStripMenuItem = _tsMenuItemMstBunrui;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual GrapeCity.Win.Editors.GcTextBox txtRemarks
        {
            get
            {
                return _txtRemarks;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtRemarks = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemMstPayment
        {
            get
            {
                return _tsMenuItemMstPayment;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemMstPayment_Click;
                var toolStripMenuItem = _tsMenuItemMstPayment;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemMstPayment = value;
                toolStripMenuItem = _tsMenuItemMstPayment;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual Label lblTitleInfo05
        {
            get
            {
                return _lblTitleInfo05;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo05 = value;
            }
        }

        internal virtual Label lblTitleInfo06
        {
            get
            {
                return _lblTitleInfo06;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblTitleInfo06 = value;
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemVersion
        {
            get
            {
                return _tsMenuItemVersion;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemVersion_Click;
                var toolStripMenuItem = _tsMenuItemVersion;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemVersion = value;
                toolStripMenuItem = _tsMenuItemVersion;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemMstCharge
        {
            get
            {
                return _tsMenuItemMstCharge;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = tsMenuItemMstCharge_Click;
                var toolStripMenuItem = _tsMenuItemMstCharge;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemMstCharge = value;
                toolStripMenuItem = _tsMenuItemMstCharge;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemSave
        {
            get
            {
                return _tsMenuItemSave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuSave_Click;
                var toolStripMenuItem = _tsMenuItemSave;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemSave = value;
                toolStripMenuItem = _tsMenuItemSave;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripMenuItem tsMenuItemCopySave
        {
            get
            {
                return _tsMenuItemCopySave;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MenuCopySave_Click;
                var toolStripMenuItem = _tsMenuItemCopySave;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click -= eventHandler;
                }

                _tsMenuItemCopySave = value;
                toolStripMenuItem = _tsMenuItemCopySave;
                if (toolStripMenuItem != null)
                {
                    toolStripMenuItem.Click += eventHandler;
                }
            }
        }

        internal virtual ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator1 = value;
            }
        }

        internal virtual GrapeCity.Win.Buttons.GcButton btnImageDisp
        {
            get { return _btnImageDisp; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnImageDisp_Click;
                var componentArtDMSButton = _btnImageDisp;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click -= eventHandler;
                }

                _btnImageDisp = value;
                componentArtDMSButton = _btnImageDisp;
                if (componentArtDMSButton != null)
                {
                    componentArtDMSButton.Click += eventHandler;
                }
            }
        }

        internal virtual Panel pnlDetailImage
        {
            get
            {
                return _pnlDetailImage;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pnlDetailImage = value;
            }
        }

        internal virtual PictureBox pbImageDetail03
        {
            get
            {
                return _pbImageDetail03;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImageDetail03 = value;
            }
        }

        internal virtual PictureBox pbImageDetail02
        {
            get
            {
                return _pbImageDetail02;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImageDetail02 = value;
            }
        }

        internal virtual PictureBox pbImageDetail01
        {
            get
            {
                return _pbImageDetail01;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImageDetail01 = value;
            }
        }

        internal virtual PictureBox pbImageDetail09
        {
            get
            {
                return _pbImageDetail09;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _pbImageDetail09 = value;
            }
        }
    }
}
