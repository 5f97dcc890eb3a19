/*
 * Two toolbar drop-down buttons: one asks for 10 extra pixels of height, and its subclass shows an
 * unscaled down-arrow image, hides the standard arrow and opens to the right.
 */
using System.Drawing;
using System.Windows.Forms;

internal class DropDownButtonWithPadding : ToolStripDropDownButton
{
    public DropDownButtonWithPadding()
    {
    }

    public override Size GetPreferredSize(Size size)
    {
        Size preferredSize = base.GetPreferredSize(size);
        preferredSize.Height += 10;
        return preferredSize;
    }
}

internal class ContextMenuDropDownButton : DropDownButtonWithPadding
{
    public ContextMenuDropDownButton()
    {
        this.Image = TouchStripResources.downArrowImage;
        this.ImageScaling = ToolStripItemImageScaling.None;
        this.DropDownDirection = ToolStripDropDownDirection.Right;
        this.ShowDropDownArrow = false;

    }

    public ContextMenuDropDownButton( ContextMenuStrip contextMenu )
        : this()
    {
        // Opens the given context menu as this button's drop-down.
        this.DropDown = contextMenu;
    }
}
