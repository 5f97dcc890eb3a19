/*
 * A context menu drawn with StatusBarMenuRenderer, in which Return or Space toggles the check
 * state of each selected item. IsInputKey claims those two keys so that OnKeyDown receives them.
 * OnKeyDown does not call the base method, so other keys never reach the base handler.
 */
using System.Windows.Forms;

internal class StatusBarToolStrip : ScalableContextMenu
{
    protected override bool IsInputKey(Keys keyData)
    {
        Keys keys = keyData & Keys.KeyCode;
        if (keys == Keys.Return || keys == Keys.Space)
        {
            return true;
        }
        return base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
        {
            // The foreach casts every item, so every item in the menu must be a StatusBarMenuItem.
            foreach (StatusBarMenuItem item in base.Items)
            {
                if (item.Selected)
                {
                    item.Checked = !item.Checked;
                }
            }
        }
    }

    public StatusBarToolStrip()
    {
        base.Renderer = new StatusBarMenuRenderer();
    }
}
