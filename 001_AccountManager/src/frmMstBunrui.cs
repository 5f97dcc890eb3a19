/*
 * Shows a dialog with one field, a category name, and reports through DialogResult how it was
 * closed. Load reads EditMode, so a caller sets it before showing the form; mode 0 empties the
 * name box. The apply button, or F10, closes with Yes only after the required-field check passes.
 * The close button, or F12, always closes with OK, so callers tell apply from close by Yes versus
 * OK.
 */
using System;
using System.Windows.Forms;
using ControlLib;

namespace AccountManager
{
    public partial class frmMstBunrui : BaseForm
    {
        public frmMstBunrui()
        {
            this.Load += this.Form_Load;
            this.KeyDown += this.Form_KeyDown;

            // Default 0 means a new form clears the name field on load unless the caller picks
            // another mode.
            this.EditMode = 0;

            InitializeComponent();
        }

        public int EditMode { get; set; }

        #region 内部メソッド

        /// <summary>
        /// フォーム上の各コントロールをクリアする
        /// </summary>
        private void ClearControls()
        {
            this.txtBunrui.Clear();
        }

        /// <summary>
        /// 必須項目のチェック
        /// </summary>
        /// <returns>エラーチェック結果　true or false</returns>
        private bool ValidateControls()
        {
            var IsValidated = true;

            // 分類名の入力チェック
            if (ControlLib.ControlUtil.ValidateRequired(this.txtBunrui, this.lblTitleBunrui.Text) == false)
            {
                // A failed required check keeps the form open; IsValidated is never set false, so
                // passing the check returns true.
                return false;
            }

            // チェック終了
            return IsValidated;
        }

        #endregion 内部メソッド

        #region イベントハンドラ

        /// <summary>
        /// フォームロード時処理
        /// </summary>
        /// <param name="sender">Object型。イベント発生源。</param>
        /// <param name="e">EventArgs型。イベントデータを格納。</param>
        private void Form_Load(object sender, EventArgs e)
        {
            switch (this.EditMode)
            {
                case 0:
                    this.ClearControls();
                    break;
                // Mode 1 and any other value keep whatever text the box holds at load.
                case 1:
                    break;
                default:
                    break;
            }

            //先頭の項目にフォーカスをセット
            this.ActiveControl = this.txtBunrui;
        }

        /// <summary>
        /// フォームのキーをにより特定の動作をさせる
        /// </summary>
        /// <param name="sender">Object型。イベント発生源。</param>
        /// <param name="e">KeyEventArgs型。イベントデータを格納。</param>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F10:
                    {
                        // Focusing the button and pumping pending messages first lets the text box
                        // finish leaving focus before the click handler reads it.
                        this.btnOk.Focus();
                        Application.DoEvents();
                        this.btnOk.PerformClick();
                        break;
                    }
                case Keys.F12:
                    {
                        this.btnClose.Focus();
                        Application.DoEvents();
                        this.btnClose.PerformClick();
                        break;
                    }
            }
        }

        /// <summary>
        /// btnOk(「適用」ボタン) のクリックイベントハンドラ
        /// 登録・更新確認後処理
        /// </summary>
        /// <param name="sender">Object型。イベント発生源。</param>
        /// <param name="e">EventArgs型。イベントデータを格納。</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (this.ValidateControls() == true)
            {
                this.DialogResult = DialogResult.Yes;
                this.Close();
            }
        }

        /// <summary>
        /// btnClose(「終了」ボタン) のクリックイベントハンドラ
        /// DialogResult.OKを返す
        /// </summary>
        /// <param name="sender">Object型。イベント発生源。</param>
        /// <param name="e">EventArgs型。イベントデータを格納。</param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // OK here, unlike Yes from the apply button, marks the dialog as closed without
            // applying.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion イベントハンドラ
    }
}
