using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The list shown in the drop-down of a print option picker: its items (PrintOptionItem controls)
/// are stacked top to bottom at full width; one of them is the selected item. Clicking an item or
/// pressing Enter on it selects it and raises ItemChosen; Up and Down move the selection.
/// </summary>
internal class PrintOptionListPanel : Panel
{
    private int selectedIndex = -1;

    /// <summary>
    /// Raised when SelectedIndex changes (by code or by the user).
    /// </summary>
    public event EventHandler SelectedIndexChanged;

    /// <summary>
    /// Raised when the user picks an item with the mouse or Enter, even the selected one again.
    /// </summary>
    internal event EventHandler ItemChosen;

    public PrintOptionListPanel()
    {
        BackColor = SystemColors.Window;
        BorderStyle = BorderStyle.FixedSingle;
        SetStyle(ControlStyles.Selectable, true);
        TabStop = true;
    }

    /// <summary>
    /// The items of the list; they are the panel's child controls.
    /// </summary>
    public Control.ControlCollection Items => Controls;

    /// <summary>
    /// Index of the selected item; -1 when none. Setting an index out of range selects none.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            return selectedIndex;
        }
        set
        {
            if (value < -1 || value >= Controls.Count)
            {
                value = -1;
            }

            if (selectedIndex == value)
            {
                return;
            }

            selectedIndex = value;
            for (int i = 0; i < Controls.Count; i++)
            {
                PrintOptionItem item = Controls[i] as PrintOptionItem;
                if (item != null)
                {
                    item.Selected = i == selectedIndex;
                }
            }

            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The selected item, or null.
    /// </summary>
    public PrintOptionItem SelectedItem => selectedIndex >= 0 && selectedIndex < Controls.Count ? Controls[selectedIndex] as PrintOptionItem : null;

    /// <summary>
    /// Height of all items stacked, with the border.
    /// </summary>
    internal int ItemsHeight
    {
        get
        {
            int height = 0;
            foreach (Control item in Controls)
            {
                height += item.Height;
            }

            return height + 2 * SystemInformation.BorderSize.Height;
        }
    }

    protected override void OnControlAdded(ControlEventArgs e)
    {
        base.OnControlAdded(e);
        e.Control.Click += OnItemClick;
        PrintOptionItem item = e.Control as PrintOptionItem;
        if (item != null)
        {
            item.Selected = Controls.GetChildIndex(item) == selectedIndex;
        }

        PerformLayout();
    }

    protected override void OnControlRemoved(ControlEventArgs e)
    {
        base.OnControlRemoved(e);
        e.Control.Click -= OnItemClick;
        if (selectedIndex >= Controls.Count)
        {
            // Clear() empties the list: the selection goes with it, silently, as the owner refills
            // the list and selects again.
            selectedIndex = -1;
        }

        PerformLayout();
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        base.OnLayout(levent);
        int y = AutoScrollPosition.Y;
        int width = ClientSize.Width;
        foreach (Control item in Controls)
        {
            item.SetBounds(0, y, width, item.Height);
            y += item.Height;
        }
    }

    protected override bool IsInputKey(Keys keyData)
    {
        Keys key = keyData & Keys.KeyCode;
        return key == Keys.Up || key == Keys.Down || key == Keys.Enter || base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Up && selectedIndex > 0)
        {
            SelectedIndex = selectedIndex - 1;
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Down && selectedIndex < Controls.Count - 1)
        {
            SelectedIndex = selectedIndex + 1;
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Enter && selectedIndex >= 0)
        {
            ItemChosen?.Invoke(this, EventArgs.Empty);
            e.Handled = true;
        }

        base.OnKeyDown(e);
    }

    private void OnItemClick(object sender, EventArgs e)
    {
        Control item = sender as Control;
        if (item == null || !item.Enabled)
        {
            return;
        }

        SelectedIndex = Controls.GetChildIndex(item);
        ItemChosen?.Invoke(this, EventArgs.Empty);
    }
}
