/*
 * Supports cell editing and input for the spread view. Key and mouse input from the grid is
 * forwarded to an embedded editor control as Win32 messages, passed straight to the control's
 * window target after walking down to its focused descendant. The code also checks whether this
 * view or any nested child view holds focus, removes validation popups, finds a sheet tab's
 * on-screen rectangle and paints a centered warning when drawing runs out of memory. The public
 * start-editing call is routed through an internal overload to the core edit routine.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Text;
    using System.Windows.Forms;
    using FarPoint.Excel;
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.Model;

    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Draws a red message centered in the clip bounds, with any exception swallowed.
        /// </summary>
        private void PaintLowMemoryMessage(Graphics g)
        {
            try
            {
                string s = SpreadResources.ResourceStrings2.GetString("RalraNo.LowMemoryPaintError");
                SizeF ef = g.MeasureString(s, Control.DefaultFont);
                // The difference is truncated to int before halving, so a 400x300 clip with 120x20
                // text gives (140, 140).
                Point point = new Point((int) (this.clipBounds.Width - ef.Width) / 2, (int) (this.clipBounds.Height - ef.Height) / 2);
                SolidBrush brush = new SolidBrush(Color.Red);
                // Resetting the clip lets the message appear even when the current clip region
                // would hide the center.
                g.ResetClip();
                g.DrawString(s, Control.DefaultFont, brush, point);
                brush.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public Rectangle GetSheetTabRectangle(int sheetIndex)
        {
            GridLayout2 sheetViewInfo = this.GetViewportLayout(true);
            TabLayoutMap tabInfo = this.GetDrawingLayer();
            // Yields null when no tab layout matches the index, and that case returns
            // Rectangle.Empty.
            TabLayoutBounds item = tabInfo.FindBarRing(sheetIndex);
            if (item != null)
            {
                Rectangle memRect = new Rectangle(item.X, item.Y, item.Width, item.Height);
                // Only the tab's top-left corner is tested, and the rectangle is then trimmed to
                // the client area, so a tab that starts inside but runs past the edge comes back
                // shortened.
                if (this.spreadControl.ClientRectangle.Contains(item.X, item.Y))
                {
                    memRect.Intersect(this.spreadControl.ClientRectangle);
                    return memRect;
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Only the focused control gets the message. If focus sits deeper, the method recurses
        /// into the first child that contains focus.
        /// </summary>
        internal void ForwardKeyDown(Control ctrl, KeyEventArgs e)
        {
            if (ctrl.Focused)
            {
                int msg;
                Message ms;
                // WM_SYSKEYDOWN (0x104) is used when Alt is held, otherwise WM_KEYDOWN (0x100).
                // lParam 1 is a repeat count of one.
                if (e.Alt)
                {
                    msg = 0x104;
                    ms = Message.Create(ctrl.Handle, msg, new IntPtr((long) e.KeyValue), new IntPtr((long) 1L));
                    ctrl.WindowTarget.OnMessage(ref ms);
                }
                else
                {
                    msg = 0x100;
                    ms = Message.Create(ctrl.Handle, msg, new IntPtr((long) e.KeyValue), new IntPtr((long) 1L));
                    ctrl.WindowTarget.OnMessage(ref ms);
                }
            }
            else if (ctrl.ContainsFocus)
            {
                foreach (Control control in ctrl.Controls)
                {
                    if (control.ContainsFocus)
                    {
                        this.ForwardKeyDown(control, e);
                        break;
                    }
                }
            }
        }

        private void ForwardKeyPress(Control ctrl, KeyPressEventArgs e)
        {
            // A SuperEditBase never receives WM_CHAR itself. Only its focused inner child does,
            // even if the SuperEditBase itself reports focus.
            if (ctrl is SuperEditBase)
            {
                if (ctrl.ContainsFocus)
                {
                    foreach (Control control in ctrl.Controls)
                    {
                        if (control.ContainsFocus)
                        {
                            this.ForwardKeyPress(control, e);
                            break;
                        }
                    }
                }
            }
            else if (ctrl.Focused)
            {
                int msg = 0x102;
                // WM_CHAR is sent through the window handle rather than the window target.
                SendMessage(ctrl.Handle, msg, new IntPtr((int) e.KeyChar), new IntPtr(0));
            }
            else if (ctrl.ContainsFocus)
            {
                foreach (Control control2 in ctrl.Controls)
                {
                    if (control2.ContainsFocus)
                    {
                        this.ForwardKeyPress(control2, e);
                        break;
                    }
                }
            }
        }

        internal void ForwardMouseEvent(Control ctrl, MouseEventArgs e)
        {
            // The left button maps to WM_LBUTTONDOWN with MK_LBUTTON. Any other button maps to
            // WM_RBUTTONDOWN with MK_RBUTTON.
            int msgL = 0x201;
            int wparam = 1;
            int msgR = 0x204;
            int num3 = 2;
            // Converts the spread's client point to the editor's client coordinates through screen
            // space.
            Point point = ctrl.PointToClient(this.spreadControl.PointToScreen(new Point(e.X, e.Y)));
            bool flag = (e.Button & MouseButtons.Left) == MouseButtons.Left;
            // lParam packs Y in the high word and X in the low 16 bits.
            Message ms = Message.Create(ctrl.Handle, flag ? msgL : msgR, new IntPtr(flag ? wparam : num3), new IntPtr((point.Y << 0x10) | (0xffff & point.X)));
            ctrl.WindowTarget.OnMessage(ref ms);
            // FpMultiOption also gets the matching button-up message, 0x202 or 0x205, so it sees a
            // complete click.
            if (ctrl is FpMultiOption)
            {
                ms = Message.Create(ctrl.Handle, flag ? 0x202 : 0x205, new IntPtr(flag ? wparam : num3), new IntPtr((point.Y << 0x10) | point.X));
                ctrl.WindowTarget.OnMessage(ref ms);
            }
        }

        private bool ContainsFocusedView()
        {
            // A locked focus counts as focused without checking child views.
            if (this.focusLocked)
            {
                return true;
            }
            if (this.childViews != null)
            {
                foreach (object[] objArray in this.childViews)
                {
                    // Each child entry is an object array whose first element may be a SpreadView.
                    // Other entries are skipped.
                    SpreadView view = objArray[0] as SpreadView;
                    if ((view != null) && view.ContainsFocusedView())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void ReleaseEditors()
        {
            if (this.validationPopups.Count > 0)
            {
                foreach (ValidationPopup strip in this.validationPopups)
                {
                    // Each popup's validation is cleared and the popup is removed from the control
                    // before the list is emptied.
                    strip.ClearValidation();
                    if ((this.spreadControl != null) && this.spreadControl.Controls.Contains(strip))
                    {
                        this.spreadControl.Controls.Remove(strip);
                    }
                    strip.Invalidate();
                }
                this.validationPopups.Clear();
            }
        }

        public void StartCellEditing(EventArgs e, bool formula)
        {
            this.BeginCellEdit(e, formula, false);
        }

        /// <summary>
        /// Passes an empty trigger message and no further input to the core routine. The
        /// unconditional flag is forwarded as given.
        /// </summary>
        internal void BeginCellEdit(EventArgs e, bool formula, bool unconditional)
        {
            Message pressTrigger = new Message();
            this.StartCellEditingCore(e, formula, ref pressTrigger, null, unconditional, false);
        }
    }
}
