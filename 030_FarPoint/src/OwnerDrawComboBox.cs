/*
 * A ComboBox that paints each list item's text itself and opens or closes its list with the
 * CB_SHOWDROPDOWN window message. Pressing Space opens the list, and normal key processing then
 * continues.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

internal class OwnerDrawComboBox : ComboBox
{
    #region Win API

    // ================================================================================= DLLImport("user32.dll")
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);

    #endregion

    #region ============================================================= Definitions (Const)

    private const Int32 CB_SHOWDROPDOWN = 0x14F;

    #endregion

    #region ============================================================== Event
    #region ------------------------------------------------------------ プライベート

    // ================================================================================= OnDrawItem
    /// <summary>
    /// DrawItemイベント
    /// </summary>
    /// <param name="e">イベントパラメータ</param>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        base.OnDrawItem(e);

        // The background is drawn in every case, so an index of -1 still clears its area. Text is
        // drawn only for a valid index, at the top-left of the item bounds in e.ForeColor.
        e.DrawBackground();

        Int32 index = e.Index;

        if (index > -1 && index < this.Items.Count && this.Items.Count > 0)
        {
            String sText;

            sText = this.GetItemText(this.Items[index]);

            SolidBrush b = new SolidBrush(e.ForeColor);
            e.Graphics.DrawString(sText, e.Font, b, new PointF(e.Bounds.X, e.Bounds.Y));
            b.Dispose();
        }
    }


    #endregion
    #region ------------------------------------------------------------- パブリック

    // ================================================================================= HideDropDown
    /// <summary>
    /// ドロップダウンを閉じる
    /// </summary>
    internal void HideDropDown()
    {
        // wParam 0 asks the list to close and 1 asks it to open; reading Handle creates the window
        // handle if it does not exist yet.
        SendMessage(Handle, CB_SHOWDROPDOWN, new IntPtr(false ? 1 : 0), IntPtr.Zero);
    }

    // ================================================================================= ShowDropDown
    /// <summary>
    /// ドロップダウンを開く
    /// </summary>
    internal void ShowDropDown()
    {
        SendMessage(Handle, CB_SHOWDROPDOWN, new IntPtr(true ? 1 : 0), IntPtr.Zero);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Space)
        {
            ShowDropDown();
        }

        // Space is not consumed: after the list opens, the key still goes through the base key
        // processing, and that result is returned.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion
    #endregion
}
