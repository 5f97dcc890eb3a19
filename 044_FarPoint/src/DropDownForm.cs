/*
 * A form whose foreground and background painting can both be switched off: while suppressPaint is
 * true, neither OnPaint nor OnPaintBackground calls the base handler.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Security;
using FarPoint.Win.Spread.CellType;

internal class DropDownForm : Form
{
    internal bool suppressPaint;

    protected override void OnPaint(PaintEventArgs a)
    {
        if (!suppressPaint)
        {
            base.OnPaint(a);
        }
    }

    protected override void OnPaintBackground(PaintEventArgs a)
    {
        if (!suppressPaint)
        {
            base.OnPaintBackground(a);
        }
    }
}
