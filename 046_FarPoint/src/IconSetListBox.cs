/*
 * An owner-drawn list with one row for each ConditionalFormattingIconSetStyle value except Custom.
 * Each row paints that set's icons side by side and gets a highlight based on hover and selection.
 * Mouse movement keeps track of the hovered row and repaints, and it shows a tooltip whose text is
 * looked up in the resources using the style's name. ScaleControl multiplies a running scale
 * factor and recomputes every size from the 96-DPI defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

internal class IconSetListBox : ListBox
{
    public const int NoIndex = -1;
    /// <summary>
    /// Index of the row under the mouse, or -1 when none. OnDrawItem reads it to pick hover
    /// colours.
    /// </summary>
    private int hoverIndex = -1;
    private ToolTip toolTip;
    private const int DefaultIconMargin = 5;
    private const int DefaultIconSize = 16;
    private const int DefaultBorderWidth = 1;
    private const int DefaultItemHeight = 24;
    private const int DefaultListWidth = 133;
    private const int DefaultListHeight = 158;
    private int iconMargin = 5;
    private int iconSize = 16;
    private int borderWidth = 1;
    private int itemHeight = 24;
    private int listWidth = 133;
    private int listHeight = 158;
    private float scale = 1f;
    private System.Resources.ResourceManager resources = SpreadResources.ResourceStrings2;

    protected override void ScaleControl(SizeF a, BoundsSpecified b)
    {
        base.ScaleControl(a, b);
        // The factor compounds, and only the width component is used. One call with 1.5 gives
        // itemHeight 36 and listWidth 199 (133 × 1.5 = 199.5, truncated). A second call with 1.5
        // gives 2.25 overall.
        scale *= a.Width;
        iconMargin = (int)(scale * 5f);
        iconSize = (int)(scale * 16f);
        borderWidth = (int)(scale * 1f);
        itemHeight = (int)(scale * 24f);
        listWidth = (int)(scale * 133f);
        listHeight = (int)(scale * 158f);
        base.ItemHeight = itemHeight;
        base.Size = new Size(listWidth, listHeight);
    }

    public IconSetListBox()
    {
        // Items are loaded before the owner-draw mode is set. The height and size below are the
        // unscaled defaults until ScaleControl runs.
        ReloadItems();
        base.DrawMode = DrawMode.OwnerDrawFixed;
        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        base.SelectionMode = SelectionMode.One;
        base.ItemHeight = DefaultItemHeight;
        base.Size = new Size(DefaultListWidth, DefaultListHeight);
    }

    public void ReloadItems()
    {
        base.Items.Clear();
        ConditionalFormattingIconSetStyle[] array =
            (ConditionalFormattingIconSetStyle[])Enum.GetValues(typeof(ConditionalFormattingIconSetStyle));
        foreach (ConditionalFormattingIconSetStyle conditionalFormattingIconSetStyle in array)
        {
            // Custom is left out, so the list holds only the predefined sets, in enum order.
            if (conditionalFormattingIconSetStyle != ConditionalFormattingIconSetStyle.Custom)
            {
                base.Items.Add(conditionalFormattingIconSetStyle);
            }
        }
    }

    public ConditionalFormattingIconSetStyle SelectedStyle
    {
        get
        {
            // No selection is reported as Custom, and setting Custom clears the selection. Custom
            // therefore stands for "none" on both the getter and the setter.
            if (base.SelectedIndex == -1)
            {
                return ConditionalFormattingIconSetStyle.Custom;
            }

            return (ConditionalFormattingIconSetStyle)base.SelectedItem;
        }
        set
        {
            if (value == ConditionalFormattingIconSetStyle.Custom)
            {
                base.SelectedIndex = -1;
            }
            else
            {
                base.SelectedItem = value;
            }
        }
    }

    protected override void OnDrawItem(DrawItemEventArgs a)
    {
        Graphics graphics = a.Graphics;
        ConditionalFormattingIconSetStyle conditionalFormattingIconSetStyle = (ConditionalFormattingIconSetStyle)base.Items[a.Index];
        if (conditionalFormattingIconSetStyle != ConditionalFormattingIconSetStyle.Custom)
        {
            int num = 0;
            bool flag = (a.State & DrawItemState.Selected) == DrawItemState.Selected;
            bool flag2 = a.Index == hoverIndex;
            FillItemBackground(graphics, a.Bounds, flag2, flag);
            // Icons are laid out left to right, one margin apart. At default sizes their X offsets
            // are 5, 26, 47 and so on, and Y is centred: (24 − 16) / 2 = 4.
            Rectangle rectangle = new Rectangle(0, 0, iconSize, iconSize);
            foreach (ConditionalFormattingIcon p_ in IconSetCache.GetIconsOfSet(conditionalFormattingIconSetStyle))
            {
                Icon icon = IconSetCache.GetIconImageAtSize(p_, iconSize);
                rectangle.X = a.Bounds.X + iconMargin + num * (iconMargin + iconSize);
                rectangle.Y = a.Bounds.Y + (a.Bounds.Height - iconSize) / 2;
                graphics.DrawIcon(icon, rectangle);
                num++;
            }

            // The border is drawn after the icons so that it sits on top of them.
            DrawItemBorder(graphics, a.Bounds, flag2, flag);
        }
        else
        {
            var solidBrush = new SolidBrush(SystemColors.ControlText);
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;
            graphics.DrawString("Custom", Font, solidBrush, a.Bounds, stringFormat);
            stringFormat.Dispose();
            solidBrush.Dispose();
        }
    }

    /// <summary>
    /// c is the hover flag and d the selection flag. Hovered and selected gives Orange, hovered
    /// only gives Gold, selected only gives Amber, and a plain row gets no border.
    /// </summary>
    private void DrawItemBorder(Graphics a, Rectangle b, bool c, bool d)
    {
        // Width and height are reduced by one because DrawRectangle covers the right and bottom
        // edge pixels, and this keeps the outline inside the row.
        Rectangle rectangle = new Rectangle(b.X, b.Y, b.Width - 1, b.Height - 1);
        Pen pen;
        if (c)
        {
            if (d)
            {
                pen = new Pen(ListColors.Orange);
            }
            else
            {
                pen = new Pen(ListColors.Gold);
            }
        }
        else
        {
            if (!d)
            {
                return;
            }

            pen = new Pen(ListColors.Amber);
        }

        a.DrawRectangle(pen, rectangle);
        pen.Dispose();
    }

    private void FillItemBackground(Graphics a, Rectangle b, bool c, bool d)
    {
        // The fill is inset one pixel on each side, which leaves the outer pixel ring for the
        // border.
        Rectangle rectangle = new Rectangle(b.X + 1, b.Y + 1, b.Width - 2, b.Height - 2);
        SolidBrush solidBrush;
        // Hovered and selected gives DarkOrange, hovered only gives PaleCream, selected only gives
        // LightAmber, and a plain row is left unfilled.
        if (c)
        {
            if (d)
            {
                solidBrush = new SolidBrush(ListColors.DarkOrange);
            }
            else
            {
                solidBrush = new SolidBrush(ListColors.PaleCream);
            }
        }
        else
        {
            if (!d)
            {
                return;
            }

            solidBrush = new SolidBrush(ListColors.LightAmber);
        }

        a.FillRectangle(solidBrush, rectangle);
        solidBrush.Dispose();
    }

    protected override void OnMouseLeave(EventArgs a)
    {
        base.OnMouseLeave(a);
        if (toolTip != null)
        {
            toolTip.Hide(this);
        }
    }

    protected override void OnMouseMove(MouseEventArgs a)
    {
        base.OnMouseMove(a);
        // The tooltip and the repaint are updated only when the hovered index changes, so moving
        // inside one row does not redraw anything.
        int num = IndexFromPoint(a.Location);
        if (hoverIndex != num)
        {
            hoverIndex = num;
            if (num == -1 && toolTip != null)
            {
                toolTip.Hide(this);
            }
            else
            {
                if (toolTip == null)
                {
                    toolTip = new ToolTip();
                }

                Point location = a.Location;
                // The tooltip is placed one item height below the cursor so that it does not cover
                // the row being pointed at.
                location.Y += GetItemHeight(num);
                toolTip.Show(GetToolTipText(num), this, location);
            }

            Invalidate();
        }

        // This check runs on every move, so the list never keeps a tooltip visible while it lacks
        // focus.
        if (!Focused && toolTip != null)
        {
            toolTip.Hide(this);
        }
    }

    private string GetToolTipText(int a)
    {
        if (a > -1 && a < base.Items.Count)
        {
            // The resource key is the enum member's name. An index outside the item range returns
            // an empty string.
            return resources.GetString(base.Items[a].ToString());
        }

        return string.Empty;
    }

    protected override void OnLeave(EventArgs a)
    {
        base.OnLeave(a);
        if (toolTip != null)
        {
            toolTip.Hide(this);
        }
    }

    protected override void OnLostFocus(EventArgs a)
    {
        base.OnLostFocus(a);
    }
}
