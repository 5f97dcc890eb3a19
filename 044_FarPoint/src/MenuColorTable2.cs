/*
 * Supplies colors to the professional tool strip renderer. It overrides the menu border, the item
 * border and highlight, the dark separator, the image margin, the check backgrounds and two button
 * borders with fixed RGB values. Colors it does not override come from ProfessionalColorTable.
 */
using System.Drawing;
using System.Windows.Forms;

internal class MenuColorTable2 : ProfessionalColorTable
{
    private Color menuBorderColor = Color.FromArgb(101, 147, 207);
    public override Color MenuBorder
    {
        get { return menuBorderColor; }
    }

    private Color menuItemBorderColor = Color.FromArgb(255, 189, 105);
    public override Color MenuItemBorder
    {
        get { return menuItemBorderColor; }
    }

    private Color menuItemSelectedColor = Color.FromArgb(255, 231, 162);
    public override Color MenuItemSelected
    {
        get { return menuItemSelectedColor; }
    }

    private Color separatorDarkColor = Color.FromArgb(154, 198, 255);
    public override Color SeparatorDark
    {
        get { return separatorDarkColor; }
    }

    /// <summary>
    /// This one color feeds all three image-margin gradient stops, so the margin is drawn as a flat
    /// fill.
    /// </summary>
    private Color imageMarginColor = Color.FromArgb(233, 238, 238);
    public override Color ImageMarginGradientBegin
    {
        get { return imageMarginColor; }
    }

    public override Color ImageMarginGradientMiddle
    {
        get { return imageMarginColor; }
    }

    public override Color ImageMarginGradientEnd
    {
        get { return imageMarginColor; }
    }

    /// <summary>
    /// The checked-highlight border and the selected-button border use the same RGB value, kept in
    /// two separate fields.
    /// </summary>
    private Color checkedHighlightBorderColor = Color.FromArgb(242, 149, 54);
    public override System.Drawing.Color ButtonCheckedHighlightBorder
    {
        get { return checkedHighlightBorderColor; }
    }

    /// <summary>
    /// Check backgrounds use this one color whether the item is idle, selected or pressed.
    /// </summary>
    private Color checkBackgroundColor = Color.FromArgb(255, 227, 149);
    public override System.Drawing.Color CheckBackground
    {
        get { return checkBackgroundColor; }
    }

    public override System.Drawing.Color CheckSelectedBackground
    {
        get { return checkBackgroundColor; }
    }

    public override System.Drawing.Color CheckPressedBackground
    {
        get { return checkBackgroundColor; }
    }

    private Color buttonSelectedBorderColor = Color.FromArgb(242, 149, 54);
    public override System.Drawing.Color ButtonSelectedBorder
    {
        get { return buttonSelectedBorderColor; }
    }
}
