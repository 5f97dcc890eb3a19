/*
 * A ComboBox that draws its own item text and can open or close its list through the native
 * CB_SHOWDROPDOWN message. It also opens the list when Space is pressed. The drawing override is
 * used only when the owner sets an owner-draw DrawMode.
 */
using System;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Drawing;

internal class DropDownComboBox : System.Windows.Forms.ComboBox
{
    private const int CB_SHOWDROPDOWN = 0x014F;

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    
    /// <summary>
    /// The index is -1 when there is nothing to draw, so only the background is painted then. The
    /// text is drawn from the top-left corner of the bounds.
    /// </summary>
    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        base.OnDrawItem(e);
        e.DrawBackground();
        int index = e.Index;
        if (index > -1 && index < Items.Count && Items.Count > 0)
        {
            string text = GetItemText(Items[index]);
            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(e.ForeColor); 
            e.Graphics.DrawString(text, e.Font, brush, new PointF(e.Bounds.X, e.Bounds.Y));
            brush.Dispose();
        }
    }

    /// <summary>
    /// A wParam of 0 closes the list and 1 opens it. Reading Handle creates the window handle if it
    /// does not exist yet.
    /// </summary>
    internal void HideDropDown()
    {
        SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)0, IntPtr.Zero);
    }

    internal void ShowDropDown()
    {
        SendMessage(this.Handle, CB_SHOWDROPDOWN, (IntPtr)1, IntPtr.Zero);
    }

    /// <summary>
    /// Space opens the list, and the key still goes on to base processing.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if(keyData == Keys.Space)
            ShowDropDown();
        return base.ProcessCmdKey(ref msg, keyData);
    }
}
