/*
 * Sets its own height to fit the line count, draws a one-pixel outline over its edge when
 * editable, and lays bands of translucent back color over a read-only box when ShowReadOnlyBar is
 * set. Height is recomputed on text, visibility and width changes. When an editable box resizes
 * inside an auto-scrolling ancestor, that ancestor's scroll position is adjusted afterwards. When
 * the box has no scroll bars, message 522 goes up to that same ancestor. Custom drawing always
 * runs after the base paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security;
using System.Drawing.Design;
using Microsoft.Win32;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Runtime.InteropServices.ComTypes;
using System.Media;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Lifetime;
using GrapeCity.Spreadsheet.Data;
using System.Windows.Forms.VisualStyles;



internal class BorderedTextBox : TextBox
{
    /// <summary>
    /// When true and the box is read-only, the paint handlers draw the bands from PaintReadOnlyBar
    /// after the base paint.
    /// </summary>
    private bool _showReadOnlyBar;

    /// <summary>
    /// Chooses which of the two colors DrawBorder uses; the setter does not invalidate, so a new
    /// value shows at the next paint.
    /// </summary>
    private bool _hasFocusBorder;

    /// <summary>
    /// Width seen at the last width-triggered height adjustment; it starts at 0, so the first
    /// client-size change with a nonzero width calls AdjustHeight.
    /// </summary>
    private int _lastWidth;

    internal bool HasFocusBorder
    {
        get
        {
            return _hasFocusBorder;
        }
        set
        {
            if (_hasFocusBorder != value)
            {
                _hasFocusBorder = value;
            }
        }
    }

    internal bool ShowReadOnlyBar
    {
        get
        {
            return _showReadOnlyBar;
        }
        set
        {
            _showReadOnlyBar = value;
            // Invalidate(true) repaints the box and its children at once, so the bands appear or
            // go away without waiting for another paint.
            Invalidate(true);
        }
    }

    public BorderedTextBox()
    {
        _hasFocusBorder = false;
    }

    protected override void OnReadOnlyChanged(EventArgs e)
    {
        base.OnReadOnlyChanged(e);
        // Editable boxes get a FixedSingle border, which DrawBorder requires; read-only boxes get
        // none, so DrawBorder returns early for them.
        if (!ReadOnly)
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
        else
        {
            BorderStyle = BorderStyle.None;
        }
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case 522:
                // Only a box without its own scroll bars hands this message on: the nearest
                // auto-scrolling ancestor with a visible vertical bar gets the same WParam and
                // LParam. The message is then retargeted to that ancestor's handle before reaching
                // base.WndProc at the end.
                if (ScrollBars == ScrollBars.None && Parent != null)
                {
                    ScrollableControl scrollableControl = FindScrollableParent();
                    if (scrollableControl != null)
                    {
                        NativeMethods.m_ag(scrollableControl.Handle, NativeMethods.o.br, m.WParam, m.LParam);
                        m.HWnd = scrollableControl.Handle;
                    }
                }
                break;
            case 15:
                if (!ReadOnly)
                {
                    // Base painting runs first so the outline lands on top of it; the return skips
                    // the default base call at the end.
                    base.WndProc(ref m);
                    DrawBorder(_hasFocusBorder ? -5963776 : -10197916);
                    return;
                }
                base.WndProc(ref m);
                if (ReadOnly && _showReadOnlyBar)
                {
                    PaintReadOnlyBar();
                }
                return;
            case 642:
                base.WndProc(ref m);
                // This message also redraws the bands after base handling, for read-only boxes
                // with the bar enabled.
                if (ReadOnly && _showReadOnlyBar)
                {
                    PaintReadOnlyBar();
                }
                return;
        }
        base.WndProc(ref m);
    }

    private void PaintReadOnlyBar()
    {
        // The handle from m_aw serves as the HDC for the Graphics and is passed with the control
        // handle to m_ao before the Graphics is disposed.
        IntPtr intPtr = NativeMethods.m_aw(Handle);
        using (Graphics graphics = Graphics.FromHdc(intPtr))
        {
            // Bands start at y = 48: three 3-pixel bands at alpha 100, 122 and 150, then from y =
            // 57 a band at alpha 170, all in BackColor and spanning the full width.
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(100, BackColor)), new Rectangle(0, 48, Width, 3));
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(122, BackColor)), new Rectangle(0, 51, Width, 3));
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(150, BackColor)), new Rectangle(0, 54, Width, 3));
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(170, BackColor)), new Rectangle(0, 57, Width, Height - 48));
            NativeMethods.m_ao(Handle, intPtr);
        }
    }

    private void DrawBorder(int color)
    {
        // A missing border means the box is read-only, so no outline is drawn.
        if (BorderStyle == BorderStyle.None)
        {
            return;
        }
        IntPtr intPtr = NativeMethods.m_aw(Handle);
        using (Graphics graphics = Graphics.FromHdc(intPtr))
        {
            using (Pen pen = new Pen(Color.FromArgb(color)))
            {
                // Width - 1 and Height - 1 keep the outline inside the box; a 100x20 box gets a
                // rectangle from (0,0) to (99,19).
                graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            NativeMethods.m_ao(Handle, intPtr);
        }
    }

    protected override void OnGotFocus(EventArgs e)
    {
        base.OnGotFocus(e);
        // A read-only box drops any selection it has when it receives focus.
        if (ReadOnly && SelectionLength > 0)
        {
            DeselectAll();
        }
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        if (Visible)
        {
            AdjustHeight();
        }
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
        base.OnClientSizeChanged(e);
        // Only width changes are acted on, since they can change how the text wraps. Setting
        // Height inside AdjustHeight raises this event again with the same width, and this check
        // ignores it.
        if (_lastWidth != Width)
        {
            AdjustHeight();
            _lastWidth = Width;
        }
    }

    protected override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        AdjustHeight();
    }

    internal bool TryGetCaretPoint(out Point point)
    {
        int num = SelectionStart;
        // A caret after the last character uses that character's index: SelectionStart 3 in "abc"
        // gives index 2. The method returns true in every case.
        num = ((num != TextLength) ? num : (num - 1));
        point = GetPositionFromCharIndex(num);
        return true;
    }

    private ScrollableControl FindScrollableParent()
    {
        Control control = this;
        ScrollableControl scrollableControl = null;
        // Walks up the parent chain and stops at the first ScrollableControl with AutoScroll on
        // and a visible vertical scroll bar; reaching the top without one gives null.
        while (true)
        {
            control = control.Parent;
            if (control != null)
            {
                scrollableControl = (control as ScrollableControl);
                if (scrollableControl == null || (!scrollableControl.AutoScroll || !scrollableControl.VerticalScroll.Visible))
                {
                    continue;
                }
            }
            break;
        }
        if (control != null)
        {
            return scrollableControl;
        }
        return null;
    }

    private void AdjustHeight()
    {
        // Target height is the measured height of N newlines, plus four border heights, minus
        // FontHeight, plus 4. With border height 1, measured 45 and FontHeight 15 this gives 45 +
        // 4 - 15 + 4 = 38; with Height 30 the difference is 8.
        int num = SystemInformation.BorderSize.Height * 4;
        string text = new string('\n', GetLineCount());
        int num2 = TextRenderer.MeasureText(text, Font).Height + num - FontHeight + 4;
        int num3 = num2 - Height;
        if (num3 != 0)
        {
            ScrollableControl scrollableControl = null;
            Point point = Point.Empty;
            // Only editable boxes look for a scrolling ancestor, and its scroll position is read
            // before the resize can change it.
            if (!ReadOnly)
            {
                scrollableControl = FindScrollableParent();
                if (scrollableControl != null)
                {
                    point = scrollableControl.AutoScrollPosition;
                }
            }
            Height = num2;
            // The value passed is the height difference minus the saved Y: a difference of 8 with
            // AutoScrollPosition.Y of -20 gives 28. The ancestor is cast to ContentContainer here.
            if (scrollableControl != null)
            {
                ((ContentContainer)scrollableControl).SetScrollPosition(0, num3 - point.Y);
            }
        }
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams createParams = base.CreateParams;
            // Adds extended style bit 32 to whatever the base class asks for.
            createParams.ExStyle |= 32;
            return createParams;
        }
    }

    private int GetLineCount()
    {
        // The line count comes from a native call with value 186 on the control handle;
        // AdjustHeight builds that many newlines to measure.
        return NativeMethods.m_aj(Handle, 186, IntPtr.Zero, null);
    }
}
