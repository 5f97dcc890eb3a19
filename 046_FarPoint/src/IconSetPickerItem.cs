/*
 * A toolbar drop-down button whose drop-down hosts an IconSetListBox. Its face repeats the
 * selected set's icon row, or shows custom-icon text when no row is selected. OnHostResize sizes
 * the host and subscribes to SelectedIndexChanged. Picking a row hides the drop-down, unsubscribes
 * and raises the value change. Focus given to the drop-down is handed to the list so the keyboard
 * reaches it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

internal class IconSetPickerItem : DropDownPickerButton
{
    private ConditionalFormattingIconSetStyle style;
    private ToolStripControlHost host;
    private const int IconMargin = 5;
    private const int IconSize = 16;
    private const int BorderWidth = 1;

    public IconSetPickerItem()
    {
        IconSetListBox a = new IconSetListBox();
        host = new ToolStripControlHost(a);
        host.AutoSize = false;
        base.DropDown = new PickerDropDown();
        base.DropDown.Items.Add(host);
        // Handing focus to the list lets the arrow keys and Enter act on the rows as soon as the
        // drop-down opens.
        base.DropDown.GotFocus += OnDropDownGotFocus;
    }

    private void OnDropDownGotFocus(object a, EventArgs b)
    {
        StyleList.Focus();
    }

    public ConditionalFormattingIconSetStyle IconSetStyle
    {
        get
        {
            return StyleList.SelectedStyle;
        }

        set
        {
            StyleList.SelectedStyle = value;
            // The change is raised on every assignment, even when the value is the same as before.
            OnValueChanged(EventArgs.Empty);
        }
    }

    private IconSetListBox StyleList => host.Control as IconSetListBox;

    protected override void OnHostResize(EventArgs a)
    {
        // Margin of 5 units scaled by scaleFactor; the host is the item's width less both margins, but
        // never narrower than the list.
        int num = (int)(scaleFactor * 5f);
        base.OnHostResize(a);
        if (base.DropDown != null)
        {
            // Example: with scaleFactor 1, a 150-wide item and a 133-wide list, 150 − 10 = 140 is
            // larger than 133, so the host is 140 wide.
            host.Width = ((base.Width - 2 * num > StyleList.Width) ? (base.Width - 2 * num) : StyleList.Width);
            host.Height = StyleList.Height;
            StyleList.SelectedIndexChanged += OnStyleSelected;
        }
    }

    protected override void DrawItemContent(Graphics a, Rectangle b)
    {
        // Sizes are derived from the drawing surface's DPI rather than from scaleFactor. At 120
        // DPI the icons are 20 pixels and the margin is 6.
        int width = (int)(16f * a.DpiX / 96f);
        int num = (int)(5f * a.DpiX / 96f);
        // No selected row means the list holds no predefined set to show, so the face shows the
        // custom-icon text instead.
        if (StyleList.SelectedIndex == -1)
        {
            var solidBrush = new SolidBrush(SystemColors.ControlText);
            var stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            a.DrawString(SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.CustomIcon"), Font, solidBrush, b, stringFormat);
            stringFormat.Dispose();
            solidBrush.Dispose();
            return;
        }

        ConditionalFormattingIconSetStyle p_ = StyleList.SelectedStyle;
        if (p_ != ConditionalFormattingIconSetStyle.Custom)
        {
            int num2 = 0;
            var rectangle = new Rectangle(0, 0, width, width);
            foreach (var item in IconSetCache.GetIconsOfSet(p_))
            {
                Icon icon = IconSetCache.GetIconImageAtSize(item, width);
                // The same spacing formula as the list rows is used, so the face matches the row
                // that was chosen.
                rectangle.X = b.X + num + num2 * (num + width);
                rectangle.Y = b.Y + (b.Height - width) / 2;
                a.DrawIcon(icon, rectangle);
                num2++;
            }
        }
    }

    private void OnStyleSelected(object a, EventArgs b)
    {
        base.DropDown.Hide();
        StyleList.SelectedIndexChanged -= OnStyleSelected;
        OnValueChanged(b);
    }

    protected override void Dispose(bool a)
    {
        if (a && base.DropDown != null)
        {
            base.DropDown.Close();
            base.DropDown.Dispose();
            base.DropDown = null;
        }

        base.Dispose(a);
    }
}
