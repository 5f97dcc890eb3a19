using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win.DPISupporting;

/// <summary>
/// A push button of the grid's dialogs that can also act as a picker. Without a drop-down it is a
/// plain button (text, image, click). Once a drop-down is attached (DropDown), the button looks like a
/// closed combo box: it paints the chosen value through DrawItemContent beside an arrow, and a click
/// or Alt+Down/F4 opens the drop-down under it. Derived pickers raise the value change through OnValueChanged.
/// </summary>
internal class DropDownPickerButton : Button
{
    private ToolStripDropDown dropDown;
    private bool hover;

    /// <summary>
    /// Scale factor of the current DPI against 96 DPI; layout constants of derived pickers are
    /// multiplied by it.
    /// </summary>
    protected float scaleFactor;

    /// <summary>
    /// Raised just before the drop-down opens, so the owner can fill or adjust it.
    /// </summary>
    internal event EventHandler DropDownOpening;

    /// <summary>
    /// Raised when a derived picker reports that its chosen value changed.
    /// </summary>
    internal event EventHandler ValueChanged;

    public DropDownPickerButton()
    {
        scaleFactor = DPIUtils.ScaleFactor;
        if (scaleFactor <= 0f)
        {
            scaleFactor = 1f;
        }
    }

    /// <summary>
    /// The drop-down shown under the button; null for a plain button.
    /// </summary>
    protected internal ToolStripDropDown DropDown
    {
        get
        {
            return dropDown;
        }
        set
        {
            if (dropDown == value)
            {
                return;
            }

            if (dropDown != null)
            {
                dropDown.Closed -= OnDropDownClosed;
            }

            dropDown = value;
            if (dropDown != null)
            {
                dropDown.Closed += OnDropDownClosed;
            }

            OnHostResize(EventArgs.Empty);
            Invalidate();
        }
    }

    /// <summary>
    /// The text painted for the chosen value when the derived picker has nothing else to show.
    /// </summary>
    internal virtual string DisplayText => Text;

    /// <summary>
    /// Whether the drop-down is open.
    /// </summary>
    internal bool DroppedDown => dropDown != null && dropDown.Visible;

    /// <summary>
    /// Called when the button's size changes and before the drop-down opens, so a derived picker can
    /// size the control hosted in the drop-down to the button.
    /// </summary>
    protected virtual void OnHostResize(EventArgs a)
    {
    }

    /// <summary>
    /// Paints the chosen value inside the value area of a closed picker. The default paints
    /// DisplayText, left aligned and vertically centred.
    /// </summary>
    protected virtual void DrawItemContent(Graphics a, Rectangle b)
    {
        TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
        if (RightToLeft == RightToLeft.Yes)
        {
            flags |= TextFormatFlags.RightToLeft | TextFormatFlags.Right;
        }

        TextRenderer.DrawText(a, DisplayText, Font, b, Enabled ? ForeColor : SystemColors.GrayText, flags);
    }

    /// <summary>
    /// Raises ValueChanged and repaints the closed picker with the new value.
    /// </summary>
    protected void OnValueChanged(EventArgs a)
    {
        Invalidate();
        ValueChanged?.Invoke(this, a);
    }

    /// <summary>
    /// Opens the drop-down under the button (above it when there is no room below).
    /// </summary>
    internal void ShowDropDown()
    {
        if (dropDown == null || dropDown.Visible)
        {
            return;
        }

        DropDownOpening?.Invoke(this, EventArgs.Empty);
        OnHostResize(EventArgs.Empty);
        Point below = new Point(0, Height);
        Rectangle screen = Screen.FromControl(this).WorkingArea;
        Point screenBelow = PointToScreen(below);
        if (screenBelow.Y + dropDown.Height > screen.Bottom)
        {
            dropDown.Show(this, new Point(0, -dropDown.Height));
        }
        else
        {
            dropDown.Show(this, below);
        }

        Invalidate();
    }

    protected override void OnClick(EventArgs e)
    {
        if (dropDown != null)
        {
            if (dropDown.Visible)
            {
                dropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
            }
            else
            {
                ShowDropDown();
            }
        }

        base.OnClick(e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (dropDown != null && (keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down)))
        {
            ShowDropDown();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        OnHostResize(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
        hover = true;
        base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        hover = false;
        base.OnMouseLeave(e);
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        if (dropDown == null)
        {
            base.OnPaint(pevent);
            return;
        }

        Graphics g = pevent.Graphics;
        Rectangle bounds = ClientRectangle;
        int arrowWidth = Math.Max(SystemInformation.VerticalScrollBarWidth, (int)(16 * scaleFactor));
        Rectangle arrow = new Rectangle(bounds.Right - arrowWidth - 1, bounds.Y + 1, arrowWidth, Math.Max(0, bounds.Height - 2));
        if (RightToLeft == RightToLeft.Yes)
        {
            arrow.X = bounds.X + 1;
        }

        Rectangle content = new Rectangle(bounds.X + 2, bounds.Y + 2, Math.Max(0, bounds.Width - arrowWidth - 5), Math.Max(0, bounds.Height - 4));
        if (RightToLeft == RightToLeft.Yes)
        {
            content.X = arrow.Right + 2;
        }

        using (SolidBrush back = new SolidBrush(Enabled ? SystemColors.Window : SystemColors.Control))
        {
            g.FillRectangle(back, bounds);
        }

        if (ComboBoxRenderer.IsSupported)
        {
            ComboBoxRenderer.DrawTextBox(g, bounds, !Enabled ? ComboBoxState.Disabled : (hover ? ComboBoxState.Hot : ComboBoxState.Normal));
            ComboBoxRenderer.DrawDropDownButton(g, arrow, !Enabled ? ComboBoxState.Disabled : (DroppedDown ? ComboBoxState.Pressed : (hover ? ComboBoxState.Hot : ComboBoxState.Normal)));
        }
        else
        {
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.SunkenOuter);
            ControlPaint.DrawComboButton(g, arrow, !Enabled ? ButtonState.Inactive : (DroppedDown ? ButtonState.Pushed : ButtonState.Normal));
        }

        DrawItemContent(g, content);
        if (Focused && ShowFocusCues)
        {
            ControlPaint.DrawFocusRectangle(g, content);
        }
    }

    private void OnDropDownClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        Invalidate();
    }
}
