/*
 * Shows a movable feedback rectangle, such as a resize line, whose position is kept inside fixed
 * minimum and maximum bounds. On OS major version 6 or higher it is drawn as a black child control
 * laid over the owner and moved with SetBounds. On earlier versions it is painted straight to the
 * screen with reversible fills, where drawing twice at one spot erases the mark. Show must come
 * first, then any SetLeft or SetTop calls, then Hide; on the reversible path this pairing is what
 * keeps the screen clean.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread;

internal class ResizeFrame
{
    private Control owner;
    private int left;
    private int top;
    private int width;
    private int height;
    private int minLeft;
    private int minTop;
    private int maxLeft;
    private int maxTop;
    private bool moved;
    private Control overlay = null;
    /// <summary>
    /// Holds the index passed to the longer constructor and stays 0 for the shorter one.
    /// </summary>
    private int extraValue;

    private int osMajorVersion = -1;   

    public ResizeFrame(Control owner,
        int x,
        int y,
        int w,
        int h,
        int minX,
        int minY,
        int maxX,
        int maxY) {
        this.owner = owner;
        // Clamping applies Math.Max last, so if the minimum exceeds the maximum the minimum wins;
        // x=150 with limits 10 and 100 gives 100. Width and height are not clamped.
        left = Math.Max(minX, Math.Min(x, maxX));
        top = Math.Max(minY, Math.Min(y, maxY));
        width = w;
        height = h;
        minLeft = minX;
        minTop = minY;
        maxLeft = maxX;
        maxTop = maxY;
        moved = false;
        osMajorVersion = Environment.OSVersion.Version.Major;
    }
    
    public ResizeFrame(Control owner,
        int x,
        int y,
        int w,
        int h,
        int minX,
        int minY,
        int maxX,
        int maxY,
        int index) : this(owner, x, y, w, h, minX, minY, maxX, maxY) {
        extraValue = index;
    }

    public int ExtraValue
    {
        get
        {
            return extraValue;
        }
    }

    public int Left
    {
        get
        {
            return left;
        }
    }

    public int Top
    {
        get
        {
            return top;
        }
    }

    public int Width
    {
        get
        {
            return width;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
    }

    public int MinLeft
    {
        get
        {
            return minLeft;
        }
    }

    public int MinTop
    {
        get
        {
            return minTop;
        }
    }

    public int MaxLeft
    {
        get
        {
            return maxLeft;
        }
    }

    public int MaxTop
    {
        get
        {
            return maxTop;
        }
    }

    public bool Moved
    {
        get
        {
            return moved;
        }
    }

    private void DrawReversibleLine()
    {
        // Convert client coordinates to Screen coordinates
        Rectangle rect = owner.RectangleToScreen(
            new Rectangle(left, top, width, height));

        // Intersects with parent rectangle converted to Screen
        for (Control parent = owner; parent != null; parent = parent.Parent) {
            // The loop starts at owner itself, so the rectangle ends up clipped to the visible
            // client area of every ancestor.
            rect.Intersect(parent.RectangleToScreen(parent.ClientRectangle));
        }

        // Paint the feedback line
        ControlPaint.FillReversibleRectangle(rect, Color.White);
    }

    public void Show()
    {
        if (osMajorVersion >= 6)
        {
            // The overlay is created only once: a Show after Hide finds it already set, adds
            // nothing and leaves it detached until SetLeft or SetTop reattaches it.
            if (overlay == null)
            {
                overlay = new SpreadOverlayControl();
                owner.Controls.Add(overlay);
                overlay.SetBounds(left, top, width, height);
                overlay.BringToFront();
            }
        }
        else
        {
            owner.Update();
            DrawReversibleLine();
        }
    }

    public void SetLeft(int nx)
    {
        int max = Math.Min(nx, maxLeft);
        // Only a real change of position counts as a move; a value that clamps back to the current
        // left does not set moved or redraw.
        nx = Math.Max(minLeft, max);
        if (left != nx)
        {
            if (osMajorVersion >= 6)
            {
                left = nx;
                moved = true;
                UpdateOverlay();
            }
            else
            {
                // The old mark is drawn again to erase it before the position changes, and then
                // drawn at the new spot.
                DrawReversibleLine();
                left = nx;
                moved = true;
                DrawReversibleLine();
            }
        }
    }

    public void SetTop(int ny)
    {
        int max = Math.Min(ny, maxTop);
        ny = Math.Max(minTop, max);
        if (top != ny)
        {
            if (osMajorVersion >= 6)
            {
                top = ny;
                moved = true;
                UpdateOverlay();
            }
            else
            {
                DrawReversibleLine();
                top = ny;
                moved = true;
                DrawReversibleLine();
            }
        }
    }

    public void Hide()
    {
        if (osMajorVersion >= 6)
        {
            if (overlay != null)
            {
                // The overlay reference is kept after removal so that UpdateOverlay can add the
                // same control back.
                owner.Controls.Remove(overlay);
            }
        }
        else
        {
            DrawReversibleLine();
        }
    }

    private void UpdateOverlay()
    {
        if (overlay != null)
        {
            if (overlay.Parent != owner)
            {
                owner.Controls.Add(overlay);
            }
            overlay.SetBounds(left, top, width, height);
            // Update forces the owner to repaint now, so the area the overlay left is redrawn
            // while dragging.
            owner.Update();
        }
    }
}

internal class SpreadOverlayControl: Control
{
    public SpreadOverlayControl()
    {
        // Not selectable, so the overlay does not take focus from the spread control while it is
        // shown.
        SetStyle(ControlStyles.Selectable,false);
        base.BackColor = Color.Black;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // The overlay lies on top of the spread control, so a mouse release over it is passed on
        // to the active workbook view. If the parent is not a RalraNo, the release is simply
        // dropped.
        RalraNo spread = this.Parent as RalraNo;
        if (spread == null) return;
        SpreadView spview = spread.GetRootWorkbook().GetActiveWorkbook();
        spview.HandleMouseUp(e);
    }        
}
