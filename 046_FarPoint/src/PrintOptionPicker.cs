using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A setting of the print preview dialog shown as a closed picker: it draws the selected entry of
/// its list (image, title, description) and opens the whole list (ListPanel) in a drop-down under
/// it. Choosing an entry closes the drop-down; the dialog listens to ListPanel.SelectedIndexChanged.
/// </summary>
internal class PrintOptionPicker : DropDownPickerButton
{
    private readonly PrintOptionListPanel listPanel;
    private readonly ToolStripControlHost host;

    public PrintOptionPicker()
    {
        listPanel = new PrintOptionListPanel();
        listPanel.SelectedIndexChanged += OnListSelectedIndexChanged;
        listPanel.ItemChosen += OnListItemChosen;
        host = new ToolStripControlHost(listPanel);
        host.AutoSize = false;
        host.Margin = Padding.Empty;
        host.Padding = Padding.Empty;
        PickerDropDown dropDown = new PickerDropDown();
        dropDown.Padding = Padding.Empty;
        dropDown.Items.Add(host);
        base.DropDown = dropDown;
        TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// The list of entries and the selection.
    /// </summary>
    public PrintOptionListPanel ListPanel => listPanel;

    internal override string DisplayText
    {
        get
        {
            PrintOptionItem item = listPanel.SelectedItem;
            return item != null ? item.Text : base.DisplayText;
        }
    }

    /// <summary>
    /// The list is at least as wide as the picker and as tall as its entries, but never taller than
    /// half the screen (it scrolls then).
    /// </summary>
    protected override void OnHostResize(EventArgs a)
    {
        base.OnHostResize(a);
        if (host == null)
        {
            return;
        }

        int width = Math.Max(Width, listPanel.Width);
        int height = listPanel.ItemsHeight;
        int maxHeight = Screen.FromControl(this).WorkingArea.Height / 2;
        if (height > maxHeight)
        {
            height = maxHeight;
            listPanel.AutoScroll = true;
        }

        host.Size = new Size(width, height);
        listPanel.Size = host.Size;
    }

    protected override void DrawItemContent(Graphics a, Rectangle b)
    {
        PrintOptionItem item = listPanel.SelectedItem;
        if (item == null)
        {
            base.DrawItemContent(a, b);
            return;
        }

        item.DrawContent(a, b, false);
    }

    private void OnListSelectedIndexChanged(object sender, EventArgs e)
    {
        OnValueChanged(e);
    }

    private void OnListItemChosen(object sender, EventArgs e)
    {
        if (DropDown != null && DropDown.Visible)
        {
            DropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
        }
    }
}
