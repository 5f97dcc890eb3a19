/*
 * A toolbar drop-down button whose drop-down hosts an IconPicker and whose face shows the picker's
 * current choice: an icon, a fill swatch, or fixed text when nothing is chosen. OnHostResize sizes
 * the host to the picker and subscribes to IconChanged. The handler hides the drop-down,
 * unsubscribes itself and raises the value change, so the next resize subscribes it again. The
 * workbook passed in is kept only to turn the selected fill into a GDI brush.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

internal class IconPickerItem : DropDownPickerButton
{
    private ToolStripControlHost host;
    private Workbook workbook;
    private const int IconSize = 16;
    private const int FillMargin = 4;

    public IconPickerItem(Workbook a)
    {
        workbook = a;
        var a2 = new IconPicker();
        // AutoSize is turned off so that OnHostResize alone decides the host's size from the
        // picker.
        host = new ToolStripControlHost(a2);
        host.AutoSize = false;
        base.DropDown = new PickerDropDown();
        base.DropDown.Items.Add(host);
    }

    public IconPicker Picker => host.Control as IconPicker;

    protected override void OnHostResize(EventArgs a)
    {
        base.OnHostResize(a);
        if (base.DropDown != null)
        {
            host.Width = Picker.Width;
            host.Height = Picker.Height;
            Picker.IconChanged += OnPickerIconChanged;
        }
    }

    /// <summary>
    /// Each of the three picker modes returns its fixed resource string, whatever is selected; any
    /// other mode falls back to the base text.
    /// </summary>
    internal override string DisplayText
    {
        get
        {
            if (Picker.Mode == IconPicker.PickerKind.Icons)
            {
                return SpreadResources.ResourceStrings2.GetString("IconPicker.NoCellIcon");
            }

            if (Picker.Mode == IconPicker.PickerKind.Pattern)
            {
                return SpreadResources.ResourceStrings2.GetString("SortingForm.NoColor");
            }

            if (Picker.Mode == IconPicker.PickerKind.Color)
            {
                return SpreadResources.ResourceStrings2.GetString("SortingForm.Automatic");
            }

            return base.DisplayText;
        }
    }

    protected override void DrawItemContent(Graphics a, Rectangle b)
    {
        // Sizes are scaled from 96 DPI. At 144 DPI, n is 1.5, so the icon is 24 pixels and the
        // swatch margin is 6.
        float n = a.DpiX / 96f;
        int value = (int)(16f * n);
        int value2 = (int)(4f * n);
        // Text replaces graphics only when the selection is the mode's "empty" value: no icon, no
        // fill, or an automatic pattern colour. The string drawn matches the one DisplayText gives
        // for that mode.
        bool showText = Picker.Mode == IconPicker.PickerKind.Icons && Picker.SelectedIcon.IsNoIcon
            || Picker.Mode == IconPicker.PickerKind.Pattern && Picker.SelectedFill.IsNoFill()
            || Picker.Mode == IconPicker.PickerKind.Color && Picker.SelectedFill.PatternColor.IsAutoColor();
        if (showText)
        {
            var solidBrush = new SolidBrush(SystemColors.ControlText);
            var stringFormat = new StringFormat(StringFormatFlags.NoWrap);
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            if (Picker.Mode == IconPicker.PickerKind.Icons)
            {
                a.DrawString(SpreadResources.ResourceStrings2.GetString("IconPicker.NoCellIcon"), Font, solidBrush, b, stringFormat);
            }
            else if (Picker.Mode == IconPicker.PickerKind.Color)
            {
                a.DrawString(SpreadResources.ResourceStrings2.GetString("SortingForm.Automatic"), Font, solidBrush, b, stringFormat);
            }
            else
            {
                a.DrawString(SpreadResources.ResourceStrings2.GetString("SortingForm.NoColor"), Font, solidBrush, b, stringFormat);
            }

            stringFormat.Dispose();
            solidBrush.Dispose();
            return;
        }

        var rectangle = b;
        if (Picker.Mode == IconPicker.PickerKind.Icons)
        {
            // The icon is centred in a square of the scaled size. At 96 DPI in a 40x20 area it
            // lands at +12,+2 as a 16x16 square.
            rectangle.X += (rectangle.Width - value) / 2;
            rectangle.Y += (rectangle.Height - value) / 2;
            rectangle.Height = value;
            rectangle.Width = value;
            Icon icon = IconSetCache.GetIconImageAtSize(Picker.SelectedIcon.Icon, value);
            // When the cache gives no image, nothing is drawn and the face stays blank.
            if (icon != null)
            {
                a.DrawIcon(icon, rectangle);
                return;
            }
        }
        else
        {
            // The swatch is inset by the margin on every side. At 96 DPI, a 100x20 area becomes
            // 92x12 at +4,+4.
            rectangle.X += value2;
            rectangle.Y += value2;
            rectangle.Height -= 2 * value2;
            rectangle.Width -= 2 * value2;
            // The brush may come back null, and then the window colour is used. disposeBrush says
            // whether this method owns the brush and must release it.
            var solidBrush3 = Picker.SelectedFill.ToGdiBrush(workbook, ref rectangle, out var disposeBrush);
            var solidBrush4 = (solidBrush3 ?? SystemBrushes.Window);
            var pen = new Pen(System.Drawing.Color.Gray);
            a.FillRectangle(solidBrush4, rectangle);
            a.DrawRectangle(pen, rectangle);
            if (disposeBrush && solidBrush3 != null)
            {
                solidBrush3.Dispose();
            }

            pen.Dispose();
        }
    }

    private void OnPickerIconChanged(object a, EventArgs b)
    {
        // Closes the drop-down once a choice is made, then unhooks itself before raising the
        // change through OnValueChanged.
        base.DropDown.Hide();
        Picker.IconChanged -= OnPickerIconChanged;
        OnValueChanged(b);
    }

    protected override void Dispose(bool a)
    {
        // After disposal DropDown is null, so the null check in OnHostResize skips the sizing and
        // the subscription.
        if (a && base.DropDown != null)
        {
            base.DropDown.Close();
            base.DropDown.Dispose();
            base.DropDown = null;
        }

        base.Dispose(a);
    }
}
