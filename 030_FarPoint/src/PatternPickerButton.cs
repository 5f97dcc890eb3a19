using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Button whose face shows the chosen entry of an image list (dash type, compound type, arrow
/// type or size) and which drops the list down on click. ValueChanged is raised when an entry is
/// picked in the list.
/// </summary>
internal class PatternPickerButton : Button
{
    private readonly ImageGrid value = new ImageGrid();
    private readonly ToolStripDropDown dropDown = new KeyHidingDropDown();
    private bool fixedItemSize;

    public event EventHandler ValueChanged;

    public PatternPickerButton()
    {
        ToolStripControlHost host = new ToolStripControlHost(this.value);
        host.AutoSize = false;
        host.Margin = Padding.Empty;
        this.dropDown.Padding = Padding.Empty;
        this.dropDown.Items.Add(host);
        this.value.IconChanged += new EventHandler(this.OnValueIconChanged);
    }

    /// <summary>
    /// The list of entries and the chosen one.
    /// </summary>
    public ImageGrid Value
    {
        get { return this.value; }
    }

    /// <summary>
    /// When set, the list keeps the item size it was given instead of sizing items to the button.
    /// </summary>
    public bool FixedItemSize
    {
        get { return this.fixedItemSize; }
        set { this.fixedItemSize = value; }
    }

    protected override void OnClick(EventArgs e)
    {
        base.OnClick(e);
        if (!this.fixedItemSize)
        {
            this.value.ItemWidth = Math.Max(this.value.ItemWidth, this.Width);
        }
        ToolStripControlHost host = (ToolStripControlHost)this.dropDown.Items[0];
        host.Size = this.value.Size;
        this.dropDown.Show(this, new Point(0, this.Height));
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
        base.OnPaint(pevent);
        ImageItem item = this.value.SelectedItem;
        if (item != null && item.Image != null)
        {
            Rectangle face = Rectangle.Inflate(this.ClientRectangle, -4, -4);
            pevent.Graphics.DrawImage(item.Image, new Rectangle(face.X, face.Y + (face.Height - Math.Min(face.Height, item.Image.Height)) / 2, Math.Min(face.Width, item.Image.Width), Math.Min(face.Height, item.Image.Height)));
        }
    }

    private void OnValueIconChanged(object sender, EventArgs e)
    {
        this.dropDown.Close();
        this.Invalidate();
        if (this.ValueChanged != null)
        {
            this.ValueChanged(this, EventArgs.Empty);
        }
    }
}
