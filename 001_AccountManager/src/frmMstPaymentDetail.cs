/*
 * Edits one payment detail entry in a dialog: a name, a balance management choice and an optional
 * logo image. The caller sets EditMode before the form loads; on Load, mode 0 resets the inputs
 * and mode 1 copies the active row of the owning list form's grid into them. The logo picture
 * box's Tag marks whether a real image is loaded: the load, select and drop paths set it to the
 * image, and the clear paths reset it to null along with the placeholder resource. Apply closes
 * with DialogResult.Yes only after validation passes, while close returns OK, so callers tell the
 * two apart by that value.
 */
using AppLib;
using ControlLib;
using GrapeCity.Win.Editors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace AccountManager
{
    public partial class frmMstPaymentDetail : BaseForm
    {
        public frmMstPaymentDetail()
        {
            // The handlers are only attached here; Form_Load runs at first show, so an EditMode
            // set by the caller after construction still takes effect.
            Load += Form_Load;
            KeyDown += Form_KeyDown;
            // Defaults to 0, so a form shown without setting EditMode starts with cleared inputs.
            EditMode = 0;
            InitializeComponent();
        }

        /// <summary>
    /// 編集モード
    /// </summary>
    private int _EditMode;
        /// <summary>
        /// Read only in Form_Load, so it must be set before the form is shown; changing it
        /// afterwards has no effect.
        /// </summary>
        public int EditMode
        {
            get
            {
                return _EditMode;
            }
            set
            {
                _EditMode = value;
            }
        }

        /// <summary>
    /// 入力内容をクリアします。
    /// </summary>
    private void ClearControls()
        {
            txtPaymentDetail.Clear();
            // New entries start with the "しない" balance option selected.
            rbBalance1.Checked = true;

            // 支払方法詳細初期画像設定
            pbLogoImage.Image = My.Resources.Resources.DragAndDrop;
            // A null Tag marks the placeholder image, which btnImageKaiten_Click then refuses to
            // rotate.
            pbLogoImage.Tag = null;
        }

        /// <summary>
    /// 入力チェックを行います。
    /// </summary>
    /// <returns>入力エラーがなければ True</returns>
    private bool ValidateControls()
        {
            bool functionReturnValue = false;

            // 支払方法詳細名
            if (ControlUtil.ValidateRequired(txtPaymentDetail, lblTitlePaymentDetail.Text) == false)
                return functionReturnValue;

            // Only the name is required; the balance choice and the logo are not checked.
            return true;
        }

        /// <summary>
    /// 画面ロード
    /// </summary>
    /// <remarks></remarks>
    private void Form_Load(object sender, EventArgs e)
        {
            pbLogoImage.BackColor = Def.COLOR_IMAGE_BACK;
            pbLogoImage.AllowDrop = true;

            // Any value other than 0 or 1 loads nothing and keeps the designer defaults, including
            // the designer text in txtPaymentDetail.
            switch (EditMode)
            {
                // -----------
                case 0:
                    {
                        ClearControls();
                        break;
                    }
                // -----------
                case 1:
                    {
                        // Requires Owner to be a frmMstListPayment whose grid's active row is the
                        // entry being edited; otherwise the cast or member access throws.
                        var objSheet = ((frmMstListPayment)Owner).sprPaymentDetail.ActiveSheet;
                        txtPaymentDetail.Text = Conversions.ToString(objSheet.Cells[objSheet.ActiveRowIndex, objSheet.Columns["支払方法詳細名"].Index].Value);
                        // Logo
                        var c = new ImageConverter();
                        var valTmp = objSheet.Cells[objSheet.ActiveRowIndex, objSheet.Columns["残高管理フラグ"].Index].Value;
                        // If the stored flag matches neither value, no radio button ends up
                        // checked, because ClearControls is not run in this mode.
                        if (Operators.ConditionalCompareObjectEqual(valTmp, Def.残高管理.しない, false)) rbBalance1.Checked = true;
                        else if (Operators.ConditionalCompareObjectEqual(valTmp, Def.残高管理.する, false)) rbBalance2.Checked = true;
                        if (Information.IsNothing(RuntimeHelpers.GetObjectValue(objSheet.Cells[objSheet.ActiveRowIndex, objSheet.Columns["ロゴ画像"].Index].Value)))
                        {
                            // 支払方法詳細初期画像設定
                            pbLogoImage.Image = My.Resources.Resources.DragAndDrop;
                            pbLogoImage.Tag = null;
                        }
                        else
                        {
                            pbLogoImage.Image = (Image)c.ConvertFrom(objSheet.Cells[objSheet.ActiveRowIndex, objSheet.Columns["ロゴ画像"].Index].Value);
                            // Tag refers to the same Image object, so a later rotation changes the
                            // image that Tag holds as well.
                            pbLogoImage.Tag = pbLogoImage.Image;
                        }

                        objSheet = null;
                        break;
                    }
            }

            ActiveControl = txtPaymentDetail;
        }

        /// <summary>
    /// キーダウン
    /// </summary>
    private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
                        btnOk.Focus();
                        // Lets the events raised by the focus change run before the click handler
                        // does.
                        System.Windows.Forms.Application.DoEvents();
                        btnOk.PerformClick();
                        break;
                    }
                case Keys.F12:
                    {
                        btnClose.Focus();
                        System.Windows.Forms.Application.DoEvents();
                        btnClose.PerformClick();
                        break;
                    }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (ValidateControls())
            {
                // Yes, not OK, is the result that signals the entry was applied.
                DialogResult = System.Windows.Forms.DialogResult.Yes;
                Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        // ロゴ画像選択
        private void btnImageSelect_Click(object sender, EventArgs e)
        {
            var buf = ControlUtil.OpenImageFileDialogShow();
            // A null or empty path means no file was chosen, and the current image is kept.
            if (!string.IsNullOrEmpty(buf))
            {
                try
                {
                    pbLogoImage.Image = new Bitmap(Image.FromFile(buf));
                    pbLogoImage.Tag = pbLogoImage.Image;
                }
                catch (Exception ex)
                {
                    // On failure the previous image and Tag stay as they were.
                    MessageBx.ShowWarning("画像ファイルではありません。");
                }
            }
        }

        private void btnImageClear_Click(object sender, EventArgs e)
        {
            // 画像初期化
            pbLogoImage.Image = My.Resources.Resources.DragAndDrop;
            pbLogoImage.Tag = null;
        }

        // 画像回転
        private void btnImageKaiten_Click(object sender, EventArgs e)
        {
            // Rotation modifies the image in place, so Refresh is needed to redraw it.
            if (!Information.IsNothing(RuntimeHelpers.GetObjectValue(pbLogoImage.Tag)))
            {
                pbLogoImage.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                pbLogoImage.Refresh();
            }
        }

        private void pbImage_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only file drops are accepted; any other data gets no drop effect.
                e.Effect = DragDropEffects.Copy; 
            }
            else
            {
                e.Effect = DragDropEffects.None; 
            }
        }

        private void pbImage_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] str = (string[])e.Data.GetData(DataFormats.FileDrop);
                try
                {
                    // Only the first dropped file is used; dropping three files loads str[0] and
                    // ignores the other two.
                    pbLogoImage.Image = new Bitmap(Image.FromFile(str[0]));
                    pbLogoImage.Tag = pbLogoImage.Image;
                }
                catch
                {
                    MessageBx.ShowWarning("画像ファイルではありません。");
                }
            }
        }
    }
}
